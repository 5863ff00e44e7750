<%@ Control language="c#" AutoEventWireup="false" Inherits="Backup.PropertyPages.Property_CommTest" %>
<table>
<tr><td id="xlblTransferType" runat="server"></td><td><asp:DropDownList id="xddlTransferType" runat="server" /></td></tr>
<tr><td></td><td><asp:CheckBox id="xcbDataChecking" runat="server" /></td></tr>
<tr><td id="xlblCommStatus" runat="server" colspan="2"></td></tr>
<tr><td id="xlblPacketNo" runat="server"></td><td><asp:TextBox id="xtfPacketNo" runat="server" /></td></tr>
<tr><td id="xlblTransferRateKbs" runat="server"></td><td><asp:TextBox id="xtfTransferRateKbs" runat="server" /></td></tr>
<tr><td id="xlblTransferRateMbm" runat="server"></td><td><asp:TextBox id="xtfTransferRateMbm" runat="server" /></td></tr>
<tr><td id="xlblNumberOfAcks" runat="server"></td><td><asp:TextBox id="xtfNumberOfAcks" runat="server" /></td></tr>
<tr><td id="xlblNumberOfNacks" runat="server"></td><td><asp:TextBox id="xtfNumberOfNacks" runat="server" /></td></tr>
<tr><td id="xlblNumberOfTimeouts" runat="server"></td><td><asp:TextBox id="xtfNumberOfTimeouts" runat="server" /></td></tr>
<tr><td><asp:Button id="xbnStartStop" runat="server" /> <asp:Button id="xbnRefresh" runat="server" /></td><td></td></tr>
<tr><td><asp:Literal id="xltRefreshInterval" runat="server" /></td><td><asp:DropDownList id="xddlRefreshInterval" runat="server" AutoPostBack="true" /></td></tr>
</table>
