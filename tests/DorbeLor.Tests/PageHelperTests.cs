/*
 * Builds a small page tree through Site.Start and Site.Save and checks the Core extension methods
 * against it: traversal, title fallbacks, typed property reads, version history, URLs and
 * content-area filtering. Every test calls Tree first, which restarts the services and repopulates
 * the fields with the saved pages that the assertions compare against. Results are compared as
 * ordered name sequences, so the order of the saves in Tree is part of what is tested.
 */
using System.Linq;
using DorbeLor.Core.Base.PageTypes;
using DorbeLor.Core.Extensions;
using DorbeLor.Core.Extensions.Html;
using DorbeLor.Core.Helpers;
using DorbeLor.Core.Interfaces.ContentInterfaces;
using DorbeLor.Example.Models;
using EPiServer;
using EPiServer.Core;
using Xunit;

namespace DorbeLor.Tests
{
    public class PageHelperTests
    {
        private ContentPage _start, _news, _article;
        private CoreBasePageType _section;

        /// <summary>
        /// Tree is Start (ContentPage) &gt; Section (CoreBasePageType) &gt; News (ContentPage) &gt;
        /// Article, Plain (PageData) and Other, in that save order. Start becomes
        /// ContentReference.StartPage, and the later href assertions expect /section/news/ with no
        /// segment for Start.
        /// </summary>
        private IContentRepository Tree()
        {
            var repository = Site.Start();
            _start = Site.Save(new ContentPage { MainTitle = "Welcome" }, ContentReference.RootPage, "Start");
            ContentReference.StartPage = _start.PageLink;
            _section = Site.Save(new CoreBasePageType { MainTitle = "Section" }, _start.PageLink, "Section");
            _news = Site.Save(new ContentPage { MainTitle = "Latest news" }, _section.PageLink, "News");
            _article = Site.Save(new ContentPage { MainTitle = "An article", MainShortTitle = "Article" }, _news.PageLink, "Article");
            Site.Save(new PageData(), _news.PageLink, "Plain");
            Site.Save(new ContentPage(), _news.PageLink, "Other");
            return repository;
        }

        [Fact]
        public void TraversalFindsChildrenDescendantsParentsAndSiblings()
        {
            Tree();

            // All children come in save order. The generic overload drops Plain because it is not
            // a ContentPage.
            Assert.Equal(new[] { "Article", "Plain", "Other" }, _news.GetChildren().Select(p => p.PageName));
            Assert.Equal(new[] { "Article", "Other" }, _news.GetChildren<ContentPage>().Select(p => p.PageName));
            // Start itself is not among its descendants.
            Assert.Equal(new[] { "Section", "News", "Article", "Plain", "Other" }, _start.GetAllDescendants().Select(p => p.PageName));
            // Nearest parent first, up to Start. The root page above Start is not listed.
            Assert.Equal(new[] { "News", "Section", "Start" }, _article.GetAllParents().Select(p => p.PageName));
            // The given link bounds the walk: Section is included and Start is not.
            Assert.Equal(new[] { "News", "Section" }, _article.GetAllParents(_section.PageLink).Select(p => p.PageName));
            Assert.Equal("News", _article.GetParentPage().PageName);
            // News is itself a ContentPage but is not returned. Section is passed over as a
            // CoreBasePageType, so Start is the match.
            Assert.Equal("Start", _news.FindFirstParentOfType<ContentPage>(false).PageName);
            // Article itself is the match here. The local PageName extension reads the name
            // through the interface result.
            Assert.Equal("Article", _article.FindFirstParentImplementingInterface<IMainShortTitle>().PageName());
            Assert.Equal("News", _article.FindFirstParentImplementingInterface(typeof(IMainBody), false).PageName);
            // The page itself is excluded, leaving the other two children of News.
            Assert.Equal(new[] { "Plain", "Other" }, _article.GetAllSiblings().Select(p => p.PageName));
            // This result includes Article itself and leaves out Plain, which is not a
            // ContentPage.
            Assert.Equal(new[] { "Article", "Other" }, _article.GetSiblings<ContentPage>(false).Select(p => p.PageName));
        }

        [Fact]
        public void TitlesFallBackAndTypedPropertiesReadOnlyTheirOwnType()
        {
            Tree();
            var plain = new PageData { PageName = "Plain page" };
            // The values are set through the indexer with mixed types, so each typed read below
            // meets both matching and foreign types.
            plain["Count"] = "42";
            plain["Ratio"] = 1.5;
            plain["Flag"] = "true";
            plain["Link"] = _news.PageLink;
            plain["PageTargetFrame"] = 1;

            Assert.Equal("Article", _article.GetMainShortTitle());
            Assert.Equal("Latest news", _news.GetMainTitle());
            // A bare PageData has no titles, so the page name is used.
            Assert.Equal("Plain page", plain.GetMainShortTitle());
            Assert.Equal(42, plain.GetIntProperty("Count"));
            // 1.5 does not yield an int, so the default 7 is returned.
            Assert.Equal(7, plain.GetIntProperty("Ratio", 7));
            Assert.Equal(1.5, plain.GetDoubleProperty("Ratio"));
            // Flag holds the string "true", and GetBoolProperty still returns false.
            Assert.False(plain.GetBoolProperty("Flag"));
            Assert.Equal(_news.PageLink, plain.GetPageReferenceProperty("Link"));
            // A missing property gives null when true is passed.
            Assert.Null(plain.GetDateTimeProperty("Missing", true));
            Assert.Equal("An article", _article.GetStringProperty("MainTitle"));
            // PageTargetFrame 1 reads as "_blank". Article has no target, so it yields an empty
            // string.
            Assert.Equal("_blank", plain.GetLinkTarget());
            Assert.Equal(string.Empty, _article.GetLinkTarget());
        }

        [Fact]
        public void VersionsComeNewestFirst()
        {
            var repository = Tree();
            // "Second" is published and then "Draft" is only saved, so the newest version is not
            // the published one.
            _article.PageName = "Second";
            repository.Save(_article, SaveAction.Publish);
            _article.PageName = "Draft";
            repository.Save(_article, SaveAction.Save);

            Assert.Equal("Second", _article.PageLink.GetPreviouslyPublishedVersion().PageName);
            Assert.Equal("Draft", _article.PageLink.GetPreviouslySavedVersion().PageName);
            // Newest first, including the original published "Article".
            Assert.Equal(new[] { "Draft", "Second", "Article" }, _article.PageLink.GetPreviousVersions().Select(p => p.PageName));
            // The repository serves the published version, not the newer draft.
            Assert.Equal("Second", repository.Get<PageData>(_article.PageLink).PageName);
        }

        [Fact]
        public void ExternalUrlAndHrefAreTheFriendlyUrlOfTheCurrentPage()
        {
            Tree();
            // The request is routed to Article at the given absolute URL.
            var html = Site.Html(_article, "http://example.org/section/news/article/");

            Assert.Equal("Article", html.GetCurrentPage().PageName);
            Assert.Equal("An article", html.GetCurrentPage<ContentPage>().MainTitle);
            // The external URL is absolute, while the href assertions below expect root-relative
            // paths.
            Assert.Equal("http://example.org/section/news/article/", _article.GetExternalUrl());
            Assert.Equal("/section/news/", _news.PageLink.GetHref());
            Assert.Equal("/section/news/", _news.GetPageUrl());
            // A null page gives null instead of throwing.
            Assert.Null(((PageData)null).GetExternalUrl());
        }

        [Fact]
        public void ContentAreaHelpersSkipWhatVisitorsCannotSee()
        {
            var repository = Tree();
            // Saved with SaveAction.Save only, so this page stays unpublished.
            var draft = new ContentPage { PageName = "Draft", ParentLink = _news.PageLink };
            repository.Save(draft, SaveAction.Save);
            var area = new ContentArea(new IContent[] { repository.Get<PageData>(draft.PageLink), _article });

            // GetFirst returns the draft even though it is unpublished.
            Assert.Equal("Draft", area.GetFirst<ContentPage>().PageName);
            // Both items are converted to pages.
            Assert.Equal(2, area.GetAsPageDataCollection().Count);
            Assert.True(area.WillRender());
            // An area that holds only the unpublished draft will not render.
            Assert.False(new ContentArea(new IContent[] { repository.Get<PageData>(draft.PageLink) }).WillRender());
            // A null area gives null instead of throwing.
            Assert.Null(((ContentArea)null).GetFirst<ContentPage>());
        }
    }

    internal static class PageNameExtension
    {
        public static string PageName(this IMainShortTitle page)
        {
            // The cast throws InvalidCastException when the implementation is not a PageData.
            return ((PageData)page).PageName;
        }
    }
}
