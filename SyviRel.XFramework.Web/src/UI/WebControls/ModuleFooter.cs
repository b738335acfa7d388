using System.Web.UI.WebControls;

namespace SyviRel.XFramework.Web.UI.WebControls
{
    /// <summary>
    /// 模块尾部。
    /// </summary>
    public class ModuleFooter : Panel
    {
    }
}
