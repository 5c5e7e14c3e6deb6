/*
 * Exports a project's media composition to an MP4 file and then offers to play or share it.
 * Initialization loads the project by Id and its composition, shows a preview frame and asks the
 * store whether the full duration may be published, offering a purchase if not. Save picks a
 * destination folder and creates a file, then ExportToFile renders into it with progress,
 * cancellation and a screen keep-alive, saves a thumbnail and records the published video. The
 * view moves from Loading to Setup to Encoding to Completed, going back to Setup after a cancel or
 * failure. While active, folder picker messages update the saved destination, and deactivation or
 * hiding the window cancels a running render.
 */
using Caliburn.Micro;
using Dalnolia.AppService;
using Dalnolia.Common.Extensions;
using Dalnolia.Common.UI;
using Dalnolia.Model;
using Dalnolia.Phone.App.Messages;
using Dalnolia.Phone.App.Resources;
using Dalnolia.Phone.App.ViewModels.Projects;
using Dalnolia.Phone.App.Views.Editing;
using Dalnolia.Phone.AppService;
using Dalnolia.Phone.Common.UI;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Windows.ApplicationModel.DataTransfer;
using Windows.Graphics.Display;
using Windows.Graphics.Imaging;
using Windows.Media.Editing;
using Windows.Media.MediaProperties;
using Windows.Media.Transcoding;
using Windows.Storage;
using Windows.Storage.AccessCache;
using Windows.Storage.FileProperties;
using Windows.Storage.Streams;
using Windows.System.Display;
using Windows.UI.Popups;
using Windows.UI.Xaml;

namespace Dalnolia.Phone.App.ViewModels.Editing
{
  public class PublishViewModel : ViewModelBase, ISupportSharing, IHandleWindowVisibility, IHandle<FolderPickerCompletedMessage>
  {
    readonly NavigationHelper _navigationHelper;
    /// <summary>
    /// Created for each render and set to null only after a successful one, so Cancel stops
    /// whichever render is in progress.
    /// </summary>
    CancellationTokenSource _cancellationSource;
    /// <summary>
    /// True when the store will not allow the composition's full duration; a successful purchase
    /// clears it, and ExportToFile then skips trimming to StoreService.LengthRestriction.
    /// </summary>
    bool _movieWillBeTrimmed;
    /// <summary>
    /// Replaced with a fresh dictionary on every save, so each key is added at most once per
    /// export; error reports carry whatever keys were gathered before the failure.
    /// </summary>
    IDictionary<string, string> _analyticProperties;
    Guid id;
    Project project;
    double progress;
    PublishedVideoViewModel publishedVideo;

    public PublishViewModel(ViewModelService viewModelService) 
        : base(viewModelService)
    {
      _navigationHelper = new NavigationHelper(viewModelService.NavigationService);
    }

    /// <summary>
    /// Reads Id, so Id needs a value before the first activation runs this method; the Loading
    /// scope stays open across every await below.
    /// </summary>
    protected async override void OnInitialize()
    {
      base.OnInitialize();

      using (Loading())
      {
        PublishView.SetViewState(PublishViewState.Loading);

        Project = await ViewModelService.ProjectsService.GetProjectAsync(Id);
        var composition = await Project.LoadCompositionAsync();

        // With no composition, a single-button dialog is shown and the user is sent home, so the
        // view never reaches the Setup state.
        if (composition == null)
        {
          await ViewModelService.WindowManager.ShowConfirmationDialogAsync(new MessageDialogViewModel(ViewModelService)
          {
            Title = AppResources.CompositionFailedToLoadFormat,
            Message = AppResources.CompositionFailedToLoadInstructions,
            ShowCancel = false,
            ConfirmLabel = AppResources.CompositionFailedToLoadConfirm
          });

          _navigationHelper.ToHome();
          return;
        }

        var thumbnailPoint = composition.GetThumbnailPoint();
        await UpdatePreviewAsync(composition, thumbnailPoint);

        // The init result only chooses the dialog text and whether upgrading is possible;
        // CanPublish is still asked either way.
        var storeInitialised = await ViewModelService.StoreService.InitialiseAsync();
        _movieWillBeTrimmed = !ViewModelService.StoreService.CanPublish(composition.Duration);

        // Only show the purhcase restrictions dialog if the user doesn't have the purchase
        if (_movieWillBeTrimmed)
          await ShowPurhcaseRestrictionDialog(storeInitialised);

        PublishView.SetViewState(PublishViewState.Setup);
      }
    }

    /// <summary>
    /// When the store did not initialise, the unavailable message is shown and CanConfirm is false.
    /// </summary>
    async Task ShowPurhcaseRestrictionDialog(bool storeInitialised)
    {
      var confirmed = await ViewModelService.WindowManager.ShowConfirmationDialogAsync(new MessageDialogViewModel(ViewModelService)
      {
        Title = AppResources.PublishPurchaseTitle,
        Message = string.Format(storeInitialised ? AppResources.PublishPurchaseInstructions : AppResources.PublishStoreUnavailable, ViewModelService.StoreService.GetLengthRestrictionPrice()),
        ConfirmLabel = AppResources.PublishPurchaseUpgrade,
        CancelLabel = AppResources.PublishPurchaseCancel,
        CanConfirm = storeInitialised
      });

      if (confirmed)
      {
        // Attempt to remove the length restriction and update that we can publish the movie
        var purchase = await ViewModelService.StoreService.RemoveLengthRestrictionAsync();
        // A purchase that fails or is declined keeps trimming on; a successful one turns it off
        // for this session's exports.
        _movieWillBeTrimmed = !purchase;
      }
    }

    protected override void OnActivate()
    {
      base.OnActivate();

      // Register for FolderPicker events
      ViewModelService.EventAggregator.Subscribe(this);
    }

    /// <summary>
    /// The render is cancelled before unsubscribing, so leaving the page does not let an export
    /// continue unseen.
    /// </summary>
    protected override void OnDeactivate(bool close)
    {
      base.OnDeactivate(close);

      Cancel();

      // Unregister for FolderPicker events
      ViewModelService.EventAggregator.Unsubscribe(this);
    }

    /// <summary>
    /// Only signals the token; the running export sees the cancellation and goes back to Setup.
    /// Does nothing if no render has started.
    /// </summary>
    void Cancel()
    {
      if (_cancellationSource != null)
      {
        _cancellationSource.Cancel();
      }
    }

    public void Save()
    {
      SaveToDefaultLocation();
    }
    
    public async void Settings()
    {
      await ViewModelService.WindowManager.ShowPopupAsync(new PublishSettingsViewModel(ViewModelService));
    }

    /// <summary>
    /// The frame is sized to the window bounds, truncated to whole pixels, and taken from the
    /// nearest key frame, so it may come from slightly before or after timeFromStart.
    /// </summary>
    async Task UpdatePreviewAsync(MediaComposition composition, TimeSpan timeFromStart)
    {
      var bounds = Window.Current.Bounds;
      using (var thumbnailStream = await composition.GetThumbnailAsync(timeFromStart, (int)bounds.Width, (int)bounds.Height, VideoFramePrecision.NearestKeyFrame))
      {
        await PublishView.UpdatePreviewAsync(thumbnailStream);
      }
    }

    /// <summary>
    /// This setter and the three below only raise a change notification when the value actually
    /// changes.
    /// </summary>
    public Guid Id
    {
      get { return id; }
      set
      {
        if (id == value)
          return;

        id = value;
        NotifyOfPropertyChange("Id");
      }
    }

    public Project Project
    {
      get { return project; }
      set
      {
        if (project == value)
          return;

        project = value;
        NotifyOfPropertyChange("Project");
      }
    }

    public double Progress
    {
      get { return progress; }
      set
      {
        if (progress == value)
          return;

        progress = value;
        NotifyOfPropertyChange("Progress");
      }
    }

    public PublishedVideoViewModel PublishedVideo
    {
      get { return publishedVideo; }
      set
      {
        if (publishedVideo == value)
          return;

        publishedVideo = value;
        NotifyOfPropertyChange("PublishedVideo");
      }
    }

    /// <summary>
    /// The ok flag gates each stage: a bad folder token skips the export, and any failure ends in
    /// one error dialog and a return to Setup.
    /// </summary>
    async void SaveToDefaultLocation()
    {
      // Assume most things are going to work out okay
      var ok = true;

      _analyticProperties = new Dictionary<string, string>();

      // Setup a destination folder
      var picturesFolder = await KnownFolders.PicturesLibrary.CreateFolderAsync(AppResources.DefaultVideoFolderName, CreationCollisionOption.OpenIfExists);
      var appFolder = await picturesFolder.CreateFolderAsync(AppResources.PublishedFolderName, CreationCollisionOption.OpenIfExists);

      // Attempt to get the user's preferred location
      var publishToken = ViewModelService.SettingsService.PublishFolderToken;
      // With no saved token the file goes into the published subfolder of the app's folder in the
      // Pictures library.
      if (!string.IsNullOrWhiteSpace(publishToken))
      {
        // If not then failback to the app's default location
        try
        {
          // A token that no longer resolves, for example because the folder was removed, lands in
          // the catch below.
          appFolder = await StorageApplicationPermissions.FutureAccessList.GetFolderAsync(publishToken);
        }
        catch (Exception ex)
        {
          ok = false;
          ViewModelService.AnalyticsService.Error("Retrieve Publish Folder Token", ex, methodName: "SaveToDefaultLocation");
        }

        if (!ok)
        {
          // The broken token is cleared so later saves use the default folder; this save still
          // fails and shows the error dialog.
          ViewModelService.SettingsService.PublishFolderToken = string.Empty;
          if (StorageApplicationPermissions.FutureAccessList.ContainsItem(publishToken))
            StorageApplicationPermissions.FutureAccessList.Remove(publishToken);
        }
      }

      // Create the file to write to
      var fileName = Project.Name + ".mp4";
      StorageFile file = null;
      var showOutOfMemory = false;

      if (ok)
      {
        try
        {
          // GenerateUniqueName gives a new name if a file with the project's name already exists,
          // so earlier exports are not overwritten.
          file = await appFolder.CreateFileAsync(fileName, CreationCollisionOption.GenerateUniqueName);

          // Save the movie
          await ExportToFile(file);
        }
        catch (OutOfMemoryException memoryException)
        {
          // Caught before the general handler because it is more specific; it selects the
          // out-of-memory dialog below.
          ok = false;
          showOutOfMemory = true;
          ViewModelService.AnalyticsService.Error("Publish Export Out of Memory", memoryException, _analyticProperties, "SaveToDefaultLocation");
        }
        catch (Exception exception)
        {
          ok = false;
          ViewModelService.AnalyticsService.Error("Publish Export", exception, _analyticProperties, "SaveToDefaultLocation");
        }
      }

      // A cancelled render or a missing composition returns from ExportToFile without throwing, so
      // neither shows an error here.
      if (!ok)
      {
        // Use a custom error if we know the error is that the app ran out of memory
        if (showOutOfMemory)
        {
          await new MessageDialog(AppResources.PublishExportErrorOutOfMemory, AppResources.PublishExportErrorOutOfMemoryTitle)
            .ShowAsync();
        }
        else
        {
          await new MessageDialog(AppResources.PublishExportError, AppResources.PublishExportErrorTitle)
              .ShowAsync();
        }

        PublishView.SetViewState(PublishViewState.Setup);
      }
    }

    /// <summary>
    /// Loads the composition again from the project instead of reusing the one from initialization.
    /// </summary>
    async Task ExportToFile(StorageFile file)
    {
      // Track a few usage events
      PublishView.SetViewState(PublishViewState.Encoding);
      // Dictionary.Add throws on a duplicate key; the dictionary is new for each save, so this key
      // is added once.
      _analyticProperties.Add("Project Name", Project.Name);

      // Load up the composition
      var composition = await Project.LoadCompositionAsync();
      if (composition == null)
      {
        await ViewModelService.WindowManager.ShowConfirmationDialogAsync(new MessageDialogViewModel(ViewModelService)
        {
          Title = AppResources.CompositionFailedToLoadFormat,
          Message = AppResources.CompositionFailedToLoadInstructions,
          ShowCancel = false,
          ConfirmLabel = AppResources.CompositionFailedToLoadConfirm
        });

        _navigationHelper.ToHome();
        return;
      }

      // Trim the movie if we needs to
      TimeSpan? trimDuration = _movieWillBeTrimmed ? StoreService.LengthRestriction : new TimeSpan?();

      // Prepare the movie by recompiling the visual and audio tracks
      composition = ViewModelService.CompositionService.PrepareComposition(composition, trimDuration);

      // Track a few usage events
      try
      {
        // These values only feed analytics, so any exception while gathering them is swallowed and
        // the export goes on.
        _analyticProperties.Add("OutputQuality", ViewModelService.SettingsService.OutputQuality.ToString());
        _analyticProperties.Add("Duration", composition.Duration.ToString());
        _analyticProperties.Add("Clips", (composition.Clips == null ? 0 : composition.Clips.Count).ToString());
        if (_movieWillBeTrimmed) _analyticProperties.Add("MovieTrimmed", "True");
        if (composition.BackgroundAudioTracks != null) _analyticProperties.Add("BackgroundAudioTracks", composition.BackgroundAudioTracks.Count.ToString());
      }
      catch { }

      // Setup to monitor progress
      var lastPreview = TimeSpan.Zero;
      // Progress<T> runs this callback on the context it was created on, here the UI thread. p is
      // a percentage: for a 60 second movie p = 25 gives 15 seconds, and a new preview is drawn
      // only once 5 seconds have passed since the last one and the point is before the end.
      var progress = new Progress<double>(async (p) =>
      {
        Progress = p;

        // Update the preview every 5 seconds
        if (!HelperServices.IsLowMemory)
        {
          var timeFromStart = composition.Duration.Scale(p / 100.0);
          if (timeFromStart < composition.Duration && timeFromStart - lastPreview >= TimeSpan.FromSeconds(5.0))
          {
            await UpdatePreviewAsync(composition, timeFromStart);
            lastPreview = timeFromStart;
          }
        }
      });

      // Generate a new token for cancelling the task
      _cancellationSource = new CancellationTokenSource();

      // Keeps the display on while rendering; the finally block releases it whether the render
      // succeeds, fails or is cancelled.
      var keepAlive = new DisplayRequest();
      var failureReason = TranscodeFailureReason.None;

      try
      {
        keepAlive.RequestActive();

        // Transcode the video to local storage
        if (ViewModelService.SettingsService.OutputQuality == VideoEncodingQuality.Auto)
          failureReason = await composition.RenderToFileAsync(file, MediaTrimmingPreference.Precise).AsTask(_cancellationSource.Token, progress);
        else
        {
          // An explicit quality builds an MP4 profile; Auto uses the overload without a profile.
          var profile = MediaEncodingProfile.CreateMp4(ViewModelService.SettingsService.OutputQuality);
          failureReason = await composition.RenderToFileAsync(file, MediaTrimmingPreference.Precise, profile).AsTask(_cancellationSource.Token, progress);
        }

        // Any failure reason other than None fails the export here, before a published video is
        // recorded or the Completed state is shown, so the caller reports the export error.
        if (failureReason != TranscodeFailureReason.None)
          throw new InvalidOperationException("The render failed: " + failureReason);

        // Track the successful publish
        ViewModelService.AnalyticsService.SessionEvent("Movie published", new Dictionary<string, string>
        {
          { "Duration", composition.Duration.ToString() },
          { "Clips", composition.Clips.Count.ToString() }
        }, "ExportToFile");
      }
      catch (OperationCanceledException)
      {
        // Cancellation leaves no published video record and returns to Setup without the error
        // dialog.
        PublishView.SetViewState(PublishViewState.Setup);
        return;
      }
      finally
      {
        keepAlive.RequestRelease();
      }

      // Clear the token
      _cancellationSource = null;

      // Generate and Save the thumbnail
      var publishedVideo = new PublishedVideo
      {
        Created = DateTimeOffset.Now,
        Name = Project.Name,
        ProjectId = Project.Id,
        Path = file.Path
      };
      // The thumbnail is written before the record is saved, so the stored record can refer to it.
      await SaveThumbnailAsync(composition, publishedVideo);

      // Populate some metadata about the published video file
      ViewModelService.CompositionService.PreparePublishFile(publishedVideo, file);

      // Save the details and update the UI
      await ViewModelService.PublishedVideosService.CreateAsync(publishedVideo);
      // Setting the property notifies the view; the Completed state is shown only after the new
      // view model has initialised.
      PublishedVideo = new PublishedVideoViewModel(publishedVideo);
      await PublishedVideo.InitialiseAsync();

      PublishView.SetViewState(PublishViewState.Completed);
    }

    /// <summary>
    /// Grabs a 640 by 360 frame at the composition's thumbnail point and writes the whole stream,
    /// read into one buffer of its full size, to the video's thumbnail file.
    /// </summary>
    static async Task SaveThumbnailAsync(MediaComposition composition, PublishedVideo publishedVideo)
    {
      var thumbnailPoint = composition.GetThumbnailPoint();
      using (var image = await composition.GetThumbnailAsync(thumbnailPoint, 640, 360, VideoFramePrecision.NearestKeyFrame))
      using (var reader = new DataReader(image))
      {
        var file = await publishedVideo.GetThumbnailFileAsync();

        // Read the stream in and save it to the storage file on disk
        await reader.LoadAsync((uint)image.Size);

        // Grab the buffer and write to disk
        IBuffer buffer = reader.ReadBuffer((uint)image.Size);
        await FileIO.WriteBufferAsync(file, buffer);
      }
    }

    /// <summary>
    /// Relies on PublishedVideo, which is set only after a successful export.
    /// </summary>
    public void Play()
    {
      Navigate.ToPlayer(PublishedVideo.Video.Name, PublishedVideo.File);
    }

    public void Share()
    {
      ViewModelService.SharingService.ShowShareUI();
    }

    IPublishView PublishView
    {
      get { return (IPublishView)GetView(); }
    }

    /// <summary>
    /// Before anything has been published this fails the share request with a message instead of
    /// sharing nothing.
    /// </summary>
    public void OnShareRequested(DataRequest dataRequest)
    {
      // Validate the publish file is present
      if (PublishedVideo == null || PublishedVideo.File == null)
      {
        dataRequest.FailWithDisplayText(AppResources.PublishShareNoFile);
        return;
      }

      // Setup the properties
      dataRequest.Data.Properties.Title = PublishedVideo.Video.Name;
      dataRequest.Data.Properties.Description = AppResources.PublishShareDescription;

      dataRequest.Data.SetStorageItems(new StorageFile[] { PublishedVideo.File });
    }

    /// <summary>
    /// Hiding the window cancels a running render; becoming visible again does nothing.
    /// </summary>
    public void OnWindowVisibilityChanged(bool isVisible)
    {
      if (isVisible)
        return;

      Cancel();
    }

    /// <summary>
    /// The picker service decides whether this message belongs to this view; after storing the new
    /// folder's token, replacing the old entry, the settings popup is opened again.
    /// </summary>
    public void Handle(FolderPickerCompletedMessage message)
    {
      // Ensure we should respond to message
      if (!ViewModelService.PickerService.ShouldAcceptMessage(message.Data, "PublishView"))
        return;

      // Remove the publish token if it's present
      var publishToken = ViewModelService.SettingsService.PublishFolderToken;
      if (!string.IsNullOrWhiteSpace(publishToken))
        StorageApplicationPermissions.FutureAccessList.Remove(publishToken);

      // Store the currently selected folder
      ViewModelService.SettingsService.PublishFolderToken = StorageApplicationPermissions.FutureAccessList.Add(message.Folder);

      // Show the publish settings
      Settings();
    }
  }
}
