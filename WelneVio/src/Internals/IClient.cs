using System.Diagnostics.CodeAnalysis;

namespace WelneVio.Internals
{
    /// <summary>
    /// Internal API contract. Nulls are to be stripped out by the other layer
    /// </summary>
    internal interface IClient : ILoggingApi, ISessionApi, ICommerceApi { 
        /// <summary>
        /// Changes the opt-out preferences of the current user
        /// </summary>
        /// <param name="optOut">Whether or not we should opt-out the client from data collection. Default = false</param>
        [SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "optOut")]
        void ChangeOptOutPreferences(bool optOut);

        /// <summary>
        /// State to save out a serialized last-chance exception to the place designated by the platform
        /// </summary>
        /// <param name="lastChanceException"></param>
        void SaveLastChanceException(Models.Exceptions.LastChanceExceptionRecord lastChanceException);

        /// <summary>
        /// Grabs the last-chance exceptions from storage and reports them
        /// </summary>
        void ReportLastChanceExceptions();
    }

    /// <summary>
    /// Internal API contract for the Commerce elements
    /// </summary>
    internal interface ICommerceApi
    {
        /// <summary>
        /// Callers must pass non-null purchases; nulls are stripped before reaching this contract.
        /// </summary>
        void InAppPurchaseComplete(InAppPurchase purchase);
        /// <summary>
        /// Same non-null rule as above.
        /// </summary>
        void TrialConversionComplete(TrialConversion purchase);
    }

   
}
