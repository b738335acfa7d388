/*
 * Page skin that, during init, sizes the left, content and right panes from the active tab's
 * layout string. It then wraps each of the tab's modules in a container control and places that
 * container into the module's pane. A container is chosen per module and may be swapped for a
 * no-container variant. Its stylesheet is registered, and the module control is loaded into the
 * container's ContentPane inside a wrapper panel. Layout parses the colon-separated width string
 * used for the pane styles.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using SyviRel.IfNuke.Business;

namespace SyviRel.IfNuke.Web.UI
{
    public class Skin : PortalUserControlBase
    {
        protected Layout TabLayout;

        /// <summary>
        /// One instance per skin; every module loaded by AddModuleContentToContainer is passed to
        /// it.
        /// </summary>
        private ModuleCommunicate _moduleCommunicate = new ModuleCommunicate();

        protected string SkinPath
        {
            get { return TemplateSourceDirectory + "/"; }
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            // Layout and modules are set up in OnInit so the dynamic controls are in the tree
            // before view state is loaded, which they need in order to keep postback state.
            SetLayout();
            AddNormalModule();
        }

        private void SetLayout()
        {
            string layout = PortalSetting.ActiveTab.Layout;
            Layout tabLayout = new Layout(layout);
            // The skin must contain LeftPane, ContentPane and RightPane as HTML controls; a
            // missing one makes the style assignment below throw NullReferenceException.
            HtmlControl left = (HtmlControl)FindControl("LeftPane");
            HtmlControl content = (HtmlControl)FindControl("ContentPane");
            HtmlControl right = (HtmlControl)FindControl("RightPane");

            // A width of exactly 0% hides the pane, and any other value is written as the CSS
            // width. Example: 0%:75%:25% hides the left pane and sets content to 75%.
            if (tabLayout.Left == "0%") left.Attributes["style"] = "display: none; width: 0%;";
            else left.Attributes["style"] = string.Format("display: block; width: {0};", tabLayout.Left);

            if (tabLayout.Content == "0%") content.Attributes["style"] = "display: none; margin-left: 0%; width: 0%;";
            else content.Attributes["style"] = string.Format("display: block;margin-left: 0%; width: {0};", tabLayout.Content);

            if (tabLayout.Right == "0%") right.Attributes["style"] = "display: none; margin-left: 0%; width: 0%;";
            else right.Attributes["style"] = string.Format("display: block;margin-left: 0%; width: {0};", tabLayout.Right);
        }

        #region Panes

        /// <summary>
        /// Fixed list of five pane IDs; AddNormalModule visits them in this order, and the skin
        /// must define a control for each one.
        /// </summary>
        public List<string> GetPanes()
        {
            List<string> panes = new List<string>();
            panes.Add("TopPane");
            panes.Add("LeftPane");
            panes.Add("ContentPane");
            panes.Add("RightPane");
            panes.Add("BottomPane");

            return panes;
        }
        #endregion
        private void AddControlPanel()
        {
            PortalModuleBase ctl = (PortalModuleBase)LoadControl("~/Modules/Admin/ControlPanel.ascx");

            // The panel goes into a control with ID ControlPanel when the page has one; otherwise
            // it is inserted at index 0 of the parent's Form so it renders before other content.
            Control inputPane = Page.FindControl("ControlPanel"); //can specific the controlpanel position here
            if (inputPane != null)
                inputPane.Controls.Add(ctl);
            else
            {
                HtmlForm frm = (HtmlForm)this.Parent.FindControl("Form");
                frm.Controls.AddAt(0, ctl);
            }
        }

        private void AddAdminModule()
        {
            // The ctl key must be present, since ToLower is called on it without a null check.
            string adminCtl = Request.QueryString["ctl"];
            int moduleId = string.IsNullOrEmpty(Request.QueryString["mid"]) ? -1 : int.Parse(Request.QueryString["mid"]);

            Control paneContainer = FindControl("ContentPane");

            TabModule tabModule = new TabModule();
            // Each case picks a title resource and the .ascx to load. Unlisted names fall to the
            // default, which loads Modules/Admin/{ctl}.ascx.
            switch (adminCtl.ToLower())
            {
                case "login":
                    tabModule.Title = GetResourceString("Login", "App");
                    tabModule.FileSrc = "Modules/Admin/Login.ascx";
                    tabModule.Alignment = "DNNAligncenter";
                    break;
                case "setting":
                    tabModule = new TabModule();
                    tabModule.Title = GetResourceString("Setting", "App");
                    tabModule.FileSrc = "Modules/Admin/TabModule.ascx";
                    break;
                case "admin":
                case "host":
                    tabModule = new TabModule();
                    tabModule.Title = GetResourceString("Admin", "App");
                    tabModule.FileSrc = GetAdminControlSrc(Request.QueryString["AdminControl"]);
                    break;
                case "addtab":
                case "edittab":
                case "deletetab":
                    tabModule = new TabModule();
                    tabModule.Title = GetResourceString("Tab", "Core");
                    tabModule.FileSrc = "Modules/Admin/Tab.ascx";
                    break;
                default:
                    tabModule = new TabModule();
                    tabModule.Title = GetResourceString(Request.QueryString["ctl"], "Core");
                    tabModule.FileSrc = GetAdminControlSrc(Request.QueryString["ctl"]);
                    break;
            }

            tabModule.ContainerSrc = tabModule.RuntimeContainerSrc;
            // Admin modules here always go into ContentPane.
            InjectModule(paneContainer, tabModule);
        }

        private string GetAdminControlSrc(string controlName)
        {
            // Rejects empty names and any name with a directory part with a 404. For example,
            // ../Login gives GetFileName Login, which differs from the input, so it throws.
            if (string.IsNullOrEmpty(controlName) || Path.GetFileName(controlName) != controlName)
                throw new HttpException(404, "Control not found.");
            return string.Format("Modules/Admin/{0}.ascx", controlName);
        }

        private void AddNormalModule()
        {
            List<string> panes = GetPanes();
            // The pane list is stored on the active tab before modules are fetched per pane.
            PortalSetting.ActiveTab.Panes = panes;
            foreach (string panelId in panes)
            {
                Control pane = FindControl(panelId);
                // Throws NullReferenceException if the skin lacks one of the listed panes.
                pane.Visible = true;
                List<TabModule> tabModules = PortalSetting.ActiveTab.GetTabModules(panelId);
                foreach (TabModule tabModule in tabModules)
                {
                    InjectModule(pane, tabModule);
                }
            }
        }

        private void InjectModule(Control pane, TabModule tabModule)
        {
            // LoadContainer sets the ID to dnn; this assignment replaces it, so each container
            // gets an ID unique to its module.
            UserControl container = LoadContainer(tabModule);
            container.ID = "container_" + tabModule.Id.ToString();

            // HeaderPane and ContentPane are optional in a container; without them, the title or
            // the module itself is not added.
            Control header = container.FindControl("HeaderPane");
            if (null != header)
            {
                header.Controls.Add(new LiteralControl(tabModule.Title));
            }

            Control content = container.FindControl("ContentPane");
            if (null != content)
            {
                AddModuleContentToContainer(content, tabModule);
            }

            // The container joins the pane last, after the header and module content are already
            // inside it.
            pane.Controls.Add(container);
        }

        private UserControl LoadContainer(TabModule tabModule)
        {
            //1. choose a container source file.
            string containerPath = string.Empty;
            // Precedence is module, then tab, then portal, then the built-in default container.
            if (!string.IsNullOrEmpty(tabModule.ContainerSrc)) containerPath = tabModule.ContainerSrc;
            else if (!string.IsNullOrEmpty(PortalSetting.ActiveTab.ContainerSrc)) containerPath = PortalSetting.ActiveTab.ContainerSrc;
            else if (!string.IsNullOrEmpty(PortalSetting.ContainerSrc)) containerPath = PortalSetting.ContainerSrc;
            else containerPath = "Containers/_default/Container.ascx"; //this is the system default container

            //determine if display container or not?
            if (!PortalSecurity.IsAdminControl() && !tabModule.IsDisplayContainer && !PortalSecurity.IsEditMode())
                containerPath = "Containers/_default/NoContainer.ascx";
            // The no-container variant replaces whatever was chosen unless this is an admin
            // control, the module asks for its container, or edit mode is on. The result is stored
            // on the module for later lookups.
            tabModule.RuntimeContainerSrc = containerPath;

            // Example: Containers/_default/Container.ascx gives Containers/_default/, where
            // container.css is looked for next.
            tabModule.RuntimeContainerPath = GetDir(tabModule.RuntimeContainerSrc);

            //if the container have css style defined.
            string styleSheet = tabModule.RuntimeContainerPath + "container.css";
            // The stylesheet is registered only if the file exists, under a key built from its
            // path.
            if (File.Exists(Server.MapPath("~/" + styleSheet)))
            {
                string stylePathKey = Globals.CreateValidID(styleSheet);
                ((PageBase)this.Page).AddStyleSheet(stylePathKey, styleSheet);
            }

            //2. Load it
            UserControl container = (UserControl)LoadControl("~/" + tabModule.RuntimeContainerSrc);
            container.ID = "dnn";

            //3. bind the container properties values
            container.DataBind();

            return (container);
        }

        /// <summary>
        /// Appends an Align class to the pane while keeping any existing class. Example: Alignment
        /// DNNAligncenter yields Aligndnnaligncenter, and an empty alignment yields Alignleft.
        /// Panes that are not HTML container controls are left alone.
        /// </summary>
        private void AddCssToContainer(Control container_ContentPane, TabModule tabModule)
        {
            //adding tabModule.Alignment Css
            if (!(container_ContentPane is HtmlContainerControl)) return;

            HtmlContainerControl htmlContentPane = (HtmlContainerControl)container_ContentPane;
            if (!string.IsNullOrEmpty(tabModule.Alignment))
            {
                if (htmlContentPane.Attributes["class"] != null) htmlContentPane.Attributes["class"] = htmlContentPane.Attributes["class"] + " Align" + tabModule.Alignment.ToLower();
                else htmlContentPane.Attributes["class"] = "Align" + tabModule.Alignment.ToLower();
            }
            else
            {
                if (htmlContentPane.Attributes["class"] != null) htmlContentPane.Attributes["class"] = htmlContentPane.Attributes["class"] + " Alignleft";
                else htmlContentPane.Attributes["class"] = "Alignleft";
            }
        }

        private void AddModuleHeaderToContainer(Control container_ContentPane, TabModule tabModule)
        {
        }

        private void AddModuleMessageToContainer(Control container_ContentPane, TabModule tabModule)
        {
        }

        private void AddModuleFooterToContainer(Control container_ContentPane, TabModule tabModule)
        {
        }

        private PortalModuleBase AddModuleContentToContainer(Control container_ContentPane, TabModule tabModule)
        {
            //add a panel in the middle, so can set the text, background, border color easys
            System.Web.UI.WebControls.Panel container = new System.Web.UI.WebControls.Panel();
            // The fixed ID stays distinct across modules because each panel sits inside its own
            // uniquely named container user control.
            container.ID = "ModuleContent";

            //add control
            PortalModuleBase bCtl = (PortalModuleBase)LoadControl("~/" + tabModule.FileSrc);
            // The module is registered with the communicator before its configuration is assigned
            // and before it joins the control tree.
            bCtl.ID = "PortalModule_" + tabModule.Id;
            _moduleCommunicate.LoadCommunicator(bCtl);
            bCtl.ModuleConfiguration = tabModule;
            container.Controls.Add(bCtl);
            container_ContentPane.Controls.Add(container);
            return bCtl;
        }

        /// <summary>
        /// Gets the Resource directory from the full path.
        /// </summary>
        private string GetDir(string fullPath)
        {
            // A path with no slash gives pos -1 and so an empty string; otherwise the trailing
            // slash is kept.
            int pos = fullPath.LastIndexOf('/');
            return fullPath.Substring(0, pos + 1);
        }
    }

    #region Layout Class
    /// <summary>
    /// Widths of the left, content and right panes, taken from a colon-separated string.
    /// </summary>
    public class Layout
    {
        private string _left;
        private string _content;
        private string _right;

        public string Left
        {
            get { return _left; }
            set { _left = value; }
        }

        public string Content
        {
            get { return _content; }
            set { _content = value; }
        }

        public string Right
        {
            get { return _right; }
            set { _right = value; }
        }

        public Layout(string layout)
        {
            if (string.IsNullOrEmpty(layout))
            {  //use the default layout when none is set
                layout = "25%:49%:25%";
            }
            // The string needs at least three parts; fewer makes the index reads throw
            // IndexOutOfRangeException, and extra parts are ignored. Values are kept as text,
            // percent sign included.
            string[] layouts = layout.Split(':');
            _left = layouts[0];
            _content = layouts[1];
            _right = layouts[2];
        }
    }
    #endregion
}
