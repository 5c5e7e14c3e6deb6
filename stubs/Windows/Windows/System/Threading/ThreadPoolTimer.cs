// Stand-in for Windows.System.Threading.ThreadPoolTimer: a periodic timer on the .NET thread pool.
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
            _timer = new Timer(_ => handler(this), null, period, period);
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
