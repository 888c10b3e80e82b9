// Stand-in for UnityEngine.Gizmos: records the lines asked for in the frame's OnDrawGizmos (nothing is drawn).
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Gizmos
    {
        /// <summary>The lines of the last frame, from and to in world space, with their colour.</summary>
        internal static readonly List<KeyValuePair<Vector3, Vector3>> lines = new List<KeyValuePair<Vector3, Vector3>>();

        public static Color color { get; set; } = Color.white;

        public static void DrawRay(Vector3 from, Vector3 direction) { lines.Add(new KeyValuePair<Vector3, Vector3>(from, from + direction)); }

        public static void DrawLine(Vector3 from, Vector3 to) { lines.Add(new KeyValuePair<Vector3, Vector3>(from, to)); }
    }
}
