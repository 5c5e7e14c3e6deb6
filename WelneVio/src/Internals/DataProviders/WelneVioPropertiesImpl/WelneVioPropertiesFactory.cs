/*
 * Reports the SDK version and a fixed product name. The version is read once from the assembly by
 * reflection, and the cached result is then shared by GetWelneVioProperties and GetSdkVersion for
 * that instance.
 */
using System;
using System.Reflection;
using WelneVio.Models.Common;

namespace WelneVio.Internals.DataProviders.WelneVioPropertiesImpl
{
    class WelneVioPropertiesFactory : IWelneVioPropertiesFactory
    {
        public WelneVioProperties GetWelneVioProperties()
        {
            return new WelneVioProperties()
            {
                SdkVersion = _versionNumberCache.Value
            };
        }

        public string GetSdkVersion()
        {
            return _versionNumberCache.Value;
        }

        public string GetSdkProduct()
        {
            // A fixed literal, not read from the assembly, so it does not change when the version
            // number changes.
            return "WelneVioAnalyticsWinRT";
        }

        internal static string GetVersionNumber()
        {
            return typeof(WelneVioPropertiesFactory).GetTypeInfo().Assembly.GetName().Version.ToString(4); //{major}.{minor}.{build}.{revision} - #.#.#.#
        }

        /// <summary>
        /// Computed once per factory instance on first use. Reflection is then not repeated.
        /// </summary>
        private Lazy<string> _versionNumberCache = new Lazy<string>(GetVersionNumber);
    }
}
