// Stand-in for UnityEngine.GUIStyle, GUIStyleState, RectOffset, TextAnchor and Font: a style's settings, kept (nothing is drawn).
namespace UnityEngine
{
    public enum TextAnchor
    {
        MiddleLeft = 3
    }

    public class Font : Object
    {
    }

    public class RectOffset
    {
        readonly int left, right, top, bottom;

        public RectOffset(int left, int right, int top, int bottom)
        {
            this.left = left;
            this.right = right;
            this.top = top;
            this.bottom = bottom;
        }
    }

    public class GUIStyleState
    {
        public Texture2D background { get; set; }

        public Color textColor { get; set; } = Color.black;
    }

    public class GUIStyle
    {
        public GUIStyle() { }

        /// <summary>A style named after a skin's style ("Button"); the skin's looks are not kept.</summary>
        public GUIStyle(string styleName) { }

        public GUIStyleState normal { get; set; } = new GUIStyleState();
        public GUIStyleState active { get; set; } = new GUIStyleState();
        public GUIStyleState hover { get; set; } = new GUIStyleState();
        public float fixedWidth { get; set; }
        public float fixedHeight { get; set; }
        public Font font { get; set; }
        public int fontSize { get; set; }
        public TextAnchor alignment { get; set; }
        public RectOffset padding { get; set; } = new RectOffset(0, 0, 0, 0);
        public RectOffset margin { get; set; } = new RectOffset(0, 0, 0, 0);
    }
}
