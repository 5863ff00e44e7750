<%@ Control language="c#" AutoEventWireup="false" Inherits="Backup.Tabs.Tab_Security" %>
<%@ Register TagPrefix="uc" TagName="Toolbar" Src="~/Components/Toolbar.ascx" %>
<uc:Toolbar id="SecurityBar" runat="server" />
<table width="100%">
<tr><td id="xtdSecurity" runat="server" valign="top"><asp:DataGrid id="xdgSecurity" runat="server" EnableViewState="false" AllowSorting="true" AutoGenerateColumns="false" /></td></tr>
</table>
