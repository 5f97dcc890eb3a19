using System;
using System.Web;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Reflection;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Globalization;

namespace FarPoint.Web.Spread.Editor
{
    /// <summary>
    /// Defines a check box editor which renders a checkbox in run time editing period.
    /// </summary>
    [Serializable]
    public class CheckBoxEditor : BaseEditor, IEditor2
    {
        private bool autoPostBack;
        private string text = string.Empty;
        private TextAlign textAlign = TextAlign.Right;
        private string accessKey = string.Empty;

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
        /// Gets or sets the checkbox text.
        /// </summary>
        [DefaultValue("")]
        public string Text
        {
            get
            {
                return text;
            }
            set
            {
                text = value;
            }
        }

        /// <summary>
        /// Gets or sets the text alignment.
        /// </summary>
        [DefaultValue(TextAlign.Right)]
        public TextAlign TextAlign
        {
            get
            {
                return textAlign;
            }
            set
            {
                textAlign = value;
            }
        }

        /// <summary>
        /// Gets or sets the access key.
        /// </summary>
        [DefaultValue("")]
        public string AccessKey
        {
            get
            {
                return accessKey;
            }
            set
            {
                // A null or one-character key is accepted; anything longer is rejected, since an
                // access key is a single character.
                if (value != null && value.Length > 1)
                {
                    throw (new ArgumentOutOfRangeException("value", "AccessKey too long, cannot be more than one character."));
                }
                accessKey = value;
            }
        }

        /// <summary>
        /// Validates the cell value.
        /// </summary>
        /// <param name="value">The cell value.</param>
        public override String ValidateEditorValue(Object value)
        {
            string result = null;

            // Null, empty, "true" and "false" in any case pass validation. Any other text returns
            // the message "true or false", which cancels editing.
            if ((value == null) || (value.ToString().Length == 0) ||
                (value.ToString().ToLower(CultureInfo.InvariantCulture).Equals("true")) ||
                (value.ToString().ToLower(CultureInfo.InvariantCulture).Equals("false")))
            {
                return null;
            }

            result = "true or false";
            return result;
        }

        /// <summary>
        /// Gets the editor value.
        /// </summary>
        /// <param name="id">The editor id.</param>
        public override object GetEditorValue(Control owner, string id)
        {
            string result = owner.Page.Request.Form[id];
            // A checked check box posts "on", and an unchecked one posts nothing, so anything
            // other than "on" reads back as "False".
            if (result == "on")
            {
                return "True";
            }
            return "False";
        }

        /// <summary>
        /// Gets the editor control.
        /// </summary>
        /// <param name="id">The editor id.</param>
        /// <param name="parent">The parent table cell.</param>
        /// <param name="value">The cell value.</param>
        public override Control GetEditorControl(string id, TableCell parent, Appearance style, Inset margin, Object value, bool upperLevel)
        {
            ApplyStyleTo(parent, style, margin, upperLevel);
            Panel tempParent = new Panel();
            tempParent.HorizontalAlign = style.HorizontalAlign;

            CheckBox cb = new CheckBox();
            cb.TabIndex = -1;

            if (Text != null && Text.Length > 0)
            {
                cb.Text = Text;
            }

            if (TextAlign != TextAlign.Right)
            {
                cb.TextAlign = TextAlign;
            }

            if (style.IsDefined(AppearanceProperty.Font))
            {
                cb.Font.CopyFrom(style.Font);
            }

            if (value != null)
            {
                // "TRUE" and "1" both check the box. Any other value, or null, leaves it
                // unchecked.
                if ((value.ToString().ToLower(CultureInfo.InvariantCulture).Equals("true")) || (value.Equals("1")))
                {
                    cb.Checked = true;
                }
            }

            if (id != null)
            {
                cb.ID = id;
            }

            if ((AccessKey != null) && (AccessKey.Length > 0) && !RalraNo.InWebBasedDesigner)
            {
                cb.AccessKey = AccessKey;
            }

            // The check box is added to the parent only for a moment, because
            // GetPostBackClientHyperlink needs it to have a Page. It is removed again before being
            // placed in the panel.
            if (AutoPostBack && (upperLevel != false))
            {
                //always render client script post back mechanism
                parent.Controls.Add(cb);
                // The script returns early when window.fpPostOn is set, so no second postback
                // starts while one is already running.
                string script = "if (window.fpPostOn) return false;";
                if (AccessKey != null && AccessKey.Length > 0)
                {
                    RalraNo spread = GetSpread(parent);
                    if (spread != null)
                    {
                        // When an access key is set, editing is ended on the client before the
                        // postback.
                        script += "document.getElementById('" + spread.ClientID + "').EndEdit();";
                    }
                }
                script += cb.Page.ClientScript.GetPostBackClientHyperlink(cb, "");
                cb.Attributes.Add("onclick", script);
                parent.Controls.Remove(cb);
            }
            else
            {
                cb.AutoPostBack = AutoPostBack;
            }

            tempParent.Controls.Add(cb);
            // The FpEditor attribute marks the panel as a check box editor for client-side code.
            tempParent.Attributes.Add("FpEditor", "CheckBox");
            return tempParent;
        }

        /// <summary>
        /// Walks up the control tree until it finds the first RalraNo, and stops at the Page.
        /// Returns null if no spread is found.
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

        public override string EditorClientScriptUrl
        {
            get
            {
                return null;
            }
        }

        string IEditor2.EditorClientScriptUrl2(RalraNo spread)
        {
            // An overridden EditorClientScriptUrl takes precedence over the embedded check box
            // script.
            string result = EditorClientScriptUrl;
            if (result != null)
            {
                return result;
            }
            return spread.Page.ClientScript.GetWebResourceUrl(typeof(RalraNo), "FarPoint.Web.Spread.htc.checkboxeditor.htc");
        }
    }
}
