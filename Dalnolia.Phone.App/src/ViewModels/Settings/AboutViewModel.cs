/*
 * Backs an about screen in settings. The constructor reads the installed package version into a
 * bindable Version string, and each public action passes a URI to the system launcher, mostly
 * taken from AppResources strings. The actions are async void, so callers cannot await them or
 * observe exceptions they throw.
 */
using System;
using Windows.ApplicationModel;
using Windows.System;
using Dalnolia.Phone.App.Resources;

namespace Dalnolia.Phone.App.ViewModels.Settings
{
    public class AboutViewModel : ViewModelBase
    {
        private string _version;

        public AboutViewModel(ViewModelService viewModelService) : base(viewModelService)
        {
            // Runs once at construction, so Version holds the package version from that moment
            // until something calls the setter.
            Version = ToFormattedString(Package.Current.Id.Version);
        }

        public async void ViewPrivacyPolicy()
        {
            await Launcher.LaunchUriAsync(new Uri(AppResources.AboutPrivacyUri));
        }

        public async void SendFeedback()
        {
            await Launcher.LaunchUriAsync(new Uri(AppResources.AboutFeedbackUri));
        }

        public async void Review()
        {
            // Builds a ms-windows-store URI that carries the current app's store id rather than a
            // fixed resource string.
            var uriLink = new Uri(string.Format("ms-windows-store:REVIEWAPP?appid={0}", Windows.ApplicationModel.Store.CurrentApp.AppId));
            await Launcher.LaunchUriAsync(uriLink);
        }

        public string Version
        {
            get { return _version; }
            set
            {
                // The ordinal comparison skips the change notification when the text is the same,
                // including when both values are null.
                if (String.Equals(_version, value, StringComparison.Ordinal)) return;
                _version = value;
                NotifyOfPropertyChange(() => Version);
            }
        }

        public async void ViewWebsite()
        {
            await Launcher.LaunchUriAsync(new Uri(AppResources.AboutWebsiteUri));
        }

        public async void ViewFacebook()
        {
            await Launcher.LaunchUriAsync(new Uri(AppResources.AboutFacebookUri));
        }

        public async void ViewTwitter()
        {
            await Launcher.LaunchUriAsync(new Uri(AppResources.AboutTwitterUri));
        }

        private static string ToFormattedString(PackageVersion version)
        {
            return string.Format("{0}.{1}.{2}.{3}", version.Major, version.Minor, version.Build, version.Revision);
        }
    }
}
