// Stand-in for Windows.Media.Devices.ColorTemperaturePreset: the camera's white-balance presets the app offers.
namespace Windows.Media.Devices
{
    public enum ColorTemperaturePreset { Auto, Cloudy, Daylight, Flash, Fluorescent }
}
