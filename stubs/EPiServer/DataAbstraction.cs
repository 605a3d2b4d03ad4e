// A stand-in for EPiServer CMS (the host): content types built from the site's model classes, property definitions, versions and templates.
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Reflection;
using EPiServer.Core;
using EPiServer.Framework.Web;

namespace EPiServer.DataAbstraction
{
    public enum VersionStatus
    {
        CheckedOut,
        Published,
        PreviouslyPublished
    }

    public class ContentType
    {
        public ContentType()
        {
            PropertyDefinitions = new List<PropertyDefinition>();
        }

        public int ID { get; set; }
        public string Name { get; set; }
        public string DisplayName { get; set; }
        public Guid GUID { get; set; }

        /// <summary>The model class the type was built from.</summary>
        public Type ModelType { get; set; }
        public List<PropertyDefinition> PropertyDefinitions { get; private set; }
    }

    public class PageType : ContentType
    {
    }

    public class BlockType : ContentType
    {
    }

    public class PropertyDefinition
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public string EditCaption { get; set; }
        public Type Type { get; set; }

        /// <summary>True when the definition was made from a model property (it may since have been removed from the model).</summary>
        public bool ExistsOnModel { get; set; }
        public int ContentTypeID { get; set; }
    }

    public interface IContentTypeRepository
    {
        IEnumerable<ContentType> List();
        ContentType Load(Guid guid);
    }

    public interface IPropertyDefinitionRepository
    {
        PropertyDefinition Load(int id);
        void Delete(PropertyDefinition propertyDefinition);
    }

    /// <summary>Holds every content type; page and block types are registered from their model classes.</summary>
    public class PageTypeRepository : IContentTypeRepository, IPropertyDefinitionRepository
    {
        private readonly List<ContentType> _contentTypes = new List<ContentType>();
        private int _lastPropertyId;

        /// <summary>Builds the content type of a PageData or BlockData class, with a definition for each of its properties.</summary>
        public ContentType Register(Type modelType)
        {
            // Any class is registered here, with no ContentType attribute required, unlike
            // EPiServer's scanning of model classes.
            ContentType contentType = typeof(BlockData).IsAssignableFrom(modelType) ? (ContentType)new BlockType() : new PageType();
            contentType.ID = _contentTypes.Count + 1;
            contentType.Name = modelType.Name;
            contentType.DisplayName = modelType.Name;
            // A new GUID is drawn on every registration here, unlike EPiServer, which uses the
            // GUID given in the model's ContentType attribute.
            contentType.GUID = Guid.NewGuid();
            contentType.ModelType = modelType;
            Type baseType = contentType is BlockType ? typeof(BlockData) : typeof(PageData);
            foreach (PropertyInfo property in modelType.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                                                      .Where(p => !p.DeclaringType.IsAssignableFrom(baseType) && p.GetGetMethod().IsVirtual))
            {
                var display = property.GetCustomAttributes(typeof(DisplayAttribute), true).OfType<DisplayAttribute>().FirstOrDefault();
                Save(contentType, new PropertyDefinition
                {
                    Name = property.Name,
                    EditCaption = display != null && display.Name != null ? display.Name : property.Name,
                    Type = property.PropertyType,
                    ExistsOnModel = true
                });
            }
            _contentTypes.Add(contentType);
            return contentType;
        }

        /// <summary>Adds a property definition to the content type and gives it an ID.</summary>
        public void Save(ContentType contentType, PropertyDefinition propertyDefinition)
        {
            propertyDefinition.ID = ++_lastPropertyId;
            propertyDefinition.ContentTypeID = contentType.ID;
            contentType.PropertyDefinitions.Add(propertyDefinition);
        }

        public PageType Load(Type modelType)
        {
            return _contentTypes.OfType<PageType>().FirstOrDefault(t => t.ModelType == modelType);
        }

        public IEnumerable<ContentType> List()
        {
            return _contentTypes.ToList();
        }

        public ContentType Load(Guid guid)
        {
            return _contentTypes.FirstOrDefault(t => t.GUID == guid);
        }

        internal ContentType Load(int id)
        {
            return _contentTypes.FirstOrDefault(t => t.ID == id);
        }

        PropertyDefinition IPropertyDefinitionRepository.Load(int id)
        {
            return _contentTypes.SelectMany(t => t.PropertyDefinitions).FirstOrDefault(p => p.ID == id);
        }

        public void Delete(PropertyDefinition propertyDefinition)
        {
            foreach (ContentType contentType in _contentTypes)
                contentType.PropertyDefinitions.Remove(propertyDefinition);
        }
    }

    public class ContentTypeModelRepository
    {
        /// <summary>The model class's property behind the definition, or null when the model no longer has it.</summary>
        public object GetPropertyModel(int contentTypeId, PropertyDefinition propertyDefinition)
        {
            var contentTypes = ServiceLocation.ServiceLocator.Current.GetInstance<PageTypeRepository>();
            ContentType contentType = contentTypes.Load(contentTypeId);
            return contentType == null ? null : contentType.ModelType.GetProperty(propertyDefinition.Name, BindingFlags.Public | BindingFlags.Instance);
        }
    }

    public class PageVersion
    {
        public VersionStatus Status { get; private set; }
        public PageReference ID { get; private set; }

        /// <summary>The versions of the page in every language, newest first.</summary>
        public static IEnumerable<PageVersion> List(PageReference pageLink)
        {
            return DataFactory.Instance.ListVersions(pageLink)
                              .Select(v => new PageVersion { Status = v.Status, ID = v.PageLink })
                              .ToList();
        }
    }

    public class TemplateModelRepository
    {
        private readonly Dictionary<Type, List<TemplateModel>> _templates = new Dictionary<Type, List<TemplateModel>>();

        public void RegisterTemplate(Type contentType, IEnumerable<TemplateModel> templates)
        {
            List<TemplateModel> list;
            if (!_templates.TryGetValue(contentType, out list))
                _templates[contentType] = list = new List<TemplateModel>();
            list.AddRange(templates);
        }

        /// <summary>The templates registered for the type, its base types and its interfaces, nearest first.</summary>
        internal IEnumerable<TemplateModel> List(Type contentType)
        {
            var types = new List<Type>();
            for (Type type = contentType; type != null; type = type.BaseType) types.Add(type);
            types.AddRange(contentType.GetInterfaces());
            return types.Where(_templates.ContainsKey).SelectMany(t => _templates[t]).ToList();
        }
    }
}

namespace EPiServer.Framework.Web
{
    [Flags]
    public enum TemplateTypeCategories
    {
        MvcController = 1,
        MvcPartialView = 2,
        MvcPartialController = 4,
        MvcPartial = MvcPartialView | MvcPartialController
    }

    public class TemplateModel
    {
        public string Name { get; set; }
        public Type TemplateType { get; set; }
        public TemplateTypeCategories TemplateTypeCategory { get; set; }
        public string[] Tags { get; set; }
        public bool AvailableWithoutTag { get; set; }
        public bool Default { get; set; }
    }
}

namespace EPiServer.Framework.DataAnnotations
{
    [AttributeUsage(AttributeTargets.Class)]
    public class TemplateDescriptorAttribute : Attribute
    {
        public string[] Tags { get; set; }
        public bool AvailableWithoutTag { get; set; }
        public bool Default { get; set; }
    }
}

namespace EPiServer.Web.Mvc
{
    public class ActionControllerBase : System.Web.Mvc.Controller
    {
    }

    /// <summary>
    /// T has no PageData constraint here, unlike EPiServer's PageController&lt;T&gt;, which
    /// requires one.
    /// </summary>
    public class PageController<T> : ActionControllerBase, IRenderTemplate<T>
    {
    }

    public class TemplateModelCollection
    {
    }

    public interface IViewTemplateModelRegistrator
    {
        void Register(TemplateModelCollection viewTemplateModelRegistrator);
    }
}

namespace EPiServer.DataAnnotations
{
    /// <summary>The preview image of a content type.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class ImageUrlAttribute : Attribute
    {
        public ImageUrlAttribute(string path)
        {
            Path = path;
        }

        public string Path { get; private set; }
    }

    /// <summary>The property type that stores a model property.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class BackingTypeAttribute : Attribute
    {
        public BackingTypeAttribute(Type backingType)
        {
            BackingType = backingType;
        }

        public Type BackingType { get; private set; }
    }
}
//eof
