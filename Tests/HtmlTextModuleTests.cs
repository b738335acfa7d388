/*
 * Drives the home page's text module over HTTP against the running site, posting its form back the
 * way a browser would and checking the returned HTML after each step. Each Get, Click or PostBack
 * returns a new WebPage built from the response, so a chained call follows the order of postbacks
 * a user would make. Set only changes the fields held by the current page, and the next Click or
 * PostBack sends them. The first test runs one text through add, edit, cancel, search, select and
 * delete. The second adds eleven texts to reach the search list's second page.
 */
using Xunit;

namespace SyviRel.Tests
{
    /// <summary>
    /// Joins the collection whose Site fixture starts the site process once for all of its tests.
    /// </summary>
    [Collection("Site")]
    public class HtmlTextModuleTests
    {
        /// <summary>
        /// Posted field names use "$" where element ids use "_", so Set, Click and PostBack take
        /// this prefix while Shows takes the underscore form; each call matches a name by its end.
        /// </summary>
        private const string Module = "PortalModule_1$";

        [Fact]
        public void AddEditCancelBackSearchViewAndDelete()
        {
            // Add opens the edit view: the title text box is shown and the search box is not.
            WebPage page = WebPage.Get("/").Click(Module + "btnAdd");
            Assert.True(page.Shows("PortalModule_1_tbTitle") && !page.Shows("PortalModule_1_txTitle"));

            page = page.Set(Module + "tbTitle", "Cycle").Set(Module + "tbContent", "<p>first</p>").Click(Module + "btnSave");
            
            // The saved content is written into the label span as markup, not encoded.
            Assert.Contains("<span id=\"ifn_container_1_PortalModule_1_lbContent\"><p>first</p></span>", page.Html);

            page = page.Click(Module + "btnEdit");
            // Edit fills the title text box with the stored title again.
            Assert.Matches("value=\"Cycle\" [^>]*id=\"ifn_container_1_PortalModule_1_tbTitle\"", page.Html);
            page = page.Set(Module + "tbContent", "<p>second</p>").Click(Module + "btnSave");
            Assert.Contains("<p>second</p></span>", page.Html);

            page = page.Click(Module + "btnEdit").Click(Module + "btnCancel");
            Assert.True(page.Shows("PortalModule_1_lbTitle") && !page.Shows("PortalModule_1_tbTitle"));

            // Back returns to the search view, and searching for the title lists it in a table
            // cell.
            page = page.Click(Module + "btnBack").Set(Module + "txTitle", "Cycle").Click(Module + "btnSearch");
            Assert.Contains("<td>Cycle</td>", page.Html);

            // "Select$0" is the list's postback argument for its first row, which shows that text
            // again.
            page = page.PostBack(Module + "lstSearch", "Select$0");
            Assert.Contains("<p>second</p></span>", page.Html);

            // An emptied text box clears the field, and an empty field shows as empty, also after
            // another text's content was shown and edited.
            page = page.Click(Module + "btnEdit").Set(Module + "tbContent", "").Click(Module + "btnSave");
            Assert.Contains("<span id=\"ifn_container_1_PortalModule_1_lbContent\"></span>", page.Html);
            page = page.Click(Module + "btnBack").Click(Module + "btnAdd").Set(Module + "tbTitle", "Cycle two")
                .Set(Module + "tbContent", "<p>two</p>").Click(Module + "btnSave").Click(Module + "btnEdit").Click(Module + "btnCancel");
            page = page.Click(Module + "btnBack").Click(Module + "btnSearch").PostBack(Module + "lstSearch", "Select$0").Click(Module + "btnEdit");
            Assert.Matches("id=\"ifn_container_1_PortalModule_1_tbContent\">\\s*</textarea>", page.Html);

            // Deleting from the view of "Cycle" leaves "Cycle two" listed; "<td>Cycle</td>" cannot
            // match the other row, since its closing tag would have to follow the first word
            // directly.
            page = page.Click(Module + "btnCancel").Click(Module + "btnDelete");
            Assert.True(page.Shows("PortalModule_1_txTitle") && !page.Shows("PortalModule_1_lbTitle"));
            Assert.Contains("<td>Cycle two</td>", page.Html);
            Assert.DoesNotContain("<td>Cycle</td>", page.Html);
        }

        [Fact]
        public void PagerShowsTheNextPage()
        {
            WebPage page = WebPage.Get("/");
            // Adds eleven texts titled "Paged 1" to "Paged 11", returning to the search view after
            // each save.
            for (int i = 1; i <= 11; i++)
            {
                page = page.Click(Module + "btnAdd").Set(Module + "tbTitle", "Paged " + i).Click(Module + "btnSave").Click(Module + "btnBack");
            }

            page = page.Set(Module + "txTitle", "Paged").Click(Module + "btnSearch");
            // By these assertions the first page of results ends at "Paged 10".
            Assert.Contains("<td>Paged 10</td>", page.Html);
            Assert.DoesNotContain("<td>Paged 11</td>", page.Html);

            // Posts the pager with argument "2", which moves the list to its second page.
            page = page.PostBack(Module + "ccSearchPager", "2");
            Assert.Contains("<td>Paged 11</td>", page.Html);
            Assert.DoesNotContain("<td>Paged 10</td>", page.Html);
        }
    }
}
