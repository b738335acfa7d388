/*
 * Counts the modules in one pane of a tab and rewrites a single tab module's display order in
 * core_TabModule.
 */
using SyviRel.IfNuke.BusinessEntities;
using SyviRel.XFramework;
using SyviRel.XFramework.Data;

namespace SyviRel.IfNuke.Data
{
    public class TabModuleDao
    {
        public int GetPaneModuleCount(int tabId, string pane)
        {
            // A null pane becomes an empty name, and single quotes are doubled so that a pane
            // named Left's stays inside the SQL string literal.
            string sql = "select count(Id) from core_TabModule where TabId=" + tabId + " and PaneName='" + (pane ?? string.Empty).Replace("'", "''") + "'";

            return (int) DataProvider.Instance().ExecuteScalar(sql);
        }

        public void UpdateOrder(int id, int order)
        {
            // Both values are ints, so string.Format inserts plain numbers.
            string sql = string.Format("update core_TabModule set displayorder={0} where Id={1}", order, id);

            DataProvider.Instance().ExecuteNonQuery(sql);
        }
    }
}
