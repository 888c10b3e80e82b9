// Stand-in for UnityEngine.Application.dataPath: the game's data folder, one the host set (EngineHost.SetDataPath) or "Data" beside the program.
using System;
using System.IO;

namespace UnityEngine
{
    public static partial class Application
    {
        static string m_DataPath;

        public static string dataPath
        {
            get { return m_DataPath ?? Path.Combine(AppContext.BaseDirectory, "Data"); }
            internal set { m_DataPath = value; }
        }
    }

    public static partial class EngineHost
    {
        public static void SetDataPath(string path) { Application.dataPath = path; }
    }
}
