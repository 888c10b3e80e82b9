// Stand-in for the Facebook SDK for Unity (Facebook.Unity: FB, its delegates and results): a plain sign-in service answering at once from what FacebookHost set and keeping what is sent.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    /// <summary>
    /// Every call answers at once and in the same call from the state FacebookHost holds, where the
    /// SDK goes to Facebook's servers and dialogs: Init completes immediately, login ignores the
    /// permissions and takes FacebookHost's user, and API serves only a few Graph paths from local
    /// profiles and requests, with a picture coming back as a blank texture rather than a
    /// downloaded image.
    /// </summary>
    public delegate void InitDelegate();

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod { GET, DELETE }

    public interface IResult
    {
        string Error { get; }
        IDictionary<string, object> ResultDictionary { get; }
        bool Cancelled { get; }
    }

    public interface ILoginResult : IResult { }

    public interface IGraphResult : IResult
    {
        Texture2D Texture { get; }
    }

    public interface IAppLinkResult : IResult
    {
        string Url { get; }
    }

    public interface IAppRequestResult : IResult
    {
        string RequestID { get; }
    }

    public interface IShareResult : IResult
    {
        string PostId { get; }
    }

    sealed class Result : ILoginResult, IGraphResult, IAppLinkResult, IAppRequestResult, IShareResult
    {
        public string Error { get; set; }
        public IDictionary<string, object> ResultDictionary { get; set; }
        public bool Cancelled { get; set; }
        public Texture2D Texture { get; set; }
        public string Url { get; set; }
        public string RequestID { get; set; }
        public string PostId { get; set; }

        public Result() { ResultDictionary = new Dictionary<string, object>(); }

        public static Result Failed(string error) { Result r = new Result(); r.Error = error; return r; }
    }

    public sealed class FB
    {
        public static bool IsInitialized { get; internal set; }

        public static bool IsLoggedIn { get { return FacebookHost.loggedInId != null; } }

        public static void Init(InitDelegate onInitComplete = null)
        {
            IsInitialized = true;
            if (onInitComplete != null) onInitComplete();
        }

        /// <summary>Logs in the user FacebookHost set; without one the dialog counts as cancelled.</summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            CheckInit();
            Result r = new Result();
            if (FacebookHost.loginId == null) r.Cancelled = true;
            else FacebookHost.loggedInId = FacebookHost.loginId;
            if (callback != null) callback(r);
        }

        public static void LogOut()
        {
            CheckInit();
            FacebookHost.loggedInId = null;
        }

        /// <summary>Graph API: GET me or {user-id} (id, first_name, name), {user-id}/picture (a blank texture of width x height),
        /// me/apprequests (data: id, data); DELETE {request-id}. Needs a login.</summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null)
        {
            CheckInit();
            Result r = Graph(query, method);
            if (callback != null) callback(r);
        }

        public static void GetAppLink(FacebookDelegate<IAppLinkResult> callback)
        {
            CheckInit();
            Result r = new Result();
            r.Url = FacebookHost.appLink ?? string.Empty;
            callback(r);
        }

        public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null,
            int? maxRecipients = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
        {
            CheckInit();
            Result r;
            if (!IsLoggedIn) r = Result.Failed("An active access token must be used to send app requests.");
            else
            {
                r = new Result();
                // RequestID is a running count of sent requests, not a server id; the recipients,
                // filters, exclusions and limit are ignored, and no request dialog is shown.
                r.RequestID = (FacebookHost.sentRequests.Count + 1).ToString();
                FacebookHost.sentRequests.Add(new FacebookHost.SentRequest(title, message, data));
            }
            if (callback != null) callback(r);
        }

        public static void ShareLink(Uri contentURL = null, string contentTitle = "", string contentDescription = "", Uri photoURL = null, FacebookDelegate<IShareResult> callback = null)
        {
            CheckInit();
            // No share dialog opens and no login is checked: the link is recorded, the title,
            // description and photo are ignored, and the post id is built from the logged-in id
            // and the count of shared links.
            FacebookHost.sharedLinks.Add(contentURL == null ? null : contentURL.OriginalString);
            Result r = new Result();
            r.PostId = FacebookHost.loggedInId + "_" + FacebookHost.sharedLinks.Count;
            if (callback != null) callback(r);
        }

        static void CheckInit()
        {
            if (!IsInitialized) throw new NullReferenceException("Facebook object is not yet loaded.  Did you call FB.Init()?");
        }

        static Result Graph(string query, HttpMethod method)
        {
            if (!IsLoggedIn) return Result.Failed("An active access token must be used to query information.");
            string[] parts = query.Split('?');
            string path = parts[0].Trim('/');
            Dictionary<string, string> args = new Dictionary<string, string>();
            if (parts.Length > 1)
                foreach (string pair in parts[1].Split('&'))
                {
                    string[] kv = pair.Split('=');
                    args[kv[0]] = kv.Length > 1 ? Uri.UnescapeDataString(kv[1]) : string.Empty;
                }
            string[] segments = path.Split('/');
            string id = segments[0] == "me" ? FacebookHost.loggedInId : segments[0];
            Result r = new Result();

            if (method == HttpMethod.DELETE && segments.Length == 1)
            {
                int index = FacebookHost.incomingRequests.FindIndex(q => q.Key == id);
                if (index < 0) return Result.Failed("(#100) Unknown request: " + id);
                FacebookHost.incomingRequests.RemoveAt(index);
                r.ResultDictionary["success"] = true;
                return r;
            }
            if (method != HttpMethod.GET) return Result.Failed("(#100) Unsupported " + method + " request: " + query);

            if (segments.Length == 2 && segments[0] == "me" && segments[1] == "apprequests")
            {
                List<object> list = new List<object>();
                foreach (KeyValuePair<string, string> request in FacebookHost.incomingRequests)
                {
                    Dictionary<string, object> entry = new Dictionary<string, object>();
                    entry["id"] = request.Key;
                    if (request.Value != null) entry["data"] = request.Value;
                    list.Add(entry);
                }
                r.ResultDictionary["data"] = list;
                return r;
            }

            string[] profile;
            if (!FacebookHost.profiles.TryGetValue(id, out profile)) return Result.Failed("(#803) Some of the aliases you requested do not exist: " + id);
            if (segments.Length == 1)
            {
                r.ResultDictionary["id"] = profile[0];
                r.ResultDictionary["first_name"] = profile[1];
                r.ResultDictionary["name"] = profile[2];
                return r;
            }
            if (segments.Length == 2 && segments[1] == "picture")
            {
                string width, height;
                r.Texture = new Texture2D(args.TryGetValue("width", out width) ? int.Parse(width) : 50, args.TryGetValue("height", out height) ? int.Parse(height) : 50);
                return r;
            }
            return Result.Failed("(#100) Unsupported get request: " + query);
        }
    }
}
