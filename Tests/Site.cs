using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using Xunit;

namespace SyviRel.Tests
{
    /// <summary>
    /// Starts the site as the README's start command does (start.sh, here on port 18080 and
    /// without its build, which the test run has done), for the tests of the "Site" collection.
    /// </summary>
    public class Site : IDisposable
    {
        public const string Address = "http://127.0.0.1:18080";
        private readonly Process process;

        public Site()
        {
            ProcessStartInfo start = new ProcessStartInfo("bash", "start.sh") { WorkingDirectory = StandIn.Root, UseShellExecute = false };
            start.EnvironmentVariables["PORT"] = "18080";
            start.EnvironmentVariables["SKIP_BUILD"] = "1";
            process = Process.Start(start);
            for (int i = 0; ; i++)
            {
                try
                {
                    WebPage.Get("/Default.aspx");
                    break;
                }
                catch (WebException)
                {
                    if (i == 600) throw;
                    Thread.Sleep(200);
                }
            }
        }

        public void Dispose()
        {
            Process.Start("kill", "-TERM " + process.Id).WaitForExit();
            process.WaitForExit(30000);
        }
    }

    [CollectionDefinition("Site")]
    public class SiteCollection : ICollectionFixture<Site>
    {
    }

    /// <summary>
    /// A page of the site as a browser holds it: its HTML, and its form's fields, which it posts
    /// back with a clicked button or a __doPostBack target.
    /// </summary>
    public class WebPage
    {
        public readonly string Html;
        private readonly Uri action;
        private readonly Dictionary<string, string> fields = new Dictionary<string, string>();
        private readonly Dictionary<string, string> buttons = new Dictionary<string, string>();
        private readonly HashSet<string> names = new HashSet<string>();

        private WebPage(Uri address, string html)
        {
            Html = html;
            action = new Uri(address, Attribute(Regex.Match(html, "<form [^>]*>").Value, "action"));
            foreach (Match input in Regex.Matches(html, "<input [^>]*>"))
            {
                string type = Attribute(input.Value, "type"), name = Attribute(input.Value, "name");
                names.Add(name);
                if (type == "submit") buttons[name] = Attribute(input.Value, "value");
                else if (type != "checkbox" || input.Value.Contains("checked=")) fields[name] = Attribute(input.Value, "value") ?? (type == "checkbox" ? "on" : "");
            }
            foreach (Match text in Regex.Matches(html, "<textarea [^>]*name=\"([^\"]*)\"[^>]*>(.*?)</textarea>", RegexOptions.Singleline))
            {
                fields[text.Groups[1].Value] = HttpUtility.HtmlDecode(text.Groups[2].Value).TrimStart('\r', '\n');
            }
            foreach (Match select in Regex.Matches(html, "<select name=\"([^\"]*)\".*?</select>", RegexOptions.Singleline))
            {
                Match option = Regex.Match(select.Value, "<option selected=\"selected\" value=\"([^\"]*)\"");
                if (!option.Success) option = Regex.Match(select.Value, "<option value=\"([^\"]*)\"");
                fields[select.Groups[1].Value] = HttpUtility.HtmlDecode(option.Groups[1].Value);
            }
        }

        public static WebPage Get(string path)
        {
            using (WebClient client = new WebClient())
            {
                // As it stands: a browser may send markup in a query string unescaped.
#pragma warning disable 618
                Uri address = new Uri(Site.Address + path, true);
#pragma warning restore 618
                return new WebPage(address, client.DownloadString(address));
            }
        }

        /// <summary>Sets the field whose name ends with the given one; "on" checks a check box.</summary>
        public WebPage Set(string name, string value)
        {
            fields[names.Concat(fields.Keys).Distinct().Single(key => key.EndsWith(name))] = value;
            return this;
        }

        public WebPage Click(string button)
        {
            string name = buttons.Keys.Single(key => key.EndsWith(button));
            return Post(new KeyValuePair<string, string>(name, buttons[name]));
        }

        /// <summary>Posts back as __doPostBack(target, argument), the target named by its end.</summary>
        public WebPage PostBack(string target, string argument)
        {
            fields["__EVENTTARGET"] = Regex.Match(Html, "__doPostBack\\(&#39;([^&]*" + Regex.Escape(target) + ")&#39;").Groups[1].Value;
            fields["__EVENTARGUMENT"] = argument;
            return Post();
        }

        /// <summary>Whether the element with the given id end is on the page.</summary>
        public bool Shows(string id)
        {
            return Regex.IsMatch(Html, "id=\"[^\"]*" + id + "\"");
        }

        private WebPage Post(params KeyValuePair<string, string>[] extra)
        {
            using (WebClient client = new WebClient())
            {
                client.Headers[HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded";
                return new WebPage(action, client.UploadString(action, string.Join("&",
                    fields.Concat(extra).Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value)))));
            }
        }

        private static string Attribute(string tag, string name)
        {
            Match value = Regex.Match(tag, " " + name + "=\"([^\"]*)\"");
            return value.Success ? HttpUtility.HtmlDecode(value.Groups[1].Value) : null;
        }
    }
}
