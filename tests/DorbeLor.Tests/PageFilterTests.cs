/*
 * Tests for the page filters, which are applied through the Filter extension on
 * PageDataCollection. Some tests use plain in-memory collections. Others first call Site.Start to
 * get a fresh repository, save a page tree and sometimes route a request to one page. The filters
 * that depend on the current page or on rendering read that routed request. Each test checks which
 * page names are left and in what order.
 */
using System;
using System.Linq;
using DorbeLor.Core.Extensions;
using DorbeLor.Core.Filters.PageFilters;
using DorbeLor.Core.Initialization;
using DorbeLor.Example.Models;
using EPiServer;
using EPiServer.Core;
using EPiServer.Framework.Initialization;
using Xunit;

namespace DorbeLor.Tests
{
    public class PageFilterTests
    {
        /// <summary>
        /// Wraps loose pages in a collection so that Filter can be applied without a repository.
        /// </summary>
        private static PageDataCollection Pages(params PageData[] pages)
        {
            return new PageDataCollection(pages);
        }

        /// <summary>
        /// Gives the remaining page names in collection order, so the assertions check both which
        /// pages are kept and their order.
        /// </summary>
        private static string[] Names(PageDataCollection pages)
        {
            return pages.Select(p => p.PageName).ToArray();
        }

        [Fact]
        public void VisibleInMenuFilterKeepsOnlyMenuPagesOfTheChildren()
        {
            // Site.Start is called before any Save so the saved pages have a repository to go
            // into.
            Site.Start();
            var start = Site.Save(new PageData(), ContentReference.RootPage, "Start");
            Site.Save(new PageData(), start.PageLink, "About");
            // This is the only child with VisibleInMenu switched off, so it is the one the filter
            // must drop. About and Contact must stay in their save order.
            Site.Save(new PageData { VisibleInMenu = false }, start.PageLink, "Hidden");
            Site.Save(new PageData(), start.PageLink, "Contact");

            // GetChildren reads from the repository that Site.Start set up, so the filter sees all
            // three saved children.
            var children = start.GetChildren().Filter(new FilterVisibleInMenu());

            Assert.Equal(new[] { "About", "Contact" }, Names(children));
        }

        [Fact]
        public void CategoryFilterOrModeNeedsOneSharedCategoryAndModeNeedsAll()
        {
            // A factory gives every assertion its own four fresh pages, so no result depends on
            // another filter having run first.
            Func<PageDataCollection> pages = () => Pages(
                new PageData { PageName = "both", Category = new CategoryList { 3, 7, 9 } },
                new PageData { PageName = "one", Category = new CategoryList { 3, 9 } },
                new PageData { PageName = "none", Category = new CategoryList { 9 } },
                new PageData { PageName = "uncategorised" });
            var categories = new CategoryList { 3, 7 };

            // With no mode set, one shared category is enough. "both" and "one" each carry 3,
            // "none" carries only 9, and the uncategorised page carries nothing.
            Assert.Equal(new[] { "both", "one" }, Names(pages().Filter(new FilterCategory(categories))));
            // In And mode a page must hold every wanted category. Only "both" has both 3 and 7.
            Assert.Equal(new[] { "both" }, Names(pages().Filter(new FilterCategory(categories) { FilterExpression = FilterCategory.FilterExpressionMode.And })));
            // An And filter with an empty category list is expected to keep no page at all.
            Assert.Empty(pages().Filter(new FilterCategory(new CategoryList()) { FilterExpression = FilterCategory.FilterExpressionMode.And }));
        }

        [Fact]
        public void DateFilterComparesTheDayOfCreatedOrOfTheNamedProperty()
        {
            var day = new DateTime(2026, 3, 10);
            Func<PageDataCollection> pages = () =>
            {
                // Created lies five days before the day, but PublishDate falls at 15:00 on the day
                // itself. The result therefore shows which of the two values the filter compared.
                var published = new PageData { PageName = "property", Created = day.AddDays(-5) };
                published["PublishDate"] = day.AddHours(15);
                return Pages(new PageData { PageName = "before", Created = day.AddDays(-1) },
                             new PageData { PageName = "same", Created = day.AddHours(9) },
                             new PageData { PageName = "after", Created = day.AddDays(1) },
                             published);
            };

            // Only the calendar day counts: "same", created at 09:00, is neither less nor greater.
            // "property" counts as earlier because its Created value is used here.
            Assert.Equal(new[] { "before", "property" }, Names(pages().Filter(new FilterDate(day, DateMode.LessThan))));
            Assert.Equal(new[] { "same" }, Names(pages().Filter(new FilterDate(day, DateMode.Equal))));
            Assert.Equal(new[] { "after" }, Names(pages().Filter(new FilterDate(day, DateMode.GreaterThan))));
            // With PropertyName set, "property" matches through its PublishDate at 15:00. "same"
            // has no PublishDate and is still kept by its Created day.
            Assert.Equal(new[] { "same", "property" }, Names(pages().Filter(new FilterDate(day, DateMode.Equal) { PropertyName = "PublishDate" })));
        }

        [Fact]
        public void LanguageAndCurrentPageFiltersFollowTheRoutedPage()
        {
            var repository = Site.Start();
            var start = Site.Save(new PageData(), ContentReference.RootPage, "Start");
            var about = Site.Save(new PageData(), start.PageLink, "About");
            Site.Save(new PageData(), start.PageLink, "News");
            // Saves a Swedish branch of the About page under the same PageLink, with its own name.
            repository.Save(new PageData { PageLink = about.PageLink, ParentLink = start.PageLink, PageName = "Om oss", LanguageBranch = "sv" }, SaveAction.Publish);
            var swedishAbout = repository.Get<PageData>(about.PageLink, new LanguageSelector("sv"));
            // Routes a request to the Swedish About page, so the current page and the current
            // language come from it.
            Site.Html(swedishAbout);
            // With fallback to "sv", News comes back in its master branch while About comes back
            // as "Om oss".
            var children = repository.GetChildren<PageData>(start.PageLink, LanguageSelector.Fallback("sv", true));

            // Only the page whose branch matches the routed language is left.
            Assert.Equal(new[] { "Om oss" }, Names(new PageDataCollection(children).Filter(new FilterLanguageBranch())));
            // The routed page is removed and the other child stays.
            Assert.Equal(new[] { "News" }, Names(new PageDataCollection(children).Filter(new FilterExcludeCurrentPage())));
        }

        /// <summary>
        /// A partial controller for ContentPage. It gives the filter a template to find for
        /// ContentPage and none for plain PageData.
        /// </summary>
        public class NamedContentPagePartial : DorbeLor.Core.Base.Controllers.CoreBasePagePartialController<ContentPage> { }

        /// <summary>A partial controller whose content type comes from a base class further up.</summary>
        public class DerivedContentPagePartial : NamedContentPagePartial { }

        [Fact]
        public void CanRenderFilterKeepsPagesThatHaveAPartialTemplate()
        {
            Site.Start();
            // The setting is shared by all tests, so it is switched on only around Initialize and
            // then put back.
            var enabled = Configuration.Core.Initialization.BasePagePartialControllerInitializerEnabled;
            Configuration.Core.Initialization.BasePagePartialControllerInitializerEnabled = true;
            try
            {
                new BasePagePartialControllerInitializer().Initialize(new InitializationEngine());
            }
            finally
            {
                Configuration.Core.Initialization.BasePagePartialControllerInitializerEnabled = enabled;
            }
            // A request context must exist before the filter checks whether a page can render.
            Site.Request("http://localhost/");

            var pages = Pages(new ContentPage { PageName = "content" }, new PageData { PageName = "plain" }).Filter(new FilterCanRender());

            Assert.Equal(new[] { "content" }, Names(pages));
        }

        [Fact]
        public void RandomFilterKeepsEveryPageAndGivesEveryOrderAlike()
        {
            // 2400 runs over three pages give six possible orders, about 400 runs each.
            var orders = new System.Collections.Generic.List<string>();
            for (int i = 0; i < 2400; i++)
            {
                // Each run shuffles a fresh collection, and no page may be lost or repeated.
                var pages = Pages(new PageData { PageName = "a" }, new PageData { PageName = "b" }, new PageData { PageName = "c" }).Filter(new FilterRandom());
                Assert.Equal(new[] { "a", "b", "c" }, Names(pages).OrderBy(n => n));
                orders.Add(string.Concat(Names(pages)));
                // Keeps consecutive runs at least one millisecond apart.
                System.Threading.Thread.Sleep(1);
            }

            var counts = orders.GroupBy(o => o).Select(g => g.Count()).ToList();
            Assert.Equal(6, counts.Count);
            // Every order must occur, each between 330 and 470 times, so all six are roughly
            // equal.
            Assert.All(counts, count => Assert.InRange(count, 330, 470));
        }
    }
}
