// Stand-in for UnityEngine.GUILayout: records the labels asked for in the frame's OnGUI (nothing is drawn).
using System.Collections.Generic;

namespace UnityEngine
{
    public static class GUILayout
    {
        internal static readonly List<string> labels = new List<string>();

        public static void Label(string text) { labels.Add(text); }

        /// <summary>Nobody drags it here: the value stays.</summary>
        public static float HorizontalSlider(float value, float leftValue, float rightValue) { return value; }
    }
}
