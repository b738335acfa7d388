/*
 * Checks the WebUtility helpers that fill list controls and that format values. The Texts helper
 * renders a list as "Text=Value" pairs, so one string compares both the items and their order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web.UI.WebControls;
using SyviRel.XFramework;
using SyviRel.XFramework.Web;
using Xunit;

namespace SyviRel.Tests
{
    public class WebUtilityTests
    {
        private static string Texts(ListControl list)
        {
            return string.Join(",", list.Items.Cast<ListItem>().Select(i => i.Text + "=" + i.Value));
        }

        [Fact]
        public void InitDropDownListYesNoGivesAllYesNo()
        {
            DropDownList list = new DropDownList();
            list.Items.Add("old");
            // The item "old" is gone afterwards, so the helper clears the list before adding All,
            // Yes and No.
            WebUtility.InitDropDownListYesNo(list);

            Assert.Equal("All=-1,Yes=1,No=0", Texts(list));
        }

        [Fact]
        public void InitDropDownListAddsTipAndSelectsAKnownValue()
        {
            Dictionary<string, string> dictionary = new Dictionary<string, string> { { "Active", "1" }, { "Closed", "2" } };
            DropDownList list = new DropDownList();

            // The tip goes first with an empty value, and the known value "2" is selected.
            WebUtility.InitDropDownList(list, dictionary, "2", "Choose...");
            Assert.Equal("Choose...=,Active=1,Closed=2", Texts(list));
            Assert.Equal("2", list.SelectedValue);

            // The unknown value "9" leaves the first item selected. Without a tip argument no tip
            // item is added, and the list is cleared between calls.
            WebUtility.InitDropDownList(list, dictionary, "9");
            Assert.Equal("Active=1,Closed=2", Texts(list));
            Assert.Equal("1", list.SelectedValue);
        }

        [Fact]
        public void InitCheckBoxListChecksTheSelectedRows()
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("Id", typeof(int));
            dt.Columns.Add("Name");
            dt.Rows.Add(1, "One");
            dt.Rows.Add(3, "Three");
            DataTable selected = new DataTable();
            selected.Columns.Add("Id", typeof(int));
            selected.Rows.Add(3);
            selected.Rows.Add(7);
            CheckBoxList list = new CheckBoxList();

            // Rows are checked by matching Id. The selected Id 7 has no row in dt and is ignored.
            WebUtility.InitCheckBoxList(list, dt, "Name", "Id", selected);

            Assert.Equal("One=1,Three=3", Texts(list));
            Assert.False(list.Items[0].Selected);
            Assert.True(list.Items[1].Selected);

            // Clone copies the columns but no rows, and the two items from the call before remain,
            // so an empty table does not clear the list.
            WebUtility.InitCheckBoxList(list, dt.Clone(), "Name", "Id", selected);
            Assert.Equal(2, list.Items.Count);
        }

        [Fact]
        public void ToStringShowsEachTypeAndBlanksItsNullMarker()
        {
            DateTime date = new DateTime(2020, 1, 2, 3, 4, 5);

            // The type name is trimmed and compared without case, so " Int32 " works like "int".
            Assert.Equal("5", WebUtility.ToString(5, " Int32 "));
            // Each numeric type's MinValue is its null marker and shows as empty text.
            Assert.Equal("", WebUtility.ToString(int.MinValue, "int"));
            Assert.Equal("", WebUtility.ToString(double.MinValue, "double"));
            Assert.Equal("", WebUtility.ToString(decimal.MinValue, "decimal"));
            Assert.Equal("2020-01-02 03:04:05", WebUtility.ToString(date, "datetime"));
            // Shows that DefaultDateTimeFormat uses a 24-hour clock.
            Assert.Equal("2020-01-02 15:04:05", date.AddHours(12).ToString(Constants.DefaultDateTimeFormat));
            Assert.Equal("2020-01-02", WebUtility.ToString(date, "date"));
            Assert.Equal("", WebUtility.ToString(MagicValue.DateTimeNull, "date"));
            Assert.Equal("", WebUtility.ToString(null, "datetime"));
            // A type name the helper does not handle, such as "long", gives empty text.
            Assert.Equal("", WebUtility.ToString(5, "long"));
            // null with "int" throws, while null with "datetime" gives empty text.
            Assert.Throws<NullReferenceException>(() => WebUtility.ToString(null, "int"));
        }
    }
}
