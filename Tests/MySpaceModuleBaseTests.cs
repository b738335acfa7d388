/*
 * Runs a MySpaceModuleBase subclass through a real Page request, so that InitProperties reads the
 * query string and the roles that Requests.Set puts on HttpContext.Current. The page adds the
 * module in OnInit and reads it in OnLoad, both inside ProcessRequest. ResizePhoto's scaling is
 * checked separately.
 */
using System;
using System.Drawing;
using System.Web;
using System.Web.UI;
using SyviRel.IfNuke.Web.UI;
using Xunit;

namespace SyviRel.Tests
{
    public class MySpaceModuleBaseTests
    {
        private class SpaceModule : MySpaceModuleBase
        {
            public string Read()
            {
                InitProperties();
                // Gives the values in the order CategoryId, ArticleId, AlbumId, PhotoId,
                // CanOperation; by the assertions below, an id missing from the query reads as -1.
                return string.Join(",", CategoryId, ArticleId, AlbumId, PhotoId, CanOperation);
            }
        }

        private class SpacePage : Page
        {
            private SpaceModule module = new SpaceModule();
            public string Properties;

            protected override void OnInit(EventArgs e)
            {
                base.OnInit(e);
                Controls.Add(module);
            }

            protected override void OnLoad(EventArgs e)
            {
                base.OnLoad(e);
                Properties = module.Read();
            }
        }

        private static string ReadProperties(string query, params string[] roles)
        {
            HttpContext context = Requests.Set(query, roles);
            SpacePage page = new SpacePage();
            page.ProcessRequest(context);
            return page.Properties;
        }

        [Fact]
        public void InitPropertiesReadsTheQueryStringAndRights()
        {
            Assert.Equal("3,-1,7,-1,False", ReadProperties("CategoryId=3&AlbumId=7"));
            // A user in the Administrators role gets CanOperation True; with no roles it is False.
            Assert.Equal("-1,4,-1,9,True", ReadProperties("ArticleId=4&PhotoId=9", "Administrators"));
        }

        [Fact]
        public void ResizePhotoFitsTheBoxKeepingTheRatio()
        {
            // 400x200 in a 100x100 box is bound by its width: a factor of 0.25 gives 100x50. A
            // photo already inside the box, such as 80x60, keeps its size.
            Assert.Equal(new Size(100, 50), MySpaceModuleBase.ResizePhoto(400, 200, 100, 100));
            Assert.Equal(new Size(50, 100), MySpaceModuleBase.ResizePhoto(200, 400, 100, 100));
            Assert.Equal(new Size(80, 60), MySpaceModuleBase.ResizePhoto(80, 60, 100, 100));
        }
    }
}
