namespace SyviRel.XFramework.Web.UI
{
    /// <summary>
    /// 由于ASP.NET（自版本1.0以后）并不支持动态加载控件到父模块中,为了使用混合MASTER-DETAIL 模式，并保持每个模块的“独立”,实现了动态加载模块到父模块的方法。    
    /// 使用方法：由于MasterPage中从左到右感觉比较习惯，同行时数值越小排在越前，同列时越上面排在越前.
    /// 
    /// 1. 父模块实现IChildModule接口，使其成为 “父模块”
    /// public partial class RecruitModules_DemoCategory : XFramework.UI.ModuleBase, IChildModule
    /// {...}   
    /// 2. 父模块承载子模块的面板控件(Panel)的可见性设置为false
    /// 所有子模块的放置面板需要在此动态加载。在父模块中的HTML实现是将此面板放在利于控制它可见/不可见的地方。
    /// 这个面板在产生时，其可见性要设置为false，不可见。这样，子模块未加载时，这个面板就是不可见的。
    /// 本例中该面板的ID为"pnlChildModules"
    /// <asp:Panel ID="pnlChildModules" runat="server" Visible="False">
    /// </asp:Panel>
    /// 3. 子模块的header和其他标准模块引用一样,需要包含一个模块头以示父子模块的关系。  
    /// <cc:ModuleHeader ID="ccDemoCaseLoadChildModuleHeader" runat="server" />
    /// 4. 子模块继承与ParentId相关的属性，用于通知子模块对应的父模块Id是什么。
    /// public partial class RecruitModules_AppraisalTypeBelow : XFramework.UI.ModuleBase
    /// {
    ///     public virtual int ParentId
    ///     {
    ///         get { return int.Parse(ViewState["ParentId"].ToString()); }
    ///         set { ViewState["ParentId"] = value; }
    ///     }
    /// }   
    /// 5. 父模块关联载入 Mothod
    /// 负责载入一个一个子模块并进行Master-Detail 模式的双向通信（取决于具体子模块）
    /// 
    /// public void LoadMeToParent(int parentId)
    /// {
    ///     StringBuilder message = new StringBuilder();
    ///     int childModuleIndex = 0;
    /// 
    ///     // 可能已经有子模块被动态的加载了，先删除他们
    ///     foreach (Control control in this.pnlChildModules.Controls)
    ///    {
    ///        if (control is ModuleBase)
    ///            this.pnlChildModules.Controls.RemoveAt(childModuleIndex);
    ///    }
    /// 
    ///     // 同步载入父模块操作中刚刚选择的子模块
    ///    Control ctrlChildModule = LoadControl("AppraisalTypeBelow.ascx");
    ///
    ///     // 通知子模块 它的父模块Id是什么是
    ///     ((ModuleBase)ctrlChildModule).ParentId = parentId;
    ///     ((IChildModule)ctrlChildModule).LoadMeToParent(parentId);
    ///     this.pnlChildModules.Controls.Add(ctrlChildModule);   
    /// 
    ///     // 更改当前模块的状态：拒绝用户进一步操作
    ///     this.pnlMessage.Enabled = false;
    ///     this.pnlCaseList.Enabled = false;
    /// 
    ///     // 一切都始于子模块
    ///     this.pnlChildModules.Update();
    ///     message.Append("<div id=\"divMessages\">").
    /// 
    ///     Append(String.Format(GlobalResource.strM0061, GlobalResource.strAppraisalType)).
    ///     Append("<br />").
    ///     Append("<br />").
    ///     Append(String.Format(GlobalResource.strM0060,GlobalResource.strAppraisalType)).
    ///     Append("</div>").
    ///     Append("<script type=\"text/javascript\">").
    ///     Append("setTimeout(\"document.getElementById('divMessages').style.display = 'none'\", 5000);").
    ///     Append("SetArea(4); ").
    ///     Append("</script>");
    /// 
    ///     SetModuleMessage(message.ToString());
    /// }   
    /// ************************************************************************
    /// 导航使用方法   ：  
    /// 完成一个复杂应用通常需要若干个模块，而且模块之间需要导航。因此实现一个模块控件注册机制可用于导航。
    /// // 将所有Job_Category系统的模块添加到注册
    /// register.addModuleRegist("ucJobCategory", "../../RecruitModules/Job/JobCategory.ascx");
    /// </summary>
    public interface IChildModule
    {
        /// <summary>
        /// 该方法在子模块生成时会被调用
        /// </summary>
        /// <param name="parentId">父模块的Id</param>
        void LoadMeToParent(int parentId);
    }
}
