/*
 * Supplies the current page name by reading it from the shared BackingStore.
 */
using WelneVio.Internals.InternalErrorLogging;

namespace WelneVio.Internals.DataProviders.NavigationDataImpl
{
    class SimpleNavigationDataFactory : NavigationDataFactoryBase
    {
        public SimpleNavigationDataFactory(ILogger logger)
            : base(logger)
        {
        }

        /// <summary>
        /// The read goes through BackingStore's read lock and returns an empty string until some
        /// caller sets a page name.
        /// </summary>
        public override string GetCurrentPageName()
        {
            return BackingStore.CurrentPageName;
        }
    }
}
