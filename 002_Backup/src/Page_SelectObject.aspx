<%@ Page language="c#" AutoEventWireup="false" Inherits="Backup.Page_SelectObject" %>
<%@ Register TagPrefix="uc" TagName="TreeView" Src="~/Components/TreeView.ascx" %>
<html>
<head><title></title><link rel="stylesheet" href="default.css" /></head>
<body>
<form id="Page_SelectObject" method="post" runat="server">
<table>
<tr><td><asp:Image id="classImage" runat="server" /></td><td id="XltInstructions" runat="server"></td></tr>
</table>
<uc:TreeView id="TreeControl" runat="server" />
<p><asp:Button id="OKButton" runat="server" /> <asp:Button id="CancelButton" runat="server" /></p>
</form>
</body>
</html>
