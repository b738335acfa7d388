/*
 * Reads and updates per-photo counters: it counts pre_Comment rows tagged 'Gallery' for a photo
 * and raises its view count by one.
 */
using SyviRel.XFramework.Data;

namespace SyviRel.IfNuke.Data
{
    public class PhotoDao
    {
        public int GetCommentsCount(int photoId)
        {
            return (int)DataProvider.Instance().ExecuteScalar(
                "select count(Id) from pre_Comment where ApplicationKey='Gallery' and ParentId=" + photoId);
        }

        public void UpdateViewCount(int photoId)
        {
            // ISNULL treats a null ViewCount as 0, so the first view stores 1.
            DataProvider.Instance().ExecuteNonQuery(
                "Update pre_Photo SET ViewCount = ISNULL(ViewCount,0)+1 WHERE Id=" + photoId);
        }
    }
}
