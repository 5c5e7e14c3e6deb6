using System;
using Windows.UI.Xaml.Data;

namespace Dalnolia.Phone.App.Converters
{
    /// <summary>
    /// Shows a TimeSpan as minutes and seconds ("1:05"), with hours in front once it reaches an hour
    /// ("1:02:05").
    /// </summary>
    public class DurationFormatConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, string language)
        {
            if (!(value is TimeSpan))
                return value;
            var duration = (TimeSpan)value;
            return duration.ToString(duration.TotalHours >= 1 ? @"h\:mm\:ss" : @"m\:ss");
        }

        public object ConvertBack(object value, Type targetType, object parameter, string language)
        {
            throw new NotSupportedException();
        }
    }
}
