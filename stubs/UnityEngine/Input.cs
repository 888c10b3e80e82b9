// Stand-in for UnityEngine.Input: returns the axes, buttons, keys and mouse state that the host set (EngineHost.SetAxis, SetButton).
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly HashSet<string> held = new HashSet<string>();
        static readonly HashSet<string> down = new HashSet<string>();
        static readonly HashSet<string> up = new HashSet<string>();

        public static Vector3 mousePosition { get; internal set; }

        public static bool multiTouchEnabled { get; set; }

        public static bool anyKeyDown { get { return down.Count > 0; } }

        /// <summary>
        /// An axis the host never set reads 0 here, unlike Unity, which throws an ArgumentException
        /// for an axis not set up in the Input Manager.
        /// </summary>
        public static float GetAxis(string axisName)
        {
            float value;
            return axes.TryGetValue(axisName, out value) ? value : 0f;
        }

        public static bool GetButton(string buttonName) { return held.Contains(buttonName); }

        public static bool GetButtonDown(string buttonName) { return down.Contains(buttonName); }

        public static bool GetKeyDown(string name) { return down.Contains("key:" + name); }

        public static bool GetMouseButton(int button) { return held.Contains("mouse:" + button); }

        public static bool GetMouseButtonDown(int button) { return down.Contains("mouse:" + button); }

        public static bool GetMouseButtonUp(int button) { return up.Contains("mouse:" + button); }

        internal static void SetHeld(string name, bool isHeld)
        {
            if (isHeld && held.Add(name)) down.Add(name);
            if (!isHeld && held.Remove(name)) up.Add(name);
        }

        internal static void EndFrame()
        {
            down.Clear();
            up.Clear();
        }

        internal static void Reset()
        {
            axes.Clear();
            held.Clear();
            EndFrame();
            mousePosition = Vector3.zero;
        }
    }
}
