namespace BRASATEC.Desktop.WinForms.Core
{
    /// <summary>
    /// Tells the new state of the check box in a column header.
    /// </summary>
    public delegate void DataGridViewCheckBoxHeaderCellClickedHandler(bool state);
}
