// The engine stand-in's own frame driver, no Unity API (continued): after LateUpdate the cameras "render": OnPostRender goes to
// the scripts on every enabled camera's object; the host reads the GL vertices of the frame.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static partial class EngineHost
    {
        /// <summary>The GL vertices of the last frame's Begin/End blocks drawn in that mode (GL.LINES, GL.QUADS), in order.</summary>
        public static IList<Vector3> GLVertices(int mode)
        {
            return GL.blocks.Where(b => b.mode == mode).SelectMany(b => b.vertices).ToList();
        }

        /// <summary>The colours of those vertices.</summary>
        public static IList<Color> GLColors(int mode)
        {
            return GL.blocks.Where(b => b.mode == mode).SelectMany(b => b.colors).ToList();
        }

        static void RunPostRender()
        {
            GL.Clear();
            foreach (Camera camera in Object.FindObjectsOfType<Camera>().Where(c => c.enabled).ToList())
                foreach (MonoBehaviour mb in camera.GetComponents<MonoBehaviour>())
                    if (!mb.destroyed && mb.enabled && started.Contains(mb)) SendEngineMessage(mb, "OnPostRender");
        }
    }
}
