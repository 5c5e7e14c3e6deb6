/*
 * Loads every project from the projects service when the screen initialises, sorts them with the
 * most recently updated first and then by name, and shows them as list items in a bindable
 * collection. The items are then initialised one at a time or all together. Edit and delete first
 * show a popup, and they change the service and the list only when the user completes or confirms
 * it. The remaining actions navigate to the capture or storyboard pages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using Dalnolia.Common.Extensions;
using Dalnolia.Phone.App.Resources;
using Dalnolia.Phone.Common.Extensions;
using Dalnolia.Phone.Common.UI;
using Dalnolia.Model;
using Dalnolia.Phone.AppService;

namespace Dalnolia.Phone.App.ViewModels.Projects
{
    public class ProjectsViewModel : ViewModelBase
    {
        public ProjectsViewModel(ViewModelService viewModelService)
            : base(viewModelService)
        {
            Projects = new BindableCollection<ProjectListItemViewModel>();
            DisplayName = AppResources.ProjectsDisplayName;
        }

        BindableCollection<ProjectListItemViewModel> _projects;

        protected async override void OnInitialize()
        {
            base.OnInitialize();

            var projects = await this.ViewModelService.ProjectsService.GetAllAsync();

            // Projects with the same LastUpdated value fall back to alphabetical order by name.
            var listItems = projects.OrderByDescending(p => p.LastUpdated).ThenBy(p => p.Name).Select(p => new ProjectListItemViewModel(p)).ToList();
            Projects.AddRange(listItems);
            // Under low memory the items are initialised one after another, and the loop stops
            // once the screen is no longer active, so leaving the page ends further loading.
            // Otherwise all initialisations start together and are awaited as a group.
            if (HelperServices.IsLowMemory)
            {
                foreach (var listItem in this.Projects)
                {
                    await listItem.InitialiseAsync();

                    if (!IsActive) break;
                }
            }
            else
            {
                await this.Projects.WhenAllAsync(p => p.InitialiseAsync());
            }
        }

        public void GetStarted()
        {
            Navigate.ToCapture();
        }

        public void View(ProjectListItemViewModel listItem)
        {
            Navigate.ToStoryboard(listItem.Project);
        }

        public async void Edit(ProjectListItemViewModel listItem)
        {
            listItem.DismissMenu();

            var editDialog = new ProjectNameDialogViewModel(ViewModelService, ProjectDialogState.Edit);
            // The dialog is pre-filled with the current name so the user edits from it.
            editDialog.EnteredName = listItem.Project.Name;
            await ViewModelService.WindowManager.ShowPopupAsync(editDialog);

            if (editDialog.Completed)
            {
                // The rename stays in memory until SaveAsync persists it. Refresh then updates the
                // visible item.
                listItem.Project.UpdateName(editDialog.EnteredName);

                await ViewModelService.ProjectsService.SaveAsync();

                listItem.Refresh();
            }

        }
        public async void Delete(ProjectListItemViewModel listItem)
        {
            listItem.DismissMenu();

            var result = await ViewModelService.WindowManager.ShowConfirmationDialogAsync(
                    rootModel: new MessageDialogViewModel(ViewModelService)
                    {
                        Title = AppResources.ProjectsDeleteTitle,
                        Message = String.Format(AppResources.ProjectsDeleteMessageFormat, listItem.Project.Name),
                        ConfirmLabel = AppResources.ProjectsDeleteConfirm,
                        CancelLabel = AppResources.ProjectsDeleteCancel,
                    });

            if (result)
            {
                // The project is deleted from the service before its composition data is cleaned
                // up. The item leaves the list only after both awaits finish, so if either throws,
                // the item stays visible.
                await ViewModelService.ProjectsService.DeleteAsync(listItem.Project);
                await ViewModelService.CompositionService.CleanupProjectAsync(listItem.Project);

                Projects.Remove(listItem);
            }

        }

        public BindableCollection<ProjectListItemViewModel> Projects
        {
            get { return _projects; }
            private set
            {
                // Change notification fires only when a different collection instance is assigned.
                if (_projects != value)
                {
                    _projects = value;
                    NotifyOfPropertyChange(() => Projects);
                }
            }
        }
    }
}
