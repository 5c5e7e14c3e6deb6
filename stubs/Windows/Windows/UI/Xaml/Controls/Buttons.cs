// Stand-in for Windows.UI.Xaml.Controls' buttons, app bars, icons, sliders, switches and progress bars:
// plain objects holding their values; Click/ValueChanged are raised by code that sets them (no input). A
// command bar is the parent of its buttons.
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using Windows.UI.Xaml.Controls.Primitives;

namespace Windows.UI.Xaml.Controls
{
    /// <summary>
    /// Only two of the platform's many symbols are defined here.
    /// </summary>
    public enum Symbol { Accept = 0xE10B, Cancel = 0xE10A }

    public interface ICommandBarElement
    {
    }

    public class IconElement : FrameworkElement
    {
    }

    public sealed class SymbolIcon : IconElement
    {
        public SymbolIcon(Symbol symbol) { Symbol = symbol; }

        public Symbol Symbol { get; set; }
    }

    public class Button : ButtonBase
    {
    }

    public class AppBarButton : Button, ICommandBarElement
    {
        public IconElement Icon { get; set; }
        public string Label { get; set; }
    }

    public class AppBar : ContentControl
    {
    }

    public class CommandBar : AppBar
    {
        public CommandBar()
        {
            PrimaryCommands.CollectionChanged += OnCommandsChanged;
            SecondaryCommands.CollectionChanged += OnCommandsChanged;
        }

        public ObservableCollection<ICommandBarElement> PrimaryCommands { get; } = new ObservableCollection<ICommandBarElement>();
        public ObservableCollection<ICommandBarElement> SecondaryCommands { get; } = new ObservableCollection<ICommandBarElement>();

        /// <summary>The bar is its buttons' parent, so a collapsed bar hides them.</summary>
        void OnCommandsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            foreach (var command in (e.NewItems ?? new object[0]).OfType<UIElement>())
                AddChild(command);
        }
    }

    public class Slider : RangeBase
    {
        public double StepFrequency { get; set; } = 1;
        public object Header { get; set; }
    }

    /// <summary>Shows a value; no finger sets it.</summary>
    public class ProgressBar : RangeBase
    {
    }

    public class ToggleSwitch : Control
    {
        public object Header { get; set; }

        public static readonly DependencyProperty IsOnProperty =
            DependencyProperty.Register("IsOn", typeof(bool), typeof(ToggleSwitch), new PropertyMetadata(false));

        /// <summary>
        /// Changing IsOn raises no Toggled event here, unlike the platform's ToggleSwitch, which
        /// raises Toggled on each change.
        /// </summary>
        public bool IsOn
        {
            get { return (bool)GetValue(IsOnProperty); }
            set { SetValue(IsOnProperty, value); }
        }
    }
}

namespace Windows.UI.Xaml.Controls.Primitives
{
    public delegate void RangeBaseValueChangedEventHandler(object sender, RangeBaseValueChangedEventArgs e);

    public sealed class RangeBaseValueChangedEventArgs : RoutedEventArgs
    {
        internal RangeBaseValueChangedEventArgs(double oldValue, double newValue)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        public double OldValue { get; }
        public double NewValue { get; }
    }

    public class ButtonBase : ContentControl
    {
        public event RoutedEventHandler Click;

        /// <summary>Stand-in hook: the user taps the button.</summary>
        public void PerformClick()
        {
            if (IsReachable)
                Click?.Invoke(this, new RoutedEventArgs { OriginalSource = this });
        }
    }

    public class RangeBase : Control
    {
        double _value;

        public event RangeBaseValueChangedEventHandler ValueChanged;

        public double Minimum { get; set; }
        public double Maximum { get; set; } = 100;

        /// <summary>Kept within Minimum..Maximum; a change raises ValueChanged.</summary>
        public double Value
        {
            get { return _value; }
            set
            {
                var old = _value;
                _value = Math.Max(Minimum, Math.Min(Maximum, value));
                if (old != _value)
                    ValueChanged?.Invoke(this, new RangeBaseValueChangedEventArgs(old, _value));
            }
        }
    }
}
