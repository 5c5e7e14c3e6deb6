/*
 * Abstract base for user property providers: it keeps an error logger and leaves the IP address,
 * user id, user properties and app license type to subclasses.
 */
using WelneVio.Internals.InternalErrorLogging;
using WelneVio.Models.Common;

namespace WelneVio.Internals.DataProviders
{
    abstract class UserPropertiesFactoryBase : IUserPropertiesFactory
    {
        protected readonly ILogger ErrorLogger;
        protected UserPropertiesFactoryBase(ILogger logger)
        {
            ErrorLogger = logger;
        }

        public abstract string GetIpAddress();
        public abstract string GetUserId();
        public abstract UserProperties GetUserProperties();

        public abstract LicenseType GetAppLicense();
    }
}
