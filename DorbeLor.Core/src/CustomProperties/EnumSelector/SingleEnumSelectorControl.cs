/*
 * Edit control that shows an enum-backed property as a drop-down of the members not marked
 * Removed, in Order, with Hidden ones disabled and tagged. CreateEditControls fills and preselects
 * the list, and ApplyEditChanges later writes the chosen member's name back to the property value.
 */
using System.Web.UI.WebControls;
using EPiServer.Core;
using EPiServer.Security;
using EPiServer.Web.PropertyControls;

namespace DorbeLor.Core.CustomProperties.EnumSelector
{
    public class SingleEnumSelectorControl<T> : PropertyDropDownListControl where T : struct
    {
        DropDownList _DropDown;

        public SingleEnumSelectorControl()
            : base()
        {
            _DropDown = new DropDownList();
        }

        public PropertyEnumSelectorBase<T> PropertyEnumSelectorBase
        {
            get
            {
                return this.PropertyData as PropertyEnumSelectorBase<T>;
            }
        }

        public override void CreateEditControls()
        {
            var options = EnumHelper.GetEnumCollectionFromEnum<T>(true);

            foreach (var option in options)
            {
                AddListItem(option);
            }

            SetSelectedValue();

            this.ApplyControlAttributes(_DropDown);
            this.EditControl = _DropDown;
            Controls.Add(EditControl);
        }

        public override void ApplyEditChanges()
        {
            if (_DropDown != null)
            {
                // The string goes through the Value setter, which for PropertyEnumSelectorBase
                // parses it into a SelectedEnumCollection.
                this.PropertyData.Value = _DropDown.SelectedValue;
            }
        }

        private void AddListItem(SelectedEnum<T> option)
        {
            var listItem = new ListItem(option.Value.ToString(), option.Value.ToString());

            if (option.Attributes != null)
            {
                if (!string.IsNullOrWhiteSpace(option.Attributes.DisplayName))
                    listItem.Text = option.Attributes.DisplayName;
            }

            // Hidden members stay listed but disabled, so editors cannot pick them anew.
            if (option.Attributes != null && option.Attributes.Hidden)
            {
                listItem.Enabled = false;
                listItem.Text += " (Hidden)";
            }

            _DropDown.Items.Add(listItem);
        }

        private void SetSelectedValue()
        {
            if (this.PropertyData != null && this.PropertyData.Value != null)
            {
                var value = this.PropertyData.Value.ToString();
                var itemToSelect = _DropDown.Items.FindByValue(value);
                if (itemToSelect != null)
                {
                    _DropDown.SelectedValue = value;
                    // Re-enabling the stored item lets a Hidden member that is already chosen stay
                    // selected and shown instead of disabled.
                    itemToSelect.Enabled = true;
                }
            }
        }

    }
}
