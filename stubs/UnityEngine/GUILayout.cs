// Stand-in for UnityEngine.GUILayout: records the labels drawn in the frame's OnGUI (nothing is drawn), sliders take the host's drags; the other controls are in GUI.Controls.cs.
using System.Collections.Generic;

namespace UnityEngine
{
    public static partial class GUILayout
    {
        internal static readonly List<string> labels = new List<string>();

        /// <summary>The sliders met so far in the pass.</summary>
        internal static int sliders;

        public static void Label(string text) { GUI.Record(text); }

        /// <summary>The value the host dragged this slider to (EngineHost.DragGuiSlider), within its range; else the value stays.</summary>
        public static float HorizontalSlider(float value, float leftValue, float rightValue)
        {
            Event e = Event.current;
            if (e == null || e.type != EventType.MouseDrag || e.slider != sliders++) return value;
            e.Use();
            return Mathf.Clamp(e.sliderValue, Mathf.Min(leftValue, rightValue), Mathf.Max(leftValue, rightValue));
        }
    }
}
