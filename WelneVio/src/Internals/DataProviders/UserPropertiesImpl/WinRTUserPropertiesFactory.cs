/*
 * Builds a UserProperties record for the current device from three sources: the store license, the
 * address of the adapter behind the internet connection, and a user id. GetUserProperties and
 * GetAppLicense both read the Value of an ExpiringLazy created over GetUserPropertiesInternal with
 * a 30-second span. The user id sits in a static field shared by all instances. The advertising id
 * is used when it is non-empty; otherwise CreateOrLoadId reads a GUID from the legacy file store
 * or writes a new one. License mapping turns store flags into a LicenseType and copies each
 * product license.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using WelneVio.Internals.InternalErrorLogging;
using WelneVio.Internals.Storage;
using WelneVio.Models.Common;
using Windows.ApplicationModel;
using Windows.Networking;
using Windows.Networking.Connectivity;
using Windows.Storage;
using Windows.System.UserProfile;

namespace WelneVio.Internals.DataProviders.UserPropertiesImpl
{
    internal class WinRTUserPropertiesFactory : UserPropertiesFactoryBase
    {
        /// <summary>
        /// Store for the legacy GUID id, used only by CreateOrLoadId to check, read and write the
        /// id file.
        /// </summary>
        private readonly IFileStore<Guid> _legacyUserIdFileStore;
        /// <summary>
        /// Lets only one thread at a time run the id resolution in GetUserId.
        /// </summary>
        private readonly object _userIdLock = new object();
        /// <summary>
        /// Static, so one resolved id serves every instance; once it is non-empty, GetUserId
        /// returns it without taking the lock.
        /// </summary>
        internal static string UserId;
        private readonly ExpiringLazy<UserProperties> _userProperties;

        public WinRTUserPropertiesFactory(ILogger logger, IFileStore<Guid> legacyUserIdFileStore)
            : base(logger)
        {
            _userProperties = new ExpiringLazy<UserProperties>(GetUserPropertiesInternal, TimeSpan.FromSeconds(30));
            _legacyUserIdFileStore = legacyUserIdFileStore;


        }

        public override UserProperties GetUserProperties()
        {
            return _userProperties.Value;
        }

        public override LicenseType GetAppLicense()
        {
            return _userProperties.Value.AppLicense;
        }

        /// <summary>
        /// Builds a new record on each call; the ExpiringLazy calls it, not other code.
        /// </summary>
        private UserProperties GetUserPropertiesInternal()
        {
            var properties = new UserProperties();

            MapLicenseInformation(properties);
            properties.IpAddress = GetIpAddress();
            properties.UserId = GetUserId();

            return properties;
        }

        /// <summary>
        /// Returns Constants.Disconnected when there is no internet profile, the profile has no
        /// adapter, or no host name belongs to that adapter. Returns Constants.UnknownValue if any
        /// call here throws. Otherwise it returns the matching host's CanonicalName, which for an
        /// IP host name is the address text.
        /// </summary>
        public override string GetIpAddress()
        {
            try
            {
                var networkProfile = NetworkInformation.GetInternetConnectionProfile();
                if (networkProfile == null || networkProfile.NetworkAdapter == null)
                    return Constants.Disconnected;

                // An adapter usually has several host names (IPv4 and IPv6); the first is reported.
                var host =
                    NetworkInformation.GetHostNames()
                        .FirstOrDefault(
                            hn =>
                                hn.IPInformation != null
                                && hn.IPInformation.NetworkAdapter != null
                                && hn.IPInformation.NetworkAdapter.NetworkAdapterId
                                == networkProfile.NetworkAdapter.NetworkAdapterId);
                return host != null ? host.CanonicalName : Constants.Disconnected;
            }
            catch (Exception ex)
            {
                ErrorLogger.LogError("Encountered error when attempting to resolve IP address", ex);

                return Constants.UnknownValue;
            }
        }

        /// <summary>
        /// Double-checked: the unlocked test skips the lock on the common path, and the test
        /// repeated under the lock stops a second thread from resolving the id again.
        /// </summary>
        public override string GetUserId()
        {
            if (!string.IsNullOrEmpty(UserId)) return UserId;

            lock (_userIdLock)
            {
                if (!string.IsNullOrEmpty(UserId))
                    return UserId;

                // always prioritize the advertisingId as this will keep track of users even if they factory reset their phone
                UserId = AdvertisingManager.AdvertisingId;

                // A null or empty advertising id makes the caller block until the file store
                // answers. If CreateOrLoadId fails, UserId stays empty and the next call tries
                // again.
                if (string.IsNullOrEmpty(UserId))
                {
                    // not much we can do but wait and use DeviceId for a legacy user
                    CreateOrLoadId().Wait();
                }

                return UserId;
            }
        }

        /// <summary>
        /// Sets UserId from the stored GUID when the file exists, reads without error and is not
        /// Guid.Empty. Otherwise it writes a new GUID and sets UserId only after that write
        /// succeeds. A failed write is logged and leaves UserId as it was.
        /// </summary>
        internal async Task CreateOrLoadId()
        {
            // once set, there's no purpose checking disk
            var legacyFileExists =
                await _legacyUserIdFileStore.FileExists(StoragePaths.MetadataStorageLocation, WinRTConstants.DeviceIdFileName);

            if (legacyFileExists)
            {
                try
                {
                    var savedId =
                        await _legacyUserIdFileStore.ReadFromFile(StoragePaths.MetadataStorageLocation,
                            WinRTConstants.DeviceIdFileName);

                    // An empty GUID counts as no id, so control falls through and a new id
                    // overwrites the file.
                    if (savedId != Guid.Empty)
                    {
                        UserId = savedId.ToString();
                        return;
                    }
                }
                catch (Exception ex)
                {
                    ErrorLogger.LogError("Found a legacy user id, but was unable to deserialize it. Using DeviceId instead", ex);
                }
            }

            // if no legacy id was found, create and persist a new one
            var newId = Guid.NewGuid();
            try
            {
                await _legacyUserIdFileStore.WriteToFile(StoragePaths.MetadataStorageLocation,
                    WinRTConstants.DeviceIdFileName, newId);
                UserId = newId.ToString();
            }
            catch (AggregateException ae)
            {
                // ignore
                ae.Handle(e => true);
                ErrorLogger.LogError("Unable to write userid to disk.", ae);
            }
            catch (Exception e)
            {
                ErrorLogger.LogError("Unable to write userid to disk.", e);
            }
        }


        /// <summary>
        /// A trial that is inactive and expires at one fixed tick value maps to Developer. Any
        /// other trial maps to Trial, and a non-trial license maps to Purchased. For example, an
        /// active trial gives Trial. The expiry ticks are copied in every case.
        /// </summary>
        internal void MapLicenseInformation(UserProperties userProperties)
        {
            var license = GetInternalAppLicense();
            userProperties.InAppPurchaseLicenses = ParseIAPLicenses(license);
            if (license.IsTrial)
            {
                if (!license.IsActive && license.ExpirationDate.UtcTicks == 504911232000000000L)
                    userProperties.AppLicense = LicenseType.Developer;
                else
                    userProperties.AppLicense = LicenseType.Trial;
            }
            else
            {
                userProperties.AppLicense = LicenseType.Purchased;
            }

            userProperties.AppLicenseExpires = license.ExpirationDate.UtcTicks;
        }

        internal LicenseInformation GetInternalAppLicense()
        {
            return CurrentAppProxy.LicenseInformation;
        } 

        /// <summary>
        /// Returns an empty list, never null, when the license or its ProductLicenses is null. Only
        /// the dictionary values are read: each gives its product id, its expiry as UTC ticks and
        /// its active flag.
        /// </summary>
        internal IList<InAppPurchaseLicense> ParseIAPLicenses(LicenseInformation appLicense)
        {
            var result = new List<InAppPurchaseLicense>();
            if(appLicense != null && appLicense.ProductLicenses != null)
                result = appLicense.ProductLicenses.Select(x => x.Value).Select(x => new InAppPurchaseLicense(){ProductId = x.ProductId,ExpirationDate = x.ExpirationDate.UtcTicks, IsActive = x.IsActive}).ToList();
            return result;
        }
    }
}
