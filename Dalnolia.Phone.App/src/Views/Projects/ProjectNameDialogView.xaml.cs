/*
 * Dialog for naming a project: Enter saves through the view model when saving is allowed, tapping
 * the background dismisses it, and its slide animations are sized to the current window height.
 */
using Windows.System;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Animation;
using Dalnolia.Phone.App.ViewModels.Projects;
using Windows.UI.Xaml;
using Caliburn.Micro;

namespace Dalnolia.Phone.App.Views.Projects
{
    public sealed partial class ProjectNameDialogView
    {
        public ProjectNameDialogView()
        {
            InitializeComponent();

            EnteredName.KeyUp += (sender, args) =>
            {
                // Saving reacts to the Enter key's release and only while CanSave is true, so
                // Enter does nothing otherwise.
                if (args.Key == VirtualKey.Enter && ViewModel.CanSave)
                    ViewModel.Save();
            };             
        }

        private ProjectNameDialogViewModel ViewModel => DataContext as ProjectNameDialogViewModel;

        protected override void ConfigureStoryboards()
        {
            // The window height is negated so the dialog slides a full screen upward, e.g. a
            // 640-pixel-tall window gives -640.
            base.ConfigureStoryboards();

            // Tune some of the transitions so they're relative positions
            var height = Window.Current.Bounds.Height;

            ((DoubleAnimation)Closed.Storyboard.Children[1]).To = -height;

            ((CompositeTransform)DialogRoot.RenderTransform).TranslateY = -height;

            // Tune the Transition animation when dismissing via tapping on the Range Banner
            var transition = ((DoubleAnimation) MenuStatesGroup.Transitions[0].Storyboard.Children[1]);
            // This uses the same offset as the Closed state, so the dismissal transition ends at
            // the same off-screen point.
            transition.To = -height;
        }

        private void OnBackgroundTapped(object sender, TappedRoutedEventArgs e)
        {
            // Marking the tap handled keeps it from bubbling to parent elements.
            e.Handled = true;
            Dismiss();
        }
    }
}
