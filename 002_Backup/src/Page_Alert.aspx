<%@ Page language="c#" AutoEventWireup="false" Inherits="Backup.Page_Alert" %>
<html>
<head><title id="PageTitle" runat="server"></title><link rel="stylesheet" href="default.css" /></head>
<body>
<form id="Page_Alert" method="post" runat="server">
<table width="100%">
<tr><td id="xltAlert" runat="server"></td></tr>
<tr><td><asp:DataGrid id="xdgAlert" runat="server" AllowSorting="true" AutoGenerateColumns="false" width="100%" /></td></tr>
<tr><td align="right"><asp:Button id="xbtView" runat="server" /> <asp:Button id="xbtClose" runat="server" /></td></tr>
</table>
</form>
</body>
</html>
