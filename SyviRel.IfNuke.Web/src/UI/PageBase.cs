using System.Web.UI;
using System.Web.UI.HtmlControls;

namespace SyviRel.IfNuke.Web.UI
{
    /// <summary>
    /// Base of the portal's pages.
    /// </summary>
    public class PageBase : Page
    {
        /// <summary>
        /// Links a style sheet of the site into the page head, once for each key.
        /// </summary>
        public void AddStyleSheet(string key, string path)
        {
            if (Header.FindControl(key) != null)
            {
                return;
            }

            HtmlLink link = new HtmlLink();
            link.ID = key;
            link.Href = ResolveUrl("~/" + path);
            link.Attributes["rel"] = "stylesheet";
            link.Attributes["type"] = "text/css";
            Header.Controls.Add(link);
        }
    }
}
