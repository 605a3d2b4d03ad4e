using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DorbeLor.Core.CustomProperties.EnumSelector;
using EPiServer.DataAnnotations;
using EPiServer.Shell.ObjectEditing;
using EPiServer.Shell.ObjectEditing.EditorDescriptors;

namespace DorbeLor.Core.CustomProperties.EditorDescriptors
{
    /// <summary>
    /// Editor descriptor to show list of items as a Single Select
    /// Example: PropertySingleEnumSelector<ExampleEnum> TestNumber {get; set; }
    /// </summary>
    [EditorDescriptorRegistration(TargetType = typeof(string), UIHint = "Enum")]
    public class EnumEditorDescriptor : EditorDescriptor
    {
        public override void ModifyMetadata(ExtendedMetadata metadata, IEnumerable<System.Attribute> attributes)
        {
            // Both values must be set before base.ModifyMetadata, which copies them onto the
            // metadata; setting them afterwards would have no effect.
            SelectionFactoryType = typeof (EnumSelectionFactory);
            ClientEditingClass = "epi.cms.contentediting.editors.SelectionEditor";
            base.ModifyMetadata(metadata, attributes);
        }
    }

    /// <summary>
    /// Editor descriptor to show list of items as a MultiSelect
    /// Example: PropertyMultiEnumSelector<ExampleEnum> TestText {get; set; }
    /// </summary>
    [EditorDescriptorRegistration(TargetType = typeof(string), UIHint = "EnumMulti")]
    public class EnumMultiEditorDescriptor : EditorDescriptor
    {
        public override void ModifyMetadata(ExtendedMetadata metadata, IEnumerable<System.Attribute> attributes)
        {
            SelectionFactoryType = typeof (EnumSelectionFactory);
            ClientEditingClass = "epi.cms.contentediting.editors.CheckBoxListEditor";
            base.ModifyMetadata(metadata, attributes);
        }
    }

    /// <summary>
    ///Selection factory to convert Enum with attributes to a select item.
    /// </summary>
    public class EnumSelectionFactory : ISelectionFactory
    {
        /// <summary>
        /// Convert Enum with attributes to a select item.
        /// </summary>
        public IEnumerable<ISelectItem> GetSelections(ExtendedMetadata metadata)
        {
            // The list comes from the enum of the property's backing type, such as
            // PropertyEnumSelectorBase<ExampleEnum>, and removed members are already filtered out here.
            var options = (IEnumerable)typeof(EnumHelper).GetMethod("GetEnumCollectionFromEnum")
                .MakeGenericMethod(GetEnumType(metadata)).Invoke(null, new object[] { true });
            var list = new List<SelectItem>();
            foreach (dynamic option in options)
            {
                var item = new SelectItem {Value = option.Value.ToString(), Text = option.Value.ToString()};

                if (option.Attributes != null)
                {
                    // Hidden members are left out entirely here, unlike the Web Forms controls,
                    // which keep hidden members as disabled entries.
                    if (option.Attributes.Hidden || option.Attributes.Removed) 
                        continue;

                    // Text falls back to the member name when DisplayName is blank.
                    if (!string.IsNullOrWhiteSpace(option.Attributes.DisplayName))
                        item.Text = option.Attributes.DisplayName;
                }

                list.Add(item);
            }

            return list;
        }

        /// <summary>
        /// The type argument of the PropertyEnumSelectorBase that backs the property; ExampleEnum when
        /// the property names no backing type.
        /// </summary>
        private static System.Type GetEnumType(ExtendedMetadata metadata)
        {
            var property = metadata.ContainerType == null ? null : metadata.ContainerType.GetProperty(metadata.PropertyName);
            var backing = property == null ? null : property.GetCustomAttributes(typeof(BackingTypeAttribute), true).OfType<BackingTypeAttribute>().FirstOrDefault();
            var type = backing == null ? null : backing.BackingType;
            while (type != null && !(type.IsGenericType && type.GetGenericTypeDefinition() == typeof(EnumSelector.PropertyEnumSelectorBase<>)))
                type = type.BaseType;
            return type == null ? typeof(ExampleEnum) : type.GetGenericArguments()[0];
        }
    }
}
