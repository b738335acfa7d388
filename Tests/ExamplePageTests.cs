/*
 * Drives Example.aspx through WebPage in the Site collection, one test for each module on the
 * page: tabs, a standard module over tabs, and modules, a simple one over tab modules. Each step
 * sets fields, clicks a button or posts back a control and gets the next page, then checks the
 * rendered HTML and which controls it shows. The steps rely on existing rows such as Home, About,
 * Side texts and About texts, and on what each earlier step saved.
 */
using Xunit;

namespace SyviRel.Tests
{
    [Collection("Site")]
    public class ExamplePageTests
    {
        [Fact]
        public void StandardModuleSearchesAddsEditsPagesViewsAndDeletesTabs()
        {
            // A search for Home must list Home but not About, so the name filter narrows the list.
            WebPage page = WebPage.Get("/Example.aspx").Set("tabs$txName", "Home").Click("tabs$btnSearch");
            Assert.Contains("<td>Home</td>", page.Html);
            Assert.DoesNotContain("<td>About</td>", page.Html);

            // Save after Add shows the new tab in view mode, its labels filled and IsVisible
            // rendered as True.
            page = page.Click("tabs$btnAdd").Set("tabs$tbName", "Example").Set("tabs$tbLayout", "10%:80%:10%")
                .Set("tabs$cbIsVisible", "on").Click("tabs$btnSave");
            Assert.Contains("<span id=\"tabs_lbName\">Example</span>", page.Html);
            Assert.Contains("<span id=\"tabs_lbIsVisible\">True</span>", page.Html);

            page = page.Click("tabs$btnEdit").Set("tabs$tbName", "Example tab").Click("tabs$btnSave");
            Assert.Contains("<span id=\"tabs_lbName\">Example tab</span>", page.Html);
            page = page.Click("tabs$btnEdit").Click("tabs$btnCancel");
            // Cancel leaves edit mode: the label shows again and the text box is gone.
            Assert.True(page.Shows("tabs_lbName") && !page.Shows("tabs_tbName"));

            // An empty name lists every tab; Example tab falls on page 2, so the pager must be
            // posted back with argument 2 to reach it.
            page = page.Click("tabs$btnBack").Set("tabs$txName", "").Click("tabs$btnSearch");
            Assert.Contains("<td>About</td>", page.Html);
            Assert.DoesNotContain("<td>Example tab</td>", page.Html);
            page = page.PostBack("tabs$ccSearchPager", "2");
            Assert.Contains("<td>Example tab</td>", page.Html);

            // Select$0 opens the first row of the current page, here Example tab.
            page = page.PostBack("tabs$lstSearch", "Select$0");
            Assert.Contains("<span id=\"tabs_lbLayout\">10%:80%:10%</span>", page.Html);

            // Home has no layout: it shows none, also after Example tab's was shown and edited.
            page = page.Click("tabs$btnEdit").Click("tabs$btnCancel").Click("tabs$btnBack").PostBack("tabs$ccSearchPager", "1");
            page = page.PostBack("tabs$lstSearch", "Select$0");
            Assert.Contains("<span id=\"tabs_lbLayout\"></span>", page.Html);
            page = page.Click("tabs$btnEdit");
            // The pattern needs a non-empty value attribute before the tbLayout id, so an empty or
            // missing value passes.
            Assert.DoesNotMatch("value=\"[^\"]+\"[^>]*id=\"tabs_tbLayout\"", page.Html);

            // An emptied text box clears the field.
            page = page.Click("tabs$btnCancel").Click("tabs$btnBack").PostBack("tabs$ccSearchPager", "2").PostBack("tabs$lstSearch", "Select$0");
            page = page.Click("tabs$btnEdit").Set("tabs$tbLayout", "").Click("tabs$btnSave");
            Assert.Contains("<span id=\"tabs_lbLayout\"></span>", page.Html);

            // Delete returns to search mode, with the search box shown, and the tab is gone from
            // the list.
            page = page.Click("tabs$btnDelete");
            Assert.True(page.Shows("tabs_txName") && !page.Shows("tabs_lbName"));
            Assert.DoesNotContain("<td>Example tab</td>", page.Html);
        }

        [Fact]
        public void SimpleModuleSearchesAddsEditsAndDeletesTabModules()
        {
            // Tab 1 lists Side texts but not About texts, so the search filters by the chosen tab.
            WebPage page = WebPage.Get("/Example.aspx").Set("modules$ddTabId", "1").Click("modules$btnSearch");
            Assert.Contains("<td>Side texts</td>", page.Html);
            Assert.DoesNotContain("<td>About texts</td>", page.Html);

            // The new module goes on tab 2 in TopPane, and its grid row then shows the title
            // followed by the pane.
            page = page.Set("modules$ddTabId", "2").Click("modules$btnAdd").Set("modules$deTabId", "2")
                .Set("modules$tbPaneName", "TopPane").Set("modules$tbTitle", "Example module").Click("modules$btnSave");
            Assert.Contains("<td>Example module</td><td>TopPane</td>", page.Html);

            // Example module has no file: it shows none, also after About texts' file was shown.
            page = page.PostBack("modules$lstSearch", "Select$0").Click("modules$btnBack").PostBack("modules$lstSearch", "Select$1");
            // Select$1 opens Example module straight into its edit boxes; tbFileSrc must hold no
            // value while the tab list has About, value 2, selected.
            Assert.DoesNotMatch("value=\"[^\"]+\"[^>]*id=\"modules_tbFileSrc\"", page.Html);
            Assert.Contains("<option selected=\"selected\" value=\"2\">About</option>", page.Html);
            page = page.Set("modules$tbTitle", "Example module 2").Set("modules$tbPaneName", "").Click("modules$btnSave");
            // An emptied pane name is saved empty, which the grid renders as a non-breaking space.
            Assert.Contains("<td>Example module 2</td><td>&nbsp;</td>", page.Html);

            page = page.PostBack("modules$lstSearch", "Select$1").Click("modules$btnCancel");
            // Cancel and, below, Back both return from the edit boxes to search mode.
            Assert.True(page.Shows("modules_txTitle") && !page.Shows("modules_tbTitle"));
            page = page.PostBack("modules$lstSearch", "Select$1").Click("modules$btnBack");
            Assert.True(page.Shows("modules_txTitle") && !page.Shows("modules_tbTitle"));

            // Delete$1 deletes the row from the grid without opening it first.
            page = page.PostBack("modules$lstSearch", "Delete$1");
            Assert.DoesNotContain("<td>Example module 2</td>", page.Html);

            page = page.Click("modules$btnAdd").Set("modules$deTabId", "2").Set("modules$tbTitle", "Short lived").Click("modules$btnSave");
            // Short lived becomes row 1 on tab 2, after About texts; Delete in the edit form
            // returns to search mode and removes it.
            page = page.PostBack("modules$lstSearch", "Select$1").Click("modules$btnDelete");
            Assert.True(page.Shows("modules_txTitle") && !page.Shows("modules_tbTitle"));
            Assert.DoesNotContain("<td>Short lived</td>", page.Html);
        }
    }
}
