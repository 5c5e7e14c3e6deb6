/*
 * Supplies WinRT device details: OS name and version, manufacturer, model, architecture, screen
 * size, DPI, orientation and network connectivity. Device properties are gathered once, on the
 * first GetDeviceProperties call, through a Lazy and are then reused. Orientation and connectivity
 * are read again on every call. Each lookup catches its own failures, logs them and falls back to
 * a fixed value such as "6.3", LandscapeRight or Constants.UnknownValue, so one unreadable detail
 * does not stop the others.
 */
namespace WelneVio.Internals.DataProviders.DevicePropertiesImpl
{
    using System;

    using Internals.InternalErrorLogging;

    using WelneVio.Models.Common;
    using WelneVio.Models.Enums;

    using Networking;
    using Windows.Graphics.Display;
    using Windows.Security.ExchangeActiveSyncProvisioning;
    using Windows.UI.Core;

    internal class WinRTDevicePropertiesFactory : DevicePropertiesFactoryBase
    {
        public readonly Lazy<DeviceProperties> DeviceProperties;

        public WinRTDevicePropertiesFactory(ILogger logger) : base(logger)
        {
            // The Lazy runs FetchDevicePropertiesInternal at most once, on the first Value access,
            // and returns that same object afterwards.
            DeviceProperties = new Lazy<DeviceProperties>(FetchDevicePropertiesInternal);
        }

        public override DeviceProperties GetDeviceProperties()
        {
            return DeviceProperties.Value;
        }

        public override DeviceOrientation GetDeviceOrientation()
        {
            try
            {
                var task = CoreWindowExtensions.FromCoreWindow(() => DisplayInformation.GetForCurrentView().CurrentOrientation);
                // Blocks until the delegate passed to CoreWindowExtensions.FromCoreWindow has
                // produced the orientation; any failure surfaces as an exception and is caught
                // below.
                task.Wait();
                return MapDeviceOrientation(task.Result);
            }
            catch (Exception ex)
            {
                ErrorLogger.LogError("Error trying to determine device's orientation in WinRT", ex);
                // Default used when orientation cannot be read; it matches MapDeviceOrientation's
                // fallback.
                return DeviceOrientation.LandscapeRight;
            }
        }

        public override NetworkConnectivity GetNetworkConnectivity()
        {
            return NetworkConnectivityHelper.GetNetworkConnectivity();
        }

        internal DeviceProperties FetchDevicePropertiesInternal()
        {
            string osVersion = null;
            string osName = null;
            try
            {
                var task = OSVersionHelper.GetOSVersion();
                // Waits at most 200 ms; a lookup still running by then counts as unreadable.
                var tuple = task.Wait(200) ? task.Result : null;
                if (tuple == null)
                {
                    // A null tuple means the lookup failed, found no core window or ran past the
                    // wait; fixed defaults are used then.
                    osName = "WinRT";
                    osVersion = "6.3";
                }
                else
                {
                    osName = tuple.Item1;
                    osVersion = tuple.Item2;
                }
            }
            catch (Exception ex)
            {
                // On an exception both values stay null, so OSName ends up null while OSVersion
                // still becomes "6.3" below.
                ErrorLogger.LogError("Could not load OS version", ex);
            }

            var dp = new DeviceProperties();
            var device = new EasClientDeviceInformation();
            dp.DeviceManufacturer = device.SystemManufacturer;
            // Falls back to the SKU when the product name is null or empty.
            dp.DeviceModel = !string.IsNullOrEmpty(device.SystemProductName) ? device.SystemProductName : device.SystemSku;
            dp.OSName = osName;
            // Also covers a user agent the regex did not match, which yields an empty version.
            dp.OSVersion = string.IsNullOrEmpty(osVersion) ? "6.3" : osVersion;
            dp.Architecture = Sys.GetSystemArchitecture();
            dp.ScreenResolution = GetScreenResolution();
            dp.DPI = GetDPI();

            return dp;
        }

        internal string GetDPI()
        {
            try
            {
                var task = CoreWindowExtensions.FromCoreWindow(() => DisplayInformation.GetForCurrentView().LogicalDpi.ToString());
                // Blocks the calling thread until the DPI string is available.
                task.Wait();
                return task.Result;
            }
            catch (Exception ex)
            {
                ErrorLogger.LogError("Error attempting to DPI for WinRT", ex);
                return Constants.UnknownValue;
            }
        }

        internal string GetScreenResolution()
        {
            try
            {
                if (Windows.UI.Xaml.Window.Current == null)
                {
                    return Constants.UnknownValue;
                }
                var bounds = Windows.UI.Xaml.Window.Current.Bounds;
                // For example, bounds of 1366 by 768 give "1366x768".
                return string.Format("{0}x{1}", bounds.Width, bounds.Height);
            }
            catch (Exception ex)
            {
                ErrorLogger.LogError("Error attempting to capture screen resolution for WinRT", ex);
                return Constants.UnknownValue;
            }
        }

        /// <summary>
        /// WinRT has rather unintuitive orientation values.  Mapping them into more
        /// obvious versions for our code.
        /// Inbuilt values are here:
        /// http://msdn.microsoft.com/en-au/library/windows/apps/windows.graphics.display.displayorientations
        /// </summary>
        internal static DeviceOrientation MapDeviceOrientation(DisplayOrientations displayOrientations)
        {
            // Any value not listed, such as a combination of flags, falls through to
            // LandscapeRight.
            switch (displayOrientations)
            {
                case DisplayOrientations.Landscape: return DeviceOrientation.LandscapeRight;
                case DisplayOrientations.LandscapeFlipped: return DeviceOrientation.LandscapeLeft;
                case DisplayOrientations.None: return DeviceOrientation.None;
                case DisplayOrientations.Portrait: return DeviceOrientation.Portrait;
                case DisplayOrientations.PortraitFlipped: return DeviceOrientation.UpsideDown;
            }
            return DeviceOrientation.LandscapeRight;
        }
    }
}
