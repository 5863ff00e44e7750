<%@ Page language="c#" AutoEventWireup="false" Inherits="Backup.Page_Device" %>
<%@ Register TagPrefix="uc" TagName="LoaderList" Src="~/Components/LoaderList.ascx" %>
<html>
<head><title id="PageTitle" runat="server"></title><link rel="stylesheet" href="default.css" /></head>
<body>
<form id="Page_Device" method="post" runat="server">
<p><asp:Literal id="XltCaption" runat="server" /></p>
<table id="TextTable" runat="server">
<tr><td><asp:Literal id="XltMediaName" runat="server" /></td><td><asp:TextBox id="xtfMediaName" runat="server" /></td></tr>
<tr><td><asp:Literal id="XltPassword" runat="server" /></td><td><asp:TextBox id="xtfPassword" runat="server" /></td></tr>
<tr><td><asp:Literal id="XltConfirmPassword" runat="server" /></td><td><asp:TextBox id="xtfConfirmPassword" runat="server" /></td></tr>
<tr><td></td><td><asp:Button id="xbnTogglePassword" runat="server" /></td></tr>
</table>
<table id="folderTable" runat="server">
<tr><td><asp:Literal id="XltMediaFolder" runat="server" /></td><td><asp:TextBox id="MEDIAObjectName" runat="server" /> <asp:Button id="xbnBrowseMediaButton" runat="server" /></td></tr>
<tr><td><asp:Literal id="XltDevice" runat="server" /></td><td><asp:TextBox id="DEVICEObjectName" runat="server" /> <asp:Button id="xbnBrowseDevicesButton" runat="server" /></td></tr>
</table>
<input type="hidden" id="MEDIAObjectId" runat="server" /><input type="hidden" id="DEVICEObjectId" runat="server" />
<p><asp:Label id="xltWhich" runat="server" /> <asp:DropDownList id="xddlWhich" runat="server" /> <asp:CheckBox id="xcbxAutoIdentify" runat="server" /></p>
<uc:LoaderList id="xdgLoaderList" runat="server" />
<table id="statusTable" runat="server">
<tr><td><asp:Literal id="XltStatus" runat="server" /></td><td><asp:TextBox id="xtfStatusText" runat="server" Columns="60" /></td></tr>
<tr><td><asp:Literal id="XltObject" runat="server" /></td><td><asp:TextBox id="xtfObjectText" runat="server" /></td></tr>
<tr><td><asp:Image id="ximgAnimation" runat="server" /></td><td><asp:Literal id="xltRefreshInterval" runat="server" /> <asp:DropDownList id="xddlRefreshInterval" runat="server" AutoPostBack="True" /> <span id="SecondsToRefresh"></span> <asp:Button id="xbnRefresh" runat="server" /></td></tr>
</table>
<p><asp:Button id="xbnActionButton" runat="server" /> <asp:Button id="xbnStopButton" runat="server" /> <asp:Button id="xbnCloseButton" runat="server" /></p>
</form>
</body>
</html>
