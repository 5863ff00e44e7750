<%@ Page language="c#" AutoEventWireup="false" Inherits="Backup.Page_Instruction_Logs" %>
<%@ Register TagPrefix="ie" Namespace="Microsoft.Web.UI.WebControls" Assembly="Microsoft.Web.UI.WebControls" %>
<%@ Register TagPrefix="wz" TagName="Instructions_Item" Src="~/wizards/Instructions_Item.ascx" %>
<%@ Register TagPrefix="wz" TagName="Logs_Item" Src="~/wizards/Logs_Item.ascx" %>
<html>
<head><title id="InstPageTitle" runat="server"></title><link rel="stylesheet" href="default.css" /></head>
<body>
<form id="Page_Instruction_Logs" method="post" runat="server">
<ie:TabStrip id="TabStrip" runat="server" />
<asp:PlaceHolder id="ItemContainer" runat="server"><wz:Instructions_Item id="Instructions_Item" runat="server" /><wz:Logs_Item id="Logs_Item" runat="server" /></asp:PlaceHolder>
<p><asp:Button id="XbtOK" runat="server" /> <asp:Button id="XbtCancel" runat="server" /> <asp:Button id="XbtHelp" runat="server" /></p>
</form>
</body>
</html>
