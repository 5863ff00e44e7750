<%@ Control language="c#" AutoEventWireup="false" Inherits="Backup.wizards.Content_Item" %>
<%@ Register TagPrefix="uc" TagName="ComboView" Src="~/Components/ComboView.ascx" %>
<uc:ComboView id="contentList" runat="server" />
