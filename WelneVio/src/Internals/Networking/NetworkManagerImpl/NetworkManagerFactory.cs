using WelneVio.Internals.Networking.NetworkSenderImpl;
using WelneVio.Internals.Queuing;

namespace WelneVio.Internals.Networking.NetworkManagerImpl
{
    // used to return the appropriate object for the platform in question
    static class NetworkManagerFactory
    {
        /// <summary>
        /// Get an <see cref="INetworkManager"/> instance for opening and dispatching network calls in the background
        /// </summary>
        /// <param name="messageQueue"></param>
        /// <param name="retryQueue"></param>
        public static INetworkManager GetNetworkManager(ICircularBuffer<OutboundMessage> messageQueue, IPriorityQueue<OutboundMessage, int> retryQueue = null)
        {
            // When no retry queue is given, a new priority queue with capacity 100 is created.
            var queue = retryQueue ?? QueueFactory.GetPriorityQueue<OutboundMessage, int>(QueueFactory.DEFAULT_QUEUE_CAPACITY, null);
            return new WinRTNetworkManager(queue, messageQueue, NetworkSenderFactory.GetNetworkSender());
        }
    }
}
