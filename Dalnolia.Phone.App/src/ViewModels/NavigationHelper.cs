/*
 * Turns navigation requests into Caliburn navigation to specific view models. Project ids and
 * flags are passed as parameters, which the target view model receives in properties of the same
 * name. Most methods build a URI and navigate forward. ToHome instead rewinds the back stack, and
 * ToPlayer opens a file through the system launcher rather than through the app's navigation.
 */
using System;

using Caliburn.Micro;

using Dalnolia.Model;

using Dalnolia.Phone.Common;

using Windows.Storage;
using Windows.Storage.Streams;
using Windows.Storage.FileProperties;
using Windows.ApplicationModel.DataTransfer;

namespace Dalnolia.Phone.App.ViewModels {
    public class NavigationHelper {
        INavigationService _navigationService;

        public
        NavigationHelper(INavigationService navigationService) {
            _navigationService = navigationService;
        }

        public
        void ToDisplayInfo() {
            _navigationService.UriFor<DisplayInfoViewModel>()
            .Navigate();
        }

        public
        void ToAbout() {
            _navigationService.UriFor<Settings.AboutViewModel>()
            .Navigate();
        }

        public
        void ToCapture() {
            _navigationService.UriFor<Capture.CaptureViewModel>()
            .Navigate();
        }

        public
        void ToCapture(Project project, int insertionIndex) {
            // Both values are set on CaptureViewModel's ProjectId and InsertionIndex properties
            // when that page is navigated to.
            _navigationService.UriFor<Capture.CaptureViewModel>()
            .WithParam(v => v.ProjectId, project.Id)
            .WithParam(v => v.InsertionIndex, insertionIndex)
            .Navigate();
        }

        public
        void ToStoryboard(Project project) {
            _navigationService.UriFor<Editing.StoryboardViewModel>()
            .WithParam(v => v.Id, project.Id)
            .Navigate();
        }

        public
        void ToPublish(Project project) {
            _navigationService.UriFor<Editing.PublishViewModel>()
            .WithParam(v => v.Id, project.Id)
            .WithParam(v => v.BackNavSkipOne, true)
            .Navigate();
        }

        public
        void ToHome() {
            var stack = _navigationService.BackStack;

            // Removing index 1 repeatedly leaves only the oldest entry. For example, four entries
            // need three removals, and GoBack then lands on that first page rather than on the
            // previous one.
            while (stack.Count > 1) {
                stack.RemoveAt(1);
            }

            _navigationService.GoBack();
        }

        public
        async void ToPlayer(string title, StorageFile file) {
            // Hands the file to whatever app the system associates with its type.
            await Windows.System.Launcher.LaunchFileAsync(file);
        }
    }
}
