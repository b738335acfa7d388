/*
 * Lets Enter in one TextBox click a chosen button in the browser. At pre-render it finds the text
 * box and button by ID, either beside itself or inside a named parent. It then registers a shared
 * script and wires it to the text box's onkeydown. The converter classes offer candidate IDs in
 * the designer's property grid, and the designer class shows a placeholder.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.Design;
using System.Web.UI.WebControls;


namespace SyviRel.XFramework.Web.UI.WebControls
{
    [
    ToolboxData("<{0}:DefaultButton runat=server></{0}:DefaultButton>"), 
    DefaultProperty("TextBoxID"),
    Designer(typeof(DefaultButtonDesigner))
    ]
    public class DefaultButton : WebControl
    {
        #region Fields
        /// <summary>
        /// An empty string means unset, and OnPreRender tests against "" to pick a lookup path.
        /// </summary>
        private string textboxid = "";
        private string buttonid = "";
        private string textboxparentid = "";
        private string buttonparentid = "";
        private string buttonclientid = "";
        private TextBox textbox = null;
        private Control button = null;
        #endregion

        #region Properties
        [Category("Control Mapping"), TypeConverter(typeof(TextBoxDropDown))]
        public string TextBoxID
        {
            get { return textboxid; }
            set { textboxid = value; }
        }

        [Category("Control Mapping"), TypeConverter(typeof(ButtonDropDown))]
        public string ButtonID
        {
            get { return buttonid; }
            set { buttonid = value; }
        }

        /// <summary>
        /// When set, the lookup happens inside this control found from the page, not in this
        /// control's own naming container.
        /// </summary>
        [Category("Control Mapping"), TypeConverter(typeof(ControlDropDown))]
        public string TextBoxParentID
        {
            get { return textboxparentid; }
            set { textboxparentid = value; }
        }
        [Category("Control Mapping"), TypeConverter(typeof(ControlDropDown))]
        public string ButtonParentID
        {
            get { return buttonparentid; }
            set { buttonparentid = value; }
        }

        /// <summary>
        /// Used as the element id as it stands, with no server-side lookup.
        /// </summary>
        [Category("Control Mapping")]
        public string ButtonClientID
        {
            get { return buttonclientid; }
            set { buttonclientid = value; }
        }

        /// <summary>
        /// Setting this from code skips the lookup, since OnPreRender searches only while it is
        /// null.
        /// </summary>
        [Browsable(false)]
        public TextBox TextBox
        {
            get { return textbox; }
            set { textbox = value; }
        }

        [Browsable(false)]
        public Control Button
        {
            get { return button; }
            set { button = value; }
        }
        #endregion

        #region Business logic
        /// <summary>
        /// With no parent ID the search uses Parent.FindControl. Otherwise Page.FindControl must
        /// find the parent, or the next call throws NullReferenceException. A non-TextBox under the
        /// ID makes the cast throw.
        /// </summary>
        protected override void OnPreRender(System.EventArgs e)
        {
            base.OnPreRender(e);
            if (textbox == null)
            {
                if (textboxid != "")
                {
                    if (textboxparentid == "")
                    {
                        textbox = (TextBox)Parent.FindControl(textboxid);
                    }
                    else
                    {
                        Control parentControl = Page.FindControl(textboxparentid);
                        textbox = (TextBox)parentControl.FindControl(textboxid);
                    }
                }
            }
            if (button == null)
            {
                if (buttonparentid == "")
                {
                    // A button that is not found leaves button null, so only ButtonClientID can
                    // then wire the handler.
                    button = Parent.FindControl(buttonid);
                }
                else
                {
                    Control parentControl = Page.FindControl(buttonparentid);
                    button = parentControl.FindControl(buttonid);
                }
            }
            if (textbox != null && button != null)
            {
                // The type and key "DefaultButton" make the script register once per page, however
                // many instances call this. On key code 13 it clicks the element and returns
                // false, which stops the browser's own Enter handling.
                this.Page.ClientScript.RegisterClientScriptBlock(this.GetType(), "DefaultButton",
                 "<script>function __DefaultButtonFunction(buttonid){if(event.which || event.keyCode){if ((event.which == 13) || (event.keyCode == 13)){document.getElementById(buttonid).click();return false;}}else{return true}};</script>");
                // ClientID is the rendered id with naming-container prefixes, which
                // document.getElementById needs.
                textbox.Attributes.Add("onkeydown", "return __DefaultButtonFunction('" + button.ClientID + "')");
            }
            if(textbox!=null && buttonclientid!="")
            {
                this.Page.ClientScript.RegisterClientScriptBlock(this.GetType(), "DefaultButton",
                                 "<script>function __DefaultButtonFunction(buttonid){if(event.which || event.keyCode){if ((event.which == 13) || (event.keyCode == 13)){document.getElementById(buttonid).click();return false;}}else{return true}};</script>");
                // Wires the handler to ButtonClientID whether or not a server button was found.
                textbox.Attributes.Add("onkeydown", "return __DefaultButtonFunction('" + buttonclientid + "')");
            }
        }
        #endregion
       

    }

    public class DefaultButtonDesigner : ControlDesigner
    {
        public override string GetDesignTimeHtml()
        {
            // Shows a placeholder box in the designer instead of rendering the control.
            return CreatePlaceHolderDesignTimeHtml();
        }
    }

    /// <summary>
    /// Offers IDs of top-level page controls of exactly type TextBox, so nested text boxes and
    /// derived types are not listed. Errors are rethrown as a new Exception carrying the original
    /// message.
    /// </summary>
    public class TextBoxDropDown : StringConverter
    {
        public override System.ComponentModel.TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            IContainer container = context.Container;
            ArrayList controlIDs = new ArrayList();
            foreach (IComponent component in container.Components)
            {
                if (component.GetType().Equals(typeof(Page)))
                {
                    try
                    {
                        Page page = (Page)component;
                        foreach (Control control in page.Controls)
                        {
                            if (control.GetType().Equals(typeof(TextBox)))
                            {
                                controlIDs.Add(control.ID);
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        throw new Exception("Error happens in default button<br/>" + e.Message);
                    }
                }
            }
            return new System.ComponentModel.TypeConverter.StandardValuesCollection(controlIDs);
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            // False lets the user type an ID that is not in the list.
            return false;
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }
    }

    /// <summary>
    /// Same scan as TextBoxDropDown, but for controls exactly of type Button, LinkButton or
    /// ImageButton.
    /// </summary>
    public class ButtonDropDown : StringConverter
    {
        public override System.ComponentModel.TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            IContainer container = context.Container;
            ArrayList controlIDs = new ArrayList();
            foreach (IComponent component in container.Components)
            {
                if (component.GetType().Equals(typeof(Page)))
                {
                    try
                    {
                        Page page = (Page)component;
                        foreach (Control control in page.Controls)
                        {
                            if (control.GetType().Equals(typeof(Button)) || control.GetType().Equals(typeof(LinkButton)) ||
                                control.GetType().Equals(typeof(ImageButton)))
                            {
                                controlIDs.Add(control.ID);
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        throw new Exception("Default button error!<br/>" + e.Message);
                    }
                }
            }
            return new System.ComponentModel.TypeConverter.StandardValuesCollection(controlIDs);
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return false;
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }
    }
    /// <summary>
    /// Offers every top-level control except DefaultButton as a parent. Errors are swallowed, and
    /// the IDs gathered so far are returned.
    /// </summary>
    public class ControlDropDown : StringConverter
    {
        public override System.ComponentModel.TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            IContainer container = context.Container;
            ArrayList controlIDs = new ArrayList();
            foreach (IComponent component in container.Components)
            {
                if (component.GetType().Equals(typeof(Page)))
                {
                    try
                    {
                        Page page = (Page)component;
                        foreach (Control control in page.Controls)
                        {
                            if (!control.GetType().Equals(typeof(DefaultButton)))
                            {
                                controlIDs.Add(control.ID);
                            }
                        }
                    }
                    catch
                    {
                    }
                }
            }
            return new System.ComponentModel.TypeConverter.StandardValuesCollection(controlIDs);
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return false;
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }
    }
}
