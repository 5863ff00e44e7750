<%@ Control language="c#" AutoEventWireup="false" Inherits="Backup.PropertyPages.Property_Command" %>
<table width="100%">
<tr><td id="xtdCommandBefore" runat="server"></td></tr>
<tr><td><asp:TextBox id="xtbCommandBefore" runat="server" /></td></tr>
<tr><td id="xtdCommandSuccess" runat="server"></td></tr>
<tr><td><asp:TextBox id="xtbCommandSuccess" runat="server" /></td></tr>
<tr><td id="xtdCommandFailed" runat="server"></td></tr>
<tr><td><asp:TextBox id="xtbCommandFailed" runat="server" /></td></tr>
</table>
