/*
 * Drives a single-table search-and-edit screen for entity type T inside a user control. On each
 * request InitControls binds the protected fields by fixed control IDs. Grid, pager and button
 * handlers then call Search, Edit, Save, Delete and Back, which switch between the search and edit
 * panels and refresh their UpdatePanels. Values move between controls and entity properties by
 * naming convention: a control's ID minus its first two characters names the property or, prefixed
 * with "@", the query parameter. CurrentId and PageIndex carry the selected record and page
 * between postbacks, and T must expose a public static IdName field naming its int key property.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Reflection;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using SyviRel.XFramework.Data;
using SyviRel.XFramework.Web.UI.WebControls;

namespace SyviRel.XFramework.Web.UI
{
    /// <summary>
    /// 单表操作的模块基类。
    /// </summary>
    public class SimpleModule<T> : ModuleBase
    {
        /// <summary>
        /// 模块头。
        /// </summary>
        protected ModuleHeader ModuleHeader;

        /// <summary>
        /// 提示消息。
        /// </summary>
		protected ModuleMessage ModuleMessage;

        /// <summary>
        /// 查询更新面板。此面板为触发模块执行的 UpdatePanel。
        /// 该面板能够让模块中的 Pager、按钮、选择事件触发模块的执行。
        /// </summary>
		protected UpdatePanel SearchUpdatePanel;

        /// <summary>
        /// 查询面板。
        /// </summary>
		protected Panel SearchPanel;

        /// <summary>
        /// 模块查询页分页控件。
        /// </summary>
		protected AspNetPager SearchPager;

        /// <summary>
        /// 模块结果列表。
        /// </summary>
		protected GridView SearchList;

        /// <summary>
        /// 模块编辑更新面板。此面板为触发模块执行的 UpdatePanel。
        /// 该面板能够让模块中的 编辑、保存、删除事件触发模块的执行。
        /// </summary>
		protected UpdatePanel EditUpdatePanel;

        /// <summary>
        /// 模块编辑页面板。
        /// </summary>
		protected Panel EditPanel;

        /// <summary>
        /// 模块尾部。
        /// </summary>
		protected ModuleFooter ModuleFooter;

        /// <summary>
        /// Page load events.调用模块初期化对控件进行初始化，生成查询页面的选项内容。
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs on every request, postbacks included, because the control fields are plain
            // members that are not kept between requests; every handler below depends on them
            // being set again.
            this.InitControls();

            if (this.Page.IsPostBack)
            {
                return;
            }
            
            // Default search options are filled only on the first load, so values the user entered
            // are not overwritten on postback.
            this.InitSearchControls();
        }

        /// <summary>
        /// 初期化模块
        /// </summary>
        protected virtual void InitModule()
        {
            // An invisible module skips all initialisation, including the control lookup.
            if(!this.Visible) 
                return;

            this.InitControls();

            // Header and message setup, like the search defaults in Page_Load, happens only on the
            // first request.
            if (this.Page.IsPostBack)
            {
                return;
            }

            this.InitModuleHeader();
            this.InitModuleMessage();
        }

        protected virtual void InitControls()
        {
            // FindControl returns null for a missing ID and casting null succeeds, so an absent
            // control leaves its field null, which the handlers below check for; a control with
            // the ID but a different type throws InvalidCastException.
            this.ModuleHeader = (ModuleHeader)this.FindControl("ccModuleHeader");
            this.ModuleMessage = (ModuleMessage)this.FindControl("ccModuleMessage");

            this.SearchUpdatePanel = (UpdatePanel)this.FindControl("upSearch");
            this.SearchPanel = (Panel)this.FindControl("pnlSearch");
            this.SearchPager = (AspNetPager)this.FindControl("ccSearchPager");
            this.SearchList = (GridView)this.FindControl("lstSearch");

            this.EditUpdatePanel = (UpdatePanel)this.FindControl("upEdit");
            this.EditPanel = (Panel)this.FindControl("pnlEdit");

            this.ModuleFooter = (ModuleFooter)this.FindControl("ccModuleFooter");

        }

        protected virtual void InitModuleHeader()
        { }

        protected virtual void InitModuleMessage()
        { }

        /// <summary>
        /// 初期化搜索页面的默认数据。
        /// </summary>
        protected virtual void InitSearchControls()
        { }

        /// <summary>
        /// Empty hook; Edit calls it first with the record id, or with IdNull for a new record,
        /// before BindEditData fills the controls.
        /// </summary>
        protected virtual void InitEditControls(int id)
        {
            
        }

        /// <summary>
        /// SearchPager.PageChanged Event。
        /// 从数据连接中获取分页和当前页面的查询数据。
        /// </summary>        
        protected void ccSearchPager_PageChanged(object sender, PageChangedEventArgs e)
        {
            // Without the search UpdatePanel the page change is ignored entirely.
            if (this.SearchUpdatePanel == null)
                return;

            this.Search(e.NewPageIndex);
            this.SearchUpdatePanel.Update();
            // PageIndex is stored only after the new page has been searched, so the re-searches
            // after save or delete return to this page.
            this.PageIndex = e.NewPageIndex;
        }

        /// <summary>
        /// SearchList.SelectedIndexChanged Event
        /// 编辑列表中选中的数据。
        /// </summary>     
        protected void lstSearch_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.SearchList == null)
                return;

            // SelectedValue is the row's data key, the column that Search names through
            // DataKeyNames; it must parse as an int.
            this.CurrentId = int.Parse(this.SearchList.SelectedValue.ToString());

            this.Edit(this.CurrentId);
        }

        /// <summary>
        /// SearchList.RowDeleting Event
        /// 删除对象,并从存储中删除该数据。
        /// </summary>
        protected void lstSearch_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            if (this.SearchList == null)
                return;

            // The selection is cleared before deleting, since the removed row may be the selected
            // one.
            CurrentId = MagicValue.IdNull;

            // The id comes from the clicked row's data key rather than from CurrentId, so a row
            // can be deleted without being selected first.
            int id = Convert.ToInt32(this.SearchList.DataKeys[e.RowIndex].Value);

            this.Delete(id);

            this.Search(this.PageIndex);
        }

        /// <summary>
        /// btnSearch.Click Events
        /// </summary>   
        protected void btnSearch_Click(object sender, EventArgs e)
        {
            // New criteria can change the number of results, so the search restarts at page 1
            // instead of the stored page.
            this.PageIndex = 1;
            // Search sends the panel criteria plus @PageIndex and @PageSize, then reads the total
            // count back from the same collection under @TotalRecord to size the pager, so the
            // selection must leave that entry there.
            this.Search(1);
        }

        /// <summary>
        /// btnAdd.Click Events。
        /// 
        /// 添加新的数据。
        /// </summary>        
        protected void btnAdd_Click(object sender, EventArgs e)
        {
            // IdNull marks a new record: BindEditData clears the edit controls and Save creates a
            // fresh entity instead of loading one.
            this.CurrentId = MagicValue.IdNull;
            this.Edit(MagicValue.IdNull);
        }       

        /// <summary>
        /// btnEdit.Click Events。
        /// 修改已有的数据 。
        /// </summary>        
        protected void btnEdit_Click(object sender, EventArgs e)
        {
            this.Edit(this.CurrentId);
        }

        /// <summary>
        /// btnSave.Click Event
        /// 保存数据并记录保存后数据的Id 。
        /// </summary>        
        protected void btnSave_Click(object sender, EventArgs e)
        {
            // 编辑页面点击了保存按钮
            // 保存数据，并记录返回的Id
            this.CurrentId = this.Save(this.CurrentId);
        }

        /// <summary>
        /// btnCancel.Click Events 。
        /// 取消编辑，返回搜索界面 。
        /// </summary>        
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            // Cancel only returns to the search panel; nothing already saved is undone.
            this.Cancel(this.CurrentId);
        }

        /// <summary>
        /// btnBack.Click Events 。
        /// 离开编辑界面，返回搜索界面 。
        /// </summary>
        protected void btnBack_Click(object sender, EventArgs e)
        {
            this.Back();
        }

        /// <summary>
        /// btnDelete.Click Event 。
        /// 删除当前数据，并调用Search方法更新界面。
        /// </summary>      
        protected void btnDelete_Click(object sender, EventArgs e)
        {
            // Back resets CurrentId after the delete, and the stored page is then searched again
            // to refresh the grid.
            this.Delete(this.CurrentId);
            this.Back();
            this.Search(this.PageIndex);
        }

        /// <summary>
        /// 得到传递属性名
        /// </summary>
        private string GetPropertyNameFromControlID(string idName)
        {
            // 默认控件名从第三个字符开始是属性名称
            return idName.Substring(2);
        }

        /// <summary>
        /// 改写查询条件,实现了查询条件。
        /// </summary>
        protected virtual CriteriaCollection AddSearchCondition()
        {
            // Only direct children of SearchPanel are visited, so inputs nested inside another
            // container never become criteria.
            string value = string.Empty;
            CriteriaCollection criterias = new CriteriaCollection();

            // 将查询面板中的控件值添加到Criteria列表
            foreach (Control control in this.SearchPanel.Controls)
            {
                // 控件为TextBox的场合
                if (control is TextBox)
                {
                    // Text is trimmed and a blank box adds no criterion; e.g. a TextBox with ID
                    // "tbName" holding " abc " adds @Name = "abc", the ID losing its first two
                    // characters.
                    value = ((TextBox)control).Text.Trim();

                    if (!String.IsNullOrEmpty(value))
                    {
                        // 将Textbox的值添加到Criteria列表
                        criterias.Add(
                            "@" + this.GetPropertyNameFromControlID(control.ID),
                            value);
                    }
                }
                // 控件DropDownList的场合
                else if (control is DropDownList)
                {
                    // An empty SelectedValue, such as no selection, likewise adds no criterion.
                    value = ((DropDownList)control).SelectedValue;

                    if (!String.IsNullOrEmpty(value))
                    {
                        // 将DropDownList的值添加到Criteria列表
                        criterias.Add(
                            "@" + this.GetPropertyNameFromControlID(control.ID),
                            value);
                    }
                }
            }

            return criterias;
        }

        /// <summary>
        /// 子类的查询调用的共通方法
        /// </summary>
        protected virtual void Search(int pageIndex)
        {
            // 检索出查询条件
            CriteriaCollection criterias = this.AddSearchCondition();

            // 将当前页码传给数据库
            criterias.Add("@PageIndex", pageIndex);

            // 将每页记录数传给数据库
            criterias.Add("@PageSize", this.PageSize);

            // 设置主键列名
            this.SearchList.DataKeyNames = new string[] {
                typeof(T).GetField("IdName").GetValue(null).ToString()
                };

            // 设置查询结果为数据源
            this.SearchList.DataSource = EntityHelper<T>.SelectDataSet(criterias);

            // 通知 ASP.NET 服务器控件将其绑定到相应的数据源
            this.SearchList.DataBind();

            // 每页显示的记录数
            this.SearchPager.PageSize = this.PageSize;

            // 从数据库返回的总记录数
            this.SearchPager.RecordCount = (int)criterias["@TotalRecord"].Value;

            // 设置当前页码
            this.SearchPager.CurrentPageIndex = pageIndex;
        }

        /// <summary>
        /// 编辑已有数据 。
        /// </summary>        
        protected virtual void Edit(int id)
        {
            //初始化编辑控件并绑定数据
            this.InitEditControls(id);
            // InitEditControls has already run with this id, so list items it adds exist when
            // BindEditData selects values in them.
            this.BindEditData(id);

            // The search panel is hidden and the edit panel shown; both UpdatePanels are refreshed
            // so the partial postback re-renders both areas.
            this.SearchPanel.Visible = false;
            this.SearchUpdatePanel.Update();

            this.EditPanel.Visible = true;
            this.EditUpdatePanel.Update();
        }

        /// <summary>
        /// DoBeforeSave receives the entity after the control values were copied into it and before
        /// it is stored; DoAfterSave receives the entity returned by the save.
        /// </summary>
        protected virtual void DoBeforeSave(T entity)
        {
        }

        protected virtual void DoAfterSave(T entity)
        {
        }

        /// <summary>
        /// 保存数据
        /// </summary>        
        protected virtual int Save(int id)
        {
            //通过动态加载方法,生成实例
            T entity = Activator.CreateInstance<T>();

            // 新记录生成对象 
            if (id != MagicValue.IdNull)
            {
                // 已经有的记录生成对象
                entity = EntityHelper<T>.Select(id);
            }

            // Each public property is matched against the direct children of EditPanel by the
            // ID-minus-two-characters rule; a property with no matching control keeps its loaded
            // or default value.
            System.Reflection.PropertyInfo[] properties = entity.GetType().GetProperties();

            // 将子面板中所有Contrl添加到对象属性之中
            foreach (System.Reflection.PropertyInfo info in properties)
            {
                // 如果Id字段，按照约定是单记录操作的关键，对其不进行任何操作
                if (info.Name == "IdName" || info.Name == "TableName" || info.Name == "Id")
                {
                    // The key and the IdName and TableName names are never copied from controls,
                    // so an edit cannot change which record is saved.
                    continue;
                }

                object temp = null;
                string strValue = string.Empty;

                // 搜集Panel中的所有控件对其进行约定方式编程搜集
                foreach (Control control in this.EditPanel.Controls)
                {
                    // 控件为TextBox的场合
                    if (control is TextBox)
                    {
                        strValue = ((TextBox)control).Text.Trim();
                        // A blank TextBox sets the property to the value a freshly created T
                        // holds, clearing it; otherwise the text is converted to the property
                        // type, e.g. "42" to 42 for an int, and text that cannot convert throws.
                        if (info.Name == GetPropertyNameFromControlID(control.ID))
                        {
                            // 将TextBox的值随时转化，为空时取新对象的值（清空该字段）
                            temp = String.IsNullOrEmpty(strValue) ? info.GetValue(Activator.CreateInstance<T>(), null) : Convert.ChangeType(strValue, info.PropertyType);

                            // 将对象属性用约定方法进行调用
                            info.SetValue(entity, temp, null);
                        }
                    }
                    // 控件为DropDownList的场合
                    else if (control is DropDownList)
                    {
                        // Unlike a TextBox, an empty selection leaves the property as it was
                        // rather than clearing it.
                        strValue = ((DropDownList)control).SelectedValue;

                        // 将DropDownList的值随时转化
                        if (!String.IsNullOrEmpty(strValue) &&
                            (info.Name == GetPropertyNameFromControlID(control.ID)))
                        {
                            temp = Convert.ChangeType(strValue, info.PropertyType);

                            // 将对象属性用约定方法进行调用
                            info.SetValue(entity, temp, null);
                        }
                    }
                    // 控件为CheckBox的场合
                    else if (control is CheckBox)
                    {
                        // CheckBox的值随时转化
                        if (info.Name == GetPropertyNameFromControlID(control.ID))
                        {
                            // Checked is a bool converted to the property type; a RadioButton is
                            // also a CheckBox and lands in this branch.
                            temp = Convert.ChangeType(((CheckBox)control).Checked, info.PropertyType);

                            // 将对象属性用约定方法进行调用
                            info.SetValue(entity, temp, null);
                        }
                    }
                }
            }

            DoBeforeSave(entity);

            // 保存对象
            entity = EntityHelper<T>.Save(entity);

            DoAfterSave(entity);

            // The key property is found through T's public static IdName field and read from the
            // entity returned by the save; its value must be a boxed int or the cast throws
            // InvalidCastException.
            string idName = typeof(T).GetField("IdName").GetValue(null).ToString();

            // 得到Id属性信息并得到id值
            int newId = (int)entity.GetType().GetProperty(idName).GetValue(entity, null);

            // Back resets CurrentId to IdNull, but btnSave_Click then assigns the returned newId
            // to CurrentId, so the saved record ends up current.
            this.Back();

            // The stored page is reloaded so the grid reflects the save.
            this.Search(this.PageIndex);

            return newId;
        }

        /// <summary>
        /// 取消数据操作
        /// </summary>        
        protected virtual void Cancel(int id)
        {
            this.Back();
        }

        /// <summary>
        /// 删除数据
        /// </summary>        
        protected virtual void Delete(int id)
        {
            //调用泛形方法，将数据从数据库删除
            EntityHelper<T>.Delete(id);
        }

        /// <summary>
        /// 从子面板进入搜索面板
        /// </summary>
        protected void Back()
        {
            // 将Id保持在无操作的状态
            this.CurrentId = MagicValue.IdNull;

            this.SearchPanel.Visible = true;
            this.SearchUpdatePanel.Update();

            this.EditPanel.Visible = false;
            this.EditUpdatePanel.Update();
        }

        /// <summary>
        /// 将数据结合到相应的控件
        /// </summary>
        /// <param name="id">数据Id，为-1时清空控件</param>
        protected virtual void BindEditData(int id)
        {
            // IdNull, the value btnAdd_Click passes, clears every edit control instead of loading
            // an entity.
            if (id == MagicValue.IdNull)
            {
                // 控件的场合
                foreach (Control control in this.EditPanel.Controls)
                {
                    // 控件为TextBox的场合
                    if (control is TextBox)
                    {
                        ((TextBox)control).Text = string.Empty;
                    }
                    // 控件为CheckBox的场合
                    else if (control is CheckBox)
                    {
                        ((CheckBox)control).Checked = false;
                    }
                    // 控件为DropDownList的场合
                    else if (control is DropDownList)
                    {
                        ((DropDownList)control).ClearSelection();
                    }
                }
            }
            else
            {
                T entity = EntityHelper<T>.Select(id);

                // 控件的场合
                foreach (Control control in this.EditPanel.Controls)
                {
                    // 控件为TextBox的场合
                    if (control is TextBox)
                    {
                        // A TextBox gets the property's value as text, or empty text when that
                        // value is null; a control with no matching property is left untouched.
                        PropertyInfo propertyInfo = typeof(T).GetProperty(this.GetPropertyNameFromControlID(control.ID));

                        // 属性存在且控件不为空的场合
                        if (null != propertyInfo && null != control)
                        {
                            object temp = propertyInfo.GetValue(entity, null);
                            ((TextBox)control).Text = string.Empty;

                            if (null != temp)
                            {
                                ((TextBox)control).Text = temp.ToString();
                            }
                        }
                    }
                    // 控件为DropDownList的场合
                    else if (control is DropDownList)
                    {
                        PropertyInfo propertyInfo = typeof(T).GetProperty(this.GetPropertyNameFromControlID(control.ID));

                        // 属性存在且控件不为空的场合
                        if (null != propertyInfo && null != control)
                        {
                            object temp = propertyInfo.GetValue(entity, null);

                            // A null value leaves the previous selection, and the text must match
                            // one of the list item values to be selected.
                            if (null != temp)
                            {
                                ((DropDownList)control).SelectedValue = temp.ToString();
                            }
                        }
                    }
                    // 控件为CheckBox的场合
                    else if (control is CheckBox)
                    {
                        PropertyInfo propertyInfo = typeof(T).GetProperty(this.GetPropertyNameFromControlID(control.ID));

                        // 属性存在且控件不为空的场合
                        if (null != propertyInfo && null != control)
                        {
                            object temp = propertyInfo.GetValue(entity, null);

                            // The unboxing cast requires the property to hold a bool; a null value
                            // leaves the box as it was.
                            if (null != temp)
                            {
                                ((CheckBox)control).Checked = (bool)temp;
                            }
                        }
                    }
                }
            }
        }

        protected virtual void LoadChildModules(int id)
        {
        }

        /// <summary>
        /// 根据执行结果给用户出反馈信息。
        /// </summary>
        protected virtual void SetModuleMessage(String message)
        {
            // Writes the message straight into the ModuleMessage control found by InitControls.
            ModuleMessage.Text = message;
        }
    }
}
