<%@ Page language="c#" AutoEventWireup="false" Inherits="Backup.err" %>
<html>
<head><title></title><link rel="stylesheet" href="default.css" /></head>
<body>
<form id="err" method="post" runat="server">
<asp:Label id="xlblErrorStr" runat="server" />
<asp:Label id="xlblErrorDesc" runat="server" />
<asp:Label id="xlblErrorSol" runat="server" />
<asp:Image id="Image1" runat="server" />
</form>
</body>
</html>
