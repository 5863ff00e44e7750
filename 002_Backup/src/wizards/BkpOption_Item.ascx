<%@ Control language="c#" AutoEventWireup="false" Inherits="Backup.wizards.BkpOption_Item" %>
<table>
<tr><td id="XltNote" runat="server"></td></tr>
<tr><td><asp:RadioButton id="XrdFull" runat="server" GroupName="BkpOption" /></td></tr>
<tr><td id="XltFullNote" runat="server"></td></tr>
<tr><td><asp:RadioButton id="XrdIncr" runat="server" GroupName="BkpOption" /></td></tr>
<tr><td id="XltIncrNote" runat="server"></td></tr>
<tr><td><asp:RadioButton id="XrdDiff" runat="server" GroupName="BkpOption" /></td></tr>
<tr><td id="XltDiffNote" runat="server"></td></tr>
<tr><td><asp:RadioButton id="XrdSnap" runat="server" GroupName="BkpOption" /></td></tr>
<tr><td id="XltSnapNote" runat="server"></td></tr>
</table>
