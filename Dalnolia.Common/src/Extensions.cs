/*
 * Sequence helpers for emptiness and per-item actions, and time span formatting and scaling.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Dalnolia.Common.Extensions
{
    public static class EnumerableExtensions
    {
        public static bool None<T>(this IEnumerable<T> source)
        {
            // Any stops at the first element, so a lazy sequence yields at most one item here.
            return !source.Any();
        }

        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (var item in source)
                action(item);
        }
    }

    public static class TimeSpanExtensions
    {
        /// <summary>
        /// A clip length or player position as text: m:ss, or h:mm:ss from an hour.
        /// </summary>
        public static string Format(this TimeSpan timeSpan)
        {
            // Minutes are zero-padded only after hours: 65 s gives 1:05 and 3725 s gives 1:02:05.
            return timeSpan.TotalHours >= 1
                ? timeSpan.ToString(@"h\:mm\:ss")
                : timeSpan.ToString(@"m\:ss");
        }

        public static TimeSpan Scale(this TimeSpan timeSpan, double factor)
        {
            // The tick count is multiplied as a double and truncated toward zero, so 10 s times
            // 0.25 gives 2.5 s.
            return TimeSpan.FromTicks((long)(timeSpan.Ticks * factor));
        }
    }
}
