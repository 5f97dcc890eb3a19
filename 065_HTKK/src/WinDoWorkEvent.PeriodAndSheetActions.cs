/*
 * Runs form-specific logic that is looked up by name through GetMethod and invoked on
 * WinSettings.InstanceClass: period checks, per-sheet refresh and clear hooks, tab clicks and
 * lookup lists. Each handler's arguments are filled by matching its parameter names to values in
 * WinSettings, such as TTPeriodInfo, ToKhaiInfo, DicSheet, TTinChung and HTKKHeaderInfo. When no
 * handler is found, the validators return true and the void hooks do nothing; any exception is
 * logged through HTKKFile.Log and becomes false or null. WinDoWorkDelete removes the data file for
 * one sheet or for every sheet, resets the spread, and then calls RefreshSheet with action type 2.
 * ProcessXMLNode loads an XML sheet node into a sheet info: it fills the static cells, expands the
 * tables into one copy per XML instance, and shifts row positions to make room for the added rows.
 */
using System;
using System.Linq;
using System.Xml;
using System.IO;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Entity;
using System.Collections.Generic;
using System.Reflection;
using FarPoint.Win.Spread;

namespace HTKK
{
    /// <summary>
    /// chung
    /// </summary>
    public partial class WinDoWorkEvent
    {
        /// <summary>
        /// Lay gia tri ngam dinh cua nam
        /// </summary>
        /// <returns></returns>
        public static string GetDefaultYear()
        {
            // Holds the handler's result as a string, or null when any step fails.
            object resutl;
            try
            {
                // The result is not checked for null, so a missing handler makes the Invoke below
                // throw inside the try, and the method returns null instead of a year.
                MethodInfo mI = GetMethod("GetDefaultYear");

                // The handler is called with no arguments. A null return also throws at ToString
                // and goes to the catch.
                resutl = mI.Invoke(WinSettings.InstanceClass, null).ToString();
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                resutl = null;
            }

            return resutl == null ? null : resutl.ToString();
        }

        /// <summary>
        /// thang kiem tra lieu năm định dạng là 2017 và có lớn hơn giá trị
        /// </summary>
        public static bool ValidatePeriod_mskYear()
        {
            // Starts as false, so an exception anywhere below reports the period as invalid.
            var valid = false;
            try
            {
                MethodInfo mI = GetMethod("ValidatePeriod_mskYear");

                // With no handler for this form, the year is accepted as valid.
                if (mI != null)
                {
                    // The handler gets exactly one positional argument, the current period info. A
                    // handler declaring a different parameter count makes Invoke throw, which is
                    // logged and gives false.
                    object[] argValue = new object[1];
                    argValue[0] = WinSettings.TTPeriodInfo;
                    // The return value is unboxed as bool. A handler returning another type throws
                    // here and the result is false.
                    valid = (bool)mI.Invoke(WinSettings.InstanceClass, argValue);
                }
                else
                    return true;

            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
                valid = false;
            }
            return valid;
        }

        /// <summary>
        /// thang kiem tra theo Ngay Tinh thue TNDN
        /// </summary>
        public static bool ValidatePeriod_axfpsPhuLuc(RalraNo winRalraNo)
        {
            // Starts as false, so any exception is reported as invalid.
            var valid = false;
            try
            {
                MethodInfo mI = GetMethod("ValidatePeriod_axfpsPhuLuc");

                if (mI != null)
                {
                    //arg
                    var paraInfo = mI.GetParameters();
                    // The array is sized to the handler's own parameter count, so a handler may
                    // declare any subset of the known parameters in any order.
                    var args = new object[paraInfo.Length];

                    for (int i = 0; i < paraInfo.Length; i++)
                    {
                        // Arguments are bound by parameter name, not by position. For example, a
                        // handler declared (PeriodInfo, winRalraNo) gets args[0] = TTPeriodInfo
                        // and args[1] = the spread control passed in.
                        switch (paraInfo[i].Name)
                        {
                            case "winRalraNo":
                                args[i] = winRalraNo;
                                break;
                            case "TTinChung":
                                args[i] = WinSettings.TTinChung;
                                break;
                            case "PeriodInfo":
                                args[i] = WinSettings.TTPeriodInfo;
                                break;
                            case "HeaderInfo":
                                args[i] = WinSettings.HTKKHeaderInfo;
                                break;
                            // A parameter with an unrecognised name keeps null in its slot.
                            default:
                                break;
                        }
                    }
                    // The handler's bool result is the verdict. With no handler, the else branch
                    // accepts the period.
                    valid = (bool)mI.Invoke(WinSettings.InstanceClass, args);
                }
                else
                    return true;

            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
                valid = false;
            }
            return valid;
        }
        /// <summary>
        /// Runs the whole-declaration period check with the same name-based binding as the appendix
        /// check, but it offers DicSheet instead of the spread control.
        /// </summary>
        public static bool ValidatePeriod_ALL()
        {
            // Starts as false, so an exception reports the period as invalid.
            var valid = false;
            try
            {
                MethodInfo mI = GetMethod("ValidatePeriod_ALL");

                if (mI != null)
                {
                    //arg
                    var paraInfo = mI.GetParameters();
                    var args = new object[paraInfo.Length];

                    // Same name-to-value binding as above; the names are matched case-sensitively,
                    // so "periodInfo" would not match "PeriodInfo".
                    for (int i = 0; i < paraInfo.Length; i++)
                    {
                        switch (paraInfo[i].Name)
                        {
                            case "DicSheet":
                                args[i] = WinSettings.DicSheet;
                                break;
                            case "TTinChung":
                                args[i] = WinSettings.TTinChung;
                                break;
                            case "PeriodInfo":
                                args[i] = WinSettings.TTPeriodInfo;
                                break;
                            case "HeaderInfo":
                                args[i] = WinSettings.HTKKHeaderInfo;
                                break;
                            default:
                                break;
                        }
                    }
                    // With no handler, the else branch returns true and the check passes.
                    valid = (bool)mI.Invoke(WinSettings.InstanceClass, args);
                }
                else
                    return true;

            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
                valid = false;
            }
            return valid;
        }

        /// <summary>
        /// Returns the handler's verdict and also copies any message the handler writes back into
        /// returnMess.
        /// </summary>
        public static bool CheckThangQuyTuNgayDenNgay(string fullNameDataFileToKhaiChinh, string strFileNameExtend, ref string returnMess)
        {
            try
            {
                bool valid = false;
                MethodInfo mI = GetMethod("CheckThangQuyTuNgayDenNgay");
                if (mI != null)
                {
                    //arg
                    var paraInfo = mI.GetParameters();
                    var args = new object[paraInfo.Length];
                    // Remembers which slot holds errorMess. Reflection writes ref and out results
                    // back into the args array, so the message can be read from there after the
                    // call.
                    int indexRetunreff = -1;
                    for (int i = 0; i < paraInfo.Length; i++)
                    {
                        switch (paraInfo[i].Name)
                        {
                            case "fullNameDataFileToKhaiChinh":
                                args[i] = fullNameDataFileToKhaiChinh;
                                break;
                            case "strFileNameExtend":
                                args[i] = strFileNameExtend;
                                break;
                            case "periodInfo":
                                args[i] = WinSettings.TTPeriodInfo;
                                break;
                            case "errorMess":
                                // The caller's current message is the starting value the handler
                                // sees.
                                args[i] = returnMess;
                                indexRetunreff = i;
                                break;
                            default:
                                break;
                        }
                    }
                    valid = (bool)mI.Invoke(WinSettings.InstanceClass, args);

                    // If the handler declares no errorMess parameter, returnMess is left
                    // unchanged.
                    if (indexRetunreff != -1)
                        returnMess = args[indexRetunreff].ToString();

                    // The verdict is returned only after the message has been copied back.
                    return valid;
                }
                else
                    return true;


            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                // On an exception the check fails, and returnMess keeps whatever it held before.
                return false;
            }
        }
        /// <summary>
        /// Unlike the name-bound handlers, this one gets positional arguments: the file name first
        /// and afterName second. A handler must declare exactly these two parameters.
        /// </summary>
        public static bool CheckDuplicateMonInYear(string fileName, string afterName)
        {
            // An exception gives false; a missing handler gives true through the else branch.
            bool valid = false;
            try
            {
                MethodInfo mI = GetMethod("CheckDuplicateMonInYear");
                if (mI != null)
                {
                    object[] args = new object[2];
                    args[0] = fileName;
                    args[1] = afterName;
                    valid = (bool)mI.Invoke(WinSettings.InstanceClass, args);
                }
                else
                    valid = true;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                valid = false;
            }
            return valid;
        }
        /// <summary>
        /// delete file xmlcua cha sheet
        /// </summary>
        /// <param name="winRalraNo"></param>
        /// <param name="listSheet"></param>
        /// <param name="activeSheet"></param>
        public static void WinDoWorkDelete(RalraNo winRalraNo, Dictionary<string, int> listSheet, int activeSheet)
        {
            // The first branch deletes the files of every sheet. It is taken for the first sheet,
            // for MenuID "33" or "37", for the KHBS tab, and for LoaiToKhai "B" unless MenuID
            // occurs in the comma-joined list. That list test is a substring test, so for example
            // "79" is exempt. Every other case deletes only the active sheet.
            try
            {
                //find fileName
                if (activeSheet == 0 ||
                    WinSettings.MenuID == "33" ||
                    WinSettings.MenuID == "37" ||
                        (WinSettings.TTPeriodInfo.LoaiToKhai == "B"
                        && !"30,01,94,79,96,97,03,73,55".Contains(WinSettings.MenuID))
                    || winRalraNo.ActiveSheet.SheetName == "KHBS")
                {
                    // Walks every sheet slot of the declaration, not just the active one.
                    for (int i = 0; i < WinSettings.ToKhaiInfo.SheetInfos.Count; i++)
                    {
                        // Slots already cleared by an earlier delete are skipped.
                        if (WinSettings.ToKhaiInfo.SheetInfos[i] == null)
                            continue;
                        // The file path comes from the period info, the sheet's DataFile, the
                        // folder DATAFILES\<mst>\ and the declaration's XML version.
                        var fileName = GetFileNameBySheet(WinSettings.TTPeriodInfo, WinSettings.ToKhaiInfo.SheetInfos[i].DataFile, HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\", WinSettings.ToKhaiInfo.VersionXML);
                        //xoa bo
                        if (File.Exists(fileName))
                        {
                            HTKKFile.DeleteFile(fileName);
                            // A slot is nulled only when its file existed. Sheets that never saved
                            // a file keep their info.
                            WinSettings.ToKhaiInfo.SheetInfos[i] = null;
                        }
                    }
                }
                else
                {
                    //remove from list
                    WinSettings.DicSheet.Remove(WinSettings.ToKhaiInfo.SheetInfos[activeSheet].SheetName);
                    // The file name is computed before the slot is nulled below, because it needs
                    // the sheet's DataFile.
                    var fileName = GetFileNameBySheet(WinSettings.TTPeriodInfo, WinSettings.ToKhaiInfo.SheetInfos[activeSheet].DataFile, HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\", WinSettings.ToKhaiInfo.VersionXML);
                    // A local reference keeps the sheet's tables reachable while the spread rows
                    // are removed.
                    var sInfo = WinSettings.ToKhaiInfo.SheetInfos[activeSheet];
                    //format again
                    WinSpreadProcess.ResetColorSheetDefault(winRalraNo, WinSettings.ToKhaiInfo, activeSheet);
                    //remove row in table
                    for (int i = 0; i < sInfo.Tables.Count; i++)
                    {
                        var table = sInfo.Tables[i];
                        // Consecutive tables with the same TableName are treated as repeated
                        // copies of one table.
                        if (i > 0)
                        {
                            if (sInfo.Tables[i].TableName == sInfo.Tables[i - 1].TableName)
                            {
                                // Extra copies are removed outright. i-- plus continue makes the
                                // loop revisit the same index, so the table now at that position
                                // goes through the same name check.
                                WinSpreadProcess.RemoveTable(winRalraNo.ActiveSheet, i, sInfo);
                                i--;
                                continue;
                            }
                        }
                        // Removes RowsValues.Count - 1 data rows from the template start, leaving
                        // one row. For example, a table with 4 rows loses 3.
                        WinSpreadProcess.RemoveDataRows(winRalraNo.ActiveSheet, sInfo.Tables[i].Location.DataLocationTemplateRowStart, table.RowsValues.Count - 1, sInfo);
                        //bin default
                        for (int s = 0; s < sInfo.Tables[i].RowsInfo.Cells.Count; s++)
                        {
                            // Each cell of the one remaining row (template row start + 1) is
                            // rebound to its DefaultValue with its own control type.
                            WinSpreadProcess.fpSpBindDataCell(winRalraNo.ActiveSheet,
                                                              sInfo.Tables[i].Location.TableTemplateRowStart + 1,
                                                              sInfo.Tables[i].RowsInfo.Cells[s].CellTemplate.ColIndex,
                                                              sInfo.Tables[i].RowsInfo.Cells[s].Controltype,
                                                              sInfo.Tables[i].RowsInfo.Cells[s].DefaultValue);
                        }
                    }
                    //clear sheetinfo
                    WinSettings.ToKhaiInfo.SheetInfos[activeSheet] = null;
                    // The sheet's Refresh_ handler runs after its slot is nulled, with action type
                    // 2.
                    RefreshSheet(winRalraNo, activeSheet, 2);

                    // The data file is deleted last, after the spread and the sheet info have been
                    // reset.
                    if (File.Exists(fileName))
                    {
                        HTKKFile.DeleteFile(fileName);
                    }
                }
                // For menu 73, deleting sheet 1 rewrites one cell on sheet 0. Cells is zero-based,
                // so row index 72 is spreadsheet row 73, and ColumnLettersToIndex("AW") - 1 gives
                // the zero-based column.
                if (activeSheet == 1 && WinSettings.MenuID == "73")
                {
                    winRalraNo.Sheets[0].Cells[72, HTKKFile.ColumnLettersToIndex("AW") - 1].Formula = "BF72";
                }

                #region 55
                //show data lai
                if (activeSheet == 1 && WinSettings.MenuID == "55")
                {
                    var number = WinSettings.ToKhaiInfo.SheetInfos[0].Tables[0].RowsValues.Count - 1;
                    var sInfo = WinSettings.ToKhaiInfo.SheetInfos[0];
                    var table = sInfo.Tables[0];
                    // startDataRow is the zero-based index of the first data row. The formula adds
                    // 1 back to get spreadsheet row numbers: with DataLocationTemplateRowStart =
                    // 10, row i = 0 is index 9 and gets ROUND(Y10+AX10+BW10,0).
                    var startDataRow = table.Location.DataLocationTemplateRowStart - 1;
                    // Every row of sheet 0's first table gets its formula again after sheet 1 is
                    // deleted.
                    for (int i = 0; i < table.RowsValues.Count; i++)
                    {
                        winRalraNo.Sheets[0].Cells[startDataRow + i, HTKKFile.ColumnLettersToIndex("CF") - 1].Formula = "ROUND(Y" + (startDataRow + i + 1) + "+AX" + (startDataRow + i + 1) + "+BW" + (startDataRow + i + 1) + ",0)";
                    }
                }
                #endregion
            }
            catch (Exception ex)
            {
                // Errors are only logged. Files and slots cleared before the failure stay cleared.
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Calls the handler named "Refresh_" plus the sheet index; sheet 2, for example, looks up
        /// "Refresh_2". Sheets without such a handler are left as they are.
        /// </summary>
        public static void RefreshSheet(RalraNo winRalraNo, int activeSheet, int actionType)
        {
            try
            {
                MethodInfo mI = GetMethod("Refresh_" + activeSheet);
                if (mI != null)
                {
                    //arg
                    var paraInfo = mI.GetParameters();
                    var args = new object[paraInfo.Length];

                    for (int i = 0; i < paraInfo.Length; i++)
                    {
                        switch (paraInfo[i].Name)
                        {
                            case "winRalraNo":
                                args[i] = winRalraNo;
                                break;
                            case "actionType":
                                // actionType is passed through unchanged. WinDoWorkDelete passes
                                // 2.
                                args[i] = actionType;
                                break;
                            case "ToKhaiInfo":
                                args[i] = WinSettings.ToKhaiInfo;
                                break;
                            case "PeriodInfo":
                                args[i] = WinSettings.TTPeriodInfo;
                                break;
                            default:
                                break;
                        }
                    }
                    // Any return value of the handler is ignored.
                    mI.Invoke(WinSettings.InstanceClass, args);
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }


        /// <summary>
        /// Looks up the handler "GetItemDm_" + loaiDm. The only parameter it fills is dicParam,
        /// which may itself be null.
        /// </summary>
        public static List<HTKKDanhmuc.item> getItemsDm(string loaiDm, Dictionary<string, Object> dicParam = null)
        {
            // Stays null when there is no handler or an exception occurs, so callers get null
            // rather than an empty list.
            List<HTKKDanhmuc.item> result = null;
            try
            {
                MethodInfo mI = GetMethod("GetItemDm_" + loaiDm);


                if (mI != null)
                {
                    //arg
                    var paraInfo = mI.GetParameters();
                    var args = new object[paraInfo.Length];
                    for (int i = 0; i < paraInfo.Length; i++)
                    {
                        switch (paraInfo[i].Name)
                        {
                            case "dicParam":
                                args[i] = dicParam;
                                break;
                            default:
                                break;
                        }
                    }
                    // The handler must return a List<HTKKDanhmuc.item>; any other type throws and
                    // the method returns null.
                    result = (List<HTKKDanhmuc.item>)mI.Invoke(WinSettings.InstanceClass, args);
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
            return result;
        }
        /// <summary>
        /// Runs one shared handler for every tab. activeSheet is neither passed to it nor used to
        /// pick it, so the handler gets only the spread control and ToKhaiInfo.
        /// </summary>
        public static void SheetTabClick(RalraNo winRalraNo, int activeSheet)
        {
            try
            {
                MethodInfo mI = GetMethod("SheetTabClick");
                if (mI != null)
                {
                    //arg
                    var paraInfo = mI.GetParameters();
                    var args = new object[paraInfo.Length];

                    for (int i = 0; i < paraInfo.Length; i++)
                    {
                        switch (paraInfo[i].Name)
                        {
                            case "winRalraNo":
                                args[i] = winRalraNo;
                                break;
                            case "ToKhaiInfo":
                                args[i] = WinSettings.ToKhaiInfo;
                                break;
                            default:
                                break;
                        }
                    }
                    mI.Invoke(WinSettings.InstanceClass, args);
                }
            }
            catch (Exception ex)
            {
                // A handler failure is logged and does not stop the tab switch.
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }
        /// <summary>
        /// Calls the per-sheet handler "ClearData_" plus the sheet index. Sheets without one are
        /// not cleared here.
        /// </summary>
        public static void ClearData(RalraNo winRalraNo, int activeSheet)
        {
            try
            {
                MethodInfo mI = GetMethod("ClearData_" + activeSheet);
                if (mI != null)
                {
                    //arg
                    var paraInfo = mI.GetParameters();
                    var args = new object[paraInfo.Length];

                    for (int i = 0; i < paraInfo.Length; i++)
                    {
                        switch (paraInfo[i].Name)
                        {
                            case "winRalraNo":
                                args[i] = winRalraNo;
                                break;
                            case "ToKhaiInfo":
                                args[i] = WinSettings.ToKhaiInfo;
                                break;
                            default:
                                break;
                        }
                    }
                    mI.Invoke(WinSettings.InstanceClass, args);
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }
        /// <summary>
        /// Fills static cells, tables, headers and footers of sInfo from sheetNode. Template tables
        /// are replaced by one copy per repeated XML instance, and the rows below them are shifted.
        /// </summary>
        public static void ProcessXMLNode(HTKKCMCSheetInfo sInfo, XmlNode sheetNode, bool checkKHBS)
        {
            try
            {
                var tMp = 0;
                // Only static cells with a non-empty Path and a CellTemplate read a value. A cell
                // whose node is absent keeps its previous value.
                for (int i = 0; i < sInfo.StaticCells.Count; i++)
                {
                    if (sInfo.StaticCells[i].Path == "PL_01_ND20/Muc_IV/IV_3/Dong_1a/ct06")
                    {
                        tMp = i;
                    }

                    if (sInfo.StaticCells[i].Path != null)
                    {
                        if (sInfo.StaticCells[i].Path.Length > 0)
                        {
                            if (sInfo.StaticCells[i].CellTemplate != null)
                            {
                                if (sInfo.StaticCells[i].Path.IndexOf("giamDoc") > 0) tMp = 0;
                                // Only one of the two CDKT groups is loaded. KhongLienTuc cells
                                // are skipped when DoanhNghiepHoatDongLienTuc is "LT", and LienTuc
                                // cells are skipped when it is "KL".
                                if (sInfo.StaticCells[i].Path.IndexOf("CDKT_HoatDongKhongLienTuc") >= 0 && WinSettings.TTPeriodInfo.DoanhNghiepHoatDongLienTuc == "LT")
                                {
                                    continue;
                                }

                                if (sInfo.StaticCells[i].Path.IndexOf("CDKT_HoatDongLienTuc") >= 0 && WinSettings.TTPeriodInfo.DoanhNghiepHoatDongLienTuc == "KL")
                                {
                                    continue;
                                }
                                // Drops the path's first segment, since sheetNode is already that
                                // element: "PL_01_ND20/Muc_IV/IV_3/Dong_1a/ct06" becomes
                                // "Muc_IV/IV_3/Dong_1a/ct06". A path with no '/' gives IndexOf -1,
                                // so Remove(0, 0) keeps it whole.
                                var staticNode = sheetNode.SelectSingleNode(sInfo.StaticCells[i].Path.Remove(0, sInfo.StaticCells[i].Path.IndexOf('/') + 1));
                                if (staticNode != null)
                                {
                                    // The cell's control type is handed to ReChangeValue together
                                    // with the node before the node's content is read.
                                    if (sInfo.StaticCells[i].Controltype != null)
                                        ReChangeValue(staticNode, sInfo.StaticCells[i].Controltype);
                                    // InnerXml is used here, so any child markup inside the node
                                    // is kept in the value.
                                    sInfo.StaticCells[i].Value = staticNode.InnerXml;
                                }
                                // In KHBS mode, the cell at column BI, row 5 takes the value of
                                // the static cell just before it in the list.
                                if (checkKHBS && HTKKFile.ColumnIndexToLetters(sInfo.StaticCells[i].CellTemplate.ColIndex) + sInfo.StaticCells[i].CellTemplate.RowIndex == "BI5" && sInfo.StaticCells[i].CellTemplate.RowIndex == 5) sInfo.StaticCells[i].Value = sInfo.StaticCells[i - 1].Value;
                            }
                        }
                    }
                }

                //remove tableInfo
                var total = sInfo.Tables.Count;
                // Drops every table whose TableID is not "1", walking backwards so removals do not
                // shift indices still to be visited. The copies are rebuilt from the XML below.
                for (int i = total - 1; i >= 0; i--)
                {
                    if (sInfo.Tables[i].TableID != "1")
                    {
                        sInfo.Tables.Remove(sInfo.Tables[i]);
                    }
                }

                //template
                var tmpTable = new List<HTKKCMCTableInfo>();

                // incr counts the rows this table's copies add beyond its template.
                total = sInfo.Tables.Count;
                var incr = 0;
                for (int i = 0; i < total; i++)
                {
                    incr = 0;
                    //reset
                    sInfo.Tables[i].RowsValues.Clear();
                    //column
                    var nodes = sheetNode.SelectNodes(sInfo.Tables[i].TablePath.Remove(0, sInfo.Tables[i].TablePath.IndexOf('/') + 1));
                    var no = 0;
                    // With a RowPath, one copy is made per matched instance; without one, exactly
                    // one copy is made.
                    if (sInfo.Tables[i].RowsInfo.RowPath != null) no = nodes.Count;
                    else no = 1;

                    // Counts copies that have header cells, so their header rows can be taken off
                    // the final shift.
                    var tempDefaultHeader = 0;
                    for (int r = 0; r < no; r++)
                    {
                        // Each copy starts from the template table, which may already have been
                        // shifted by earlier tables' copies.
                        var newTableInfo = new HTKKCMCTableInfo(sInfo.Tables[i], 2);
                        newTableInfo.RowsValues.Clear();
                        // Copies are numbered from 1 in the order the XML instances appear.
                        newTableInfo.TableID = (r + 1).ToString();

                        //Lat Table info
                        for (int j = 0; j < newTableInfo.Header.StaticCells.Count; j++)
                        {
                            if (newTableInfo.Header.StaticCells[j].Path != null)
                            {
                                if (newTableInfo.Header.StaticCells[j].Path.Length > 0)
                                {
                                    if (newTableInfo.Header.StaticCells[j].CellTemplate != null)
                                    {
                                        // XmlNodeList returns null for an index past its end, so
                                        // nodes[r] can be null here. A header STT cell with no
                                        // node gets the copy number, for example "3" for the third
                                        // copy.
                                        var staticNode = nodes[r] == null ? null : nodes[r].SelectSingleNode(newTableInfo.Header.StaticCells[j].Path.Remove(0, newTableInfo.Header.StaticCells[j].Path.IndexOf('/') + 1));
                                        if (staticNode != null)
                                        {
                                            if (newTableInfo.Header.StaticCells[j].Controltype != null)
                                                ReChangeValue(staticNode, newTableInfo.Header.StaticCells[j].Controltype);

                                            newTableInfo.Header.StaticCells[j].Value = staticNode.InnerXml;
                                        }
                                        else if (newTableInfo.Header.StaticCells[j].CellTemplate.ColIndex == newTableInfo.iColumnSTT) newTableInfo.Header.StaticCells[j].Value = (r + 1).ToString();
                                    }
                                }
                            }
                            else if (newTableInfo.Header.StaticCells[j].CellTemplate.ColIndex == newTableInfo.iColumnSTT) newTableInfo.Header.StaticCells[j].Value = (r + 1).ToString();
                        }

                        //get row of tableInfo
                        System.Xml.XmlNodeList nodes1 = null;
                        // With a non-empty RowPath, rows are selected under this instance. With a
                        // null RowPath, they are all children of the instance's parent, or for
                        // MenuID "B2" only its DSachCNDangkyMST children. An empty RowPath yields
                        // no rows.
                        if (sInfo.Tables[i].RowsInfo.RowPath != null)
                            if (sInfo.Tables[i].RowsInfo.RowPath.Length > 0)
                                nodes1 = nodes[r].SelectNodes(newTableInfo.RowsInfo.RowPath);
                            else
                                nodes1 = null;
                        else
                            if (nodes[r] != null)
                        {
                            if (WinSettings.MenuID == "B2")
                            {
                                nodes1 = nodes[r].ParentNode.SelectNodes("DSachCNDangkyMST");
                            }
                            else
                            {
                                nodes1 = nodes[r].ParentNode.ChildNodes;
                            }
                        }
                        // t numbers row nodes from 1, counting those later discarded too.
                        var t = 0;
                        if (nodes1 != null)
                        {
                            foreach (System.Xml.XmlNode _node in nodes1)
                            {
                                t++;
                                var rowVal = new HTKKCMCRowValue();
                                // Each cell reads its node at Path relative to the row node. A
                                // missing node in the STT column gives "copy.row", so copy 2, row
                                // 3 gives "2.3"; a missing node elsewhere gives DefaultValue.
                                for (int s = 0; s < newTableInfo.RowsInfo.Cells.Count; s++)
                                {
                                    if (newTableInfo.RowsInfo.Cells[s].Path != null)
                                        if (newTableInfo.RowsInfo.Cells[s].Path.Length > 0)
                                        {

                                            var staticNode = _node.SelectSingleNode(newTableInfo.RowsInfo.Cells[s].Path);
                                            if (staticNode != null)
                                            {
                                                if (newTableInfo.RowsInfo.Cells[s].Controltype != null)
                                                    ReChangeValue(staticNode, newTableInfo.RowsInfo.Cells[s].Controltype);

                                                // Row cells use InnerText, unlike static cells, so
                                                // markup inside the node is dropped.
                                                rowVal.RowValue.Add(staticNode.InnerText);
                                            }
                                            else if (newTableInfo.RowsInfo.Cells[s].CellTemplate.ColIndex == newTableInfo.iColumnSTT) rowVal.RowValue.Add((r + 1).ToString() + "." + t.ToString());
                                            else rowVal.RowValue.Add(newTableInfo.RowsInfo.Cells[s].DefaultValue);
                                        }
                                        else rowVal.RowValue.Add(newTableInfo.RowsInfo.Cells[s].DefaultValue);
                                    else if (newTableInfo.RowsInfo.Cells[s].CellTemplate.ColIndex == newTableInfo.iColumnSTT) rowVal.RowValue.Add((r + 1).ToString() + "." + t.ToString());
                                    else rowVal.RowValue.Add(newTableInfo.RowsInfo.Cells[s].DefaultValue);
                                }
                                //chi add nhung dong co du cot
                                if (rowVal.RowValue.Count == newTableInfo.RowsInfo.Cells.Count)
                                    if (!sInfo.Tables[i].IsEqualDefaultValue(rowVal))
                                        newTableInfo.RowsValues.Add(rowVal);
                            }
                        }

                        // A copy with no usable rows still gets one default row, provided it has
                        // row cells, so its template row shows default values.
                        if (newTableInfo.RowsValues.Count == 0 && newTableInfo.RowsInfo.Cells.Count > 0)
                        {
                            newTableInfo.RowsValues.Add(newTableInfo.getDefaultRowValue());
                        }

                        //footer info
                        for (int j = 0; j < newTableInfo.Footer.StaticCells.Count; j++)
                        {
                            // Footer cells are read from sheetNode, not from this instance, so
                            // every copy gets the same footer values.
                            if (newTableInfo.Footer.StaticCells[j].Path != null)
                            {
                                if (newTableInfo.Footer.StaticCells[j].Path.Length > 0)
                                {
                                    if (newTableInfo.Footer.StaticCells[j].CellTemplate != null)
                                    {
                                        var staticNode = sheetNode.SelectSingleNode(newTableInfo.Footer.StaticCells[j].Path.Remove(0, newTableInfo.Footer.StaticCells[j].Path.IndexOf('/') + 1));
                                        if (staticNode != null)
                                        {
                                            if (newTableInfo.Footer.StaticCells[j].Controltype != null)
                                                ReChangeValue(staticNode, newTableInfo.Footer.StaticCells[j].Controltype);

                                            newTableInfo.Footer.StaticCells[j].Value = staticNode.InnerXml;
                                        }
                                    }
                                }
                            }
                        }
                        // Each copy pushes all later template tables down by its extra rows: a
                        // copy with 5 rows shifts them by 4.
                        if (i < total - 1)
                        {
                            for (int j = i + 1; j < total; j++)
                            {
                                sInfo.Tables[j].Increment(newTableInfo.RowsValues.Count - 1);
                            }
                        }
                        // From the second copy on, the copy's TableLength is added before it is
                        // placed, so each copy sits below the previous one.
                        if (r != 0)
                        {
                            incr += newTableInfo.TableLength;
                        }

                        // Moves this copy down by the running total. Trace with TableLength 3 and
                        // copies of 2 and 4 rows: copy 1 moves by 0 and incr becomes 2; copy 2
                        // moves by 5 and incr becomes 9.
                        newTableInfo.Increment(incr);
                        tmpTable.Add(newTableInfo);

                        if (newTableInfo.RowsValues.Count > 0)
                        {
                            // A table with no length adds only its extra rows (count - 1);
                            // otherwise every row counts. One row less is counted when the table
                            // has no row cells.
                            if (newTableInfo.TableLength <= 0)
                                incr += (newTableInfo.RowsValues.Count - 1);
                            else
                                incr += (newTableInfo.RowsValues.Count);

                            if (newTableInfo.RowsInfo.Cells.Count == 0) incr--;
                            if (newTableInfo.Header.StaticCells.Count > 0) tempDefaultHeader++;
                        }
                    }
                    // All header-bearing copies but one are taken off the shift. With 3 such
                    // copies, the shift is reduced by 2.
                    if (tempDefaultHeader > 1)
                        tempDefaultHeader--;
                    // Passes the table's data start row and the net shift to IncrementStaticCell.
                    // Using the trace above with 2 header copies, that is 9 - 1 = 8.
                    sInfo.IncrementStaticCell(sInfo.Tables[i].Location.DataLocationTemplateRowStart, incr - tempDefaultHeader);
                }

                // The copies replace the template tables only at the end. An exception before this
                // point leaves sInfo.Tables holding the TableID "1" templates with their rows
                // cleared.
                sInfo.Tables = tmpTable;

            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }
    }
}
