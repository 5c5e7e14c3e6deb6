/*
 * Keeps the entries in a binary min-heap array where the children of index i are at 2i+1 and 2i+2,
 * and its parent is at (i-1)/2. Enqueue sifts a new entry up and Dequeue sifts the moved last
 * entry down. Both compare by priority and then by an arrival sequence, so equal priorities leave
 * in arrival order. SaveState writes the items in dequeue order without their priorities.
 * RestoreState re-adds them with the default priority function.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WelneVio.Internals.Queuing.Durability;

namespace WelneVio.Internals.Queuing
{
    /// <summary>
    /// Min-heap: the item with the lowest priority comes out first, equal priorities in the order
    /// they came. At Capacity a new item is dropped. All access goes through one lock.
    /// </summary>
    internal class ConcurrentBinaryHeap<TObj, TPriority> : IPriorityQueue<TObj, TPriority>
        where TPriority : IComparable
    {
        /// <summary>
        /// Each entry is (priority, arrival sequence, item). The sequence is what breaks ties
        /// between equal priorities.
        /// </summary>
        private readonly List<Tuple<TPriority, long, TObj>> _heap = new List<Tuple<TPriority, long, TObj>>();
        private readonly Func<TObj, TPriority> _defaultPriority;
        private readonly object _lock = new object();
        /// <summary>
        /// Grows by one on each accepted Enqueue and is never reset, not even by Clear, so later
        /// items always get higher sequences.
        /// </summary>
        private long _order;

        /// <summary>
        /// With this constructor, every item passed back through RestoreState gets
        /// default(TPriority).
        /// </summary>
        public ConcurrentBinaryHeap(int capacity) : this(capacity, x => default(TPriority))
        {
        }

        public ConcurrentBinaryHeap(int capacity, Func<TObj, TPriority> defaultPriority)
        {
            Capacity = capacity;
            _defaultPriority = defaultPriority;
        }

        public int Capacity { get; private set; }
        public int Count { get { lock (_lock) return _heap.Count; } }

        public TObj Peek()
        {
            lock (_lock) return _heap.Count > 0 ? _heap[0].Item3 : default(TObj);
        }

        public void Enqueue(TObj obj, TPriority priority)
        {
            lock (_lock)
            {
                // A full heap drops the new item silently and keeps the queued ones. With a
                // Capacity of zero or less, every item is dropped.
                if (_heap.Count >= Capacity) return;
                _heap.Add(Tuple.Create(priority, _order++, obj));
                // Sift-up. For priorities [1, 5], adding 3 lands at index 2. Its parent (2-1)/2 =
                // 0 holds 1, and 3 is not less, so the loop stops there.
                for (var i = _heap.Count - 1; i > 0 && Less(i, (i - 1) / 2); i = (i - 1) / 2)
                    Swap(i, (i - 1) / 2);
            }
        }

        public void Enqueue(TObj obj, Func<TObj, TPriority> priorityFunc)
        {
            Enqueue(obj, priorityFunc(obj));
        }

        public void Enqueue(TObj[] obj, Func<TObj, TPriority> priorityFunc)
        {
            foreach (var item in obj) Enqueue(item, priorityFunc);
        }

        public TObj Dequeue()
        {
            lock (_lock)
            {
                // An empty heap gives default(TObj) instead of throwing, so an empty heap looks
                // the same as a stored default item.
                if (_heap.Count == 0) return default(TObj);
                var top = _heap[0].Item3;
                // The last entry moves to the root. The loop then swaps it with its lesser child
                // until neither child is less.
                Swap(0, _heap.Count - 1);
                _heap.RemoveAt(_heap.Count - 1);
                for (var i = 0; ;)
                {
                    var least = i;
                    foreach (var child in new[] { 2 * i + 1, 2 * i + 2 })
                        if (child < _heap.Count && Less(child, least)) least = child;
                    if (least == i) break;
                    Swap(i, least);
                    i = least;
                }
                return top;
            }
        }

        public IEnumerable<TObj> Dequeue(int count)
        {
            lock (_lock)
            {
                var items = new List<TObj>();
                while (items.Count < count && _heap.Count > 0) items.Add(Dequeue());
                return items;
            }
        }

        public void Clear()
        {
            lock (_lock) _heap.Clear();
        }

        public void CopyTo(TObj[] array)
        {
            CopyTo(array, 0, Count);
        }

        public void CopyTo(TObj[] array, int index, int count)
        {
            // Copies in heap storage order, not priority order. Only the first element is sure to
            // be the lowest.
            lock (_lock) Array.Copy(_heap.Select(x => x.Item3).ToArray(), 0, array, index, count);
        }

        public Memento<TObj> SaveState()
        {
            // Sorting by priority and then sequence gives the order Dequeue would give.
            lock (_lock) return new Memento<TObj>(_heap.OrderBy(x => x.Item1).ThenBy(x => x.Item2).Select(x => x.Item3).ToArray());
        }

        /// <summary>
        /// Restored items get their priority from the default priority function.
        /// </summary>
        public void RestoreState(Memento<TObj> state)
        {
            // The items are added to whatever is already queued, in the memento's order, so ties
            // keep their saved order. Items beyond Capacity are dropped.
            Enqueue(state.State, _defaultPriority);
        }

        private bool Less(int a, int b)
        {
            var byPriority = _heap[a].Item1.CompareTo(_heap[b].Item1);
            // Equal priorities fall back to the sequence. (2, seq 4) is less than (2, seq 7).
            return byPriority != 0 ? byPriority < 0 : _heap[a].Item2 < _heap[b].Item2;
        }

        private void Swap(int a, int b)
        {
            var t = _heap[a];
            _heap[a] = _heap[b];
            _heap[b] = t;
        }
    }
}
