/*
 * Drives a dialog for editing a background audio track, switching between volume, trim and loop
 * visual states and previewing audio through PreviewElement. On load it copies the view model's
 * range into TrimSlider, writes the slider's changes back, and moves the dialog clear of the
 * page's bottom app bar. The slider value and the player position mirror each other, offset by the
 * trim lower bound. Pressing the slider stops the player's position timer so slider moves can
 * seek, and losing pointer capture restarts it.
 */
using Dalnolia.Model;
using Dalnolia.Phone.App.ViewModels.Editing;
using Dalnolia.Phone.Common.UI.Controls;
using System;
using System.Runtime.InteropServices.WindowsRuntime;
using Windows.Foundation;
using Windows.Foundation.Collections;
using Windows.Media.Core;
using Windows.UI.Core;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Animation;
using Windows.UI.Xaml.Media.Imaging;

namespace Dalnolia.Phone.App.Views.Editing
{
    public sealed partial class BackgroundAudioTrackEditDialogView : DialogViewBase, IPreviewDialogView
    {
        public BackgroundAudioTrackEditDialogView()
        {
            InitializeComponent();
            Loaded += OnLoaded;
            // This runs after OnLoaded. DataContext must be a
            // BackgroundAudioTrackEditDialogViewModel by the time Loaded fires, or the cast or the
            // first property read fails.
            Loaded += (s, e) => JoinTrimSlider();
        }

        /// <summary>
        /// The trim thumbs show the view model's range, and the user's moves go back to it.
        /// </summary>
        private void JoinTrimSlider()
        {
            var viewModel = (BackgroundAudioTrackEditDialogViewModel)DataContext;
            TrimSlider.Minimum = viewModel.Minimum;
            TrimSlider.Maximum = viewModel.Maximum;
            TrimSlider.LowerValue = viewModel.LowerValue;
            TrimSlider.UpperValue = viewModel.UpperValue;
            // The handler keeps the view model captured here, so a later DataContext change is not
            // followed.
            TrimSlider.RangeChanged += (s, e) =>
            {
                viewModel.LowerValue = TrimSlider.LowerValue;
                viewModel.UpperValue = TrimSlider.UpperValue;
            };
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Passing true makes these handlers run even when the slider's own parts mark the
            // pointer events handled.
            TrimSlider.AddHandler(PointerPressedEvent, new PointerEventHandler(OnPositionPressed), true);
            TrimSlider.AddHandler(PointerCaptureLostEvent, new PointerEventHandler(OnPositionCaptureLost), true);

            VisualStateManager.GoToState(this, EditVolume.Name, true);

            // Each step returns early when the window content is not a Frame holding a Page with a
            // bottom app bar, leaving the margin unchanged.
            var frame = Window.Current.Content as Frame;
            if (frame == null)
                return;
            var page = frame.Content as Page;
            if (page == null || page.BottomAppBar == null) 
                return;
            // The right margin is set to the app bar's ActualHeight.
            DialogRoot.Margin = new Thickness(0, 0, page.BottomAppBar.ActualHeight, 0);
        }

        protected override void ConfigureStoryboards()
        {
            base.ConfigureStoryboards();

            // The dialog rests one window height above the screen. The closed state and the first
            // menu transition animate to that same offset, which relies on the second child of
            // each storyboard being a DoubleAnimation.
            var height = Window.Current.Bounds.Height;
            {
                var transform = (CompositeTransform) DialogRoot.RenderTransform;
                if (transform != null) transform.TranslateY = -height;
            }

            ((DoubleAnimation) Closed.Storyboard.Children[1]).To = -height;
            ((DoubleAnimation)MenuStatesGroup.Transitions[0].Storyboard.Children[1]).To = -height;
        }

        private void OnBackgroundTapped(object sender, TappedRoutedEventArgs e)
        {
            // Marking the tap handled stops it from reaching elements beneath the dialog.
            e.Handled = true;
            Dismiss();
        }

        private void OnEditVolume(object sender, RoutedEventArgs e)
        {
            VisualStateManager.GoToState(this, EditVolume.Name, true);
        }

        private void OnEditTrim(object sender, RoutedEventArgs e)
        {
            VisualStateManager.GoToState(this, EditTrim.Name, true);
        }
        
        private void OnEditLoop(object sender, RoutedEventArgs e)
        {
            VisualStateManager.GoToState(this, EditLoop.Name, true);
        }
        
        public void UpdateSource(IMediaSource stream)
        {
            this.PreviewElement.PlaySource(stream);
        }

        public void Clear()
        {
            this.PreviewElement.Clear();
        }

        private void OnTrimPositionChanged(object sender, EventArgs e)
        {
            // While the timer runs, the player updates the slider, so slider changes are not fed
            // back as seeks.
            if (PreviewElement.PositionTimerEnabled)
                return;
            // The player position is relative to the trim start. For example, Value 7000 with
            // LowerValue 2000 seeks to 5 s.
            var position = TrimSlider.Value - TrimSlider.LowerValue;
            PreviewElement.PlayerPosition = TimeSpan.FromMilliseconds(position);
        }

        private void OnPlayerPositionChanged(object sender, EventArgs e)
        {
            // This is the inverse of OnTrimPositionChanged: a player position of 5 s with
            // LowerValue 2000 gives a Value of 7000.
            this.TrimSlider.Value = this.PreviewElement.PlayerPosition.TotalMilliseconds + TrimSlider.LowerValue;
        }

        private void OnPositionPressed(object sender, PointerRoutedEventArgs e)
        {
            // Stopping the timer lets the slider drive seeks while the user drags.
            PreviewElement.StopPositionTimer();
        }

        private void OnPositionCaptureLost(object sender, PointerRoutedEventArgs e)
        {
            PreviewElement.StartPositionTimer();
        }
    }
}
