/*
 * Test helpers that share static state: Start registers the host's services and returns
 * DataFactory.Instance, and Save publishes pages into it. Request installs a fake
 * HttpContext.Current, and Html adds the route values of a page and wraps them in an HtmlHelper.
 * FreePort asks the OS for an unused loopback port. Because HttpContext.Current,
 * DataFactory.Instance and ContentReference.StartPage are process-wide, the assembly attribute
 * turns off parallel test runs.
 */
using System.IO;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using EPiServer;
using EPiServer.Core;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DorbeLor.Tests
{
    /// <summary>Starts the host's services with an empty content store, and saves pages into it.</summary>
    public static class Site
    {
        public static IContentRepository Start()
        {
            // Clears any request left by an earlier test before the services are registered.
            HttpContext.Current = null;
            Global.RegisterServices();
            return DataFactory.Instance;
        }

        public static T Save<T>(T page, ContentReference parent, string name) where T : PageData
        {
            page.PageName = name;
            // For example, "Latest News" gives the segment "latest-news".
            page.URLSegment = name.ToLower().Replace(' ', '-');
            page.ParentLink = parent == null ? null : parent.ToPageReference();
            // Published so readers see the page. Callers then read PageLink from the returned
            // instance.
            DataFactory.Instance.Save(page, SaveAction.Publish);
            return page;
        }

        /// <summary>A request routed to the page, as the host's content route leaves it, and an HtmlHelper of its view.</summary>
        public static HtmlHelper Html(PageData page, string url = "http://localhost/")
        {
            RequestContext requestContext = Request(url).Request.RequestContext;
            // currentPage, node and language are the route values that the helpers read to find
            // the page.
            requestContext.RouteData.Values["currentPage"] = page;
            requestContext.RouteData.Values["node"] = page.PageLink;
            requestContext.RouteData.Values["language"] = page.LanguageBranch;
            var viewContext = new ViewContext { RequestContext = requestContext, HttpContext = requestContext.HttpContext, RouteData = requestContext.RouteData };
            return new HtmlHelper(viewContext, new ViewDataContainer());
        }

        private class ViewDataContainer : IViewDataContainer
        {
            public ViewDataDictionary ViewData { get; set; }
        }

        public static int FreePort()
        {
            // Port 0 lets the OS choose a free port, and the listener is stopped again so the site
            // can bind it.
            var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            listener.Start();
            int port = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public static HttpContext Request(string url)
        {
            int query = url.IndexOf('?');
            var request = new HttpRequest("", url, query < 0 ? "" : url.Substring(query + 1));
            return HttpContext.Current = new HttpContext(request, new HttpResponse(new StringWriter()));
        }
    }
}
