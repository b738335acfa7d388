/*
 * Base user control for skin pieces, adding a settable CSS class name.
 */
namespace SyviRel.IfNuke.Web.UI
{
    public class SkinObjectBase : PortalUserControlBase
    {
        private string _cssClass;
        #region Properties

        public string CssClass
        {
            get { return _cssClass; }
            set { _cssClass = value; }
        }
        #endregion
    }
}
