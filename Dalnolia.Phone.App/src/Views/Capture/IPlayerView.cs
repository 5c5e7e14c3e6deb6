/*
 * Lets a caller hand a view a stream plus its MIME type to play.
 */
using System.Runtime.InteropServices.WindowsRuntime;
using Windows.Storage.Streams;

namespace Dalnolia.Phone.App.Views.Capture
{
    public interface IPlayerView
    {
        void PlayStream(IRandomAccessStream stream, string mimeType);
    }
}
