<%@ Control language="c#" AutoEventWireup="false" Inherits="Backup.PropertyPages.Property_Permissions" %>
<%@ Register TagPrefix="ie" Namespace="Microsoft.Web.UI.WebControls" Assembly="Microsoft.Web.UI.WebControls" %>
<table>
<tr><td id="xtdTrustNote" runat="server" colspan="2"></td></tr>
<tr><td valign="top" rowspan="9"><ie:TreeView id="xtvTrustee" runat="server" /></td><td id="xtdPermissions" runat="server"></td></tr>
<tr><td><asp:CheckBox id="xcbSupervisor" runat="server" /></td></tr>
<tr><td><asp:CheckBox id="xcbRead" runat="server" /></td></tr>
<tr><td><asp:CheckBox id="xcbWrite" runat="server" /></td></tr>
<tr><td><asp:CheckBox id="xcbCreate" runat="server" /></td></tr>
<tr><td><asp:CheckBox id="xcbDelete" runat="server" /></td></tr>
<tr><td><asp:CheckBox id="xcbModify" runat="server" /></td></tr>
<tr><td><asp:CheckBox id="xcbAccess" runat="server" /></td></tr>
<tr><td><asp:Button id="xbtCheckAll" runat="server" /> <asp:Button id="xbtUncheckAll" runat="server" /></td></tr>
<tr><td colspan="2"><asp:Button id="xbtAdd" runat="server" /> <asp:Button id="xbtRemove" runat="server" /></td></tr>
</table>
