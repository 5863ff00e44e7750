<%@ Control language="c#" AutoEventWireup="false" Inherits="Backup.Components.DriverTree" %>
<%@ Register TagPrefix="ie" Namespace="Microsoft.Web.UI.WebControls" Assembly="Microsoft.Web.UI.WebControls" %>
<ie:TreeView id="xtvDriverTree" runat="server" />
