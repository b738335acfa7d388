/*
 * Reads the rewrite rules from the test folder's configuration after Requests.Set gives it a
 * current request, and checks the count of the two rules, their patterns and their targets.
 */
using SyviRel.IfNuke.Web.UrlRewriter;
using Xunit;

namespace SyviRel.Tests
{
    public class RewriterConfigurationTests
    {
        [Fact]
        public void GetConfigReadsTheRulesOfTheConfigurationFile()
        {
            Requests.Set("");

            RewriterRuleCollection rules = RewriterConfiguration.GetConfig().Rules;

            Assert.Equal(2, rules.Count);
            Assert.Equal("~/tab/(\\d+)\\.aspx", rules[0].LookFor);
            Assert.Equal("~/Default.aspx?tabid=$1", rules[0].SendTo);
            Assert.Equal("~/Example.aspx", rules[1].SendTo);
        }
    }
}
