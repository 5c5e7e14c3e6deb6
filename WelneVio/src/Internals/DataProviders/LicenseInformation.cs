namespace WelneVio.Internals.DataProviders
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.InteropServices.WindowsRuntime;

    using Windows.ApplicationModel.Store;

    /// <summary>
    /// Wrapper around WinRT's license information
    /// </summary>
    internal sealed class LicenseInformation
    {
        /// <summary>
        /// Created lazily by GetOrCreateEventRegistrationTokenTable on the first add or remove, so
        /// it stays null while no handler has subscribed.
        /// </summary>
        private EventRegistrationTokenTable<LicenseChangedEventHandler> licenseChangedEventHandler;

        public bool IsActive { get; set; }
        public bool IsTrial { get; set; }
        public DateTimeOffset ExpirationDate { get; set; }
        public Dictionary<string, ProductLicense> ProductLicenses { get; set; }

        /// <summary>
        /// This event lets the customer know that their license state has changed,
        /// whether it is to a trial or a full license.
        /// </summary>
        /// <param name="value">Method that handles the event</param>
        public event LicenseChangedEventHandler LicenseChanged
        {
            // The table hands out a registration token per handler, as Windows Runtime events do.
            add
            {
                EventRegistrationTokenTable<LicenseChangedEventHandler>
                    .GetOrCreateEventRegistrationTokenTable(ref this.licenseChangedEventHandler)
                    .AddEventHandler(value);
            }

            // Removing a handler that was never added has no effect.
            remove
            {
                EventRegistrationTokenTable<LicenseChangedEventHandler>
                    .GetOrCreateEventRegistrationTokenTable(ref this.licenseChangedEventHandler)
                    .RemoveEventHandler(value);
            }
        }

        /// <summary>
        /// Creates internal license information representation
        /// </summary>
        /// <param name="source">Windows.ApplicationModel.Store license information</param>
        /// <returns>Internal copy of the passed in value</returns>
        public static LicenseInformation Create(Windows.ApplicationModel.Store.LicenseInformation source)
        {
            return new LicenseInformation
            {
                IsActive = source.IsActive,
                IsTrial = source.IsTrial,
                ExpirationDate = source.ExpirationDate,

                ProductLicenses = source.ProductLicenses.ToDictionary(key => key.Key, value => ProductLicense.Create(value.Value))
            };
        }

        /// <summary>
        /// Creates internal reprsentatio of license information from a clone
        /// </summary>
        /// <param name="clone">Clone of license information</param>
        /// <returns>Clone as internal representation</returns>
        public static LicenseInformation Create(LicenseInformation clone)
        {
            // Returns the same instance, not a copy, so changes made through either reference are
            // seen by both.
            return clone;
        }
    }
}
