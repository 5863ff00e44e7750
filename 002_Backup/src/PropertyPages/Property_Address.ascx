<%@ Control language="c#" AutoEventWireup="false" Inherits="Backup.PropertyPages.Property_Address" %>
<table>
<tr><td id="XltProtocol" runat="server"></td><td><asp:Literal id="Protocol" runat="server" /></td></tr>
<tr><td id="XltAddress" runat="server"></td><td><asp:Literal id="Address" runat="server" /></td></tr>
</table>
