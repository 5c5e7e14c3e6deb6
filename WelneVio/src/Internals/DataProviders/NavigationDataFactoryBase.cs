/*
 * Abstract base for navigation providers: it keeps an error logger and leaves finding the current
 * page name to subclasses.
 */
using WelneVio.Internals.InternalErrorLogging;

namespace WelneVio.Internals.DataProviders
{
    abstract class NavigationDataFactoryBase : INavigationDataFactory
    {
        protected readonly ILogger ErrorLogger;
        protected NavigationDataFactoryBase(ILogger logger)
        {
            ErrorLogger = logger;
        }

        public abstract string GetCurrentPageName();
    }
}
