// Stand-in for Windows.Storage.Streams: random-access streams, buffers and DataReader over .NET streams.
using System;
using System.IO;
using Windows.Foundation;

namespace Windows.Storage.Streams
{
    public interface IInputStream : IDisposable
    {
    }

    public interface IRandomAccessStream : IInputStream
    {
        ulong Size { get; set; }
    }

    public interface IRandomAccessStreamWithContentType : IRandomAccessStream
    {
        string ContentType { get; }
    }

    public interface IBuffer
    {
        uint Capacity { get; }
        uint Length { get; set; }
    }

    /// <summary>Bytes in memory; Length is how many of them hold data.</summary>
    public sealed class Buffer : IBuffer
    {
        uint _length;

        public Buffer(uint capacity)
        {
            Bytes = new byte[capacity];
        }

        internal Buffer(byte[] bytes)
        {
            Bytes = bytes;
            _length = (uint)bytes.Length;
        }

        internal byte[] Bytes { get; private set; }

        public uint Capacity { get { return (uint)Bytes.Length; } }

        public uint Length
        {
            get { return _length; }
            set
            {
                if (value > Capacity)
                    throw new ArgumentOutOfRangeException("value");
                _length = value;
            }
        }
    }

    /// <summary>
    /// A random-access stream over a .NET stream (a file, or memory). Not a Windows type: the
    /// stand-ins build their streams with it, and AsStream() hands the .NET stream back.
    /// </summary>
    public class RandomAccessStreamOverStream : IRandomAccessStreamWithContentType
    {
        public RandomAccessStreamOverStream(Stream stream, string contentType)
        {
            Stream = stream;
            ContentType = contentType;
        }

        public Stream Stream { get; private set; }
        public string ContentType { get; private set; }

        public ulong Size
        {
            get { return (ulong)Stream.Length; }
            set { Stream.SetLength((long)value); }
        }

        public void Dispose()
        {
            Stream.Dispose();
        }
    }

    public sealed class DataReader : IDisposable
    {
        readonly IInputStream _stream;
        readonly MemoryStream _loaded = new MemoryStream();

        public DataReader(IInputStream inputStream)
        {
            _stream = inputStream;
        }

        uint UnconsumedBufferLength { get { return (uint)(_loaded.Length - _loaded.Position); } }

        /// <summary>Reads up to count more bytes from the stream; the result is how many came.</summary>
        public IAsyncOperation<uint> LoadAsync(uint count)
        {
            return Op.Do(() =>
            {
                var source = ((IRandomAccessStream)_stream).AsStream();
                var bytes = new byte[count];
                int total = 0, read;
                while (total < count && (read = source.Read(bytes, total, (int)count - total)) > 0)
                    total += read;
                long position = _loaded.Position;
                _loaded.Seek(0, SeekOrigin.End);
                _loaded.Write(bytes, 0, total);
                _loaded.Position = position;
                return (uint)total;
            });
        }

        public IBuffer ReadBuffer(uint length)
        {
            if (length > UnconsumedBufferLength)
                throw new InvalidOperationException("Fewer bytes are loaded than asked for.");
            var bytes = new byte[length];
            _loaded.Read(bytes, 0, (int)length);
            return new Buffer(bytes);
        }

        public void Dispose()
        {
            _stream.Dispose();
        }
    }
}
