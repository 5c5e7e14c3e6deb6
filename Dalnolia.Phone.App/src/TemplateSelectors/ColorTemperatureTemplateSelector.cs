/*
 * Picks an icon DataTemplate from application resources by the Temperature value of a
 * ColorTemperatureViewModel.
 */
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Dalnolia.Phone.App.ViewModels.Capture;

namespace Dalnolia.Phone.App.TemplateSelectors
{
    public class ColorTemperatureTemplateSelector : DataTemplateSelector
    {
        protected override DataTemplate SelectTemplateCore(object item, DependencyObject container)
        {
            if (item == null)
                return base.SelectTemplateCore(null, container);

            // Any non-null item of another type throws InvalidCastException here.
            var colorTemperatureViewModel = (ColorTemperatureViewModel) item;
            // A Temperature of Auto yields the key "AutoIconTemplate".
            string templateName = string.Format("{0}IconTemplate", colorTemperatureViewModel.Temperature);

            // Only application-level resources are searched; a missing key yields no template.
            if (!Application.Current.Resources.ContainsKey(templateName))
                return null;

            return (DataTemplate) Application.Current.Resources[templateName];
        }
    }
}
