using System.IO;
using System.Web;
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
            HttpContext.Current = null;
            Global.RegisterServices();
            return DataFactory.Instance;
        }

        public static T Save<T>(T page, ContentReference parent, string name) where T : PageData
        {
            page.PageName = name;
            page.URLSegment = name.ToLower().Replace(' ', '-');
            page.ParentLink = parent == null ? null : parent.ToPageReference();
            DataFactory.Instance.Save(page, SaveAction.Publish);
            return page;
        }

        public static HttpContext Request(string url)
        {
            int query = url.IndexOf('?');
            var request = new HttpRequest("", url, query < 0 ? "" : url.Substring(query + 1));
            return HttpContext.Current = new HttpContext(request, new HttpResponse(new StringWriter()));
        }
    }
}
