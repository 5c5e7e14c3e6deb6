/*
 * Implements ICaptureView for the camera page: each capture state is shown as the visual state of
 * the same name, the overlays are toggled, the capture element shows the live camera and the
 * preview element plays a recorded file or a stream.
 */
using System;
using Dalnolia.Model;
using Dalnolia.Phone.App.ViewModels.Capture;
using Dalnolia.Phone.Common.Extensions;
using Windows.Media.Capture;
using Windows.Media.Core;
using Windows.Storage;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Media;

namespace Dalnolia.Phone.App.Views.Capture
{
    /// <summary>
    /// The camera page: live preview, the recorded shots and the effect and settings overlays.
    /// </summary>
    public sealed partial class CaptureView : ICaptureView
    {
        public CaptureView()
        {
            InitializeComponent();
            SetOverlayState(OverlayState.None);
        }

        public void SetCaptureState(CaptureState state)
        {
            // The enum member's name is used as the visual state name, so both must be spelled
            // alike.
            GoToState(state.ToString());
        }

        public void SetOverlayState(OverlayState state)
        {
            // Any value but SelectEffect or ChangeSettings, None included, collapses both
            // overlays.
            EffectOverlay.Visibility = state == OverlayState.SelectEffect ? Visibility.Visible : Visibility.Collapsed;
            SettingsOverlay.Visibility = state == OverlayState.ChangeSettings ? Visibility.Visible : Visibility.Collapsed;
        }

        public void SetCaptureSource(MediaCapture mediaCapture)
        {
            CaptureElement.Source = mediaCapture;
        }

        /// <summary>
        /// Being async void, it returns at the first await, so callers can't wait for the source to
        /// be set or catch its errors.
        /// </summary>
        public async void SetPreviewSource(StorageFile file, bool autoPlay, Effect effect = null)
        {
            PreviewElement.AutoPlay = autoPlay;
            // Effects from an earlier preview are removed so they don't stack on this source.
            PreviewElement.RemoveAllEffects();
            // A null or none effect leaves the preview plain; otherwise the effect's properties
            // become the property set the platform call takes.
            if (effect != null && !effect.IsNone)
                PreviewElement.AddVideoEffect(effect.ActivatableClassId, false, effect.Properties.ToPropertySet());
            PreviewElement.SetSource(await file.OpenReadAsync(), file.ContentType);
        }

        public void SetPreviewSource(IMediaSource mediaSource, bool autoPlay)
        {
            PreviewElement.AutoPlay = autoPlay;
            PreviewElement.RemoveAllEffects();
            PreviewElement.SetMediaStreamSource(mediaSource);
        }

        public void ClearPreview()
        {
            PreviewElement.Stop();
            // Stopping alone keeps the media loaded; setting Source to null unloads it.
            PreviewElement.Source = null;
        }

        public void ShowEffectOverlay()
        {
            EffectOverlay.Visibility = Visibility.Visible;
        }

        public void SetResolutionSelectionPoint(double angle)
        {
            ((CompositeTransform)ResolutionSelectionPoint.RenderTransform).Rotation = angle;
        }
    }
}
