/*
 * Works out the full path of the XML data file for one tax declaration from its period settings,
 * its filing number (SoLan), a file-name stem and a folder. It first derives a few shared pieces:
 * the XML version with its dots removed, a filing number one lower than SoLan unless the stem
 * starts with "KHBS", and a short sub-item code for some menu IDs. It then branches on the period
 * kind (M, Q, Y, D, D_D) and on the menu ID to choose which segments go into the name. Most
 * branches first build a candidate prefixed with "bs" plus the raw SoLan and return it when that
 * file exists and isLoadSavedFile is true. Otherwise they return a freshly composed name, which
 * generally has no prefix for SoLan "1" and is prefixed with "bs" plus the derived number for
 * later filings. The result also depends on static WinSettings values and on which files are on
 * disk, so the same period can give different names as files are written.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using System.Security.Cryptography;
using FarPoint.Win.Spread;
using FarPoint.Win;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Entity;
using TAX.HTKK.Business;

namespace HTKK
{
    public partial class WinDoWorkEvent
    {
        #region Txt Files reports Excute Functions

        /// <summary>
        /// Returns a path that may or may not exist yet: either a saved file that was found, or the
        /// name a new file should get. sFolder is prepended exactly as given, with no separator
        /// added, so it must already end with one for the file to land inside that folder. In the
        /// G4 date case the name comes from a directory scan of a different folder instead. An
        /// empty string can come back when no branch assigns a name, for example yearly menu 95.
        /// </summary>
        public static string GetFileNameLoadKhbs(HTKKPeriodInfo periodInfor,
                                                 string sDataFile,
                                                 string sFolder,
                                                 bool isLoadSavedFile)
        {
            // Any exception raised while the name is built, such as a null field being compared or
            // a missing folder in the G4 scan, goes to the catch at the end of the method.
            try
            {
                // Stays empty if the selected branch never assigns it, and that empty value is
                // then what the method returns.
                string sFileNameReport = "";
                // The dots are removed a few lines below, so a version such as "2.1.0" appears as
                // "210" in every name built here.
                string sVersionXML = periodInfor.VersionXML;
                // Each ID is wrapped in "~", so searching for "~" + menuID + "~" only matches
                // whole IDs: "4" does not match inside "40". The membership test below requires an
                // index greater than zero. For example, "~40~" is found at index 9.
                String arrMucDichKhaiDC = "~98~92~08~40~42~44~"; //Các tờ khai yêu cầu lần nộp 2 là dữ liệu bổ sung
                // When this stays empty, every name that includes it gets two adjacent
                // underscores, such as "X__052022_210.xml".
                string sTieuMuc1Char = "";
                string sFolderFileKBS = "";
                // The filing count is parsed from the string SoLan, with 0 passed as the fallback.
                int _SoLan = ConvertHelpers.ConvertToInt(periodInfor.SoLan, 0);
                // Supplement ("KHBS") stems use the supplement XML version from the global
                // settings and keep the count unchanged. All other stems lower the count by one,
                // so their fallback names carry the previous filing's number.
                if (sDataFile.StartsWith("KHBS"))
                {
                    sVersionXML = WinSettings.ToKhaiInfo.VersionKBSXML;
                }
                else
                {
                    _SoLan--;
                }
                // _SoLanStr is used only in the "bs" prefix of fallback names, while the existence
                // probes use periodInfor.SoLan directly. For SoLan "3" with a normal stem, the
                // probe is "bs3_..." and the fallback is "bs2_...". With a "KHBS" stem, both are
                // "bs3_...".
                string _SoLanStr = ConvertHelpers.ConvertToString(_SoLan);
                //Cắt ký tự "." của version
                sVersionXML = sVersionXML.Replace(".", "");
                // The short sub-item code is set only for menus in the list above. A
                // TieuMucHachToanVal other than exactly "1", "2" or "3" leaves it empty.
                if (arrMucDichKhaiDC.IndexOf("~" + periodInfor.menuID + "~") > 0)
                {//Nếu tờ khai thuộc loại bổ sung
                    if (periodInfor.TieuMucHachToanVal.Equals("1"))
                        sTieuMuc1Char = "DT";//Chuoi tieu muc ngan gon cua ho nha dat
                    else if (periodInfor.TieuMucHachToanVal.Equals("2"))
                        sTieuMuc1Char = "KTN";//Chuoi tieu muc ngan gon cua thu nh? phat khac
                    else if (periodInfor.TieuMucHachToanVal.Equals("3"))
                        sTieuMuc1Char = "CD";//Chuoi tieu muc ngan gon cua cho thue dat
                }
                #region Báo cáo tháng
                // Monthly period: the name carries Thang and Nam run together with no separator,
                // so Thang "05" and Nam "2022" give "052022".
                if (periodInfor.KieuKy == "M")
                {
                    // For the listed supplement-type menus there is no existence probe, and
                    // isLoadSavedFile is not consulted. The name depends only on SoLan.
                    if (arrMucDichKhaiDC.IndexOf("~" + periodInfor.menuID + "~") > 0)
                    {//Nếu là tờ khai YC
                        if (periodInfor.SoLan == "1")
                        {
                            // Example: stem "X", TieuMucHachToanVal "1", Thang "05", Nam "2022",
                            // version "210" give sFolder + "X_DT_052022_210.xml".
                            sFileNameReport = sFolder + sDataFile + "_" + sTieuMuc1Char + "_" + periodInfor.Thang + periodInfor.Nam + "_" + sVersionXML + ".xml";
                        }
                        else
                        {
                            // With SoLan "2" and a normal stem, _SoLanStr is "1", giving sFolder +
                            // "bs1_X_DT_052022_210.xml".
                            sFileNameReport = sFolder + "bs" + _SoLanStr + "_" + sDataFile + "_" + sTieuMuc1Char + "_" + periodInfor.Thang + periodInfor.Nam + "_" + sVersionXML + ".xml";
                        }
                    }
                    else
                    {//Nếu là tờ khai bình thường
                        ///Nếu số lần lớn hơn 1, kiểm tra xem bộ số 1 có tồn tại hay không, nếu có thì load
                        string _fileBase = "";
                        // From 2021 onward, menus 01, 02 and 71 insert an extra segment after the
                        // stem. The fallback names further down repeat the same conditions, so any
                        // change here must be made there too, or the probe and the new name will
                        // disagree on their segments.
                        if (periodInfor.menuID.Equals("01"))
                        {
                            if (ConvertHelpers.ConvertToInt(periodInfor.Nam, 0) >= 2021)
                            {
                                // Menu 01 inserts the raw TieuMucHachToanVal, not the short code.
                                // With SoLan "2", value "1" and May 2022, this gives
                                // "bs2_X_1_052022_210.xml".
                                _fileBase = sFolder + "bs" + periodInfor.SoLan + "_" + sDataFile + "_" + periodInfor.TieuMucHachToanVal + "_" + periodInfor.Thang + periodInfor.Nam + "_" + sVersionXML + ".xml";
                            }
                            else
                            {
                                _fileBase = sFolder + "bs" + periodInfor.SoLan + "_" + sDataFile + "_" + periodInfor.Thang + periodInfor.Nam + "_" + sVersionXML + ".xml";
                            }
                        }
                        else if (periodInfor.menuID.Equals("02"))
                        {
                            if (ConvertHelpers.ConvertToInt(periodInfor.Nam, 0) >= 2021)
                            {
                                // Menu 02 inserts MaHSDuAnDT as is. If it is empty, the name gets
                                // a doubled underscore.
                                _fileBase = sFolder + "bs" + periodInfor.SoLan + "_" + sDataFile + "_" + periodInfor.MaHSDuAnDT + "_" + periodInfor.Thang + periodInfor.Nam + "_" + sVersionXML + ".xml";
                            }
                            else
                            {
                                _fileBase = sFolder + "bs" + periodInfor.SoLan + "_" + sDataFile + "_" + periodInfor.Thang + periodInfor.Nam + "_" + sVersionXML + ".xml";
                            }
                        }
                        else if(periodInfor.menuID.Equals("71") )
                        {
                            // Menu 71 needs both a year of 2021 or later and a non-empty ThuHo.
                            // With an empty ThuHo it falls back to the plain layout even for
                            // recent years.
                            if (ConvertHelpers.ConvertToInt(periodInfor.Nam, 0) >= 2021 && !(periodInfor.ThuHo.Equals("")))
                            {
                                _fileBase = sFolder + "bs" + periodInfor.SoLan + "_" + sDataFile + "_" + periodInfor.ThuHo + "_" + periodInfor.Thang + periodInfor.Nam + "_" + sVersionXML + ".xml";
                            }
                            else
                            {
                                _fileBase = sFolder + "bs" + periodInfor.SoLan + "_" + sDataFile + "_" + periodInfor.Thang + periodInfor.Nam + "_" + sVersionXML + ".xml";
                            }
                        }
                        else
                        {
                            // Every other monthly menu uses the plain layout, such as
                            // "bs2_X_052022_210.xml".
                            _fileBase = sFolder + "bs" + periodInfor.SoLan + "_" + sDataFile + "_" + periodInfor.Thang + periodInfor.Nam + "_" + sVersionXML + ".xml";
                        }

                        // SoLan is compared as text, so only the exact string "1" counts as a
                        // first filing. A value like "01" takes the later-filing path.
                        if (periodInfor.SoLan == "1")
                        {//Nếu là số lần thứ 1 tức là không cần load file data cũ, cần tạo file mới
                            // The probed "bs1" file is returned only when the caller asks to load
                            // saved data. Otherwise a new unprefixed name is built below, even if
                            // that file exists.
                            if (File.Exists(_fileBase) && isLoadSavedFile)
                            {//Nếu như đã tồn tại file bộ số 1
                                sFileNameReport = _fileBase;
                            }
                            else
                            {
                                
                                // The first-filing names mirror _fileBase with the "bs" prefix
                                // dropped. For example, "bs1_X_1_052022_210.xml" becomes
                                // "X_1_052022_210.xml".
                                if (periodInfor.menuID.Equals("01"))
                                { /// thêm logic kieu mẫu tk 001
                                    
                                    if (ConvertHelpers.ConvertToInt(periodInfor.Nam, 0) >= 2021)
                                    {
                                        
                                        // Example for menu 01 in 2022 with TieuMucHachToanVal "2":
                                        // sFolder + "X_2_052022_210.xml".
                                        sFileNameReport = sFolder + sDataFile + "_" + periodInfor.TieuMucHachToanVal + "_" + periodInfor.Thang + periodInfor.Nam + "_" + sVersionXML + ".xml";

                                    }
                                    else
                                    {
                                        sFileNameReport = sFolder + sDataFile + "_" + periodInfor.Thang + periodInfor.Nam + "_" + sVersionXML + ".xml";
                                    }

                                }
                                else if (periodInfor.menuID.Equals("02"))
                                {
                                    if (ConvertHelpers.ConvertToInt(periodInfor.Nam, 0) >= 2021)
                                    {
                                        // Example with MaHSDuAnDT "P1": sFolder +
                                        // "X_P1_052022_210.xml".
                                        sFileNameReport = sFolder + sDataFile + "_" + periodInfor.MaHSDuAnDT + "_" + periodInfor.Thang + periodInfor.Nam + "_" + sVersionXML + ".xml";
                                    }
                                    else
                                    {
                                        sFileNameReport = sFolder + sDataFile + "_" + periodInfor.Thang + periodInfor.Nam + "_" + sVersionXML + ".xml";
                                    }
                                }                           
                                else if (periodInfor.menuID.Equals("71") )
                                {
                                    if (ConvertHelpers.ConvertToInt(periodInfor.Nam, 0) >= 2021 && !(periodInfor.ThuHo.Equals("")))
                                    {
                                        // Example with ThuHo "T" in 2022: sFolder +
                                        // "X_T_052022_210.xml".
                                        sFileNameReport = sFolder + sDataFile + "_" + periodInfor.ThuHo + "_" + periodInfor.Thang + periodInfor.Nam + "_" + sVersionXML + ".xml";
                                    }
                                    else
                                    {
                                        sFileNameReport = sFolder + sDataFile + "_" + periodInfor.Thang + periodInfor.Nam + "_" + sVersionXML + ".xml";
                                    }
                                }
                                else
                                {
                                    sFileNameReport = sFolder + sDataFile + "_" + periodInfor.Thang + periodInfor.Nam + "_" + sVersionXML + ".xml";
                                }
                            }
                        }
                        else
                        {//Nếu là lần khai tiếp theo (lần 2,3,...) thì kiểm tra xem bộ số 1 có tồn tại không
                            // A later filing first looks for a saved file under its own raw SoLan.
                            // If that is not used, it falls back to the name prefixed with the
                            // derived number below.
                            if (File.Exists(_fileBase) && isLoadSavedFile)
                            {//Nếu như đã tồn tại file bộ số 1
                                sFileNameReport = _fileBase;
                            }
                            else
                            {
                                ///Nếu số lần lớn hơn 1, kiểm tra xem bộ số 1 có tồn tại hay không, nếu có thì load

                                if (periodInfor.menuID.Equals("01"))
                                {/// thêm logic kieu mẫu tk 001

                                    if (ConvertHelpers.ConvertToInt(periodInfor.Nam, 0) >= 2021)
                                    {

                                        // Example: SoLan "3", normal stem, menu 01, 2022, value
                                        // "1". The probe was "bs3_X_1_052022_210.xml", so the
                                        // fallback is "bs2_X_1_052022_210.xml".
                                        sFileNameReport = sFolder + "bs" + _SoLanStr + "_" + sDataFile + "_" + periodInfor.TieuMucHachToanVal + "_" + periodInfor.Thang + periodInfor.Nam + "_" + sVersionXML + ".xml";
                                    }
                                    else
                                    {
                                        sFileNameReport = sFolder + "bs" + _SoLanStr + "_" + sDataFile + "_" + periodInfor.Thang + periodInfor.Nam + "_" + sVersionXML + ".xml";
                                    }
                                    
                                }
                                else if (periodInfor.menuID.Equals("02"))
                                {
                                    if (ConvertHelpers.ConvertToInt(periodInfor.Nam, 0) >= 2021)
                                    {
                                        // Same layout as the menu 02 probe, but with the derived
                                        // number in the prefix.
                                        sFileNameReport = sFolder + "bs" + _SoLanStr + "_" + sDataFile + "_" + periodInfor.MaHSDuAnDT + "_" + periodInfor.Thang + periodInfor.Nam + "_" + sVersionXML + ".xml";
                                    }
                                    else
                                    {
                                        sFileNameReport = sFolder + "bs" + _SoLanStr + "_" + sDataFile + "_" + periodInfor.Thang + periodInfor.Nam + "_" + sVersionXML + ".xml";
                                    }
                                }
                                else if (periodInfor.menuID.Equals("71"))
                                {
                                    if (ConvertHelpers.ConvertToInt(periodInfor.Nam, 0) >= 2021 && !(periodInfor.ThuHo.Equals("")))
                                    {
                                        // Example: SoLan "2", ThuHo "T", normal stem gives
                                        // "bs1_X_T_052022_210.xml".
                                        sFileNameReport = sFolder + "bs" + _SoLanStr + "_" + sDataFile + "_" + periodInfor.ThuHo + "_" + periodInfor.Thang + periodInfor.Nam + "_" + sVersionXML + ".xml";
                                    }
                                    else
                                    {
                                        sFileNameReport = sFolder + "bs" + _SoLanStr + "_" + sDataFile + "_" + periodInfor.Thang + periodInfor.Nam + "_" + sVersionXML + ".xml";
                                    }
                                }
                                else
                                {
                                    // Plain later-filing layout, such as "bs1_X_052022_210.xml"
                                    // for SoLan "2".
                                    sFileNameReport = sFolder + "bs" + _SoLanStr + "_" + sDataFile + "_" + periodInfor.Thang + periodInfor.Nam + "_" + sVersionXML + ".xml";
                                }

                            }
                        }
                    }
                }
                #endregion
                #region Báo cáo quý
                else if (periodInfor.KieuKy == "Q")
                {
                    // This sub-branch is taken whenever HTKKFormater.isNullString reports neither
                    // TuThang nor DenThang as null. The menu-specific quarterly branches for 30,
                    // 01, 02 and 71 further down are reached only when one of them is missing. So,
                    // for example, menu 01 with both months set is handled here and not by its own
                    // branch.
                    if (!HTKKFormater.isNullString(periodInfor.TuThang) && !HTKKFormater.isNullString(periodInfor.DenThang))
                    {
                        if (periodInfor.menuID.Equals("42"))
                        {
                            // Quarter names put "Q0" before Quy, and slashes are removed from the
                            // month bounds. If Quy were "2", Nam "2023", TuThang "04/2023" and
                            // DenThang "06/2023", this would give
                            // "bs1_X_DT_Q022023_042023_062023_210.xml" for SoLan "1".
                            String _file = sFolder + "bs" + periodInfor.SoLan + "_" + sDataFile + "_" + sTieuMuc1Char + "_Q0" + periodInfor.Quy + periodInfor.Nam + "_" + periodInfor.TuThang.Replace("/", "") + "_" + periodInfor.DenThang.Replace("/", "") + "_" + sVersionXML + ".xml";
                            if (periodInfor.SoLan == "1")
                            {
                                if (File.Exists(_file) && isLoadSavedFile)
                                {//Nếu như đã tồn tại file bộ số 1
                                    sFileNameReport = _file;
                                }
                                else
                                {
                                    // This is the same name without the "bs" prefix, used for a
                                    // new first filing.
                                    sFileNameReport = sFolder + sDataFile + "_" + sTieuMuc1Char + "_Q0" + periodInfor.Quy + periodInfor.Nam + "_" + periodInfor.TuThang.Replace("/", "") + "_" + periodInfor.DenThang.Replace("/", "") + "_" + sVersionXML + ".xml";
                                }
                            }
                            else
                            {
                                if (File.Exists(_file) && isLoadSavedFile)
                                {//Nếu như đã tồn tại file bộ số 1
                                    sFileNameReport = _file;
                                }
                                else
                                {
                                    // For a later filing with no saved file, the prefix uses the
                                    // derived number, for example "bs1_" for SoLan "2".
                                    sFileNameReport = sFolder + "bs" + _SoLanStr + "_" + sDataFile + "_" + sTieuMuc1Char + "_Q0" + periodInfor.Quy + periodInfor.Nam + "_" + periodInfor.TuThang.Replace("/", "") + "_" + periodInfor.DenThang.Replace("/", "") + "_" + sVersionXML + ".xml";
                                }
                            }
                        }
                        else if (periodInfor.menuID.Equals("A4"))
                        {
                            // Menu A4 leaves out Quy and Nam. It writes "_Q0" + TuThang and "_0" +
                            // DenThang with their slashes removed, so the month values carry the
                            // whole period.
                            String _file = "";
                            // An empty MaHSDuAnDT means no project segment. Otherwise that code
                            // sits between the stem and "_Q0".
                            if (periodInfor.MaHSDuAnDT.Equals(""))
                            {
                                // If TuThang were "04/2023" and DenThang "06/2023", this would
                                // yield "bs1_X_Q0042023_0062023_210.xml" for SoLan "1".
                                _file = sFolder + "bs" + periodInfor.SoLan + "_" + sDataFile + "_Q0" + periodInfor.TuThang.Replace("/", "") + "_0" + periodInfor.DenThang.Replace("/", "") + "_" + sVersionXML + ".xml";
                            }
                            else
                            {
                                _file = sFolder + "bs" + periodInfor.SoLan + "_" + sDataFile + "_" + periodInfor.MaHSDuAnDT + "_Q0" + periodInfor.TuThang.Replace("/", "") + "_0" + periodInfor.DenThang.Replace("/", "") + "_" + sVersionXML + ".xml";                            
                            }
                            if (periodInfor.SoLan == "1")
                            {
                                if (File.Exists(_file) && isLoadSavedFile)
                                {//Nếu như đã tồn tại file bộ số 1
                                    sFileNameReport = _file;
                                }
                                else
                                {
                                    if (periodInfor.MaHSDuAnDT.Equals(""))
                                    {
                                        // New first-filing name with no project segment, matching
                                        // the probe layout without its prefix.
                                        sFileNameReport = sFolder + sDataFile + "_Q0" + periodInfor.TuThang.Replace("/", "") + "_0" + periodInfor.DenThang.Replace("/", "") + "_" + sVersionXML + ".xml";
                                    }
                                    else {
                                        // New first-filing name that keeps the project segment, as
                                        // in "X_P1_Q0042023_0062023_210.xml".
                                        sFileNameReport = sFolder + sDataFile + "_" + periodInfor.MaHSDuAnDT + "_Q0" + periodInfor.TuThang.Replace("/", "") + "_0" + periodInfor.DenThang.Replace("/", "") + "_" + sVersionXML + ".xml";
                                    }
                                }
                            }
                            else
                            {
                                if (File.Exists(_file) && isLoadSavedFile)
                                {//Nếu như đã tồn tại file bộ số 1
                                    sFileNameReport = _file;
                                }
                                else
                                {
                                    // Later-filing fallback for A4, with the derived number in the
                                    // prefix.
                                    sFileNameReport = sFolder + "bs" + _SoLanStr + "_" + sDataFile + "_Q0" + periodInfor.TuThang.Replace("/", "") + "_0" + periodInfor.DenThang.Replace("/", "") + "_" + sVersionXML + ".xml";
                                }
                            }
                        }
                        else
                        {
                            // Menu 35 on its first filing does not consult isLoadSavedFile. An
                            // existing "bs1" file is returned whether or not the caller asked to
                            // load saved data.
                            if (periodInfor.SoLan == "1" && periodInfor.menuID == "35")//Số lần là 1, tờ khai 35
                            {
                                sFileNameReport = sFolder + "bs" + periodInfor.SoLan + "_" + sDataFile + "_Q0" + periodInfor.Quy + periodInfor.Nam + "_" + periodInfor.TuThang.Replace("/", "") + "_" + periodInfor.DenThang.Replace("/", "") + "_" + sVersionXML + ".xml";
                                // If the "bs1" file is not on disk, the unprefixed name with the
                                // same segments is used.
                                if (!File.Exists(sFileNameReport))
                                {
                                    sFileNameReport = sFolder + sDataFile + "_Q0" + periodInfor.Quy + periodInfor.Nam + "_" + periodInfor.TuThang.Replace("/", "") + "_" + periodInfor.DenThang.Replace("/", "") + "_" + sVersionXML + ".xml";
                                }
                            }
                            else if (periodInfor.SoLan == "1")
                            {//Số lần là 1
                                // Generic quarter-with-month-range probe for a first filing, with
                                // Quy, Nam and both month bounds.
                                string _file = sFolder + "bs" + periodInfor.SoLan + "_" + sDataFile + "_Q0" + periodInfor.Quy + periodInfor.Nam + "_" + periodInfor.TuThang.Replace("/", "") + "_" + periodInfor.DenThang.Replace("/", "") + "_" + sVersionXML + ".xml";
                                if (File.Exists(_file) && isLoadSavedFile)
                                {//Nếu như đã tồn tại file bộ số 1
                                    sFileNameReport = _file;
                                }
                                else
                                {
                                    sFileNameReport = sFolder + sDataFile + "_Q0" + periodInfor.Quy + periodInfor.Nam + "_" + periodInfor.TuThang.Replace("/", "") + "_" + periodInfor.DenThang.Replace("/", "") + "_" + sVersionXML + ".xml";
                                }
                            }
                            else
                            {//Số lần lớn hơn 1
                                // For later filings the probe uses the raw SoLan, and the fallback
                                // on the next branch uses the derived number.
                                string _file = sFolder + "bs" + periodInfor.SoLan + "_" + sDataFile + "_Q0" + periodInfor.Quy + periodInfor.Nam + "_" + periodInfor.TuThang.Replace("/", "") + "_" + periodInfor.DenThang.Replace("/", "") + "_" + sVersionXML + ".xml";
                                if (File.Exists(_file) && isLoadSavedFile)
                                {//Nếu như đã tồn tại file bộ số 1
                                    sFileNameReport = _file;
                                }
                                else
                                {
                                    sFileNameReport = sFolder + "bs" + _SoLanStr + "_" + sDataFile + "_Q0" + periodInfor.Quy + periodInfor.Nam + "_" + periodInfor.TuThang.Replace("/", "") + "_" + periodInfor.DenThang.Replace("/", "") + "_" + sVersionXML + ".xml";
                                }
                            }
                        }
                    }
                    #region [Ho khai CNT : tru dau / trong ma HS]
                    else if (periodInfor.menuID == "30")//CNT chu ky 6 thang
                    {
                        // Menu 30 is named by its day range (TuNgay, DenNgay) with slashes
                        // removed, not by quarter. If TuNgay were "01/01/2023", the segment would
                        // be "01012023".
                        string _file = sFolder + "bs" + periodInfor.SoLan + "_" + sDataFile + "_" + periodInfor.TuNgay.Replace("/", "") + "_" + periodInfor.DenNgay.Replace("/", "") + "_" + sVersionXML + ".xml";
                        if (periodInfor.SoLan == "1" && isLoadSavedFile)
                        {
                            if (File.Exists(_file) && isLoadSavedFile)
                            {//Nếu như đã tồn tại file bộ số 1
                                sFileNameReport = _file;
                            }
                            else
                            {
                                // New first-filing name for the day range, with no "bs" prefix.
                                sFileNameReport = sFolder + sDataFile + "_" + periodInfor.TuNgay.Replace("/", "") + "_" + periodInfor.DenNgay.Replace("/", "") + "_" + sVersionXML + ".xml";
                            }
                        }
                        else
                        {
                            if (File.Exists(_file) && isLoadSavedFile)
                            {//Nếu như đã tồn tại file bộ số 1
                                sFileNameReport = _file;
                            }
                            else
                            {
                                // Fallback for later filings, prefixed with "bs" plus the derived
                                // number.
                                sFileNameReport = sFolder + "bs" + _SoLanStr + "_" + sDataFile + "_" + periodInfor.TuNgay.Replace("/", "") + "_" + periodInfor.DenNgay.Replace("/", "") + "_" + sVersionXML + ".xml";
                            }
                        }
                    }
                    #endregion
                    else if (periodInfor.menuID == "01")//TKhai TNC chu ky quyy
                    {
                        String _file = "";
                        // For quarterly menu 01 from 2021 onward, the raw TieuMucHachToanVal sits
                        // between the stem and the quarter.
                        if (ConvertHelpers.ConvertToInt(periodInfor.Nam, 0) >= 2021)
                        {
                            // Example: SoLan "1", value "2", Quy "3", Nam "2022" give
                            // "bs1_X_2_Q032022_210.xml".
                            _file = sFolder + "bs" + periodInfor.SoLan + "_" + sDataFile + "_" + periodInfor.TieuMucHachToanVal + "_Q0" + periodInfor.Quy + periodInfor.Nam + "_" + sVersionXML + ".xml";
                        }
                        else
                        {
                            _file = sFolder + "bs" + periodInfor.SoLan + "_" + sDataFile + "_Q0" + periodInfor.Quy + periodInfor.Nam + "_" + sVersionXML + ".xml";
                        }
                        if (periodInfor.SoLan == "1")
                        {
                            if (File.Exists(_file) && isLoadSavedFile)
                            {//Nếu như đã tồn tại file bộ số 1 
                                sFileNameReport = _file;
                            }
                            else
                            {
                                if (ConvertHelpers.ConvertToInt(periodInfor.Nam, 0) >= 2021)
                                {
                                    // This is the same name without the prefix, as in
                                    // "X_2_Q032022_210.xml".
                                    sFileNameReport = sFolder + sDataFile + "_" + periodInfor.TieuMucHachToanVal + "_Q0" + periodInfor.Quy + periodInfor.Nam + "_" + sVersionXML + ".xml";
                                }
                                else
                                {
                                    sFileNameReport = sFolder + sDataFile + "_Q0" + periodInfor.Quy + periodInfor.Nam + "_" + sVersionXML + ".xml";
                                }
                            }
                        } else {
                            if (File.Exists(_file) && isLoadSavedFile)
                            {//Nếu như đã tồn tại file bộ số 1 
                                sFileNameReport = _file;
                            }
                            else
                            {

                                if (ConvertHelpers.ConvertToInt(periodInfor.Nam, 0) >= 2021)
                                {
                                    // For SoLan "2" with a normal stem, this becomes
                                    // "bs1_X_2_Q032022_210.xml".
                                    sFileNameReport = sFolder + "bs" + _SoLanStr + "_" + sDataFile + "_" + periodInfor.TieuMucHachToanVal + "_Q0" + periodInfor.Quy + periodInfor.Nam + "_" + sVersionXML + ".xml";
                                }
                                else
                                {
                                    sFileNameReport = sFolder + "bs" + _SoLanStr + "_" + sDataFile + "_Q0" + periodInfor.Quy + periodInfor.Nam + "_" + sVersionXML + ".xml";
                                }
                            }
                        }
                    }
                    else if (periodInfor.menuID == "02")//Ghi thu ghi chi chu ky quy
                    {
                        String _file = "";
                        // For quarterly menu 02 from 2021 onward, MaHSDuAnDT is inserted before
                        // the quarter segment.
                        if (ConvertHelpers.ConvertToInt(periodInfor.Nam, 0) >= 2021)
                        {
                            _file = sFolder + "bs" + periodInfor.SoLan + "_" + sDataFile + "_" + periodInfor.MaHSDuAnDT + "_Q0" + periodInfor.Quy + periodInfor.Nam + "_" + sVersionXML + ".xml";
                }
                else
                {
                            _file = sFolder + "bs" + periodInfor.SoLan + "_" + sDataFile + "_Q0" + periodInfor.Quy + periodInfor.Nam + "_" + sVersionXML + ".xml";
                        }
                        if (periodInfor.SoLan == "1")
                        {
                            if (File.Exists(_file) && isLoadSavedFile)
                            {//Nếu như đã tồn tại file bộ số 1 
                                sFileNameReport = _file;
                            }
                            else
                            {
                                if (ConvertHelpers.ConvertToInt(periodInfor.Nam, 0) >= 2021)
                                {
                                    // New first-filing name with the project code, as in
                                    // "X_P1_Q032022_210.xml".
                                    sFileNameReport = sFolder + sDataFile + "_" + periodInfor.MaHSDuAnDT + "_Q0" + periodInfor.Quy + periodInfor.Nam + "_" + sVersionXML + ".xml";
                                } else
                                {
                                    sFileNameReport = sFolder + sDataFile + "_Q0" + periodInfor.Quy + periodInfor.Nam + "_" + sVersionXML + ".xml";
                                }
                            }
                        }
                    else
                    {
                            if (File.Exists(_file) && isLoadSavedFile)
                            {//Nếu như đã tồn tại file bộ số 1 
                                sFileNameReport = _file;
                            }
                            else
                            {
                                if (ConvertHelpers.ConvertToInt(periodInfor.Nam, 0) >= 2021)
                                {
                                    // Later-filing fallback with the project code and the derived
                                    // number in the prefix.
                                    sFileNameReport = sFolder + "bs" + _SoLanStr + "_" + sDataFile + "_" + periodInfor.MaHSDuAnDT + "_Q0" + periodInfor.Quy + periodInfor.Nam + "_" + sVersionXML + ".xml";
                                }
                                else
                                {
                                    sFileNameReport = sFolder + "bs" + _SoLanStr + "_" + sDataFile + "_Q0" + periodInfor.Quy + periodInfor.Nam + "_" + sVersionXML + ".xml";
                                }
                            }
                        }
                    }
                    else if (periodInfor.menuID == "71")// chi thi truong cua thu ho, TMDT
                    {
                        String _file = "";
                        // Menu 71 inserts ThuHo only when the year is 2021 or later and ThuHo is
                        // non-empty.
                        if (ConvertHelpers.ConvertToInt(periodInfor.Nam, 0) >= 2021 && !(periodInfor.ThuHo.Equals("")))
                        {
                            _file = sFolder + "bs" + periodInfor.SoLan + "_" + sDataFile + "_" + periodInfor.ThuHo + "_Q0" + periodInfor.Quy + periodInfor.Nam + "_" + sVersionXML + ".xml";
                        }
                        else
                        {
                            _file = sFolder + "bs" + periodInfor.SoLan + "_" + sDataFile + "_Q0" + periodInfor.Quy + periodInfor.Nam + "_" + sVersionXML + ".xml";
                        }
                        if (periodInfor.SoLan == "1")
                        {
                            if (File.Exists(_file) && isLoadSavedFile)
                            {//Nếu như đã tồn tại file bộ số 1 
                                sFileNameReport = _file;
                            }
                            else
                            {
                                if (ConvertHelpers.ConvertToInt(periodInfor.Nam, 0) >= 2021)
                                {
                                    sFileNameReport = sFolder + sDataFile + "_" + periodInfor.ThuHo + "_Q0" + periodInfor.Quy + periodInfor.Nam + "_" + sVersionXML + ".xml";
                                }
                                else
                                {
                                    sFileNameReport = sFolder + sDataFile + "_Q0" + periodInfor.Quy + periodInfor.Nam + "_" + sVersionXML + ".xml";
                    }
                }
            }
                        else
                        {
                            if (File.Exists(_file) && isLoadSavedFile)
                            {//Nếu như đã tồn tại file bộ số 1 
                                sFileNameReport = _file;
                            }
                            else
                            {
                                if (ConvertHelpers.ConvertToInt(periodInfor.Nam, 0) >= 2021)
                                {
                                    sFileNameReport = sFolder + "bs" + _SoLanStr + "_" + sDataFile + "_" + periodInfor.MaHSDuAnDT + "_Q0" + periodInfor.Quy + periodInfor.Nam + "_" + sVersionXML + ".xml";
                }
                else
                {
                                    sFileNameReport = sFolder + "bs" + _SoLanStr + "_" + sDataFile + "_Q0" + periodInfor.Quy + periodInfor.Nam + "_" + sVersionXML + ".xml";
                                }
                            }
                        }

                    }
                    else
                    {
                        // Every other quarterly menu without a month range is named by quarter and
                        // year only. For example, Quy "4", Nam "2022" and SoLan "1" give
                        // "bs1_X_Q042022_210.xml".
                        String _file = sFolder + "bs" + periodInfor.SoLan + "_" + sDataFile + "_Q0" + periodInfor.Quy + periodInfor.Nam + "_" + sVersionXML + ".xml";
                        if (periodInfor.SoLan == "1")
                        {
                            if (File.Exists(_file) && isLoadSavedFile)
                            {//Nếu như đã tồn tại file bộ số 1 
                                sFileNameReport = _file;
                            }
                            else
                            {
                                // This is the same name without the prefix, "X_Q042022_210.xml".
                                sFileNameReport = sFolder + sDataFile + "_Q0" + periodInfor.Quy + periodInfor.Nam + "_" + sVersionXML + ".xml";
                            }
                        }
                        else
                        {
                            if (File.Exists(_file) && isLoadSavedFile)
                            {//Nếu như đã tồn tại file bộ số 1 
                                sFileNameReport = _file;
                            }
                            else
                            {
                                // For SoLan "3" with a normal stem, this gives
                                // "bs2_X_Q042022_210.xml".
                                sFileNameReport = sFolder + "bs" + _SoLanStr + "_" + sDataFile + "_Q0" + periodInfor.Quy + periodInfor.Nam + "_" + sVersionXML + ".xml";
                            }
                        }
                    }
                }
                #endregion
                #region Zero HKD : Tax Period Information is YEAR
                else if (periodInfor.KieuKy == "Y")
                {
                    #region Toi Khai QTT HKD
                    // This check reads the global WinSettings.KieuKy, not the period object, so
                    // the same period can take this branch or another depending on which form is
                    // open.
                    if (WinSettings.KieuKy.Equals("12") || WinSettings.KieuKy.Equals("35"))
                    {
                        // The name carries Nam and then both month bounds without slashes. If
                        // TuThang were "01/2022" and DenThang "12/2022", this would give
                        // "bs1_X_2022_012022_122022_210.xml".
                        String _file = sFolder + "bs" + periodInfor.SoLan + "_" + sDataFile + "_" + periodInfor.Nam + "_" + periodInfor.TuThang.Replace("/", "") + "_" + periodInfor.DenThang.Replace("/", "") + "_" + sVersionXML + ".xml";
                        if (periodInfor.SoLan == "1")
                        {
                            if (File.Exists(_file) && isLoadSavedFile)
                            {
                                sFileNameReport = _file;
                            }
                            else
                            {
                                // New first-filing name with the same segments and no prefix.
                                sFileNameReport = sFolder + sDataFile + "_" + periodInfor.Nam + "_" + periodInfor.TuThang.Replace("/", "") + "_" + periodInfor.DenThang.Replace("/", "") + "_" + sVersionXML + ".xml";
                            }
                        }
                        else
                        {
                            if (File.Exists(_file) && isLoadSavedFile)
                            {
                                sFileNameReport = _file;
                            }
                            else
                            {
                                // Later-filing fallback with the derived number in the prefix.
                                sFileNameReport = sFolder + "bs" + _SoLanStr + "_" + sDataFile + "_" + periodInfor.Nam + "_" + periodInfor.TuThang.Replace("/", "") + "_" + periodInfor.DenThang.Replace("/", "") + "_" + sVersionXML + ".xml";
                            }
                        }
                    }
                    #endregion
                    #region Loại thẻ, khoán: sử dụng hình thức nộp
                    else if (periodInfor.menuID.Equals("93") || periodInfor.menuID.Equals("89") || periodInfor.menuID.Equals("44") || periodInfor.menuID.Equals("42"))
                    {
                        // The short sub-item code comes from the supplement list above, so among
                        // these menus only 42 and 44 can have it filled. Menus 93 and 89 always
                        // get an empty segment here, as in "bs1_X__2022_...".
                        String _file = sFolder + "bs" + periodInfor.SoLan + "_" + sDataFile + "_" + sTieuMuc1Char + "_" + periodInfor.Nam + "_" + periodInfor.TuThang.Replace("/", "") + "_" + periodInfor.DenThang.Replace("/", "") + "_" + sVersionXML + ".xml";
                        if (periodInfor.SoLan == "1")
                        {
                            if (File.Exists(_file) && isLoadSavedFile)
                            {//Nếu như đã tồn tại file bộ số 1
                                sFileNameReport = _file;
                            }
                            else
                            {
                                // New first-filing name with the sub-item segment, as in
                                // "X_CD_2022_..." for value "3".
                                sFileNameReport = sFolder + sDataFile + "_" + sTieuMuc1Char + "_" + periodInfor.Nam + "_" + periodInfor.TuThang.Replace("/", "") + "_" + periodInfor.DenThang.Replace("/", "") + "_" + sVersionXML + ".xml";
                            }
                        }
                        else
                        {
                            if (File.Exists(_file) && isLoadSavedFile)
                            {//Nếu như đã tồn tại file bộ số 1
                                sFileNameReport = _file;
                            }
                            else
                            {
                                // Later-filing fallback with the derived number in the prefix.
                                sFileNameReport = sFolder + "bs" + _SoLanStr + "_" + sDataFile + "_" + sTieuMuc1Char + "_" + periodInfor.Nam + "_" + periodInfor.TuThang.Replace("/", "") + "_" + periodInfor.DenThang.Replace("/", "") + "_" + sVersionXML + ".xml";
                            }
                        }
                    }
                    #endregion
                    #region
                    else if (periodInfor.menuID.Equals("63"))
                    {
                        // Menu 63 builds one name that includes the probe prefix, and removes that
                        // prefix afterwards if the file will not be loaded.
                        sFileNameReport = sFolder + "bs" + periodInfor.SoLan + "_" + sDataFile + "_" + periodInfor.Nam;
                        //1.3.8: them cờ ngày thành lập
                        bool _coSoMoiThanhLap = false;
                        String _ngayThanhLap = "";
                        // When dicVar has any entries, both "CoSoMoiThanhLap" and "NgayThanhLap"
                        // are read. The flag adds "_CSM_" plus the date without slashes, so if the
                        // date were "15/03/2022" the segment would be "_CSM_15032022".
                        if (periodInfor.dicVar.Count > 0)
                        {
                            _coSoMoiThanhLap = Convert.ToBoolean(periodInfor.dicVar["CoSoMoiThanhLap"]);
                            _ngayThanhLap = (string)periodInfor.dicVar["NgayThanhLap"];
                            if (_coSoMoiThanhLap)
                                sFileNameReport += "_CSM_" + _ngayThanhLap.Replace("/","");
                        }
                        sFileNameReport += "_" + sVersionXML + ".xml";
                        // If the file is absent or saved data should not be loaded, String.Replace
                        // removes every occurrence of "bs" + SoLan + "_" in the path, including
                        // one inside sFolder. The new name therefore has no prefix for any SoLan,
                        // not the derived-number prefix that other branches use.
                        if (!File.Exists(sFileNameReport) || !isLoadSavedFile)
                        {
                            sFileNameReport = sFileNameReport.Replace("bs" + periodInfor.SoLan + "_", "");
                        }

                    }
                    #endregion
                    else if (periodInfor.menuID.Equals("95"))
                    {
                    }
                    else
                    {
                        // For the remaining yearly menus the default probe is named by year only.
                        // Menus 03 and 83 add the day range after the year.
                        String _file = sFolder + "bs" + periodInfor.SoLan + "_" + sDataFile + "_" + periodInfor.Nam + "_" + sVersionXML + ".xml";
                        if (periodInfor.menuID.Equals("03") || periodInfor.menuID.Equals("83"))
                        {
                            _file = sFolder + "bs" + periodInfor.SoLan + "_" + sDataFile + "_" + periodInfor.Nam + "_" + periodInfor.TuNgay.Replace("/", "") + "_" + periodInfor.DenNgay.Replace("/", "") + "_" + sVersionXML + ".xml";
                        }
                        // First filing: reuse the probed file when allowed, otherwise choose the
                        // new layout below.
                        if (periodInfor.SoLan == "1")
                        {
                            if (File.Exists(_file) && isLoadSavedFile)
                            {//Nếu như đã tồn tại file bộ số 1
                                sFileNameReport = _file;
                            }
                            else
                            {
                                // This is a substring test on a comma-separated string, so any
                                // MenuID that appears anywhere in the text counts, such as "01"
                                // but also "1" or "0,". It reads the global WinSettings.MenuID,
                                // while the inner tests read periodInfor.menuID.
                                if (!"30,01,94,79,96,97,03,73,55".Contains(WinSettings.MenuID))
                                {
                                    if (periodInfor.menuID.Equals("03") || periodInfor.menuID.Equals("83"))
                                    {
                                        // Example: Nam "2022", TuNgay "01/01/2022", DenNgay
                                        // "31/12/2022" give "X_2022_01012022_31122022_210.xml".
                                        sFileNameReport = sFolder + sDataFile + "_" + periodInfor.Nam + "_" + periodInfor.TuNgay.Replace("/", "") + "_" + periodInfor.DenNgay.Replace("/", "") + "_" + sVersionXML + ".xml";
                                    }
                                    else if (!"30,01,94,79,96,97,03,73,55".Contains(WinSettings.MenuID))
                                    {
                                        // This repeats the outer condition, so it always holds
                                        // here. Every menu other than 03 and 83 gets the year-only
                                        // name "X_2022_210.xml".
                                        sFileNameReport = sFolder + sDataFile + "_" + periodInfor.Nam + "_" + sVersionXML + ".xml";
                                    }
                                }
                                else
                                {
                                    // When the global MenuID is in the list, menu 55 keeps the
                                    // year-only name and every other menu gets the day range.
                                    if (periodInfor.menuID.Equals("55"))
                                    {
                                        sFileNameReport = sFolder + sDataFile + "_" + periodInfor.Nam + "_" + sVersionXML + ".xml";
                                    }
                                    else
                                    {
                                        sFileNameReport = sFolder + sDataFile + "_" + periodInfor.Nam + "_" + periodInfor.TuNgay.Replace("/", "") + "_" + periodInfor.DenNgay.Replace("/", "") + "_" + sVersionXML + ".xml";
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Later filing: reuse the probed file with the raw SoLan when allowed.
                            if (File.Exists(_file) && isLoadSavedFile)
                            {//Nếu như đã tồn tại file bộ số 1
                                sFileNameReport = _file;
                            }
                            else
                            {
                                // The same global substring test as for first filings decides
                                // between the two fallback layouts.
                                if (!"30,01,94,79,96,97,03,73,55".Contains(WinSettings.MenuID))
                                {
                                    if (periodInfor.menuID.Equals("83"))
                                    {
                                        // Menu 83 keeps the day range and takes the derived-number
                                        // prefix, as in "bs1_X_2022_01012022_31122022_210.xml" for
                                        // SoLan "2".
                                        sFileNameReport = sFolder + "bs" + _SoLanStr + "_" + sDataFile + "_" + periodInfor.Nam + "_" + periodInfor.TuNgay.Replace("/", "") + "_" + periodInfor.DenNgay.Replace("/", "") + "_" + sVersionXML + ".xml";
                                    }
                                    else if (periodInfor.menuID.Equals("03") || periodInfor.menuID.Equals("83"))
                                    {
                                        sFileNameReport = sFolder + sDataFile + "_" + periodInfor.Nam + "_" + periodInfor.TuNgay.Replace("/", "") + "_" + periodInfor.DenNgay.Replace("/", "") + "_" + sVersionXML + ".xml";
                                    }
                                    else
                                    {
                                        // Other menus get the year-only fallback with the derived
                                        // number, such as "bs1_X_2022_210.xml".
                                        sFileNameReport = sFolder + "bs" + _SoLanStr + "_" + sDataFile + "_" + periodInfor.Nam + "_" + sVersionXML + ".xml";
                                    }
                                }
                                else
                                {
                                    if (periodInfor.menuID.Equals("55"))
                                    {
                                        // Menu 55 keeps its year-only layout for later filings as
                                        // well.
                                        sFileNameReport = sFolder + "bs" + _SoLanStr + "_" + sDataFile + "_" + periodInfor.Nam + "_" + sVersionXML + ".xml";
                                    }
                                    else
                                    {
                                        // The remaining menus in the global list get the day range
                                        // along with the derived-number prefix.
                                        sFileNameReport = sFolder + "bs" + _SoLanStr + "_" + sDataFile + "_" + periodInfor.Nam + "_" + periodInfor.TuNgay.Replace("/", "") + "_" + periodInfor.DenNgay.Replace("/", "") + "_" + sVersionXML + ".xml";
                                    }
                                }
                            }
                        }
                    }
                }
                #endregion
                #region Zero HKD : Tax Period Information is Date
                else if (periodInfor.KieuKy == "D")
                {
                    // Daily period: names carry Ngay, Thang and Nam run together, so 15, 03, 2023
                    // give "15032023".
                    if (periodInfor.menuID.Equals("G4"))
                    {
                        // Menu G4 probes "bs_" with no filing number, so the probe is the same for
                        // every SoLan.
                        string _file = sFolder + "bs_" + sDataFile + "_" + periodInfor.Ngay + periodInfor.Thang + periodInfor.Nam + "_" + sVersionXML + ".xml";
                        if (File.Exists(_file) && isLoadSavedFile)
                        {//Nếu như đã tồn tại file bộ số 1
                            sFileNameReport = _file;
                        }
                        else
                        {
                            //Tìm file với tên : bs_"mssthue"_**_01012015_*.*.*.xml
                            bool _isHasFileBS = true;
                            // The search runs in HTKKConfig.DATAFILES plus the taxpayer's mst
                            // subfolder, not in sFolder, and matches are returned as full paths.
                            // If that folder does not exist, GetFiles throws and the catch below
                            // logs and rethrows the error.
                            DirectoryInfo dicInfo = new DirectoryInfo(HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst);
                            // Finding any "bs_" file for this stem clears the flag and ends the
                            // loop right away. So a true flag means that no such file exists.
                            foreach (FileInfo fInfo in dicInfo.GetFiles("bs_" + sDataFile + "*.xml"))
                            {
                                _isHasFileBS = false;
                                break;
                            }
                            // With no "bs_" files, each plain file matching the stem overwrites
                            // the result, so the last one listed wins. The order of
                            // Directory.GetFiles is not guaranteed. If there is no match at all,
                            // the result stays empty.
                            if (_isHasFileBS)
                            {
                                //Tìm file với tên : mssthue_**_01012015_*.*.*.xml
                                foreach (FileInfo fInfo in dicInfo.GetFiles(sDataFile + "*.xml"))
                                {
                                    sFileNameReport = fInfo.FullName;
                                }
                            }
                            else
                            {
                                string _lastFile = "";
                                // The period date is written as year, month and day to match the
                                // reordered file dates. Nam "2011", Thang "03" and Ngay "01" give
                                // "20110301".
                                string maxF5 = periodInfor.Nam + periodInfor.Thang + periodInfor.Ngay;
                                // Holds the best date found so far. Starting at 0 lets the first
                                // earlier-dated file win.
                                double _temp_file_02 = 0;
                                //lọc theo 8 ký tự cuối (ex: 25022011): lấy tờ khai tới 1 số ký tự F5 gần nhất
                                foreach (FileInfo fInfo in dicInfo.GetFiles("bs_" + sDataFile + "*.xml"))
                                {
                                    string _file0 = fInfo.Name;
                                    string _file02 = "";
                                    // Only names that split on "_" into exactly six parts, with an
                                    // eight-character fifth part, are read as dated. For other
                                    // names the date string stays empty.
                                    string[] _arr_file0 = _file0.Split('_');
                                    if ((_arr_file0.Length == 6) && (_arr_file0[4].Length == 8))
                                    {
                                        // The fifth part is read as day, month, year and
                                        // rearranged to year, month, day, so "25022011" becomes
                                        // "20110225" and compares numerically in date order.
                                        _file02 = _arr_file0[4].Substring(4, 4) + _arr_file0[4].Substring(2, 2) + _arr_file0[4].Substring(0, 2);
                                    }
                                    // Only files dated strictly before the period count, so a file
                                    // with the same date is skipped. Among them, the latest is
                                    // kept: with the period at 20110301, a file dated 20110225
                                    // beats one dated 20110110.
                                    if (ConvertHelpers.ConvertToDouble(maxF5) > ConvertHelpers.ConvertToDouble(_file02))
                                    {
                                        if (_temp_file_02 < ConvertHelpers.ConvertToDouble(_file02))
                                        {
                                            _temp_file_02 = ConvertHelpers.ConvertToDouble(_file02);
                                            sFileNameReport = fInfo.FullName;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else if (!HTKKFormater.isNullString(periodInfor.LanXuatBan) && !HTKKFormater.isNullString(periodInfor.TieuMucHachToanVal) && !HTKKFormater.isNullString(sTieuMuc1Char))
                    {
                        // This branch is taken only when the print run (LanXuatBan),
                        // TieuMucHachToanVal and the short code are all present. The short code is
                        // set only for listed supplement menus with value 1, 2 or 3. Example:
                        // LanXuatBan "2", value "3", date 15/03/2023 give
                        // "bs1_X_CD_L2_15032023_210.xml".
                        string _file = sFolder + "bs" + periodInfor.SoLan + "_" + sDataFile + "_" + sTieuMuc1Char + "_L" + periodInfor.LanXuatBan + "_" + periodInfor.Ngay + periodInfor.Thang + periodInfor.Nam + "_" + sVersionXML + ".xml";

                        if (periodInfor.SoLan == "1")
                        {
                            if (File.Exists(_file) && isLoadSavedFile)
                            {//Nếu như đã tồn tại file bộ số 1
                                sFileNameReport = _file;
                            }
                            else
                            {
                                // New first-filing name with the same segments and no prefix.
                                sFileNameReport = sFolder + sDataFile + "_" + sTieuMuc1Char + "_L" + periodInfor.LanXuatBan + "_" + periodInfor.Ngay + periodInfor.Thang + periodInfor.Nam + "_" + sVersionXML + ".xml";
                            }
                        }
                        else
                        {
                            if (File.Exists(_file) && isLoadSavedFile)
                            {//Nếu như đã tồn tại file bộ số 1
                                sFileNameReport = _file;
                            }
                            else
                            {
                                // Later-filing fallback with the derived number, as in
                                // "bs1_X_CD_L2_15032023_210.xml" for SoLan "2".
                                sFileNameReport = sFolder + "bs" + _SoLanStr + "_" + sDataFile + "_" + sTieuMuc1Char + "_L" + periodInfor.LanXuatBan + "_" + periodInfor.Ngay + periodInfor.Thang + periodInfor.Nam + "_" + sVersionXML + ".xml";
                            }
                        }

                    }
                    else if (HTKKFormater.isNullString(periodInfor.LanXuatBan) && !HTKKFormater.isNullString(periodInfor.TieuMucHachToanVal) && !HTKKFormater.isNullString(sTieuMuc1Char))
                    {
                        // Same as above but with no print-run segment, as in
                        // "bs1_X_CD_15032023_210.xml".
                        string _file = sFolder + "bs" + periodInfor.SoLan + "_" + sDataFile + "_" + sTieuMuc1Char + "_" + periodInfor.Ngay + periodInfor.Thang + periodInfor.Nam + "_" + sVersionXML + ".xml";

                        if (periodInfor.SoLan == "1")
                        {
                            if (File.Exists(_file) && isLoadSavedFile)
                            {//Nếu như đã tồn tại file bộ số 1
                                sFileNameReport = _file;
                            }
                            else
                            {
                                // New first-filing name without a prefix.
                                sFileNameReport = sFolder + sDataFile + "_" + sTieuMuc1Char + "_" + periodInfor.Ngay + periodInfor.Thang + periodInfor.Nam + "_" + sVersionXML + ".xml";
                            }
                        }
                        else
                        {
                            if (File.Exists(_file) && isLoadSavedFile)
                            {//Nếu như đã tồn tại file bộ số 1
                                sFileNameReport = _file;
                            }
                            else
                            {
                                // Later-filing fallback with the derived number in the prefix.
                                sFileNameReport = sFolder + "bs" + _SoLanStr + "_" + sDataFile + "_" + sTieuMuc1Char + "_" + periodInfor.Ngay + periodInfor.Thang + periodInfor.Nam + "_" + sVersionXML + ".xml";
                            }
                        }
                    }
                    else
                    {
                        // Generic daily layout, such as "bs1_X_15032023_210.xml".
                        String _file = sFolder + "bs" + periodInfor.SoLan + "_" + sDataFile + "_" + periodInfor.Ngay + periodInfor.Thang + periodInfor.Nam + "_" + sVersionXML + ".xml";
                        if (periodInfor.menuID.Equals("47"))
                        {
                            // Menu 47 adds "CTDC" or "LNDC" after the date, depending on the CTDC
                            // flag, so the two variants on the same day keep separate files.
                            _file = sFolder + "bs" + periodInfor.SoLan + "_" + sDataFile + "_" + periodInfor.Ngay + periodInfor.Thang + periodInfor.Nam + "_" + (periodInfor.CTDC ? "CTDC" : "LNDC") + "_" + sVersionXML + ".xml";
                        }
                        if (periodInfor.SoLan == "1")
                        {
                            if (File.Exists(_file) && isLoadSavedFile)
                            {//Nếu như đã tồn tại file bộ số 1
                                sFileNameReport = _file;
                            }
                            else
                            {
                                if (periodInfor.menuID.Equals("47"))
                                {
                                    sFileNameReport = sFolder + sDataFile + "_" + periodInfor.Ngay + periodInfor.Thang + periodInfor.Nam + "_" + (periodInfor.CTDC ? "CTDC" : "LNDC") + "_" + sVersionXML + ".xml";
                                }
                                else if (periodInfor.menuID.Equals("71"))
                                {
                                    // Menu 71 puts ThuHo into the new daily name when the year is
                                    // 2021 or later and ThuHo is non-empty, but the probe above
                                    // never includes it.
                                    if (ConvertHelpers.ConvertToInt(periodInfor.Nam, 0) >= 2021 && !(periodInfor.ThuHo.Equals("")))
                                    {
                                        sFileNameReport = sFolder + sDataFile + "_" + periodInfor.ThuHo + "_" + periodInfor.Ngay + periodInfor.Thang + periodInfor.Nam + "_" + sVersionXML + ".xml";
                                    }
                                    else
                                    {
                                        sFileNameReport = sFolder + sDataFile + "_" + periodInfor.Ngay + periodInfor.Thang + periodInfor.Nam + "_" + sVersionXML + ".xml";
                                    }

                                }
                                else
                                {
                                    // Plain unprefixed daily name for every other menu.
                                    sFileNameReport = sFolder + sDataFile + "_" + periodInfor.Ngay + periodInfor.Thang + periodInfor.Nam + "_" + sVersionXML + ".xml";
                                }
                            }
                        }
                        else
                        {
                            if (File.Exists(_file) && isLoadSavedFile)
                            {//Nếu như đã tồn tại file bộ số 1
                                sFileNameReport = _file;
                            }
                            else
                            {
                                if (periodInfor.menuID.Equals("47"))
                                {
                                    // Later-filing fallback for menu 47, keeping the CTDC/LNDC
                                    // suffix.
                                    sFileNameReport = sFolder + "bs" + _SoLanStr + "_" + sDataFile + "_" + periodInfor.Ngay + periodInfor.Thang + periodInfor.Nam + "_" + (periodInfor.CTDC ? "CTDC" : "LNDC") + "_" + sVersionXML + ".xml";
                                }
                               else if (periodInfor.menuID.Equals("71"))
                                {
                                    if (ConvertHelpers.ConvertToInt(periodInfor.Nam, 0) >= 2021 && !(periodInfor.ThuHo.Equals("")))
                                    {
                                        // Later-filing fallback for menu 71 with ThuHo after the
                                        // stem.
                                        sFileNameReport = sFolder + "bs" + _SoLanStr + "_" + sDataFile + "_" + periodInfor.ThuHo + "_" + periodInfor.Ngay + periodInfor.Thang + periodInfor.Nam + "_" + sVersionXML + ".xml";
                                    }
                                    else
                                    {
                                        sFileNameReport = sFolder + "bs" + _SoLanStr + "_" + sDataFile + "_" + periodInfor.Ngay + periodInfor.Thang + periodInfor.Nam + "_" + sVersionXML + ".xml";
                                    }
                                  
                                }
                                else
                                {
                                    // Plain later-filing daily name with the derived number in the
                                    // prefix.
                                    sFileNameReport = sFolder + "bs" + _SoLanStr + "_" + sDataFile + "_" + periodInfor.Ngay + periodInfor.Thang + periodInfor.Nam + "_" + sVersionXML + ".xml";
                                }
                            }
                        }
                    }
                }
                else if (periodInfor.KieuKy == "D_D")
                {
                    // A period given as a day range is named by both dates without slashes, as in
                    // "bs1_X_01012023_31032023_210.xml".
                    String _file = sFolder + "bs" + periodInfor.SoLan + "_" + sDataFile + "_" + periodInfor.TuNgay.Replace("/", "") + "_" + periodInfor.DenNgay.Replace("/", "") + "_" + sVersionXML + ".xml";
                    if (periodInfor.SoLan == "1")
                    {
                        if (File.Exists(_file) && isLoadSavedFile)
                        {//Nếu như đã tồn tại file bộ số 1
                            sFileNameReport = _file;
                        }
                        else
                        {
                            // New first-filing name without a prefix.
                            sFileNameReport = sFolder + sDataFile + "_" + periodInfor.TuNgay.Replace("/", "") + "_" + periodInfor.DenNgay.Replace("/", "") + "_" + sVersionXML + ".xml";
                        }
                    }
                    else
                    {
                        if (File.Exists(_file) && isLoadSavedFile)
                        {//Nếu như đã tồn tại file bộ số 1
                            sFileNameReport = _file;
                        }
                        else
                        {
                            // Later-filing fallback with the derived number in the prefix.
                            sFileNameReport = sFolder + "bs" + _SoLanStr + "_" + sDataFile + "_" + periodInfor.TuNgay.Replace("/", "") + "_" + periodInfor.DenNgay.Replace("/", "") + "_" + sVersionXML + ".xml";
                        }
                    }
                }
                #endregion
                else
                {
                    // For any other period kind, the prefix is followed directly by the stem with
                    // no underscore, version or ".xml". For SoLan "2" with stem "X", the result is
                    // sFolder + "bs1X".
                    sFileNameReport = sFolder + "bs" + _SoLanStr + "_" + sDataFile;
                }
                // Each branch above has assigned the name at most once, except where a probe is
                // replaced by its fallback. Whatever value is held now is returned unchanged.
                return sFileNameReport;
            }
            catch (Exception ex)
            {
                // The failure is logged under this method's name and then rethrown, so callers
                // still see the exception.
                HTKKFile.Log(System.Reflection.MethodInfo.GetCurrentMethod().Name, ex);
                throw ex;
            }
        }
        #endregion
    }
}
