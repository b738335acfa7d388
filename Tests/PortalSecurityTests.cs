/*
 * Checks PortalSecurity.InputFilter on one URL with each flag and with all three together. Also
 * checks the static checks that read the query string and the roles of HttpContext.Current set by
 * Requests.Set.
 */
using SyviRel.IfNuke.Web;
using Xunit;

namespace SyviRel.Tests
{
    public class PortalSecurityTests
    {
        private const string Url = "/Default.aspx?a=<script>go()</script>&b=<i onclick=x()>i</i>&c=javascript:y()";

        [Fact]
        public void InputFilterAppliesEachFlagAndTheirMix()
        {
            PortalSecurity security = new PortalSecurity();

            // NoScripting drops the script element with its content, the "onclick=" and the
            // "javascript:" prefix.
            Assert.Equal("/Default.aspx?a=&b=<i x()>i</i>&c=y()",
                security.InputFilter(Url, PortalSecurity.FilterFlag.NoScripting));
            Assert.Equal("/Default.aspx?a=scriptgo()/script&b=i onclick=x()i/i&c=javascript:y()",
                security.InputFilter(Url, PortalSecurity.FilterFlag.NoAngleBrackets));
            // NoMarkup HTML-encodes the whole string, including the "&" between parameters.
            Assert.Equal("/Default.aspx?a=&lt;script&gt;go()&lt;/script&gt;&amp;b=&lt;i onclick=x()&gt;i&lt;/i&gt;&amp;c=javascript:y()",
                security.InputFilter(Url, PortalSecurity.FilterFlag.NoMarkup));
            // With all flags there is no "&lt;" in the result, so the brackets and scripting are
            // removed rather than encoded; only the "&" still gets encoded.
            Assert.Equal("/Default.aspx?a=&amp;b=i x()i/i&amp;c=y()",
                security.InputFilter(Url, PortalSecurity.FilterFlag.NoMarkup | PortalSecurity.FilterFlag.NoScripting | PortalSecurity.FilterFlag.NoAngleBrackets));
        }

        [Fact]
        public void ChecksReadTheRequest()
        {
            Requests.Set("tabid=1");
            Assert.False(PortalSecurity.IsAdminControl());
            Assert.False(PortalSecurity.IsPortalAdmin());

            // A ctl parameter marks an admin control. mode=edit alone, with no Administrators
            // role, is not edit mode.
            Requests.Set("ctl=Login&mode=edit");
            Assert.True(PortalSecurity.IsAdminControl());
            Assert.False(PortalSecurity.IsEditMode());

            Requests.Set("mode=view", "Administrators");
            Assert.True(PortalSecurity.IsPortalAdmin());
            Assert.False(PortalSecurity.IsEditMode());

            Requests.Set("mode=edit", "Administrators");
            Assert.True(PortalSecurity.IsEditMode());
        }
    }
}
