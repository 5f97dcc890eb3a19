using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using FarPoint.Win.Spread;
using TAX.HTKK.Utilities.Control;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Entity;

namespace HTKK
{
    /// <summary>
    /// The declaration window: the form's sheets in a workbook laid out from the form's Excel
    /// layout (MaFile_version.xlsx of its template folder), bound to the sheets' data for the
    /// period chosen, with the toolbar actions (import a list or a declaration file, clear, save,
    /// delete, export XML or Excel, barcode text, the supplementary explanation's totals).
    /// </summary>
    public partial class frmWinToKhai : Form
    {
        /// <summary>Last text picked in each drop-down cell, by row and column.</summary>
        private Dictionary<string, string> selectValueOld = new Dictionary<string, string>();
        /// <summary>Province and district codes of the latest picks, for the child lists.</summary>
        private string maTinhTP = "";
        private string maQuanHuyen = "";

        private readonly XmlNode menuNode;
        private readonly XmlNode validityNode;
        private readonly List<int> sheetsChosen;

        /// <param name="sheetsChosen">Positions, among the Validity's sheets, of the sheets taken.</param>
        public frmWinToKhai(XmlNode menuNode, XmlNode validityNode, List<int> sheetsChosen)
        {
            InitializeComponent();
            this.menuNode = menuNode;
            this.validityNode = validityNode;
            this.sheetsChosen = sheetsChosen;
            WinSettings.myWinToKhai = this;
            Text = menuNode.Attributes["Name"].Value;
            LoadToKhai();
        }

        private static string DataFolder
        {
            get { return Path.Combine(HTKKConfig.DATAFILES, WinSettings.HTKKHeaderInfo.mst) + Path.DirectorySeparatorChar; }
        }

        /// <summary>
        /// The sheet's data file for the period; for the header form the file of its data file
        /// name alone.
        /// </summary>
        private static string DataFileOf(HTKKPeriodInfo period, HTKKCMCSheetInfo sInfo)
        {
            if (WinSettings.ToKhaiInfo.MenuID == "100_1")
                return DataFolder + sInfo.DataFile + ".xml";
            return WinDoWorkEvent.GetFileNameBySheet(period, sInfo.DataFile, DataFolder, WinSettings.ToKhaiInfo.VersionXML);
        }

        /// <summary>
        /// Builds the declaration: its description, each sheet taken read from its saved file
        /// (a supplementary declaration not yet saved starts from the one before it), and the
        /// workbook bound to them.
        /// </summary>
        public void LoadToKhai()
        {
            HTKKPeriodInfo period = WinSettings.TTPeriodInfo;
            WinSettings.ToKhaiInfo = WinFnProcess.GetToKhaiInfo(menuNode, validityNode);
            WinSettings.TTinChung = WinFnProcess.GetTTinChung(menuNode, WinSettings.ToKhaiInfo, period, WinSettings.HTKKHeaderInfo);
            WinSettings.KHBS = period.LoaiToKhai == "B";
            WinSettings.DicSheet.Clear();
            selectValueOld.Clear();

            XmlNodeList sheets = validityNode.SelectNodes("Sheet");
            for (int i = 0; i < sheets.Count; i++)
            {
                if (!sheetsChosen.Contains(i))
                    continue;
                HTKKCMCSheetInfo sInfo = WinFnProcess.GetHTKKSheetInfo(WinSettings.ToKhaiInfo, sheets, i, false, period);
                string fileName = DataFileOf(period, sInfo);
                if (!File.Exists(fileName) && period.LoaiToKhai == "B" && !sInfo.DataFile.StartsWith("KHBS"))
                {
                    HTKKPeriodInfo earlier = period.Clone();
                    for (int n = ConvertHelpers.ConvertToInt(period.SoLan, 0) - 1; n >= 0 && !File.Exists(fileName); n--)
                    {
                        earlier.SoLan = n.ToString();
                        if (n == 0) earlier.LoaiToKhai = "C";
                        fileName = DataFileOf(earlier, sInfo);
                    }
                }
                if (File.Exists(fileName))
                {
                    WinFnProcess.ReadSheetInfo(sInfo, fileName);
                    sInfo.IsReadDataFile = true;
                    WinSettings.DicSheet[sInfo.SheetName] = 2;
                }
                else
                    WinSettings.DicSheet[sInfo.SheetName] = 1;
                WinSettings.ToKhaiInfo.SheetInfos[i] = sInfo;
            }
            BindWorkbook();
        }

        /// <summary>
        /// Opens the form's layout afresh and lays the sheets' data onto it; sheets not taken are
        /// hidden.
        /// </summary>
        private void BindWorkbook()
        {
            OpenLayout(winRalraNo);
            winRalraNo.SuspendLayout();
            try
            {
                WinDoWorkEvent.PreBindData(winRalraNo);
                for (int i = 0; i < WinSettings.ToKhaiInfo.SheetInfos.Count && i < winRalraNo.Sheets.Count; i++)
                {
                    HTKKCMCSheetInfo sInfo = WinSettings.ToKhaiInfo.SheetInfos[i];
                    winRalraNo.Sheets[i].Visible = sInfo != null;
                    if (sInfo == null) continue;
                    WinSpreadProcess.BindSheet(winRalraNo.Sheets[i], sInfo);
                    WinDoWorkEvent.AutoBindData(winRalraNo, i);
                    WinDoWorkEvent.UpdateFormula(winRalraNo, i);
                    WinDoWorkEvent.CreateButton(winRalraNo, i);
                }
                if (WinSettings.TTPeriodInfo.LoaiToKhai == "B" && KhbsSheetIndex() >= 0)
                    WinDoWorkEvent.SetUpDataKhbs(winRalraNo, WinSettings.TTPeriodInfo, false);
                for (int i = WinSettings.ToKhaiInfo.SheetInfos.Count; i < winRalraNo.Sheets.Count; i++)
                    winRalraNo.Sheets[i].Visible = false;
                winRalraNo.ActiveSheetIndex = 0;
            }
            finally
            {
                winRalraNo.ResumeLayout();
            }
        }

        /// <summary>
        /// Loads the form's layout workbook into the given workbook.
        /// </summary>
        internal static void OpenLayout(RalraNo workbook)
        {
            string layout = WinSettings.ToKhaiInfo.InterfaceTemplateXml + WinSettings.ToKhaiInfo.MaFile + "_" + WinSettings.ToKhaiInfo.VersionXML.Replace(".", "") + ".xlsx";
            using (Stream stream = new FileStream(layout, FileMode.Open, FileAccess.Read))
                workbook.OpenExcel(stream, FarPoint.Excel.ExcelOpenFlags.DuplicateCustomNames);
            WinSpreadProcess.WinSetupSpread(workbook);
        }

        private int KhbsSheetIndex()
        {
            return WinSettings.ToKhaiInfo.SheetInfos.FindIndex(s => s != null && s.SheetName == "KHBS");
        }

        #region Actions

        /// <summary>
        /// Saves the sheets taken into the taxpayer's data folder. A saved header updates the
        /// taxpayer's details.
        /// </summary>
        public bool Ghi()
        {
            WinDoWorkEvent.UpdateObjectValue(winRalraNo, new Dictionary<int, int>());
            Directory.CreateDirectory(DataFolder);
            bool ok = WinDoWorkEvent.WinDoWorkSave(winRalraNo);
            if (ok && WinSettings.ToKhaiInfo.MenuID == "100_1")
                WinSettings.HTKKHeaderInfo = WinFnProcess.ReadHeaderInfo(WinSettings.HTKKHeaderInfo.mst);
            return ok;
        }

        /// <summary>
        /// Exports the declaration to the file: "" when it is written and valid against the
        /// form's schema, otherwise the code of the message telling why not.
        /// </summary>
        public string KetXuatXML(string fileName)
        {
            WinDoWorkEvent.UpdateObjectValue(winRalraNo, new Dictionary<int, int>());
            WinSettings.TTinChung = WinFnProcess.GetTTinChung(menuNode, WinSettings.ToKhaiInfo, WinSettings.TTPeriodInfo, WinSettings.HTKKHeaderInfo);
            Directory.CreateDirectory(DataFolder);
            return WinDoWorkEvent.WinDoWorkExportXML(winRalraNo, fileName);
        }

        /// <summary>
        /// The name the export offers: tax office, tax code, form, period and occurrence.
        /// </summary>
        public string TenFileKetXuat()
        {
            return WinDoWorkEvent.getFileName(WinSettings.ToKhaiInfo, WinSettings.TTPeriodInfo, WinSettings.HTKKHeaderInfo);
        }

        /// <summary>
        /// Writes a copy of the declaration's workbook to an Excel file (.xlsx), check boxes and
        /// dates as text, without the sheets not taken.
        /// </summary>
        public bool KetXuatExcel(string fileName)
        {
            WinDoWorkEvent.UpdateObjectValue(winRalraNo, new Dictionary<int, int>());
            using (RalraNo winFpExp = new RalraNo())
            {
                ((System.ComponentModel.ISupportInitialize)winFpExp).BeginInit();
                ((System.ComponentModel.ISupportInitialize)winFpExp).EndInit();
                using (MemoryStream copy = new MemoryStream())
                {
                    winRalraNo.Save(copy, false);
                    copy.Position = 0;
                    winFpExp.Open(copy);
                }
                WinDoWorkEvent.SetRalraNoExpExcel(winRalraNo, winFpExp, WinSettings.ToKhaiInfo.SheetInfos);
                for (int i = winFpExp.Sheets.Count - 1; i >= 0; i--)
                    if (i >= WinSettings.ToKhaiInfo.SheetInfos.Count || WinSettings.ToKhaiInfo.SheetInfos[i] == null)
                        winFpExp.Sheets.Remove(winFpExp.Sheets[i]);
                return winFpExp.SaveExcel(fileName, FarPoint.Excel.ExcelSaveFlags.UseOOXMLFormat);
            }
        }

        /// <summary>
        /// Prints the declaration: a copy of its workbook with the values written as the printed
        /// form shows them (zero amounts blank), the form's own print settings, and each sheet
        /// taken that its handler lets print.
        /// </summary>
        public void In()
        {
            WinDoWorkEvent.UpdateObjectValue(winRalraNo, new Dictionary<int, int>());
            WinSettings.isActionPrint = true;
            try
            {
                using (RalraNo winFpExp = new RalraNo())
                {
                    ((System.ComponentModel.ISupportInitialize)winFpExp).BeginInit();
                    ((System.ComponentModel.ISupportInitialize)winFpExp).EndInit();
                    using (MemoryStream copy = new MemoryStream())
                    {
                        winRalraNo.Save(copy, false);
                        copy.Position = 0;
                        winFpExp.Open(copy);
                    }
                    List<HTKKCMCSheetInfo> sheetInfos = WinSettings.ToKhaiInfo.SheetInfos;
                    for (int i = 0; i < sheetInfos.Count && i < winFpExp.Sheets.Count; i++)
                        if (sheetInfos[i] != null)
                            WinDoWorkEvent.SetSheetExport(winFpExp.Sheets[i], sheetInfos[i]);
                    WinDoWorkEvent.SetRalraNoExp(winFpExp, sheetInfos);
                    for (int i = 0; i < sheetInfos.Count && i < winFpExp.Sheets.Count; i++)
                        if (sheetInfos[i] != null && WinDoWorkEvent.SetActivePrintSheet(winRalraNo, i))
                            winFpExp.PrintSheet(i, false);
                }
            }
            finally
            {
                WinSettings.isActionPrint = false;
            }
        }

        /// <summary>
        /// Reads a declaration file exported earlier into the form; false (after a message)
        /// when it is not this taxpayer's declaration of this form and period.
        /// </summary>
        public bool NhapXML(string fileName)
        {
            XmlNodeList sheets = validityNode.SelectNodes("Sheet");
            WinSettings.ToKhaiInfo.SheetInfos[0] = WinFnProcess.GetHTKKSheetInfo(WinSettings.ToKhaiInfo, sheets, 0, true, WinSettings.TTPeriodInfo);
            if (!WinDoWorkEvent.WinDoWorkImportFormXml(winRalraNo, fileName))
                return false;
            BindWorkbook();
            WinDoWorkEvent.FinishImportXML(winRalraNo, WinSettings.ToKhaiInfo);
            return true;
        }

        /// <summary>
        /// Clears the data of the sheet shown.
        /// </summary>
        public void NhapLai()
        {
            int sheet = winRalraNo.ActiveSheetIndex;
            WinSpreadProcess.ClearData(winRalraNo, sheet, false);
            WinDoWorkEvent.ClearData(winRalraNo, sheet);
            WinDoWorkEvent.UpdateFormula(winRalraNo, sheet);
            selectValueOld.Clear();
        }

        /// <summary>
        /// Deletes the saved data of the sheet shown (of the whole declaration for the main
        /// sheet) and shows the declaration again.
        /// </summary>
        public void Xoa()
        {
            int sheet = winRalraNo.ActiveSheetIndex;
            WinDoWorkEvent.WinDoWorkDelete(winRalraNo, WinSettings.DicSheet, sheet);
            LoadToKhai();
        }

        /// <summary>
        /// The barcode text: the declaration's prefix, then each sheet holding data.
        /// </summary>
        public string GetMaVach()
        {
            WinDoWorkEvent.UpdateObjectValue(winRalraNo, new Dictionary<int, int>());
            string text = WinDoWorkEvent.GetPrefix(WinSettings.ToKhaiInfo, WinSettings.TTPeriodInfo, WinSettings.HTKKHeaderInfo)
                          + WinDoWorkEvent.GetPrefixFirstBarcode(WinSettings.ToKhaiInfo, WinSettings.TTPeriodInfo, WinSettings.HTKKHeaderInfo);
            for (int i = 0; i < WinSettings.ToKhaiInfo.SheetInfos.Count; i++)
            {
                HTKKCMCSheetInfo sInfo = WinSettings.ToKhaiInfo.SheetInfos[i];
                if (sInfo != null && (i == 0 || sInfo.CoDuLieu))
                    text += WinDoWorkEvent.WinDoWorkGetBarcodeFromSheet(winRalraNo.Sheets[i], sInfo);
            }
            return text;
        }

        /// <summary>
        /// Totals the supplementary explanation: the days of late filing and the late-payment
        /// interest on the net adjustment.
        /// </summary>
        public void TongHopKHBS()
        {
            WinDoWorkEvent.UpdateObjectValue(winRalraNo, new Dictionary<int, int>());
            WinDoWorkEvent.SetUpDataKhbs(winRalraNo, WinSettings.TTPeriodInfo, true);
        }

        #endregion

        #region Toolbar

        private void tsbTaiBangKe_Click(object sender, EventArgs e)
        {
            FormProcess.ShowChildForm(this, panelChild, new frmWinHTKKOpenFile(winRalraNo));
        }

        private void tsbTaiXML_Click(object sender, EventArgs e)
        {
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.Filter = "Xml file (.xml) |*.xml";
            ofd.Title = "Chọn tờ khai";
            if (ofd.ShowDialog() == DialogResult.OK && NhapXML(ofd.FileName))
                new frmMessage("0009", "3", "1", "Thông báo").ShowDialog();
        }

        private void tsbNhapLai_Click(object sender, EventArgs e)
        {
            NhapLai();
        }

        private void tsbGhi_Click(object sender, EventArgs e)
        {
            if (Ghi())
                new frmMessage("0003", "3", "1", "Thông báo").ShowDialog();
        }

        private void tsbXoa_Click(object sender, EventArgs e)
        {
            frmMessage confirm = new frmMessage("0004", "2", "2", "Thông báo");
            confirm.ShowDialog();
            if (confirm.Yes)
                Xoa();
        }

        private void tsbKetXuatXML_Click(object sender, EventArgs e)
        {
            SaveFileDialog sfd = new SaveFileDialog();
            sfd.Filter = "Xml file (.xml) |*.xml";
            sfd.FileName = TenFileKetXuat() + ".xml";
            if (sfd.ShowDialog() != DialogResult.OK)
                return;
            string result = KetXuatXML(sfd.FileName);
            new frmMessage(result == "" ? "0005" : result, "3", result == "" ? "1" : "3", "Thông báo").ShowDialog();
        }

        private void tsbKetXuatExcel_Click(object sender, EventArgs e)
        {
            SaveFileDialog sfd = new SaveFileDialog();
            sfd.Filter = "Excel file (.xlsx) |*.xlsx";
            sfd.FileName = WinDoWorkEvent.GetFileNameExcel(WinSettings.ToKhaiInfo, WinSettings.TTPeriodInfo, WinSettings.HTKKHeaderInfo) + ".xlsx";
            if (sfd.ShowDialog() == DialogResult.OK && KetXuatExcel(sfd.FileName))
                new frmMessage("0005", "3", "1", "Thông báo").ShowDialog();
        }

        private void tsbIn_Click(object sender, EventArgs e)
        {
            In();
        }

        private void tsbMaVach_Click(object sender, EventArgs e)
        {
            using (Form form = new Form())
            using (TextBox text = new TextBox())
            {
                form.Text = "Mã vạch";
                form.StartPosition = FormStartPosition.CenterParent;
                form.ClientSize = new System.Drawing.Size(500, 200);
                text.Multiline = true;
                text.ReadOnly = true;
                text.ScrollBars = ScrollBars.Vertical;
                text.Dock = DockStyle.Fill;
                text.Text = GetMaVach();
                form.Controls.Add(text);
                form.ShowDialog(this);
            }
        }

        private void tsbTongHopKHBS_Click(object sender, EventArgs e)
        {
            TongHopKHBS();
        }

        private void tsbDong_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void frmWinToKhai_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (WinSettings.myWinToKhai == this)
                WinSettings.myWinToKhai = null;
        }

        #endregion

        #region Workbook events

        private void winRalraNo_Change(object sender, ChangeEventArgs e)
        {
            WinDoWorkEvent.CellChange(winRalraNo, winRalraNo.ActiveSheetIndex, e.Row, e.Column);
        }

        /// <summary>
        /// After a pick, fixed drop-downs fed by the picked cell (or by the code written beside
        /// it) get their new lists.
        /// </summary>
        private void winRalraNo_ComboClosed(object sender, EditorNotifyEventArgs e)
        {
            winRalraNo_ComboCloseUp(sender, e);
            try
            {
                HTKKCMCSheetInfo sInfo = WinSettings.ToKhaiInfo.SheetInfos[winRalraNo.ActiveSheetIndex];
                if (sInfo == null) return;
                HTKKCMCCellInfo picked = WinFnProcess.GetStaticCell(e.Row, e.Column, sInfo.StaticCells);
                if (picked == null) return;
                foreach (HTKKCMCCellInfo child in sInfo.StaticCells)
                {
                    if (child.ParentCell == null || child.Controltype == "9") continue;
                    bool fedByPick = child.ParentCell.Index == picked.Index
                                     || (picked.CellSelectedValue != null && child.ParentCell.Index == picked.CellSelectedValue.Index);
                    if (!fedByPick) continue;
                    WinSpreadProcess.FillChildCombo(winRalraNo.ActiveSheet, sInfo, child);
                    winRalraNo.ActiveSheet.Cells[child.CellTemplate.RowIndex - 1, child.CellTemplate.ColIndex - 1].Text = "";
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        private void winRalraNo_ButtonClicked(object sender, EditorNotifyEventArgs e)
        {
            WinDoWorkEvent.ButtonClick(winRalraNo, e.Row, e.Column);
        }

        private void winRalraNo_CellClick(object sender, CellClickEventArgs e)
        {
            WinDoWorkEvent.CellClick(winRalraNo, winRalraNo.ActiveSheetIndex, e.Row, e.Column);
        }

        private void winRalraNo_LeaveCell(object sender, LeaveCellEventArgs e)
        {
            WinDoWorkEvent.LeaveCell(winRalraNo, winRalraNo.ActiveSheetIndex, e.Row, e.Column, e.NewRow, e.NewColumn);
        }

        private void winRalraNo_EditChange(object sender, EditorNotifyEventArgs e)
        {
            WinDoWorkEvent.CellEditchange(winRalraNo, winRalraNo.ActiveSheetIndex, e.Row, e.Column);
        }

        private void winRalraNo_KeyPress(object sender, KeyPressEventArgs e)
        {
            WinDoWorkEvent.KeyPress(winRalraNo, winRalraNo.ActiveSheetIndex, winRalraNo.ActiveSheet.ActiveRowIndex, winRalraNo.ActiveSheet.ActiveColumnIndex, e);
        }

        private void winRalraNo_ActiveSheetChanged(object sender, EventArgs e)
        {
            WinDoWorkEvent.SheetTabClick(winRalraNo, winRalraNo.ActiveSheetIndex);
        }

        #endregion
    }
}
