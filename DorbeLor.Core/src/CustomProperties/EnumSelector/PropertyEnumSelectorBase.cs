using System;
using System.Linq;
using System.Web.UI.WebControls;
using EPiServer.Core;

namespace DorbeLor.Core.CustomProperties.EnumSelector
{
    /// <summary>
    /// A data type for enum selection for the EPiServer
    /// </summary>
    [Serializable()]
    public class PropertyEnumSelectorBase<T> : PropertyLongString where T : struct
    {
        /// <summary>
        /// Kept non-null: both constructors and SetDefaultValue replace null with an empty
        /// collection.
        /// </summary>
        private SelectedEnumCollection<T> _selectedEnums;

        public PropertyEnumSelectorBase()
            : this(new SelectedEnumCollection<T>())
            {}

        public PropertyEnumSelectorBase(SelectedEnumCollection<T> _selectedEnums)
        {
            this._selectedEnums = _selectedEnums;
            // A null argument becomes an empty collection, so later calls on _selectedEnums do not
            // need null checks.
            if (this._selectedEnums == null) this._selectedEnums = new SelectedEnumCollection<T>();
        }

        public SelectedEnumCollection<T> SelectedEnums
        {
            get { return _selectedEnums; }
            set
            {
                // Throws on a read-only instance before any change is made.
                ThrowIfReadOnly();

                // Null or empty input clears the property rather than storing an empty collection.
                if (value == null || !value.Any())
                    this.Clear();
                else
                {
                    _selectedEnums = value;
                    Modified();
                }
            }
        }

        /// <summary>
        /// Converts the specified string value to an <see cref="T:EPiServer.Core.PropertyData"/> object of the same type.
        /// </summary>
        /// <param name="value">The string value to convert.</param>
        /// <returns>
        /// The string value converted to an <see cref="T:EPiServer.Core.PropertyData"/> object.
        /// </returns>
        public override PropertyData ParseToObject(string value)
        {
            // Null-like strings give an empty collection, which the constructor keeps as an empty,
            // null-reporting property.
            return new PropertyEnumSelectorBase<T>(ParseSelectedEnumCollection(value));
        }

        /// <summary>
        /// Converts the specified string value and assigns the result to this object.
        /// </summary>
        /// <param name="value">The value.</param>
        public override void ParseToSelf(string value)
        {
            // Goes through the Value setter, so the read-only check and modified tracking apply.
            this.Value = ParseSelectedEnumCollection(value);       
        }

        private SelectedEnumCollection<T> ParseSelectedEnumCollection(string value)
        {
            if (PropertyData.QualifyAsNullString(value))
                return new SelectedEnumCollection<T>();
            else
                return SelectedEnumCollection<T>.Parse(value);
        }

        /// <summary>
        /// Sets the default value for this property
        /// </summary>
        protected override void SetDefaultValue()
        {
            this.ThrowIfReadOnly();
            this._selectedEnums = new SelectedEnumCollection<T>();
        }

        /// <summary>
        /// Creates a clone of the object.
        /// </summary>
        /// <returns>
        /// A clone of the object.
        /// </returns>
        public override PropertyData CreateWritableClone()
        {
            PropertyEnumSelectorBase<T> t = (PropertyEnumSelectorBase<T>)base.CreateWritableClone();
            // The collection is cloned too, so the writable copy does not share it with this
            // read-only instance.
            t._selectedEnums = this._selectedEnums.CreateWritableClone();
            return t;
        }

        /// <summary>
        /// Returns a copy of the object
        /// </summary>
        /// <returns></returns>
        public override PropertyData Copy()
        {
            PropertyEnumSelectorBase<T> t = (PropertyEnumSelectorBase<T>)base.Copy();
            // The collection is copied as well so changes to the copy do not reach this instance.
            t._selectedEnums = this._selectedEnums.Copy();
            return t;
        }

        /// <summary>
        /// Saves the data in this property data object to the external data source.
        /// </summary>
        /// <param name="properties">The property data collection this <see cref="T:EPiServer.Core.PropertyData"/>
        /// instance belongs to. This might not be the same collection that was used to populate it.</param>
        /// <returns>
        /// Value to be saved to the repository. Returns the internal representation; see <see cref="P:EPiServer.Core.PropertyData.Value"/>
        /// </returns>
        public override object SaveData(PropertyDataCollection properties)
        {
            // Stored as the collection's string form, the same text that
            // ParseSelectedEnumCollection reads back.
            return _selectedEnums.ToString();
        }

        /// <summary>
        /// Gets a control capable of rendering this property as html.
        /// </summary>
        /// <returns>A <see cref="T:EPiServer.Core.IPropertyControl"/>.</returns>
        public override IPropertyControl CreatePropertyControl()
        {
            // Single select by default; PropertyMultiEnumSelectorBase overrides this with the
            // checkbox control.
            return new SingleEnumSelectorControl<T>();
        }

        public override object Value
        {
	        get
	        {
                // An empty collection reads as null, so callers never get an empty collection back
                // through Value.
                if (IsNull) return null;
		        return _selectedEnums;
	        }
	        set
	        {
                this.SetPropertyValue(value, () =>
                {
                    // Only a SelectedEnumCollection of the same T or a string is accepted; any
                    // other type throws an ArgumentException.
                    if (value is SelectedEnumCollection<T>)
                    {
                        this.SelectedEnums = (SelectedEnumCollection<T>)value;
                    }
                    else if (value is string)
                    {
                        this.ParseToSelf((string)value);
                    }
                    else
                    {
                        throw new ArgumentException("Passed object must be of type SelectedEnums or a string that can be de-serialized to a SelectedEnums object.");
                    }
                });
	        }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is null.
        /// </summary>
        public override bool IsNull
        { 
            get 
            { 
                // Null and empty are treated alike: both report IsNull.
                return (_selectedEnums == null || _selectedEnums.Count() == 0); 
            }
        }

        public override bool IsModified
        {
            get
            {
                // Also counts changes made inside the collection, not only reassignments of this
                // property.
                return base.IsModified || _selectedEnums.IsModified;
            }
            set
            {
                this.ThrowIfReadOnly();

                // Resetting the flag clears it on the collection and on the base, so neither
                // reports a change afterwards.
                _selectedEnums.IsModified = value; 
                base.IsModified = value;
            }
        }

        /// <summary>
        /// Gets the type of the property value.
        /// </summary>
        /// <value></value>
        /// <returns>The type of the property value.</returns>
        public override Type PropertyValueType
        {
            // Reports string as the value type because the stored form is the collection's string
            // text.
            get { return typeof(string); } 
        }

        /// <summary>
        /// Gets the numeration value associated with the property value type.
        /// </summary>
        /// <value></value>
        /// <returns>The numeration value associated with the property value type.</returns>
        public override PropertyDataType Type
        {
            // Stored as LongString, matching the PropertyLongString base.
            get { return PropertyDataType.LongString; } 
        }
    }
}
