using Windows.Media.Core;

namespace Dalnolia.Phone.App.Views.Editing
{
    /// <summary>
    /// Picks the transition of a clip and its duration, over a preview.
    /// </summary>
    public sealed partial class TransitionEditDialogView : DialogViewBase, IPreviewDialogView
    {
        public TransitionEditDialogView()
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
