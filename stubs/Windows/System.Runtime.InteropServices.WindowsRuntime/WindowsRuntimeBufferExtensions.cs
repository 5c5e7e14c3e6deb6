// Stand-in for System.Runtime.InteropServices.WindowsRuntime.WindowsRuntimeBufferExtensions: byte arrays to and from IBuffer.
using Windows.Storage.Streams;

namespace System.Runtime.InteropServices.WindowsRuntime
{
    public static class WindowsRuntimeBufferExtensions
    {
        public static IBuffer AsBuffer(this byte[] source)
        {
            return new global::Windows.Storage.Streams.Buffer(source);
        }

        public static byte[] ToArray(this IBuffer source)
        {
            var buffer = source as global::Windows.Storage.Streams.Buffer;
            // Any other IBuffer throws here, whereas .NET's ToArray copies from any buffer.
            if (buffer == null)
                throw new NotSupportedException("The buffer holds no bytes of the stand-in.");
            var bytes = new byte[buffer.Length];
            Array.Copy(buffer.Bytes, bytes, bytes.Length);
            return bytes;
        }
    }
}
