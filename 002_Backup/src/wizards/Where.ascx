<%@ Control language="c#" AutoEventWireup="false" Inherits="Backup.wizards.Where_Item" %>
<%@ Register TagPrefix="uc" TagName="TreeView" Src="~/Components/TreeView.ascx" %>
<table>
<tr><td id="XltWizWhereNote" runat="server"></td></tr>
<tr><td><uc:TreeView id="deviceList" runat="server" /></td></tr>
<tr><td id="XltWizWhereNote2" runat="server"></td></tr>
</table>
