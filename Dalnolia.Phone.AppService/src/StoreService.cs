/*
 * Gates publishing on video length using Windows Store in-app purchase licensing. Once
 * initialised, clips up to 30 seconds can be published, and longer ones only while the
 * UnlimitedLength product license is active. InitialiseAsync must succeed before CanPublish or
 * GetLengthRestrictionPrice report anything useful. It caches the store listing, which
 * GetLengthRestrictionPrice reads for the formatted price and RemoveLengthRestrictionAsync reads
 * for purchase analytics. Failures are sent to analytics or the log and surface as false or an
 * empty string.
 */
using System;
using System.Threading.Tasks;
using Windows.ApplicationModel.Store;
using Caliburn.Micro;
using Dalnolia.AppService;

namespace Dalnolia.Phone.AppService
{
    public class StoreService
    {
        private const string UnlimitedLength = "UnlimitedLength";
        
        private readonly IResourceService _resourceService;
        private readonly IAnalyticsService _analyticsService;

        private bool _initialised;
        private ListingInformation _listingInformation;

        private static readonly ILog Log = LogManager.GetLog(typeof(StoreService));

        public static readonly TimeSpan LengthRestriction = TimeSpan.FromSeconds(30);

        public StoreService(IResourceService resourceService, IAnalyticsService analyticsService)
        {
            _resourceService = resourceService;
            _analyticsService = analyticsService;
        }

        public async Task<bool> InitialiseAsync()
        {
            // Do nothing if we are already initialised
            if (_initialised)
            {
                return _initialised;
            }

            try
            {
                _listingInformation = await CurrentApp.LoadListingInformationAsync();
                // Set only after the listing loads, so a failed load leaves the service
                // uninitialised and a later call tries again.
                _initialised = true;
            }
            catch (Exception caught)
            {
                _analyticsService.Error("StoreService.InitialiseAsync", caught, null, "InitialiseAsync");
            }

            return _initialised;
        }

        public bool CanPublish(TimeSpan length)
        {
            if (!_initialised)
            {
                // Before initialisation, even short clips are refused.
                return false;
            }

            if (CurrentApp.LicenseInformation.ProductLicenses.ContainsKey(UnlimitedLength)
                && CurrentApp.LicenseInformation.ProductLicenses[UnlimitedLength].IsActive)
            {
                return true;
            }

            // The comparison is inclusive: a 30-second clip passes, but 30.001 seconds does not.
            return length <= LengthRestriction;
        }

        public string GetLengthRestrictionPrice()
        {
            if (!_initialised || _listingInformation == null || _listingInformation.ProductListings == null)
            {
                return string.Empty;
            }

            if (!_listingInformation.ProductListings.ContainsKey(UnlimitedLength))
            {
                return string.Empty;
            }

            return _listingInformation.ProductListings[UnlimitedLength].FormattedPrice;
        }

        public async Task<bool> RemoveLengthRestrictionAsync()
        {
            if (CurrentApp.LicenseInformation.ProductLicenses.ContainsKey(UnlimitedLength)
                && CurrentApp.LicenseInformation.ProductLicenses[UnlimitedLength].IsActive)
            {
                return true;
            }

            try
            {
                var purchaseResults = await CurrentApp.RequestProductPurchaseAsync(UnlimitedLength);
                // Any status other than NotFulfilled or NotPurchased counts as success, so both a
                // new purchase and an already-owned product return true.
                if (purchaseResults.Status != ProductPurchaseStatus.NotFulfilled && purchaseResults.Status != ProductPurchaseStatus.NotPurchased)
                {
                    // Uses the listing cached by InitialiseAsync to report the product id and
                    // name.
                    var productDetails = _listingInformation.ProductListings[UnlimitedLength];
                    _analyticsService.InAppPurchaseComplete(productDetails.ProductId, productDetails.Name);
                    return true;
                }

                return false;
            }
            catch (Exception caught)
            {
                Log.Error(caught);
                return false;
            }
        }
    }
}
