// Stand-in for UnityEngine.Texture and UnityEngine.Texture2D: a size and real pixels.
namespace UnityEngine
{
    public partial class Texture : Object
    {
        public virtual int width { get { return 0; } }

        public virtual int height { get { return 0; } }
    }

    public partial class Texture2D : Texture
    {
        Color32[] m_Pixels;
        int m_Width;
        int m_Height;

        public Texture2D(int width, int height)
        {
            m_Width = width;
            m_Height = height;
            m_Pixels = new Color32[width * height];
        }

        public override int width { get { return m_Width; } }

        public override int height { get { return m_Height; } }
    }
}
