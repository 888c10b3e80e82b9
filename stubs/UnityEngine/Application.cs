// Stand-in for UnityEngine.Application: the data folders the host set, the frame rate asked for, Quit recorded.
using System;
using System.IO;

namespace UnityEngine
{
    public static partial class Application
    {
        static string m_PersistentDataPath;

        /// <summary>The folder that EngineHost.SetPersistentDataPath gave, else a new temporary one.</summary>
        public static string persistentDataPath
        {
            get
            {
                // Unity keeps one folder per application; without a host path, each run here gets
                // a new temporary one.
                if (m_PersistentDataPath == null)
                    m_PersistentDataPath = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "persistent-" + Guid.NewGuid().ToString("N"))).FullName;
                return m_PersistentDataPath;
            }
            internal set { m_PersistentDataPath = value; }
        }

        public static int targetFrameRate { get; set; }

        public static bool isPlaying { get { return true; } }

        public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.BelowNormal;

        internal static bool quitCalled;

        /// <summary>
        /// Only recorded; Unity closes the player.
        /// </summary>
        public static void Quit() { quitCalled = true; }

        internal static readonly System.Collections.Generic.List<string> openedUrls = new System.Collections.Generic.List<string>();

        public static void OpenURL(string url) { openedUrls.Add(url); }

        internal static void Reset()
        {
            quitCalled = false;
            openedUrls.Clear();
        }
    }

    public enum ThreadPriority
    {
        Low = 0,
        BelowNormal = 1
    }
}
