// Stand-in for UnityEngine.RenderTexture and Texture2D.ReadPixels: a render target's size and the active target; nothing is
// rendered, so ReadPixels copies a blank (opaque black) image of the screen or the active target.
namespace UnityEngine
{
    public enum TextureFormat
    {
        RGB24 = 3
    }

    public class RenderTexture : Texture
    {
        readonly int m_Width;
        readonly int m_Height;

        public RenderTexture(int width, int height, int depth)
        {
            m_Width = width;
            m_Height = height;
        }

        public override int width { get { return m_Width; } }

        public override int height { get { return m_Height; } }

        public static RenderTexture active { get; set; }
    }

    public partial class Texture2D
    {
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }

        /// <summary>Copies the source rectangle (clipped to the active target or the screen and to this texture) to destX, destY.</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            int sourceWidth = RenderTexture.active != null ? RenderTexture.active.width : Screen.width;
            int sourceHeight = RenderTexture.active != null ? RenderTexture.active.height : Screen.height;
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++)
                {
                    int sx = (int)source.x + x, sy = (int)source.y + y, dx = destX + x, dy = destY + y;
                    if (sx < 0 || sy < 0 || sx >= sourceWidth || sy >= sourceHeight || dx >= m_Width || dy >= m_Height) continue;
                    m_Pixels[dy * m_Width + dx] = new Color32(0, 0, 0, 255);
                }
        }
    }
}
