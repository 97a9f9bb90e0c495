using System;
using System.IO;
using Talmevel.Log.Application;

namespace Talmevel.LoggerLib
{
    /// <summary>
    /// Writes the Recorder's events to a log file in the user's local application data.
    /// </summary>
    public static class Logger
    {
        /// <summary>
        /// The log file that LogSafe appends to.
        /// </summary>
        public static readonly string LogFile = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Talmevel", "Recorder", "Recorder.log");

        /// <summary>
        /// Appends one line with the time, the event's name and the exception's type and message.
        /// It never throws, since it is called from catch blocks.
        /// </summary>
        public static void LogSafe(EventDefinition eventDefinition, Exception exception)
        {
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(LogFile));
                File.AppendAllText(LogFile, string.Format("{0:o} {1} {2}: {3}{4}",
                    DateTime.Now, eventDefinition, exception?.GetType().FullName, exception?.Message, Environment.NewLine));
            }
            catch (Exception)
            {
            }
        }
    }
}
