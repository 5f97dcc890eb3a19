/*
 * Builds a DropDownList cell editor from two parallel lists. Items holds the display texts.
 * Values, when it has entries, holds the keys that decide which entry starts selected, and with
 * UseValue it also supplies the option values. GetEditorControl styles the parent cell and looks
 * for the enclosing RalraNo control to decide how change and postback script are wired. It then
 * fills the options and finally applies the access key and colors. IsSelected compares the
 * incoming cell value with a value string, or with the item's index when no values exist.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Collections;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace FarPoint.Web.Spread.Editor
{
    /// <summary>
    /// Defines a combo box editor; renders a drop-down combo box in run time editing period.
    /// </summary>
    [Serializable]
    public class ComboBoxEditor : BaseEditor
    {
        /// <summary>
        /// When true, a change of selection posts back: through inline onchange script if the
        /// enclosing RalraNo enables client script, otherwise through the list's own AutoPostBack.
        /// </summary>
        private bool autoPostBack;
        /// <summary>
        /// Only takes effect when Values, Items and the rendered options all have the same count;
        /// otherwise options keep their text as value.
        /// </summary>
        private bool useValue;
        /// <summary>
        /// Display texts in order; entry i pairs with values[i] and is matched by index when values
        /// is empty.
        /// </summary>
        private ArrayList items = new ArrayList();
        private ArrayList values = new ArrayList();
        /// <summary>
        /// Client handler text; GetEditorControl trims it and, outside the web-based designer, ends
        /// it with a semicolon so further script can follow it.
        /// </summary>
        private string onClientChanged = string.Empty;
        private string accessKey = string.Empty;
        /// <summary>
        /// Color.Empty means unset; a non-empty color overrides any back color taken from the
        /// style.
        /// </summary>
        private Color backColor = Color.Empty;

        /// <summary>
        /// Copies the entries into this editor's own list, so later changes to the caller's array
        /// do not reach it; a null array throws on items.Length.
        /// </summary>
        public ComboBoxEditor(string[] items)
        {
            for (int i = 0; i < items.Length; i++)
            {
                this.items.Add(items[i]);
            }
        }

        /// <summary>
        /// The two array lengths are not compared here; a mismatch only turns off UseValue at
        /// render time, and IsSelected stops matching past values.Count.
        /// </summary>
        public ComboBoxEditor(string[] items, string[] values)
        {
            for (int i = 0; i < items.Length; i++)
            {
                this.items.Add(items[i]);
            }
            for (int j = 0; j < values.Length; j++)
            {
                this.values.Add(values[j]);
            }
        }

        /// <summary>
        /// Gets or sets the client script the onChange event.
        /// </summary>
        [DefaultValue(""), FpDescription("CellType.OnClientChanged")]
        public string OnClientChanged
        {
            get
            {
                return onClientChanged;
            }
            set
            {
                onClientChanged = value;
            }
        }

        /// <summary>
        /// Gets or sets whether or not the control will automatically post back to the server after a change.
        /// </summary>
        [DefaultValue(false)]
        public bool AutoPostBack
        {
            get
            {
                return autoPostBack;
            }
            set
            {
                autoPostBack = value;
            }
        }

        /// <summary>
        /// Gets or sets whether or not the editor need to use its value when passing the editor value.
        /// </summary>
        public bool UseValue
        {
            get
            {
                return useValue;
            }
            set
            {
                useValue = value;
            }
        }

        /// <summary>
        /// Gets or sets the access key.
        /// </summary>
        internal string AccessKey
        {
            get
            {
                return accessKey;
            }
            set
            {
                // Null and empty are accepted; a longer string throws before assignment, so the
                // previous key stays in place.
                if (value != null && value.Length > 1)
                {
                    throw (new ArgumentOutOfRangeException("value", "AccessKey too long, cannot be more than one character."));
                }
                accessKey = value;
            }
        }

        /// <summary>
        /// Gets or sets the background color.
        /// </summary>
        public Color BackColor
        {
            get
            {
                return backColor;
            }
            set
            {
                backColor = value;
            }
        }

        /// <summary>
        /// Gets the items.
        /// </summary>
        public ArrayList Items
        {
            get
            {
                return items;
            }
        }

        /// <summary>
        /// Gets the values.
        /// </summary>
        public ArrayList Values
        {
            get
            {
                return values;
            }
        }

        /// <summary>
        /// Gets the editor control.
        /// </summary>
        /// <param name="id">The editor id.</param>
        /// <param name="parent">The parent table cell.</param>
        /// <param name="value">The cell value.</param>
        public override Control GetEditorControl(string id, TableCell parent, Appearance style, Inset margin, object value, bool upperLevel)
        {
            // The parent cell is styled only for the non-upper-level rendering.
            if (upperLevel == false)
            {
                ApplyStyleTo(parent, style, margin, upperLevel);
            }

            DropDownList dropDownList = new DropDownList();
            // Keeps the list out of the keyboard tab order.
            dropDownList.TabIndex = -1;

            if (style.IsDefined(AppearanceProperty.Font))
            {
                dropDownList.Font.CopyFrom(style.Font);
            }

            if (id != null)
            {
                dropDownList.ID = id;
            }

            // Example: " doIt() " becomes "doIt();". In the web-based designer the semicolon is
            // not added.
            string clientChanged = OnClientChanged;

            if (clientChanged != null)
            {
                clientChanged = clientChanged.Trim();

                if (clientChanged.Length > 0)
                {
                    if (!RalraNo.InWebBasedDesigner)
                    {
                        if (!clientChanged[clientChanged.Length - 1].Equals(';'))
                        {
                            clientChanged = string.Format("{0};", clientChanged);
                        }
                    }
                }
            }

            // Walks up from the parent cell to find the RalraNo; a null result, or disabled client
            // script, selects the plain AutoPostBack branch below.
            RalraNo spread = GetSpread(parent);
            if (spread != null && spread.EnableClientScript)
            {
                dropDownList.Width = Unit.Percentage(100);
                // In the designer the handler is not run but shown in an alert; double quotes
                // become single quotes so they cannot end the alert's string literal early.
                if (RalraNo.InWebBasedDesigner)
                {
                    if (clientChanged != null && clientChanged.Length > 0)
                    {
                        clientChanged = clientChanged.Replace('\"', '\'');
                        clientChanged = "alert(\"" + clientChanged + "\");";
                    }
                }

                if (AutoPostBack)
                {
                    // The list is parented only for the GetPostBackClientHyperlink call, because
                    // dropDownList.Page is reached through the parent; it is removed right after
                    // and returned unparented.
                    parent.Controls.Add(dropDownList);
                    string script = "";
                    if (clientChanged != null && clientChanged.Length > 0)
                    {
                        script += clientChanged;
                    }
                    // The user handler runs first; when window.fpPostOn is set, the script cancels
                    // bubbling and returns false before reaching the postback call.
                    script += " if (window.fpPostOn) { window.event.cancelBubbling = true; return false; };" + dropDownList.Page.ClientScript.GetPostBackClientHyperlink(dropDownList, "");
                    dropDownList.Attributes.Add("onchange", script);
                    parent.Controls.Remove(dropDownList);
                }
                else if (clientChanged != null && clientChanged.Length > 0)
                {
                    dropDownList.Attributes.Add("onchange", clientChanged);
                }
            }
            else
            {
                dropDownList.AutoPostBack = AutoPostBack;
                if (clientChanged != null && clientChanged.Length > 0)
                {
                    dropDownList.Attributes.Add("onchange", clientChanged);
                }
            }

            // Adds an inline CSS width on top of the Width property when the RalraNo reports
            // firefox.
            if (spread != null && spread.firefox)
            {
                dropDownList.Attributes.CssStyle.Add("width", "100%");
            }

            // index counts every Items entry, null ones included, while SelectedIndex points at
            // the last option added. Example: Items {"a", null, "b"}, no Values, value "2" gives
            // index 2, which selects option 1 ("b"). Entries must be strings or null, since
            // foreach casts each one to string. A later match overrides an earlier one.
            int index = 0;
            foreach (string item in Items)
            {
                if (item != null)
                {
                    dropDownList.Items.Add(item);
                }

                if (IsSelected(index, value))
                {
                    dropDownList.SelectedIndex = dropDownList.Items.Count - 1;
                }

                index++;
            }

            // Some times we need to save the value not the text.
            // internal use only
            if (useValue && Values != null && Values.Count == Items.Count && Values.Count == dropDownList.Items.Count)
            {
                // Example: 3 items, 3 values and 3 options get values assigned in order; a null
                // item leaves 2 options and skips this step.
                index = 0;
                foreach (string str in Values)
                {
                    dropDownList.Items[index].Value = str;
                    index++;
                }
            }

            // An empty or null AccessKey leaves the list's own key unset.
            if (AccessKey != null && AccessKey.Length > 0)
            {
                dropDownList.AccessKey = AccessKey;
            }

            // The style's back color is applied first, so a non-empty BackColor on the editor
            // wins.
            if (style.IsDefined(AppearanceProperty.BackColor))
            {
                dropDownList.BackColor = style.BackColor;
            }

            if (!BackColor.IsEmpty)
            {
                dropDownList.BackColor = BackColor;
            }

            return dropDownList;
        }

        /// <summary>
        /// Follows Parent links from the given control, stopping before the Page, and returns the
        /// first RalraNo found or null.
        /// </summary>
        private RalraNo GetSpread(Control c)
        {
            Control temp = c;
            while ((temp != null) && !(temp is Page))
            {
                if (temp is RalraNo)
                {
                    return (RalraNo)temp;
                }
                else
                {
                    temp = temp.Parent;
                }
            }
            return null;
        }

        /// <summary>
        /// Checks the target index of the item is the selected index accorrding to the value.
        /// </summary>
        private bool IsSelected(int index, object value)
        {
            // Uses ordinal string equality on value.ToString(). With no Values, "1" selects index
            // 1. With Values {"x","y"}, "y" selects index 1, and no index at or beyond
            // values.Count can match.
            if (value == null)
            {
                return false;
            }

            if (values.Count == 0)
            {
                return value.ToString().Equals(index.ToString());
            }
            else
            {
                if ((index >= 0) && (index < values.Count) && value.ToString().Equals(values[index]))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
