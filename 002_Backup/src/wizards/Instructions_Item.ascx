<%@ Control language="c#" AutoEventWireup="false" Inherits="Backup.wizards.Instructions_Item" %>
<table>
<tr><td><asp:TextBox id="XtbInstruction" runat="server" TextMode="MultiLine" ReadOnly="true" /></td></tr>
<tr><td><asp:Button id="xbtDownLoad" runat="server" /></td></tr>
</table>
