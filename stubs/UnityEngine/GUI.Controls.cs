// Stand-in for UnityEngine.GUI and GUILayout's controls: a button returns true in the pass of the host's click on its text (or
// its image's name), the focused text field (else the first one of the pass) takes the host's typed characters, key focus is
// kept by control name, windows call their function; the texts of labels and text areas are recorded in the Repaint pass (nothing is drawn).
using System.Collections.Generic;

namespace UnityEngine
{
    public static partial class GUI
    {
        public delegate void WindowFunction(int id);

        static string focused = "";
        static string nextName = "";
        static bool fieldSeen;

        /// <summary>Before each OnGUI pass.</summary>
        internal static void BeginPass() { fieldSeen = false; nextName = ""; GUILayout.sliders = 0; }

        internal static void ResetState() { focused = ""; nextName = ""; windows.Clear(); }

        internal static void Record(string text)
        {
            if (Event.current == null || Event.current.type == EventType.Repaint) GUILayout.labels.Add(text);
        }

        static string TakeName()
        {
            string name = nextName;
            nextName = "";
            return name;
        }

        internal static bool Clicked(string text)
        {
            TakeName();
            Event e = Event.current;
            if (e == null || e.type != EventType.MouseUp || e.target != text) return false;
            e.Use();
            return true;
        }

        internal static string Field(string text)
        {
            string name = TakeName();
            bool first = !fieldSeen;
            fieldSeen = true;
            Event e = Event.current;
            if (e == null || e.type != EventType.KeyDown || e.character == '\0') return text;
            if (focused.Length > 0 ? name != focused : !first) return text;
            e.Use();
            return text + e.character;
        }

        public static void Label(Rect position, string text) { TakeName(); Record(text); }

        public static bool Button(Rect position, string text) { return Clicked(text); }

        public static string TextField(Rect position, string text) { return Field(text); }

        public static string TextArea(Rect position, string text) { TakeName(); Record(text); return text; }

        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect) { return scrollPosition; }

        public static void EndScrollView() { }

        public static void BeginGroup(Rect position) { }

        public static void EndGroup() { }

        static readonly List<KeyValuePair<int, WindowFunction>> windows = new List<KeyValuePair<int, WindowFunction>>();

        /// <summary>The window's function is called once the pass's OnGUI calls are over, as Unity draws windows last; the
        /// window is not dragged, so its rect comes back as it was.</summary>
        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
        {
            windows.Add(new KeyValuePair<int, WindowFunction>(id, func));
            return clientRect;
        }

        internal static void RunWindows()
        {
            KeyValuePair<int, WindowFunction>[] pending = windows.ToArray();
            windows.Clear();
            foreach (KeyValuePair<int, WindowFunction> w in pending) w.Value(w.Key);
        }

        public static void DragWindow(Rect position) { }

        public static void SetNextControlName(string name) { nextName = name; }

        public static string GetNameOfFocusedControl() { return focused; }

        public static void FocusControl(string name) { focused = name ?? ""; }
    }

    public static partial class GUILayout
    {
        public static string TextField(string text) { return GUI.Field(text); }

        public static string TextField(string text, GUIStyle style) { return GUI.Field(text); }

        public static string TextArea(string text, GUIStyle style) { GUI.Record(text); return text; }

        public static bool Button(Texture image, GUIStyle style) { return GUI.Clicked(image != null ? image.name : null); }

        public static void BeginHorizontal() { }

        public static void EndHorizontal() { }

        public static void BeginVertical(GUIStyle style) { }

        public static void EndVertical() { }

        public static Vector2 BeginScrollView(Vector2 scrollPosition) { return scrollPosition; }

        public static void EndScrollView() { }
    }

    public static partial class EngineHost
    {
        static readonly List<Event> guiEvents = new List<Event>();

        /// <summary>Clicks the GUI button with that text (or image name) in the next frame's OnGUI.</summary>
        public static void ClickGuiButton(string text) { guiEvents.Add(new Event(EventType.MouseUp) { target = text }); }

        /// <summary>Drags the slider (counted in the order OnGUI draws them, from 0) to the value in the next frame's OnGUI.</summary>
        public static void DragGuiSlider(int slider, float value) { guiEvents.Add(new Event(EventType.MouseDrag) { slider = slider, sliderValue = value }); }

        /// <summary>Presses and releases a key in the next frame's OnGUI.</summary>
        public static void PressGuiKey(KeyCode key)
        {
            guiEvents.Add(new Event(EventType.KeyDown) { keyCode = key });
            guiEvents.Add(new Event(EventType.KeyUp) { keyCode = key });
        }

        /// <summary>Types the text, one key event per character, into the focused text field in the next frame's OnGUI.</summary>
        public static void TypeGuiText(string text)
        {
            foreach (char c in text) guiEvents.Add(new Event(EventType.KeyDown) { character = c });
        }

        /// <summary>One OnGUI pass per event the host queued, then the Repaint pass.</summary>
        static void RunGuiPasses()
        {
            List<Event> events = new List<Event>(guiEvents);
            guiEvents.Clear();
            events.Add(new Event(EventType.Repaint));
            foreach (Event e in events)
            {
                Event.current = e;
                GUI.BeginPass();
                CallAll("OnGUI");
                GUI.RunWindows();
            }
            Event.current = null;
        }

        static void ResetGui()
        {
            guiEvents.Clear();
            GUI.ResetState();
        }
    }
}
