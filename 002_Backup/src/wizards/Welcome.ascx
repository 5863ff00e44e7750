<%@ Control language="c#" AutoEventWireup="false" Inherits="Backup.wizards.Welcome_Item" %>
<table>
<tr><td id="XltWelcomeNote" runat="server"></td></tr>
<tr><td id="XltWelcomeNote1" runat="server"></td></tr>
<tr><td><asp:TextBox id="XtbJobName" runat="server" Columns="40" /></td></tr>
<tr><td id="XltWelcomeNote2" runat="server"></td></tr>
<tr><td id="XltWelcomeNote3" runat="server"></td></tr>
</table>
