// A stand-in for EPiServer CMS (the host): the application's start, the content route and the admin menu.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Web;
using System.Web.Compilation;
using System.Web.Hosting;
using System.Web.Mvc;
using System.Web.Routing;
using EPiServer.Core;
using EPiServer.DataAbstraction;
using EPiServer.Framework;
using EPiServer.Framework.Initialization;
using EPiServer.Framework.Web;
using EPiServer.PlugIn;
using EPiServer.ServiceLocation;
using EPiServer.Web;
using EPiServer.Web.Mvc;
using EPiServer.Web.Routing;

namespace EPiServer
{
    /// <summary>The CMS application. The first instance starts the host, before the site's own Application_Start.</summary>
    public class Global : HttpApplication
    {
        private static readonly UrlRewriteProvider _urlRewriteProvider = new UrlRewriteProvider();
        private static readonly object StartLock = new object();
        private static bool _started;

        public Global()
        {
            lock (StartLock)
            {
                if (_started) return;
                _started = true;
                Start();
            }
        }

        public static UrlRewriteProvider UrlRewriteProvider
        {
            get { return _urlRewriteProvider; }
        }

        /// <summary>
        /// Registers the services, builds the content types and templates from the site's classes, runs the
        /// initializable modules, starts the plug-ins and registers the admin menu and the content route.
        /// </summary>
        private static void Start()
        {
            RegisterServices();
            List<Type> types = SiteTypes();
            var contentTypes = ServiceLocator.Current.GetInstance<PageTypeRepository>();
            foreach (Type type in types.Where(t => typeof(PageData).IsAssignableFrom(t) || typeof(BlockData).IsAssignableFrom(t)))
            {
                if (type.Assembly != typeof(PageData).Assembly && contentTypes.Load(type) == null) contentTypes.Register(type);
            }
            var templates = ServiceLocator.Current.GetInstance<TemplateModelRepository>();
            foreach (Type type in types)
            {
                Type renderTemplate = type.GetInterfaces().FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IRenderTemplate<>));
                if (renderTemplate == null || type.IsGenericTypeDefinition) continue;
                bool page = IsPageController(type);
                templates.RegisterTemplate(renderTemplate.GetGenericArguments()[0], new[]
                {
                    new TemplateModel { Name = type.Name, TemplateType = type, TemplateTypeCategory = page ? TemplateTypeCategories.MvcController : TemplateTypeCategories.MvcPartialController }
                });
            }
            var engine = new InitializationEngine();
            // Modules are initialized once, in the order their types are found, and never
            // uninitialized, whereas EPiServer orders them by their ModuleDependency attributes.
            foreach (Type type in types.Where(t => t.IsDefined(typeof(InitializableModuleAttribute), false) && typeof(IInitializableModule).IsAssignableFrom(t)))
            {
                ((IInitializableModule)Activator.CreateInstance(type)).Initialize(engine);
            }
            foreach (Type type in types.Where(t => typeof(PlugInAttribute).IsAssignableFrom(t)))
            {
                MethodInfo start = type.GetMethod("Start", BindingFlags.Public | BindingFlags.Static, null, Type.EmptyTypes, null);
                if (start != null) start.Invoke(null, null);
            }
            HostingEnvironment.RegisterVirtualPathProvider(new Web.Hosting.FileStore());
            RouteTable.Routes.Add(new Route(Configuration.Settings.Instance.UIUrl.ToString().TrimStart('~', '/') + "Admin", new AdminMenuHandler(types)));
            RouteTable.Routes.Add(new ContentRoute());
        }

        private static bool IsPageController(Type type)
        {
            for (Type baseType = type; baseType != null; baseType = baseType.BaseType)
            {
                if (baseType.IsGenericType && baseType.GetGenericTypeDefinition() == typeof(PageController<>)) return true;
            }
            return false;
        }

        /// <summary>The concrete classes of the site's assemblies and the host's.</summary>
        internal static List<Type> SiteTypes()
        {
            IEnumerable<Assembly> assemblies = HostingEnvironment.IsHosted
                ? BuildManager.GetReferencedAssemblies().Cast<Assembly>()
                : AppDomain.CurrentDomain.GetAssemblies();
            var types = new List<Type>();
            foreach (Assembly assembly in assemblies.Distinct())
            {
                try
                {
                    types.AddRange(assembly.GetTypes());
                }
                catch (ReflectionTypeLoadException e)
                {
                    types.AddRange(e.Types.Where(t => t != null));
                }
            }
            return types.Where(t => t.IsClass && !t.IsAbstract).ToList();
        }

        /// <summary>Registers a fresh set of the host's services with an empty content store holding only the root and the waste basket.</summary>
        public static void RegisterServices()
        {
            var container = new ServiceContainer();
            var store = new DataFactory();
            container.Register<IContentLoader>(store);
            container.Register<IContentRepository>(store);
            container.Register<IContentEvents>(store);
            var contentTypes = new PageTypeRepository();
            container.Register(contentTypes);
            container.Register<IContentTypeRepository>(contentTypes);
            container.Register<IPropertyDefinitionRepository>(contentTypes);
            container.Register(new ContentTypeModelRepository());
            var templates = new TemplateModelRepository();
            container.Register(templates);
            container.Register(new TemplateResolver(templates));
            container.Register(new PageRouteHelper());
            ServiceLocator.SetLocator(container);

            var root = new PageData { PageName = "Root", VisibleInMenu = false };
            store.Save(root, SaveAction.Publish);
            ContentReference.RootPage = root.PageLink;
            var wasteBasket = new PageData { PageName = "Recycle Bin", ParentLink = root.PageLink, VisibleInMenu = false, URLSegment = "recycle-bin" };
            store.Save(wasteBasket, SaveAction.Publish);
            ContentReference.WasteBasket = wasteBasket.PageLink;
            ContentReference.StartPage = root.PageLink;
        }
    }
}

namespace EPiServer.Web.Routing
{
    /// <summary>
    /// Routes a page's friendly URL (optionally behind a language segment) to the MVC controller that renders
    /// its type: action Index, with the page in route value currentPage.
    /// </summary>
    public class ContentRoute : RouteBase
    {
        public override RouteData GetRouteData(HttpContextBase httpContext)
        {
            var store = DataFactory.Instance;
            List<string> segments = httpContext.Request.AppRelativeCurrentExecutionFilePath.TrimStart('~').Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries).ToList();
            string language = segments.Count > 0 && store.IsLanguage(segments[0]) ? segments[0] : null;
            if (language != null) segments.RemoveAt(0);
            ILanguageSelector selector = LanguageSelector.Fallback(language, true);
            PageData page = store.Get<PageData>(ContentReference.StartPage, selector);
            foreach (string segment in segments)
            {
                page = store.GetChildren<PageData>(page.PageLink, selector).FirstOrDefault(p => string.Equals(p.URLSegment, segment, StringComparison.OrdinalIgnoreCase));
                if (page == null) return null;
            }
            TemplateModel template = ServiceLocator.Current.GetInstance<TemplateResolver>()
                .Resolve(httpContext, page.GetOriginalType(), page, TemplateTypeCategories.MvcController, null);
            if (template == null) return null;

            var routeData = new RouteData(this, new MvcRouteHandler());
            string controller = template.TemplateType.Name;
            routeData.Values["controller"] = controller.EndsWith("Controller") ? controller.Substring(0, controller.Length - "Controller".Length) : controller;
            // Every page is routed to action Index. The content route of EPiServer also takes a
            // trailing URL segment as an action name, but here such a segment finds no child page
            // and the route gives null.
            routeData.Values["action"] = "Index";
            routeData.Values[RequestContextExtensions.CurrentPageKey] = page;
            routeData.Values[RequestContextExtensions.NodeKey] = page.PageLink;
            routeData.Values[RequestContextExtensions.LanguageKey] = page.LanguageBranch;
            routeData.DataTokens["Namespaces"] = new[] { template.TemplateType.Namespace };
            routeData.DataTokens["UseNamespaceFallback"] = false;
            return routeData;
        }

        public override VirtualPathData GetVirtualPath(RequestContext requestContext, RouteValueDictionary values)
        {
            // This stub builds no URLs, whereas the content route of EPiServer produces a page's
            // friendly URL from route values.
            return null;
        }
    }
}

namespace EPiServer.PlugIn
{
    /// <summary>The admin menu: every admin plug-in page by its display name, linked to its URL.</summary>
    public class AdminMenuHandler : IRouteHandler, IHttpHandler
    {
        private readonly List<GuiPlugInAttribute> _plugIns;

        public AdminMenuHandler(IEnumerable<Type> types)
        {
            _plugIns = types.SelectMany(t => t.GetCustomAttributes(typeof(GuiPlugInAttribute), false).Cast<GuiPlugInAttribute>())
                            .Where(p => p.Area == PlugInArea.AdminConfigMenu)
                            .OrderBy(p => p.DisplayName)
                            .ToList();
        }

        public bool IsReusable
        {
            get { return true; }
        }

        public IHttpHandler GetHttpHandler(RequestContext requestContext)
        {
            return this;
        }

        public void ProcessRequest(HttpContext context)
        {
            var html = new StringBuilder("<!DOCTYPE html>\n<html><head><title>Admin</title></head><body><h1>Admin</h1><ul>\n");
            foreach (GuiPlugInAttribute plugIn in _plugIns)
            {
                html.AppendFormat("<li><a href=\"{0}\">{1}</a> {2}</li>\n", HttpUtility.HtmlAttributeEncode(VirtualPathUtility.ToAbsolute(plugIn.Url)),
                    HttpUtility.HtmlEncode(plugIn.DisplayName), HttpUtility.HtmlEncode(plugIn.Description));
            }
            context.Response.ContentType = "text/html";
            context.Response.Write(html.Append("</ul></body></html>"));
        }
    }
}
//eof
