<%@ Control language="c#" AutoEventWireup="false" Inherits="Backup.wizards.Logs_Item" %>
<table>
<tr><td id="XltLogNote" runat="server"></td></tr>
<tr><td id="xltShow" runat="server"></td></tr>
<tr><td><asp:RadioButton id="xrdAllLogs" runat="server" GroupName="Age" AutoPostBack="true" /></td></tr>
<tr><td><asp:RadioButton id="xrdLogsLess" runat="server" GroupName="Age" AutoPostBack="true" Checked="true" /> <asp:DropDownList id="XdlDays" runat="server" AutoPostBack="true" /> <asp:Label id="xlblDaysOld" runat="server" /></td></tr>
<tr><td><asp:DataGrid id="xdgLogList" runat="server" AutoGenerateColumns="false" AllowSorting="true" /></td></tr>
<tr><td><asp:Button id="xbtView" runat="server" /> <asp:Button id="XbtProp" runat="server" /> <asp:Button id="XbtDelete" runat="server" /></td></tr>
</table>
