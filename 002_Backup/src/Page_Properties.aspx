<%@ Page language="c#" AutoEventWireup="false" Inherits="Backup.Page_Properties" %>
<%@ Register TagPrefix="ie" Namespace="Microsoft.Web.UI.WebControls" Assembly="Microsoft.Web.UI.WebControls" %>
<%@ Register TagPrefix="pp" TagName="Property_Generic" Src="~/PropertyPages/Property_Generic.ascx" %>
<%@ Register TagPrefix="pp" TagName="Property_Address" Src="~/PropertyPages/Property_Address.ascx" %>
<%@ Register TagPrefix="pp" TagName="Property_Command" Src="~/PropertyPages/Property_Command.ascx" %>
<%@ Register TagPrefix="pp" TagName="Property_Drivers" Src="~/PropertyPages/Property_Drivers.ascx" %>
<%@ Register TagPrefix="pp" TagName="Property_Storage" Src="~/PropertyPages/Property_Storage.ascx" %>
<%@ Register TagPrefix="pp" TagName="Property_MediaControl" Src="~/PropertyPages/Property_MediaControl.ascx" %>
<%@ Register TagPrefix="pp" TagName="Property_Audit" Src="~/PropertyPages/Property_Audit.ascx" %>
<%@ Register TagPrefix="pp" TagName="Property_Ping" Src="~/PropertyPages/Property_Ping.ascx" %>
<%@ Register TagPrefix="pp" TagName="Property_CommTest" Src="~/PropertyPages/Property_CommTest.ascx" %>
<%@ Register TagPrefix="pp" TagName="Property_Connections" Src="~/PropertyPages/Property_Connections.ascx" %>
<%@ Register TagPrefix="pp" TagName="Property_Diagnostics" Src="~/PropertyPages/Property_Diagnostics.ascx" %>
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
<pp:Property_Address id="Property_Address" runat="server" />
<pp:Property_Command id="Property_Command" runat="server" />
<pp:Property_Drivers id="Property_Drivers" runat="server" />
<pp:Property_Storage id="Property_Storage" runat="server" />
<pp:Property_MediaControl id="Property_MediaControl" runat="server" />
<pp:Property_Audit id="Property_Audit" runat="server" />
<pp:Property_Ping id="Property_Ping" runat="server" />
<pp:Property_CommTest id="Property_CommTest" runat="server" />
<pp:Property_Connections id="Property_Connections" runat="server" />
<pp:Property_Diagnostics id="Property_Diagnostics" runat="server" />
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
