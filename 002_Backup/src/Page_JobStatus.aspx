<%@ Page language="c#" AutoEventWireup="false" Inherits="Backup.Page_JobStatus" %>
<html>
<head><title id="PageTitle" runat="server"></title><link rel="stylesheet" href="default.css" /></head>
<body>
<form id="Page_JobStatus" method="post" runat="server">
<table>
<tr><td><asp:Literal id="XltDisplay" runat="server" /></td><td><asp:DropDownList id="xddlDisplay" runat="server" AutoPostBack="true" /></td></tr>
<tr><td><asp:Literal id="XltJobStatus" runat="server" /></td><td><asp:TextBox id="JobStatus" runat="server" ReadOnly="true" /> <asp:Image id="ximgAnimation" runat="server" /></td></tr>
<tr><td colspan="2"><asp:Literal id="XltJobStatInfo" runat="server" /></td></tr>
<tr><td><asp:Literal id="XltLabel1" runat="server" /></td><td><asp:TextBox id="TextBox1" runat="server" ReadOnly="true" /></td></tr>
<tr><td><asp:Literal id="XltLabel2" runat="server" /></td><td><asp:TextBox id="TextBox2" runat="server" ReadOnly="true" /></td></tr>
<tr><td><asp:Literal id="XltLabel3" runat="server" /></td><td><asp:TextBox id="TextBox3" runat="server" ReadOnly="true" /></td></tr>
<tr><td><asp:Literal id="XltLabel4" runat="server" /></td><td><asp:TextBox id="TextBox4" runat="server" ReadOnly="true" /></td></tr>
<tr><td><asp:Literal id="XltLabel5" runat="server" /></td><td><asp:TextBox id="TextBox5" runat="server" ReadOnly="true" /></td></tr>
<tr><td><asp:Literal id="XltLabel6" runat="server" /></td><td><asp:TextBox id="TextBox6" runat="server" ReadOnly="true" /></td></tr>
</table>
<table id="CountsTable" runat="server">
<tr><td></td><td><asp:Literal id="XltSelected" runat="server" /></td><td colspan="2"><asp:Literal id="XltCompleted" runat="server" /></td><td colspan="2"><asp:Literal id="XltWarning" runat="server" /></td></tr>
<tr><td><asp:Literal id="XltObjects" runat="server" /></td><td><asp:TextBox id="ObjectsSelected" runat="server" ReadOnly="true" /></td><td><asp:TextBox id="ObjectsCompleted" runat="server" ReadOnly="true" /></td><td><asp:TextBox id="ObjectsCompletedPct" runat="server" ReadOnly="true" /></td><td><asp:TextBox id="ObjectsWarning" runat="server" ReadOnly="true" /></td><td><asp:TextBox id="ObjectsWarningPct" runat="server" ReadOnly="true" /></td></tr>
<tr><td><asp:Literal id="XltSize" runat="server" /></td><td><asp:TextBox id="SizeSelected" runat="server" ReadOnly="true" /></td><td><asp:TextBox id="SizeCompleted" runat="server" ReadOnly="true" /></td><td><asp:TextBox id="SizeCompletedPct" runat="server" ReadOnly="true" /></td><td><asp:TextBox id="SizeWarning" runat="server" ReadOnly="true" /></td><td><asp:TextBox id="SizeWarningsPct" runat="server" ReadOnly="true" /></td></tr>
</table>
<table>
<tr><td><asp:Literal id="xltRefreshInterval" runat="server" /></td><td><asp:DropDownList id="xddlRefreshInterval" runat="server" AutoPostBack="true" /></td><td id="SecondsToRefresh" runat="server"></td><td><asp:Button id="xbnRefresh" runat="server" /></td></tr>
</table>
<p><input type="button" id="xbnHtmlRun" runat="server" onclick="ConfirmRun()" /> <input type="button" id="xbnHtmlStop" runat="server" onclick="ConfirmStop()" /> <asp:Button id="PauseButton" runat="server" /> <asp:Button id="ContinueButton" runat="server" /> <asp:Button id="CloseButton" runat="server" /><asp:Button id="RunButton" runat="server" style="display:none" /><asp:Button id="StopButton" runat="server" style="display:none" /></p>
</form>
</body>
</html>
