<%@ Control language="c#" AutoEventWireup="false" Inherits="Backup.PropertyPages.Property_Groups" %>
<%@ Register TagPrefix="uc" TagName="AddRemove" Src="~/Components/AddRemove.ascx" %>
<uc:AddRemove id="AddRemoveGroups" runat="server" />
