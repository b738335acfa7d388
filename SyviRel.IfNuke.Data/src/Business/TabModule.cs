using SyviRel.XFramework;

namespace SyviRel.IfNuke.Business
{
    /// <summary>
    /// A module placed in a pane of a tab, a row of core_TabModule.
    /// </summary>
    public class TabModule : BusinessEntityBase
    {
        public static string TableName = "core_TabModule";
        public static string IdName = "Id";

        public int Id { get; set; } = MagicValue.IdNull;
        public int TabId { get; set; } = MagicValue.Int32Null;
        public string PaneName { get; set; }
        public int DisplayOrder { get; set; } = MagicValue.Int32Null;
        public string Title { get; set; }
        public string FileSrc { get; set; }
        public string Alignment { get; set; }
        public string ContainerSrc { get; set; }
        public bool IsDisplayContainer { get; set; } = true;

        /// <summary>
        /// The container that shows the module, chosen at run time.
        /// </summary>
        [NotData]
        public string RuntimeContainerSrc { get; set; }

        /// <summary>
        /// The folder of RuntimeContainerSrc, with a trailing slash.
        /// </summary>
        [NotData]
        public string RuntimeContainerPath { get; set; }
    }
}
