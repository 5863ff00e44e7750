<%@ Page language="c#" AutoEventWireup="false" Inherits="Backup.Page_SizeRange" %>
<html>
<head><title id="PageTitle" runat="server"></title><link rel="stylesheet" href="default.css" /></head>
<body>
<form id="Page_SizeRange" method="post" runat="server">
<p><asp:Literal id="xltCaption" runat="server" /></p>
<table>
<tr><td><asp:Literal id="xltRangeType" runat="server" /></td><td><asp:DropDownList id="xddlRangeType" runat="server" AutoPostBack="true" /></td></tr>
<tr><td><asp:Literal id="xltMinSize" runat="server" /></td><td><asp:TextBox id="xtbMinSize" runat="server" /></td></tr>
<tr><td><asp:Literal id="xltMaxSize" runat="server" /></td><td><asp:TextBox id="xtbMaxSize" runat="server" /></td></tr>
</table>
<p><asp:Button id="xbnOk" runat="server" /> <asp:Button id="xbnCancel" runat="server" /></p>
</form>
</body>
</html>
