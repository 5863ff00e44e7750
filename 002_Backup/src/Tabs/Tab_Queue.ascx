<%@ Control language="c#" AutoEventWireup="false" Inherits="Backup.Tabs.Tab_Queue" %>
<%@ Register TagPrefix="uc" TagName="Toolbar" Src="~/Components/Toolbar.ascx" %>
<uc:Toolbar id="QueueBar" runat="server" />
<table width="100%">
<tr><td id="TD1" runat="server" valign="top"><asp:DataGrid id="xdgQueue" runat="server" EnableViewState="false" AllowSorting="true" AutoGenerateColumns="false" /></td></tr>
</table>
<asp:ImageButton id="ximgProp" runat="server" Visible="false" />
<asp:Button id="xbnRefresh" runat="server" />
