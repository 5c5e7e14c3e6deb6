/*
 * Bootstraps the phone app on Caliburn.Micro. Configure installs extra binding conventions and
 * special message values, then builds the WinRT container and starts the tile and analytics
 * services. Launch shows HubView in the root frame, and PrepareViewFirst attaches navigation and
 * analytics to that frame. File and folder picker continuations come back through OnActivated and
 * are republished on the event aggregator. Back-button presses, window visibility changes and
 * unhandled exceptions are routed to the frame, the current page's view model and analytics.
 * Because the container and analytics fields are assigned in Configure, every later handler relies
 * on Configure having run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices.WindowsRuntime;
using Windows.ApplicationModel.Activation;
using Windows.Phone.UI.Input;
using Windows.UI.Core;
using Windows.UI.Popups;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Input;
using System.Reflection;
using Caliburn.Micro;
using Dalnolia.AppService;
using Dalnolia.Common.Extensions;
using Dalnolia.Common.Storage;
using Dalnolia.Common.UI;
using Dalnolia.Phone.App.Messages;
using Dalnolia.Phone.App.Resources;
using Dalnolia.Phone.App.ViewModels;
using Dalnolia.Phone.App.ViewModels.Capture;
using Dalnolia.Phone.App.ViewModels.Editing;
using Dalnolia.Phone.App.ViewModels.Settings;
using Dalnolia.Phone.App.Views;
using Dalnolia.Phone.AppService;
using Dalnolia.Phone.Common.Storage;
using Dalnolia.Phone.Common.UI;

namespace Dalnolia.Phone.App
{
    public sealed partial class App : CaliburnApplication
    {
        /// <summary>
        /// Created in Configure; GetInstance, GetAllInstances, BuildUp and both picker handlers
        /// resolve through it and need Configure to have run first.
        /// </summary>
        private WinRTContainer _container;
        private IAnalyticsService _analyticsService;
        /// <summary>
        /// True while the error dialog is open, so further unhandled exceptions are logged but do
        /// not open another dialog.
        /// </summary>
        private bool _showingUnhandledException = false;

        public App()
        {
            InitializeComponent();
            // Subscribed in the constructor, so back presses are handled for the whole app
            // lifetime, even before Configure has run.
            Windows.Phone.UI.Input.HardwareButtons.BackPressed += OnHardwareBackButton;
        }

        private void OnHardwareBackButton(object sender, BackPressedEventArgs e)
        {
            // With no frame or no back history, e.Handled stays false and the system's default
            // back behaviour applies.
            if (this.RootFrame == null || !this.RootFrame.CanGoBack)
            {
                return;
            }

            // Handled is set so the system does not also act on the press while the frame
            // navigates back.
            e.Handled = true;
            this.RootFrame.GoBack();
        }

        protected override void PrepareViewFirst(Frame rootFrame)
        {
            base.PrepareViewFirst(rootFrame);

            // The navigation service and analytics are bound to the same frame Caliburn created
            // for the root view.
            _container.RegisterNavigationService(rootFrame, false);
            _analyticsService.RegisterNavigationFrame(rootFrame);
        }

        protected override void Configure()
        {
            // Both calls change static Caliburn state (MessageBinder and ConventionManager), so
            // they happen before any view is bound.
            ConfigureSpecialValues();

            ConfigureCustomConventions();

            _container = new WinRTContainer();
            // Singleton registrations share one instance for the app's lifetime; the PerRequest
            // view models below get a new instance on each resolution.
            _container.Singleton<IEventAggregator, EventAggregator>();

            // Storage
            _container.Singleton<IStorageService, JsonStorageService>();

            // WinRT Services
            _container.Singleton<IWindowManager, WindowManager>();

            // ApplicationService
            _container.Singleton<IResourceService, ResourceService>();

            // AppService
            _container.Singleton<ProjectsService>();
            _container.Singleton<PublishedVideosService>();
            _container.Singleton<PickerService>();
            _container.Singleton<EffectsService>();
            _container.Singleton<TransitionsService>();
            _container.Singleton<CompositionService>();
            _container.Singleton<ColorsService>();
            _container.Singleton<TitlesService>();
            _container.Singleton<SettingsService>();
            _container.Singleton<TilesService>();
            _container.Singleton<IAnalyticsService, AnalyticsService>();
            _container.Singleton<StoreService>();
            _container.Singleton<FontsService>();

            // View Models
            _container.Singleton<ViewModelService>();

            _container.PerRequest<HubViewModel, HubViewModel>();
            _container.PerRequest<AboutViewModel, AboutViewModel>();
            _container.PerRequest<CaptureViewModel, CaptureViewModel>();
            _container.PerRequest<StoryboardViewModel, StoryboardViewModel>();
            _container.PerRequest<PublishViewModel, PublishViewModel>();
            _container.PerRequest<PlayerViewModel, PlayerViewModel>();
            _container.PerRequest<DisplayInfoViewModel, DisplayInfoViewModel>();

            // Phone stuff...
            _container.RegisterSharingService();

            Window.Current.VisibilityChanged += OnWindowVisibilityChanged;

            // Resolving the tile and analytics services here creates and initialises them at
            // startup. The analytics field must be set here because PrepareViewFirst and
            // OnUnhandledException use it.
            var tileService = _container.GetInstance<TilesService>();
            tileService.Initialise();

            _analyticsService = _container.GetInstance<IAnalyticsService>();
            _analyticsService.Initialise();
        }

        private void OnWindowVisibilityChanged(object sender, VisibilityChangedEventArgs e)
        {
            if (this.RootFrame == null)
            {
                return;
            }

            // Only a Page whose DataContext implements IHandleWindowVisibility is told about
            // visibility changes; anything else in the frame is ignored.
            var page = this.RootFrame.Content as Page;
            if (page == null)
            {
                return;
            }

            var vm = page.DataContext as IHandleWindowVisibility;
            if (vm == null)
            {
                return;
            }

            vm.OnWindowVisibilityChanged(e.Visible);
        }

        private static void ConfigureCustomConventions()
        {
            // Custom conventions...
            var baseApplyValueConverter = ConventionManager.ApplyValueConverter;
            // The original convention runs first and these checks run afterwards, so a matching
            // type replaces its converter. For example, TextBlock.Text bound to a TimeSpan
            // property gets DurationFormatConverter, while an int property keeps whatever the base
            // convention chose.
            ConventionManager.ApplyValueConverter = (binding, bindableProperty, property) =>
            {
                baseApplyValueConverter(binding, bindableProperty, property);

                if (bindableProperty == TextBlock.TextProperty && typeof(TimeSpan).IsAssignableFrom(property.PropertyType))
                {
                    binding.Converter = new Converters.DurationFormatConverter();
                }

                if (bindableProperty == TextBlock.TextProperty && typeof(DateTime).IsAssignableFrom(property.PropertyType))
                {
                    binding.Converter = new Converters.RelativeDateTimeConverter();
                }

                if (bindableProperty == TextBlock.TextProperty && typeof(DateTimeOffset).IsAssignableFrom(property.PropertyType))
                {
                    binding.Converter = new Converters.RelativeDateTimeConverter();
                }
            };
        }

        private static void ConfigureSpecialValues()
        {
            // Special Values additional bindings...
            MessageBinder.SpecialValues.Add("$invocationpoint", c => ((TappedRoutedEventArgs)c.EventArgs).GetPosition(Window.Current.Content));
            // Valid only for ItemClick events; the clicked data item is passed as the action
            // argument.
            MessageBinder.SpecialValues.Add("$clickeditem", c => ((ItemClickEventArgs)c.EventArgs).ClickedItem);
        }

        protected override void OnLaunched(LaunchActivatedEventArgs e)
        {
            // If the frame already shows a page, a launch leaves the existing navigation state as
            // it is instead of showing HubView again.
            if (RootFrame != null && RootFrame.Content != null)
            {
                return;
            }

            DisplayRootView<HubView>();
        }

        protected override void OnActivated(IActivatedEventArgs args)
        {
            base.OnActivated(args);

            // Activation kinds other than the two picker continuations are handled only by the
            // base class.
            switch (args.Kind)
            {
                case ActivationKind.PickFileContinuation:
                    OnContinueFileOpenPicker((IFileOpenPickerContinuationEventArgs)args);
                    break;
                case ActivationKind.PickFolderContinuation:
                    OnContinueFolderPicker((IFolderPickerContinuationEventArgs)args);
                    break;
            }
        }

        private void OnContinueFolderPicker(IFolderPickerContinuationEventArgs args)
        {
            // A null folder means the picker returned no folder, so nothing is published.
            if (args.Folder == null)
            {
                return;
            }

            var eventAggregator = _container.GetInstance<IEventAggregator>();
            // The chosen folder is sent on the UI thread together with the ContinuationData
            // carried by the activation.
            eventAggregator.PublishOnUIThread(new FolderPickerCompletedMessage(args.Folder, args.ContinuationData));
        }

        private void OnContinueFileOpenPicker(IFileOpenPickerContinuationEventArgs args)
        {
            // An empty file selection is treated like a cancelled picker, and no message is sent.
            if (args.Files.None())
            {
                return;
            }

            var eventAggregator = _container.GetInstance<IEventAggregator>();
            // The picked files are copied into a list before being placed in the message.
            eventAggregator.PublishOnUIThread(new FileOpenPickerCompletedMessage(args.Files.ToList(), args.ContinuationData));
        }

        protected override async void OnUnhandledException(object sender, Windows.UI.Xaml.UnhandledExceptionEventArgs e)
        {
            // Setting Handled keeps the app running instead of letting the exception end it.
            e.Handled = true;

            // Every exception is logged, including those that arrive while the dialog is already
            // showing.
            _analyticsService.LogLastChanceException(e);

            if (_showingUnhandledException)
            {
                return;
            }

            _showingUnhandledException = true;
            // Because the method is async void, the flag stays true until the user closes the
            // dialog and then resets.
            await new MessageDialog(AppResources.AppUnknownError, AppResources.ApplicationErrorTitle).ShowAsync();
            _showingUnhandledException = false;
        }

        protected override object GetInstance(Type service, string key)
        {
            // Caliburn's service location is handed to the container built in Configure.
            return _container.GetInstance(service, key);
        }

        protected override IEnumerable<object> GetAllInstances(Type service)
        {
            return _container.GetAllInstances(service);
        }
        
        protected override void BuildUp(object instance)
        {
            _container.BuildUp(instance);
        }
    }
}
