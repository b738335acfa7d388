using System.Web.UI.WebControls;

namespace SyviRel.XFramework.Web.UI.WebControls
{
    /// <summary>
    /// 提示消息：Text 显示在页面上。
    /// </summary>
    public class ModuleMessage : Label
    {
    }
}
