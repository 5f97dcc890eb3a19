/*
 * Imports rows from an Excel workbook the user picks into tables of the active sheet of the
 * spreadsheet control handed to the constructor. The load button suspends layout and calculation
 * on that control, runs TaiBangKe through a ProgressForm's DoWork handler, refreshes object
 * values, resumes layout and closes the form. TaiBangKe checks the path and file lock, opens the
 * workbook into a throwaway control, checks header markers for menu "33", then walks the sheet's
 * tables one by one: it reads rows, inserts or replaces template rows, binds cell values, merges
 * the rows into the table's RowsValues and reindexes. WinSettings.MenuID decides which tables are
 * visited and which marker string each read gets, and closing the form notifies the main form.
 */
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using FarPoint.Win.Spread;
using System.Windows.Forms;
using System.IO;
using TAX.HTKK.Utilities.Control;
using TAX.HTKK.Utilities.Entity;
using TAX.HTKK.Business;
using TAX.HTKK.Utilities.Core;
using System.Reflection;
using System.Diagnostics;
using System.Linq;

namespace HTKK
{
    public partial class frmWinHTKKOpenFile : Form
    {
        /// <summary>
        /// Target control; every inserted row and bound value goes into its active sheet, and its
        /// layout is resumed on each early exit of TaiBangKe.
        /// </summary>
        RalraNo winRalraNo;
        public frmWinHTKKOpenFile(RalraNo winRalraNo)
        {
            InitializeComponent();            
            this.winRalraNo = winRalraNo;
        }

        /// <summary>
        /// Only an OK result copies the chosen path into txtFileNameLoading, which TaiBangKe reads;
        /// cancelling leaves any typed path unchanged.
        /// </summary>
        private void btnBrow_Click(object sender, EventArgs e)
        {
            OpenFileDialog op = new OpenFileDialog();
            op.DefaultExt = "xlsx";
            op.Filter = "Excel file (*.xls, *.xlsx)|*.xls; *.xlsx";
            op.AddExtension = true;
            op.RestoreDirectory = true;
            op.Title = "Chọn bảng kê";

            DialogResult dlg = op.ShowDialog();

            if (dlg == DialogResult.OK)
            {
                txtFileNameLoading.Text = op.FileName;
            }
        }

        /// <summary>
        /// DoWork handler started by btnTaiDuLieu_Click; the argument it casts to bool is set to
        /// false there, so any other type would throw here.
        /// </summary>
        private void form_DoWorkTaiBangKe(ProgressForm sender, System.ComponentModel.DoWorkEventArgs e)
        {
            bool isShowMessage = (bool)e.Argument;
            TaiBangKe(winRalraNo, txtFileNameLoading.Text, rdThemDuLieu.Checked);
        }

        /// <summary>
        /// Every early exit resumes the target's layout and shows a coded message, because
        /// btnTaiDuLieu_Click suspended it before starting; FinishImportExcel runs only when the
        /// table loop ends by break.
        /// </summary>
        private void TaiBangKe(RalraNo winRalraNo, string fileName, bool themDuLieu)
        {
                if (HTKKFormater.isNullString(txtFileNameLoading.Text))
                {
                    winRalraNo.ResumeLayout();

                    frmMessage frmMsg = new frmMessage("0023", "3", "1", "Thông báo");
                    frmMsg.ShowDialog();
                    return;
                }

                // The lock check comes before the FileMode.Open stream is made, so a workbook held
                // open elsewhere gets message 0105 instead of an exception.
                FileInfo fi = new FileInfo(txtFileNameLoading.Text);
                if (HTKKFile.IsFileLocked(fi))
                {
                    winRalraNo.ResumeLayout();

                    frmMessage frmMsg = new frmMessage("0105", "3", "1", "Thông báo");
                    frmMsg.ShowDialog();
                    return;
                }

                // Separate control that only holds the workbook being read, so opening the Excel
                // file never replaces the target's own sheets.
                RalraNo winRalraNoBK = new RalraNo();
                ((System.ComponentModel.ISupportInitialize)(winRalraNoBK)).BeginInit();
                winRalraNoBK.Name = "winRalraNoBK";
                ((System.ComponentModel.ISupportInitialize)(winRalraNoBK)).EndInit();

                try
                {
                    // A false result from OpenExcel and any exception both end with message 0105;
                    // only the exception path also writes to the log.
                    System.IO.Stream fs = new FileStream(txtFileNameLoading.Text, FileMode.Open);
                    bool isOk = winRalraNoBK.OpenExcel(fs, FarPoint.Excel.ExcelOpenFlags.DuplicateCustomNames);
                    fs.Close();
                    if (!isOk)
                    {
                        winRalraNo.ResumeLayout();

                        frmMessage frmMsg = new frmMessage("0105", "3", "1", "Thông báo");
                        frmMsg.ShowDialog();
                        return;
                    }
                }
                catch (Exception ex)
                {
                    winRalraNo.ResumeLayout();
                    HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);

                    frmMessage frmMsg = new frmMessage("0105", "3", "1", "Thông báo");
                    frmMsg.ShowDialog();
                    return;
                }

                // Rows are always read from the workbook's first sheet; the checks below also read
                // that sheet.
                winRalraNoBK.ActiveSheetIndex = 0;
                // For menu "33" the first sheet must match the target's active sheet: sheet 1
                // needs "[17]" in column L and "[18]" in column M of row index 4, sheet 2 needs
                // "[17]" in L with M empty, sheet 3 needs "[21]" in column W of row index 38; any
                // other sheet index leaves isOKBK false and shows 0452.
                if (WinSettings.MenuID == "33")
                {
                    bool isOKBK = false;
                    if (winRalraNo.ActiveSheetIndex == 1)
                    {
                        string sCell17 = winRalraNoBK.Sheets[winRalraNoBK.ActiveSheetIndex].Cells[4, HTKKFile.ColumnLettersToIndex("L") - 1].Text.Trim();
                        string sCell18 = winRalraNoBK.Sheets[winRalraNoBK.ActiveSheetIndex].Cells[4, HTKKFile.ColumnLettersToIndex("M") - 1].Text.Trim();

                        if (!HTKKFormater.isNullString(sCell17) && sCell17 == "[17]" && !HTKKFormater.isNullString(sCell18) && sCell18 == "[18]")
                            isOKBK = true;
                    }

                    if (winRalraNo.ActiveSheetIndex == 2)
                    {
                        string sCell17 = winRalraNoBK.Sheets[winRalraNoBK.ActiveSheetIndex].Cells[4, HTKKFile.ColumnLettersToIndex("L") - 1].Text.Trim();
                        string sCell18 = winRalraNoBK.Sheets[winRalraNoBK.ActiveSheetIndex].Cells[4, HTKKFile.ColumnLettersToIndex("M") - 1].Text.Trim();

                        if (!HTKKFormater.isNullString(sCell17) && sCell17 == "[17]" && HTKKFormater.isNullString(sCell18))
                            isOKBK = true;
                    }

                    if (winRalraNo.ActiveSheetIndex == 3)
                    {
                        string sCell = winRalraNoBK.Sheets[winRalraNoBK.ActiveSheetIndex].Cells[38, HTKKFile.ColumnLettersToIndex("W") - 1].Text.Trim();

                        if (!HTKKFormater.isNullString(sCell) && sCell == "[21]")
                            isOKBK = true;
                    }

                    if (isOKBK == false)
                    {
                        winRalraNo.ResumeLayout();
                        frmMessage frmMsg = new frmMessage("0452", "3", "1", "Thông báo");
                        frmMsg.ShowDialog();
                        return;
                    }
                }
                HTKKFile.LogRun(MethodBase.GetCurrentMethod().Name, " start import - " + DateTime.Now.ToString("hh:mm:ss"));
                Stopwatch stopWatch = Stopwatch.StartNew();
                stopWatch.Reset();
                stopWatch.Start();
                // Calculation stays off while rows are bound; it is turned back on per table
                // further down and for sheet 0 after the loop.
                winRalraNo.ActiveSheet.AutoCalculation = false;
                int nLoop = 0;
                
                // Marker passed with each GetDataFromExcelFile call; "aa" is the default, menus
                // 95, 68, 79, 31 and 03 set their own, and menus 31 and 03 set it again between
                // tables.
                string sMaChiTieu = "aa";
                if (WinSettings.MenuID == "95")
                {
                    sMaChiTieu = "II. Đăng ký thay đổi về người phụ thuộc";
                }
                if (WinSettings.MenuID == "68")
                {
                    sMaChiTieu = "II";
                }
                if (WinSettings.MenuID == "79")
                {
                    sMaChiTieu = "Tổng";
                }
                if (WinSettings.MenuID == "31")
                {
                    sMaChiTieu = "Tổng cộng";
                }
                if (WinSettings.MenuID == "03")
                {
                    sMaChiTieu = "aa";
                }

                // rowIndex is filled by GetDataFromExcelFile with the row where the last read
                // stopped; 0 makes the next table start at its configured
                // DataLocationTaiBangKeRowStart, otherwise the next table continues from that row.
                int startRowIndex = 0;
                int rowIndex = 0;
                int columnIndex = 0;
                string strErrorCellIndex = "";
                HTKKCMCTableInfo tableInfo;
                // nLoop is the index of the table being filled; the loop ends only by break or
                // return.
                for (;;)
                {
                    tableInfo = WinSettings.ToKhaiInfo.SheetInfos[winRalraNo.ActiveSheetIndex].Tables[nLoop];
                    if (rowIndex == 0)
                        startRowIndex = tableInfo.Location.DataLocationTaiBangKeRowStart;
                    else
                        startRowIndex = rowIndex;

                    List<HTKKCMCRowValue> rowsValues = null;
                    stopWatch.Stop();
                    rowsValues = WinSpreadProcess.GetDataFromExcelFile(winRalraNoBK, tableInfo.RowsInfo, startRowIndex, sMaChiTieu, out rowIndex, out strErrorCellIndex);

                    // A reported error cell stops the whole import with a message naming that
                    // cell; tables bound on earlier passes stay in the sheet and FinishImportExcel
                    // is not called.
                    if (!HTKKFormater.isNullString(strErrorCellIndex))
                    {
                        winRalraNo.ResumeLayout();
                        string message = "Dữ liệu bảng kê không đúng định dạng tại cell "+ strErrorCellIndex+"";
                        frmMessage frmMsg = new frmMessage("", message, "3", "1", "Thông báo");
                        frmMsg.ShowDialog();
                        return;
                    }

                    // An empty table ends the import: later tables are not read. If it is the first
                    // table, nothing was bound and FinishImportExcel is not reached.
                    if (rowsValues == null || rowsValues.Count == 0)
                    {
                        if (nLoop == 0)
                            return;
                        break;
                    }


                    //--delay
                    Int64 elapsed_time = stopWatch.ElapsedMilliseconds;
                    HTKKFile.LogRun(MethodBase.GetCurrentMethod().Name, "rowsValues - " + elapsed_time.ToString());
                    stopWatch.Reset();
                    stopWatch.Start();

                    // Entries are sheet name followed by menu ID, e.g. sheet "05-DS-TNCN" under
                    // menu "39" gives "05-DS-TNCN39"; these pairs take the BindDataLarge and quick
                    // reindex paths when more than 1000 rows arrive.
                    string listSheetImportNewAndRemoveDataOld = "05-1BK-QTT-TNCN33;05-2BK-QTT-TNCN33;05-3BK-QTT-TNCN33;05-DS-TNCN39;BC26/AC68;02TH95;01-1/BK-XSBHĐC31";

                    // Append mode: if the table holds exactly one row and HaveToValidateRow is
                    // false for it, one row fewer is inserted and that row is dropped from
                    // RowsValues, so binding starts on it; e.g. 1 existing row and 5 new ones
                    // insert 4 rows and bind from the template start row.
                    if (rdThemDuLieu.Checked)
                    {
                        int soDongBoQua = 0;
                        if (tableInfo.RowsValues.Count == 1 && !GeneralFunctions.HaveToValidateRow(tableInfo.RowsInfo, tableInfo.RowsValues.FirstOrDefault().RowValue.ToArray()))
                            soDongBoQua = 1;

                        WinSpreadProcess.InsertTableRows(winRalraNo.ActiveSheet, tableInfo.Location.DataLocationTemplateRowStart, -1, tableInfo.RowsValues.Count + tableInfo.Location.DataLocationTemplateRowStart - 1, -1, rowsValues.Count - soDongBoQua, -1, WinSettings.ToKhaiInfo.SheetInfos[winRalraNo.ActiveSheetIndex]);

                        if (tableInfo.RowsValues.Count == 1 && !GeneralFunctions.HaveToValidateRow(tableInfo.RowsInfo, tableInfo.RowsValues.FirstOrDefault().RowValue.ToArray()))
                            tableInfo.RowsValues.Clear();
                    }
                    else
                    {
                        // Replace mode: new rows are inserted after the existing ones,
                        // RemoveDataRows gets the old row count from the template start row, and
                        // RowsValues is cleared so binding below begins at the template start row.
                        WinSpreadProcess.InsertTableRows(winRalraNo.ActiveSheet, tableInfo.Location.DataLocationTemplateRowStart, -1, tableInfo.RowsValues.Count + tableInfo.Location.DataLocationTemplateRowStart - 1, -1, rowsValues.Count, -1, WinSettings.ToKhaiInfo.SheetInfos[winRalraNo.ActiveSheetIndex]);
                        WinSpreadProcess.RemoveDataRows(winRalraNo.ActiveSheet, tableInfo.Location.DataLocationTemplateRowStart, tableInfo.RowsValues.Count, WinSettings.ToKhaiInfo.SheetInfos[winRalraNo.ActiveSheetIndex]);
                        tableInfo.RowsValues.Clear();
                        winRalraNo.TabStrip[winRalraNo.ActiveSheetIndex].BackColor = System.Drawing.Color.White;
                    }

                    stopWatch.Stop();
                    elapsed_time = stopWatch.ElapsedMilliseconds;
                    HTKKFile.LogRun(MethodBase.GetCurrentMethod().Name, "InsertTableRows - " + elapsed_time.ToString());
                    stopWatch.Reset();
                    stopWatch.Start();

                    HTKKCMCSheetInfo sheetInfo = WinSettings.ToKhaiInfo.SheetInfos[winRalraNo.ActiveSheetIndex];
                    SheetView sheet = winRalraNo.ActiveSheet;
                    int tableIndex = nLoop;
                    // Large path for listed sheets: BindDataLarge fills the table in one call
                    // instead of the per-cell loop below.
                    if (listSheetImportNewAndRemoveDataOld.Split(';').Contains(sheetInfo.SheetName + WinSettings.ToKhaiInfo.MenuID) && rowsValues.Count > 1000)
                    {
                        sheet.RalraNo.SuspendLayout();
                        sheet.AutoCalculation = false;
                        WinSpreadProcess.BindDataLarge(sheet, sheetInfo, tableIndex, rowsValues);
                    }
                    else
                    {
                        // For Controltype "16" cells whose default value has no comma, both ","
                        // and "." are stripped ("1.234.567" becomes "1234567"); when the default
                        // has a comma, only "%" is removed ("12,5%" becomes "12,5"). A failing
                        // cell is logged and skipped, so the remaining cells are still bound.
                        int soCot = WinSettings.ToKhaiInfo.SheetInfos[winRalraNo.ActiveSheetIndex].Tables[nLoop].RowsInfo.Cells.Count;
                        for (int i = 0; i < rowsValues.Count; i++)
                        {
                            for (int j = 0; j < soCot; j++)
                            {
                                try
                                {
                                    if (tableInfo.RowsInfo.Cells[j].Controltype == "16" && tableInfo.RowsInfo.Cells[j].DefaultValue.IndexOf(",") < 0)
                                        rowsValues[i].RowValue[j] = rowsValues[i].RowValue[j].Replace(",", "").Replace(".", "");
                                    else if (tableInfo.RowsInfo.Cells[j].Controltype == "16" && tableInfo.RowsInfo.Cells[j].DefaultValue.IndexOf(",") >= 0 && rowsValues[i].RowValue[j].Contains("%"))
                                        rowsValues[i].RowValue[j] = rowsValues[i].RowValue[j].Replace("%", "");

                                    // Target row is template start + i + rows still held in
                                    // RowsValues; e.g. start 10 with 2 kept rows puts the first
                                    // imported row (i = 0) at row 12.
                                    int dongHienTai = tableInfo.Location.DataLocationTemplateRowStart + i + tableInfo.RowsValues.Count;
                                    int cotHienTai = tableInfo.RowsInfo.Cells[j].CellTemplate.ColIndex;
                                    WinSpreadProcess.ResetColorCellDefault(winRalraNo.ActiveSheet, tableInfo.RowsInfo.Cells[j].Validate.ColorDefault, dongHienTai, cotHienTai);
                                    WinSpreadProcess.fpSpBindDataCell(winRalraNo.ActiveSheet, dongHienTai, cotHienTai, tableInfo.RowsInfo.Cells[j].Controltype, rowsValues[i].RowValue[j]);
                                    // Menu "68" applies extra per-cell formatting after each value
                                    // is bound.
                                    if (WinSettings.MenuID == "68")
                                        WinDoWorkEvent.CellFormatImport(winRalraNo, winRalraNo.ActiveSheetIndex, dongHienTai, cotHienTai);
                                }
                                catch (Exception ex)
                                {
                                    HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                                }
                            }
                        }
                    }
                    winRalraNo.ActiveSheet.AutoCalculation = true;

                    //--delay
                    stopWatch.Stop();
                    elapsed_time = stopWatch.ElapsedMilliseconds;
                    HTKKFile.LogRun(MethodBase.GetCurrentMethod().Name, "fpSpBindDataCell - " + elapsed_time.ToString());
                    stopWatch.Reset();
                    stopWatch.Start();
                    // With more than one existing entry the new rows go before the last entry,
                    // which stays last; e.g. [A, B, C] plus [X, Y] gives [A, B, X, Y, C];
                    // otherwise they are appended.
                    if (tableInfo.RowsValues.Count > 1)
                        tableInfo.RowsValues.InsertRange(tableInfo.RowsValues.Count - 1, rowsValues);
                    else
                        tableInfo.RowsValues.InsertRange(tableInfo.RowsValues.Count, rowsValues);

                    HTKKFile.LogRun(MethodBase.GetCurrentMethod().Name, "InsertRange - " + elapsed_time.ToString());
                    stopWatch.Stop();
                    elapsed_time = stopWatch.ElapsedMilliseconds;
                    stopWatch.Reset();
                    stopWatch.Start();

                    // The same list-and-size test as above picks the reindex: the quick one is
                    // given the merged row count, the other reads everything from tableInfo.
                    if (listSheetImportNewAndRemoveDataOld.Split(';').Contains(WinSettings.ToKhaiInfo.SheetInfos[winRalraNo.ActiveSheetIndex].SheetName + WinSettings.ToKhaiInfo.MenuID) && rowsValues.Count > 1000)
                    {
                        WinSpreadProcess.fpSpQuickReindexingTableTemplate(winRalraNo.ActiveSheet, tableInfo, tableInfo.RowsValues.Count);
                        HTKKFile.LogRun(MethodBase.GetCurrentMethod().Name, "fpSpReindexingTableTemplate - " + elapsed_time.ToString());
                    }
                    else
                    {
                        WinSpreadProcess.fpSpReindexingTableTemplate(winRalraNo.ActiveSheet, tableInfo);
                        HTKKFile.LogRun(MethodBase.GetCurrentMethod().Name, "fpSpReindexingTableTemplate - " + elapsed_time.ToString());
                    }

                    stopWatch.Stop();
                    elapsed_time = stopWatch.ElapsedMilliseconds;
                    HTKKFile.LogRun(MethodBase.GetCurrentMethod().Name, "Stop   import - " + DateTime.Now.ToString("hh:mm:ss"));


                    // Menus 95 and 68 go from table 0 to table 1 if the sheet has another table,
                    // then stop; menu 79 reads tables 0 to 2 without checking the table count.
                    if (WinSettings.MenuID=="95" && nLoop == 0)
                    {
                        if (nLoop < sheetInfo.Tables.Count - 1)
                        {
                            nLoop++;
                            continue;
                        }
                    }
                    if (WinSettings.MenuID=="68" && nLoop == 0)
                    {
                        if (nLoop < sheetInfo.Tables.Count - 1)
                        {
                            nLoop++;
                            continue;
                        }
                    }
                    if (WinSettings.MenuID=="79")
                    {

                        if (nLoop == 0)
                        { 
                            nLoop += 1; 
                            continue; 
                        }
                        else if (nLoop == 1)
                        { 
                            nLoop += 1; 
                            continue; 
                        }
                    }
                    // Menu 31 reads tables 0 to 2, all with "Tổng cộng"; menu 03 reads tables 0 to
                    // 8, tables 0 and 1 with "aa" and tables 2 to 8 with "bb" through "hh"; every
                    // other menu stops after table 0.
                    if (WinSettings.MenuID == "31" && nLoop < 2)
                    {
                        nLoop++;
                        sMaChiTieu = "Tổng cộng";
                    }
                    else if (WinSettings.MenuID == "03")
                    {
                        if (nLoop == 0) { nLoop += 1; sMaChiTieu = "aa"; }
                        else if (nLoop == 1) { nLoop += 1; sMaChiTieu = "bb"; }
                        else if (nLoop == 2) { nLoop += 1; sMaChiTieu = "cc"; }
                        else if (nLoop == 3) { nLoop += 1; sMaChiTieu = "dd"; }
                        else if (nLoop == 4) { nLoop += 1; sMaChiTieu = "ee"; }
                        else if (nLoop == 5) { nLoop += 1; sMaChiTieu = "ff"; }
                        else if (nLoop == 6) { nLoop += 1; sMaChiTieu = "gg"; }
                        else if (nLoop == 7) { nLoop += 1; sMaChiTieu = "hh"; }
                        else
                            break;
                    }
                    else
                    {
                        break;
                    }
                }
                // Reached only by break, so FinishImportExcel runs once, after the last table, and
                // never after an early return.
                winRalraNo.Sheets[0].AutoCalculation = true;

                WinDoWorkEvent.FinishImportExcel(winRalraNo, WinSettings.ToKhaiInfo);
                HTKKFile.LogRun(MethodBase.GetCurrentMethod().Name, "All Done - " + DateTime.Now.ToString("hh:mm:ss"));
        }
        /// <summary>
        /// The form closes after the import whether or not it succeeded; an exception is logged and
        /// layout is resumed first.
        /// </summary>
        private void btnTaiDuLieu_Click(object sender, EventArgs e)
        {
            try
            {
                winRalraNo.ActiveSheet.AutoCalculation = false;
                winRalraNo.SuspendLayout();

                ProgressForm myForm = new ProgressForm("Đang tải dữ liệu...");
                myForm.Argument = false;
                myForm.DoWork += new ProgressForm.DoWorkEventHandler(form_DoWorkTaiBangKe);
                WinSpreadProcess.StartForm(myForm);

                // Runs after every import attempt, including ones that ended early, with an empty
                // dictionary.
                WinDoWorkEvent.UpdateObjectValue(winRalraNo, new Dictionary<int, int>());
                
                winRalraNo.ResumeLayout();
                this.Close();
            }
            catch (Exception ex)
            {
                winRalraNo.ResumeLayout();
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                this.Close();
            }
        }

        private void frmWinHTKKOpenFile_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Closes without importing; FormClosed still notifies the main form.
        /// </summary>
        private void btnDong_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Runs on every close, from either button, so the main form's child panel is updated; a
        /// failure there is only logged.
        /// </summary>
        private void frmWinHTKKOpenFile_FormClosed(object sender, FormClosedEventArgs e)
        {
            try
            {
                FormProcess.ChildFormClosed(WinSettings.myWinToKhai, WinSettings.myWinToKhai.panelChild);
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }
    }
}
