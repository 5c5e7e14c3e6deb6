using Windows.Media.Core;

namespace Dalnolia.Phone.App.Views.Editing
{
    /// <summary>
    /// Edits a title clip: text, font, colours, size and duration, over a preview.
    /// </summary>
    public sealed partial class TitleMediaClipEditDialogView : DialogViewBase, IPreviewDialogView
    {
        public TitleMediaClipEditDialogView()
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
