/*
 * Runs SystemSettings against the registry through RegistrySettingsProvider, using the shared
 * SystemSettings.Default. Before each test, the field initializer records the first missing key on
 * KeyPath. Dispose deletes that key and reloads, so no saved or unsaved value reaches the next
 * test. The tests cover saving and reloading, the in-role path of ElevateAndSave, and the
 * command-line handoff that the elevated run reads.
 */
using System;
using System.Linq;
using Microsoft.Win32;
using Talmevel.Recorder.Properties;
using Xunit;

namespace Talmevel.Recorder.Tests
{
    public class SystemSettingsTests : IDisposable
    {
        private readonly RegistryCleanup m_cleanup = new RegistryCleanup(Registry.LocalMachine, RegistrySettingsProvider.KeyPath);
        private readonly SystemSettings m_settings = SystemSettings.Default;

        public void Dispose()
        {
            m_cleanup.Dispose();
            // After the key is deleted, Reload leaves every setting at its default, since
            // GetPropertyValues sets only stored values.
            m_settings.Reload();
        }

        [Fact]
        public void SavedValuesComeBackAfterReloadAndUnsavedChangesAreGone()
        {
            Guid folderId = Guid.NewGuid();
            m_settings.SkypeWatchFolderPath = @"C:\Users\me\Videos\Lync Recordings";
            m_settings.Save();
            m_settings.UCSUploadFolderId = folderId;
            m_settings.SkypeWatchFolderEnabled = true;
            m_settings.SmartCaptureTargetResolution = 720;
            // Nulling a saved value must delete it from the registry, so Reload reads null rather
            // than the earlier path.
            m_settings.SkypeWatchFolderPath = null;
            m_settings.Save();

            // An unsaved change is lost: Reload reads 720 back from the registry.
            m_settings.SmartCaptureTargetResolution = 1080;
            m_settings.Reload();

            Assert.Equal(folderId, m_settings.UCSUploadFolderId);
            Assert.True(m_settings.SkypeWatchFolderEnabled);
            Assert.Equal(720, m_settings.SmartCaptureTargetResolution);
            Assert.Null(m_settings.SkypeWatchFolderPath);
        }

        [Fact]
        public void ElevateAndSaveInTheAdministratorRoleSavesTheValues()
        {
            // This passes only when the test process is in the Administrator role; otherwise
            // ElevateAndSave would start an elevated copy of the program.
            m_settings.DeleteOnUpload = true;

            Assert.True(m_settings.ElevateAndSave());

            m_settings.Reload();
            Assert.True(m_settings.DeleteOnUpload);
        }

        [Fact]
        public void ValuesHandedToTheElevatedProgramAreSaved()
        {
            Guid folderId = Guid.NewGuid();
            // Spaces, quotes and a trailing backslash would need quoting on a command line; the
            // Base64 in GetHandedValues carries them unchanged.
            m_settings.GoToMeetingWatchFolderPath = "C:\\My \"Meetings\"\\";
            m_settings.Save();
            m_settings.UCSUploadFolderId = folderId;
            m_settings.UCSUploadFolderName = "My Recordings";
            // A null goes across as a bare name, and SaveHandedValues then deletes the stored
            // path.
            m_settings.GoToMeetingWatchFolderPath = null;
            m_settings.SkypeWatchFolderPath = "C:\\My \"Meetings\"\\";
            string[] args = new[] { SystemSettings.SaveSwitch }.Concat(m_settings.GetHandedValues()).ToArray();
            // Reload drops the unsaved changes, so only the handed arguments can restore them
            // through SaveHandedValues.
            m_settings.Reload();

            Assert.True(m_settings.SaveHandedValues(args));

            m_settings.Reload();
            Assert.Equal(folderId, m_settings.UCSUploadFolderId);
            Assert.Equal("My Recordings", m_settings.UCSUploadFolderName);
            Assert.Null(m_settings.GoToMeetingWatchFolderPath);
            Assert.Equal("C:\\My \"Meetings\"\\", m_settings.SkypeWatchFolderPath);
        }
    }
}
