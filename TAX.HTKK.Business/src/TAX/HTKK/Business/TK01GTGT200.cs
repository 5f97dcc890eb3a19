using System.IO;
using TAX.HTKK.Utilities.Control;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Entity;

namespace TAX.HTKK.Business
{
    /// <summary>
    /// Handlers of the 01/GTGT value-added-tax declaration, template version 2.0.0: sheet 0 the
    /// declaration, sheet 1 the list of sales invoices (PL 01-1), sheet 2 the supplementary
    /// explanation (KHBS).
    /// </summary>
    public partial class TK01GTGT200
    {
        /// <summary>First year the form applies to.</summary>
        private const int NamApDung = 2022;

        /// <summary>
        /// The form applies to periods from 2022 on.
        /// </summary>
        public bool ValidatePeriod_mskYear(HTKKPeriodInfo PeriodInfo)
        {
            if (ConvertHelpers.ConvertToInt(PeriodInfo.Nam, 0) < NamApDung)
            {
                new frmMessage("", "Mẫu tờ khai 01/GTGT áp dụng cho kỳ tính thuế từ năm " + NamApDung + ".", "3", "3", "Thông báo").ShowDialog();
                return false;
            }
            return true;
        }

        /// <summary>
        /// A supplementary declaration needs the original declaration of the same period saved.
        /// </summary>
        public bool CheckThangQuyTuNgayDenNgay(string fullNameDataFileToKhaiChinh, string strFileNameExtend, HTKKPeriodInfo periodInfo, ref string errorMess)
        {
            if (periodInfo.LoaiToKhai == "B" && !File.Exists(fullNameDataFileToKhaiChinh))
            {
                errorMess = "Chưa có tờ khai lần đầu của kỳ tính thuế này, không thể khai bổ sung.";
                return false;
            }
            return true;
        }
    }
}
