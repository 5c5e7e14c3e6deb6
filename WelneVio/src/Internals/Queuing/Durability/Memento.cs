/*
 * Wraps a snapshot array together with a time value taken from the shared date-time factory when
 * the snapshot is created.
 */
using WelneVio.Internals.DataProviders;

namespace WelneVio.Internals.Queuing.Durability
{
    class Memento<T>
    {
        readonly T[] _state;

        public Memento(T[] state)
        {
            _state = state;
            Age = DataProviders.DataProviders.Instance.DateTimeFactory.GetUtcDateTime();
        }

        public long Age { get; set; }

        public T[] State { get { return _state; } }

        public int Count { get { return _state.Length; } }
    }
}
