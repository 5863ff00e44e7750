<%@ Page language="c#" AutoEventWireup="false" Inherits="Backup.Page_Confirm" %>
<%@ Register TagPrefix="ie" Namespace="Microsoft.Web.UI.WebControls" Assembly="Microsoft.Web.UI.WebControls" %>
<%@ Register TagPrefix="uc" TagName="TreeView" Src="~/Components/TreeView.ascx" %>
<html>
<head><title>Confirm</title><link rel="stylesheet" href="default.css" /></head>
<body>
<form id="Page_Confirm" method="post" runat="server">
<table>
<tr><td id="XltCaption" runat="server"></td></tr>
<tr><td id="XltMessage" runat="server"></td></tr>
<tr><td id="XltObjects" runat="server"></td></tr>
<tr><td><ie:TreeView id="ObjectsTree" runat="server" /></td></tr>
<tr><td id="XltTarget" runat="server"></td></tr>
</table>
<table id="MediaFoldersTable" runat="server"><tr><td><uc:TreeView id="MediaFolders" runat="server" /></td></tr></table>
<p><asp:Button id="OKButton" runat="server" /> <asp:Button id="CancelButton" runat="server" /> <asp:Button id="OtherButton" runat="server" /></p>
</form>
</body>
</html>
