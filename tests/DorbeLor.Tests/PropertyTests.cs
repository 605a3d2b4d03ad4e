/*
 * Tests for the custom property types, their editor descriptors and selection factories, the Web
 * Forms edit controls and the JSON converter. The tests set a property's Value and read it back
 * through SaveData and the parsed collections. They also pass an ExtendedMetadata through a
 * descriptor's ModifyMetadata and check the editor class, selection factory, group and visibility
 * it ends up with. Tests that switch a static configuration flag reset it in a finally block.
 */
using System;
using System.Linq;
using System.Web.UI.WebControls;
using DorbeLor.Core.CustomProperties;
using DorbeLor.Core.CustomProperties.EditorDescriptors;
using DorbeLor.Core.CustomProperties.EnumSelector;
using DorbeLor.Example.Models;
using EPiServer.Core;
using EPiServer.DataAnnotations;
using EPiServer.Shell.ObjectEditing;
using Newtonsoft.Json;
using Xunit;
using EnumSelectorProperty = DorbeLor.Core.CustomProperties.EnumSelector.PropertyEnumSelectorBase<DorbeLor.Core.CustomProperties.EditorDescriptors.ExampleEnum>;

namespace DorbeLor.Tests
{
    public class PropertyTests
    {
        /// <summary>
        /// Creates metadata for a property called "Property" on ContentPage with the given model
        /// type. The descriptors under test then change this metadata.
        /// </summary>
        private static ExtendedMetadata Metadata(Type modelType)
        {
            return new ExtendedMetadata(typeof(ContentPage), modelType, "Property");
        }

        /// <summary>
        /// Reads the visible text of each list item, as opposed to its value.
        /// </summary>
        private static string[] Texts(ListItemCollection items)
        {
            return items.Cast<ListItem>().Select(i => i.Text).ToArray();
        }

        [Fact]
        public void StringListStoresLinesAndReadsThemBackWithoutEmptyOnes()
        {
            // The empty middle entry checks how blank lines are treated when saving and when
            // reading.
            var property = new PropertyStringList { Value = new[] { "a", "", "b" } };

            // The stored text keeps the empty line between "a" and "b", while List skips it.
            Assert.Equal("a\n\nb", property.LongString);
            Assert.Equal("a\n\nb", property.SaveData(null));
            Assert.Equal(new[] { "a", "b" }, property.List);
            // A new string list with nothing set has a null Value.
            Assert.Null(new PropertyStringList().Value);
            var metadata = Metadata(typeof(string[]));
            new StringList().ModifyMetadata(metadata, new Attribute[0]);
            Assert.Equal("dorbelor.editors.StringList", metadata.ClientEditingClass);
        }

        [Fact]
        public void EnumSelectorParsesStoresAndClearsItsSelection()
        {
            // A comma-separated string is parsed into selected members in the order given.
            var property = new EnumSelectorProperty { Value = "Two,Four" };

            Assert.Equal(new[] { "Two", "Four" }, property.SelectedEnums.Select(e => e.Value.ToString()));
            Assert.Equal("Two,Four", property.SaveData(null));
            Assert.True(property.IsModified);
            Assert.Equal("Two,Four", ((EnumSelectorProperty)property.ParseToObject("Two,Four")).SaveData(null));
            // Only strings are accepted: an int value throws, even though it could name an enum
            // member.
            Assert.Throws<ArgumentException>(() => { property.Value = 5; });

            // Assigning null clears the selection, and the property then reports IsNull.
            property.Value = null;
            Assert.True(property.IsNull);
            Assert.Null(property.Value);
        }

        [Fact]
        public void ReadOnlySelectionsRefuseChangesUntilAWritableCloneIsMade()
        {
            var property = new EnumSelectorProperty { Value = "Two" };
            var collection = property.SelectedEnums;
            // The collection and the property are made read-only separately. Each must then refuse
            // changes on its own.
            collection.MakeReadOnly();
            property.MakeReadOnly();

            Assert.Throws<NotSupportedException>(() => { collection.Add(new SelectedEnum<ExampleEnum> { Value = ExampleEnum.Five }); });
            Assert.Throws<NotSupportedException>(() => { property.Value = "Five"; });
            // The writable clone can be changed without affecting the original, which still saves
            // "Two".
            var clone = (EnumSelectorProperty)property.CreateWritableClone();
            clone.Value = "Five";
            Assert.Equal("Five", clone.SaveData(null));
            Assert.Equal("Two", property.SaveData(null));
            Assert.False(collection.CreateWritableClone().IsReadOnly);
        }

        [Fact]
        public void EnumOptionsFollowTheirOrderAndLeaveRemovedMembersOut()
        {
            // Passing true leaves out one of the five members and keeps the rest in this order.
            // Passing false returns all five.
            Assert.Equal(new[] { "One", "Two", "Four", "Five" }, EnumHelper.GetEnumCollectionFromEnum<ExampleEnum>(true).Select(e => e.Value.ToString()));
            Assert.Equal(5, EnumHelper.GetEnumCollectionFromEnum<ExampleEnum>(false).Count());
            // A type that is not an enum yields null rather than an empty list.
            Assert.Null(EnumHelper.GetEnumCollectionFromEnum<int>(true));

            var metadata = Metadata(typeof(string));
            new EnumEditorDescriptor().ModifyMetadata(metadata, new Attribute[0]);
            Assert.Equal(typeof(EnumSelectionFactory), metadata.SelectionFactoryType);
            Assert.Equal("epi.cms.contentediting.editors.SelectionEditor", metadata.ClientEditingClass);
            // The multi descriptor switches the same metadata to the checkbox editor.
            new EnumMultiEditorDescriptor().ModifyMetadata(metadata, new Attribute[0]);
            Assert.Equal("epi.cms.contentediting.editors.CheckBoxListEditor", metadata.ClientEditingClass);
            // The selection factory gives only three items. "One" is missing here, although the
            // edit controls below show it.
            Assert.Equal(new[] { "Two-", "Four$", "Five*" }, new EnumSelectionFactory().GetSelections(metadata).Cast<SelectItem>().Select(i => i.Text));
            // The enum type comes from the BackingType attribute on DaysModel.Days, so DayOfWeek
            // members are listed by name in declaration order.
            var days = new EnumSelectionFactory().GetSelections(new ExtendedMetadata(typeof(DaysModel), typeof(string), "Days"));
            Assert.Equal(Enum.GetNames(typeof(DayOfWeek)), days.Cast<SelectItem>().Select(i => i.Value));
        }

        private class DaysModel
        {
            [BackingType(typeof(PropertyMultiEnumSelectorBase<DayOfWeek>))]
            public string Days { get; set; }
        }

        [Fact]
        public void SingleSelectorControlListsMembersAndWritesTheChoiceBack()
        {
            var property = new EnumSelectorProperty { Value = "Four" };
            // PropertyData must be set before CreateEditControls so the controls can read the
            // current selection.
            var control = (SingleEnumSelectorControl<ExampleEnum>)property.CreatePropertyControl();
            control.PropertyData = property;

            control.CreateEditControls();
            var list = (DropDownList)control.EditControl;
            // "One" is listed with "(Hidden)" and disabled, so it can be seen but not picked.
            Assert.Equal(new[] { "One! (Hidden)", "Two-", "Four$", "Five*" }, Texts(list.Items));
            Assert.False(list.Items[0].Enabled);
            Assert.Equal("Four", list.SelectedValue);

            // ApplyEditChanges copies the new choice back into the property.
            list.SelectedValue = "Two";
            control.ApplyEditChanges();
            Assert.Equal("Two", property.SaveData(null));
        }

        [Fact]
        public void MultiSelectorControlTicksTheStoredMembersAndWritesTheTickedBack()
        {
            var property = new PropertyMultiEnumSelectorBase<ExampleEnum> { Value = "One,Two,Five" };
            var control = (MultiEnumSelectorControl<ExampleEnum>)property.CreatePropertyControl();
            control.PropertyData = property;

            control.CreateEditControls();
            // The checkbox list is the control's first child.
            var boxes = (CheckBoxList)control.Controls[0];
            Assert.Equal(new[] { "One! (Hidden)", "Two-", "Four$", "Five*" }, Texts(boxes.Items));
            Assert.False(boxes.Items[0].Enabled);
            Assert.Equal(new[] { "One", "Two", "Five" }, boxes.Items.Cast<ListItem>().Where(i => i.Selected).Select(i => i.Value));

            // Unticking Two and ticking Four saves the ticked members in list order.
            boxes.Items[1].Selected = false;
            boxes.Items[2].Selected = true;
            control.ApplyEditChanges();
            Assert.Equal("One,Four,Five", property.SaveData(null));
        }

        [Fact]
        public void JsonConverterWritesAndReadsTheSelectionAsItsText()
        {
            var converter = new SelectedEnumStringConverter();

            // The collection is written as a single JSON string holding its comma-separated text.
            Assert.Equal("\"Two,Four\"", JsonConvert.SerializeObject(SelectedEnumCollection<ExampleEnum>.Parse("Two,Four"), converter));
            Assert.Equal("Two,Four", JsonConvert.DeserializeObject<SelectedEnumCollection<ExampleEnum>>("\"Two,Four\"", converter).ToString());
            Assert.True(converter.CanConvert(typeof(SelectedEnumCollection<ExampleEnum>)));
            // The converter only claims the selection collection type, not plain strings.
            Assert.False(converter.CanConvert(typeof(string)));
        }

        [Fact]
        public void CategoriesGoOnTheirTabAndCanBeHidden()
        {
            var metadata = Metadata(typeof(CategoryList));
            new CategoryProperty().ModifyMetadata(metadata, new Attribute[0]);
            // Category lists are placed in the "Categories" group and shown for editing by
            // default.
            Assert.Equal("Categories", metadata.GroupName);
            Assert.True(metadata.ShowForEdit);

            // The flag is static and shared by other tests, so it is put back in the finally
            // block.
            Configuration.Core.EditorDescriptors.CategoryPropertyHidden = true;
            try
            {
                new CategoryProperty().ModifyMetadata(metadata, new Attribute[0]);
                Assert.False(metadata.ShowForEdit);
            }
            finally
            {
                Configuration.Core.EditorDescriptors.CategoryPropertyHidden = false;
            }
        }

        [Fact]
        public void LanguageSelectorsOfferTheLanguages()
        {
            var metadata = Metadata(typeof(string));
            new LanguageEditorMultiDescriptor().ModifyMetadata(metadata, new Attribute[0]);

            Assert.Equal(typeof(LanguageSelectionFactory), metadata.SelectionFactoryType);
            Assert.Equal("epi.cms.contentediting.editors.CheckBoxListEditor", metadata.ClientEditingClass);
            // The values must come back as exactly these three, in this order.
            Assert.Equal(new object[] { "EN", "SW", "PF" }, new LanguageSelectionFactory().GetSelections(metadata).Cast<SelectItem>().Select(i => i.Value));
        }
    }
}
