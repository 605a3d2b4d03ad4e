/*
 * Handles requests routed to a ContentPage: Index receives the page and renders its default view
 * with the page as model.
 */
using System.Web.Mvc;
using DorbeLor.Core.Base.Controllers;
using DorbeLor.Example.Models;

namespace DorbeLor.Example.Areas.Site.Controllers
{
    public class ContentPageController : CoreBasePageController<ContentPage>
    {
        public ActionResult Index(ContentPage currentPage)
        {
            return View(currentPage);
        }
    }
}
