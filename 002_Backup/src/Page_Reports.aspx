<%@ Page language="c#" AutoEventWireup="false" Inherits="Backup.Page_Reports" %>
<html>
<head><title id="PageTitle" runat="server"></title><link rel="stylesheet" href="default.css" /></head>
<body>
<form id="Page_Reports" method="post" runat="server">
<table>
<tr><td id="xtdReportType" runat="server"></td><td><asp:DropDownList id="xdlReportType" runat="server" AutoPostBack="true" /></td></tr>
<tr><td id="xtdDesc" runat="server" valign="top"></td><td id="xtdDescNote" runat="server"></td></tr>
<tr><td id="xtdStartingObj" runat="server"></td><td><asp:TextBox id="xtbStartingObj" runat="server" ReadOnly="true" Columns="40" /> <asp:Button id="xbtBrowse" runat="server" /></td></tr>
<tr><td><asp:Label id="xlblRange" runat="server" /></td><td><asp:RadioButton id="xrdAll" runat="server" GroupName="Range" AutoPostBack="true" Checked="true" />
<asp:RadioButton id="xrdRange" runat="server" GroupName="Range" AutoPostBack="true" />
<asp:Label id="xlblFrom" runat="server" Enabled="false" /> <asp:TextBox id="xtbFrom" runat="server" Columns="5" Enabled="false" />
<asp:Label id="xlblTo" runat="server" Enabled="false" /> <asp:TextBox id="xtbTo" runat="server" Columns="5" Enabled="false" /></td></tr>
<tr><td colspan="2" align="right"><asp:Button id="xbtDownload" runat="server" /> <asp:Button id="xbtRefresh" runat="server" /> <asp:Button id="xbtClose" runat="server" /><asp:Button id="xbnRefresh" runat="server" style="display:none" /></td></tr>
</table>
</form>
</body>
</html>
