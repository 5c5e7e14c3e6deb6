using System;
using System.Collections.Generic;
using System.Linq;

namespace WelneVio.Internals
{
    /// <summary>
    /// A settable item that if duplicate sets should be ignored.
    /// </summary>
    internal class Settable<T>
    {
        /// <summary>
        /// Duplicates are accepted, and default(T) is pushed as the first value. Value therefore
        /// always has something to peek.
        /// </summary>
        public Settable() : this(default(T), false) { }

        public Settable(T initialValue, Boolean ignoreDuplicates)
        {
            _values = new Stack<T>();
            IgnoreDuplicates = ignoreDuplicates;
            // Goes through Set so that LastSet is stamped at construction time.
            Set(initialValue);
        }

        /// <summary>
        /// Returns whether duplicate sets should be ignored.
        /// </summary>
        public bool IgnoreDuplicates { get; private set; }

        /// <summary>
        /// The last time this value was set.
        /// </summary>
        public DateTimeOffset LastSet { get; private set; }
 
        /// <summary>
        /// The time elapsed since this value was last set.
        /// </summary>
        public TimeSpan TimeSinceLastSet
        {
            get { return DateTimeOffset.UtcNow - LastSet; }
        }
        
        /// <summary>
        /// The current value.
        /// </summary>
        public T Value { get { return _values.Peek(); } }
        
        /// <summary>
        /// The previous value.
        /// </summary>
        public T Previous 
        {
            get
            {
                // With only one value ever set, Previous equals Value rather than being default.
                return _values.Count < 2 ? Value : _values.Skip(1).FirstOrDefault();
            }
        }

        /// <summary>
        /// Attempt to set the value. When IgnoreDuplicates is true, will return false
        /// if the value is the same as the current value.
        /// </summary>
        public Boolean Set(T value)
        {
            // The finally stamps LastSet after the push succeeds. A rejected duplicate further
            // down returns before any try, so it leaves LastSet unchanged.
            if (!IgnoreDuplicates)
            {
                try
                {
                    _values.Push(value);
                    return true;
                }
                finally
                {
                    LastSet = DateTimeOffset.UtcNow;
                }
            }

            // Uses the default equality comparer, so reference types without Equals overrides
            // compare by reference.
            // The first set, from the constructor, has no current value to compare with.
            if(_values.Count > 0 && EqualityComparer<T>.Default.Equals(Value, value))
                return false;
            
            try
            {
                _values.Push(value);
                return true;
            }
            finally
            {
                LastSet = DateTimeOffset.UtcNow;
            }
        }

        /// <summary>
        /// Every set is kept, newest on top, so the stack grows with each accepted Set.
        /// </summary>
        private Stack<T> _values = null;
    }
}
