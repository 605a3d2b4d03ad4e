// A stand-in for EPiServer CMS (the host): URLs, settings, permanent links, templates and routing.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Routing;
using EPiServer.Core;
using EPiServer.Framework.Web;
using EPiServer.ServiceLocation;

namespace EPiServer
{
    public class Url
    {
        private readonly string _url;

        public Url(string url)
        {
            _url = url;
        }

        public override string ToString()
        {
            return _url;
        }
    }

    /// <summary>A URL whose path and query can be edited; a URL without a scheme stays site-relative.</summary>
    public class UrlBuilder
    {
        private string _authority = string.Empty;

        public UrlBuilder(Uri url) : this(url.ToString()) { }

        public UrlBuilder(string url)
        {
            Uri absolute;
            if (Uri.TryCreate(url, UriKind.Absolute, out absolute) && (absolute.Scheme == Uri.UriSchemeHttp || absolute.Scheme == Uri.UriSchemeHttps))
            {
                _authority = absolute.GetLeftPart(UriPartial.Authority);
                url = absolute.PathAndQuery;
            }
            int query = url.IndexOf('?');
            Path = query < 0 ? url : url.Substring(0, query);
            QueryCollection = HttpUtility.ParseQueryString(query < 0 ? string.Empty : url.Substring(query + 1));
        }

        public string Path { get; set; }

        public NameValueCollection QueryCollection { get; set; }

        public Uri Uri
        {
            get { return new Uri(ToString(), UriKind.RelativeOrAbsolute); }
        }

        public override string ToString()
        {
            var query = new StringBuilder();
            if (QueryCollection != null)
            {
                foreach (string key in QueryCollection.AllKeys)
                {
                    foreach (string value in QueryCollection.GetValues(key) ?? new string[0])
                    {
                        query.Append(query.Length == 0 ? "?" : "&");
                        if (key != null) query.Append(HttpUtility.UrlEncode(key)).Append('=');
                        query.Append(HttpUtility.UrlEncode(value));
                    }
                }
            }
            return _authority + Path + query;
        }
    }
}

namespace EPiServer.Configuration
{
    public class Settings
    {
        private static readonly Settings _instance = new Settings();

        public static Settings Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// Fixed paths in this stub; EPiServer reads the UI and util URLs from the site settings in
        /// configuration.
        /// </summary>
        public Uri UIUrl
        {
            get { return new Uri("~/EPiServer/CMS/", UriKind.Relative); }
        }

        public Uri UtilUrl
        {
            get { return new Uri("~/util/", UriKind.Relative); }
        }

        /// <summary>The root of the site that serves the current request (http://localhost/ outside a request).</summary>
        public Uri SiteUrl
        {
            get
            {
                // Derived from the request in this stub; EPiServer takes the site URL from
                // configuration.
                var context = HttpContext.Current;
                return context == null
                    ? new Uri("http://localhost/")
                    : new Uri(context.Request.Url.GetLeftPart(UriPartial.Authority) + (context.Request.ApplicationPath ?? "/").TrimEnd('/') + "/");
            }
        }
    }
}

namespace EPiServer.Web
{
    public interface IRenderTemplate<T> { }

    /// <summary>Rewrites internal links to friendly URLs.</summary>
    public class UrlRewriteProvider
    {
        public bool ConvertToExternal(UrlBuilder url, PageReference internalLink, Encoding toEncoding)
        {
            var page = DataFactory.Instance.Get<PageData>(internalLink);
            if (page == null) return false;
            url.Path = page.LinkURL;
            url.QueryCollection.Remove("id");
            return true;
        }
    }

    /// <summary>Permanent links look like /link/&lt;guid&gt;.aspx and stay valid when a page moves.</summary>
    public static class PermanentLinkUtility
    {
        private static readonly Regex LinkPattern = new Regex(@"/link/([0-9a-fA-F]{32})\.aspx", RegexOptions.IgnoreCase);

        public static string GetPermanentLink(Guid guid)
        {
            return "/link/" + guid.ToString("N") + ".aspx";
        }

        public static Guid GetGuid(string url)
        {
            Match match = url == null ? Match.Empty : LinkPattern.Match(url);
            return match.Success ? new Guid(match.Groups[1].Value) : Guid.Empty;
        }

        public static PageReference FindPageReference(Guid pageGuid)
        {
            return DataFactory.Instance.FindByGuid(pageGuid);
        }
    }

    public static class PermanentLinkMapStore
    {
        /// <summary>Maps a permanent link to the path that serves it: a file's virtual path, or a page's friendly URL.</summary>
        public static bool TryToMapped(string url, out string mappedUrl)
        {
            Guid guid = PermanentLinkUtility.GetGuid(url);
            mappedUrl = null;
            if (guid == Guid.Empty) return false;
            mappedUrl = Hosting.FileStore.FindVirtualPath(guid);
            if (mappedUrl == null)
            {
                PageReference page = PermanentLinkUtility.FindPageReference(guid);
                if (page != null) mappedUrl = DataFactory.Instance.Get<PageData>(page).LinkURL;
            }
            return mappedUrl != null;
        }
    }

    public class TemplateResolver
    {
        private readonly DataAbstraction.TemplateModelRepository _templates;

        public TemplateResolver(DataAbstraction.TemplateModelRepository templates)
        {
            _templates = templates;
        }

        /// <summary>
        /// The template of the category for the content type or its base types: one carrying the tag first,
        /// else one usable without a tag; Default templates win.
        /// </summary>
        public TemplateModel Resolve(HttpContextBase httpContext, Type contentType, IContentData content, TemplateTypeCategories category, string tag)
        {
            // httpContext and content are ignored in this stub; EPiServer's resolver also raises
            // its TemplateResolving and TemplateResolved events, where handlers can change the
            // choice.
            var candidates = _templates.List(contentType).Where(t => (t.TemplateTypeCategory & category) != 0).OrderByDescending(t => t.Default).ToList();
            TemplateModel tagged = tag == null ? null : candidates.FirstOrDefault(t => t.Tags != null && t.Tags.Contains(tag));
            return tagged ?? candidates.FirstOrDefault(t => t.Tags == null || t.Tags.Length == 0 || t.AvailableWithoutTag);
        }

        internal bool HasTemplate(Type contentType)
        {
            return _templates.List(contentType).Any();
        }
    }
}

namespace EPiServer.Web.Routing
{
    public class PageRouteHelper
    {
        public PageData Page
        {
            get
            {
                var context = HttpContext.Current;
                if (context == null) return null;
                PageData page = context.Request.RequestContext != null
                    ? context.Request.RequestContext.RouteData.Values[RequestContextExtensions.CurrentPageKey] as PageData
                    : null;
                if (page != null) return page;
                // A handler that routes the request itself (a rewritten path, as in a server transfer) leaves
                // the request's route data as it came in: the route table is asked for the current path.
                RouteData routeData = RouteTable.Routes.GetRouteData(new HttpContextWrapper(context));
                return routeData != null ? routeData.Values[RequestContextExtensions.CurrentPageKey] as PageData : null;
            }
        }
    }

    public static class RequestContextExtensions
    {
        internal const string CurrentPageKey = "currentPage";
        internal const string NodeKey = "node";
        internal const string LanguageKey = "language";

        public static string GetLanguage(this RequestContext requestContext)
        {
            return requestContext.RouteData.Values[LanguageKey] as string;
        }

        public static ContentReference GetContentLink(this RequestContext requestContext)
        {
            return requestContext.RouteData.Values[NodeKey] as ContentReference;
        }
    }
}
//eof
