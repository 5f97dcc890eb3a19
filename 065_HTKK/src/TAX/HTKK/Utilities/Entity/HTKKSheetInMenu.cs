namespace TAX.HTKK.Utilities.Entity
{
    /// <summary>
    /// A sheet listed under a menu entry of the form catalogue, with its position there.
    /// </summary>
    public class HTKKSheetInMenu
    {
        public int stt { get; set; }
        public string dataFile { get; set; }
        public string sheetName { get; set; }
        public string Active { get; set; }
        public string version { get; set; }
    }
}
