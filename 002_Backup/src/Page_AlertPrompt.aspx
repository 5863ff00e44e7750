<%@ Page language="c#" AutoEventWireup="false" Inherits="Backup.Page_AlertPrompt" %>
<html>
<head><title id="PageTitle" runat="server"></title><link rel="stylesheet" href="default.css" /></head>
<body>
<form id="Page_AlertPrompt" method="post" runat="server">
<table width="100%">
<tr><td valign="top"><asp:Image id="ximgAlert" runat="server" ImageUrl="Images/alert_error.gif" /></td><td id="xtdAlert" runat="server"></td></tr>
<tr><td colspan="2" align="right"><asp:Button id="xbtRetry" runat="server" Visible="false" /> <asp:Button id="xbtContinue" runat="server" Visible="false" /> <asp:Button id="xbtAbort" runat="server" Visible="false" /> <asp:Button id="xbtViewLog" runat="server" Visible="false" /></td></tr>
</table>
</form>
</body>
</html>
