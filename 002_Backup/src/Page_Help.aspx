<%@ Page language="c#" AutoEventWireup="false" Inherits="Backup.Page_Help" %>
<html>
<head><title id="PageTitle" runat="server"></title><link rel="stylesheet" href="default.css" /></head>
<body>
<form id="Page_Help" method="post" runat="server">
<asp:Label id="Label1" runat="server" />
</form>
</body>
</html>
