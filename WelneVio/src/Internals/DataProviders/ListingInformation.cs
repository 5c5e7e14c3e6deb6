namespace WelneVio.Internals.DataProviders
{
    using System.Collections.Generic;
    using System.Linq;

    using Windows.ApplicationModel.Store;

    /// <summary>
    /// Wrapper around WinRT's listing information
    /// </summary>
    internal sealed class ListingInformation
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public string FormattedPrice { get; set; }
        public uint AgeRating { get; set; }
        public string CurrentMarket { get; set; }
        public Dictionary<string, ProductListing> ProductListings { get; set; }
        
        /// <summary>
        /// Creates internal listing information representatiion
        /// </summary>
        /// <param name="source">Windows.ApplicationModel.Store listing information</param>
        /// <returns>Internal copy of the passed in value</returns>
        public static ListingInformation Create(Windows.ApplicationModel.Store.ListingInformation source)
        {
            return new ListingInformation
            {
                AgeRating = source.AgeRating,
                CurrentMarket = source.CurrentMarket,
                Description = source.Description,
                FormattedPrice = source.FormattedPrice,
                Name = source.Name,
                ProductListings = source.ProductListings.ToDictionary(key => key.Key, value => ProductListing.Create(value.Value))
            };
        }

        /// <summary>
        /// Creates internal representation of listing information from a clone
        /// </summary>
        /// <param name="clone">Clone of listing information</param>
        /// <returns>Clone as internal representation</returns>
        public static ListingInformation Create(ListingInformation clone)
        {
            // Hands back the same object rather than a copy.
            return clone;
        }
    }
}
