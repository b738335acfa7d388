/*
 * Static helpers that fill list controls and turn typed values into display text. The drop-down
 * overloads all end in the four-argument InitDropDownList, where an empty string means no
 * selection and no tip. ToString shows the minimum or null-marker value of each type as blank.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web.UI.WebControls;

namespace SyviRel.XFramework.Web
{
    /// <summary>
    /// Common class for generic
    /// </summary>
    public class WebUtility
    {
        #region Control Helper

        /// <summary>
        /// init a dropdownlist
        /// </summary>
        /// <param name="dropDownList">The DropDownList</param>
        public static void InitDropDownListYesNo(DropDownList dropDownList)
        {
            // The All item's value "-1" is not empty. A search panel read by StandardModule
            // therefore still sends it as a criterion.
            dropDownList.Items.Clear();
            dropDownList.Items.Insert(0, new ListItem(Constants.All, "-1"));
            dropDownList.Items.Insert(1, new ListItem(Constants.Yes, "1"));
            dropDownList.Items.Insert(2, new ListItem(Constants.No, "0"));
            dropDownList.AutoPostBack = false;
        }

        /// <summary>
        /// Bind data to a DropDownList
        /// </summary>
        /// <param name="dropDownList">The DropDownList</param>
        /// <param name="dictionary">The dictionary contains key-value pairs</param>
        public static void InitDropDownList(DropDownList dropDownList, Dictionary<string, string> dictionary)
        {
            // With no tip and no selected value, the first dictionary entry ends up selected.
            InitDropDownList(dropDownList, dictionary, "", "");
        }

        /// <summary>
        /// Bind data to a DropDownList and make one item selected
        /// </summary>
        /// <param name="dropDownList">The DropDownList</param>
        /// <param name="dictionary">The dictionary contains key-value pairs</param>
        /// <param name="selectedValue">The selected value in the DropDownList</param>
        public static void InitDropDownList(DropDownList dropDownList, Dictionary<string, string> dictionary, string selectedValue)
        {
            InitDropDownList(dropDownList, dictionary, selectedValue, "");
        }

        /// <summary>
        /// Bind data to a DropDownList with a tip item and make one item selected
        /// </summary>
        /// <param name="dropDownList">The DropDownList</param>
        /// <param name="dictionary">The dictionary contains key-value pairs</param>
        /// <param name="selectedValue">The selected value in the DropDownList</param>
        /// <param name="tip">The tip such as Choose..., when the value is empty don't create the item</param>
        public static void InitDropDownList(DropDownList dropDownList, Dictionary<string, string> dictionary, string selectedValue, string tip)
        {
            // Clearing first lets the list be filled again without duplicate items.
            dropDownList.Items.Clear();

            // The tip item has an empty value, which StandardModule's search and save code treat
            // as no selection.
            if (tip != string.Empty)
            {
            dropDownList.Items.Add(new ListItem(tip, ""));
            }

            // Data
            foreach (KeyValuePair<string, string> kvp in dictionary)
            {
                // The key is the shown text and the value is posted: "Active" with "1" shows
                // Active and posts 1.
                dropDownList.Items.Add(new ListItem(kvp.Key, kvp.Value));
            }

            // Selected
            if (selectedValue != string.Empty && dropDownList.Items.FindByValue(selectedValue) != null)
            {
                dropDownList.SelectedValue = selectedValue;
            }
        }

        /// <summary>
        /// Bind selected data to the checkboxlist
        /// </summary>
        /// <param name="checkBoxList">the checkboxlist for binding data</param>
        /// <param name="dt">the source data</param>
        /// <param name="dataTextField">the text filed for binding</param>
        /// <param name="dataValueField">the value filed for binding</param>
        /// <param name="selectedDt">The selected data for binding</param>
        public static void InitCheckBoxList(CheckBoxList checkBoxList, DataTable dt, string dataTextField, string dataValueField, DataTable selectedDt)
        {
            // Returns before binding when there are no rows, so any existing items stay.
            if (checkBoxList == null || dt == null || dt.Rows.Count == 0)
            {
                return;
            }

            checkBoxList.DataTextField = dataTextField;
            checkBoxList.DataValueField = dataValueField;
            checkBoxList.DataSource = dt;
            checkBoxList.DataBind();

            if (selectedDt != null && selectedDt.Rows.Count > 0)
            {
                // Each selected row's first column is compared as text with every item value. A
                // row holding 3 checks the item valued "3", and rows matching no item are ignored.
                foreach (DataRow dr in selectedDt.Rows)
                {
                    foreach (ListItem li in checkBoxList.Items)
                    {
                        if (dr[0].ToString() == li.Value)
                        {
                            li.Selected = true;
                        }
                    }
                }
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Encodes the Object to string.
        /// </summary>
        /// <param name="o">the Object</param>
        /// <param name="type">int/double/decimal/datetime/date</param>
        /// <returns>a string</returns>
        public static string ToString(object o, string type)
        {
            // " Int32 " and "int" pick the same case. An unknown name returns an empty string.
            string lowerType = type.Trim().ToLower();

            string rtnString = string.Empty;
            switch (lowerType)
            {
                case "int":
                case "int32":
                    // int.MinValue gives "" while 5 gives "5". The unboxing needs o to be exactly
                    // an int, so a boxed long or a null throws, and nothing here catches it.
                    if ((int)o == int.MinValue)
                    {
                        rtnString = string.Empty;
                    }
                    else
                    {
                        rtnString = o.ToString();
                    }
                    break;
                case "double":
                    if ((double)o == double.MinValue)
                    {
                        rtnString = string.Empty;
                    }
                    else
                    {
                        // Uses the current thread culture, so the decimal separator can vary.
                        rtnString = o.ToString();
                    }
                    break;
                case "decimal":
                    if ((decimal)o == decimal.MinValue)
                    {
                        rtnString = string.Empty;
                    }
                    else
                    {
                        rtnString = o.ToString();
                    }
                    break;
                case "datetime":
                    // Unlike the numeric cases, a failed cast here, such as for a null or a
                    // string, is caught and yields an empty string.
                    try
                    {
                        if ((DateTime)o == MagicValue.DateTimeNull)
                        {
                            rtnString = string.Empty;
                        }
                        else
                        {
                            rtnString = ((DateTime)o).ToString(Constants.DefaultDateTimeFormat);
                        }
                    }
                    catch
                    {
                        rtnString = string.Empty;
                    }
                    break;
                case "date":
                    try
                    {
                        if ((DateTime)o == MagicValue.DateTimeNull)
                        {
                            rtnString = string.Empty;
                        }
                        else
                        {
                            // Same as the datetime case, but without the time part.
                            rtnString = ((DateTime)o).ToString(Constants.DefaultDateFormat);
                        }
                    }
                    catch
                    {
                        rtnString = string.Empty;
                    }
                    break;
                default:
                    rtnString = string.Empty;
                    break;
            }

            return rtnString;
        }

        #endregion
    }
}
