<%@ Control language="c#" AutoEventWireup="false" Inherits="Backup.Components.ListView" %>
<%@ Register TagPrefix="ie" Namespace="Microsoft.Web.UI.WebControls" Assembly="Microsoft.Web.UI.WebControls" %>
<ie:TreeView id="ListControl" runat="server" />
