using System;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace FarPoint.Web.Spread.Editor
{
    /// <summary>
    /// Defines a general editor which renders a textbox in run time editing period.
    /// </summary>
    [Serializable]
    public class GeneralEditor : BaseEditor
    {
        private int size = 10;

        /// <summary>
        /// Gets or sets the maximum input length.
        /// </summary>
        public int Size
        {
            get
            {
                return size;
            }
            set
            {
                size = value;
            }
        }

        /// <summary>
        /// Gets the editor control.
        /// </summary>
        /// <param name="id">The editor id.</param>
        /// <param name="parent">The parent table cell.</param>
        public override Control GetEditorControl(string id, TableCell parent, Appearance style, Inset margin, object value, bool upperLevel)
        {
            TextBox textBox = new TextBox();

            if (id != null)
            {
                textBox.ID = id;
            }

            // Cell styling is applied only below the upper level; the font is still copied to the
            // text box in both cases.
            if (upperLevel == false)
            {
                ApplyStyleTo(parent, style, margin, upperLevel);
            }

            // The style is dereferenced here without a null check, so callers must pass a non-null
            // style.
            if (style.IsDefined(AppearanceProperty.Font))
            {
                textBox.Font.CopyFrom(style.Font);
            }

            // Columns sets the visible width in characters, while the 100% width stretches the box
            // to fill the cell.
            textBox.Columns = Size;
            textBox.Width = Unit.Percentage(100);
            if (value != null)
            {
                textBox.Text = value.ToString();
            }

            return textBox;
        }
    }
}
