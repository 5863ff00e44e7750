<%@ Control language="c#" AutoEventWireup="false" Inherits="Backup.Components.TreeView" %>
<%@ Register TagPrefix="ie" Namespace="Microsoft.Web.UI.WebControls" Assembly="Microsoft.Web.UI.WebControls" %>
<ie:TreeView id="TreeControl" runat="server" />
