using System;
using System.ComponentModel;

namespace SyviRel.XFramework.Web.UI.WebControls.Progress
{
    /// <summary>
    /// 指定控制执行模式。
    /// </summary>
    public enum Mode
    {
        /// <summary>
        /// 手工执行。
        /// </summary>
        [Description("Manual mode.")]
        Manual = 0,

        /// <summary>
        /// 自动执行。
        /// </summary>
        [Description("Continuous mode.")]
        Continuous = 1
    }
}
