<%@ Page Language="C#" AutoEventWireup="true" Inherits="DorbeLor.Core.Plugins.Gui.Admin.ContentTypeManager.ContentTypeManager" LinePragmas="false" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <title>Content Type Manager</title>
</head>
<body>
    <form id="HtmlForm" runat="server">
        <h1>Content Type Manager</h1>
        <p>Properties left on content types from model properties that no longer exist. Tick the ones to remove.</p>
        <asp:Repeater ID="rptContentTypes" runat="server">
            <ItemTemplate>
                <h2><%# HttpUtility.HtmlEncode(Eval("ContentTypeName")) %> (<%# Eval("ContentTypeDescription") %>)</h2>
                <asp:HiddenField ID="hdnContentTypeGuid" runat="server" />
                <table>
                    <tr><th>Remove</th><th>Name</th><th>Caption</th><th>Type</th></tr>
                <asp:Repeater ID="rptContentProperties" runat="server">
                    <ItemTemplate>
                            <tr>
                                <td><asp:HiddenField ID="hdnPropertyId" runat="server" /><asp:CheckBox ID="chkRemove" runat="server" /></td>
                                <td><%# HttpUtility.HtmlEncode(Eval("PropertyName")) %></td>
                                <td><%# HttpUtility.HtmlEncode(Eval("EditCaption")) %></td>
                                <td><%# HttpUtility.HtmlEncode(Eval("TypeName")) %></td>
                            </tr>
                    </ItemTemplate>
                </asp:Repeater>
                </table>
            </ItemTemplate>
        </asp:Repeater>
        <p><asp:Button ID="btnRemove" runat="server" Text="Remove the ticked properties" /></p>
    </form>
</body>
</html>
