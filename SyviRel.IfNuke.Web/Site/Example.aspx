<%@ Page Language="C#" %>
<%@ Register TagPrefix="ex" TagName="Tabs" Src="~/Example/Tabs.ascx" %>
<%@ Register TagPrefix="ex" TagName="TabModules" Src="~/Example/TabModules.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>XFramework example</title>
</head>
<body>
    <!-- The XFramework.Web library's example: a StandardModule (search, view, edit) of the
         portal's tabs and a SimpleModule (search, edit) of their modules. -->
    <form id="Form" runat="server">
        <asp:ScriptManager ID="ScriptManager" runat="server" />
        <h2>Tabs</h2>
        <ex:Tabs ID="tabs" PageSize="2" runat="server" />
        <h2>Tab modules</h2>
        <ex:TabModules ID="modules" PageSize="2" runat="server" />
    </form>
</body>
</html>
