namespace DorbeLor.Core.Extensions
{
    using System.Collections.Generic;
    using EPiServer;
    using EPiServer.Core;

    /// <summary>
    /// IContentLoader Extensions Class
    /// </summary>
    public static class ContentLoaderExtensions
    {
        /// <summary>
        /// Yields all ancestors from root content to the specified content reference.
        /// </summary>
        /// <param name="structure">The content loader.</param>
        /// <param name="rootContent">The root content.</param>
        /// <param name="content">The content.</param>
        /// <param name="cultureName">The culture-name.</param>
        /// <returns>An IEnumarable of content.</returns>
        public static IEnumerable<IContent> GetSelfAndAncestors(this IContentLoader structure, IContent rootContent, IContent content, string cultureName)
        {
            // A null root ends the walk at once, so nothing is yielded, not even the content
            // itself.
            while (content != null && rootContent != null)
            {
                // The content itself is yielded first, so the sequence runs from the content up
                // towards the root.
                yield return content;
                // Stops at the top of the tree or at the root, whichever comes first; the root,
                // when reached, has already been yielded.
                if (ContentReference.IsNullOrEmpty(content.ParentLink)
                 || rootContent.ContentLink.CompareToIgnoreWorkID(content.ContentLink))
                {
                    break;
                }

                // Parents are loaded with language fallback, so a parent missing in this culture
                // still continues the chain.
                content = structure.Get<IContent>(content.ParentLink, LanguageSelector.Fallback(cultureName, true));
            }
        }
    }
}
