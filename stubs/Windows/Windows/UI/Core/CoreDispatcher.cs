// Stand-in for Windows.UI.Core's CoreDispatcher and CoreWindow: one queue of UI work, run by whichever
// thread drains it (the start's thread), with a SynchronizationContext so awaits resume on it.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using Windows.Foundation;

namespace Windows.UI.Core
{
    /// <summary>
    /// Only Normal is defined here; the platform's enum also has Idle, Low and High.
    /// </summary>
    public enum CoreDispatcherPriority { Normal = 0 }

    public delegate void DispatchedHandler();

    public sealed class CoreDispatcher
    {
        readonly Queue<Action> _queue = new Queue<Action>();
        readonly Queue<Action> _ticks = new Queue<Action>();
        int _pending;
        Thread _thread;

        internal CoreDispatcher()
        {
            _thread = Thread.CurrentThread;
        }

        /// <summary>Set by the start: gets each exception a dispatched item throws; false rethrows it.</summary>
        internal Func<Exception, bool> HandleException;

        /// <summary>True while a thread drains the queue (the app's UI is running).</summary>
        internal bool IsRunning { get; private set; }

        public bool HasThreadAccess => Thread.CurrentThread == _thread;

        /// <summary>
        /// The priority is ignored and every item joins one first-in-first-out queue, unlike the
        /// platform, which runs higher priorities first.
        /// </summary>
        public IAsyncAction RunAsync(CoreDispatcherPriority priority, DispatchedHandler agileCallback)
        {
            var done = new TaskCompletionSource<bool>();
            Post(() =>
            {
                try
                {
                    agileCallback();
                    done.SetResult(true);
                }
                catch (Exception e)
                {
                    done.SetException(e);
                }
            });
            return new AsyncOperation<bool, double>(done.Task);
        }

        internal void Post(Action action) => Post(action, _queue);

        /// <summary>Queues a timer's tick: run while the dispatcher runs, but not work that keeps it running.</summary>
        internal void PostTick(Action action)
        {
            if (IsRunning)
                Post(action, _ticks);
        }

        void Post(Action action, Queue<Action> queue)
        {
            lock (_queue)
            {
                queue.Enqueue(action);
                Monitor.PulseAll(_queue);
            }
        }

        /// <summary>
        /// Runs queued work on the calling thread until nothing is left: the queue is empty and nothing
        /// more was posted for 200 ms, or for 5 s while an async void method started here still runs.
        /// </summary>
        internal void RunUntilIdle()
        {
            var previousThread = _thread;
            var previousContext = SynchronizationContext.Current;
            var wasRunning = IsRunning;
            _thread = Thread.CurrentThread;
            SynchronizationContext.SetSynchronizationContext(new Context(this));
            IsRunning = true;
            try
            {
                var idle = Stopwatch.StartNew();
                while (true)
                {
                    Action next;
                    lock (_queue)
                    {
                        var limit = _pending > 0 ? 5000 : 200;
                        if (_queue.Count == 0 && _ticks.Count == 0)
                            Monitor.Wait(_queue, Math.Max(0, limit - (int)idle.ElapsedMilliseconds));
                        if (_queue.Count > 0)
                        {
                            next = _queue.Dequeue();
                            idle.Restart();
                        }
                        else if (_ticks.Count > 0 && idle.ElapsedMilliseconds < limit)
                            next = _ticks.Dequeue();
                        else if (idle.ElapsedMilliseconds >= limit)
                            break;
                        else
                            continue;
                    }
                    try
                    {
                        next();
                    }
                    catch (Exception e)
                    {
                        if (HandleException == null || !HandleException(e))
                            throw;
                    }
                }
            }
            finally
            {
                IsRunning = wasRunning;
                SynchronizationContext.SetSynchronizationContext(previousContext);
                _thread = previousThread;
            }
        }

        sealed class Context : SynchronizationContext
        {
            readonly CoreDispatcher _dispatcher;

            public Context(CoreDispatcher dispatcher) { _dispatcher = dispatcher; }

            public override void Post(SendOrPostCallback d, object state) => _dispatcher.Post(() => d(state));

            public override void Send(SendOrPostCallback d, object state)
            {
                if (_dispatcher.HasThreadAccess)
                    d(state);
                else
                    _dispatcher.RunAsync(CoreDispatcherPriority.Normal, () => d(state)).AsTask().Wait();
            }

            public override void OperationStarted() => Interlocked.Increment(ref _dispatcher._pending);

            public override void OperationCompleted()
            {
                lock (_dispatcher._queue)
                {
                    _dispatcher._pending--;
                    Monitor.PulseAll(_dispatcher._queue);
                }
            }

            public override SynchronizationContext CreateCopy() => this;
        }
    }

    public sealed class CoreWindow
    {
        internal CoreWindow(CoreDispatcher dispatcher) { Dispatcher = dispatcher; }

        public CoreDispatcher Dispatcher { get; }

        public event TypedEventHandler<CoreWindow, WindowActivatedEventArgs> Activated;

        internal void Activate(CoreWindowActivationState state) => Activated?.Invoke(this, new WindowActivatedEventArgs(state));
    }

    public sealed class VisibilityChangedEventArgs
    {
        internal VisibilityChangedEventArgs(bool visible) { Visible = visible; }

        public bool Visible { get; }
        public bool Handled { get; set; }
    }
}
