<%@ Page language="c#" AutoEventWireup="false" Inherits="Backup.Page_ChangeStatus" %>
<html>
<head><title></title><link rel="stylesheet" href="default.css" /></head>
<body>
<form id="Page_ChangeStatus" method="post" runat="server">
<table>
<tr><td><asp:Literal id="xltStatus" runat="server" /></td><td><asp:DropDownList id="xddlStatus" runat="server" AutoPostBack="True" /></td></tr>
<tr><td><asp:Literal id="xltCycles" runat="server" /></td><td><asp:TextBox id="xtbCycles" runat="server" /></td></tr>
</table>
<p><asp:Button id="xbnOk" runat="server" /> <asp:Button id="xbnCancel" runat="server" /></p>
</form>
</body>
</html>
