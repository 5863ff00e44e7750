<%@ Page language="c#" AutoEventWireup="false" Inherits="Backup.Page_Messages" %>
<html>
<head><title id="PageTitle" runat="server"></title><link rel="stylesheet" href="default.css" /></head>
<body>
<form id="Page_Messages" method="post" runat="server">
<asp:TextBox id="xtbMessages" runat="server" TextMode="MultiLine" Rows="25" Columns="90" /><br />
<asp:Button id="xbtRefresh" runat="server" /> <asp:Button id="xbnDownload" runat="server" /> <asp:Button id="xbnCancel" runat="server" />
</form>
</body>
</html>
