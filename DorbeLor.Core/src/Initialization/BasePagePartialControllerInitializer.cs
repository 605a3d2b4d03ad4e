/*
 * At startup, when its configuration flag is on, scans every type in every loaded assembly for
 * classes assignable to IBasePagePartialController. Each one is registered as an MVC partial view
 * template in the template model repository, against a content type taken from its base class
 * chain. Tags, availability without a tag and the default flag come from the class's own
 * TemplateDescriptorAttribute when it has one. The class is also registered as an
 * IViewTemplateModelRegistrator, but its Register method adds nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DorbeLor.Core.Interfaces.Base;
using EPiServer.DataAbstraction;
using EPiServer.Framework;
using EPiServer.Framework.DataAnnotations;
using EPiServer.Framework.Initialization;
using EPiServer.Framework.Web;
using EPiServer.ServiceLocation;
using EPiServer.Web.Mvc;

namespace DorbeLor.Core.Initialization
{
    /// <summary>
    /// Registers each non-generic class implementing IBasePagePartialController as a partial view
    /// template for the content type given as its nearest generic base class's first generic argument.
    /// </summary>
    [InitializableModule]
    [ModuleDependency(typeof(EPiServer.ServiceLocation.ServiceContainerInitialization))]
    [ServiceConfiguration(typeof(IViewTemplateModelRegistrator))]
    public class BasePagePartialControllerInitializer : IInitializableModule, IViewTemplateModelRegistrator
    {
        public void Initialize(InitializationEngine context)
        {
            if (!Configuration.Core.Initialization.BasePagePartialControllerInitializerEnabled)
                return;

            var templateModelRepository = context.Locate.Advanced.GetInstance<TemplateModelRepository>();

            // This drops interfaces, including IBasePagePartialController itself, and generic
            // classes, so only non-generic classes remain.
            var types = FindAllInterfaceTypes<IBasePagePartialController>().Where(t => !t.IsGenericType && t.IsClass);
            foreach (var customType in types)
            {
                // The content type is the first generic argument of the nearest generic base class.
                var genericBase = customType.BaseType;
                while (genericBase != null && !genericBase.IsGenericType) genericBase = genericBase.BaseType;
                // A class with no generic ancestor is skipped because there is no type argument to
                // register against; for class C : B<P>, the loop stops at B<P> and P becomes the
                // content type.
                if (genericBase == null) continue;
                var baseType = genericBase.GetGenericArguments().First();
                var customTemplate = new TemplateModel()
                {
                    Name = customType.Name,
                    TemplateType = customType,
                    TemplateTypeCategory = TemplateTypeCategories.MvcPartialView,
                };
                // With inherit set to false, only an attribute declared on the class itself is
                // read, not one on a base class.
                var attrib = customType.GetCustomAttributes(typeof(TemplateDescriptorAttribute), false)
                    .OfType<TemplateDescriptorAttribute>()
                    .FirstOrDefault();
                if (attrib != null)
                {
                    customTemplate.Tags = attrib.Tags;
                    customTemplate.AvailableWithoutTag = attrib.AvailableWithoutTag;
                    customTemplate.Default = attrib.Default;
                }
                templateModelRepository.RegisterTemplate(baseType, new[] { customTemplate });
            }
        }

        static IEnumerable<Type> FindAllInterfaceTypes<T>()
        {
            var interfaceType = typeof(T);
            // GetAssemblies is snapshotted by ToList, but the type scan runs lazily when
            // Initialize enumerates the result; IsAssignableFrom also matches any interface that
            // extends T.
            var types = AppDomain.CurrentDomain.GetAssemblies()
                                 .ToList()
                                 .SelectMany(s => s.GetTypes())
                                 .Where(interfaceType.IsAssignableFrom);
            return types;
        }

        public void Preload(string[] parameters)
        {
        }

        public void Uninitialize(InitializationEngine context)
        {
        }

        /// <summary>
        /// Adds nothing here; templates are registered in Initialize instead.
        /// </summary>
        public void Register(TemplateModelCollection viewTemplateModelRegistrator)
        {
        }
    }
}
