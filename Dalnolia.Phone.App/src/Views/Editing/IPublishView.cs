/*
 * Publish screen contract built on IView: an awaitable preview refresh from a stream, and a switch
 * among four states: Loading, Setup, Encoding and Completed.
 */
using Dalnolia.Phone.Common;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Threading.Tasks;
using Windows.Storage.Streams;

namespace Dalnolia.Phone.App.Views.Editing
{
    public interface IPublishView : IView
    {
        Task UpdatePreviewAsync(IRandomAccessStream stream);
        void SetViewState(PublishViewState state);
    }

    public enum PublishViewState
    {
        Loading,
        Setup,
        Encoding,
        Completed
    }
}
