// Stand-in for UnityEngine's MeshRenderer, TrailRenderer and TextMesh and a renderer's enabled flag: kept (nothing is drawn).
namespace UnityEngine
{
    public partial class Renderer
    {
        public bool enabled { get; set; } = true;
    }

    public class MeshRenderer : Renderer
    {
    }

    public sealed class TrailRenderer : Renderer
    {
        /// <summary>Seconds a trail point lives; a negative time clears the trail.</summary>
        public float time { get; set; } = 5f;
    }

    public sealed class TextMesh : Component
    {
    }
}
