using System.Web.UI;

namespace SyviRel.XFramework.Web.UI
{
    /// <summary>
    /// 模块基类：在 ViewState 中保存当前记录的 Id 和分页信息。
    /// </summary>
    public class ModuleBase : UserControl
    {
        /// <summary>
        /// Id of the current selected record, -1 for a new record.
        /// </summary>
        public int CurrentId
        {
            get
            {
                object obj = ViewState[Constants.CurrentId];
                return obj == null ? MagicValue.IdNull : (int)obj;
            }
            set { ViewState[Constants.CurrentId] = value; }
        }

        /// <summary>
        /// Records on one page of the search list; can be set in markup.
        /// </summary>
        public int PageSize
        {
            get
            {
                object obj = ViewState[Constants.PageSize];
                return obj == null ? 10 : (int)obj;
            }
            set { ViewState[Constants.PageSize] = value; }
        }

        /// <summary>
        /// The current page of the search list, starting at 1.
        /// </summary>
        public int PageIndex
        {
            get
            {
                object obj = ViewState[Constants.PageIndex];
                return obj == null ? 1 : (int)obj;
            }
            set { ViewState[Constants.PageIndex] = value; }
        }
    }
}
