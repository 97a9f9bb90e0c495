/*
 * Settings page that loads stored recorder settings into its controls, tracks unsaved edits and
 * writes them back when the user saves or applies. Edits fall into three groups, each with its own
 * dirty flag: normal settings, system settings that need elevation, and system settings that try a
 * plain save first. Every flag change calls UpdateSettingsDirty, which re-runs the
 * recording-folder validation and enables the visible Save or Apply button only while something is
 * dirty and the folder is valid. The Loaded handler fills the controls and clears all flags;
 * UpdateSettings then saves each dirty group and leaves the page only when none is still dirty.
 * When a watch folder is enabled but has no path, the registry helpers supply one.
 */
using Talmevel.LoggerLib;
using Talmevel.Log.Application;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using System.Diagnostics;
using Talmevel.Recorder.Properties;
using System.Windows.Forms;

namespace Talmevel.Recorder
{    
    /// <summary>
    /// Interaction logic for Configuration.xaml
    /// </summary>
    public partial class Configuration : System.Windows.Controls.UserControl
    {
        #region Constants
        /// <summary>
        /// Registry locations used when saving, all opened under the current user hive. Every
        /// subkey named lyncRegKey below officeRegKey is searched, and its recordingRegKey child
        /// holds a value whose name starts with recordingRegKeyValue. The gotomeetingRegKey key
        /// holds gotomeetingRegValue directly.
        /// </summary>
        private const string officeRegKey = "SOFTWARE\\Microsoft\\Office\\";
        private const string lyncRegKey = "Lync";
        private const string gotomeetingRegKey = "SOFTWARE\\LogMeInInc\\GoToMeeting";
        private const string gotomeetingRegValue = "RecordingPath";
        private const string recordingRegKey = "Recording";
        private const string recordingRegKeyValue = "RecordingRootDirectory";
        #endregion Constants

        /// <summary>
        /// Bound upload folder id. Its change callback copies a new value into
        /// SystemSettings.Default at once, in memory only, so later saves and reloads act on it.
        /// </summary>
        public static readonly DependencyProperty UCSUploadFolderIdProperty =
            DependencyProperty.Register(
                "UCSUploadFolderId",
                typeof(Guid),
                typeof(Configuration),
                new PropertyMetadata((s, e) =>
                {
                    var current = (Configuration)s;
                    // The comparison keeps the page clean when the Loaded handler copies the
                    // already stored id back in. With the stored value, no write, no dirty flag
                    // and no checkbox update happen.
                    if (current.UCSUploadFolderId != SystemSettings.Default.UCSUploadFolderId)
                    {
                        SystemSettings.Default.UCSUploadFolderId = current.UCSUploadFolderId;
                        current.SystemSettingsDirty = true;
                        // An id of Guid.Empty disables both meeting watch-folder checkboxes, so
                        // this must follow every real change of the id.
                        current.UpdateMeetingServiceUploadsEnabled();
                    }
                }));

        public Guid UCSUploadFolderId
        {
            get { return (Guid)GetValue(UCSUploadFolderIdProperty); }
            set { SetValue(UCSUploadFolderIdProperty, value); }
        }
        
        public static readonly DependencyProperty UCSUploadFolderNameProperty =
            DependencyProperty.Register(
                "UCSUploadFolderName",
                typeof(string),
                typeof(Configuration),
                new PropertyMetadata((s, e) =>
                {
                    var current = (Configuration)s;
                    // Same write-through as the id callback. The name alone does not affect which
                    // meeting checkboxes are enabled.
                    if (current.UCSUploadFolderName != SystemSettings.Default.UCSUploadFolderName)
                    {
                        SystemSettings.Default.UCSUploadFolderName = current.UCSUploadFolderName;                        
                        current.SystemSettingsDirty = true;
                    }
                }));

        public string UCSUploadFolderName
        {
            get { return (string) GetValue(UCSUploadFolderNameProperty); }
            set { SetValue(UCSUploadFolderNameProperty, value); }
        }

        /// <summary>
        /// Resolution radio buttons in a fixed order. The list is built by LoadSettings and read by
        /// the Resolution property, which returns 0 while the list is still null.
        /// </summary>
        private List<System.Windows.Controls.RadioButton> m_resButtons;
        /// <summary>
        /// User whose folder tree was last shown. It starts as Guid.Empty, so the first load clears
        /// the picker tree unless the login id is also empty.
        /// </summary>
        private Guid m_userId;

        private bool m_bSystemSettingsDirty;
        /// <summary>
        /// All three dirty setters ignore writes while the control is not loaded. Property
        /// callbacks that fire during construction therefore cannot mark the page dirty.
        /// </summary>
        public bool SystemSettingsDirty
        { 
            get {
                return m_bSystemSettingsDirty;
            }
            set {
                // Each accepted write refreshes the button state and the validation message, even
                // when the value did not change.
                if (IsLoaded)
                {                 
                    m_bSystemSettingsDirty = value;
                    UpdateSettingsDirty();
                }
            }
        }

        private bool m_bNormalSettingsDirty;
        public bool NormalSettingsDirty
        { 
            get {
                return m_bNormalSettingsDirty;
            }
            set {
                if (IsLoaded)
                {                  
                    m_bNormalSettingsDirty = value;
                    UpdateSettingsDirty();
                }
            }
        }

        private bool m_bNonElevateSystemSettingsDirty;
        public bool NonElevateSystemSettingsDirty 
        { 
            get {
                return m_bNonElevateSystemSettingsDirty;
            }
            set {
                if (IsLoaded)
                {                   
                    m_bNonElevateSystemSettingsDirty = value;
                    UpdateSettingsDirty();
                }
            }
        }

        /// <summary>
        /// Set once in the constructor. The auto setter raises no change notice, so bindings only
        /// see the value they read when they are first evaluated.
        /// </summary>
        public Visibility SystemSettingVisibility { get; private set; }

        /// <summary>
        /// Enables the save button on the configuration page if something
        /// is changed and it's still valid. Also makes it the default button.
        /// </summary>
        private void UpdateSettingsDirty()
        {
            // Only one of the two buttons is visible (see the constructor), and the same test
            // picks which one to drive here.
            System.Windows.Controls.Button saveConfigButton = Common.IsRecorderInstalled() ? m_saveButton : m_applyButton;
            if (SystemSettingsDirty || NormalSettingsDirty || NonElevateSystemSettingsDirty)
            {
                // The dirty test runs first, so validation only runs when something has changed.
                // Validation also rewrites the error text as a side effect.
                if (CheckElevatedSettings())
                { 
                    saveConfigButton.IsEnabled = true;
                    saveConfigButton.IsDefault = true;
                    return;
                }
            }

            saveConfigButton.IsEnabled = false;
            saveConfigButton.IsDefault = false;
        }

        #region Constructors
        public Configuration()
        {
            try
            {
                // Set before DataContext and InitializeComponent so that bindings on this property
                // read the final value when they are first created.
                SystemSettingVisibility = Common.IsRecorderInstalled() ?
                    Visibility.Visible : Visibility.Collapsed;

                // XAML bindings such as UCSUploadFolderId resolve against this control itself.
                this.DataContext = this;

                InitializeComponent();
                if (Common.IsRecorderInstalled())
                {
                    this.m_applyButton.Visibility = System.Windows.Visibility.Collapsed;
                    this.m_saveButton.Visibility = System.Windows.Visibility.Visible;
                }
                else
                {
                    this.m_applyButton.Visibility = System.Windows.Visibility.Visible;
                    this.m_saveButton.Visibility = System.Windows.Visibility.Collapsed;
                }

                // The text box holds the pending folder. It is validated from this text and
                // written back only by UpdateSettings.
                m_dataDir.Text = Common.GetRecordingFolder();
                
                RecordingDirectoryNoteLink.NavigateUri = new Uri(
                    Talmevel.Recorder.Properties.Resources.Configuration_RecordingDirectoryArticleUrl);

                // The allow and deny lists are read from Common settings here, so the note
                // reflects them before any validation runs.
                HandleRecordingValidationDirectoryNoteVisibility();

                // Subscribed last so the handler only runs on a fully built page. WPF raises
                // Loaded every time the control enters the visual tree, so the handler rereads
                // settings each time the page is shown.
                Loaded += Configuration_Loaded;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Open the default browser which navigates to the link referenced by
        /// RecordingDirectoryArticleUrl resource property whenever the select
        /// the "more..." link in the recording directory note paragraph on the configuration page.
        /// </summary>
        /// <remarks>
        /// We call Process.Start in a try-catch in case of exceptions like the following:
        /// "No application is associated with the specified file for this operation".
        /// </remarks>
        private void OnRecordingDirectoryNoteLinkRequestNavigate(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
        {
            try
            {
                Process.Start(e.Uri.AbsoluteUri);
            }
            catch (Exception ex)
            {
                Logger.LogSafe(EventDefinition.Recorder_RecordingDirectoryValidationArticle_URLClickOpenException, ex);
            }
        }

        private void Configuration_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // LoadSettings must come first: it builds m_resButtons, which the Resolution
                // property needs.
                LoadSettings();
                CheckElevatedSettings();

                if (Common.IsRecorderInstalled())
                { 
                    // A different logged-in user empties the folder tree, so no folders from the
                    // previous account stay listed.
                    if (m_userId != App.Instance.LoginManager.UserID)
                    {
                        FolderPicker.TreeView.ClearItems();
                        m_userId = App.Instance.LoginManager.UserID;
                    }

                    // If the user previously selected a folder in options, show that.
                    if (SystemSettings.Default.UCSUploadFolderId != Guid.Empty)
                    { 
                        // Assigning the stored values triggers the callbacks, but they find no
                        // difference and skip UpdateMeetingServiceUploadsEnabled. That is why it
                        // is called explicitly below.
                        UCSUploadFolderId = SystemSettings.Default.UCSUploadFolderId;
                        UCSUploadFolderName = SystemSettings.Default.UCSUploadFolderName;
                        UpdateMeetingServiceUploadsEnabled();
                    }
                    else
                    {
                        // Fallback order when nothing is stored: the sandbox folder if one exists,
                        // otherwise the default folder.
                        if (App.Instance.LoginManager.SandboxFolderId != Guid.Empty)
                        {
                            UCSUploadFolderId = App.Instance.LoginManager.SandboxFolderId;
                            UCSUploadFolderName = App.Instance.LoginManager.SandboxFolderName;
                        }
                        else
                        { 
                            // Default to "My Recordings"
                            UCSUploadFolderId = App.Instance.LoginManager.DefaultFolderId;
                            UCSUploadFolderName = App.Instance.LoginManager.DefaultFolderName;
                        }
                        UpdateMeetingServiceUploadsEnabled();
                        // Here the callbacks have written the chosen folder into SystemSettings,
                        // and saving it now means the next load takes the stored-folder branch
                        // above.
                        SystemSettings.Default.Save();
                    }
                }

                // These resets come after every assignment above that could raise a flag through a
                // property callback. Opening the page therefore leaves Save disabled.
                NormalSettingsDirty = false;
                SystemSettingsDirty = false;
                NonElevateSystemSettingsDirty = false;
            }
            catch (Exception ex)
            {
                Logger.LogSafe(EventDefinition.Configuration_Loaded_Exception, ex);
            }
        }

        /// <summary>
        /// Meeting Services upload destinations are restricted to being uploaded to the sandbox folder
        /// or the user's default folder. As a result, the Meeting Service checkboxes are disabled until
        /// a valid folder is selected from the dropdown list.
        /// </summary>
        private void UpdateMeetingServiceUploadsEnabled()
        {
            // An empty id also clears both watch-folder flags in memory. A non-empty id only
            // re-enables the checkboxes and leaves the flags as they were.
            if (UCSUploadFolderId == Guid.Empty)
            {
                SystemSettings.Default.SkypeWatchFolderEnabled = false;
                SystemSettings.Default.GoToMeetingWatchFolderEnabled = false;

                m_skypeEnabled.IsEnabled = false;
                m_gotomeetingEnabled.IsEnabled = false;
            }
            else
            { 
                m_skypeEnabled.IsEnabled = true;
                m_gotomeetingEnabled.IsEnabled = true;
            }
        }


        #endregion

        #region Events

        /// <summary>
        /// Displays the Folder Browser for the user to change the default recording directory.
        /// Any changes made here do not take effect until the user presses the Save button.
        /// </summary>
        private void ChooseRecordingDir_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string currentDirectory = Common.GetRecordingFolder();

                // The current folder is offered as the dialog's starting point only if it passes
                // both the glob check and the path check. Otherwise null lets the dialog use its
                // own start.
                string startingDirectory = DiskManager.ValidatePathAgainstGlob(currentDirectory).Success
                                           && DiskManager.ValidateRecordingPath(currentDirectory)
                                       ? currentDirectory
                                       : null;

                var newDirectory = ShowFolderBrowser(startingDirectory);
                // A cancelled dialog returns null, so the text box keeps its old value in that case.
                if (!string.IsNullOrEmpty(newDirectory))
                {
                    // this is not saved until the user presses save
                    m_dataDir.Text = newDirectory;
                }

                // This flag is set whether or not a folder was chosen.
                this.SystemSettingsDirty = true;
            }
            catch (Exception ex)
            {
                Logger.LogSafe(EventDefinition.Configuration_ChooseRecordingDir_Exception, ex);
            }
        }

        private string ShowFolderBrowser(string initialPath)
        {
            // The dialog is disposed on every return path, including the cancel return.
            using (FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog())
            {
                if (!string.IsNullOrEmpty(initialPath))
                {
                    folderBrowserDialog.SelectedPath = initialPath;
                }

                // Browsing is rooted at the computer level, so any drive can be chosen. A
                // SelectedPath set above marks the initial folder inside that root.
                folderBrowserDialog.RootFolder = Environment.SpecialFolder.MyComputer;
                // Only a confirmed choice is returned; a cancelled dialog returns null.
                if (folderBrowserDialog.ShowDialog() != DialogResult.OK)
                {
                    return null;
                }

                return folderBrowserDialog.SelectedPath;
            }
        }

        /// <summary>
        /// Returns whether the pending folder in m_dataDir is usable and shows the matching error
        /// text. It is called on load and from UpdateSettingsDirty after every dirty-flag change.
        /// </summary>
        private bool CheckElevatedSettings()
        {
            bool recordingPathValid = false;

            HandleRecordingValidationDirectoryNoteVisibility();

            // The glob rules are checked before the path itself, so a folder outside the allowed
            // or denied lists shows the list message rather than the generic one.
            GlobValidationResult directoryGlobResult = DiskManager.ValidatePathAgainstGlob(m_dataDir.Text);
            
            if (!directoryGlobResult.Success)
            {
                // A non-blank allow list is shown in preference to the deny list. The deny list is
                // shown only when the allow list is blank.
                var listMessage = !string.IsNullOrWhiteSpace(directoryGlobResult.AllowedList) ?
                    Recorder.Properties.Resources.Configuration_RecordingDirectoryAllowedList + "\"" + directoryGlobResult.AllowedList + "\"" :
                    Recorder.Properties.Resources.Configuration_RecordingDirectoryDeniedList + "\"" + directoryGlobResult.DeniedList + "\"";
                // UI Server limits error message length to 255 characters
                var errorMessage = Recorder.Properties.Resources.Configuration_InvalidRecordingDirectory + ". " + listMessage;
                // Example: a 300-character message is shown as its first 252 characters plus
                // "...", while the tooltip keeps all 300.
                m_SystemSettingsError.Text = errorMessage.Length > 255 ? errorMessage.Substring(0, 252) + "..." : errorMessage;
                // Only this branch sets a tooltip. The other branches leave any earlier tooltip in
                // place.
                m_SystemSettingsError.ToolTip = errorMessage;
                recordingPathValid = false;
            }
            else if (!DiskManager.ValidateRecordingPath(m_dataDir.Text))
            {
                // The glob check passed, but the path check failed, so only the generic message is
                // shown.
                m_SystemSettingsError.Text = Talmevel.Recorder.Properties.Resources.Configuration_InvalidRecordingDirectory;
                recordingPathValid = false;
            }
            else
            {
                // Clearing the text also removes an older error, such as a failed save message.
                m_SystemSettingsError.Text = "";
                recordingPathValid = true;
            }

            return recordingPathValid;
        }

        /// <summary>
        /// Causes any changes in the settings to be discarded and makes the
        /// Recorder switch back to the first tab
        /// </summary>
        private void CancelChanges_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Restores the text box from the stored folder, because the pending folder lives
                // only in the text box.
                m_dataDir.Text = Common.GetRecordingFolder();
                ResetSettings();                
                
                (App.Instance.MainWindow as MainWindow).SetTab(ManagerTab.CreateRecording);                
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Static so it can be called without a page instance. Reloading all three stores discards
        /// in-memory writes, such as the upload folder copied in by the property callbacks.
        /// </summary>
        public static void ResetSettings()
        {
            Talmevel.Recorder.Properties.Settings.Default.Reload();
            Talmevel.Recorder.Properties.Common.Default.Reload();
            // SystemSettings is reloaded in both modes, since the page changes it in both (a
            // resolution click writes it at once).
            Talmevel.Recorder.Properties.SystemSettings.Default.Reload();
        }

        /// <summary>
        /// Loads the default configuration settings
        /// </summary>
        private void LoadSettings()
        {
            // The order matters only for the getter, which returns the first checked button it
            // finds.
            m_resButtons = new List<System.Windows.Controls.RadioButton>(
                new System.Windows.Controls.RadioButton[] { resAuto, resNTSC, resPAL, res720, res1080 });
            // Selects the button whose DataContext matches the stored resolution.
            this.Resolution = Talmevel.Recorder.Properties.SystemSettings.Default.SmartCaptureTargetResolution;
        }

        /// <summary>
        /// Apply changes. Much like save changes but you don't have to close the
        /// Configuration dialog to continue using the changed settings afterwards.
        /// </summary>
        private void ApplyChanges_Click(object sender, RoutedEventArgs e)
        {
            // false skips the registry write and the watch-folder path handling, and only stores
            // the recording folder and the other dirty groups.
            UpdateSettings(false);
        }

        /// <summary>
        /// Checks the validity of the recording directory and saves/applies the
        /// settings.
        /// </summary>
        private void SaveChanges_Click(object sender, RoutedEventArgs e)
        {
            // Used when the recorder is installed, because only then is the Save button visible.
            UpdateSettings(true);
        }

        /// <summary>
        /// Saves each dirty group, then leaves the page only if every flag ended up clear. Any
        /// group whose save failed stays dirty, keeps the page open and shows its error.
        /// </summary>
        private void UpdateSettings(bool persistChangesToRegistry)
        {
            try
            {
                if (this.SystemSettingsDirty)
                {
                    // The recording folder is stored in both modes, before the mode-specific steps
                    // below.
                    Common.SetRecordingFolder(m_dataDir.Text, true);

                    bool successfulToSettings = true;

                    if (persistChangesToRegistry)
                    {
                        // This only ever turns UCSWatchFolderEnabled on. Unchecking both boxes
                        // does not turn it off here.
                        if (m_skypeEnabled.IsChecked == true || m_gotomeetingEnabled.IsChecked == true)
                        {
                            SystemSettings.Default.UCSWatchFolderEnabled = true;
                        }

                        // An enabled watch folder keeps a path that was set before and only gets a
                        // lookup when it has none. A disabled one has its path cleared, so
                        // re-enabling it later triggers a fresh lookup.
                        if (SystemSettings.Default.SkypeWatchFolderEnabled)
                        {
                            if (string.IsNullOrEmpty(SystemSettings.Default.SkypeWatchFolderPath))
                            {
                                SystemSettings.Default.SkypeWatchFolderPath = GetSkypeWatchFolder();
                            }
                        }
                        else
                        {
                            SystemSettings.Default.SkypeWatchFolderPath = null;
                        }

                        if (SystemSettings.Default.GoToMeetingWatchFolderEnabled)
                        {
                            if (string.IsNullOrEmpty(SystemSettings.Default.GoToMeetingWatchFolderPath))
                            {
                                SystemSettings.Default.GoToMeetingWatchFolderPath = GetGoToMeetingWatchFolder();
                            }
                        }
                        else
                        {
                            SystemSettings.Default.GoToMeetingWatchFolderPath = null;
                        }
                        
                        // On failure successfulToSettings becomes false, so the flags below stay
                        // set and the page stays open with this error.
                        if (!SystemSettings.Default.ElevateAndSave())
                        {
                            successfulToSettings = false;
                            m_SystemSettingsError.Text = Talmevel.Recorder.Properties.Resources.Configuration_FailToSetSystemSettings;
                        }
                    }

                    // In apply mode successfulToSettings is still true, so both system flags clear
                    // without any elevated save. The non-elevated flag is cleared too, so its own
                    // branch is not run on this click.
                    if (successfulToSettings)
                    { 
                        SystemSettingsDirty = false;
                        NonElevateSystemSettingsDirty = false;
                        m_SystemSettingsError.Text = "";
                    }
                }
                else if (NonElevateSystemSettingsDirty)
                {
                    bool successfulToSettings = false;
                    try
                    {
                        // A plain save is tried first. Only an exception falls back to the
                        // elevated save, and a false result from that fallback keeps the flag set.
                        SystemSettings.Default.Save();
                        successfulToSettings = true;
                    }
                    catch (Exception)
                    {
                        successfulToSettings = SystemSettings.Default.ElevateAndSave();
                        if (!successfulToSettings)
                        {
                            m_SystemSettingsError.Text = Talmevel.Recorder.Properties.Resources.Configuration_FailToSetSystemSettings;
                        }
                    }
                    if (successfulToSettings)
                    { 
                        NonElevateSystemSettingsDirty = false;
                        m_SystemSettingsError.Text = "";
                    }
                }

                // Normal settings are saved whatever happened to the system groups, because this
                // check is separate from the branches above.
                if (this.NormalSettingsDirty)
                {
                    SaveNormalSettings();
                }

                // The flags are read again after the saves, so a failure in any group keeps the
                // user on this page.
                if (!this.NormalSettingsDirty && !this.SystemSettingsDirty && !this.NonElevateSystemSettingsDirty)
                {                  
                    (App.Instance.MainWindow as MainWindow).SetTab(ManagerTab.CreateRecording);
                }
            }
            catch (Exception ex)
            {
                Logger.LogSafe(EventDefinition.Configuration_UpdateSettings_Exception, ex);
                m_SystemSettingsError.Text = Talmevel.Recorder.Properties.Resources.Configuration_FailToSetSystemSettings;
            }
        }

        /// <summary>
        /// Saves the settings that don't require elevation
        /// </summary>
        private void SaveNormalSettings()
        {
            // Cleared before Save so the change is written in the same save.
            Recorder.Properties.Settings.Default.FirstTimeRunning = false;
            Recorder.Properties.Settings.Default.Save();
            Recorder.Properties.Common.Default.Save();
            // Goes through the setter, which also refreshes the button state.
            NormalSettingsDirty = false;
        }

        /// <summary>
        /// General event for when the configuration is changed by the user
        /// </summary>
        private void EnableSave_Click(object sender, RoutedEventArgs e)
        {
            NormalSettingsDirty = true;
        }

        /// <summary>
        /// Forgets the username when the user clicks remember username
        /// </summary>
        private void UserNameRememberEnabled_Unchecked(object sender, RoutedEventArgs e)
        {
            // This changes only the in-memory setting. It is written by the next normal save, or
            // dropped by a cancel.
            Talmevel.Recorder.Properties.Settings.Default.UserNameRemembered = false;
        }

        private void SystemSettingsChanged_Click(object sender, RoutedEventArgs e)
        {
            this.SystemSettingsDirty = true;
        }

        private void NonElevateSystemSettingsChanged_Click(object sender, RoutedEventArgs e)
        {
            this.NonElevateSystemSettingsDirty = true;
        }

        /// <summary>
        /// The chosen resolution is written into SystemSettings at once, in memory only. The dirty
        /// flag makes the next save persist it, and a cancel discards it by reloading.
        /// </summary>
        private void m_smartResolutionEnabled_Click(object sender, RoutedEventArgs e)
        {
            this.SystemSettingsDirty = true;
            Talmevel.Recorder.Properties.SystemSettings.Default.SmartCaptureTargetResolution = this.Resolution;
        }

        /// <summary>
        /// Returns the DataContext, as an int, of the first checked button. It returns 0 when none
        /// is checked, when the list is null, or when a conversion throws, since the catch swallows
        /// all of these.
        /// </summary>
        private int Resolution
        {
            get
            {
                try
                {
                    foreach (var b in m_resButtons)
                    {
                        // IsChecked.Value throws on a null (indeterminate) state, and that also
                        // ends in the catch and returns 0.
                        if (b.IsChecked.Value)
                        {
                            return Convert.ToInt32(b.DataContext);
                        }
                    }
                }
                catch { }

                return 0;
            }
            set
            {
                try
                {
                    foreach (var b in m_resButtons)
                    {
                        // Checks every button whose DataContext equals the value and never
                        // unchecks any. If no button matches, the checked state is left unchanged.
                        if (Convert.ToInt32(b.DataContext) == value)
                        {
                            b.IsChecked = true;
                        }
                    }
                }
                catch 
                {
                    // Reached when the list is null or a DataContext cannot be converted, so the
                    // automatic option is checked instead.
                    this.resAuto.IsChecked = true;
                }
            }
        }

        private void OverrideFrameTimesEnabled_Click(object sender, RoutedEventArgs e)
        {
            //0 - Automatic
            //1 - Enable
            //2 - Disable
            if (sender == OverrideAutomatic)
            {
		        // The value is stored in memory only. The next normal save writes it.
		        Talmevel.Recorder.Properties.Common.Default.OverrideFrameTimes = 0;
            }
            else if (sender == OverrideOn)
            {
                Talmevel.Recorder.Properties.Common.Default.OverrideFrameTimes = 1;
            }
            else if (sender == OverrideOff)
            {
                Talmevel.Recorder.Properties.Common.Default.OverrideFrameTimes = 2;
            }

            this.NormalSettingsDirty = true;
        }

        /// <summary>
        /// Each of the three buttons runs this handler as it loads. It unchecks itself first, then
        /// rechecks only if the stored value matches, so exactly the matching option shows checked.
        /// </summary>
        private void OverrideFrameTimes_Loaded(object sender, RoutedEventArgs e)
        {
            System.Windows.Controls.RadioButton button =  (System.Windows.Controls.RadioButton) sender;

            button.IsChecked = false;

            if (sender == OverrideAutomatic)
            {
                if (Talmevel.Recorder.Properties.Common.Default.OverrideFrameTimes == 0)
                {
                    button.IsChecked = true;
                }
            }
            else if (sender == OverrideOn)
            {
                if (Talmevel.Recorder.Properties.Common.Default.OverrideFrameTimes == 1)
                {
                    button.IsChecked = true;
                }
            }
            else if (sender == OverrideOff)
            {
                if (Talmevel.Recorder.Properties.Common.Default.OverrideFrameTimes == 2)
                {
                    button.IsChecked = true;
                }
            }
        }

        /// <summary>
        /// Three modes are stored as two flags. Automatic is GenerateSlides false with capture
        /// allowed, On is both true, and Off is both false.
        /// </summary>
        private void GenerateSlideImages_Click(object sender, RoutedEventArgs e)
        {
            if (sender == GenerateSlidesImagesAutomatic)
            {
                Talmevel.Recorder.Properties.Common.Default.GenerateSlides = false;
                Talmevel.Recorder.Properties.Common.Default.PPTAllowCaptureEventContentOnClient = true;
            }
            else if (sender == GenerateSlidesImagesOn)
            {
                Talmevel.Recorder.Properties.Common.Default.GenerateSlides = true;
                Talmevel.Recorder.Properties.Common.Default.PPTAllowCaptureEventContentOnClient = true;
            }
            else if (sender == GenerateSlidesImagesOff)
            {
                Talmevel.Recorder.Properties.Common.Default.GenerateSlides = false;
                Talmevel.Recorder.Properties.Common.Default.PPTAllowCaptureEventContentOnClient = false;
            }

            this.NormalSettingsDirty = true;
        }

        private void GenerateSlideImages_Loaded(object sender, RoutedEventArgs e)
        {
            System.Windows.Controls.RadioButton button = (System.Windows.Controls.RadioButton)sender;

            button.IsChecked = false;

            if (sender == GenerateSlidesImagesAutomatic)
            {
                // Each mode is checked against the exact flag pair it writes.
                if (!Talmevel.Recorder.Properties.Common.Default.GenerateSlides && Talmevel.Recorder.Properties.Common.Default.PPTAllowCaptureEventContentOnClient)
                {
                    button.IsChecked = true;
                }
            }
            else if (sender == GenerateSlidesImagesOn)
            {
                if (Talmevel.Recorder.Properties.Common.Default.GenerateSlides && Talmevel.Recorder.Properties.Common.Default.PPTAllowCaptureEventContentOnClient)
                {
                    button.IsChecked = true;
                }
            }
            else if (sender == GenerateSlidesImagesOff)
            {
                // Off tests only the capture flag, so a stored pair of GenerateSlides true and
                // capture false still displays as Off.
                if (!Talmevel.Recorder.Properties.Common.Default.PPTAllowCaptureEventContentOnClient)
                {
                    button.IsChecked = true;
                }
            }
        }

        #endregion

        /// <summary>
        /// Retrieves the browser upload path for the Skype watch folder
        /// </summary>
        /// <returns>The browser upload path, or the default path if not applicable</returns>
        private string GetSkypeWatchFolder()
        {
            // A path from the registry wins. Otherwise the configured default is used, with
            // environment variables such as %USERPROFILE% expanded.
            string skypeFolder = this.GetSkypeFolderFromRegistry();
            if (string.IsNullOrEmpty(skypeFolder))
            {
                skypeFolder = Environment.ExpandEnvironmentVariables(Talmevel.VideoWatchFolder.Properties.Settings.Default.SkypeWatchFolderDefault);
            }

            return skypeFolder;
        }

        /// <summary>
        /// Retrieves the browser upload path for the GoToMeeting watch folder
        /// </summary>
        /// <returns>The browser upload path, or the default path if not applicable</returns>
        private string GetGoToMeetingWatchFolder()
        {
            // Same order as the other watch-folder lookup: registry value first, then the expanded
            // configured default.
            string goToMeetingFolder = this.GetGoToMeetingFolderFromRegistry();
            if (string.IsNullOrEmpty(goToMeetingFolder))
            {
                goToMeetingFolder = Environment.ExpandEnvironmentVariables(Talmevel.VideoWatchFolder.Properties.Settings.Default.GoToMeetingWatchFolderDefault);
            }

            return goToMeetingFolder;
        }

        /// <summary>
        /// Searches through the office registry keys for the skype route folder
        /// </summary>
        /// <returns>The registry value for Skype's upload path, or null if it does not exist</returns>
        private string GetSkypeFolderFromRegistry()
        {
            string skypeRouteFolder = null;

            try
            {
                // Opened read-only. A missing office key leaves the result null.
                using (var officeKey = Registry.CurrentUser.OpenSubKey(officeRegKey))
                {
                    if (officeKey != null)
                    {
                        // Returns full key names that include the hive prefix, so each one is cut
                        // down below to a path relative to officeKey.
                        var skypeRegKeys = GetAllKeyPathsByName(officeKey, lyncRegKey);

                        foreach (string skypeRegKeyPath in skypeRegKeys)
                        {
                            // For example, if officeKey.Name is N and a match is N\X\ followed by
                            // lyncRegKey, stripping N and the separator leaves X\lyncRegKey. The
                            // recordingRegKey child is then appended to that.
                            string recordingKeyPath = $"{skypeRegKeyPath.Substring(officeKey.Name.Length + 1)}\\{recordingRegKey}";
                            string skypeFolder = GetStringValueFromRegistry(officeKey, recordingKeyPath, recordingRegKeyValue);

                            // The first match with a non-empty value wins, in the depth-first
                            // order produced by GetAllKeyPathsByName.
                            if (!string.IsNullOrEmpty(skypeFolder))
                            {
                                skypeRouteFolder = skypeFolder;
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any registry error is logged and yields null, so the caller falls back to the
                // default path.
                Logger.LogSafe(EventDefinition.Configuration_GetSkypeFolderFromRegistry, ex);
            }

            return skypeRouteFolder;
        }

        /// <summary>
        /// Looks under the logmein key for the GoToMeeting route folder
        /// </summary>
        /// <returns>The registry value for GoToMeeting's upload path, or null if it does not exist</returns>
        private string GetGoToMeetingFolderFromRegistry()
        {
            string gotomeetingFolder = null;

            try
            {
                using (RegistryKey goTomeetingKey = Registry.CurrentUser.OpenSubKey(gotomeetingRegKey))
                {
                    if (goTomeetingKey != null)
                    {
                        // The as cast turns a non-string value into null, which the caller treats
                        // as missing.
                        gotomeetingFolder = goTomeetingKey.GetValue(gotomeetingRegValue) as string;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogSafe(EventDefinition.Configuration_GetGoToMeetingFolderFromRegistry, ex);
            }

            return gotomeetingFolder;
        }

        /// <summary>
        /// Opens subKeyName relative to registryKey and returns the first non-empty string value
        /// whose name begins with targetValueName. It returns null when the subkey is missing or no
        /// value qualifies.
        /// </summary>
        private string GetStringValueFromRegistry(RegistryKey registryKey, string subKeyName, string targetValueName)
        {
            string targetFolder = null;

            using (RegistryKey subKey = registryKey.OpenSubKey(subKeyName))
            {
                if (subKey != null)
                {
                    foreach (string valueName in subKey.GetValueNames())
                    {
                        // This is a prefix match, so names that only start with targetValueName
                        // also count. The first qualifying value in GetValueNames order is used.
                        if (valueName.StartsWith(targetValueName))
                        {
                            string value = subKey.GetValue(valueName) as string;
                            if (!string.IsNullOrEmpty(value))
                            {
                                targetFolder = value;
                                break;
                            }
                        }
                    }
                }
            }

            return targetFolder;
        }

        /// <summary>
        /// Depth-first search for subkeys named exactly name (a case-sensitive comparison). A match
        /// is collected and not searched further, while other keys are recursed into. Registry
        /// exceptions propagate to the caller's catch.
        /// </summary>
        private List<string> GetAllKeyPathsByName(RegistryKey registryKey, string name)
        {
            List<string> paths = new List<string>();

            foreach (var subKeyName in registryKey.GetSubKeyNames())
            {
                using (var subKey = registryKey.OpenSubKey(subKeyName))
                {
                    // Subkeys that cannot be opened come back null and are skipped along with
                    // everything below them.
                    if (subKey != null)
                    {
                        if (subKeyName == name)
                        {
                            // Name is the full path including the hive, not the relative name.
                            paths.Add(subKey.Name);
                        }
                        else
                        {
                            paths.AddRange(GetAllKeyPathsByName(subKey, name));
                        }
                    }
                }
            }

            return paths;
        }

        /// <summary>
        /// Shows the explanatory note when either the allow or the deny list is non-blank.
        /// Otherwise the placeholder is shown in its place, and exactly one of the two is visible.
        /// </summary>
        private void HandleRecordingValidationDirectoryNoteVisibility()
        {
            if (!String.IsNullOrWhiteSpace(Talmevel.Recorder.Properties.Common.Default.RecordingDirectoryAllowList) ||
                !String.IsNullOrWhiteSpace(Talmevel.Recorder.Properties.Common.Default.RecordingDirectoryDenyList))
            {
                RecordingDirectoryNoteBlock.Visibility = Visibility.Visible;
                RecordingDirectoryNoteBlockEmptyPlaceholder.Visibility = Visibility.Collapsed;
            }
            else
            {
                RecordingDirectoryNoteBlock.Visibility = Visibility.Collapsed;
                RecordingDirectoryNoteBlockEmptyPlaceholder.Visibility = Visibility.Visible;
            }
        }
    }
}
