<%@ Control language="c#" AutoEventWireup="false" Inherits="Backup.Components.LoaderList" %>
<asp:DataGrid id="xdgLoader" runat="server" AutoGenerateColumns="False" AllowPaging="True" PageSize="20">
<Columns>
<asp:TemplateColumn><ItemTemplate><asp:CheckBox id="ckSelected" runat="server" /></ItemTemplate></asp:TemplateColumn>
<asp:BoundColumn DataField="HyperLink" />
<asp:BoundColumn DataField="DEVICE" />
<asp:BoundColumn DataField="STATUS" />
<asp:BoundColumn DataField="MESSAGE" />
<asp:BoundColumn DataField="SLOT_NUMBER" Visible="False" />
<asp:BoundColumn DataField="ITEM_TYPE" Visible="False" />
<asp:BoundColumn DataField="ELEMENT_ID" Visible="False" />
</Columns>
</asp:DataGrid>
<asp:TextBox id="TextBox1" runat="server" Visible="False" />
<div id="CreditDiv" runat="server"></div>
