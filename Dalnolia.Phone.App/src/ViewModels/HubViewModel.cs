/*
 * Presents the home hub as three sections (new project, projects, videos) and restores whichever
 * section was shown last. This view model conducts the three sections. The selected index lives in
 * a static field, so it outlasts each HubViewModel instance: selection changes write it, and the
 * constructor reads it. Hub commands create a blank project and open its storyboard, open
 * informational pages, or pass share requests to the videos section.
 */
using System;
using Windows.UI.Xaml.Navigation;

using Caliburn.Micro;

using Dalnolia.Phone.App.ViewModels;
using Dalnolia.Phone.App.ViewModels.Projects;
using Dalnolia.Phone.App.ViewModels.Capture;

using Dalnolia.Model;

using Windows.ApplicationModel.DataTransfer;

using Dalnolia.Phone.Common;

namespace Dalnolia.Phone.App.ViewModels {
    public class HubViewModel : ViewModelBase, ISupportSharing {

        /// <summary>
        /// Static, so a newly built hub reopens on the last section shown. It starts at 0, the
        /// new-project section.
        /// </summary>
        private static
        int _lastSectionIndex;

        readonly
        NewProjectViewModel _newProject;

        readonly
        ProjectsViewModel _projects;

        readonly
        VideosViewModel _videos;

        BindableCollection
        <ViewModelBase> _sections;
        public BindableCollection
        <ViewModelBase> Sections {
            get { return _sections; }
            private set {
                if (_sections == value) return;
                _sections = value;
                NotifyOfPropertyChange (() =>
                    Sections);
            }
        }

        ViewModelBase _selectedSection = default(ViewModelBase);
        public ViewModelBase SelectedSection {
            get { return _selectedSection; }
            set {
                // Returning early on an equal value avoids recomputing the index and raising a
                // redundant notification.
                if (_selectedSection == value) return;
                _selectedSection = value;
                // Runs before the notification, so the remembered index is already current when
                // bound views react.
                OnSelectedSectionChanged();

                NotifyOfPropertyChange (() =>
                    SelectedSection);
            }
        }
        public
        void OnSelectedSectionChanged() {
            // A null selection, as the binding may set while the page is left, keeps the last
            // index: IndexOf would give -1, and the constructor would then index Sections with it.
            if (SelectedSection != null)
                _lastSectionIndex = Sections.IndexOf (SelectedSection);
        }

        public
        HubViewModel(ViewModelService viewModelService)
            : base(viewModelService) {

            _newProject = new NewProjectViewModel(viewModelService);
            _projects = new ProjectsViewModel(viewModelService);
            _videos = new VideosViewModel(viewModelService);

            // Sections must be assigned before SelectedSection below, because the selection
            // handler looks the section up with Sections.IndexOf. The order here also fixes the
            // indices 0, 1 and 2 that _lastSectionIndex stores.
            Sections = new BindableCollection<ViewModelBase> {
                _newProject,
                _projects,
                _videos
            };

            // ConductWith ties each section's activation, deactivation and closing to this view
            // model's own lifecycle.
            _newProject.ConductWith(this);
            _projects.ConductWith(this);
            _videos.ConductWith(this);

            SelectedSection = Sections[_lastSectionIndex];
        }

        public
        async void NewBlankProject() {

            // A null result means no project was created, and the hub stays on the current page.
            var project = await _newProject.CreateNewBlankAsync();

            if (project != null) {
                Navigate.ToStoryboard(project);
            }
        }

        public
        void ViewAbout() {
            Navigate.ToAbout();
        }

        public
        void ViewDisplayInfo() {
            Navigate.ToDisplayInfo();
        }

        public
        void OnShareRequested(DataRequest dataRequest) {
            // The videos section handles all sharing, whichever section is selected.
            _videos.OnShareRequested(dataRequest);
        }
    }
}
