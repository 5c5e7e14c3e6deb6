/*
 * Forwards app analytics (start-up, navigation frame, crashes, session events, errors and in-app
 * purchases) to the WelneVio AnalyticClient. Crash reports, session events and errors also carry
 * the app's memory usage, usage level and limit as read from MemoryManager at that moment. Session
 * events and errors put the caller's pairs into a fresh dictionary of these memory values and then
 * add a "Caller" entry, which the compiler fills with the calling member's name.
 */
using System;
using System.Collections.Generic;
using WelneVio;
using Dalnolia.AppService;
using Windows.System;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace Dalnolia.Phone.AppService
{
    public class AnalyticsService : IAnalyticsService
    {
        /// <summary>
        /// A new dictionary is built on each call, so callers can add entries to it without
        /// affecting later events.
        /// </summary>
        private IDictionary<string, string> GetImportantProperties()
        {
            return new Dictionary<string, string>
            {
                { "AppMemoryUsage", MemoryManager.AppMemoryUsage.ToString() },
                { "AppMemoryUsageLevel", MemoryManager.AppMemoryUsageLevel.ToString() },
                { "AppMemoryUsageLimit", MemoryManager.AppMemoryUsageLimit.ToString() },
            };
        }

        public void Initialise()
        {
            AnalyticClient.Initialize("YOUR-WELNEVIO-APP-ID");
        }

        public void RegisterNavigationFrame(Frame rootFrame)
        {
            AnalyticClient.RegisterNavigationFrame(rootFrame);
        }

        public void LogLastChanceException(Windows.UI.Xaml.UnhandledExceptionEventArgs args)
        {
            AnalyticClient.LogLastChanceException(args);
            // The memory values are sent as a separate Info entry after the exception report,
            // because the crash call takes no property dictionary.
            AnalyticClient.Info("Properties", GetImportantProperties());
        }

        public void SessionEvent(string eventName, IDictionary<string, string> parameters, [System.Runtime.CompilerServices.CallerMemberName] string methodName = "")
        {
            var actualParameters = GetImportantProperties();
            if (parameters != null)
            {
                // Dictionary.Add throws ArgumentException if a caller key matches one of the three
                // memory keys.
                foreach (var param in parameters)
                    actualParameters.Add(param);
            }
            // "Caller" is added last, so a parameters dictionary that already holds "Caller" makes
            // this Add throw.
            actualParameters.Add("Caller", methodName);
            AnalyticClient.SessionEvent(eventName, actualParameters);
        }

        public void Error(string message, Exception exception = null, IDictionary<string, string> state = null, [System.Runtime.CompilerServices.CallerMemberName] string methodName = "")
        {
            var actualState = GetImportantProperties();
            if (state != null)
            {
                // The same duplicate-key rule as SessionEvent applies here: state keys must not
                // repeat the memory keys or "Caller".
                foreach (var param in state)
                    actualState.Add(param);
            }
            actualState.Add("Caller", methodName);
            AnalyticClient.Error(message, exception, actualState);
        }

        public void InAppPurchaseComplete(string productId, string productName)
        {
            var purchase = new InAppPurchase
            {
                ProductId = productId,
                ProductName = productName,
            };
            AnalyticClient.InAppPurchaseComplete(purchase);
        }
    }
}
