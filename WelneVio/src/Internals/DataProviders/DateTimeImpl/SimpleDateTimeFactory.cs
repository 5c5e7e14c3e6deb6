using System;
namespace WelneVio.Internals.DataProviders.DateTimeImpl
{
    class SimpleDateTimeFactory : IDateTimeFactory
    {
        public Tuple<long, long> GetDateTimeAndUtcOffset()
        {
            // Now is read once, so the time and the offset match even across a daylight-saving
            // change.
            var now = DateTimeOffset.Now;
            return new Tuple<long, long>(now.Ticks, now.Offset.Ticks);
        }

        public long GetDateTime()
        {
            // Local wall-clock ticks, not UTC.
            return DateTimeOffset.Now.Ticks;
        }

        public long GetUtcOffset()
        {
            return DateTimeOffset.Now.Offset.Ticks;
        }

        public long GetUtcDateTime()
        {
            // UTC ticks, independent of the local offset.
            return DateTimeOffset.UtcNow.UtcTicks;
        }
    }
}
