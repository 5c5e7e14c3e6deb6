// Stand-in for Windows.Devices.Enumeration.DeviceInformation: the phone's two cameras, one on the back
// and one on the front.
using System.Collections.Generic;
using System.Threading.Tasks;
using Windows.Foundation;

namespace Windows.Devices.Enumeration
{
    public enum DeviceClass { VideoCapture }

    public enum Panel { Front, Back }

    public sealed class EnclosureLocation
    {
        internal EnclosureLocation(Panel panel) { Panel = panel; }

        public Panel Panel { get; }
    }

    public sealed class DeviceInformation
    {
        internal static readonly DeviceInformation[] Cameras =
        {
            new DeviceInformation(@"\\?\camera#back", Panel.Back),
            new DeviceInformation(@"\\?\camera#front", Panel.Front)
        };

        DeviceInformation(string id, Panel panel)
        {
            Id = id;
            EnclosureLocation = new EnclosureLocation(panel);
        }

        public string Id { get; }

        /// <summary>
        /// This stub always reports true, whereas the platform reports whether the device is
        /// enabled.
        /// </summary>
        public bool IsEnabled => true;

        public EnclosureLocation EnclosureLocation { get; }

        public static IAsyncOperation<IReadOnlyList<DeviceInformation>> FindAllAsync(DeviceClass deviceClass)
        {
            IReadOnlyList<DeviceInformation> found = deviceClass == DeviceClass.VideoCapture ? Cameras : new DeviceInformation[0];
            return AsyncOperation.From(Task.FromResult(found));
        }
    }
}
