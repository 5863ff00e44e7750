<%@ Page language="c#" AutoEventWireup="false" Inherits="Backup.Page_NewObject" %>
<%@ Register TagPrefix="ie" Namespace="Microsoft.Web.UI.WebControls" Assembly="Microsoft.Web.UI.WebControls" %>
<html>
<head><title id="PageTitle" runat="server"></title><link rel="stylesheet" href="default.css" /></head>
<body>
<form id="Page_NewObject" method="post" runat="server">
<p><asp:Label id="xlblType" runat="server" /></p>
<ie:TreeView id="xtvObjects" runat="server" />
<p><asp:Button id="xbtOk" runat="server" /> <asp:Button id="xbtCancel" runat="server" /></p>
</form>
</body>
</html>
