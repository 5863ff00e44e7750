<%@ Control language="c#" AutoEventWireup="false" Inherits="Backup.PropertyPages.Property_Diagnostics" %>
<table width="100%">
<tr><td id="xltNoteDiag" runat="server"></td></tr>
<tr><td><asp:TextBox id="xtbDiag" runat="server" TextMode="MultiLine" Rows="14" /></td></tr>
<tr><td><asp:CheckBox id="xcbFixedFont" runat="server" /></td></tr>
<tr><td><asp:Literal id="xltRefreshInterval" runat="server" /> <asp:DropDownList id="xddlRefreshInterval" runat="server" AutoPostBack="true" /> <asp:Button id="xbnRefresh" runat="server" /></td></tr>
</table>
