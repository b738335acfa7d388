/*
 * Exercises the generic EntityHelper against the database: saving new and existing rows, deleting,
 * the paged selections with their total, name-value lists and errors from the data provider.
 * RatedText shows that an entity used with EntityHelper declares TableName, IdName and Id and need
 * not derive from BusinessEntityBase. Like DaoTests it sits in the Database collection, so the two
 * never run in parallel.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using SyviRel.IfNuke.BusinessEntities;
using SyviRel.XFramework;
using SyviRel.XFramework.Data;
using Xunit;

namespace SyviRel.Tests
{
    [Collection("Database")]
    public class EntityHelperTests
    {
        private static CriteriaCollection PageTwo()
        {
            CriteriaCollection criterias = new CriteriaCollection();
            criterias.Add("@Title", "Paging");
            criterias.Add("@PageIndex", 2);
            criterias.Add("@PageSize", 2);
            return criterias;
        }

        [Fact]
        public void SaveGivesANewRowItsIdAndUpdatesAnExistingOne()
        {
            // A new entity starts with Id MagicValue.IdNull; Save must give back a positive Id,
            // and saving the same object again must keep that Id and update rather than insert.
            HtmlTextEntity text = EntityHelper<HtmlTextEntity>.Save(new HtmlTextEntity { Title = "Draft", Content = "<p>a</p>" });
            Assert.True(text.Id > 0);

            text.Title = "Final";
            int id = text.Id;
            Assert.Equal(id, EntityHelper<HtmlTextEntity>.Save(text).Id);

            HtmlTextEntity stored = EntityHelper<HtmlTextEntity>.Select(id);
            Assert.Equal("Final", stored.Title);
            // Content was not changed before the second save, so the update must keep it.
            Assert.Equal("<p>a</p>", stored.Content);
        }

        /// <summary>An entity of core_HtmlText with a float property that the table does not have.</summary>
        public class RatedText
        {
            public static string TableName = "core_HtmlText";
            public static string IdName = "Id";

            public int Id { get; set; } = MagicValue.IdNull;
            public string Title { get; set; }
            public float Rating { get; set; } = MagicValue.FloatNull;
        }

        [Fact]
        public void SaveLeavesOutAFloatThatHoldsTheNullMarker()
        {
            // Rating holds MagicValue.FloatNull and core_HtmlText has no Rating column, so the
            // save can only succeed if that property is left out.
            int id = EntityHelper<RatedText>.Save(new RatedText { Title = "Unrated" }).Id;

            Assert.Equal("Unrated", EntityHelper<HtmlTextEntity>.Select(id).Title);
        }

        [Fact]
        public void DeleteRemovesTheRowThatIsExistFinds()
        {
            int id = EntityHelper<HtmlTextEntity>.Save(new HtmlTextEntity { Title = "Gone" }).Id;
            Assert.True(EntityHelper<HtmlTextEntity>.IsExist(id));

            // Delete gives true when a row is removed and false on a second call, when IsExist and
            // SelectById already find nothing.
            Assert.True(EntityHelper<HtmlTextEntity>.Delete(id));

            Assert.False(EntityHelper<HtmlTextEntity>.IsExist(id));
            Assert.Null(EntityHelper<HtmlTextEntity>.SelectById(id));
            Assert.False(EntityHelper<HtmlTextEntity>.Delete(id));
        }

        [Fact]
        public void SelectionsGiveOnePageAndTheTotal()
        {
            foreach (string title in new[] { "Paging 1", "Paging 2", "Paging 3" })
            {
                EntityHelper<HtmlTextEntity>.Save(new HtmlTextEntity { Title = title });
            }

            CriteriaCollection criterias = PageTwo();
            DataSet dataSet = EntityHelper<HtmlTextEntity>.SelectDataSet(criterias);
            // Three matching rows at two a page leave one row, Paging 3, on page 2, while
            // @TotalRecord counts all three.
            Assert.Equal("Paging 3", EntityHelper<HtmlTextEntity>.DataSetToEntityList(dataSet)[0].Title);
            Assert.Equal(3, criterias["@TotalRecord"].Value);

            criterias = PageTwo();
            DataTable dataTable = EntityHelper<HtmlTextEntity>.SelectDataTable(criterias);
            Assert.Equal("Paging 3", Assert.Single(EntityHelper<HtmlTextEntity>.DataTableToEntityList(dataTable)).Title);
            Assert.Equal(3, criterias["@TotalRecord"].Value);

            Assert.Equal("Paging 3", Assert.Single(EntityHelper<HtmlTextEntity>.Select(PageTwo())).Title);

            // The reader gives no total to check; it must yield the one row of page 2 and then
            // end.
            using (IDataReader reader = EntityHelper<HtmlTextEntity>.SelectDataReader(PageTwo()))
            {
                Assert.True(reader.Read());
                Assert.Equal("Paging 3", reader["Title"]);
                Assert.False(reader.Read());
            }
        }

        [Fact]
        public void GetNameValueListGivesNamesAndIds()
        {
            int id = EntityHelper<TabEntity>.Save(new TabEntity { PortalId = 90, Name = "Listed" }).Id;

            // Without a filter the list maps every Name to its Id as a string; the filter argument
            // narrows it, here to the one tab of portal 90.
            Assert.Equal(id.ToString(), EntityHelper<TabEntity>.GetNameValueList()["Listed"]);
            Assert.Equal(new[] { "Listed" }, EntityHelper<TabEntity>.GetNameValueList("PortalId = 90").Keys);
        }

        [Fact]
        public void SqlDataProviderFailsWithASqlException()
        {
            // A missing procedure and a missing table must both reach the caller as SqlException.
            Assert.Throws<SqlException>(() => DataProvider.Instance().ExecuteNonQuery("core_Missing_Save", new CriteriaCollection()));
            Assert.Throws<SqlException>(() => DataProvider.Instance().ExecuteDataSet("select Id from core_Missing"));
        }
    }
}
