/*
 * Creates new video projects from the new-project screen, either by opening the capture screen or
 * by opening the media picker. The picker's result comes back as a FileOpenPickerCompletedMessage
 * through the event aggregator. Handle wraps each picked file and passes the set to
 * CreateWithFilesAsync. That method first asks for a name through CreateNewBlankAsync, then
 * prepares a clip per file and saves them. Navigation to the storyboard happens only when a
 * project was actually created.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Caliburn.Micro;
using Dalnolia.Model;
using Dalnolia.Phone.App.Messages;
using Dalnolia.Phone.App.Resources;
using Dalnolia.Phone.AppService;
using Dalnolia.Phone.Common.UI;

using Windows.Media.Editing;
using Windows.Storage;
using Dalnolia.Phone.Common;

namespace Dalnolia.Phone.App.ViewModels.Projects
{
    public class NewProjectViewModel 
        : ViewModelBase
        , IHandle<FileOpenPickerCompletedMessage>
    {
        public NewProjectViewModel(ViewModelService viewModelService)
            : base(viewModelService)
        {
        }

        protected override void OnActivate()
        {
            base.OnActivate();
            // Subscribing here and unsubscribing on deactivate means picker results only reach
            // this screen while it is active.
            this.ViewModelService.EventAggregator.Subscribe(this);
        }

        protected override void OnDeactivate(bool close)
        {
            base.OnDeactivate(close);
            this.ViewModelService.EventAggregator.Unsubscribe(this);
        }

        public async void Handle(FileOpenPickerCompletedMessage message)
        {
            // If the message didn't come from another screen
            if (this.ViewModelService.PickerService.ShouldAcceptMessage(message.Data, this.DisplayName))
            {
                // Each picked StorageFile is wrapped in a NewProjectFile, and the result is
                // materialised into an array to fill the params argument.
                Project project = await this.CreateWithFilesAsync(message.Files.Select(f => new NewProjectFile(f)).ToArray());

                // A null project means the name dialog was not completed, so the user stays on
                // this screen.
                if (project != null)
                {
                    this.Navigate.ToStoryboard(project);
                }
            }
        }

        /// <summary>
        /// Returns null without touching any files when the name dialog is dismissed; otherwise
        /// returns the created project after saving the clips built here.
        /// </summary>
        public async Task<Project> CreateWithFilesAsync(params NewProjectFile[] projectFiles)
        {
            // New project was created with new project dialog
            Project project = await this.CreateNewBlankAsync();

            if (project != null)
            {
                MediaComposition composition = new MediaComposition();

                foreach (NewProjectFile projectFile in projectFiles)
                {
                    StorageFile file = projectFile.File;

                    // If it is a video
                    MediaClip clip;
                    // Any file the picker service does not classify as video goes down the image
                    // path.
                    if (this.ViewModelService.PickerService.IsVideoFile(file))
                    {
                        // Add the video clip
                        clip = await this.ViewModelService.CompositionService.PrepareMediaClipForProjectAsync(project, file, projectFile.Effect);
                    }
                    else
                    {
                        clip = await this.ViewModelService.CompositionService.PrepareImageMediaClipForProjectAsync(project, file, projectFile.Effect);
                    }

                    // A null clip marks a file that could not be prepared; it is reported and
                    // skipped while the loop continues. For three files with the second invalid,
                    // the composition gets two clips and one dialog is shown.
                    if (clip != null)
                    {
                        composition.Clips.Add(clip);
                    }
                    else 
                    { 
                        // File has been invalid
                        MessageDialogViewModel invalidFileDialog = new MessageDialogViewModel(this.ViewModelService)
                            {
                                Title = AppResources.VideoTimelineInvalidFileTitle,
                                Message = string.Format(AppResources.VideoTimelineInvalidFileMessageFormat, file.Name),
                                ConfirmLabel = AppResources.VideoTimelineInvalidFileConfirm,
                                ShowCancel = false
                            };
                        // Awaiting the dialog shows invalid-file messages one after another rather
                        // than stacking them.
                        await this.ViewModelService.WindowManager.ShowConfirmationDialogAsync(invalidFileDialog);
                    }
                }

                // Save and navigate
                await project.SaveCompositionAsync(composition);
            }

            return project;
        }

        /// <summary>Navigate to the capture screen</summary>
        public void NewFromCapture()
        {
            this.Navigate.ToCapture();
        }

        /// <summary>Navigate to the picker, we'll then handle the results</summary>
        public void NewFromVideo()
        {
            // The screen's DisplayName goes with the request so that ShouldAcceptMessage can later
            // match the result to this screen.
            this.ViewModelService.PickerService.ShowMediaPicker(
                this.DisplayName, AppResources.NewProjectAddCommit);
        }

        /// <summary>Asks for a project name then creates with no clips</summary>
        public async Task<Project> CreateNewBlankAsync()
        {
            ProjectNameDialogViewModel vmDialog = new ProjectNameDialogViewModel(
                this.ViewModelService,
                ProjectDialogState.New);
            // Execution resumes only after the name popup closes, when Completed and EnteredName
            // hold the user's choice.
            await this.ViewModelService.WindowManager.ShowPopupAsync(vmDialog);

            // Check we've got what we need
            if (vmDialog.Completed == false)
            {
                // Returning before CreateAsync means a cancelled dialog leaves no project behind.
                return null;
            }

            Project project = await this.ViewModelService.ProjectsService.CreateAsync(vmDialog.EnteredName);

            // New composition with an intro text clip
            MediaComposition composition = new MediaComposition();
            // Fills the empty composition with the default title clip before it is saved.
            await this.InitaliseProjectAsync(project, composition);

            await project.SaveCompositionAsync(composition);

            this.ViewModelService.AnalyticsService.SessionEvent(
                "Project created",
                new Dictionary<string, string> { { "Type", "Blank" } }, "CreateNewBlankAsync");

            return project;
        }

        /// <summary>Initalises a project with the default clips</summary>
        private async Task InitaliseProjectAsync(Project project, MediaComposition composition)
        {
            // Add our default text clip
            string identifier = Guid.NewGuid().ToString();
            // Each call uses a fresh GUID string as the title clip's identifier.
            MediaClip clip = await this.ViewModelService.CompositionService.PrepareTitleClipForProjectAsync(identifier, AppResources.NewProjectTitleText);
            composition.Clips.Add(clip);
        }
    }
}
