using SyviRel.XFramework;

namespace SyviRel.IfNuke.BusinessEntities
{
    /// <summary>
    /// HTML text of a module instance, a row of core_HtmlText.
    /// </summary>
    public class HtmlTextEntity : BusinessEntityBase
    {
        public static string TableName = "core_HtmlText";
        public static string IdName = "Id";

        public int Id { get; set; } = MagicValue.IdNull;
        public int ModuleInstanceId { get; set; } = MagicValue.Int32Null;
        public string Title { get; set; }
        public string Content { get; set; }
    }
}
