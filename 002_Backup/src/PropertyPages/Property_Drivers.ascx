<%@ Control language="c#" AutoEventWireup="false" Inherits="Backup.PropertyPages.Property_Drivers" %>
<%@ Register TagPrefix="uc" TagName="DriverTree" Src="~/Components/DriverTree.ascx" %>
<uc:DriverTree id="xtvDriverList" runat="server" />
