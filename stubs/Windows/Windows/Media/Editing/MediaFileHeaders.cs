// Stand-in for the phone's media decoders: reads a media file's duration from its own header
// (MP4 mvhd, WAV fmt/data, MP3 frame header), refuses an image file without a PNG, JPEG, GIF or BMP
// signature, and writes the minimal MP4 container (ftyp + moov/mvhd) that the stand-in renderer and
// camera produce.
using System;
using System.IO;
using System.Text;

namespace Windows.Media.Editing
{
    public static class MediaFileHeaders
    {
        /// <summary>Reads the duration of an MP4, WAV or MP3 file; throws when none of these headers is found.</summary>
        public static TimeSpan ReadDuration(string path)
        {
            var data = File.ReadAllBytes(path);
            if (data.Length >= 12 && Ascii(data, 0, 4) == "RIFF" && Ascii(data, 8, 4) == "WAVE")
                return ReadWav(data);
            if (data.Length >= 8 && Ascii(data, 4, 4) == "ftyp")
                return ReadMp4(data);
            if (data.Length >= 3 && (Ascii(data, 0, 3) == "ID3" || (data[0] == 0xFF && (data[1] & 0xE0) == 0xE0)))
                return ReadMp3(data);
            throw new InvalidDataException("Unsupported media file: " + path);
        }

        /// <summary>Throws unless the file starts with a PNG, JPEG, GIF or BMP signature.</summary>
        internal static void CheckImage(string path)
        {
            var data = File.ReadAllBytes(path);
            var head = data.Length >= 4 ? Be(data, 0, 4) : 0;
            // "\x89PNG", JPEG's FF D8 FF, "GIF8", "BM"
            if (head != 0x89504E47 && head >> 8 != 0xFFD8FF && head != 0x47494638 && head >> 16 != 0x424D)
                throw new InvalidDataException("Unsupported image file: " + path);
        }

        /// <summary>Writes an MP4 container whose movie header carries the given duration.</summary>
        public static void WriteMp4(Stream stream, TimeSpan duration)
        {
            var w = new BinaryWriter(stream);
            // ftyp: major brand, minor version, compatible brands
            Box(w, "ftyp", 16);
            w.Write(Encoding.ASCII.GetBytes("isom"));
            Int(w, 512);
            w.Write(Encoding.ASCII.GetBytes("isommp41"));
            // mvhd version 0: 100 bytes of payload
            Box(w, "moov", 108);
            Box(w, "mvhd", 100);
            Int(w, 0);                                  // version and flags
            Int(w, 0); Int(w, 0);                       // creation, modification
            Int(w, 1000);                               // time scale: milliseconds
            Int(w, (uint)Math.Round(duration.TotalMilliseconds));
            Int(w, 0x00010000);                         // rate 1.0
            w.Write(new byte[] { 1, 0 });               // volume 1.0
            w.Write(new byte[10]);                      // reserved
            foreach (var v in new uint[] { 0x10000, 0, 0, 0, 0x10000, 0, 0, 0, 0x40000000 })
                Int(w, v);                              // unity matrix
            w.Write(new byte[24]);                      // pre-defined
            Int(w, 1);                                  // next track id
            w.Flush();
        }

        static void Box(BinaryWriter w, string type, int payload)
        {
            Int(w, (uint)(payload + 8));
            w.Write(Encoding.ASCII.GetBytes(type));
        }

        static void Int(BinaryWriter w, uint v)
        {
            w.Write(new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v });
        }

        static string Ascii(byte[] d, int at, int n)
        {
            return Encoding.ASCII.GetString(d, at, n);
        }

        static ulong Be(byte[] d, int at, int n)
        {
            ulong v = 0;
            for (var i = 0; i < n; i++) v = (v << 8) | d[at + i];
            return v;
        }

        static uint Le(byte[] d, int at)
        {
            return BitConverter.ToUInt32(d, at);
        }

        static TimeSpan ReadMp4(byte[] d)
        {
            return FindMvhd(d, 0, d.Length) ?? throw new InvalidDataException("MP4 without a movie header");
        }

        static TimeSpan? FindMvhd(byte[] d, long start, long end)
        {
            var at = start;
            while (at + 8 <= end)
            {
                var size = (long)Be(d, (int)at, 4);
                var type = Ascii(d, (int)at + 4, 4);
                var header = 8;
                if (size == 1) { size = (long)Be(d, (int)at + 8, 8); header = 16; }
                else if (size == 0) size = end - at;
                if (size < header || at + size > end) break;
                var body = at + header;
                if (type == "moov")
                    return FindMvhd(d, body, at + size);
                if (type == "mvhd")
                {
                    var b = (int)body;
                    var v1 = d[b] == 1;
                    var scale = Be(d, b + (v1 ? 20 : 12), 4);
                    var units = Be(d, b + (v1 ? 24 : 16), v1 ? 8 : 4);
                    if (scale == 0) break;
                    return TimeSpan.FromTicks((long)(units * (decimal)TimeSpan.TicksPerSecond / scale));
                }
                at += size;
            }
            return null;
        }

        static TimeSpan ReadWav(byte[] d)
        {
            uint byteRate = 0;
            for (var at = 12; at + 8 <= d.Length;)
            {
                var id = Ascii(d, at, 4);
                var size = Le(d, at + 4);
                if (id == "fmt ") byteRate = Le(d, at + 16);
                if (id == "data" && byteRate > 0)
                    return TimeSpan.FromTicks((long)(size * (decimal)TimeSpan.TicksPerSecond / byteRate));
                at += 8 + (int)size + (int)(size & 1);
            }
            throw new InvalidDataException("WAV without fmt and data chunks");
        }

        static readonly int[] Mpeg1Layer3 = { 0, 32, 40, 48, 56, 64, 80, 96, 112, 128, 160, 192, 224, 256, 320 };
        static readonly int[] Mpeg2Layer3 = { 0, 8, 16, 24, 32, 40, 48, 56, 64, 80, 96, 112, 128, 144, 160 };

        static TimeSpan ReadMp3(byte[] d)
        {
            var at = 0;
            if (Ascii(d, 0, 3) == "ID3" && d.Length >= 10)
                at = 10 + ((d[6] & 0x7F) << 21 | (d[7] & 0x7F) << 14 | (d[8] & 0x7F) << 7 | (d[9] & 0x7F));
            for (; at + 4 <= d.Length; at++)
            {
                if (d[at] != 0xFF || (d[at + 1] & 0xE0) != 0xE0) continue;
                var version = (d[at + 1] >> 3) & 3;         // 3 = MPEG1, 2 = MPEG2, 0 = MPEG2.5
                var layer = (d[at + 1] >> 1) & 3;           // 1 = Layer III
                var index = d[at + 2] >> 4;
                if (version == 1 || layer != 1 || index == 0 || index == 15) continue;
                var kbps = (version == 3 ? Mpeg1Layer3 : Mpeg2Layer3)[index];
                return TimeSpan.FromTicks((long)((d.Length - at) * 8m * TimeSpan.TicksPerSecond / (kbps * 1000)));
            }
            throw new InvalidDataException("MP3 without a frame header");
        }
    }
}
