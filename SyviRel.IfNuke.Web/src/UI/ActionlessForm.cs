using System;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;

namespace SyviRel.IfNuke.Web.UI
{
    /// <summary>
    /// This is the very same form as a normal HtmlForm, except that the "action"
    /// field is always posted absolute form the domain root, eliminating needless
    /// querystring variables.
    /// </summary>
    public class ActionlessForm : HtmlForm
    {
        protected override void RenderAttributes(HtmlTextWriter writer)
        {
            // Intercept the normal behaviour
            StringWriter stringWriter = new StringWriter();
            HtmlTextWriter htmlWriter = new HtmlTextWriter(stringWriter);
            base.RenderAttributes(htmlWriter);

            string renderedAttributes = stringWriter.ToString();

            // Edit the contents (action=".."----^-----------^)
            int locAction = renderedAttributes.IndexOf("action=\"");

            if (locAction >= 0)
            {
                int actionAttributeLen = renderedAttributes.IndexOf("\"", locAction + 8) + 1;
                renderedAttributes = renderedAttributes.Remove(locAction, actionAttributeLen - locAction);

                // Filtering the URL is a great idea, since the user can influence it.
                PortalSecurity security = new PortalSecurity();

                // RawUrl is a safe replacement for PathAndQuery and AbsolutePath.
                renderedAttributes = renderedAttributes.Insert(locAction,
                    "action=\"" + security.InputFilter(
                        HttpContext.Current.Request.RawUrl,
                            PortalSecurity.FilterFlag.NoMarkup |
                            PortalSecurity.FilterFlag.NoScripting |
                            PortalSecurity.FilterFlag.NoAngleBrackets) 
                    + "\""
                    );
            }

            // This id is required for postbacks from controls
            if (ID != null)
            {
                locAction = renderedAttributes.IndexOf("id=\"");
                if (locAction >= 0)
                {
                    int actionAttributeLen = renderedAttributes.IndexOf("\"", locAction + 4) + 1;
                    renderedAttributes = renderedAttributes.Remove(locAction, actionAttributeLen - locAction);
                    renderedAttributes = renderedAttributes.Insert(locAction,
                        "id=\"" + ClientID + "\"");
                }
            }

            writer.Write(renderedAttributes);
        }
    }
}
