<%@ Page language="c#" AutoEventWireup="false" Inherits="Backup.Page_YesNo" %>
<html>
<head><title id="PageTitle" runat="server"></title><link rel="stylesheet" href="default.css" /></head>
<body>
<form id="Page_YesNo" method="post" runat="server">
<asp:Button id="xbnYes" runat="server" />
<asp:Literal id="xltMessage" runat="server" />
<asp:Button id="xbnNo" runat="server" />
</form>
</body>
</html>
