/*
 * Drives the publish settings dialog. It offers video output qualities, with a shorter list on
 * low-memory devices, and writes the chosen quality to the settings service as soon as it changes.
 * It shows the name of the save folder. That is the Pictures library until the folder behind the
 * stored future-access token is resolved, and a token that no longer resolves is cleared from
 * settings and removed from the access list. OnInitialize runs these steps in order: default
 * folder name, async folder lookup, quality list, then selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Windows.Media.MediaProperties;
using Windows.Storage;
using Windows.Storage.AccessCache;
using Caliburn.Micro;
using Dalnolia.Phone.App.Extensions;
using Dalnolia.Phone.App.Resources;
using Dalnolia.Phone.App.Views;
using Dalnolia.Phone.AppService;

namespace Dalnolia.Phone.App.ViewModels.Editing
{
    public class PublishSettingsViewModel : ViewModelBase
    {
        public PublishSettingsViewModel(ViewModelService viewModelService)
            : base(viewModelService)
        {
        }

        public IEnumerable<EnumDescription<VideoEncodingQuality>> OutputQualities { get { return _outputQualities; } set { if (ReferenceEquals(_outputQualities, value)) return; _outputQualities = value; NotifyOfPropertyChange(() => OutputQualities); } }
        /// <summary>
        /// Selecting a quality saves it through OnSelectedOutputQualityChanged before the change
        /// notification is raised, so bindings see a value that is already persisted.
        /// </summary>
        public EnumDescription<VideoEncodingQuality> SelectedOutputQuality
        {
            get { return _selectedOutputQuality; }
            set
            {
                // The comparison is by reference. If the field is still null and null is assigned,
                // the setter returns here, and OnSelectedOutputQualityChanged never runs on a null
                // selection.
                if (ReferenceEquals(_selectedOutputQuality, value))
                    return;
                _selectedOutputQuality = value;
                OnSelectedOutputQualityChanged();
                NotifyOfPropertyChange(() => SelectedOutputQuality);
            }
        }

        /// <summary>
        /// Read on each access and never raised as changed, so bindings see the value from when
        /// they first read it.
        /// </summary>
        public bool IsLowMemory { get { return HelperServices.IsLowMemory; } }

        public void OnSelectedOutputQualityChanged()
        {
            ViewModelService.SettingsService.OutputQuality = SelectedOutputQuality.Value;
        }

        public void Change()
        {
            // Only opens the picker with the view key and a localized commit label; no folder is
            // read or stored here.
            ViewModelService.PickerService.ShowFolderPicker("PublishView", AppResources.PublishFolderCommit);
        }

        /// <summary>
        /// This is async void, so OnInitialize does not wait for it. SaveLocationDescription is
        /// first set to the default and may be replaced later when the folder resolves. A blank or
        /// whitespace token skips the lookup and keeps the default.
        /// </summary>
        async void LoadSettings()
        {
            var token = ViewModelService.SettingsService.PublishFolderToken;
            if (!string.IsNullOrWhiteSpace(token))
            {
                bool containsFolder;

                try
                {
                    var folder = await StorageApplicationPermissions.FutureAccessList.GetFolderAsync(token);
                    SaveLocationDescription = folder.DisplayName;
                    containsFolder = true;
                }
                catch (Exception ex)
                {
                    // Any failure to resolve the folder is logged and treated as a lost folder.
                    ViewModelService.AnalyticsService.Error("Retrieve Publish Folder Token", ex, methodName: "LoadSettings");
                    containsFolder = false;
                }

                if (!containsFolder)
                {
                    // Clearing the token means later loads take the blank-token path and stay on
                    // the default folder. The entry is removed only if the list still holds it.
                    ViewModelService.SettingsService.PublishFolderToken = string.Empty;
                    if (StorageApplicationPermissions.FutureAccessList.ContainsItem(token))
                        StorageApplicationPermissions.FutureAccessList.Remove(token);
                }
            }
        }

        public void Dismiss()
        {
            DialogView.Dismiss();
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();
            SaveLocationDescription = KnownFolders.PicturesLibrary.DisplayName;
            LoadSettings();

            if (HelperServices.IsLowMemory)
            {
                // Low-memory devices get only these five qualities. LocalizeAll is used otherwise
                // and lists every value of the enum.
                OutputQualities = new[] { VideoEncodingQuality.Wvga, VideoEncodingQuality.Ntsc, VideoEncodingQuality.Pal, VideoEncodingQuality.Vga, VideoEncodingQuality.Qvga }.Localize().ToList();
            }
            else
            {
                OutputQualities = EnumExtensions.LocalizeAll<VideoEncodingQuality>().ToList();
            }

            var outputQuality = ViewModelService.SettingsService.OutputQuality;
            // If the stored quality is not in the list, for example a higher quality on a
            // low-memory device, FirstOrDefault yields null. The setter then returns early because
            // the field is already null, so the stored setting is left unchanged.
            SelectedOutputQuality = OutputQualities.FirstOrDefault(x => x.Value == outputQuality);
        }

        private IDialogView DialogView
        {
            get { return (IDialogView)GetView(); }
        }

        private string _saveLocationDescription;
        public string SaveLocationDescription { get { return _saveLocationDescription; } set { if (String.Equals(_saveLocationDescription, value)) return; _saveLocationDescription = value; NotifyOfPropertyChange(() => SaveLocationDescription); } }

        private IEnumerable<EnumDescription<VideoEncodingQuality>> _outputQualities;
        private EnumDescription<VideoEncodingQuality> _selectedOutputQuality;
    }
}
