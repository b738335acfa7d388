<%@ Control Language="C#" Inherits="SyviRel.XFramework.Web.UI.StandardModule`1[[SyviRel.IfNuke.BusinessEntities.TabEntity, SyviRel.IfNuke.Data]], SyviRel.XFramework.Web" %>
<%@ Import Namespace="SyviRel.XFramework.Web" %>
<script runat="server">
    protected override void InitSearchControls()
    {
        WebUtility.InitDropDownListYesNo(ddIsVisible);
    }
</script>
<xf:ModuleMessage ID="ccModuleMessage" runat="server" />
<asp:UpdatePanel ID="upSearch" UpdateMode="Conditional" runat="server">
    <ContentTemplate>
        <asp:Panel ID="pnlSearch" runat="server">
            Name <asp:TextBox ID="txName" runat="server" />
            Visible <asp:DropDownList ID="ddIsVisible" runat="server" />
            <asp:Button ID="btnSearch" Text="Search" OnClick="btnSearch_Click" runat="server" />
            <asp:Button ID="btnAdd" Text="Add" OnClick="btnAdd_Click" runat="server" />
            <xf:DefaultButton ID="dbSearch" TextBoxID="txName" ButtonID="btnSearch" runat="server" />
            <asp:GridView ID="lstSearch" AutoGenerateColumns="false" OnSelectedIndexChanged="lstSearch_SelectedIndexChanged" runat="server">
                <Columns>
                    <asp:BoundField DataField="Name" HeaderText="Name" />
                    <asp:BoundField DataField="Layout" HeaderText="Layout" />
                    <asp:CommandField ShowSelectButton="true" />
                </Columns>
            </asp:GridView>
            <xf:AspNetPager ID="ccSearchPager" OnPageChanged="ccSearchPager_PageChanged" runat="server" />
        </asp:Panel>
    </ContentTemplate>
</asp:UpdatePanel>
<asp:UpdatePanel ID="upView" UpdateMode="Conditional" runat="server">
    <ContentTemplate>
        <asp:Panel ID="pnlView" Visible="false" runat="server">
            Name <asp:Label ID="lbName" runat="server" />
            Layout <asp:Label ID="lbLayout" runat="server" />
            Visible <asp:Label ID="lbIsVisible" runat="server" />
            <asp:Button ID="btnEdit" Text="Edit" OnClick="btnEdit_Click" runat="server" />
            <asp:Button ID="btnDelete" Text="Delete" OnClick="btnDelete_Click" runat="server" />
            <asp:Button ID="btnBack" Text="Back" OnClick="btnBack_Click" runat="server" />
        </asp:Panel>
    </ContentTemplate>
</asp:UpdatePanel>
<asp:UpdatePanel ID="upEdit" UpdateMode="Conditional" runat="server">
    <ContentTemplate>
        <asp:Panel ID="pnlEdit" Visible="false" runat="server">
            Name <asp:TextBox ID="tbName" runat="server" />
            Layout <asp:TextBox ID="tbLayout" runat="server" />
            Container <asp:TextBox ID="tbContainerSrc" runat="server" />
            Order <asp:TextBox ID="tbDisplayOrder" runat="server" />
            <asp:CheckBox ID="cbIsVisible" Text="Visible" runat="server" />
            <asp:Button ID="btnSave" Text="Save" OnClick="btnSave_Click" runat="server" />
            <asp:Button ID="btnCancel" Text="Cancel" OnClick="btnCancel_Click" runat="server" />
        </asp:Panel>
    </ContentTemplate>
</asp:UpdatePanel>
