/*
 * Checks that Layout splits a colon-separated string into left, content and right widths, and that
 * an empty string gives 25%, 49% and 25%.
 */
using SyviRel.IfNuke.Web.UI;
using Xunit;

namespace SyviRel.Tests
{
    public class LayoutTests
    {
        [Fact]
        public void ReadsTheGivenLayoutOrTheDefault()
        {
            Layout layout = new Layout("0%:70%:30%");
            Assert.Equal(new[] { "0%", "70%", "30%" }, new[] { layout.Left, layout.Content, layout.Right });

            layout = new Layout("");
            Assert.Equal(new[] { "25%", "49%", "25%" }, new[] { layout.Left, layout.Content, layout.Right });
        }
    }
}
