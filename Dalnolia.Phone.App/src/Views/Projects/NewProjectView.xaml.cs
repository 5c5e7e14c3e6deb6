/*
 * Code-behind of the hub's new project section; GoToState lets callers switch its visual states by
 * name, with transitions by default.
 */
using Windows.UI.Xaml;

namespace Dalnolia.Phone.App.Views.Projects
{
    /// <summary>
    /// The hub's new project section.
    /// </summary>
    public sealed partial class NewProjectView : IView
    {
        public NewProjectView()
        {
            InitializeComponent();
        }

        public void GoToState(string stateName, bool useTransitions = true)
        {
            VisualStateManager.GoToState(this, stateName, useTransitions);
        }
    }
}
