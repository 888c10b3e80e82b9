// Stand-in for UnityEngine's MeshRenderer and TextMesh and a renderer's enabled flag: kept (nothing is drawn).
namespace UnityEngine
{
    public partial class Renderer
    {
        public bool enabled { get; set; } = true;
    }

    public class MeshRenderer : Renderer
    {
    }

    public sealed class TextMesh : Component
    {
    }
}
