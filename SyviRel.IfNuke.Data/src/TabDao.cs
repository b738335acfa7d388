/*
 * Fetches a portal's visible root tabs by running core_SelectNormalRootTabs with portal and
 * visibility criteria, then maps the returned data set to TabEntity objects.
 */
using System.Collections.Generic;
using System.Data;
using SyviRel.IfNuke.BusinessEntities;
using SyviRel.XFramework;
using SyviRel.XFramework.Data;

namespace SyviRel.IfNuke.Data
{
    public class TabDao
    {
        public List<TabEntity> GetNormalRootTabs(int portalId)
        {
            CriteriaCollection cc = new CriteriaCollection();
            cc.Add("@PortalID", portalId);
            // Visibility is always passed as true, so hidden tabs are never requested.
            cc.Add("@IsVisible",true);

            DataSet dataSet = DataProvider.Instance().ExecuteDataSet("core_SelectNormalRootTabs", cc);
            return EntityHelper<TabEntity>.DataSetToEntityList(dataSet);
        }
    }
}
