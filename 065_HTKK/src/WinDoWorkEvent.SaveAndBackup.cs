/*
 * Handles several spreadsheet-form tasks that share WinSettings and HTKKConfig.DATAFILES. It fills
 * a cell's display value from lookup tables keyed by a control-type code, and derives a parent
 * value from a child cell. It zips the data folder for backup and restores it after checking every
 * archive path. It converts boolean and date values held in XML nodes. It writes a sheet's cells
 * into its section XML template and saves the result under the taxpayer's folder, and it builds a
 * tagged barcode string from the same template walk. The save and barcode paths both pick a
 * versioned template file, walk its Section nodes, and treat static and dynamic sections
 * differently.
 */
using System;
using System.Windows.Forms;
using TAX.HTKK.Utilities.Core;
using Ionic.Zip;
using FarPoint.Win.Spread;
using TAX.HTKK.Business;
using TAX.HTKK.Utilities.Entity;
using System.Collections.Generic;
using System.Xml;
using System.Reflection;
using System.Linq;
using TAX.HTKK.Utilities.Control;
using System.Xml.Linq;
using System.Text;

namespace HTKK
{
    public partial class WinDoWorkEvent
    {
       
        /// <summary>
        /// Lại những giá trị đặc biệt sẽ được cập nhật
        /// Hàm chỉ dùng trong WinSheet
        /// </summary>
        public static void GetValueFromSelectedCell(HTKKCMCRowValue tableCellRowValue, string strControltype, int idxValue, int idxSelectedValue)
        {
            // Any exception is logged with the method name and then thrown again, so the caller
            // still sees the failure.
            try
            {
                // Each branch reads a key from the idxSelectedValue slot and writes the looked-up
                // text into the idxValue slot. A code not listed, or the empty "29" and "11"
                // branches, leaves the row unchanged.
                if (strControltype == "8") // cq thu cấp cục là đvt
                {
                    // The second argument is true only when the form's folder name is "header",
                    // ignoring case.
                    string strTenCQT = HTKKWinDictionaryDiaDanh.GetTenCoQuanThueCapCuc(tableCellRowValue.RowValue[idxSelectedValue], WinSettings.ToKhaiInfo.FolderName.ToLower() == "header");
                    // An empty name keeps the existing value instead of blanking the cell.
                    if (!strTenCQT.IsNulOrEmpty())
                        tableCellRowValue.RowValue[idxValue] = strTenCQT;
                }
                else if (strControltype == "9")
                {
                    // Unlike the branch above, the result is written without an empty check.
                    tableCellRowValue.RowValue[idxValue] = HTKKWinDictionaryDiaDanh.GetTenCoQuanThueQuanLy(tableCellRowValue.RowValue[idxSelectedValue]);
                }
                else if (strControltype == "29") { }
                else if (strControltype == "35")
                {
                    // The ContainsKey test means a key missing from the catalogue leaves the
                    // target untouched; the loop then finds the one entry with that key. A null
                    // selected value makes ContainsKey throw, and the catch below logs and
                    // rethrows.
                    Dictionary<string, string> dmBVMT = WinSpreadProcess.GetDanhMuc("GetDMThueBVMT");
                    if (dmBVMT.ContainsKey(tableCellRowValue.RowValue[idxSelectedValue]))
                    {
                        foreach (KeyValuePair<string, string> kv in dmBVMT)
                        {
                            if (kv.Key.Equals(tableCellRowValue.RowValue[idxSelectedValue]))
                            {
                                tableCellRowValue.RowValue[idxValue] = kv.Value;
                                break;
                            }
                        }
                    }
                }
                else if (strControltype == "11") { }
                else if (strControltype == "28") 
                {
                    // A null or empty catalogue is skipped, and the null/empty key check keeps the
                    // indexer below from throwing.
                    Dictionary<string, string> dicGhiChu = WinSpreadProcess.DMGhiChuTemRuou();
                    if (dicGhiChu != null && dicGhiChu.Keys.Count > 0)
                    {
                        string keyGhiChu = tableCellRowValue.RowValue[idxSelectedValue];
                        if (!string.IsNullOrEmpty(keyGhiChu) && dicGhiChu.ContainsKey(keyGhiChu))
                        {
                            tableCellRowValue.RowValue[idxValue] = dicGhiChu[keyGhiChu];
                        }
                    }
                }
                else if (strControltype == "22")
                {
                    // Linear scan of the catalogue. The first entry whose key equals the selected
                    // value wins; with no match the target keeps its old value. The branches below
                    // repeat this pattern, each with its own catalogue.
                    foreach (KeyValuePair<string, string> kv in WinSpreadProcess.DMPhiLephi())
                    {
                        if (kv.Key == tableCellRowValue.RowValue[idxSelectedValue])
                        {
                            tableCellRowValue.RowValue[idxValue] = kv.Value;
                            break;
                        }
                    }
                }
                else if (strControltype == "43")
                {
                    // Same key-to-value scan as above, using the "GetDMLoaiThongTinThayDoi"
                    // catalogue.
                    foreach (KeyValuePair<string, string> kv in WinSpreadProcess.GetDanhMuc("GetDMLoaiThongTinThayDoi"))
                    {
                        if (kv.Key == tableCellRowValue.RowValue[idxSelectedValue])
                        {
                            tableCellRowValue.RowValue[idxValue] = kv.Value;
                            break;
                        }
                    }
                }
                else if (strControltype == "58")
                {
                    // Same scan with the "GetDMLoaiThongTinThayDoiBLP" catalogue.
                    foreach (KeyValuePair<string, string> kv in WinSpreadProcess.GetDanhMuc("GetDMLoaiThongTinThayDoiBLP"))
                    {
                        if (kv.Key == tableCellRowValue.RowValue[idxSelectedValue])
                        {
                            tableCellRowValue.RowValue[idxValue] = kv.Value;
                            break;
                        }
                    }
                }
                else if (strControltype == "20")
                {
                    // Same scan with the "GetDMKhoangSan" catalogue.
                    foreach (KeyValuePair<string, string> kv in WinSpreadProcess.GetDanhMuc("GetDMKhoangSan"))
                    {
                        if (kv.Key == tableCellRowValue.RowValue[idxSelectedValue])
                        {
                            tableCellRowValue.RowValue[idxValue] = kv.Value;
                            break;
                        }
                    }
                }

                else if (strControltype == "62")
                {
                    // Same scan with the "GetDMKSBVMT" catalogue.
                    foreach (KeyValuePair<string, string> kv in WinSpreadProcess.GetDanhMuc("GetDMKSBVMT"))
                    {
                        if (kv.Key == tableCellRowValue.RowValue[idxSelectedValue])
                        {
                            tableCellRowValue.RowValue[idxValue] = kv.Value;
                            break;
                        }
                    }
                }
                else if (strControltype == "53")
                {
                    // Same scan, but the catalogue comes from its own loader rather than
                    // GetDanhMuc.
                    foreach (KeyValuePair<string, string> kv in WinSpreadProcess.GetDMYKienKiemToan())
                    {
                        if (kv.Key == tableCellRowValue.RowValue[idxSelectedValue])
                        {
                            tableCellRowValue.RowValue[idxValue] = kv.Value;
                            break;
                        }
                    }
                }
                else if (strControltype == "51")
                {
                    // Same scan over a dictionary held on HTKKWinDictionaryDiaDanh instead of a
                    // loaded catalogue.
                    foreach (KeyValuePair<string, string> kv in HTKKWinDictionaryDiaDanh.KyPhatSinhHoanThue)
                    {
                        if (kv.Key == tableCellRowValue.RowValue[idxSelectedValue])
                        {
                            tableCellRowValue.RowValue[idxValue] = kv.Value;
                            break;
                        }
                    }
                }
                else if (strControltype == "39")
                {
                    // Same scan with the "GetDMThueTieuThuDB" catalogue.
                    foreach (KeyValuePair<string, string> kv in WinSpreadProcess.GetDanhMuc("GetDMThueTieuThuDB"))
                    {
                        if (kv.Key == tableCellRowValue.RowValue[idxSelectedValue])
                        {
                            tableCellRowValue.RowValue[idxValue] = kv.Value;
                            break;
                        }
                    }
                }
                else if (strControltype == "42")
                {
                    // Same scan with the "GetDichVuThueTieuThuDB" catalogue.
                    foreach (KeyValuePair<string, string> kv in WinSpreadProcess.GetDanhMuc("GetDichVuThueTieuThuDB"))
                    {
                        if (kv.Key == tableCellRowValue.RowValue[idxSelectedValue])
                        {
                            tableCellRowValue.RowValue[idxValue] = kv.Value;
                            break;
                        }
                    }
                }
                else if (strControltype == "36")
                {
                    // Guarded exactly like the "35" branch: a missing key leaves the target
                    // unchanged.
                    Dictionary<string, string> dmThan = WinSpreadProcess.GetDanhMuc("GetDMThan");
                    if (dmThan.ContainsKey(tableCellRowValue.RowValue[idxSelectedValue]))
                    {
                        foreach (KeyValuePair<string, string> kv in dmThan)
                        {
                            if (kv.Key.Equals(tableCellRowValue.RowValue[idxSelectedValue]))
                            {
                                tableCellRowValue.RowValue[idxValue] = kv.Value;
                                break;
                            }
                        }
                    }
                }
                else if (strControltype == "3")
                {
                    // Types "3", "4" and "5" go the other way: the selected cell holds the
                    // dictionary value and the target receives its key. For example, with an entry
                    // {"01": "X"} and a selected value "X", the target becomes "01".
                    Dictionary<string, string> dic = HTKKWinDictionaryDiaDanh.QuanHe;
                    // ContainsValue is a linear search and accepts null, so a null selected value
                    // simply skips the branch.
                    if (dic.ContainsValue(tableCellRowValue.RowValue[idxSelectedValue]))
                    {
                        foreach (KeyValuePair<string, string> kv in dic)
                        {
                            if (kv.Value.Equals(tableCellRowValue.RowValue[idxSelectedValue]))
                            {
                                tableCellRowValue.RowValue[idxValue] = kv.Key;
                                break;
                            }
                        }
                    }
                }
                else if (strControltype == "4")
                {
                    Dictionary<string, string> dic = HTKKWinDictionaryDiaDanh.QuocTich;
                    if (dic.ContainsValue(tableCellRowValue.RowValue[idxSelectedValue]))
                    {
                        foreach (KeyValuePair<string, string> kv in dic)
                        {
                            if (kv.Value.Equals(tableCellRowValue.RowValue[idxSelectedValue]))
                            {
                                tableCellRowValue.RowValue[idxValue] = kv.Key;
                                break;
                            }
                        }
                    }
                }
                else if (strControltype == "5")
                {
                    Dictionary<string, string> dic = HTKKWinDictionaryDiaDanh.dicTinhTP;
                    if (dic.ContainsValue(tableCellRowValue.RowValue[idxSelectedValue]))
                    {
                        foreach (KeyValuePair<string, string> kv in dic)
                        {
                            if (kv.Value.Equals(tableCellRowValue.RowValue[idxSelectedValue]))
                            {
                                tableCellRowValue.RowValue[idxValue] = kv.Key;
                                break;
                            }
                        }
                    }
                }
                else if (strControltype == "6")
                {
                    // Types "6" and "7" go back to the key-to-value direction, with the same
                    // guarded lookup as the catalogue branches.
                    Dictionary<string, string> dic = HTKKWinDictionaryDiaDanh.dicQuanHuyen;
                    if (dic.ContainsKey(tableCellRowValue.RowValue[idxSelectedValue]))
                    {
                        foreach (KeyValuePair<string, string> kv in dic)
                        {
                            if (kv.Key.Equals(tableCellRowValue.RowValue[idxSelectedValue]))
                            {
                                tableCellRowValue.RowValue[idxValue] = kv.Value;
                                break;
                            }
                        }
                    }
                }
                else if (strControltype == "7")
                {
                    Dictionary<string, string> dic = HTKKWinDictionaryDiaDanh.dicPhuongXa;
                    if (dic.ContainsKey(tableCellRowValue.RowValue[idxSelectedValue]))
                    {
                        foreach (KeyValuePair<string, string> kv in dic)
                        {
                            if (kv.Key.Equals(tableCellRowValue.RowValue[idxSelectedValue]))
                            {
                                tableCellRowValue.RowValue[idxValue] = kv.Value;
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Logs, then rethrows to the caller.
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
                throw ex;
            }
        }

        /// <summary>
        /// Từ place holder child sẽ suy ra Place holder parrent khi người dùng thay đổi
        /// Hàm dùng cho nhiều loại cell khác nhau bao gồm static và table
        /// </summary>
        /// <param name="tableCellRowValue"></param>
        /// <param name="strControltype"></param>
        /// <param name="idxCell"></param>
        /// <param name="idxChildCell"></param>
        public static void GetValueFromChildCell(HTKKCMCRowValue tableCellRowValue, string strControltype, int idxCell, int idxChildCell)
        {
            // Failures are logged and rethrown, as in the method above.
            try
            {
                switch (strControltype)
                {
                    // Type "25" copies the child's value into the cell unchanged.
                    case "25":
                        tableCellRowValue.RowValue[idxCell] = tableCellRowValue.RowValue[idxChildCell];
                        break;
                    case "8":
                        // An empty child value leaves the cell as it is.
                        if (!tableCellRowValue.RowValue[idxChildCell].IsNulOrEmpty())
                        {
                            // Finds the single entry whose value equals the child value and takes
                            // its key. More than one match makes SingleOrDefault throw. No match
                            // gives a null key, so the length test below throws; both cases end in
                            // the catch, which logs and rethrows.
                            string strCQTQuanLy = HTKKWinDictionaryDiaDanh.CoQuanThueQuanLy.SingleOrDefault((o) => o.Value == tableCellRowValue.RowValue[idxChildCell]).Key;
                            // Only keys longer than three characters are used. The first three
                            // characters plus "00" form the parent code, e.g. "12345" becomes
                            // "12300", and its name is looked up with the same header flag as
                            // above.
                            if (strCQTQuanLy.Length > 3)
                                tableCellRowValue.RowValue[idxCell] = HTKKWinDictionaryDiaDanh.GetTenCoQuanThueCapCuc(strCQTQuanLy.Substring(0, 3) + "00", WinSettings.ToKhaiInfo.FolderName.ToLower() == "header");
                        }
                        break;
                    
                }

            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
                throw ex;
            }
        }

        /// <summary>
        /// Works like the row overload's type "8" case, but takes the child value directly and
        /// writes the result into cellinfo.Value.
        /// </summary>
        public static void GetValueFromChildCell(HTKKCMCCellInfo cellinfo, string strControltype, string childValue)
        {
            try
            {
                switch (strControltype)
                { 

                    case "8":
                        // A child value shorter than three characters becomes empty, which
                        // normally finds no entry. Otherwise its first three characters plus "00"
                        // are used, e.g. "12345" becomes "12300".
                        childValue = childValue.Length<3?string.Empty:childValue.Substring(0, 3) + "00";

                        // This dictionary is searched by value and its key is the name.
                        // FirstOrDefault takes the first match, and no match yields a null name.
                        string strTenCQT = HTKKWinDictionaryDiaDanh.CoQuanThueCapCuc.FirstOrDefault((o) => o.Value == childValue).Key;
                        // Outside the "header" folder only the text after the first '-' is kept,
                        // trimmed, so "A - B" becomes "B". A name with no '-' makes the [1] index
                        // throw, which the catch logs and rethrows.
                        if (!string.IsNullOrEmpty(strTenCQT) && WinSettings.ToKhaiInfo.FolderName.ToLower() != "header")
                            strTenCQT = strTenCQT.Split('-')[1].Trim();
                        // A null name is written as is, so an unmatched code clears the cell.
                        cellinfo.Value = strTenCQT;
                        break;

                }

            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
                throw ex;
            }
        }

        /// <summary>
        /// Zips the whole HTKKConfig.DATAFILES folder into pathFile. The success dialog appears
        /// only after Save returns. Errors are logged and not rethrown, so on failure the caller
        /// gets no signal and no dialog is shown.
        /// </summary>
        public static void WinDoWorkBackup(string pathFile)
        {
            try
            {
                using (ZipFile zip = new ZipFile())
                {
                    // Progress text from the zip library goes to the console.
                    zip.StatusMessageTextWriter = System.Console.Out;
                    zip.AddDirectory(HTKKConfig.DATAFILES);
                    zip.Save(pathFile);
                    frmMessage frm = new frmMessage("0007", "3", "1", "Thông báo");
                    frm.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
            }
        }
        /// <summary>
        /// Restores the data folder from a zip archive. Every entry path is checked before anything
        /// is extracted, so one bad entry aborts the whole restore with no files written. Errors
        /// are logged and swallowed, as in the backup method.
        /// </summary>
        public static void WinDoWorkRestore(string pathFile)
        {
            try
            {
                using (ZipFile zip = Ionic.Zip.ZipFile.Read(pathFile))
                {
                    // The check needs an absolute base folder. An empty DATAFILES setting falls
                    // back to the current directory.
                    string baseDir = System.IO.Path.GetFullPath(string.IsNullOrEmpty(HTKKConfig.DATAFILES) ? "." : HTKKConfig.DATAFILES);
                    foreach (ZipEntry entry in zip)
                    {
                        // An entry that would land outside the base folder stops the restore by
                        // throwing, which the catch logs.
                        if (!IsInsideFolder(baseDir, entry.FileName))
                            throw new System.IO.InvalidDataException("Invalid entry path in archive: " + entry.FileName);
                    }
                    // Existing files are overwritten without prompting.
                    zip.ExtractAll(HTKKConfig.DATAFILES, ExtractExistingFileAction.OverwriteSilently);
                    frmMessage frm = new frmMessage("0008", "3", "1", "Thông báo");
                    frm.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
            }
        }
        /// <summary>
        /// Returns true when entryName, resolved against baseDir, stays inside it. The separator is
        /// added so a sibling folder sharing the prefix fails: with base "C:\Data", "C:\Data2\x"
        /// does not start with "C:\Data\". GetFullPath collapses "..", so "..\x.txt" resolves to
        /// "C:\x.txt" and is rejected. A rooted entry name replaces the root in Path.Combine and is
        /// then checked the same way. The comparison ignores case.
        /// </summary>
        private static bool IsInsideFolder(string baseDir, string entryName)
        {
            string root = baseDir.TrimEnd('\\', '/') + System.IO.Path.DirectorySeparatorChar;
            string target = System.IO.Path.GetFullPath(System.IO.Path.Combine(root, entryName));
            return target.StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }
        public static void ChangeValue(string value, string controlType)
         {
            try
            {
                if (controlType == "2")
                    if (value == "True")
                        value = "1";
                    else
                        value = "0";
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
            }
         }
        /// <summary>
        /// Turns stored XML values back into the form the sheet shows, changing the node in place.
        /// Errors are logged and not rethrown.
        /// </summary>
        public static void ReChangeValue(XmlNode xNode, string controlType)
        {
            try
            {
                if (controlType == "2")
                {
                    // For type "2", "1", "TRUE" or "X" in any case becomes "True"; everything
                    // else, including an empty node, becomes "False".
                    if (xNode.InnerXml == "1"||xNode.InnerXml.ToUpper()=="TRUE"||xNode.InnerXml.ToUpper()=="X")
                        xNode.InnerXml = "True";
                    else
                        xNode.InnerXml = "False";
                }
                else if (controlType == "14")
                {
                    DateTime date;
                    // For type "14", text in year-month-day form is rewritten as day/month/year.
                    // Text that does not parse exactly is left unchanged.
                    if (DateTime.TryParseExact(xNode.InnerXml, "yyyy-MM-dd", System.Globalization.CultureInfo.CurrentCulture, System.Globalization.DateTimeStyles.None, out date))
                    {
                        xNode.InnerXml = date.ToString("dd/MM/yyyy");
                    }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Loads the sheet's section template, copies cell values and cell positions from the sheet
        /// into it, and saves the result as the sheet's data file. Errors are logged and rethrown.
        /// </summary>
        public static void WinDoWorkSheetSave(SheetView sView, HTKKCMCSheetInfo sInfo)
        {
            try
            {
                string path = "";
                // Menu "100_1" uses the template name without a version suffix.
                if (WinSettings.ToKhaiInfo.MenuID.Equals("100_1"))
                    path = WinSettings.ToKhaiInfo.InterfaceTemplateXml + sInfo.DataFile + ".xml";
                else
                {
                    // Declarations of loai "C", and the "Tờ khai" sheet, append VersionXML after
                    // an underscore with its dots removed.
                    if (WinSettings.TTPeriodInfo.LoaiToKhai.Equals("C") || sInfo.SheetName.Equals("Tờ khai"))
                        path = WinSettings.ToKhaiInfo.InterfaceTemplateXml + sInfo.DataFile + "_" + WinSettings.ToKhaiInfo.VersionXML.Replace(".", "") + ".xml";
                    else
                    {
                        // This is a substring test on the comma-joined text, so a MenuID matches
                        // whenever it occurs anywhere in that string. KHBS sheets and the
                        // remaining cases use VersionKBSXML instead.
                        if ("30,01,94,79,96,97,03,73,55".Contains(WinSettings.MenuID) && !sInfo.SheetName.Equals("KHBS"))
                            path = WinSettings.ToKhaiInfo.InterfaceTemplateXml + sInfo.DataFile + "_" + WinSettings.ToKhaiInfo.VersionXML.Replace(".", "") + ".xml";
                        else path = WinSettings.ToKhaiInfo.InterfaceTemplateXml + sInfo.DataFile + "_" + WinSettings.ToKhaiInfo.VersionKBSXML.Replace(".", "") + ".xml";
                    }
                }
                HTKKCMCXML xmlSection = new HTKKCMCXML(path);
                string sheetName = sInfo.SheetName;
                XmlNodeList xNodes = xmlSection.XDocument.SelectSingleNode("/Sections").ChildNodes;
                // Copying the live XmlNodeList into a list fixes the set of sections to visit
                // before any of them is changed by the dynamic-table handling below.
                List<XmlNode> lstNodes = new List<XmlNode>();
                for (int i = 0; i < xNodes.Count; i++)
                {
                    lstNodes.Add(xNodes[i]);
                }
                for (int i = 0; i < lstNodes.Count; i++)
                {
                    XmlNode node = lstNodes[i];
                    if (node.Name == "Section")
                    {
                        #region Node type Section
                        #region Static table


                        // A Dynamic attribute of "0" marks a static section. Every Section node is
                        // expected to carry this attribute.
                        if (node.Attributes["Dynamic"].Value == "0")
                        {
                            XmlNodeList xCells = node.SelectSingleNode("Cells").ChildNodes;
                            foreach (XmlNode cell in xCells)
                            {
                                if (cell.Attributes["Path"] != null)
                                {
                                    string strCellPath = cell.Attributes["Path"].Value;
                                    // Matches template cells to the sheet's static cells by Path.
                                    // Each position attribute is written as the column letters
                                    // from ColumnIndexToLetters joined to the row index with an
                                    // underscore. The CellID2, ChildCell, SelectedValue and
                                    // ParentCell attributes are written only when the matching
                                    // reference exists.
                                    for (int j = 0; j < sInfo.StaticCells.Count; j++)
                                    {
                                        if (strCellPath == sInfo.StaticCells[j].Path)
                                        {
                                            string value = GeneralFunctions.GetValueCustom(sView, sInfo.StaticCells[j].CellTemplate.RowIndex, sInfo.StaticCells[j].CellTemplate.ColIndex, sInfo.StaticCells[j].Controltype);
                                            cell.Attributes["CellID"].Value = HTKKFile.ColumnIndexToLetters(sInfo.StaticCells[j].CellTemplate.ColIndex) + "_" + sInfo.StaticCells[j].CellTemplate.RowIndex;
                                            if (sInfo.StaticCells[j].CellReport != null)
                                                cell.Attributes["CellID2"].Value = HTKKFile.ColumnIndexToLetters(sInfo.StaticCells[j].CellReport.ColIndex) + "_" + sInfo.StaticCells[j].CellReport.RowIndex;
                                            if (sInfo.StaticCells[j].ChildCell != null)
                                                cell.Attributes["ChildCell"].Value = HTKKFile.ColumnIndexToLetters(sInfo.StaticCells[j].ChildCell.ColIndex) + "_" + sInfo.StaticCells[j].ChildCell.RowIndex;
                                            if (sInfo.StaticCells[j].CellSelectedValue != null)
                                                cell.Attributes["SelectedValue"].Value = HTKKFile.ColumnIndexToLetters(sInfo.StaticCells[j].CellSelectedValue.ColIndex) + "_" + sInfo.StaticCells[j].CellSelectedValue.RowIndex;
                                            if (sInfo.StaticCells[j].ParentCell != null)
                                                cell.Attributes["ParentCell"].Value = HTKKFile.ColumnIndexToLetters(sInfo.StaticCells[j].ParentCell.ColIndex) + "_" + sInfo.StaticCells[j].ParentCell.RowIndex;
                                            
                                            // The scan stops at the first matching cell with a
                                            // non-empty value. For an empty value the template's
                                            // Value attribute keeps its default, and later static
                                            // cells with the same Path can still overwrite the
                                            // position attributes.
                                            if (!HTKKFormater.isNullString(value))
                                            {
                                                cell.Attributes["Value"].Value = value;
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        #endregion
                        #region Dynamic table
                        else
                        {
                            // The table is found by both id and name. The clone is taken before
                            // binding, so every extra copy starts from the template's unbound
                            // node.
                            string tableID = node.Attributes["id"].Value;
                            string tblName = node.Attributes["TableName"].Value;
                            HTKKCMCTableInfo tblInfo = sInfo.GetTable(tableID, tblName);
                            XmlNode tblCloneNode = node.Clone();

                            // Binds the found table's rows into the section node itself.
                            xmlSection.BindDataTableToTableNode(sView, node, tblInfo, tblInfo);
                            for (int j = 0; j < sInfo.Tables.Count; j++)
                            {
                                // Every other table that shares this TableName but has a different
                                // ID is added as a further node built from the clone.
                                if (tblName == sInfo.Tables[j].TableName & tableID != sInfo.Tables[j].TableID)
                                {
                                    xmlSection.InsertTableNode(sView, ref node, tblCloneNode, sInfo.Tables[j], tblInfo);

                                }
                            }
                        }
                        #endregion
                        #endregion
                    }
                }
                //Save xml file
                #region

                xmlSection.XDocument.DocumentElement.SetAttribute("Version", WinSettings.ToKhaiInfo.Version);
                // Output goes under DATAFILES\<mst>\, a folder that must already exist. Menu
                // "100_1" writes the plain data-file name; other menus get their name from
                // GetFileNameBySheet.
                string strFullName = "";
                
                if (WinSettings.ToKhaiInfo.MenuID.Equals("100_1"))
                    strFullName = HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\" + sInfo.DataFile + ".xml";
                else
                {
                    strFullName = GetFileNameBySheet(WinSettings.TTPeriodInfo, sInfo.DataFile, HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\", WinSettings.ToKhaiInfo.VersionXML);
                }
                // XmlTextWriter creates or truncates the file and writes it as indented UTF-8.
                using (XmlTextWriter wr = new XmlTextWriter(strFullName, Encoding.UTF8))
                {
                    wr.Formatting = System.Xml.Formatting.Indented;
                    xmlSection.XDocument.Save(wr);
                }
                #endregion


            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
                throw ex;
            }
        }

        /// <summary>
        /// Builds one tagged text for the sheet: "&lt;S" + SheetID + "&gt;" followed by one
        /// "&lt;S&gt;...&lt;/S&gt;" group per section, closed by "&lt;/S" + SheetID + "&gt;". A
        /// static section adds a group only when it has cells marked Encode='1'. On any error the
        /// method returns null, not a partial string.
        /// </summary>
        public static string WinDoWorkGetBarcodeFromSheet(FarPoint.Win.Spread.SheetView sView, HTKKCMCSheetInfo sInfo)
        {
            try
            {
                string strResul = "<S" + sInfo.SheetID + ">";
                string path = string.Format("{0}{1}_{2}.xml", WinSettings.ToKhaiInfo.InterfaceTemplateXml, sInfo.DataFile, WinSettings.ToKhaiInfo.VersionXML.Replace(".", ""));
                // Data files whose name contains "KHBS" take their template from VersionKBSXML
                // instead of VersionXML.
                if (sInfo.DataFile.IndexOf("KHBS") > -1)
                    path = string.Format("{0}{1}_{2}.xml", WinSettings.ToKhaiInfo.InterfaceTemplateXml, sInfo.DataFile, WinSettings.ToKhaiInfo.VersionKBSXML.Replace(".", ""));
                HTKKCMCXML xmlSection = new HTKKCMCXML(path);
                string sheetName = sInfo.SheetName;
                XmlNodeList xNodes = xmlSection.XDocument.SelectSingleNode("/Sections").ChildNodes;
                List<XmlNode> lstNodes = new List<XmlNode>();
                for (int i = 0; i < xNodes.Count; i++)
                {
                    lstNodes.Add(xNodes[i]);
                }
                for (int i = 0; i < lstNodes.Count; i++)
                {
                    XmlNode node = lstNodes[i];
                    if (node.Name == "Section")
                    {
                        #region Static table
                        if (node.Attributes["Dynamic"].Value == "0")
                        {
                            // Only cells marked Encode='1' take part. A static section with none
                            // adds nothing to the text.
                            XmlNodeList xCells = node.SelectSingleNode("Cells").SelectNodes("Cell[@Encode='1']");
                            if (xCells.Count > 0)
                            {
                                strResul = strResul + "<S>";
                                foreach (XmlNode cell in xCells)
                                {
                                    // Each matched cell adds its value followed by '~'. A cell
                                    // with no Path, or no static cell with that Path, adds
                                    // nothing. For values "a" and "b" the group is "<S>a~b</S>".
                                    string strCellPath = cell.Attributes["Path"] != null ? cell.Attributes["Path"].Value : "";
                                    string strFind = "";
                                    if (!string.IsNullOrEmpty(strCellPath))
                                    {
                                        HTKKCMCCellInfo cell_find = sInfo.StaticCells.Find(o => o.Path == strCellPath);
                                        if (cell_find != null)
                                            strFind = GeneralFunctions.GetValueCustomMV(sView, cell_find.CellTemplate.RowIndex, cell_find.CellTemplate.ColIndex, cell_find.Controltype) + "~";
                                    }
                                    strResul = strResul + strFind;
                                }
                                //remove ~ truoc </S>
                                if (strResul.Length > 0 && strResul[strResul.Length - 1] == '~')
                                    strResul = strResul.Substring(0, strResul.Length - 1);
                                // When no cell matched, the last character is the '>' of "<S>", so
                                // nothing is trimmed and the group is "<S></S>".
                                strResul = strResul + "</S>";
                            }
                        }
                        #endregion
                        else
                        {
                            string tableID = node.Attributes["id"].Value;
                            string tblName = node.Attributes["TableName"].Value;
                            HTKKCMCTableInfo tblInfo = sInfo.GetTable(tableID, tblName);
                            // A dynamic section's text comes from GetBarcodeFromTable for the
                            // table found by id and name, wrapped in its own group.
                            strResul = strResul + "<S>" + GetBarcodeFromTable(sView, node, tblInfo, tblInfo, sInfo) + "</S>";
                        }

                    }
                    
                }
                strResul = strResul + "</S" + sInfo.SheetID + ">";
                return strResul;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
                // After logging, null tells the caller the barcode could not be built.
                return null;
            }

        }
    }
}
