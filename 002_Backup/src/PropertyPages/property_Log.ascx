<%@ Control language="c#" AutoEventWireup="false" Inherits="Backup.PropertyPages.Property_Log" %>
<%@ Register TagPrefix="ie" Namespace="Microsoft.Web.UI.WebControls" Assembly="Microsoft.Web.UI.WebControls" %>
<table>
<tr><td id="XltCaption" runat="server"></td></tr>
<tr><td><ie:TreeView id="XtvLogsList" runat="server" /></td></tr>
<tr><td><asp:Button id="XbtView" runat="server" /> <asp:Button id="XbtDelete" runat="server" /></td></tr>
</table>
