using System;
using Windows.UI.Xaml.Controls.Primitives;

namespace Dalnolia.Phone.Common.UI.Controls
{
    /// <summary>
    /// A slider with a lower and an upper thumb marking a range, and a position thumb (Value)
    /// between Minimum and Maximum.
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
                if (value == _lowerValue)
                    return;
                _lowerValue = value;
                RangeChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public double UpperValue
        {
            get { return _upperValue; }
            set
            {
                if (value == _upperValue)
                    return;
                _upperValue = value;
                RangeChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>Raised when the lower or the upper thumb moves.</summary>
        public event EventHandler RangeChanged;
    }
}
