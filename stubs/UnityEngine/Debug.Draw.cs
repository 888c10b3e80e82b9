// Stand-in for UnityEngine.Debug's line drawing: DrawLine and DrawRay record the lines of the frame (nothing is drawn).
using System.Collections.Generic;

namespace UnityEngine
{
    public static partial class Debug
    {
        /// <summary>The lines of the current frame, from and to in world space.</summary>
        internal static readonly List<KeyValuePair<Vector3, Vector3>> lines = new List<KeyValuePair<Vector3, Vector3>>();

        public static void DrawLine(Vector3 start, Vector3 end, Color color) { lines.Add(new KeyValuePair<Vector3, Vector3>(start, end)); }

        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { DrawLine(start, end, color); }

        public static void DrawRay(Vector3 start, Vector3 dir) { DrawLine(start, start + dir, Color.white); }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { DrawLine(start, start + dir, color); }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { DrawLine(start, start + dir, color); }
    }
}
