/*
 * Drives the app's live tile through the Windows tile updater. For a project, it renders a
 * thumbnail of the first non-title clip in its composition and saves it as a PNG in a per-project
 * folder under local app data. It then sends a wide tile with a square binding, tagged from the
 * hash of the project's id. Clearing a project deletes that folder and sends the default artwork
 * under the same tag. Initialise turns on the notification queue so tagged tiles can cycle instead
 * of each replacing the last.
 */
namespace Dalnolia.Phone.AppService
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.Threading.Tasks;
  using Common.Extensions;
  using Model;
  using NotificationsExtensions.TileContent;
  using Windows.Graphics.Imaging;
  using Windows.Media.Editing;
  using Windows.Storage;
  using Windows.Storage.Streams;
  using Windows.UI.Notifications;

  /// <summary>
  /// Used for the management of live tiles.
  /// </summary>
  public class TilesService
  {
    /// <summary>
    /// Initialises this instance.
    /// </summary>
    public void Initialise()
    {
      var updater = TileUpdateManager.CreateTileUpdaterForApplication();
      // With queueing on, notifications that share a tag replace each other, while notifications
      // with different tags sit side by side in the queue.
      updater.EnableNotificationQueue(true);
    }

    /// <summary>
    /// Ensures the default tile.
    /// </summary>
    public void EnsureDefaultTile()
    {
      var wideContent = TileContentFactory.CreateTileWide310x150Image();
      var squareContent = TileContentFactory.CreateTileSquare150x150Image();

      // The wide payload carries the square binding, so one notification serves both tile sizes.
      wideContent.Square150x150Content = squareContent;
      squareContent.Branding = TileBranding.None;
      squareContent.Image.Src = "ms-appx:///resources/images/system/tilemedium.png";

      wideContent.Branding = TileBranding.None;
      wideContent.Image.Src = "ms-appx:///resources/images/system/tilelarge.png";

      var notification = wideContent.CreateNotification();
      notification.Tag = "Default";
      var updater = TileUpdateManager.CreateTileUpdaterForApplication();
      updater.Update(notification);
    }

    /// <summary>
    /// Updates the project notification.
    /// </summary>
    /// <param name="project">The project.</param>
    /// <param name="files">The files.</param>
    public void UpdateProjectNotification(Project project, List<string> files)
    {
      var wideContent = TileContentFactory.CreateTileWide310x150Image();
      var squareContent = TileContentFactory.CreateTileSquare150x150Image();

      squareContent.Branding = TileBranding.Name;

      squareContent.Image.Alt = project.Name;
      // Precondition: files must hold at least one entry, or this index throws;
      // UpdateProjectNotificationAsync checks this before calling.
      squareContent.Image.Src = files[0];

      wideContent.Square150x150Content = squareContent;
      wideContent.Branding = TileBranding.Name;

      wideContent.Image.Alt = project.Name;
      wideContent.Image.Src = files[0];

      var notification = wideContent.CreateNotification();
      // Because the tag comes from the hash of the id, later updates for the same project replace
      // this queue entry rather than adding another. ClearProjectNotificationAsync uses the same
      // formula.
      notification.Tag = project.Id.GetHashCode().ToString();
      var updater = TileUpdateManager.CreateTileUpdaterForApplication();
      updater.Update(notification);
    }

    /// <summary>
    /// Updates the project notification asynchronous.
    /// </summary>
    /// <param name="project">The project.</param>
    /// <param name="composition">The composition.</param>
    public async Task UpdateProjectNotificationAsync(Project project, MediaComposition composition)
    {
      var files = (await SaveTileThumbnailsAsync(project, composition)).ToList();
      if (files.Any())
      {
        // Sends the "Default" tag again so the default artwork stays in the queue alongside the
        // project tile.
        EnsureDefaultTile();
        UpdateProjectNotification(project, files);
      }
    }

    /// <summary>
    /// Clears the project notification asynchronous.
    /// </summary>
    /// <param name="project">The project.</param>
    public async Task ClearProjectNotificationAsync(Project project)
    {
      var folder = await GetTilesFolderAsync(project);
      // GetTilesFolderAsync opens or creates the folder first, so this delete has a folder to
      // remove even if no thumbnails were ever saved.
      await folder.DeleteAsync();

      var wideContent = TileContentFactory.CreateTileWide310x150Image();
      var squareContent = TileContentFactory.CreateTileSquare150x150Image();

      wideContent.Square150x150Content = squareContent;
      squareContent.Branding = TileBranding.None;
      squareContent.Image.Src = "ms-appx:///resources/images/system/tilemedium.png";

      wideContent.Branding = TileBranding.None;
      wideContent.Image.Src = "ms-appx:///resources/images/system/tilelarge.png";

      var notification = wideContent.CreateNotification();
      // This matches the tag used by UpdateProjectNotification, so the default images overwrite
      // that project's entry.
      notification.Tag = project.Id.GetHashCode().ToString();
      var updater = TileUpdateManager.CreateTileUpdaterForApplication();
      updater.Update(notification);
    }

    /// <summary>
    /// Saves the tile thumbnails asynchronous.
    /// </summary>
    /// <param name="project">The project.</param>
    /// <param name="composition">The composition.</param>
    private async Task<IEnumerable<string>> SaveTileThumbnailsAsync(Project project, MediaComposition composition)
    {
      var folder = await GetTilesFolderAsync(project);
      // Take(1) keeps at most one clip, so the index i is 0 and the file is "0.png". If every clip
      // is a title clip, the result is empty and the caller skips the tile update.
      var files = await composition.Clips.Where(c => !CompositionService.IsTitleClip(c)).Take(1)
        .SelectAsync(async (c, i) =>
        {
          var time = c.StartTimeInComposition;
          // The 320x180 frame is taken at the clip's start time, snapped to the nearest key frame.
          using (var stream = await composition.GetThumbnailAsync(time, 320, 180, VideoFramePrecision.NearestKeyFrame))
          using (var reader = new DataReader(stream))
          {
            var file = await folder.CreateFileAsync(string.Format("{0}.png", i), CreationCollisionOption.ReplaceExisting);
            await reader.LoadAsync((uint)stream.Size);
            var buffer = reader.ReadBuffer((uint)stream.Size);
            await FileIO.WriteBufferAsync(file, buffer);
          }

          // This URI must match the path built by GetTilesFolderAsync (local/tiles/{id}) and the
          // file name above, because the tile loads the image through ms-appdata.
          return string.Format("ms-appdata:///local/tiles/{0}/{1}.png", project.Id, i);
        });

      return files;
    }

    /// <summary>
    /// Gets the tiles folder asynchronous.
    /// </summary>
    /// <param name="project">The project.</param>
    private async Task<StorageFolder> GetTilesFolderAsync(Project project)
    {
      // OpenIfExists lets repeated calls reuse the existing folders instead of failing.
      var folder = await ApplicationData.Current.LocalFolder.CreateFolderAsync("tiles", CreationCollisionOption.OpenIfExists);
      var projectFolder = await folder.CreateFolderAsync(project.Id.ToString(), CreationCollisionOption.OpenIfExists);

      return projectFolder;
    }
  }
}
