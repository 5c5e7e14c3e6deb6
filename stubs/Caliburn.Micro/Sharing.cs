// Stand-in for Caliburn.Micro's WinRT sharing service: share requests go to the shown page's view model.
using Windows.ApplicationModel.DataTransfer;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace Caliburn.Micro
{
    public interface ISharingService
    {
        void ShowShareUI();
    }

    public interface ISupportSharing
    {
        void OnShareRequested(DataRequest dataRequest);
    }

    class SharingService : ISharingService
    {
        public SharingService()
        {
            DataTransferManager.GetForCurrentView().DataRequested += (sender, args) =>
            {
                var page = (Window.Current.Content as Frame)?.Content as FrameworkElement;
                (page?.DataContext as ISupportSharing)?.OnShareRequested(args.Request);
            };
        }

        public void ShowShareUI()
        {
            DataTransferManager.ShowShareUI();
        }
    }
}
