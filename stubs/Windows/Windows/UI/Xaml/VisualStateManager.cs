// Stand-in for Windows.UI.Xaml's visual states: GoToState records the state a control went to; the
// states and their storyboards are plain descriptions, nothing animates.
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media.Animation;

namespace Windows.UI.Xaml
{
    public sealed class VisualState : DependencyObject
    {
        public string Name { get; set; }
        public Storyboard Storyboard { get; set; }
    }

    public sealed class VisualTransition : DependencyObject
    {
        public Storyboard Storyboard { get; set; }
    }

    public sealed class VisualStateGroup : DependencyObject
    {
        public string Name { get; set; }
        public IList<VisualState> States { get; } = new List<VisualState>();
        public IList<VisualTransition> Transitions { get; } = new List<VisualTransition>();
    }

    public class VisualStateManager : DependencyObject
    {
        static readonly ConditionalWeakTable<Control, string> States = new ConditionalWeakTable<Control, string>();

        public static bool GoToState(Control control, string stateName, bool useTransitions)
        {
            States.AddOrUpdate(control, stateName);
            return true;
        }

        static readonly ConditionalWeakTable<FrameworkElement, IList<VisualStateGroup>> Groups = new ConditionalWeakTable<FrameworkElement, IList<VisualStateGroup>>();

        /// <summary>The element's visual state groups (the XAML's VisualStateManager.VisualStateGroups).</summary>
        public static IList<VisualStateGroup> GetVisualStateGroups(FrameworkElement obj)
        {
            return Groups.GetValue(obj, o => new List<VisualStateGroup>());
        }

        /// <summary>Stand-in hook for tests: the state the control last went to, or null.</summary>
        public static string GetCurrentState(Control control)
        {
            string state;
            return States.TryGetValue(control, out state) ? state : null;
        }
    }
}
