/*
 * One interface for all of the app's analytics reporting, taking UI types for the navigation frame
 * and for unhandled exceptions.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Windows.UI.Xaml.Controls;

namespace Dalnolia.Phone.AppService
{
    /// <summary>
    /// The app's analytics: session start, navigation, events, errors and in-app purchases.
    /// </summary>
    public interface IAnalyticsService
    {
        void Initialise();

        void RegisterNavigationFrame(Frame rootFrame);

        void LogLastChanceException(Windows.UI.Xaml.UnhandledExceptionEventArgs args);

        /// <summary>
        /// CallerMemberName fills methodName with the calling member's name when the argument is
        /// left out, so each report names where it came from.
        /// </summary>
        void SessionEvent(string eventName, IDictionary<string, string> parameters, [CallerMemberName] string methodName = "");

        void Error(string message, Exception exception = null, IDictionary<string, string> state = null, [CallerMemberName] string methodName = "");

        void InAppPurchaseComplete(string productId, string productName);
    }
}
