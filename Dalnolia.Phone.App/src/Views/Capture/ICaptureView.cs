/*
 * Contract a capture screen exposes so its caller can switch capture and overlay states, attach a
 * live MediaCapture source, load or clear a preview, show the effect overlay and place the
 * resolution selection point by an angle.
 */
using Dalnolia.Model;
using Dalnolia.Phone.App.ViewModels.Capture;
using System.Runtime.InteropServices.WindowsRuntime;
using Windows.Media.Capture;
using Windows.Media.Core;
using Windows.Storage;
using Windows.UI.Xaml.Media.Imaging;

namespace Dalnolia.Phone.App.Views.Capture
{
    public interface ICaptureView
    {
        void SetCaptureState(CaptureState state);
        void SetOverlayState(OverlayState state);

        void SetCaptureSource(MediaCapture mediaCapture);
        /// <summary>
        /// Only this file-based overload takes an Effect, and it defaults to null; the IMediaSource
        /// overload has no effect parameter.
        /// </summary>
        void SetPreviewSource(StorageFile file, bool autoPlay, Effect effect = null);
        void SetPreviewSource(IMediaSource mediaSource, bool autoPlay);

        void ClearPreview();

        void ShowEffectOverlay();

        void SetResolutionSelectionPoint(double angle);
    }
}
