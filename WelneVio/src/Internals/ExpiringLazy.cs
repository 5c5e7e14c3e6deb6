/*
 * Caches the value produced by a setter function and produces it again once the set time is older
 * than the expiration window.
 */
using System;
namespace WelneVio.Internals
{
    class ExpiringLazy<T>
    {
        T _valueMember;
        DateTimeOffset _lastSet;
        public ExpiringLazy(Func<T> setter, TimeSpan expirationWindow)
        {
            Setter = setter;
            ExpirationWindow = expirationWindow;
        }

        public TimeSpan ExpirationWindow { get; private set; }

        Func<T> Setter { get; set; }

        public bool IsValueCreated { get; private set; }

        /// <summary>
        /// Math.Abs makes a clock moved backwards by more than the window count as expired too.
        /// Before the first set, _lastSet holds the default DateTimeOffset, so the difference is
        /// huge.
        /// </summary>
        public bool IsExpired { get { return Math.Abs(DateTimeOffset.UtcNow.UtcTicks - _lastSet.UtcTicks) > ExpirationWindow.Ticks; } }

        public T Value
        {
            get
            {
                // The setter runs on the first read and again on the first read after expiry; for
                // a 5 minute window, a read at 6 minutes calls it again.
                if (IsExpired || !IsValueCreated)
                {
                    _valueMember = Setter();
                    _lastSet = DateTimeOffset.UtcNow;
                    IsValueCreated = true;
                }

                return _valueMember;
            }
        }
    }
}
