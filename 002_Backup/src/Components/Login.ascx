<%@ Control language="c#" AutoEventWireup="false" Inherits="Backup.Components.Login" %>
<table>
<tr><td id="XltNote" runat="server" colspan="2"></td></tr>
<tr><td id="XltStorageServerName" runat="server"></td><td><asp:DropDownList id="xdlStorageServers" runat="server" /></td></tr>
<tr><td id="XltUserName" runat="server"></td><td><asp:TextBox id="UserName" runat="server" /></td></tr>
<tr><td id="XltPassword" runat="server"></td><td><asp:TextBox id="Password" TextMode="Password" runat="server" /></td></tr>
<tr><td colspan="2"><asp:Button id="LoginButton" runat="server" /></td></tr>
</table>
