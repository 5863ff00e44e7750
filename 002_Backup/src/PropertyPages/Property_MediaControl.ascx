<%@ Control language="c#" AutoEventWireup="false" Inherits="Backup.PropertyPages.Property_MediaControl" %>
<table>
<tr><td id="xltNoteMediaIdentifier" runat="server"></td><td id="xltMediaIdentifier" runat="server"></td></tr>
<tr><td id="xltNoteMediaVolume" runat="server"></td><td id="xltMediaVolume" runat="server"></td></tr>
<tr><td id="xltNoteFirstFormat" runat="server"></td><td id="xltFirstFormat" runat="server"></td></tr>
<tr><td id="xltNoteLastFormat" runat="server"></td><td id="xltLastFormat" runat="server"></td></tr>
<tr><td id="xltNoteLastWrite" runat="server"></td><td id="xltLastWrite" runat="server"></td></tr>
<tr><td id="xltNoteLastRead" runat="server"></td><td id="xltLastRead" runat="server"></td></tr>
<tr><td id="xltNoteMbytesWritten" runat="server"></td><td id="xltMbytesWritten" runat="server"></td></tr>
<tr><td id="xltNoteMbytesRead" runat="server"></td><td id="xltMbytesRead" runat="server"></td></tr>
<tr><td id="xltNoteCountWritten" runat="server"></td><td id="xltCountWritten" runat="server"></td></tr>
<tr><td id="xltNoteCountRead" runat="server"></td><td id="xltCountRead" runat="server"></td></tr>
<tr><td id="xltNoteSessions" runat="server"></td><td id="xltSessions" runat="server"></td></tr>
<tr><td id="xltNoteCurrentKbytes" runat="server"></td><td id="xltCurrentKbytes" runat="server"></td></tr>
</table>
