using System;
using Windows.UI.Xaml.Controls;

namespace Dalnolia.Phone.Common.UI.Controls
{
    /// <summary>
    /// A slider with a lower and an upper thumb marking a range, and a position thumb (Value)
    /// between Minimum and Maximum.
    /// </summary>
    public class RangeSlider : Control
    {
        private double _value;

        public double Minimum { get; set; }

        public double Maximum { get; set; }

        public double LowerValue { get; set; }

        public double UpperValue { get; set; }

        public double Value
        {
            get { return _value; }
            set
            {
                if (value == _value)
                    return;
                _value = value;
                ValueChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public event EventHandler ValueChanged;
    }
}
