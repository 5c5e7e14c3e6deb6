// Stand-in for Windows.Graphics.Imaging's encoder and image streams: pixels are written as a real PNG.
using System;
using System.Threading.Tasks;
using System.IO;
using Windows.Foundation;
using Windows.Storage.Streams;

namespace Windows.Graphics.Imaging
{
    public enum BitmapPixelFormat { Unknown, Rgba8, Bgra8 }

    public enum BitmapAlphaMode { Premultiplied, Straight, Ignore }

    /// <summary>An encoded image held in memory.</summary>
    public sealed class ImageStream : RandomAccessStreamOverStream
    {
        public ImageStream(byte[] png) : base(new MemoryStream(png), "image/png")
        {
        }
    }

    public sealed class BitmapEncoder
    {
        public static readonly Guid PngEncoderId = new Guid("27949969-876a-41d7-9447-568f6a35a4dc");

        readonly IRandomAccessStream _stream;
        byte[] _png;

        BitmapEncoder(IRandomAccessStream stream)
        {
            _stream = stream;
        }

        public static IAsyncOperation<BitmapEncoder> CreateAsync(Guid encoderId, IRandomAccessStream stream)
        {
            // Only PNG is accepted here, whereas the platform has other encoders too.
            if (encoderId != PngEncoderId) throw new NotSupportedException("Only PNG is encoded");
            return AsyncOperation.From(Task.FromResult(new BitmapEncoder(stream)));
        }

        public void SetPixelData(BitmapPixelFormat pixelFormat, BitmapAlphaMode alphaMode, uint width, uint height, double dpiX, double dpiY, byte[] pixels)
        {
            if (pixelFormat != BitmapPixelFormat.Bgra8) throw new NotSupportedException("Only Bgra8 pixels are encoded");
            if (pixels.Length < (long)width * height * 4) throw new ArgumentException("Too few pixels for the size", "pixels");
            // In this stub dpiX and dpiY are ignored, whereas the platform stores the resolution
            // in the image.
            _png = PngWriter.Encode((int)width, (int)height, pixels, alphaMode != BitmapAlphaMode.Ignore);
        }

        public IAsyncAction FlushAsync()
        {
            var stream = _stream.AsStream();
            stream.Write(_png, 0, _png.Length);
            stream.SetLength(stream.Position);
            stream.Flush();
            return AsyncOperation.From(Task.FromResult(true));
        }
    }
}
