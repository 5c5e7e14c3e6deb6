/*
 * Code-behind of the transition dialog: plays the preview streams handed to it and closes when its
 * background is tapped.
 */
using Windows.Media.Core;
using Windows.UI.Xaml.Input;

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

        private void OnBackgroundTapped(object sender, TappedRoutedEventArgs e)
        {
            // Marks the tap handled so it doesn't bubble on to elements behind the dialog.
            e.Handled = true;

            Dismiss();
        }
    }
}
