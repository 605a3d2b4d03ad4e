/*
 * Declares a generic string-list property for value-type parameters that inherits all storage and
 * value handling from PropertyStringList and adds a private collection of selected enum entries.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Web.UI;
using EPiServer.Core;
using EPiServer.DataAbstraction;
using EPiServer.Data;
using DorbeLor.Core.CustomProperties.EnumSelector;

namespace DorbeLor.Core.CustomProperties.EditorDescriptors {
    /// <summary>
    /// A generic property for representing an EnumSelector
    /// </summary>
    [Serializable]
    public class PropertyEnumSelectorBase<T> : PropertyStringList where T : struct {
        private SelectedEnumCollection<T> _selectedEnums;

        public PropertyEnumSelectorBase() : base() { }
    }
}
