using System.Collections.Generic;
using System.Web;
using SyviRel.IfNuke.BusinessEntities;
using SyviRel.IfNuke.Data;
using SyviRel.XFramework.Data;

namespace SyviRel.IfNuke.Web
{
    /// <summary>
    /// The portal's settings for the current request, read once and kept in HttpContext.Items.
    /// </summary>
    public class PortalSetting
    {
        /// <summary>
        /// The tab that the query string's tabid names, else the portal's home tab.
        /// </summary>
        public static TabEntity ActiveTab
        {
            get
            {
                TabEntity tab = (TabEntity)HttpContext.Current.Items["ActiveTab"];
                if (tab == null)
                {
                    string tabId = HttpContext.Current.Request.QueryString["tabid"];
                    int id = string.IsNullOrEmpty(tabId)
                        ? new PortalDao().GetDefaultTabId(int.Parse(HostSettings["PortalId"]))
                        : int.Parse(tabId);
                    tab = EntityHelper<TabEntity>.Select(id);
                    HttpContext.Current.Items["ActiveTab"] = tab;
                }
                return tab;
            }
        }

        /// <summary>
        /// The portal-wide container, empty when the host settings name none.
        /// </summary>
        public static string ContainerSrc
        {
            get
            {
                string containerSrc;
                HostSettings.TryGetValue("ContainerSrc", out containerSrc);
                return containerSrc;
            }
        }

        private static Dictionary<string, string> HostSettings
        {
            get
            {
                Dictionary<string, string> settings = (Dictionary<string, string>)HttpContext.Current.Items["HostSettings"];
                if (settings == null)
                {
                    settings = new HostSettingDao().GetSettings();
                    HttpContext.Current.Items["HostSettings"] = settings;
                }
                return settings;
            }
        }
    }
}
