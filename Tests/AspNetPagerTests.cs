/*
 * Checks AspNetPager from both sides: the page links it renders for a given record count, page
 * size and current page, and the PageChanged event it raises when a postback names a page.
 */
using System.IO;
using System.Web.UI;
using SyviRel.XFramework.Web.UI.WebControls;
using Xunit;

namespace SyviRel.Tests
{
    public class AspNetPagerTests
    {
        [Fact]
        public void RendersALinkForEachOtherPage()
        {
            Page page = new Page();
            AspNetPager pager = new AspNetPager();
            pager.ID = "ccSearchPager";
            page.Controls.Add(pager);
            pager.PageSize = 10;
            pager.RecordCount = 25;
            // 25 records at 10 per page make 3 pages, so with page 2 current the pager must link
            // pages 1 and 3, show 2 as plain text in a span and render no page 4.
            pager.CurrentPageIndex = 2;

            StringWriter html = new StringWriter();
            pager.RenderControl(new HtmlTextWriter(html));

            Assert.Contains("__doPostBack(&#39;ccSearchPager&#39;,&#39;1&#39;)\">1</a>", html.ToString());
            Assert.Contains("<span>2</span>", html.ToString());
            Assert.Contains("&#39;3&#39;)\">3</a>", html.ToString());
            Assert.DoesNotContain(">4<", html.ToString());
        }

        [Fact]
        public void PostBackRaisesPageChangedWithTheNewPage()
        {
            AspNetPager pager = new AspNetPager();
            int newPageIndex = 0;
            pager.PageChanged += delegate(object src, PageChangedEventArgs e) { newPageIndex = e.NewPageIndex; };

            ((IPostBackEventHandler)pager).RaisePostBackEvent("3");

            Assert.Equal(3, newPageIndex);
        }
    }
}
