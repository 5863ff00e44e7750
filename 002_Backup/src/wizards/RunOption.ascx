<%@ Control language="c#" AutoEventWireup="false" Inherits="Backup.wizards.RunOption_Item" %>
<%@ Register TagPrefix="ie" Namespace="Microsoft.Web.UI.WebControls" Assembly="Microsoft.Web.UI.WebControls" %>
<table>
<tr><td id="XltNote" runat="server"></td></tr>
<tr><td><asp:RadioButton id="XrdNow" runat="server" GroupName="RunOption" AutoPostBack="true" /></td></tr>
<tr><td><asp:RadioButton id="XrdSave" runat="server" GroupName="RunOption" AutoPostBack="true" Checked="true" /></td></tr>
<tr><td><asp:RadioButton id="XrdLater" runat="server" GroupName="RunOption" AutoPostBack="true" /></td></tr>
</table>
<table id="XtbLater" runat="server">
<tr><td><asp:Label id="XlblType" runat="server" /></td><td><asp:DropDownList id="XdlType" runat="server" AutoPostBack="true" /></td></tr>
<tr><td><asp:Label id="XlblFreq" runat="server" /></td><td><asp:DropDownList id="XdlFreq" runat="server" AutoPostBack="true" /></td></tr>
<tr><td><asp:Label id="XlblAt" runat="server" /></td><td><asp:TextBox id="XtbAt" runat="server" /></td></tr>
<tr><td><asp:Label id="XlblOn" runat="server" /></td><td><asp:TextBox id="XtbOn" runat="server" /><ie:TreeView id="XtvOn" runat="server" /></td></tr>
<tr><td><asp:Label id="XlblDuring" runat="server" /></td><td><asp:DropDownList id="XdlDuring" runat="server" /> <asp:Label id="XlblDaysOfMonth" runat="server" /></td></tr>
<tr><td><asp:Label id="XlblEndOfWeek" runat="server" /></td><td><asp:DropDownList id="XdlEndOfWeek" runat="server" /></td></tr>
</table>
