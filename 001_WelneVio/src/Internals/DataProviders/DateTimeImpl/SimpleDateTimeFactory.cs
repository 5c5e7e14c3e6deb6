using System;
namespace WelneVio.Internals.DataProviders.DateTimeImpl
{
    class SimpleDateTimeFactory : IDateTimeFactory
    {
        public Tuple<long, long> GetDateTimeAndUtcOffset()
        {
            // Now is read twice. The time and the offset can come from slightly different moments,
            // for example across a daylight-saving change.
            return new Tuple<long, long>(GetDateTime(), GetUtcOffset());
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
