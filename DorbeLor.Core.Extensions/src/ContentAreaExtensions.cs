namespace DorbeLor.Core.Extensions
{
    using System.Linq;
    using EPiServer.Core;

    /// <summary>
    /// ContentArea extensions class.
    /// </summary>
    public static class ContentAreaExtensions
    {
        /// <summary>
        /// Gets the first item in the content area of type T.
        /// </summary>
        /// <typeparam name="T">The type of the item to find.</typeparam>
        /// <param name="contentArea">The content area.</param>
        /// <returns>The first item in the content area of type T.</returns>
        public static T GetFirst<T>(this ContentArea contentArea)
        {
            // A null area yields default(T), which is null for reference types; an area holding no
            // T also yields the default.
            return contentArea != null ? contentArea.Contents.OfType<T>().FirstOrDefault() : default(T);
        }

        /// <summary>
        /// Gets the Page Data contents of the specified content area as a page data collection.
        /// </summary>
        /// <param name="contentArea">The content area to get the contents from.</param>
        /// <returns>A collection of the page data in the content area.</returns>
        public static PageDataCollection GetAsPageDataCollection(this ContentArea contentArea)
        {
            // Unlike GetFirst, this does not guard against a null area. Items that are not
            // PageData, such as blocks, are dropped.
            return new PageDataCollection(contentArea.Contents.OfType<PageData>());
        }

        /// <summary>
        /// Gets a value indicating whether the content area will display anything in the given context (Content Area has contents which are accessible and readable).
        /// </summary>
        /// <param name="contentArea">The content area.</param>
        /// <returns>True if the content area has content to display, false otherwise.</returns>
        public static bool WillRender(this ContentArea contentArea)
        {
            // FilteredContents rather than Contents, so items the current user cannot read or that
            // are unpublished do not count.
            return contentArea.FilteredContents.Any();
        }
    }
}
