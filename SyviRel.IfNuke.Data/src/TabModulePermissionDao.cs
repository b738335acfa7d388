/*
 * Deletes every core_TabModulePermission row linked to one tab module.
 */
using SyviRel.IfNuke.BusinessEntities;
using SyviRel.XFramework.Data;

namespace SyviRel.IfNuke.Data
{
    public class TabModulePermissionDao
    {
        public void ClearPermissions(int tabModuleId)
        {
            // An id with no matching rows deletes nothing.
            string sql = "delete from core_TabModulePermission where TabModuleId =" + tabModuleId;
            DataProvider.Instance().ExecuteNonQuery(sql);
        }
    }
}
