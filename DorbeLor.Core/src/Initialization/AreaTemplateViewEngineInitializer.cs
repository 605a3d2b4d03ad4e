/*
 * At startup, after the service container is set up, adds an AreaTemplateViewEngine to the MVC
 * view engines when the core configuration flag allows it; the other lifecycle methods do nothing.
 */
using EPiServer.Framework;
using EPiServer.Framework.Initialization;
using System.Web.Mvc;
using DorbeLor.Core.Infrastructure;
using EPiServer.ServiceLocation;


namespace DorbeLor.Core.Initialization
{
    [InitializableModule]
    [ModuleDependency(typeof(EPiServer.ServiceLocation.ServiceContainerInitialization))]
    public class AreaTemplateViewEngineInitializer : IInitializableModule
    {
        public void Initialize(InitializationEngine context)
        {
            if (!Configuration.Core.Initialization.AreaTemplateViewEngineEnabled)
                return;
            // It goes to the end of ViewEngines.Engines, so engines registered earlier are asked
            // first.
            ViewEngines.Engines.Add(new AreaTemplateViewEngine());
        }

        public void Uninitialize(InitializationEngine context)
        {
        }

        public void Preload(string[] parameters)
        {
        }

    }
}
