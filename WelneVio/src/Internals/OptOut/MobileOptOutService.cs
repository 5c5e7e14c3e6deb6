/*
 * Caches the opt-out and unsubscribe flags backed by a file store. A query loads the file only
 * while nothing is cached. A missing file, or one that reads as null, is replaced by saved
 * defaults with both flags false. A read error is logged and leaves the cache empty, so queries
 * return false and the next query tries again. SetOptOut gives both flags the same value and
 * starts a save without waiting for it to finish.
 */
using System;
using System.Threading.Tasks;
using WelneVio.Internals.InternalErrorLogging;
using WelneVio.Internals.Storage;

namespace WelneVio.Internals.OptOut
{
    internal class MobileOptOutService : IOptOutService
    {
        private readonly IFileStore<OptOutPreferences> _optOutFileStore;
        /// <summary>
        /// The cache is used only when this flag is set and _cachedPreferences is non-null.
        /// </summary>
        private bool _isLoaded;
        private OptOutPreferences _cachedPreferences;

        public MobileOptOutService(IFileStore<OptOutPreferences> optOutFileStore)
        {
            _optOutFileStore = optOutFileStore;
        }
      
        public async Task<bool> IsOptedOut()
        {
            if (_isLoaded && _cachedPreferences != null)
                return _cachedPreferences.OptOut;

            await LoadPreferences();

            return _cachedPreferences != null && _cachedPreferences.OptOut;

        }

        public async Task<bool> IsUnsubscribed()
        {
            if (_isLoaded && _cachedPreferences != null)
                return _cachedPreferences.Unsubscribed;

            await LoadPreferences();

            return _cachedPreferences != null && _cachedPreferences.Unsubscribed;
        }

        /// <summary>
        /// When nothing is cached, this builds a record without reading the file, so the save
        /// replaces whatever the file held.
        /// </summary>
        public void SetOptOut(bool isOptOut)
        {

            if (_cachedPreferences == null)
            {
                _cachedPreferences = new OptOutPreferences() { OptOut = isOptOut, Unsubscribed = isOptOut};
            }

            _isLoaded = true;
            _cachedPreferences.OptOut = isOptOut;
            _cachedPreferences.Unsubscribed = isOptOut;
            SavePreferences(_cachedPreferences);
        }

        private async Task LoadPreferences()
        {
            // ConfigureAwait(false) means the code after each await need not resume on the calling
            // context.
            if (await
                    _optOutFileStore.FileExists(StoragePaths.MetadataStorageLocation, WinRTConstants.OptOutFile)
                        .ConfigureAwait(false))
            {
                try
                {
                    var preferences =
                        await
                            _optOutFileStore.ReadFromFile(StoragePaths.MetadataStorageLocation,
                                WinRTConstants.OptOutFile).ConfigureAwait(false);
                    if (preferences == null)
                    {
                        CreateDefaultPreferences();
                        return;
                    }
                    _isLoaded = true;
                    _cachedPreferences = preferences;


                }
                catch (Exception e)
                {
                    LoggingManager.Instance.LogError("Error attempting to load opt-out preferences from file system", e);
                }
            }
            else
            {
                CreateDefaultPreferences();
            }
        }

        /// <summary>
        /// Writes the defaults and caches them at once, without waiting for the write.
        /// </summary>
        private void CreateDefaultPreferences()
        {
            //create
            var preferences = new OptOutPreferences()
            {
                OptOut = false,
                Unsubscribed = false
            };

            SavePreferences(preferences);

            _isLoaded = true;
            _cachedPreferences = preferences;
        }

        /// <summary>
        /// Async void, so callers cannot await it; errors from the write are caught and logged
        /// here.
        /// </summary>
        private async void SavePreferences(OptOutPreferences preferences)
        {
            try
            {
                await
                    _optOutFileStore.WriteToFile(StoragePaths.MetadataStorageLocation,
                        WinRTConstants.OptOutFile, preferences);
            }
            catch (Exception e)
            {
                LoggingManager.Instance.LogError("Error while attempting to save opt-out preferences", e);
            }
        }
    }
}
