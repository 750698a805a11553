// Stand-in for Unity's Texture, Texture2D, RenderTexture and their enums (UnityEngine core module), written from the
// project's callers: textures keep real pixels (row 0 at the bottom) in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using Unity.Collections;

namespace UnityEngine
{
    public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }
    public enum TextureWrapMode { Repeat = 0, Clamp = 1, Mirror = 2, MirrorOnce = 3 }
    public enum TextureFormat
    {
        Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, R16 = 9, DXT1 = 10, DXT5 = 12,
        RGBA4444 = 13, BGRA32 = 14, RHalf = 15, RGHalf = 16, RGBAHalf = 17, RFloat = 18, RGFloat = 19, RGBAFloat = 20,
        R8 = 63, RG16 = 62, ETC2_RGBA8 = 47, ASTC_4x4 = 48, ASTC_6x6 = 50
    }
    public enum RenderTextureFormat
    {
        ARGB32 = 0, Depth = 1, ARGBHalf = 2, Shadowmap = 3, RGB565 = 4, ARGB4444 = 5, ARGB1555 = 6, Default = 7,
        ARGB2101010 = 8, DefaultHDR = 9, ARGB64 = 10, ARGBFloat = 11, RGFloat = 12, RGHalf = 13, RFloat = 14, RHalf = 15,
        R8 = 16, ARGBInt = 17, RGInt = 18, RInt = 19, BGRA32 = 20, RGB111110Float = 22, RG32 = 23, RGBAUShort = 24,
        RG16 = 25, R16 = 28
    }

    public class Texture : Object
    {
        protected int m_Width, m_Height;
        public virtual int width { get => m_Width; set => m_Width = value; }
        public virtual int height { get => m_Height; set => m_Height = value; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; } = TextureWrapMode.Repeat;
        public int anisoLevel { get; set; } = 1;
        /// <summary>
        /// Always true here; in Unity a texture not marked readable, or one applied with
        /// makeNoLongerReadable, reports false.
        /// </summary>
        public virtual bool isReadable => true;
        public Vector2 texelSize => new Vector2(width > 0 ? 1f / width : 0f, height > 0 ? 1f / height : 0f);

        // Pixel store shared by Texture2D and RenderTexture: row-major, row 0 at the bottom.
        internal Color[] m_Pixels = new Color[0];

        internal void Allocate(int w, int h)
        {
            m_Width = Math.Max(0, w);
            m_Height = Math.Max(0, h);
            m_Pixels = new Color[m_Width * m_Height];
        }

        internal void Fill(Color c)
        {
            for (int i = 0; i < m_Pixels.Length; i++) m_Pixels[i] = c;
        }

        internal Color Sample(int x, int y)
        {
            if (m_Width == 0 || m_Height == 0) return Color.clear;
            x = WrapCoord(x, m_Width);
            y = WrapCoord(y, m_Height);
            return m_Pixels[y * m_Width + x];
        }

        private int WrapCoord(int c, int size)
        {
            switch (wrapMode)
            {
                case TextureWrapMode.Clamp: return Math.Clamp(c, 0, size - 1);
                case TextureWrapMode.Mirror:
                {
                    int period = size * 2;
                    int m = ((c % period) + period) % period;
                    return m < size ? m : period - 1 - m;
                }
                case TextureWrapMode.MirrorOnce: return Math.Clamp(c < 0 ? -c - 1 : c, 0, size - 1);
                default: return ((c % size) + size) % size;
            }
        }

        internal Color SampleBilinear(float u, float v)
        {
            if (m_Width == 0 || m_Height == 0) return Color.clear;
            float fx = u * m_Width - 0.5f, fy = v * m_Height - 0.5f;
            int x0 = (int)Math.Floor(fx), y0 = (int)Math.Floor(fy);
            float tx = fx - x0, ty = fy - y0;
            Color bottom = Color.LerpUnclamped(Sample(x0, y0), Sample(x0 + 1, y0), tx);
            Color top = Color.LerpUnclamped(Sample(x0, y0 + 1), Sample(x0 + 1, y0 + 1), tx);
            return Color.LerpUnclamped(bottom, top, ty);
        }
    }

    public class Texture2D : Texture
    {
        public TextureFormat format { get; private set; } = TextureFormat.RGBA32;
        public int mipmapCount { get; private set; } = 1;
        public bool alphaIsTransparency { get; set; }

        // Blank placeholder (1x1, clear like an empty image) for loaders that create art by type.
        public Texture2D() : this(1, 1, TextureFormat.RGBA32, false) { Fill(Color.clear); }
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            format = textureFormat;
            // The count is reported, but only the full-size level is ever stored.
            mipmapCount = mipChain ? 1 + (int)Math.Floor(Math.Log(Math.Max(1, Math.Max(width, height)), 2)) : 1;
            Allocate(width, height);
        }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear) : this(width, height, textureFormat, mipChain) { }

        /// <summary>
        /// A new 4x4 texture is made on each read; Unity returns one shared built-in texture.
        /// </summary>
        public static Texture2D whiteTexture { get { var t = new Texture2D(4, 4); t.Fill(Color.white); return t; } }
        public static Texture2D blackTexture { get { var t = new Texture2D(4, 4); t.Fill(new Color(0, 0, 0, 0)); return t; } }

        // 8-bit formats keep 8-bit precision, as on the GPU copy in Unity.
        private bool Is8Bit => format != TextureFormat.RHalf && format != TextureFormat.RGHalf && format != TextureFormat.RGBAHalf
                               && format != TextureFormat.RFloat && format != TextureFormat.RGFloat && format != TextureFormat.RGBAFloat;
        private Color Store(Color c)
        {
            if (!Is8Bit) return c;
            Color q = (Color32)c;
            if (format == TextureFormat.RGB24 || format == TextureFormat.RGB565) q.a = 1f;
            return q;
        }

        public Color GetPixel(int x, int y) => Sample(x, y);
        public Color GetPixelBilinear(float u, float v) => SampleBilinear(u, v);
        public void SetPixel(int x, int y, Color color)
        {
            if (x < 0 || y < 0 || x >= m_Width || y >= m_Height) return;
            m_Pixels[y * m_Width + x] = Store(color);
        }

        public Color[] GetPixels() => (Color[])m_Pixels.Clone();
        /// <summary>
        /// The mip level is ignored and the full-size pixels come back; Unity reads the requested
        /// level.
        /// </summary>
        public Color[] GetPixels(int miplevel) => GetPixels();
        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            var result = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++)
                    result[j * blockWidth + i] = m_Pixels[(y + j) * m_Width + x + i];
            return result;
        }

        public void SetPixels(Color[] colors) => SetPixels(0, 0, m_Width, m_Height, colors);
        /// <summary>
        /// The mip level is ignored and the full-size pixels are written; Unity writes the
        /// requested level.
        /// </summary>
        public void SetPixels(Color[] colors, int miplevel) => SetPixels(colors);
        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            if (colors == null || colors.Length < blockWidth * blockHeight) throw new ArgumentException("Array size must be at least width*height");
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++)
                    m_Pixels[(y + j) * m_Width + x + i] = Store(colors[j * blockWidth + i]);
        }

        public Color32[] GetPixels32()
        {
            var result = new Color32[m_Pixels.Length];
            for (int i = 0; i < result.Length; i++) result[i] = m_Pixels[i];
            return result;
        }

        public void SetPixels32(Color32[] colors)
        {
            if (colors == null || colors.Length < m_Pixels.Length) throw new ArgumentException("Array size must be at least width*height");
            for (int i = 0; i < m_Pixels.Length; i++) m_Pixels[i] = Store(colors[i]);
        }

        // A live view on the pixels: writes go straight into the texture, as in Unity.
        public NativeArray<T> GetRawTextureData<T>() where T : struct
        {
            var pixels = m_Pixels;
            if (typeof(T) == typeof(Color32))
                return new NativeArray<T>(pixels.Length, i => (T)(object)(Color32)pixels[i], (i, v) => pixels[i] = Store((Color32)(object)v));
            if (typeof(T) == typeof(Color))
                return new NativeArray<T>(pixels.Length, i => (T)(object)pixels[i], (i, v) => pixels[i] = Store((Color)(object)v));
            if (typeof(T) == typeof(byte))
                return new NativeArray<T>(pixels.Length * 4, i => (T)(object)((Color32)pixels[i / 4])[i % 4],
                    (i, v) => { Color32 c = pixels[i / 4]; c[i % 4] = (byte)(object)v; pixels[i / 4] = c; });
            // Unity accepts any struct type whose size fits the raw data; this stub supports only
            // Color32, Color and byte.
            throw new NotSupportedException("GetRawTextureData<" + typeof(T).Name + "> is not supported by the stand-in");
        }

        /// <summary>
        /// Bytes always come as four RGBA bytes per pixel whatever the format; Unity returns the
        /// format's own layout, such as three bytes per pixel for RGB24 or floats for RGBAFloat.
        /// </summary>
        public byte[] GetRawTextureData()
        {
            var bytes = new byte[m_Pixels.Length * 4];
            for (int i = 0; i < m_Pixels.Length; i++)
            {
                Color32 c = m_Pixels[i];
                bytes[i * 4] = c.r; bytes[i * 4 + 1] = c.g; bytes[i * 4 + 2] = c.b; bytes[i * 4 + 3] = c.a;
            }
            return bytes;
        }

        /// <summary>
        /// Nothing to upload here, since pixel writes are already what readers see; in Unity,
        /// rendering does not see CPU-side changes until Apply.
        /// </summary>
        public void Apply() { }
        public void Apply(bool updateMipmaps) { }
        /// <summary>
        /// makeNoLongerReadable is ignored, so the pixels stay readable; Unity frees the CPU copy.
        /// </summary>
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }

        public bool Reinitialize(int width, int height) { Allocate(width, height); return true; }
        public bool Reinitialize(int width, int height, TextureFormat format, bool hasMipMap) { this.format = format; Allocate(width, height); return true; }
        public bool Resize(int width, int height) => Reinitialize(width, height);
        public bool Resize(int width, int height, TextureFormat format, bool hasMipMap) => Reinitialize(width, height, format, hasMipMap);

        // Reads from RenderTexture.active into this texture at (destX, destY).
        public void ReadPixels(Rect source, int destX, int destY) => ReadPixels(source, destX, destY, true);
        /// <summary>
        /// With no active render texture the pixels read as black; Unity reads the screen instead.
        /// recalculateMipMaps is ignored.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
        {
            RenderTexture src = RenderTexture.active;
            int sx = (int)source.x, sy = (int)source.y, w = (int)source.width, h = (int)source.height;
            for (int j = 0; j < h; j++)
            {
                for (int i = 0; i < w; i++)
                {
                    int dx = destX + i, dy = destY + j, px = sx + i, py = sy + j;
                    if (dx < 0 || dy < 0 || dx >= m_Width || dy >= m_Height) continue;
                    Color c = Color.black;
                    if (src != null && px >= 0 && py >= 0 && px < src.width && py < src.height) c = src.m_Pixels[py * src.width + px];
                    m_Pixels[dy * m_Width + dx] = Store(c);
                }
            }
        }

        public byte[] EncodeToPNG() => Png.Encode(this);
    }

    public class RenderTexture : Texture
    {
        private static readonly List<RenderTexture> s_TemporaryFree = new List<RenderTexture>();
        private bool m_Created;

        public static RenderTexture active { get; set; }

        public int depth { get; set; }
        public RenderTextureFormat format { get; set; }
        public int antiAliasing { get; set; } = 1;
        public bool useMipMap { get; set; }
        public bool autoGenerateMips { get; set; } = true;
        public bool enableRandomWrite { get; set; }
        /// <summary>
        /// Setting the size reallocates and clears the pixels even after Create; Unity refuses to
        /// resize a render texture that is already created.
        /// </summary>
        public override int width { get => m_Width; set => Allocate(value, m_Height); }
        public override int height { get => m_Height; set => Allocate(m_Width, value); }

        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            this.depth = depth;
            this.format = format;
            Allocate(width, height);
        }
        public RenderTexture(RenderTexture textureToCopy) : this(textureToCopy.width, textureToCopy.height, textureToCopy.depth, textureToCopy.format) { }

        public bool Create() { m_Created = true; return true; }
        public bool IsCreated() => m_Created;
        public void Release() { m_Created = false; Fill(Color.clear); }
        public void DiscardContents() { }

        public static RenderTexture GetTemporary(int width, int height) => GetTemporary(width, height, 0, RenderTextureFormat.Default);
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer) => GetTemporary(width, height, depthBuffer, RenderTextureFormat.Default);
        /// <summary>
        /// Pooled textures stay in the free list until reused; Unity also frees temporaries left
        /// unused for a few frames.
        /// </summary>
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format)
        {
            for (int i = 0; i < s_TemporaryFree.Count; i++)
            {
                var rt = s_TemporaryFree[i];
                if (rt != null && rt.width == width && rt.height == height && rt.depth == depthBuffer && rt.format == format)
                {
                    s_TemporaryFree.RemoveAt(i);
                    return rt;
                }
            }
            var created = new RenderTexture(width, height, depthBuffer, format);
            created.Create();
            return created;
        }

        public static void ReleaseTemporary(RenderTexture temp)
        {
            if (temp != null && !s_TemporaryFree.Contains(temp)) s_TemporaryFree.Add(temp);
        }
    }

    // Minimal PNG writer (8-bit RGBA, no filtering) for Texture2D.EncodeToPNG.
    internal static class Png
    {
        private static uint[] s_Crc;

        public static byte[] Encode(Texture2D tex)
        {
            int w = tex.width, h = tex.height;
            var raw = new byte[(w * 4 + 1) * h];
            int o = 0;
            for (int y = h - 1; y >= 0; y--)
            {
                raw[o++] = 0;
                for (int x = 0; x < w; x++)
                {
                    Color32 c = tex.GetPixel(x, y);
                    raw[o++] = c.r; raw[o++] = c.g; raw[o++] = c.b; raw[o++] = c.a;
                }
            }
            byte[] compressed;
            using (var ms = new MemoryStream())
            {
                using (var z = new ZLibStream(ms, CompressionLevel.Optimal, true)) z.Write(raw, 0, raw.Length);
                compressed = ms.ToArray();
            }
            using var output = new MemoryStream();
            output.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            var ihdr = new byte[13];
            WriteBE(ihdr, 0, (uint)w); WriteBE(ihdr, 4, (uint)h);
            ihdr[8] = 8; ihdr[9] = 6; ihdr[10] = 0; ihdr[11] = 0; ihdr[12] = 0;
            WriteChunk(output, "IHDR", ihdr);
            WriteChunk(output, "IDAT", compressed);
            WriteChunk(output, "IEND", new byte[0]);
            return output.ToArray();
        }

        private static void WriteBE(byte[] b, int at, uint v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }

        private static void WriteChunk(Stream s, string type, byte[] data)
        {
            var len = new byte[4];
            WriteBE(len, 0, (uint)data.Length);
            s.Write(len, 0, 4);
            var body = new byte[4 + data.Length];
            for (int i = 0; i < 4; i++) body[i] = (byte)type[i];
            Buffer.BlockCopy(data, 0, body, 4, data.Length);
            s.Write(body, 0, body.Length);
            var crc = new byte[4];
            WriteBE(crc, 0, Crc(body));
            s.Write(crc, 0, 4);
        }

        private static uint Crc(byte[] data)
        {
            if (s_Crc == null)
            {
                s_Crc = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    s_Crc[n] = c;
                }
            }
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in data) crc = s_Crc[(crc ^ b) & 0xFF] ^ (crc >> 8);
            return crc ^ 0xFFFFFFFFu;
        }
    }
}

namespace Unity.Collections
{
    // Stand-in for Unity's NativeArray<T> (Unity.Collections), as far as texture raw data views need: a live view whose
    // writes go into the owner's storage.
    public struct NativeArray<T> : IEnumerable<T>, IDisposable where T : struct
    {
        private readonly Func<int, T> m_Get;
        private readonly Action<int, T> m_Set;

        public NativeArray(int length, Func<int, T> get, Action<int, T> set) { Length = length; m_Get = get; m_Set = set; }
        /// <summary>
        /// Unity's constructor also takes an Allocator; here the copy lives in managed memory, and
        /// Dispose frees nothing.
        /// </summary>
        public NativeArray(T[] array)
        {
            var data = (T[])array.Clone();
            Length = data.Length;
            m_Get = i => data[i];
            m_Set = (i, v) => data[i] = v;
        }

        public int Length { get; }
        public bool IsCreated => m_Get != null;

        public T this[int index]
        {
            get { if ((uint)index >= (uint)Length) throw new IndexOutOfRangeException(); return m_Get(index); }
            set { if ((uint)index >= (uint)Length) throw new IndexOutOfRangeException(); m_Set(index, value); }
        }

        public T[] ToArray() { var a = new T[Length]; for (int i = 0; i < Length; i++) a[i] = m_Get(i); return a; }
        public void CopyFrom(T[] array) { for (int i = 0; i < Length && i < array.Length; i++) m_Set(i, array[i]); }
        public void CopyTo(T[] array) { for (int i = 0; i < Length && i < array.Length; i++) array[i] = m_Get(i); }
        public void Dispose() { }

        public IEnumerator<T> GetEnumerator() { for (int i = 0; i < Length; i++) yield return m_Get(i); }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
