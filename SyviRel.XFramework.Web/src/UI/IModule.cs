using System.Web.UI;

namespace SyviRel.XFramework.Web.UI
{
    /// <summary>
    /// Web模块接口。
    /// </summary>
    internal interface IModule : IUserControl
    {
        #region Public Properties

        /// <summary>
        /// Id of the current selected record.
        /// </summary>
        int CurrentId
        {
            get;
        }

        int PageSize
        {
            get;
        }

        int PageIndex
        {
            get;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Refresh the current module.
        /// </summary>
        void Refresh();

        #endregion
    }
}
