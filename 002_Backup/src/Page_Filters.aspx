<%@ Page language="c#" AutoEventWireup="false" Inherits="Backup.Page_Filters" %>
<%@ Register TagPrefix="ie" Namespace="Microsoft.Web.UI.WebControls" Assembly="Microsoft.Web.UI.WebControls" %>
<html>
<head><title id="PageTitle" runat="server"></title><link rel="stylesheet" href="default.css" /></head>
<body>
<form id="Page_Filters" method="post" runat="server">
<table>
<tr><td><asp:Literal id="xltBackupRange" runat="server" /></td><td><asp:TextBox id="xtbBackupRange" runat="server" ReadOnly="true" /></td><td><asp:Button id="xbnBackupRange" runat="server" Text="..." /></td></tr>
<tr><td><asp:Literal id="xltModifyRange" runat="server" /></td><td><asp:TextBox id="xtbModifyRange" runat="server" ReadOnly="true" /></td><td><asp:Button id="xbnModifyRange" runat="server" Text="..." /></td></tr>
<tr><td><asp:Literal id="xltCreateRange" runat="server" /></td><td><asp:TextBox id="xtbCreateRange" runat="server" ReadOnly="true" /></td><td><asp:Button id="xbnCreateRange" runat="server" Text="..." /></td></tr>
<tr><td><asp:Literal id="xltDeleteRange" runat="server" /></td><td><asp:TextBox id="xtbDeleteRange" runat="server" ReadOnly="true" /></td><td><asp:Button id="xbnDeleteRange" runat="server" Text="..." /></td></tr>
<tr><td><asp:Literal id="xltAccessRange" runat="server" /></td><td><asp:TextBox id="xtbAccessRange" runat="server" ReadOnly="true" /></td><td><asp:Button id="xbnAccessRange" runat="server" Text="..." /></td></tr>
<tr><td><asp:Literal id="xltSizeRange" runat="server" /></td><td><asp:TextBox id="xtbSizeRange" runat="server" ReadOnly="true" /></td><td><asp:Button id="xbnSizeRange" runat="server" Text="..." /></td></tr>
<tr><td><asp:Literal id="xltInstanceRange" runat="server" /></td><td><asp:TextBox id="xtbInstanceRange" runat="server" ReadOnly="true" /></td><td><asp:Button id="xbnInstanceRange" runat="server" Text="..." /></td></tr>
<tr><td><asp:Literal id="xltWildcardType" runat="server" /></td><td colspan="2"><asp:DropDownList id="xddlWildcardType" runat="server" AutoPostBack="true" /></td></tr>
<tr><td><asp:Literal id="xltMustMatch" runat="server" /></td><td colspan="2"><asp:TextBox id="xtbMustMatch" runat="server" /></td></tr>
<tr><td><asp:Literal id="xltCannotMatch" runat="server" /></td><td colspan="2"><asp:TextBox id="xtbCannotMatch" runat="server" /></td></tr>
<tr><td colspan="3"><asp:CheckBox id="xcbParents" runat="server" AutoPostBack="true" /> <asp:CheckBox id="xcbChildren" runat="server" AutoPostBack="true" /></td></tr>
</table>
<table>
<tr><td><asp:Literal id="xltRequiredAttributes" runat="server" /></td><td><asp:Literal id="xltExcludeAttributes" runat="server" /></td><td><asp:Literal id="xltMedia" runat="server" /></td></tr>
<tr valign="top"><td><ie:TreeView id="xtvRequiredAttributes" runat="server" /></td><td><ie:TreeView id="xtvExcludeAttributes" runat="server" /></td>
<td><ie:TreeView id="xtvMediaList" runat="server" /><br /><asp:Button id="xbnAddMedia" runat="server" /> <asp:Button id="xbnDeleteMedia" runat="server" /></td></tr>
</table>
<p><asp:Button id="xbnOk" runat="server" /> <asp:Button id="xbnCancel" runat="server" /> <asp:Button id="xbnReset" runat="server" /></p>
</form>
</body>
</html>
