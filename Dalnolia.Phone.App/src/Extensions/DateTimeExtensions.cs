using System;
using System.Collections.Generic;
using System.Linq;
using Dalnolia.Phone.App.Resources;

namespace Dalnolia.Phone.App.Extensions
{
    public class EnumDescription<T>
    {
        public EnumDescription(T value, string description)
        {
            Value = value;
            Description = description;
        }

        public T Value { get; private set; }

        public string Description { get; set; }
    }

    public static class DateTimeExtensions
    {
        // Time Constants
        /// <summary>
        /// Durations in seconds; a year counts as 365 days and a month as 30 days.
        /// </summary>
        private const int Minute = 60;
        private const int Hour = 3600;
        private const int Day = 86400;
        private const int Year = 31536000;

        // Thresholds
        /// <summary>
        /// Keys are exclusive upper bounds on elapsed seconds, and the map is scanned in insertion
        /// order, so entries must stay in ascending order.
        /// </summary>
        private static readonly Dictionary<long, Func<TimeSpan, string>> Thresholds = new Dictionary<long, Func<TimeSpan, string>>
        {
            { 2, t => AppResources.DateTimeRelativeASecondAgo },
            { Minute, t => string.Format(AppResources.DateTimeRelativeSecondsAgo, (int)t.TotalSeconds) },
            { 2 * Minute, t => AppResources.DateTimeRelativeAMinuteAgo },
            { Hour, t => string.Format(AppResources.DateTimeRelativeMinutesAgo, (int)t.TotalMinutes) },
            { 2 * Hour, t => AppResources.DateTimeRelativeAnHourAgo },
            { Day, t => string.Format(AppResources.DateTimeRelativeHoursAgo, (int)t.TotalHours) },
            { 2 * Day, t => AppResources.DateTimeRelativeYesterday },
            { 30 * Day, t => string.Format(AppResources.DateTimeRelativeDaysAgo, (int)t.TotalDays) },
            { 30 * 2 * Day, t => AppResources.DateTimeRelativeLastMonth },
            { Year, t => string.Format(AppResources.DateTimeRelativeMonthsAgo, ((int)t.TotalDays / 30)) },
            { 2 * Year, t => AppResources.DateTimeRelativeLastYear },
            { long.MaxValue, t => string.Format(AppResources.DateTimeRelativeYearsAgo, ((int)t.TotalDays / 365)) }
        };

        /// <summary>
        /// Unix time counts seconds from this UTC instant.
        /// </summary>
        public static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        //
        // Convert from Unix (Epoch) Time
        //
        public static DateTime FromUnixTime(this long time)
        {
            // Example: 86400 gives 2 January 1970 00:00 UTC.
            if (time < 0)
            {
                throw new ArgumentException("Cannot convert negative numbers to Unix Time");
            }

            return UnixEpoch.AddSeconds(time);
        }

        //
        // Convert to Unix (Epoch) Time
        //
        public static long ToUnixTime(this DateTime time)
        {
            // Unspecified or local times are converted to UTC first, as ToRelativeDescription does.
            if (time.ToUniversalTime() < UnixEpoch)
            {
                throw new ArgumentException($"time cannot be less than Unix Epoch of {UnixEpoch}");
            }

            var delta = time.ToUniversalTime() - UnixEpoch;

            // Fractions of a second are truncated; 90.9 seconds after the epoch gives 90.
            return (long)delta.TotalSeconds;
        }

        //
        // Return a friendly description of the time
        //
        public static string ToRelativeDescription(this DateTime time)
        {
            // Unspecified or local times are converted to UTC first. A future time gives a
            // negative delta, which falls under the first key of 2 and reads as a second ago.
            var delta = DateTime.UtcNow - time.ToUniversalTime();
            // Takes the first bound above the delta: 45 seconds falls under Minute and shows 45
            // seconds; 100 days falls under Year and shows 3 months.
            return Thresholds.First(t => delta.TotalSeconds < t.Key).Value(delta);
        }
    }
}
