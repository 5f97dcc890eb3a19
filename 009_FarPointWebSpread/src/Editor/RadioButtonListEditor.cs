/*
 * Builds a radio-button-list cell editor from Items and checks the button whose value or index
 * matches the cell value. Through IEditor2 it supplies an embedded client script resource.
 * MyRadioButtonList renders normally when it sits on a page. With no Page it draws its items
 * directly through RepeatInfo, so the list can still produce markup outside a page's control tree.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Collections;

namespace FarPoint.Web.Spread.Editor
{
    /// <summary>
    /// Defines a radio button editor which renders a group of radio buttons in run-time editing period.
    /// </summary>
    [Serializable]
    public class RadioButtonListEditor : BaseEditor, IEditor2
    {
        private RepeatDirection repeatDirection;
        private string cssClass;
        /// <summary>
        /// Button texts in order; position i pairs with values[i] for selection.
        /// </summary>
        private ArrayList items = new ArrayList();
        private ArrayList values = new ArrayList();

        /// <summary>
        /// Copies the array entries into the editor's own list; a null array throws on
        /// items.Length.
        /// </summary>
        public RadioButtonListEditor(string[] items)
        {
            for (int i = 0; i < items.Length; i++)
            {
                this.items.Add(items[i]);
            }
        }

        public RadioButtonListEditor(string[] items, string[] values)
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

        public ArrayList Items
        {
            get
            {
                return items;
            }
        }

        public ArrayList Values
        {
            get
            {
                return values;
            }
        }

        public RepeatDirection RepeatDirection
        {
            get
            {
                return repeatDirection;
            }
            set
            {
                repeatDirection = value;
            }
        }

        /// <summary>
        /// Returning null makes EditorClientScriptUrl2 fall back to the embedded resource URL.
        /// </summary>
        public override string EditorClientScriptUrl
        {
            get
            {
                return null;
            }
        }

        [DefaultValue(null), FpDescription("CellType.CssClass")]
        internal string CssClass
        {
            get
            {
                return cssClass;
            }
            set
            {
                cssClass = value;
            }
        }
        public override Control GetEditorControl(string id, TableCell parent, Appearance style, Inset margin, object value, bool upperLevel)
        {
            if (upperLevel == false)
            {
                ApplyStyleTo(parent, style, margin, upperLevel);
            }

            // Kept out of the keyboard tab order, like the other list editors.
            MyRadioButtonList result = new MyRadioButtonList();
            result.TabIndex = -1;

            if (style.IsDefined(AppearanceProperty.ForeColor))
            {
                result.ForeColor = style.ForeColor;
            }

            if (style.IsDefined(AppearanceProperty.Font))
            {
                result.Font.CopyFrom(style.Font);
            }

            if (id != null)
            {
                result.ID = id;
            }

            result.RepeatDirection = RepeatDirection;

            int index = 0;
            // A null item still adds a button with empty text, so button positions stay aligned
            // with Items indices. Example: {"a", null, "b"} gives 3 buttons, and value "2" with no
            // Values checks "b".
            foreach (Object item in Items)
            {
                if (item != null)
                {
                    result.Items.Add(item.ToString());
                }
                else
                {
                    result.Items.Add(string.Empty);
                }

                if (IsSelected(index, value))
                {
                    result.SelectedIndex = result.Items.Count - 1;
                }

                index++;
            }

            // Tags the rendered list with FpEditor="RadioButton", the same attribute
            // CheckBoxEditor sets to "CheckBox".
            result.Attributes.Add("FpEditor", "RadioButton");

            result.Width = Unit.Percentage(100);
            result.CssClass = CssClass;

            return result;
        }

        /// <summary>
        /// Ordinal comparison of value.ToString() with the index string when Values is empty,
        /// otherwise with values[index]; indices at or beyond values.Count never match.
        /// </summary>
        private bool IsSelected(int index, Object value)
        {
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

        /// <summary>
        /// Explicit IEditor2 member: a non-null EditorClientScriptUrl wins, otherwise the embedded
        /// resource URL is taken from spread.Page, which must be set.
        /// </summary>
        string IEditor2.EditorClientScriptUrl2(RalraNo spread)
        {
            string result = EditorClientScriptUrl;
            if (result != null)
            {
                return result;
            }
            return spread.Page.ClientScript.GetWebResourceUrl(typeof(RalraNo), "FarPoint.Web.Spread.htc.radiobtnlisteditor.htc");
        }
    }

    /// <summary>
    /// RadioButtonList that can render without belonging to a Page.
    /// </summary>
    internal class MyRadioButtonList : RadioButtonList
    {
        public MyRadioButtonList()
            : base()
        {

        }

        protected override void Render(HtmlTextWriter writer)
        {
            // On a page, the standard rendering is used unchanged.
            if (this.Page != null)
            {
                base.Render(writer);
                return;
            }

            // With no items nothing is written, not even an empty container.
            if (Items.Count == 0)
            {
                return;
            }

            RepeatInfo repeatInfo = new RepeatInfo();
            // ControlStyle is read only if it already exists; otherwise null is passed, which
            // avoids creating a style object just for rendering.
            Style ctrlStyle = (ControlStyleCreated) ? ControlStyle : null;
            repeatInfo.RepeatColumns = RepeatColumns;
            repeatInfo.RepeatDirection = RepeatDirection;
            repeatInfo.RepeatLayout = RepeatLayout;
            // The list passes itself both as owner control and as item source, so RepeatInfo draws
            // each item through the list's own repeat-user methods.
            repeatInfo.RenderRepeater(writer, this, ctrlStyle, this);
        }
    }
}
