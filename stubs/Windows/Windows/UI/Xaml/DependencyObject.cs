// Stand-in for Windows.UI.Xaml's dependency property system: values kept per object in a dictionary.
using System;
using System.Collections.Generic;
using Windows.UI.Core;

namespace Windows.UI.Xaml
{
    public delegate void PropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e);

    public class PropertyMetadata
    {
        public PropertyMetadata(object defaultValue) : this(defaultValue, null) { }

        public PropertyMetadata(object defaultValue, PropertyChangedCallback propertyChangedCallback)
        {
            DefaultValue = defaultValue;
            PropertyChangedCallback = propertyChangedCallback;
        }

        public object DefaultValue { get; }
        public PropertyChangedCallback PropertyChangedCallback { get; }
    }

    public sealed class DependencyPropertyChangedEventArgs
    {
        internal DependencyPropertyChangedEventArgs(DependencyProperty property, object oldValue, object newValue)
        {
            Property = property;
            OldValue = oldValue;
            NewValue = newValue;
        }

        public DependencyProperty Property { get; }
        public object OldValue { get; }
        public object NewValue { get; }
    }

    public sealed class DependencyProperty
    {
        public static readonly object UnsetValue = new object();

        DependencyProperty(Type propertyType, PropertyMetadata metadata)
        {
            var value = metadata?.DefaultValue;
            if (value == null && propertyType.IsValueType)
                value = Activator.CreateInstance(propertyType);
            Metadata = new PropertyMetadata(value, metadata?.PropertyChangedCallback);
        }

        internal PropertyMetadata Metadata { get; }

        public static DependencyProperty Register(string name, Type propertyType, Type ownerType, PropertyMetadata typeMetadata)
        {
            // The name and owner type are ignored; only the default value and the callback are
            // kept.
            return new DependencyProperty(propertyType, typeMetadata);
        }

        public static DependencyProperty RegisterAttached(string name, Type propertyType, Type ownerType, PropertyMetadata defaultMetadata)
        {
            return new DependencyProperty(propertyType, defaultMetadata);
        }
    }

    public class DependencyObject
    {
        readonly Dictionary<DependencyProperty, object> _values = new Dictionary<DependencyProperty, object>();
        Dictionary<DependencyProperty, List<Action<DependencyObject, DependencyProperty>>> _callbacks;

        /// <summary>
        /// This is the current window's dispatcher at each read, unlike UWP, which gives the
        /// dispatcher of the thread that created the object.
        /// </summary>
        public CoreDispatcher Dispatcher => Window.Current.Dispatcher;

        public object GetValue(DependencyProperty dp)
        {
            object value;
            return _values.TryGetValue(dp, out value) ? value : dp.Metadata.DefaultValue;
        }

        public object ReadLocalValue(DependencyProperty dp)
        {
            object value;
            return _values.TryGetValue(dp, out value) ? value : DependencyProperty.UnsetValue;
        }

        public void SetValue(DependencyProperty dp, object value)
        {
            var old = GetValue(dp);
            _values[dp] = value;
            Changed(dp, old, value);
        }

        /// <summary>Calls back after each change of the property's value on this object.</summary>
        public long RegisterPropertyChangedCallback(DependencyProperty dp, Action<DependencyObject, DependencyProperty> callback)
        {
            _callbacks = _callbacks ?? new Dictionary<DependencyProperty, List<Action<DependencyObject, DependencyProperty>>>();
            List<Action<DependencyObject, DependencyProperty>> list;
            if (!_callbacks.TryGetValue(dp, out list))
                _callbacks[dp] = list = new List<Action<DependencyObject, DependencyProperty>>();
            list.Add(callback);
            return list.Count;
        }

        void Changed(DependencyProperty dp, object old, object value)
        {
            if (Equals(old, value))
                return;
            dp.Metadata.PropertyChangedCallback?.Invoke(this, new DependencyPropertyChangedEventArgs(dp, old, value));
            OnPropertyChanged(dp, old, value);
            List<Action<DependencyObject, DependencyProperty>> list;
            if (_callbacks != null && _callbacks.TryGetValue(dp, out list))
                foreach (var callback in list.ToArray())
                    callback(this, dp);
        }

        internal virtual void OnPropertyChanged(DependencyProperty dp, object oldValue, object newValue) { }
    }
}
