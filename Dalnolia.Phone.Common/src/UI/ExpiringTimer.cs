using System;
using Windows.UI.Xaml;

namespace Dalnolia.Phone.Common.UI
{
    /// <summary>
    /// Runs the action once on the UI thread when the interval has passed since the last Start or Reset.
    /// </summary>
    public class ExpiringTimer
    {
        private readonly DispatcherTimer _timer = new DispatcherTimer();
        private readonly Action _expired;

        public ExpiringTimer(TimeSpan interval, Action expired)
        {
            _expired = expired;
            _timer.Interval = interval;
            _timer.Tick += (s, e) =>
            {
                _timer.Stop();
                _expired();
            };
        }

        public void Start()
        {
            _timer.Start();
        }

        public void Stop()
        {
            _timer.Stop();
        }

        /// <summary>Starts the interval afresh, also when the timer was stopped.</summary>
        public void Reset()
        {
            _timer.Stop();
            _timer.Start();
        }
    }
}
