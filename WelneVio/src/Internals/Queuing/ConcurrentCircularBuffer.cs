/*
 * Wraps a Queue under one lock, which is also exposed as SyncRoot. Enqueue evicts the oldest item
 * when the count reaches Capacity. Reads such as ToArray, CopyTo and enumeration work on a
 * snapshot taken under the lock. SaveState stores that snapshot. RestoreState puts the saved items
 * back in front of anything queued since.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using WelneVio.Internals.Queuing.Durability;

namespace WelneVio.Internals.Queuing
{
    /// <summary>
    /// First-in first-out buffer of at most Capacity items; when full, enqueuing drops the oldest.
    /// All access goes through one lock.
    /// </summary>
    internal class ConcurrentCircularBuffer<T> : ICircularBuffer<T>
    {
        private readonly Queue<T> _items = new Queue<T>();
        private readonly object _lock = new object();

        public ConcurrentCircularBuffer(int capacity)
        {
            Capacity = capacity;
        }

        public int Capacity { get; private set; }
        public int Size { get { lock (_lock) return _items.Count; } }
        public int Count { get { return Size; } }
        public bool IsSynchronized { get { return true; } }
        public object SyncRoot { get { return _lock; } }

        public T Peek()
        {
            lock (_lock) return _items.Count > 0 ? _items.Peek() : default(T);
        }

        public void Enqueue(T obj)
        {
            lock (_lock)
            {
                // With Capacity 3 holding A, B, C, enqueuing D leaves B, C, D.
                if (_items.Count >= Capacity) _items.Dequeue();
                _items.Enqueue(obj);
            }
        }

        public void Enqueue(T[] objs)
        {
            lock (_lock)
            {
                // Each nested Enqueue re-enters the same lock, so the batch goes in as one step.
                // An array longer than Capacity leaves only its last Capacity items.
                foreach (var obj in objs) Enqueue(obj);
            }
        }

        public T Dequeue()
        {
            // An empty buffer gives default(T).
            lock (_lock) return _items.Count > 0 ? _items.Dequeue() : default(T);
        }

        public IEnumerable<T> Dequeue(int count)
        {
            lock (_lock)
            {
                var items = new List<T>();
                while (items.Count < count && _items.Count > 0) items.Add(_items.Dequeue());
                return items;
            }
        }

        public IEnumerable<T> DequeueAll()
        {
            // int.MaxValue as the count means the loop stops only when the buffer is empty.
            return Dequeue(int.MaxValue);
        }

        public void Clear()
        {
            lock (_lock) _items.Clear();
        }

        public T[] ToArray()
        {
            lock (_lock) return _items.ToArray();
        }

        public void CopyTo(T[] array)
        {
            CopyTo(array, 0);
        }

        public void CopyTo(T[] array, int index)
        {
            // Copying happens after the lock is released, so it works from a snapshot that later
            // enqueues do not change.
            ToArray().CopyTo(array, index);
        }

        public void CopyTo(T[] array, int index, int count)
        {
            Array.Copy(ToArray(), 0, array, index, count);
        }

        void ICollection.CopyTo(Array array, int index)
        {
            ToArray().CopyTo(array, index);
        }

        public bool TryAdd(T item)
        {
            Enqueue(item);
            // Always true, because a full buffer evicts its oldest item instead of refusing the
            // new one.
            return true;
        }

        public bool TryTake(out T item)
        {
            // Gives false, with item set to default, when the buffer is empty.
            lock (_lock) return _items.TryDequeue(out item);
        }

        public IEnumerator<T> GetEnumerator()
        {
            // Enumerates a snapshot, so changes made while enumerating neither show up nor throw.
            return ((IEnumerable<T>)ToArray()).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public Memento<T> SaveState()
        {
            return new Memento<T>(ToArray());
        }

        /// <summary>
        /// The restored items go ahead of any queued since, as they were queued first.
        /// </summary>
        public void RestoreState(Memento<T> state)
        {
            lock (_lock)
            {
                // Saved [A, B] with [C, D] queued since and Capacity 3 becomes A, B, C, D in
                // order. The eviction in Enqueue then drops A, leaving B, C, D.
                var newer = _items.ToArray();
                _items.Clear();
                Enqueue(state.State.Concat(newer).ToArray());
            }
        }
    }
}
