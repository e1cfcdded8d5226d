/*
 * Reads the program's settings from the appSettings section of its configuration file. Each
 * property looks its key up on every read and falls back to a plain default when the key is
 * missing or cannot be parsed, so a program without any configuration still runs: errors go to a
 * dated file in the temporary folder, nothing is saved to a database or e-mailed, and SQL
 * commands time out after 30 seconds.
 */
using System;
using System.Configuration;
using System.IO;

namespace Zennotia.CalApp.Common
{
    public static class AppSettings
    {
        /// <summary>
        /// Error log file name used as a format string with the current local time as {0}.
        /// </summary>
        public static string ErrorLog
        {
            get { return GetString("ErrorLog", Path.Combine(Path.GetTempPath(), "ErrorLog_{0:yyyyMMdd}.txt")); }
        }

        public static bool SaveErrorLogToDB
        {
            get { return GetBool("SaveErrorLogToDB", false); }
        }

        public static bool EmailErrorLog
        {
            get { return GetBool("EmailErrorLog", false); }
        }

        /// <summary>
        /// Timeout in seconds for stored procedure calls.
        /// </summary>
        public static int SqlCommandTimeout
        {
            get
            {
                int value;
                return int.TryParse(ConfigurationManager.AppSettings["SqlCommandTimeout"], out value) ? value : 30;
            }
        }

        public static string ConnnectionString
        {
            get { return GetString("ConnectionString", string.Empty); }
        }

        private static string GetString(string key, string defaultValue)
        {
            string value = ConfigurationManager.AppSettings[key];
            return string.IsNullOrEmpty(value) ? defaultValue : value;
        }

        private static bool GetBool(string key, bool defaultValue)
        {
            bool value;
            return bool.TryParse(ConfigurationManager.AppSettings[key], out value) ? value : defaultValue;
        }
    }
}
