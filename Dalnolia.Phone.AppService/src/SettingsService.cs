/*
 * Exposes app settings as typed properties, each reading and writing one named key through the
 * base class. The tool-tip flag uses roaming storage. Capture and output options use local
 * storage: encoding quality, colour temperature, camera choice, per-camera resolutions and a
 * publish folder token. Each getter passes a fallback value along with its key. Only the output
 * quality fallback varies, depending on whether the device reports low memory.
 */
using System.Diagnostics.CodeAnalysis;
using Windows.Media.Devices;
using Windows.Media.MediaProperties;
using Dalnolia.Phone.Common.Storage;

namespace Dalnolia.Phone.AppService
{
    public class SettingsService : SettingsServiceBase
    {
        /// <summary>
        /// Have we shown the tool tips
        /// </summary>
        public bool ShownToolTips
        {
            get
            {
                return GetFromRoaming(false, "ShownToolTips");
            }
            set
            {
                SetInRoaming(value, "ShownToolTips");
            }
        }

        public VideoEncodingQuality OutputQuality
        {
            get 
            {
                // On low-memory devices the fallback passed to GetFromLocal is Wvga instead of
                // Auto. Only the fallback changes, so a value written through the setter is read
                // back under the same key either way.
                if (HelperServices.IsLowMemory)
                {
                    return GetFromLocal(VideoEncodingQuality.Wvga, "OutputQuality");
                }
                return GetFromLocal(VideoEncodingQuality.Auto, "OutputQuality");
            }
            set
            {
                SetInLocal(value, "OutputQuality");
            }
        }

        public string PublishFolderToken
        {
            get
            {
                return GetFromLocal(string.Empty, "PublishFolderToken");
            }
            set
            {
                SetInLocal(value, "PublishFolderToken");
            }
        }

        public ColorTemperaturePreset ColorTemperature
        {
            get
            {
                return GetFromLocal(ColorTemperaturePreset.Auto, "ColorTemperature");
            }
            set
            {
                SetInLocal(value, "ColorTemperature");
            }
        }

        public bool UseFrontCamera
        {
            get
            {
                return GetFromLocal(false, "UseFrontCamera");
            }
            set
            {
                SetInLocal(value, "UseFrontCamera");
            }
        }

        /// <summary>
        /// Front and back resolutions are kept under separate keys, so changing one camera's
        /// resolution or toggling UseFrontCamera leaves the other camera's stored choice untouched.
        /// </summary>
        public string FrontCameraResolution
        {
            get
            {
                return GetFromLocal(string.Empty, "FrontCameraResolution");
            }
            set
            {
                SetInLocal(value, "FrontCameraResolution");
            }
        }

        public string BackCameraResolution
        {
            get
            {
                return GetFromLocal(string.Empty, "BackCameraResolution");
            }
            set
            {
                SetInLocal(value, "BackCameraResolution");
            }
        }
    }
}
