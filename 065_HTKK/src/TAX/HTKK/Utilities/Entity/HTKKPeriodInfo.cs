using System.Collections.Generic;

namespace TAX.HTKK.Utilities.Entity
{
    /// <summary>
    /// The tax period chosen on the period form and the kind of declaration: original ("C") or
    /// supplementary ("B") with its occurrence number. KieuKy is "M" (month), "Q" (quarter),
    /// "Y" (year), "K" (half-year), "D" (day) or "D_D" (date range); dates are dd/MM/yyyy and
    /// months MM/yyyy.
    /// </summary>
    public class HTKKPeriodInfo
    {
        public string menuID { get; set; }
        public string KieuKy { get; set; }
        public string Ngay { get; set; }
        public string Thang { get; set; }
        public string Quy { get; set; }
        public string Nam { get; set; }
        public string TuNgay { get; set; }
        public string DenNgay { get; set; }
        public string TuThang { get; set; }
        public string DenThang { get; set; }
        public string kyKKhai { get; set; }
        public string LoaiToKhai { get; set; }
        public string SoLan { get; set; }
        public string NgayLapKHBS { get; set; }
        public string LanXuatBan { get; set; }
        public string TieuMucHachToanVal { get; set; }
        public string MaHSDuAnDT { get; set; }
        public string ThuHo { get; set; }
        public string DonViTinhMa { get; set; }
        /// <summary>"LT" when the business runs on continuously, "KL" when it does not.</summary>
        public string DoanhNghiepHoatDongLienTuc { get; set; }
        public bool CTDC { get; set; }
        public string VersionXML { get; set; }
        public Dictionary<string, object> dicVar { get; set; }

        public HTKKPeriodInfo()
        {
            menuID = "";
            KieuKy = "";
            Ngay = "";
            Thang = "";
            Quy = "";
            Nam = "";
            TuNgay = "";
            DenNgay = "";
            TuThang = "";
            DenThang = "";
            kyKKhai = "";
            LoaiToKhai = "C";
            SoLan = "0";
            NgayLapKHBS = "";
            LanXuatBan = "";
            TieuMucHachToanVal = "";
            MaHSDuAnDT = "";
            ThuHo = "";
            DonViTinhMa = "";
            DoanhNghiepHoatDongLienTuc = "";
            VersionXML = "";
            dicVar = new Dictionary<string, object>();
        }

        public HTKKPeriodInfo Clone()
        {
            HTKKPeriodInfo copy = (HTKKPeriodInfo)MemberwiseClone();
            copy.dicVar = new Dictionary<string, object>(dicVar);
            return copy;
        }
    }
}
