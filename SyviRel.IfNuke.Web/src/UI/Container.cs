/*
 * Module container control that keeps in view state whether move and delete are allowed. It also
 * derives a module id from its client ID and exposes its own folder for asset paths.
 */
using System;

namespace SyviRel.IfNuke.Web.UI
{
    /// <summary>
    /// Summary description for Container.
    /// </summary>
    public class Container : PortalUserControlBase
    {
        public bool IsCanMoveAndDelete
        {
            // Reads as false until a value is stored; Page_Load sets it on every load from the
            // admin and edit-mode checks.
            get { if (ViewState["IsCanMoveAndDelete"] == null) return false; else return (bool)ViewState["IsCanMoveAndDelete"]; }
            set { ViewState["IsCanMoveAndDelete"] = value; }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            IsCanMoveAndDelete = PortalSecurity.IsPortalAdmin() && PortalSecurity.IsEditMode();
        }

        #region properties
        public string TabModuleId
        {
            // Every occurrence of the prefix is removed, so an ID of ifn_container_12 yields 12.
            get { return ClientID.Replace("ifn_container_", string.Empty); }
        }

        public string ContainerPath
        {
            get { return TemplateSourceDirectory + "/"; }
        }
        #endregion

    }
}
