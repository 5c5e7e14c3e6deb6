/*
 * Drives outbound batching with a WinRT ThreadPoolTimer. StartInternal creates a periodic timer at
 * QueuePollingInterval, and each tick calls the base FetchBatch; SuspendInternal cancels that
 * timer. Because _timer stays null until StartInternal runs, SuspendInternal must come after it.
 */
using System;
using Windows.System.Threading;
using WelneVio.Internals.Queuing;

namespace WelneVio.Internals.Networking.NetworkManagerImpl
{
    internal class WinRTNetworkManager : NetworkManagerBase
    {
        private Lazy<ThreadPoolTimer> _timer; 
 
        public WinRTNetworkManager(IPriorityQueue<OutboundMessage, int> priorityQueue, ICircularBuffer<OutboundMessage> outboundMessages, INetworkSender sender) : base(priorityQueue, outboundMessages, sender)
        {

        }

        public WinRTNetworkManager(TimeSpan queuePollingInterval, int batchSize, IPriorityQueue<OutboundMessage, int> priorityQueue,
            ICircularBuffer<OutboundMessage> outboundMessages, INetworkSender sender) : base(queuePollingInterval, batchSize, priorityQueue, outboundMessages, sender)
        {

        }
 
        private ThreadPoolTimer SetTimer()
        {
            // Create the periodic interval timer

            var handler = new TimerElapsedHandler(OnTimerElapsedHandler);

            // The handler runs on a thread-pool thread, not the caller's thread.
            return ThreadPoolTimer.CreatePeriodicTimer(handler, QueuePollingInterval);
        }

        private void OnTimerElapsedHandler(ThreadPoolTimer timer)
        {
            // Run on thread timer event occurs
            FetchBatch();
        }

        internal override void StartInternal()
        {
            // A new Lazy on each start means a restart after a suspend builds a fresh timer. The
            // thread-safe mode creates one timer even if Value is read concurrently, and reading
            // Value here starts it at once.
            _timer = new Lazy<ThreadPoolTimer>(SetTimer, true);
            //initialize, thus starting
            _ = _timer.Value;
        }

        internal override void SuspendInternal()
        {
            _timer.Value.Cancel();
        }
    }
}
