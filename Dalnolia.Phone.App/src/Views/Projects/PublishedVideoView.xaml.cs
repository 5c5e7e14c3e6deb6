using Windows.UI.Input;
using Windows.UI.Xaml.Input;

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
            Menu.IsOpen = false;
        }

        /// <summary>Opens the context menu when the row is held.</summary>
        private void OnHolding(object sender, HoldingRoutedEventArgs e)
        {
            if (e.HoldingState == HoldingState.Started)
                Menu.IsOpen = true;
        }
    }
}
