// Stand-in for Windows.UI.Xaml.Media.Imaging: a bitmap that knows its size from a PNG header, and a
// render target that "renders" an element as blank pixels of its size.
using System;
using System.IO;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Threading.Tasks;
using Windows.Foundation;
using Windows.Storage.Streams;

namespace Windows.UI.Xaml.Media.Imaging
{
    public abstract class BitmapSource : ImageSource
    {
        public int PixelWidth { get; protected set; }
        public int PixelHeight { get; protected set; }

        /// <summary>Reads the image; its size comes from the PNG header (other formats stay 0x0).</summary>
        public void SetSource(IRandomAccessStream streamSource)
        {
            var stream = streamSource.AsStream();
            var header = new byte[24];
            stream.Position = 0;
            if (stream.Read(header, 0, header.Length) == header.Length && header[1] == 'P' && header[2] == 'N' && header[3] == 'G')
            {
                PixelWidth = header[16] << 24 | header[17] << 16 | header[18] << 8 | header[19];
                PixelHeight = header[20] << 24 | header[21] << 16 | header[22] << 8 | header[23];
            }
        }
    }

    public sealed class BitmapImage : BitmapSource
    {
    }

    public sealed class RenderTargetBitmap : ImageSource
    {
        public int PixelWidth { get; private set; }
        public int PixelHeight { get; private set; }

        public IAsyncAction RenderAsync(UIElement element)
        {
            var framework = element as FrameworkElement;
            PixelWidth = framework == null ? 0 : (int)framework.ActualWidth;
            PixelHeight = framework == null ? 0 : (int)framework.ActualHeight;
            return Task.CompletedTask.AsAsyncAction();
        }

        /// <summary>BGRA8 pixels of the rendered size, all blank.</summary>
        public IAsyncOperation<IBuffer> GetPixelsAsync()
        {
            return AsyncOperation.From(Task.FromResult(new byte[PixelWidth * PixelHeight * 4].AsBuffer()));
        }
    }
}
