/*
 * Tells a project dialog whether it creates a new project or edits an existing one; New is the
 * zero value, so default(ProjectDialogState) is New.
 */
using Caliburn.Micro;
using Dalnolia.AppService;
using Dalnolia.Model;
using Dalnolia.Phone.App.Views;
using Dalnolia.Phone.App.Views.Editing;
using Dalnolia.Phone.Common;
using System.Runtime.InteropServices.WindowsRuntime;
using Windows.Storage;
using Windows.UI.Popups;

namespace Dalnolia.Phone.App.ViewModels.Projects
{
    public enum ProjectDialogState
    {
        New,
        Edit
    }
}
