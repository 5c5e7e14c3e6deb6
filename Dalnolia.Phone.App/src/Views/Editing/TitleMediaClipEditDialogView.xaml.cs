using Windows.Media.Core;
using Windows.UI.Xaml.Input;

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

        private void OnBackgroundTapped(object sender, TappedRoutedEventArgs e)
        {
            // Marked handled so the tap does not reach elements under the backdrop.
            e.Handled = true;

            Dismiss();
        }
    }
}
