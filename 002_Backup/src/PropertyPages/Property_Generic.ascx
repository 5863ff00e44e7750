<%@ Control language="c#" AutoEventWireup="false" Inherits="Backup.PropertyPages.Property_Generic" %>
<table>
<tr><td><asp:Image id="Icon" runat="server" /></td><td></td></tr>
<tr><td id="XltName" runat="server"></td><td><asp:TextBox id="NameReadWrite" runat="server" Visible="false" /><asp:Literal id="NameReadOnly" runat="server" Visible="false" /></td></tr>
<tr><td id="XltType" runat="server"></td><td><asp:Literal id="Type" runat="server" /></td></tr>
<tr><td id="XltSize" runat="server"></td><td><asp:Literal id="Size" runat="server" /></td></tr>
<tr><td id="XltEffectivePermissions" runat="server"></td><td><asp:Literal id="EffectivePermissions" runat="server" /></td></tr>
<tr><td id="XltAttributes" runat="server"></td><td><asp:Literal id="Attribute" runat="server" /></td></tr>
<tr><td id="XltCreated" runat="server"></td><td><asp:Literal id="Created" runat="server" /></td></tr>
<tr><td id="XltModified" runat="server"></td><td><asp:Literal id="Modified" runat="server" /></td></tr>
<tr><td id="XltAccessed" runat="server"></td><td><asp:Literal id="Accessed" runat="server" /></td></tr>
<tr><td id="XltLastBackup" runat="server"></td><td><asp:Literal id="LastBackup" runat="server" /></td></tr>
<tr><td id="XltDeleted" runat="server"></td><td><asp:Literal id="Deleted" runat="server" /></td></tr>
</table>
