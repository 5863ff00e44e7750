<%@ Control language="c#" AutoEventWireup="false" Inherits="Backup.PropertyPages.Property_LogonControl" %>
<%@ Register TagPrefix="ie" Namespace="Microsoft.Web.UI.WebControls" Assembly="Microsoft.Web.UI.WebControls" %>
<table>
<tr><td id="xlbExpiration" runat="server" colspan="2"></td></tr>
<tr><td colspan="2"><asp:CheckBox id="xcbAccountDisabled" runat="server" /></td></tr>
<tr><td><asp:Label id="xlbDateAccountExpires" runat="server" /></td><td><asp:DropDownList id="xddlDateAcctExpires" runat="server" /></td></tr>
<tr><td id="xlbGraceLogons" runat="server" colspan="2"></td></tr>
<tr><td colspan="2"><asp:CheckBox id="xcbLimitGraceLogins" runat="server" /></td></tr>
<tr><td id="xlbGraceLoginsAllowed" runat="server"></td><td><asp:DropDownList id="xddlGraceLoginsAllowed" runat="server" /></td></tr>
<tr><td id="xlbRemainingGraceLogons" runat="server"></td><td><asp:DropDownList id="xddlRemainingGraceLogons" runat="server" /></td></tr>
<tr><td id="xlbPassword" runat="server" colspan="2"></td></tr>
<tr><td colspan="2"><asp:CheckBox id="xcbPasswordRequired" runat="server" AutoPostBack="true" /></td></tr>
<tr><td colspan="2"><asp:CheckBox id="xcbAllowUser" runat="server" /></td></tr>
<tr><td id="xlbMinimumPasswordLength" runat="server"></td><td><asp:DropDownList id="xddlMinPasswordLength" runat="server" /></td></tr>
<tr><td colspan="2"><asp:CheckBox id="xcbRequireUnique" runat="server" /></td></tr>
<tr><td colspan="2"><asp:CheckBox id="xcbForcePeriodic" runat="server" AutoPostBack="true" /></td></tr>
<tr><td id="xlbDaysBetweenChanges" runat="server"></td><td><asp:DropDownList id="xddlDaysBetweenChanges" runat="server" /></td></tr>
<tr><td id="xlbDatePasswordExpires" runat="server"></td><td><asp:DropDownList id="xddlDatePasswordExpires" runat="server" /></td></tr>
<tr><td id="xlbConnection" runat="server" colspan="2"></td></tr>
<tr><td id="xlbNumberOfConnections" runat="server"></td><td><asp:DropDownList id="xddlNumberOfConnections" runat="server" /></td></tr>
<tr><td id="xlbLogonFromTheseMachines" runat="server" colspan="2"></td></tr>
<tr><td colspan="2"><ie:TreeView id="xtvMachineList" runat="server" /></td></tr>
<tr><td colspan="2"><asp:Button id="xbnAdd" runat="server" /> <asp:Button id="xbnDelete" runat="server" /></td></tr>
</table>
