<%@ Control language="c#" AutoEventWireup="false" Inherits="Backup.PropertyPages.Property_Status" %>
<%@ Register TagPrefix="uc" TagName="LoaderList" Src="~/Components/LoaderList.ascx" %>
<%@ Register TagPrefix="uc" TagName="Ldr_tool" Src="~/Components/Ldr_tool.ascx" %>
<uc:Ldr_tool id="loaderToolbar" runat="server" />
<p><asp:Literal id="xltLoaderStats" runat="server" /></p>
<uc:LoaderList id="xdgLoaderList" runat="server" />
<p><asp:CheckBox id="xcbxShowReserved" runat="server" AutoPostBack="True" /> <asp:Button id="Button1" runat="server" /></p>
