/*
 * Holds the fixed names of session events and of the metadata keys that accompany them. They are
 * grouped as commerce, interaction, lifecycle and navigation events, plus the keys. Every value is
 * the same text as its constant's name, so changing a value changes the event name that any caller
 * using the constant produces.
 */
namespace WelneVio.Internals
{
    internal static class SessionEventNameConstants
    {
       

        /// <summary>
        /// Defines six stages for each of three offerings, which match the first three CommerceType
        /// members. The stages are offer shown, dismissed, selected, completed, cancelled and
        /// expired.
        /// </summary>
        public static class CommerceEvents
        {
            public const string InAppPurchaseOfferShown = "InAppPurchaseOfferShown";
            public const string InAppPurchaseOfferDismissed = "InAppPurchaseOfferDismissed";
            /// <summary>
            /// The wording differs between offerings, for example InAppPurchaseSelected,
            /// TrialConversionOfferSelected, TrialExpired and SubscriptionPurchaseComplete, so use
            /// the constants instead of building names by pattern.
            /// </summary>
            public const string InAppPurchaseSelected = "InAppPurchaseSelected";
            public const string InAppPurchaseComplete = "InAppPurchaseComplete";
            public const string InAppPurchaseCancelled = "InAppPurchaseCancelled";
            public const string InAppPurchaseExpired = "InAppPurchaseExpired";

            public const string TrialConversionOfferShown = "TrialConversionOfferShown";
            public const string TrialConversionOfferDismissed = "TrialConversionOfferDismissed";
            public const string TrialConversionOfferSelected = "TrialConversionOfferSelected";
            public const string TrialConversionComplete = "TrialConversionComplete";
            public const string TrialConversionCancelled = "TrialConversionCancelled";
            public const string TrialExpired = "TrialExpired";

            public const string SubscriptionOfferShown = "SubscriptionOfferShown";
            public const string SubscriptionOfferDismissed = "SubscriptionOfferDismissed";
            public const string SubscriptionOfferSelected = "SubscriptionOfferSelected";
            public const string SubscriptionPurchaseComplete = "SubscriptionPurchaseComplete";
            public const string SubscriptionPurchaseCancelled = "SubscriptionPurchaseCancelled";
            public const string SubscriptionExpired = "SubscriptionExpired";
        }

        /// <summary>
        /// Covers user interactions: search, and sharing content out or receiving it, each with
        /// start, complete and cancel. It also covers sending content to a device, and input field
        /// and form activity.
        /// </summary>
        public static class InteractionEvents
        {
            public const string SearchRequested = "SearchRequested";

            public const string ShareContentStart = "ShareContentStart";
            public const string ShareContentComplete = "ShareContentComplete";
            public const string ShareContentCancel = "ShareContentCancel";

            public const string ReceiveSharedContentStart = "ReceiveSharedContentStart";
            public const string ReceiveSharedContentComplete = "ReceiveSharedContentComplete";
            public const string ReceiveSharedContentCancel = "ReceiveSharedContentCancel";

            public const string SendContentToDevice = "SendContentToDevice";

            public const string InputFieldSelected = "InputFieldSelected";
            public const string InputFieldUnselected = "InputFieldUnselected";
            public const string InputFieldTextEntered = "InputFieldTextEntered";
            public const string InputFormSubmitted = "InputFormSubmitted";
        }

        /// <summary>
        /// These names equal the four lifecycle method names in ISessionApi and IAsyncSessionApi.
        /// </summary>
        public static class LifeCycleEvents
        {
            public const string AppStart = "AppStart";
            public const string AppSuspend = "AppSuspend";
            public const string AppExit = "AppExit";
            public const string AppResume = "AppResume";
        }

        /// <summary>
        /// Keys for the name-value parameters that go with events. They cover the search term,
        /// orientation, input field and form, purchase id, name, price and currency, market, app
        /// store id and name, and commerce engine.
        /// </summary>
        public static class MetaDataKeys
        {
            public const string SearchTerm = "SearchTerm";
            public const string Orientation = "Orientation";

            public const string InputField = "InputField";
            public const string InputForm = "InputForm";

            public const string InAppPurchaseId = "InAppPurchaseId";
            public const string InAppPurchaseName = "InAppPurchaseName";
            public const string Price = "Price";
            public const string Currency = "Currency";

            public const string CurrentMarket = "CurrentMarket";

            public const string AppStoreId = "AppStoreId";
            public const string AppName = "AppName";

            public const string CommerceEngine = "CommerceEngine";
        }

        /// <summary>
        /// ContentViewed has no session API method of matching name, while the other three
        /// correspond in name to EnterPage, ExitPage and OrientationChanged.
        /// </summary>
        public static class NavigationEvents
        {
            public const string PageEnter = "PageEnter";
            public const string PageExit = "PageExit";
            public const string OrientationChanged = "OrientationChanged";
            public const string ContentViewed = "ContentViewed";
        }
    }
}
