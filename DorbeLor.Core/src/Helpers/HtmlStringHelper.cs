using System.Text;
using EPiServer.Core.Html;
using EPiServer.DynamicContent;
using System.Text.RegularExpressions;
using RegexOptions = System.Text.RegularExpressions.RegexOptions;

namespace DorbeLor.Core.Helpers
{
    /// <summary>
    /// Provides utility methods to manipulate and parse HTML content.
    /// </summary>
    public static class HtmlStringHelper
    {

        /// <summary>
        /// Removes any HTML from the supplied string.
        /// </summary>
        /// <param name="htmlText">The HTML content to strip of any HTML tags.</param>
        /// <param name="maxTextLength">The maximum length of text to extract.</param>
        /// <param name="moreTextMarker">The text to use to indicate text extraction reached maximum length. Default value is "...".</param>
        /// <returns>Returns a string with stripped version of the supplied HTML. If maximum length is reached, then extra text is hidden and moreTextMarking is shown.</returns>
        public static string StripHtml(string htmlText, int maxTextLength = 0, string moreTextMarker = "...")
        {
            if (string.IsNullOrEmpty(htmlText))
            {
                return string.Empty;
            }

            // Need to remove dynamic content markup, otherwise it would show up in the summary.
            StringBuilder builder = new StringBuilder(@"<span[\s\W\w]*?classid=""");
            builder.Append(DynamicContentFactory.Instance.DynamicContentId.ToString());
            builder.Append(@"""[\s\W\w]*?</span>");
            // Removes each span whose classid equals the dynamic content id, matching lazily up to
            // the first following </span>.
            htmlText = Regex.Replace(htmlText, builder.ToString(), string.Empty, RegexOptions.IgnoreCase | RegexOptions.Multiline);

            // A maxTextLength of 0 means no limit, using the whole length of the text left after
            // markup removal.
            string content = TextIndexer.StripHtml(htmlText, maxTextLength == 0 ? htmlText.Length : maxTextLength);
            // A trailing "..." is swapped for moreTextMarker. For example, "Hello wor..." with the
            // marker " [more]" becomes "Hello wor [more]".
            if (content.EndsWith("..."))
            {
                content = content.Substring(0, content.Length - 3);
                content = string.Format("{0}{1}", content, moreTextMarker);
            }
            return content;
        }
    }
}
