/*
 * Builds a page tree in the stubbed site and checks the navigation helpers on it: breadcrumbs,
 * top-level and expanding menus, the visitor visibility filter and the walk from a page up through
 * its ancestors. Tree registers ContentPageController as the MVC template for ContentPage, so
 * these pages count as having a template. It lays out Start with About (holding Team), News
 * (holding Article and Second) and Hidden, which is kept out of menus. Most checks look from
 * Article, the current page of the HTML helper.
 */
using System.Linq;
using DorbeLor.Core.Extensions;
using DorbeLor.Core.Extensions.Html;
using DorbeLor.Example.Areas.Site.Controllers;
using DorbeLor.Example.Models;
using EPiServer;
using EPiServer.Core;
using EPiServer.DataAbstraction;
using EPiServer.Framework.Web;
using EPiServer.ServiceLocation;
using EPiServer.Security;
using Xunit;

namespace DorbeLor.Tests
{
    public class NavigationTests
    {
        private ContentPage _start, _about, _news, _article;

        private IContentRepository Tree()
        {
            var repository = Site.Start();
            ServiceLocator.Current.GetInstance<TemplateModelRepository>().RegisterTemplate(typeof(ContentPage), new[]
            {
                new TemplateModel { TemplateType = typeof(ContentPageController), TemplateTypeCategory = TemplateTypeCategories.MvcController }
            });
            _start = Site.Save(new ContentPage { MainShortTitle = "Home" }, ContentReference.RootPage, "Start");
            ContentReference.StartPage = _start.PageLink;
            _about = Site.Save(new ContentPage(), _start.PageLink, "About");
            Site.Save(new ContentPage(), _about.PageLink, "Team");
            _news = Site.Save(new ContentPage(), _start.PageLink, "News");
            _article = Site.Save(new ContentPage(), _news.PageLink, "Article");
            Site.Save(new ContentPage(), _news.PageLink, "Second");
            Site.Save(new ContentPage { VisibleInMenu = false }, _start.PageLink, "Hidden");
            return repository;
        }

        [Fact]
        public void BreadcrumbRunsFromTheTopSkipsHiddenPagesAndHoldsAtMostMaxParentsLinks()
        {
            Tree();
            var html = Site.Html(_article);

            // With true, the current page ends the trail; by default it is left out, and a limit
            // of one keeps only the parent nearest the page.
            Assert.Equal(new[] { "Start", "News", "Article" }, html.GetBreadcrumbNavigation(true).Select(l => l.Page.PageName));
            Assert.Equal(new[] { "Start", "News" }, html.GetBreadcrumbNavigation().Select(l => l.Page.PageName));
            Assert.Equal(new[] { "News" }, html.GetBreadcrumbNavigation(false, 1).Select(l => l.Page.PageName));
            Assert.True(html.GetBreadcrumbNavigation(true).Last().IsLast);
            var archive = Site.Save(new ContentPage { VisibleInMenu = false }, _news.PageLink, "Archive");
            var old = Site.Save(new ContentPage(), archive.PageLink, "Old");
            // Archive is hidden from menus and skipped, yet its child Old still shows.
            Assert.Equal(new[] { "Start", "News", "Old" }, Site.Html(old).GetBreadcrumbNavigation(true).Select(l => l.Page.PageName));
        }

        [Fact]
        public void MenusShowVisiblePagesAndExpandOnlyTheCurrentBranch()
        {
            Tree();
            var html = Site.Html(_article);

            Assert.Equal(new[] { "About", "News" }, html.GetTopLevelNavigation().Select(l => l.Page.PageName));
            // With the last argument false, only the branch of the current page is expanded: About
            // shows no children, while News, an ancestor of Article, shows Article and Second.
            var menu = html.GetNavigationLinks(ContentReference.StartPage, false, 0, false).ToList();
            Assert.Empty(menu[0].ChildNavigationLinks);
            Assert.True(menu[1].IsAncestorOfCurrentPage);
            Assert.Equal(new[] { "Article", "Second" }, menu[1].ChildNavigationLinks.Select(l => l.Page.PageName));
            Assert.True(menu[1].ChildNavigationLinks[0].IsCurrentPage);
            Assert.True(menu[1].ChildNavigationLinks[1].IsLast);
            // With the last argument true, About is expanded as well.
            Assert.Equal(new[] { "Team" }, html.GetNavigationLinks(ContentReference.StartPage, false, 0, true).First().ChildNavigationLinks.Select(l => l.Page.PageName));
        }

        [Fact]
        public void VisitorsSeeOnlyPublishedReadableMenuPagesWithATemplate()
        {
            var repository = Tree();
            // The predicate judges each page when it is called, so it reflects the changes made to
            // pages after it was built.
            var visible = Site.Html(_start).VisibleToVisitor();
            var draft = new ContentPage { PageName = "Draft", ParentLink = _start.PageLink };
            // Saved with SaveAction.Save only, the draft is never published.
            repository.Save(draft, SaveAction.Save);
            var locked = repository.Get<ContentPage>(_about.PageLink);
            locked.GetSecurityDescriptor().EveryoneAccess = AccessLevel.NoAccess;

            Assert.True(visible(_about));
            Assert.False(visible(repository.Get<PageData>(draft.PageLink)));
            Assert.False(visible(locked));
            Assert.False(visible(repository.Get<PageData>(ContentReference.WasteBasket)));
            // A bare PageData has no template, because one is registered only for ContentPage and
            // the lookup walks from a type up through its base types, never down.
            Assert.False(visible(new PageData { PageLink = _about.PageLink, Status = VersionStatus.Published }));
            var expired = repository.Get<ContentPage>(_news.PageLink);
            expired.StopPublish = System.DateTime.Now.AddDays(-1);
            Assert.False(visible(expired));
        }

        [Fact]
        public void SelfAndAncestorsRunFromTheContentUpToTheRoot()
        {
            var repository = Tree();

            // Article, News and Start come out nearest first, ending at the start page passed as
            // the first argument.
            Assert.Equal(new[] { "Article", "News", "Start" }, repository.GetSelfAndAncestors(_start, _article, "en").Select(c => c.Name));
            Assert.Empty(repository.GetSelfAndAncestors(null, _article, "en"));
        }
    }
}
