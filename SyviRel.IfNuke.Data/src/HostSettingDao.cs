/*
 * Loads every row of core_HostSetting into a dictionary, using the first column (name) as the key
 * and the second (value) as its value.
 */
using System.Data;
using SyviRel.XFramework.Data;
using System.Collections.Generic;

namespace SyviRel.IfNuke.Data
{
    public class HostSettingDao
    {
        public Dictionary<string, string> GetSettings()
        {
            Dictionary<string, string> settings = new Dictionary<string,string>();

            string sql = "select name, value from core_HostSetting order by name";
            DataRowCollection rows = DataProvider.Instance().ExecuteDataSet(sql).Tables[0].Rows;
            foreach (DataRow r in rows)
            {
                // Dictionary.Add throws on a repeated name, so duplicate names fail the whole
                // load, and a DBNull value becomes an empty string through ToString.
                settings.Add(r[0].ToString(),r[1].ToString());
            }

            return settings;
        }

    }
}
