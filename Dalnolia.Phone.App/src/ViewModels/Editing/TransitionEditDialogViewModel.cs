/*
 * Runs a dialog where the user picks a transition and its duration for a media clip while a
 * preview plays. On initialize it loads the transition list and starts the duration at the clip's
 * original length. It also builds a private composition holding a clone of the clip, so previews
 * never touch the real one. Changing the selection rebuilds the preview at once, while changing
 * the duration resets a one-second timer whose callback rebuilds it. Apply writes the same
 * settings to whichever clip it is given.
 */
using Dalnolia.Model;
using Dalnolia.Phone.AppService;
using Dalnolia.Phone.App.Views.Editing;
using Dalnolia.Phone.Common.UI;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Windows.Foundation.Collections;
using Windows.Media.Effects;

namespace Dalnolia.Phone.App.ViewModels.Editing
{
    public class TransitionEditDialogViewModel : ConfirmationDialogViewModelBase
    {
        private readonly MediaClipViewModel _mediaClip;
        private Windows.Media.Editing.MediaComposition _previewComposition;
        private Windows.Media.Editing.MediaClip _previewClip;
        private ExpiringTimer _updatePreviewTimer;
        private double _duration;
        private Caliburn.Micro.BindableCollection<Transition> _availableTransitions;
        private Transition _selectedAvailableTransition;

        public TransitionEditDialogViewModel(ViewModelService viewModelService, MediaClipViewModel mediaClip)
            : base(viewModelService)
        {
            _mediaClip = mediaClip;

            // The timer is built with a one-second span and UpdatePreview as its callback;
            // OnDurationChanged resets it on every duration change.
            _updatePreviewTimer = new ExpiringTimer(TimeSpan.FromSeconds(1), UpdatePreview);

            AvailableTransitions = new Caliburn.Micro.BindableCollection<Transition>();
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();

            // Transitions load before the preview clip exists, so the first selection skips
            // UpdatePreview. Likewise, setting Duration next only stores it, because
            // OnDurationChanged returns while _previewClip is null.
            LoadTransitions();

            // For a clip 12.5 seconds long, the duration starts at 12.5.
            Duration = _mediaClip.Clip.OriginalDuration.TotalSeconds;

            _previewComposition = new Windows.Media.Editing.MediaComposition();

            // Previews add effects only to this clone; the project's clip changes only when Apply
            // is called with it.
            _previewClip = _mediaClip.Clip.Clone();
            _previewComposition.Clips.Add(_previewClip);

            // This is the first preview, built once the selection, the duration and the preview
            // clip are all set.
            UpdatePreview();
        }

        private void LoadTransitions()
        {
            IList<Transition> transitions = ViewModelService.TransitionsService.GetTransitions();
            AvailableTransitions.AddRange(transitions);

            // Expects the service to return at least one transition; reading index 0 of an empty
            // collection throws.
            SelectedAvailableTransition = AvailableTransitions[0];
        }

        /// <summary>
        /// Before OnInitialize creates the preview clip there is nothing to refresh. Afterwards
        /// each change resets the timer instead of rebuilding the preview directly.
        /// </summary>
        public void OnDurationChanged()
        {
            if (_previewClip == null)
            {
                return;
            }

            _updatePreviewTimer.Reset();
        }

        public double Duration
        {
            get { return _duration; }
            set
            {
                if (_duration == value)
                {
                    return;
                }

                _duration = value;

                OnDurationChanged();
                NotifyOfPropertyChange("Duration");
            }
        }

        public Caliburn.Micro.BindableCollection<Transition> AvailableTransitions
        {
            get { return _availableTransitions; }
            private set
            {
                if (_availableTransitions == value)
                {
                    return;
                }

                _availableTransitions = value;

                NotifyOfPropertyChange("AvailableTransitions");
            }
        }

        public Transition SelectedAvailableTransition
        {
            get { return _selectedAvailableTransition; }
            set
            {
                if (_selectedAvailableTransition == value)
                {
                    return;
                }

                _selectedAvailableTransition = value;

                // The first selection, in LoadTransitions, comes before the preview clip exists.
                if (_previewClip != null)
                {
                    UpdatePreview();
                }

                NotifyOfPropertyChange("SelectedAvailableTransition");
            }
        }

        /// <summary>
        /// Keeps the chosen transition and its duration in the clip's UserData, and as a begin and an
        /// end transition effect on the clip in place of any earlier ones; "none" only removes them.
        /// </summary>
        public void Apply(MediaClipViewModel mediaClip)
        {
            var clip = mediaClip.Clip;
            // Invariant culture keeps the stored text the same in every locale, so a duration of
            // 2.5 is written as "2.5", not "2,5".
            var id = SelectedAvailableTransition.Id.ToString(CultureInfo.InvariantCulture);
            var duration = Duration.ToString(CultureInfo.InvariantCulture);

            clip.UserData["Transition"] = id;
            clip.UserData["TransitionDuration"] = duration;

            // ToList collects the matches before any removal, so the collection is not changed
            // while it is being enumerated.
            foreach (var old in clip.VideoEffectDefinitions.Where(e => IsTransitionEffect(e)).ToList())
            {
                clip.VideoEffectDefinitions.Remove(old);
            }

            if (SelectedAvailableTransition.Id == (int)TransitionType.None)
            {
                return;
            }

            // The two definitions carry the same id and duration as UserData and differ only in
            // their Type. IsTransitionEffect uses that Type to find them again on the next Apply.
            foreach (var type in new[] { EffectsService.EffectTypes.TransitionBegin, EffectsService.EffectTypes.TransitionEnd })
            {
                var properties = new PropertySet();
                properties[EffectsService.PropertyKeys.Type] = type;
                properties["Transition"] = id;
                properties["Duration"] = duration;
                clip.VideoEffectDefinitions.Add(new VideoEffectDefinition(null, properties));
            }
        }

        /// <summary>
        /// Only effects whose Type property is TransitionBegin or TransitionEnd count. Effects with
        /// no properties or no Type are left in place by Apply.
        /// </summary>
        private static bool IsTransitionEffect(IVideoEffectDefinition effect)
        {
            if (effect.Properties == null || !effect.Properties.ContainsKey(EffectsService.PropertyKeys.Type))
            {
                return false;
            }

            var type = effect.Properties[EffectsService.PropertyKeys.Type].ToString();
            return type == EffectsService.EffectTypes.TransitionBegin || type == EffectsService.EffectTypes.TransitionEnd;
        }

        private void UpdatePreview()
        {
            // The preview clip takes the chosen transition and duration first, as Apply gives them.
            Apply(new MediaClipViewModel(_previewClip));

            // Preview frames are 480 by 270 pixels, a 16:9 size. The attached view must implement
            // IPreviewDialogView, or the cast in PreviewDialogView throws.
            PreviewDialogView.UpdateSource(_previewComposition.GeneratePreviewMediaStreamSource(240 * 2, 135 * 2));
        }

        private IPreviewDialogView PreviewDialogView { get { return (IPreviewDialogView)GetView(); } }
    }
}
