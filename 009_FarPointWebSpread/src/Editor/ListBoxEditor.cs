/*
 * Builds a ListBox cell editor that shows Rows visible lines, filled from Items. IsSelected picks
 * the starting selection using the parallel Values list or, when that list is empty, the item
 * index. Values only steer selection; option values are left as the item text. CssClass is
 * assigned last, even when null.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Drawing;
using System.Collections;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace FarPoint.Web.Spread.Editor
{
    /// <summary>
    /// Defines a list box editor; renders a list box in run time editing period.
    /// </summary>
    [Serializable]
    public class ListBoxEditor : BaseEditor
    {
        private string cssClass;
        /// <summary>
        /// Number of visible lines given to ListBox.Rows; 3 unless set.
        /// </summary>
        private int rows = 3;
        private ArrayList items = new ArrayList();
        private ArrayList values = new ArrayList();

        /// <summary>
        /// Copies the array entries into the editor's own list; a null array throws on
        /// items.Length.
        /// </summary>
        public ListBoxEditor(string[] items)
        {
            for (int i = 0; i < items.Length; i++)
            {
                this.items.Add(items[i]);
            }
        }

        /// <summary>
        /// Item and value counts are not compared; IsSelected never matches an index at or beyond
        /// values.Count.
        /// </summary>
        public ListBoxEditor(string[] items, string[] values)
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

        public int Rows
        {
            get
            {
                return rows;
            }
            set
            {
                rows = value;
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

        /// <summary>
        /// Gets the editor control.
        /// </summary>
        /// <param name="id">The editor id.</param>
        /// <param name="parent">The parent table cell.</param>
        /// <param name="value">The cell value.</param>
        public override Control GetEditorControl(string id, TableCell parent, Appearance style, Inset margin, object value, bool upperLevel)
        {
            if (upperLevel == false)
            {
                ApplyStyleTo(parent, style, margin, upperLevel);
            }
            ListBox listBox = new ListBox();
            // Keeps the list out of the keyboard tab order.
            listBox.TabIndex = -1;

            if (style.IsDefined(AppearanceProperty.Font))
            {
                listBox.Font.CopyFrom(style.Font);
            }

            if (id != null)
            {
                listBox.ID = id;
            }

            listBox.Rows = Rows;

            listBox.Width = Unit.Percentage(100);

            // Each entry goes through ToString, so any object type is accepted. Null entries add
            // no option but still advance index. A later match overrides an earlier one, and
            // SelectedIndex is the position of the last option added.
            int index = 0;
            foreach (object item in Items)
            {
                if (item != null)
                {
                    listBox.Items.Add(item.ToString());
                }

                if (IsSelected(index, value))
                {
                    listBox.SelectedIndex = listBox.Items.Count - 1;
                }

                index++;
            }

            // Assigned unconditionally, so a null CssClass is passed to the list as is.
            listBox.CssClass = CssClass;

            return listBox;
        }

        /// <summary>
        /// Example: with no Values, value "0" selects index 0; with Values {"a","b"}, value "b"
        /// selects index 1. The comparison is ordinal on value.ToString().
        /// </summary>
        private bool IsSelected(int index, object value)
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
    }
}
