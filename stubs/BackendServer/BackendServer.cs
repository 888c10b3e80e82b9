// Stands in for the game's HTTP server (signup, uploads, challenges, CDN links) that SYNEVO/Backend.cs calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;

namespace StandIns;

/// <summary>
/// Plain game server on 127.0.0.1: keeps issued tokens, uploaded files and challenges in a data
/// folder and answers from them. Every route takes GET or POST, urlencoded or multipart fields.
/// </summary>
public sealed class BackendServer : IDisposable
{
    const string TokenNotValid = "Token not valid!";

    readonly HttpListener listener = new();
    readonly Thread loop;
    readonly string cdnFolder, challengeFolder, tokensFile, linksFile;
    readonly HashSet<string> tokens;
    readonly Dictionary<string, string> links = new(); // upload id or uploaded track id -> file in cdn/
    readonly List<string> asked = new();

    public string BaseAddress { get; }
    string DataFolder { get; }
    /// <summary>What merchantFinder.php answers; null or empty answers the client's "ERROR" text.</summary>
    public string MerchantFinderUrl { get; set; }
    /// <summary>The routes asked of this server, in order ("signup.php", "cdn/ab12.jpg", ...).</summary>
    public IReadOnlyList<string> Asked { get { lock (asked) return asked.ToList(); } }

    BackendServer(string dataFolder)
    {
        DataFolder = Path.GetFullPath(dataFolder);
        cdnFolder = Directory.CreateDirectory(Path.Combine(DataFolder, "cdn")).FullName;
        challengeFolder = Directory.CreateDirectory(Path.Combine(DataFolder, "challenges")).FullName;
        tokensFile = Path.Combine(DataFolder, "tokens.txt");
        linksFile = Path.Combine(DataFolder, "links.txt");
        tokens = File.Exists(tokensFile) ? File.ReadAllLines(tokensFile).Where(t => t.Length > 0).ToHashSet() : new();
        if (File.Exists(linksFile))
            foreach (string[] pair in File.ReadAllLines(linksFile).Select(l => l.Split('\t')).Where(p => p.Length == 2))
                links[pair[0]] = pair[1];

        // The port of the last run on this folder again if it is free, so the cdnUrls it gave stay good.
        string portFile = Path.Combine(DataFolder, "port.txt");
        int port = FreePort(File.Exists(portFile) && int.TryParse(File.ReadAllText(portFile), out int kept) ? kept : 0);
        File.WriteAllText(portFile, port.ToString());
        BaseAddress = $"http://127.0.0.1:{port}/";
        MerchantFinderUrl = BaseAddress + "merchants/";
        listener.Prefixes.Add(BaseAddress);
        listener.Start();
        loop = new Thread(Serve) { IsBackground = true, Name = "BackendServer" };
        loop.Start();
    }

    /// <summary>Starts the server on a free 127.0.0.1 port (the last run's on this folder if free); creates the folder.</summary>
    public static BackendServer Start(string dataFolder) => new(dataFolder);

    public void Stop()
    {
        if (!listener.IsListening) return;
        listener.Stop();
        listener.Close();
        loop.Join();
    }

    public void Dispose() => Stop();

    void Serve()
    {
        while (true)
        {
            HttpListenerContext context;
            try { context = listener.GetContext(); }
            catch (Exception) { return; } // stopped
            try { Answer(context); }
            catch (Exception e)
            {
                // a 500, unless the client or Stop closed the connection first
                try { Reply(context, 500, "text/plain", Encoding.UTF8.GetBytes(e.Message)); }
                catch (Exception) { }
            }
        }
    }

    void Answer(HttpListenerContext context)
    {
        string route = context.Request.Url.AbsolutePath.TrimStart('/');
        lock (asked) asked.Add(route);
        Dictionary<string, byte[]> form = ReadForm(context.Request);
        string Text(string key) => form.TryGetValue(key, out byte[] v) ? Encoding.UTF8.GetString(v) : null;
        bool signedUp = Text("token") is string token && tokens.Contains(token);

        switch (route)
        {
            case "index.php":
                Json(context, 200, ("Status", "OK"), ("Tokens", tokens.Count.ToString()), ("Uploads", Directory.GetFiles(cdnFolder).Length.ToString()),
                    ("Challenges", Directory.GetFiles(challengeFolder).Length.ToString()));
                return;
            case "signup.php":
                if (Text("token") is string sent && sent.Length > 0)
                {
                    if (signedUp) Json(context, 200, ("Token", sent));
                    else Json(context, 200, ("Error", TokenNotValid));
                    return;
                }
                string issued = NewId(16);
                tokens.Add(issued);
                File.AppendAllLines(tokensFile, new[] { issued });
                Json(context, 200, ("Token", issued));
                return;
            case "uploadImage.php":
            case "uploadTrack.php":
            case "uploadChallenge.php":
            {
                if (!signedUp) { UploadError(context, 403, TokenNotValid); return; }
                string field = route == "uploadImage.php" ? "image" : route == "uploadTrack.php" ? "track" : "challenge";
                if (!form.TryGetValue(field, out byte[] bytes) || bytes.Length == 0) { UploadError(context, 400, $"No {field} sent!"); return; }
                string ownId = null;
                if (field != "image")
                {
                    try { ownId = JsonDocument.Parse(bytes).RootElement.GetProperty("id").GetString(); }
                    catch (Exception) { UploadError(context, 400, $"The {field} is no JSON with an id!"); return; }
                }
                if (field == "challenge")
                {
                    // The uploaded ChallengeData carries only its own id (answered as unityid); the id that
                    // goes into the Facebook request ("t" of ChallengePostData) and comes back as the
                    // "fbid" field of downloadChallenge.php is issued here, one per upload, as the
                    // server's own, since nothing the client sends holds it.
                    string fbid = NewId(8);
                    File.WriteAllBytes(Path.Combine(challengeFolder, fbid + ".json"), bytes);
                    Json(context, 200, ("unityid", ownId), ("fbid", fbid));
                    return;
                }
                string type = Text("type");
                string name = NewId(8) + (field == "track" ? ".json" : type == "image/png" ? ".png" : ".jpg");
                File.WriteAllBytes(Path.Combine(cdnFolder, name), bytes);
                Link(Path.GetFileNameWithoutExtension(name), name);
                if (!string.IsNullOrEmpty(ownId)) Link(ownId, name); // getCdnDownloadLink.php is asked with a track's id
                Json(context, 200, ("Type", "Success"), ("cdnUrl", BaseAddress + "cdn/" + name));
                return;
            }
            case "downloadChallenge.php":
            {
                if (!signedUp) { UploadError(context, 403, TokenNotValid); return; }
                string fbid = Text("fbid") ?? "";
                string file = Path.Combine(challengeFolder, fbid + ".json");
                if (fbid.Length == 0 || Path.GetFileName(fbid) != fbid || !File.Exists(file)) { UploadError(context, 404, "Challenge not found!"); return; }
                Reply(context, 200, "application/json", File.ReadAllBytes(file));
                return;
            }
            case "getCdnDownloadLink.php":
            {
                string id = Text("id") ?? "";
                if (!links.TryGetValue(id, out string name)) { UploadError(context, 404, "Unknown id!"); return; }
                Json(context, 200, ("id", id), ("cdnLink", BaseAddress + "cdn/" + name));
                return;
            }
            case "merchantFinder.php":
                Reply(context, 200, "text/plain", Encoding.UTF8.GetBytes(string.IsNullOrEmpty(MerchantFinderUrl) ? "ERROR: no merchant finder" : MerchantFinderUrl));
                return;
        }
        if (route.StartsWith("cdn/") && Path.GetFileName(route) == route.Substring(4) && File.Exists(Path.Combine(cdnFolder, route.Substring(4))))
        {
            string ext = Path.GetExtension(route);
            Reply(context, 200, ext == ".png" ? "image/png" : ext == ".jpg" ? "image/jpeg" : "application/json", File.ReadAllBytes(Path.Combine(cdnFolder, route.Substring(4))));
            return;
        }
        Reply(context, 404, "text/plain", Encoding.UTF8.GetBytes("Not found: " + route));
    }

    void Link(string id, string name)
    {
        links[id] = name;
        File.AppendAllLines(linksFile, new[] { id + "\t" + name });
    }

    static int FreePort(int wanted)
    {
        var probe = new TcpListener(IPAddress.Loopback, wanted);
        try { probe.Start(); }
        catch (SocketException) when (wanted != 0) { return FreePort(0); }
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    static string NewId(int bytes) => Convert.ToHexStringLower(RandomNumberGenerator.GetBytes(bytes));

    static void UploadError(HttpListenerContext context, int status, string error) => Json(context, status, ("Type", "Error"), ("Error", error));

    static void Json(HttpListenerContext context, int status, params (string key, string value)[] fields) =>
        Reply(context, status, "application/json", JsonSerializer.SerializeToUtf8Bytes(fields.ToDictionary(f => f.key, f => f.value)));

    static void Reply(HttpListenerContext context, int status, string contentType, byte[] body)
    {
        context.Response.StatusCode = status;
        context.Response.ContentType = contentType;
        context.Response.ContentLength64 = body.Length;
        context.Response.OutputStream.Write(body);
        context.Response.Close();
    }

    /// <summary>The query's fields, then the body's: multipart/form-data (files too) or urlencoded.</summary>
    static Dictionary<string, byte[]> ReadForm(HttpListenerRequest request)
    {
        var form = new Dictionary<string, byte[]>();
        AddUrlEncoded(form, request.Url.Query.TrimStart('?'));
        var buffer = new MemoryStream();
        request.InputStream.CopyTo(buffer);
        byte[] body = buffer.ToArray();
        Match boundary = Regex.Match(request.ContentType ?? "", "boundary=\"?([^\";]+)\"?", RegexOptions.IgnoreCase);
        if (!boundary.Success)
        {
            AddUrlEncoded(form, Encoding.ASCII.GetString(body));
            return form;
        }
        byte[] delimiter = Encoding.ASCII.GetBytes("--" + boundary.Groups[1].Value);
        byte[] blankLine = "\r\n\r\n"u8.ToArray();
        int at = body.AsSpan().IndexOf(delimiter);
        while (at >= 0)
        {
            int start = at + delimiter.Length;
            int next = start + body.AsSpan(start).IndexOf(delimiter);
            if (next < start) break; // the closing "--boundary--"
            int headerEnd = start + body.AsSpan(start, next - start).IndexOf(blankLine);
            if (headerEnd >= start)
            {
                string headers = Encoding.UTF8.GetString(body, start, headerEnd - start);
                Match name = Regex.Match(headers, "\\bname=\"?([^\";\r\n]*)\"?", RegexOptions.IgnoreCase);
                int contentEnd = Math.Max(headerEnd + 4, next - 2); // the line break before the delimiter
                if (name.Success) form[name.Groups[1].Value] = body[(headerEnd + 4)..contentEnd];
            }
            at = next;
        }
        return form;
    }

    static void AddUrlEncoded(Dictionary<string, byte[]> form, string text)
    {
        foreach (string pair in text.Split('&', StringSplitOptions.RemoveEmptyEntries))
        {
            int eq = pair.IndexOf('=');
            string key = HttpUtility.UrlDecode(eq < 0 ? pair : pair[..eq]);
            form[key] = HttpUtility.UrlDecodeToBytes(eq < 0 ? "" : pair[(eq + 1)..]);
        }
    }
}
