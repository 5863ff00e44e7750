<%@ Control language="c#" AutoEventWireup="false" Inherits="Backup.wizards.VerOption_Item" %>
<table>
<tr><td id="XltNote" runat="server"></td></tr>
<tr><td><asp:RadioButton id="XrdNoVerify" runat="server" GroupName="VerOption" /></td></tr>
<tr><td id="XltNoVerify" runat="server"></td></tr>
<tr><td><asp:RadioButton id="XrdFullVerify" runat="server" GroupName="VerOption" /></td></tr>
<tr><td id="XltFullVerify" runat="server"></td></tr>
<tr><td><asp:RadioButton id="XrdQuickVerify" runat="server" GroupName="VerOption" /></td></tr>
<tr><td id="XltQuickVerify" runat="server"></td></tr>
</table>
