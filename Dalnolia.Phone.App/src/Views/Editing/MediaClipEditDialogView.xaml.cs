/*
 * Runs a clip-editing dialog that pairs a two-thumb trim slider with a media preview. On load, the
 * slider copies its range and thumbs from the view model once and writes thumb moves back. A press
 * on the slider pauses the preview's position timer until release, and the dialog opens in the
 * effects state. Slider values are milliseconds from the clip start, while the preview counts from
 * the lower thumb.
 */
using System;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Animation;
using Windows.UI.Xaml.Navigation;
using Dalnolia.Phone.Common;
using Dalnolia.Phone.App.ViewModels.Editing;
using Windows.Media.Core;
using Windows.Foundation;

using Dalnolia.Phone.Common.UI.Controls;

namespace Dalnolia.Phone.App.Views.Editing
{
    public sealed partial class MediaClipEditDialogView : DialogViewBase, IPreviewDialogView
    {
        public MediaClipEditDialogView()
        {
            InitializeComponent();
            Loaded += OnLoaded;
            // DataContext must already be a MediaClipEditDialogViewModel when Loaded fires; a null
            // DataContext or another type makes the binding throw.
            Loaded += (s, e) => JoinTrimSlider();
        }

        /// <summary>
        /// The trim thumbs show the view model's range, and the user's moves go back to it.
        /// </summary>
        private void JoinTrimSlider()
        {
            var viewModel = (MediaClipEditDialogViewModel)DataContext;
            // The bounds go in before the thumbs, and later view model changes never reach the
            // slider because this copy runs only on load.
            TrimSlider.Minimum = viewModel.Minimum;
            TrimSlider.Maximum = viewModel.Maximum;
            TrimSlider.LowerValue = viewModel.LowerValue;
            TrimSlider.UpperValue = viewModel.UpperValue;
            TrimSlider.RangeChanged += (s, e) =>
            {
                viewModel.LowerValue = TrimSlider.LowerValue;
                viewModel.UpperValue = TrimSlider.UpperValue;
            };
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Passing true catches presses the slider has already handled, so dragging a thumb
            // still stops the position timer; release or capture loss restarts it.
            TrimSlider.AddHandler(PointerPressedEvent, new PointerEventHandler(OnPositionPressed), true);
            TrimSlider.AddHandler(PointerReleasedEvent, new PointerEventHandler(OnPositionCaptureLost), true);
            TrimSlider.AddHandler(PointerCaptureLostEvent, new PointerEventHandler(OnPositionCaptureLost), true);

            VisualStateManager.GoToState(this, EditEffects.Name, true);

            // With no Frame, no Page, or no bottom app bar, the margin is left unchanged.
            var frame = Window.Current.Content as Frame;
            if (frame == null)
                return;

            var page = frame.Content as Page;
            if (page == null || page.BottomAppBar == null)
                return;

            DialogRoot.Margin = new Thickness(0, 0, page.BottomAppBar.ActualHeight, 0);
        }

        protected override void ConfigureStoryboards()
        {
            base.ConfigureStoryboards();

            // In a 640-pixel window the dialog starts at TranslateY -640, a full height above its
            // place, and the closing and menu transition animations end there too.
            var height = Window.Current.Bounds.Height;

            var transform = DialogRoot.RenderTransform as CompositeTransform;

            // Without a CompositeTransform, none of the animation targets below is changed.
            if (transform == null)
                return;

            transform.TranslateY = -height;
            ((DoubleAnimation)Closed.Storyboard.Children[1]).To = -height;
            ((DoubleAnimation)MenuStatesGroup.Transitions[0].Storyboard.Children[1]).To = -height;
        }

        #region Background

        private void OnBackgroundTapped(object sender, TappedRoutedEventArgs e)
        {
            // Handling the tap keeps it from routing further before the dialog closes.
            e.Handled = true;

            Dismiss();
        }

        #endregion

        #region Title

        private void OnEditVolume(object sender, RoutedEventArgs e)
        {
            VisualStateManager.GoToState(this, EditVolume.Name, true);
        }

        private void OnEditTrim(object sender, RoutedEventArgs e)
        {
            VisualStateManager.GoToState(this, EditTrim.Name, true);
        }

        private void OnEditEffects(object sender, RoutedEventArgs e)
        {
            VisualStateManager.GoToState(this, EditEffects.Name, true);
        }

        #endregion

        #region Media Preview

        public void UpdateSource(IMediaSource stream)
        {
            PreviewElement.PlaySource(stream);
        }

        public void Clear()
        {
            PreviewElement.Clear();
        }

        #endregion

        #region TrimSlider

        private void OnTrimPositionChanged(object sender, EventArgs e)
        {
            // While the timer runs, playback drives the slider through OnPlayerPositionChanged.
            // Returning here stops that change from seeking the player back, so only user moves
            // seek.
            if (PreviewElement.PositionTimerEnabled)
                return;

            // Value 5000 with LowerValue 2000 seeks to 3000 ms, and OnPlayerPositionChanged adds
            // LowerValue back to map the other way.
            var value = TrimSlider.Value - TrimSlider.LowerValue;
            PreviewElement.PlayerPosition = TimeSpan.FromMilliseconds(value);
        }

        private void OnPlayerPositionChanged(object sender, EventArgs e)
        {
            TrimSlider.Value = PreviewElement.PlayerPosition.TotalMilliseconds + TrimSlider.LowerValue;
        }

        private void OnPositionPressed(object sender, PointerRoutedEventArgs e)
        {
            PreviewElement.StopPositionTimer();
        }

        private void OnPositionCaptureLost(object sender, PointerRoutedEventArgs e)
        {
            PreviewElement.StartPositionTimer();
        }

        #endregion
    }
}
