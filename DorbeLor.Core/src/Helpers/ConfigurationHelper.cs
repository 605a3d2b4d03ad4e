using System;
using System.Configuration;

namespace DorbeLor.Core.Helpers
{
    /// <summary>
    /// Helper methods for retrieving and parsing settings
    /// from the current web.config/application config file.
    /// </summary>
    /// <remarks>
    /// <para>
    /// The static methods in this class provides a simple way to retrieve and parse settings
    /// from the web.config or application config files.
    /// </para>
    /// <para>
    /// This includes methods for:
    /// <ul>
    /// <li>Reading a value from the current configuration file's AppSettings</li>
    /// <li>Default values if the setting is missing</li>
    /// <li>Parsing strings and converting them to boolean, DateTime, long, TimeSpan and int values.</li>
    /// </ul>
    /// </para>
    /// </remarks>
    public static class ConfigurationHelper
    {

        /// <summary>
        /// Retrieves a string from the AppSettings section of the current web.config/application config file.
        /// If no setting exists, the default value is returned instead (default is null).
        /// </summary>
        /// <param name="appSettingKey">The key to search, for example "MaximumNumberOfItems"</param>
        /// <param name="defaultValue">The value to return if the setting was not found in the config file (default is null)</param>
        /// <returns>The string value of the specified AppSetting, or defaultValue if no setting is found.</returns>
        public static string GetString(string appSettingKey, string defaultValue = null)
        {
            // AppSettings returns null only when the key is absent. A key present with an empty
            // value returns "" and does not fall back to the default.
            string value = ConfigurationManager.AppSettings[appSettingKey];
            
            if (value != null)
            {
                return value;
            }
            
            return defaultValue;
        }

        /// <summary>
        /// Retrieves a string from the AppSettings section of the current web.config/application config file.
        /// If no setting exists, or the setting cannot be parsed, the default value is returned (default false).
        /// </summary>
        /// <param name="appSettingKey">The key to search, for example "UseInternationalization"</param>
        /// <param name="defaultValue">The value to return if no setting was found (default is false)</param>
        /// <returns>The boolean value of the specified AppSetting, or defaultValue if no setting is found or is not a boolean.</returns>
        public static bool GetBool(string appSettingKey, bool defaultValue = false)
        {
            // Only "true" or "false" parse, in any letter case and with surrounding whitespace.
            // Values such as "1" or "yes" return the default.
            string stringValue = GetString(appSettingKey);
            
            if (stringValue != null)
            {
                bool boolValue;
                if (bool.TryParse(stringValue, out boolValue))
                {
                    return boolValue;
                }
            }

            return defaultValue;
        }

        /// <summary>
        /// Retrieves a string from the AppSettings section of the current web.config/application config file.
        /// If no setting exists, or the setting cannot be parsed, DateTime.MinValue is returned.
        /// </summary>
        /// <param name="appSettingKey">The key to search, for example "ScheduledPublishDate"</param>
        /// <returns>The datetime value of the specified AppSetting, or DateTime.MinValue if no setting is found or is not a datetime.</returns>
        public static DateTime GetDateTime(string appSettingKey)
        {
            // DateTime.MinValue marks a missing or unparsable setting, so callers must compare
            // against it rather than against null.
            return GetDateTime(appSettingKey, DateTime.MinValue);
        }

        /// <summary>
        /// Retrieves a string from the AppSettings section of the current web.config/application config file.
        /// If no setting exists, or the setting cannot be parsed, the default value is returned.
        /// </summary>
        /// <param name="appSettingKey">The key to search, for example "ScheduledPublishDate"</param>
        /// <param name="defaultValue">The value to return if no setting was found</param>
        /// <returns>The datetime value of the specified AppSetting, or defaultValue if no setting is found or is not a datetime.</returns>
        public static DateTime GetDateTime(string appSettingKey, DateTime defaultValue)
        {
            string stringValue = GetString(appSettingKey);

            if (stringValue != null)
            {
                DateTime dateTimeValue;
                // Parsing follows the current thread culture, so day and month order depends on
                // the server's regional settings.
                if (DateTime.TryParse(stringValue, out dateTimeValue))
                {
                    return dateTimeValue;
                }
            }

            return defaultValue;
        }

        /// <summary>
        /// Retrieves a string from the AppSettings section of the current web.config/application config file.
        /// If no setting exists, or the setting cannot be parsed, the default value is returned.
        /// </summary>
        /// <param name="appSettingKey">The key to search, for example "MaximumItemsAllowed"</param>
        /// <param name="defaultValue">The value to return if no setting was found (default is 0)</param>
        /// <returns>The int value of the specified AppSetting, or defaultValue if no setting is found or is not a valid int.</returns>
        public static int GetInt(string appSettingKey, int defaultValue = 0)
        {
            // Surrounding whitespace and a sign are accepted. Decimals such as "1.5" and thousands
            // separators are not, and they return the default.
            string intValue = GetString(appSettingKey);

            if (intValue != null)
            {
                int parsedValue;
                // Values outside the int range fail to parse and yield the default. For example,
                // "3000000000" returns defaultValue here but parses with GetLong.
                if (int.TryParse(intValue, out parsedValue))
                {
                    return parsedValue;
                }
            }

            return defaultValue;
        }

        /// <summary>
        /// Retrieves a string from the AppSettings section of the current web.config/application config file.
        /// If no setting exists, or the setting cannot be parsed, the default value is returned.
        /// </summary>
        /// <param name="appSettingKey">The key to search, for example "MaximumItemsAllowed"</param>
        /// <param name="defaultValue">The value to return if no setting was found (default is 0)</param>
        /// <returns>The long value of the specified AppSetting, or defaultValue if no setting is found or is not a valid long.</returns>
        public static long GetLong(string appSettingKey, long defaultValue = 0)
        {
            string longValue = GetString(appSettingKey);
            
            if (longValue != null)
            {
                long value;
                if (long.TryParse(longValue, out value))
                {
                    return value;
                }
            }

            return defaultValue;
        }

        /// <summary>
        /// Retrieves a string from the AppSettings section of the current web.config/application config file.
        /// If no setting exists, or the setting cannot be parsed, TimeSpan.MinValue is returned.
        /// </summary>
        /// <param name="appSettingKey">The key to search, for example "MaximumItemsAllowed"</param>
        /// <returns>The timespan value of the specified AppSetting, or TimeSpan.MinValue if no setting is found or is not a valid timespan.</returns>
        public static TimeSpan GetTimeSpan(string appSettingKey)
        {
            // A missing setting yields a large negative span, so check for TimeSpan.MinValue
            // before using the result as a delay or interval.
            return GetTimeSpan(appSettingKey, TimeSpan.MinValue);
        }

        /// <summary>
        /// Retrieves a string from the AppSettings section of the current web.config/application config file.
        /// If no setting exists, or the setting cannot be parsed, the default value is returned.
        /// </summary>
        /// <param name="appSettingKey">The key to search, for example "MaximumItemsAllowed"</param>
        /// <param name="defaultValue">The value to return if no setting was found</param>
        /// <returns>The timespan value of the specified AppSetting, or defaultValue if no setting is found or is not a valid timespan.</returns>
        public static TimeSpan GetTimeSpan(string appSettingKey, TimeSpan defaultValue)
        {
            string timespanValue = GetString(appSettingKey);
            
            if (timespanValue != null)
            {
                TimeSpan value;
                // Accepted forms include "00:05:00" for five minutes and "1.02:03:04" for one day,
                // two hours, three minutes and four seconds. A bare "5" parses as five days.
                if (TimeSpan.TryParse(timespanValue, out value))
                {
                    return value;
                }
            }

            return defaultValue;
        }
    }
}
