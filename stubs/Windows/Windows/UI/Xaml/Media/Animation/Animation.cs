// Stand-in for Windows.UI.Xaml.Media.Animation: storyboards as plain descriptions of what they change
// (VisualStateManager applies their end values); nothing animates.
using System.Collections.Generic;

namespace Windows.UI.Xaml.Media.Animation
{
    public class Timeline : DependencyObject
    {
        internal string TargetName;
        internal string TargetProperty;
    }

    public sealed class TimelineCollection : List<Timeline>
    {
    }

    public sealed class Storyboard : Timeline
    {
        public TimelineCollection Children { get; } = new TimelineCollection();

        /// <summary>The x:Name of the element the animation changes (Storyboard.TargetName).</summary>
        public static void SetTargetName(Timeline element, string name) { element.TargetName = name; }
        public static string GetTargetName(Timeline element) => element.TargetName;

        /// <summary>The property path the animation changes (Storyboard.TargetProperty).</summary>
        public static void SetTargetProperty(Timeline element, string path) { element.TargetProperty = path; }
        public static string GetTargetProperty(Timeline element) => element.TargetProperty;
    }

    public sealed class DoubleAnimation : Timeline
    {
        public double? To { get; set; }
    }

    public sealed class ObjectAnimationUsingKeyFrames : Timeline
    {
        public List<DiscreteObjectKeyFrame> KeyFrames { get; } = new List<DiscreteObjectKeyFrame>();
    }

    public sealed class DiscreteObjectKeyFrame : DependencyObject
    {
        public object Value { get; set; }
    }

    public sealed class CubicEase : DependencyObject
    {
    }
}
