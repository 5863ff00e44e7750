<%@ Control language="c#" AutoEventWireup="false" Inherits="Backup.Components.WizardItem" %>
<table id="Table1" runat="server"><tr><td>
<table id="Xtb1" runat="server"><tr>
<td><asp:ImageButton id="ximWiz" runat="server" /></td>
<td><input type="button" id="xbtWiz" runat="server" /></td>
</tr><tr><td id="xtdDesc" runat="server" colspan="2"></td></tr></table>
</td></tr></table>
