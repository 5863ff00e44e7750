<%@ Control language="c#" AutoEventWireup="false" Inherits="Backup.PropertyPages.Property_Storage" %>
<table>
<tr><td id="xtdStream" runat="server"></td><td><asp:DropDownList id="xdlStream" runat="server" /></td></tr>
<tr><td id="xtdAudit" runat="server"></td><td><asp:DropDownList id="xdlAudit" runat="server" /></td></tr>
</table>
