// Stand-in for Windows.UI.Xaml.Data: a binding's description and value converters (no binding engine).
using System;

namespace Windows.UI.Xaml.Data
{
    public interface IValueConverter
    {
        object Convert(object value, Type targetType, object parameter, string language);
        object ConvertBack(object value, Type targetType, object parameter, string language);
    }

    public sealed class PropertyPath
    {
        public PropertyPath(string path) { Path = path; }

        public string Path { get; }
    }

    public class Binding
    {
        public PropertyPath Path { get; set; }
        public IValueConverter Converter { get; set; }
        public object ConverterParameter { get; set; }
    }
}
