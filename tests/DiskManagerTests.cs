/*
 * Drives DiskManager's two checks. Each theory case sets the allow and deny lists on the shared
 * Properties.Common.Default and sets an environment variable. xUnit makes a new instance per case
 * and disposes it, so Dispose reloads the settings and clears the variable before the next case
 * runs.
 */
using System;
using System.IO;
using Xunit;

namespace Talmevel.Recorder.Tests
{
    public class DiskManagerTests : IDisposable
    {
        public void Dispose()
        {
            Properties.Common.Default.Reload();
            Environment.SetEnvironmentVariable("RECORDER_TEST_ROOT", null);
        }

        [Theory]
        [InlineData("/data/rec*", "", "/data/recordings", true)]
        [InlineData("/data/rec*", "", "/home/recordings", false)]
        [InlineData("/home/*;/data/**", "/data/private", "/data/private/", false)]
        [InlineData("", "/tmp/**", "/tmp/a/b", false)]
        [InlineData("/data/*", "", "/data/a/b", false)]
        [InlineData("/data/**", "", "/data/a/b", true)]
        [InlineData("/data/rec?", "", "/data/rec/", false)]
        [InlineData("/DATA/Recordings/", "", "/data/recordings", true)]
        [InlineData("%RECORDER_TEST_ROOT%/*", "", "/srv/recordings", true)]
        [InlineData("", "", "recordings", true)]
        public void ValidatePathAgainstGlobFollowsTheAdministratorsLists(string allowList, string denyList, string path, bool success)
        {
            Environment.SetEnvironmentVariable("RECORDER_TEST_ROOT", "/srv");
            Properties.Common.Default["RecordingDirectoryAllowList"] = allowList;
            Properties.Common.Default["RecordingDirectoryDenyList"] = denyList;

            GlobValidationResult result = DiskManager.ValidatePathAgainstGlob(path);

            Assert.Equal(success, result.Success);
            Assert.Equal(allowList, result.AllowedList);
            Assert.Equal(denyList, result.DeniedList);
        }

        [Fact]
        public void ValidateRecordingPathAcceptsOnlyAnAbsolutePathThatIsNoFile()
        {
            string file = Path.GetTempFileName();
            try
            {
                // A folder that does not exist yet passes, since only its root must exist.
                // "recordings" fails as not rooted, and the temp file fails as an existing file.
                Assert.True(DiskManager.ValidateRecordingPath(Path.Combine(Path.GetTempPath(), "new recordings")));
                Assert.False(DiskManager.ValidateRecordingPath(""));
                Assert.False(DiskManager.ValidateRecordingPath("recordings"));
                Assert.False(DiskManager.ValidateRecordingPath(file));
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
