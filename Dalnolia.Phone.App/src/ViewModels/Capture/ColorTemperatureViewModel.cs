/*
 * Wraps one ColorTemperaturePreset as a capture-settings item whose angle comes from its Index,
 * centered on the third item.
 */
using Windows.Media.Devices;

namespace Dalnolia.Phone.App.ViewModels.Capture
{
    public class ColorTemperatureViewModel : CaptureSettingsViewModelBase
    {
        public const double AnglePerItem = 15;

        private readonly ColorTemperaturePreset _temperature;

        public ColorTemperatureViewModel(ColorTemperaturePreset temperature)
        {
            _temperature = temperature;
        }

        public ColorTemperaturePreset Temperature
        {
            get { return _temperature; }
        }

        protected override double CalculateAngle()
        {
            // Each step of Index moves the angle by 15 degrees with Index 2 at zero: Index 0 gives
            // -30, Index 4 gives 30.
            return (Index - 2)*AnglePerItem;
        }
    }
}
