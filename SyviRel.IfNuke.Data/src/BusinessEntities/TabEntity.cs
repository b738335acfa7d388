using System.Collections.Generic;
using SyviRel.IfNuke.Business;
using SyviRel.XFramework;
using SyviRel.XFramework.Data;

namespace SyviRel.IfNuke.BusinessEntities
{
    /// <summary>
    /// A page of the portal, a row of core_Tab.
    /// </summary>
    public class TabEntity : BusinessEntityBase
    {
        public static string TableName = "core_Tab";
        public static string IdName = "Id";

        public int Id { get; set; } = MagicValue.IdNull;
        public int PortalId { get; set; } = MagicValue.Int32Null;
        public int ParentId { get; set; } = MagicValue.Int32Null;
        public string Name { get; set; }
        public string Layout { get; set; }
        public string ContainerSrc { get; set; }
        public bool IsVisible { get; set; } = true;
        public int DisplayOrder { get; set; } = MagicValue.Int32Null;

        /// <summary>
        /// The panes of the skin that shows this tab, set at run time.
        /// </summary>
        [NotData]
        public List<string> Panes { get; set; }

        /// <summary>
        /// This tab's modules in one pane, in display order.
        /// </summary>
        public List<TabModule> GetTabModules(string pane)
        {
            CriteriaCollection criterias = new CriteriaCollection();
            criterias.Add("@TabId", Id);
            criterias.Add("@PaneName", pane);
            return EntityHelper<TabModule>.Select("core_SelectTabModules", criterias);
        }
    }
}
