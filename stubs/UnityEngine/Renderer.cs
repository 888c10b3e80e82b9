// Stand-in for UnityEngine.Renderer: its shared material and, once asked for, its own copy (nothing is rendered).
using System;

namespace UnityEngine
{
    public partial class Renderer : Component
    {
        Material m_SharedMaterial;
        [NonSerialized] bool m_OwnMaterial;

        public Material sharedMaterial
        {
            get { return m_SharedMaterial; }
            set { m_SharedMaterial = value; m_OwnMaterial = false; }
        }

        /// <summary>This renderer's own material: the first call copies the shared one (or makes one) and uses the copy from then on.</summary>
        public Material material
        {
            get
            {
                if (!m_OwnMaterial)
                {
                    m_SharedMaterial = m_SharedMaterial != null ? (Material)m_SharedMaterial.CloneAsset() : new Material();
                    m_OwnMaterial = true;
                }
                return m_SharedMaterial;
            }
        }
    }
}
