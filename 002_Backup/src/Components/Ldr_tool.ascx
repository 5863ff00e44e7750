<%@ Control language="c#" AutoEventWireup="false" Inherits="Backup.Components.Ldr_tool" %>
<%@ Register TagPrefix="ie" Namespace="Microsoft.Web.UI.WebControls" Assembly="Microsoft.Web.UI.WebControls" %>
<ie:Toolbar id="ToolbarControl" runat="server" />
