// Stand-in for the runtime half of Windows' XAML loading, compiled into each project that holds .xaml
// (Xaml.targets): what the InitializeComponent() that XamlGenerator.cs writes calls to join the elements,
// apply literal attribute values, one-way {Binding}s, hook the code-behind's event handlers and set the x:Uid strings.
// A {Binding} of an attached property (cal:View.Model="{Binding}") sets it through its owner's Set<Property>.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Windows.ApplicationModel.Resources;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Data;

static class XamlLoader
{
    /// <summary>
    /// Adds the child to the parent: to the named property (or the parent's content property), to the list
    /// that property holds, or, with a key, to the dictionary it holds.
    /// </summary>
    public static void Add(object parent, string property, object child, string key = null)
    {
        var list = parent as IList;
        if (property == null && list == null)
            foreach (var content in new[] { "Children", "Child", "PrimaryCommands", "Content", "Storyboard", "States", "Items", "KeyFrames" })
                if (Property(parent, content) != null) { property = content; break; }
        var info = property == null ? null : Property(parent, property);
        if (key != null)
            ((IDictionary)info.GetValue(parent))[key] = child;
        else if (info != null && info.CanWrite && info.PropertyType.IsInstanceOfType(child))
            info.SetValue(parent, child);
        else if ((list = info?.GetValue(parent) as IList ?? list) != null)
            list.Add(child);
    }

    /// <summary>
    /// An attribute: an event of the element is hooked to the root's method of that name (as the compiler's
    /// Connect does); a property gets the literal converted to its type (text, number, bool, enum). Anything
    /// else is left alone.
    /// </summary>
    public static void Set(object root, object element, string name, string value)
    {
        var evt = element.GetType().GetEvent(name);
        if (evt != null)
        {
            var handler = root.GetType().GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
                .Where(m => m.Name == value)
                .Select(m => Delegate.CreateDelegate(evt.EventHandlerType, root, m, false))
                .FirstOrDefault(d => d != null);
            if (handler == null)
                throw new MissingMethodException(root.GetType().Name, value);
            evt.AddEventHandler(element, handler);
            return;
        }
        var property = Property(element, name);
        if (property == null || !property.CanWrite)
            return;
        var converted = Literal(property.PropertyType, value);
        if (converted != null)
            property.SetValue(element, converted);
    }

    /// <summary>The literal converted to the type (text, number, bool, enum), or null.</summary>
    static object Literal(Type type, string value)
    {
        type = Nullable.GetUnderlyingType(type) ?? type;
        object converted = null;
        double number;
        bool flag;
        if (type == typeof(string) || type == typeof(object))
            converted = value;
        else if (type.IsEnum)
            Enum.TryParse(type, value, out converted);
        else if (type == typeof(bool) && bool.TryParse(value, out flag))
            converted = flag;
        else if ((type == typeof(double) || type == typeof(int)) && double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
            converted = Convert.ChangeType(number, type, CultureInfo.InvariantCulture);
        return converted;
    }

    /// <summary>
    /// {Binding Path, Converter={StaticResource Key}}, one way: the property follows the value at the path (steps
    /// split by '.') from the element's DataContext, through the app's keyed converter, converted to the property's
    /// type as a literal is. It is read again when that DataContext changes and when an object along the path tells
    /// its next step changed; a path that runs into null leaves the property as it is. An attached property is
    /// set through its owner's Set<name>.
    /// </summary>
    public static void Bind(FrameworkElement element, string name, string path, string converterKey, Type owner = null)
    {
        var property = Property(element, name);
        var setter = owner?.GetMethod("Set" + name);
        var type = setter != null ? setter.GetParameters()[1].ParameterType : property.PropertyType;
        var converter = converterKey == null ? null : (IValueConverter)Application.Current.Resources[converterKey];
        var steps = path.Length == 0 ? new string[0] : path.Split('.');
        var listened = new List<KeyValuePair<INotifyPropertyChanged, PropertyChangedEventHandler>>();
        Action update = null;
        update = () =>
        {
            foreach (var source in listened)
                source.Key.PropertyChanged -= source.Value;
            listened.Clear();
            var value = element.DataContext;
            foreach (var step in steps)
            {
                if (value == null)
                    return;
                var notify = value as INotifyPropertyChanged;
                if (notify != null)
                {
                    PropertyChangedEventHandler changed = (s, e) => { if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == step) update(); };
                    notify.PropertyChanged += changed;
                    listened.Add(new KeyValuePair<INotifyPropertyChanged, PropertyChangedEventHandler>(notify, changed));
                }
                value = Property(value, step)?.GetValue(value);
            }
            if (converter != null)
                value = converter.Convert(value, type, null, "");
            if (value != null && !type.IsInstanceOfType(value))
                value = Literal(type, value.ToString());
            if (value == null && type.IsValueType)
                return;
            if (setter != null)
                setter.Invoke(null, new[] { element, value });
            else
                property.SetValue(element, value);
        };
        element.DataContextChanged += (s, e) => update();
        update();
    }

    /// <summary>x:Uid="U": each "U.Property" string of the app's resources is set on that property.</summary>
    public static void Uid(object element, string uid)
    {
        var loader = new ResourceLoader();
        foreach (var property in element.GetType().GetProperties().Where(p => p.CanWrite && (p.PropertyType == typeof(string) || p.PropertyType == typeof(object))))
        {
            var text = loader.GetString(uid + "/" + property.Name);
            if (text.Length > 0)
                property.SetValue(element, text);
        }
    }

    static PropertyInfo Property(object target, string name)
    {
        return target.GetType().GetProperties().FirstOrDefault(p => p.Name == name && p.GetIndexParameters().Length == 0);
    }
}
