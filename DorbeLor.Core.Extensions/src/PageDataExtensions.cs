namespace DorbeLor.Core.Extensions
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Web.Hosting;
    using DorbeLor.Core.Interfaces.ContentInterfaces;
    using EPiServer;
    using EPiServer.Configuration;
    using EPiServer.Core;
    using EPiServer.DataAbstraction;
    using EPiServer.ServiceLocation;
    using EPiServer.Web;

    /// <summary>
    /// Extension methods for page data and page references.
    /// </summary>
    public static class PageDataExtensions
    {
        /// <summary>
        /// Gets the main title.
        /// </summary>
        /// <param name="page">The page.</param>
        /// <returns>The page.PageName if no MainTitle has been implemented; otherwise returns the page.MainTitle.</returns>
        public static string GetMainTitle(this PageData page)
        {
            var mainTitle = page as IMainTitle;
            // Falls back to PageName when the page type does not implement IMainTitle.
            return mainTitle != null ? mainTitle.MainTitle : page.PageName;
        }

        /// <summary>
        /// Gets the main short title.
        /// </summary>
        /// <param name="page">The page.</param>
        /// <returns>The main title if no MainShortTitle has been implemented; otherwise returns the page.MainShortTitle.</returns>
        public static string GetMainShortTitle(this PageData page)
        {
            var mainTitle = page as IMainShortTitle;
            // Falls back through GetMainTitle, so this can end at PageName.
            return mainTitle != null ? mainTitle.MainShortTitle : page.GetMainTitle();
        }

        /// <summary>
        /// Returns whether this pagedata instance inherits the specified <paramref name="interfaceType"/>.
        /// </summary>
        /// <param name="pageData">The pagedata.</param>
        /// <param name="interfaceType">Type of the interface.</param>
        /// <returns>True if this object inherits the specified interface type, otherwise false.</returns>
        public static bool ImplementsInterface(this PageData pageData, Type interfaceType)
        {
            // GetOriginalType is used so the check runs against the page type itself rather than a
            // runtime proxy type.
            var pageType = pageData.GetOriginalType();
            if (pageType != null)
            {
                return interfaceType.IsAssignableFrom(pageType);
            }

            return false;
        }

        /// <summary>
        /// Gets the previously published version of a page.
        /// </summary>
        /// <param name="pageRef">The page reference.</param>
        /// <returns>An instance of type page data or null.</returns>
        public static PageData GetPreviouslyPublishedVersion(this PageReference pageRef)
        {
            // The first version in the list that is published or previously published is chosen,
            // so the result depends on the order PageVersion.List returns.
            var version =
                PageVersion.List(pageRef)
                           .FirstOrDefault(pv => pv.Status == VersionStatus.Published || pv.Status == VersionStatus.PreviouslyPublished);

            var contentRepository = ServiceLocator.Current.GetInstance<IContentRepository>();
            return version != null
                       ? contentRepository.Get<PageData>(version.ID, LanguageSelector.AutoDetect(true))
                       : null;
        }

        /// <summary>
        /// Gets the previously saved version of a page.
        /// </summary>
        /// <param name="pageRef">The page reference.</param>
        /// <returns>An instance of page data or null.</returns>
        public static PageData GetPreviouslySavedVersion(this PageReference pageRef)
        {
            // The first version in the list is taken, whatever its status.
            var version = PageVersion.List(pageRef).FirstOrDefault();
            var contentRepository = ServiceLocator.Current.GetInstance<IContentRepository>();
            return version != null
                       ? contentRepository.Get<PageData>(version.ID, LanguageSelector.AutoDetect(true))
                       : null;
        }

        /// <summary>
        /// Gets all versions of a page.
        /// </summary>
        /// <param name="pageRef">The page reference.</param>
        /// <returns>A list of instances of type page data or empty.</returns>
        public static IEnumerable<PageData> GetPreviousVersions(this PageReference pageRef)
        {
            var pageVersions = PageVersion.List(pageRef);
            var contentRepository = ServiceLocator.Current.GetInstance<IContentRepository>();

            // Each version is loaded only as the sequence is enumerated.
            foreach (var pageVersion in pageVersions)
            {
                yield return contentRepository.Get<PageData>(pageVersion.ID, LanguageSelector.AutoDetect(true));
            }
        }
        
        /// <summary>
        /// Gets the external URL.
        /// </summary>
        /// <param name="page">The page.</param>
        /// <returns>The absolute external URL of the page; null if the page is null.</returns>
        public static string GetExternalUrl(this PageData page)
        {
            if (page == null)
            {
                return null;
            }

            var siteUri = Settings.Instance.SiteUrl;
            // LinkURL is resolved against the configured site URL to give an absolute address.
            var url = new Uri(siteUri, page.LinkURL);

            // make sure there is an ID
            var urlBuilder = new UrlBuilder(url.AbsoluteUri);
            // When the link carries an id query value that differs from the page's own ID, that
            // page is linked instead; the page passed in is left as it is. A version after an
            // underscore ("12_345") is left out of the comparison.
            var pageLink = page.PageLink;
            if (urlBuilder.QueryCollection["id"] != null
                && int.Parse(urlBuilder.QueryCollection["id"].Split('_')[0]) != page.PageLink.ID)
            {
                pageLink = new PageReference(int.Parse(urlBuilder.QueryCollection["id"].Split('_')[0]));
            }

            // The rewrite provider updates urlBuilder in place to the friendly external form.
            Global.UrlRewriteProvider.ConvertToExternal(urlBuilder, pageLink, System.Text.Encoding.UTF8);
            return urlBuilder.Uri.AbsoluteUri;
        }

        /// <summary>
        /// Gets a href attribute path and query string.
        /// </summary>
        /// <param name="page">The page.</param>
        /// <returns>The path and query of the external URL; null if there is none.</returns>
        public static string GetHref(this PageData page)
        {
            var href = GetExternalUrl(page);

            if (!string.IsNullOrEmpty(href))
            {
                var urlBuilder = new UrlBuilder(href);
                // Only the path and query are kept, so the host is dropped; for example, a full
                // page address gives "/about/?q=1".
                return urlBuilder.Uri.PathAndQuery;
            }

            return null;
        }
    }
}
