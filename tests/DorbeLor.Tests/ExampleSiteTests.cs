/*
 * Checks pages that the running example site renders, using the shared ExampleSite fixture that
 * the "Example site" collection injects. Each test fetches HTML and asserts on exact fragments, so
 * changes in markup or whitespace in the site's views break them.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace DorbeLor.Tests
{
    [Collection("Example site")]
    public class ExampleSiteTests
    {
        private readonly ExampleSite _site;

        public ExampleSiteTests(ExampleSite site)
        {
            _site = site;
        }

        [Fact]
        public void SecondPagerPageOfTheNewsShowsBreadcrumbMenusAndTheLastArticles()
        {
            // pg=1 asks for the second pager page, since the index is zero-based. This is why the
            // pager is expected to show 2 as a plain span.
            string html = _site.GetText("/news/?pg=1");

            // Exact text, including the newline and the two spaces before the span.
            Assert.Contains("<nav id=\"breadcrumb\">\n <a href=\"/\">Home</a> &gt;  <span>News</span>", html);
            // Whitespace is collapsed first. The tempered (?:(?!</nav>).)* pieces keep both links
            // inside the same top nav, with About before Careers.
            Assert.Matches("<nav id=\"top\">(?:(?!</nav>).)*<a href=\"/about/\">About</a>(?:(?!</nav>).)*<a href=\"/careers/\">Careers</a>", Regex.Replace(html, @"\s+", " "));
            Assert.DoesNotContain("/hidden/", html);
            Assert.Contains("<a href=\"/news/article-1/\">Article 1</a>", html);
            // Singleline lets . cross line breaks. The lazy group stops at the first </ul> after
            // the children list opens.
            string children = Regex.Match(html, "<ul id=\"children\">(.*?)</ul>", RegexOptions.Singleline).Groups[1].Value;
            Assert.Equal(new[] { "News article 11", "News article 12" }, Titles(children));
            Assert.Contains("<span class=\"date\">2026-01-12</span>", children);
            Assert.Contains("<span>2</span>", html);
        }

        [Fact]
        public void TransferShowsTheOtherPageInTheSameResponse()
        {
            // The request goes through the partials path, yet it must return the About page
            // directly with 200 rather than a redirect.
            Answer answer = _site.Get("/partials/ContentPagePartial/About");

            Assert.Equal(System.Net.HttpStatusCode.OK, answer.Status);
            Assert.Contains("<h1>About us</h1>", answer.Body);
            Assert.Contains("<a href=\"/\">Home</a> &gt;  <span>About</span>", answer.Body);
            Assert.Contains("<a href=\"/about/team/\">Team</a>", answer.Body);
        }

        /// <summary>
        /// Returns each anchor's text in document order. Anchors that contain nested tags are not
        /// matched, because [^&lt;]* forbids markup.
        /// </summary>
        private static string[] Titles(string html)
        {
            var matches = Regex.Matches(html, "<a href=\"[^\"]*\">([^<]*)</a>");
            var titles = new string[matches.Count];
            for (int i = 0; i < matches.Count; i++) titles[i] = matches[i].Groups[1].Value;
            return titles;
        }
    }
}
