/*
 * Declares the sources of environment data. These cover app properties, the locale and store id,
 * and local and UTC timestamps with the UTC offset. They also cover device properties, orientation
 * and connectivity, the current page name, and the user's IP address, id, properties and license
 * type.
 */
using System;
using WelneVio.Models.Common;
using WelneVio.Models.Enums;
using Windows.UI.Xaml;

namespace WelneVio.Internals.DataProviders
{
    internal interface IAppPropertiesFactory
    {
        AppProperties GetAppProperties();
        string GetLocale();
        string GetAppStoreId();
    }

    internal interface IDateTimeFactory
    {
        Tuple<long, long> GetDateTimeAndUtcOffset();
        long GetDateTime();
        long GetUtcOffset();
        long GetUtcDateTime();
    }

    internal interface IDevicePropertiesFactory
    {
        DeviceProperties GetDeviceProperties();
        DeviceOrientation GetDeviceOrientation();
        NetworkConnectivity GetNetworkConnectivity();
    }

    internal interface INavigationDataFactory
    {
        string GetCurrentPageName();
    }

    internal interface IUserPropertiesFactory
    {
        string GetIpAddress();
        string GetUserId();
        UserProperties GetUserProperties();
        LicenseType GetAppLicense();
    }
}
