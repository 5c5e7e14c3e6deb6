using System;
using System.Linq.Expressions;
using System.Reflection;
using Windows.UI.Xaml;

namespace Dalnolia.Phone.Common.UI
{
    public static class DependencyPropertyExtensions
    {
        /// <summary>
        /// Calls back after each change of the dependency property the expression names (the
        /// public static field "NameProperty" of the property's declaring type or its bases).
        /// </summary>
        public static void RegisterDependencyPropertyChanged<T>(this DependencyObject target, Expression<Func<T>> property, Action<DependencyPropertyChangedEventArgs> changed)
        {
            var member = ((MemberExpression)property.Body).Member;
            var field = member.DeclaringType.GetField(member.Name + "Property", BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy);
            var dp = (DependencyProperty)field.GetValue(null);
            // A listening attached property mirrors the value, so its callback gets the change's args.
            var armed = false;
            var listener = DependencyProperty.RegisterAttached(member.Name + "Listener", typeof(object), typeof(DependencyPropertyExtensions),
                new PropertyMetadata(null, (d, e) => { if (armed) changed(e); }));
            target.SetValue(listener, target.GetValue(dp));
            armed = true;
            target.RegisterPropertyChangedCallback(dp, (d, p) => d.SetValue(listener, d.GetValue(p)));
        }
    }
}
