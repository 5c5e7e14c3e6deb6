/*
 * Chooses the item template of a clip by its view-model type, from three templates set on the
 * selector.
 */
using Dalnolia.Phone.App.ViewModels.Editing;

namespace Dalnolia.Phone.App.TemplateSelectors
{
    public class MediaClipTemplateSelector : Windows.UI.Xaml.Controls.DataTemplateSelector
    {
        protected override Windows.UI.Xaml.DataTemplate SelectTemplateCore(object item, Windows.UI.Xaml.DependencyObject container)
        {
            // Title is checked before image, which matters only if one of these view-model types
            // derives from the other.
            if (item is TitleMediaClipViewModel)
            {
                return this.Title;
            }

            if (item is ImageMediaClipViewModel)
            {
                return this.Image;
            }

            // Every other item, null included, gets the video template.
            return this.Video;
        }

        public Windows.UI.Xaml.DataTemplate Video
        {
            get;
            set;
        }

        public Windows.UI.Xaml.DataTemplate Image
        {
            get;
            set;
        }

        public Windows.UI.Xaml.DataTemplate Title
        {
            get;
            set;
        }
    }
}
