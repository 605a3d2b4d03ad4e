/*
 * Builds a small page tree in the stubbed site and checks how link items, permanent links and URLs
 * resolve to pages, hrefs, titles and files. It also checks how HTML is stripped and how
 * comma-separated text is joined and split. Each test first calls Tree, which saves Start, News
 * and Article and makes Start the start page, because hrefs are built from the segments below it.
 */
using System.Reflection;
using System.Text;
using System.Web.Hosting;
using DorbeLor.Core.Extensions;
using DorbeLor.Core.Helpers;
using DorbeLor.Example.Models;
using EPiServer;
using EPiServer.Core;
using EPiServer.DynamicContent;
using EPiServer.SpecializedProperties;
using EPiServer.Web;
using EPiServer.Web.Hosting;
using Xunit;

namespace DorbeLor.Tests
{
    public class LinkAndTextTests
    {
        private ContentPage _news, _article;

        private IContentRepository Tree()
        {
            var repository = Site.Start();
            var start = Site.Save(new ContentPage(), ContentReference.RootPage, "Start");
            // The start page must be set before any href is built: LinkURL stops climbing at the
            // start page, so Article gives /news/article/ with no Start segment.
            ContentReference.StartPage = start.PageLink;
            _news = Site.Save(new ContentPage { MainTitle = "Latest news" }, start.PageLink, "News");
            _article = Site.Save(new ContentPage { MainTitle = "An article" }, _news.PageLink, "Article");
            return repository;
        }

        [Fact]
        public void PermanentLinksResolveToPagesHrefsAndTitles()
        {
            var repository = Tree();
            var deleted = Site.Save(new ContentPage { IsDeleted = true }, _news.PageLink, "Deleted");
            var link = new LinkItem { Text = "Read", Href = PermanentLinkUtility.GetPermanentLink(_article.PageGuid) };
            var external = new LinkItem { Text = "Elsewhere", Href = "http://example.org/" };

            Assert.Equal("Article", link.GetPage().PageName);
            Assert.Equal("/news/article/", link.GetHref());
            Assert.Equal("An article", link.GetMainTitle());
            Assert.Equal("http://example.org/", external.GetHref());
            // A page link takes its title from the page's MainTitle, while the external link has
            // no page behind it and falls back to its link text.
            Assert.Equal("Elsewhere", external.GetMainTitle());
            PageData swedish;
            // No Swedish version of the article was saved, so parsing with the sv branch fails.
            Assert.False(link.TryParseToPageData(out swedish, "sv"));
            var links = new LinkItemCollection { link, external, new LinkItem { Href = PermanentLinkUtility.GetPermanentLink(deleted.PageGuid) } };
            // The external link and the deleted page's link are both left out, leaving only
            // Article.
            Assert.Equal(new[] { "Article" }, System.Linq.Enumerable.Select(links.GetAsPageData(), p => p.PageName));
            Assert.Empty(((LinkItemCollection)null).GetAsPageData());

            Assert.Equal("/news/", new Url(PermanentLinkUtility.GetPermanentLink(_news.PageGuid)).GetHref());
            // A link that is not a permanent link comes back unchanged, and a path that no page
            // has gives no page.
            Assert.Equal("~/files/a.pdf", new Url("~/files/a.pdf").GetHref());
            Assert.Null(new Url("/no/link/").GetPage());
        }

        [Fact]
        public void FileLinksResolveThroughTheFileStore()
        {
            Tree();
            // The host registers its file store at start; outside a web host it is put in place directly.
            typeof(HostingEnvironment).GetField("vpath_provider", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, new FileStore());
            try
            {
                string link = FileStore.Add("/Global/report.txt", Encoding.UTF8.GetBytes("report"));
                UnifiedFile file;

                Assert.True(new LinkItem { Href = link }.TryParseToUnifiedFile(out file));
                Assert.Equal("/Global/report.txt", file.VirtualPath);
                Assert.Equal("/Global/report.txt", new LinkItem { Href = link }.GetHref());
                Assert.False(LinkItemExtensions.TryParseToUnifiedFile(PermanentLinkUtility.GetPermanentLink(_news.PageGuid), out file));
            }
            finally
            {
                // Clearing the field again keeps the file store from reaching the tests that run
                // after this one.
                typeof(HostingEnvironment).GetField("vpath_provider", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
            }
        }

        [Fact]
        public void StripHtmlDropsMarkupAndDynamicContentAndMarksCutText()
        {
            string html = "<p>Hello <b>world</b>, this is the news.</p><span data-x=\"1\" classid=\"" + DynamicContentFactory.Instance.DynamicContentId + "\">widget</span>";

            // The dynamic content span is dropped together with its text, and the space before the
            // comma stands where </b> was.
            Assert.Equal("Hello world , this is the news.", HtmlStringHelper.StripHtml(html));
            // Nine characters, Hello wor, are kept before the given suffix; the XhtmlString form
            // below adds ... by default.
            Assert.Equal("Hello wor [more]", HtmlStringHelper.StripHtml(html, 9, " [more]"));
            Assert.Equal("Hello wor...", new XhtmlString(html).StripHtml(9));
            Assert.Equal(string.Empty, HtmlStringHelper.StripHtml(null));
            Assert.Equal(string.Empty, ((XhtmlString)null).StripHtml());
        }

        [Fact]
        public void CommaSeparatedStringsJoinAndSplitTrimmed()
        {
            Assert.Equal("a,b,c", CommaSeparatedStringHelper.Concatenate(new[] { "a", "b", "c" }));
            Assert.Equal(string.Empty, CommaSeparatedStringHelper.Concatenate(new string[0]));
            // Parts are trimmed and empty ones dropped.
            Assert.Equal(new[] { "a", "b" }, CommaSeparatedStringHelper.Parse(" a, ,b,,"));
            Assert.Empty(CommaSeparatedStringHelper.Parse(null));
        }
    }
}
