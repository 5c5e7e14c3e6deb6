// Stand-in for Windows.UI.Xaml's visual states: states are state, not animation. GoToState applies the
// state's storyboard at its end on the named elements (an ObjectAnimationUsingKeyFrames' last key frame
// value, a DoubleAnimation's To) and puts back what the group's previous state set. No transitions.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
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

        /// <summary>What the current state changed, to put back when the group leaves it.</summary>
        internal readonly List<Action> Undo = new List<Action>();
    }

    public class VisualStateManager : DependencyObject
    {
        /// <summary>
        /// Goes to the state of that name in the control's groups (or its content's, where the markup puts them):
        /// the group's previous state is undone, then the state's animations set their final values. False, and
        /// nothing changes, when the control defines no such state.
        /// </summary>
        public static bool GoToState(Control control, string stateName, bool useTransitions)
        {
            var content = (control as UserControl)?.Content as FrameworkElement;
            var groups = GetVisualStateGroups(control).Concat(content == null ? new VisualStateGroup[0] : GetVisualStateGroups(content));
            var group = groups.FirstOrDefault(g => g.States.Any(s => s.Name == stateName));
            if (group == null)
                return false;
            for (var i = group.Undo.Count - 1; i >= 0; i--)
                group.Undo[i]();
            group.Undo.Clear();
            var storyboard = group.States.First(s => s.Name == stateName).Storyboard;
            foreach (var animation in storyboard?.Children ?? new TimelineCollection())
            {
                var keyFrames = (animation as ObjectAnimationUsingKeyFrames)?.KeyFrames;
                var value = keyFrames != null ? keyFrames.LastOrDefault()?.Value : (animation as DoubleAnimation)?.To;
                var target = control.FindName(Storyboard.GetTargetName(animation) ?? "");
                var path = Storyboard.GetTargetProperty(animation) ?? "";
                // "(UIElement.Opacity)" names Opacity; a path through other objects has no stand-in property.
                var property = path.Contains(").") || target == null ? null : target.GetType().GetProperty(path.Trim('(', ')').Split('.').Last());
                if (property == null || value == null)
                    continue;
                var old = property.GetValue(target);
                property.SetValue(target, property.PropertyType.IsEnum
                    ? Enum.Parse(property.PropertyType, value.ToString())
                    : Convert.ChangeType(value, property.PropertyType, CultureInfo.InvariantCulture));
                group.Undo.Add(() => property.SetValue(target, old));
            }
            return true;
        }

        static readonly ConditionalWeakTable<FrameworkElement, IList<VisualStateGroup>> Groups = new ConditionalWeakTable<FrameworkElement, IList<VisualStateGroup>>();

        /// <summary>The element's visual state groups (the XAML's VisualStateManager.VisualStateGroups).</summary>
        public static IList<VisualStateGroup> GetVisualStateGroups(FrameworkElement obj)
        {
            return Groups.GetValue(obj, o => new List<VisualStateGroup>());
        }
    }
}
