<%@ Page language="c#" AutoEventWireup="false" Inherits="Backup._default" %>
<%@ Register TagPrefix="ie" Namespace="Microsoft.Web.UI.WebControls" Assembly="Microsoft.Web.UI.WebControls" %>
<%@ Register TagPrefix="uc" TagName="MenuBar" Src="~/Components/MenuBar.ascx" %>
<%@ Register TagPrefix="uc" TagName="Tab_Wizard" Src="~/Components/Tab_Wizard.ascx" %>
<%@ Register TagPrefix="uc" TagName="Tab_Backup" Src="~/Tabs/Tab_Backup.ascx" %>
<%@ Register TagPrefix="uc" TagName="Tab_Restore" Src="~/Tabs/Tab_Restore.ascx" %>
<%@ Register TagPrefix="uc" TagName="Tab_Verify" Src="~/Tabs/Tab_Verify.ascx" %>
<%@ Register TagPrefix="uc" TagName="Tab_Media" Src="~/Tabs/Tab_Media.ascx" %>
<%@ Register TagPrefix="uc" TagName="Tab_Device" Src="~/Tabs/Tab_Device.ascx" %>
<%@ Register TagPrefix="uc" TagName="Tab_Queue" Src="~/Tabs/Tab_Queue.ascx" %>
<%@ Register TagPrefix="uc" TagName="Tab_Security" Src="~/Tabs/Tab_Security.ascx" %>
<%@ Register TagPrefix="uc" TagName="Tab_Database" Src="~/Components/Tab_Database.ascx" %>
<html>
<head><title></title><link rel="stylesheet" href="default.css" /><script type="text/javascript" src="menu.js"></script></head>
<body>
<form id="_default" method="post" runat="server">
<uc:MenuBar id="MenuBar" runat="server" />
<table width="100%"><tr>
<td><ie:TabStrip id="TabStrip" runat="server" /></td>
<td id="xtdLoginformat" runat="server" align="right"></td>
<td align="right" width="1"><asp:ImageButton id="ximgAlert" runat="server" /></td>
<td align="right" width="1"><input type="button" id="xlbLogout" runat="server" /></td>
</tr></table>
<asp:PlaceHolder id="PageContainer" runat="server"><uc:Tab_Wizard id="Tab_Wizard" runat="server" /><uc:Tab_Backup id="Tab_Backup" runat="server" /><uc:Tab_Restore id="Tab_Restore" runat="server" /><uc:Tab_Verify id="Tab_Verify" runat="server" /><uc:Tab_Media id="Tab_Media" runat="server" /><uc:Tab_Device id="Tab_Device" runat="server" /><uc:Tab_Queue id="Tab_Queue" runat="server" /><uc:Tab_Security id="Tab_Security" runat="server" /><uc:Tab_Database id="Tab_Database" runat="server" /></asp:PlaceHolder>
</form>
</body>
</html>
