/*
 * Reduces an XhtmlString to plain text through HtmlStringHelper.StripHtml, passing its length
 * limit and more-text marker on unchanged.
 */
using System.Web;

using EPiServer;
using EPiServer.Core;
using EPiServer.ServiceLocation;

using DorbeLor.Core.Helpers;

namespace DorbeLor.Core.Extensions
{
    public static class XhtmlStringExtensions
    {
        public static string StripHtml(this XhtmlString xhtmlString, int maxTextLength = 0, string moreTextMarker = "...")
        {
            // An unset property is null and gives an empty string.
            string stripped = xhtmlString == null ? null : xhtmlString.ToString();
            stripped = HtmlStringHelper.StripHtml(stripped, maxTextLength, moreTextMarker);
            return stripped;
        }
    }
}
