namespace BRASATEC.Desktop.WinForms.Core
{
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Drawing;
    using System.Globalization;
    using System.Windows.Forms;

    /// <summary>
    /// A data grid that can number its rows in the row headers and take pasted text: tab-separated
    /// fields fill the columns from the current cell, and with AllowSpacesToParseColumns spaces
    /// separate them too.
    /// </summary>
    public class DataGridView : System.Windows.Forms.DataGridView
    {
        private bool _showRowNumbers = true;

        [DefaultValue(true)]
        public bool ShowRowNumbers
        {
            get { return _showRowNumbers; }
            set { _showRowNumbers = value; Invalidate(); }
        }

        [DefaultValue(true)]
        public bool AllowSpacesToParseColumns { get; set; } = true;

        /// <summary>
        /// When set, the selection is drawn only while the grid has the focus.
        /// </summary>
        [DefaultValue(false)]
        public bool HideSelection { get; set; }

        protected override void OnCellFormatting(DataGridViewCellFormattingEventArgs e)
        {
            base.OnCellFormatting(e);
            if (HideSelection && !Focused && !ContainsFocus)
            {
                e.CellStyle.SelectionBackColor = e.CellStyle.BackColor;
                e.CellStyle.SelectionForeColor = e.CellStyle.ForeColor;
            }
        }

        protected override void OnEnter(System.EventArgs e)
        {
            base.OnEnter(e);
            Invalidate();
        }

        protected override void OnLeave(System.EventArgs e)
        {
            base.OnLeave(e);
            Invalidate();
        }

        protected override void OnRowPostPaint(DataGridViewRowPostPaintEventArgs e)
        {
            base.OnRowPostPaint(e);
            if (!_showRowNumbers || !RowHeadersVisible)
            {
                return;
            }
            var header = new Rectangle(e.RowBounds.Left, e.RowBounds.Top, RowHeadersWidth - 4, e.RowBounds.Height);
            TextRenderer.DrawText(e.Graphics, (e.RowIndex + 1).ToString(CultureInfo.CurrentCulture), Font, header,
                SystemColors.ControlText, TextFormatFlags.VerticalCenter | TextFormatFlags.Right);
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData == (Keys.Control | Keys.V) && !IsCurrentCellInEditMode && !ReadOnly && CurrentCell != null && Clipboard.ContainsText())
            {
                PasteText(Clipboard.GetText());
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Writes the lines of the text into the rows from the current cell down, the fields of
        /// each line into the columns from the current column right; cells past the grid are
        /// dropped.
        /// </summary>
        public void PasteText(string text)
        {
            char[] separators = AllowSpacesToParseColumns ? new[] { '\t', ' ' } : new[] { '\t' };
            string[] lines = text.Replace("\r\n", "\n").TrimEnd('\n').Split('\n');
            int row = CurrentCell.RowIndex;
            foreach (string line in lines)
            {
                if (row >= RowCount)
                {
                    break;
                }
                int column = CurrentCell.ColumnIndex;
                foreach (string field in line.Split(separators))
                {
                    if (column >= ColumnCount)
                    {
                        break;
                    }
                    if (!this[column, row].ReadOnly)
                    {
                        object value;
                        try
                        {
                            value = ToValueType(field, this[column, row]);
                        }
                        catch (Exception ex)
                        {
                            // A field the cell cannot take raises DataError, as a typed one does, and
                            // leaves the cell as it was.
                            var error = new DataGridViewDataErrorEventArgs(ex, column, row, DataGridViewDataErrorContexts.Parsing | DataGridViewDataErrorContexts.Commit);
                            OnDataError(true, error);
                            if (error.ThrowException)
                            {
                                throw error.Exception;
                            }
                            column++;
                            continue;
                        }
                        this[column, row].Value = value;
                    }
                    column++;
                }
                row++;
            }
        }

        /// <summary>
        /// The field as a value of the cell's value type: a combo column's item shown as the field
        /// gives its value, other text is converted in the cell's format culture; text cells take
        /// the field as it is.
        /// </summary>
        private static object ToValueType(string field, DataGridViewCell cell)
        {
            Type type = cell.OwningColumn.ValueType ?? cell.ValueType;
            if (type == null || type == typeof(object) || type == typeof(string))
            {
                return field;
            }
            if (cell.OwningColumn is DataGridViewComboBoxColumn combo && combo.DataSource is IEnumerable items)
            {
                foreach (object item in items)
                {
                    PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(item);
                    if (field == Convert.ToString(properties[combo.DisplayMember]?.GetValue(item) ?? item))
                    {
                        return properties[combo.ValueMember]?.GetValue(item) ?? item;
                    }
                }
            }
            return TypeDescriptor.GetConverter(type).ConvertFromString(null, cell.InheritedStyle.FormatProvider as CultureInfo, field);
        }
    }
}
