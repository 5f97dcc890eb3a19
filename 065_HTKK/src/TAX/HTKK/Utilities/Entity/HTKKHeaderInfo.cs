namespace TAX.HTKK.Utilities.Entity
{
    /// <summary>
    /// The taxpayer working in the program: tax code, name, the managing tax department
    /// ("code - name"), the fiscal-year start ("dd/MM") and the tax agent's code, if any.
    /// </summary>
    public class HTKKHeaderInfo
    {
        public string mst { get; set; }
        public string tenNNT { get; set; }
        public string tenCQTCapCuc { get; set; }
        public string NgayBatDauNamTaiChinh { get; set; }
        public string mstDLyThue { get; set; }

        public HTKKHeaderInfo()
        {
            mst = "";
            tenNNT = "";
            tenCQTCapCuc = "";
            NgayBatDauNamTaiChinh = "01/01";
            mstDLyThue = "";
        }
    }
}
