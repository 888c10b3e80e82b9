// Stand-in for UnityEngine.Texture2D's image codecs: LoadImage decodes PNG/JPG (StbImageSharp), EncodeToPNG and EncodeToJPG
// encode the pixels (StbImageWriteSharp). Image rows run top-down, Unity's pixel rows bottom-up.
using System;
using System.IO;
using StbImageSharp;
using StbImageWriteSharp;

namespace UnityEngine
{
    public partial class Texture2D
    {
        /// <summary>Replaces size and pixels with the decoded image; false (texture unchanged) when the data is no image.</summary>
        public bool LoadImage(byte[] data)
        {
            ImageResult image;
            try
            {
                image = ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
            }
            catch (Exception)
            {
                return false;
            }
            m_Width = image.Width;
            m_Height = image.Height;
            m_Pixels = new Color32[m_Width * m_Height];
            for (int y = 0; y < m_Height; y++)
                for (int x = 0; x < m_Width; x++)
                {
                    int i = ((m_Height - 1 - y) * m_Width + x) * 4;
                    m_Pixels[y * m_Width + x] = new Color32(image.Data[i], image.Data[i + 1], image.Data[i + 2], image.Data[i + 3]);
                }
            return true;
        }

        public byte[] EncodeToPNG() { return Encode(false, 0); }

        /// <summary>JPG at Unity's default quality 75.</summary>
        public byte[] EncodeToJPG() { return Encode(true, 75); }

        byte[] Encode(bool jpg, int quality)
        {
            byte[] rgba = new byte[m_Width * m_Height * 4];
            for (int y = 0; y < m_Height; y++)
                for (int x = 0; x < m_Width; x++)
                {
                    Color32 c = m_Pixels[y * m_Width + x];
                    int i = ((m_Height - 1 - y) * m_Width + x) * 4;
                    rgba[i] = c.r;
                    rgba[i + 1] = c.g;
                    rgba[i + 2] = c.b;
                    rgba[i + 3] = c.a;
                }
            using (MemoryStream stream = new MemoryStream())
            {
                ImageWriter writer = new ImageWriter();
                if (jpg) writer.WriteJpg(rgba, m_Width, m_Height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream, quality);
                else writer.WritePng(rgba, m_Width, m_Height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream);
                return stream.ToArray();
            }
        }
    }
}
