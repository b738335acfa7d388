/*
 * Shared string keys and the default date and date-time format strings for the web library; the
 * keys are internal to the assembly and the two formats are public.
 */
namespace SyviRel.XFramework.Web
{
    /// <summary>
    /// XFramework Library Constants
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// Key strings named after module state such as the current and parent record ids and the
        /// paging values.
        /// </summary>
        internal const string EntityClassName = "EntityClassName";
        internal const string CurrentId = "CurrentId";
        internal const string ParentId = "ParentId";
        internal const string PageSize = "PageSize";
        internal const string PageIndex = "PageIndex";

        internal const string All = "All";
        internal const string Yes = "Yes";
        internal const string No = "No";

        /// <summary>
        /// 默认日期格式
        /// </summary>
        public const string DefaultDateFormat = "yyyy-MM-dd";

        /// <summary>
        /// 默认日期时间格式
        /// </summary>
        public const string DefaultDateTimeFormat = "yyyy-MM-dd HH:mm:ss";
    }
}
