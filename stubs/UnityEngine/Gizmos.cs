// Stand-in for UnityEngine.Gizmos: records the lines asked for in the frame's OnDrawGizmos and keeps the matrix (nothing is
// drawn: spheres and cubes leave no trace).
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

        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;

        public static void DrawSphere(Vector3 center, float radius) { }

        public static void DrawCube(Vector3 center, Vector3 size) { }
    }
}
