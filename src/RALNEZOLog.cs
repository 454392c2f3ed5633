/*
 * Writes log lines to standard error, stamped with the local time. The two-argument overload
 * passes a null source on.
 */
using System;

namespace ValdaRix.Common.Logger
{
    /// <summary>
    /// Writes log lines to standard error: time, type, source where given, and message.
    /// </summary>
    public class RALNEZOLog
    {
        /// <summary>
        /// ERROR and Error are separate members, and each prints under its own spelling.
        /// </summary>
        public enum LogMessageType
        {
            STATUS,
            ERROR,
            Error,
            Event
        }

        public static void LogMessage(LogMessageType type, string message)
        {
            LogMessage(type, null, message);
        }

        public static void LogMessage(LogMessageType type, string source, string message)
        {
            string time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff");
            // Only null drops the source part. An empty source still prints a colon, as in "time
            // ERROR : text".
            if (source == null)
            {
                Console.Error.WriteLine(String.Format("{0} {1} {2}", time, type, message));
            }
            else
            {
                Console.Error.WriteLine(String.Format("{0} {1} {2}: {3}", time, type, source, message));
            }
        }
    }
}
