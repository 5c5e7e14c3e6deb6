/*
 * Plain data-contract models for the app, device and user details, purchase licenses and a
 * reported exception. Each property is settable and marked [DataMember], so a DataContract
 * serializer writes all of them, and UserProperties nests InAppPurchaseLicense entries in its
 * list.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using WelneVio.Models.Enums;

namespace WelneVio.Models.Common
{
    /// <summary>
    /// The app's name, version, store id and locale, sent with each new session.
    /// </summary>
    [DataContract]
    internal class AppProperties
    {
        [DataMember] public string AppName { get; set; }
        [DataMember] public string AppVersion { get; set; }
        [DataMember] public string AppStoreId { get; set; }
        [DataMember] public string Locale { get; set; }
    }

    [DataContract]
    internal class DeviceProperties
    {
        [DataMember] public string DeviceManufacturer { get; set; }
        [DataMember] public string DeviceModel { get; set; }
        [DataMember] public string OSName { get; set; }
        [DataMember] public string OSVersion { get; set; }
        [DataMember] public PlatformArchitecture Architecture { get; set; }
        [DataMember] public string ScreenResolution { get; set; }
        /// <summary>
        /// ScreenResolution and DPI are plain strings, so whoever fills them chooses their format.
        /// </summary>
        [DataMember] public string DPI { get; set; }
    }

    /// <summary>
    /// Expiry dates are UTC ticks.
    /// </summary>
    [DataContract]
    internal class UserProperties
    {
        [DataMember] public string IpAddress { get; set; }
        [DataMember] public string UserId { get; set; }
        [DataMember] public LicenseType AppLicense { get; set; }
        /// <summary>
        /// Ticks count 100-nanosecond steps, so one day later adds 864,000,000,000.
        /// </summary>
        [DataMember] public long AppLicenseExpires { get; set; }
        /// <summary>
        /// No initializer, so this list stays null until set; readers must allow for that.
        /// </summary>
        [DataMember] public IList<InAppPurchaseLicense> InAppPurchaseLicenses { get; set; }
    }

    [DataContract]
    internal class InAppPurchaseLicense
    {
        [DataMember] public string ProductId { get; set; }
        /// <summary>
        /// A long, unlike ProductLicense's DateTimeOffset, so copying from that wrapper needs a
        /// conversion.
        /// </summary>
        [DataMember] public long ExpirationDate { get; set; }
        [DataMember] public bool IsActive { get; set; }
    }

    /// <summary>
    /// An exception as sent: inner exceptions are folded into StackTrace by ExceptionHelper.
    /// </summary>
    [DataContract]
    internal class MKException
    {
        [DataMember] public string ErrorType { get; set; }
        [DataMember] public string ErrorMessage { get; set; }
        [DataMember] public string StackTrace { get; set; }
        [DataMember] public string ErrorCode { get; set; }
        [DataMember] public string ErrorDescription { get; set; }
        /// <summary>
        /// LineNumber and ErrorCode are kept as text, not numbers.
        /// </summary>
        [DataMember] public string LineNumber { get; set; }
    }
}
