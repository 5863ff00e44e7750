<%@ Page language="c#" AutoEventWireup="false" Inherits="Backup.Page_MediaPassword" %>
<html>
<head><title id="PageTitle" runat="server"></title><link rel="stylesheet" href="default.css" /></head>
<body>
<form id="Page_MediaPassword" method="post" runat="server">
<p><asp:Label id="xlblMediaNote" runat="server" /></p>
<table>
<tr><td id="xtdNewPass" runat="server"></td><td><asp:TextBox id="xtbNewPass" runat="server" TextMode="Password" /></td></tr>
<tr><td id="xtdConfirmPass" runat="server"></td><td><asp:TextBox id="xtbConfirmPass" runat="server" TextMode="Password" /></td></tr>
<tr><td id="xtdErrorMessage" runat="server" colspan="2"></td></tr>
</table>
<p><asp:Button id="xbtOk" runat="server" /> <asp:Button id="xbtCancel" runat="server" /></p>
</form>
</body>
</html>
