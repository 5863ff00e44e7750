<%@ Page language="c#" AutoEventWireup="false" Inherits="Backup.Page_Properties" %>
<%@ Register TagPrefix="ie" Namespace="Microsoft.Web.UI.WebControls" Assembly="Microsoft.Web.UI.WebControls" %>
<%@ Register TagPrefix="pp" TagName="Property_Generic" Src="~/PropertyPages/Property_Generic.ascx" %>
<%@ Register TagPrefix="pp" TagName="Property_Status" Src="~/PropertyPages/Property_Status.ascx" %>
<%@ Register TagPrefix="pp" TagName="Property_LoaderTest" Src="~/PropertyPages/Property_LoaderTest.ascx" %>
<html>
<head><title id="PageTitle" runat="server"></title><link rel="stylesheet" href="default.css" /></head>
<body>
<form id="Page_Properties" method="post" runat="server">
<ie:TabStrip id="TabStrip" runat="server" />
<asp:PlaceHolder id="PageContainer" runat="server">
<pp:Property_Generic id="Property_Generic" runat="server" />
<pp:Property_Status id="Property_Status" runat="server" />
<pp:Property_LoaderTest id="Property_LoaderTest" runat="server" />
</asp:PlaceHolder>
<input type="hidden" id="SecondsToRefresh" name="SecondsToRefresh" value="0" />
<p><asp:Button id="XbtOK" runat="server" /> <asp:Button id="XbtCancel" runat="server" /> <asp:Button id="XbtApply" runat="server" /> <asp:Button id="XbtHelp" runat="server" /><asp:Button id="xbnRefresh" runat="server" style="display:none" /></p>
</form>
</body>
</html>
