/*
 * Lets callers move the videos section between visual states by name, animated unless
 * useTransitions is false; a failed switch goes unreported.
 */
using Windows.UI.Xaml;

namespace Dalnolia.Phone.App.Views.Projects
{
    /// <summary>
    /// The hub's published videos section.
    /// </summary>
    public sealed partial class VideosView : IView
    {
        public VideosView()
        {
            InitializeComponent();
        }

        public void GoToState(string stateName, bool useTransitions = true)
        {
            VisualStateManager.GoToState(this, stateName, useTransitions);
        }
    }
}
