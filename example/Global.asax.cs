/*
 * Starts the example site by adding a conventional route for URLs under partials/ and then filling
 * the content repository with a fixed tree of published ContentPage pages. The tree is built
 * top-down, because each page's PageLink, read after it is saved, is the parent of the pages saved
 * after it. Last, a Teaser property definition is added to the ContentPage type.
 */
using System;
using System.Web.Mvc;
using System.Web.Routing;
using DorbeLor.Example.Models;
using EPiServer;
using EPiServer.Core;
using EPiServer.DataAbstraction;
using EPiServer.ServiceLocation;

namespace DorbeLor.Example
{
    /// <summary>
    /// The example site's application: registers the route for partial templates and seeds the content.
    /// </summary>
    public class Global : DorbeLor.Core.Global
    {
        public Global()
        {
        }

        protected void Application_Start()
        {
            // This route lets a controller action be called directly by name, for example
            // partials/ContentPagePartial/About for the About action.
            RouteTable.Routes.MapRoute("Partials", "partials/{controller}/{action}");
            // Nothing checks for pages that are already there, so each call adds the whole tree
            // again.
            SeedContent(ServiceLocator.Current.GetInstance<IContentRepository>());
        }

        private static void SeedContent(IContentRepository repository)
        {
            var start = Save(repository, new ContentPage { MainTitle = "Welcome to the example site", MainShortTitle = "Home", MainBody = Body("The start page of the example site.") }, ContentReference.RootPage, "Home", "home");
            // From here on, URLs are resolved starting at this page rather than at the root.
            ContentReference.StartPage = start.PageLink;

            var about = Save(repository, new ContentPage { MainTitle = "About us", MainShortTitle = "About", MainBody = Body("Who we are and what we do.") }, start.PageLink, "About", "about");
            Save(repository, new ContentPage { MainTitle = "Our team", MainShortTitle = "Team", MainBody = Body("The people behind the site.") }, about.PageLink, "Team", "team");
            Save(repository, new ContentPage { MainTitle = "Our history", MainShortTitle = "History", MainBody = Body("How it all began.") }, about.PageLink, "History", "history");
            // This line skips the helper so that about.PageLink is kept. With LanguageBranch sv,
            // it stores a Swedish version of the About page under the same page ID, with its own
            // name and URL segment, rather than a new page.
            repository.Save(new ContentPage { PageLink = about.PageLink, ParentLink = start.PageLink, LanguageBranch = "sv", PageName = "Om oss", URLSegment = "om-oss", MainTitle = "Om oss", MainShortTitle = "Om oss", MainBody = Body("Vilka vi är.") }, SaveAction.Publish);

            var services = Save(repository, new ContentPage { MainTitle = "Our services", MainShortTitle = "Services", MainBody = Body("What we offer.") }, start.PageLink, "Services", "services");
            Save(repository, new ContentPage { MainTitle = "Consulting", MainShortTitle = "Consulting", MainBody = Body("Advice on your site.") }, services.PageLink, "Consulting", "consulting");
            Save(repository, new ContentPage { MainTitle = "Support", MainShortTitle = "Support", MainBody = Body("Help when you need it.") }, services.PageLink, "Support", "support");

            var news = Save(repository, new ContentPage { MainTitle = "Latest news", MainShortTitle = "News", MainBody = Body("News from the example site.") }, start.PageLink, "News", "news");
            // Twelve articles go under News. Article i is created on day i of one month and gets
            // category 2 when i is odd or 1 when it is even, plus 3 in every case; for example, i
            // = 4 gives {1, 3} and i = 5 gives {2, 3}.
            for (int i = 1; i <= 12; i++)
            {
                Save(repository, new ContentPage
                {
                    MainTitle = "News article " + i,
                    MainShortTitle = "Article " + i,
                    MainBody = Body("<strong>Article " + i + "</strong> tells the news of day " + i + " in some detail, with more text than a teaser shows."),
                    Created = new DateTime(2026, 1, i),
                    Category = new CategoryList { i % 2 == 0 ? 1 : 2, 3 }
                }, news.PageLink, "Article " + i, "article-" + i);
            }

            Save(repository, new ContentPage { MainTitle = "Hidden page", MainShortTitle = "Hidden", MainBody = Body("This page is not in the menus."), VisibleInMenu = false }, start.PageLink, "Hidden", "hidden");
            Save(repository, new ContentPage { MainTitle = "Contact us", MainShortTitle = "Contact", MainBody = Body("How to reach us.") }, start.PageLink, "New page", "contact");
            // The name is passed with its surrounding spaces, and the helper stores it as given.
            Save(repository, new ContentPage { MainTitle = "Work with us", MainShortTitle = "Careers", MainBody = Body("Open positions.") }, start.PageLink, "  Careers  ", "careers");

            var contentTypes = ServiceLocator.Current.GetInstance<PageTypeRepository>();
            // Adds a string property definition named Teaser to the ContentPage type, which is
            // loaded by its CLR type; this is done last, so no seeded page sets it.
            contentTypes.Save(contentTypes.Load(typeof(ContentPage)), new PropertyDefinition { Name = "Teaser", EditCaption = "Teaser text", Type = typeof(string), ExistsOnModel = true });
        }

        /// <summary>
        /// Sets the name, URL segment and parent, publishes, and returns the same object it was
        /// given, whose PageLink callers then use as the parent of further pages.
        /// </summary>
        private static ContentPage Save(IContentRepository repository, ContentPage page, ContentReference parent, string name, string urlSegment)
        {
            page.PageName = name;
            page.URLSegment = urlSegment;
            page.ParentLink = parent.ToPageReference();
            repository.Save(page, SaveAction.Publish);
            return page;
        }

        /// <summary>
        /// Wraps the text in one paragraph without encoding it, so markup in the text, such as the
        /// strong tags in the articles, stays markup.
        /// </summary>
        private static XhtmlString Body(string text)
        {
            return new XhtmlString("<p>" + text + "</p>");
        }
    }
}
