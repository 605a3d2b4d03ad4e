using DorbeLor.Core.Interfaces;
using DorbeLor.Core.Interfaces.Base;
using DorbeLor.Core.Interfaces.ContentInterfaces;
using EPiServer;
using EPiServer.Core;
using EPiServer.ServiceLocation;
using EPiServer.Web;
using EPiServer.Web.Mvc;
using EPiServer.Web.Routing;

namespace DorbeLor.Core.Base.Controllers
{
    /// <summary>
    /// Base Page Layout Controller
    /// </summary>
    /// <typeparam name="TP">TP : PageType </typeparam>
    public class CoreBasePagePartialController<TP> : ActionControllerBase, IRenderTemplate<TP>,
        IBasePagePartialController
        where TP : PageData
    {
    }
}
