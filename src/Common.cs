using System;
using System.IO;
using Microsoft.Win32;

namespace Talmevel.Recorder
{
    /// <summary>
    /// The Recorder's installation and its recording folder.
    /// </summary>
    public static class Common
    {
        /// <summary>
        /// The Recorder's key, under HKEY_LOCAL_MACHINE for the installer's values and under
        /// HKEY_CURRENT_USER for the user's recording folder.
        /// </summary>
        public const string RecorderKey = @"SOFTWARE\Talmevel\Recorder";
        private const string installDirValue = "InstallDir";
        private const string recordingFolderValue = "RecordingDirectory";

        /// <summary>
        /// Whether the installer has put the Recorder on this machine: it writes InstallDir.
        /// </summary>
        public static bool IsRecorderInstalled()
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(RecorderKey))
            {
                return !string.IsNullOrEmpty(key?.GetValue(installDirValue) as string);
            }
        }

        /// <summary>
        /// The stored recording folder, or a folder under the user's documents when none is stored.
        /// </summary>
        public static string GetRecordingFolder()
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(RecorderKey))
            {
                return key?.GetValue(recordingFolderValue) as string ?? Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "Recordings");
            }
        }

        /// <summary>
        /// Stores the recording folder, first creating it when asked to and it does not exist.
        /// </summary>
        public static void SetRecordingFolder(string folder, bool createIfMissing)
        {
            if (createIfMissing)
            {
                Directory.CreateDirectory(folder);
            }

            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(RecorderKey))
            {
                key.SetValue(recordingFolderValue, folder);
            }
        }
    }
}
