<%@ Control language="c#" AutoEventWireup="false" Inherits="Backup.PropertyPages.Property_Equivalencies" %>
<%@ Register TagPrefix="uc" TagName="AddRemove" Src="~/Components/AddRemove.ascx" %>
<uc:AddRemove id="AddRemoveEquiv" runat="server" />
