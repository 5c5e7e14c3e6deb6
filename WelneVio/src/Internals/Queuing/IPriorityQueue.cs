/*
 * Declares a durable priority queue whose priority type must implement IComparable. Each item gets
 * its priority either directly or from a function, and when an array is enqueued that function is
 * applied to each element.
 */
using System;
using System.Collections.Generic;

namespace WelneVio.Internals.Queuing
{
    internal interface IPriorityQueue<TObj, TPriority> : IDurableCollection<TObj>
        where TPriority : IComparable
    {
        TObj Peek();
        void Enqueue(TObj obj, TPriority priority);
        void Enqueue(TObj obj, Func<TObj, TPriority> priorityFunc);
        void Enqueue(TObj[] obj, Func<TObj, TPriority> priorityFunc);
        TObj Dequeue();
        IEnumerable<TObj> Dequeue(int count);
        void Clear();
        int Count { get; }
        int Capacity { get; }
        void CopyTo(TObj[] array);
        void CopyTo(TObj[] array, int index, int count);
    }
}
