/*
 * Every CategoryList property is moved to the Categories tab in edit view, and is also hidden from
 * editing when the CategoryPropertyHidden setting is on; that setting defaults to false.
 */
using System.Collections.Generic;
using System.Web.Mvc;
using DorbeLor.Core.Base;
using EPiServer.Core;
using EPiServer.Shell.ObjectEditing;
using EPiServer.Shell.ObjectEditing.EditorDescriptors;

namespace DorbeLor.Core.CustomProperties.EditorDescriptors
{
    /// <summary>
    /// This class is used to change the Categories UI property Label + Group + Hide Property
    /// </summary>
    [EditorDescriptorRegistration(TargetType = typeof (CategoryList))]
    public class CategoryProperty : EditorDescriptor
    {
        public override void ModifyMetadata(ExtendedMetadata metadata, IEnumerable<System.Attribute> attributes)
        {
            ModelMetadata modelMetadata = metadata;
            metadata.GroupName = BaseTabNames.Categories;

            // The setting is a static field read from configuration once, so its value is fixed
            // for the life of the app domain.
            if (Configuration.Core.EditorDescriptors.CategoryPropertyHidden)
            {
                modelMetadata.ShowForEdit = false;
            }
        }
    }
}
