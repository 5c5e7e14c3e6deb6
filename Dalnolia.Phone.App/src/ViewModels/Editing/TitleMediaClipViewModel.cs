/*
 * Presents a title clip's settings as bindable properties. Each value is stored as a string in the
 * clip's UserData, so the settings travel with the MediaClip itself. Foreground, Font and Size
 * fall back to a default when their key is absent. Text, Filename and Background are read straight
 * from the dictionary, and any absent key is read from UserData unguarded.
 */
using System;
using Dalnolia.Phone.AppService;
using Windows.Media.Editing;

namespace Dalnolia.Phone.App.ViewModels.Editing
{
    public class TitleMediaClipViewModel : MediaClipViewModel
    {
        public TitleMediaClipViewModel(MediaClip clip)
            : base(clip)
        {

        }

        public string Text
        {
            // No fallback here: the clip must already carry a Text entry when this is read, and
            // the same holds for Filename and Background.
            get { return Clip.UserData["Text"]; }
            set
            {
                if (String.Equals(Text, value))
                    return;
                Clip.UserData["Text"] = value;
                NotifyOfPropertyChange(() => Text);
            }
        }

        public string Filename
        {
            get { return Clip.UserData["Filename"]; }
            set
            {
                if (String.Equals(Filename, value))
                    return;
                Clip.UserData["Filename"] = value;
                NotifyOfPropertyChange(() => Filename);
            }
        }

        public int Background
        {
            get { return Convert.ToInt32(Clip.UserData["Background"]); }
            set
            {
                // Setters compare against the getter's value, so assigning the default to a clip
                // without the key stores nothing. For example, setting Foreground to 0 on a clip
                // with no Foreground entry returns here.
                if (Background == value)
                    return;
                // Integers are written with the invariant culture and read back with
                // Convert.ToInt32.
                Clip.UserData["Background"] = value.ToString(System.Globalization.CultureInfo.InvariantCulture);
                NotifyOfPropertyChange(() => Background);
            }
        }

        public int Foreground
        {
            // A missing Foreground key reads as 0, the first entry in the dialog's foreground
            // list.
            get { return Clip.UserData.ContainsKey("Foreground") ? Convert.ToInt32(Clip.UserData["Foreground"]) : 0; }
            set
            {
                if (Foreground == value)
                    return;
                Clip.UserData["Foreground"] = value.ToString(System.Globalization.CultureInfo.InvariantCulture);
                NotifyOfPropertyChange(() => Foreground);
            }
        }

        public int Font
        {
            get { return Clip.UserData.ContainsKey("Font") ? Convert.ToInt32(Clip.UserData["Font"]) : 0; }
            set
            {
                if (Font == value)
                    return;
                Clip.UserData["Font"] = value.ToString(System.Globalization.CultureInfo.InvariantCulture);
                NotifyOfPropertyChange(() => Font);
            }
        }

        public double Size
        {
            // Falls back to the default font size when no size is stored; the value is parsed with
            // the invariant culture so a stored "57.5" does not misread under comma-decimal locales.
            get { return Clip.UserData.ContainsKey("Size") ? Convert.ToDouble(Clip.UserData["Size"], System.Globalization.CultureInfo.InvariantCulture) : TitlesService.DefaultFontSize; }
            set
            {
                if (Size == value)
                    return;
                Clip.UserData["Size"] = value.ToString(System.Globalization.CultureInfo.InvariantCulture);
                NotifyOfPropertyChange(() => Size);
            }
        }
    }
}
