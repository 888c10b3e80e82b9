// Stand-in for the sampling settings of UnityEngine textures and render textures: plain values they keep (nothing is sampled on a GPU).
namespace UnityEngine
{
    public enum FilterMode { Bilinear = 1 }

    public enum TextureWrapMode { Repeat = 0 }

    public enum TextureFormat { RGB24 = 3, ARGB32 = 5, DXT5 = 12 }

    public enum RenderTextureFormat { ARGB32 = 0 }

    public partial class Texture
    {
        public int anisoLevel { get; set; } = 1;

        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;

        public float mipMapBias { get; set; }

        public TextureWrapMode wrapMode { get; set; } = TextureWrapMode.Repeat;

        public Vector2 texelSize { get { return new Vector2(1f / width, 1f / height); } }
    }

    public partial class Texture2D
    {
        bool m_MipMap = true;

        public TextureFormat format { get; private set; } = TextureFormat.ARGB32;

        /// <summary>The levels down to 1x1 with mipmaps, else 1.</summary>
        public int mipmapCount
        {
            get
            {
                if (!m_MipMap) return 1;
                int levels = 1;
                for (int size = Mathf.Max(width, height); size > 1; size /= 2) levels++;
                return levels;
            }
        }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height)
        {
            this.format = format;
            m_MipMap = mipmap;
        }

        public byte[] EncodeToJPG(int quality) { return Encode(true, quality); }
    }

    public partial class RenderTexture
    {
        public int antiAliasing { get; set; } = 1;

        public int depth { get; private set; }

        public bool enableRandomWrite { get; set; }

        public RenderTextureFormat format { get; set; }

        public bool generateMips { get; set; } = true;

        public bool isCubemap { get; set; }

        public bool isVolume { get; set; }

        public bool isPowerOfTwo { get { return Mathf.ClosestPowerOfTwo(width) == width && Mathf.ClosestPowerOfTwo(height) == height; } }

        public bool sRGB { get { return false; } }

        public bool useMipMap { get; set; }

        public int volumeDepth { get; set; }
    }
}
