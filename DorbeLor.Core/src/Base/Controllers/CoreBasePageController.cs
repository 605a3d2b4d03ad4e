using System.Web.Mvc;
using DorbeLor.Core.Interfaces.Base;
using EPiServer;
using EPiServer.Core;
using EPiServer.ServiceLocation;
using EPiServer.Web.Mvc;

namespace DorbeLor.Core.Base.Controllers
{
    /// <summary>
    /// Base class for supporting single type of page models
    /// </summary>
    /// <typeparam name="TP">Page type</typeparam>
    public class CoreBasePageController<TP> : PageController<TP> where TP : PageData
    {
       
    }
}
