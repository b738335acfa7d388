using System.Web.UI;
using SyviRel.XFramework.Web.UI;

namespace SyviRel.IfNuke.Business
{
    /// <summary>
    /// Ties each child module to the parent module that was loaded before it.
    /// </summary>
    public class ModuleCommunicate
    {
        private IParentModule _parent;

        /// <summary>
        /// Called for each module as it is created: a child module is loaded to the last parent
        /// module handed in before it.
        /// </summary>
        public void LoadCommunicator(Control module)
        {
            if (module is IChildModule && _parent != null)
            {
                ((IChildModule)module).LoadMeToParent(_parent.ParentId);
            }
            if (module is IParentModule)
            {
                _parent = (IParentModule)module;
            }
        }
    }
}
