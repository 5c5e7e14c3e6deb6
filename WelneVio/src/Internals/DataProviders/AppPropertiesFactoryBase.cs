/*
 * Abstract base for app property providers: it keeps an error logger for subclasses and leaves app
 * properties, locale and store id to them.
 */
using WelneVio.Internals.InternalErrorLogging;
using WelneVio.Models.Common;

namespace WelneVio.Internals.DataProviders
{
    abstract class AppPropertiesFactoryBase : IAppPropertiesFactory
    {
        /// <summary>
        /// Set once in the constructor and visible to subclasses for reporting their own errors.
        /// </summary>
        protected readonly ILogger ErrorLogger;
        protected AppPropertiesFactoryBase(ILogger logger)
        {
            ErrorLogger = logger;
        }

        public abstract AppProperties GetAppProperties();

        public abstract string GetLocale();

        public abstract string GetAppStoreId();
    }
}
