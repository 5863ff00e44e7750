<%@ Page language="c#" AutoEventWireup="false" Inherits="Backup.Page_EvalWarn" %>
<html>
<head><title id="PageTitle" runat="server"></title><link rel="stylesheet" href="default.css" /></head>
<body>
<form id="Page_EvalWarn" method="post" runat="server">
<table>
<tr><td id="xltWarning" runat="server"></td></tr>
</table>
<asp:Button id="btnContinue" runat="server" />
<asp:Button id="btnBuyNow" runat="server" />
</form>
</body>
</html>
