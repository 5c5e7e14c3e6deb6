// Stand-in for Caliburn.Micro's view-aware screens: attached views, synchronous activation, and
// ConductWith to tie a child's activation to its parent's.
using System;
using System.Collections.Generic;
using Windows.UI.Xaml;

namespace Caliburn.Micro
{
    public interface IViewAware
    {
        void AttachView(object view, object context = null);
        object GetView(object context = null);
    }

    public interface IActivate
    {
        bool IsActive { get; }
        void Activate();
        event EventHandler Activated;
    }

    public interface IDeactivate
    {
        void Deactivate(bool close);
        event EventHandler<DeactivationEventArgs> Deactivated;
    }

    public class DeactivationEventArgs : EventArgs
    {
        public bool WasClosed { get; set; }
    }

    public class ViewAware : PropertyChangedBase, IViewAware
    {
        static readonly object DefaultContext = new object();
        readonly Dictionary<object, object> _views = new Dictionary<object, object>();

        public virtual void AttachView(object view, object context = null)
        {
            // Unlike Caliburn.Micro, this stub calls no OnViewAttached and raises no ViewAttached
            // event; it only stores the view and waits for Loaded.
            _views[context ?? DefaultContext] = view;
            var element = view as FrameworkElement;
            if (element != null)
            {
                RoutedEventHandler loaded = null;
                loaded = (s, e) =>
                {
                    element.Loaded -= loaded;
                    OnViewLoaded(view);
                };
                element.Loaded += loaded;
            }
        }

        public virtual object GetView(object context = null)
        {
            object view;
            return _views.TryGetValue(context ?? DefaultContext, out view) ? view : null;
        }

        protected virtual void OnViewLoaded(object view) { }

        internal void ViewLoaded(object view) => OnViewLoaded(view);
    }

    public class Screen : ViewAware, IActivate, IDeactivate
    {
        string _displayName;
        bool _isActive;

        public Screen()
        {
            _displayName = GetType().FullName;
        }

        public event EventHandler Activated;
        public event EventHandler<DeactivationEventArgs> Deactivated;

        public virtual string DisplayName
        {
            get { return _displayName; }
            set { _displayName = value; NotifyOfPropertyChange(); }
        }

        public bool IsActive
        {
            get { return _isActive; }
            private set { _isActive = value; NotifyOfPropertyChange(); }
        }

        public bool IsInitialized { get; private set; }

        void IActivate.Activate()
        {
            if (IsActive)
                return;
            if (!IsInitialized)
            {
                IsInitialized = true;
                OnInitialize();
            }
            IsActive = true;
            OnActivate();
            // Here Activated is a plain EventHandler with EventArgs.Empty, whereas Caliburn.Micro
            // passes ActivationEventArgs telling whether this activation initialized the screen.
            Activated?.Invoke(this, EventArgs.Empty);
        }

        void IDeactivate.Deactivate(bool close)
        {
            if (!IsActive && !(IsInitialized && close))
                return;
            IsActive = false;
            OnDeactivate(close);
            Deactivated?.Invoke(this, new DeactivationEventArgs { WasClosed = close });
        }

        protected virtual void OnInitialize() { }

        protected virtual void OnActivate() { }

        protected virtual void OnDeactivate(bool close) { }
    }

    public static class ScreenExtensions
    {
        /// <summary>Activates and deactivates the child whenever the parent is.</summary>
        public static void ConductWith<TChild, TParent>(this TChild child, TParent parent)
            where TChild : IActivate, IDeactivate
            where TParent : IActivate, IDeactivate
        {
            // These handlers hold the child strongly. Caliburn.Micro's ConductWith holds it
            // through a WeakReference and removes the handler once the child has been collected.
            parent.Activated += (s, e) => child.Activate();
            parent.Deactivated += (s, e) => child.Deactivate(e.WasClosed);
        }
    }
}
