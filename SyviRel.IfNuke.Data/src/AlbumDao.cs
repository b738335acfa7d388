/*
 * Runs album queries through the shared DataProvider instance: counting an album's rows in
 * pre_Photo, setting an album's cover id in pre_Album, and listing a user's albums as Id and Name
 * pairs.
 */
using System.Collections.Generic;
using System.Data;
using SyviRel.XFramework.Data;

namespace SyviRel.IfNuke.Data
{
    public class AlbumDao
    {
        public int GetPhotosCount(int albumId)
        {
            // COUNT returns a row even for an album with no photos, so the result is 0 rather than
            // empty.
            return (int) DataProvider.Instance().ExecuteScalar(
                "SELECT COUNT(Id) FROM pre_Photo WHERE AlbumId=" + albumId);
        }

        public void SetCover(int albumId, int coverId)
        {
            DataProvider.Instance().ExecuteNonQuery(
                "UPDATE pre_Album SET CoverId = " + coverId + " WHERE Id = " + albumId);
        }

        public Dictionary<string,string> GetNameValueList(int userId)
        {
            // Only Id and Name are selected, in that column order, for the dictionary conversion.
            string sql = "select Id, Name from pre_Album where UserId=" + userId;
            DataTable dt = DataProvider.Instance().ExecuteDataSet(sql).Tables[0];

            return DataProvider.ConvertTableToDictionary(dt);
        }
    }
}
