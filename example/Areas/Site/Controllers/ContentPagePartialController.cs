using System.Web.Mvc;
using DorbeLor.Core.Base.Controllers;
using DorbeLor.Core.Helpers;
using DorbeLor.Example.Models;

namespace DorbeLor.Example.Areas.Site.Controllers
{
    /// <summary>
    /// Renders a page as an item in a list; registered as a partial template by BasePagePartialControllerInitializer.
    /// </summary>
    public class ContentPagePartialController : CoreBasePagePartialController<ContentPage>
    {
        public ActionResult Index(ContentPage currentPage)
        {
            return PartialView(currentPage);
        }

        /// <summary>
        /// Shows the About page in this response, without a client redirect.
        /// </summary>
        public ActionResult About()
        {
            return new ResponseHelper.TransferResult("/about/");
        }
    }
}
