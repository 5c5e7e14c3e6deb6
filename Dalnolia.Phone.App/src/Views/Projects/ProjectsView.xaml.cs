/*
 * The hub's projects section, exposing its visual states through IView; the bool
 * VisualStateManager returns for an unknown name is discarded.
 */
using Windows.UI.Xaml;

namespace Dalnolia.Phone.App.Views.Projects
{
    /// <summary>
    /// The hub's projects section.
    /// </summary>
    public sealed partial class ProjectsView : IView
    {
        public ProjectsView()
        {
            InitializeComponent();
        }

        public void GoToState(string stateName, bool useTransitions = true)
        {
            VisualStateManager.GoToState(this, stateName, useTransitions);
        }
    }
}
