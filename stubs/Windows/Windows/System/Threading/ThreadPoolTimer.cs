// Stand-in for Windows.System.Threading.ThreadPoolTimer: a periodic timer on the .NET thread pool, which
// does not fire while the app is suspended.
using System;
using System.Threading;

namespace Windows.System.Threading
{
    public delegate void TimerElapsedHandler(ThreadPoolTimer timer);

    public sealed class ThreadPoolTimer
    {
        readonly Timer _timer;

        ThreadPoolTimer(TimerElapsedHandler handler, TimeSpan period)
        {
            var suspended = Windows.ApplicationModel.Core.CoreApplication.Suspended;
            _timer = new Timer(_ => { if (!suspended.Value) handler(this); }, null, period, period);
        }

        public static ThreadPoolTimer CreatePeriodicTimer(TimerElapsedHandler handler, TimeSpan period)
        {
            return new ThreadPoolTimer(handler, period);
        }

        public void Cancel()
        {
            _timer.Dispose();
        }
    }
}
