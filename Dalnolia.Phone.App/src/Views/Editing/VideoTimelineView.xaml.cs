using System;
using System.Threading.Tasks;
using Windows.UI.Input;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Input;
using Caliburn.Micro;
using Dalnolia.Phone.App.ViewModels.Editing;
using Dalnolia.Phone.Common.UI;

namespace Dalnolia.Phone.App.Views.Editing
{
    public sealed partial class VideoTimelineView : UserControl, IVideoTimelineView
    {
        public VideoTimelineView()
        {
            InitializeComponent();
            Loaded += OnLoaded;
            Unloaded += OnUnloaded;
            Clips.Holding += OnVideoTimelineHolding;
        }

        /// <summary>
        /// Throws if the DataContext is another type; this view assumes it was bound by its own
        /// view model.
        /// </summary>
        private VideoTimelineViewModel ViewModel => (VideoTimelineViewModel) DataContext;

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Register an event handler for ReorderMode changes so I can do some reorder/non-reorder tasks.
            Clips.RegisterDependencyPropertyChanged(() => Clips.ReorderMode, OnReorderModeChanged);
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Runs whenever ReorderMode changes, whether from ToggleReorder or from the list itself,
        /// so the visual state and the view model stay in step.
        /// </summary>
        private void OnReorderModeChanged(DependencyPropertyChangedEventArgs e)
        {
            var disabled = Clips.ReorderMode == ListViewReorderMode.Disabled;

            // Transition between states accordingly
            VisualStateManager.GoToState(this, disabled ? "ReorderDisabled" : "ReorderEnabled", true);

            // Let the VM know that the reordering state has changed.
            ViewModel.ReorderChanged(disabled);
        }

        public void GoToState(string stateName, bool useTransitions = true)
        {
            VisualStateManager.GoToState(this, stateName, useTransitions);
        }

        public void ToggleReorder()
        {
            var disabled = Clips.ReorderMode == ListViewReorderMode.Disabled;
            Clips.ReorderMode = disabled ? ListViewReorderMode.Enabled : ListViewReorderMode.Disabled;
        }

        /// <summary>
        /// async void, so callers cannot await the scroll or observe its exceptions.
        /// </summary>
        public async void ScrollIntoView(object obj)
        {
            if (obj == null)
                return;

            // NOTE - The result of a VTF/ListView scroll can *throw* an ArgumentOutOfRangeException if executed directly within a databinding/property change.  Delaying a tick fixes it.
            await Task.Yield();
            Clips.ScrollIntoView(obj);
        }

        /// <summary>
        /// Visible means the item's left edge or its trimmed right edge falls within the list's
        /// width; items with no realized container are treated as out of view.
        /// </summary>
        public bool IsInView(object obj)
        {
            var element = Clips.ContainerFromItem(obj) as ListViewItem;
            if (element == null)
                return false;

            // The position is relative to the list itself, so the scroll offset counts, and it is
            // compared directly against the list's visible width.
            var elementPosition = element.TransformToVisual(Clips).TransformPoint(new Windows.Foundation.Point());
            // For example, a 300-wide item counts as 225 wide for the right-edge check.
            var realWidth = element.ActualWidth - 75;   // Subtract the Playhead size.
        
            // Check LEFT
            if (elementPosition.X >= 0 && elementPosition.X < Clips.ActualWidth)
                return true;

            //Check RIGHT
            if (elementPosition.X + realWidth >= 0 && elementPosition.X + realWidth < Clips.ActualWidth)
                return true;

            // Else we're way out of view.
            return false;
        }

        private void OnVideoTimelineHolding(object sender, HoldingRoutedEventArgs e)
        {
            // Holding fires again on completion or cancel; reacting only to Started keeps one hold
            // from toggling twice.
            if (e.HoldingState != Windows.UI.Input.HoldingState.Started)
                return;

            ViewModel.ToggleReorder();
        }
    }
}
