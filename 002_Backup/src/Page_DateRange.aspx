<%@ Page language="c#" AutoEventWireup="false" Inherits="Backup.Page_DateRange" %>
<html>
<head><title id="PageTitle" runat="server"></title><link rel="stylesheet" href="default.css" /></head>
<body>
<form id="Page_DateRange" method="post" runat="server">
<p><asp:Literal id="xltCaption" runat="server" /></p>
<table>
<tr><td><asp:Literal id="xltRangeType" runat="server" /></td><td><asp:DropDownList id="xddlRangeType" runat="server" AutoPostBack="true" /></td></tr>
<tr><td><asp:Literal id="xltStartingDate" runat="server" /></td><td><asp:TextBox id="xtbStartingDate" runat="server" /></td></tr>
<tr><td><asp:Literal id="xltStartingTime" runat="server" /></td><td><asp:TextBox id="xtbStartingTime" runat="server" /></td></tr>
<tr><td><asp:Literal id="xltEndingDate" runat="server" /></td><td><asp:TextBox id="xtbEndingDate" runat="server" /></td></tr>
<tr><td><asp:Literal id="xltEndingTime" runat="server" /></td><td><asp:TextBox id="xtbEndingTime" runat="server" /></td></tr>
</table>
<p><asp:Button id="xbnOk" runat="server" /> <asp:Button id="xbnCancel" runat="server" /></p>
</form>
</body>
</html>
