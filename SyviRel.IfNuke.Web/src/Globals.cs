using System.Text.RegularExpressions;

namespace SyviRel.IfNuke.Web
{
    public class Globals
    {
        /// <summary>
        /// Turns a string into one usable as a control ID or key: each character other than a
        /// letter, digit or underscore becomes an underscore.
        /// </summary>
        public static string CreateValidID(string inputValue)
        {
            return Regex.Replace(inputValue, "[^A-Za-z0-9_]", "_");
        }
    }
}
