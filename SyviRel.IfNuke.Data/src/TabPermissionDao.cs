/*
 * Removes all core_TabPermission rows for a given tab id in one delete statement.
 */
using SyviRel.IfNuke.BusinessEntities;
using SyviRel.XFramework.Data;

namespace SyviRel.IfNuke.Data
{
    public class TabPermissionDao
    {
        public void ClearPermissions(int tabId)
        {
            string sql = "delete from core_TabPermission where TabId =" + tabId;
            DataProvider.Instance().ExecuteNonQuery(sql);
        }
    }
}
