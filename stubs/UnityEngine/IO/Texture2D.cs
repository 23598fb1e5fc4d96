// Stand-in for UnityEngine.Texture2D (Unity engine): working replacement with a real RGBA32 pixel buffer (row 0 is the bottom row, as in Unity).
using System;

namespace UnityEngine
{
    public class Texture2D : Texture
    {
        // 4 bytes per pixel (r, g, b, a), rows from the bottom up.
        internal byte[] pixels;

        public TextureFormat format { get; private set; }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            // Pixels are always held as RGBA32 and mipChain is ignored. Unity stores the requested
            // format and allocates mip levels when mipChain is true.
            Allocate(width, height);
            format = textureFormat;
        }

        public override int width
        {
            get { return texWidth; }
            set { throw new NotSupportedException("Texture2D.width cannot be set: use Resize"); }
        }

        public override int height
        {
            get { return texHeight; }
            set { throw new NotSupportedException("Texture2D.height cannot be set: use Resize"); }
        }

        internal void Allocate(int w, int h)
        {
            if (w < 0 || h < 0) throw new ArgumentException("Texture size must not be negative");
            texWidth = w;
            texHeight = h;
            pixels = new byte[w * h * 4];
        }

        // Out-of-range coordinates wrap around (Unity's default wrap mode is Repeat).
        private int Index(int x, int y)
        {
            x %= texWidth;
            if (x < 0) x += texWidth;
            y %= texHeight;
            if (y < 0) y += texHeight;
            return (y * texWidth + x) * 4;
        }

        private static byte ToByte(float v)
        {
            if (v <= 0f) return 0;
            if (v >= 1f) return 255;
            return (byte)Math.Round(v * 255f);
        }

        private Color ColorAt(int i)
        {
            return new Color(pixels[i] / 255f, pixels[i + 1] / 255f, pixels[i + 2] / 255f, pixels[i + 3] / 255f);
        }

        private void Put(int i, Color c)
        {
            pixels[i] = ToByte(c.r);
            pixels[i + 1] = ToByte(c.g);
            pixels[i + 2] = ToByte(c.b);
            pixels[i + 3] = ToByte(c.a);
        }

        public Color GetPixel(int x, int y)
        {
            if (texWidth == 0 || texHeight == 0) return new Color(0f, 0f, 0f, 0f);
            return ColorAt(Index(x, y));
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x < 0 || y < 0 || x >= texWidth || y >= texHeight) return;
            Put(Index(x, y), color);
        }

        public Color[] GetPixels()
        {
            return GetPixels(0, 0, texWidth, texHeight);
        }

        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            CheckBlock(x, y, blockWidth, blockHeight);
            Color[] result = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++)
                    result[j * blockWidth + i] = ColorAt(((y + j) * texWidth + x + i) * 4);
            return result;
        }

        public void SetPixels(Color[] colors)
        {
            SetPixels(0, 0, texWidth, texHeight, colors);
        }

        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            CheckBlock(x, y, blockWidth, blockHeight);
            if (colors == null || colors.Length < blockWidth * blockHeight)
                throw new ArgumentException("Array size must be at least width*height");
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++)
                    Put(((y + j) * texWidth + x + i) * 4, colors[j * blockWidth + i]);
        }

        private void CheckBlock(int x, int y, int w, int h)
        {
            if (x < 0 || y < 0 || w < 0 || h < 0 || x + w > texWidth || y + h > texHeight)
                throw new ArgumentException("Texture rectangle is out of bounds");
        }

        // Pixels live only in memory: nothing to upload.
        public void Apply()
        {
        }

        // Copies from the screen. The stand-in draws nothing, so the screen is opaque black.
        public void ReadPixels(Rect source, int destX, int destY)
        {
            int w = (int)source.width;
            int h = (int)source.height;
            for (int j = 0; j < h; j++)
            {
                int y = destY + j;
                if (y < 0 || y >= texHeight) continue;
                for (int i = 0; i < w; i++)
                {
                    int x = destX + i;
                    if (x < 0 || x >= texWidth) continue;
                    int k = (y * texWidth + x) * 4;
                    pixels[k] = 0;
                    pixels[k + 1] = 0;
                    pixels[k + 2] = 0;
                    pixels[k + 3] = 255;
                }
            }
        }
    }
}
