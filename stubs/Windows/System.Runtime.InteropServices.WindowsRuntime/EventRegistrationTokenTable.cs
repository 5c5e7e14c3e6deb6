// Stand-in for System.Runtime.InteropServices.WindowsRuntime.EventRegistrationTokenTable: the handlers
// of a Windows Runtime event, each under the token its registration returned.
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace System.Runtime.InteropServices.WindowsRuntime
{
    public struct EventRegistrationToken
    {
        internal long Value;
    }

    public sealed class EventRegistrationTokenTable<T> where T : class
    {
        readonly Dictionary<long, T> _handlers = new Dictionary<long, T>();
        long _next;

        public static EventRegistrationTokenTable<T> GetOrCreateEventRegistrationTokenTable(ref EventRegistrationTokenTable<T> refEventTable)
        {
            Interlocked.CompareExchange(ref refEventTable, new EventRegistrationTokenTable<T>(), null);
            return refEventTable;
        }

        public EventRegistrationToken AddEventHandler(T handler)
        {
            lock (_handlers)
            {
                // A null handler still uses up a number and gets a nonzero token in this stub; the
                // .NET table returns a zero token for null and stores nothing.
                var token = new EventRegistrationToken { Value = ++_next };
                if (handler != null) _handlers[token.Value] = handler;
                return token;
            }
        }

        public void RemoveEventHandler(T handler)
        {
            lock (_handlers)
            {
                var entry = _handlers.FirstOrDefault(x => x.Value == handler);
                if (entry.Value != null) _handlers.Remove(entry.Key);
            }
        }
    }
}
