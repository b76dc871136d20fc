// Part of the engine stand-in: textures, render textures, sprites and image decode/encode (StbImageSharp/StbImageWriteSharp).
using System;
using System.IO;
using StbImageSharp;
using StbImageWriteSharp;

namespace UnityEngine
{
    /// <summary>
    /// In this stub both formats are only accepted: the Texture2D constructor ignores its format
    /// and mip-chain arguments.
    /// </summary>
    public enum TextureFormat
    {
        RGB24 = 3, RGBA32 = 4, ARGB32 = 5
    }
    public enum RenderTextureFormat
    {
        ARGB32 = 0, Default = 7
    }

    public class Texture : Object
    {
        protected int m_Width;
        protected int m_Height;

        public int width => m_Width;
        public int height => m_Height;
    }

    /// <summary>A texture with real pixels in memory; row 0 is the bottom row, as in Unity.</summary>
    public class Texture2D : Texture
    {
        internal Color32[] m_Pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            m_Width = Math.Max(width, 1);
            m_Height = Math.Max(height, 1);
            m_Pixels = new Color32[m_Width * m_Height];
        }

        internal void SetData(int w, int h, Color32[] pixels)
        {
            m_Width = w; m_Height = h; m_Pixels = pixels;
        }

        public Color GetPixel(int x, int y) =>
            m_Pixels[Mathf.Clamp(y, 0, m_Height - 1) * m_Width + Mathf.Clamp(x, 0, m_Width - 1)];
        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < m_Width && y < m_Height) m_Pixels[y * m_Width + x] = color;
        }
        public Color GetPixelBilinear(float u, float v)
        {
            float fx = u * m_Width - 0.5f, fy = v * m_Height - 0.5f;
            int x0 = Mathf.FloorToInt(fx), y0 = Mathf.FloorToInt(fy);
            float tx = fx - x0, ty = fy - y0;
            Color a = Color.Lerp(GetPixel(x0, y0), GetPixel(x0 + 1, y0), tx);
            Color b = Color.Lerp(GetPixel(x0, y0 + 1), GetPixel(x0 + 1, y0 + 1), tx);
            return Color.Lerp(a, b, ty);
        }

        public Color[] GetPixels() => Array.ConvertAll(m_Pixels, c => (Color)c);
        public void SetPixels(Color[] colors)
        {
            for (int i = 0; i < m_Pixels.Length && i < colors.Length; i++) m_Pixels[i] = colors[i];
        }

        /// <summary>
        /// Does nothing in this stub, since the pixels live only in the managed array; in Unity,
        /// Apply uploads the changed pixels to the GPU.
        /// </summary>
        public void Apply()
        {
        }

        /// <summary>Copies the given region of the active render texture (or the screen) into this texture at (destX, destY).</summary>
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
        {
            // Unlike Unity, which copies the rendered pixels, this stub fills the region with the
            // active render texture's clear colour, or opaque black when reading the screen. Only
            // source pixels inside that target's size are written.
            RenderTexture rt = RenderTexture.active;
            int sw = rt != null ? rt.width : Screen.width, sh = rt != null ? rt.height : Screen.height;
            Color32 fill = rt != null ? rt.m_Fill : new Color32(0, 0, 0, 255);
            int x0 = (int)source.x, y0 = (int)source.y;
            for (int j = 0; j < (int)source.height; j++)
                for (int i = 0; i < (int)source.width; i++)
                {
                    int sx = x0 + i, sy = y0 + j;
                    if (sx >= 0 && sy >= 0 && sx < sw && sy < sh) SetPixel(destX + i, destY + j, fill);
                }
        }
    }

    /// <summary>Image file decoding and encoding, as extension methods of Texture2D.</summary>
    public static class ImageConversion
    {
        /// <summary>Decodes a PNG or JPG into the texture, which takes the image's size.</summary>
        public static bool LoadImage(this Texture2D tex, byte[] data, bool markNonReadable = false)
        {
            if (tex == null || data == null || data.Length == 0) return false;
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
            int w = img.Width, h = img.Height;
            var px = new Color32[w * h];
            for (int y = 0; y < h; y++)
            {
                int src = (h - 1 - y) * w * 4;
                for (int x = 0; x < w; x++, src += 4) px[y * w + x] = new Color32(img.Data[src], img.Data[src + 1], img.Data[src + 2], img.Data[src + 3]);
            }
            tex.SetData(w, h, px);
            return true;
        }

        static byte[] Rows(Texture2D tex)
        {
            int w = tex.width, h = tex.height;
            var bytes = new byte[w * h * 4];
            for (int y = 0; y < h; y++)
            {
                int dst = (h - 1 - y) * w * 4;
                for (int x = 0; x < w; x++, dst += 4)
                {
                    Color32 c = tex.m_Pixels[y * w + x];
                    bytes[dst] = c.r; bytes[dst + 1] = c.g; bytes[dst + 2] = c.b; bytes[dst + 3] = c.a;
                }
            }
            return bytes;
        }

        public static byte[] EncodeToJPG(this Texture2D tex, int quality)
        {
            using var ms = new MemoryStream();
            new ImageWriter().WriteJpg(Rows(tex), tex.width, tex.height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, ms, Mathf.Clamp(quality, 1, 100));
            return ms.ToArray();
        }
        public static byte[] EncodeToJPG(this Texture2D tex) => EncodeToJPG(tex, 75);
    }

    /// <summary>A render target; it holds no pixels, only the colour a camera last cleared it to.</summary>
    public class RenderTexture : Texture
    {
        internal Color32 m_Fill;

        public static RenderTexture active { get; set; }

        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default)
        {
        }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            m_Width = width; m_Height = height;
        }

        /// <summary>
        /// This stub always creates a new texture and never reuses a pooled one as Unity may, and
        /// ReleaseTemporary does nothing.
        /// </summary>
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer = 0, RenderTextureFormat format = RenderTextureFormat.Default) =>
            new RenderTexture(width, height, depthBuffer, format);
        public static void ReleaseTemporary(RenderTexture temp)
        {
        }
    }

    public class Sprite : Object
    {
        Texture2D m_Texture;
        Rect m_Rect;

        public Texture2D texture => m_Texture;
        public Rect rect => m_Rect;

        /// <summary>
        /// This stub ignores pivot and pixelsPerUnit, unlike Unity, which stores them on the
        /// sprite.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f) =>
            texture == null ? null : new Sprite { m_Texture = texture, m_Rect = rect, name = texture.name };
    }
}
