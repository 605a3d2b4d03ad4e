namespace DorbeLor.Core.Extensions
{
    using System.Web.Hosting;
    using DorbeLor.Core.Interfaces.ContentInterfaces;
    using EPiServer;
    using EPiServer.Core;
    using EPiServer.SpecializedProperties;
    using EPiServer.Web;
    using EPiServer.Web.Hosting;

    /// <summary>
    /// Extensions which provide parsing options for the LinkItem.
    /// </summary>
    public static class LinkItemExtensions
    {
        /// <summary>
        ///     Gets the main title of the linked page (if any) otherwise returns the text of the link item.
        /// </summary>
        /// <param name="linkItem">The link item.</param>
        /// <returns>Either the main title of the linked page or the text of the link item.</returns>
        public static string GetMainTitle(this LinkItem linkItem)
        {
            // The title of the linked page is used only when that page implements IMainTitle;
            // otherwise the link text is used.
            IMainTitle mainTitle = linkItem.GetPage() as IMainTitle;
            return mainTitle != null ? mainTitle.MainTitle : linkItem.Text;
        }

        /// <summary>
        /// Parses the link to PageData.
        /// </summary>
        /// <param name="linkItem">This LinkItem will be parsed.</param>
        /// <returns>The parsed PageData. This method has null handling.</returns>
        public static PageData GetPage(this LinkItem linkItem)
        {
            PageData result;

            // The result of the parse is ignored, so the method returns null when the link does
            // not resolve to a page.
            linkItem.TryParseToPageData(out result);

            return result;
        }

        /// <summary>
        /// Parses the link to string href.
        /// </summary>
        /// <param name="linkItem">The link item.</param>
        /// <returns>The parsed URL.</returns>
        public static string GetHref(this LinkItem linkItem)
        {
            // The mapped href is preferred; the raw Href is used only when mapping gives nothing.
            var href = linkItem.GetMappedHref();
            if (string.IsNullOrEmpty(href))
            {
                href = linkItem.Href;
            }

            // App-relative paths starting with '~' are resolved only while an HTTP context exists;
            // outside a request the '~' path is returned as it is.
            if (!string.IsNullOrEmpty(href) && href[0] == '~' && System.Web.HttpContext.Current != null)
            {
                return System.Web.Mvc.UrlHelper.GenerateContentUrl(href, new System.Web.HttpContextWrapper(System.Web.HttpContext.Current));
            }

            return href;
        }

        /// <summary>
        /// Tries to parse a LinkItem href to a PageData object.
        /// </summary>
        /// <param name="self">This LinkItem will be parsed.</param>
        /// <param name="result">The parsed PageData.</param>
        /// <returns>True if the LinkItem could be parsed; true if PageData is NOT null; otherwise false.</returns>
        public static bool TryParseToPageData(this LinkItem self, out PageData result)
        {
            return TryParseToPageData(self, out result, null);
        }

        /// <summary>
        /// Tries to parse a LinkItem href to a PageData object.
        /// </summary>
        /// <param name="self">This LinkItem will be parsed.</param>
        /// <param name="result">The parsed PageData.</param>
        /// <param name="languageBranch">
        /// Specify a language branch if you want to see specific version of the page. Set this to NULL to
        ///     see the published version of the 'current page language'
        /// </param>
        /// <returns>True if the LinkItem could be parsed; true if PageData is NOT null; otherwise false.</returns>
        public static bool TryParseToPageData(this LinkItem self, out PageData result, string languageBranch)
        {
            return UrlExtensions.TryParseToPageData(self.Href, out result, languageBranch);
        }
        
        /// <summary>
        /// Tries to parse the current LinkItem instance to a UnifiedFile instance.
        /// </summary>
        /// <param name="self">The LinkItem instance.</param>
        /// <param name="result">The UnifiedFile instance... contains a valid reference only if the method returns true.</param>
        /// <returns>True if successful; otherwise false.</returns>
        public static bool TryParseToUnifiedFile(this LinkItem self, out UnifiedFile result)
        {
            return TryParseToUnifiedFile(self.Href, out result);
        }

        /// <summary>
        /// Tries to parse the string to a UnifiedFile instance.
        /// </summary>
        /// <param name="linkUrl">The URL to a file.</param>
        /// <param name="result">The UnifiedFile instance - contains a valid instance if method has been successful.</param>
        /// <returns>True if successful; otherwise false.</returns>
        public static bool TryParseToUnifiedFile(string linkUrl, out UnifiedFile result)
        {
            result = null;
            string virtualPath;
            // Only links that map through the permanent link store are looked up as files.
            if (PermanentLinkMapStore.TryToMapped(linkUrl, out virtualPath))
            {
                try
                {
                    // Anything the provider returns that is not a UnifiedFile leaves result null.
                    result = HostingEnvironment.VirtualPathProvider.GetFile(virtualPath) as UnifiedFile;

                    if (result != null)
                    {
                        return true;
                    }
                }
                catch
                {
                    // Any exception from the provider is swallowed and the method returns false.
                    return false;
                }
            }

            return false;
        }
    }
}
