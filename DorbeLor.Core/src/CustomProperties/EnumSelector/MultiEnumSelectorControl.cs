/*
 * Edit control that shows an enum-backed property as a checkbox list, with one box for each member
 * that isn't Removed, in Order. CreateEditControls ticks the members found in the stored value,
 * and ApplyEditChanges writes the ticked ones back as a parsed SelectedEnumCollection, so the two
 * must run in that order on the same instance. A stored member marked Removed has no box and is
 * dropped on the next save.
 */
using System;
using System.Linq;
using System.Web.UI.WebControls;
using EPiServer.Core;
using EPiServer.Security;
using EPiServer.Web.PropertyControls;
using Newtonsoft.Json.Linq;

namespace DorbeLor.Core.CustomProperties.EnumSelector
{
    public class MultiEnumSelectorControl<T> : PropertyStringControl where T : struct
    {
        CheckBoxList _Checkboxes;

        public MultiEnumSelectorControl()
            : base()
        {
            _Checkboxes = new CheckBoxList();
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

            // A null value becomes an empty string before parsing, and ticks are matched by
            // comparing member names as strings.
            var selectedItems = SelectedEnumCollection<T>.Parse((this.PropertyData.Value ?? string.Empty).ToString());

            foreach (var option in options)
            {
                var isSelected = selectedItems.Any(x => x.Value.ToString() == option.Value.ToString());
                AddListItem(option, isSelected);
            }

            SetSelectedValue();
            this.ApplyControlAttributes(_Checkboxes);

            this.Controls.Add(_Checkboxes);
        }

        public override void ApplyEditChanges()
        {
            if (_Checkboxes != null)
            {
                // Joins the ticked values: Red and Blue give "Red,Blue," and then "Red,Blue" after
                // the trim; nothing ticked gives an empty string.
                var selectedItems = _Checkboxes.Items.Cast<ListItem>().Where(item => item.Selected).Aggregate(string.Empty, (current, item) => current + (item.Value + ","));

                selectedItems = selectedItems.TrimEnd(new[] { ',' });

                this.PropertyData.Value = SelectedEnumCollection<T>.Parse(selectedItems);
            }
        }

        private void AddListItem(SelectedEnum<T> option, bool isSelected)
        {
            var listItem = new ListItem(option.Value.ToString(), option.Value.ToString());

            listItem.Selected = isSelected;

            if (option.Attributes != null)
            {
                if (!string.IsNullOrWhiteSpace(option.Attributes.DisplayName))
                    listItem.Text = option.Attributes.DisplayName;
            }

            // Hidden members stay in the list, disabled and marked " (Hidden)", so a stored hidden
            // member keeps its tick.
            if (option.Attributes != null && option.Attributes.Hidden)
            {
                listItem.Enabled = false;
                listItem.Text += " (Hidden)";
            }

            _Checkboxes.Items.Add(listItem);
        }

        private void SetSelectedValue()
        {
            // Acts only when the whole stored string equals one box value, as with a single stored
            // member; that box is then selected and enabled even if it is Hidden.
            if (this.PropertyData != null && this.PropertyData.Value != null)
            {
                var value = this.PropertyData.Value.ToString();
                var itemToSelect = _Checkboxes.Items.FindByValue(value);
                if (itemToSelect != null)
                {
                    _Checkboxes.SelectedValue = value;
                    itemToSelect.Enabled = true;
                }
            }
        }

    }
}
