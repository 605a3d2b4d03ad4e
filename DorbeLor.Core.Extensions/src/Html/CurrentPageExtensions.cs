namespace DorbeLor.Core.Extensions.Html
{
    using System.Web.Mvc;
    using EPiServer;
    using EPiServer.Core;
    using EPiServer.ServiceLocation;
    using EPiServer.Web.Routing;

    /// <summary>
    /// The current page extensions.
    /// </summary>
    public static class CurrentPageExtensions
    {
        /// <summary>
        /// Gets the current page.
        /// </summary>
        /// <param name="htmlHelper">The HTML helper.</param>
        /// <param name="contentLoader"> 
        ///     Content loader used to retrieve page data.
        ///     This class usually won't be injected into the view.
        ///     By default it will get it from the service locator.
        /// </param>
        /// <returns>The current page.</returns>
        public static PageData GetCurrentPage(this HtmlHelper htmlHelper, IContentLoader contentLoader = null)
        {
            // The page routed for this request is loaded, with language fallback.
            contentLoader = contentLoader ?? ServiceLocator.Current.GetInstance<IContentLoader>();
            var language = htmlHelper.ViewContext.RequestContext.GetLanguage();
            var languageSelector = LanguageSelector.Fallback(language, true);
            var selectedNode = contentLoader.Get<IContent>(htmlHelper.ViewContext.RequestContext.GetContentLink(), languageSelector);

            // This returns null when the routed content is not a page, for example a block.
            return selectedNode.GetPage();
        }

        /// <summary>
        /// Gets the current page.
        /// </summary>
        /// <typeparam name="T">Returns the page as T.</typeparam>
        /// <param name="htmlHelper">The HTML helper.</param>
        /// <param name="contentLoader"> 
        ///     Content loader used to retrieve page data.
        ///     This class usually won't be injected into the view.
        ///     By default it will get it from the service locator.
        /// </param>
        /// <returns>The current page.</returns>
        public static T GetCurrentPage<T>(this HtmlHelper htmlHelper, IContentLoader contentLoader = null) where T : PageData
        {
            contentLoader = contentLoader ?? ServiceLocator.Current.GetInstance<IContentLoader>();
            var language = htmlHelper.ViewContext.RequestContext.GetLanguage();
            var languageSelector = LanguageSelector.Fallback(language, true);
            var selectedNode = contentLoader.Get<IContent>(htmlHelper.ViewContext.RequestContext.GetContentLink(), languageSelector);

            // The cast fails with an exception when GetPage<T> returns a page that is not of type
            // T.
            return (T)selectedNode.GetPage<T>();
        }
    }
}
