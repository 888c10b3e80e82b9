// Stand-in for UnityEngine.WWW: a file:// URL is read in the background (isDone once read); text and texture come from the bytes.
using System;
using System.IO;
using System.Threading.Tasks;

namespace UnityEngine
{
    public partial class WWW
    {
        readonly Task<byte[]> m_Load;

        public WWW(string url)
        {
            if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
                m_Load = File.ReadAllBytesAsync(new Uri(url).LocalPath);
            else
                m_Load = Task.FromException<byte[]>(new NotSupportedException("The engine stand-in's WWW reads file:// URLs only: " + url));
        }

        public bool isDone { get { return m_Load.IsCompleted; } }

        byte[] Bytes { get { return m_Load.IsCompletedSuccessfully ? m_Load.Result : new byte[0]; } }

        /// <summary>The bytes read as UTF-8.</summary>
        public string text { get { return new System.Text.UTF8Encoding(false).GetString(Bytes).TrimStart('\uFEFF'); } }

        /// <summary>A new texture of the decoded image; an 8×8 one when the bytes are no image.</summary>
        public Texture2D texture
        {
            get
            {
                Texture2D tex = new Texture2D(8, 8);
                tex.LoadImage(Bytes);
                return tex;
            }
        }
    }
}
