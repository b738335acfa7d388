/*
 * Runs each DAO against the database in the Database collection, so these tests never run in
 * parallel with EntityHelperTests or each other. Each test inserts its own rows through StandIn or
 * EntityHelper, calls one DAO method and reads the outcome back with a query or an assertion on
 * the result. Rows of other tests stay in the same tables, so each test keys its rows by its own
 * user, tab, portal or module number and asserts only on rows with that key.
 */
using System.Collections.Generic;
using System.Linq;
using SyviRel.IfNuke.BusinessEntities;
using SyviRel.IfNuke.Data;
using SyviRel.XFramework.Data;
using Xunit;

namespace SyviRel.Tests
{
    [Collection("Database")]
    public class DaoTests
    {
        [Fact]
        public void AlbumDaoCountsPhotos()
        {
            // The album Id returned by StandIn.Insert ties both photos to this album, so the count
            // must be exactly 2.
            int albumId = StandIn.Insert("INSERT INTO pre_Album (UserId, Name) VALUES (@p0, @p1)", 1, "Count");
            StandIn.Insert("INSERT INTO pre_Photo (AlbumId) VALUES (@p0)", albumId);
            StandIn.Insert("INSERT INTO pre_Photo (AlbumId) VALUES (@p0)", albumId);

            Assert.Equal(2, new AlbumDao().GetPhotosCount(albumId));
        }

        [Fact]
        public void AlbumDaoSetsTheCover()
        {
            int albumId = StandIn.Insert("INSERT INTO pre_Album (UserId, Name) VALUES (@p0, @p1)", 1, "Cover");

            // The test only checks that SetCover writes the given 9 into CoverId of the album it
            // names.
            new AlbumDao().SetCover(albumId, 9);

            Assert.Equal(9, StandIn.Sql("SELECT CoverId FROM pre_Album WHERE Id = @p0", albumId));
        }

        [Fact]
        public void AlbumDaoListsTheUsersAlbums()
        {
            int first = StandIn.Insert("INSERT INTO pre_Album (UserId, Name) VALUES (@p0, @p1)", 20, "Trips");
            int second = StandIn.Insert("INSERT INTO pre_Album (UserId, Name) VALUES (@p0, @p1)", 20, "Pets");
            // The album of user 21 must be left out; the expected dictionary maps each album name
            // of user 20 to its Id as a string.
            StandIn.Insert("INSERT INTO pre_Album (UserId, Name) VALUES (@p0, @p1)", 21, "Other");

            Dictionary<string, string> albums = new AlbumDao().GetNameValueList(20);

            Assert.Equal(new Dictionary<string, string> { { "Trips", first.ToString() }, { "Pets", second.ToString() } }, albums);
        }

        [Fact]
        public void ArticleDaoCountsReads()
        {
            // ReadCount starts as NULL, so reaching 2 after two calls means UpdateViewCount counts
            // a NULL as 0 before adding one.
            int articleId = StandIn.Insert("INSERT INTO pre_Article (ReadCount) VALUES (NULL)");

            new ArticleDao().UpdateViewCount(articleId);
            new ArticleDao().UpdateViewCount(articleId);

            Assert.Equal(2, StandIn.Sql("SELECT ReadCount FROM pre_Article WHERE Id = @p0", articleId));
        }

        [Fact]
        public void ArticleAndPhotoDaoCountTheirOwnComments()
        {
            StandIn.Insert("INSERT INTO pre_Comment (ApplicationKey, ParentId) VALUES (@p0, @p1)", "Blog", 300);
            StandIn.Insert("INSERT INTO pre_Comment (ApplicationKey, ParentId) VALUES (@p0, @p1)", "Gallery", 300);
            // Parent 300 has one Blog and two Gallery comments, so ArticleDao must count only the
            // Blog ones and PhotoDao only the Gallery ones, told apart by ApplicationKey.
            StandIn.Insert("INSERT INTO pre_Comment (ApplicationKey, ParentId) VALUES (@p0, @p1)", "Gallery", 300);

            Assert.Equal(1, new ArticleDao().GetCommentsCount(300));
            Assert.Equal(2, new PhotoDao().GetCommentsCount(300));
        }

        [Fact]
        public void PhotoDaoCountsViews()
        {
            // Starting at 5, one call must give 6: a step of exactly one.
            int photoId = StandIn.Insert("INSERT INTO pre_Photo (AlbumId, ViewCount) VALUES (@p0, @p1)", 1, 5);

            new PhotoDao().UpdateViewCount(photoId);

            Assert.Equal(6, StandIn.Sql("SELECT ViewCount FROM pre_Photo WHERE Id = @p0", photoId));
        }

        [Fact]
        public void HostSettingDaoReadsEverySetting()
        {
            // No Id is needed, so Sql is used instead of Insert; PortalId is not inserted here, so
            // the second assertion relies on a PortalId row of value 1 already being in
            // core_HostSetting.
            StandIn.Sql("INSERT INTO core_HostSetting (Name, Value) VALUES (@p0, @p1)", "Skin", "_default");

            Dictionary<string, string> settings = new HostSettingDao().GetSettings();

            Assert.Equal("_default", settings["Skin"]);
            Assert.Equal("1", settings["PortalId"]);
        }

        [Fact]
        public void HtmlTextDaoFindsTheOneTextOfAModule()
        {
            // Module 77 has one text, 78 none and 79 two; null is expected both for no match and
            // for two matches, so only a single matching row is returned.
            HtmlTextEntity text = EntityHelper<HtmlTextEntity>.Save(new HtmlTextEntity { ModuleInstanceId = 77, Title = "Mine" });
            EntityHelper<HtmlTextEntity>.Save(new HtmlTextEntity { ModuleInstanceId = 79, Title = "One" });
            EntityHelper<HtmlTextEntity>.Save(new HtmlTextEntity { ModuleInstanceId = 79, Title = "Two" });
            HtmlTextDao dao = new HtmlTextDao();

            Assert.Equal(text.Id, dao.GetByModuleInstanceId(77).Id);
            Assert.Null(dao.GetByModuleInstanceId(78));
            Assert.Null(dao.GetByModuleInstanceId(79));
        }

        [Fact]
        public void PortalDaoGivesTheHomeTab()
        {
            // GetDefaultTabId must give the HomeTabId of the portal it is asked for, here 7;
            // PortalSetting.ActiveTab falls back on it when the request has no tabid.
            int portalId = StandIn.Insert("INSERT INTO core_Portal (Name, HomeTabId) VALUES (@p0, @p1)", "Second", 7);

            Assert.Equal(7, new PortalDao().GetDefaultTabId(portalId));
        }

        [Fact]
        public void TabDaoGivesTheVisibleRootTabsInOrder()
        {
            // Saving DisplayOrder 2 before 1 makes the expected order prove a sort by
            // DisplayOrder; the hidden root and the child under first must both be left out.
            TabEntity second = EntityHelper<TabEntity>.Save(new TabEntity { PortalId = 50, Name = "Root two", DisplayOrder = 2 });
            TabEntity first = EntityHelper<TabEntity>.Save(new TabEntity { PortalId = 50, Name = "Root one", DisplayOrder = 1 });
            EntityHelper<TabEntity>.Save(new TabEntity { PortalId = 50, Name = "Hidden root", IsVisible = false });
            EntityHelper<TabEntity>.Save(new TabEntity { PortalId = 50, Name = "Child", ParentId = first.Id });

            List<TabEntity> tabs = new TabDao().GetNormalRootTabs(50);

            // Only the two visible roots of portal 50 may come back, first before second.
            Assert.Equal(new[] { first.Id, second.Id }, tabs.Select(t => t.Id));
            Assert.True(tabs[0].IsVisible);
        }

        [Fact]
        public void TabModuleDaoCountsThePaneModules()
        {
            StandIn.Insert("INSERT INTO core_TabModule (TabId, PaneName) VALUES (@p0, @p1)", 60, "LeftPane");
            StandIn.Insert("INSERT INTO core_TabModule (TabId, PaneName) VALUES (@p0, @p1)", 60, "LeftPane");
            // The quote in O'Pane checks that the pane name reaches the query intact; its count of
            // 1 shows the two LeftPane rows are not counted with it.
            StandIn.Insert("INSERT INTO core_TabModule (TabId, PaneName) VALUES (@p0, @p1)", 60, "O'Pane");

            Assert.Equal(2, new TabModuleDao().GetPaneModuleCount(60, "LeftPane"));
            Assert.Equal(1, new TabModuleDao().GetPaneModuleCount(60, "O'Pane"));
        }

        [Fact]
        public void TabModuleDaoUpdatesTheOrder()
        {
            int id = StandIn.Insert("INSERT INTO core_TabModule (TabId, PaneName, DisplayOrder) VALUES (@p0, @p1, @p2)", 61, "TopPane", 1);

            // UpdateOrder takes the row Id and the new order and changes DisplayOrder from 1 to 4.
            new TabModuleDao().UpdateOrder(id, 4);

            Assert.Equal(4, StandIn.Sql("SELECT DisplayOrder FROM core_TabModule WHERE Id = @p0", id));
        }

        [Fact]
        public void ClearPermissionsDeletesOnlyThoseOfTheTabOrModule()
        {
            // The list 5, 5, 6 gives Id 5 two rows and Id 6 one row in each permission table, so
            // each clear can be checked against rows it must leave alone.
            foreach (int id in new[] { 5, 5, 6 })
            {
                StandIn.Insert("INSERT INTO core_TabModulePermission (TabModuleId) VALUES (@p0)", id);
                StandIn.Insert("INSERT INTO core_TabPermission (TabId) VALUES (@p0)", id);
            }

            new TabModulePermissionDao().ClearPermissions(5);
            new TabPermissionDao().ClearPermissions(6);

            // Clearing module 5 must leave 0 rows for 5 and the 1 row for 6; clearing tab 6 must
            // leave the 2 rows for 5 and 0 for 6, each pair joined with a comma.
            Assert.Equal("0,1", StandIn.Sql("SELECT COUNT(Id) FROM core_TabModulePermission WHERE TabModuleId = 5") + "," +
                StandIn.Sql("SELECT COUNT(Id) FROM core_TabModulePermission WHERE TabModuleId = 6"));
            Assert.Equal("2,0", StandIn.Sql("SELECT COUNT(Id) FROM core_TabPermission WHERE TabId = 5") + "," +
                StandIn.Sql("SELECT COUNT(Id) FROM core_TabPermission WHERE TabId = 6"));
        }

        [Fact]
        public void UserDaoUpdatesThePassword()
        {
            int userId = StandIn.Insert("INSERT INTO core_User (Password) VALUES (@p0)", "old");

            // The apostrophe checks that the password is stored exactly as passed.
            new UserDao().UpdatePassword(userId, "it's new");

            Assert.Equal("it's new", StandIn.Sql("SELECT Password FROM core_User WHERE Id = @p0", userId));
        }
    }
}
