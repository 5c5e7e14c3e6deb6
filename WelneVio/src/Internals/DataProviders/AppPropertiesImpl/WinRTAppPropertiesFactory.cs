/*
 * Builds the app's properties for a WinRT app. The locale comes from the current UI culture's name
 * and the store id from CurrentApp's AppId. The name and a four-part version come from the package
 * identity. GetLocale and GetAppStoreId run outside the try, so any exception they throw reaches
 * the caller. A failure reading the package is only logged, and the properties come back without
 * name and version.
 */
using System;
using System.Globalization;
using WelneVio.Internals.InternalErrorLogging;
using WelneVio.Models.Common;
using Windows.ApplicationModel;
using Windows.ApplicationModel.Store;

namespace WelneVio.Internals.DataProviders.AppPropertiesImpl
{
    /// <summary>
    /// Reads the app's identity from its package and the store, and the locale from the UI culture.
    /// </summary>
    internal class WinRTAppPropertiesFactory : AppPropertiesFactoryBase
    {
        public WinRTAppPropertiesFactory(ILogger logger) : base(logger)
        {
        }

        public override AppProperties GetAppProperties()
        {
            var properties = new AppProperties { Locale = GetLocale(), AppStoreId = GetAppStoreId() };
            try
            {
                var id = Package.Current.Id;
                properties.AppName = id.Name;
                properties.AppVersion = string.Format("{0}.{1}.{2}.{3}", id.Version.Major, id.Version.Minor, id.Version.Build, id.Version.Revision);
            }
            catch (Exception ex)
            {
                ErrorLogger.LogError("Unable to read the app's package identity in WinRT", ex);
            }
            return properties;
        }

        public override string GetLocale()
        {
            return CultureInfo.CurrentUICulture.Name;
        }

        public override string GetAppStoreId()
        {
            return CurrentApp.AppId.ToString();
        }
    }
}
