<%@ Page language="c#" AutoEventWireup="false" Inherits="Backup.Page_About" %>
<html>
<head><title id="PageTitle" runat="server"></title><link rel="stylesheet" href="default.css" /></head>
<body>
<form id="Page_About" method="post" runat="server">
<table>
<tr><td><asp:Image id="Image1" runat="server" ImageUrl="Images/about.gif" /></td><td><asp:Label id="xlblVersion" runat="server" /></td></tr>
<tr><td colspan="2"><div id="xdivCredits" runat="server"></div></td></tr>
<tr><td id="xltWarning" runat="server" colspan="2"></td></tr>
<tr><td colspan="2"><asp:Button id="xbnOk" runat="server" /></td></tr>
</table>
</form>
</body>
</html>
