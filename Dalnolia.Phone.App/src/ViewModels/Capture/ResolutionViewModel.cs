/*
 * Describes one camera video encoding format as a capture-settings item, with a localized
 * resolution name, a frame rate and a rotation angle taken from its Index. IsSupported limits
 * formats to the sizes in the lookup table, and on low-memory devices also to at most 720 lines.
 */
using System.Collections.Generic;
using System.Diagnostics;
using Windows.Foundation;
using Windows.Media.MediaProperties;
using Dalnolia.Phone.App.Resources;
using Dalnolia.Phone.AppService;

namespace Dalnolia.Phone.App.ViewModels.Capture
{
    public class ResolutionViewModel : CaptureSettingsViewModelBase
    {
        public const double AnglePerItem = 20;

        private readonly VideoEncodingProperties _properties;

        /// <summary>
        /// Keys are exact width and height pairs; any size not listed fails IsSupported and shows
        /// the unknown label in Resolution.
        /// </summary>
        private static readonly IDictionary<Size, string> ResolutionDescrptions = new Dictionary<Size, string>
        {
            {new Size(320, 200) , AppResources.ResolutionCGA},
            {new Size(320, 240) , AppResources.ResolutionQVGA}, 
            {new Size(640, 480), AppResources.ResolutionVGA},
            {new Size(800, 480), AppResources.ResolutionWVGA},
            {new Size(1280, 720), AppResources.Resolution720P},
            {new Size(1280, 768), AppResources.ResolutionWXGA},
            {new Size(1920, 1080), AppResources.Resolution1080P}
        };

        public static bool IsSupported(VideoEncodingProperties properties)
        {
            var size = new Size(properties.Width, properties.Height);
            bool isKnown = ResolutionDescrptions.ContainsKey(size);
            // For example, 1920x1080 passes normally but fails when HelperServices.IsLowMemory is
            // true, while 1280x720 passes in both cases.
            return isKnown && (HelperServices.IsLowMemory == false || size.Height <= 720);
        }

        public ResolutionViewModel(VideoEncodingProperties properties)
        {
            Debug.Assert(properties != null, "properties != null");
            _properties = properties;
        }

        public string Resolution
        {
            get
            {
                var size = new Size(_properties.Width, _properties.Height);
                if (!ResolutionDescrptions.ContainsKey(size))
                {
                    return AppResources.ResolutionUnknown;
                }
                return ResolutionDescrptions[size];
            }
        }

        public uint FramesPerSecond
        {
            // Integer division truncates the rate: 30000/1001 gives 29, and 30/1 gives 30.
            get { return _properties.FrameRate.Numerator/_properties.FrameRate.Denominator; }
        }

        public string Description
        {
            get
            {
                return string.Format(AppResources.ResolutionDescriptionFormat,
                    Resolution,
                    FramesPerSecond);
            }
        }

        public VideoEncodingProperties Properties
        {
            get { return _properties; }
        }

        public override string ToString()
        {
            return Description;
        }

        protected override double CalculateAngle()
        {
            // Angles run negative from zero, 20 degrees per step: Index 3 gives -60.
            return Index*-AnglePerItem;
        }
    }
}
