using Windows.Media.Core;

namespace Dalnolia.Phone.App.Views.Editing
{
    /// <summary>
    /// Edits how long an image clip shows and its effect, over a preview.
    /// </summary>
    public sealed partial class ImageMediaClipEditDialogView : DialogViewBase, IPreviewDialogView
    {
        public ImageMediaClipEditDialogView()
        {
            InitializeComponent();
        }

        public void UpdateSource(IMediaSource stream)
        {
            PreviewElement.PlaySource(stream);
        }

        public void Clear()
        {
            PreviewElement.Clear();
        }
    }
}
