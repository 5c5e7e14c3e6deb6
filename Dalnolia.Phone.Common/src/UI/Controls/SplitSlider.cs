using Windows.UI.Xaml.Controls.Primitives;

namespace Dalnolia.Phone.Common.UI.Controls
{
    /// <summary>
    /// A slider whose thumb (Value, between Minimum and Maximum) marks where a clip is split.
    /// </summary>
    public class SplitSlider : RangeBase
    {
    }
}
