/*
 * Abstract base for SDK property providers: it keeps an error logger and leaves the SDK
 * properties, version and product name to subclasses.
 */
using WelneVio.Internals.InternalErrorLogging;
using WelneVio.Models.Common;

namespace WelneVio.Internals.DataProviders
{
    abstract class WelneVioPropertiesFactoryBase : IWelneVioPropertiesFactory
    {
        protected readonly ILogger ErrorLogger;
        protected WelneVioPropertiesFactoryBase(ILogger logger)
        {
            ErrorLogger = logger;
        }

        public abstract WelneVioProperties GetWelneVioProperties();

        public abstract string GetSdkVersion();

        public abstract string GetSdkProduct();
    }
}
