/*
 * Writes one event through Logger.LogSafe to the real log file and checks that its last line names
 * the event and carries the exception message. Afterwards it puts the file system back as it found
 * it.
 */
using System;
using System.IO;
using System.Linq;
using Talmevel.Log.Application;
using Talmevel.LoggerLib;
using Xunit;

namespace Talmevel.Recorder.Tests
{
    public class LoggerTests
    {
        [Fact]
        public void LogSafeWritesTheEventNameAndTheExceptionMessage()
        {
            // This is the Talmevel folder under local application data, the highest folder LogSafe
            // may create, so whether it existed decides the cleanup.
            string folder = Path.GetDirectoryName(Path.GetDirectoryName(Logger.LogFile));
            bool folderExisted = Directory.Exists(folder);
            long length = File.Exists(Logger.LogFile) ? new FileInfo(Logger.LogFile).Length : 0;
            // The GUID tells this line apart from any line already in the log.
            string message = "no application is associated " + Guid.NewGuid();
            try
            {
                Logger.LogSafe(EventDefinition.Configuration_ChooseRecordingDir_Exception, new InvalidOperationException(message));

                string line = File.ReadAllLines(Logger.LogFile).Last();
                Assert.Contains("Configuration_ChooseRecordingDir_Exception", line);
                Assert.Contains(message, line);
            }
            finally
            {
                if (!folderExisted)
                {
                    Directory.Delete(folder, true);
                }
                else
                {
                    // Truncating to the length recorded before the call removes only the appended
                    // line.
                    using (FileStream log = new FileStream(Logger.LogFile, FileMode.Open))
                    {
                        log.SetLength(length);
                    }
                }
            }
        }
    }
}
