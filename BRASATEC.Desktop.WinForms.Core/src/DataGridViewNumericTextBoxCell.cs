/*
 * Restricts typing in numeric grid cells. When the grid's text-box editor is set up for a cell, it
 * gets a key filter that checks the owning numeric column's settings and culture.
 */
namespace BRASATEC.Desktop.WinForms.Core
{
    using System;
    using System.Globalization;
    using System.Windows.Forms;

    /// <summary>
    /// A cell of a numeric column: its editor refuses keys that cannot be part of a number the
    /// column allows.
    /// </summary>
    public class DataGridViewNumericTextBoxCell : DataGridViewTextBoxCell
    {
        public override Type ValueType => typeof(double);

        public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
        {
            base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);
            if (DataGridView.EditingControl is TextBox box)
            {
                // Removing before adding keeps a single handler when the grid reuses the same
                // editing text box for a later edit.
                box.KeyPress -= OnKeyPress;
                box.KeyPress += OnKeyPress;
            }
        }

        private void OnKeyPress(object sender, KeyPressEventArgs e)
        {
            var column = OwningColumn as DataGridViewNumericTextBoxColumn;
            // Without a numeric column nothing is filtered; control keys such as Backspace, and
            // digits, always pass.
            if (column == null || char.IsControl(e.KeyChar) || char.IsDigit(e.KeyChar))
            {
                return;
            }
            NumberFormatInfo format = column.Locale.NumberFormat;
            string key = e.KeyChar.ToString();
            // Keys are compared as one-character strings, so with a comma decimal separator a
            // typed period is refused; e or E passes only with AllowDecimal.
            bool allowed = (column.AllowNegative && key == format.NegativeSign)
                || (column.AllowDecimal && key == format.NumberDecimalSeparator)
                || (column.AllowDecimal && (key == "e" || key == "E"));
            e.Handled = !allowed;
        }
    }
}
