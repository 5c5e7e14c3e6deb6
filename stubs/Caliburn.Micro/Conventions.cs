// Stand-in for Caliburn.Micro's name conventions beyond texts: a Button named like a model's method
// calls it (enabled by its Can<Name> property), a TextBox, Slider or ToggleSwitch named like a string,
// double or bool property edits it both ways, a Panel named like a bool property shows while it is true,
// an Image named like an image property shows it, a ContentControl named like a child model shows its view,
// and an ItemsControl named like a collection shows it as the property changes (a Selector also selects
// Selected<singular>), each item in the view located for it unless the list has its own template
// or a DisplayMemberPath or its items are values or strings (Caliburn's default item template).
// The attached cal:View.Model makes a ContentControl show the model's view, as that template does.
using System;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Media;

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
                // A panel named like a bool property shows while it is true (Caliburn's Visibility convention).
                var panel = named as Panel;
                if (panel != null && property.PropertyType == typeof(bool))
                    OnChange(viewModel, property.Name, () => panel.Visibility = (bool)property.GetValue(viewModel) ? Visibility.Visible : Visibility.Collapsed);
                // An Image named like a property shows it as its Source (Caliburn's Image convention).
                var image = named as Image;
                if (image != null && typeof(ImageSource).IsAssignableFrom(property.PropertyType))
                    OnChange(viewModel, property.Name, () => image.Source = (ImageSource)property.GetValue(viewModel));
                var content = named as ContentControl;
                if (content != null && !(content is ButtonBase) && property.GetValue(viewModel) is IViewAware)
                    OnChange(viewModel, property.Name, () => content.Content = ViewFor(property.GetValue(viewModel)));
                var items = named as ItemsControl;
                if (items == null || !typeof(IEnumerable).IsAssignableFrom(property.PropertyType))
                    continue;
                // Caliburn's default item template: each item shows the view located for it, bound to it; not for
                // items of a value type or strings.
                var itemType = property.PropertyType.GenericTypeArguments.FirstOrDefault();
                if (items.ItemTemplate == null && items.ItemTemplateSelector == null && string.IsNullOrEmpty(items.DisplayMemberPath)
                    && !(itemType != null && (itemType.IsValueType || itemType == typeof(string))))
                    items.ItemTemplate = new DataTemplate(() =>
                    {
                        var item = new ContentControl();
                        item.RegisterPropertyChangedCallback(FrameworkElement.DataContextProperty, (d, p) => item.Content = ViewFor(item.DataContext));
                        return item;
                    });
                OnChange(viewModel, property.Name, () => items.ItemsSource = property.GetValue(viewModel));
                // The selection goes to the model's Selected<singular> property (Effects: SelectedEffect).
                var selector = items as Selector;
                var singular = property.Name.EndsWith("ies") ? property.Name.Substring(0, property.Name.Length - 3) + "y" : property.Name.TrimEnd('s');
                var selected = selector == null ? null : type.GetProperty("Selected" + singular);
                if (selected != null)
                    TwoWay(viewModel, selected, () => selector.SelectedItem, v => selector.SelectedItem = v, h => selector.SelectionChanged += (s, e) => { if (selector.SelectedItem != null) h(); });
            }
        }

        /// <summary>The model's view: the one it is attached to, else a new one that ViewLocator finds, bound to it.</summary>
        internal static UIElement ViewFor(object model)
        {
            var view = (model as IViewAware)?.GetView() as UIElement;
            if (view != null)
                return view;
            view = ViewLocator.LocateForModel(model, null, null);
            ViewModelBinder.Bind(model, view, null);
            return view;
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

    /// <summary>cal:View.Model: the content control shows the view located for the model, bound to it (none for null).</summary>
    public static class View
    {
        public static void SetModel(DependencyObject d, object value) => ((ContentControl)d).Content = value == null ? null : Conventions.ViewFor(value);
    }
}
