// Stand-in for UnityEngine.GUILayout: records the labels drawn in the frame's OnGUI (nothing is drawn); the other controls are in GUI.Controls.cs.
using System.Collections.Generic;

namespace UnityEngine
{
    public static partial class GUILayout
    {
        internal static readonly List<string> labels = new List<string>();

        public static void Label(string text) { GUI.Record(text); }

        /// <summary>Nobody drags it here: the value stays.</summary>
        public static float HorizontalSlider(float value, float leftValue, float rightValue) { return value; }
    }
}
