using SyviRel.XFramework.Data;

namespace SyviRel.IfNuke.Data
{
    public class UserDao
    {
        /// <summary>
        /// Updates the user's password in the database
        /// </summary>
        public void UpdatePassword(int userId, string password)
        {
            string sql = "Update core_User SET Password='" + (password ?? string.Empty).Replace("'", "''") + "' WHERE Id=" + userId;
            DataProvider.Instance().ExecuteNonQuery(sql);
        }
    }
}
