/*
 * Reads data settings from an XML configuration file. Each getter reloads the file on every call
 * and reads one node under configuration/ifnuke/data, trimmed. A missing node makes the getter
 * throw.
 */
using System;
using System.Xml;
using System.Web;

namespace SyviRel.XFramework
{
    internal class Config
    {
        public static XmlDocument LoadConfigFile()
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            try
            {
                doc.Load(HttpContext.Current.Server.MapPath("~/web.config"));
            } 
            catch
            {
                // Reached when the web path cannot be used, for example when there is no current
                // HttpContext outside ASP.NET. The relative name resolves against the working
                // directory.
                doc.Load("app.config");
            }
            return doc;
        }

        public static string GetDataProviderName()
        {
            XmlDocument doc = LoadConfigFile();
            return doc.SelectSingleNode("configuration/ifnuke/data/providerName").InnerText.Trim();
        }

        public static string GetConnectionString()
        {
            XmlDocument doc = LoadConfigFile();
            return doc.SelectSingleNode("configuration/ifnuke/data/connectionString").InnerText.Trim();
        }
    }
}
