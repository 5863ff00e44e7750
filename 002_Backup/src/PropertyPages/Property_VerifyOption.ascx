<%@ Control language="c#" AutoEventWireup="false" Inherits="Backup.PropertyPages.Property_VerifyOption" %>
<%@ Register TagPrefix="ie" Namespace="Microsoft.Web.UI.WebControls" Assembly="Microsoft.Web.UI.WebControls" %>
<table>
<tr><td id="XltPasses" runat="server"></td><td><asp:DropDownList id="XdlPasses" runat="server" /></td></tr>
<tr><td id="XltDelay" runat="server"></td><td><asp:DropDownList id="XdlDelay" runat="server" /></td></tr>
<tr><td id="XltLogOptions" runat="server"></td><td><asp:DropDownList id="XdlLogOptions" runat="server" /></td></tr>
<tr><td id="XltVerifyMode" runat="server"></td><td id="Td1" runat="server"><asp:DropDownList id="XdlVerifyMode" runat="server" /></td></tr>
<tr><td id="XltDevice" runat="server" valign="top"></td><td><ie:TreeView id="XtvDeviceList" runat="server" /><asp:Button id="XbtAddDevice" runat="server" /> <asp:Button id="XbtDeleteDevice" runat="server" /></td></tr>
<tr><td></td><td><asp:Button id="xbtAdvanceOpt" runat="server" /></td></tr>
</table>
