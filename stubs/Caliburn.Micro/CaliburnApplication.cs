// Stand-in for Caliburn.Micro's CaliburnApplication: starts the framework once (Configure, IoC hooks,
// unhandled exceptions), creates the root Frame and shows the first view in the window.
using System;
using System.Collections.Generic;
using Windows.ApplicationModel.Activation;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace Caliburn.Micro
{
    public class CaliburnApplication : Application
    {
        bool _initialized;

        protected Frame RootFrame { get; private set; }

        /// <summary>Starts the framework once: static conventions afresh, the app's Configure, IoC from its overrides.</summary>
        protected void Initialize()
        {
            if (_initialized)
                return;
            _initialized = true;
            MessageBinder.SpecialValues.Clear();
            ConventionManager.ApplyValueConverter = ConventionManager.DefaultApplyValueConverter;
            IoC.GetInstance = GetInstance;
            UnhandledException += OnUnhandledException;
            Configure();
        }

        protected virtual void Configure() { }

        protected virtual object GetInstance(Type service, string key)
        {
            return Activator.CreateInstance(service);
        }

        protected virtual IEnumerable<object> GetAllInstances(Type service)
        {
            return new[] { Activator.CreateInstance(service) };
        }

        protected virtual void BuildUp(object instance) { }

        protected virtual void OnUnhandledException(object sender, Windows.UI.Xaml.UnhandledExceptionEventArgs e) { }

        protected override void OnActivated(IActivatedEventArgs args)
        {
            Initialize();
        }

        protected virtual void PrepareViewFirst(Frame rootFrame) { }

        protected void PrepareViewFirst()
        {
            if (RootFrame != null)
                return;
            RootFrame = new Frame();
            PrepareViewFirst(RootFrame);
        }

        protected void DisplayRootView<T>(object parameter = null)
        {
            DisplayRootView(typeof(T), parameter);
        }

        /// <summary>Navigates the root frame to the view and shows the frame in the window.</summary>
        protected void DisplayRootView(Type viewType, object parameter = null)
        {
            Initialize();
            PrepareViewFirst();
            RootFrame.Navigate(viewType, parameter);
            if (Window.Current.Content == null)
                Window.Current.Content = RootFrame;
            Window.Current.Activate();
        }
    }
}
