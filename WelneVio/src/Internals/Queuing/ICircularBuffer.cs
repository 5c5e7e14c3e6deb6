/*
 * Declares a fixed-capacity buffer that works both as a concurrent producer-consumer collection
 * and as a durable collection whose contents can be saved to a Memento and restored from it.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace WelneVio.Internals.Queuing
{
    internal interface ICircularBuffer<T> : IProducerConsumerCollection<T>, IDurableCollection<T>
    {
        int Capacity { get; }
        int Size { get; }
        T Peek();
        void Enqueue(T obj);
        void Enqueue(T[] objs);
        T Dequeue();
        IEnumerable<T> Dequeue(int count);
        IEnumerable<T> DequeueAll();
        void Clear();
        void CopyTo(T[] array);
        void CopyTo(T[] array, int index, int count);
    }
}
