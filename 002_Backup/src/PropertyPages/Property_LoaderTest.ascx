<%@ Control language="c#" AutoEventWireup="false" Inherits="Backup.PropertyPages.Property_LoaderTest" %>
<table>
<tr><td><asp:Literal id="xltStatus" runat="server" /></td><td><asp:TextBox id="xtbStatus" runat="server" Columns="60" /></td></tr>
<tr><td><asp:Literal id="xltTotalMoves" runat="server" /></td><td><asp:TextBox id="xtbTotalMoves" runat="server" /></td></tr>
</table>
<p><asp:Button id="xbnStart" runat="server" /> <asp:Button id="xbnStop" runat="server" /> <asp:Button id="xbnRefresh" runat="server" /></p>
