/*
 * Admin page that lists content type properties no longer matched by a code model and lets the
 * admin delete the ticked ones. Page_Init loads the data and binds the nested repeaters on every
 * request, postbacks included. Each type row stores its GUID and each property row stores its
 * definition id in hidden fields. On Remove, those fields and the checkboxes are read back into
 * info objects, the loader deletes the definitions, and the page rebinds so deleted properties
 * vanish.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using DorbeLor.Core.Plugins.Gui.Admin.ContentTypeManager.Model;
using DorbeLor.Plugins.ContentTypeManager.Model;
using EPiServer.PlugIn;

namespace DorbeLor.Core.Plugins.Gui.Admin.ContentTypeManager
{
    [GuiPlugIn(DisplayName = "DorbeLor - Content Type Manager", Description = "Remove unmapped properties",Area = PlugInArea.AdminConfigMenu,Url = RegisterResources.FilePath)]
    public class ContentTypeManager : Page
    {
        /// <summary>
        /// Always true here, which limits both the type list and each type's property list to
        /// unmapped properties.
        /// </summary>
        private bool HideMappedProperties = true;
        /// <summary>
        /// Filled by BindData and used by GetSelectedProperties to look up type names by GUID.
        /// </summary>
        private List<ContentTypeInfo> ContentTypes;

        protected HtmlHead Head1;
        protected HtmlForm HtmlForm;
        protected Repeater rptContentTypes;
        protected Button btnRemove;

        /// <summary>
        /// Binding during Init rebuilds the repeater items before posted form values are applied,
        /// so the checkboxes exist to receive their checked state when Remove is clicked.
        /// </summary>
        protected void Page_Init(object sender, EventArgs e)
        {
            rptContentTypes.ItemDataBound += rptContentTypes_ItemDataBound;
            btnRemove.Click += btnRemove_Click;
            BindData();
        }

        private void BindData()
        {
            ContentTypes = ContentTypeLoader.LoadPageTypes();
            if (HideMappedProperties)
            {
                // Keeps only types with at least one unmapped property; ordering by IsPageType
                // puts non-page types (false) before page types (true).
                ContentTypes =
                    ContentTypes.Where(x => x.ContentProperties.Any(y => !y.ExistsOnModel))
                                .OrderBy(x => x.IsPageType)
                                .ToList();
            }

            rptContentTypes.DataSource = ContentTypes;
            rptContentTypes.DataBind();
        }

        private void btnRemove_Click(object sender, EventArgs e)
        {
            var selectedProperties = GetSelectedProperties();
            ContentTypeLoader.RemoveProperties(selectedProperties);
            BindData();
        }

        private List<ContentTypeInfo> GetSelectedProperties()
        {
            var selectedProperties = new List<ContentTypeInfo>();
            // Each repeater item is one content type row; its hidden GUID ties the ticked
            // properties back to a type.
            foreach (var control in rptContentTypes.Controls)
            {
                var contentType = new ContentTypeInfo();
                var rptContentProperties = (control as Control).FindControl("rptContentProperties") as Repeater;
                
                var hdnContentTypeGuid = (control as Control).FindControl("hdnContentTypeGuid") as HiddenField;
                contentType.ContentTypeGuid = new Guid(hdnContentTypeGuid.Value);
                contentType.ContentTypeName =
                    ContentTypes.Where(x => x.ContentTypeGuid == contentType.ContentTypeGuid).FirstOrDefault().
                        ContentTypeName;
                
                foreach (var propertyControl in rptContentProperties.Controls)
                {
                    var hdnPropertyId = (propertyControl as Control).FindControl("hdnPropertyId") as HiddenField;
                    var chkRemove = (propertyControl as Control).FindControl("chkRemove") as CheckBox;
                    if (chkRemove.Checked)
                    {
                        // Only the definition id is filled, because RemoveProperties deletes by id
                        // alone.
                        contentType.ContentProperties.Add(new ContentPropertyInfo { PropertyDefinitionId = int.Parse(hdnPropertyId.Value) });
                    }
                }
                
                // Types with nothing ticked are left out, so they cause no repository lookups.
                if (contentType.ContentProperties.Any()) selectedProperties.Add(contentType);
            }

            return selectedProperties;
        }

        /// <summary>
        /// Fills one type row: sets its hidden GUID and binds the inner repeater to that type's
        /// unmapped properties.
        /// </summary>
        void rptContentTypes_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            var contentType = e.Item.DataItem as ContentTypeInfo;
            var rptContentProperties = e.Item.FindControl("rptContentProperties") as Repeater;
            var hdnContentTypeGuid = e.Item.FindControl("hdnContentTypeGuid") as HiddenField;
            var properties = contentType.ContentProperties;
            if (HideMappedProperties)
            {
                properties = properties.Where(x => !x.ExistsOnModel).ToList();
            }
            hdnContentTypeGuid.Value = contentType.ContentTypeGuid.ToString();
            rptContentProperties.ItemDataBound += rptContentProperties_ItemDataBound;
            rptContentProperties.DataSource = properties;
            rptContentProperties.DataBind();
        }

        void rptContentProperties_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            var property = e.Item.DataItem as ContentPropertyInfo;
            var hdnPropertyId = e.Item.FindControl("hdnPropertyId") as HiddenField;
            hdnPropertyId.Value = property.PropertyDefinitionId.ToString();
        }


    }
}
