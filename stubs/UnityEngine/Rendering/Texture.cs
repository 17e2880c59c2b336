// Stand-in for Unity's UnityEngine.Texture, Texture2D and RenderTexture: keep their size, and Texture2D its real pixels.
using System;

namespace UnityEngine
{
    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7 }

    public class Texture : Object
    {
        [SerializeField] protected int m_Width;
        [SerializeField] protected int m_Height;

        public virtual int width { get => m_Width; set => m_Width = value; }
        public virtual int height { get => m_Height; set => m_Height = value; }
    }

    /// Pixels are 8 bits a channel; coordinates outside the texture repeat, as with Unity's default wrap mode.
    public class Texture2D : Texture
    {
        [SerializeField] TextureFormat m_Format;
        [SerializeField] Color32[] m_Pixels;

        /// A blank 1 x 1 texture (the loader's placeholder).
        public Texture2D() : this(1, 1) { }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            m_Width = Math.Max(1, width);
            m_Height = Math.Max(1, height);
            m_Format = textureFormat;
            m_Pixels = new Color32[m_Width * m_Height];
        }

        public TextureFormat format => m_Format;
        public override int width { get => m_Width; set { } }
        public override int height { get => m_Height; set { } }

        int Index(int x, int y)
        {
            x %= m_Width; if (x < 0) x += m_Width;
            y %= m_Height; if (y < 0) y += m_Height;
            return y * m_Width + x;
        }

        Color32 Store(Color c)
        {
            Color32 p = c;
            if (m_Format == TextureFormat.RGB24 || m_Format == TextureFormat.RGB565) p.a = 255;
            return p;
        }

        public Color GetPixel(int x, int y) => m_Pixels[Index(x, y)];

        public void SetPixel(int x, int y, Color color) => m_Pixels[Index(x, y)] = Store(color);

        /// The block's pixels row by row from the bottom left.
        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            var result = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++)
                    result[j * blockWidth + i] = m_Pixels[Index(x + i, y + j)];
            return result;
        }

        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++)
                    m_Pixels[Index(x + i, y + j)] = Store(colors[j * blockWidth + i]);
        }

        /// Uploads to the GPU in Unity; the pixels are already current here.
        public void Apply() { }
    }

    public class RenderTexture : Texture
    {
        /// A blank 256 x 256 target (the loader's placeholder).
        public RenderTexture() : this(256, 256, 0) { }

        public RenderTexture(int width, int height, int depth) { m_Width = width; m_Height = height; }
    }
}
