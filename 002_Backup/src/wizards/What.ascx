<%@ Control language="c#" AutoEventWireup="false" Inherits="Backup.wizards.What_Item" %>
<%@ Register TagPrefix="uc" TagName="ComboView" Src="~/Components/ComboView.ascx" %>
<uc:ComboView id="selectionList" runat="server" />
