/*
 * String helpers that handle null input.
 */
using System;

namespace WelneVio.Internals
{
    internal static class StringExtensions
    {
        public static Boolean IsNullOrWhiteSpace(this string str)
        {
            if(String.IsNullOrEmpty(str)) return true;

            // A string made only of whitespace trims to length zero, e.g. "  \t" gives true.
            if (str.Trim().Length == 0) return true;

            return false;

        }

        public static string ToStringNullSafe(this object obj)
        {
            return obj != null ? obj.ToString() : null;
        }

        public static Boolean ToBooleanFromStringNullSafe(this object obj)
        {
            if (obj == null) return false;

            // Only strings are parsed, so any non-string object, even a boxed true, yields false.
            var str = obj as string;

            if (str != null)
            {
                Boolean bit;
                // Text that Boolean.TryParse rejects, such as "yes" or "1", yields false rather
                // than throwing.
                return Boolean.TryParse(str, out bit) ? bit : false;
            }

            return false;
        }

        public static String SetUnknownIfNullOrEmpty(this String str)
        {
            // Whitespace-only strings are returned as they are, not replaced.
            return string.IsNullOrEmpty(str) ? Constants.UnknownValue : str;
        }
        
    }
}
