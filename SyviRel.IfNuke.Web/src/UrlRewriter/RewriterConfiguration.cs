/*
 * Holds URL rewrite rules read from the RewriterConfig section. GetConfig caches the section
 * object in the ASP.NET cache and returns it from there on later calls.
 */
using System;
using System.Web;
using System.Configuration;
using System.Xml.Serialization;

namespace SyviRel.IfNuke.Web.UrlRewriter
{
    [Serializable(), XmlRoot("RewriterConfig")]
    public class RewriterConfiguration
    {
        private RewriterRuleCollection rules;

        public RewriterRuleCollection Rules
        {
            get { return rules; }
            set { rules = value; }
        }

        public static RewriterConfiguration GetConfig()
        {
            // The section is read only on a cache miss.
            if (HttpContext.Current.Cache["RewriterConfig"] == null)
                HttpContext.Current.Cache.Insert("RewriterConfig", ConfigurationSettings.GetConfig("RewriterConfig"));
            return (RewriterConfiguration)HttpContext.Current.Cache["RewriterConfig"];
        }
    }
}
