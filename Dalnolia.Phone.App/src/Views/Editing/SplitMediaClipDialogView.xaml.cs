/*
 * Runs a split dialog that pairs a one-thumb slider with a media preview of the clip. On load, the
 * slider copies its range and value from the view model once and writes every value change back as
 * the split point. A press on the slider pauses the preview's position timer until release, and
 * the dialog opens in the split state. Slider values and player positions are the same
 * milliseconds, with no offset.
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
    public sealed partial class SplitMediaClipDialogView : DialogViewBase, IPreviewDialogView
    {
        public SplitMediaClipDialogView()
        {
            InitializeComponent();
            Loaded += OnLoaded;
            // DataContext must be a SplitMediaClipDialogViewModel by the time Loaded fires, or
            // JoinSplitSlider throws.
            Loaded += (s, e) => JoinSplitSlider();
        }

        /// <summary>
        /// The split thumb shows the view model's split point, and the user's moves go back to it.
        /// </summary>
        private void JoinSplitSlider()
        {
            var viewModel = (SplitMediaClipDialogViewModel)DataContext;
            SplitSlider.Minimum = viewModel.Minimum;
            SplitSlider.Maximum = viewModel.Maximum;
            SplitSlider.Value = viewModel.SplitValue;
            // SplitValue follows the thumb on every ValueChanged, but the view model's later
            // changes are not pushed back to the slider.
            SplitSlider.ValueChanged += (s, e) => viewModel.SplitValue = SplitSlider.Value;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Registering with handledEventsToo set to true means presses the slider handles
            // itself still stop the timer.
            SplitSlider.AddHandler(PointerPressedEvent, new PointerEventHandler(OnPositionPressed), true);
            SplitSlider.AddHandler(PointerReleasedEvent, new PointerEventHandler(OnPositionCaptureLost), true);
            SplitSlider.AddHandler(PointerCaptureLostEvent, new PointerEventHandler(OnPositionCaptureLost), true);

            VisualStateManager.GoToState(this, EditSplit.Name, true);

            var frame = Window.Current.Content as Frame;
            if (frame == null)
                return;

            var page = frame.Content as Page;
            // A missing frame, page or app bar leaves the margin as it is.
            if (page == null || page.BottomAppBar == null)
                return;

            DialogRoot.Margin = new Thickness(0, 0, page.BottomAppBar.ActualHeight, 0);
        }

        protected override void ConfigureStoryboards()
        {
            base.ConfigureStoryboards();

            var height = Window.Current.Bounds.Height;

            var transform = DialogRoot.RenderTransform as CompositeTransform;

            // A missing transform only skips the starting offset; the closing and menu animations
            // still get To set to minus the window height, such as -640 in a 640-pixel window.
            if (transform != null)
                transform.TranslateY = -height;

            ((DoubleAnimation)Closed.Storyboard.Children[1]).To = -height;
            ((DoubleAnimation)MenuStatesGroup.Transitions[0].Storyboard.Children[1]).To = -height;
        }

        #region Background

        private void OnBackgroundTapped(object sender, TappedRoutedEventArgs e)
        {
            // Marked handled so the tap goes no further before the dialog closes.
            e.Handled = true;

            Dismiss();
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

        #region SplitSlider

        private void OnSplitPositionChanged(object sender, EventArgs e)
        {
            // During playback the timer moves the thumb, and skipping here keeps that move from
            // seeking the player back.
            if (PreviewElement.PositionTimerEnabled)
                return;

            // A Value of 4500 seeks to 4500 ms, and OnPlayerPositionChanged maps back one to one.
            PreviewElement.PlayerPosition = TimeSpan.FromMilliseconds(SplitSlider.Value);
        }

        private void OnPlayerPositionChanged(object sender, EventArgs e)
        {
            SplitSlider.Value = PreviewElement.PlayerPosition.TotalMilliseconds;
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
