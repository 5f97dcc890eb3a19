/*
 * Builds the names and identifiers used for HTKK declaration files, Excel exports and barcode
 * prefixes from a declaration's ToKhaiInfo, PeriodInfo and HeaderInfo, and fills the late-payment
 * cells of the khbs sheet. getFileName relies on GetKyKeKhai for its period segment, and
 * SetUpDataKhbs relies on GetFormulaTienPNC for the spreadsheet formula text it writes. Several
 * methods also read shared static state: WinSettings.MenuID, WinSettings.TTPeriodInfo,
 * WinSettings.ToKhaiInfo, GeneralFunctions.dicVar and strSession. Five of the seven methods log an
 * exception and return an empty string. SetUpDataKhbs and GetFormulaTienPNC log and then rethrow.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using System.Reflection;
using FarPoint.Win.Spread.CellType;
using TAX.HTKK.Business;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Entity;
using TAX.HTKK.ComputeHash;

namespace HTKK
{
    public partial class WinDoWorkEvent
    {
        /// <summary>
        ///   Lấy tên file tờ khai theo PeriodInfo
        /// </summary>
        /// <param name="ToKhaiInfo">To khai HTKK</param>
        /// <param name="PeriodInfo">Thong tin ki ke khai</param>
        /// <param name="HeaderInfo">Thông tin chung của doanh nghiệp</param>
        public static string getFileName(HTKKCMCToKhaiInfo ToKhaiInfo, HTKKPeriodInfo PeriodInfo, HTKKHeaderInfo HeaderInfo)
        {
            // Any failure, such as a null field or a tenCQTCapCuc shorter than three characters
            // for Substring(0, 3), is logged and yields an empty file name instead of an
            // exception.
            try
            {
                string fileName = "";
                string strSoLan;
                string strMST, strMaToKhai, maMaHoSo;
                string strKyKeKhai;
                string tenCQTCapCuc = HeaderInfo.tenCQTCapCuc;
                strMST = HeaderInfo.mst;
                strMST = strMST.Trim();
                strSoLan = PeriodInfo.SoLan;

                // GetKyKeKhai returns the period with "/" separators, for example Thang + "/" +
                // Nam for a monthly period. Removing the slashes leaves a plain digit run, which
                // the default pattern appends after KieuKy.
                strKyKeKhai = GetKyKeKhai(PeriodInfo);
                strKyKeKhai = strKyKeKhai.Replace("/", "");

                // MST is normalised to 13 characters where possible: "1234567890" becomes
                // "1234567890000" and "1234567890-001" becomes "1234567890001". Any other length
                // is kept as trimmed.
                if (strMST.Length == 10)
                    strMST = strMST + "000";
                else if (strMST.Length == 14)
                    strMST = strMST.Replace("-", "");

                strMaToKhai = ToKhaiInfo.MaFile;
             

                // The submission count becomes an "L" code of at least two digits: SoLan "3" gives
                // "L03", "12" gives "L12", and a zero or non-convertible SoLan is treated as 0
                // through the default argument and gives "L00".
                if (ConvertHelpers.ConvertToInt(PeriodInfo.SoLan, 0) > 0)
                {
                    if (ConvertHelpers.ConvertToInt(PeriodInfo.SoLan, 0) < 10)
                        maMaHoSo = "L0" + strSoLan;
                    else
                        maMaHoSo = "L" + strSoLan;
                }
                else
                    maMaHoSo = "L00";
                // For menu G4 with LoaiToKhai "T", the count is read from the second static cell
                // of the first sheet and overrides the code set above. A value that converts to 0
                // or below still just gets "L0" prefixed to the raw text.
                if (ToKhaiInfo.MenuID.Equals("G4") && PeriodInfo.LoaiToKhai.Equals("T"))
                {
                    String soLanDungChung = ToKhaiInfo.SheetInfos[0].StaticCells[1].Value;
                    if (ConvertHelpers.ConvertToInt(soLanDungChung, 0) < 10)
                        maMaHoSo = "L0" + soLanDungChung;
                    else
                        maMaHoSo = "L" + soLanDungChung;
                }
                // Every branch below begins with the first three characters of tenCQTCapCuc and
                // the normalised MST, and they differ only in the form-code and period segments.
                // Menu 95 also swaps the form code for "02TH" and pads SoLan to three digits, so
                // "3" becomes "L003" and "12" becomes "L012".
                if (ToKhaiInfo.MenuID.Equals("95"))
                {
                    strMaToKhai = "02TH";
                    if (PeriodInfo.SoLan.Length == 1)
                        maMaHoSo = "L00" + PeriodInfo.SoLan;
                    else if (PeriodInfo.SoLan.Length == 2)
                        maMaHoSo = "L0" + PeriodInfo.SoLan;
                    else
                        maMaHoSo = "L" + PeriodInfo.SoLan;
                    fileName = tenCQTCapCuc.Substring(0, 3) + "-" + strMST + "-" + strMaToKhai + "-Y" + PeriodInfo.Nam + "-" + maMaHoSo;
                }
                else if (ToKhaiInfo.MenuID.Equals("29"))
                {
                    fileName = tenCQTCapCuc.Substring(0, 3) + "-" + strMST + "-" + strMaToKhai + "-"
                    + PeriodInfo.KieuKy + strKyKeKhai + "-" + maMaHoSo;
                }
                else if (ToKhaiInfo.MenuID.Equals("39"))
                {
                    // Menu 39 joins the from and to months without slashes and, unlike the
                    // neighbouring branches, has no submission-count segment.
                    fileName = tenCQTCapCuc.Substring(0, 3) + "-" + strMST + "-" + strMaToKhai + "-"
                                + PeriodInfo.TuThang.Replace("/", "") + PeriodInfo.DenThang.Replace("/", "");
                }
                else if (ToKhaiInfo.MenuID.Equals("33"))
                {
                    fileName = tenCQTCapCuc.Substring(0, 3) + "-" + strMST + "-" + strMaToKhai + "-"
                                + PeriodInfo.TuThang.Replace("/", "") + PeriodInfo.DenThang.Replace("/", "") + "-"
                                + maMaHoSo;
                }
                else if (ToKhaiInfo.MenuID.Equals("37"))
                {
                    fileName = tenCQTCapCuc.Substring(0, 3) + "-" + strMST + "-" + strMaToKhai + "-" + PeriodInfo.TuThang.Replace("/", "")
                                + PeriodInfo.DenThang.Replace("/", "") + "-"
                               + maMaHoSo;
                }
                else if ("57,52".Contains(ToKhaiInfo.MenuID))
                {
                    fileName = tenCQTCapCuc.Substring(0, 3) + "-" + strMST + "-" + strMaToKhai + "-"
                                + PeriodInfo.TuNgay.Replace("/", "") + PeriodInfo.DenNgay.Replace("/", "") + "-"
                                + maMaHoSo;
                }
                else if (ToKhaiInfo.MenuID.Equals("66") || ToKhaiInfo.MenuID.Equals("61") || ToKhaiInfo.MenuID.Equals("67"))
                {
                    // Menus 66, 61 and 67 use only the start date, prefixed with "D" and stripped
                    // of slashes.
                    fileName = tenCQTCapCuc.Substring(0, 3) + "-" + strMST + "-" + strMaToKhai + "-D" + PeriodInfo.TuNgay.Replace("/", "") + "-" + maMaHoSo;
                }
                else if (ToKhaiInfo.MenuID.Equals("78"))
                {
                    // Menu 78 uses the fixed form segment "200_BCTC" instead of MaFile, and joins
                    // start date, end date and DonViTinhMa with underscores.
                    fileName = tenCQTCapCuc.Substring(0, 3) + "-" + strMST + "-200_BCTC-" + PeriodInfo.TuNgay.Replace("/", "") + "_"+PeriodInfo.DenNgay.Replace("/", "") + "_" + PeriodInfo.DonViTinhMa + "-" + maMaHoSo;
                }
                else if (ToKhaiInfo.MenuID.Equals("A1") || ToKhaiInfo.MenuID.Equals("A3"))
                {
                    // The quarter segment is "Q0" + Quy + Nam, so quarter 2 gives "Q02" followed
                    // by the year digits.
                    fileName = tenCQTCapCuc.Substring(0, 3) + "-" + strMST + "-" + strMaToKhai + "-Q0" + PeriodInfo.Quy + PeriodInfo.Nam + "-" + maMaHoSo;
                }
                else if (ToKhaiInfo.MenuID.Equals("53"))
                {
                    // Menu 53 uses the fixed form segment "49_BCTC" instead of MaFile, with the
                    // start and end dates joined by "_".
                    fileName = tenCQTCapCuc.Substring(0, 3) + "-" + strMST + "-49_BCTC-" + PeriodInfo.TuNgay.Replace("/", "") + "_"
                                + PeriodInfo.DenNgay.Replace("/", "") + "-" + maMaHoSo;
                }
                else if (ToKhaiInfo.MenuID.Equals("10"))
                {
                    // Menu 10 takes its date from the shared dictionary entry "NgayTB03BLP". When
                    // HTKKFormater.isNullString rejects that value, it uses today's date in
                    // ddMMyyyy form, and slashes are removed in either case.
                    String ngayBaoMat = "";
                    GeneralFunctions.dicVar.TryGetValue("NgayTB03BLP", out ngayBaoMat);

                    if (HTKKFormater.isNullString(ngayBaoMat))
                        ngayBaoMat = DateTime.Now.ToString("ddMMyyyy");

                    fileName = tenCQTCapCuc.Substring(0, 3) + "-" + strMST + "-03_TBAC_BLP-D" + ngayBaoMat.Replace("/", "") + "-" + maMaHoSo;
                }
                else if (ToKhaiInfo.MenuID.Equals("30") &&
                    PeriodInfo.KieuKy.Equals("Q"))
                {
                    // Menu 30 gets this "K" date-range form only for quarterly periods. Menu 30
                    // with any other KieuKy falls through to the default pattern below.
                    fileName = tenCQTCapCuc.Substring(0, 3) + "-" + strMST + "-" + strMaToKhai + "-K" + PeriodInfo.TuNgay.Replace("/", "") + "_"
                      + PeriodInfo.DenNgay.Replace("/", "") + "-" + maMaHoSo;
                }
                else
                    fileName = tenCQTCapCuc.Substring(0, 3) + "-" + strMST + "-" + strMaToKhai + "-" + PeriodInfo.KieuKy + strKyKeKhai + "-" + maMaHoSo;
                return fileName;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return "";
            }
        }
        /// <summary>
        ///   Lấy ký kê khai theo PeriodInfo
        /// </summary>
        /// <param name="PeriodInfo">Thông tin kì kê khai</param>
        public static string GetKyKeKhai(HTKKPeriodInfo PeriodInfo)
        {
            // Builds the period text with "/" separators, which getFileName strips later. Any
            // failure is logged and gives an empty string.
            try
            {
                string ngayKeKhai = "";
                string menuID = PeriodInfo.menuID;
                // Daily periods are handled here before any menu check, giving Ngay/Thang/Nam.
                if (PeriodInfo.KieuKy.Equals("D"))
                    ngayKeKhai = PeriodInfo.Ngay + "/" + PeriodInfo.Thang + "/" + PeriodInfo.Nam;
                else
                {
                    // For this group of menus only M, Q and Y produce text. Any other KieuKy
                    // leaves the result empty.
                    if (menuID.Equals("01") || menuID.Equals("02") || menuID.Equals("04") || menuID.Equals("71") || menuID.Equals("36") || menuID.Equals("25") ||
                            menuID.Equals("68") || menuID.Equals("14") || menuID.Equals("96") || menuID.Equals("94") || menuID.Equals("18") || menuID.Equals("38") || 
                            menuID.Equals("32") || menuID.Equals("34") || menuID.Equals("28") || menuID.Equals("31") || menuID.Equals("62"))
                    {
                        if (PeriodInfo.KieuKy.Equals("M"))
                            ngayKeKhai = PeriodInfo.Thang + "/" + PeriodInfo.Nam;
                        else if (PeriodInfo.KieuKy.Equals("Q"))
                            ngayKeKhai = PeriodInfo.Quy + "/" + PeriodInfo.Nam;
                        else if (PeriodInfo.KieuKy.Equals("Y"))
                            ngayKeKhai = PeriodInfo.Nam;
                        else if (PeriodInfo.KieuKy.Equals("D"))
                            ngayKeKhai = PeriodInfo.Ngay + "/" + PeriodInfo.Thang + "/" + PeriodInfo.Nam;
                    }
                    else if (menuID.Equals("30"))
                    {
                        // For menu 30 a yearly period gives Nam. Otherwise the quarter comes from
                        // the month part of TuNgay (index 1 of the "/" split) and the year part
                        // (index 2): month "05" is found in "04,05,06", giving "2/" plus the year
                        // part. Any month outside the first three groups gives quarter 4.
                        if (PeriodInfo.KieuKy.Equals("Y"))
                            ngayKeKhai = PeriodInfo.Nam;
                        else
                        {
                            if ("01,02,03".IndexOf(PeriodInfo.TuNgay.Split('/')[1]) >= 0)
                                ngayKeKhai = "1/" + PeriodInfo.TuNgay.Split('/')[2];
                            else if ("04,05,06".IndexOf(PeriodInfo.TuNgay.Split('/')[1]) >= 0)
                                ngayKeKhai = "2/" + PeriodInfo.TuNgay.Split('/')[2];
                            else if ("07,08,09".IndexOf(PeriodInfo.TuNgay.Split('/')[1]) >= 0)
                                ngayKeKhai = "3/" + PeriodInfo.TuNgay.Split('/')[2];
                            else
                                ngayKeKhai = "4/" + PeriodInfo.TuNgay.Split('/')[2];
                        }
                    }
                    else
                    {
                        // The remaining menus also accept "D_D", which joins TuNgay and DenNgay
                        // with "_". Any other kind, including "Y", falls back to Nam.
                        if (PeriodInfo.KieuKy.Equals("M"))
                            ngayKeKhai = PeriodInfo.Thang + "/" + PeriodInfo.Nam;
                        else if (PeriodInfo.KieuKy.Equals("Q"))
                            ngayKeKhai = PeriodInfo.Quy + "/" + PeriodInfo.Nam;
                        else if (PeriodInfo.KieuKy.Equals("D"))
                            ngayKeKhai = PeriodInfo.Ngay + "/" + PeriodInfo.Thang + "/" + PeriodInfo.Nam;
                        else if (PeriodInfo.KieuKy.Equals("D_D"))
                            ngayKeKhai = PeriodInfo.TuNgay + "_" + PeriodInfo.DenNgay;
                        else
                            ngayKeKhai = PeriodInfo.Nam;
                    }
                }
                return ngayKeKhai;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return "";
            }
        }
        /// <summary>
        ///   Get tên file excel.
        /// </summary>
        /// <param name="ToKhaiInfo">To khai HTKK</param>
        /// <param name="PeriodInfo">Thong tin ki ke khai</param>
        /// <param name="HeaderInfo">Thông tin chung của doanh nghiệp</param>
        public static string GetFileNameExcel(HTKKCMCToKhaiInfo ToKhaiInfo, HTKKPeriodInfo PeriodInfo, HTKKHeaderInfo HeaderInfo)
        {
            // Names the Excel export. The first branch returns early, so the menu 68, 65 and 14
            // rules further down are reached only when that branch does not match.
            try
            {
                string fileName = "";
                string strMST, strHinhThuc, strSoLan;
                string strMaHoSo;
                string maCoQuanThue;
                string menuID = PeriodInfo.menuID;
                string folderName = ToKhaiInfo.FolderName;
                folderName = folderName.Trim().ToUpper();
                strMaHoSo = "";
                // Substring test of PeriodInfo.menuID against the listed IDs. This branch builds
                // names prefixed with the tax office, like getFileName, but takes the form code
                // from FolderName instead of MaFile.
                if ("52,57,95,39,33,37".Contains(PeriodInfo.menuID))
                {
                    strMST = HeaderInfo.mst;
                    if (strMST.Trim().Length == 10)
                        strMST = strMST.Trim() + "000";
                    else if (strMST.Trim().Length == 14)
                        strMST = strMST.Trim().Replace("-", "");
                    // Folder names are compared after Trim and ToUpper. An unlisted folder leaves
                    // the code empty, which produces two adjacent dashes in the name.
                    switch (folderName)
                    {
                        case "05_TNCN":
                            strMaHoSo = "05TL";
                            break;
                        case "05QTT_TNCN":
                            strMaHoSo = "05QT";
                            break;
                        case "05_DS_TNCN":
                            strMaHoSo = "05DS";
                            break;
                        case "02_TNCN_BH":
                            strMaHoSo = "02BH";
                            break;
                        case "02_TNCN_BHDC":
                            strMaHoSo = "02BH";
                            break;
                        case "02_TNCN_XS":
                            strMaHoSo = "02XS";
                            break;
                        case "06_TNCN10":
                            strMaHoSo = "06KK";
                            break;
                        case "09_TNCN":
                            strMaHoSo = "09CN";
                            break;
                        case "02_QTT_TNCN":
                            strMaHoSo = "02QT";
                            break;
                        case "08B_TNCN":
                            strMaHoSo = "08BN";
                            break;
                        case "16_TH_DKNPT":
                            strMaHoSo = "02TH";
                            break;
                        default:
                            strMaHoSo = "";
                            break;
                    }

                    // This check reads the global WinSettings.MenuID, not PeriodInfo.menuID. A "C"
                    // declaration gets "L00" unless that global is "95".
                    if (PeriodInfo.LoaiToKhai.Equals("C") && WinSettings.MenuID.Equals("95") == false)
                    {
                        strHinhThuc = "L00";
                    }
                    else
                    {
                        strSoLan = PeriodInfo.SoLan;
                        // 16_TH_DKNPT pads SoLan to three digits ("3" gives "L003"), and other
                        // folders pad to two ("3" gives "L03", "12" gives "L12"). An empty SoLan
                        // gives just "L".
                        if (folderName.Equals("16_TH_DKNPT"))
                        {
                            if (strSoLan.Length == 1)
                                strHinhThuc = "L00" + strSoLan;
                            else if (strSoLan.Length == 2)
                                strHinhThuc = "L0" + strSoLan;
                            else
                                strHinhThuc = "L" + strSoLan;
                        }
                        else
                        {
                            if (strSoLan.Length == 1)
                                strHinhThuc = "L0" + strSoLan;
                            else
                                strHinhThuc = "L" + strSoLan;
                        }
                    }
                    // Substring(0, 3) throws for a name shorter than three characters, and the
                    // catch turns that into an empty string.
                    maCoQuanThue = HeaderInfo.tenCQTCapCuc;
                    maCoQuanThue = maCoQuanThue.Substring(0, 3);
                    // 16_TH_DKNPT uses "Y" + Nam; 05_DS_TNCN uses the month range with no count;
                    // the two QTT folders use the month range with the count; every other folder
                    // uses the date range with the count.
                    if (folderName.Equals("16_TH_DKNPT"))
                        fileName = maCoQuanThue + "-" + strMST + "-" + strMaHoSo + "-Y" + PeriodInfo.Nam + "-" + strHinhThuc;
                    else if (folderName.Equals("05_DS_TNCN"))
                        fileName = maCoQuanThue + "-" + strMST + "-" + strMaHoSo + "-" + PeriodInfo.TuThang.Replace("/", "") + PeriodInfo.DenThang.Replace("/", "");
                    else if (folderName.Equals("05QTT_TNCN") || folderName.Equals("02_QTT_TNCN"))
                        fileName = maCoQuanThue + "-" + strMST + "-" + strMaHoSo + "-" + PeriodInfo.TuThang.Replace("/", "") + PeriodInfo.DenThang.Replace("/", "") + "-" + strHinhThuc;
                    else
                        fileName = maCoQuanThue + "-" + strMST + "-" + strMaHoSo + "-" + PeriodInfo.TuNgay.Replace("/", "") + PeriodInfo.DenNgay.Replace("/", "") + "-" + strHinhThuc;
                    return fileName;
                }
                // Menus 68 and 65 leave out the tax-office prefix: the name is MST, the code from
                // FolderName ("BC26AC" or "BC01AC", otherwise empty) and "-0" + Quy + Nam.
                if (menuID.Equals("68") || menuID.Equals("65"))
                {
                    strMST = HeaderInfo.mst;
                    if (strMST.Trim().Length == 10)
                        strMST = strMST.Trim() + "000";
                    else if (strMST.Trim().Length == 14)
                        strMST = strMST.Trim().Replace("-", "");

                    if (folderName.Equals("BC26_AC"))
                        strMaHoSo = "BC26AC";
                    else if (folderName.Equals("01_AC"))
                        strMaHoSo = "BC01AC";
                    fileName = strMST + "-" + strMaHoSo + "-0" + PeriodInfo.Quy + PeriodInfo.Nam;
                }
                else if (menuID.Equals("14"))
                {
                    // Menu 14 uses a fixed stem plus the quarter digit and year, with no MST.
                    // Every other menu falls back to FolderName + "_" + Nam.
                    fileName = "BC7_AC_0" + PeriodInfo.Quy + PeriodInfo.Nam;
                }
                else
                    fileName = folderName + "_" + PeriodInfo.Nam;

                return fileName;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return "";
            }
        }
        /// <summary>
        ///   lay ma dinh danh to khai tao bang ten to khai + ky ket khai + so lan
        /// </summary>
        /// <param name="ToKhaiInfo">To khai HTKK</param>
        /// <param name="PeriodInfo">thong tin ky ke khai</param>
        /// <param name="HeaderInfo">thong tin ve header</param>
        /// <returns>tra ra ma dinh danh</returns>
        public static string GetPrefix(HTKKCMCToKhaiInfo ToKhaiInfo, HTKKPeriodInfo PeriodInfo, HTKKHeaderInfo HeaderInfo)
        {
            // Builds the identifier as "aa" for LoaiToKhai "C" (otherwise "bs"), then the dotted
            // literal with dots removed ("457"), MenuID, the MST, a period code, strSession and
            // the markers "###" and "$$$". Example: a 10-digit MST gets three trailing spaces, and
            // a monthly period with Thang "05" appends "05" + Nam.
            try
            {
                string prefix;
                if (PeriodInfo.LoaiToKhai.Equals("C"))
                    prefix = "aa" + "4.5.7".Replace(".", "") + ToKhaiInfo.MenuID;
                else prefix = "bs" + "4.5.7".Replace(".", "") + ToKhaiInfo.MenuID;

                string mst = HeaderInfo.mst;
                // PadRight widens only shorter MSTs to 13 characters; a longer value is kept at
                // its full length.
                prefix = prefix + mst.PadRight(13, ' ');
                if (PeriodInfo.KieuKy.Equals("M"))
                    prefix = prefix + PeriodInfo.Thang + PeriodInfo.Nam;
                else if (PeriodInfo.KieuKy.Equals("Q") || PeriodInfo.KieuKy.Equals("K"))
                {
                    // This reads WinSettings.TTPeriodInfo.menuID, not the parameter. For menu 30
                    // the quarter slot is "00", as for a yearly period; otherwise it is "0" + Quy,
                    // so quarter 3 gives "03".
                    if (WinSettings.TTPeriodInfo.menuID == "30")
                        prefix = prefix + "00" + PeriodInfo.Nam;
                    else prefix = prefix + "0" + PeriodInfo.Quy + PeriodInfo.Nam;
                }
                else if (PeriodInfo.KieuKy.Equals("Y"))
                    prefix = prefix + "00" + PeriodInfo.Nam;
                else
                {
                    // Any other period kind, such as "D", uses Thang, or "00" when Thang is null
                    // or empty, followed by Nam.
                    string thang = string.IsNullOrEmpty(PeriodInfo.Thang) ? "00" : PeriodInfo.Thang;
                    prefix = prefix + thang + PeriodInfo.Nam;
                }

                prefix += strSession;
                prefix += "###";
                prefix += "$$$";

                return prefix;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return "";
            }
        }
        /// <summary>
        ///   lay ra ma barcode dau tien dieu cac to khai khac
        /// </summary>
        /// <param name="ToKhaiInfo">thong tin ToKhai</param>
        /// <param name="PeriodInfo">thong tin ky ke khai</param>
        /// <param name="HeaderInfo">thung tin chung DN</param>
        /// <returns>ma barcode dau tien</returns>
        public static string GetPrefixFirstBarcode(HTKKCMCToKhaiInfo ToKhaiInfo, HTKKPeriodInfo PeriodInfo, HTKKHeaderInfo HeaderInfo)
        {
            try
            {
                // Concatenates NgayBatDauNamTaiChinh and StartDate with no separators, and appends
                // TuNgay and DenNgay only when UseDate is exactly "1". Failures are logged and
                // give an empty string.
                string maVachDauTien = "";
                string strUseDate = ToKhaiInfo.UseDate;
                if (strUseDate.Equals("1"))
                {
                    maVachDauTien = HeaderInfo.NgayBatDauNamTaiChinh + ToKhaiInfo.StartDate + PeriodInfo.TuNgay + PeriodInfo.DenNgay;
                }
                else
                {
                    maVachDauTien = HeaderInfo.NgayBatDauNamTaiChinh + ToKhaiInfo.StartDate;
                }
                return maVachDauTien;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return "";
            }
        }
        /// <summary>
        ///   Thiet lap du lieu cho sheet khai bo sung
        /// </summary>
        /// <param name="winSpread">Table thong tin to khai</param>
        /// <param name="PeriodInfo">Thong tin ki ke khai</param>
        /// <param name="isClickTongHopSNNC">Co tong hop so ngay nop cham</param>
        public static void SetUpDataKhbs(RalraNo winSpread, HTKKPeriodInfo PeriodInfo, bool isClickTongHopSNNC)
        {
            // Works on the second-to-last sheet of winSpread, whose layout the fixed cell
            // addresses below assume. It rethrows after logging, so callers see any failure.
            try
            {
                string strMaToKhai = PeriodInfo.menuID;
                // soNgayNopCham is written to BD5 and also drives the late-payment formula built
                // below.
                int soNgayNopCham = GeneralFunctions.SoNgayNopCham(PeriodInfo);
                DateTime hanNopTokhai = GeneralFunctions.GetHanNopToKhai(PeriodInfo);
                string strNgayNopTK = PeriodInfo.NgayLapKHBS;
                int sheetIndex = winSpread.Sheets.Count - 2;
                // totalRow starts at 15 and adds the row counts of the sheet's first two tables,
                // counting an empty table as one row. Example: 3 rows plus an empty table gives 15
                // + 3 + 1 = 19, so the formula's amount cell is BH19.
                int totalRow = 17 - 2;//la dong dau tien trong khbs08,92,...
                // The same sheetIndex is used on WinSettings.ToKhaiInfo.SheetInfos, so spread
                // sheets and SheetInfos must line up. Tables[1] is read whenever any table exists,
                // so the sheet is expected to hold two tables.
                if (WinSettings.ToKhaiInfo.SheetInfos[sheetIndex].Tables.Count > 0)
                {
                    totalRow = totalRow + ((WinSettings.ToKhaiInfo.SheetInfos[sheetIndex].Tables[0].RowsValues != null && WinSettings.ToKhaiInfo.SheetInfos[sheetIndex].Tables[0].RowsValues.Count == 0) ? 1 : WinSettings.ToKhaiInfo.SheetInfos[sheetIndex].Tables[0].RowsValues.Count);
                    totalRow = totalRow + ((WinSettings.ToKhaiInfo.SheetInfos[sheetIndex].Tables[1].RowsValues != null && WinSettings.ToKhaiInfo.SheetInfos[sheetIndex].Tables[1].RowsValues.Count == 0) ? 1 : WinSettings.ToKhaiInfo.SheetInfos[sheetIndex].Tables[1].RowsValues.Count);
                }
                // The formula is built once, before any cell is written, and refers to the BH cell
                // at totalRow as the amount.
                string sCThongTienNC = GetFormulaTienPNC(0, 0, "BH" + totalRow.ToString(), soNgayNopCham, PeriodInfo);
                if (isClickTongHopSNNC)
                {
                    // Cells indexes are zero-based, so rows 19 and 20 are sheet rows 20 and 21.
                    // When summarising is requested, BE20 points at BD5 and BE21 at BF5, but the
                    // steps below then overwrite BE21 for every menu except 02 and 63.
                    winSpread.Sheets[sheetIndex].Cells[19, (HTKKFile.ColumnLettersToIndex("BE") - 1)].Formula = "BD5";
                    winSpread.Sheets[sheetIndex].Cells[20, (HTKKFile.ColumnLettersToIndex("BE") - 1)].Formula = "BF5";
                }
                // The submission date goes to BG5 without slashes. BD5 receives the late-day count
                // for every menu except 63.
                winSpread.Sheets[sheetIndex].Cells[4, HTKKFile.ColumnLettersToIndex("BG") - 1].Value = strNgayNopTK.Replace("/", "");
                if (!strMaToKhai.Equals("63"))
                    winSpread.Sheets[sheetIndex].Cells[4, HTKKFile.ColumnLettersToIndex("BD") - 1].Value = soNgayNopCham.ToString();
                // Menus 02 and 63 keep whatever BE21 already holds. Menu 72, menu 01 and all other
                // menus get the same late-payment formula in BE21.
                if (strMaToKhai.Equals("02") || strMaToKhai.Equals("63"))
                {

                }
                else if (strMaToKhai.Equals("72"))
                    winSpread.Sheets[sheetIndex].Cells[20, HTKKFile.ColumnLettersToIndex("BE") - 1].Formula = sCThongTienNC;
                else if (strMaToKhai.Equals("01"))
                {
                    winSpread.Sheets[sheetIndex].Cells[20, HTKKFile.ColumnLettersToIndex("BE") - 1].Formula = sCThongTienNC;
                }
                else
                    winSpread.Sheets[sheetIndex].Cells[20, HTKKFile.ColumnLettersToIndex("BE") - 1].Formula = sCThongTienNC;

            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                throw ex;
            }

        }
        /// <summary>
        /// lay ra cong thuc excel tinh so tien nop cham
        /// </summary>
        public static string GetFormulaTienPNC(int countRowDyn, double soTien, string strColRow, int soNgayNC, HTKKPeriodInfo periodInfor)
        {
            // Returns Excel formula text, not a number. Each term is days * strColRow * rate/100,
            // and the late days soNgayNC are split into bands at the four fixed cutoffs according
            // to where the deadline hanNopToKhai falls.
            try
            {
                int soNgayNopCham = soNgayNC;
                DateTime hanNopToKhai = GeneralFunctions.GetHanNopToKhai(periodInfor);
                if (!periodInfor.NgayLapKHBS.Equals(""))
                {
                    DateTime ngayNopKHBS = ConvertHelpers.ConvertToDateTime(periodInfor.NgayLapKHBS, "d/M/yyyy");
                }
                // The cutoffs are in ascending order. Each branch below decides how many bands
                // soNgayNC reaches by comparing it with DateUtils.GetSoNgay from the deadline to a
                // cutoff.
                DateTime ngayQD97 = new DateTime(2013, 07, 01);
                DateTime ngayQD128 = new DateTime(2013, 09, 28);
                DateTime ngayND49 = new DateTime(2014, 12, 31);
                DateTime ngayND83 = new DateTime(2016, 06, 30);


                string cConditionNC = "";
                // Deadline before ngayQD97: days up to ngayQD128 at 0.05, then up to ngayND49 at
                // 0.07, then up to ngayND83 at 0.05, and the rest at 0.03. The last band reached
                // gets soNgayNC minus the lengths of the earlier bands.
                if (DateTime.Compare(hanNopToKhai, ngayQD97) < 0)
                {
                    int noNgayQD128 = (ngayQD128 - hanNopToKhai).Days;
                    int noNgayND49 = (ngayND49 - ngayQD128).Days;
                    int noNgayND83 = (ngayND83 - ngayND49).Days;
                    if (soNgayNC > DateUtils.GetSoNgay(hanNopToKhai, ngayND83))
                        cConditionNC = noNgayQD128 + "*" + strColRow + "*0.05/100 + " + noNgayND49 + "*" + strColRow + "*0.07/100 + "
                            + noNgayND83 + "*" + strColRow + "*0.05/100 + "
                            + (soNgayNC - noNgayQD128 - noNgayND49 - noNgayND83) + "*" + strColRow + "*0.03/100";
                    else if (soNgayNC <= DateUtils.GetSoNgay(hanNopToKhai, ngayND83) && soNgayNC > DateUtils.GetSoNgay(hanNopToKhai, ngayND49))
                        cConditionNC = noNgayQD128 + "*" + strColRow + "*0.05/100 + " + noNgayND49 + "*" + strColRow + "*0.07/100 + "
                            + (soNgayNC - noNgayQD128 - noNgayND49) + "*" + strColRow + "*0.05/100";
                    else if (soNgayNC <= DateUtils.GetSoNgay(hanNopToKhai, ngayND49) && soNgayNC > DateUtils.GetSoNgay(hanNopToKhai, ngayQD128))
                        cConditionNC = noNgayQD128 + "*" + strColRow + "*0.05/100 + "
                            + (soNgayNC - noNgayQD128) + "*" + strColRow + "*0.07/100";
                    else
                        cConditionNC = soNgayNC + "*" + strColRow + "*0.05/100";
                }
                else if (DateTime.Compare(hanNopToKhai, ngayQD97) >= 0 && DateTime.Compare(hanNopToKhai, ngayND49) <= 0)
                {
                    // Deadline from ngayQD97 up to ngayND49: ngaybatdau is 0 when the deadline is
                    // after ngayQD128, otherwise the days up to ngayQD128 plus one. ftPhat7 spans
                    // to ngayND49 and ftPhat5 runs from ngayND49 to ngayND83.
                    int ngaybatdau;
                    int ftPhat7, ftPhat5;
                    if (DateTime.Compare(hanNopToKhai, ngayQD128) > 0)
                    {
                        ngaybatdau = 0;
                        ftPhat7 = DateUtils.GetSoNgay(hanNopToKhai, ngayND49);
                    }
                    else
                    {
                        ngaybatdau = DateUtils.GetSoNgay(hanNopToKhai, ngayQD128) + 1;
                        ftPhat7 = DateUtils.GetSoNgay(ngayQD128, ngayND49);
                    }
                    ftPhat5 = DateUtils.GetSoNgay(ngayND49, ngayND83);

                    if (soNgayNC > DateUtils.GetSoNgay(hanNopToKhai, ngayND83))
                        cConditionNC = ngaybatdau + "*" + strColRow + "*0.07/100 + " + ftPhat7 + "*" + strColRow + "*0.07/100 + "
                            + ftPhat5 + "*" + strColRow + "*0.05/100 + "
                            + (soNgayNC - ngaybatdau - ftPhat7 - ftPhat5) + "*" + strColRow + "*0.03/100";
                    else if (soNgayNC <= DateUtils.GetSoNgay(hanNopToKhai, ngayND83) && soNgayNC > DateUtils.GetSoNgay(hanNopToKhai, ngayND49))
                        cConditionNC = ngaybatdau + "*" + strColRow + "*0.07/100 + " + ftPhat7 + "*" + strColRow + "*0.07/100 + "
                            + (soNgayNC - ngaybatdau - ftPhat7) + "*" + strColRow + "*0.05/100";
                    else if (soNgayNC <= DateUtils.GetSoNgay(hanNopToKhai, ngayND49) && soNgayNC > DateUtils.GetSoNgay(hanNopToKhai, ngayQD128))
                    {
                        // Here both terms use 0.05 when soNgayNC is at most 90, and 0.07 when it
                        // is higher.
                        if (soNgayNC <= 90)
                            cConditionNC = ngaybatdau + "*" + strColRow + "*0.05/100 + "
                            + (soNgayNC - ngaybatdau) + "*" + strColRow + "*0.05/100";
                        else
                            cConditionNC = ngaybatdau + "*" + strColRow + "*0.07/100 + "
                            + (soNgayNC - ngaybatdau) + "*" + strColRow + "*0.07/100";
                    }
                    else
                        cConditionNC = soNgayNC + "*" + strColRow + "*0.05/100";
                }
                else if (DateTime.Compare(hanNopToKhai, ngayND49) > 0 && DateTime.Compare(hanNopToKhai, ngayND83) <= 0)
                {
                    // Deadline after ngayND49 and up to ngayND83: days up to ngayND83 at 0.05 and
                    // the rest at 0.03. Example: 40 days to the cutoff and soNgayNC 50 give
                    // "40*BH19*0.05/100 + 10*BH19*0.03/100".
                    int ftPhat3 = DateUtils.GetSoNgay(hanNopToKhai, ngayND83);
                    if (soNgayNC > DateUtils.GetSoNgay(hanNopToKhai, ngayND83))
                        cConditionNC = ftPhat3 + "*" + strColRow + "*0.05/100 + "
                            + (soNgayNC - ftPhat3) + "*" + strColRow + "*0.03/100";
                    else
                        cConditionNC = soNgayNC + "*" + strColRow + "*0.05/100";
                }
                else
                {
                    // Deadline after ngayND83: a single term at 0.03, for example
                    // "10*BH19*0.03/100".
                    cConditionNC = soNgayNC + "*" + strColRow + "*0.03/100";
                }


                // The tilde delimiters make the lookup match whole menu IDs only. Listed menus
                // round to 2 decimals and all others to whole units, and a non-positive result
                // becomes 0. Example: "10*BH19*0.03/100" becomes
                // "IF(10*BH19*0.03/100>0,ROUND(10*BH19*0.03/100,0),0)".
                if ("~08~44~21~40~42~98~99~93~92~89~".IndexOf("~" + periodInfor.menuID + "~") >= 0)
                    cConditionNC = "IF(" + cConditionNC + ">0,ROUND(" + cConditionNC + ",2),0)";
                else cConditionNC = "IF(" + cConditionNC + ">0,ROUND(" + cConditionNC + ",0),0)";
                return cConditionNC;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                throw ex;
            }
        }

    }
}
