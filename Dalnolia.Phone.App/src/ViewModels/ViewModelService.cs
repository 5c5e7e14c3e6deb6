/*
 * Bundles the navigation, messaging, window, sharing, analytics and application services a view
 * model needs into one object. A view model constructor can then take a single argument and reach
 * each dependency through a read-only property; AboutViewModel, for example, hands it to its
 * ViewModelBase base. The constructor sets every reference once, so all view models given the same
 * instance share the same service objects. The constructor does not check its arguments, so a null
 * argument only shows up when code reads and uses the matching property.
 */
using Caliburn.Micro;
using Dalnolia.AppService;
using Dalnolia.Phone.AppService;
using Dalnolia.Phone.Common.UI;
using IWindowManager = Dalnolia.Phone.Common.UI.IWindowManager;
using ISharingService = Caliburn.Micro.ISharingService;

namespace Dalnolia.Phone.App.ViewModels
{
    /// <summary>
    /// Has no logic of its own: it only stores references and returns them.
    /// </summary>
    public class ViewModelService
    {
        private readonly INavigationService _navigationService;
        private readonly IEventAggregator _eventAggregator;
        /// <summary>
        /// Because of the alias at the top, this field and its property use the
        /// Dalnolia.Phone.Common.UI window manager, not the Caliburn.Micro one.
        /// </summary>
        private readonly IWindowManager _windowManager;
        /// <summary>
        /// The alias at the top binds this name to Caliburn.Micro's ISharingService.
        /// </summary>
        private readonly ISharingService _sharingService;
        private readonly ProjectsService _projectsService;
        private readonly PublishedVideosService _publishedVideosService;
        private readonly PickerService _pickerService;
        private readonly EffectsService _effectsService;
        private readonly TransitionsService _transitionsService;
        private readonly CompositionService _compositionService;
        private readonly ColorsService _colorsService;
        private readonly TitlesService _titlesService;
        private readonly SettingsService _settingsService;
        private readonly TilesService _tilesService;
        private readonly IAnalyticsService _analyticsService;
        private readonly StoreService _storeService;
        private readonly FontsService _fontsService;

        /// <summary>
        /// Each parameter maps one-to-one onto the field and property of the same name. Adding a
        /// service means adding a parameter, a field and a getter together, and updating every
        /// place that constructs this class.
        /// </summary>
        public ViewModelService(
            INavigationService navigationService,
            IEventAggregator eventAggregator,
            IWindowManager windowManager,
            ISharingService sharingService,
            ProjectsService projectsService,
            PublishedVideosService publishedVideosService,
            PickerService pickerService,
            EffectsService effectsService,
            TransitionsService transitionsService,
            CompositionService compositionService,
            ColorsService colorsService,
            TitlesService titlesService,
            SettingsService settingsService,
            TilesService tilesService,
            IAnalyticsService analyticsService,
            StoreService storeService,
            FontsService fontsService)
        {
            // Each line copies a reference without validation, so a null passed in is later
            // returned unchanged by the property.
            _navigationService = navigationService;
            _eventAggregator = eventAggregator;
            _windowManager = windowManager;
            _sharingService = sharingService;
            _projectsService = projectsService;
            _publishedVideosService = publishedVideosService;
            _pickerService = pickerService;
            _effectsService = effectsService;
            _transitionsService = transitionsService;
            _compositionService = compositionService;
            _colorsService = colorsService;
            _titlesService = titlesService;
            _settingsService = settingsService;
            _tilesService = tilesService;
            _analyticsService = analyticsService;
            _storeService = storeService;
            _fontsService = fontsService;
        }

        /// <summary>
        /// Each property has only a getter over a readonly field, so callers cannot replace a
        /// service after construction.
        /// </summary>
        public INavigationService NavigationService
        {
            get { return _navigationService; }
        }

        public IEventAggregator EventAggregator
        {
            get { return _eventAggregator; }
        }

        public IWindowManager WindowManager
        {
            get { return _windowManager; }
        }

        public ISharingService SharingService
        {
            get { return _sharingService; }
        }

        public ProjectsService ProjectsService
        {
            get { return _projectsService; }
        }

        public PublishedVideosService PublishedVideosService
        {
            get { return _publishedVideosService; }
        }

        public PickerService PickerService
        {
            get { return _pickerService; }
        }

        public EffectsService EffectsService
        {
            get { return _effectsService; }
        }

        public TransitionsService TransitionsService
        {
            get { return _transitionsService; }
        }

        public CompositionService CompositionService
        {
            get { return _compositionService; }
        }

        public ColorsService ColorsService
        {
            get { return _colorsService; }
        }

        public TitlesService TitlesService
        {
            get { return _titlesService; }
        }

        public SettingsService SettingsService
        {
            get { return _settingsService; }
        }

        public TilesService TilesService
        {
            get { return _tilesService; }
        }

        /// <summary>
        /// Exposed as the IAnalyticsService interface, while most application services here are
        /// concrete classes, so callers can use only that interface's members.
        /// </summary>
        public IAnalyticsService AnalyticsService
        {
            get { return _analyticsService; }
        }

        public StoreService StoreService
        {
            get { return _storeService; }
        }

        public FontsService FontsService
        {
            get { return _fontsService; }
        }
    }
}
