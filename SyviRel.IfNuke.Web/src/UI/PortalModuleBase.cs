using SyviRel.IfNuke.Business;
using SyviRel.XFramework.Web.UI;

namespace SyviRel.IfNuke.Web.UI
{
    /// <summary>
    /// Base of the modules that the skin puts in its panes.
    /// </summary>
    public class PortalModuleBase : ModuleBase
    {
        /// <summary>
        /// The core_TabModule row that placed this module, set by the skin.
        /// </summary>
        public TabModule ModuleConfiguration { get; set; }
    }
}
