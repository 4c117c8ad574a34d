/*
 * Reads and writes the search logging level as two text settings: an on or off switch and a level
 * name.
 */
using System;
using Zaldaro.Logging;
using Zaldaro.Application.Search.Settings;

namespace Zaldaro.Engine.Common.Settings
{
    public static class LoggingSettings
    {
        /// <summary>
        /// A switch of exactly "no" gives Off. Otherwise an empty level gives Error, and a number
        /// or an exact-case member name is parsed. Any other text falls back to Error. For example,
        /// "Error" is parsed, but "error" fails the case-sensitive IsDefined check and also falls
        /// back to Error.
        /// </summary>
        public static LogLevel ReadLogLevel()
        {
            string loggingEnabled = IniAndCaseSettings.GetValue("SearchLogging");

            if (loggingEnabled == "no")
            {
                return LogLevel.Off;
            }

            string loggingLevel = IniAndCaseSettings.GetValue("LoggingLevel");

            if (string.IsNullOrEmpty(loggingLevel))
            {
                return LogLevel.Error;
            }

            if (Int32.TryParse(loggingLevel, out _) ||
                Enum.IsDefined(typeof(LogLevel), loggingLevel))
            {
                return (LogLevel)Enum.Parse(typeof(LogLevel), loggingLevel, true);
            }

            return LogLevel.Error;
        }

        /// <summary>
        /// The level is written by name, and that name passes the IsDefined check in ReadLogLevel.
        /// Writing Off sets the switch to "no" and also stores "Off" as the level.
        /// </summary>
        internal static void WriteLogLevel(LogLevel level)
        {
            IniAndCaseSettings.SetValue("SearchLogging", level == LogLevel.Off ? "no" : "yes");
            IniAndCaseSettings.SetValue("LoggingLevel", level.ToString());
        }
    }
}
