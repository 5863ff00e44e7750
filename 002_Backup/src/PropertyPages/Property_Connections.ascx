<%@ Control language="c#" AutoEventWireup="false" Inherits="Backup.PropertyPages.Property_Connections" %>
<table width="100%">
<tr><td><asp:DataGrid id="xdgConnections" runat="server" AutoGenerateColumns="false" /></td></tr>
<tr><td id="xltDetails" runat="server"></td></tr>
<tr><td><asp:DataGrid id="xdgDetails" runat="server" AutoGenerateColumns="false" /></td></tr>
<tr><td><asp:Button id="xbnRefresh" runat="server" /></td></tr>
</table>
