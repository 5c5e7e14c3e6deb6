using Windows.UI;
using Windows.UI.Xaml.Controls;

namespace Dalnolia.Phone.Common
{
    /// <summary>
    /// A title card: text in a font, size and colour over a filled background, rendered to an image
    /// by the titles service.
    /// </summary>
    public class TitleView : UserControl
    {
        public string Text { get; set; }

        public Color Fill { get; set; }

        public Color TextForeground { get; set; }

        /// <summary>The font family name.</summary>
        public string Font { get; set; }

        public double Size { get; set; }
    }
}
