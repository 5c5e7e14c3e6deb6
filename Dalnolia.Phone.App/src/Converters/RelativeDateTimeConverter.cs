/*
 * A one-way binding converter that describes a point in time relative to now; values of other
 * types pass through unchanged.
 */
using System;
using Windows.UI.Xaml.Data;
using Dalnolia.Phone.App.Extensions;

namespace Dalnolia.Phone.App.Converters
{
    /// <summary>
    /// Shows a DateTime or DateTimeOffset relative to now ("3 minutes ago"), in DateTimeExtensions' wording.
    /// </summary>
    public class RelativeDateTimeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, string language)
        {
            // An offset value is first taken to UTC, so its own offset doesn't shift the
            // description.
            if (value is DateTimeOffset)
                return ((DateTimeOffset)value).UtcDateTime.ToRelativeDescription();
            if (value is DateTime)
                return ((DateTime)value).ToRelativeDescription();
            // Anything else, null included, is shown as is.
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, string language)
        {
            throw new NotSupportedException();
        }
    }
}
