<%@ Control language="c#" AutoEventWireup="false" Inherits="Backup.Tabs.Tab_Verify" %>
<%@ Register TagPrefix="uc" TagName="ComboView" Src="~/Components/ComboView.ascx" %>
<uc:ComboView id="ComboView" runat="server" />
