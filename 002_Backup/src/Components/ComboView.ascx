<%@ Control language="c#" AutoEventWireup="false" Inherits="Backup.Components.ComboView" %>
<%@ Register TagPrefix="uc" TagName="TreeView" Src="~/Components/TreeView.ascx" %>
<%@ Register TagPrefix="uc" TagName="ListView" Src="~/Components/ListView.ascx" %>
<%@ Register TagPrefix="uc" TagName="Toolbar" Src="~/Components/Toolbar.ascx" %>
<table width="100%"><tr>
<td valign="top" width="40%"><table id="TreeViewTable" runat="server"><tr><td id="TreeViewTD" runat="server" valign="top"><uc:TreeView id="TreeView" runat="server" /></td></tr></table></td>
<td valign="top"><table id="ListViewTable" runat="server"><tr><td id="ListViewTD" runat="server" valign="top"><uc:Toolbar id="Toolbar" runat="server" /><uc:ListView id="ListView" runat="server" /></td></tr></table></td>
</tr></table>
