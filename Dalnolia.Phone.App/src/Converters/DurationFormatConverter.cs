using System;
using Windows.UI.Xaml.Data;
using Dalnolia.Common.Extensions;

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
            return ((TimeSpan)value).Format();
        }

        public object ConvertBack(object value, Type targetType, object parameter, string language)
        {
            throw new NotSupportedException();
        }
    }
}
