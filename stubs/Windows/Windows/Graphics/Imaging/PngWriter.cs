// Stand-in for the phone's PNG codec: writes BGRA8 pixels (or a blank image) as a real PNG file.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace Windows.Graphics.Imaging
{
    public static class PngWriter
    {
        static readonly uint[] CrcTable = BuildCrcTable();

        /// <summary>A black, opaque image of the given size.</summary>
        public static byte[] Blank(int width, int height)
        {
            var pixels = new byte[(long)width * height * 4];
            for (var i = 3; i < pixels.Length; i += 4) pixels[i] = 255;
            return Encode(width, height, pixels, false);
        }

        /// <summary>Encodes BGRA8 pixels; with keepAlpha false the image is written opaque (RGB).</summary>
        public static byte[] Encode(int width, int height, byte[] bgra, bool keepAlpha)
        {
            var channels = keepAlpha ? 4 : 3;
            var raw = new MemoryStream();
            using (var z = new ZLibStream(raw, CompressionLevel.Fastest, true))
            {
                var row = new byte[1 + width * channels];
                for (var y = 0; y < height; y++)
                {
                    for (var x = 0; x < width; x++)
                    {
                        var s = (y * width + x) * 4;
                        var t = 1 + x * channels;
                        row[t] = bgra[s + 2];
                        row[t + 1] = bgra[s + 1];
                        row[t + 2] = bgra[s];
                        if (keepAlpha) row[t + 3] = bgra[s + 3];
                    }
                    z.Write(row, 0, row.Length);
                }
            }

            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            var header = new byte[13];
            BigEndian(header, 0, (uint)width);
            BigEndian(header, 4, (uint)height);
            header[8] = 8;                                  // bit depth
            header[9] = (byte)(keepAlpha ? 6 : 2);          // colour type RGBA / RGB
            Chunk(png, "IHDR", header);
            Chunk(png, "IDAT", raw.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void Chunk(Stream s, string type, byte[] data)
        {
            var buf = new byte[12 + data.Length];
            BigEndian(buf, 0, (uint)data.Length);
            Encoding.ASCII.GetBytes(type, 0, 4, buf, 4);
            Array.Copy(data, 0, buf, 8, data.Length);
            var crc = 0xFFFFFFFFu;
            for (var i = 4; i < 8 + data.Length; i++)
                crc = CrcTable[(crc ^ buf[i]) & 0xFF] ^ (crc >> 8);
            BigEndian(buf, 8 + data.Length, crc ^ 0xFFFFFFFFu);
            s.Write(buf, 0, buf.Length);
        }

        static void BigEndian(byte[] b, int at, uint v)
        {
            b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v;
        }

        static uint[] BuildCrcTable()
        {
            var table = new uint[256];
            for (uint n = 0; n < 256; n++)
            {
                var c = n;
                for (var k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                table[n] = c;
            }
            return table;
        }
    }
}
