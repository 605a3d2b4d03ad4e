/*
 * Tests for site features that depend on configuration switches. The features covered are renaming
 * content on save, trimming names on publish, preview image paths, the area view engine, URL
 * fetching and edit mode. A switch is turned on only around the start-up call it affects, then
 * turned off again, so no other test inherits it. The view engine test also removes the engine it
 * added from the global collection.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using System.Web.Mvc;
using DorbeLor.Core.DataAnnotations;
using DorbeLor.Core.Extensions;
using DorbeLor.Core.Helpers;
using DorbeLor.Core.Infrastructure;
using DorbeLor.Core.Initialization;
using DorbeLor.Core.Plugins.Events;
using DorbeLor.Example.Models;
using EPiServer;
using EPiServer.Core;
using EPiServer.Framework.Initialization;
using Xunit;

namespace DorbeLor.Tests
{
    public class SiteFeatureTests
    {
        [Fact]
        public void NewContentIsNamedAfterItsTitleAndNamesAreTrimmedOnPublish()
        {
            var repository = Site.Start();
            // The switches are only needed while the handlers start. After they are reset, the
            // started handlers keep acting on the saves below.
            Configuration.Core.Plugins.RenameNewContentOnSave.Enabled = true;
            Configuration.Core.Plugins.TrimContentNameOnPublish.Enabled = true;
            try
            {
                RenameNewContentOnSave.Start();
                TrimContentNameOnPublish.Start();
            }
            finally
            {
                Configuration.Core.Plugins.RenameNewContentOnSave.Enabled = false;
                Configuration.Core.Plugins.TrimContentNameOnPublish.Enabled = false;
            }
            var titled = new ContentPage { PageName = "New page", MainTitle = "Contact us", ParentLink = ContentReference.RootPage };
            var spaced = new ContentPage { PageName = "  Careers  ", ParentLink = ContentReference.RootPage };
            var draft = new ContentPage { PageName = "  Draft  ", ParentLink = ContentReference.RootPage };
            var untitled = new ContentPage { PageName = "New page", ParentLink = ContentReference.RootPage };
            // Saved without a MainTitle, so the page has nothing to be renamed after and keeps
            // "New page".
            repository.Save(untitled, SaveAction.Save);
            repository.Save(titled, SaveAction.Save);
            repository.Save(spaced, SaveAction.Publish);
            // This page is only saved, not published, so its spaces must survive.
            repository.Save(draft, SaveAction.Save);

            Assert.Equal("Contact us", repository.Get<PageData>(titled.PageLink).PageName);
            Assert.Equal("Careers", repository.Get<PageData>(spaced.PageLink).PageName);
            Assert.Equal("  Draft  ", repository.Get<PageData>(draft.PageLink).PageName);
            Assert.Equal("New page", repository.Get<PageData>(untitled.PageLink).PageName);
        }

        [Fact]
        public void PreviewImageUrlsPointAtTheTypeOnlyWhenThumbnailsAreOn()
        {
            // While thumbnails are off, both attributes point at "404.jpg".
            Assert.Equal("404.jpg", new AutoImageUrlAttribute(typeof(ContentPage)).Path);
            Assert.Equal("404.jpg", new AutoImageThumbnailAttribute(typeof(ContentPage)).Path);
            Configuration.Core.Handlers.PageTypeThumbnailHandler.Enabled = true;
            try
            {
                Assert.Equal("404.jpg", new AutoImageUrlAttribute(typeof(ContentPage)).Path);
                // With the handler on, only the thumbnail path changes. It becomes the type's full
                // name and assembly name under the handler path, with a ".ptthumb" ending.
                Assert.Equal("../../DorbeLor/PageTypeThumbnailHandler/DorbeLor.Example.Models.ContentPage,DorbeLor.Example.ptthumb", new AutoImageThumbnailAttribute(typeof(ContentPage)).Path);
            }
            finally
            {
                Configuration.Core.Handlers.PageTypeThumbnailHandler.Enabled = false;
            }
        }

        [Fact]
        public void AreaViewEngineIsAddedOnlyWhenSwitchedOn()
        {
            // The engine count is taken first so the test can show that nothing is added while the
            // switch is off.
            int engines = ViewEngines.Engines.Count;
            new AreaTemplateViewEngineInitializer().Initialize(new InitializationEngine());
            Assert.Equal(engines, ViewEngines.Engines.Count);

            Configuration.Core.Initialization.AreaTemplateViewEngineEnabled = true;
            try
            {
                new AreaTemplateViewEngineInitializer().Initialize(new InitializationEngine());
                Assert.IsType<AreaTemplateViewEngine>(ViewEngines.Engines.Last());
            }
            finally
            {
                Configuration.Core.Initialization.AreaTemplateViewEngineEnabled = false;
                // Removes the engine added above, returning the shared global collection to its
                // earlier state.
                ViewEngines.Engines.RemoveAt(ViewEngines.Engines.Count - 1);
            }
        }

        [Fact]
        public void FetchedUrlsGiveTheirBodyAndFreeTheirConnection()
        {
            var listener = new HttpListener();
            int port = Site.FreePort();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            var server = Task.Run(() =>
            {
                // Answers exactly three requests with "page 0", "page 1" and "page 2", whatever
                // path is asked for, and sets the length before writing.
                for (int i = 0; i < 3; i++)
                {
                    var context = listener.GetContext();
                    byte[] body = Encoding.UTF8.GetBytes("page " + i);
                    context.Response.ContentLength64 = body.Length;
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                }
            });
            try
            {
                for (int i = 0; i < 3; i++)
                {
                    // Each fetch runs as a task with a 20-second limit. If an earlier response
                    // still held its connection, the next fetch could wait, and the failure
                    // message names the fetch that hung.
                    var fetch = Task.Run(() => ResponseHelper.GetResponseFromUrl("http://127.0.0.1:" + port + "/error"));
                    Assert.True(fetch.Wait(TimeSpan.FromSeconds(20)), "fetch " + i + " hung");
                    Assert.Equal("page " + i, fetch.Result);
                }
            }
            finally
            {
                // Stopping the listener also releases the port if an assertion fails.
                listener.Stop();
            }
        }

        [Fact]
        public void EditModeFollowsTheRequest()
        {
            Site.Start();
            var page = Site.Save(new ContentPage(), ContentReference.RootPage, "Page");

            // The same page reports edit mode only when the request carries editmode=true.
            Assert.True(Site.Html(page, "http://localhost/page/?editmode=true").EditMode());
            Assert.False(Site.Html(page, "http://localhost/page/").EditMode());
        }
    }
}
