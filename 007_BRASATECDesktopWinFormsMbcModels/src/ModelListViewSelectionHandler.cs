namespace BRASATEC.Desktop.WinForms.Mbc.Models
{
    /// <summary>
    /// Provides a delegate to manage Selection in the ModelListView
    /// </summary>
    public delegate void ModelListViewSelectionHandler(int var);
}
