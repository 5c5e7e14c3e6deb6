/*
 * Reports the current page name, taken from the window's Frame when one is available.
 */
namespace WelneVio.Internals.DataProviders.NavigationDataImpl
{
    using InternalErrorLogging;

    using Windows.UI.Xaml;
    using Windows.UI.Xaml.Controls;

    internal class WinRTNavigationDataFactory : NavigationDataFactoryBase
    {
        public WinRTNavigationDataFactory(ILogger logger) : base(logger)
        {
        }

        public override string GetCurrentPageName()
        {
            var content = Window.Current?.Content as Frame;
            var pageName = content?.CurrentSourcePageType?.Name;
            // When there is no window, the content is not a Frame, or no source page type is set,
            // the name held in BackingStore is returned.
            return pageName ?? BackingStore.CurrentPageName;
        }
    }
}
