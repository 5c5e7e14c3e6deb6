using System;

namespace WelneVio.Internals.Networking
{
    static class NetworkConstants
    {
        private const string ProductionDomain = "https://api.telemetry.example";

        public static string ApiDomain
        {
            get
            {
                // WELNEVIO_API_DOMAIN points the SDK at another server, such as a local stand-in.
                var domain = Environment.GetEnvironmentVariable("WELNEVIO_API_DOMAIN");
                return String.IsNullOrEmpty(domain) ? ProductionDomain : domain.TrimEnd('/');
            }
        }

        public static string CreateLogMessageUri
        {
            get { return String.Format("{0}/api/v2/log", ApiDomain); }
        }

        public static string BatchCreateLogMessageUri
        {
            get { return String.Format("{0}/api/v2/log/batch", ApiDomain); }
        }

        public static string CreateNewSessionUri
        {
            get { return String.Format("{0}/api/v2/session", ApiDomain); }
        }

        public static string EndOpenSessionUri
        {
            get { return String.Format("{0}/api/v2/session/end", ApiDomain); }
        }

        public static string CreateSessionEventUri
        {
            get { return String.Format("{0}/api/v2/session/event", ApiDomain); }
        }

        public static string CreateCommercialTransactionUri
        {
            get { return String.Format("{0}/api/v2/commerce", ApiDomain); }
        }

        public static string CreateOptOutUri
        {
            get { return String.Format("{0}/api/v2/user/optout", ApiDomain); }
        }

        public const string CreateSessionEventHttpMethod = "POST";
        public const string CreateNewSessionHttpMethod = "POST";
        public const string CreateLogMessageHttpMethod = "POST";
        public const string CreateCommercialTransactionHttpMethod = "POST";
        public const string EndOpenSessionHttpMethod = "POST";
        public const string BatchCreateLogMessageHttpMethod = "POST";
        public const string CreateOptOutHttpMethod = "POST";
        
        //Exponential backoff retry values
        public static readonly TimeSpan[] BackoffIntervals = new[]
        {
            TimeSpan.FromSeconds(5), TimeSpan.FromSeconds(30), TimeSpan.FromMinutes(5), 
            TimeSpan.FromMinutes(15), TimeSpan.FromHours(1), TimeSpan.FromHours(6), 
            TimeSpan.FromDays(1), TimeSpan.FromDays(3)
        };

        /// <summary>
        /// The max number of exponential backoff retries we'll stick around for before failing.
        /// </summary>
        public static int MaxRetries { get { return BackoffIntervals.Length; } }

        /// <summary>
        /// How many messages to send from the outbounding queue per HTTP call
        /// </summary>
        public const int OutboundMessageBatchSize = 5;

        /// <summary>
        /// How often to check the queue for new items queued for submission
        /// </summary>
        public static TimeSpan PollingInterval { get { return TimeSpan.FromMilliseconds(1500); } }

        /// <summary>
        /// How long we'll wait before timing out on pending API requests
        /// </summary>
        public static TimeSpan TimeoutInterval { get { return TimeSpan.FromSeconds(15); } }

        public const string JsonHttpContentType = "application/json";

        public const string StringHttpContentType = "text/plain";
    }
}
