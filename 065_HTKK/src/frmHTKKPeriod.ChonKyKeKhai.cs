/*
 * Builds a declaration's period form from a menu XML node and turns what the user picks into the
 * session's HTKKPeriodInfo and the list of sheets to open. The constructor stores the menu node
 * and a fresh period in WinSettings. On first show, the form lays out the panels for the menu's
 * period layout, picks the Validity in force and lists that Validity's sheets as ticks. Each tick
 * of a period kind goes through ResetpnVT1_1CheckBox, which keeps one box ticked and then
 * refreshes the parts shown, the session period and the Validity, in that order. GetPeriodInfo is
 * the only place that reads the controls into a period; validityNode, elemList and strVersionXML
 * are kept in step by UpdatePeriodByVerSion. ChonKyKeKhai validates the choice, checks the
 * original declaration's data file and hands the Validity and the chosen sheet positions to
 * ShowToKhai.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using TAX.HTKK.Business;
using TAX.HTKK.Utilities.Control;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Entity;

namespace HTKK
{
    /// <summary>
    /// The period form of a declaration, shown in the main window's panelPeriod: the kind of
    /// period (the checkboxes the menu's layout offers) and its month, quarter, year or dates,
    /// original or supplementary declaration, the business line, and the appendices to take.
    /// </summary>
    public partial class frmHTKKPeriod : Form
    {
        #region Fields

        /// <summary>
        /// The menu node given to the constructor; its Validity children and its Class and
        /// VersionXML attributes are read from it.
        /// </summary>
        private XmlNode xmlNode;
        /// <summary>The Validity of the menu in force for the period chosen.</summary>
        private XmlNode validityNode;
        /// <summary>The Sheet elements of that Validity.</summary>
        private List<XmlNode> elemList = new List<XmlNode>();
        private string menuID = "";
        private string parentMenuID = "";
        /// <summary>
        /// Period type used by ShowLayout when strKieuKy is not one of its known layouts, and by
        /// ShowPeriodParts for date ranges.
        /// </summary>
        private string periodTypeValue = "";
        /// <summary>
        /// Layout code of the period form; "26" and "38" also move the business line value into
        /// DonViTinhMa.
        /// </summary>
        private string strKieuKy = "";
        /// <summary>
        /// StartDate of the Validity chosen, or "" when that Validity has none.
        /// </summary>
        private string startDate = "";
        /// <summary>
        /// Template version of the Validity chosen; it starts empty, so the first
        /// UpdatePeriodByVerSion always counts as a change.
        /// </summary>
        private string strVersionXML = "";
        private string strDanhMucNgheFile = "";
        /// <summary>
        /// DataFile of the first Sheet of the first Validity, from which the original declaration's
        /// file name is built.
        /// </summary>
        private string strDataFileToKhaiChinh = "";
        private string strFileNameExtend = "";
        private string fullNameDataFileToKhaiChinh = "";
        private int defaultDay;
        private int defaultMonth;
        private int defaultYear;
        /// <summary>Right padding of the form and gap between stacked rows, in pixels.</summary>
        private int ctrPadR = 10;
        private int ckbPadL = 5;
        private int numberColCheckBox = 3;
        private int widthPeriod;
        /// <summary>
        /// When true, the next UpdatePeriodByVerSion reloads the appendix list even without a
        /// version change; that call then clears it.
        /// </summary>
        private bool isCheckOptions;
        /// <summary>
        /// Set while ResetpnVT1_1CheckBox ticks and unticks boxes, so that the CheckedChanged
        /// events this raises are ignored instead of re-entering.
        /// </summary>
        private bool isResetting;
        private List<MaskedTextBox> listMaskedTextBox = new List<MaskedTextBox>();
        private List<CheckBox> listCheckBox = new List<CheckBox>();
        private List<ComboBox> listComboBox = new List<ComboBox>();
        private List<RadioButton> listRadioButton = new List<RadioButton>();

        #endregion

        public frmHTKKPeriod(XmlNode menuNode)
        {
            InitializeComponent();
            xmlNode = menuNode;
            // Each new period form replaces the session's menu node and starts a new, empty
            // session period.
            WinSettings.xmlMenuNode = menuNode;
            WinSettings.TTPeriodInfo = new HTKKPeriodInfo();
            ControlInit(menuNode);
            // The menu node must have a Validity with a Sheet carrying DataFile, otherwise the
            // constructor throws.
            XmlNode firstSheet = menuNode.SelectSingleNode("Validity/Sheet");
            strDataFileToKhaiChinh = firstSheet.Attributes["DataFile"].Value;
            // Starts as the first Validity; UpdatePeriodByVerSion compares its choice against this
            // node to decide whether anything changed.
            validityNode = menuNode.SelectSingleNode("Validity");
            FormInit();
        }

        /// <summary>
        /// Lays the form out once it is shown: before, no panel counts as visible.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            ShowLayout();
            SetDefaultValues();
            // The original declaration is selected before the version and appendix list are worked
            // out, so the KHBS row starts hidden and unticked.
            OptChinhthuc.Checked = true;
            UpdatePeriodByVerSion();
            // Called directly because UpdatePeriodByVerSion reloads the list only on a change and
            // only while the appendix panel is visible.
            LoadPhuLucSpread();
            Resize();
        }

        /// <summary>
        /// Which parts the form shows for the menu's period layout: month or quarter ("1"),
        /// quarter ("2"), year ("3"), a date ("5"), a date range within a year ("6"), a month
        /// range ("8"); other layouts follow the period type.
        /// </summary>
        private void ShowLayout()
        {
            string kind = strKieuKy;
            // Example: strKieuKy "4" is no known layout, so periodTypeValue decides; with "10" the
            // kind becomes "2" and only the quarter box is shown and ticked.
            if (kind != "1" && kind != "2" && kind != "3" && kind != "5" && kind != "6" && kind != "8")
            {
                switch (periodTypeValue)
                {
                    case "1": kind = "1"; break;
                    case "2": case "4": case "10": case "11": kind = "2"; break;
                    case "5": case "13": kind = "5"; break;
                    case "6": case "7": kind = "6"; break;
                    case "8": kind = "8"; break;
                    default: kind = "3"; break;
                }
            }
            ShowDetailpnVT1(true, true, kind == "6" || kind == "8", pnVT1_5DanhMucNghe.Visible, true);
            ShowDetailpnVT1_1CheckBox(false, kind == "1", false, kind == "1" || kind == "2", kind == "3" || kind == "6", kind == "8", kind == "5", false);
            ShowDetailpnVT1_4LanDauBoXung(false, true, false);
            ShowDetailpnMaHSDADT(false);
            pnThuHo.Visible = false;
            pnLan.Visible = false;
            if (kind == "1") chkTkhaiThang.Checked = periodTypeValue != "2";
            // && binds tighter than ||, so this reads (kind "1" with period type "2") or kind "2",
            // matching the month box left unticked on the line above.
            if (kind == "1" && periodTypeValue == "2" || kind == "2") chkTKQuy.Checked = true;
            if (kind == "3" || kind == "6") ckNam.Checked = true;
            if (kind == "5") chkTKLanPS.Checked = true;
            if (kind == "8") chkTuThangDenThang.Checked = true;
            // Run explicitly so the period parts match the box ticked, whether or not ticking
            // raised an event.
            ShowPeriodParts();
        }

        #region Period

        private void chkKyKeKhai_CheckedChanged(object sender, EventArgs e)
        {
            CheckBox ckb = sender as CheckBox;
            // Events raised while isResetting is set come from this form's own ticking and are not
            // handled again.
            if (ckb != null && !isResetting)
                ResetpnVT1_1CheckBox(ckb.Name, ckb.Checked, pnVT1_1CheckBox);
        }

        /// <summary>
        /// Keeps one checkbox of the panel ticked: ticking one unticks the others, and the one
        /// ticked cannot be unticked. For the period kinds the parts of the period shown follow.
        /// </summary>
        private void ResetpnVT1_1CheckBox(string name, bool isChecked, Panel pn)
        {
            if (isResetting) return;
            isResetting = true;
            try
            {
                CheckBox current = null;
                foreach (System.Windows.Forms.Control ctl in pn.Controls)
                    if (ctl.Name == name) current = ctl as CheckBox;
                if (current == null) return;
                // An untick is undone when no other visible box of the period panel stays ticked.
                // The return skips the refresh below, so unticking never changes the period.
                if (!isChecked)
                {
                    bool other = false;
                    foreach (System.Windows.Forms.Control ctl in pn.Controls)
                        if (ctl is CheckBox && ctl != current && ((CheckBox)ctl).Checked && ctl.Visible) other = true;
                    // Re-ticking raises CheckedChanged again, but isResetting is still set, so
                    // that event is ignored.
                    if (!other && current.Visible && pn == pnVT1_1CheckBox) current.Checked = true;
                    return;
                }
                // Only visible boxes are unticked; hidden ones keep their state, and GetPeriodInfo
                // reads them by its own priority order.
                foreach (System.Windows.Forms.Control ctl in pn.Controls)
                    if (ctl is CheckBox && ctl != current && ctl.Visible)
                        ((CheckBox)ctl).Checked = false;
            }
            finally
            {
                isResetting = false;
            }
            // The parts are shown before SetPeriodCustom, because GetPeriodInfo reads a value only
            // from panels that are visible.
            if (pn == pnVT1_1CheckBox)
            {
                ShowPeriodParts();
                SetPeriodCustom();
                UpdatePeriodByVerSion();
                Resize();
            }
        }

        /// <summary>
        /// Shows the month, quarter, half-year, day or range boxes of the period kind ticked.
        /// </summary>
        private void ShowPeriodParts()
        {
            bool thang = chkTkhaiThang.Checked, quy = chkTKQuy.Checked, ky = chkTKKy.Checked, nam = ckNam.Checked;
            bool lanPS = chkTKLanPS.Checked, tuThang = chkTuThangDenThang.Checked || chkTuQuyDenQuy.Checked;
            // The from/to date boxes appear for a year period only when the layout is "6" or the
            // period type is 6 or 7.
            bool khoangNgay = nam && (strKieuKy == "6" || periodTypeValue == "6" || periodTypeValue == "7");
            ShowDetailpnVT1_2NgayThangQuyNam(lanPS, thang || lanPS, ky, quy, true);
            ShowDetailpnVT1_3TuNgayDenNgay(chkTKhaiLanXB.Checked, khoangNgay, khoangNgay, tuThang, tuThang);
            pnVT1_3TuNgayDenNgay.Visible = khoangNgay || tuThang || chkTKhaiLanXB.Checked;
            SetWidthNgayThangNam(pnVT1_2NgayThangQuyNam);
        }

        /// <summary>
        /// Gives the day, month, half-year, quarter and year parts their widths.
        /// </summary>
        private void SetWidthNgayThangNam(Panel pn)
        {
            foreach (System.Windows.Forms.Control ctl in pn.Controls)
            {
                if (!(ctl is Panel)) continue;
                // The year part gets 80 pixels, the half-year part 90, and every other panel 70;
                // controls that are not panels keep their width.
                ctl.Width = ctl == pnNam ? 80 : (ctl == pnKy ? 90 : 70);
            }
        }

        private void cbbKyQuy_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Until the year has four characters, for example while "202" is still being typed,
            // the period is not re-read.
            if (mskYear.Text.Trim().Length == 4)
            {
                SetPeriodCustom();
                UpdatePeriodByVerSion();
            }
        }

        /// <summary>
        /// The quarter's dates for a fiscal year starting on the taxpayer's start day.
        /// </summary>
        private void setQuyByNgayBatDauTC(int quy, int nam)
        {
            // A start of "15/04" gives day 15 and month 4. A value without '/' falls back to 1
            // January, and a part that is not a number becomes 1.
            string[] start = (WinSettings.HTKKHeaderInfo.NgayBatDauNamTaiChinh ?? "01/01").Split('/');
            int day = start.Length > 1 ? ConvertHelpers.ConvertToInt(start[0], 1) : 1;
            int month = start.Length > 1 ? ConvertHelpers.ConvertToInt(start[1], 1) : 1;
            mskTuNgay.Text = GeneralFunctions.GetNgayDauQuy(quy, nam, month, day).ToString("dd/MM/yyyy");
            mskDenNgay.Text = GeneralFunctions.GetNgayCuoiQuy(quy, nam, month, day).ToString("dd/MM/yyyy");
        }

        /// <summary>
        /// Keeps a business line chosen for the VAT declaration.
        /// </summary>
        private void loadDMNN_01GTGT()
        {
            // Selects the first line only when the panel is shown, the list is not empty and
            // nothing is chosen yet, so an existing choice is kept.
            if (pnVT1_5DanhMucNghe.Visible && cboNganhKD.Items.Count > 0 && cboNganhKD.SelectedIndex < 0)
                cboNganhKD.SelectedIndex = 0;
        }

        /// <summary>
        /// Stores the period the form shows as the session's period.
        /// </summary>
        private void SetPeriodCustom()
        {
            // Writes into the session object in place, so every holder of WinSettings.TTPeriodInfo
            // sees the new values.
            GetPeriodInfo(WinSettings.TTPeriodInfo);
        }

        /// <summary>
        /// Reads the period, the kind of declaration and its options from the form.
        /// </summary>
        private void GetPeriodInfo(HTKKPeriodInfo periodInfo)
        {
            periodInfo.menuID = menuID;
            // Priority when several boxes are ticked: month, then quarter or quarter range, then
            // half-year, then day or issue number; year is the fallback when none is ticked.
            if (chkTkhaiThang.Checked) periodInfo.KieuKy = "M";
            else if (chkTKQuy.Checked || chkTuQuyDenQuy.Checked) periodInfo.KieuKy = "Q";
            else if (chkTKKy.Checked) periodInfo.KieuKy = "K";
            else if (chkTKLanPS.Checked || chkTKhaiLanXB.Checked) periodInfo.KieuKy = "D";
            else periodInfo.KieuKy = "Y";
            // Parts of hidden panels are read as "", so old text in a hidden box never reaches the
            // period. Example: a day of "5" becomes "05".
            periodInfo.Ngay = pnNgay.Visible ? mskDay.Text.Trim().PadLeft(2, '0') : "";
            periodInfo.Thang = pnThang.Visible ? mskMonth.Text.Trim().PadLeft(2, '0') : "";
            periodInfo.Quy = pnQuy.Visible ? cbbQuy.Text : "";
            periodInfo.Nam = mskYear.Text.Trim();
            periodInfo.TuNgay = pnTuNgay.Visible ? HTKKFormater.FormatDdmmyyyy(mskTuNgay.Text.Trim()) : "";
            periodInfo.DenNgay = pnDenNgay.Visible ? HTKKFormater.FormatDdmmyyyy(mskDenNgay.Text.Trim()) : "";
            periodInfo.TuThang = pnTuThang.Visible ? mskTuThang.Text.Trim() : "";
            periodInfo.DenThang = pnDenThang.Visible ? mskDenThang.Text.Trim() : "";
            periodInfo.LoaiToKhai = OptBosung.Checked ? "B" : "C";
            // An original declaration always carries SoLan "0".
            periodInfo.SoLan = OptBosung.Checked ? txtLan.Text.Trim() : "0";
            periodInfo.NgayLapKHBS = OptBosung.Checked ? HTKKFormater.FormatDdmmyyyy(mskNgayLapKHBS.Text.Trim()) : "";
            string nganh = pnVT1_5DanhMucNghe.Visible && cboNganhKD.SelectedValue != null ? cboNganhKD.SelectedValue.ToString() : "";
            // The business line goes to exactly one field: DonViTinhMa for layouts "26" and "38",
            // TieuMucHachToanVal for all others.
            periodInfo.TieuMucHachToanVal = strKieuKy == "26" || strKieuKy == "38" ? "" : nganh;
            periodInfo.DonViTinhMa = strKieuKy == "26" || strKieuKy == "38" ? nganh : "";
            periodInfo.MaHSDuAnDT = pnMaHSDNHT.Visible ? txtMaHSDNHT_DADT.Text.Trim() : "";
            periodInfo.ThuHo = pnThuHo.Visible ? txtThuHo.Text.Trim() : "";
            periodInfo.LanXuatBan = pnLanXuatBan.Visible ? txtLanXuatBan.Text.Trim() : "";
            periodInfo.DoanhNghiepHoatDongLienTuc = chkQTNamDau_KhongHoatDongLienTuc.Checked ? "KL" : "LT";
            periodInfo.CTDC = cbxCTDC.Checked;
            periodInfo.VersionXML = strVersionXML;
            // Cleared so that a value from an earlier read into the same object does not reach
            // SetKyKeKhai.
            periodInfo.kyKKhai = "";
            WinFnProcess.SetKyKeKhai(periodInfo);
        }

        /// <summary>
        /// Picks the menu's Validity in force on the period's first day (the latest StartDate not
        /// after it) with its template version, sheets and business class.
        /// </summary>
        private void UpdatePeriodByVerSion()
        {
            try
            {
                // The period is read into a scratch object, so the session period changes here
                // only through its VersionXML at the end.
                HTKKPeriodInfo period = new HTKKPeriodInfo();
                GetPeriodInfo(period);
                bool ok;
                // When the period has no readable first day, ok is false and every Validity
                // qualifies, so the latest start wins.
                DateTime from = HTKKFormater.ConvertToDateTime(period.TuNgay, out ok);
                XmlNode chosen = null;
                DateTime chosenStart = DateTime.MinValue;
                foreach (XmlNode validity in xmlNode.SelectNodes("Validity"))
                {
                    bool okStart;
                    DateTime start = HTKKFormater.ConvertToDateTime(validity.Attributes["StartDate"] == null ? "" : validity.Attributes["StartDate"].Value, out okStart);
                    if (!okStart) start = DateTime.MinValue;
                    // >= lets a later node with an equal start replace an earlier one. A missing
                    // or unreadable StartDate counts as the earliest date, so it qualifies for any
                    // period.
                    if ((chosen == null || start >= chosenStart) && (!ok || start <= from))
                    {
                        chosen = validity;
                        chosenStart = start;
                    }
                }
                // When every Validity starts after the period's first day, the first Validity is
                // used.
                if (chosen == null)
                    chosen = xmlNode.SelectSingleNode("Validity");
                // When the Validity has no VersionXML, the menu's own VersionXML is used, and the
                // menu must then carry that attribute.
                string version = chosen.Attributes["VersionXML"] != null ? chosen.Attributes["VersionXML"].Value : xmlNode.Attributes["VersionXML"].Value;
                bool changed = chosen != validityNode || version != strVersionXML;
                validityNode = chosen;
                startDate = chosen.Attributes["StartDate"] == null ? "" : chosen.Attributes["StartDate"].Value;
                elemList.Clear();
                foreach (XmlNode sheet in chosen.SelectNodes("Sheet"))
                    elemList.Add(sheet);
                if (changed && xmlNode.Attributes["Class"] != null)
                {
                    strVersionXML = version;
                    // The business class is found by name: Class, then APP_PREFIX, then the
                    // version without dots, so version "2.1" adds "21".
                    WinSettings.InstanceClass = WinDoWorkEvent.GetInstance(xmlNode.Attributes["Class"].Value + HTKKConfig.APP_PREFIX + version.Replace(".", ""));
                }
                strVersionXML = version;
                // The appendix list is rebuilt only while its panel is shown, because elemList has
                // just been replaced.
                if ((changed || isCheckOptions) && pnVT2_PhuLucKeKhai.Visible)
                    LoadPhuLucSpread();
                isCheckOptions = false;
                WinSettings.TTPeriodInfo.VersionXML = strVersionXML;
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, so the form stays open; fields assigned before
                // the failing step keep their new values.
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        #endregion

        #region Appendices

        /// <summary>
        /// Lists the declaration's sheets as ticks: the declaration itself always, the
        /// appendices as their Active flag says, the supplementary explanation only (and always)
        /// for a supplementary declaration.
        /// </summary>
        private void LoadPhuLucSpread()
        {
            try
            {
                // The session period is refreshed first, so the KHBS tick and row follow the
                // current supplementary choice.
                GetPeriodInfo(WinSettings.TTPeriodInfo);
                SheetView sheet = axfpsPhuLuc.Sheets[0];
                sheet.RowCount = elemList.Count;
                sheet.ColumnCount = 1;
                for (int i = 0; i < elemList.Count; i++)
                {
                    XmlNode elem = elemList[i];
                    bool isKhbs = elem.Attributes["SheetName"].Value == "KHBS";
                    CheckBoxCellType check = new CheckBoxCellType();
                    check.Caption = elem.Attributes["SheetName"].Value;
                    sheet.Cells[i, 0].CellType = check;
                    // The first sheet is the declaration itself and is always ticked; an appendix
                    // is ticked only when Active is "1".
                    bool active = i == 0 || (elem.Attributes["Active"] != null && elem.Attributes["Active"].Value == "1");
                    sheet.Cells[i, 0].Value = isKhbs ? OptBosung.Checked : active;
                    // The declaration and the KHBS row are locked, so their tick only ever follows
                    // the rules above.
                    sheet.Cells[i, 0].Locked = i == 0 || isKhbs;
                    sheet.Rows[i].Visible = !isKhbs || OptBosung.Checked;
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// The positions of the sheets ticked.
        /// </summary>
        private List<int> GetSheetsChosen()
        {
            List<int> sheets = new List<int>();
            for (int i = 0; i < elemList.Count; i++)
            {
                bool isKhbs = elemList[i].Attributes["SheetName"].Value == "KHBS";
                // The guard covers a grid with fewer rows than elemList, for example when
                // LoadPhuLucSpread failed; a missing row counts as unticked.
                bool ticked = i < axfpsPhuLuc.Sheets[0].RowCount && ConvertHelpers.ConvertToBool(axfpsPhuLuc.Sheets[0].Cells[i, 0].Value);
                // Example: sheets [declaration, appendix, KHBS] with the appendix unticked on a
                // supplementary declaration give positions [0, 2].
                if (i == 0 || (isKhbs ? OptBosung.Checked : ticked))
                    sheets.Add(i);
            }
            return sheets;
        }

        #endregion

        #region Buttons

        /// <summary>
        /// Checks the period chosen and opens the declaration for it: false, after the message of
        /// the first check that fails, when it cannot be opened.
        /// </summary>
        public bool ChonKyKeKhai()
        {
            // The checks short-circuit, so only the first failing one runs and shows its message.
            if (!CheckNgayThangNam() || !CheckTuNgayDenNgay() || !CheckTuThangDenThang())
                return false;
            // The session period is refreshed before the WinDoWorkEvent validators, which take no
            // period argument.
            GetPeriodInfo(WinSettings.TTPeriodInfo);
            // A supplementary declaration needs a positive occurrence number; text that is not a
            // number converts to 0 and is rejected.
            if (OptBosung.Checked && ConvertHelpers.ConvertToInt(txtLan.Text, 0) <= 0)
            {
                new frmMessage("0062", "3", "3", "Thông báo").ShowDialog();
                txtLan.Focus();
                return false;
            }
            if (!WinDoWorkEvent.ValidatePeriod_mskYear() || !WinDoWorkEvent.ValidatePeriod_axfpsPhuLuc(axfpsPhuLuc) || !WinDoWorkEvent.ValidatePeriod_ALL())
                return false;

            // A copy marked original ("C") makes GetFileNameBySheet use SoLan "1", which gives the
            // original declaration's file, whatever kind of declaration is being opened.
            HTKKPeriodInfo original = WinSettings.TTPeriodInfo.Clone();
            original.LoaiToKhai = "C";
            // The taxpayer's data folder is DATAFILES joined with the tax code, ending with a
            // separator.
            string folder = Path.Combine(HTKKConfig.DATAFILES, WinSettings.HTKKHeaderInfo.mst) + Path.DirectorySeparatorChar;
            fullNameDataFileToKhaiChinh = WinDoWorkEvent.GetFileNameBySheet(original, strDataFileToKhaiChinh, folder, strVersionXML);
            strFileNameExtend = WinFnProcess.GetDataFileNameExtend(WinSettings.TTPeriodInfo);
            string errorMess = "";
            if (!WinDoWorkEvent.CheckThangQuyTuNgayDenNgay(fullNameDataFileToKhaiChinh, strFileNameExtend, ref errorMess))
            {
                new frmMessage("", errorMess, "3", "3", "Thông báo").ShowDialog();
                return false;
            }
            List<int> sheets = GetSheetsChosen();
            // Hands over the menu, the Validity in force and the positions in elemList of the
            // sheets to open.
            WinSettings.myHTKKSystems.ShowToKhai(xmlNode, validityNode, sheets);
            return true;
        }

        private void btnDongY_Click(object sender, EventArgs e)
        {
            // The result is not used here; on failure the message has already been shown and the
            // form stays open.
            ChonKyKeKhai();
        }

        private void btnDong_Click(object sender, EventArgs e)
        {
            WinSettings.myHTKKSystems.ClosePeriod();
        }

        #endregion
    }
}
