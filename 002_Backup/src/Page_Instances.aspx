<%@ Page language="c#" AutoEventWireup="false" Inherits="Backup.Page_Instances" %>
<html>
<head><title id="pageTitle" runat="server"></title><link rel="stylesheet" href="default.css" /></head>
<body>
<form id="Page_Instances" method="post" runat="server">
<p><asp:Literal id="xltAvailableInstances" runat="server" /></p>
<asp:DataGrid id="xdgInstances" runat="server" AutoGenerateColumns="false" SelectedItemStyle-Font-Bold="true" />
<p><asp:Button id="xbnDetails" runat="server" /></p>
<table id="DetailsTable" runat="server">
<tr><td colspan="2"><asp:Literal id="xltDetails" runat="server" /></td></tr>
<tr><td><asp:Literal id="xltDataSize" runat="server" /></td><td><asp:TextBox id="xtbDataSize" runat="server" ReadOnly="true" /></td></tr>
<tr><td><asp:Literal id="xltBackupDate" runat="server" /></td><td><asp:TextBox id="xtbBackupDate" runat="server" ReadOnly="true" /></td></tr>
<tr><td><asp:Literal id="xltModifyDate" runat="server" /></td><td><asp:TextBox id="xtbModifyDate" runat="server" ReadOnly="true" /></td></tr>
<tr><td><asp:Literal id="xltStreamId" runat="server" /></td><td><asp:TextBox id="xtbStreamId" runat="server" ReadOnly="true" /></td></tr>
<tr><td><asp:Literal id="xltInstanceFlags" runat="server" /></td><td><asp:TextBox id="xtbInstanceFlags" runat="server" ReadOnly="true" /></td></tr>
<tr><td><asp:Literal id="xltStreamFormat" runat="server" /></td><td><asp:TextBox id="xtbStreamFormat" runat="server" ReadOnly="true" /></td></tr>
<tr><td><asp:Literal id="xltCompressionType" runat="server" /></td><td><asp:TextBox id="xtbCompType" runat="server" ReadOnly="true" /></td></tr>
<tr><td><asp:Literal id="xltEncryptionType" runat="server" /></td><td><asp:TextBox id="xtbEncType" runat="server" ReadOnly="true" /></td></tr>
<tr><td><asp:Literal id="xltStartPosition" runat="server" /></td><td><asp:TextBox id="xtbStartPos" runat="server" ReadOnly="true" /></td></tr>
<tr><td><asp:Literal id="xltInstanceId" runat="server" /></td><td><asp:TextBox id="xtbInstanceId" runat="server" ReadOnly="true" /></td></tr>
<tr><td><asp:Literal id="xltObjectId" runat="server" /></td><td><asp:TextBox id="xtbObjectId" runat="server" ReadOnly="true" /></td></tr>
</table>
<asp:TextBox id="TextBox1" runat="server" Visible="false" />
<p><asp:Button id="xbnOk" runat="server" /> <asp:Button id="xbnCancel" runat="server" /></p>
</form>
</body>
</html>
