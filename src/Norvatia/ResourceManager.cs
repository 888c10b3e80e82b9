/*
 * Keeps a static in-memory index of files, holding each file's name, extension, size and last
 * write time, and reads and writes files under Application.persistentDataPath. BuildIndex must run
 * once before AddToIndex or DeleteFile, because Index stays null until then. SaveBytes, which
 * SaveTextfile and SaveTexture go through, adds or refreshes the written file's entry. The
 * synchronous loaders read straight from disk, while the async ones start a coroutine on the
 * singleton Instance and pass the result to a callback.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Norvatia;
using Norvatia.IO;
using System.Linq;


namespace Norvatia
{
    public class ResourceManager : SingletonMonoBehaviour<ResourceManager>
    {
        /// <summary>
        /// One index entry. filename is the name without its extension, extension keeps its leading
        /// dot ("save.json" gives "save" and ".json"), and size is the byte length stored as a
        /// float.
        /// </summary>
        public class ResourceInfo
        {
            public string filename;
            public string extension;
            public float size;
            public DateTime lastModified;
            public ResourceInfo(string filename, string extension, float size, DateTime modified)
            {
                this.filename = filename;
                this.extension = extension;
                this.size = size;
                this.lastModified = modified;
            }
        }


        public static ResourceManager CreateInstance()
        {
            return Factory.CreateGameobjectWithComponent<ResourceManager>("ResourceManager", Vector3.zero, Quaternion.identity, null);
        }


        public static List<ResourceInfo> Index { get; protected set; }


        /// <summary>
        /// Lists only the files directly in path, which defaults to persistentDataPath. A second
        /// call logs an error and leaves the existing index untouched.
        /// </summary>
        public static void BuildIndex(string path)
        {
            if (Index == null)
            {
                if (path == null)
                    path = Application.persistentDataPath;

                DirectoryInfo dirInfo = new DirectoryInfo(path);
                FileInfo[] fileInfos = dirInfo.GetFiles();
                Index = new List<ResourceInfo>();
                foreach (FileInfo fileInfo in fileInfos)
                {
                    string filename = fileInfo.Name.Substring(0, fileInfo.Name.Length - fileInfo.Extension.Length);
                    Index.Add(new ResourceInfo(filename, fileInfo.Extension, fileInfo.Length, fileInfo.LastWriteTime));
                }

            }
            else
            {
                Debug.LogError("Index already built up");
            }
        }


        /// <summary>
        /// For a full path, as SaveBytes passes, Path.Combine returns that rooted path unchanged. A
        /// bare name is looked up under persistentDataPath.
        /// </summary>
        public static void AddToIndex(string filepath)
        {
            AddToIndex(null, filepath);
        }

        public static void AddToIndex(string path, string filename)
        {
            if (path == null)
                path = Application.persistentDataPath;


            FileInfo fileInfo = new FileInfo(Path.Combine(path, filename));
            // An entry whose name plus extension matches the file is refreshed in place, so
            // repeated saves keep one entry per file. If none matches, a new entry is appended
            // below.
            for (int i = 0; i < Index.Count; i++)
            {
                var fileOfIndex = Index[i];
                if ((fileOfIndex.filename + fileOfIndex.extension).Equals(fileInfo.Name))
                    if (fileOfIndex.extension.Equals(fileInfo.Extension))
                    {
                        // found !
                        fileOfIndex.size = fileInfo.Length;
                        fileOfIndex.lastModified = fileInfo.LastWriteTime;
                        return;
                    }
            }

            // It does not exist in the current index .. 
            string filenameNoExtension = fileInfo.Name.Substring(0, fileInfo.Name.Length - fileInfo.Extension.Length);
            Index.Add(new ResourceInfo(filenameNoExtension, fileInfo.Extension, fileInfo.Length, fileInfo.LastWriteTime));
        }


        public static void SaveTextfile(string filename, string content)
        {
            SaveBytes(filename, Conversion.GetBytes(content));
        }

        public static void SaveTexture(string filename, Texture2D content, bool saveAsJPG = false)
        {
            if (saveAsJPG) SaveBytes(filename, content.EncodeToJPG());
            else SaveBytes(filename, content.EncodeToPNG());
        }

        /// <summary>
        /// Writes under persistentDataPath using filename as given, with no extension added. An
        /// existing file is overwritten with a warning. An IOException from the write is logged,
        /// and the index update is skipped.
        /// </summary>
        public static void SaveBytes(string filename, byte[] content)
        {

            string path = Application.persistentDataPath;
            string filepath = path.GetTrailingSlashedPath() + filename;
            Debug.Log(string.Format("Saving {0} ..", filepath));


            Util.CreateFolderIfNotExistent(path);
            try
            {
                if (File.Exists(filepath))
                    Debug.LogWarning(string.Format("The file {0} already exists, will be overwritten!", filepath));

                File.WriteAllBytes(filepath, content);
                AddToIndex(filepath);
            }
            catch (IOException e)
            {
                Debug.LogError(string.Format("An error occured during writing to disk: {0}\nStack: {1}", e.Message, e.StackTrace));
            }

        }


        public static string LoadTextfile(string filename)
        {
            string path = Application.persistentDataPath;
            string filepath = path.GetTrailingSlashedPath() + filename;

            if (!File.Exists(filepath))
            {
                Debug.LogError(string.Format("File {0} does not exist!", filepath));
                return null;
            }

            Debug.Log(string.Format("Opening file {0} ..", filepath));
            return Conversion.GetString(File.ReadAllBytes(filepath));
        }

        /// <summary>
        /// Needs the singleton Instance to run the coroutine. Without it, the callback is invoked
        /// with null at once, so here callback must not be null, unlike in the coroutine, which
        /// checks it.
        /// </summary>
        public static void LoadTextfileAsync(string filename, Action<string> callback)
        {
           
            if (ResourceManager.Instance == null)
            {
                Debug.LogError("Instance is NULL!");
                callback(null);
                return;
            }
            ResourceManager.Instance.StartCoroutine(ResourceManager.Instance.Co_LoadTextfileAsync(filename, callback));
        }

        IEnumerator Co_LoadTextfileAsync(string filename, Action<string> callback)
        {
            string path = Application.persistentDataPath;
            string filepath = path.GetTrailingSlashedPath() + filename;

            if (!File.Exists(filepath))
            {
                Debug.LogError(string.Format("File {0} does not exist!", filepath));

                if (callback != null)
                    callback(null);

                yield break;
            }

            WWW www = new WWW("file://" + filepath);
            while (!www.isDone)
            {
                yield return new WaitForSeconds(0.1f);
            }

            if (callback != null)
                callback(www.text);

        }




        public static Texture2D LoadTexture(string filename)
        {
            string path = Application.persistentDataPath;
            string filepath = path.GetTrailingSlashedPath() + filename;

            if (!File.Exists(filepath))
            {
                Debug.LogError(string.Format("File {0} does not exist!", filepath));
                return null;
            }

            Debug.Log(string.Format("Opening file {0} ..", filepath));
            // The 4x4 size is a placeholder; LoadImage replaces it with the decoded image's size.
            Texture2D texture = new Texture2D(4, 4);
            texture.LoadImage(File.ReadAllBytes(filepath));
            return texture;
        }

     

        public static void LoadTextureAsync(string filename, Action<Texture2D> callback)
        {
            Debug.Log("Loading Texture");
            if (ResourceManager.Instance == null)
            {
                Debug.LogError("Instance is NULL!");
                callback(null);
                return;
            }
            ResourceManager.Instance.StartCoroutine(ResourceManager.Instance.Co_LoadTextureAsync(filename, callback));
        }

        IEnumerator Co_LoadTextureAsync(string filename, Action<Texture2D> callback)
        {
            string path = Application.persistentDataPath;
            string filepath = path.GetTrailingSlashedPath() + filename;

            if (!File.Exists(filepath))
            {
                Debug.LogError(string.Format("File {0} does not exist!", filepath));

                if (callback != null)
                    callback(null);

                yield break;
            }

            WWW www = new WWW("file://" + filepath);
            while (!www.isDone)
            {
                yield return new WaitForSeconds(0.1f);
            }
     

            if (callback != null)
                callback(www.texture);
        }


        public static void DeleteFile(string filename)
        {
            string path = Application.persistentDataPath;
            string filepath = path.GetTrailingSlashedPath() + filename;

            File.Delete(filepath);
            // The file is deleted before the index check, so a missing entry only logs an error.
            // Every entry whose name plus extension matches is then removed.
            if (!Index.Any(res => res.filename + res.extension == filename))
            {
                Debug.LogError("deleting file " + filename + " but it does not exist in index!");
            }
            Index.RemoveAll(res => res.filename + res.extension == filename);
        }

        /// <summary>
        /// Checks the disk only, not the index.
        /// </summary>
        public static bool FileExists(string filename)
        {
            string path = Application.persistentDataPath;
            string filepath = path.GetTrailingSlashedPath() + filename;

            return File.Exists(filepath);
        }
    }
}
