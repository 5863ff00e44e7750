<%@ Control language="c#" AutoEventWireup="false" Inherits="Backup.Components.Tab_Wizard" %>
<table width="100%">
<tr><td id="TD1" runat="server" valign="top"><asp:PlaceHolder id="WizPlaceHolder1" runat="server" /></td>
<td valign="top"><asp:PlaceHolder id="WizPlaceHolder2" runat="server" /></td></tr>
</table>
