// Stand-in for Windows.ApplicationModel.Store: a store the phone cannot pay in. The app is unpaid, no
// product licence is active and every purchase comes back NotPurchased. Only a test's own call to
// SetProductLicenseActive changes a licence.
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using Windows.Foundation;

namespace Windows.ApplicationModel.Store
{
    public delegate void LicenseChangedEventHandler();

    public enum ProductPurchaseStatus { Succeeded, AlreadyPurchased, NotFulfilled, NotPurchased }

    public sealed class PurchaseResults
    {
        internal PurchaseResults(ProductPurchaseStatus status)
        {
            Status = status;
        }

        public ProductPurchaseStatus Status { get; private set; }
    }

    public sealed class ProductLicense
    {
        public string ProductId { get; internal set; }

        public bool IsActive { get; internal set; }

        public DateTimeOffset ExpirationDate { get; internal set; }
    }

    public sealed class LicenseInformation
    {
        internal readonly Dictionary<string, ProductLicense> Licenses = new Dictionary<string, ProductLicense>();

        public bool IsActive { get { return false; } }

        public bool IsTrial { get { return true; } }

        public DateTimeOffset ExpirationDate { get { return DateTimeOffset.MinValue; } }

        public IReadOnlyDictionary<string, ProductLicense> ProductLicenses { get { return Licenses; } }

        public event LicenseChangedEventHandler LicenseChanged;

        internal void RaiseLicenseChanged()
        {
            var handler = LicenseChanged;
            if (handler != null) handler();
        }
    }

    public sealed class ProductListing
    {
        public string ProductId { get; internal set; }

        public string Name { get; internal set; }

        public string FormattedPrice { get; internal set; }
    }

    public sealed class ListingInformation
    {
        public string Name { get; internal set; }

        public string Description { get; internal set; }

        public string FormattedPrice { get; internal set; }

        public uint AgeRating { get; internal set; }

        public string CurrentMarket { get; internal set; }

        public IReadOnlyDictionary<string, ProductListing> ProductListings { get; internal set; }
    }

    public static class CurrentApp
    {
        static readonly LicenseInformation License = new LicenseInformation();

        /// <summary>The stand-in app has no store id.</summary>
        public static Guid AppId { get { return Guid.Empty; } }

        public static LicenseInformation LicenseInformation { get { return License; } }

        /// <summary>The listing of an app the store holds no products for.</summary>
        public static IAsyncOperation<ListingInformation> LoadListingInformationAsync()
        {
            var entry = Assembly.GetEntryAssembly();
            return AsyncOperation.From(Task.FromResult(new ListingInformation
            {
                Name = entry == null ? string.Empty : entry.GetName().Name,
                Description = string.Empty,
                FormattedPrice = string.Empty,
                CurrentMarket = RegionInfo.CurrentRegion.TwoLetterISORegionName,
                ProductListings = new Dictionary<string, ProductListing>(),
            }));
        }

        /// <summary>No payment can be made on the stand-in phone: nothing is bought.</summary>
        public static IAsyncOperation<PurchaseResults> RequestProductPurchaseAsync(string productId)
        {
            return AsyncOperation.From(Task.FromResult(new PurchaseResults(ProductPurchaseStatus.NotPurchased)));
        }

        /// <summary>For tests only: makes a product licence active or inactive. Nothing in the app calls it.</summary>
        public static void SetProductLicenseActive(string productId, bool isActive)
        {
            License.Licenses[productId] = new ProductLicense
            {
                ProductId = productId,
                IsActive = isActive,
                ExpirationDate = isActive ? DateTimeOffset.MaxValue : DateTimeOffset.MinValue,
            };
            License.RaiseLicenseChanged();
        }
    }
}
