/*
 * Edits an image clip's length and its single clip effect on a preview copy, then writes the
 * choices to a clip view model in Apply. OnInitialize loads the effect list and reads the current
 * length and effect id. It then clones the clip into a private one-clip MediaComposition and draws
 * a first preview. Later edits to Duration or SelectedEffect change only the cloned _previewClip.
 * A length edit calls Reset on _updatePreviewTimer, whose callback is UpdatePreview, while an
 * effect edit rebuilds the preview at once. Apply repeats the same trim and effect swap on the
 * clip it is given.
 */
namespace Dalnolia.Phone.App.ViewModels.Editing
{
    using Dalnolia.Phone.App.Views.Editing;
    using Dalnolia.Phone.AppService;
    using System;
    using System.Linq;
    using Windows.Media.Editing;

    public class ImageMediaClipEditDialogViewModel : ConfirmationDialogViewModelBase
    {
        /// <summary>
        /// The source clip. This dialog only reads and clones it; Apply gets its target as a
        /// separate argument.
        /// </summary>
        private MediaClipViewModel _mediaClip;
        /// <summary>
        /// Both preview fields are null until OnInitialize. The change handlers test _previewClip
        /// for null, so they do nothing during setup.
        /// </summary>
        private MediaComposition _previewComposition;
        private MediaClip _previewClip;
        /// <summary>
        /// Its callback is UpdatePreview, with a one-second span. Only OnDurationChanged resets it;
        /// effect changes call UpdatePreview directly.
        /// </summary>
        private readonly Phone.Common.UI.ExpiringTimer _updatePreviewTimer;

        public ImageMediaClipEditDialogViewModel(ViewModelService viewModelService, MediaClipViewModel mediaClip)
            : base(viewModelService)
        {
            this._mediaClip = mediaClip;

            this._updatePreviewTimer = new Dalnolia.Phone.Common.UI.ExpiringTimer(
                TimeSpan.FromSeconds(1),
                this.UpdatePreview);

            this.Effects = new Caliburn.Micro.BindableCollection<Model.Effect>();
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();

            // LoadEffects must run first, because the Single lookup below searches Effects.
            this.LoadEffects();

            // Duration is kept in seconds, while the other clip dialogs work in milliseconds.
            this.Duration = this._mediaClip.Clip.TrimmedDuration.TotalSeconds;
            // Single throws unless exactly one loaded effect has the stored id. MediaClipViewModel
            // reports 0 when the clip stores no id. Both setters above run while _previewClip is
            // still null, so their handlers return at once.
            this.SelectedEffect = this.Effects.Single(
                e => e.Id == this._mediaClip.SelectedEffect);

            // The clone carries every trial trim and effect, so the real clip stays unchanged
            // until Apply.
            _previewComposition = new MediaComposition();
            _previewClip = this._mediaClip.Clip.Clone();
            _previewComposition.Clips.Add(_previewClip);

            this.UpdatePreview();
        }

        private void LoadEffects()
        {
            var effects = this.ViewModelService.EffectsService.GetEffects();

            this.Effects.AddRange(effects);

            // Effects[0] throws on an empty list. OnInitialize replaces this default with the
            // clip's stored effect.
            this.SelectedEffect = this.Effects[0];
        }

        protected override void OnDeactivate(bool close)
        {
            base.OnDeactivate(close);

            // The timer is stopped on every deactivation, whether or not close is true.
            this._updatePreviewTimer.Stop();
        }

        private double _duration;
        public double Duration
        {
            get
            {
                return this._duration;
            }
            set
            {
                if (this._duration == value)
                {
                    return;
                }

                this._duration = value;
                this.OnDurationChanged();
                this.NotifyOfPropertyChange("Duration");
            }
        }

        public void OnDurationChanged()
        {
            if (this._previewClip == null)
            {
                return;
            }

            // The clip is taken to run CompositionService.MaxLengths.Image seconds untrimmed, so
            // cutting the difference from the end leaves Duration seconds. For example, with a
            // 10-second maximum and a Duration of 4, the end trim is 6 seconds.
            var trimEnd = CompositionService.MaxLengths.Image - this.Duration;

            this._previewClip.TrimTimeFromEnd = TimeSpan.FromSeconds(trimEnd);

            this._updatePreviewTimer.Reset();
        }

        private Caliburn.Micro.BindableCollection<Model.Effect> _effects;
        public Caliburn.Micro.BindableCollection<Model.Effect> Effects
        {
            get
            {
                return this._effects;
            }
            private set
            {
                if (this._effects == value)
                {
                    return;
                }

                this._effects = value;
                this.NotifyOfPropertyChange("Effects");
            }
        }

        private Model.Effect _selectedEffect;
        public Model.Effect SelectedEffect
        {
            get
            {
                return this._selectedEffect;
            }
            set
            {
                if (this._selectedEffect == value)
                {
                    return;
                }

                this._selectedEffect = value;
                this.OnSelectedEffectChanged();
                this.NotifyOfPropertyChange("SelectedEffect");
            }
        }

        public void OnSelectedEffectChanged()
        {
            if (this._previewClip == null)
            {
                return;
            }

            this.ReplaceClipEffect(this._previewClip);
            this.UpdatePreview();
        }

        private void ReplaceClipEffect(MediaClip clip)
        {
            // SingleOrDefault throws if more than one definition passes IsClipEffect, so a clip
            // may carry at most one clip effect. Removing before adding keeps that true, and
            // effects that are not clip effects stay in place.
            var oldClipEffect = clip.VideoEffectDefinitions.SingleOrDefault(
                e => this.ViewModelService.EffectsService.IsClipEffect(e));
            if (oldClipEffect != null)
            {
                clip.VideoEffectDefinitions.Remove(oldClipEffect);
            }

            // Choosing the none effect leaves the clip with no clip effect at all.
            if (!this.SelectedEffect.IsNone)
            {
                clip.VideoEffectDefinitions.Add(
                    this.ViewModelService.EffectsService.CreateClipEffect(this.SelectedEffect));
            }
        }

        private void UpdatePreview()
        {
            // GetView yields null when no view is attached, and then the preview is skipped.
            var view = this.PreviewDialogView;
            if (view == null)
            {
                return;
            }

            // Rebuilds the whole 480 by 270 preview stream from the composition. Changes to
            // _previewClip only become visible after this call.
            view.UpdateSource(this._previewComposition.GeneratePreviewMediaStreamSource(480, 270));
        }

        private IPreviewDialogView PreviewDialogView
        {
            get
            {
                return (IPreviewDialogView)this.GetView();
            }
        }

        public void Apply(MediaClipViewModel mediaClip)
        {
            // Uses the same formula as OnDurationChanged, but on the given clip rather than the
            // preview clone.
            mediaClip.Clip.TrimTimeFromEnd = TimeSpan.FromSeconds(
                CompositionService.MaxLengths.Image - this.Duration);
            // The id goes into the clip's user data, where OnInitialize reads it back through
            // MediaClipViewModel.SelectedEffect.
            mediaClip.SelectedEffect = this.SelectedEffect.Id;
            this.ReplaceClipEffect(mediaClip.Clip);
        }
    }
}
