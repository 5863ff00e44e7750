<%@ Page language="c#" AutoEventWireup="false" Inherits="Backup.Page_Error" %>
<html>
<head><title></title><link rel="stylesheet" href="default.css" /></head>
<body>
<form id="Page_Error" method="post" runat="server">
<table>
<tr><td id="ErrorTitle" runat="server"></td></tr>
<tr><td id="ErrorMessage" runat="server"></td></tr>
<tr><td id="ErrorText" runat="server"></td></tr>
</table>
</form>
</body>
</html>
