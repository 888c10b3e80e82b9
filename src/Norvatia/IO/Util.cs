using System.IO;

namespace Norvatia.IO
{
    public static class Util
    {
        public static void CreateFolderIfNotExistent(string path)
        {
            if (!Directory.Exists(path))
                Directory.CreateDirectory(path);
        }

        /// <summary>
        /// "a/b" gives "a/b/"; a path that ends with '/' is returned as it is.
        /// </summary>
        public static string GetTrailingSlashedPath(this string path)
        {
            if (path.EndsWith("/"))
                return path;
            return path + "/";
        }
    }
}
