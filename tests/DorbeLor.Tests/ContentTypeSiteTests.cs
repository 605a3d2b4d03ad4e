/*
 * Checks two admin features of the running example site over HTTP. The content type manager, found
 * through its link in the admin menu, must list Teaser under ContentPage (Page) but not MainTitle,
 * and must drop Teaser once its box is ticked and posted. The page type thumbnail URL from the
 * AutoImageThumbnail attribute must serve a 120×90 JPEG with dark text pixels.
 */
using System;
using System.Drawing;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using DorbeLor.Core.DataAnnotations;
using DorbeLor.Example.Models;
using Xunit;

namespace DorbeLor.Tests
{
    [Collection("Example site")]
    public class ContentTypeSiteTests
    {
        private readonly ExampleSite _site;

        public ContentTypeSiteTests(ExampleSite site)
        {
            _site = site;
        }

        [Fact]
        public void ContentTypeManagerListsTheLeftOverPropertyAndRemovesItWhenTicked()
        {
            string menu = _site.GetText("/EPiServer/CMS/Admin");
            // The manager's address is read from the menu link rather than fixed, so the test
            // follows whatever URL the menu gives.
            string path = Regex.Match(menu, "<a href=\"([^\"]*)\">DorbeLor - Content Type Manager</a>").Groups[1].Value;

            string page = _site.GetText(path);
            Assert.Contains("<h2>ContentPage (Page)</h2>", page);
            Assert.Contains("<td>Teaser</td>", page);
            Assert.DoesNotContain("<td>MainTitle</td>", page);
            // Web Forms prefixes the names of nested controls, so the full posted name is taken
            // from the markup. Only its ending chkRemove is fixed, and the first such box on the
            // page is used.
            string checkBox = Regex.Match(page, "name=\"([^\"]*chkRemove)\"").Groups[1].Value;

            // Name and value pairs: the ticked box, then the remove button with its caption, which
            // marks that button as the one clicked.
            var answer = _site.PostBack(path, new[] { checkBox, "on", "btnRemove", "Remove the ticked properties" });

            Assert.Equal(HttpStatusCode.OK, answer.Status);
            Assert.DoesNotContain("Teaser", answer.Body);
            Assert.DoesNotContain("Teaser", _site.GetText(path));
        }

        [Fact]
        public void ThumbnailOfThePageTypeIsAJpegOfItsNewestPage()
        {
            // The static flag is on only while Path is read, and the assert below expects the
            // handler URL from that read.
            DorbeLor.Configuration.Core.Handlers.PageTypeThumbnailHandler.Enabled = true;
            string url = ((AutoImageThumbnailAttribute)Attribute.GetCustomAttribute(typeof(ContentPage), typeof(AutoImageThumbnailAttribute))).Path;
            DorbeLor.Configuration.Core.Handlers.PageTypeThumbnailHandler.Enabled = false;
            Assert.Equal("../../DorbeLor/PageTypeThumbnailHandler/DorbeLor.Example.Models.ContentPage,DorbeLor.Example.ptthumb", url);

            // Resolved against /news/article-1/, the leading ../../ climbs back past article-1 and
            // news, so the request lands on /DorbeLor/PageTypeThumbnailHandler/… under the base
            // URL.
            var request = (HttpWebRequest)WebRequest.Create(new Uri(new Uri(_site.BaseUrl + "/news/article-1/"), url));
            request.Timeout = 120000;
            using (var response = (HttpWebResponse)request.GetResponse())
            using (var image = new Bitmap(response.GetResponseStream()))
            {
                Assert.Equal("image/jpeg", response.ContentType);
                Assert.Equal(new Size(120, 90), image.Size);
                Assert.True(HasDarkPixel(image), "the thumbnail shows no text");
            }

            Assert.Equal(HttpStatusCode.NotFound, _site.Get("/DorbeLor/PageTypeThumbnailHandler/No.Such.Type,Nowhere.ptthumb").Status);
        }

        /// <summary>
        /// Stops at the first pixel darker than half brightness; an image of only light pixels
        /// gives false.
        /// </summary>
        private static bool HasDarkPixel(Bitmap image)
        {
            for (int x = 0; x < image.Width; x++)
                for (int y = 0; y < image.Height; y++)
                    if (image.GetPixel(x, y).GetBrightness() < 0.5f) return true;
            return false;
        }
    }
}
