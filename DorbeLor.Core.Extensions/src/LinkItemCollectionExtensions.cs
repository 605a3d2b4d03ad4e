namespace DorbeLor.Core.Extensions
{
    using System.Web.Hosting;
    using EPiServer;
    using EPiServer.Core;
    using EPiServer.SpecializedProperties;
    using EPiServer.Web;

    /// <summary>
    /// Extensions which provide parsing options for the LinkItemCollection.
    /// </summary>
    public static class LinkItemCollectionExtensions
    {
        /// <summary>
        /// Gets the values as a PageDataCollection.
        /// </summary>
        /// <param name="self">This LinkItemCollection will be converted to a PageDataCollection.</param>
        /// <returns>The converted PageDataCollection. This method has null handling.</returns>
        public static PageDataCollection GetAsPageData(this LinkItemCollection self)
        {
            // A null language branch falls through to the parsing in UrlExtensions.
            return GetAsPageData(self, null);
        }

        /// <summary>
        /// Gets the values as a PageDataCollection.
        /// </summary>
        /// <param name="self">This LinkItemCollection will be converted to a PageDataCollection.</param>
        /// <param name="languageBranch">If specified, the converted PageData will use this Language Branch.</param>
        /// <returns>
        /// The converted PageDataCollection. This method has null handling.
        /// </returns>
        public static PageDataCollection GetAsPageData(this LinkItemCollection self, string languageBranch)
        {
            // The result is never null; a null collection gives an empty one.
            PageDataCollection pageData = new PageDataCollection();

            if (self != null)
            {
                // Yippee, we have a collection to convert.
                foreach (LinkItem item in self)
                {
                    PageData page = null;
                    // Links that do not resolve to a page, such as external links or files, are
                    // silently skipped.
                    if (item.TryParseToPageData(out page, languageBranch) == true)
                    {
                        // Pages that have been deleted are dropped.
                        if (page.IsDeleted == false)
                        {
                            pageData.Add(page);
                        }
                    }
                }
            }

            return pageData;
        }
    }
}
