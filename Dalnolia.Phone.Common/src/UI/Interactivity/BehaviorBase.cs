/*
 * Binds a behavior to one object of type T and exposes that object through AssociatedObject, which
 * is null before Attach and after Detach. Attach throws ArgumentException for a null object or one
 * of another type. Subclasses hook in through OnAttached and OnDetached.
 */
using System;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Microsoft.Xaml.Interactivity;

namespace Dalnolia.Phone.Common.UI.Interactivity
{
    public abstract class BehaviorBase<T> : DependencyObject, IBehavior where T : DependencyObject
    {
        private T _currentAssociatedObject;

        public void Attach(DependencyObject associatedObject)
        {
            var explicitAssociatedObject = associatedObject as T;

            if (explicitAssociatedObject == null)
            {
                throw new ArgumentException(
                    $"{GetType()} should only be attached to instances of {typeof(T)}", nameof(associatedObject));
            }

            _currentAssociatedObject = explicitAssociatedObject;
            // The field is set before OnAttached runs, so overrides can already use
            // AssociatedObject.
            OnAttached();
        }

        protected virtual void OnAttached()
        {
        }

        public void Detach()
        {
            // OnDetached runs before the field is cleared, so overrides can still reach
            // AssociatedObject to unsubscribe its events.
            OnDetached();
            _currentAssociatedObject = null;
        }

        protected virtual void OnDetached()
        {
        }

        DependencyObject IBehavior.AssociatedObject => _currentAssociatedObject;

        public T AssociatedObject => _currentAssociatedObject;
    }
}
