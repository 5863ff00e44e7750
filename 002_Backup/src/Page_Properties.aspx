<%@ Page language="c#" AutoEventWireup="false" Inherits="Backup.Page_Properties" %>
<%@ Register TagPrefix="ie" Namespace="Microsoft.Web.UI.WebControls" Assembly="Microsoft.Web.UI.WebControls" %>
<%@ Register TagPrefix="pp" TagName="Property_Generic" Src="~/PropertyPages/Property_Generic.ascx" %>
<%@ Register TagPrefix="pp" TagName="Property_Status" Src="~/PropertyPages/Property_Status.ascx" %>
<%@ Register TagPrefix="pp" TagName="Property_LoaderTest" Src="~/PropertyPages/Property_LoaderTest.ascx" %>
<%@ Register TagPrefix="pp" TagName="Property_Log" Src="~/PropertyPages/property_Log.ascx" %>
<%@ Register TagPrefix="pp" TagName="Property_Permissions" Src="~/PropertyPages/Property_Permissions.ascx" %>
<%@ Register TagPrefix="pp" TagName="Property_Groups" Src="~/PropertyPages/Property_Groups.ascx" %>
<%@ Register TagPrefix="pp" TagName="Property_Members" Src="~/PropertyPages/Property_Members.ascx" %>
<%@ Register TagPrefix="pp" TagName="Property_Equivalencies" Src="~/PropertyPages/Property_Equivalencies.ascx" %>
<%@ Register TagPrefix="pp" TagName="Property_LogonControl" Src="~/PropertyPages/Property_LogonControl.ascx" %>
<%@ Register TagPrefix="pp" TagName="Property_Selection" Src="~/PropertyPages/Property_Selection.ascx" %>
<%@ Register TagPrefix="pp" TagName="Property_BackupOption" Src="~/PropertyPages/Property_BackupOption.ascx" %>
<%@ Register TagPrefix="pp" TagName="Property_RestoreOption" Src="~/PropertyPages/Property_RestoreOption.ascx" %>
<%@ Register TagPrefix="pp" TagName="Property_VerifyOption" Src="~/PropertyPages/Property_VerifyOption.ascx" %>
<html>
<head><title id="PageTitle" runat="server"></title><link rel="stylesheet" href="default.css" /></head>
<body>
<form id="Page_Properties" method="post" runat="server">
<ie:TabStrip id="TabStrip" runat="server" />
<asp:PlaceHolder id="PageContainer" runat="server">
<pp:Property_Generic id="Property_Generic" runat="server" />
<pp:Property_Status id="Property_Status" runat="server" />
<pp:Property_LoaderTest id="Property_LoaderTest" runat="server" />
<pp:Property_Log id="Property_Log" runat="server" />
<pp:Property_Permissions id="Property_Permissions" runat="server" />
<pp:Property_Groups id="Property_Groups" runat="server" />
<pp:Property_Members id="Property_Members" runat="server" />
<pp:Property_Equivalencies id="Property_Equivalencies" runat="server" />
<pp:Property_LogonControl id="Property_LogonControl" runat="server" />
<pp:Property_Selection id="Property_Selection" runat="server" />
<pp:Property_BackupOption id="Property_BackupOption" runat="server" />
<pp:Property_RestoreOption id="Property_RestoreOption" runat="server" />
<pp:Property_VerifyOption id="Property_VerifyOption" runat="server" />
</asp:PlaceHolder>
<input type="hidden" id="SecondsToRefresh" name="SecondsToRefresh" value="0" />
<p><asp:Button id="XbtOK" runat="server" /> <asp:Button id="XbtCancel" runat="server" /> <asp:Button id="XbtApply" runat="server" /> <asp:Button id="XbtHelp" runat="server" /><asp:Button id="xbnRefresh" runat="server" style="display:none" /></p>
</form>
</body>
</html>
