using Windows.UI.Xaml;

namespace Dalnolia.Phone.App.Views.Projects
{
    /// <summary>
    /// A published video in the videos list, with its context menu.
    /// </summary>
    public sealed partial class PublishedVideoView : IDialogView
    {
        public PublishedVideoView()
        {
            InitializeComponent();
        }

        /// <summary>Closes the context menu.</summary>
        public void Dismiss()
        {
            Menu.Visibility = Visibility.Collapsed;
        }
    }
}
