using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace Talmevel.Recorder
{
    /// <summary>
    /// The outcome of checking a folder against the administrator's allow and deny lists, with
    /// both lists as configured.
    /// </summary>
    public class GlobValidationResult
    {
        public bool Success { get; set; }
        public string AllowedList { get; set; }
        public string DeniedList { get; set; }
    }

    /// <summary>
    /// The rules that a recording folder must pass.
    /// </summary>
    public static class DiskManager
    {
        private static readonly char[] separators = { '\\', '/' };

        /// <summary>
        /// Checks the path against the administrator's RecordingDirectoryAllowList and
        /// RecordingDirectoryDenyList: with an allow list the path must match one of its patterns,
        /// and it must match none of the deny list's.
        /// </summary>
        public static GlobValidationResult ValidatePathAgainstGlob(string path)
        {
            string allowList = Properties.Common.Default.RecordingDirectoryAllowList;
            string denyList = Properties.Common.Default.RecordingDirectoryDenyList;
            return new GlobValidationResult
            {
                Success = (string.IsNullOrWhiteSpace(allowList) || MatchesAny(path, allowList)) && !MatchesAny(path, denyList),
                AllowedList = allowList,
                DeniedList = denyList
            };
        }

        /// <summary>
        /// Whether the path matches one of the ';'-separated glob patterns, which may hold
        /// environment variables. Case and a trailing separator are ignored; '*' and '?' stay
        /// within one folder name, and '**' spans folders.
        /// </summary>
        private static bool MatchesAny(string path, string patterns)
        {
            return (patterns ?? "").Split(';').Select(p => Environment.ExpandEnvironmentVariables(p.Trim()).TrimEnd(separators))
                .Where(p => p.Length > 0)
                .Any(p => Regex.IsMatch(path.TrimEnd(separators), "^" + Regex.Escape(p)
                    .Replace(@"\*\*", ".*").Replace(@"\*", @"[^\\/]*").Replace(@"\?", @"[^\\/]") + "$", RegexOptions.IgnoreCase));
        }

        /// <summary>
        /// Whether the path can hold recordings: not empty, absolute, with no invalid characters,
        /// on a drive or root that exists, and not an existing file.
        /// </summary>
        public static bool ValidateRecordingPath(string path)
        {
            if (string.IsNullOrWhiteSpace(path) || path.IndexOfAny(Path.GetInvalidPathChars()) >= 0 || !Path.IsPathRooted(path))
            {
                return false;
            }

            return Directory.Exists(Path.GetPathRoot(path)) && !File.Exists(path);
        }
    }
}
