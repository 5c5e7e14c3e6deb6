/*
 * Wraps a MediaElement with overlay controls: a play/pause button, skip buttons, a position slider
 * and label, and share and title elements that can be hidden. A dispatcher timer copies the
 * playback position into the slider and label, and slider changes are ignored while it runs.
 * Pressing the slider stops that timer, so the user's drag seeks instead. An expiring timer hides
 * the controls after a period without interaction, and most handlers reset it. Both timers are
 * created in OnLoaded, so members that touch them need the view to have loaded.
 */
using System;
using System.Linq;
using Windows.Storage.Streams;
using Windows.UI.Core;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Caliburn.Micro;
using Dalnolia.Phone.Common.UI;
using Dalnolia.Common.Extensions;
using Windows.Media.Core;

namespace Dalnolia.Phone.App.Views
{
    public sealed partial class CustomMediaPlayerView
    {
        /// <summary>
        /// Created in OnLoaded with a 200 ms interval; OnMediaOpened replaces the interval with the
        /// slider step and starts it.
        /// </summary>
        DispatcherTimer _positionUpdateTimer;
        ExpiringTimer _controlsStateTimer;

        public CustomMediaPlayerView()
        {
            InitializeComponent();
            Loaded += OnLoaded;
            Unloaded += OnUnloaded;
        }

        /// <summary>
        /// Raised on every position-timer tick and on every seek made through the slider while that
        /// timer is stopped.
        /// </summary>
        public event EventHandler PositionChanged;

        private void OnPositionChanged(EventArgs e)
        {
            var handler = PositionChanged;
            if (handler != null) handler(this, e);
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            Window.Current.VisibilityChanged += OnWindowVisibilityChanged;
            // handledEventsToo is true so these handlers still run when the slider marks pointer
            // events handled itself.
            Position.AddHandler(PointerPressedEvent, new PointerEventHandler(OnPositionPressed), true);
            Position.AddHandler(PointerCaptureLostEvent, new PointerEventHandler(OnPositionCaptureLost), true);
            // Not started here; OnMediaOpened starts it once the duration is known.
            _positionUpdateTimer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(200) };
            _positionUpdateTimer.Tick += OnUpdatePostion;
            // The controls start shown, so the dismissal countdown begins at load.
            _controlsStateTimer = new ExpiringTimer(TimeSpan.FromSeconds(4), OnDismissControls);
            _controlsStateTimer.Start();
        }

        private void OnUnloaded(object sender, RoutedEventArgs routedEventArgs)
        {
            Window.Current.VisibilityChanged -= OnWindowVisibilityChanged;
            // OnLoaded adds the handlers and makes new timers on each load.
            Position.RemoveHandler(PointerPressedEvent, new PointerEventHandler(OnPositionPressed));
            Position.RemoveHandler(PointerCaptureLostEvent, new PointerEventHandler(OnPositionCaptureLost));
            _positionUpdateTimer.Stop();
            _controlsStateTimer.Stop();
        }

        private void OnWindowVisibilityChanged(object sender, VisibilityChangedEventArgs args)
        {
            // Returning to the window shows the controls and resumes playback whatever the earlier
            // state; leaving it pauses only if playing.
            if (args.Visible)
            {
                OpenControls();
                PlayerElement.Play();
            }
            else if (PlayerElement.CurrentState == MediaElementState.Playing)
            {
                PlayerElement.Pause();
            }
        }

        public TimeSpan StartPosition { get; set; }

        public TimeSpan PlayerPosition
        {
            get { return PlayerElement.Position; }
            set { PlayerElement.Position = value; }
        }

        public Stretch Stretch
        {
            get { return PlayerElement.Stretch; }
            set { PlayerElement.Stretch = value; }
        }

        public bool SmallControls
        {
            // Write-only; chooses between the two control-size visual states, with a transition.
            set { VisualStateManager.GoToState(this, value ? SmallControlSize.Name : DefaultControlSize.Name, true); }
        }

        public bool EnableShare
        {
            get { return Share.Visibility == Visibility.Visible; }
            set { Share.Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
        }

        public bool EnableTitle
        {
            get { return Title.Visibility == Visibility.Visible; }
            set { Title.Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
        }

        public bool EnablePosition
        {
            get { return PositionRoot.Visibility == Visibility.Visible; }
            set { PositionRoot.Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
        }

        public bool AutoPlay
        {
            get { return PlayerElement.AutoPlay; }
            set { PlayerElement.AutoPlay = value; }
        }

        public void PlayStream(IRandomAccessStream stream, string mimeType)
        {
            // Hidden until OnMediaOpened makes it visible, so nothing shows before the media has
            // opened.
            PlayerElement.Visibility = Visibility.Collapsed;
            PlayerElement.SetSource(stream, mimeType);
        }

        public void PlaySource(IMediaSource stream)
        {
            // Hidden for the same reason as in PlayStream.
            PlayerElement.Visibility = Visibility.Collapsed;
            PlayerElement.SetMediaStreamSource(stream);
        }

        public void Clear()
        {
            PlayerElement.Stop();
            PlayerElement.Source = null;
        }

        private void OnCurrentStateChanged(object sender, RoutedEventArgs e)
        {
            // Shows the pause icon while playing and the play icon in every other state.
            var resourceName = PlayerElement.CurrentState == MediaElementState.Playing ? "PauseIconTempate" : "PlayIconTempate";
            PlayPauseIcon.ContentTemplate = (DataTemplate)Application.Current.Resources[resourceName];

            // A pause from any source, including the window being hidden, brings the controls
            // back.
            if (PlayerElement.CurrentState == MediaElementState.Paused)
            {
                OpenControls();
            }
        }

        private void OnPlayPause(object sender, RoutedEventArgs e)
        {
            _controlsStateTimer.Reset();
            if (PlayerElement.CurrentState == MediaElementState.Playing)
            {
                PlayerElement.Pause();
            }
            else
            {
                PlayerElement.Play();
            }
        }

        private void OnSkipFoward(object sender, RoutedEventArgs e)
        {
            _controlsStateTimer.Reset();
            // Skips a tenth of the total duration: a 5-minute clip moves 30 seconds.
            var skipTimeSpan = PlayerElement.NaturalDuration.TimeSpan.Scale(0.1);
            PlayerElement.Position = PlayerElement.Position + skipTimeSpan;
        }

        private void OnSkipBackward(object sender, RoutedEventArgs e)
        {
            _controlsStateTimer.Reset();
            var skipTimeSpan = PlayerElement.NaturalDuration.TimeSpan.Scale(0.1);
            PlayerElement.Position = PlayerElement.Position - skipTimeSpan;
        }

        private void OnUpdatePostion(object sender, object e)
        {
            // The slider handler OnPositionChanged ignores value changes while this timer runs, so
            // this update is not treated as a user seek.
            PositionLabel.Text = PlayerElement.Position.Format();
            Position.Value = PlayerElement.Position.TotalMilliseconds;
            OnPositionChanged(EventArgs.Empty);
        }

        private void OnMediaOpened(object sender, RoutedEventArgs e)
        {
            var totalMilliSeconds = PlayerElement.NaturalDuration.TimeSpan.TotalMilliseconds;
            // One thirtieth of the duration, capped at 2000 ms: 30 s gives 1000 ms, 10 minutes
            // gives 2000 ms.
            var frequency = totalMilliSeconds/30;
            frequency = Math.Min(frequency, 2000);
            Position.Minimum = 0;
            Position.StepFrequency = frequency;
            Position.Maximum = totalMilliSeconds;
            // The timer ticks once per slider step, so each tick moves the thumb about one step
            // during playback.
            _positionUpdateTimer.Interval = TimeSpan.FromMilliseconds(Position.StepFrequency);
            // Seeks to StartPosition and refreshes the label and slider at once, before the
            // element becomes visible.
            if (StartPosition > TimeSpan.Zero)
            {
                PlayerPosition = StartPosition;
                OnUpdatePostion(null, null);
            }
            PlayerElement.Visibility = Visibility.Visible;
            StartPositionTimer();
        }
        
        private void OnPositionPressed(object sender, PointerRoutedEventArgs e)
        {
            _controlsStateTimer.Reset();
            // Stopped so ticks don't overwrite the thumb while the user drags; this also turns on
            // live seeking in the slider handler.
            StopPositionTimer();
        }

        private void OnPositionCaptureLost(object sender, PointerRoutedEventArgs e)
        {
            _controlsStateTimer.Reset();
            // Commits the final slider value as the playback position, then resumes tracking.
            PlayerElement.Position = TimeSpan.FromMilliseconds(Position.Value);
            StartPositionTimer();
        }

        public bool PositionTimerEnabled
        {
            get { return _positionUpdateTimer.IsEnabled; }
        }

        public void StopPositionTimer()
        {
            _positionUpdateTimer.Stop();
        }

        public void StartPositionTimer()
        {
            _positionUpdateTimer.Start();
        }

        private void OnPositionChanged(object sender, RangeBaseValueChangedEventArgs e)
        {
            // Changes made while the timer runs come from OnUpdatePostion and are not seeks.
            if (PositionTimerEnabled)
            {
                return;
            }
            _controlsStateTimer.Reset();
            PlayerElement.Position = TimeSpan.FromMilliseconds(e.NewValue);
            OnPositionChanged(EventArgs.Empty);
        }

        private void OnDismissControls()
        {
            DismissControls();
        }

        private void DismissControls()
        {
            // Stopped so the countdown doesn't run while hidden; OpenControls restarts it.
            _controlsStateTimer.Stop();
            VisualStateManager.GoToState(this, Dismissed.Name, true);
            _controlsShown = false;
        }

        /// <summary>
        /// Tracks visibility for tap toggling; it starts true, as the controls are shown at load.
        /// </summary>
        bool _controlsShown = true;
        private void OnPlayerTapped(object sender, TappedRoutedEventArgs e)
        {
            // A tap toggles the controls between shown and dismissed.
            if (_controlsShown)
            {
                DismissControls();
            }
            else
            {
                OpenControls();
            }
        }

        private void OpenControls()
        {
            VisualStateManager.GoToState(this, Shown.Name, true);
            _controlsStateTimer.Start();
            _controlsShown = true;
        }
    }
}
