/*
 * Maps an integer binding value to a SolidColorBrush taken from the background palette that
 * ColorsService returns. The converter is one-way: the palette is read once when the converter is
 * created, and ConvertBack always throws.
 */
using System;
using Dalnolia.Phone.AppService;

namespace Dalnolia.Phone.App.Converters
{
    using Windows.UI.Xaml.Data;
    using Windows.UI.Xaml.Media;

    public class ColorIndexConverter : IValueConverter
    {
        private readonly System.Collections.Generic.IReadOnlyList<Windows.UI.Color> _colors;

        public ColorIndexConverter()
        {
            // A fresh ColorsService is created here rather than taking the container's singleton.
            _colors = new ColorsService().GetBackgrounds();
        }

        public object Convert(object value, System.Type targetType, object parameter, string language)
        {
            // Unboxing requires a boxed int, so null or any other type throws. An index outside
            // 0..Count-1 returns null, so with a five-colour palette an index of 5 or -1 gives no
            // brush.
            var index = (int)value;
            if (index >= 0 && index < _colors.Count)
            {
                return new SolidColorBrush(_colors[index]);
            }

            return null;
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, string language)
        {
            throw new NotSupportedException();
        }
    }
}
