namespace SyviRel.XFramework.Web.UI.WebControls
{
    /// <summary>
    /// 分页指示器信息。
    /// </summary>
    public enum ShowPageInfo : byte
    {
        /// <summary>
        /// 不显示分页指示器信息
        /// </summary>
        Never = 0,

        /// <summary>
        /// 在分页指示器的前端显示分页指示器信息。
        /// </summary>
        Before = 1,

        /// <summary>
        /// 在分页指示器的后端显示分页指示器信息。
        /// </summary>
        After = 2
    }

    /// <summary>
    /// 转向输入框
    /// </summary>
    public enum ShowInputBox : byte
    {
        /// <summary>
        /// 不显示转向输入框
        /// </summary>
        Never = 0,

        /// <summary>
        /// 总页数大于一时显示。
        /// </summary>
        Auto = 1,

        /// <summary>
        /// 显示转向输入框
        /// </summary>
        Always = 2
    }

    /// <summary>
    /// 分页控件翻页事件委托。
    /// </summary>
    public delegate void PageChangedEventHandler(object src, PageChangedEventArgs e);
}
