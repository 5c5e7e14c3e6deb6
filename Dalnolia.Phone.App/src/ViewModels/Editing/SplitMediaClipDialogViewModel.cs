/*
 * Splits a clip at a chosen point within its trimmed length. OnInitialize sets up a slider from 0
 * to the trimmed duration in milliseconds, starts SplitValue at 0, and shows a preview of a cloned
 * clip. Moving the slider does not regenerate the preview. Apply shortens a clip so that it ends
 * at the split point. Create builds a clone that starts at the split point and takes the next
 * Index.
 */
namespace Dalnolia.Phone.App.ViewModels.Editing
{
    using Dalnolia.Phone.App.Views.Editing;
    using System;
    using Windows.Media.Editing;

    public class SplitMediaClipDialogViewModel : ConfirmationDialogViewModelBase
    {
        private MediaClipViewModel _mediaClip;
        private MediaComposition _previewComposition;
        private MediaClip _previewClip;

        public SplitMediaClipDialogViewModel(ViewModelService viewModelService, MediaClipViewModel mediaClip)
            : base(viewModelService)
        {
            this._mediaClip = mediaClip;
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();

            this.Minimum = 0;
            // Maximum is the trimmed length, so SplitValue counts from the clip's current start,
            // not from the start of the source media.
            this.Maximum = this._mediaClip.Clip.TrimmedDuration.TotalMilliseconds;
            this.SplitValue = this.Minimum;

            _previewComposition = new MediaComposition();
            _previewClip = this._mediaClip.Clip.Clone();
            _previewComposition.Clips.Add(_previewClip);

            this.PreviewDialogView.UpdateSource(this._previewComposition.GeneratePreviewMediaStreamSource(480, 270));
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
                // UpperValue depends on Maximum, so its change is announced too.
                this.NotifyOfPropertyChange("UpperValue");
                this.NotifyOfPropertyChange("Maximum");
            }
        }

        private double _splitValue;
        public double SplitValue
        {
            get
            {
                return this._splitValue;
            }
            set
            {
                if (this._splitValue == value)
                {
                    return;
                }

                this._splitValue = value;
                // UpperValue depends on SplitValue, so both changes are announced.
                this.NotifyOfPropertyChange("UpperValue");
                this.NotifyOfPropertyChange("SplitValue");
            }
        }

        /// <summary>
        /// Milliseconds left after the split point. With a 10000 ms trimmed clip and a SplitValue
        /// of 4000, this is 6000.
        /// </summary>
        public double UpperValue
        {
            get
            {
                return this.Maximum - this.SplitValue;
            }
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
            // Adding UpperValue to the existing end trim keeps only the first SplitValue
            // milliseconds. In the example above, 6000 ms more is cut from the end, leaving 4000
            // ms.
            mediaClip.Clip.TrimTimeFromEnd = mediaClip.Clip.TrimTimeFromEnd + TimeSpan.FromMilliseconds(this.UpperValue);
        }

        public MediaClipViewModel Create(MediaClipViewModel mediaClipViewModel)
        {
            var clip = mediaClipViewModel.Clip.Clone();
            // Adding SplitValue to the start trim makes the clone begin at the split point. In the
            // example above, its first 4000 ms are dropped, and 6000 ms remain while its end trim
            // is unchanged.
            clip.TrimTimeFromStart = clip.TrimTimeFromStart + TimeSpan.FromMilliseconds(this.SplitValue);

            // The Index is one more than the Index of the dialog's own clip, not the argument's.
            return new MediaClipViewModel(clip) { Index = this._mediaClip.Index + 1 };
        }
    }
}
