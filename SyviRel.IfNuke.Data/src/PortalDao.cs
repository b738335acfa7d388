/*
 * Returns a portal's HomeTabId by a direct scalar query on core_Portal.
 */
using SyviRel.IfNuke.BusinessEntities;
using SyviRel.XFramework;
using SyviRel.XFramework.Data;

namespace SyviRel.IfNuke.Data
{
    public class PortalDao
    {
        public int GetDefaultTabId(int portalId)
        {
            // The id is an int, so the SQL text gets a plain number.
            string sql = "select HomeTabId from core_Portal where Id=" + portalId;
            return (int) DataProvider.Instance().ExecuteScalar(sql);
        }
    }
}
