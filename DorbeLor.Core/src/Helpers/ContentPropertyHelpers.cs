using EPiServer.Core;
using System;

namespace DorbeLor.Core.Helpers
{
    /// <summary>
    /// Some helper methods to get properties from a page with a common simple datatype (string, int, double, bool and DateTime). 
    /// </summary>
    public static class ContentPropertyHelpers
    {
        /// <summary>
        /// Get a string property from a page, returns an empty string if the property isn't found.
        /// </summary>
        /// <param name="propertyName">The name of the property to find.</param>
        /// <returns>The value of the property, or an empty string.</returns>
        public static string GetStringProperty(this PageData pData, string propertyName)
        {
            // This overload never returns null.
            return GetStringProperty(pData, propertyName, string.Empty);
        }

        /// <summary>
        /// Get a string property from a page, returns the default value if the property isn't found or if it's null.
        /// </summary>
        /// <param name="propertyName">The name of the property to find.</param>
        /// <param name="defaultValue">The default string value.</param>
        /// <returns>The value of the property, or the default value.</returns>
        public static string GetStringProperty(this PageData pData, string propertyName, string defaultValue)
        {
            // Values that are not strings, such as a number, also give the default, because "as
            // string" yields null for them.
            return pData[propertyName] as string ?? defaultValue;
        }

        /// <summary>
        /// Get an integer property from a page, returns 0 if the property isn't found.
        /// </summary>
        /// <param name="pData">A PageData instance.</param>
        /// <param name="propertyName">The name of the property to find.</param>
        /// <returns>The value of the property, or 0.</returns>
        public static int GetIntProperty(this PageData pData, string propertyName)
        {
            return GetIntProperty(pData, propertyName, 0);
        }

        /// <summary>
        /// Get an integer property from a page, returns the default value if the property isn't found.
        /// </summary>
        /// <param name="pData">A PageData object.</param>
        /// <param name="propertyName">The name of the property to get.</param>
        /// <param name="defaultValue">The default value.</param>
        /// <returns>An integer value from the supplied page object.</returns>
        public static int GetIntProperty(this PageData pData, string propertyName, int defaultValue)
        {
            // A string value is parsed with the current culture, so "42" gives 42 and "abc" gives
            // defaultValue.
            var data = pData[propertyName];
            if (data is string)
            {
                int returnValue = 0;
                if (Int32.TryParse((string)data, out returnValue))
                {
                    return returnValue;
                }
                else
                {
                    return defaultValue;
                }
            }

            // Only a boxed int is returned as is. Any other type, such as a long or a double,
            // gives defaultValue.
            return (data as int?) ?? defaultValue;
        }

        /// <summary>
        /// Get a double property from a page, returns 0 if the property wasn't found.
        /// </summary>
        /// <param name="pData">A PageData instance.</param>
        /// <param name="propertyName">The name of the property to find.</param>
        /// <returns>The value of the property, or 0.</returns>
        public static double GetDoubleProperty(this PageData pData, string propertyName)
        {
            return GetDoubleProperty(pData, propertyName, 0);
        }

        /// <summary>
        /// Get a double property from a page, returns the default value if the property wasn't found.
        /// </summary>
        /// <param name="pData">A PageData object.</param>
        /// <param name="propertyName">The name of the property to get.</param>
        /// <param name="defaultValue">The default value.</param>
        /// <returns>A double value from the supplied page object.</returns>
        public static double GetDoubleProperty(this PageData pData, string propertyName, double defaultValue)
        {
            var data = pData[propertyName];
            if (data is string)
            {
                double doubleValue = 0;
                // Parsing follows the current culture, so "1,5" and "1.5" can read differently on
                // servers with different regional settings.
                if (Double.TryParse((string)data, out doubleValue))
                {
                    return doubleValue;
                }
                else
                {
                    return defaultValue;
                }
            }

            // Only a boxed double counts here, so a stored int such as 5 yields defaultValue
            // rather than 5.0.
            return (data as double?) ?? defaultValue;
        }

        /// <summary>
        /// Get a boolean property from a page, returns false if the property wasn't found.
        /// </summary>
        /// <param name="pData">A PageData instance.</param>
        /// <param name="propertyName">The name of the property to find.</param>
        /// <returns>The value of the property</returns>
        public static bool GetBoolProperty(this PageData pData, string propertyName)
        {
            return GetBoolProperty(pData, propertyName, false);
        }

        /// <summary>
        /// Get a bool property from a page, returns the default value if the property wasn't found.
        /// </summary>
        /// <param name="pData">A PageData object.</param>
        /// <param name="propertyName">The name of the property to get.</param>
        /// <param name="defaultValue">The default value.</param>
        /// <returns>A boolean value from the supplied page object</returns>
        public static bool GetBoolProperty(this PageData pData, string propertyName, bool defaultValue)
        {
            // No string parsing is done here, so a string "true" gives defaultValue.
            return (pData[propertyName] as bool?) ?? defaultValue;
        }

        /// <summary>
        /// Get a DateTime property from a page, returns the current date and time if the property wasn't found.
        /// </summary>
        /// <param name="pData">A PageData instance.</param>
        /// <param name="propertyName">The name of the property to find.</param>
        /// <returns>The value of the property, or the current date and time.</returns>
        public static DateTime? GetDateTimeProperty(this PageData pData, string propertyName)
        {
            // DateTime.Now is taken at call time, so a missing property reads as the moment of the
            // call and the result is never null.
            return GetDateTimeProperty(pData, propertyName, DateTime.Now);
        }

        /// <summary>
        /// Get a DateTime property from a page, returns the default value if the property wasn't found.
        /// </summary>
        /// <param name="pData">A PageData object.</param>
        /// <param name="propertyName">The name of the property to get.</param>
        /// <param name="defaultValue">The default value.</param>
        /// <returns>A datetime object from the supplied page object.</returns>
        public static DateTime? GetDateTimeProperty(this PageData pData, string propertyName, DateTime? defaultValue)
        {
            return (pData[propertyName] as DateTime?) ?? defaultValue;
        }

        /// <summary>
        /// Get a DateTime property from a page, returns null or the current date and time if the property wasn't found.
        /// </summary>
        /// <param name="pData">A PageData object.</param>
        /// <param name="propertyName">The name of the property to get.</param>
        /// <param name="returnNullable">Indicates whether to return a nullable DateTime.</param>
        /// <returns>A datetime object from the supplied page object.</returns>
        public static DateTime? GetDateTimeProperty(this PageData pData, string propertyName, bool returnNullable)
        {
            // With returnNullable set, a missing or non-DateTime value gives null. Otherwise it
            // gives the current time.
            return returnNullable ? pData[propertyName] as DateTime? : GetDateTimeProperty(pData, propertyName);
        }

        /// <summary>
        /// Method to get a PageLink property from a given PageData
        /// </summary>
        /// <param name="pData">Current page</param>
        /// <param name="propertyName">Property name</param>
        /// <returns>
        /// PageReference of the property. Null if no property exists
        /// </returns>
        public static PageReference GetPageReferenceProperty(this PageData pData, string propertyName)
        {
            // Any value that is not a PageReference, including a missing property, gives null.
            return pData[propertyName] as PageReference;
        }

        /// <summary>
        /// Method to get an object property
        /// </summary>
        /// <typeparam name="T">The expected object type.</typeparam>
        /// <param name="pData">Current page.</param>
        /// <param name="propertyName">Property name.</param>
        /// <param name="defaultValue">Default value to return if none found.</param>
        public static T GetProperty<T>(this PageData pData, string propertyName, T defaultValue) where T : class
        {
            // The class constraint is what allows "as". A value of another type is treated like a
            // missing one.
            T retVal = pData[propertyName] as T;
            if (retVal == null)
            {
                retVal = defaultValue;
            }
            return retVal;
        }

        /// <summary>
        /// Gets a URL for a given PageData
        /// </summary>
        /// <param name="pData">A given PageData object.</param>
        /// <returns>A PageData object's relative URL.</returns>
        public static string GetPageUrl(this PageData pData)
        {
            return pData.LinkURL;
        }

        /// <summary>
        /// Get the target for a ink given PageData
        /// </summary>
        /// <param name="pData">A given PageData object.</param>
        /// <returns>_blank if the target frame is "1", _top if another target frame is set; an empty string otherwise</returns>
        public static string GetLinkTarget(this PageData pData)
        {
            // A value of "1" maps to "_blank" and every other non-null value maps to "_top". The
            // value is read twice through the indexer.
            if (pData["PageTargetFrame"] != null)
                return pData["PageTargetFrame"].ToString() == "1" ? "_blank" : "_top";

            return string.Empty;
        }
    }
}
