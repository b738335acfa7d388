using System.Web.UI;

namespace SyviRel.IfNuke.Web.UI
{
    /// <summary>
    /// Base of the portal's user controls: skins, containers and skin objects.
    /// </summary>
    public class PortalUserControlBase : UserControl
    {
        /// <summary>
        /// Gets a string of a global resource class.
        /// </summary>
        public string GetResourceString(string key, string className)
        {
            return (string)GetGlobalResourceObject(className, key);
        }
    }
}
