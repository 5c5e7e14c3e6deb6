/*
 * A base class for typed settings kept as JSON strings in the app's local or roaming settings.
 * Each value lives in a sub-container named after the package and is keyed by the calling member's
 * name. A derived property whose getter and setter share one name therefore reads and writes the
 * same entry. A missing key returns the caller's default.
 */
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Windows.ApplicationModel;
using Windows.Storage;

namespace Dalnolia.Phone.Common.Storage
{
    public class SettingsServiceBase
    {
        private static readonly ApplicationDataContainer RoamingSettings = ApplicationData.Current.RoamingSettings;
        private static readonly ApplicationDataContainer LocalSettings = ApplicationData.Current.LocalSettings;

        private static ApplicationDataContainer GetAppSettingsContainer(ApplicationDataContainer rootContainer)
        {
            string containerName = Package.Current.Id.Name;
            // Always creates the container if it is absent and otherwise opens the existing one,
            // so Get and Set never meet a missing container.
            return rootContainer.CreateContainer(containerName, ApplicationDataCreateDisposition.Always);
        }

        private static T Get<T>(ApplicationDataContainer rootContainer, T defaultValue, string key)
        {
            ApplicationDataContainer appContainer = GetAppSettingsContainer(rootContainer);

            if (!appContainer.Values.ContainsKey(key))
                return defaultValue;

            string data = (string)appContainer.Values[key];
            return JsonConvert.DeserializeObject<T>(data);
        }

        private static void Set<T>(ApplicationDataContainer rootContainer, T value, string key)
        {
            ApplicationDataContainer appContainer = GetAppSettingsContainer(rootContainer);

            string data = JsonConvert.SerializeObject(value);
            appContainer.Values[key] = data;
        }

        /// <summary>
        /// CallerMemberName fills key with the caller's name; e.g. a property named Volume stores
        /// under "Volume".
        /// </summary>
        protected static T GetFromLocal<T>(T defaultValue, [CallerMemberName] string key = "")
        {
            return Get(LocalSettings, defaultValue, key);
        }

        protected static void SetInLocal<T>(T value, [CallerMemberName] string key = "")
        {
            Set(LocalSettings, value, key);
        }

        protected static T GetFromRoaming<T>(T defaultValue, [CallerMemberName] string key = "")
        {
            return Get(RoamingSettings, defaultValue, key);
        }

        protected static void SetInRoaming<T>(T value, [CallerMemberName] string key = "")
        {
            Set(RoamingSettings, value, key);
        }
    }
}
