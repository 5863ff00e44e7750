<%@ Control language="c#" AutoEventWireup="false" Inherits="Backup.wizards.Media_Item" %>
<%@ Register TagPrefix="uc" TagName="TreeView" Src="~/Components/TreeView.ascx" %>
<table>
<tr><td><asp:Literal id="XltWizMediaNote" runat="server" /></td></tr>
<tr><td><uc:TreeView id="mediaList" runat="server" /></td></tr>
<tr><td><asp:Literal id="XltWizMediaNote2" runat="server" /></td></tr>
</table>
