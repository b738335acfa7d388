namespace SyviRel.XFramework.Web.UI
{
    /// <summary>
    /// 提供本地化资源字符串的用户控件接口。
    /// </summary>
    public interface IUserControl
    {
        /// <summary>
        /// Get localized string by key, class name: GlobalResource.
        /// </summary>
        /// <param name="resourceKey">Resource key.</param>
        string GetResourceString(string resourceKey);

        /// <summary>
        /// Get localized string by resource key and class name.
        /// </summary>
        /// <param name="resourceKey">Resource key.</param>
        /// <param name="className">Resource class.</param>
        string GetResourceString(string resourceKey, string className);

        string GetResourceStringFromDB(string resourceKey);

    }
}
