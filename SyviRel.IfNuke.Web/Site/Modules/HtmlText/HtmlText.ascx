<%@ Control Language="C#" Inherits="SyviRel.IfNuke.Web.UI.StandardPortalModule`1[[SyviRel.IfNuke.BusinessEntities.HtmlTextEntity, SyviRel.IfNuke.Data]], SyviRel.IfNuke.Web" %>
<xf:ModuleHeader ID="ccModuleHeader" runat="server" />
<xf:ModuleMessage ID="ccModuleMessage" runat="server" />
<asp:UpdatePanel ID="upSearch" UpdateMode="Conditional" runat="server">
    <ContentTemplate>
        <asp:Panel ID="pnlSearch" runat="server">
            <asp:TextBox ID="txTitle" runat="server" />
            <asp:Button ID="btnSearch" Text="Search" OnClick="btnSearch_Click" runat="server" />
            <asp:Button ID="btnAdd" Text="Add" OnClick="btnAdd_Click" runat="server" />
            <xf:DefaultButton ID="dbSearch" TextBoxID="txTitle" ButtonID="btnSearch" runat="server" />
            <asp:GridView ID="lstSearch" AutoGenerateColumns="false" OnSelectedIndexChanged="lstSearch_SelectedIndexChanged" runat="server">
                <Columns>
                    <asp:BoundField DataField="Title" HeaderText="Title" />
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
            <h3><asp:Label ID="lbTitle" runat="server" /></h3>
            <asp:Label ID="lbContent" runat="server" />
            <asp:Button ID="btnEdit" Text="Edit" OnClick="btnEdit_Click" runat="server" />
            <asp:Button ID="btnDelete" Text="Delete" OnClick="btnDelete_Click" runat="server" />
            <asp:Button ID="btnBack" Text="Back" OnClick="btnBack_Click" runat="server" />
        </asp:Panel>
    </ContentTemplate>
</asp:UpdatePanel>
<asp:UpdatePanel ID="upEdit" UpdateMode="Conditional" runat="server">
    <ContentTemplate>
        <asp:Panel ID="pnlEdit" Visible="false" runat="server">
            Title <asp:TextBox ID="tbTitle" runat="server" />
            Content <asp:TextBox ID="tbContent" TextMode="MultiLine" runat="server" />
            <asp:Button ID="btnSave" Text="Save" OnClick="btnSave_Click" runat="server" />
            <asp:Button ID="btnCancel" Text="Cancel" OnClick="btnCancel_Click" runat="server" />
        </asp:Panel>
    </ContentTemplate>
</asp:UpdatePanel>
<xf:ModuleFooter ID="ccModuleFooter" runat="server" />
