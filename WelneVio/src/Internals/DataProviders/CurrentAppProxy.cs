namespace WelneVio.Internals.DataProviders
{
    using System;

    using Windows.ApplicationModel.Store;

    /// <summary>
    /// Reads the store's state for the app as the SDK's own copies.
    /// </summary>
    internal static class CurrentAppProxy
    {
        public static LicenseInformation LicenseInformation
        {
            get { return LicenseInformation.Create(CurrentApp.LicenseInformation); }
        }
    }

    /// <summary>
    /// Wrapper around WinRT's product license
    /// </summary>
    internal sealed class ProductLicense
    {
        public string ProductId { get; set; }
        public bool IsActive { get; set; }
        public DateTimeOffset ExpirationDate { get; set; }

        public static ProductLicense Create(Windows.ApplicationModel.Store.ProductLicense source)
        {
            return new ProductLicense { ProductId = source.ProductId, IsActive = source.IsActive, ExpirationDate = source.ExpirationDate };
        }
    }

    /// <summary>
    /// Wrapper around WinRT's product listing
    /// </summary>
    internal sealed class ProductListing
    {
        public string ProductId { get; set; }
        public string Name { get; set; }
        public string FormattedPrice { get; set; }

        public static ProductListing Create(Windows.ApplicationModel.Store.ProductListing source)
        {
            return new ProductListing { ProductId = source.ProductId, Name = source.Name, FormattedPrice = source.FormattedPrice };
        }
    }
}
