/*
 * Admin page for 301 redirect rules, with modes chosen by query string keys. "edit" or "add" shows
 * the edit form, "import" shows the upload panel, and otherwise the rule list is shown, optionally
 * after a delete or with the export sent instead. Saves, imports and cancels remove their mode key
 * and redirect back to the same URL, so the browser ends on a plain GET of the list. Rules are
 * read and written through the redirect handler and the data store handler, with each key's value
 * read from the request.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.Configuration;
using DorbeLor.Core.Infrastructure.DataStore;
using DorbeLor.Core.Infrastructure.CustomRedirects;
using EPiServer.Data.Dynamic;
using System.IO;
using EPiServer;
using EPiServer.PlugIn;


namespace DorbeLor.Core.Plugins.Gui.Admin
{
    [GuiPlugIn(DisplayName = "DorbeLor - Custom Redirects", Description = "Manage 301 redirects", Area = PlugInArea.AdminConfigMenu, Url = "~/util/DorbeLor/ManageCustomRedirects.aspx")]
    public class CustomRedirects : System.Web.UI.Page
    {
        protected HtmlHead Head1;
        protected HtmlForm form1;
        protected PlaceHolder plhEdit;
        protected Label Label1;
        protected TextBox txtOldUrl;
        protected Label Label2;
        protected CheckBox chkStart;
        protected Label Label5;
        protected CheckBox chkOverride;
        protected Label Label3;
        protected TextBox txtNewUrl;
        protected Label Label4;
        protected CheckBox chkAppend;
        protected Label Label8;
        protected CheckBox chkQuerystring;
        protected Button btnSave;
        protected Button btnCancel;
        protected PlaceHolder plhImport;
        protected Label Label6;
        protected FileUpload fluImport;
        protected Label Label7;
        protected CheckBox chkImportOverwrite;
        protected Button btnImportSave;
        protected Button btnImportCancel;
        protected Repeater rptRedirects;

        protected void Page_Load(object sender, EventArgs e)
        {
            DynamicDataStore store = DataStoreFactory.GetStore(typeof(CustomRedirect));

            // Checks the stored definition against the CustomRedirect type on every load before
            // any store access.
            store.StoreDefinition.ValidateAgainstMappings(typeof(CustomRedirect), false);

            // All mode handling runs only on the first GET; postbacks are left to the button
            // handlers.
            if (!IsPostBack)
            {
                if (Request["edit"] != null || Request["add"] != null)
                {
                    SetupForm();
                }
                else if (Request["import"] != null)
                {
                    plhImport.Visible = true;
                }
                else
                {
                    // The delete runs before the list is loaded, so the removed rule is not shown
                    // again.
                    if (Request["delete"] != null) DeleteRecord();
                    if (Request["export"] != null) ExportFile();
                    LoadRepeater();
                }
            }
        }

        private void ExportFile()
        {
            CustomRedirectsDataStoreHandler handler = new CustomRedirectsDataStoreHandler();

            List<CustomRedirect> items = handler.GetHandledCustomRedirects();
            string output = handler.GenerateExport(items);

            this.Context.Response.Clear();
            Response.ContentType = "text/plain";
            Response.AddHeader("Content-Disposition", "attachment;filename=customRedirects.json");
            this.Context.Response.Write(output);

            // Ending the response stops the page here, so the list that Page_Load would load next
            // is never sent after the file.
            this.Context.Response.End();
        }

        private void LoadRepeater()
        {
            CustomRedirectsDataStoreHandler handler = new CustomRedirectsDataStoreHandler();



            // With "unhandled" in the query string the list shows unhandled redirects; otherwise
            // it shows handled rules.
            if (Request.QueryString["unhandled"] != null)
            {
                rptRedirects.DataSource = handler.GetUnhandledCustomRedirects();
            }
            else
            {
                rptRedirects.DataSource = handler.GetHandledCustomRedirects();
            }
            rptRedirects.DataBind();
            rptRedirects.Visible = true;
        }

        protected void btnImportSave_Click(object sender, EventArgs e)
        {
            if (fluImport.HasFile)
            {
                using (Stream stream = fluImport.PostedFile.InputStream)
                {
                    using (StreamReader sr = new StreamReader(stream))
                    {


                        string readJson = string.Empty;
                        string currentLine;
                        // Lines are joined without their line breaks, so the import sees the file
                        // as one continuous string.
                        while ((currentLine = sr.ReadLine()) != null)
                        {
                            readJson += currentLine;
                        }

                        CustomRedirectsDataStoreHandler handler = new CustomRedirectsDataStoreHandler();
                        int count = handler.Import(readJson, chkImportOverwrite.Checked);
                        // Returns to the list with "import" removed and the rule count in
                        // "importMessage", so a refresh does not post the file again.
                        var ub = new EPiServer.UrlBuilder(Request.RawUrl);
                        ub.QueryCollection.Remove("import");
                        ub.QueryCollection.Add("importMessage", "Imported " + count + " rules");
                        // With no file chosen, nothing happens and the import panel stays as it
                        // was.
                        Response.Redirect(ub.ToString());
                    }
                }
            }
        }

        protected void btnImportCancel_Click(object sender, EventArgs e)
        {
            var ub = new EPiServer.UrlBuilder(Request.RawUrl);
            ub.QueryCollection.Remove("import");
            Response.Redirect(ub.ToString());

        }



        protected void btnSave_Click(object sender, EventArgs e)
        {
            CustomRedirectHandler handler = CustomRedirectHandler.Current;
            handler.SaveCustomRedirects(txtOldUrl.Text, chkStart.Checked, txtNewUrl.Text, chkAppend.Checked, chkOverride.Checked, chkQuerystring.Checked);
            // Removing both mode keys sends the browser back to the list instead of the form.
            var ub = new EPiServer.UrlBuilder(Request.RawUrl);
            ub.QueryCollection.Remove("edit");
            ub.QueryCollection.Remove("add");
            Response.Redirect(ub.ToString());
        }

        protected void btnCancel_Click(object sender, EventArgs e)
        {
            var ub = new EPiServer.UrlBuilder(Request.RawUrl);
            ub.QueryCollection.Remove("edit");
            ub.QueryCollection.Remove("add");
            Response.Redirect(ub.ToString());

        }


        private bool SetupForm()
        {
            // Editing needs both "edit" and "oldurl"; if no rule matches, the form stays hidden,
            // and since this branch skips LoadRepeater, the page shows neither form nor list.
            if (Request["edit"] != null && Request["oldurl"] != null)
            {
                CustomRedirectHandler handler = CustomRedirectHandler.Current;
                CustomRedirect editItem = handler.CustomRedirects.Find(Request["oldurl"], true);
                if (editItem != null)
                {
                    txtOldUrl.Text = editItem.OldUrl;
                    chkStart.Checked = editItem.MatchStart;
                    txtNewUrl.Text = editItem.NewUrl;
                    // The checkbox means "append", so it shows the inverse of WildCardSkipAppend.
                    chkAppend.Checked = !editItem.WildCardSkipAppend;
                    chkOverride.Checked = editItem.OverrideExisting;
                    chkQuerystring.Checked = editItem.MaintainQuerystring;
                    plhEdit.Visible = true;
                    return true;
                }
            }
            else if (Request["add"] != null)
            {
                plhEdit.Visible = true;
                return true;
            }
            return false;
        }


        private void DeleteRecord()
        {
            if (Request["delete"] != null && Request["oldurl"] != null)
            {
                CustomRedirectHandler handler = CustomRedirectHandler.Current;
                CustomRedirect editItem = handler.CustomRedirects.Find(Request["oldurl"], true);
                // A rule is deleted only if the lookup finds it; the delete itself is done by URL
                // through the data store handler.
                if (editItem != null)
                {
                    CustomRedirectsDataStoreHandler ds = new CustomRedirectsDataStoreHandler();
                    ds.DeleteCustomRedirect(Request["oldurl"]);

                }

            }
        }


    }
}
