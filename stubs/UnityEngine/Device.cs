// Stand-in for UnityEngine.Screen, SystemInfo and QualitySettings: plain values of a desktop device that the host may set (EngineHost.SetDevice).
using System;

namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get; internal set; } = 1280;

        public static int height { get; internal set; } = 800;

        /// <summary>
        /// Only width and height are stored; fullscreen and preferredRefreshRate are ignored,
        /// though Unity applies both.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    public enum DeviceType
    {
        Desktop = 3
    }

    public enum NPOTSupport
    {
        None = 0,
        Restricted = 1,
        Full = 2
    }

    public static class SystemInfo
    {
        /// <summary>
        /// Always Desktop, where Unity reports the running device's kind.
        /// </summary>
        public static DeviceType deviceType { get { return DeviceType.Desktop; } }

        public static string deviceModel { get; internal set; } = "Headless";

        public static string deviceName { get { return Environment.MachineName; } }

        /// <summary>Stable for this machine and user.</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                byte[] hash = System.Security.Cryptography.SHA1.HashData(System.Text.Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
                return Convert.ToHexString(hash).ToLowerInvariant();
            }
        }

        public static NPOTSupport npotSupport { get; internal set; } = NPOTSupport.Full;

        public static int graphicsShaderLevel { get { return 30; } }

        /// <summary>Unknown, as on most devices.</summary>
        public static int graphicsPixelFillrate { get { return -1; } }

        public static int graphicsMemorySize { get { return 1024; } }

        public static int processorCount { get { return Environment.ProcessorCount; } }
    }

    public static class QualitySettings
    {
        static int level = 3;

        public static string[] names { get { return new[] { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" }; } }

        public static int GetQualityLevel() { return level; }

        /// <summary>
        /// applyExpensiveChanges is ignored and only the stored index changes, clamped into the
        /// names: 9 gives 5.
        /// </summary>
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) { level = Mathf.Clamp(index, 0, names.Length - 1); }
    }

    public static partial class EngineHost
    {
        /// <summary>The device's model name and its GPU's support of textures whose sides are no power of two.</summary>
        public static void SetDevice(string model, NPOTSupport npotSupport)
        {
            SystemInfo.deviceModel = model;
            SystemInfo.npotSupport = npotSupport;
        }
    }
}
