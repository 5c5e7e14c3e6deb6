/*
 * Code-behind for a name-entry dialog: Enter in the name box saves through the view model when
 * saving is allowed, a background tap dismisses it, and the phone animations slide it off one
 * window height above.
 */
using Windows.Foundation;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Input;
using Microsoft.Xaml.Interactivity;
using Dalnolia.Phone.App.ViewModels.Projects;

namespace Dalnolia.Phone.App.Views.Projects {
    public sealed partial class VideoNameDialogView : DialogViewBase {
        public VideoNameDialogView() {
            InitializeComponent();

            EnteredName.KeyUp += (sender, args) => {
                if(args.Key == Windows.System.VirtualKey.Enter && ViewModel.CanSave)
                    ViewModel.Save();
            };
        }

        /// <summary>
        /// Cast with as, so this is null until a VideoNameDialogViewModel is the DataContext.
        /// </summary>
        private VideoNameDialogViewModel ViewModel {
            get { return DataContext as VideoNameDialogViewModel; }
        }

        protected override void ConfigureStoryboards() {
            base.ConfigureStoryboards();

            // Animations for Phone

            var windowHeight = Window.Current.Bounds.Height;
            var translate = (Windows.UI.Xaml.Media.CompositeTransform)(DialogRoot.RenderTransform);
            // For an 800-pixel-tall window the dialog starts at -800, fully above view; the
            // closing and first menu-transition animations end there too.
            translate.TranslateY = -windowHeight;
            ((Windows.UI.Xaml.Media.Animation.DoubleAnimation) Closed.Storyboard.Children[1]).To = -windowHeight;
            ((Windows.UI.Xaml.Media.Animation.DoubleAnimation)MenuStatesGroup.Transitions[0].Storyboard.Children[1]).To = -windowHeight;
        }

        void OnBackgroundTapped(object sender, TappedRoutedEventArgs e) {
            // Marking the tap handled stops it bubbling to parent elements.
            e.Handled = true;
            Dismiss();
        }
    }
}
