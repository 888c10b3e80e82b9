// Stand-in for UnityEngine.Material: keeps its colour and properties (nothing is rendered).
namespace UnityEngine
{
    public partial class Material : Object
    {
        internal Material() { }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }
    }
}
