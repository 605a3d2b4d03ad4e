/*
 * Drives the custom redirect admin page and the site's error pages through the shared example
 * site. Rules are added by posting the admin form. Plain GET requests then check the 301 answers,
 * the 404 and 500 pages, an override of an existing page, and an export followed by delete and
 * import.
 */
using System.Net;
using Xunit;

namespace DorbeLor.Tests
{
    [Collection("Example site")]
    public class CustomRedirectSiteTests
    {
        private const string AdminPage = "/util/DorbeLor/ManageCustomRedirects.aspx";
        private readonly ExampleSite _site;

        public CustomRedirectSiteTests(ExampleSite site)
        {
            _site = site;
        }

        private void AddRule(string oldUrl, string newUrl, params string[] checkBoxes)
        {
            // Two entries per field: the two URL boxes, each ticked box with "on", then the save
            // button, so three boxes make 4 + 6 + 2 = 12 entries.
            var fields = new string[4 + checkBoxes.Length * 2 + 2];
            fields[0] = "txtOldUrl"; fields[1] = oldUrl; fields[2] = "txtNewUrl"; fields[3] = newUrl;
            for (int i = 0; i < checkBoxes.Length; i++) { fields[4 + i * 2] = checkBoxes[i]; fields[5 + i * 2] = "on"; }
            fields[fields.Length - 2] = "btnSave"; fields[fields.Length - 1] = "Save";
            // Saving must answer 302 Found, a redirect away from the form.
            Assert.Equal(HttpStatusCode.Found, _site.PostBack(AdminPage + "?add=1", fields).Status);
        }

        private void AssertRedirect(string path, string location)
        {
            var response = _site.Get(path);
            Assert.Equal(HttpStatusCode.MovedPermanently, response.Status);
            Assert.Equal(location, response.Location);
        }

        [Fact]
        public void AddedRuleIsListedAndRedirectsMissingUrls()
        {
            // The first rule, with chkStart, chkAppend and chkQuerystring, is expected to keep the
            // rest of the path and the query. The second, with chkStart only, sends any longer
            // path to its bare target, with the query dropped.
            AddRule("/old-news", "/news", "chkStart", "chkAppend", "chkQuerystring");
            AddRule("/old-team/", "/about/team/", "chkStart");

            Assert.Contains("<td>/old-news</td>", _site.GetText(AdminPage));
            AssertRedirect("/old-news", "/news");
            AssertRedirect("/old-news/article-2/?x=1", "/news/article-2/?x=1");
            AssertRedirect("/old-team/anything/?x=1", "/about/team/");
        }

        [Fact]
        public void UnknownUrlAnswers404WithTheErrorPageAgainAndAgain()
        {
            // Three different missing URLs in a row must each still get the 404 error page.
            for (int i = 0; i < 3; i++)
            {
                var response = _site.Get("/no-such-page-" + i + "/");
                Assert.Equal(HttpStatusCode.NotFound, response.Status);
                Assert.Contains("<h1>Page not found</h1>", response.Body);
            }
        }

        [Fact]
        public void ServerErrorAnswers500WithTheErrorPage()
        {
            var response = _site.Get("/partials/ContentPagePartial/Index");
            Assert.Equal(HttpStatusCode.InternalServerError, response.Status);
            Assert.Contains("<h1>Something went wrong</h1>", response.Body);
        }

        [Fact]
        public void OverrideRuleRedirectsAnExistingPage()
        {
            // The page answers 200 before the rule exists; chkOverride makes the rule redirect it
            // anyway.
            Assert.Equal(HttpStatusCode.OK, _site.Get("/services/consulting/").Status);
            AddRule("/services/consulting/", "/services/support/", "chkOverride");

            AssertRedirect("/services/consulting/", "/services/support/");
        }

        [Fact]
        public void ExportedRulesComeBackByImportAfterDelete()
        {
            AddRule("/export-me", "/about/");
            string export = _site.GetText(AdminPage + "?export=1");
            Assert.Contains("\"OldUrl\": \"/export-me\"", export);

            // %2f is an encoded slash, so this deletes the rule for /export-me.
            _site.Get(AdminPage + "?delete=1&oldurl=%2fexport-me");
            Assert.DoesNotContain("/export-me", _site.GetText(AdminPage));
            Assert.Equal(HttpStatusCode.NotFound, _site.Get("/export-me").Status);

            // The exported text is sent back as the file field fluImport, together with the import
            // button.
            var imported = _site.PostBack(AdminPage + "?import=1", new[] { "btnImportSave", "Import" }, "fluImport", export);
            Assert.Equal(HttpStatusCode.Found, imported.Status);
            Assert.Contains("Imported", _site.GetText(imported.Location));
            Assert.Contains("<td>/export-me</td>", _site.GetText(AdminPage));
            AssertRedirect("/export-me", "/about/");
        }
    }
}
