// Stand-in for UnityEngine.Application's level loading (LoadLevel, LoadLevelAdditive, their Async forms, loadedLevelName) and
// AsyncOperation: a load takes effect at the end of the frame (EngineHost raises LevelLoaded for the host to build the scene).
using System.Collections.Generic;

namespace UnityEngine
{
    public static partial class Application
    {
        static readonly List<AsyncOperation> pendingLoads = new List<AsyncOperation>();

        /// <summary>The name of the last level loaded (not additively).</summary>
        public static string loadedLevelName { get; internal set; } = "";

        public static void LoadLevel(string name) { QueueLoad(name, false); }

        public static void LoadLevelAdditive(string name) { QueueLoad(name, true); }

        public static AsyncOperation LoadLevelAsync(string levelName) { return QueueLoad(levelName, false); }

        public static AsyncOperation LoadLevelAdditiveAsync(string levelName) { return QueueLoad(levelName, true); }

        static AsyncOperation QueueLoad(string name, bool additive)
        {
            AsyncOperation load = new AsyncOperation(name, additive);
            pendingLoads.Add(load);
            return load;
        }

        internal static List<AsyncOperation> TakePendingLoads()
        {
            List<AsyncOperation> loads = new List<AsyncOperation>(pendingLoads);
            pendingLoads.Clear();
            return loads;
        }

        internal static void ResetLevels()
        {
            pendingLoads.Clear();
            loadedLevelName = "";
        }
    }

    /// <summary>A level load under way: done once the load took effect.</summary>
    public class AsyncOperation : YieldInstruction
    {
        internal readonly string levelName;
        internal readonly bool additive;

        internal AsyncOperation(string levelName, bool additive)
        {
            this.levelName = levelName;
            this.additive = additive;
        }

        public bool isDone { get; internal set; }

        internal override bool keepWaiting { get { return !isDone; } }
    }
}
