using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using WelneVio.Internals;
using Windows.Foundation.Collections;
using Windows.UI.Xaml;

namespace WelneVio
{
    /// <summary>
    /// The main header for the WelneVio Windows API. 
    /// </summary>
    public sealed partial class AnalyticClient
    {
        //Current pending logs
        static ConcurrentQueue<Action> pendingCalls = new ConcurrentQueue<Action>();

        /// <summary>
        /// Initializes everything needed for WelneVio
        /// </summary>
        /// <param name="apiKey">The API key for your WelneVio-enabled application</param>
        public static void Initialize(string apiKey)
        {
#if WINDOWS_PHONE_APP
            internalClient = new WelneVio.Internals.WelneVioWPClient(apiKey); 
#endif

#if WINDOWS_APP
            internalClient = new WelneVio.Internals.WelneVioWin8Client(apiKey);
#endif
            //process any pending calls
            Action _call;
            while (pendingCalls.TryDequeue(out _call))
            {
                _call();
            }
        }


        /// <summary>
        /// Initializes everything needed for WelneVio with multiple API keys.
        /// </summary>
        /// <param name="apiKeys">The API keys for your WelneVio-enabled application</param>
        [Windows.Foundation.Metadata.DefaultOverload]
        public static void Initialize(IEnumerable<string> apiKeys)
        {
#if WINDOWS_PHONE_APP
            internalClient = new WelneVio.Internals.WelneVioWPClient(apiKeys);
#endif

#if WINDOWS_APP
            internalClient = new WelneVio.Internals.WelneVioWin8Client(apiKeys);
#endif
            //process any pending calls
            Action _call;
            while (pendingCalls.TryDequeue(out _call))
            {
                _call();
            }
        }
    }
}
