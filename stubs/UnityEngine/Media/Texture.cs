// Stand-in for the Unity engine: Texture, Texture2D (real pixels; PNG/JPG through StbImageSharp/StbImageWriteSharp), ImageConversion,
// RenderTexture (a pixel buffer), and the texture enums.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum TextureFormat
    {
        Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, R16 = 9, DXT1 = 10, DXT5 = 12, RGBA4444 = 13, BGRA32 = 14,
        RHalf = 15, RGHalf = 16, RGBAHalf = 17, RFloat = 18, RGFloat = 19, RGBAFloat = 20, YUY2 = 21, BC4 = 26, BC5 = 27, BC6H = 24, BC7 = 25,
        DXT1Crunched = 28, DXT5Crunched = 29, PVRTC_RGB2 = 30, PVRTC_RGBA2 = 31, PVRTC_RGB4 = 32, PVRTC_RGBA4 = 33, ETC_RGB4 = 34,
        ETC2_RGB = 45, ETC2_RGBA1 = 46, ETC2_RGBA8 = 47, ASTC_4x4 = 48, ASTC_5x5 = 49, ASTC_6x6 = 50, ASTC_8x8 = 51, ASTC_10x10 = 52, ASTC_12x12 = 53,
        RG16 = 62, R8 = 63
    }
    public enum RenderTextureFormat
    {
        ARGB32 = 0, Depth = 1, ARGBHalf = 2, Shadowmap = 3, RGB565 = 4, ARGB4444 = 5, ARGB1555 = 6, Default = 7, ARGB2101010 = 8, DefaultHDR = 9,
        ARGB64 = 10, ARGBFloat = 11, RGFloat = 12, RGHalf = 13, RFloat = 14, RHalf = 15, R8 = 16, ARGBInt = 17, RGInt = 18, RInt = 19, BGRA32 = 20, RG16 = 25
    }
    public enum RenderTextureReadWrite { Default = 0, Linear = 1, sRGB = 2 }
    public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }
    public enum TextureWrapMode { Repeat = 0, Clamp = 1, Mirror = 2, MirrorOnce = 3 }

    public partial class Texture : Object
    {
        internal int m_Width, m_Height;
        /// <summary>Rows bottom to top, as Unity's GetPixels gives them.</summary>
        internal Color32[] m_Pixels;
        public virtual int width { get => m_Width; set => m_Width = value; }
        public virtual int height { get => m_Height; set => m_Height = value; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; } = TextureWrapMode.Repeat;
        /// <summary>
        /// wrapModeU and wrapModeV both read and write the single wrapMode in this stub, so setting
        /// one axis changes the other as well; in Unity, each axis keeps its own mode.
        /// </summary>
        public TextureWrapMode wrapModeU { get => wrapMode; set => wrapMode = value; }
        public TextureWrapMode wrapModeV { get => wrapMode; set => wrapMode = value; }
        public int anisoLevel { get; set; } = 1;
        public float mipMapBias { get; set; }
        public virtual int mipmapCount => 1;
        public Vector2 texelSize => new Vector2(1f / Math.Max(1, width), 1f / Math.Max(1, height));
        /// <summary>
        /// This always returns IntPtr.Zero in this stub, where Unity returns a pointer to the
        /// native graphics resource.
        /// </summary>
        public IntPtr GetNativeTexturePtr() => IntPtr.Zero;

        internal Color32[] Pixels
        {
            get
            {
                int n = Math.Max(0, m_Width) * Math.Max(0, m_Height);
                if (m_Pixels == null || m_Pixels.Length != n) { var p = new Color32[n]; if (m_Pixels != null) Array.Copy(m_Pixels, p, Math.Min(n, m_Pixels.Length)); m_Pixels = p; }
                return m_Pixels;
            }
        }
        static int Wrap(int v, int size, TextureWrapMode mode)
        {
            if (size <= 0) return 0;
            if (mode == TextureWrapMode.Repeat) { v %= size; return v < 0 ? v + size : v; }
            if (mode == TextureWrapMode.Mirror) { int p = size * 2; v %= p; if (v < 0) v += p; return v < size ? v : p - 1 - v; }
            return v < 0 ? 0 : v >= size ? size - 1 : v;
        }
        internal Color32 Texel(int x, int y)
        {
            if (m_Width <= 0 || m_Height <= 0) return new Color32(0, 0, 0, 0);
            return Pixels[Wrap(x, m_Width, wrapMode) + Wrap(y, m_Height, wrapMode) * m_Width];
        }
        /// <summary>Samples at normalized coordinates (bilinear, or nearest with FilterMode.Point).</summary>
        internal Color Sample(float u, float v)
        {
            if (m_Width <= 0 || m_Height <= 0) return Color.clear;
            float x = u * m_Width - 0.5f, y = v * m_Height - 0.5f;
            if (filterMode == FilterMode.Point) return Texel((int)Math.Floor(x + 0.5f), (int)Math.Floor(y + 0.5f));
            int x0 = (int)Math.Floor(x), y0 = (int)Math.Floor(y);
            float fx = x - x0, fy = y - y0;
            Color a = Texel(x0, y0), b = Texel(x0 + 1, y0), c = Texel(x0, y0 + 1), d = Texel(x0 + 1, y0 + 1);
            return Color.LerpUnclamped(Color.LerpUnclamped(a, b, fx), Color.LerpUnclamped(c, d, fx), fy);
        }
        /// <summary>Copies this texture's pixels scaled to the given size.</summary>
        internal Color32[] Resampled(int w, int h)
        {
            if (w == m_Width && h == m_Height) return (Color32[])Pixels.Clone();
            var r = new Color32[Math.Max(0, w) * Math.Max(0, h)];
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                    r[x + y * w] = Sample((x + 0.5f) / w, (y + 0.5f) / h);
            return r;
        }
    }

    public partial class Texture2D : Texture
    {
        TextureFormat m_Format;
        bool m_MipChain;
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height, textureFormat, mipChain, false) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear)
        {
            m_Width = Math.Max(0, width); m_Height = Math.Max(0, height); m_Format = textureFormat; m_MipChain = mipChain;
            m_Pixels = new Color32[m_Width * m_Height];
        }
        public TextureFormat format => m_Format;
        /// <summary>
        /// mipmapCount reports a full chain, but only the level-0 pixels exist: the mipLevel and
        /// miplevel overloads below ignore that argument and use level 0, where Unity reads or
        /// writes the given mip level.
        /// </summary>
        public override int mipmapCount => m_MipChain ? 1 + (int)Math.Floor(Math.Log(Math.Max(1, Math.Max(m_Width, m_Height)), 2)) : 1;
        /// <summary>
        /// This is always true in this stub, even after Apply with makeNoLongerReadable set, which
        /// in Unity makes the pixels unreadable from script.
        /// </summary>
        public bool isReadable => true;
        public bool alphaIsTransparency { get; set; }

        static Texture2D s_White, s_Black, s_Gray;
        static Texture2D Filled(Color32 c, string name) { var t = new Texture2D(4, 4) { name = name }; for (int i = 0; i < t.m_Pixels.Length; i++) t.m_Pixels[i] = c; return t; }
        public static Texture2D whiteTexture => s_White ? s_White : s_White = Filled(new Color32(255, 255, 255, 255), "UnityWhite");
        public static Texture2D blackTexture => s_Black ? s_Black : s_Black = Filled(new Color32(0, 0, 0, 255), "UnityBlack");
        public static Texture2D grayTexture => s_Gray ? s_Gray : s_Gray = Filled(new Color32(128, 128, 128, 255), "UnityGrey");

        public Color GetPixel(int x, int y) => Texel(x, y);
        public Color GetPixel(int x, int y, int mipLevel) => Texel(x, y);
        public Color GetPixelBilinear(float u, float v) => Sample(u, v);
        public Color GetPixelBilinear(float u, float v, int mipLevel) => Sample(u, v);
        public Color[] GetPixels() => GetPixels(0, 0, m_Width, m_Height);
        public Color[] GetPixels(int miplevel) => GetPixels();
        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight, int miplevel) => GetPixels(x, y, blockWidth, blockHeight);
        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            CheckBlock(x, y, blockWidth, blockHeight);
            var r = new Color[blockWidth * blockHeight];
            var p = Pixels;
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++)
                    r[i + j * blockWidth] = p[x + i + (y + j) * m_Width];
            return r;
        }
        public Color32[] GetPixels32() => (Color32[])Pixels.Clone();
        public Color32[] GetPixels32(int miplevel) => GetPixels32();
        void CheckBlock(int x, int y, int w, int h)
        {
            if (x < 0 || y < 0 || w < 0 || h < 0 || x + w > m_Width || y + h > m_Height)
                throw new ArgumentException("Texture rectangle is out of bounds (" + x + "," + y + "," + w + "," + h + ") for " + m_Width + "x" + m_Height);
        }
        public void SetPixel(int x, int y, Color color)
        {
            if (x < 0 || y < 0 || x >= m_Width || y >= m_Height) return;
            Pixels[x + y * m_Width] = color;
        }
        public void SetPixel(int x, int y, Color color, int mipLevel) => SetPixel(x, y, color);
        public void SetPixels(Color[] colors) => SetPixels(0, 0, m_Width, m_Height, colors);
        public void SetPixels(Color[] colors, int miplevel) => SetPixels(colors);
        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors, int miplevel) => SetPixels(x, y, blockWidth, blockHeight, colors);
        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            CheckBlock(x, y, blockWidth, blockHeight);
            if (colors == null || colors.Length < blockWidth * blockHeight) throw new ArgumentException("Array size must be at least width*height");
            var p = Pixels;
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++)
                    p[x + i + (y + j) * m_Width] = colors[i + j * blockWidth];
        }
        public void SetPixels32(Color32[] colors) => SetPixels32(0, 0, m_Width, m_Height, colors);
        public void SetPixels32(Color32[] colors, int miplevel) => SetPixels32(colors);
        public void SetPixels32(int x, int y, int blockWidth, int blockHeight, Color32[] colors, int miplevel) => SetPixels32(x, y, blockWidth, blockHeight, colors);
        public void SetPixels32(int x, int y, int blockWidth, int blockHeight, Color32[] colors)
        {
            CheckBlock(x, y, blockWidth, blockHeight);
            if (colors == null || colors.Length < blockWidth * blockHeight) throw new ArgumentException("Array size must be at least width*height");
            var p = Pixels;
            for (int j = 0; j < blockHeight; j++) Array.Copy(colors, j * blockWidth, p, x + (y + j) * m_Width, blockWidth);
        }
        /// <summary>
        /// Apply and Compress are empty in this stub. Pixel writes are visible at once, and
        /// Compress leaves format unchanged, whereas Unity converts the texture to a compressed
        /// format.
        /// </summary>
        public void Apply() { }
        public void Apply(bool updateMipmaps) { }
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }
        public void Compress(bool highQuality) { }

        /// <summary>As in Unity, resizing reallocates: the old pixels are not kept.</summary>
        public bool Resize(int width, int height) => Reinitialize(width, height);
        public bool Resize(int width, int height, TextureFormat format, bool hasMipMap) => Reinitialize(width, height, format, hasMipMap);
        public bool Reinitialize(int width, int height) => Reinitialize(width, height, m_Format, m_MipChain);
        public bool Reinitialize(int width, int height, TextureFormat format, bool hasMipMap)
        {
            m_Width = Math.Max(0, width); m_Height = Math.Max(0, height); m_Format = format; m_MipChain = hasMipMap;
            m_Pixels = new Color32[m_Width * m_Height];
            return true;
        }

        // ---- encoded images ----
        /// <summary>Decodes a PNG/JPG (or other Stb-readable) image; on bad data the texture becomes Unity's 8x8 error image and false is returned.</summary>
        public bool LoadImage(byte[] data) => LoadImage(data, false);
        /// <summary>
        /// markNonReadable is ignored in this stub, so the texture stays readable; in Unity,
        /// passing true drops the CPU copy of the pixels.
        /// </summary>
        public bool LoadImage(byte[] data, bool markNonReadable)
        {
            StbImageSharp.ImageResult img = null;
            if (data != null && data.Length > 0)
                try { img = StbImageSharp.ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha); } catch { img = null; }
            if (img == null)
            {
                Reinitialize(8, 8);
                for (int i = 0; i < m_Pixels.Length; i++) m_Pixels[i] = new Color32(255, 0, 0, 255);
                return false;
            }
            bool jpg = data.Length > 2 && data[0] == 0xFF && data[1] == 0xD8;
            m_Width = img.Width; m_Height = img.Height; m_MipChain = false;
            if (m_Format != TextureFormat.ARGB32 && m_Format != TextureFormat.RGBA32 && m_Format != TextureFormat.RGB24 && m_Format != TextureFormat.BGRA32)
                m_Format = jpg ? TextureFormat.RGB24 : TextureFormat.RGBA32;
            m_Pixels = FromTopDownRGBA(img.Data, m_Width, m_Height);
            return true;
        }
        internal static Color32[] FromTopDownRGBA(byte[] d, int w, int h)
        {
            var p = new Color32[w * h];
            for (int y = 0; y < h; y++)
            {
                int src = (h - 1 - y) * w * 4, dst = y * w;
                for (int x = 0; x < w; x++, src += 4) p[dst + x] = new Color32(d[src], d[src + 1], d[src + 2], d[src + 3]);
            }
            return p;
        }
        byte[] ToTopDown(int comps)
        {
            var p = Pixels; var d = new byte[m_Width * m_Height * comps];
            for (int y = 0; y < m_Height; y++)
            {
                int dst = (m_Height - 1 - y) * m_Width * comps;
                for (int x = 0; x < m_Width; x++)
                {
                    Color32 c = p[x + y * m_Width];
                    d[dst++] = c.r; d[dst++] = c.g; d[dst++] = c.b;
                    if (comps == 4) d[dst++] = c.a;
                }
            }
            return d;
        }
        public byte[] EncodeToPNG()
        {
            if (m_Width <= 0 || m_Height <= 0) return null;
            using (var ms = new MemoryStream())
            {
                new StbImageWriteSharp.ImageWriter().WritePng(ToTopDown(4), m_Width, m_Height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, ms);
                return ms.ToArray();
            }
        }
        public byte[] EncodeToJPG() => EncodeToJPG(75);
        public byte[] EncodeToJPG(int quality)
        {
            if (m_Width <= 0 || m_Height <= 0) return null;
            using (var ms = new MemoryStream())
            {
                new StbImageWriteSharp.ImageWriter().WriteJpg(ToTopDown(3), m_Width, m_Height, StbImageWriteSharp.ColorComponents.RedGreenBlue, ms, Mathf.Clamp(quality, 1, 100));
                return ms.ToArray();
            }
        }

        // ---- raw data in the texture's format ----
        static int BytesPerPixel(TextureFormat f)
        {
            switch (f)
            {
                case TextureFormat.Alpha8: case TextureFormat.R8: return 1;
                case TextureFormat.RGB565: case TextureFormat.ARGB4444: case TextureFormat.RGBA4444: case TextureFormat.RG16: case TextureFormat.R16: return 2;
                case TextureFormat.RGB24: return 3;
                // Block-compressed formats such as DXT1, ETC or ASTC fall to 4 bytes per pixel, so
                // GetRawTextureData and LoadRawTextureData treat them as plain RGBA32; Unity uses
                // the real compressed block layout, which is smaller.
                default: return 4;
            }
        }
        public byte[] GetRawTextureData()
        {
            var p = Pixels; int bpp = BytesPerPixel(m_Format); var d = new byte[p.Length * bpp];
            for (int i = 0, o = 0; i < p.Length; i++, o += bpp)
            {
                Color32 c = p[i];
                switch (m_Format)
                {
                    case TextureFormat.Alpha8: d[o] = c.a; break;
                    case TextureFormat.R8: d[o] = c.r; break;
                    case TextureFormat.R16: d[o] = c.r; d[o + 1] = c.r; break;
                    case TextureFormat.RG16: d[o] = c.r; d[o + 1] = c.g; break;
                    case TextureFormat.RGB565: { int v = (c.r >> 3) << 11 | (c.g >> 2) << 5 | (c.b >> 3); d[o] = (byte)v; d[o + 1] = (byte)(v >> 8); break; }
                    case TextureFormat.ARGB4444: { int v = (c.a >> 4) << 12 | (c.r >> 4) << 8 | (c.g >> 4) << 4 | (c.b >> 4); d[o] = (byte)v; d[o + 1] = (byte)(v >> 8); break; }
                    case TextureFormat.RGBA4444: { int v = (c.r >> 4) << 12 | (c.g >> 4) << 8 | (c.b >> 4) << 4 | (c.a >> 4); d[o] = (byte)v; d[o + 1] = (byte)(v >> 8); break; }
                    case TextureFormat.RGB24: d[o] = c.r; d[o + 1] = c.g; d[o + 2] = c.b; break;
                    case TextureFormat.ARGB32: d[o] = c.a; d[o + 1] = c.r; d[o + 2] = c.g; d[o + 3] = c.b; break;
                    case TextureFormat.BGRA32: d[o] = c.b; d[o + 1] = c.g; d[o + 2] = c.r; d[o + 3] = c.a; break;
                    default: d[o] = c.r; d[o + 1] = c.g; d[o + 2] = c.b; d[o + 3] = c.a; break;
                }
            }
            return d;
        }
        public void LoadRawTextureData(byte[] data)
        {
            int bpp = BytesPerPixel(m_Format);
            if (data == null || data.Length < m_Width * m_Height * bpp) throw new UnityException("LoadRawTextureData: not enough data provided (will result in overread).");
            var p = Pixels;
            for (int i = 0, o = 0; i < p.Length; i++, o += bpp)
            {
                switch (m_Format)
                {
                    case TextureFormat.Alpha8: p[i] = new Color32(255, 255, 255, data[o]); break;
                    case TextureFormat.R8: p[i] = new Color32(data[o], 0, 0, 255); break;
                    case TextureFormat.R16: p[i] = new Color32(data[o + 1], 0, 0, 255); break;
                    case TextureFormat.RG16: p[i] = new Color32(data[o], data[o + 1], 0, 255); break;
                    case TextureFormat.RGB565: { int v = data[o] | data[o + 1] << 8; p[i] = new Color32((byte)((v >> 11) * 255 / 31), (byte)(((v >> 5) & 63) * 255 / 63), (byte)((v & 31) * 255 / 31), 255); break; }
                    case TextureFormat.ARGB4444: { int v = data[o] | data[o + 1] << 8; p[i] = new Color32((byte)(((v >> 8) & 15) * 17), (byte)(((v >> 4) & 15) * 17), (byte)((v & 15) * 17), (byte)((v >> 12) * 17)); break; }
                    case TextureFormat.RGBA4444: { int v = data[o] | data[o + 1] << 8; p[i] = new Color32((byte)((v >> 12) * 17), (byte)(((v >> 8) & 15) * 17), (byte)(((v >> 4) & 15) * 17), (byte)((v & 15) * 17)); break; }
                    case TextureFormat.RGB24: p[i] = new Color32(data[o], data[o + 1], data[o + 2], 255); break;
                    case TextureFormat.ARGB32: p[i] = new Color32(data[o + 1], data[o + 2], data[o + 3], data[o]); break;
                    case TextureFormat.BGRA32: p[i] = new Color32(data[o + 2], data[o + 1], data[o], data[o + 3]); break;
                    default: p[i] = new Color32(data[o], data[o + 1], data[o + 2], data[o + 3]); break;
                }
            }
        }
        /// <summary>
        /// This overload always throws in this stub, where Unity copies size bytes from native
        /// memory.
        /// </summary>
        public void LoadRawTextureData(IntPtr data, int size) => throw new NotSupportedException("LoadRawTextureData(IntPtr) is not supported by the stand-in");

        /// <summary>Copies a rectangle of the active RenderTexture (or the blank screen) into this texture at (destX, destY).</summary>
        public void ReadPixels(Rect source, int destX, int destY) => ReadPixels(source, destX, destY, true);
        /// <summary>
        /// recalculateMipMaps is ignored in this stub, because only one level is kept.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
        {
            Texture src = (Texture)RenderTexture.active ?? Screen.Buffer;
            int sx = (int)source.x, sy = (int)source.y, w = (int)source.width, h = (int)source.height;
            var p = Pixels;
            for (int j = 0; j < h; j++)
                for (int i = 0; i < w; i++)
                {
                    int dx = destX + i, dy = destY + j, x = sx + i, y = sy + j;
                    if (dx < 0 || dy < 0 || dx >= m_Width || dy >= m_Height) continue;
                    p[dx + dy * m_Width] = x >= 0 && y >= 0 && x < src.m_Width && y < src.m_Height ? src.Pixels[x + y * src.m_Width] : new Color32(0, 0, 0, 255);
                }
        }

        /// <summary>Packs the textures into this one (shelf packing, growing in powers of two up to maxSize); returns their UV rects.</summary>
        public Rect[] PackTextures(Texture2D[] textures, int padding) => PackTextures(textures, padding, 2048, false);
        public Rect[] PackTextures(Texture2D[] textures, int padding, int maximumAtlasSize) => PackTextures(textures, padding, maximumAtlasSize, false);
        /// <summary>
        /// makeNoLongerReadable is ignored in this stub, so the atlas stays readable, unlike Unity
        /// when it is true.
        /// </summary>
        public Rect[] PackTextures(Texture2D[] textures, int padding, int maximumAtlasSize, bool makeNoLongerReadable)
        {
            int n = textures.Length;
            var order = new int[n];
            for (int i = 0; i < n; i++) order[i] = i;
            Array.Sort(order, (a, b) => (textures[b] ? textures[b].height : 0).CompareTo(textures[a] ? textures[a].height : 0));
            var pos = new Vector2[n];
            int size = 1, usedW = 0, usedH = 0;
            float scale = 1f;
            for (; ; )
            {
                bool fits = true; int x = 0, y = 0, row = 0; usedW = usedH = 0;
                foreach (int i in order)
                {
                    int w = textures[i] ? (int)(textures[i].width * scale) : 0, h = textures[i] ? (int)(textures[i].height * scale) : 0;
                    if (x > 0 && x + w > size) { x = 0; y += row + padding; row = 0; }
                    if (w > size || y + h > size) { fits = false; break; }
                    pos[i] = new Vector2(x, y);
                    usedW = Math.Max(usedW, x + w); usedH = Math.Max(usedH, y + h);
                    x += w + padding; row = Math.Max(row, h);
                }
                if (fits) break;
                if (size < maximumAtlasSize) size *= 2; else scale *= 0.9f;
            }
            int aw = Math.Min(size, Mathf.NextPowerOfTwo(Math.Max(1, usedW))), ah = Math.Min(size, Mathf.NextPowerOfTwo(Math.Max(1, usedH)));
            Reinitialize(aw, ah, TextureFormat.ARGB32, false);
            var rects = new Rect[n];
            for (int i = 0; i < n; i++)
            {
                if (!textures[i]) continue;
                int w = (int)(textures[i].width * scale), h = (int)(textures[i].height * scale);
                var src = textures[i].Resampled(w, h);
                for (int j = 0; j < h; j++) Array.Copy(src, j * w, m_Pixels, (int)pos[i].x + ((int)pos[i].y + j) * aw, w);
                rects[i] = new Rect(pos[i].x / aw, pos[i].y / ah, (float)w / aw, (float)h / ah);
            }
            return rects;
        }
    }

    public static partial class ImageConversion
    {
        public static bool LoadImage(this Texture2D tex, byte[] data) => tex.LoadImage(data, false);
        public static bool LoadImage(Texture2D tex, byte[] data, bool markNonReadable) => tex.LoadImage(data, markNonReadable);
        public static byte[] EncodeToPNG(this Texture2D tex) => tex.EncodeToPNG();
        public static byte[] EncodeToJPG(this Texture2D tex, int quality) => tex.EncodeToJPG(quality);
        public static byte[] EncodeToJPG(this Texture2D tex) => tex.EncodeToJPG(75);
    }

    public partial class RenderTexture : Texture
    {
        static readonly List<RenderTexture> s_Free = new List<RenderTexture>();
        static RenderTexture() { EngineLoop.Resetting += () => { s_Free.Clear(); active = null; }; }

        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : this(width, height, depth, format, RenderTextureReadWrite.Default) { }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format, RenderTextureReadWrite readWrite)
        {
            m_Width = width; m_Height = height; this.depth = depth; this.format = format; this.readWrite = readWrite;
        }
        public RenderTexture(RenderTexture other) : this(other.width, other.height, other.depth, other.format, other.readWrite) { }
        public int depth { get; set; }
        public RenderTextureFormat format { get; set; }
        internal RenderTextureReadWrite readWrite;
        public int antiAliasing { get; set; } = 1;
        public bool useMipMap { get; set; }
        public bool autoGenerateMips { get; set; } = true;
        public bool enableRandomWrite { get; set; }
        public bool isPowerOfTwo { get => Mathf.IsPowerOfTwo(m_Width) && Mathf.IsPowerOfTwo(m_Height); set { } }
        public bool sRGB => readWrite != RenderTextureReadWrite.Linear;
        bool m_Created;
        public bool Create() { m_Created = true; _ = Pixels; return true; }
        public void Release() { m_Created = false; m_Pixels = null; }
        public bool IsCreated() => m_Created;
        public void DiscardContents() { }
        public void DiscardContents(bool discardColor, bool discardDepth) { }
        public void MarkRestoreExpected() { }

        public static RenderTexture active { get; set; }

        public static RenderTexture GetTemporary(int width, int height) => GetTemporary(width, height, 0, RenderTextureFormat.Default, RenderTextureReadWrite.Default, 1);
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer) => GetTemporary(width, height, depthBuffer, RenderTextureFormat.Default, RenderTextureReadWrite.Default, 1);
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format) => GetTemporary(width, height, depthBuffer, format, RenderTextureReadWrite.Default, 1);
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format, RenderTextureReadWrite readWrite) => GetTemporary(width, height, depthBuffer, format, readWrite, 1);
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format, RenderTextureReadWrite readWrite, int antiAliasing)
        {
            // Pooled textures are matched here only on width, height, depth and format, so a
            // request with a different readWrite or antiAliasing may get a texture built with
            // other values; Unity also matches on those settings.
            int i = s_Free.FindIndex(r => r && r.m_Width == width && r.m_Height == height && r.depth == depthBuffer && r.format == format);
            if (i >= 0) { var r = s_Free[i]; s_Free.RemoveAt(i); return r; }
            var t = new RenderTexture(width, height, depthBuffer, format, readWrite) { antiAliasing = antiAliasing, name = "TempBuffer" };
            t.Create();
            return t;
        }
        public static void ReleaseTemporary(RenderTexture temp) { if (temp && !s_Free.Contains(temp)) s_Free.Add(temp); }

        internal void Fill(Color32 c) { var p = Pixels; for (int i = 0; i < p.Length; i++) p[i] = c; }
    }
}
