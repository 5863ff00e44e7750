<%@ Page language="c#" AutoEventWireup="false" Inherits="Backup.PropertyPages.Page_AdvancedOptions" %>
<html>
<head><title id="PageTitle" runat="server"></title><link rel="stylesheet" href="default.css" /></head>
<body>
<form id="Page_AdvancedOptions" method="post" runat="server">
<table>
<tr><td id="xltObjectName" runat="server"></td></tr>
<tr><td><asp:CheckBox id="xcbNativeData" runat="server" /></td></tr>
<tr><td><asp:CheckBox id="xcbExtAttrib" runat="server" /></td></tr>
<tr><td><asp:CheckBox id="xcbParentSec" runat="server" /></td></tr>
<tr><td><asp:CheckBox id="xcbChildSec" runat="server" /></td></tr>
<tr><td><asp:CheckBox id="xcbNFSInform" runat="server" /></td></tr>
<tr><td><asp:CheckBox id="xcbVolumeRes" runat="server" /></td></tr>
<tr><td><asp:CheckBox id="xcbObjectOwner" runat="server" /></td></tr>
<tr><td><asp:CheckBox id="xcbSpaceRes" runat="server" /></td></tr>
<tr><td><asp:CheckBox id="xcbMacFinder" runat="server" /></td></tr>
<tr><td><asp:CheckBox id="xcbMountPoint" runat="server" /></td></tr>
<tr><td><asp:CheckBox id="xcbHardComp" runat="server" /></td></tr>
<tr><td><asp:CheckBox id="xcbAutoEject" runat="server" /></td></tr>
<tr><td><asp:CheckBox id="xcbAutoRetension" runat="server" /></td></tr>
<tr><td><asp:CheckBox id="xcbAutoPrint" runat="server" /></td></tr>
<tr><td id="xltNoteAdvOpt" runat="server"></td></tr>
</table>
<p><asp:Button id="xbtOk" runat="server" /> <asp:Button id="xbtCancel" runat="server" /></p>
</form>
</body>
</html>
