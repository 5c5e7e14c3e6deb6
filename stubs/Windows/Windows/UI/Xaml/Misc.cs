// Stand-in for Windows.UI.Xaml's small types: alignment, focus, styles, templates, durations and the
// dispatcher's timer.
using System;
using System.Threading;

namespace Windows.UI.Xaml
{
    public enum HorizontalAlignment { Left, Center, Right, Stretch }

    public enum FocusState { Unfocused, Pointer, Keyboard, Programmatic }

    public struct Thickness
    {
        public Thickness(double left, double top, double right, double bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public double Left { get; set; }
        public double Top { get; set; }
        public double Right { get; set; }
        public double Bottom { get; set; }
    }

    public class Style : DependencyObject
    {
    }

    /// <summary>Builds its content anew on each load (the XAML step hands it the build of its markup).</summary>
    public class DataTemplate : DependencyObject
    {
        readonly Func<DependencyObject> _build;

        public DataTemplate(Func<DependencyObject> build) { _build = build; }

        public DependencyObject LoadContent() => _build();
    }

    public struct Duration
    {
        public Duration(TimeSpan timeSpan) { TimeSpan = timeSpan; }

        public TimeSpan TimeSpan { get; }
    }

    /// <summary>Ticks on the UI dispatcher every Interval while started and the app is not suspended.</summary>
    public class DispatcherTimer
    {
        Timer _timer;

        public TimeSpan Interval { get; set; }
        public bool IsEnabled => _timer != null;

        public event EventHandler<object> Tick;

        public void Start()
        {
            Stop();
            var dispatcher = Window.Current.Dispatcher;
            var suspended = Windows.ApplicationModel.Core.CoreApplication.Suspended;
            var period = Interval > TimeSpan.Zero ? Interval : TimeSpan.FromMilliseconds(1);
            Timer timer = null;
            timer = new Timer(_ => dispatcher.PostTick(() =>
            {
                if (_timer == timer && !suspended.Value)
                    Tick?.Invoke(this, null);
            }), null, period, period);
            _timer = timer;
        }

        public void Stop()
        {
            _timer?.Dispose();
            _timer = null;
        }
    }
}
