namespace TAX.HTKK.Utilities.Entity
{
    /// <summary>
    /// Row positions of a dynamic table, 1-based: the table's template row, its first data row
    /// on the sheet, and the first data row of an Excel list imported into it.
    /// </summary>
    public class HTKKCMCLocationInfo
    {
        public int TableTemplateRowStart { get; set; }
        public int DataLocationTemplateRowStart { get; set; }
        public int DataLocationTaiBangKeRowStart { get; set; }
    }
}
