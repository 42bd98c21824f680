// Stand-in for Texture2D's pixel members, PNG encoding and decoding (BigGustave), and Sprite.Create.
// Pixels are kept as Color values, row by row from the bottom-left corner as in Unity.
using System;
using System.IO;
using BigGustave;

namespace UnityEngine
{
    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public sealed partial class Texture2D
    {
        Color[] _pixels;

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height) { format = textureFormat; }

        public TextureFormat format { get; private set; } = TextureFormat.RGBA32;

        Color[] pixels => _pixels ?? (_pixels = new Color[width * height]);

        /// <summary>The stand-in keeps mip level 0 only.</summary>
        public Color[] GetPixels(int miplevel = 0)
        {
            if (miplevel != 0) throw new ArgumentException("Invalid mip level " + miplevel);
            return (Color[])pixels.Clone();
        }

        public void SetPixels(Color[] colors, int miplevel = 0)
        {
            if (miplevel != 0) throw new ArgumentException("Invalid mip level " + miplevel);
            if (colors.Length < width * height) throw new ArgumentException("Array size must be at least width*height");
            Array.Copy(colors, pixels, width * height);
        }

        /// <summary>Bilinear sample at normalized (u, v) with Unity's default wrap mode, Repeat.</summary>
        public Color GetPixelBilinear(float u, float v)
        {
            float x = u * width - 0.5f, y = v * height - 0.5f;
            int x0 = Mathf.FloorToInt(x), y0 = Mathf.FloorToInt(y);
            float fx = x - x0, fy = y - y0;
            Color bottom = Color.Lerp(At(x0, y0), At(x0 + 1, y0), fx);
            Color top = Color.Lerp(At(x0, y0 + 1), At(x0 + 1, y0 + 1), fx);
            return Color.Lerp(bottom, top, fy);
        }

        Color At(int x, int y)
        {
            x = ((x % width) + width) % width;
            y = ((y % height) + height) % height;
            return pixels[y * width + x];
        }

        /// <summary>Uploads to the GPU in Unity; the stand-in has nothing to upload.</summary>
        public void Apply() { }

        public byte[] EncodeToPNG()
        {
            var png = PngBuilder.Create(width, height, true);
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    Color32 c = pixels[y * width + x];
                    png.SetPixel(new Pixel(c.r, c.g, c.b, c.a, false), x, height - 1 - y);
                }
            return png.Save();
        }

        /// <summary>A texture from PNG data, or null when the data is no PNG.</summary>
        internal static Texture2D Decode(byte[] data)
        {
            Png png;
            try { png = Png.Open(data); }
            catch (Exception) { return null; }
            var t = new Texture2D(png.Width, png.Height);
            for (int y = 0; y < t.height; y++)
                for (int x = 0; x < t.width; x++)
                {
                    Pixel p = png.GetPixel(x, t.height - 1 - y);
                    t.pixels[y * t.width + x] = new Color32(p.R, p.G, p.B, p.A);
                }
            return t;
        }
    }

    public sealed partial class Sprite
    {
        /// <summary>Pivot in pixels from the rect's bottom-left corner.</summary>
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            return new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit, name = texture.name };
        }
    }
}
