// Stand-in for UnityEngine.WWW and UnityEngine.WWWForm: real HTTP (GET, or POST with a form) and file:// reads in the background; isDone once the answer is in.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : YieldInstruction, IDisposable
    {
        static readonly HttpClient client = new HttpClient();

        class Answer
        {
            public byte[] bytes = new byte[0];
            public string error;
            public Dictionary<string, string> headers = new Dictionary<string, string>();
        }

        readonly Task<Answer> m_Load;

        public WWW(string url) : this(url, null) { }

        /// <summary>With a form the request is a POST.</summary>
        public WWW(string url, WWWForm form)
        {
            this.url = url;
            m_Load = Load(url, form);
        }

        static async Task<Answer> Load(string url, WWWForm form)
        {
            Answer answer = new Answer();
            try
            {
                if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
                {
                    answer.bytes = await File.ReadAllBytesAsync(new Uri(url).LocalPath);
                    return answer;
                }
                HttpRequestMessage request = new HttpRequestMessage(form == null ? HttpMethod.Get : HttpMethod.Post, url);
                if (form != null) request.Content = form.Content();
                using (HttpResponseMessage response = await client.SendAsync(request))
                {
                    answer.bytes = await response.Content.ReadAsByteArrayAsync();
                    answer.headers["STATUS"] = ("HTTP/" + response.Version.ToString(2) + " " + (int)response.StatusCode + " " + response.ReasonPhrase).TrimEnd();
                    foreach (KeyValuePair<string, IEnumerable<string>> h in response.Headers.Concat(response.Content.Headers))
                        answer.headers[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
                    if (!response.IsSuccessStatusCode) answer.error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                answer.error = e.InnerException != null ? e.InnerException.Message : e.Message;
            }
            return answer;
        }

        public string url { get; private set; }

        public bool isDone { get { return m_Load.IsCompleted; } }

        /// <summary>
        /// In this stub progress is only 0 or 1. Unity's WWW reports the fraction received in
        /// between.
        /// </summary>
        public float progress { get { return isDone ? 1f : 0f; } }

        /// <summary>
        /// Likewise only 0 or 1 here, where Unity reports the fraction uploaded.
        /// </summary>
        public float uploadProgress { get { return isDone ? 1f : 0f; } }

        Answer Result { get { return m_Load.IsCompleted ? m_Load.Result : new Answer(); } }

        /// <summary>Null when the request succeeded.</summary>
        public string error { get { return Result.error; } }

        public byte[] bytes { get { return Result.bytes; } }

        public int size { get { return Result.bytes.Length; } }

        public Dictionary<string, string> responseHeaders { get { return Result.headers; } }

        /// <summary>The bytes read as UTF-8.</summary>
        public string text { get { return new System.Text.UTF8Encoding(false).GetString(bytes).TrimStart('\uFEFF'); } }

        /// <summary>A new texture of the decoded image; an 8×8 one when the bytes are no image.</summary>
        public Texture2D texture
        {
            get
            {
                Texture2D tex = new Texture2D(8, 8);
                tex.LoadImage(bytes);
                return tex;
            }
        }

        public void Dispose() { }

        internal override bool keepWaiting { get { return !isDone; } }
    }

    public class WWWForm
    {
        readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        readonly List<KeyValuePair<string, byte[]>> files = new List<KeyValuePair<string, byte[]>>();

        /// <summary>A new dictionary each time, as in Unity: headers added to it are not sent.</summary>
        public Dictionary<string, string> headers { get { return new Dictionary<string, string>(); } }

        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }

        public void AddBinaryData(string fieldName, byte[] contents) { files.Add(new KeyValuePair<string, byte[]>(fieldName, contents)); }

        /// <summary>Multipart when the form holds binary data, else URL-encoded.</summary>
        internal HttpContent Content()
        {
            if (files.Count == 0) return new FormUrlEncodedContent(fields);
            MultipartFormDataContent content = new MultipartFormDataContent();
            foreach (KeyValuePair<string, string> f in fields) content.Add(new StringContent(f.Value), f.Key);
            foreach (KeyValuePair<string, byte[]> f in files) content.Add(new ByteArrayContent(f.Value), f.Key, f.Key + ".dat");
            return content;
        }
    }
}
