namespace TAX.HTKK.Utilities.Entity
{
    /// <summary>
    /// The common part (TTinChung) of an exported declaration. Each property fills the node of
    /// the same name in the export template, so every property is a non-null string.
    /// </summary>
    public class HTKKCMCTTinChungInfo
    {
        public string maTKhai { get; set; } = "";
        public string tenTKhai { get; set; } = "";
        public string moTaBMau { get; set; } = "";
        public string pbanTKhaiXML { get; set; } = "";
        public string loaiTKhai { get; set; } = "";
        public string soLan { get; set; } = "";
        public string kieuKy { get; set; } = "";
        public string kyKKhai { get; set; } = "";
        public string kyKKhaiTuNgay { get; set; } = "";
        public string kyKKhaiDenNgay { get; set; } = "";
        public string kyKKhaiTuThang { get; set; } = "";
        public string kyKKhaiDenThang { get; set; } = "";
        public string maCQTNoiNop { get; set; } = "";
        public string tenCQTNoiNop { get; set; } = "";
        public string mst { get; set; } = "";
        public string tenNNT { get; set; } = "";
        public string mstDLyThue { get; set; } = "";
    }
}
