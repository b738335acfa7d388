/*
 * Declares a public data access class that has no members.
 */
using SyviRel.XFramework.Data;
namespace SyviRel.IfNuke.Data
{
    public class ArticleCategoryDao
    {
    }
}
