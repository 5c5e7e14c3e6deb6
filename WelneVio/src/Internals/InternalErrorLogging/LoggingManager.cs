using WelneVio.Internals.InternalErrorLogging.FileSys;
using WelneVio.Internals.InternalErrorLogging.NoOp;

namespace WelneVio.Internals.InternalErrorLogging
{
    class LoggingManager
    {
        /// <summary>
        /// Determines which logger instance to use
        /// </summary>
        static ILogger SetLogger()
        {
            // Always returns the silent logger, so internal errors are formatted and then
            // discarded.
            return new NoOpLogger();
        }

        static ILogger _instance = SetLogger();

        /// <summary>
        /// Instance of the logger used inside the SDK
        /// </summary>
        public static ILogger Instance
        {
            get
            {
                return _instance;

            }
        }

        /// <summary>
        /// A separate silent instance for callers that explicitly want no logging.
        /// </summary>
        private static readonly ILogger _none = new NoOpLogger();
        public static ILogger None
        {
            get
            {
                return _none;
            }
        }


    }
}
