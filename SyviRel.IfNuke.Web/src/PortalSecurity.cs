using System;
using System.Text.RegularExpressions;
using System.Web;

namespace SyviRel.IfNuke.Web
{
    /// <summary>
    /// Filters user input and answers the request's rights.
    /// </summary>
    public class PortalSecurity
    {
        [Flags]
        public enum FilterFlag
        {
            NoMarkup = 1,
            NoScripting = 2,
            NoAngleBrackets = 4
        }

        private static readonly Regex ScriptPattern = new Regex(
            @"<script[^>]*>.*?</script\s*>|javascript:|\bon\w+\s*=",
            RegexOptions.IgnoreCase | RegexOptions.Singleline);

        /// <summary>
        /// Drops script (script elements, javascript: and on... handlers), then angle brackets,
        /// then HTML-encodes what is left, as the flags ask.
        /// </summary>
        public string InputFilter(string userInput, FilterFlag filterType)
        {
            string output = userInput;
            if ((filterType & FilterFlag.NoScripting) == FilterFlag.NoScripting)
            {
                output = ScriptPattern.Replace(output, string.Empty);
            }
            if ((filterType & FilterFlag.NoAngleBrackets) == FilterFlag.NoAngleBrackets)
            {
                output = output.Replace("<", string.Empty).Replace(">", string.Empty);
            }
            if ((filterType & FilterFlag.NoMarkup) == FilterFlag.NoMarkup)
            {
                output = HttpUtility.HtmlEncode(output);
            }
            return output;
        }

        /// <summary>
        /// The request's user is in the role Administrators.
        /// </summary>
        public static bool IsPortalAdmin()
        {
            return HttpContext.Current.User != null && HttpContext.Current.User.IsInRole("Administrators");
        }

        /// <summary>
        /// A portal admin whose request says mode=edit.
        /// </summary>
        public static bool IsEditMode()
        {
            return IsPortalAdmin() && HttpContext.Current.Request.QueryString["mode"] == "edit";
        }

        /// <summary>
        /// The request names an admin control with ctl.
        /// </summary>
        public static bool IsAdminControl()
        {
            return !string.IsNullOrEmpty(HttpContext.Current.Request.QueryString["ctl"]);
        }
    }
}
