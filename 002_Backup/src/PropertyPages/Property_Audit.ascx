<%@ Control language="c#" AutoEventWireup="false" Inherits="Backup.PropertyPages.Property_Audit" %>
<table width="100%">
<tr><td><asp:TextBox id="xtbAudit" runat="server" TextMode="MultiLine" Rows="12" Width="100%" /></td></tr>
<tr><td><asp:Button id="xbtClear" runat="server" /> <asp:Button id="xbtDownload" runat="server" /></td></tr>
</table>
