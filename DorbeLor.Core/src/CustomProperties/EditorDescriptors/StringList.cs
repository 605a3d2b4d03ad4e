using System.Collections.Generic;
using EPiServer.Shell.ObjectEditing;
using EPiServer.Shell.ObjectEditing.EditorDescriptors;

namespace DorbeLor.Core.CustomProperties.EditorDescriptors
{
    /// <summary>
    /// Allows for displaying editor to display editable string list.
    /// </summary>
    [EditorDescriptorRegistration(TargetType = typeof(string[]), UIHint = "StringList")]
    public class StringList : EditorDescriptor
    {
        /// <summary>
        /// Modifies the metadata.
        /// </summary>
        /// <param name="metadata">The metadata.</param>
        /// <param name="attributes">The attributes.</param>
        public override void ModifyMetadata(ExtendedMetadata metadata, IEnumerable<System.Attribute> attributes)
        {
            // Must be set before base.ModifyMetadata so the client editor class reaches the
            // metadata.
            ClientEditingClass = "dorbelor.editors.StringList";
            base.ModifyMetadata(metadata, attributes);
        }
    }
}
