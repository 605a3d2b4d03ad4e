using System.Web.Mvc;
using DorbeLor.Core.Interfaces.ContentInterfaces;
using EPiServer;
using EPiServer.Core;
using EPiServer.ServiceLocation;
using EPiServer.Web;
using EPiServer.Web.Mvc;

namespace DorbeLor.Core.Base.Controllers
{
    /// <summary>
    /// Base Block Layout Controller
    /// </summary>
    /// <typeparam name="TB">CoreBasePropertyBlockType</typeparam>
    public class CoreBaseBlockController<TB> : ActionControllerBase, IRenderTemplate<TB>
        where TB : BlockData
    { }
}
