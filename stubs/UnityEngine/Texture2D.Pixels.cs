// Stand-in for the pixel access of UnityEngine.Texture2D: read and write the kept pixels (row 0 at the bottom), resize, copy by Instantiate, Apply (no GPU: nothing to upload).
using System;

namespace UnityEngine
{
    public partial class Texture2D
    {
        /// <summary>For Instantiate's copy, which then copies size and pixels.</summary>
        Texture2D() { }

        public Color32[] GetPixels32() { return (Color32[])m_Pixels.Clone(); }

        public void SetPixels32(Color32[] colors)
        {
            if (colors.Length != m_Width * m_Height) throw new ArgumentException("SetPixels32 called with invalid number of pixels in the array");
            m_Pixels = (Color32[])colors.Clone();
        }

        /// <summary>As in Unity, the contents are undefined afterwards (here: cleared).</summary>
        public bool Resize(int width, int height)
        {
            m_Width = width;
            m_Height = height;
            m_Pixels = new Color32[width * height];
            return true;
        }

        public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false) { }
    }
}
