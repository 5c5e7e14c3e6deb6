using System.Threading.Tasks;
using Windows.Storage.Streams;
using Windows.UI.Xaml.Media.Imaging;

namespace Dalnolia.Phone.App.Views.Editing
{
    /// <summary>
    /// The publish page: a preview frame, the publish button, progress while encoding, then play and share.
    /// </summary>
    public sealed partial class PublishView : IPublishView
    {
        public PublishView()
        {
            InitializeComponent();
        }

        public Task UpdatePreviewAsync(IRandomAccessStream stream)
        {
            var bitmap = new BitmapImage();
            bitmap.SetSource(stream);
            Preview.Source = bitmap;
            return Task.FromResult(0);
        }

        public void SetViewState(PublishViewState state)
        {
            GoToState(state.ToString());
        }
    }
}
