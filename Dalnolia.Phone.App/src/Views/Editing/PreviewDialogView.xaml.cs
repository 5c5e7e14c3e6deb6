/*
 * A media preview dialog that starts above the visible window and animates in and out. It plays a
 * given source from a settable start position, and every close path clears the player before the
 * base dismissal runs.
 */
using System;
using Dalnolia.Phone.App.Views.Editing;
using Windows.Foundation;
using Windows.Media.Core;
using Windows.UI.Popups;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Animation;

namespace Dalnolia.Phone.App.Views.Editing
{
    public sealed partial class PreviewDialogView : DialogViewBase, IPreviewDialogViewExtended
    {
        public PreviewDialogView()
        {
            this.InitializeComponent();
        }

        protected override void ConfigureStoryboards()
        {
            base.ConfigureStoryboards();

            // The offsets below use the window height read at this moment, so the dialog starts
            // and closes exactly one window height above the top edge.
            var height = Window.Current.Bounds.Height;

            // Position the menu off-screen to start with
            var menuTranslateTransform = (CompositeTransform)this.DialogRoot.RenderTransform;
            menuTranslateTransform.TranslateY = -height;

            // Fix the offsets for the storyboards
            ((DoubleAnimation)this.Closed.Storyboard.Children[1]).To = -height;
            ((DoubleAnimation)this.MenuStatesGroup.Transitions[0].Storyboard.Children[1]).To = -height;
        }

        private void OnBackgroundTapped(object sender, TappedRoutedEventArgs e)
        {
            // Marking the tap handled stops it from bubbling to parent elements after the dialog
            // dismisses.
            e.Handled = true;
            this.Dismiss();
        }

        public void UpdateSource(IMediaSource stream)
        {
            this.MediaPlayer.PlaySource(stream);
        }

        public void Clear()
        {
            this.MediaPlayer.Clear();
        }

        private void OnExit(object sender, RoutedEventArgs e)
        {
            this.Dismiss();
        }

        public override void Dismiss()
        {
            // Clearing first stops playback whether the dialog closes from the background tap or
            // the exit control.
            this.Clear();
            base.Dismiss();
        }

        public void PlayerPosition(TimeSpan position)
        {
            this.MediaPlayer.StartPosition = position;
        }
    }
}
