namespace BRASATEC.Desktop.WinForms.Core
{
    using System.Windows.Forms;

    /// <summary>
    /// A grid column of text that wraps onto several lines and keeps line breaks when edited.
    /// </summary>
    public class DataGridViewMultilineTextBoxColumn : DataGridViewTextBoxColumn
    {
        public DataGridViewMultilineTextBoxColumn()
        {
            CellTemplate = new DataGridViewMultilineTextBoxCell();
            DefaultCellStyle.WrapMode = DataGridViewTriState.True;
        }
    }
}
