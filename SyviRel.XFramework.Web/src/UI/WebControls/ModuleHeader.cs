using System.Web.UI.WebControls;

namespace SyviRel.XFramework.Web.UI.WebControls
{
    /// <summary>
    /// 模块头。
    /// </summary>
    public class ModuleHeader : Panel
    {
    }
}
