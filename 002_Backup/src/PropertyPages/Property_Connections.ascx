<%@ Control language="c#" AutoEventWireup="false" Inherits="Backup.PropertyPages.Property_Connections" %>
<%@ Register TagPrefix="bk" Namespace="Backup.Components" Assembly="Backup" %>
<table width="100%">
<tr><td><bk:MonoDataGrid id="xdgConnections" runat="server" AutoGenerateColumns="false" /></td></tr>
<tr><td id="xltDetails" runat="server"></td></tr>
<tr><td><bk:MonoDataGrid id="xdgDetails" runat="server" AutoGenerateColumns="false" /></td></tr>
<tr><td><asp:Button id="xbnRefresh" runat="server" /></td></tr>
</table>
