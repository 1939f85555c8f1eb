// Stand-in for UnityEngine's Texture, Texture2D and Sprite (Unity is not available here). A texture
// keeps its pixels in memory. LoadImage reads the size of PNG (IHDR) and JPEG (SOF) data and decodes
// the pixels of non-interlaced PNGs; JPEG pixels are not decoded (they stay clear). EncodeToPNG
// writes a real RGBA PNG of the pixels.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
    public enum SpriteMeshType { FullRect = 0, Tight = 1 }

    public class Texture : Object
    {
        protected int m_width;
        protected int m_height;

        public int width { get { return m_width; } }
        public int height { get { return m_height; } }
    }

    public class Texture2D : Texture
    {
        private static readonly byte[] s_pngSignature = { 137, 80, 78, 71, 13, 10, 26, 10 };
        private static uint[] s_crcTable;

        private Color[] m_pixels;
        // A PNG whose pixels could not be decoded (interlaced) is kept as loaded, and EncodeToPNG
        // gives it back while no pixels were set since.
        private byte[] m_undecodedPng;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        // The format and mip chain only matter on a graphics device: pixels are kept as Color.
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            m_width = Math.Max(1, width);
            m_height = Math.Max(1, height);
            m_pixels = new Color[m_width * m_height];
        }

        // Pixels run row by row from the bottom-left, as in Unity.
        public Color[] GetPixels() { return (Color[])m_pixels.Clone(); }

        public void SetPixels(Color[] colors)
        {
            if (colors == null || colors.Length != m_pixels.Length)
            {
                Debug.LogError("Texture2D.SetPixels: size of data to be filled was larger than the texture");
                return;
            }
            m_pixels = (Color[])colors.Clone();
            m_undecodedPng = null;
        }

        // Nothing to upload without a graphics device.
        public void Apply() { }

        public bool LoadImage(byte[] data)
        {
            if (data == null) return false;
            int w, h;
            if (IsPng(data) && ReadPngSize(data, out w, out h))
            {
                Color[] pixels = DecodePng(data, w, h);
                SetSize(w, h);
                // An interlaced PNG still loads here at its header size, but its pixels stay
                // clear; Unity decodes interlaced PNGs as well.
                m_pixels = pixels ?? new Color[w * h];
                m_undecodedPng = pixels == null ? (byte[])data.Clone() : null;
                return true;
            }
            if (ReadJpegSize(data, out w, out h))
            {
                SetSize(w, h);
                m_pixels = new Color[w * h];
                m_undecodedPng = null;
                return true;
            }
            return false;
        }

        public byte[] EncodeToPNG()
        {
            if (m_undecodedPng != null) return (byte[])m_undecodedPng.Clone();
            var raw = new byte[m_height * (1 + m_width * 4)];
            int o = 0;
            for (int row = 0; row < m_height; row++)
            {
                raw[o++] = 0;
                int y = m_height - 1 - row;
                for (int x = 0; x < m_width; x++)
                {
                    Color32 c = m_pixels[y * m_width + x];
                    raw[o++] = c.r;
                    raw[o++] = c.g;
                    raw[o++] = c.b;
                    raw[o++] = c.a;
                }
            }
            using (var output = new MemoryStream())
            {
                output.Write(s_pngSignature, 0, s_pngSignature.Length);
                var header = new byte[13];
                WriteBigEndian(header, 0, m_width);
                WriteBigEndian(header, 4, m_height);
                header[8] = 8;
                header[9] = 6;
                WriteChunk(output, "IHDR", header);
                using (var packed = new MemoryStream())
                {
                    using (var z = new ZLibStream(packed, CompressionLevel.Optimal, true)) z.Write(raw, 0, raw.Length);
                    WriteChunk(output, "IDAT", packed.ToArray());
                }
                WriteChunk(output, "IEND", new byte[0]);
                return output.ToArray();
            }
        }

        private void SetSize(int w, int h)
        {
            m_width = w;
            m_height = h;
        }

        private static bool IsPng(byte[] data)
        {
            if (data.Length < 8) return false;
            for (int i = 0; i < 8; i++) if (data[i] != s_pngSignature[i]) return false;
            return true;
        }

        private static bool ReadPngSize(byte[] data, out int w, out int h)
        {
            w = h = 0;
            if (data.Length < 24 || data[12] != 'I' || data[13] != 'H' || data[14] != 'D' || data[15] != 'R') return false;
            w = ReadBigEndian(data, 16);
            h = ReadBigEndian(data, 20);
            return w > 0 && h > 0;
        }

        // Walks the JPEG markers to the first start-of-frame, which holds the height and width.
        private static bool ReadJpegSize(byte[] data, out int w, out int h)
        {
            w = h = 0;
            if (data.Length < 4 || data[0] != 0xFF || data[1] != 0xD8) return false;
            int i = 2;
            while (i + 3 < data.Length)
            {
                if (data[i] != 0xFF) return false;
                byte marker = data[i + 1];
                if (marker == 0xFF) { i++; continue; }
                if (marker == 0x01 || (marker >= 0xD0 && marker <= 0xD7)) { i += 2; continue; }
                if (marker == 0xD9 || marker == 0xDA) return false;
                int length = (data[i + 2] << 8) | data[i + 3];
                bool sof = marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC;
                if (sof)
                {
                    if (i + 8 >= data.Length) return false;
                    h = (data[i + 5] << 8) | data[i + 6];
                    w = (data[i + 7] << 8) | data[i + 8];
                    return w > 0 && h > 0;
                }
                i += 2 + length;
            }
            return false;
        }

        // Decodes non-interlaced PNGs of any colour type and bit depth; null when it cannot.
        private static Color[] DecodePng(byte[] data, int w, int h)
        {
            try
            {
                int bitDepth = data[24], colorType = data[25], interlace = data[28];
                if (interlace != 0) return null;
                byte[] palette = null, alpha = null;
                var idat = new MemoryStream();
                int pos = 8;
                while (pos + 8 <= data.Length)
                {
                    int length = ReadBigEndian(data, pos);
                    string type = System.Text.Encoding.ASCII.GetString(data, pos + 4, 4);
                    int start = pos + 8;
                    if (type == "PLTE") palette = Slice(data, start, length);
                    else if (type == "tRNS") alpha = Slice(data, start, length);
                    else if (type == "IDAT") idat.Write(data, start, length);
                    else if (type == "IEND") break;
                    pos = start + length + 4;
                }
                int channels = colorType == 2 ? 3 : colorType == 4 ? 2 : colorType == 6 ? 4 : 1;
                int bitsPerPixel = channels * bitDepth;
                int stride = (w * bitsPerPixel + 7) / 8;
                int step = Math.Max(1, bitsPerPixel / 8);
                var raw = new byte[h * (stride + 1)];
                idat.Position = 0;
                using (var z = new ZLibStream(idat, CompressionMode.Decompress))
                {
                    int read = 0, n;
                    while (read < raw.Length && (n = z.Read(raw, read, raw.Length - read)) > 0) read += n;
                    if (read < raw.Length) return null;
                }
                var prev = new byte[stride];
                var line = new byte[stride];
                var pixels = new Color[w * h];
                int max = (1 << bitDepth) - 1;
                for (int row = 0; row < h; row++)
                {
                    int filter = raw[row * (stride + 1)];
                    Buffer.BlockCopy(raw, row * (stride + 1) + 1, line, 0, stride);
                    Unfilter(filter, line, prev, step);
                    for (int x = 0; x < w; x++)
                    {
                        var s = new float[channels];
                        int index = 0;
                        for (int c = 0; c < channels; c++)
                        {
                            int value = Sample(line, x * channels + c, bitDepth);
                            index = value;
                            s[c] = (float)value / max;
                        }
                        Color color;
                        if (colorType == 3)
                        {
                            color = new Color(palette[index * 3] / 255f, palette[index * 3 + 1] / 255f, palette[index * 3 + 2] / 255f,
                                alpha != null && index < alpha.Length ? alpha[index] / 255f : 1f);
                        }
                        else if (colorType == 0) color = new Color(s[0], s[0], s[0], 1f);
                        else if (colorType == 4) color = new Color(s[0], s[0], s[0], s[1]);
                        else if (colorType == 2) color = new Color(s[0], s[1], s[2], 1f);
                        else color = new Color(s[0], s[1], s[2], s[3]);
                        pixels[(h - 1 - row) * w + x] = color;
                    }
                    var t = prev; prev = line; line = t;
                }
                return pixels;
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static int Sample(byte[] line, int sampleIndex, int bitDepth)
        {
            if (bitDepth == 8) return line[sampleIndex];
            if (bitDepth == 16) return (line[sampleIndex * 2] << 8) | line[sampleIndex * 2 + 1];
            int bit = sampleIndex * bitDepth;
            return (line[bit / 8] >> (8 - bitDepth - bit % 8)) & ((1 << bitDepth) - 1);
        }

        private static void Unfilter(int filter, byte[] line, byte[] prev, int step)
        {
            for (int i = 0; i < line.Length; i++)
            {
                int a = i >= step ? line[i - step] : 0, b = prev[i], c = i >= step ? prev[i - step] : 0;
                int add;
                switch (filter)
                {
                    case 1: add = a; break;
                    case 2: add = b; break;
                    case 3: add = (a + b) / 2; break;
                    case 4:
                        int p = a + b - c, pa = Math.Abs(p - a), pb = Math.Abs(p - b), pc = Math.Abs(p - c);
                        add = pa <= pb && pa <= pc ? a : pb <= pc ? b : c;
                        break;
                    default: add = 0; break;
                }
                line[i] = (byte)(line[i] + add);
            }
        }

        private static byte[] Slice(byte[] data, int start, int length)
        {
            var result = new byte[length];
            Buffer.BlockCopy(data, start, result, 0, length);
            return result;
        }

        private static int ReadBigEndian(byte[] data, int offset)
        {
            return (data[offset] << 24) | (data[offset + 1] << 16) | (data[offset + 2] << 8) | data[offset + 3];
        }

        private static void WriteBigEndian(byte[] data, int offset, int value)
        {
            data[offset] = (byte)(value >> 24);
            data[offset + 1] = (byte)(value >> 16);
            data[offset + 2] = (byte)(value >> 8);
            data[offset + 3] = (byte)value;
        }

        private static void WriteChunk(Stream output, string type, byte[] body)
        {
            var head = new byte[8];
            WriteBigEndian(head, 0, body.Length);
            for (int i = 0; i < 4; i++) head[4 + i] = (byte)type[i];
            output.Write(head, 0, 8);
            output.Write(body, 0, body.Length);
            uint crc = Crc(Crc(0xFFFFFFFFu, head, 4, 4), body, 0, body.Length) ^ 0xFFFFFFFFu;
            var tail = new byte[4];
            WriteBigEndian(tail, 0, (int)crc);
            output.Write(tail, 0, 4);
        }

        private static uint Crc(uint crc, byte[] data, int offset, int count)
        {
            if (s_crcTable == null)
            {
                var table = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    table[n] = c;
                }
                s_crcTable = table;
            }
            for (int i = offset; i < offset + count; i++) crc = s_crcTable[(crc ^ data[i]) & 0xFF] ^ (crc >> 8);
            return crc;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        /// <summary>
        /// Always equals rect in this stub; Unity throws instead for a sprite tightly packed in an
        /// atlas.
        /// </summary>
        public Rect textureRect { get { return rect; } }

        // Only the texture and rect are kept: nothing reads a sprite's pivot, pixels per unit or border.
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f, uint extrude = 0,
            SpriteMeshType meshType = SpriteMeshType.Tight, Vector4 border = default(Vector4))
        {
            if (texture == null)
            {
                Debug.LogError("Sprite.Create: texture is null");
                return null;
            }
            if (rect.xMin < 0 || rect.yMin < 0 || rect.xMax > texture.width || rect.yMax > texture.height)
            {
                Debug.LogError("Could not create sprite (" + rect.x + ", " + rect.y + ", " + rect.width + ", " + rect.height + ") from a "
                    + texture.width + "x" + texture.height + " texture.");
                return null;
            }
            return new Sprite
            {
                texture = texture,
                rect = rect,
            };
        }
    }
}
