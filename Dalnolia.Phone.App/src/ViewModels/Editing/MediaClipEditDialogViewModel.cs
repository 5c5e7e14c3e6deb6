/*
 * Edits a video clip's volume, start and end trims and its single clip effect against a cloned
 * preview clip, then copies the result to a clip view model in Apply. OnInitialize loads the
 * effects and fills every property from the source clip before the clone exists, so the change
 * handlers skip the preview during setup. Trims appear as a lower and an upper thumb in
 * milliseconds, on a scale from 0 to the original duration. Each thumb change rewrites one trim on
 * _previewClip and regenerates the preview. A volume change only sets the clone's volume. Apply
 * turns the thumbs back into trims on the clip it is given.
 */
namespace Dalnolia.Phone.App.ViewModels.Editing
{
    using Dalnolia.Phone.App.Views.Editing;
    using System;
    using System.Linq;
    using Windows.Media.Editing;

    public class MediaClipEditDialogViewModel : ConfirmationDialogViewModelBase
    {
        /// <summary>
        /// The source clip, which is only read and cloned here. Apply gets its target as a separate
        /// argument.
        /// </summary>
        private MediaClipViewModel _mediaClip;
        /// <summary>
        /// Null until OnInitialize. Every change handler checks _previewClip for null and returns
        /// early before then.
        /// </summary>
        private MediaComposition _previewComposition;
        private MediaClip _previewClip;

        public MediaClipEditDialogViewModel(ViewModelService viewModelService, MediaClipViewModel mediaClip)
            : base(viewModelService)
        {
            this._mediaClip = mediaClip;
            
            this.Effects = new Caliburn.Micro.BindableCollection<Model.Effect>();
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();

            this.LoadEffects();

            // just set volume here, because none of our viewmodel work matters
            // all the logic should already be done by the caller
            this.Volume = this._mediaClip.Clip.Volume;

            this.Minimum = 0;
            // Maximum is the untrimmed length, so the thumbs mark positions in the original media
            // rather than in the trimmed clip.
            this.Maximum = this._mediaClip.Clip.OriginalDuration.TotalMilliseconds;
            // For example, a 10000 ms original with 2000 ms trimmed from the start and 3000 ms
            // from the end gives a LowerValue of 2000, an UpperValue of 7000 and a RangeValue of
            // 5000.
            this.LowerValue = this._mediaClip.Clip.TrimTimeFromStart.TotalMilliseconds;
            // UpperValue is the end position: the original length minus the end trim.
            this.UpperValue = this._mediaClip.Clip.OriginalDuration.TotalMilliseconds -
                this._mediaClip.Clip.TrimTimeFromEnd.TotalMilliseconds;
            // Single throws unless exactly one loaded effect has the stored id. The id reads as 0
            // when the clip has none.
            this.SelectedEffect = this.Effects.Single(
                e => e.Id == this._mediaClip.SelectedEffect);

            _previewComposition = new MediaComposition();
            // Trial volume, trims and effects go to this clone only, leaving the real clip
            // untouched until Apply.
            _previewClip = this._mediaClip.Clip.Clone();
            _previewComposition.Clips.Add(_previewClip);

            this.UpdatePreview();
        }

        private void LoadEffects()
        {
            var effects = this.ViewModelService.EffectsService.GetEffects();

            this.Effects.AddRange(effects);

            // Effects[0] throws on an empty list. OnInitialize overwrites this default with the
            // clip's stored effect.
            this.SelectedEffect = this.Effects[0];
        }

        private bool _isLooped;
        public bool IsLooped
        {
            get
            {
                return this._isLooped;
            }
            set
            {
                if (this._isLooped == value)
                {
                    return;
                }

                this._isLooped = value;
                this.NotifyOfPropertyChange("IsLooped");
            }
        }

        private double _volume;
        public double Volume
        {
            get
            {
                return this._volume;
            }
            set
            {
                if (this._volume == value)
                {
                    return;
                }

                this._volume = value;
                this.OnVolumeChanged();
                this.NotifyOfPropertyChange("Volume");
            }
        }

        /// <summary>
        /// Only the clone's volume changes, and no new preview stream is built here.
        /// </summary>
        public void OnVolumeChanged()
        {
            if (this._previewClip == null)
            {
                return;
            }

            this._previewClip.Volume = this.Volume;
        }

        private double _minimum;
        public double Minimum
        {
            get
            {
                return this._minimum;
            }
            set
            {
                if (this._minimum == value)
                {
                    return;
                }

                this._minimum = value;
                this.NotifyOfPropertyChange("Minimum");
            }
        }

        private double _maximum;
        public double Maximum
        {
            get
            {
                return this._maximum;
            }
            set
            {
                if (this._maximum == value)
                {
                    return;
                }

                this._maximum = value;
                this.NotifyOfPropertyChange("Maximum");
            }
        }

        private double _lowerValue;
        public double LowerValue
        {
            get
            {
                return this._lowerValue;
            }
            set
            {
                if (this._lowerValue == value)
                {
                    return;
                }

                this._lowerValue = value;
                // RangeValue is derived from both thumbs, so its change is announced whenever
                // either thumb moves.
                this.NotifyOfPropertyChange("RangeValue");
                this.OnLowerValueChanged();
                this.NotifyOfPropertyChange("LowerValue");
            }
        }

        /// <summary>
        /// Keeps the preview clip's start trim equal to the lower thumb in milliseconds, and
        /// regenerates the preview.
        /// </summary>
        public void OnLowerValueChanged()
        {
            if (this._previewClip == null)
            {
                return;
            }

            this._previewClip.TrimTimeFromStart = TimeSpan.FromMilliseconds(
                this.LowerValue);
            this.UpdatePreview();
        }

        private double _upperValue;
        public double UpperValue
        {
            get
            {
                return this._upperValue;
            }
            set
            {
                if (this._upperValue == value)
                {
                    return;
                }

                this._upperValue = value;
                this.NotifyOfPropertyChange("RangeValue");
                this.OnUpperValueChanged();
                this.NotifyOfPropertyChange("UpperValue");
            }
        }

        public void OnUpperValueChanged()
        {
            if (this._previewClip == null)
            {
                return;
            }

            // The end trim is the distance from the upper thumb to the original end. With a
            // Maximum of 10000 and an UpperValue of 7000, the preview loses its last 3000 ms.
            this._previewClip.TrimTimeFromEnd = TimeSpan.FromMilliseconds(
                this.Maximum - this.UpperValue);
            this.UpdatePreview();
        }

        /// <summary>
        /// The kept length in milliseconds. It has no field, so it relies on both thumb setters to
        /// announce its changes.
        /// </summary>
        public double RangeValue
        {
            get
            {
                return this.UpperValue - this.LowerValue;
            }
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
            // SingleOrDefault throws if more than one definition passes IsClipEffect. Removing
            // before adding keeps at most one clip effect, and other effects stay in place.
            var oldClipEffect = clip.VideoEffectDefinitions.SingleOrDefault(
                e => this.ViewModelService.EffectsService.IsClipEffect(e));
            if (oldClipEffect != null)
            {
                clip.VideoEffectDefinitions.Remove(oldClipEffect);
            }

            // The none effect leaves the clip without any clip effect.
            if (!this.SelectedEffect.IsNone)
            {
                clip.VideoEffectDefinitions.Add(
                    this.ViewModelService.EffectsService.CreateClipEffect(this.SelectedEffect));
            }
        }

        private void UpdatePreview()
        {
            // Casts whatever GetView returns to IPreviewDialogView. It then rebuilds the 480 by
            // 270 preview stream from the one-clip composition.
            this.PreviewDialogView.UpdateSource(this._previewComposition.GeneratePreviewMediaStreamSource(480, 270));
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
            // Uses the same millisecond conversions as the thumb handlers, but on the given clip.
            // It then stores the effect id in user data and swaps in the matching effect
            // definition.
            mediaClip.Clip.Volume = this.Volume;
            mediaClip.Clip.TrimTimeFromStart = TimeSpan.FromMilliseconds(this.LowerValue);
            mediaClip.Clip.TrimTimeFromEnd = TimeSpan.FromMilliseconds(this.Maximum - this.UpperValue);
            mediaClip.SelectedEffect = this.SelectedEffect.Id;
            this.ReplaceClipEffect(mediaClip.Clip);
        }
    }
}
