// Stand-in for Windows.UI.Xaml.Media.Animation: storyboards as plain descriptions; nothing animates.
using System.Collections.Generic;

namespace Windows.UI.Xaml.Media.Animation
{
    public class Timeline : DependencyObject
    {
    }

    public sealed class TimelineCollection : List<Timeline>
    {
    }

    public sealed class Storyboard : Timeline
    {
        public TimelineCollection Children { get; } = new TimelineCollection();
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
