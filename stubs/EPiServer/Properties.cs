// A stand-in for EPiServer CMS (the host): property values and their Web Forms edit controls.
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using EPiServer.Core;

namespace EPiServer.Core
{
    public enum PropertyDataType
    {
        LongString,
        PageType
    }

    public class PropertyDataCollection
    {
    }

    public abstract class PropertyData
    {
        private object _value;
        private bool _isModified;
        private bool _isReadOnly;

        public virtual object Value
        {
            get { return _value; }
            set { SetPropertyValue(value, () => { _value = value; Modified(); }); }
        }

        public virtual bool IsNull
        {
            get { return _value == null; }
        }

        public virtual bool IsModified
        {
            get { return _isModified; }
            set { _isModified = value; }
        }

        public bool IsReadOnly
        {
            get { return _isReadOnly; }
        }

        public void MakeReadOnly()
        {
            _isReadOnly = true;
        }

        public virtual Type PropertyValueType
        {
            get { return typeof(object); }
        }

        public virtual PropertyDataType Type
        {
            get { return PropertyDataType.LongString; }
        }

        public virtual PropertyData ParseToObject(string value)
        {
            var property = (PropertyData)Activator.CreateInstance(GetType());
            property.ParseToSelf(value);
            return property;
        }

        public virtual void ParseToSelf(string value)
        {
            Value = value;
        }

        protected virtual void SetDefaultValue()
        {
            _value = null;
        }

        public virtual PropertyData CreateWritableClone()
        {
            var clone = (PropertyData)MemberwiseClone();
            clone._isReadOnly = false;
            return clone;
        }

        public virtual PropertyData Copy()
        {
            return (PropertyData)MemberwiseClone();
        }

        public virtual object SaveData(PropertyDataCollection properties)
        {
            return Value;
        }

        public virtual IPropertyControl CreatePropertyControl()
        {
            return null;
        }

        protected void ThrowIfReadOnly()
        {
            if (_isReadOnly)
                throw new NotSupportedException("The property is read-only.");
        }

        protected void Clear()
        {
            ThrowIfReadOnly();
            SetDefaultValue();
            Modified();
        }

        protected void Modified()
        {
            _isModified = true;
        }

        protected void SetPropertyValue(object value, Action setValue)
        {
            ThrowIfReadOnly();
            if (value == null)
                Clear();
            else
                setValue();
        }

        public static bool QualifyAsNullString(string value)
        {
            return string.IsNullOrEmpty(value);
        }
    }

    public class PropertyLongString : PropertyData
    {
        public string LongString
        {
            get { return base.Value as string; }
        }

        public override Type PropertyValueType
        {
            get { return typeof(string); }
        }
    }
}

namespace EPiServer.Web.PropertyControls
{
    /// <summary>The edit control of a property: the host sets PropertyData, calls CreateEditControls to build it and ApplyEditChanges on save.</summary>
    public class PropertyStringControl : Control, IPropertyControl
    {
        public PropertyData PropertyData { get; set; }

        /// <summary>
        /// Empty in this stub, so no edit control is built; EPiServer's PropertyStringControl
        /// creates a TextBox here and adds it to its controls.
        /// </summary>
        public virtual void CreateEditControls()
        {
        }

        /// <summary>
        /// Writes nothing back in this stub; EPiServer's version sets the property value from the
        /// text box.
        /// </summary>
        public virtual void ApplyEditChanges()
        {
        }

        /// <summary>Gives the edit control an ID under this control and the read-only state of the property.</summary>
        public void ApplyControlAttributes(WebControl control)
        {
            control.ID = ID + "_edit";
            control.Enabled = PropertyData == null || !PropertyData.IsReadOnly;
        }
    }

    public class PropertyDropDownListControl : PropertyStringControl
    {
        public Control EditControl { get; set; }
    }
}
//eof
