<%@ Page language="c#" AutoEventWireup="false" Inherits="Backup.Page_Wizard" %>
<%@ Register TagPrefix="wz" TagName="Welcome_Item" Src="~/wizards/Welcome.ascx" %>
<%@ Register TagPrefix="wz" TagName="Where_Item" Src="~/wizards/Where.ascx" %>
<%@ Register TagPrefix="wz" TagName="BkpOption_Item" Src="~/wizards/BkpOption_Item.ascx" %>
<%@ Register TagPrefix="wz" TagName="WriteOption_Item" Src="~/wizards/WriteOption.ascx" %>
<%@ Register TagPrefix="wz" TagName="VerOption_Item" Src="~/wizards/VerOption.ascx" %>
<%@ Register TagPrefix="wz" TagName="RunOption_Item" Src="~/wizards/RunOption.ascx" %>
<%@ Register TagPrefix="wz" TagName="What_Item" Src="~/wizards/What.ascx" %>
<%@ Register TagPrefix="wz" TagName="Media_Item" Src="~/wizards/Media_Item.ascx" %>
<%@ Register TagPrefix="wz" TagName="Content_Item" Src="~/wizards/Content_Item.ascx" %>
<html>
<head><title id="PageTitle" runat="server"></title><link rel="stylesheet" href="default.css" /></head>
<body onload="FocusHere()">
<form id="Page_Wizard" method="post" runat="server">
<%-- every child of WizardPages must be a wizard item: no text between them --%>
<asp:PlaceHolder id="WizardPages" runat="server"><%--
--%><wz:Welcome_Item id="Welcome_Item" runat="server" /><%--
--%><wz:Where_Item id="Where_Item" runat="server" /><%--
--%><wz:BkpOption_Item id="BkpOption_Item" runat="server" /><%--
--%><wz:WriteOption_Item id="WriteOption_Item" runat="server" /><%--
--%><wz:VerOption_Item id="VerOption_Item" runat="server" /><%--
--%><wz:RunOption_Item id="RunOption_Item" runat="server" /><%--
--%><wz:What_Item id="What_Item" runat="server" /><%--
--%><wz:Media_Item id="Media_Item" runat="server" /><%--
--%><wz:Content_Item id="Content_Item" runat="server" /><%--
--%></asp:PlaceHolder>
<p><asp:Button id="XbtBack" runat="server" /> <asp:Button id="XbtNext" runat="server" /> <asp:Button id="XbtCancel" runat="server" /> <asp:Button id="XbtHelp" runat="server" /></p>
</form>
</body>
</html>
