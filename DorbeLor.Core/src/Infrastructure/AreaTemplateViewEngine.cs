using System.Web.Mvc;

namespace DorbeLor.Core.Infrastructure
{
    /// <summary>
    /// Method provides additional template paths to resolve Views (without having to register areas).
    /// </summary>
    /// <remarks>
    /// NOTE: Register only needs to be called from Initialization Module.
    /// </remarks>
    public class AreaTemplateViewEngine : RazorViewEngine
    {
        /// <summary>
        /// Area Template View Engine. Allows searching the view folders for CMS pages and blocks.
        /// </summary>
        /// <example sourcelanguage="csharp">
        /// [InitializableModule]
        /// [ModuleDependency(typeof (InitializationModule))]
        /// public class AreaCoreInitializationModule : IInitializableModule
        /// {
        ///  public void Initialize(InitializationEngine context)
        ///  {
        ///      var engine = new AreaTemplateViewEngine();
        ///
        ///      //Register this for all areas.
        ///      ViewEngines.Engines.Add(engine);
        ///  }
        ///
        ///  public void Uninitialize(InitializationEngine context)
        ///  {
        ///  }
        /// }
        /// </example>
        public AreaTemplateViewEngine()
        {
            // "%1" is filled with the area name taken from the controller namespace. {0} is the
            // view name and {1} the controller name, and the base engine fills both. Locations are
            // tried in this order.
            ViewLocationFormats = new string[] {
                "~/Areas/%1/Views/{1}/{0}.cshtml",
                "~/Areas/%1/Views/{1}/{0}.vbhtml",
                "~/Areas/%1/Views/Shared/{0}.cshtml",
                "~/Areas/%1/Views/Shared/{0}.vbhtml",
                "~/Areas/%1/Views/{1}/{0}.cshtml",
                "~/Areas/%1/Views/{1}/{0}.vbhtml",
                "~/Areas/%1/Views/Shared/{0}.cshtml",
                "~/Areas/%1/Views/Shared/{0}.vbhtml"
            };

            MasterLocationFormats = new string[] {
                "~/Areas/%1/Views/{1}/{0}.cshtml",
                "~/Areas/%1/Views/{1}/{0}.vbhtml",
                "~/Areas/%1/Views/Shared/{0}.cshtml",
                "~/Areas/%1/Views/Shared/{0}.vbhtml",
                "~/Areas/%1/Views/{1}/{0}.cshtml",
                "~/Areas/%1/Views/{1}/{0}.vbhtml",
                "~/Areas/%1/Views/Shared/{0}.cshtml",
                "~/Areas/%1/Views/Shared/{0}.vbhtml"
            };

            // The BlockTemplates folders are searched before the area folders, so a partial with
            // the same name there takes precedence.
            PartialViewLocationFormats = new string[] {
                "~/Views/Shared/BlockTemplates/{0}.cshtml",
                "~/Views/Shared/BlockTemplates/{0}.vbhtml",
                "~/Areas/%1/Views/{1}/{0}.cshtml",
                "~/Areas/%1/Views/{1}/{0}.vbhtml",
                "~/Areas/%1/Views/Shared/{0}.cshtml",
                "~/Areas/%1/Views/Shared/{0}.vbhtml",
                "~/Areas/%1/Views/{1}/{0}.cshtml",
                "~/Areas/%1/Views/{1}/{0}.vbhtml",
                "~/Areas/%1/Views/Shared/{0}.cshtml",
                "~/Areas/%1/Views/Shared/{0}.vbhtml"
            };
        }

        /// <summary>
        /// Create a partial view - returns new area uri location by namespace.
        /// </summary>
        /// <param name="controllerContext"></param>
        /// <param name="partialPath"></param>
        /// <returns></returns>
        protected override IView CreatePartialView(ControllerContext controllerContext, string partialPath)
        {
            //Use namespace to easily determine area name instead and replace %1 with calculated value.
            string area = GetAreaFromNameSpace(controllerContext);
            // %1 must be resolved before the base engine builds the view, or it would look for a
            // literal "%1" folder.
            return base.CreatePartialView(controllerContext, partialPath.Replace("%1", area));
        }

        /// <summary>
        /// Create a view - returns new area uri location by namespace.
        /// </summary>
        /// <param name="controllerContext"></param>
        /// <param name="viewPath"></param>
        /// <param name="masterPath"></param>
        /// <returns></returns>
        protected override IView CreateView(ControllerContext controllerContext, string viewPath, string masterPath)
        {
            //Use namespace to easily determine area name instead and replace %1 with calculated value.
            string area = GetAreaFromNameSpace(controllerContext);
            // masterPath is rewritten too, because master locations use the same placeholder.
            return base.CreateView(controllerContext, viewPath.Replace("%1", area), masterPath.Replace("%1", area));
        }

        protected override bool FileExists(ControllerContext controllerContext, string virtualPath)
        {
            //Use namespace to easily determine area name instead and replace %1 with calculated value.
            string area = GetAreaFromNameSpace(controllerContext);

            // Without an area every path is reported missing, including the BlockTemplates paths
            // that contain no placeholder.
            if (!string.IsNullOrEmpty(area))
            {
                if (base.FileExists(controllerContext, virtualPath.Replace("%1", area)))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// The the area from name space.
        /// </summary>
        /// <param name="controllerContext"></param>
        /// <returns></returns>
        private string GetAreaFromNameSpace(ControllerContext controllerContext)
        {
            // With no controller there is no namespace to read, so null is returned.
            if (controllerContext.Controller != null)
            {
                string nameSpace = controllerContext.Controller.GetType().Namespace;

                // The second-to-last namespace segment is the area. For example,
                // "Site.Areas.Blog.Controllers" gives "Blog", while a single-segment namespace
                // gives null.
                string[] parts = nameSpace.Split(new char[] { '.' });
                if (parts.Length >= 2)
                    return parts[parts.Length - 2];
            }

            return null;
        }
    }
}
