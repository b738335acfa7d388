using SyviRel.IfNuke.BusinessEntities;
using SyviRel.XFramework.Data;

namespace SyviRel.IfNuke.Data
{
    public class ArticleDao
    {
        /// <summary>
        /// Increments view count on 1.
        /// </summary>
        /// <param name="id">Article Id field.</param>
        public void UpdateViewCount(int id)
        {
            DataProvider.Instance().ExecuteNonQuery(
                "Update pre_Article SET ReadCount = ISNULL(ReadCount,0)+1 WHERE Id=" + id);
        }

        /// <summary>
        /// Gets the Articles comments counts.
        /// </summary>
        /// <param name="id">Article Id field.</param>
        public int GetCommentsCount(int id)
        {
            return (int)DataProvider.Instance().ExecuteScalar(
                "SELECT COUNT(Id) FROM pre_Comment where ApplicationKey='Blog' and ParentId=" + id);
        }
    }
}
