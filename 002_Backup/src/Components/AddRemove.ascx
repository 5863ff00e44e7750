<%@ Control language="c#" AutoEventWireup="false" Inherits="Backup.Components.AddRemove" %>
<%@ Register TagPrefix="ie" Namespace="Microsoft.Web.UI.WebControls" Assembly="Microsoft.Web.UI.WebControls" %>
<table>
<tr><td id="xtdRight" runat="server"></td></tr>
<tr><td><ie:TreeView id="xtvRight" runat="server" /></td></tr>
<tr><td><asp:Button id="xbtLeft" runat="server" /> <asp:Button id="xbtRight" runat="server" /></td></tr>
<tr><td id="xtdLeft" runat="server"></td></tr>
<tr><td><ie:TreeView id="xtvLeft" runat="server" /></td></tr>
</table>
