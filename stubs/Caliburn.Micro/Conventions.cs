// Stand-in for Caliburn.Micro's name conventions beyond texts: a Button named like a model's method
// calls it (enabled by its Can<Name> property), a TextBox, Slider or ToggleSwitch named like a string,
// double or bool property edits it both ways, a ContentControl named like a child model shows its view,
// and an ItemsControl named like a collection shows it (a Selector also selects Selected<singular>),
// each IViewAware item bound to its own view (Caliburn's default item template).
using System;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;

namespace Caliburn.Micro
{
    static class Conventions
    {
        public static void Apply(object viewModel, FrameworkElement view)
        {
            var type = viewModel.GetType();
            foreach (var method in type.GetMethods(BindingFlags.Public | BindingFlags.Instance).Where(m => m.GetParameters().Length == 0 && !m.IsSpecialName))
            {
                var button = view.FindName(method.Name) as ButtonBase;
                if (button == null)
                    continue;
                button.Click += (s, e) => method.Invoke(viewModel, null);
                var guard = type.GetProperty("Can" + method.Name);
                if (guard != null)
                    OnChange(viewModel, guard.Name, () => button.IsEnabled = (bool)guard.GetValue(viewModel));
            }
            foreach (var property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.GetIndexParameters().Length == 0))
            {
                var named = view.FindName(property.Name);
                var text = named as TextBox;
                if (text != null && property.PropertyType == typeof(string))
                {
                    OnChange(viewModel, property.Name, () => text.Text = (string)property.GetValue(viewModel) ?? "");
                    if (property.CanWrite)
                        text.RegisterPropertyChangedCallback(TextBox.TextProperty, (d, p) => property.SetValue(viewModel, text.Text));
                }
                var range = named as RangeBase;
                if (range != null && property.PropertyType == typeof(double))
                    TwoWay(viewModel, property, () => range.Value, v => range.Value = (double)v, h => range.ValueChanged += (s, e) => h());
                var toggle = named as ToggleSwitch;
                if (toggle != null && property.PropertyType == typeof(bool))
                    TwoWay(viewModel, property, () => toggle.IsOn, v => toggle.IsOn = (bool)v, h => toggle.RegisterPropertyChangedCallback(ToggleSwitch.IsOnProperty, (d, p) => h()));
                var content = named as ContentControl;
                if (content != null && !(content is ButtonBase) && property.GetValue(viewModel) is IViewAware)
                    OnChange(viewModel, property.Name, () => content.Content = BindItemViews(new[] { property.GetValue(viewModel) }));
                var items = named as ItemsControl;
                var source = items == null ? null : property.GetValue(viewModel) as IEnumerable;
                if (source == null)
                    continue;
                items.ItemsSource = source;
                BindItemViews(source);
                var changed = source as INotifyCollectionChanged;
                if (changed != null)
                    changed.CollectionChanged += (s, e) => BindItemViews(e.NewItems ?? source);
                // The selection goes to the model's Selected<singular> property (Effects: SelectedEffect).
                var selector = items as Selector;
                var selected = selector == null ? null : type.GetProperty("Selected" + property.Name.TrimEnd('s'));
                if (selected != null)
                    TwoWay(viewModel, selected, () => selector.SelectedItem, v => selector.SelectedItem = v, h => selector.SelectionChanged += (s, e) => { if (selector.SelectedItem != null) h(); });
            }
        }

        /// <summary>Binds each IViewAware item without a view to a new view; returns the last item's view.</summary>
        static object BindItemViews(IEnumerable items)
        {
            foreach (var item in items.OfType<IViewAware>().Where(i => i.GetView() == null).ToList())
            {
                var viewType = ViewLocator.LocateTypeForModelType(item.GetType());
                if (viewType != null)
                    ViewModelBinder.Bind(item, (DependencyObject)Activator.CreateInstance(viewType), null);
            }
            return items.OfType<IViewAware>().Select(i => i.GetView()).LastOrDefault();
        }

        /// <summary>The control shows the property and writes the user's changes back (not its own updates).</summary>
        static void TwoWay(object viewModel, PropertyInfo property, Func<object> read, Action<object> write, Action<System.Action> onUserChange)
        {
            var updating = false;
            OnChange(viewModel, property.Name, () =>
            {
                updating = true;
                write(property.GetValue(viewModel));
                updating = false;
            });
            if (property.CanWrite)
                onUserChange(() =>
                {
                    if (!updating)
                        property.SetValue(viewModel, read());
                });
        }

        /// <summary>Runs the update now and whenever the model tells the property (or all) changed.</summary>
        static void OnChange(object viewModel, string propertyName, System.Action update)
        {
            update();
            var notify = viewModel as INotifyPropertyChanged;
            if (notify != null)
                notify.PropertyChanged += (s, e) =>
                {
                    if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == propertyName)
                        update();
                };
        }
    }
}
