using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Security.Principal;
using System.Web;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SyviRel.Tests
{
    /// <summary>
    /// Sets HttpContext.Current to a request with the given query string and user roles.
    /// </summary>
    internal static class Requests
    {
        /// <summary>
        /// Runs when the test assembly loads, before any test reads the web configuration.
        /// </summary>
        [ModuleInitializer]
        internal static void SetUp()
        {
            // Mono's web configuration takes the application's paths from these, and reads the
            // web.config in the test folder as a hosted application does.
            AppDomain.CurrentDomain.SetData(".appVPath", "/");
            AppDomain.CurrentDomain.SetData(".appPath", AppDomain.CurrentDomain.BaseDirectory);
            AppDomain.CurrentDomain.SetData(".:!MonoAspNetHostedApp!:.", "yes");
        }

        public static HttpContext Set(string query, params string[] roles)
        {
            HttpContext context = new HttpContext(
                new HttpRequest("Default.aspx", "http://127.0.0.1/Default.aspx", query),
                new HttpResponse(new StringWriter()));
            context.User = new GenericPrincipal(new GenericIdentity("user"), roles);
            HttpContext.Current = context;
            return context;
        }
    }
}

namespace System.Runtime.CompilerServices
{
    [AttributeUsage(AttributeTargets.Method)]
    internal sealed class ModuleInitializerAttribute : Attribute
    {
    }
}
