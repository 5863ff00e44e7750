<%@ Control language="c#" AutoEventWireup="false" Inherits="Backup.Components.MenuBar" %>
<%= GetMenuScript() %>
<%= GetMainMenu() %>
<%= GetMenuItems() %>
