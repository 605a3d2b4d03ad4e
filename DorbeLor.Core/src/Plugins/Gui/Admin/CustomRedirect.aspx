<%@ Page Language="C#" AutoEventWireup="true" Inherits="DorbeLor.Core.Plugins.Gui.Admin.CustomRedirects" LinePragmas="false" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <title>Custom Redirects</title>
</head>
<body>
    <form id="form1" runat="server" enctype="multipart/form-data">
        <h1>Custom Redirects</h1>
        <p>
            <a href="?">Rules</a> |
            <a href="?add=1">Add</a> |
            <a href="?import=1">Import</a> |
            <a href="?export=1">Export</a> |
            <a href="?unhandled=1">Unhandled entries</a>
        </p>
        <% if (Request.QueryString["importMessage"] != null) { %>
        <p id="importMessage"><%= HttpUtility.HtmlEncode(Request.QueryString["importMessage"]) %></p>
        <% } %>

        <asp:PlaceHolder ID="plhEdit" runat="server" Visible="false">
            <p><asp:Label ID="Label1" runat="server" AssociatedControlID="txtOldUrl" Text="Old URL" /> <asp:TextBox ID="txtOldUrl" runat="server" /></p>
            <p><asp:Label ID="Label2" runat="server" AssociatedControlID="chkStart" Text="Match the start of the URL" /> <asp:CheckBox ID="chkStart" runat="server" /></p>
            <p><asp:Label ID="Label5" runat="server" AssociatedControlID="chkOverride" Text="Override an existing URL" /> <asp:CheckBox ID="chkOverride" runat="server" /></p>
            <p><asp:Label ID="Label3" runat="server" AssociatedControlID="txtNewUrl" Text="New URL" /> <asp:TextBox ID="txtNewUrl" runat="server" /></p>
            <p><asp:Label ID="Label4" runat="server" AssociatedControlID="chkAppend" Text="Append the rest of the old URL" /> <asp:CheckBox ID="chkAppend" runat="server" /></p>
            <p><asp:Label ID="Label8" runat="server" AssociatedControlID="chkQuerystring" Text="Keep the query string" /> <asp:CheckBox ID="chkQuerystring" runat="server" /></p>
            <p>
                <asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
                <asp:Button ID="btnCancel" runat="server" Text="Cancel" OnClick="btnCancel_Click" />
            </p>
        </asp:PlaceHolder>

        <asp:PlaceHolder ID="plhImport" runat="server" Visible="false">
            <p><asp:Label ID="Label6" runat="server" AssociatedControlID="fluImport" Text="JSON file" /> <asp:FileUpload ID="fluImport" runat="server" /></p>
            <p><asp:Label ID="Label7" runat="server" AssociatedControlID="chkImportOverwrite" Text="Overwrite rules that exist" /> <asp:CheckBox ID="chkImportOverwrite" runat="server" /></p>
            <p>
                <asp:Button ID="btnImportSave" runat="server" Text="Import" OnClick="btnImportSave_Click" />
                <asp:Button ID="btnImportCancel" runat="server" Text="Cancel" OnClick="btnImportCancel_Click" />
            </p>
        </asp:PlaceHolder>

        <asp:Repeater ID="rptRedirects" runat="server" Visible="false">
            <HeaderTemplate>
                <table id="redirects">
                    <tr><th>Old URL</th><th>New URL</th><th>Match start</th><th>Append</th><th>Override</th><th>Query string</th><th></th></tr>
            </HeaderTemplate>
            <ItemTemplate>
                    <tr>
                        <td><%# HttpUtility.HtmlEncode(Eval("OldUrl")) %></td>
                        <td><%# HttpUtility.HtmlEncode(Eval("NewUrl")) %></td>
                        <td><%# Eval("MatchStart") %></td>
                        <td><%# !(bool)Eval("WildCardSkipAppend") %></td>
                        <td><%# Eval("OverrideExisting") %></td>
                        <td><%# Eval("MaintainQuerystring") %></td>
                        <td>
                            <a href="?edit=1&amp;oldurl=<%# HttpUtility.UrlEncode((string)Eval("OldUrl")) %>">Edit</a>
                            <a href="?delete=1&amp;oldurl=<%# HttpUtility.UrlEncode((string)Eval("OldUrl")) %>">Delete</a>
                        </td>
                    </tr>
            </ItemTemplate>
            <FooterTemplate>
                </table>
            </FooterTemplate>
        </asp:Repeater>
    </form>
</body>
</html>
