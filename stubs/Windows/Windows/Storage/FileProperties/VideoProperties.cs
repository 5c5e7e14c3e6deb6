// Stand-in for Windows.Storage.FileProperties: a file's video properties, the duration read from its MP4 header.
using System;
using System.Threading.Tasks;
using Windows.Foundation;
using Windows.Media.Editing;
using Windows.Storage.FileProperties;

namespace Windows.Storage.FileProperties
{
    public sealed class StorageItemContentProperties
    {
        readonly string _path;

        internal StorageItemContentProperties(string path)
        {
            _path = path;
        }

        public IAsyncOperation<VideoProperties> GetVideoPropertiesAsync()
        {
            return AsyncOperation.Run(() => Task.FromResult(new VideoProperties(MediaFileHeaders.ReadDuration(_path))));
        }
    }

    /// <summary>
    /// Only Duration is given here, whereas the Windows class also reports width, height, bitrate,
    /// title and more.
    /// </summary>
    public sealed class VideoProperties
    {
        internal VideoProperties(TimeSpan duration)
        {
            Duration = duration;
        }

        public TimeSpan Duration { get; private set; }
    }
}

namespace Windows.Storage
{
    public partial class StorageFile
    {
        public StorageItemContentProperties Properties
        {
            get { return new StorageItemContentProperties(Path); }
        }
    }
}
