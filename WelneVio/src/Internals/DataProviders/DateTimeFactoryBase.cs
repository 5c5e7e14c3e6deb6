/*
 * Abstract base for clock providers: it keeps an error logger and leaves the local time, UTC
 * offset and UTC time, all in ticks, to subclasses.
 */
using System;
using WelneVio.Internals.InternalErrorLogging;

namespace WelneVio.Internals.DataProviders
{
    abstract class DateTimeFactoryBase : IDateTimeFactory
    {
        protected readonly ILogger ErrorLogger;
        protected DateTimeFactoryBase(ILogger logger)
        {
            ErrorLogger = logger;
        }

        /// <summary>
        /// Returns the local time and its offset together, so both come from one reading of the
        /// clock.
        /// </summary>
        public abstract Tuple<long, long> GetDateTimeAndUtcOffset();
        
        public abstract long GetDateTime();

        public abstract long GetUtcOffset();

        public abstract long GetUtcDateTime();
    }
}
