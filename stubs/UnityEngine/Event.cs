// Stand-in for UnityEngine.Event, EventType and KeyCode: the event of the current OnGUI pass (the host's clicks, keys and typing, then Repaint).
namespace UnityEngine
{
    public enum EventType
    {
        MouseUp = 1,
        MouseDrag = 3,
        KeyDown = 4,
        KeyUp = 5,
        Repaint = 7,
        Used = 12,
        keyUp = 5
    }

    public enum KeyCode
    {
        None = 0,
        Return = 13,
        Backslash = 92,
        KeypadEnter = 271,
        UpArrow = 273
    }

    public sealed class Event
    {
        internal Event(EventType type) { this.type = type; }

        /// <summary>The event being processed; null outside OnGUI.</summary>
        public static Event current { get; internal set; }

        public EventType type { get; private set; }

        public KeyCode keyCode { get; internal set; }

        /// <summary>The typed character of a KeyDown, '\0' for other keys.</summary>
        internal char character;

        /// <summary>The text of the button a click is meant for.</summary>
        internal string target;

        /// <summary>A drag's slider (its place among the pass's sliders) and the value dragged to.</summary>
        internal int slider;
        internal float sliderValue;

        public bool isKey { get { return type == EventType.KeyDown || type == EventType.KeyUp; } }

        /// <summary>Marks the event as handled: the controls after this one see EventType.Used.</summary>
        public void Use() { type = EventType.Used; }
    }
}
