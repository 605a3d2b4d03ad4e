namespace DorbeLor.Core.Extensions
{
    using System.Collections.Generic;
    using EPiServer.Core;
    using EPiServer.Filters;

    /// <summary>
    /// The page data collection extensions.
    /// </summary>
    public static class PageDataCollectionExtensions
    {
        /// <summary>
        /// Filters the page data collection using the specified filter.
        /// </summary>
        /// <param name="pageDataCollection">
        /// The page data collection.
        /// </param>
        /// <param name="filter">
        /// The filter.
        /// </param>
        /// <returns>
        /// The filtered page data collection.
        /// </returns>
        public static PageDataCollection Filter(this PageDataCollection pageDataCollection, IPageFilter filter)
        {
            // The filter changes the collection in place; the same instance is returned so calls
            // can be chained.
            filter.Filter(pageDataCollection);
            return pageDataCollection;
        }

        /// <summary>
        /// Enumerable to page data collection
        /// </summary>
        /// <param name="pageDataEnumerable">The enumerable</param>
        /// <returns>The page data collection created from the enumerable</returns>
        public static PageDataCollection AsPageDataCollection(this IEnumerable<IContentData> pageDataEnumerable)
        {
            // Items are handed to the PageDataCollection constructor as given; nothing filters out
            // non-page content here.
            return new PageDataCollection(pageDataEnumerable);
        }
    }
}
