// Stand-in for UnityEngine.Resources: a TextAsset is read from the Resources folder beside the program (src/Resources/ copied to the output); new TextAsset(text) is the host supplying a text asset.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static partial class Resources
    {
        static string Folder { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        /// <summary>The TextAsset of a data file at the path, else the prefab stand-in there.</summary>
        public static Object Load(string path)
        {
            return (Object)LoadTextAsset(path) ?? Prefab(path, null);
        }

        static TextAsset LoadTextAsset(string path)
        {
            string full = Path.Combine(Folder, path.Replace('/', Path.DirectorySeparatorChar));
            string dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir)) return null;
            string file = Directory.GetFiles(dir, Path.GetFileName(full) + ".*").OrderBy(f => f, StringComparer.Ordinal).FirstOrDefault();
            if (file == null) return null;
            TextAsset asset = new TextAsset(File.ReadAllBytes(file));
            asset.name = Path.GetFileName(full);
            return asset;
        }
    }

    public class TextAsset : Object
    {
        readonly byte[] m_Bytes;

        internal TextAsset(byte[] bytes) { m_Bytes = bytes; }

        public TextAsset(string text) : this(new System.Text.UTF8Encoding(false).GetBytes(text)) { }

        public byte[] bytes { get { return m_Bytes; } }

        public string text { get { return new System.Text.UTF8Encoding(false).GetString(m_Bytes).TrimStart('\uFEFF'); } }
    }
}
