/*
 * Keeps the most recent items up to a fixed capacity in a circular array and returns the newest
 * first. Once the stack is full, each push overwrites the oldest slot. Every member that reads or
 * changes the buffer takes the same lock.
 */
namespace WelneVio.Internals.Queuing
{
    internal class ConcurrentFixedSizeStack<T>
    {
        private readonly object m_lockObject = new object();
        private int _size;
        /// <summary>
        /// Counts upward without wrapping; slots are found with _head % Capacity.
        /// </summary>
        private int _head;
        private T[] _buffer;

        public ConcurrentFixedSizeStack(int capacity)
        {
            Capacity = capacity;
            _size = 0;
            _head = 0;
            _buffer = new T[capacity];
        }

        public int Size { get { return _size; } }

        public int Capacity { get; private set; }
                

        public T Peek()
        {
            lock (m_lockObject)
            {
                if (Size > 0)
                {
                    return _buffer[_head%Capacity];
                }
                return default(T);
            }
        }

        public T Pop()
        {
            var item = default(T);
            lock (m_lockObject)
            {
                if (Size > 0)
                {
                    item = _buffer[_head%Capacity];
                    // Head stays at 0 here, so the next push into an empty stack reuses slot 0.
                    if (_head > 0)
                    {
                        _head--;
                    }
                    _size--;
                }
            }
            return item;
        }

        public void Push(T item)
        {
            lock (m_lockObject)
            {
                // The first item after empty goes into the current head slot, and later items move
                // up. With capacity 3, a fourth push sets head to 3 and writes slot 0, over the
                // oldest item.
                if (Size > 0)
                {
                    _head++;
                }
                _buffer[_head%Capacity] = item;
                if (Size < Capacity)
                {
                    _size++;
                }
            }
        }

        public T[] ToArray()
        {
            lock (m_lockObject)
            {
                var res = new T[_size];
                int count = _size;
                int head = _head;
                // Copies from head downward, so index 0 of the result holds the newest item.
                for (int i = 0; i < count; i++)
                {
                    res[i] = _buffer[head % Capacity];
                    head--;
                }
                return res;
            }
        }

        public void Clear()
        {
            lock (m_lockObject)
            {
                _size = 0;
                _head = 0;
            }
        }
    }
}
