/*
 * Edits a title clip in a dialog and shows a live preview. The dialog loads text, colors, font,
 * size and duration from the clip's view model, then plays a clone of the clip in a private
 * preview composition. Each later edit calls Reset on a one-second timer, whose callback renders a
 * new title image and swaps it in as the preview clip. CreateAsync builds a separate clip from the
 * current settings and does not modify the original. Confirm first hides the on-screen keyboard if
 * it is showing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Windows.Foundation;
using Windows.Media.Editing;
using Windows.Storage;
using Windows.UI.ViewManagement;
using Caliburn.Micro;
using Dalnolia.Phone.App.Resources;
using Dalnolia.Phone.App.Views.Editing;
using Dalnolia.Phone.AppService;
using Dalnolia.Phone.Common.UI;

namespace Dalnolia.Phone.App.ViewModels.Editing
{
    public class TitleMediaClipEditDialogViewModel : ConfirmationDialogViewModelBase
    {
        private readonly TitleMediaClipViewModel _mediaClip;
        /// <summary>
        /// The timer's callback always runs a full rebuild of the title image. It is stopped when
        /// the dialog deactivates, so no rebuild starts after closing.
        /// </summary>
        private readonly ExpiringTimer _updatePreviewTimer;

        private MediaComposition _previewComposition;
        private MediaClip _previewClip;

        /// <summary>
        /// Flips after each successful image render, so consecutive rebuilds write to the two
        /// preview names in turn.
        /// </summary>
        private bool _fileSwitched;
        public TitleMediaClipEditDialogViewModel(ViewModelService viewModelService, TitleMediaClipViewModel mediaClip)
            : base(viewModelService)
        {
            _mediaClip = mediaClip;
            _updatePreviewTimer = new ExpiringTimer(TimeSpan.FromSeconds(1), () => UpdatePreview(true));

            Backgrounds = new BindableCollection<Windows.UI.Color>(ViewModelService.ColorsService.GetBackgrounds());
            Foregrounds = new BindableCollection<Windows.UI.Color>(ViewModelService.ColorsService.GetForegrounds());
            Fonts = new BindableCollection<Dalnolia.Model.Font>(ViewModelService.FontsService.GetFonts());
        }

        protected override void OnInitialize()
        {
            // The properties below are set while _previewClip is still null. Their change handlers
            // therefore skip the timer, and the single UpdatePreview(false) call at the end draws
            // the first preview.
            base.OnInitialize();

            Text = _mediaClip.Text;
            // The stored Background and Foreground values are used as indexes into the color
            // lists. Single throws unless exactly one font has the stored id.
            SelectedBackground = Backgrounds[_mediaClip.Background];
            SelectedForeground = Foregrounds[_mediaClip.Foreground];
            SelectedFont = Fonts.Single(f => f.Id == _mediaClip.Font);
            Size = _mediaClip.Size;
            Duration = _mediaClip.Clip.TrimmedDuration.TotalSeconds;

            _previewComposition = new MediaComposition();
            // The preview plays a clone, so trimming or replacing it leaves the project's clip
            // unchanged.
            _previewClip = _mediaClip.Clip.Clone();
            _previewComposition.Clips.Add(_previewClip);

            UpdatePreview(false);
        }

        protected override void OnDeactivate(bool close)
        {
            base.OnDeactivate(close);
            _updatePreviewTimer.Stop();
        }

        /// <summary>
        /// With rebuild false, the current preview composition is only pushed to the view again.
        /// With rebuild true, a title image is rendered, a clip at the full title maximum length is
        /// built from it, and the clip is then trimmed to Duration and replaces the old preview
        /// clip. If rendering fails or returns no file, the method exits and the old preview stays.
        /// </summary>
        private async void UpdatePreview(bool rebuild)
        {
            if (rebuild)
            {
                StorageFile file = null;
 
                try
                {
                    file = await ViewModelService.TitlesService.CreateTitleImageAsync(_fileSwitched ? "preview1" : "preview2", Text, SelectedFont, Size, SelectedForeground, SelectedBackground);
                    _fileSwitched = !_fileSwitched;
                }
                catch (Exception)
                {
                    return;
                }

                if (file == null)
                    return;

                _previewComposition.Clips.Remove(_previewClip);
                _previewClip = await MediaClip.CreateFromImageFileAsync(file, TimeSpan.FromSeconds(CompositionService.MaxLengths.Title));

                var trimmedDuration = CompositionService.MaxLengths.Title - Duration;
                // The image clip is made at the maximum title length and then trimmed from the
                // end. With a hypothetical 10 s maximum and a Duration of 4, 6 s are trimmed,
                // leaving 4 s.
                _previewClip.TrimTimeFromEnd = TimeSpan.FromSeconds(trimmedDuration);

                _previewComposition.Clips.Add(_previewClip);
            }

            var dialogView = PreviewDialogView;
            // GetView can give null when no view is attached; then the preview is rebuilt but not
            // shown.
            if (dialogView != null)
                dialogView.UpdateSource(_previewComposition.GeneratePreviewMediaStreamSource(480, 270));
        }

        private IPreviewDialogView PreviewDialogView
        {
            get { return (IPreviewDialogView)GetView(); }
        }

        private string _text;
        public string Text
        {
            get { return _text; }
            set
            {
                if (String.Equals(_text, value))
                    return;
                _text = value;
                OnTextChanged();
                NotifyOfPropertyChange(() => Text);
            }
        }

        public void OnTextChanged()
        {
            if (_previewClip == null)
                return;

            // Each text edit calls Reset, and the rebuild happens in the timer's callback instead
            // of once per keystroke here.
            _updatePreviewTimer.Reset();
        }

        private double _duration;
        public double Duration
        {
            get { return _duration; }
            set
            {
                if (_duration == value)
                    return;
                _duration = value;
                OnDurationChanged();
                NotifyOfPropertyChange(() => Duration);
            }
        }

        public void OnDurationChanged()
        {
            if (_previewClip == null)
                return;

            _updatePreviewTimer.Reset();
        }

        public async Task<TitleMediaClipViewModel> CreateAsync()
        {
            // A fresh GUID names the new clip's title image, separate from the two preview names.
            var clip = await ViewModelService.CompositionService.PrepareTitleClipForProjectAsync(Guid.NewGuid().ToString(), Text, SelectedFont, Size, SelectedForeground, SelectedBackground);

            // Trim to desired length
            var trimmedDuration = CompositionService.MaxLengths.Title - Duration;
            clip.TrimTimeFromEnd = TimeSpan.FromSeconds(trimmedDuration);

            // The new view model takes the original clip's Index, so it can stand in at the same
            // place in the timeline.
            return new TitleMediaClipViewModel(clip)
            {
                Index = _mediaClip.Index
            };
        }

        private BindableCollection<Windows.UI.Color> _backgrounds;
        public BindableCollection<Windows.UI.Color> Backgrounds
        {
            get { return _backgrounds; }
            private set
            {
                if (ReferenceEquals(_backgrounds, value))
                    return;
                _backgrounds = value;
                NotifyOfPropertyChange(() => Backgrounds);
            }
        }

        private Windows.UI.Color _selectedBackground;
        public Windows.UI.Color SelectedBackground
        {
            get { return _selectedBackground; }
            set
            {
                if (_selectedBackground == value)
                    return;
                _selectedBackground = value;
                OnSelectedBackgroundChanged();
                NotifyOfPropertyChange(() => SelectedBackground);
            }
        }

        public void OnSelectedBackgroundChanged()
        {
            if (_previewClip == null)
                return;

            _updatePreviewTimer.Reset();
        }

        private BindableCollection<Windows.UI.Color> _foregrounds;
        public BindableCollection<Windows.UI.Color> Foregrounds
        {
            get { return _foregrounds; }
            private set
            {
                if (ReferenceEquals(_foregrounds, value))
                    return;
                _foregrounds = value;
                NotifyOfPropertyChange(() => Foregrounds);
            }
        }

        private Windows.UI.Color _selectedForeground;
        public Windows.UI.Color SelectedForeground
        {
            get { return _selectedForeground; }
            set
            {
                if (_selectedForeground == value)
                    return;
                _selectedForeground = value;
                OnSelectedForegroundChanged();
                NotifyOfPropertyChange(() => SelectedForeground);
            }
        }

        public void OnSelectedForegroundChanged()
        {
            if (_previewClip == null)
                return;

            _updatePreviewTimer.Reset();
        }

        private BindableCollection<Dalnolia.Model.Font> _fonts;
        public BindableCollection<Dalnolia.Model.Font> Fonts
        {
            get { return _fonts; }
            set
            {
                if (ReferenceEquals(_fonts, value))
                    return;
                _fonts = value;
                NotifyOfPropertyChange(() => Fonts);
            }
        }

        private Dalnolia.Model.Font _selectedFont;
        public Dalnolia.Model.Font SelectedFont
        {
            get { return _selectedFont; }
            set
            {
                if (ReferenceEquals(_selectedFont, value))
                    return;
                _selectedFont = value;
                OnSelectedFontChanged();
                NotifyOfPropertyChange(() => SelectedFont);
            }
        }

        public void OnSelectedFontChanged()
        {
            if (_previewClip == null)
                return;

            _updatePreviewTimer.Reset();
        }

        private double _size;
        public double Size
        {
            get { return _size; }
            set
            {
                if (_size == value)
                    return;
                _size = value;
                OnSizeChanged();
                NotifyOfPropertyChange(() => Size);
            }
        }

        public void OnSizeChanged()
        {
            if (_previewClip == null)
                return;

            _updatePreviewTimer.Reset();
        }

        public override void Confirm()
        {
            var inputPane = InputPane.GetForCurrentView();
            // A nonzero occluded height means the keyboard covers part of the screen. The first
            // Confirm then only hides it, and a second Confirm is needed to close the dialog.
            if (inputPane.OccludedRect.Height > 0)
            {
                inputPane.TryHide();
                return;
            }

            base.Confirm();
        }
    }
}
