<%@ Application Inherits="Backup.Global" Language="C#" %>
