using System.Configuration;
using System.Xml;
using System.Xml.Serialization;

namespace SyviRel.IfNuke.Web.UrlRewriter
{
    /// <summary>
    /// Reads the RewriterConfig section of a configuration file into a RewriterConfiguration.
    /// </summary>
    public class RewriterConfigSerializerSectionHandler : IConfigurationSectionHandler
    {
        public object Create(object parent, object configContext, XmlNode section)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(RewriterConfiguration));
            return serializer.Deserialize(new XmlNodeReader(section));
        }
    }
}
