// Stand-in for UnityEngine.Material's shader and named colours and floats, and UnityEngine.Shader: kept by name.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        internal Shader(string source) { name = source; }
    }

    public partial class Material
    {
        Dictionary<string, Color> m_Colors = new Dictionary<string, Color> { { "_Color", Color.white } };
        Dictionary<string, float> m_Floats = new Dictionary<string, float>();

        /// <summary>A material with a shader made from its source text.</summary>
        public Material(string contents) { shader = new Shader(contents); }

        /// <summary>A copy of the source's shader and property values.</summary>
        public Material(Material source)
        {
            shader = source.shader;
            m_Colors = new Dictionary<string, Color>(source.m_Colors);
            m_Floats = new Dictionary<string, float>(source.m_Floats);
        }

        public Shader shader { get; set; }

        /// <summary>Black for a colour never set, as for a shader without it.</summary>
        public Color GetColor(string propertyName)
        {
            Color c;
            return m_Colors.TryGetValue(propertyName, out c) ? c : new Color(0f, 0f, 0f, 0f);
        }

        public void SetColor(string propertyName, Color color) { m_Colors[propertyName] = color; }

        public void SetFloat(string propertyName, float value) { m_Floats[propertyName] = value; }

        public bool SetPass(int pass) { return true; }

        internal override Object CloneAsset()
        {
            Material copy = new Material(this);
            copy.hideFlags = hideFlags;
            return copy;
        }
    }
}
