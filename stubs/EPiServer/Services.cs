// A stand-in for EPiServer CMS (the host): the service locator, initialization modules and plug-in attributes.
using System;
using System.Collections.Generic;

namespace EPiServer.ServiceLocation
{
    public interface IServiceLocator
    {
        T GetInstance<T>();
    }

    /// <summary>One registered instance per service type.</summary>
    public class ServiceContainer : IServiceLocator
    {
        private readonly Dictionary<Type, object> _instances = new Dictionary<Type, object>();

        public void Register<T>(T instance)
        {
            _instances[typeof(T)] = instance;
        }

        public T GetInstance<T>()
        {
            object instance;
            if (!_instances.TryGetValue(typeof(T), out instance))
                throw new InvalidOperationException("No instance is registered for " + typeof(T).FullName + ".");
            return (T)instance;
        }
    }

    public static class ServiceLocator
    {
        public static IServiceLocator Current { get; private set; }

        public static void SetLocator(IServiceLocator locator)
        {
            Current = locator;
        }
    }

    public class ServiceLocatorHelper
    {
        public IServiceLocator Advanced
        {
            get { return ServiceLocator.Current; }
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class ServiceConfigurationAttribute : Attribute
    {
        public ServiceConfigurationAttribute(Type serviceType)
        {
            ServiceType = serviceType;
        }

        public Type ServiceType { get; private set; }
    }

    /// <summary>The module that sets up the service container.</summary>
    public class ServiceContainerInitialization
    {
    }
}

namespace EPiServer.Framework
{
    using EPiServer.Framework.Initialization;

    public interface IInitializableModule
    {
        void Initialize(InitializationEngine context);
        void Uninitialize(InitializationEngine context);
        void Preload(string[] parameters);
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class InitializableModuleAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class ModuleDependencyAttribute : Attribute
    {
        public ModuleDependencyAttribute(Type dependency)
        {
            Dependency = dependency;
        }

        public Type Dependency { get; private set; }
    }
}

namespace EPiServer.Framework.Initialization
{
    public class InitializationEngine
    {
        private readonly ServiceLocation.ServiceLocatorHelper _locate = new ServiceLocation.ServiceLocatorHelper();

        public ServiceLocation.ServiceLocatorHelper Locate
        {
            get { return _locate; }
        }
    }
}

namespace EPiServer.Framework.Localization
{
    /// <summary>Placeholder: the namespace is imported by the library but nothing in it is used.</summary>
    public class LocalizationPlaceholder
    {
    }
}

namespace EPiServer.PlugIn
{
    /// <summary>The host calls the static Start() of every subclass at start-up.</summary>
    public class PlugInAttribute : Attribute
    {
    }

    public enum PlugInArea
    {
        AdminConfigMenu
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class GuiPlugInAttribute : PlugInAttribute
    {
        public string DisplayName { get; set; }
        public string Description { get; set; }
        public PlugInArea Area { get; set; }
        public string Url { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class PropertyDefinitionTypePlugInAttribute : Attribute
    {
        public string Description { get; set; }
        public string DisplayName { get; set; }
    }
}

namespace EPiServer.Editor
{
    using System.Web;

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property)]
    public class EditorHintAttribute : Attribute
    {
        public EditorHintAttribute(string uiHint)
        {
            UIHint = uiHint;
        }

        public string UIHint { get; private set; }
    }

    /// <summary>The edit-mode flag: a page renders in edit mode when the editing UI asks for it with editmode=true.</summary>
    public static class EditModeState
    {
        public static bool IsInEditMode(HttpContextBase context)
        {
            return context != null && context.Request.QueryString["editmode"] == "true";
        }
    }
}

namespace EPiServer.Security
{
    using System.Security.Principal;

    [Flags]
    public enum AccessLevel
    {
        NoAccess = 0,
        Read = 1,
        Edit = 4,
        Publish = 16
    }

    /// <summary>The access rights of a page: what every visitor may do with it.</summary>
    public class AccessControlList
    {
        public AccessControlList()
        {
            EveryoneAccess = AccessLevel.Read;
        }

        public AccessLevel EveryoneAccess { get; set; }

        /// <summary>
        /// The principal argument is ignored in this stub and only the access given to everyone
        /// counts, while EPiServer's list grants access by the principal's user name and roles.
        /// With the default list, asking for Read gives true and Edit gives false, since 1 &amp; 4
        /// is 0.
        /// </summary>
        public bool HasAccess(IPrincipal principal, AccessLevel access)
        {
            return access != AccessLevel.NoAccess && (EveryoneAccess & access) == access;
        }
    }
}
//eof
