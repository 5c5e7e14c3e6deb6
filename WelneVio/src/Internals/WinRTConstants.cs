/*
 * Holds shared constants: one long value and five string names, all static and reachable only
 * within this assembly.
 */
namespace WelneVio.Internals
{
    internal static class WinRTConstants
    {
        /// <summary>
        /// Being const, this value is compiled into each use site, unlike the static string fields
        /// below, which are read at run time.
        /// </summary>
        public const long DeveloperLicenseExpiresDate = 504911232000000000;
        public static readonly string DeviceIdFileName = "DeviceId";
        public static readonly string LegacyLicenseStatusFileName = "LicenseStatus";
        public static readonly string ModernLicenseStatusFileName = "ModernLicenseStatus";
        public static string AppStoreCacheFile = "AppStoreCache";
        public static readonly string OptOutFile = "OptOutPreferences";
    }
}
