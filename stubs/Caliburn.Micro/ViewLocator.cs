// Stand-in for Caliburn.Micro's view/view model location by name (ViewModels.X.FooViewModel <->
// Views.X.FooView, in the view model's assembly), binding of a view to its model, and the
// convention hooks: named TextBlocks show the model's property of that name (or path: Project_Name), through the value
// converter ConventionManager.ApplyValueConverter picks.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Data;

namespace Caliburn.Micro
{
    public static class ViewLocator
    {
        public static Type LocateTypeForModelType(Type modelType)
        {
            var name = modelType.FullName.Replace(".ViewModels.", ".Views.");
            if (name.EndsWith("ViewModel"))
                name = name.Substring(0, name.Length - "Model".Length);
            // A model not named as a view model (Effect) has no view.
            return name == modelType.FullName ? null : modelType.Assembly.GetType(name);
        }

        /// <summary>A new view for the model, or a TextBlock telling that none was found.</summary>
        public static UIElement LocateForModel(object model, DependencyObject displayLocation, object context)
        {
            var viewType = LocateTypeForModelType(model.GetType());
            if (viewType == null)
                return new TextBlock { Text = "Cannot find view for " + model.GetType().FullName + "." };
            return (UIElement)Activator.CreateInstance(viewType);
        }
    }

    public static class ViewModelLocator
    {
        public static Type LocateTypeForViewType(Type viewType)
        {
            var name = viewType.FullName.Replace(".Views.", ".ViewModels.");
            if (name.EndsWith("View"))
                name += "Model";
            return viewType.Assembly.GetType(name);
        }
    }

    public static class ViewModelBinder
    {
        /// <summary>Makes the model the view's DataContext, attaches the view to it and applies the conventions.</summary>
        public static void Bind(object viewModel, DependencyObject view, object context)
        {
            var element = view as FrameworkElement;
            if (element != null)
            {
                element.DataContext = viewModel;
                BindTexts(viewModel, element);
                Conventions.Apply(viewModel, element);
            }
            (viewModel as IViewAware)?.AttachView(view, context);
        }

        /// <summary>
        /// Each TextBlock named like a property (or a path through one, Project_Name for Project.Name) shows
        /// it, and again when the model tells that property (or all) changed.
        /// </summary>
        static void BindTexts(object viewModel, FrameworkElement view)
        {
            var bindings = new List<KeyValuePair<string, Action>>();
            foreach (var property in viewModel.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.GetIndexParameters().Length == 0))
            {
                var owner = property;
                BindText(view, property.Name, property, () => owner.GetValue(viewModel), bindings);
                if (property.PropertyType.IsClass && property.PropertyType != typeof(string))
                    foreach (var inner in property.PropertyType.GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.GetIndexParameters().Length == 0))
                        BindText(view, property.Name + "_" + inner.Name, inner, () =>
                        {
                            var value = owner.GetValue(viewModel);
                            return value == null ? null : inner.GetValue(value);
                        }, bindings);
            }
            var notify = viewModel as INotifyPropertyChanged;
            if (notify == null || bindings.Count == 0)
                return;
            notify.PropertyChanged += (s, e) =>
            {
                foreach (var binding in bindings.Where(b => string.IsNullOrEmpty(e.PropertyName) || b.Key == e.PropertyName))
                    binding.Value();
            };
        }

        static void BindText(FrameworkElement view, string name, PropertyInfo property, Func<object> read, List<KeyValuePair<string, Action>> bindings)
        {
            var text = view.FindName(name) as TextBlock;
            if (text == null)
                return;
            var binding = new Binding { Path = new PropertyPath(name) };
            ConventionManager.ApplyValueConverter(binding, TextBlock.TextProperty, property);
            Action update = () =>
            {
                var value = read();
                if (binding.Converter != null)
                    value = binding.Converter.Convert(value, typeof(string), binding.ConverterParameter, "");
                text.Text = value?.ToString() ?? "";
            };
            update();
            bindings.Add(new KeyValuePair<string, Action>(name.Split('_')[0], update));
        }
    }

    public static class ConventionManager
    {
        /// <summary>The conventions' own choice: text is shown as the value's ToString.</summary>
        internal static readonly Action<Binding, DependencyProperty, PropertyInfo> DefaultApplyValueConverter = (binding, bindableProperty, property) => { };

        /// <summary>Picks the converter of a convention binding from the bound property.</summary>
        public static Action<Binding, DependencyProperty, PropertyInfo> ApplyValueConverter = DefaultApplyValueConverter;
    }

    public class ActionExecutionContext
    {
        public object EventArgs { get; set; }
    }

    public static class MessageBinder
    {
        /// <summary>Values that action message parameters such as "$clickeditem" stand for.</summary>
        public static readonly IDictionary<string, Func<ActionExecutionContext, object>> SpecialValues =
            new Dictionary<string, Func<ActionExecutionContext, object>>(StringComparer.OrdinalIgnoreCase);
    }

    static class IoC
    {
        public static Func<Type, string, object> GetInstance = (service, key) => null;
    }
}
