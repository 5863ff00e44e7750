<%@ Control language="c#" AutoEventWireup="false" Inherits="Backup.PropertyPages.Property_Members" %>
<%@ Register TagPrefix="uc" TagName="AddRemove" Src="~/Components/AddRemove.ascx" %>
<uc:AddRemove id="AddRemoveMembers" runat="server" />
