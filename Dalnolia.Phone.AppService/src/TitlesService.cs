/*
 * Renders a line of text as a PNG image in the app's local "titles" folder, and deletes such
 * images by name. CreateTitleImageAsync finds the root Panel of the current page through
 * FindPanelForRendering. It sizes a TitleView to that panel, briefly puts the view into the visual
 * tree so RenderTargetBitmap can capture it, then encodes the captured pixels as PNG.
 * GetTitlesFolder gives both creation and deletion the same folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Windows.Foundation;
using Windows.Graphics.Imaging;
using Windows.Storage;
using Windows.Storage.Streams;
using Windows.UI;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media.Imaging;
using Caliburn.Micro;
using Dalnolia.Model;
using Dalnolia.Phone.Common;
using Dalnolia.AppService;
using System.Runtime.InteropServices.WindowsRuntime;

namespace Dalnolia.Phone.AppService
{
    public class TitlesService
    {
        private static readonly ILog Log = LogManager.GetLog(typeof (TitlesService));

        public const double DefaultFontSize = 57.50;

        /// <summary>
        /// The file name is filename plus ".png", and an existing file with that name is replaced;
        /// the image takes the panel's ActualWidth and ActualHeight, so its size follows the
        /// current page layout.
        /// </summary>
        public async Task<StorageFile> CreateTitleImageAsync(string filename, string text, Font font, double size,
            Color foreground, Color background)
        {
            // Find the panel on which to render the image.
            var panel = FindPanelForRendering();

            var titleView = new TitleView
            {
                Text = text,
                Fill = background,
                Width = panel.ActualWidth,
                Height = panel.ActualHeight,
                Font = font.Family,
                TextForeground = foreground,
                Size = size
            };

            // Render the image using the render target bitmap.

            var renderTargetBitmap = new RenderTargetBitmap();

            // RenderTargetBitmap renders only elements that are in the visual tree, so the view is
            // added first; index 0 makes it the bottom-most child, drawn beneath the page's own
            // children.
            panel.Children.Insert(0, titleView);
            await renderTargetBitmap.RenderAsync(titleView);
            // The view is taken out again right after capture, and the pixels remain available
            // from renderTargetBitmap.
            panel.Children.Remove(titleView);

            // The buffer holds BGRA8 pixels, four bytes each, so PixelWidth × PixelHeight × 4
            // bytes.
            var buffer = await renderTargetBitmap.GetPixelsAsync();

            var folder = await GetTitlesFolder();

            var file = await folder.CreateFileAsync(string.Format("{0}.png", filename), CreationCollisionOption.ReplaceExisting);
            using (var stream = await file.OpenAsync(FileAccessMode.ReadWrite))
            {
                var encoder = await BitmapEncoder.CreateAsync(BitmapEncoder.PngEncoderId, stream);

                // Width and height come from the bitmap's pixel size rather than the panel's
                // layout size, because on scaled displays the two differ; alpha is ignored, so the
                // PNG is opaque, and it is tagged at 96 DPI.
                encoder.SetPixelData(
                    BitmapPixelFormat.Bgra8,
                    BitmapAlphaMode.Ignore,
                    (uint)renderTargetBitmap.PixelWidth,
                    (uint)renderTargetBitmap.PixelHeight,
                    96,
                    96,
                    buffer.ToArray());

                // Flushing writes the encoded PNG to the stream before the using block disposes
                // it.
                await encoder.FlushAsync();
            }

            return file;
        }

        /// <summary>
        /// Only FileNotFoundException is caught and logged, so deleting a title that does not exist
        /// does not fail for the caller, while other errors still propagate.
        /// </summary>
        public async Task DeleteTitleImageAsync(string filename)
        {
            try
            {
                var folder = await GetTitlesFolder();
                var file = await folder.GetFileAsync(string.Format("{0}.png", filename));
                await file.DeleteAsync();
            }
            catch (FileNotFoundException exp)
            {
                Log.Error(exp);
            }
        }

        private Task<StorageFolder> GetTitlesFolder()
        {
            // OpenIfExists creates the folder on first use and reuses it after that.
            return ApplicationData.Current.LocalFolder.CreateFolderAsync("titles", CreationCollisionOption.OpenIfExists).AsTask();
        }

        /// <summary>
        /// Returns null unless the window content is a Frame showing a Page whose content is a
        /// Panel.
        /// </summary>
        private Panel FindPanelForRendering()
        {
            if (!(Window.Current.Content is Frame))
            {
                return null;
            }

            var frame = (Frame)Window.Current.Content;

            if (!(frame.Content is Page))
            {
                return null;
            }

            var page = (Page)frame.Content;

            return page.Content as Panel;
        }
    }
}
