// Stand-in for Unity's PNG encoding (not a Unity type): writes RGBA pixels as a PNG file's bytes and reads an image's size and pixels back from a PNG file.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine.Rendering
{
    /// <summary>
    /// Encode always writes 8-bit RGBA with zlib's fastest level and no row filtering, turning a
    /// texture's bottom-first rows into PNG's top-first order. Decode reverses the row order and
    /// keeps only the high byte of 16-bit samples.
    /// </summary>
    internal static class Png
    {
        static readonly uint[] table = new uint[256];
        static Png()
        {
            for (uint n = 0; n < 256; n++) { uint c = n; for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1; table[n] = c; }
        }

        internal static uint Crc(byte[] data, int start = 0)
        {
            uint c = 0xFFFFFFFF;
            for (int i = start; i < data.Length; i++) c = table[(c ^ data[i]) & 0xFF] ^ (c >> 8);
            return ~c;
        }

        internal static byte[] Encode(Color32[] pixels, int width, int height)
        {
            var raw = new MemoryStream();
            using (var z = new ZLibStream(raw, CompressionLevel.Fastest, true))
                for (int y = height - 1; y >= 0; y--)
                {
                    z.WriteByte(0);
                    for (int x = 0; x < width; x++) { var p = pixels[y * width + x]; z.Write(new[] { p.r, p.g, p.b, p.a }); }
                }
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var header = new MemoryStream();
            WriteInt(header, width); WriteInt(header, height);
            header.Write(new byte[] { 8, 6, 0, 0, 0 });
            Chunk(png, "IHDR", header.ToArray());
            Chunk(png, "IDAT", raw.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void WriteInt(Stream s, long v) => s.Write(new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v });
        static void Chunk(Stream s, string type, byte[] data)
        {
            WriteInt(s, data.Length);
            var body = new byte[4 + data.Length];
            Encoding.ASCII.GetBytes(type).CopyTo(body, 0);
            data.CopyTo(body, 4);
            s.Write(body);
            WriteInt(s, Crc(body));
        }

        internal static bool Size(byte[] data, out int width, out int height)
        {
            width = height = 0;
            if (data == null || data.Length < 24 || data[0] != 137 || data[1] != 80 || data[2] != 78 || data[3] != 71) return false;
            width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
            height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
            return true;
        }

        /// <summary>A PNG file's pixels, bottom row first as a texture holds them (any colour type, bit depth and row filter;
        /// not interlaced), else null.</summary>
        internal static Color32[] Decode(byte[] data)
        {
            if (!Size(data, out int width, out int height) || data.Length < 29 || data[28] != 0) return null;
            int depth = data[24], type = data[25], channels = type == 2 ? 3 : type == 4 ? 2 : type == 6 ? 4 : 1;
            var idat = new MemoryStream();
            byte[] palette = null, alpha = null;
            for (int i = 8; i + 8 <= data.Length;)
            {
                int len = data[i] << 24 | data[i + 1] << 16 | data[i + 2] << 8 | data[i + 3];
                string kind = Encoding.ASCII.GetString(data, i + 4, 4);
                if (kind == "IDAT") idat.Write(data, i + 8, len);
                else if (kind == "PLTE") palette = data[(i + 8)..(i + 8 + len)];
                else if (kind == "tRNS") alpha = data[(i + 8)..(i + 8 + len)];
                i += 12 + len;
            }
            var raw = new MemoryStream();
            idat.Position = 0;
            using (var z = new ZLibStream(idat, CompressionMode.Decompress)) z.CopyTo(raw);
            byte[] rows = raw.ToArray();
            int stride = (width * channels * depth + 7) / 8, bpp = Math.Max(1, channels * depth / 8);
            if (rows.Length < height * (stride + 1)) return null;
            var pixels = new Color32[width * height];
            byte[] line = new byte[stride], prev = new byte[stride];
            int[] s = new int[4];
            for (int y = 0; y < height; y++)
            {
                int f = rows[y * (stride + 1)];
                for (int x = 0; x < stride; x++)
                {
                    int a = x >= bpp ? line[x - bpp] : 0, b = prev[x], c = x >= bpp ? prev[x - bpp] : 0, pa = Math.Abs(b - c), pb = Math.Abs(a - c), pc = Math.Abs(a + b - 2 * c);
                    line[x] = (byte)(rows[y * (stride + 1) + 1 + x] + f switch { 1 => a, 2 => b, 3 => (a + b) / 2, 4 => pa <= pb && pa <= pc ? a : pb <= pc ? b : c, _ => 0 });
                }
                for (int x = 0; x < width; x++)
                {
                    for (int k = 0; k < channels; k++)
                    {
                        int bit = (x * channels + k) * depth; // a 16-bit sample's high byte comes first
                        s[k] = depth >= 8 ? line[bit / 8] : line[bit / 8] >> (8 - depth - bit % 8) & (1 << depth) - 1;
                        if (depth < 8 && type == 0) s[k] = s[k] * 255 / ((1 << depth) - 1);
                    }
                    pixels[(height - 1 - y) * width + x] = type == 3
                        ? new Color32(palette[3 * s[0]], palette[3 * s[0] + 1], palette[3 * s[0] + 2], alpha != null && s[0] < alpha.Length ? alpha[s[0]] : (byte)255)
                        : channels >= 3 ? new Color32((byte)s[0], (byte)s[1], (byte)s[2], (byte)(type == 6 ? s[3] : 255))
                        : new Color32((byte)s[0], (byte)s[0], (byte)s[0], (byte)(type == 4 ? s[1] : 255));
                }
                (line, prev) = (prev, line);
            }
            return pixels;
        }
    }
}
