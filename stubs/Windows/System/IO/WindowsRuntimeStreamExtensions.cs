// Stand-in for System.IO.WindowsRuntimeStreamExtensions and WindowsRuntimeStorageExtensions:
// .NET streams over the stand-in's random-access streams and files.
using System.Threading.Tasks;
using Windows.Storage;
using Windows.Storage.Streams;

namespace System.IO
{
    public static class WindowsRuntimeStreamExtensions
    {
        public static Stream AsStream(this IRandomAccessStream stream)
        {
            var over = stream as RandomAccessStreamOverStream;
            // Only a stream wrapping a .NET stream converts here; .NET's AsStream wraps any
            // IRandomAccessStream.
            if (over == null)
                throw new NotSupportedException("The stream has no .NET stream behind it.");
            return over.Stream;
        }

        public static async Task<Stream> OpenStreamForReadAsync(this IStorageFile file)
        {
            return (await file.OpenAsync(FileAccessMode.Read)).AsStream();
        }

        public static async Task<Stream> OpenStreamForWriteAsync(this IStorageFile file)
        {
            return (await file.OpenAsync(FileAccessMode.ReadWrite)).AsStream();
        }
    }
}
