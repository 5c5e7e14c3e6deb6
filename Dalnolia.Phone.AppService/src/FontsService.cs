/*
 * Keeps a fixed list of seven fonts with ids 0 to 6, each with a localised display name and a font
 * family string. Entry 0 names an installed system font. The others point to bundled TTF files,
 * with the family name after "#". Fonts can be looked up by id, and the default is the first
 * entry.
 */
using System.Collections.Generic;
using System.Linq;
using Dalnolia.Model;
using Dalnolia.AppService;

namespace Dalnolia.Phone.AppService
{
    public class FontsService
    {
        private readonly IList<Font> _fonts;

        public FontsService(IResourceService resourceService)
        {
            this._fonts = new List<Font>
            {
                new Font(0, resourceService.GetResource("FontSegoe"), "Segoe WP Light"),
                new Font(1, resourceService.GetResource("FontAllura"), "Resources/Fonts/Allura-Regular.ttf#Allura"),
                new Font(2, resourceService.GetResource("FontAmaranth"), "Resources/Fonts/Amaranth-Regular.ttf#Amaranth"),
                new Font(3, resourceService.GetResource("FontAnnie"), "Resources/Fonts/AnnieUseYourTelescope.ttf#Annie Use Your Telescope"),
                new Font(4, resourceService.GetResource("FontAnton"), "Resources/Fonts/Anton.ttf#Anton"),
                new Font(5, resourceService.GetResource("FontBangers"), "Resources/Fonts/Bangers.ttf#Bangers"),
                new Font(6, resourceService.GetResource("FontUnderdog"), "Resources/Fonts/Underdog-Regular.ttf#Underdog")
            };
        }

        public IList<Font> GetFonts()
        {
            return _fonts;
        }

        public Font GetFont(int id)
        {
            // Returns null for an unknown id and throws if ids were ever duplicated.
            return _fonts.SingleOrDefault(e => e.Id == id);
        }

        public Font GetDefault()
        {
            // First would throw on an empty list, but the constructor always adds seven fonts, so
            // this returns id 0.
            return _fonts.First();
        }
    }
}
