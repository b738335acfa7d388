using System.Collections.Generic;
using SyviRel.IfNuke.BusinessEntities;
using SyviRel.XFramework;
using SyviRel.XFramework.Data;

namespace SyviRel.IfNuke.Data
{
    public class HtmlTextDao
    {
        /// <summary>
        /// Gets a HtmlTextEntity instance by it's module instance id.
        /// </summary>
        /// <returns>Success - a HtmlTextEntity instance or Failure - null.</returns>
        public HtmlTextEntity GetByModuleInstanceId(int moduleInstanceId)
        {
            CriteriaCollection criterias = new CriteriaCollection();
            criterias.Add("@ModuleInstanceId", moduleInstanceId);

            List<HtmlTextEntity> fetched = EntityHelper<HtmlTextEntity>.Select(criterias);
            if (fetched == null || fetched.Count == 0 || fetched.Count > 1) return null;

            return fetched[0];
        }
    }
}
