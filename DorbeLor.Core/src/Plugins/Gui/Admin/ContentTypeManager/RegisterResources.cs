/*
 * Makes the two admin pages reachable at fixed virtual paths under ~/util/DorbeLor/ by registering
 * path providers that map each path to an embedded resource name. FilePath is also used as the Url
 * of the Content Type Manager menu entry, so the two must stay in step.
 */
using DorbeLor.Core.Helpers.Resources;
using EPiServer;
using EPiServer.PlugIn;
using System.Web;
using System.Web.Hosting;

namespace DorbeLor.Core.Plugins.Gui.Admin.ContentTypeManager
{
	internal class RegisterResources : PlugInAttribute
    {
        internal const string FilePath = "~/util/DorbeLor/ContentTypeManagerTool.aspx";

        public static void Start()
        {
            RegisterVppResources();
        }

        private static void RegisterVppResources()
        {
            // With no current HTTP context, the relative paths cannot be resolved to absolute
            // ones, so nothing is registered.
            if (HttpContext.Current == null)
            {
                return;
            }
            HostingEnvironment.RegisterVirtualPathProvider(new ResourcePathProvider(VirtualPathUtility.ToAbsolute(FilePath), "DorbeLor.Core.Plugins.Gui.Admin.ContentTypeManager.ContentTypeManager.aspx", false));
            // This path matches the Url of the Custom Redirects menu entry.
            HostingEnvironment.RegisterVirtualPathProvider(new ResourcePathProvider(VirtualPathUtility.ToAbsolute("~/util/DorbeLor/ManageCustomRedirects.aspx"), "DorbeLor.Core.Plugins.Gui.Admin.CustomRedirect.aspx", false));
        }
    }
}
