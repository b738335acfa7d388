/*
 * Runs a search, view and edit cycle for one entity type T inside a user control, with three
 * panels of which only one is shown at a time. Child controls are found by fixed IDs on every
 * request. Form fields are matched to entity properties by dropping the first two characters of
 * each control ID, so "tbName" maps to Name. Handlers pass the record id through the inherited
 * CurrentId, where -1 means a new, unsaved record. T must expose a public static IdName field that
 * names its key property.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using SyviRel.XFramework;
using SyviRel.XFramework.Data;
using SyviRel.XFramework.Web.UI.WebControls;

namespace SyviRel.XFramework.Web.UI
{
    /// <summary>
    /// Class common StandardModule class
    /// </summary>
    public class StandardModule<T> : ModuleBase
    {
        /// <summary>
        /// References to the child controls. InitControls fills them again on every request, and
        /// any control whose ID is not found stays null.
        /// </summary>
        protected ModuleHeader ModuleHeader = null;

        protected ModuleMessage ModuleMessage = null;

        protected UpdatePanel SearchUpdatePanel = null;

        protected Panel SearchPanel = null;

        protected AspNetPager SearchPager = null;

        protected GridView SearchList = null;

        protected UpdatePanel ViewUpdatePanel = null;

        protected Panel ViewPanel = null;

        protected UpdatePanel EditUpdatePanel = null;

        protected Panel EditPanel = null;

        protected ModuleFooter ModuleFooter = null;

        #region Page Events
        /// <summary>
        /// Control references are resolved first because every later step reads them. Search
        /// controls are set up only on the first load, so user input in them survives postbacks.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            InitControls();

            if (!Page.IsPostBack)
            {
                // Init search controls only when first load
                InitSearchControls();
            }
        }
        #endregion

        #region Init Page Controls
        /// <summary>
        /// Does nothing while the module is hidden. Header and message setup run only on the first
        /// load.
        /// </summary>
        protected virtual void InitModule()
        {
            if (!Visible)
            {
                return;
            }

            InitControls();

            if (!Page.IsPostBack)
            {
                InitModuleHeader();
                InitModuleMessage();
            }
        }

        /// <summary>
        /// FindControl searches this control's naming container. A missing ID gives null, and a
        /// control of another type under the same ID makes the cast throw InvalidCastException.
        /// </summary>
        protected virtual void InitControls()
        {
            ModuleHeader = (ModuleHeader)FindControl("ccModuleHeader");
            ModuleMessage = (ModuleMessage)FindControl("ccModuleMessage");

            SearchUpdatePanel = (UpdatePanel)FindControl("upSearch");
            SearchPanel = (Panel)FindControl("pnlSearch");
            SearchPager = (AspNetPager)FindControl("ccSearchPager");
            SearchList = (GridView)FindControl("lstSearch");

            ViewUpdatePanel = (UpdatePanel)FindControl("upView");
            ViewPanel = (Panel)FindControl("pnlView");

            EditUpdatePanel = (UpdatePanel)FindControl("upEdit");
            EditPanel = (Panel)FindControl("pnlEdit");

            ModuleFooter = (ModuleFooter)FindControl("ccModuleFooter");
        }

        protected virtual void InitModuleHeader()
        {
        }

        protected virtual void InitModuleMessage()
        {
        }

        protected virtual void InitSearchControls()
        {
        }

        /// <summary>
        /// Edit calls this before BindEditData, so lists can be filled before a stored value is
        /// selected in them. id is -1 for a new record.
        /// </summary>
        protected virtual void InitEditControls(int id)
        {
        }
        #endregion

        #region Control Events
        /// <summary>
        /// Rebinds the grid for the new page and refreshes the search panel. It then stores the
        /// page index, so Delete searches the same page again.
        /// </summary>
        protected void ccSearchPager_PageChanged(object sender, PageChangedEventArgs e)
        {
            if (SearchUpdatePanel == null)
            {
                return;
            }

            Search(e.NewPageIndex);
            SearchUpdatePanel.Update();
            // Change to the index of page
            this.PageIndex = e.NewPageIndex;
        }

        protected void lstSearch_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (SearchList == null)
            {
                return;
            }
            // SelectedValue is the key column that Search puts in DataKeyNames, so it must parse
            // as an integer or int.Parse throws.
            CurrentId = int.Parse(SearchList.SelectedValue.ToString());
            View(CurrentId);
        }

        protected void btnSearch_Click(object sender, EventArgs e)
        {
            PageIndex = 1;
            Search(1);
        }

        protected void btnAdd_Click(object sender, EventArgs e)
        {
            // -1 makes BindEditData clear the form, Save create a new entity and Cancel return to
            // the list.
            CurrentId = MagicValue.IdNull;
            Edit(MagicValue.IdNull);
        }

        protected void btnEdit_Click(object sender, EventArgs e)
        {
            Edit(CurrentId);
        }

        protected void btnSave_Click(object sender, EventArgs e)
        {
            // Keeps the id returned by Save, so a newly created record is targeted by later Edit
            // or Delete clicks.
            CurrentId = Save(CurrentId);
        }

        protected void btnCancel_Click(object sender, EventArgs e)
        {
            Cancel(CurrentId);
        }

        protected void btnBack_Click(object sender, EventArgs e)
        {
            Back();
        }

        protected void btnDelete_Click(object sender, EventArgs e)
        {
            Delete(CurrentId);
        }

        #endregion

        #region Private Methods
        /// <summary>
        /// Drops the first two characters: "tbTitle" gives "Title". An ID shorter than two
        /// characters throws ArgumentOutOfRangeException.
        /// </summary>
        private string GetPropertyNameFromControlID(string idName)
        {
            return idName.Substring(2);
        }

        #endregion

        #region Protected Methods

        protected virtual CriteriaCollection AddSearchCondition()
        {
            string strControlValue = string.Empty;
            CriteriaCollection criteriaCollection = new CriteriaCollection();
            // SearchPanel
            foreach (Control ctrl in SearchPanel.Controls)
            {
                // Textbox
                if (ctrl is TextBox)
                {
                    strControlValue = ((TextBox)ctrl).Text.Trim();
                    if (!string.IsNullOrEmpty(strControlValue))
                    {
                        criteriaCollection.Add("@" + GetPropertyNameFromControlID(ctrl.ID), strControlValue);
                    }
                }
                // Dropdown list
                else if (ctrl is DropDownList)
                {
                    strControlValue = ((DropDownList)ctrl).SelectedValue;
                    if (!string.IsNullOrEmpty(strControlValue))
                    {
                        criteriaCollection.Add("@" + GetPropertyNameFromControlID(ctrl.ID), strControlValue);
                    }
                }
            }
            return criteriaCollection;
        }

        protected virtual void Search(int pageIndex)
        {
            // Add CriteriaCollection
            CriteriaCollection criteriaCollection = AddSearchCondition();

            // Default Value
            criteriaCollection.Add("@PageIndex", pageIndex);
            criteriaCollection.Add("@PageSize", PageSize);

            // DataKeyNames
            // The key column name comes from the static IdName field of T. If that field is
            // missing, GetField returns null and this line throws NullReferenceException.
            SearchList.DataKeyNames = new string[] { typeof(T).GetField("IdName").GetValue(null).ToString() };

            //Fetch data and store the data into DataSource 
            SearchList.DataSource = EntityHelper<T>.SelectDataSet(criteriaCollection);
            SearchList.DataBind();

            // Search Pager 
            SearchPager.PageSize = PageSize;
            SearchPager.RecordCount = (int)criteriaCollection["@TotalRecord"].Value;
            SearchPager.CurrentPageIndex = pageIndex;
        }

        /// <summary>
        /// Labels are filled before the panels switch. Each UpdatePanel is updated so a partial
        /// postback re-renders all three, and Update throws if a panel's UpdateMode is Always.
        /// </summary>
        protected virtual void View(int id)
        {
            BindViewData(id);

            SearchPanel.Visible = false;
            SearchUpdatePanel.Update();

            ViewPanel.Visible = true;
            ViewUpdatePanel.Update();

            EditPanel.Visible = false;
            EditUpdatePanel.Update();
        }

        protected virtual void Edit(int id)
        {
            // Runs before BindEditData, because setting a drop-down's SelectedValue to a value not
            // yet in its items throws.
            InitEditControls(id);

            BindEditData(id);

            SearchPanel.Visible = false;
            SearchUpdatePanel.Update();

            ViewPanel.Visible = false;
            ViewUpdatePanel.Update();

            EditPanel.Visible = true;
            EditUpdatePanel.Update();
        }

        protected virtual void DoBeforeSave(T entity)
        {
        }

        protected virtual void DoAfterSave(T entity)
        {
        }

        /// <summary>
        /// For id -1 a fresh entity is built; otherwise the stored one is loaded, so unmatched
        /// properties keep their stored values. IdName, TableName and Id are never copied. For each
        /// other property, every direct child of EditPanel is checked for an ID that names it.
        /// </summary>
        protected virtual int Save(int id)
        {
            T entity = Activator.CreateInstance<T>();
            if (id != MagicValue.IdNull)
            {
                entity = EntityHelper<T>.Select(id);
            }

            #region Get Edit Data and Bind
            // Select Properties Info group
            System.Reflection.PropertyInfo[] entityPropertyInfo = entity.GetType().GetProperties();

            object o = null;
            string strControlValue = string.Empty;
            // Loop for Properties
            foreach (System.Reflection.PropertyInfo item in entityPropertyInfo)
            {
                // Checking whether Property is 'IdName', 'TableName' or 'Id'
                if (item.Name == "IdName" || item.Name == "TableName" || item.Name == "Id")
                {
                }
                else
                {
                    // Init
                    o = null;
                    strControlValue = string.Empty;

                    // Find controls properties value by controls type
                    foreach (Control ctrl in EditPanel.Controls)
                    {
                        if (ctrl is TextBox)
                        {
                            strControlValue = ((TextBox)ctrl).Text.Trim();
                            // An empty text gives the property the value of a new entity, so
                            // clearing a field clears the stored value. Convert.ChangeType turns
                            // "42" into 42 for an int property, while "abc" throws FormatException.
                            if (item.Name == GetPropertyNameFromControlID(ctrl.ID))
                            {
                                o = string.IsNullOrEmpty(strControlValue) ? item.GetValue(Activator.CreateInstance<T>(), null) : Convert.ChangeType(strControlValue, item.PropertyType);
                                item.SetValue(entity, o, null);
                            }
                        }
                        else if (ctrl is DropDownList)
                        {
                            strControlValue = ((DropDownList)ctrl).SelectedValue;
                            if (!string.IsNullOrEmpty(strControlValue) && (item.Name == GetPropertyNameFromControlID(ctrl.ID)))
                            {
                                o = Convert.ChangeType(strControlValue, item.PropertyType);
                                item.SetValue(entity, o, null);
                            }
                        }
                        else if (ctrl is CheckBox)
                        {
                            // A CheckBox is always copied, so unchecked gives false rather than
                            // leaving the property alone.
                            if (item.Name == GetPropertyNameFromControlID(ctrl.ID))
                            {
                                o = Convert.ChangeType(((CheckBox)ctrl).Checked, item.PropertyType);
                                item.SetValue(entity, o, null);
                            }
                        }
                    }
                }
            }
            #endregion

            // The hooks let subclasses adjust the entity before writing. The saved entity returned
            // by EntityHelper<T>.Save replaces the local one.
            DoBeforeSave(entity);
            entity = EntityHelper<T>.Save(entity);
            DoAfterSave(entity);

            // Get return entity Id
            string idName = typeof(T).GetField("IdName").GetValue(null).ToString();
            // The key property named by IdName must be an int. When it is -1 the edit form stays
            // open; otherwise the saved record is shown.
            int rtnId = (int)entity.GetType().GetProperty(idName).GetValue(entity, null);
            if (rtnId != MagicValue.IdNull)
            {
                #region Display Data to Data Module
                View(rtnId);
                #endregion
            }

            return rtnId;
        }

        protected virtual void Cancel(int id)
        {
            // A record that was never saved has nothing to show, so cancelling returns to the
            // list.
            if (id == MagicValue.IdNull)
            {
                Back();
            }
            else
            {
                View(id);
            }
        }

        /// <summary>
        /// Returns to the search panel and searches the current page again, so the grid is
        /// rebound after the delete.
        /// </summary>
        protected virtual void Delete(int id)
        {
            EntityHelper<T>.Delete(id);

            Back();
            // Re-Search
            Search(PageIndex);
        }

        /// <summary>
        /// Resets CurrentId to -1, so a following Cancel or Save treats the form as a new record.
        /// </summary>
        protected void Back()
        {
            // Init
            CurrentId = MagicValue.IdNull;

            SearchPanel.Visible = true;
            SearchUpdatePanel.Update();

            ViewPanel.Visible = false;
            ViewUpdatePanel.Update();

            EditPanel.Visible = false;
            EditUpdatePanel.Update();
        }
        #endregion

        #region Bind Data
        /// <summary>
        /// Fills direct Label children of ViewPanel whose trimmed ID names a property of T. Labels
        /// without a match keep their existing text, and a null value empties the label.
        /// </summary>
        protected virtual void BindViewData(int id)
        {
            if (id == MagicValue.IdNull)
            {
                return;
            }

            #region Display Data to Data Module
            T entity = EntityHelper<T>.Select(id);

            System.Reflection.PropertyInfo property;
            object value = null;

            foreach (Control ctrl in ViewPanel.Controls)
            {
                if (ctrl is Label)
                {
                    property = typeof(T).GetProperty(GetPropertyNameFromControlID(ctrl.ID));
                    if ((property != null))
                    { 
                        value = property.GetValue(entity, null);
                        ((Label)ctrl).Text = string.Empty;
                        if (null != value)
                        {
                            ((Label)ctrl).Text = value.ToString();
                        }
                    }
                }
            }
            #endregion
        }

        protected virtual void BindEditData(int id)
        {
            // A new record clears text boxes, check boxes and drop-down selections.
            if (id == MagicValue.IdNull)
            {
                foreach (Control ctrl in EditPanel.Controls)
                {
                    if (ctrl is TextBox)
                    {
                        ((TextBox)ctrl).Text = string.Empty;
                    }
                    else if (ctrl is CheckBox)
                    {
                        ((CheckBox)ctrl).Checked = false;
                    }
                    else if (ctrl is DropDownList)
                    {
                        ((DropDownList)ctrl).ClearSelection();
                    }
                }
            }
            else
            {
                T entity = EntityHelper<T>.Select(id);

                System.Reflection.PropertyInfo property;
                object value = null;

                foreach (Control ctrl in EditPanel.Controls)
                {
                    if (ctrl is TextBox)
                    {
                        property = typeof(T).GetProperty(GetPropertyNameFromControlID(ctrl.ID));
                        if ((property != null) && (null != ctrl))
                        {
                            value = property.GetValue(entity, null);
                            ((TextBox)ctrl).Text = string.Empty;
                            if (null != value)
                            {
                                ((TextBox)ctrl).Text = value.ToString();
                            }
                        }
                    }
                    else if (ctrl is DropDownList)
                    {
                        property = typeof(T).GetProperty(GetPropertyNameFromControlID(ctrl.ID));
                        if ((property != null) && (null != ctrl))
                        {
                            value = property.GetValue(entity, null);
                            // A value missing from the list makes SelectedValue throw
                            // ArgumentOutOfRangeException.
                            if (null != value)
                            {
                                ((DropDownList)ctrl).SelectedValue = value.ToString();
                            }
                        }
                    }
                    else if (ctrl is CheckBox)
                    {
                        property = typeof(T).GetProperty(GetPropertyNameFromControlID(ctrl.ID));
                        if ((property != null) && (null != ctrl))
                        {
                            value = property.GetValue(entity, null);
                            // The unboxing cast needs a bool property; any other type throws
                            // InvalidCastException.
                            if (null != value)
                            {
                                ((CheckBox)ctrl).Checked = (bool)value;
                            }
                        }
                    }
                }
            }
        }

        protected virtual void LoadChildModules(int id)
        {
        }
        #endregion
    }
}
