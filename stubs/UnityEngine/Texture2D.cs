// Plain stand-in of the Unity engine's Texture2D, TextureFormat and MovieTexture: a Texture2D keeps
// real pixels, 8 bits a channel, rows bottom-up (pixel (0,0) is the bottom-left one); ReadPixels
// copies from a blank screen (the stand-in has no renderer: the screen is opaque black); PNG is
// encoded and decoded by the BigGustave package. A MovieTexture is a named texture with no frames.
using System;
using BigGustave;

namespace UnityEngine
{
    public enum TextureFormat
    {
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5,
    }

    public class Texture2D : Texture
    {
        TextureFormat m_format;
        Color32[] pixels;

        /// <summary>
        /// An ARGB32 texture. Its pixels start opaque white (the engine leaves them undefined): a
        /// texture drawn before any SetPixel shows the GUI colour it is drawn with, and ReadPixels,
        /// SetPixels and LoadImage overwrite them.
        /// </summary>
        public Texture2D(int width, int height)
            : this(width, height, TextureFormat.ARGB32, true)
        {
        }

        /// <summary>The stand-in keeps mip level 0 only, with or without a mip chain.</summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            if (width < 0 || height < 0)
                throw new ArgumentException("Texture dimensions must not be negative.");
            m_format = format;
            m_width = width;
            m_height = height;
            pixels = new Color32[width * height];
            for (int i = 0; i < pixels.Length; i++)
                pixels[i] = new Color32(255, 255, 255, 255);
        }

        public TextureFormat format { get { return m_format; } }

        /// <summary>The size changes through LoadImage only.</summary>
        public override int width
        {
            get { return m_width; }
            set { throw new NotSupportedException("A texture's width cannot be set."); }
        }

        public override int height
        {
            get { return m_height; }
            set { throw new NotSupportedException("A texture's height cannot be set."); }
        }

        /// <summary>The colour as the format stores it: 8 bits a channel, RGB24 keeps no alpha.</summary>
        Color32 Store(Color color)
        {
            Color32 c = color;
            if (m_format == TextureFormat.RGB24)
                c.a = 255;
            return c;
        }

        /// <summary>A coordinate outside the texture is clamped or repeated after wrapMode, as in the engine.</summary>
        int Wrap(int i, int size)
        {
            if (wrapMode == TextureWrapMode.Repeat)
                return ((i % size) + size) % size;
            return i < 0 ? 0 : (i >= size ? size - 1 : i);
        }

        static void CheckMipLevel(int miplevel)
        {
            if (miplevel != 0)
                throw new ArgumentOutOfRangeException("miplevel", "The stand-in keeps mip level 0 only.");
        }

        public Color GetPixel(int x, int y)
        {
            return pixels[Wrap(y, m_height) * m_width + Wrap(x, m_width)];
        }

        public void SetPixel(int x, int y, Color color)
        {
            pixels[Wrap(y, m_height) * m_width + Wrap(x, m_width)] = Store(color);
        }

        /// <summary>Bilinear sample at normalized (u, v); pixel centres lie at (i + 0.5) / size.</summary>
        public Color GetPixelBilinear(float u, float v)
        {
            float x = u * m_width - 0.5f;
            float y = v * m_height - 0.5f;
            int x0 = Mathf.FloorToInt(x);
            int y0 = Mathf.FloorToInt(y);
            float fx = x - x0;
            float fy = y - y0;
            Color bottom = Color.Lerp(GetPixel(x0, y0), GetPixel(x0 + 1, y0), fx);
            Color top = Color.Lerp(GetPixel(x0, y0 + 1), GetPixel(x0 + 1, y0 + 1), fx);
            return Color.Lerp(bottom, top, fy);
        }

        /// <summary>All pixels, row by row from the bottom.</summary>
        public Color[] GetPixels(int miplevel = 0)
        {
            return GetPixels(0, 0, m_width, m_height, miplevel);
        }

        /// <summary>A block of pixels, row by row from its bottom row y.</summary>
        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight, int miplevel = 0)
        {
            CheckMipLevel(miplevel);
            if (x < 0 || y < 0 || blockWidth < 0 || blockHeight < 0 || x + blockWidth > m_width || y + blockHeight > m_height)
                throw new ArgumentException("Texture rectangle is out of bounds.");
            var result = new Color[blockWidth * blockHeight];
            for (int row = 0; row < blockHeight; row++)
                for (int col = 0; col < blockWidth; col++)
                    result[row * blockWidth + col] = pixels[(y + row) * m_width + x + col];
            return result;
        }

        /// <summary>Sets all pixels from colors, row by row from the bottom.</summary>
        public void SetPixels(Color[] colors, int miplevel = 0)
        {
            CheckMipLevel(miplevel);
            if (colors == null || colors.Length < pixels.Length)
                throw new ArgumentException("SetPixels: the array holds fewer colours than the texture has pixels.");
            for (int i = 0; i < pixels.Length; i++)
                pixels[i] = Store(colors[i]);
        }

        /// <summary>Uploads to the graphics card in the engine; the stand-in has none, its pixels are already current.</summary>
        public void Apply()
        {
        }

        /// <summary>
        /// Copies the screen rect source (pixels, y up) to (destX, destY). The screen is opaque black;
        /// the part of source outside the screen or of the destination outside the texture is skipped.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            int sx = (int)source.x, sy = (int)source.y;
            int w = (int)source.width, h = (int)source.height;
            for (int row = 0; row < h; row++)
            {
                for (int col = 0; col < w; col++)
                {
                    int x = destX + col, y = destY + row;
                    bool onScreen = sx + col >= 0 && sx + col < Screen.width && sy + row >= 0 && sy + row < Screen.height;
                    if (onScreen && x >= 0 && x < m_width && y >= 0 && y < m_height)
                        pixels[y * m_width + x] = Store(Color.black);
                }
            }
        }

        /// <summary>The pixels as a PNG file (with an alpha channel unless the format is RGB24).</summary>
        public byte[] EncodeToPNG()
        {
            var builder = PngBuilder.Create(m_width, m_height, m_format != TextureFormat.RGB24);
            for (int y = 0; y < m_height; y++)
            {
                for (int x = 0; x < m_width; x++)
                {
                    var p = pixels[y * m_width + x];
                    // PNG rows run top-down.
                    builder.SetPixel(new Pixel(p.r, p.g, p.b, p.a, false), x, m_height - 1 - y);
                }
            }
            return builder.Save();
        }

        /// <summary>
        /// Decodes a PNG into the texture, which takes the image's size and the ARGB32 format. Data
        /// that is not a PNG (JPEG included: the stand-in has no JPEG decoder) leaves the texture as
        /// it was and returns false.
        /// </summary>
        public bool LoadImage(byte[] data)
        {
            int w, h;
            Color32[] decoded;
            try
            {
                var png = Png.Open(data);
                w = png.Width;
                h = png.Height;
                decoded = new Color32[w * h];
                for (int y = 0; y < h; y++)
                {
                    for (int x = 0; x < w; x++)
                    {
                        var p = png.GetPixel(x, y);
                        decoded[(h - 1 - y) * w + x] = new Color32(p.R, p.G, p.B, p.A);
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }
            m_format = TextureFormat.ARGB32;
            m_width = w;
            m_height = h;
            pixels = decoded;
            return true;
        }
    }

    public sealed class MovieTexture : Texture
    {
    }
}
