<%@ Control language="c#" AutoEventWireup="false" Inherits="Backup.PropertyPages.Property_BackupOption" %>
<%@ Register TagPrefix="ie" Namespace="Microsoft.Web.UI.WebControls" Assembly="Microsoft.Web.UI.WebControls" %>
<table>
<tr><td id="XltPasses" runat="server"></td><td id="Td1" runat="server"><asp:DropDownList id="XdlPasses" runat="server" /></td></tr>
<tr><td id="XltDelay" runat="server"></td><td id="Td3" runat="server"><asp:DropDownList id="XdlDelay" runat="server" /></td></tr>
<tr><td id="XltLogOptions" runat="server"></td><td id="Td5" runat="server"><asp:DropDownList id="XdlLogOptions" runat="server" /></td></tr>
<tr><td id="XltBackupMode" runat="server"></td><td id="Td7" runat="server"><asp:DropDownList id="XdlBackupMode" runat="server" /></td></tr>
<tr><td id="XltChangeMode" runat="server"></td><td id="Td8" runat="server"><asp:DropDownList id="XdlChangeMode" runat="server" /></td></tr>
<tr><td id="XltWriteMode" runat="server"></td><td id="Td9" runat="server"><asp:DropDownList id="XdlWriteMode" runat="server" /></td></tr>
<tr><td id="XltAutoVerifyMode" runat="server"></td><td id="Td10" runat="server"><asp:DropDownList id="XdlAutoVerifyMode" runat="server" /></td></tr>
<tr><td id="XltCompressionType" runat="server"></td><td><asp:DropDownList id="XdlCompressionType" runat="server" /></td></tr>
<tr><td id="XltAutoFormatMode" runat="server"></td><td><asp:DropDownList id="XdlAutoFormatMode" runat="server" /></td></tr>
<tr><td id="XltMediaName" runat="server"></td><td><asp:TextBox id="XtbMediaName" runat="server" /> <asp:Button id="XbtMediaPassword" runat="server" /></td></tr>
<tr><td id="XltMediaLocation" runat="server"></td><td><asp:TextBox id="XtbMediaLocation" runat="server" /> <asp:Button id="XbtMediaBrowse" runat="server" /></td></tr>
<tr><td id="XltDevice" runat="server" valign="top"></td><td><ie:TreeView id="XtvDeviceList" runat="server" /><asp:Button id="XbtAddDevice" runat="server" /> <asp:Button id="XbtDeleteDevice" runat="server" /></td></tr>
<tr><td id="XltMedia" runat="server" valign="top"></td><td><ie:TreeView id="XtvMediaList" runat="server" /><asp:Button id="XbtAddMedia" runat="server" /> <asp:Button id="XbtDeleteMedia" runat="server" /></td></tr>
<tr><td></td><td><asp:Button id="xbtAdvanceOpt" runat="server" /></td></tr>
</table>
