using System.Collections.Generic;
using System.Text;

namespace DorbeLor.Core.Helpers
{
    /// <summary>
    /// Provides a set of utlitity methods to manipuate strings that are delimited with a comma (,).
    /// </summary>
    public static class CommaSeparatedStringHelper
    {

        /// <summary>
        /// Concatenates the passed collection of strings into a comma-delimited string.
        /// </summary>
        /// <param name="values">The collection of strings that need to be concatenated into a comma-delimited string.</param>
        /// <returns>A comma-delimited string, if the passed collection contains valid strings, otherwise an empty string is returned.</returns>
        public static string Concatenate(IEnumerable<string> values)
        {
            // Each value is followed by a comma and the last comma is trimmed, so {"a","b"} gives
            // "a,b" and an empty collection gives "". Null entries append nothing and leave an
            // empty slot.
            StringBuilder sb = new StringBuilder();
            foreach (string val in values)
            {
                sb.Append(val);
                sb.Append(",");
            }
            if (sb.Length > 0)
                sb = sb.Remove(sb.Length - 1, 1);
            return sb.ToString();
        }


        /// <summary>
        /// Parses the passed comma-separated string to create and return a collection of strings.
        /// </summary>
        /// <param name="values">A string, which is comma-separated.</param>
        /// <returns>A collection of strings, parsed from the supplied comma-separated string; if the supplied string is not-comma separated, then the parsing may not be desired.</returns>
        public static List<string> Parse(string values)
        {
            List<string> strList = new List<string>();
            // Null or "" yields an empty list, never null.
            if (string.IsNullOrEmpty(values))
                return strList;
            // Empty and whitespace-only pieces are dropped and the rest are trimmed, so " a, ,b,,"
            // gives ["a","b"].
            string[] parts = values.Split(new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries);
            foreach (string item in parts)
            {
                if (!string.IsNullOrEmpty(item.Trim()))
                    strList.Add(item.Trim());
            }
            return strList;
        }
    }
}
