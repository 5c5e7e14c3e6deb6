// Stand-in for the NotificationsExtensions SDK's tile templates: builds the tile XML of the wide and
// square image templates and wraps it in a TileNotification.
using System.Xml;
using Windows.UI.Notifications;

namespace NotificationsExtensions.TileContent
{
    public enum TileBranding { None, Logo, Name }

    public sealed class NotificationContentImage
    {
        public string Src { get; set; }

        public string Alt { get; set; }
    }

    public interface ITileSquare150x150Image
    {
        TileBranding Branding { get; set; }
        NotificationContentImage Image { get; }
    }

    public interface ITileWide310x150Image
    {
        TileBranding Branding { get; set; }
        NotificationContentImage Image { get; }
        ITileSquare150x150Image Square150x150Content { get; set; }
        TileNotification CreateNotification();
    }

    public static class TileContentFactory
    {
        public static ITileWide310x150Image CreateTileWide310x150Image()
        {
            return new ImageTile("TileWide310x150Image");
        }

        public static ITileSquare150x150Image CreateTileSquare150x150Image()
        {
            return new ImageTile("TileSquare150x150Image");
        }
    }

    sealed class ImageTile : ITileWide310x150Image, ITileSquare150x150Image
    {
        readonly string _template;

        public ImageTile(string template)
        {
            _template = template;
            Image = new NotificationContentImage();
        }

        public TileBranding Branding { get; set; }

        public NotificationContentImage Image { get; private set; }

        public ITileSquare150x150Image Square150x150Content { get; set; }

        public TileNotification CreateNotification()
        {
            var doc = new XmlDocument();
            var visual = doc.AppendChild(doc.CreateElement("tile")).AppendChild(doc.CreateElement("visual"));
            Bind(doc, visual);
            if (Square150x150Content != null) ((ImageTile)Square150x150Content).Bind(doc, visual);
            return new TileNotification(doc);
        }

        void Bind(XmlDocument doc, XmlNode visual)
        {
            var binding = (XmlElement)visual.AppendChild(doc.CreateElement("binding"));
            binding.SetAttribute("template", _template);
            binding.SetAttribute("branding", Branding.ToString().ToLowerInvariant());
            var image = (XmlElement)binding.AppendChild(doc.CreateElement("image"));
            image.SetAttribute("id", "1");
            image.SetAttribute("src", Image.Src ?? "");
            if (Image.Alt != null) image.SetAttribute("alt", Image.Alt);
        }
    }
}
