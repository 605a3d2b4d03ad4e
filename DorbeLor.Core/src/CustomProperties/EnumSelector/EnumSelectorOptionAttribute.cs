using System;

namespace DorbeLor.Core.CustomProperties.EnumSelector
{
    /// <summary>
    /// Put on enum members to control how they appear in the selectors; members without it use
    /// their own name and sort last.
    /// </summary>
    public class EnumSelectorOptionAttribute : Attribute
    {
        /// <summary>
        /// This is the value displayed in the select box. Leave empty to use the Enums name.
        /// </summary>
        public string DisplayName { get; set; }

        /// <summary>
        /// Set the order of the items in the select box. Leave to sort aphabetically.
        /// </summary>
        public int Order { get; set; }

        /// <summary>
        /// Set to true to remove this option from the selector. If editors have selected this option they will see it deselected
        /// all subsequants saves.
        /// </summary>
        public bool Removed { get; set; }

        /// <summary>
        /// Specify that this option should not be able to be selected by editors. Editor already has this selected before will see
        /// option selected on all subsequent saves but will not be able to change the seletion.
        /// </summary>
        public bool Hidden { get; set; }

        /// <summary>
        /// Specifies that this option has been selected for the selector be default. This option can be changed by the editor.
        /// If the other option is set for a select box without a default all editors should have a default specified but they can
        /// but this options back in.
        /// </summary>
        public bool IsDefault { get; set; }
    }
}
