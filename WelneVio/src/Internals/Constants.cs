/*
 * Holds fixed values shared across the SDK internals: placeholder strings, the commerce engine
 * name, the crash dump file name, short storage file names, timing intervals and the file lock
 * settings.
 */
using System;
namespace WelneVio.Internals
{
    internal static class Constants
    {
        public const string UnknownValue = "Unknown";

        public const string Disconnected = "Disconnected";

        public const string WindowsStoreCommerceEngine = "Windows Store";

        /// <summary>
        /// DefaultCommerceEngine is a property rather than a constant, so it always returns the
        /// Windows Store value.
        /// </summary>
        public static string DefaultCommerceEngine
        {
            get { return WindowsStoreCommerceEngine; }
        }

        public const string LastChanceExceptionFile = "CrashDump";
        #region timeouts

        /// <summary>
        /// Stored as a TimeSpan, so 2.5 minutes equals 150 seconds.
        /// </summary>
        public static readonly TimeSpan MaxAppInActiveTime = TimeSpan.FromMinutes(2.5); //2.5 minutes

        #endregion

        #region naming

        /// <summary>
        /// These are static readonly fields rather than const, so their values are read at run
        /// time.
        /// </summary>
        public static readonly String OutboundQueueFile = "msgs"; //save space

        public static readonly string RetryQueueFile = "retry"; //save space

        public static readonly string InternalLog = "welnevio-eventlog.log"; //internal SDK event log

        #endregion

        #region timing

        /// <summary>
        /// For every iteration in <see cref="Queuing.Durability.PersistenceManager"/>, we should wait 1.5 seconds for throttling.
        /// </summary>
        public static readonly TimeSpan DurabilityPollingInterval = TimeSpan.FromSeconds(1.5);

        #endregion

        #region synchronization

        public static class Synchronization
        {
            #region file locks

            /// <summary>
            /// The name is a fixed string that must match wherever the lock is taken, and it is
            /// used as it stands.
            /// </summary>
            public const string FileLockName = "7FSDZSDFD-12FD-499F-9F29-BB44AS58399";
            /// <summary>
            /// Equal to 900 seconds.
            /// </summary>
            public static readonly TimeSpan FileLockExpiration = TimeSpan.FromMinutes(15);

            #endregion
        }

        #endregion
    }
}
