// Stand-in for UnityEngine.Material's main texture: kept (nothing is rendered).
namespace UnityEngine
{
    public partial class Material
    {
        public Texture mainTexture { get; set; }
    }
}
