<%@ Control language="c#" AutoEventWireup="false" Inherits="Backup.PropertyPages.Property_Ping" %>
<table>
<tr><td><asp:Label id="xlblPacketNo" runat="server" /></td><td><asp:TextBox id="xtfPacketNo" runat="server" /></td></tr>
<tr><td><asp:Label id="xlblTripTime" runat="server" /></td><td><asp:TextBox id="xtfTripTime" runat="server" /></td></tr>
<tr><td id="xlblStatusLabel" runat="server"></td><td><asp:Button id="xbnStartStop" runat="server" /> <asp:Button id="xbnRefresh" runat="server" /></td></tr>
<tr><td><asp:Literal id="xltRefreshInterval" runat="server" /></td><td><asp:DropDownList id="xddlRefreshInterval" runat="server" AutoPostBack="true" /></td></tr>
</table>
