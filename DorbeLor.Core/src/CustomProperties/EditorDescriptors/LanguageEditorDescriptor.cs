using System.Collections.Generic;
using DorbeLor.Core.CustomProperties.EnumSelector;
using EPiServer.Shell.ObjectEditing;
using EPiServer.Shell.ObjectEditing.EditorDescriptors;

namespace DorbeLor.Core.CustomProperties.EditorDescriptors
{
    /// <summary>
    /// Editor descriptor to show list of items as a Single Select
    /// Example: PropertySingleLanguageSelector TestNumber {get; set; }
    /// </summary>
    [EditorDescriptorRegistration(TargetType = typeof(string), UIHint = "Language")]
    public class LanguageEditorDescriptor : EditorDescriptor
    {
        /// <summary>
        /// Both values must be assigned before base.ModifyMetadata, which applies them to the
        /// metadata.
        /// </summary>
        public override void ModifyMetadata(ExtendedMetadata metadata, IEnumerable<System.Attribute> attributes)
        {
            SelectionFactoryType = typeof(LanguageSelectionFactory);
            ClientEditingClass = "epi.cms.contentediting.editors.SelectionEditor";
            base.ModifyMetadata(metadata, attributes);
        }
    }

    /// <summary>
    /// Editor descriptor to show list of items as a MultiSelect
    /// Example: PropertyMultiLanguageSelector TestText {get; set; }
    /// </summary>
    [EditorDescriptorRegistration(TargetType = typeof(string), UIHint = "LanguageMulti")]
    public class LanguageEditorMultiDescriptor : EditorDescriptor
    {
        /// <summary>
        /// Same option list as the single selector, shown as checkboxes, so several codes can be
        /// stored.
        /// </summary>
        public override void ModifyMetadata(ExtendedMetadata metadata, IEnumerable<System.Attribute> attributes)
        {
            SelectionFactoryType = typeof(LanguageSelectionFactory);
            ClientEditingClass = "epi.cms.contentediting.editors.CheckBoxListEditor";
            base.ModifyMetadata(metadata, attributes);
        }
    }

    /// <summary>
    ///Selection factory to convert Enum with attributes to a select item.
    /// </summary>
    public class LanguageSelectionFactory : ISelectionFactory
    {
        /// <summary>
        /// Convert Enum with attributes to a select item.
        /// </summary>
        public IEnumerable<ISelectItem> GetSelections(ExtendedMetadata metadata)
        {
            // Fixed list: stored values are the two-letter codes and editors see the names, so
            // changing a Value orphans data already saved with the old code.
            return new List<SelectItem>()
            {
                new SelectItem() {Value = "EN", Text = "English"},
                new SelectItem() {Value = "SW", Text = "Swahili"},
                new SelectItem() {Value = "PF", Text = "French Polynesia"},
            };

        }
    }
}
