<%@ Control language="c#" AutoEventWireup="false" Inherits="Backup.PropertyPages.Property_Selection" %>
<%@ Register TagPrefix="uc" TagName="ComboView" Src="~/Components/ComboView.ascx" %>
<uc:ComboView id="selectionList" runat="server" />
