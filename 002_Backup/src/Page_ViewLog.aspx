<%@ Page language="c#" AutoEventWireup="false" Inherits="Backup.Page_ViewLog" %>
<html>
<head><title id="PageTitle" runat="server"></title><link rel="stylesheet" href="default.css" /></head>
<body>
<form id="Page_ViewLog" method="post" runat="server">
<p><asp:Image id="ximgLog" runat="server" ImageUrl="Images/button_19.gif" /> <asp:Label id="xlblName" runat="server" /></p>
<asp:TextBox id="XtbLogFile" runat="server" TextMode="MultiLine" ReadOnly="true" Rows="25" Columns="80" />
<p><asp:Button id="xbtDownLoad" runat="server" /></p>
</form>
</body>
</html>
