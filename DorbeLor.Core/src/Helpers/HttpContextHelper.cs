using System.Web;
using EPiServer;
using EPiServer.Core;
using EPiServer.ServiceLocation;
using EPiServer.Web.Routing;

namespace DorbeLor.Core.Helpers
{
    /// <summary>
    /// Static helper class for getting the current template page etc.
    /// </summary>
    public static class HttpContextHelper
    {
        /// <summary>
        /// Gets the current page from the passed HTTP context - checks the CurrentPage of the context, if not found it falls back to the routing engine
        /// </summary>
        /// <returns>EPiServer.Core.PageData</returns>
        public static PageData GetCurrentPageFromHttpContext()
        {
            // This will work when the page controller is being rendered or when the Controller factory has done it's magic...
            PageBase pageBase = HttpContext.Current.Handler as PageBase;
            // Reaching here requires HttpContext.Current to be set, so call this only within a
            // request. Web Forms page handlers are checked first, and MVC requests fall through to
            // routing.
            if (pageBase != null)
            {
                return pageBase.CurrentPage;
            }

            // This is the fall back position...
            PageRouteHelper pageRouteHelper = ServiceLocator.Current.GetInstance<PageRouteHelper>();

            // Routing resolves the page from the current request's route data. Null means no
            // content page matched, and null is returned.
            PageData pageData = pageRouteHelper.Page;
            if (pageData != null)
            {
                return pageData;
            }

            // Nothing found...
            return null;
        }
    }
}
