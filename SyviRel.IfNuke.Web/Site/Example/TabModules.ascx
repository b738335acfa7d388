<%@ Control Language="C#" Inherits="SyviRel.XFramework.Web.UI.SimpleModule`1[[SyviRel.IfNuke.Business.TabModule, SyviRel.IfNuke.Data]], SyviRel.XFramework.Web" %>
<%@ Import Namespace="SyviRel.IfNuke.BusinessEntities" %>
<%@ Import Namespace="SyviRel.XFramework.Data" %>
<%@ Import Namespace="SyviRel.XFramework.Web" %>
<script runat="server">
    protected override void InitSearchControls()
    {
        WebUtility.InitDropDownList(ddTabId, EntityHelper<TabEntity>.GetNameValueList(), "", "All tabs");
    }

    protected override void InitEditControls(int id)
    {
        WebUtility.InitDropDownList(deTabId, EntityHelper<TabEntity>.GetNameValueList());
    }
</script>
<xf:ModuleMessage ID="ccModuleMessage" runat="server" />
<asp:UpdatePanel ID="upSearch" UpdateMode="Conditional" runat="server">
    <ContentTemplate>
        <asp:Panel ID="pnlSearch" runat="server">
            Title <asp:TextBox ID="txTitle" runat="server" />
            Tab <asp:DropDownList ID="ddTabId" runat="server" />
            <asp:Button ID="btnSearch" Text="Search" OnClick="btnSearch_Click" runat="server" />
            <asp:Button ID="btnAdd" Text="Add" OnClick="btnAdd_Click" runat="server" />
            <xf:DefaultButton ID="dbSearch" TextBoxID="txTitle" ButtonID="btnSearch" runat="server" />
            <asp:GridView ID="lstSearch" AutoGenerateColumns="false" OnSelectedIndexChanged="lstSearch_SelectedIndexChanged"
                OnRowDeleting="lstSearch_RowDeleting" runat="server">
                <Columns>
                    <asp:BoundField DataField="Title" HeaderText="Title" />
                    <asp:BoundField DataField="PaneName" HeaderText="Pane" />
                    <asp:CommandField ShowSelectButton="true" ShowDeleteButton="true" />
                </Columns>
            </asp:GridView>
            <xf:AspNetPager ID="ccSearchPager" OnPageChanged="ccSearchPager_PageChanged" runat="server" />
        </asp:Panel>
    </ContentTemplate>
</asp:UpdatePanel>
<asp:UpdatePanel ID="upEdit" UpdateMode="Conditional" runat="server">
    <ContentTemplate>
        <asp:Panel ID="pnlEdit" Visible="false" runat="server">
            Tab <asp:DropDownList ID="deTabId" runat="server" />
            Pane <asp:TextBox ID="tbPaneName" runat="server" />
            Title <asp:TextBox ID="tbTitle" runat="server" />
            File <asp:TextBox ID="tbFileSrc" runat="server" />
            Order <asp:TextBox ID="tbDisplayOrder" runat="server" />
            <asp:CheckBox ID="cbIsDisplayContainer" Text="Container" runat="server" />
            <asp:Button ID="btnSave" Text="Save" OnClick="btnSave_Click" runat="server" />
            <asp:Button ID="btnCancel" Text="Cancel" OnClick="btnCancel_Click" runat="server" />
            <asp:Button ID="btnDelete" Text="Delete" OnClick="btnDelete_Click" runat="server" />
            <asp:Button ID="btnBack" Text="Back" OnClick="btnBack_Click" runat="server" />
        </asp:Panel>
    </ContentTemplate>
</asp:UpdatePanel>
