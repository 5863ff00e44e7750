<%@ Page language="c#" AutoEventWireup="false" Inherits="Backup.Page_Thanks" %>
<html>
<head><title></title><link rel="stylesheet" href="default.css" /></head>
<body>
<form id="Page_Thanks" method="post" runat="server">
<asp:Literal id="xltThank" runat="server" />
</form>
</body>
</html>
