<%@ Control Language="C#" Inherits="SyviRel.IfNuke.Web.UI.Container" %>
<div id="ContentPane" runat="server"></div>
