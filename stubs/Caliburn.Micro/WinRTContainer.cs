// Stand-in for Caliburn.Micro's WinRTContainer (its SimpleContainer): singletons, per-request types
// and instances by service type and key, with constructor injection of registered services.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Windows.UI.Xaml.Controls;

namespace Caliburn.Micro
{
    public class WinRTContainer
    {
        sealed class Entry
        {
            public Type Service;
            public string Key;
            public Func<WinRTContainer, object> Create;
        }

        readonly List<Entry> _entries = new List<Entry>();

        public WinRTContainer()
        {
            RegisterInstance(typeof(WinRTContainer), null, this);
        }

        void RegisterInstance(Type service, string key, object implementation)
        {
            Register(service, key, c => implementation);
        }

        void RegisterPerRequest(Type service, string key, Type implementation)
        {
            Register(service, key, c => c.BuildInstance(implementation));
        }

        void RegisterSingleton(Type service, string key, Type implementation)
        {
            object singleton = null;
            Register(service, key, c => singleton ?? (singleton = c.BuildInstance(implementation)));
        }

        void Register(Type service, string key, Func<WinRTContainer, object> create)
        {
            _entries.Add(new Entry { Service = service, Key = key, Create = create });
        }

        public WinRTContainer Singleton<TImplementation>(string key = null)
        {
            RegisterSingleton(typeof(TImplementation), key, typeof(TImplementation));
            return this;
        }

        public WinRTContainer Singleton<TService, TImplementation>(string key = null) where TImplementation : TService
        {
            RegisterSingleton(typeof(TService), key, typeof(TImplementation));
            return this;
        }

        public WinRTContainer PerRequest<TService, TImplementation>(string key = null) where TImplementation : TService
        {
            RegisterPerRequest(typeof(TService), key, typeof(TImplementation));
            return this;
        }

        /// <summary>The last registration of the service (and key), or null when there is none.</summary>
        public object GetInstance(Type service, string key)
        {
            // A null key matches only unkeyed registrations here, and the last one wins. With a
            // null key, Caliburn.Micro's SimpleContainer falls back to a keyed registration of the
            // service, and it throws when one service and key has several handlers.
            var entry = _entries.LastOrDefault(e => e.Service == service && e.Key == key);
            return entry?.Create(this);
        }

        public T GetInstance<T>(string key = null)
        {
            return (T)GetInstance(typeof(T), key);
        }

        public IEnumerable<object> GetAllInstances(Type service)
        {
            return _entries.Where(e => e.Service == service).Select(e => e.Create(this)).ToList();
        }

        /// <summary>Sets the instance's writable properties whose type is registered and which are still null.</summary>
        public void BuildUp(object instance)
        {
            foreach (var property in instance.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                // Caliburn.Micro's BuildUp injects only readable, writable properties of interface
                // type, ignores their current value and uses the first registration. This stub
                // takes any non-value type, fills only null properties and uses the last
                // registration.
                if (!property.CanWrite || property.GetIndexParameters().Length > 0 || property.PropertyType.IsValueType
                    || !_entries.Any(e => e.Service == property.PropertyType) || property.GetValue(instance) != null)
                    continue;
                property.SetValue(instance, GetInstance(property.PropertyType, null));
            }
        }

        /// <summary>Creates the type through its widest public constructor, resolving each argument.</summary>
        object BuildInstance(Type type)
        {
            var constructor = type.GetConstructors().OrderByDescending(c => c.GetParameters().Length).FirstOrDefault();
            if (constructor == null)
                throw new InvalidOperationException("No public constructor on " + type.FullName + ".");
            var args = constructor.GetParameters().Select(p => GetInstance(p.ParameterType, null)).ToArray();
            try
            {
                return constructor.Invoke(args);
            }
            catch (TargetInvocationException e)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        public INavigationService RegisterNavigationService(Frame rootFrame, bool treatViewAsLoaded = false)
        {
            var navigationService = new FrameAdapter(rootFrame, treatViewAsLoaded);
            RegisterInstance(typeof(INavigationService), null, navigationService);
            return navigationService;
        }

        public ISharingService RegisterSharingService()
        {
            var sharingService = new SharingService();
            RegisterInstance(typeof(ISharingService), null, sharingService);
            return sharingService;
        }
    }
}
