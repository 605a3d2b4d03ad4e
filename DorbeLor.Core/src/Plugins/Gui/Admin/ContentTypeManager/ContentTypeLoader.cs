/*
 * Builds the content type and property snapshot shown by the admin tool, and deletes the property
 * definitions the admin picks there. LoadPageTypes walks every registered content type, page or
 * not. For each one it records all property definitions and whether each is still matched by a
 * code model. RemoveProperties takes the same info shape, filled only with selected property ids,
 * and deletes those definitions from the repository.
 */
using System;
using System.Collections.Generic;
using DorbeLor.Core.Plugins.Gui.Admin.ContentTypeManager.Model;
using DorbeLor.Plugins.ContentTypeManager.Model;
using EPiServer.DataAbstraction;
using EPiServer.ServiceLocation;

namespace DorbeLor.Core.Plugins.Gui.Admin.ContentTypeManager
{
    public static class ContentTypeLoader
    {
        public static List<ContentTypeInfo> LoadPageTypes()
        {
            var contentTypeInfos = new List<ContentTypeInfo>();

            var contentTypeRepository = ServiceLocator.Current.GetInstance<IContentTypeRepository>();            
            var contentTypes = contentTypeRepository.List();           
            var contentTypeModelRepository = ServiceLocator.Current.GetInstance<ContentTypeModelRepository>();
            // Every content type is included here; filtering down to unmapped properties is left
            // to the caller.
            foreach (ContentType contentType in contentTypes)
            {
                    var info = new ContentTypeInfo
                    {
                        ContentTypeName = contentType.Name,
                        ContentTypeDisplayName = contentType.DisplayName,
                        ContentTypeGuid = contentType.GUID,
                        IsPageType = contentType is PageType,
                        IsBlockType = contentType is BlockType
                    };
                    
                    foreach (var contentProperty in contentType.PropertyDefinitions)
                    {
                        var propertyInfo = new ContentPropertyInfo
                            {
                                PropertyDefinitionId = contentProperty.ID, 
                                EditCaption = contentProperty.EditCaption,
                                PropertyName = contentProperty.Name,
                                TypeName = contentProperty.Type.Name,
                                ExistsOnModel = !IsMissingModelProperty(contentProperty,contentTypeModelRepository)
                            };
                        info.ContentProperties.Add(propertyInfo);

                    }

                    contentTypeInfos.Add(info);
                
            }
            return contentTypeInfos;
        }

        /// <summary>
        /// Returns true only for a definition flagged as coming from a model for which the model
        /// repository returns no property model. Example: a code property that was removed keeps
        /// its definition flagged ExistsOnModel, the lookup returns null, and the result is true. A
        /// null definition, or one defined only through the admin UI, gives false.
        /// </summary>
        private static bool IsMissingModelProperty(PropertyDefinition propertyDefinition,ContentTypeModelRepository repository)
        {
            if (propertyDefinition == null)
            {
                return false;
            }
            
            if (!propertyDefinition.ExistsOnModel)
            {
                return false;
            }

            var model = repository.GetPropertyModel(propertyDefinition.ContentTypeID, propertyDefinition);

            return model == null;
        }

        public static void RemoveProperties(List<ContentTypeInfo> selectedProperties)
        {
            var contentTypeRepository = ServiceLocator.Current.GetInstance<IContentTypeRepository>();
            var propertyDefinitionRepository = ServiceLocator.Current.GetInstance<IPropertyDefinitionRepository>();

            foreach (var contentTypeInfo in selectedProperties)
            {
                // A content type that can no longer be loaded by its GUID is skipped along with
                // all of its selected properties.
                ContentType contentType = contentTypeRepository.Load(contentTypeInfo.ContentTypeGuid);
                if (contentType != null)
                {
                    foreach (var contentPropertyInfo in contentTypeInfo.ContentProperties)
                    {
                        var propertyDefinition = propertyDefinitionRepository.Load(contentPropertyInfo.PropertyDefinitionId);
                        // A definition already deleted since the list was shown is skipped instead
                        // of failing the whole removal.
                        if (propertyDefinition != null)
                        {
                            propertyDefinitionRepository.Delete(propertyDefinition);
                        }

                    }

                }
            }

        }


    }
}
