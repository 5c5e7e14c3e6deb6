/*
 * Runs a video capture screen: it finds the front and back cameras, opens a MediaCapture on the
 * chosen one, restores that camera's saved resolution and the saved white-balance preset, and
 * starts a live preview with the selected effect. ToggleRecord switches between recording a shot
 * to a file in the Pictures library and stopping it, which adds the shot to RecordedVideos and
 * shows it for playback. Accept either hands all shots to a new project or inserts them into an
 * existing project's composition at InsertionIndex. The hardware is opened on activation or when
 * the window becomes visible, and closed on deactivation or when it is hidden. _mediaCapture,
 * _hasPreviewStarted, _busy and IsCameraReady are the state these paths share, and the view is
 * driven through ICaptureView.
 */
using Caliburn.Micro;
using Dalnolia.Common.Extensions;
using Dalnolia.Common.UI;
using Dalnolia.Model;
using Dalnolia.Phone.App.Resources;
using Dalnolia.Phone.App.ViewModels.Editing;
using Dalnolia.Phone.App.ViewModels.Projects;
using Dalnolia.Phone.App.Views.Capture;
using Dalnolia.Phone.AppService;
using Dalnolia.Phone.Common.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Windows.Devices.Enumeration;
using Windows.Media.Capture;
using Windows.Phone.UI.Input;
using Windows.UI.Xaml;

namespace Dalnolia.Phone.App.ViewModels.Capture
{
    /// <summary>
    /// Screen mode: Setup shows the live preview, Capturing means a recording is running, and
    /// Preview plays back a finished shot; each change is pushed to the view by
    /// OnCurrentStateChanged.
    /// </summary>
    public enum CaptureState
    {
        Setup,
        Capturing,
        Preview
    }

    /// <summary>
    /// Which overlay panel is open; ViewEffects and ViewSettings toggle between None and their own
    /// value.
    /// </summary>
    public enum OverlayState
    {
        None,
        SelectEffect,
        ChangeSettings
    }

    public class CaptureViewModel : ViewModelBase, IHandleWindowVisibility
    {
        #region Class members
        /// <summary>
        /// Null while the hardware is closed; OpenHardwareAsnyc returns early when it is set, so it
        /// also serves as the "hardware is open" flag.
        /// </summary>
        private MediaCapture _mediaCapture;

        /// <summary>
        /// Set by DiscoverHardwareAsync and stays null when no enabled front-panel device exists.
        /// </summary>
        private DeviceInformation _frontVideoDevice;

        private DeviceInformation _backVideoDevice;

        /// <summary>
        /// Compared by reference with _backVideoDevice to decide IsBackCamera, which selects the
        /// per-camera resolution setting.
        /// </summary>
        private DeviceInformation _currentVideoDevice;

        /// <summary>
        /// Wall-clock start of the running shot; each timer tick sets CurrentDuration to now minus
        /// this value.
        /// </summary>
        private DateTimeOffset _recordStart;

        /// <summary>
        /// Ticks every 500 ms, so CurrentDuration advances in half-second steps, and a stopped
        /// shot's Length is the value from the last tick.
        /// </summary>
        private readonly DispatcherTimer _recordTimer;

        /// <summary>
        /// True only inside LoadEffects, so setting the initial effect neither opens the effect
        /// overlay nor touches the not-yet-open camera.
        /// </summary>
        private bool _isLoadingEffects;

        /// <summary>
        /// Whether StartPreviewAsync has run on the current capture; StopCaptureAsync stops the
        /// preview for playback, and StartCaptureAsync and Retake restart it when this is false.
        /// </summary>
        private bool _hasPreviewStarted;

        /// <summary>
        /// The shot being recorded or the last one stopped; its file lets OnWindowVisibilityChanged
        /// restore the playback after the app returns.
        /// </summary>
        private RecordedVideo _currentCapture;

        /// <summary>
        /// Set for the whole of ToggleRecord, so a second press from the hardware button or the UI
        /// is ignored and the visibility handler does not stop a recording that is already being
        /// started or stopped.
        /// </summary>
        private bool _busy;

        /// <summary>
        /// Both preview formats are computed by CalculatePreviewResolutions; an effect preview uses
        /// the widest format at most 800 pixels wide, and a plain preview uses the largest.
        /// </summary>
        private Windows.Media.MediaProperties.VideoEncodingProperties _effectPreviewResolution;

        private Windows.Media.MediaProperties.VideoEncodingProperties _noEffectPreviewResolution;
        #endregion

        #region Constructor
        /// <summary>
        /// The four collections are created once here and later only cleared and refilled, so
        /// bindings keep pointing at the same instances.
        /// </summary>
        public CaptureViewModel(ViewModelService viewModelService)
            : base(viewModelService)
        {
            CurrentDuration = TimeSpan.Zero;

            _recordTimer = new DispatcherTimer();
            _recordTimer.Interval = TimeSpan.FromMilliseconds(500);
            _recordTimer.Tick += (s, e) => CurrentDuration = DateTimeOffset.Now - _recordStart;

            Effects = new BindableCollection<Effect>();
            RecordedVideos = new BindableCollection<RecordedVideo>();
            Resolutions = new BindableCollection<ResolutionViewModel>();
            ColorPresets = new BindableCollection<ColorTemperatureViewModel>();

            ShowInstructions = true;
        }
        #endregion

        #region ProjectId
        private Guid _projectId;
        /// <summary>
        /// Guid.Empty means no target project, and Accept then creates a new project from the
        /// shots.
        /// </summary>
        public Guid ProjectId
        {
            get { return _projectId; }
            set
            {
                if (_projectId == value)
                    return;

                _projectId = value;
                NotifyOfPropertyChange(nameof(ProjectId));
            }
        }
        #endregion

        #region InsertionIndex
        private int _insertionIndex;
        /// <summary>
        /// Position in the existing project's clip list where the first accepted shot goes; later
        /// shots follow in order.
        /// </summary>
        public int InsertionIndex
        {
            get { return _insertionIndex; }
            set
            {
                if (_insertionIndex == value)
                    return;

                _insertionIndex = value;
                NotifyOfPropertyChange(nameof(InsertionIndex));
            }
        }
        #endregion

        /// <summary>
        /// Order matters: effects are loaded first because OpenHardwareAsnyc applies SelectedEffect
        /// to the preview, and devices are discovered before opening because opening uses
        /// _currentVideoDevice. The camera button is hooked only after a successful open; the
        /// failure path returns before subscribing.
        /// </summary>
        protected override async void OnActivate()
        {
            base.OnActivate();

            // The loading indicator ends when this block is left, including on the early return
            // after a failed open.
            using (var loading = this.Loading())
            {
                IsCameraReady = false;

                LoadEffects();

                await DiscoverHardwareAsync();

                if (!await OpenHardwareAsnyc())
                {
                    ShowOpenHardwareFailedAsync();
                    return;
                }
                CaptureView.SetCaptureState(CaptureState.Setup);
            }

            // Unhooked again in OnDeactivate, so presses only toggle recording while the screen is
            // active.
            HardwareButtons.CameraPressed += OnHardwareCameraPressed;
        }

        private void OnHardwareCameraPressed(object sender, CameraEventArgs e)
        {
            ToggleRecord();
        }

        /// <summary>
        /// The button is unhooked before the hardware is released, so a press during the close
        /// cannot start a recording on a disposed capture.
        /// </summary>
        protected override async void OnDeactivate(bool close)
        {
            base.OnDeactivate(close);

            HardwareButtons.CameraPressed -= OnHardwareCameraPressed;

            await CloseHardwareAsync();
        }

        public async void OnWindowVisibilityChanged(bool isVisible)
        {
            if (isVisible)
            {
                // OpenHardwareAsnyc restarts the live preview; when a stopped shot exists, the
                // screen is switched back to Preview and that file is played with its effect.
                if (!await OpenHardwareAsnyc())
                {
                    ShowOpenHardwareFailedAsync();
                    return;
                }
                if (_currentCapture != null && _currentCapture.File != null)
                {
                    CurrentState = CaptureState.Preview;
                    CaptureView.SetPreviewSource(_currentCapture.File, false, _currentCapture.AppliedEffect);
                }
            }
            else
            {
                // A running recording is stopped, and the stop awaited, before the hardware is
                // released, so the file is finalized and the shot is added to the list.
                if (CurrentState == CaptureState.Capturing && !_busy)
                    await StopCaptureAsync();

                await CloseHardwareAsync();
            }
        }

        #region Discover Hardware

        /// <summary>
        /// First throws when no enabled back-panel camera exists, while the front camera is
        /// optional. If settings ask for the front camera and none was found, _currentVideoDevice
        /// is null, opening then fails, and the failure dialog is shown.
        /// </summary>
        private async Task DiscoverHardwareAsync()
        {
            var devices = await DeviceInformation.FindAllAsync(DeviceClass.VideoCapture);
            var inputDevices = devices.ToList();
            if (inputDevices.None())
                throw new PlatformNotSupportedException("No video or audio devices to capture from");

            _backVideoDevice = inputDevices.First(d => d.IsEnabled && d.EnclosureLocation != null && d.EnclosureLocation.Panel == Windows.Devices.Enumeration.Panel.Back);
            _frontVideoDevice = inputDevices.FirstOrDefault(d => d.IsEnabled && d.EnclosureLocation != null && d.EnclosureLocation.Panel == Windows.Devices.Enumeration.Panel.Front);
            // The saved camera choice is honoured at every activation; SwitchCameras writes it
            // back.
            _currentVideoDevice = ViewModelService.SettingsService.UseFrontCamera ? _frontVideoDevice : _backVideoDevice;
            CanSwitchCameras = _frontVideoDevice != null;
        }
        #endregion

        #region Open / Close Hardware
        /// <summary>
        /// Returns true at once if the capture is already open; any exception during setup is
        /// swallowed and reported as false. Steps depend on order: resolutions and color presets
        /// need the initialized capture, the preview formats must be computed before
        /// SetPreviewEffectAsync reads them, and the view source is set before the preview starts.
        /// </summary>
        private async Task<bool> OpenHardwareAsnyc()
        {
            try
            {
                if (_mediaCapture != null)
                    return true;

                _mediaCapture = new MediaCapture();
                _mediaCapture.Failed += OnMediaCaptureFailed;
                var settings = new MediaCaptureInitializationSettings
                {
                    VideoDeviceId = _currentVideoDevice.Id,
                    AudioDeviceId = string.Empty,
                    StreamingCaptureMode = StreamingCaptureMode.AudioAndVideo,
                    PhotoCaptureSource = PhotoCaptureSource.VideoPreview,
                    AudioProcessing = Windows.Media.AudioProcessing.Default
                };
                await _mediaCapture.InitializeAsync(settings);

                // The flash is turned off whenever the device reports flash support.
                if (_mediaCapture.VideoDeviceController.FlashControl.Supported)
                {
                    _mediaCapture.VideoDeviceController.FlashControl.Enabled = false;
                }

                // Determine the capture resolutions
                var allMediaProperties = _mediaCapture.VideoDeviceController.GetAvailableMediaStreamProperties(MediaStreamType.VideoRecord).Cast<Windows.Media.MediaProperties.VideoEncodingProperties>();
                // The frame-rate filter uses integer division and keeps rates that are multiples
                // of 10: 30/1 gives 30 and is kept, 30000/1001 gives 29 and is dropped, 15/1 gives
                // 15 and is dropped. Index is assigned after filtering and de-duplication, so it
                // runs 0..n-1 in list order.
                var resolutionsToDisplay = allMediaProperties
                    .Where(p => p.FrameRate.Numerator / p.FrameRate.Denominator % 10 == 0)
                    .Where(ResolutionViewModel.IsSupported)
                    .Distinct(new VideoEncodingPropertiesEqualityComparer())
                    .Select((p, i) => new ResolutionViewModel(p) { Index = i })
                    .ToList();

                // Refilled on every open because each camera offers its own formats.
                Resolutions.Clear();
                Resolutions.AddRange(resolutionsToDisplay);

                // Select the last used resolution, or default to the first value (highest resolution)
                ResolutionViewModel activeResolution = null;
                // Each camera keeps its own saved resolution string, matched against
                // ResolutionViewModel.Resolution.
                var resolution = IsBackCamera ? ViewModelService.SettingsService.BackCameraResolution : ViewModelService.SettingsService.FrontCameraResolution;
                if (!string.IsNullOrWhiteSpace(resolution))
                    activeResolution = Resolutions.FirstOrDefault(r => r.Resolution == resolution);
                // First throws when the filter left no formats, which makes the open fail through
                // the catch below.
                if (activeResolution == null)
                    activeResolution = Resolutions.First();
                // SelectResolution is async void, so the record-format change it starts is not
                // awaited before the steps that follow.
                SelectResolution(activeResolution);

                // Retrieve the color presets and select the one chosen in settings
                // Default to Auto setting if not found
                LoadColorPresets();
                var selectedColorPreset = ColorPresets.FirstOrDefault(c => c.Temperature == ViewModelService.SettingsService.ColorTemperature);
                // Single works because LoadColorPresets adds exactly one Auto entry.
                if (selectedColorPreset == null)
                    selectedColorPreset = ColorPresets.Single(c => c.Temperature == Windows.Media.Devices.ColorTemperaturePreset.Auto);
                SelectColorPreset(selectedColorPreset);

                // Must run before SetPreviewEffectAsync, which sets the preview format from the
                // two fields filled here.
                CalculatePreviewResolutions();

                await SetPreviewEffectAsync(SelectedEffect);

                CaptureView.SetCaptureSource(_mediaCapture);

                await _mediaCapture.StartPreviewAsync();
                // Recorded so StopCaptureAsync and CloseHardwareAsync know to stop the preview.
                _hasPreviewStarted = true;

                // Set last, so recording, switching and the overlays stay disabled until the
                // preview is running.
                IsCameraReady = true;
                return true;
            }
            catch (Exception) { }
            return false;
        }

        /// <summary>
        /// Does nothing when already closed. Errors from stopping the preview are swallowed so
        /// Dispose still runs, and nulling the field lets the next OpenHardwareAsnyc build a fresh
        /// capture.
        /// </summary>
        private async Task CloseHardwareAsync()
        {
            if (_mediaCapture == null)
                return;

            IsCameraReady = false;

            if (_hasPreviewStarted)
            {
                try
                {
                    await _mediaCapture.StopPreviewAsync();
                }
                catch (Exception) { }
                _hasPreviewStarted = false;
            }

            _mediaCapture.Dispose();
            _mediaCapture = null;
        }

        /// <summary>
        /// Navigates home after the dialog closes, whatever the answer, since the screen cannot
        /// work without the camera.
        /// </summary>
        private async void ShowOpenHardwareFailedAsync()
        {
            var message = new MessageDialogViewModel(ViewModelService)
            {
                Title = AppResources.CaptureOpenHardwareFailTitle,
                Message = AppResources.CaptureOpenHardwareFail,
                ShowCancel = false,
                ConfirmLabel = AppResources.CaptureOpenHardwareFailConfirm
            };
            await ViewModelService.WindowManager.ShowConfirmationDialogAsync(message);
            Navigate.ToHome();
        }
        #endregion

        #region Capture

        /// <summary>
        /// Ignored while the camera is not ready or a toggle is in progress; _busy is cleared in
        /// finally even if starting or stopping throws. Every press hides the instructions and
        /// closes any overlay.
        /// </summary>
        public async void ToggleRecord()
        {
            if (!IsCameraReady || _busy)
                return;

            try
            {
                _busy = true;

                using (var loading = this.Loading())
                {
                    ShowInstructions = false;
                    OverlayState = OverlayState.None;

                    if (CurrentState == CaptureState.Capturing)
                        await StopCaptureAsync();
                    else
                        await StartCaptureAsync();
                }
            }
            finally
            {
                _busy = false;
            }
        }

        /// <summary>
        /// The preview is restarted when the last stop left it off, and the view drops the previous
        /// playback before the new recording starts.
        /// </summary>
        private async Task StartCaptureAsync()
        {
            if (!_hasPreviewStarted)
            {
                await _mediaCapture.StartPreviewAsync();
                _hasPreviewStarted = true;
            }

            CaptureView.ClearPreview();

            var file = await CreateCaptureFileAsync();
            // Single relies on exactly one resolution being selected, which SelectResolution
            // keeps.
            _currentCapture = new RecordedVideo
            {
                AppliedEffect = SelectedEffect,
                File = file,
                Resolution = Resolutions.Single(r => r.IsSelected)
            };
            var recordProfile = Windows.Media.MediaProperties.MediaEncodingProfile.CreateMp4(Windows.Media.MediaProperties.VideoEncodingQuality.Auto);
            await _mediaCapture.StartRecordToStorageFileAsync(recordProfile, file);

            // The timer starts only after recording has begun, so the shown duration counts from
            // that point.
            _recordStart = DateTimeOffset.Now;
            CurrentDuration = TimeSpan.Zero;
            _recordTimer.Start();

            CurrentState = CaptureState.Capturing;
        }

        /// <summary>
        /// The timer is stopped first so CurrentDuration is frozen at the shot's length; the
        /// preview is then stopped so the view can play the new file.
        /// </summary>
        private async Task StopCaptureAsync()
        {
            _recordTimer.Stop();
            await _mediaCapture.StopRecordAsync();

            if (_hasPreviewStarted)
            {
                await _mediaCapture.StopPreviewAsync();
                _hasPreviewStarted = false;
            }

            // Shot numbers are 1-based in capture order: with two shots already listed the new one
            // is 3.
            _currentCapture.ShotNumber = RecordedVideos.Count + 1;
            // Length must be taken before CurrentDuration is reset below, otherwise the shot would
            // be stored with zero length.
            _currentCapture.Length = CurrentDuration;
            RecordedVideos.Add(_currentCapture);
            CurrentDuration = TimeSpan.Zero;
            // True only right after the first shot is stored.
            ShowRecordInstructions = RecordedVideos.Count == 1;

            CurrentState = CaptureState.Preview;
            await _currentCapture.CreateCompositionAsync(ViewModelService);
            CaptureView.SetPreviewSource(_currentCapture.GetPreviewSource(), false);
            // Under low memory a half-second pause separates building the composition from
            // creating the thumbnail.
            if (HelperServices.IsLowMemory)
                await Task.Delay(500);
            await _currentCapture.CreateThumbnailAsync();
        }

        /// <summary>
        /// Plays an already recorded shot through its own preview source.
        /// </summary>
        public void Preview(RecordedVideo recordedVideo)
        {
            CaptureView.SetPreviewSource(recordedVideo.GetPreviewSource(), true);
        }

        /// <summary>
        /// Drops every shot, not only the last one. TotalDuration is notified explicitly because
        /// clearing the collection does not go through the RecordedVideos setter, and
        /// CurrentDuration may already be zero so its setter would not notify.
        /// </summary>
        public async void Retake()
        {
            RecordedVideos.Clear();
            CurrentDuration = TimeSpan.Zero;
            NotifyOfPropertyChange(nameof(TotalDuration));

            if (!_hasPreviewStarted)
            {
                await _mediaCapture.StartPreviewAsync();
                _hasPreviewStarted = true;
            }

            CaptureView.ClearPreview();
            CurrentState = CaptureState.Setup;
        }

        /// <summary>
        /// Without a project, all shots with their effects go to a new project, and navigation
        /// happens only if one was created. With a project, its composition is loaded; if that
        /// fails a dialog is shown and the app goes home.
        /// </summary>
        public async void Accept()
        {
            if (ProjectId == Guid.Empty)
            {
                var newProjectViewModel = new NewProjectViewModel(ViewModelService);
                var newProject = await newProjectViewModel.CreateWithFilesAsync(
                    RecordedVideos.Select(r => new NewProjectFile(r.File, r.AppliedEffect)).ToArray());
                if (newProject != null)
                    Navigate.ToStoryboard(newProject);

                return;
            }

            var project = await ViewModelService.ProjectsService.GetProjectAsync(ProjectId);

            var composition = await project.LoadCompositionAsync();
            if (composition == null)
            {
                var message = new MessageDialogViewModel(ViewModelService)
                {
                    Title =
                        AppResources.CompositionFailedToLoadFormat,
                    Message = AppResources.CompositionFailedToLoadInstructions,
                    ShowCancel = false,
                    ConfirmLabel = AppResources.CompositionFailedToLoadConfirm
                };
                await ViewModelService.WindowManager.ShowConfirmationDialogAsync(message);
                Navigate.ToHome();
                return;
            }

            // A copy is advanced so the property keeps its starting value for
            // CaptureInsertionIndex below.
            int insertionIndex = InsertionIndex;
            foreach (var recordedVideo in RecordedVideos)
            {
                var clip = await ViewModelService.CompositionService.PrepareMediaClipForProjectAsync(project, recordedVideo.File, recordedVideo.AppliedEffect);
                if (clip == null)
                {
                    var message = new MessageDialogViewModel(ViewModelService)
                    {
                        Title = AppResources.VideoTimelineInvalidFileTitle,
                        Message = string.Format(AppResources.VideoTimelineInvalidFileMessageFormat, recordedVideo.File.Name),
                        ConfirmLabel = AppResources.VideoTimelineInvalidFileConfirm,
                        ShowCancel = false
                    };
                    await ViewModelService.WindowManager.ShowConfirmationDialogAsync(message);

                    // A shot whose clip cannot be prepared is reported by file name and skipped;
                    // the index only advances on insertion, so with InsertionIndex 2 and the
                    // second of three shots failing, the others land at 2 and 3.
                    continue;
                }

                composition.Clips.Insert(insertionIndex++, clip);
            }

            // Saved once after all shots are inserted.
            await project.SaveCompositionAsync(composition);

            VideoTimelineViewModel.CaptureInsertionIndex = InsertionIndex;

            ViewModelService.NavigationService.GoBack();
        }

        /// <summary>
        /// Creates the app folder and its captures subfolder under the Pictures library if missing,
        /// then a date-named mp4; GenerateUniqueName gives several shots on the same day distinct
        /// names.
        /// </summary>
        private async Task<Windows.Storage.StorageFile> CreateCaptureFileAsync()
        {
            var rootFolder = await Windows.Storage.KnownFolders.PicturesLibrary.CreateFolderAsync(
                AppResources.DefaultVideoFolderName,
                Windows.Storage.CreationCollisionOption.OpenIfExists);
            var capturesFolder = await rootFolder.CreateFolderAsync(
                AppResources.CapturesVideoFolderName,
                Windows.Storage.CreationCollisionOption.OpenIfExists);
            return await capturesFolder.CreateFileAsync(
                $"{DateTimeOffset.Now:yyyy-MM-dd}.mp4",
                Windows.Storage.CreationCollisionOption.GenerateUniqueName);
        }
        #endregion

        private void OnMediaCaptureFailed(MediaCapture sender, MediaCaptureFailedEventArgs errorEventArgs)
        {
        }

        /// <summary>
        /// Gates recording, camera switching, the overlays and live effect changes; true only while
        /// the preview started by OpenHardwareAsnyc is running.
        /// </summary>
        public bool IsCameraReady
        {
            get { return _isCameraReady; }
            set
            {
                if (_isCameraReady == value)
                    return;

                _isCameraReady = value;
                NotifyOfPropertyChange(nameof(IsCameraReady));
            }
        }
        private bool _isCameraReady;

        /// <summary>
        /// No-op when already selected; otherwise it keeps exactly one selected resolution, saves
        /// it for the current camera, moves the view's selector to its angle and applies it to the
        /// record stream.
        /// </summary>
        public async void SelectResolution(ResolutionViewModel resolution)
        {
            if (resolution.IsSelected)
                return;

            Resolutions.Where(r => r.IsSelected).Apply(r => r.IsSelected = false);
            resolution.IsSelected = true;

            // Save selected resolution
            if (IsBackCamera)
                ViewModelService.SettingsService.BackCameraResolution = resolution.Resolution;
            else
                ViewModelService.SettingsService.FrontCameraResolution = resolution.Resolution;

            CaptureView.SetResolutionSelectionPoint(resolution.Angle);

            await _mediaCapture.VideoDeviceController.SetMediaStreamPropertiesAsync(MediaStreamType.VideoRecord, resolution.Properties);
        }

        /// <summary>
        /// Formats are sorted by width, then height, both descending. For widths 1920, 1280, 800
        /// and 640, an effect preview uses the 800 format and a plain preview the 1920 one. First
        /// throws if no format is at most 800 wide, which fails the open.
        /// </summary>
        private void CalculatePreviewResolutions()
        {
            var allMediaProperties = _mediaCapture
                .VideoDeviceController
                .GetAvailableMediaStreamProperties(MediaStreamType.VideoPreview)
                .Cast<Windows.Media.MediaProperties.VideoEncodingProperties>()
                .OrderByDescending(p => p.Width)
                .ThenByDescending(p => p.Height)
                .ToList();
            _effectPreviewResolution = allMediaProperties.First(p => p.Width <= 800);
            _noEffectPreviewResolution = allMediaProperties.First();
        }

        /// <summary>
        /// The capture is closed before changing device because OpenHardwareAsnyc returns early
        /// while a capture exists. The setting is saved after the switch, so it records the camera
        /// now in use.
        /// </summary>
        public async void SwitchCameras()
        {
            if (!IsCameraReady)
                return;

            await CloseHardwareAsync();

            _currentVideoDevice = _currentVideoDevice == _backVideoDevice ? _frontVideoDevice : _backVideoDevice;
            ViewModelService.SettingsService.UseFrontCamera = !IsBackCamera;

            if (!await OpenHardwareAsnyc())
                ShowOpenHardwareFailedAsync();
        }

        private bool IsBackCamera => _currentVideoDevice == _backVideoDevice;

        /// <summary>
        /// True when discovery found a front camera.
        /// </summary>
        public bool CanSwitchCameras
        {
            get { return _canSwitchCameras; }
            set
            {
                if (_canSwitchCameras == value)
                    return;

                _canSwitchCameras = value;
                NotifyOfPropertyChange(nameof(CanSwitchCameras));
            }
        }
        private bool _canSwitchCameras;

        /// <summary>
        /// TotalDuration includes this value, so both properties are notified on every change.
        /// </summary>
        public TimeSpan CurrentDuration
        {
            get { return _currentDuration; }
            set
            {
                if (_currentDuration == value)
                    return;

                _currentDuration = value;
                NotifyOfPropertyChange(nameof(TotalDuration));
                NotifyOfPropertyChange(nameof(CurrentDuration));
            }
        }
        private TimeSpan _currentDuration;

        /// <summary>
        /// This is the sum of the finished shots plus the running one. CurrentDuration is reset once
        /// a stopped shot is in the list, so no shot is counted twice.
        /// </summary>
        public TimeSpan TotalDuration => RecordedVideos.Aggregate(TimeSpan.Zero, (t, recordedVideo) => t + recordedVideo.Length) + CurrentDuration;

        /// <summary>
        /// The view is told of the new state before bindings are notified.
        /// </summary>
        public CaptureState CurrentState
        {
            get { return _currentState; }
            set
            {
                if (_currentState == value)
                    return;

                _currentState = value;
                OnCurrentStateChanged();
                NotifyOfPropertyChange(nameof(CurrentState));
            }
        }
        private CaptureState _currentState;

        public void OnCurrentStateChanged()
        {
            CaptureView.SetCaptureState(CurrentState);
        }

        #region Effects

        #region Collection
        public BindableCollection<Effect> Effects
        {
            get { return _effects; }
            private set
            {
                if (ReferenceEquals(_effects, value))
                    return;

                _effects = value;
                NotifyOfPropertyChange(nameof(Effects));
            }
        }
        private BindableCollection<Effect> _effects;

        /// <summary>
        /// Requires at least one effect, since the first becomes selected; the flag keeps that
        /// initial selection from reaching OnSelectedEffectChanged.
        /// </summary>
        private void LoadEffects()
        {
            _isLoadingEffects = true;
            var effects = ViewModelService.EffectsService.GetEffects();
            Effects.AddRange(effects);
            SelectedEffect = Effects[0];
            _isLoadingEffects = false;
        }
        #endregion

        #region SelectedEffect
        /// <summary>
        /// Compared by reference; the change handler runs before bindings are notified.
        /// </summary>
        public Effect SelectedEffect
        {
            get { return _selectedEffect; }
            set
            {
                if (ReferenceEquals(_selectedEffect, value))
                    return;

                _selectedEffect = value;
                OnSelectedEffectChanged();
                NotifyOfPropertyChange(nameof(SelectedEffect));
            }
        }
        private Effect _selectedEffect;

        /// <summary>
        /// The effect overlay is shown when no overlay state is set. When the camera is not ready,
        /// only the selection changes, and the next OpenHardwareAsnyc applies it.
        /// </summary>
        public async void OnSelectedEffectChanged()
        {
            if (_isLoadingEffects)
                return;
            if (OverlayState == OverlayState.None)
                CaptureView.ShowEffectOverlay();
            if (!IsCameraReady)
                return;

            await SetPreviewEffectAsync(SelectedEffect);
        }

        /// <summary>
        /// Existing preview effects are cleared first so effects never stack. The plain preview
        /// uses the largest format, while an effect preview drops to the format at most 800 wide
        /// before the effect is added with its properties.
        /// </summary>
        private async Task SetPreviewEffectAsync(Effect effect)
        {
            await _mediaCapture.ClearEffectsAsync(MediaStreamType.VideoPreview);

            await _mediaCapture.VideoDeviceController.SetMediaStreamPropertiesAsync(MediaStreamType.VideoPreview, effect.IsNone ? _noEffectPreviewResolution : _effectPreviewResolution);
            if (!effect.IsNone)
                await _mediaCapture.AddEffectAsync(MediaStreamType.VideoPreview, effect.ActivatableClassId, effect.Properties.ToPropertySet());
        }

        #endregion

        #endregion

        #region RecordedVideos
        /// <summary>
        /// Finished shots in capture order; Retake clears it and Accept consumes it.
        /// </summary>
        public BindableCollection<RecordedVideo> RecordedVideos
        {
            get { return _recordedVideos; }
            private set
            {
                if (ReferenceEquals(_recordedVideos, value))
                    return;

                _recordedVideos = value;
                NotifyOfPropertyChange(nameof(TotalDuration));
                NotifyOfPropertyChange(nameof(RecordedVideos));
            }
        }
        private BindableCollection<RecordedVideo> _recordedVideos;
        #endregion

        #region Resolutions
        public BindableCollection<ResolutionViewModel> Resolutions
        {
            get { return _resolutions; }
            private set
            {
                if (ReferenceEquals(_resolutions, value))
                    return;

                _resolutions = value;
                NotifyOfPropertyChange(nameof(Resolutions));
            }
        }
        private BindableCollection<ResolutionViewModel> _resolutions;
        #endregion

        #region Color presets

        #region Collection
        public BindableCollection<ColorTemperatureViewModel> ColorPresets
        {
            get { return _colorPresets; }
            private set
            {
                if (ReferenceEquals(_colorPresets, value))
                    return;

                _colorPresets = value;
                NotifyOfPropertyChange(nameof(ColorPresets));
            }
        }
        private BindableCollection<ColorTemperatureViewModel> _colorPresets;

        /// <summary>
        /// Rebuilt on every open with five fixed presets whose Index matches their position.
        /// </summary>
        private void LoadColorPresets()
        {
            ColorPresets.Clear();
            ColorPresets.AddRange(new[]
            {
                    new ColorTemperatureViewModel(Windows.Media.Devices.ColorTemperaturePreset.Daylight) { Index = 0 },
                    new ColorTemperatureViewModel(Windows.Media.Devices.ColorTemperaturePreset.Cloudy) { Index = 1 },
                    new ColorTemperatureViewModel(Windows.Media.Devices.ColorTemperaturePreset.Auto) { Index = 2 },
                    new ColorTemperatureViewModel(Windows.Media.Devices.ColorTemperaturePreset.Flash) { Index = 3 },
                    new ColorTemperatureViewModel(Windows.Media.Devices.ColorTemperaturePreset.Fluorescent) { Index = 4 }
                });
        }
        #endregion

        #region SelectedColorPreset
        /// <summary>
        /// Same single-selection rule as SelectResolution, but the preset is saved once for both
        /// cameras before being applied to the white balance control.
        /// </summary>
        public async void SelectColorPreset(ColorTemperatureViewModel colorPreset)
        {
            if (colorPreset.IsSelected)
                return;

            ColorPresets.Where(r => r.IsSelected).Apply(r => r.IsSelected = false);
            colorPreset.IsSelected = true;

            // Save selected color preset
            ViewModelService.SettingsService.ColorTemperature = colorPreset.Temperature;

            await _mediaCapture.VideoDeviceController.WhiteBalanceControl.SetPresetAsync(colorPreset.Temperature);
        }
        #endregion

        #endregion

        /// <summary>
        /// The view is updated before bindings are notified.
        /// </summary>
        public OverlayState OverlayState
        {
            get { return _overlayState; }
            set
            {
                if (_overlayState == value)
                    return;

                _overlayState = value;
                OnOverlayStateChanged();
                NotifyOfPropertyChange(nameof(OverlayState));
            }
        }
        private OverlayState _overlayState;

        public void OnOverlayStateChanged()
        {
            CaptureView.SetOverlayState(OverlayState);
        }

        /// <summary>
        /// True from the constructor until the first record toggle.
        /// </summary>
        public bool ShowInstructions
        {
            get { return _showInstructions; }
            set
            {
                if (_showInstructions == value)
                    return;

                _showInstructions = value;
                NotifyOfPropertyChange(nameof(ShowInstructions));
            }
        }
        private bool _showInstructions;

        public bool ShowRecordInstructions
        {
            get { return _showRecordInstructions; }
            set
            {
                if (_showRecordInstructions == value)
                    return;

                _showRecordInstructions = value;
                NotifyOfPropertyChange(nameof(ShowRecordInstructions));
            }
        }
        private bool _showRecordInstructions;

        /// <summary>
        /// Toggles the effect panel: SelectEffect goes to None, and None or ChangeSettings goes to
        /// SelectEffect.
        /// </summary>
        public void ViewEffects()
        {
            if (!IsCameraReady)
                return;

            OverlayState = OverlayState == OverlayState.SelectEffect ? OverlayState.None : OverlayState.SelectEffect;
        }

        /// <summary>
        /// Toggles the settings panel the same way: ChangeSettings goes to None, and anything else
        /// goes to ChangeSettings.
        /// </summary>
        public void ViewSettings()
        {
            if (!IsCameraReady)
                return;

            OverlayState = OverlayState == OverlayState.ChangeSettings ? OverlayState.None : OverlayState.ChangeSettings;
        }

        /// <summary>
        /// Read from the attached view on every access, so it works only once a view implementing
        /// ICaptureView is attached.
        /// </summary>
        private ICaptureView CaptureView => (ICaptureView)GetView();
    }
}
