// Stand-in for the runtime half of Windows' XAML loading, compiled into each project that holds .xaml
// (Xaml.targets): what the InitializeComponent() that XamlGenerator.cs writes calls to join the elements,
// apply literal attribute values, hook the code-behind's event handlers and set the x:Uid strings.
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Windows.ApplicationModel.Resources;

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
        var type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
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
        if (converted != null)
            property.SetValue(element, converted);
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
