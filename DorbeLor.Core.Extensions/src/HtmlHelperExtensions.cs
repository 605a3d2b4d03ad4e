namespace DorbeLor.Core.Extensions
{
    using System;
    using EPiServer.Core;
    using EPiServer.Security;
    using DorbeLor.Core.Web.Mvc.Html;

    using System.Web.Mvc;

    /// <summary>
    /// HTML Helper extensions class.
    /// </summary>
    public static class HtmlHelperExtensions
    {
        /// <summary>
        /// Extension method for identifying the displayable content outside edit mode.
        /// </summary>
        /// <param name="htmlHelper">The HTML helper.</param>
        /// <returns>Returns true for pages which are displayable in non edit mode.</returns>
        public static Func<IContent, bool> VisibleToVisitor(this HtmlHelper htmlHelper)
        {
            // The filter captures htmlHelper, so the access check uses the user of the request
            // that built it.
            return content =>
                   {
                       // Anything that is not a page, such as a block or media item, is never
                       // visible.
                       var page = content as PageData;

                       // only pages displayable in menus are visible to visitors
                       return page != null
                              && page.VisibleInMenu 
                              && page.CheckPublishedStatus(PagePublishedStatus.Published)
                              && page.GetSecurityDescriptor().HasAccess(htmlHelper.ViewContext.HttpContext.User, AccessLevel.Read)
                              && page.HasTemplate()
                              && !page.PageLink.CompareToIgnoreWorkID(ContentReference.WasteBasket);
                   };
        }

        /// <summary>
        ///     Determines whether [is e data edit mode] [the specified HTML].
        /// </summary>
        /// <param name="html">The HTML.</param>
        /// <returns>
        ///     <c>true</c> if [is e data edit mode] [the specified HTML]; otherwise, <c>false</c>.
        /// </returns>
        public static Boolean EditMode(this HtmlHelper html)
        {
            // Thin wrapper so views can call this as an extension method.
            return Helpers.EditMode(html);
        }
    }
}
