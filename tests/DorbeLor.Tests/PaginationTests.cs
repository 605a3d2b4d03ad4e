/*
 * Tests paging three ways. FilterPagination slices a PageDataCollection using the pg and ps query
 * values of the current request and builds the links. PaginationHelper reads those values with
 * fallbacks. Pagination lays out the previous and next links, the moving window and the side
 * windows. Links renders each node's text in order with the current page in brackets, so a layout
 * is compared as one string.
 */
using System.Linq;
using DorbeLor.Core.Extensions;
using DorbeLor.Core.Filters.PageFilters;
using DorbeLor.Core.Helpers;
using DorbeLor.Core.Model;
using DorbeLor.Core.Model.Enums;
using EPiServer.Core;
using Xunit;

namespace DorbeLor.Tests
{
    public class PaginationTests
    {
        /// <summary>
        /// Creates count pages named p1 to pN, in order.
        /// </summary>
        private static PageDataCollection Pages(int count)
        {
            return new PageDataCollection(Enumerable.Range(1, count).Select(i => new PageData { PageName = "p" + i }));
        }

        private static string Links(Pagination pagination)
        {
            return string.Join(" ", pagination.GetLinks().Select(n => n.NodeType == PaginationNodeType.CurrentPageLink ? "[" + n.Text + "]" : n.Text));
        }

        [Fact]
        public void PaginationFilterKeepsTheRequestedSliceAndBuildsTheLinks()
        {
            // pg=2 is zero-based and ps=3 is the page size. Pages go p1–p3, p4–p6, p7–p8, so index
            // 2 keeps p7 and p8, and TotalPages is ceil(8 / 3) = 3. The Previous link keeps ps and
            // q and lowers pg to 1.
            Site.Request("http://localhost/news/?pg=2&ps=3&q=x");
            var filter = new FilterPagination();

            var pages = Pages(8).Filter(filter);

            Assert.Equal(new[] { "p7", "p8" }, pages.Select(p => p.PageName));
            Assert.Equal(3, filter.PaginationLinks.TotalPages);
            var previous = filter.PaginationLinks.GetLinks().First();
            Assert.Equal(PaginationNodeType.PreviousLink, previous.NodeType);
            Assert.Equal("http://localhost/news/?pg=1&ps=3&q=x", previous.LinkUrl);
        }

        [Fact]
        public void RequestValuesFallBackToTheDefaultsWhenMissingOrBad()
        {
            int pageIndex, pageSize;
            // "x" does not parse, so the index falls back to 0. A page size of 0 falls back to the
            // default 10. The call still returns true because a request exists.
            Site.Request("http://localhost/?pg=x&ps=0");
            Assert.True(PaginationHelper.TryGetValuesFromContext("pg", "ps", 10, out pageIndex, out pageSize));
            Assert.Equal(0, pageIndex);
            Assert.Equal(10, pageSize);

            // With no HttpContext, the values cannot be read and false is returned.
            System.Web.HttpContext.Current = null;
            Assert.False(PaginationHelper.TryGetValuesFromContext("pg", "ps", 10, out pageIndex, out pageSize));
            // With no context, nothing is sliced, so all three pages remain.
            Assert.Equal(3, Pages(3).Filter(new FilterPagination(2)).Count);
        }

        [Fact]
        public void MovingWindowIsCentredOnTheCurrentPageAndHeldFullAtTheEnd()
        {
            // Index 4 is page 5. A window of 5 centred on it covers pages 3 to 7.
            Assert.Equal("Previous 3 4 [5] 6 7 Next", Links(new Pagination("pg", 10, 4) { MovingWindowSize = 5 }));
            // Index 9 is the last page. The window cannot centre on it, so it stays five wide and
            // covers pages 6 to 10.
            Assert.Equal("Previous 6 7 8 9 [10] Next", Links(new Pagination("pg", 10, 9) { MovingWindowSize = 5 }));
            // Only three pages exist, so the window of 5 shrinks to 1 to 3.
            Assert.Equal("Previous [1] 2 3 Next", Links(new Pagination("pg", 3, 0) { MovingWindowSize = 5 }));
        }

        [Fact]
        public void SideWindowsAreSeparatedFromTheMovingWindowOrMergedWithIt()
        {
            // Index 9 is page 10. The left window shows 1 and 2, the moving window 9 to 11 and the
            // right window 19 and 20, with "..." in each gap.
            Assert.Equal("Previous 1 2 ... 9 [10] 11 ... 19 20 Next", Links(new Pagination("pg", 20, 9) { MovingWindowSize = 3, LeftLinkWindowSize = 2, RightLinkWindowSize = 2 }));
            // Index 2 is page 3. The moving window 2 to 4 overlaps the left window 1 and 2, so
            // they merge into 1 to 4 with no separator.
            Assert.Equal("Previous 1 2 [3] 4 ... 19 20 Next", Links(new Pagination("pg", 20, 2) { MovingWindowSize = 3, LeftLinkWindowSize = 2, RightLinkWindowSize = 2 }));
            // Index 18 is page 19. The moving window 18 to 20 merges with the right window 19 and
            // 20.
            Assert.Equal("Previous 1 2 ... 18 [19] 20 Next", Links(new Pagination("pg", 20, 18) { MovingWindowSize = 3, LeftLinkWindowSize = 2, RightLinkWindowSize = 2 }));
        }

        [Fact]
        public void EndLinksAreDisabledOrHiddenAndSeparatorsCarryNoLink()
        {
            Site.Request("http://localhost/list/");
            // Two pages, current index 0. A Previous link cannot point anywhere, so it is kept
            // with a null URL, and Next points at index 1.
            var nodes = new Pagination("pg", 2, 0) { PageLinkSeperatorText = "|", AutoHideNextLink = false }.GetLinks().ToList();
            Assert.Null(nodes.First().LinkUrl);
            Assert.All(nodes.Where(n => n.NodeType == PaginationNodeType.LinkSeperator), n => Assert.Null(n.LinkUrl));
            Assert.Equal("http://localhost/list/?pg=1", nodes.Last().LinkUrl);

            // A single page with both auto-hides on leaves only the current page node.
            Assert.Equal("[1]", Links(new Pagination("pg", 1, 0) { AutoHidePreviousLink = true, AutoHideNextLink = true }));
        }
    }
}
