/*
 * Makes a spreadsheet cell a check box tied to an AJAX Control Toolkit
 * MutuallyExclusiveCheckBoxExtender, whose Key is exposed here. Values travel as the strings
 * "True" and "False": GetEditorValue turns a posted "on" into "True", Parse turns "True" into a
 * bool, and GetEditorControl checks the box when the value's text is "True". The check box editor
 * is created on first use and is always shown.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.ComponentModel;
using System.Xml;
using AjaxControlToolkit;
namespace FarPoint.Web.Spread.Extender
{
    [Serializable]
    public class MutuallyExclusiveCheckBoxCellType : ExtenderCellTypeBase
    {
        [FpDescription("MutuallyExclusiveCheckBoxCellType.ShowEditor"), Browsable(false)]
        public override bool ShowEditor
        {
            get
            {
                return true;
            }
        }

        [FpDescription("MutuallyExclusiveCheckBoxCellType.Editor")]
        public override WebControl Editor
        {
            get
            {
                // Created on first read and stored through the setter, so the type check below
                // also runs for the default check box.
                if (base.Editor == null)
                {
                    Editor = new CheckBox();
                }
                return base.Editor;
            }
            set
            {
                EnsureEditorTypeValid(typeof(CheckBox), value);
                base.Editor = value;
            }
        }

        public MutuallyExclusiveCheckBoxCellType()
        {
            Extenders.Add(new MutuallyExclusiveCheckBoxExtender());
        }

        public MutuallyExclusiveCheckBoxCellType(string key)
            : this()
        {
            this.Key = key;
        }

        public override Control GetEditorControl(string id, TableCell parent, Appearance style, Inset margin, object value, bool upperLevel)
        {
            ExtenderContainer c = base.GetEditorControl(id, parent, style, margin, value, upperLevel) as ExtenderContainer;
            if (c == null)
            {
                return null;
            }
            CheckBox b = c.Editor as CheckBox;
            if (b != null && value != null)
            {
                // Compares ToString text, so both the bool true and the string "True" check the
                // box, while "true" in lower case does not.
                b.Checked = value.ToString() == "True";
            }
            return c;
        }

        public override Control PaintCell(string id, TableCell parent, Appearance style, Inset margin, object value, bool upperLevel)
        {
            Control c = base.PaintCell(id, parent, style, margin, value, upperLevel);
            ExtenderContainer ec = c as ExtenderContainer;
            if (ec != null)
            {
                CheckBox b = ec.Editor as CheckBox;
                // Only a cell painted at the lower level posts back as soon as its box is toggled.
                if (b != null && !upperLevel)
                {
                    b.AutoPostBack = true;
                }
            }
            return c;
        }

        protected override bool SerializeEditor(XmlTextWriter w)
        {
            base.SerializeEditor(w);
            CheckBox cb = Editor as CheckBox;
            if (cb != null)
            {
                // Written as Checked then Text after the base data; DeserializeEditor reads them
                // back in this order.
                w.WriteElementString("Checked", cb.Checked.ToString());
                w.WriteElementString("Text", cb.Text);
            }
            return true;
        }

        protected override bool DeserializeEditor(XmlNodeReader r)
        {
            base.DeserializeEditor(r);
            CheckBox cb = Editor as CheckBox;
            if (cb != null)
            {
                cb.Checked = Convert.ToBoolean(r.ReadElementString("Checked"));
                cb.Text = r.ReadElementString("Text");
            }
            return true;
        }

        // Retrieves the value of an editor specified by an ID.
        public override object GetEditorValue(System.Web.UI.Control owner, string id)
        {

            // A browser posts "on" for a checked box that has no value attribute and sends nothing
            // for an unchecked one, so anything other than "on", including null, gives "False".
            string s = base.GetEditorValue(owner, id) as string;
            if (s != null && s.Equals("on"))
            {
                return "True";
            }
            return "False";
        }

        // Convert value string to the actual cell type data
        // false by default
        public override object Parse(string s)
        {
            // Only the exact text "True" yields true; "False", "true" and any other text yield
            // false.
            return (s.Equals("True")) ? true : false;
        }

        #region MutuallyExclusiveCheckBoxExtender
        private MutuallyExclusiveCheckBoxExtender E { get { return this.Extenders[0] as MutuallyExclusiveCheckBoxExtender; } }
        [FpDescription("MutuallyExclusiveCheckBoxCellType.Key")]
        public string Key
        {
            get { return E.Key; }
            set { E.Key = value; }
        }
        #endregion

        #region CheckboxProperties
        [FpDescription("MutuallyExclusiveCheckBoxCellType.Text")]
        public string Text
        {
            // Reading Editor creates the check box if needed, so Text can be set before any editor
            // exists.
            get { return ((CheckBox)this.Editor).Text; }
            set { ((CheckBox)this.Editor).Text = value; }
        }
        #endregion
    }
}
