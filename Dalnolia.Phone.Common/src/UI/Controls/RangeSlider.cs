using System;
using Windows.UI.Xaml.Controls.Primitives;

namespace Dalnolia.Phone.Common.UI.Controls
{
    /// <summary>
    /// A slider with a lower and an upper thumb marking a range, and a position thumb (Value)
    /// between Minimum and Maximum. The thumbs stay within Minimum and Maximum, and a thumb moved
    /// past the other takes it along.
    /// </summary>
    public class RangeSlider : RangeBase
    {
        private double _lowerValue;
        private double _upperValue;

        public double LowerValue
        {
            get { return _lowerValue; }
            set
            {
                value = Math.Max(Minimum, Math.Min(Maximum, value));
                if (value == _lowerValue)
                    return;
                _lowerValue = value;
                _upperValue = Math.Max(_upperValue, value);
                RangeChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public double UpperValue
        {
            get { return _upperValue; }
            set
            {
                value = Math.Max(Minimum, Math.Min(Maximum, value));
                if (value == _upperValue)
                    return;
                _upperValue = value;
                _lowerValue = Math.Min(_lowerValue, value);
                RangeChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>Raised when the lower or the upper thumb moves.</summary>
        public event EventHandler RangeChanged;
    }
}
