/*
 * Previews a media composition in a dialog view. Initialization queues setup on the UI thread,
 * which clears the view when the composition has no clips, or else prepares a working copy through
 * the composition service, gives its 480x270 preview stream to the view's player and seeks to
 * StartPosition when it is positive.
 */
using System;
using Windows.Media.Editing;
using Caliburn.Micro;
using Dalnolia.Common.Extensions;
using Dalnolia.Phone.App.Views.Editing;

namespace Dalnolia.Phone.App.ViewModels.Editing
{
    /// <summary>
    /// Preview dialog view model.
    /// </summary>
    public class PreviewDialogViewModel : ViewModelBase
    {
        public TimeSpan StartPosition
        {
            get { return _startPosition; }
            set
            {
                // Returning early on an equal value avoids raising a needless change notification.
                if (TimeSpan.Equals(_startPosition, value))
                {
                    return;
                }

                _startPosition = value;
                NotifyOfPropertyChange("StartPosition");
            }
        }

        public PreviewDialogViewModel(ViewModelService viewModelService, MediaComposition composition)
            : base(viewModelService)
        {
            _composition = composition;
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();

            // Setup calls into the view, so it is queued on the UI thread.
            Execute.OnUIThread(InitialiseComposition);
        }

        #region Private Parts

        private void InitialiseComposition()
        {
            // With no clips, no preview stream is generated.
            if (_composition.Clips.None())
            {
                PreviewView.Clear();
                return;
            }

            //Prepare working copy of composition
            var compositionCopy = ViewModelService.CompositionService.PrepareComposition(_composition, null);

            //Drop latest changes to View's player.
            PreviewView.UpdateSource(compositionCopy.GeneratePreviewMediaStreamSource(480, 270));

            // A zero or negative position leaves the player's position unchanged.
            if (StartPosition > TimeSpan.Zero)
            {
                //restore position after rotation.
                PreviewView.PlayerPosition(StartPosition);
            }
        }

        private IPreviewDialogViewExtended PreviewView
        {
            // The attached view must implement the extended interface, or the cast throws.
            get { return (IPreviewDialogViewExtended)GetView(); }
        }

        /// <summary>
        /// Only read; each setup passes it to PrepareComposition and previews the returned copy.
        /// </summary>
        private readonly MediaComposition _composition;
        private TimeSpan _startPosition;

        #endregion
    }
}
