<%@ Page language="c#" AutoEventWireup="false" Inherits="Backup.Page_Move" %>
<%@ Register TagPrefix="uc" TagName="LoaderList" Src="~/Components/LoaderList.ascx" %>
<html>
<head><title id="PageTitle" runat="server"></title><link rel="stylesheet" href="default.css" /></head>
<body>
<form id="Page_Move" method="post" runat="server">
<p><asp:Label id="xltMoveMsg" runat="server" /></p>
<uc:LoaderList id="xdgLoaderList" runat="server" />
<p><asp:Literal id="XltStatus" runat="server" /> <asp:TextBox id="xtfStatusText" runat="server" Columns="60" /></p>
<p><asp:Literal id="xltRefreshInterval" runat="server" /> <asp:DropDownList id="xddlRefreshInterval" runat="server" AutoPostBack="True" /> <span id="SecondsToRefresh"></span> <asp:Button id="xbnRefresh" runat="server" /></p>
<p><asp:Button id="btnOk" runat="server" /> <asp:Button id="xbnStopButton" runat="server" /> <asp:Button id="btnCancel" runat="server" /></p>
</form>
</body>
</html>
