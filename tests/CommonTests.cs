/*
 * Checks Common's registry helpers against real keys, each inside a RegistryCleanup that deletes
 * whatever part of its key path the test created. The first test round-trips the recording folder
 * through HKEY_CURRENT_USER. The second shows that only a non-empty InstallDir under
 * HKEY_LOCAL_MACHINE counts as installed.
 */
using System;
using System.IO;
using Microsoft.Win32;
using Talmevel.Recorder.Properties;
using Xunit;

namespace Talmevel.Recorder.Tests
{
    public class CommonTests
    {
        [Fact]
        public void SetRecordingFolderCreatesTheFolderThatGetRecordingFolderReturns()
        {
            // A GUID-named root under the temp folder keeps the folder unique, and deleting the
            // root in finally removes it with all it holds.
            string root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            string folder = Path.Combine(root, "Recordings");
            using (new RegistryCleanup(Registry.CurrentUser, Common.RecorderKey))
            {
                try
                {
                    // Expects no stored value yet, so GetRecordingFolder returns its fallback
                    // under My Documents.
                    Assert.StartsWith(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), Common.GetRecordingFolder());

                    Common.SetRecordingFolder(folder, true);

                    Assert.True(Directory.Exists(folder));
                    Assert.Equal(folder, Common.GetRecordingFolder());
                }
                finally
                {
                    Directory.Delete(root, true);
                }
            }
        }

        [Fact]
        public void IsRecorderInstalledFollowsTheInstallersValue()
        {
            using (new RegistryCleanup(Registry.LocalMachine, RegistrySettingsProvider.KeyPath))
            {
                Assert.False(Common.IsRecorderInstalled());
                // KeyPath lies beneath RecorderKey, so settings written through
                // RegistrySettingsProvider can create RecorderKey without any InstallDir, and the
                // answer must stay false.
                SystemSettings.Default.Save();
                Assert.False(Common.IsRecorderInstalled());

                using (RegistryKey key = Registry.LocalMachine.CreateSubKey(Common.RecorderKey))
                {
                    // An empty InstallDir is stored but still reads as not installed, because
                    // IsRecorderInstalled tests with IsNullOrEmpty.
                    key.SetValue("InstallDir", "");
                    Assert.False(Common.IsRecorderInstalled());
                    key.SetValue("InstallDir", @"C:\Program Files\Talmevel\Recorder");
                    Assert.True(Common.IsRecorderInstalled());
                }
            }
        }
    }
}
