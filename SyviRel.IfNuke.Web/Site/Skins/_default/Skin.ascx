<%@ Control Language="C#" Inherits="SyviRel.IfNuke.Web.UI.Skin" %>
<style type="text/css">
    .LeftPane, .ContentPane, .RightPane { float: left; }
    .BottomPane { clear: both; }
</style>
<div id="TopPane" class="TopPane" runat="server"></div>
<div id="LeftPane" class="LeftPane" runat="server"></div>
<div id="ContentPane" class="ContentPane" runat="server"></div>
<div id="RightPane" class="RightPane" runat="server"></div>
<div id="BottomPane" class="BottomPane" runat="server"></div>
