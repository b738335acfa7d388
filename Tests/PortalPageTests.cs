/*
 * Fetches rendered portal pages from the running site and matches their HTML: which pane holds
 * which module container, the pane widths taken from each tab's layout, the container style link
 * and the form's action.
 */
using Xunit;

namespace SyviRel.Tests
{
    [Collection("Site")]
    public class PortalPageTests
    {
        [Fact]
        public void HomeTabShowsEachPanesModulesInTheirContainersWithTheDefaultLayout()
        {
            string html = WebPage.Get("/").Html;

            Assert.Matches("id=\"ifn_LeftPane\"[^>]*width: 25%;\"><div id=\"ifn_container_2_ContentPane\">", html);
            Assert.Matches("id=\"ifn_ContentPane\"[^>]*width: 49%;\"><div class=\"Container\">\\s*" +
                "<h2 id=\"ifn_container_1_HeaderPane\" class=\"ContainerHeader\">Texts</h2>", html);
            // The right pane is empty but still displayed with its width.
            Assert.Matches("id=\"ifn_RightPane\"[^>]*display: block;margin-left: 0%; width: 25%;\"></div>", html);
            Assert.DoesNotContain("ifn_container_2_HeaderPane", html);
            Assert.Contains("<link id=\"Containers__default_container_css\" href=\"/Containers/_default/container.css\"", html);
            // Enter in the search box triggers the search button through the default-button
            // script.
            Assert.Contains("id=\"ifn_container_1_PortalModule_1_txTitle\" onkeydown=\"return __DefaultButtonFunction(" +
                "&#39;ifn_container_1_PortalModule_1_btnSearch&#39;)\"", html);
        }

        [Fact]
        public void TabIdPicksTheOtherTabWithItsLayout()
        {
            string html = WebPage.Get("/Default.aspx?tabid=2").Html;

            Assert.Matches("id=\"ifn_LeftPane\"[^>]*width: 20%;\"></div>", html);
            Assert.Matches("id=\"ifn_ContentPane\"[^>]*width: 79%;\"><div class=\"Container\">\\s*" +
                "<h2 id=\"ifn_container_3_HeaderPane\" class=\"ContainerHeader\">About texts</h2>", html);
            // The second tab's layout hides the right pane, and tab 1's modules do not appear on
            // it.
            Assert.Matches("id=\"ifn_RightPane\"[^>]*display: none;", html);
            Assert.DoesNotContain("ifn_container_1_", html);
        }

        [Fact]
        public void FormActionIsTheRawUrlWithoutMarkup()
        {
            string html = WebPage.Get("/Default.aspx?tabid=2&q=<b>x</b><script>alert(1)</script>").Html;

            // The script element and the angle brackets are gone from the action, and "&" is
            // encoded in the attribute as "&amp;".
            Assert.Contains("<form method=\"post\" action=\"/Default.aspx?tabid=2&amp;q=bx/b\" id=\"Form\">", html);
        }
    }
}
