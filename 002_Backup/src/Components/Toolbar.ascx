<%@ Control language="c#" AutoEventWireup="false" Inherits="Backup.Components.Toolbar" %>
<%@ Register TagPrefix="ie" Namespace="Microsoft.Web.UI.WebControls" Assembly="Microsoft.Web.UI.WebControls" %>
<ie:Toolbar id="ToolbarControl" runat="server" />
