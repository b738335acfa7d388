/*
 * Generic list, view and edit module for an entity type T that maps controls to T's properties by
 * ID. Controls are looked up by fixed IDs on each request. Search builds criteria from the search
 * panel and pages the grid through EntityHelper. The buttons move between three panels, each in
 * its own UpdatePanel, by toggling visibility. Save and the bind methods use reflection: a control
 * whose ID, minus its first two characters, matches a property name reads or writes that property.
 * T must expose a static IdName field naming its int key property.
 */
using System;
using System.Data;
using System.Reflection;
using System.Web.UI;
using System.Web.UI.WebControls;

using SyviRel.XFramework;
using SyviRel.XFramework.Data;
using SyviRel.XFramework.Web.UI.WebControls;

namespace SyviRel.IfNuke.Web.UI
{
	/// <summary>
	/// Summary description for StandardPortalModule.
	/// </summary>
	public class StandardPortalModule<T> : PortalModuleBase
	{
        protected ModuleHeader ModuleHeader;
        protected ModuleMessage ModuleMessage;
        protected UpdatePanel SearchUpdatePanel;
        protected Panel SearchPanel;
        protected AspNetPager SearchPager;
        protected GridView SearchList;
        protected UpdatePanel ViewUpdatePanel;
        protected Panel ViewPanel;
        protected UpdatePanel EditUpdatePanel;
        protected Panel EditPanel;
        protected ModuleFooter ModuleFooter;

        #region Page Event

        /// <summary>
        /// Control references are fetched again on every request because the fields are not kept
        /// between postbacks. Search dropdowns are filled only on the first load, and view state
        /// keeps them afterwards.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            InitControls();

            if (Page.IsPostBack == false) { InitSearchControls(); }
        }

        #endregion

        #region Methods

        protected virtual void InitModule()
        {
            // Hidden modules skip all setup, and header and message init run only on the first
            // load.
            if (Visible == false) { return; }

            InitControls();

            if (Page.IsPostBack == false)
            {
                InitModuleHeader();
                InitModuleMessage();
            }
        }

        protected virtual void InitControls()
        {
            // Any control missing from the markup leaves its field null; the pager and list
            // selection handlers check for that before use.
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

        protected virtual void InitModuleHeader() { }

        protected virtual void InitModuleMessage() { }

        /// <summary> Add items for search panel dropdownlist </summary>
        protected virtual void InitSearchControls() { }

        /// <summary>
        /// Called by Edit before BindEditData, so dropdown items can be filled before a selection
        /// is set from the entity.
        /// </summary>
        protected virtual void InitEditControls(int id) { }

        #endregion

        #region EventHandler

        protected void ccSearchPager_PageChanged(object sender, PageChangedEventArgs e)
        {
            if (SearchUpdatePanel == null) { return; }

            // Search runs before PageIndex is stored, and Delete later re-runs Search with this
            // stored index.
            Search(e.NewPageIndex);

            SearchUpdatePanel.Update();

            PageIndex = e.NewPageIndex;
        }

        protected void lstSearch_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (SearchList == null) { return; }

            // SelectedValue is the row's data key, the property named by T.IdName, parsed as an
            // int.
            CurrentId = int.Parse(SearchList.SelectedValue.ToString());

            View(CurrentId);
        }

        protected void btnSearch_Click(object sender, EventArgs e)
        {
            // A new search always restarts at page 1.
            PageIndex = 1;
            Search(1);
        }

        protected void btnAdd_Click(object sender, EventArgs e)
        {
            // Adding means editing with IdNull, which makes BindEditData clear the form and Save
            // create a new entity.
            CurrentId = MagicValue.IdNull;
            Edit(CurrentId);
        }

        protected void btnEdit_Click(object sender, EventArgs e)
        {
            Edit(CurrentId);
        }

        protected void btnSave_Click(object sender, EventArgs e)
        {
            // Save returns the id of the stored entity, so after an add, later edits and deletes
            // act on the new record.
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

        #region DataBinds

        private string GetPropertyNameFromControlID(string idName)
        {
            // Example: tbTitle gives Title. An ID shorter than two characters throws
            // ArgumentOutOfRangeException.
            return idName.Substring(2); // remove the first two character and get the property name
        }

        protected virtual CriteriaCollection AddSearchCondition()
        {
            string keyword = string.Empty;
            CriteriaCollection coll = new CriteriaCollection();

            //get search condition from search panel controls
            foreach (Control c in SearchPanel.Controls)
            {
                // Only direct children of SearchPanel are scanned, so inputs nested in other
                // controls are ignored. Each non-empty value becomes a parameter, such as @Title
                // for tbTitle.
                if (c is TextBox)
                {
                    keyword = ((TextBox)c).Text.Trim();
                    if (string.IsNullOrEmpty(keyword) == false)
                    {
                        coll.Add("@" + GetPropertyNameFromControlID(c.ID), keyword);
                    }
                }
                else if (c is DropDownList)
                {
                    keyword = ((DropDownList)c).SelectedValue;
                    if (string.IsNullOrEmpty(keyword) == false)
                    {
                        coll.Add("@" + GetPropertyNameFromControlID(c.ID), keyword);
                    }
                }
            }

            return coll;
        }

        protected virtual void Search(int pageIndex)
        {
            CriteriaCollection coll = AddSearchCondition();

            // Paging parameters are added after the field conditions, in the same collection
            // passed to the query.
            coll.Add("@PageIndex", pageIndex);
            coll.Add("@PageSize", PageSize);

            // IdName is read as a static field of T, and the grid key uses its value so
            // SelectedValue later returns the id.
            SearchList.DataKeyNames = new string[] { typeof(T).GetField("IdName").GetValue(null).ToString() };
            SearchList.DataSource = EntityHelper<T>.SelectDataTable(coll);
            SearchList.DataBind();

            SearchPager.PageSize = PageSize;
            // @TotalRecord is read from the collection after the query, so SelectDataTable must
            // have put it there, and the cast requires an int.
            SearchPager.RecordCount = (int)coll["@TotalRecord"].Value;
            SearchPager.CurrentPageIndex = pageIndex;
        }

        protected virtual void View(int id)
        {
            // Child modules load after the view is bound, using the same id.
            BindViewData(id);
            LoadChildModules(id);

            // Every panel's UpdatePanel is updated so a partial postback re-renders all three, not
            // only the one that raised the event.
            SearchPanel.Visible = false;
            SearchUpdatePanel.Update();

            ViewPanel.Visible = true;
            ViewUpdatePanel.Update();

            EditPanel.Visible = false;
            EditUpdatePanel.Update();
        }

        protected virtual void Edit(int id)
        {
            InitEditControls(id);
            BindEditData(id);

            SearchPanel.Visible = false;
            SearchUpdatePanel.Update();

            ViewPanel.Visible = false;
            ViewUpdatePanel.Update();

            EditPanel.Visible = true;
            EditUpdatePanel.Update();
        }

        protected virtual void DoBeforeSave(T entity) { }

        protected virtual void DoAfterSave(T entity) { }

        protected virtual int Save(int id)
        {
            // T needs a public parameterless constructor. For an existing id, the instance is
            // replaced by the stored entity so properties with no control keep their saved values.
            T entity = Activator.CreateInstance<T>();
            if (id != MagicValue.IdNull)
            {
                entity = EntityHelper<T>.Select(id);
            }

            PropertyInfo[] properties = entity.GetType().GetProperties();

            foreach (PropertyInfo property in properties)
            {
                // The key and table metadata are never copied from the form.
                if (property.Name == "IdName" || property.Name == "TableName" || property.Name == "Id") { continue; }

                object value = null;
                string text = string.Empty;
                // Every edit control is checked for each property, so a property bound to no
                // control keeps its value.
                foreach (Control c in EditPanel.Controls)
                {
                    if (c is TextBox)
                    {
                        text = ((TextBox)c).Text.Trim();
                        if (property.Name == GetPropertyNameFromControlID(c.ID))
                        {
                            // an empty text box clears the property to the value of a new entity
                            value = string.IsNullOrEmpty(text) ? property.GetValue(Activator.CreateInstance<T>(), null) : Convert.ChangeType(text, property.PropertyType);
                            // Non-empty text is converted with Convert.ChangeType, which throws if
                            // the text does not fit the property type, for example abc into an
                            // int.
                            property.SetValue(entity, value, null);
                        }
                    }
                    else if (c is DropDownList)
                    {
                        text = ((DropDownList)c).SelectedValue;
                        // An empty dropdown selection leaves the property unchanged, unlike an
                        // empty text box.
                        if (string.IsNullOrEmpty(text) == false && property.Name == GetPropertyNameFromControlID(c.ID))
                        {
                            value = Convert.ChangeType(text, property.PropertyType);
                            property.SetValue(entity, value, null);
                        }
                    }
                    else if (c is CheckBox)
                    {
                        if (property.Name == GetPropertyNameFromControlID(c.ID))
                        {
                            // The checked state is converted to the property type, so a bool
                            // property receives it directly.
                            value = Convert.ChangeType(((CheckBox)c).Checked, property.PropertyType);
                            property.SetValue(entity, value, null);
                        }
                    }
                }
            }

            // Hooks run on either side of the store call; DoAfterSave receives the entity returned
            // by EntityHelper, not the one built here.
            DoBeforeSave(entity);
            entity = EntityHelper<T>.Save(entity);
            DoAfterSave(entity);

            string idName = typeof(T).GetField("IdName").GetValue(null).ToString();
            // The id is read from the property named by IdName and cast to int, so the key must be
            // an int property.
            int newId = (int)entity.GetType().GetProperty(idName).GetValue(entity, null);
            // A saved entity is shown in view mode; if the id is still IdNull, the panels stay as
            // they are.
            if (newId != MagicValue.IdNull) { View(newId); }

            return newId;
        }

        protected virtual void Cancel(int id)
        {
            // Cancelling a new record returns to the search panel, while cancelling an edit shows
            // the record again.
            if (id == MagicValue.IdNull) { Back(); }
            else { View(id); }
        }

        protected virtual void Delete(int id)
        {
            EntityHelper<T>.Delete(id);

            // Back clears CurrentId and shows the search panel; the current page is then searched
            // again so the deleted row drops out.
            Back();
            Search(PageIndex);
        }

        protected void Back()
        {
            CurrentId = MagicValue.IdNull;

            SearchPanel.Visible = true;
            SearchUpdatePanel.Update();

            ViewPanel.Visible = false;
            ViewUpdatePanel.Update();

            EditPanel.Visible = false;
            EditUpdatePanel.Update();
        }

        protected virtual void BindViewData(int id)
        {
            if (id == MagicValue.IdNull) { return; }

            T entity = EntityHelper<T>.Select(id);

            foreach (Control c in ViewPanel.Controls)
            {
                if (c is Label)
                {
                    // Labels whose name maps to no property of T are left untouched, and null
                    // values show as empty text.
                    PropertyInfo propInfo = typeof(T).GetProperty(GetPropertyNameFromControlID(c.ID));

                    if (null != propInfo && null != c)
                    {
                        object objValue = propInfo.GetValue(entity, null);
                        ((Label)c).Text = string.Empty;
                        if (null != objValue)
                        {
                            ((Label)c).Text = objValue.ToString();
                        }
                    }
                }
            }
        }

        protected virtual void BindEditData(int id)
        {
            // IdNull means a new record: text boxes are emptied, check boxes cleared and dropdowns
            // deselected, without loading an entity.
            if (id == MagicValue.IdNull)
            {
                //Init all controls to empty
                foreach (Control c in EditPanel.Controls)
                {
                    if (c is TextBox)
                    {
                        ((TextBox)c).Text = string.Empty;
                    }
                    else if (c is CheckBox)
                    {
                        ((CheckBox)c).Checked = false;
                    }
                    else if (c is DropDownList)
                    {
                        ((DropDownList)c).ClearSelection();
                    }
                }

                return;
            }

            T entity = EntityHelper<T>.Select(id);

            foreach (Control c in EditPanel.Controls)
            {
                if (c is TextBox)
                {
                    PropertyInfo propInfo = typeof(T).GetProperty(GetPropertyNameFromControlID(c.ID));

                    if (null != propInfo && null != c)
                    {
                        object objValue = propInfo.GetValue(entity, null);
                        ((TextBox)c).Text = string.Empty;
                        if (null != objValue)
                        {
                            ((TextBox)c).Text = objValue.ToString();
                        }
                    }
                }
                else if (c is DropDownList)
                {
                    PropertyInfo propInfo = typeof(T).GetProperty(GetPropertyNameFromControlID(c.ID));

                    if (null != propInfo && null != c)
                    {
                        // For dropdowns and check boxes, a null value leaves the control's
                        // previous state in place, while text boxes are always cleared first.
                        object objValue = propInfo.GetValue(entity, null);
                        if (null != objValue)
                        {
                            ((DropDownList)c).SelectedValue = objValue.ToString();
                        }
                    }
                }
                else if (c is CheckBox)
                {
                    PropertyInfo propInfo = typeof(T).GetProperty(GetPropertyNameFromControlID(c.ID));

                    if (null != propInfo && null != c)
                    {
                        // The bool cast below requires a bool property; any other type throws
                        // InvalidCastException.
                        object objValue = propInfo.GetValue(entity, null);
                        if (null != objValue)
                        {
                            ((CheckBox)c).Checked = (bool)objValue;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Called by View after BindViewData with the same id; the default loads nothing.
        /// </summary>
        protected virtual void LoadChildModules(int id) { }

        #endregion
    }
}
