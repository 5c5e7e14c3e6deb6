/*
 * Looks up localized strings from the app's default resource map through one shared
 * ResourceLoader. The static constructor creates that loader before any member runs. Each accessor
 * then hands a key to ResourceLoader.GetString on every read and keeps no cache of its own,
 * whether it is Get, Format or one of the named properties. The named properties give code a
 * compile-time name for a fixed key. Keys carrying a slash and a property suffix address the same
 * property-qualified entries that XAML elements reach through x:Uid.
 */
using Windows.ApplicationModel.Resources;

namespace Dalnolia.Phone.App.Resources
{
    /// <summary>
    /// Provides access to string resources.
    /// </summary>
    public static class AppResources
    {
        /// <summary>
        /// Shared by every member of the class. Within the class only the static constructor
        /// assigns it, because the setter is private. Callers can read it to query keys directly
        /// but cannot replace it.
        /// </summary>
        public static ResourceLoader ResourceLoader
        {
            get;
            private set;
        }
        
        /// <summary>
        /// Runs once, before the first access to any static member, so every getter below can rely
        /// on ResourceLoader being set. The parameterless ResourceLoader reads the app's default
        /// Resources map. If the constructor throws, the type fails to initialize and each later
        /// access throws TypeInitializationException.
        /// </summary>
        static AppResources()
        {
            ResourceLoader = new ResourceLoader();
        }

        /// <summary>
        /// Looks up any key chosen at run time, such as one built by the caller or one that has no
        /// named property. A slash key such as "HubNew/Label" reaches the same entry as the
        /// matching property.
        /// </summary>
        public static string Get(string resource)
        {
            return ResourceLoader.GetString(resource);
        }

        /// <summary>
        /// Fetches the stored template first and then fills its positional placeholders from args.
        /// Example: a template "{0} of {1}" with args 3 and 5 gives "3 of 5". A placeholder index
        /// at or past args.Length makes string.Format throw FormatException, and a null args array
        /// makes it throw ArgumentNullException.
        /// </summary>
        public static string Format(string resource, params object[] args)
        {
            return string.Format(ResourceLoader.GetString(resource), args);
        }
            
        /// <summary>
        /// Every named property from here on follows one pattern: a literal key passed to GetString
        /// on each read. The compiler does not check these literals. Renaming an entry in the
        /// resource file therefore needs the matching string here changed too, or the lookup no
        /// longer finds it.
        /// </summary>
        public static string AboutFeedbackSubtitleText
        {
            // The "/Text" suffix selects the Text-property entry of AboutFeedbackSubtitle. In the
            // resource file that entry is written with a dot, as AboutFeedbackSubtitle.Text, and
            // code reads it with a slash. This is the same pairing that an element with
            // x:Uid="AboutFeedbackSubtitle" uses.
            get { return ResourceLoader.GetString("AboutFeedbackSubtitle/Text"); }
        }
        
        public static string AboutFeedbackTitleText
        {
            get { return ResourceLoader.GetString("AboutFeedbackTitle/Text"); }
        }
        
        /// <summary>
        /// This key has no property suffix, so it names a standalone entry that an x:Uid element
        /// would not apply. The value comes back as a plain string; the caller must build a Uri
        /// from it and handle a malformed value.
        /// </summary>
        public static string AboutFeedbackUri
        {
            get { return ResourceLoader.GetString("AboutFeedbackUri"); }
        }
        
        public static string AboutPrivacySubtitleText
        {
            get { return ResourceLoader.GetString("AboutPrivacySubtitle/Text"); }
        }
        
        public static string AboutPrivacyTitleText
        {
            get { return ResourceLoader.GetString("AboutPrivacyTitle/Text"); }
        }
        
        public static string AboutPrivacyUri
        {
            get { return ResourceLoader.GetString("AboutPrivacyUri"); }
        }
        
        public static string AboutReviewSubtitleText
        {
            get { return ResourceLoader.GetString("AboutReviewSubtitle/Text"); }
        }
        
        public static string AboutReviewTitleText
        {
            get { return ResourceLoader.GetString("AboutReviewTitle/Text"); }
        }
        
        public static string AboutVersionText
        {
            get { return ResourceLoader.GetString("AboutVersion/Text"); }
        }
        
        /// <summary>
        /// The Label, Header and Content suffixes follow the same dot-to-slash rule as Text. Here
        /// the key reads the Label entry of CaptureSettings.
        /// </summary>
        public static string CaptureSettingsLabel
        {
            get { return ResourceLoader.GetString("CaptureSettings/Label"); }
        }
        
        /// <summary>
        /// A plain key with no suffix, so it is read only from code through this property or Get.
        /// </summary>
        public static string AudioTimelineAddCommit
        {
            get { return ResourceLoader.GetString("AudioTimelineAddCommit"); }
        }
        
        public static string HubAboutLabel
        {
            get { return ResourceLoader.GetString("HubAbout/Label"); }
        }
        
        public static string HubNewLabel
        {
            get { return ResourceLoader.GetString("HubNew/Label"); }
        }
        
        public static string HubTutorialLabel
        {
            get { return ResourceLoader.GetString("HubTutorial/Label"); }
        }
        
        public static string NewProjectCancel
        {
            get { return ResourceLoader.GetString("NewProjectCancel"); }
        }
        
        public static string NewProjectCreate
        {
            get { return ResourceLoader.GetString("NewProjectCreate"); }
        }
        
        public static string ProjectNameDialogNameHeader
        {
            get { return ResourceLoader.GetString("ProjectNameDialogName/Header"); }
        }
        
        public static string VideoTimelineAddCommit
        {
            get { return ResourceLoader.GetString("VideoTimelineAddCommit"); }
        }
        
        public static string PlayerShareLabel
        {
            get { return ResourceLoader.GetString("PlayerShare/Label"); }
        }
        
        public static string PlayerShareDescription
        {
            get { return ResourceLoader.GetString("PlayerShareDescription"); }
        }
        
        public static string PlayerShareNoPublishedFile
        {
            get { return ResourceLoader.GetString("PlayerShareNoPublishedFile"); }
        }
        
        public static string StoryboardOpenPreviewLabel
        {
            get { return ResourceLoader.GetString("StoryboardOpenPreview/Label"); }
        }
        
        public static string EditMediaVolumeHeader
        {
            get { return ResourceLoader.GetString("EditMediaVolume/Header"); }
        }
        
        public static string NewProjectAddCommit
        {
            get { return ResourceLoader.GetString("NewProjectAddCommit"); }
        }
        
        public static string NewProjectCaptureText
        {
            get { return ResourceLoader.GetString("NewProjectCapture/Text"); }
        }
        
        public static string NewProjectSelectText
        {
            get { return ResourceLoader.GetString("NewProjectSelect/Text"); }
        }
        
        /// <summary>
        /// The display names for the projects and videos lists are separate plain entries, and each
        /// can be translated independently.
        /// </summary>
        public static string ProjectsDisplayName
        {
            get { return ResourceLoader.GetString("ProjectsDisplayName"); }
        }
        
        public static string VideosDisplayName
        {
            get { return ResourceLoader.GetString("VideosDisplayName"); }
        }
        
        public static string CaptureEffectsLabel
        {
            get { return ResourceLoader.GetString("CaptureEffects/Label"); }
        }
        
        public static string CaptureSwitchLabel
        {
            get { return ResourceLoader.GetString("CaptureSwitch/Label"); }
        }
        
        public static string CaptureAcceptLabel
        {
            get { return ResourceLoader.GetString("CaptureAccept/Label"); }
        }
        
        public static string CaptureRetakeLabel
        {
            get { return ResourceLoader.GetString("CaptureRetake/Label"); }
        }
        
        public static string StoryboardPublishLabel
        {
            get { return ResourceLoader.GetString("StoryboardPublish/Label"); }
        }
        
        /// <summary>
        /// The title text alone; any message shown beside it comes from a different key such as
        /// AppUnknownError.
        /// </summary>
        public static string ApplicationErrorTitle
        {
            get { return ResourceLoader.GetString("ApplicationErrorTitle"); }
        }
        
        public static string ProjectListItemDeleteText
        {
            get { return ResourceLoader.GetString("ProjectListItemDelete/Text"); }
        }
        
        public static string ProjectListItemEditText
        {
            get { return ResourceLoader.GetString("ProjectListItemEdit/Text"); }
        }
        
        public static string PublishedVideoDeleteText
        {
            get { return ResourceLoader.GetString("PublishedVideoDelete/Text"); }
        }
        
        public static string PublishedVideoEditText
        {
            get { return ResourceLoader.GetString("PublishedVideoEdit/Text"); }
        }
        
        public static string PublishedVideoShareText
        {
            get { return ResourceLoader.GetString("PublishedVideoShare/Text"); }
        }
        
        /// <summary>
        /// Returns the entry exactly as stored. Any placeholders it carries stay unfilled here,
        /// whereas Format("ProjectsDeleteMessageFormat", ...) reads the same entry and fills them
        /// in one call.
        /// </summary>
        public static string ProjectsDeleteMessageFormat
        {
            get { return ResourceLoader.GetString("ProjectsDeleteMessageFormat"); }
        }
        
        public static string ProjectsDeleteTitle
        {
            get { return ResourceLoader.GetString("ProjectsDeleteTitle"); }
        }
        
        /// <summary>
        /// Same as ProjectsDeleteMessageFormat: the raw template, to be filled by the caller or
        /// read through Format instead.
        /// </summary>
        public static string VideosDeleteMessageFormat
        {
            get { return ResourceLoader.GetString("VideosDeleteMessageFormat"); }
        }
        
        public static string VideosDeleteTitle
        {
            get { return ResourceLoader.GetString("VideosDeleteTitle"); }
        }
        
        public static string StoryboardDeleteLabel
        {
            get { return ResourceLoader.GetString("StoryboardDelete/Label"); }
        }
        
        public static string VideosShareDescription
        {
            get { return ResourceLoader.GetString("VideosShareDescription"); }
        }
        
        /// <summary>
        /// Unlike the Text-suffixed properties, this key has no slash. It reads a plain entry named
        /// NewProjectTitleText, not the Text property of an element called NewProjectTitle.
        /// </summary>
        public static string NewProjectTitleText
        {
            get { return ResourceLoader.GetString("NewProjectTitleText"); }
        }
        
        public static string AddClipContextMenuChooseText
        {
            get { return ResourceLoader.GetString("AddClipContextMenuChoose/Text"); }
        }
        
        public static string AddClipContextMenuOptionText
        {
            get { return ResourceLoader.GetString("AddClipContextMenuOption/Text"); }
        }
        
        public static string AddClipContextMenuTakeText
        {
            get { return ResourceLoader.GetString("AddClipContextMenuTake/Text"); }
        }
        
        public static string BackgroundAudioTrackContextMenuDeleteText
        {
            get { return ResourceLoader.GetString("BackgroundAudioTrackContextMenuDelete/Text"); }
        }
        
        public static string BackgroundAudioTrackContextMenuEditText
        {
            get { return ResourceLoader.GetString("BackgroundAudioTrackContextMenuEdit/Text"); }
        }
        
        public static string CaptureRecordInstructionsText
        {
            get { return ResourceLoader.GetString("CaptureRecordInstructions/Text"); }
        }
        
        public static string CaptureRecordInstructionsAgainText
        {
            get { return ResourceLoader.GetString("CaptureRecordInstructionsAgain/Text"); }
        }
        
        public static string CaptureSwipeInstructionsText
        {
            get { return ResourceLoader.GetString("CaptureSwipeInstructions/Text"); }
        }
        
        public static string MediaClipContextMenuDeleteText
        {
            get { return ResourceLoader.GetString("MediaClipContextMenuDelete/Text"); }
        }
        
        public static string MediaClipContextMenuEditText
        {
            get { return ResourceLoader.GetString("MediaClipContextMenuEdit/Text"); }
        }
        
        public static string MediaClipContextMenuReplaceText
        {
            get { return ResourceLoader.GetString("MediaClipContextMenuReplace/Text"); }
        }
        
        /// <summary>
        /// One display name per effect. The set of effects is not defined here, so a new effect
        /// needs its own property or a Get call with its key.
        /// </summary>
        public static string EffectDawn
        {
            get { return ResourceLoader.GetString("EffectDawn"); }
        }
        
        public static string EffectGrayscale
        {
            get { return ResourceLoader.GetString("EffectGrayscale"); }
        }
        
        public static string EffectHazy
        {
            get { return ResourceLoader.GetString("EffectHazy"); }
        }
        
        public static string EffectNone
        {
            get { return ResourceLoader.GetString("EffectNone"); }
        }
        
        public static string EffectSepia
        {
            get { return ResourceLoader.GetString("EffectSepia"); }
        }
        
        public static string EffectVignette
        {
            get { return ResourceLoader.GetString("EffectVignette"); }
        }
        
        public static string EffectVintage
        {
            get { return ResourceLoader.GetString("EffectVintage"); }
        }
        
        public static string ProjectsEmptyText
        {
            get { return ResourceLoader.GetString("ProjectsEmpty/Text"); }
        }
        
        public static string ProjectsStartText
        {
            get { return ResourceLoader.GetString("ProjectsStart/Text"); }
        }
        
        public static string ProjectNameDialogCreateContent
        {
            get { return ResourceLoader.GetString("ProjectNameDialogCreate/Content"); }
        }
        
        /// <summary>
        /// The new-project and edit-project dialog titles are distinct plain keys, while the
        /// dialog's field and button texts use suffixed keys.
        /// </summary>
        public static string ProjectNameDialogNewTitle
        {
            get { return ResourceLoader.GetString("ProjectNameDialogNewTitle"); }
        }
        
        public static string ProjectNameDialogEditTitle
        {
            get { return ResourceLoader.GetString("ProjectNameDialogEditTitle"); }
        }
        
        public static string ProjectsDeleteCancel
        {
            get { return ResourceLoader.GetString("ProjectsDeleteCancel"); }
        }
        
        public static string ProjectsDeleteConfirm
        {
            get { return ResourceLoader.GetString("ProjectsDeleteConfirm"); }
        }
        
        public static string VideosDeleteCancel
        {
            get { return ResourceLoader.GetString("VideosDeleteCancel"); }
        }
        
        public static string VideosDeleteConfirm
        {
            get { return ResourceLoader.GetString("VideosDeleteConfirm"); }
        }
        
        public static string VideosShareNoPublishedFile
        {
            get { return ResourceLoader.GetString("VideosShareNoPublishedFile"); }
        }
        
        /// <summary>
        /// This dialog title uses a slash key, unlike the plain ProjectNameDialogNewTitle and
        /// ProjectNameDialogEditTitle keys, so the resource file holds it as
        /// VideoNameDialogTitle.Text.
        /// </summary>
        public static string VideoNameDialogTitleText
        {
            get { return ResourceLoader.GetString("VideoNameDialogTitle/Text"); }
        }
        
        public static string VideoNameDialogCreateContent
        {
            get { return ResourceLoader.GetString("VideoNameDialogCreate/Content"); }
        }
        
        public static string VideoNameDialogNameHeader
        {
            get { return ResourceLoader.GetString("VideoNameDialogName/Header"); }
        }
        
        public static string AboutTitleText
        {
            get { return ResourceLoader.GetString("AboutTitle/Text"); }
        }
        
        /// <summary>
        /// Like AboutFeedbackUri and AboutPrivacyUri, these link properties return plain strings
        /// that the caller converts to a Uri.
        /// </summary>
        public static string AboutFacebookUri
        {
            get { return ResourceLoader.GetString("AboutFacebookUri"); }
        }
        
        public static string AboutTwitterUri
        {
            get { return ResourceLoader.GetString("AboutTwitterUri"); }
        }
        
        public static string AboutWebsiteUri
        {
            get { return ResourceLoader.GetString("AboutWebsiteUri"); }
        }
        
        public static string PublishCompletedTitleText
        {
            get { return ResourceLoader.GetString("PublishCompletedTitle/Text"); }
        }
        
        public static string PublishDurationText
        {
            get { return ResourceLoader.GetString("PublishDuration/Text"); }
        }
        
        public static string PublishEncodingTitleText
        {
            get { return ResourceLoader.GetString("PublishEncodingTitle/Text"); }
        }
        
        public static string PublishSaveContent
        {
            get { return ResourceLoader.GetString("PublishSave/Content"); }
        }
        
        public static string PublishSetupTitleText
        {
            get { return ResourceLoader.GetString("PublishSetupTitle/Text"); }
        }
        
        public static string PublishShareDescription
        {
            get { return ResourceLoader.GetString("PublishShareDescription"); }
        }
        
        public static string PublishShareNoFile
        {
            get { return ResourceLoader.GetString("PublishShareNoFile"); }
        }
        
        /// <summary>
        /// Generic accept and cancel captions. They are separate from the per-dialog confirm and
        /// cancel keys defined elsewhere in this class.
        /// </summary>
        public static string WindowManagerAccept
        {
            get { return ResourceLoader.GetString("WindowManagerAccept"); }
        }
        
        public static string WindowManagerCancel
        {
            get { return ResourceLoader.GetString("WindowManagerCancel"); }
        }
        
        public static string BackgroundAudioTrackEditDialogLoopText
        {
            get { return ResourceLoader.GetString("BackgroundAudioTrackEditDialogLoop/Text"); }
        }
        
        public static string BackgroundAudioTrackEditDialogTrimText
        {
            get { return ResourceLoader.GetString("BackgroundAudioTrackEditDialogTrim/Text"); }
        }
        
        public static string BackgroundAudioTrackEditDialogVolumeText
        {
            get { return ResourceLoader.GetString("BackgroundAudioTrackEditDialogVolume/Text"); }
        }
        
        public static string BackgroundAudioTrackEditDialogLoopDescriptionText
        {
            get { return ResourceLoader.GetString("BackgroundAudioTrackEditDialogLoopDescription/Text"); }
        }
        
        public static string MediaClipEditDialogEffectsText
        {
            get { return ResourceLoader.GetString("MediaClipEditDialogEffects/Text"); }
        }
        
        public static string MediaClipEditDialogTrimText
        {
            get { return ResourceLoader.GetString("MediaClipEditDialogTrim/Text"); }
        }
        
        public static string MediaClipEditDialogVolumeText
        {
            get { return ResourceLoader.GetString("MediaClipEditDialogVolume/Text"); }
        }
        
        public static string PublishShareLabel
        {
            get { return ResourceLoader.GetString("PublishShare/Label"); }
        }
        
        /// <summary>
        /// Resolution display names, one entry per named size, with ResolutionUnknown as the text
        /// for a size that has no name of its own. No mapping from pixel dimensions to these keys
        /// exists in this class.
        /// </summary>
        public static string Resolution1080P
        {
            get { return ResourceLoader.GetString("Resolution1080P"); }
        }
        
        public static string Resolution720P
        {
            get { return ResourceLoader.GetString("Resolution720P"); }
        }
        
        public static string ResolutionCGA
        {
            get { return ResourceLoader.GetString("ResolutionCGA"); }
        }
        
        /// <summary>
        /// A raw template, returned unfilled; Format with this key fills it in one step.
        /// </summary>
        public static string ResolutionDescriptionFormat
        {
            get { return ResourceLoader.GetString("ResolutionDescriptionFormat"); }
        }
        
        public static string ResolutionQVGA
        {
            get { return ResourceLoader.GetString("ResolutionQVGA"); }
        }
        
        public static string ResolutionUnknown
        {
            get { return ResourceLoader.GetString("ResolutionUnknown"); }
        }
        
        public static string ResolutionVGA
        {
            get { return ResourceLoader.GetString("ResolutionVGA"); }
        }
        
        public static string ResolutionWVGA
        {
            get { return ResourceLoader.GetString("ResolutionWVGA"); }
        }
        
        public static string ResolutionWXGA
        {
            get { return ResourceLoader.GetString("ResolutionWXGA"); }
        }
        
        public static string TitleMediaClipEditDialogDurationText
        {
            get { return ResourceLoader.GetString("TitleMediaClipEditDialogDuration/Text"); }
        }
        
        public static string TitleMediaClipEditDialogSecondsText
        {
            get { return ResourceLoader.GetString("TitleMediaClipEditDialogSeconds/Text"); }
        }
        
        public static string TitleMediaClipEditDialogTitleText
        {
            get { return ResourceLoader.GetString("TitleMediaClipEditDialogTitle/Text"); }
        }
        
        public static string TitleMediaClipEditDialogTrimText
        {
            get { return ResourceLoader.GetString("TitleMediaClipEditDialogTrim/Text"); }
        }
        
        /// <summary>
        /// Transition display names, looked up one key per transition in the same way as the effect
        /// names.
        /// </summary>
        public static string TransitionCrossFade
        {
            get { return ResourceLoader.GetString("TransitionCrossFade"); }
        }
        
        public static string TransitionNone
        {
            get { return ResourceLoader.GetString("TransitionNone"); }
        }
        
        public static string TransitionWipeLeft
        {
            get { return ResourceLoader.GetString("TransitionWipeLeft"); }
        }
        
        public static string TransitionWipeTop
        {
            get { return ResourceLoader.GetString("TransitionWipeTop"); }
        }
        
        public static string TransitionEditDialogDurationText
        {
            get { return ResourceLoader.GetString("TransitionEditDialogDuration/Text"); }
        }
        
        public static string TransitionEditDialogSecondsText
        {
            get { return ResourceLoader.GetString("TransitionEditDialogSeconds/Text"); }
        }
        
        public static string TransitionEditDialogTransitionText
        {
            get { return ResourceLoader.GetString("TransitionEditDialogTransition/Text"); }
        }
        
        public static string TransitionEditDialogTrimText
        {
            get { return ResourceLoader.GetString("TransitionEditDialogTrim/Text"); }
        }
        
        public static string ImageMediaClipContextMenuDeleteText
        {
            get { return ResourceLoader.GetString("ImageMediaClipContextMenuDelete/Text"); }
        }
        
        public static string ImageMediaClipContextMenuEditText
        {
            get { return ResourceLoader.GetString("ImageMediaClipContextMenuEdit/Text"); }
        }
        
        public static string ImageMediaClipContextMenuReplaceText
        {
            get { return ResourceLoader.GetString("ImageMediaClipContextMenuReplace/Text"); }
        }
        
        public static string TitleMediaClipEditDialogBackgroundText
        {
            get { return ResourceLoader.GetString("TitleMediaClipEditDialogBackground/Text"); }
        }
        
        /// <summary>
        /// These keys share the DateTimeRelative/ prefix, so in the resource file they are entries
        /// named DateTimeRelative.AMinuteAgo and so on. Each property name drops the slash. Any
        /// number that a phrase needs is not supplied here.
        /// </summary>
        public static string DateTimeRelativeAMinuteAgo
        {
            get { return ResourceLoader.GetString("DateTimeRelative/AMinuteAgo"); }
        }
        
        public static string DateTimeRelativeAnHourAgo
        {
            get { return ResourceLoader.GetString("DateTimeRelative/AnHourAgo"); }
        }
        
        public static string DateTimeRelativeASecondAgo
        {
            get { return ResourceLoader.GetString("DateTimeRelative/ASecondAgo"); }
        }
        
        public static string DateTimeRelativeDaysAgo
        {
            get { return ResourceLoader.GetString("DateTimeRelative/DaysAgo"); }
        }
        
        public static string DateTimeRelativeHoursAgo
        {
            get { return ResourceLoader.GetString("DateTimeRelative/HoursAgo"); }
        }
        
        public static string DateTimeRelativeLastMonth
        {
            get { return ResourceLoader.GetString("DateTimeRelative/LastMonth"); }
        }
        
        public static string DateTimeRelativeLastYear
        {
            get { return ResourceLoader.GetString("DateTimeRelative/LastYear"); }
        }
        
        public static string DateTimeRelativeMinutesAgo
        {
            get { return ResourceLoader.GetString("DateTimeRelative/MinutesAgo"); }
        }
        
        public static string DateTimeRelativeMonthsAgo
        {
            get { return ResourceLoader.GetString("DateTimeRelative/MonthsAgo"); }
        }
        
        public static string DateTimeRelativeSecondsAgo
        {
            get { return ResourceLoader.GetString("DateTimeRelative/SecondsAgo"); }
        }
        
        public static string DateTimeRelativeYearsAgo
        {
            get { return ResourceLoader.GetString("DateTimeRelative/YearsAgo"); }
        }
        
        public static string DateTimeRelativeYesterday
        {
            get { return ResourceLoader.GetString("DateTimeRelative/Yesterday"); }
        }
        
        /// <summary>
        /// The value depends on the language the resource system resolves at run time. The same
        /// property can therefore return different folder names under different language settings.
        /// </summary>
        public static string CapturesVideoFolderName
        {
            get { return ResourceLoader.GetString("CapturesVideoFolderName"); }
        }
        
        public static string DefaultVideoFolderName
        {
            get { return ResourceLoader.GetString("DefaultVideoFolderName"); }
        }
        
        /// <summary>
        /// The export error message and its title are separate keys, each fetched independently.
        /// PublishExportErrorOutOfMemory and its title form a second such pair.
        /// </summary>
        public static string PublishExportError
        {
            get { return ResourceLoader.GetString("PublishExportError"); }
        }
        
        public static string PublishExportErrorTitle
        {
            get { return ResourceLoader.GetString("PublishExportErrorTitle"); }
        }
        
        public static string PublishedFolderName
        {
            get { return ResourceLoader.GetString("PublishedFolderName"); }
        }
        
        public static string AddClipContextMenuTitleText
        {
            get { return ResourceLoader.GetString("AddClipContextMenuTitle/Text"); }
        }
        
        public static string VideoTimelineNewTitle
        {
            get { return ResourceLoader.GetString("VideoTimelineNewTitle"); }
        }
        
        public static string StoryboardHelpLabel
        {
            get { return ResourceLoader.GetString("StoryboardHelp/Label"); }
        }
        
        public static string AppUnknownError
        {
            get { return ResourceLoader.GetString("AppUnknownError"); }
        }
        
        /// <summary>
        /// Returned as the unfilled template; the failure details go in through Format or
        /// string.Format at the call site.
        /// </summary>
        public static string CompositionFailedToLoadFormat
        {
            get { return ResourceLoader.GetString("CompositionFailedToLoadFormat"); }
        }
        
        public static string CompositionFailedToLoadInstructions
        {
            get { return ResourceLoader.GetString("CompositionFailedToLoadInstructions"); }
        }
        
        /// <summary>
        /// Four keys cover the purchase prompt: instructions, title, and the two button captions.
        /// </summary>
        public static string PublishPurchaseInstructions
        {
            get { return ResourceLoader.GetString("PublishPurchaseInstructions"); }
        }
        
        public static string PublishPurchaseCancel
        {
            get { return ResourceLoader.GetString("PublishPurchaseCancel"); }
        }
        
        public static string PublishPurchaseTitle
        {
            get { return ResourceLoader.GetString("PublishPurchaseTitle"); }
        }
        
        public static string PublishPurchaseUpgrade
        {
            get { return ResourceLoader.GetString("PublishPurchaseUpgrade"); }
        }
        
        public static string PublishSettingsLabel
        {
            get { return ResourceLoader.GetString("PublishSettings/Label"); }
        }
        
        public static string PublishSettingsSaveLocationText
        {
            get { return ResourceLoader.GetString("PublishSettingsSaveLocation/Text"); }
        }
        
        public static string PublishSettingsChangeContent
        {
            get { return ResourceLoader.GetString("PublishSettingsChange/Content"); }
        }
        
        public static string PublishSettingsOutputQualityText
        {
            get { return ResourceLoader.GetString("PublishSettingsOutputQuality/Text"); }
        }
        
        /// <summary>
        /// These keys join a shared prefix and a suffix with an underscore. Calling Get with the
        /// same composed string, for example "VideoEncodingQuality_" plus "Vga", reads the same
        /// entry as the matching property.
        /// </summary>
        public static string VideoEncodingQuality_Auto
        {
            get { return ResourceLoader.GetString("VideoEncodingQuality_Auto"); }
        }
        
        public static string VideoEncodingQuality_HD1080p
        {
            get { return ResourceLoader.GetString("VideoEncodingQuality_HD1080p"); }
        }
        
        public static string VideoEncodingQuality_HD720p
        {
            get { return ResourceLoader.GetString("VideoEncodingQuality_HD720p"); }
        }
        
        public static string VideoEncodingQuality_Ntsc
        {
            get { return ResourceLoader.GetString("VideoEncodingQuality_Ntsc"); }
        }
        
        public static string VideoEncodingQuality_Pal
        {
            get { return ResourceLoader.GetString("VideoEncodingQuality_Pal"); }
        }
        
        public static string VideoEncodingQuality_Qvga
        {
            get { return ResourceLoader.GetString("VideoEncodingQuality_Qvga"); }
        }
        
        public static string VideoEncodingQuality_Vga
        {
            get { return ResourceLoader.GetString("VideoEncodingQuality_Vga"); }
        }
        
        public static string VideoEncodingQuality_Wvga
        {
            get { return ResourceLoader.GetString("VideoEncodingQuality_Wvga"); }
        }
        
        public static string PublishFolderCommit
        {
            get { return ResourceLoader.GetString("PublishFolderCommit"); }
        }
        
        public static string StoryboardHelpAddText
        {
            get { return ResourceLoader.GetString("StoryboardHelpAdd/Text"); }
        }
        
        public static string StoryboardHelpEditText
        {
            get { return ResourceLoader.GetString("StoryboardHelpEdit/Text"); }
        }
        
        public static string StoryboardHelpMusicText
        {
            get { return ResourceLoader.GetString("StoryboardHelpMusic/Text"); }
        }
        
        public static string StoryboardHelpTitleText
        {
            get { return ResourceLoader.GetString("StoryboardHelpTitle/Text"); }
        }
        
        public static string PublishSettingsTitleText
        {
            get { return ResourceLoader.GetString("PublishSettingsTitle/Text"); }
        }
        
        public static string CaptureTempAutoText
        {
            get { return ResourceLoader.GetString("CaptureTempAuto/Text"); }
        }
        
        public static string PublishSettingsDismissContent
        {
            get { return ResourceLoader.GetString("PublishSettingsDismiss/Content"); }
        }
        
        public static string PublishSettingsOutputQualityDescriptionText
        {
            get { return ResourceLoader.GetString("PublishSettingsOutputQualityDescription/Text"); }
        }
        
        /// <summary>
        /// An out-of-memory variant of the export error text, paired with its own title below.
        /// </summary>
        public static string PublishExportErrorOutOfMemory
        {
            get { return ResourceLoader.GetString("PublishExportErrorOutOfMemory"); }
        }
        
        public static string PublishExportErrorOutOfMemoryTitle
        {
            get { return ResourceLoader.GetString("PublishExportErrorOutOfMemoryTitle"); }
        }
        
        public static string PublishStoreUnavailable
        {
            get { return ResourceLoader.GetString("PublishStoreUnavailable"); }
        }
        
        /// <summary>
        /// Confirm, message template and title for an invalid audio file are three separate keys.
        /// VideoTimelineInvalidFile* below mirrors the same trio for video.
        /// </summary>
        public static string AudioTimelineInvalidFileConfirm
        {
            get { return ResourceLoader.GetString("AudioTimelineInvalidFileConfirm"); }
        }
        
        public static string AudioTimelineInvalidFileMessageFormat
        {
            get { return ResourceLoader.GetString("AudioTimelineInvalidFileMessageFormat"); }
        }
        
        public static string AudioTimelineInvalidFileTitle
        {
            get { return ResourceLoader.GetString("AudioTimelineInvalidFileTitle"); }
        }
        
        public static string VideoTimelineInvalidFileConfirm
        {
            get { return ResourceLoader.GetString("VideoTimelineInvalidFileConfirm"); }
        }
        
        public static string VideoTimelineInvalidFileMessageFormat
        {
            get { return ResourceLoader.GetString("VideoTimelineInvalidFileMessageFormat"); }
        }
        
        public static string VideoTimelineInvalidFileTitle
        {
            get { return ResourceLoader.GetString("VideoTimelineInvalidFileTitle"); }
        }
        
        public static string VideosDeletedFileConfirm
        {
            get { return ResourceLoader.GetString("VideosDeletedFileConfirm"); }
        }
        
        public static string VideosDeletedFileMessage
        {
            get { return ResourceLoader.GetString("VideosDeletedFileMessage"); }
        }
        
        public static string VideosDeletedFileTitle
        {
            get { return ResourceLoader.GetString("VideosDeletedFileTitle"); }
        }
        
        public static string CompositionFailedToLoadConfirm
        {
            get { return ResourceLoader.GetString("CompositionFailedToLoadConfirm"); }
        }
        
        /// <summary>
        /// Capture hardware failure message, followed by its confirm caption and title as separate
        /// entries.
        /// </summary>
        public static string CaptureOpenHardwareFail
        {
            get { return ResourceLoader.GetString("CaptureOpenHardwareFail"); }
        }
        
        public static string CaptureOpenHardwareFailConfirm
        {
            get { return ResourceLoader.GetString("CaptureOpenHardwareFailConfirm"); }
        }
        
        /// <summary>
        /// Last named key. A new string can be added as another property in this form, or read
        /// through Get without one.
        /// </summary>
        public static string CaptureOpenHardwareFailTitle
        {
            get { return ResourceLoader.GetString("CaptureOpenHardwareFailTitle"); }
        }
    }
}
