// Stand-in for UnityEngine.RenderTexture and Texture2D.ReadPixels: a render target of a size; nothing is rendered, so reading pixels reads a blank screen.
namespace UnityEngine
{
    public partial class RenderTexture : Texture
    {
        readonly int m_Width;
        readonly int m_Height;

        public RenderTexture(int width, int height, int depth)
        {
            m_Width = width;
            m_Height = height;
            this.depth = depth;
        }

        public override int width { get { return m_Width; } }

        public override int height { get { return m_Height; } }

        public static RenderTexture active { get; set; }
    }

    public partial class Camera
    {
        /// <summary>Renders into the target texture; nothing is drawn here, so the target stays blank.</summary>
        public void Render() { }
    }

    public partial class Texture2D
    {
        public Color GetPixel(int x, int y)
        {
            x = Mathf.Clamp(x, 0, m_Width - 1);
            y = Mathf.Clamp(y, 0, m_Height - 1);
            return m_Pixels[y * m_Width + x];
        }

        /// <summary>Copies the rect of the active render target (blank here) into the pixels at the destination.</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++)
                    if (destX + x < m_Width && destY + y < m_Height) m_Pixels[(destY + y) * m_Width + destX + x] = new Color32(0, 0, 0, 0);
        }
    }
}
