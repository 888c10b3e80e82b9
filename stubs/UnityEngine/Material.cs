// Stand-in for UnityEngine.Material: keeps its colour (nothing is rendered).
namespace UnityEngine
{
    public partial class Material : Object
    {
        internal Material() { }

        public Color color { get; set; } = Color.white;
    }
}
