using System;
using Windows.UI.Xaml.Controls;

namespace Dalnolia.Phone.Common.UI.Controls
{
    /// <summary>
    /// A slider whose thumb (Value, between Minimum and Maximum) marks where a clip is split.
    /// </summary>
    public class SplitSlider : Control
    {
        private double _value;

        public double Minimum { get; set; }

        public double Maximum { get; set; }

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
