<%@ Control language="c#" AutoEventWireup="false" Inherits="Backup.Components.Tab_Database" %>
<%@ Register TagPrefix="uc" TagName="ComboView" Src="~/Components/ComboView.ascx" %>
<uc:ComboView id="ComboView" runat="server" />
