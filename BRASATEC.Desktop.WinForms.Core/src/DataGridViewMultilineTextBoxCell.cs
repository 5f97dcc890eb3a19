namespace BRASATEC.Desktop.WinForms.Core
{
    using System.Windows.Forms;

    /// <summary>
    /// A cell of a multiline column: its editor accepts Enter as a new line.
    /// </summary>
    public class DataGridViewMultilineTextBoxCell : DataGridViewTextBoxCell
    {
        public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
        {
            base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);
            if (DataGridView.EditingControl is TextBox box)
            {
                box.Multiline = true;
                box.AcceptsReturn = true;
            }
        }
    }
}
