<%@ Page language="c#" AutoEventWireup="false" Inherits="Backup.Page_Login" %>
<%@ Register TagPrefix="uc" TagName="Login" Src="Components/Login.ascx" %>
<html>
<head><title></title><link rel="stylesheet" href="default.css" /></head>
<body onload="FocusOnLogin()">
<form id="Page_Login" method="post" runat="server" onsubmit="innerHeight.value = window.innerHeight; innerWidth.value = window.innerWidth;">
<input type="hidden" id="innerHeight" runat="server" />
<input type="hidden" id="innerWidth" runat="server" />
<uc:Login id="Login1" runat="server" />
</form>
</body>
</html>
