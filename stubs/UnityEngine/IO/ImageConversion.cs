// Stand-in for UnityEngine.ImageConversion (Unity engine): working replacement; decodes with StbImageSharp, encodes with StbImageWriteSharp.
using System;
using System.IO;
using StbImageSharp;
using StbImageWriteSharp;

namespace UnityEngine
{
    /// <summary>
    /// Decodes image bytes into a texture's bottom-up RGBA pixel array, and encodes that array back
    /// to PNG or JPG, flipping the row order in each direction.
    /// </summary>
    public static class ImageConversion
    {
        // Replaces size and pixels with the decoded PNG/JPG (or other stb format). False when the data is no image.
        public static bool LoadImage(this Texture2D tex, byte[] data)
        {
            return LoadImage(tex, data, false);
        }

        /// <summary>
        /// markNonReadable is ignored here, so the texture stays readable. In Unity, passing true
        /// frees the CPU copy of the pixels.
        /// </summary>
        public static bool LoadImage(this Texture2D tex, byte[] data, bool markNonReadable)
        {
            if (tex == null) throw new ArgumentNullException("tex");
            if (data == null || data.Length == 0) return false;
            ImageResult img;
            try
            {
                img = ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
            }
            catch (Exception)
            {
                return false;
            }
            if (img == null || img.Data == null) return false;
            tex.Allocate(img.Width, img.Height);
            FlipRows(img.Data, tex.pixels, img.Width, img.Height);
            return true;
        }

        public static byte[] EncodeToPNG(this Texture2D tex)
        {
            byte[] top = TopDown(tex);
            using (MemoryStream ms = new MemoryStream())
            {
                new ImageWriter().WritePng(top, tex.width, tex.height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, ms);
                return ms.ToArray();
            }
        }

        public static byte[] EncodeToJPG(this Texture2D tex)
        {
            return EncodeToJPG(tex, 75);
        }

        // JPG has no alpha: only r, g, b are written.
        public static byte[] EncodeToJPG(this Texture2D tex, int quality)
        {
            if (quality < 1) quality = 1;
            if (quality > 100) quality = 100;
            byte[] top = TopDown(tex);
            byte[] rgb = new byte[tex.width * tex.height * 3];
            for (int i = 0, j = 0; i < top.Length; i += 4, j += 3)
            {
                rgb[j] = top[i];
                rgb[j + 1] = top[i + 1];
                rgb[j + 2] = top[i + 2];
            }
            using (MemoryStream ms = new MemoryStream())
            {
                new ImageWriter().WriteJpg(rgb, tex.width, tex.height, StbImageWriteSharp.ColorComponents.RedGreenBlue, ms, quality);
                return ms.ToArray();
            }
        }

        private static byte[] TopDown(Texture2D tex)
        {
            if (tex == null) throw new ArgumentNullException("tex");
            byte[] top = new byte[tex.pixels.Length];
            FlipRows(tex.pixels, top, tex.width, tex.height);
            return top;
        }

        // Image files list rows from the top; Unity's row 0 is the bottom one.
        private static void FlipRows(byte[] src, byte[] dst, int w, int h)
        {
            int stride = w * 4;
            for (int y = 0; y < h; y++)
                Buffer.BlockCopy(src, y * stride, dst, (h - 1 - y) * stride, stride);
        }
    }
}
