/*
 * Two-value flag for whether storyboard help is shown; default(StoryboardHelpState) is
 * HelpVisible, the zero value.
 */
using Caliburn.Micro;
using Dalnolia.AppService;
using Dalnolia.Model;
using Dalnolia.Phone.App.Views;
using Dalnolia.Phone.App.Views.Capture;
using Dalnolia.Phone.App.Views.Editing;
using Dalnolia.Phone.Common;

namespace Dalnolia.Phone.App.ViewModels.Editing
{
    public enum StoryboardHelpState
    {
        HelpVisible,
        HelpNotVisible
    }
}
