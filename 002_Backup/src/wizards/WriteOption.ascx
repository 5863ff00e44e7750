<%@ Control language="c#" AutoEventWireup="false" Inherits="Backup.wizards.WriteOption_Item" %>
<table>
<tr><td id="XltNote" runat="server"></td></tr>
<tr><td><asp:RadioButton id="XrdAppend" runat="server" GroupName="WriteOption" /></td></tr>
<tr><td><asp:RadioButton id="XrdAppend1st" runat="server" GroupName="WriteOption" /></td></tr>
<tr><td><asp:RadioButton id="XrdOverwrite" runat="server" GroupName="WriteOption" /></td></tr>
</table>
