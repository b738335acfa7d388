/*
 * Renders the page numbers of a paged result set and turns a click on one of them into a
 * PageChanged event. PageSize, RecordCount and CurrentPageIndex live in ViewState, so values set
 * by the host page survive postbacks, and the page count is derived from the first two. Each link
 * posts back to this control with its page number as the argument, which RaisePostBackEvent parses
 * and passes on in PageChangedEventArgs.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace SyviRel.XFramework.Web.UI.WebControls
{
    /// <summary>
    /// 分页控件：显示各页的链接，点击时回发并引发 PageChanged 事件。
    /// </summary>
    public class AspNetPager : WebControl, IPostBackEventHandler
    {
        public AspNetPager() : base(HtmlTextWriterTag.Div)
        {
        }

        /// <summary>
        /// 每页显示的记录数。
        /// </summary>
        public int PageSize
        {
            get
            {
                object obj = ViewState["PageSize"];
                // Defaults to 10 records per page until set.
                return obj == null ? 10 : (int)obj;
            }
            set { ViewState["PageSize"] = value; }
        }

        /// <summary>
        /// 总记录数。
        /// </summary>
        public int RecordCount
        {
            get
            {
                object obj = ViewState["RecordCount"];
                // Zero records, the default, renders no page numbers at all.
                return obj == null ? 0 : (int)obj;
            }
            set { ViewState["RecordCount"] = value; }
        }

        /// <summary>
        /// 当前页码，从1开始。
        /// </summary>
        public int CurrentPageIndex
        {
            get
            {
                object obj = ViewState["CurrentPageIndex"];
                // Page numbers are 1-based; page 1 is assumed until set.
                return obj == null ? 1 : (int)obj;
            }
            set { ViewState["CurrentPageIndex"] = value; }
        }

        /// <summary>
        /// 翻页事件。
        /// </summary>
        public event PageChangedEventHandler PageChanged;

        public void RaisePostBackEvent(string eventArgument)
        {
            if (PageChanged != null)
            {
                // The argument is the page number RenderContents wrote into the link, parsed back
                // to an int; with no handler attached a click does nothing.
                PageChanged(this, new PageChangedEventArgs(int.Parse(eventArgument)));
            }
        }

        /// <summary>
        /// 当前页显示为文字，其余各页显示为回发链接。
        /// </summary>
        protected override void RenderContents(HtmlTextWriter writer)
        {
            // Ceiling division: 25 records at 10 per page gives (25 + 9) / 10 = 3 pages, while 0
            // records gives 0 and the loop renders nothing.
            int pageCount = (RecordCount + PageSize - 1) / PageSize;
            for (int i = 1; i <= pageCount; i++)
            {
                // The current page is plain text in a span; every other page is an anchor whose
                // href runs the postback for that page number.
                if (i == CurrentPageIndex)
                {
                    writer.RenderBeginTag(HtmlTextWriterTag.Span);
                }
                else
                {
                    writer.AddAttribute(HtmlTextWriterAttribute.Href, Page.ClientScript.GetPostBackClientHyperlink(this, i.ToString()));
                    writer.RenderBeginTag(HtmlTextWriterTag.A);
                }
                writer.Write(i);
                writer.RenderEndTag();
                writer.Write(" ");
            }
        }
    }

    /// <summary>
    /// 翻页事件参数。
    /// </summary>
    public class PageChangedEventArgs : EventArgs
    {
        private int _newPageIndex;

        public PageChangedEventArgs(int newPageIndex)
        {
            _newPageIndex = newPageIndex;
        }

        /// <summary>
        /// 新的页码。
        /// </summary>
        public int NewPageIndex
        {
            get { return _newPageIndex; }
        }
    }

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
