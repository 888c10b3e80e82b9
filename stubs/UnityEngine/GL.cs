// Stand-in for UnityEngine.GL: records the vertices of each Begin/End block of the frame with its mode and colours (nothing is drawn).
using System.Collections.Generic;

namespace UnityEngine
{
    public static class GL
    {
        public const int LINES = 1;
        public const int QUADS = 7;

        internal sealed class Block
        {
            internal int mode;
            internal readonly List<Vector3> vertices = new List<Vector3>();
            internal readonly List<UnityEngine.Color> colors = new List<UnityEngine.Color>();
        }

        internal static readonly List<Block> blocks = new List<Block>();
        static Block open;
        static UnityEngine.Color current = UnityEngine.Color.white;
        static int depth;

        public static void Begin(int mode)
        {
            open = new Block { mode = mode };
        }

        public static void Color(UnityEngine.Color c) { current = c; }

        /// <summary>Ignored outside Begin/End, as in Unity.</summary>
        public static void Vertex(Vector3 v)
        {
            if (open == null) return;
            open.vertices.Add(v);
            open.colors.Add(current);
        }

        public static void End()
        {
            if (open == null) return;
            blocks.Add(open);
            open = null;
        }

        /// <summary>
        /// Only a depth count here: no matrix is saved or restored, unlike Unity's GL, where
        /// PopMatrix restores the matrices PushMatrix saved.
        /// </summary>
        public static void PushMatrix() { depth++; }

        public static void PopMatrix() { if (depth > 0) depth--; }

        internal static void Clear()
        {
            blocks.Clear();
            open = null;
            depth = 0;
            current = UnityEngine.Color.white;
        }
    }
}
