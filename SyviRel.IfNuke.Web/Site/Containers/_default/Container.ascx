<%@ Control Language="C#" Inherits="SyviRel.IfNuke.Web.UI.Container" %>
<div class="Container">
    <h2 id="HeaderPane" class="ContainerHeader" runat="server"></h2>
    <div id="ContentPane" class="ContainerContent" runat="server"></div>
</div>
