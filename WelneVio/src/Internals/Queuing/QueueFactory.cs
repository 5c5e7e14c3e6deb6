/*
 * Builds the in-memory priority queues and circular buffers the messaging code uses. The durable
 * variants also create a file-backed caretaker for the given folder and file and register the pair
 * with the persistence manager, so the manager's timer saves them and RestoreQueues can load them.
 * The plain variants do no registration and are not persisted.
 */
using System;
using WelneVio.Internals.Networking;
using WelneVio.Internals.Queuing.Durability;

namespace WelneVio.Internals.Queuing
{
    internal static class QueueFactory
    {
        public const int DEFAULT_BUFFER_CAPACITY = 1000;
        public const int DEFAULT_QUEUE_CAPACITY = 100;

        internal  static IPriorityQueue<TObj, TPriority> GetPriorityQueue<TObj, TPriority>(int capacity = DEFAULT_QUEUE_CAPACITY, Func<TObj,TPriority> defaultPriority = null) where TPriority : IComparable
        {
            // When no default-priority function is given, the heap is built from capacity alone.
            return defaultPriority == null ? new ConcurrentBinaryHeap<TObj,TPriority>(capacity) : new ConcurrentBinaryHeap<TObj, TPriority>(capacity, defaultPriority);
        }

        internal static IPriorityQueue<OutboundMessage, TPriority> GetDurablePriorityQueue<TPriority>(string folderName, string fileName, int capacity = DEFAULT_QUEUE_CAPACITY, Func<OutboundMessage, TPriority> defaultPriority = null) where TPriority : IComparable
        {
            // Empty names are rejected as well as null, before anything is created or registered.
            if (String.IsNullOrEmpty(folderName) || String.IsNullOrEmpty(fileName)) throw new ArgumentNullException("folderName", "Cannot have a null folder or file name");

            var queue = defaultPriority == null ? new ConcurrentBinaryHeap<OutboundMessage, TPriority>(capacity) : new ConcurrentBinaryHeap<OutboundMessage, TPriority>(capacity, defaultPriority);
            var caretaker = GetCaretaker<OutboundMessage>(folderName, fileName);
            
            // After registration the periodic persist snapshots this queue; nothing here restores
            // it, so RestoreQueues must still be called.
            PersistenceManager.Instance.RegisterCaretaker(queue, caretaker);
            
            return queue;
        }

        internal static ICircularBuffer<T> GetBuffer<T>(int capacity = DEFAULT_BUFFER_CAPACITY) where T:class
        {
            return new ConcurrentCircularBuffer<T>(capacity);
        }

        internal static ICircularBuffer<OutboundMessage> GetDurableBuffer(string folderName, string fileName, int capacity = DEFAULT_BUFFER_CAPACITY)
        {
            if (String.IsNullOrEmpty(folderName) || String.IsNullOrEmpty(fileName)) throw new ArgumentNullException("folderName", "Cannot have a null folder or file name");

            var buffer = new ConcurrentCircularBuffer<OutboundMessage>(capacity);
            var caretaker = GetCaretaker<OutboundMessage>(folderName, fileName);

            PersistenceManager.Instance.RegisterCaretaker(buffer, caretaker);

            return buffer;
        }

        /// <summary>
        /// Durable queues and buffers pass no capacity, so their caretakers are built with capacity
        /// 1.
        /// </summary>
        internal static Caretaker<T> GetCaretaker<T>(string folderName, string fileName, int capacity = 1)
        {
            return new Caretaker<T>(folderName, fileName, capacity);
        }
    }
}
