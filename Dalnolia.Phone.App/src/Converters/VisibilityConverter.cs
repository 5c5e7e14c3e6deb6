/*
 * Turns a bound value into a Visibility: strings show when non-empty, other values show when they
 * differ from what GetDefaultValue gives for their runtime type, and Inverse flips the result.
 */
using System;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Data;
using Dalnolia.Phone.Common.Extensions;

namespace Dalnolia.Phone.App.Converters
{
    public class VisibilityConverter : IValueConverter
    {
        public VisibilityConverter()
        {
            // With this on, an empty string collapses; turned off, strings go through the
            // default-value comparison instead.
            SupportIsNullOrEmpty = true;
        }

        public bool Inverse { get; set; }

        public bool SupportIsNullOrEmpty { get; set; }

        public object Convert(object value, Type targetType, object parameter, string language)
        {
            bool treatAsVisible;
            if (value is string && SupportIsNullOrEmpty)
            {
                treatAsVisible = !string.IsNullOrEmpty(value.ToString());
            }
            else
            {
                // For null the default is also null and Equals(null, null) is true, so null
                // collapses, or shows when Inverse is set.
                object defaultValue = value != null ? value.GetType().GetDefaultValue() : null;
                treatAsVisible = !Equals(value, defaultValue);
            }
            if (Inverse)
                treatAsVisible = !treatAsVisible;
            return treatAsVisible ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, string language)
        {
            throw new NotSupportedException();
        }
    }
}
