<%@ Page Language="C#" Inherits="SyviRel.IfNuke.Web.UI.PageBase" %>
<%@ Register TagPrefix="ifn" TagName="Skin" Src="~/Skins/_default/Skin.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>IfNuke</title>
</head>
<body>
    <ifn:ActionlessForm ID="Form" runat="server">
        <asp:ScriptManager ID="ScriptManager" runat="server" />
        <ifn:Skin ID="ifn" runat="server" />
    </ifn:ActionlessForm>
</body>
</html>
