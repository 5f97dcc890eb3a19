/*
 * Normalizes the period fields a user leaves on this form (month, year, from/to day, from/to month
 * and the supplementary-declaration date) and derives the dependent date ranges from the selected
 * month, quarter, year and period kind. Each Leave handler rewrites its own text first, then fills
 * the related fields. It compares the result with the stored values in WinSettings.TTPeriodInfo to
 * decide whether LoadPhuLucSpread runs, and most handlers then call UpdatePeriodByVerSion. The two
 * Check methods show a frmMessage dialog, focus the offending field and return false at the first
 * failed rule, or true otherwise. Branching throughout depends on the form fields menuID,
 * periodTypeValue and strKieuKy, and each method catches and logs its own exceptions through
 * HTKKFile.Log.
 */
using System;
using System.Windows.Forms;
using System.Drawing.Printing;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;

using System.Management;
using FarPoint.Win.Spread.CellType;

using TAX.HTKK.Business;
using HTKK;

using TAX.HTKK.Utilities.Control;
using TAX.HTKK.Utilities.Core;
using FarPoint.Win.Spread;

namespace HTKK
{
    public partial class frmHTKKPeriod : Form
    {
        #region [Phần sự kiện]
        /// <summary>
        /// Runs when focus leaves the month box, and empty text skips all work. The month is
        /// zero-padded before any comparison, so typing 3 becomes 03 and matches a stored 03
        /// without reloading the appendix grid.
        /// </summary>
        private void mskMonth_Leave(object sender, EventArgs e)
        {
            try
            {
                if (this.mskMonth.Text.Length > 0)
                {
                    if (this.pnVT2_PhuLucKeKhai.Visible)
                    {
                        this.mskMonth.Text = this.mskMonth.Text.PadLeft(2, '0');
                        //Load lại Phụ lục kê khai trong trường hợp việc thay đổi giá trị tháng
                        //dẫn đến thay đổi VersionDMMau
                        if (!this.mskMonth.Text.Equals(WinSettings.TTPeriodInfo.Thang))
                            this.LoadPhuLucSpread();
                    }
                    else
                    {
                        this.mskMonth.Text = this.mskMonth.Text.PadLeft(2, '0');
                    }
                    // For period type 11 with a monthly return, the from/to days are rebuilt as
                    // the whole calendar month. int.Parse throws on a non-numeric year or month;
                    // the catch logs it and the calls after this block in the handler are skipped.
                    if (periodTypeValue.Equals("11"))
                    {
                        int nam = int.Parse(mskYear.Text);
                        if (chkTkhaiThang.Checked)
                        {
                            int thang = int.Parse(mskMonth.Text);
                            mskTuNgay.Text = "01/" + thang.ToString().PadLeft(2, '0')+ "/" + nam.ToString();
                            // Last day of the month is the first day of the next month minus one
                            // day, e.g. month 2 of 2024 gives 01/03/2024, then 29/02/2024.
                            DateTime ngay = new DateTime(nam, thang, 1).AddMonths(1);
                            ngay = ngay.AddDays(-1);
                            mskDenNgay.Text = ngay.ToString("dd/MM/yyyy");

                        }

                    }
                    // These three calls run after the date fields are rewritten, so they see the
                    // new month. event_Leave receives the appendix grid, the form's control lists
                    // and the handler name as a string.
                    loadDMNN_01GTGT();
                    WinDoWorkEvent.event_Leave(axfpsPhuLuc, this.listCheckBox, this.listMaskedTextBox, this.listComboBox, this.listRadioButton, "mskMonth_Leave");
                    UpdatePeriodByVerSion();
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// When the period is month 12 of a monthly return or quarter 4 of a quarterly one, every
        /// appendix row is set through axfpsPhuLucSetAllValues(true) and the select-all box is
        /// disabled. Other periods leave the grid as it is. If no quarter item is selected, calling
        /// ToString on the null SelectedItem throws and the catch logs it.
        /// </summary>
        private void Period_31()
        {
            try
            {
                if (this.chkTkhaiThang.Checked && this.mskMonth.Text.Trim() == "12")
                {
                    this.axfpsPhuLucSetAllValues(true);
                    this.chkChonPhuLucKeKhaiAll.Enabled = false;
                }
                else
                {
                    if (this.chkTKQuy.Checked && this.cbbQuy.SelectedItem.ToString() == "4")
                    {
                        this.axfpsPhuLucSetAllValues(true);
                        this.chkChonPhuLucKeKhaiAll.Enabled = false;
                    }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Runs when focus leaves the year box and recomputes every period field that depends on
        /// the year. Later blocks overwrite earlier ones: the fiscal-year and quarter ranges are
        /// written first, then the period-type 11 block below replaces mskTuNgay and mskDenNgay
        /// again, so the order of these blocks decides the final dates.
        /// </summary>
        private void mskYear_Leave(object sender, EventArgs e)
        {
            try
            {
                if (this.mskYear.Text.Length > 0)
                {
                    // Fiscal-year start as day/month text. It is split on '/' below, with part 0
                    // used as the day and part 1 as the month.
                    string ngayBatDauNamTC = WinSettings.HTKKHeaderInfo.NgayBatDauNamTaiChinh;
                    //Check Nam la dang So
                    if (!HTKKFormater.IsYear(this.mskYear.Text))
                    {
                    }
                    else
                    {
                        // A valid year is round-tripped through DateUtils with the YYYY pattern,
                        // so the box holds the year in that output form.
                        var convert = new DateUtils();
                        DateTime? datemSkYear = convert.ToDate(mskYear.Text, "YYYY");
                        this.mskYear.Text = convert.ToString(datemSkYear.Value, "YYYY");
                    }
                    if (menuID.Equals("31"))
                    {
                        Period_31();
                    }
                    // For menu 28 with the yearly box checked, the month range is reset to 01 and
                    // 02 of the year only when the year differs from the stored TTPeriodInfo.Nam,
                    // so re-entering the same year keeps the current range. Other menus get 01 to
                    // 12, but only for a yearly, non-quarterly period whose month boxes are
                    // visible.
                    if (menuID.Equals("28"))
                    {
                        if (this.ckNam.Checked)
                        {
                            if (!mskYear.Text.Equals(WinSettings.TTPeriodInfo.Nam))
                            {
                                this.mskTuThang.Text = "01/" + mskYear.Text;
                                this.mskDenThang.Text = "02/" + mskYear.Text;
                            }
                        }
                    }
                    else
                    {
                        if (this.ckNam.Checked && !this.chkTKQuy.Checked && mskTuThang.Visible && mskDenThang.Visible)
                        {
                            this.mskTuThang.Text = "01/" + mskYear.Text;
                            this.mskDenThang.Text = "12/" + mskYear.Text;
                        }
                    }
                    if (this.mskTuNgay.Visible && this.mskDenNgay.Visible)
                    {
                        if (!ngayBatDauNamTC.Equals(""))
                        {
                            // The test is a substring search of the comma-separated text for
                            // menuID. Matching menus run from the fiscal-year start: e.g. start
                            // 01/04 and year 2024 give mskTuNgay 01/04/2024, and the end date
                            // comes from NgayCuoiNamTaiChinh(2024, 4, 1) formatted as DDMMYYYY. An
                            // empty fiscal start skips this whole block.
                            if ("03,78,58,53,54,A2,A5,A6,A7,B3,B4,C1,C2,C3,C4,C5".Contains(menuID))
                            {
                                string[] ngayBD = ngayBatDauNamTC.Split('/');

                                this.mskTuNgay.Text = ngayBatDauNamTC + "/" + mskYear.Text;
                                DateUtils converter = new DateUtils();
                                this.mskDenNgay.Text = converter.ToString(GeneralFunctions.NgayCuoiNamTaiChinh(ConvertHelpers.ConvertToInt(mskYear.Text, 0), ConvertHelpers.ConvertToInt(ngayBD[1],0), ConvertHelpers.ConvertToInt(ngayBD[0],0)), "DDMMYYYY"); 
                            }
                            else
                            {
                                // Kind 15 uses the selected quarter (SelectedIndex + 1) to pick
                                // the first and last month, and DaysInMonth gives the last day,
                                // e.g. months 4 and 6 of 2024 give 01/04/2024 to 30/06/2024. A
                                // year that does not parse leaves both boxes unchanged. Any other
                                // kind gets the full calendar year.
                                if (this.strKieuKy.Equals("15"))
                                {
                                    int quyBD = GeneralFunctions.QuarterToFirstMonth(this.cbbQuy.SelectedIndex + 1);
                                    int quyKT = GeneralFunctions.QuarterToLastMonth(this.cbbQuy.SelectedIndex + 1);
                                    int nam;
                                    if (int.TryParse(this.mskYear.Text.Trim(), out nam))
                                    {
                                        DateTime? start = new DateTime(nam, quyBD, 1);
                                        DateTime? end = new DateTime(nam, quyKT, DateTime.DaysInMonth(nam, quyKT));
                                        this.mskTuNgay.Text = start.Value.ToString("dd/MM/yyyy");
                                        this.mskDenNgay.Text = end.Value.ToString("dd/MM/yyyy");
                                    }
                                }
                                else
                                {
                                    this.mskTuNgay.Text = "01/01/" + mskYear.Text;
                                    this.mskDenNgay.Text = "31/12/" + mskYear.Text;
                                }
                                
                            }
                        }
                    }

                    // The visible month range follows TTPeriodInfo.KieuKy. Q writes the selected
                    // quarter's first and last month as MM/yyyy, and any other kind writes 01 to
                    // 12 of the year.
                    if(this.mskTuThang.Visible && this.mskDenThang.Visible)
                    {
                        if (WinSettings.TTPeriodInfo.KieuKy.Equals("Q"))
                        {
                            this.mskTuThang.Text = GeneralFunctions.QuarterToFirstMonth(this.cbbQuy.SelectedIndex + 1).ToString().PadLeft(2, '0') + "/" + mskYear.Text;
                            this.mskDenThang.Text = GeneralFunctions.QuarterToLastMonth(this.cbbQuy.SelectedIndex + 1).ToString().PadLeft(2, '0') + "/" + mskYear.Text;
                        }
                        else
                        {
                            this.mskTuThang.Text = "01/" + mskYear.Text;
                            this.mskDenThang.Text = "12/" + mskYear.Text;
                        }                        
                    }
                    // Period type 11 rebuilds the day range again, using the first matching rule.
                    // Kind 38 delegates to setQuyByNgayBatDauTC when quarter and year parse above
                    // zero. A monthly return takes the whole month. The cbbKy index picks months 1
                    // to 6 or 7 to 12. Otherwise the quarter bounds come from GetNgayDauQuy and
                    // GetNgayCuoiQuy.
                    if (periodTypeValue.Equals("11"))
                    {
                        int nam = int.Parse(mskYear.Text);
                        if (strKieuKy == "38")
                        {
                            if (TAX.HTKK.Utilities.Core.ConvertHelpers.ConvertToInt(cbbQuy.Text, 0) > 0 && TAX.HTKK.Utilities.Core.ConvertHelpers.ConvertToInt(mskYear.Text, 0) > 0)
                                setQuyByNgayBatDauTC(TAX.HTKK.Utilities.Core.ConvertHelpers.ConvertToInt(cbbQuy.Text, 0), TAX.HTKK.Utilities.Core.ConvertHelpers.ConvertToInt(mskYear.Text, 0));
                        }
                        else
                        if (chkTkhaiThang.Checked)
                        {
                            int thang = int.Parse(mskMonth.Text);
                            mskTuNgay.Text = "01/" + thang.ToString().PadLeft(2, '0') + "/" + nam.ToString();
                            // Same month-end rule as in mskMonth_Leave: the next month's first day
                            // minus one day.
                            DateTime ngay = new DateTime(nam, thang, 1).AddMonths(1);
                            ngay = ngay.AddDays(-1);
                            mskDenNgay.Text = ngay.ToString("dd/MM/yyyy");

                        }
                        else
                        if(chkTKKy.Checked)
                        {
                            if (cbbKy.SelectedIndex == 1)
                            {
                                mskTuNgay.Text = "01/07" + mskYear.Text;
                                // The end day is DaysInMonth of month 12, which is always 31. For
                                // index 0 the June count is always 30.
                                mskDenNgay.Text = DateTime.DaysInMonth(TAX.HTKK.Utilities.Core.ConvertHelpers.ConvertToInt(mskYear.Text, 0), 12).ToString() + "/12/" + mskYear.Text;
                            }
                            if (cbbKy.SelectedIndex == 0)
                            {
                                mskTuNgay.Text = "01/01" + mskYear.Text;
                                mskDenNgay.Text = DateTime.DaysInMonth(TAX.HTKK.Utilities.Core.ConvertHelpers.ConvertToInt(mskYear.Text, 0), 6).ToString() + "/06/" + mskYear.Text;
                            }
                        }
                        else
                        {
                            // int.Parse throws if the quarter text is not a number, and the catch
                            // then skips the grid reload and the later updates.
                            int quy = int.Parse(cbbQuy.Text);
                            DateTime tungay = GeneralFunctions.GetNgayDauQuy(quy, nam, 1, 1);
                            DateTime denngay = GeneralFunctions.GetNgayCuoiQuy(quy, nam, 1, 1);
                            mskTuNgay.Text = tungay.ToString("dd/MM/yyyy");
                            mskDenNgay.Text = denngay.ToString("dd/MM/yyyy");

                        }
                                          
                    }
                    // Compared after all rewrites, so the grid reloads only when the year differs
                    // from the stored TTPeriodInfo.Nam.
                    if (this.pnVT2_PhuLucKeKhai.Visible)
                    {
                        //Chi load phu luc khi thong tin Nam !=Nam trong gia tri hien tai
                        if (!this.mskYear.Text.Equals(WinSettings.TTPeriodInfo.Nam))
                            this.LoadPhuLucSpread();
                    }

                    // These calls run after the date fields are final, so they read the new year
                    // and range.
                    SetPeriodCustom();
                    UpdatePeriodByVerSion();
                    loadDMNN_01GTGT();

                    //Bổ sung: Mã HSDNHT/DADT đối với DN thuộc ngành Dầu khí
                    //Trường hợp Năm < 2021 sẽ disable mã HSDNHT
                    int selectedYear = ConvertHelpers.ConvertToInt(mskYear.Text, 0);
                    // Below the cutoff year the code field is disabled and cleared. At or above
                    // it, the field is only re-enabled and keeps its text. A year that fails to
                    // parse converts to 0 and counts as below.
                    if (selectedYear < 2021)
                    {
                        if (this.txtMaHSDNHT_DADT.Visible)
                        {
                            this.txtMaHSDNHT_DADT.Enabled = false;
                            this.txtMaHSDNHT_DADT.Text = "";
                        }  
                    }
                    else
                    {
                        if (this.txtMaHSDNHT_DADT.Visible)
                        {
                            this.txtMaHSDNHT_DADT.Enabled = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Only a parseable from-day is reformatted as dd/MM/yyyy and compared with the stored
        /// TTPeriodInfo.TuNgay to decide on a grid reload. UpdatePeriodByVerSion runs in both
        /// cases.
        /// </summary>
        private void mskTuNgay_Leave(object sender, EventArgs e)
        {
            try
            {
                bool ok;
                DateTime date = HTKKFormater.ConvertToDateTime(this.mskTuNgay.Text, out ok);

                if (!ok)
                {
                }
                else
                {
                    this.mskTuNgay.Text = HTKKFormater.FormatDdmmyyyy(this.mskTuNgay.Text);
                    if (this.pnVT2_PhuLucKeKhai.Visible)
                    {
                        //Load lại phụ lục mỗi khi value Tùngày thay đổi khác giá trị cũ
                        if (!this.mskTuNgay.Text.Equals(WinSettings.TTPeriodInfo.TuNgay))
                            this.LoadPhuLucSpread();
                    }
                }
                UpdatePeriodByVerSion();
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }            
        }

        /// <summary>
        /// Same steps as mskTuNgay_Leave for the to-day box, compared with TTPeriodInfo.DenNgay.
        /// </summary>
        private void mskDenNgay_Leave(object sender, EventArgs e)
        {
            try
            {
                bool ok;
                DateTime date = HTKKFormater.ConvertToDateTime(this.mskDenNgay.Text, out ok);
                if (!ok)
                {
                }
                else
                {
                    this.mskDenNgay.Text = HTKKFormater.FormatDdmmyyyy(this.mskDenNgay.Text);
                    if (this.pnVT2_PhuLucKeKhai.Visible)
                    {
                        //Load lại phụ lục mỗi khi value Đếnngày thay đổi khác giá trị cũ
                        if (!this.mskDenNgay.Text.Equals(WinSettings.TTPeriodInfo.DenNgay))
                            this.LoadPhuLucSpread();
                    }
                } 

                UpdatePeriodByVerSion();
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// The month text is prefixed with day 01 so the day formatter can normalise it. Only a
        /// full 10-character dd/MM/yyyy result is used: Substring(3, 7) keeps MM/yyyy (01/03/2024
        /// gives 03/2024), while in from-quarter-to-quarter mode Substring(4, 6) keeps one digit
        /// and the year (01/02/2024 gives 2/2024). Shorter results leave the box untouched.
        /// </summary>
        private void mskTuThang_Leave(object sender, EventArgs e)
        {
            try
            {
                //format mmyyyy: Tu thang/Den thang
                string strDdmmyyyy = HTKKFormater.FormatDdmmyyyy("01/" + this.mskTuThang.Text);
                if (strDdmmyyyy.Length == 10)
                {
                    if (chkTuQuyDenQuy.Checked)
                        mskTuThang.Text = strDdmmyyyy.Substring(4, 6);
                    else
                        mskTuThang.Text = strDdmmyyyy.Substring(3, 7);
                }
                if (menuID == "A4")
                {
                    string[] arrStrMskDenThang = mskDenThang.Text.Split(new char[] { '/' });
                    if (arrStrMskDenThang != null && arrStrMskDenThang.Length > 1)
                    {
                        if (cboNganhKD.SelectedValue.Equals("0039"))
                        {
                            if (ConvertHelpers.ConvertToInt(arrStrMskDenThang[1], 0) >= 2021)
                            {
                                txtMaHSDNHT_DADT.Enabled = true;
                            }
                            else
                            {
                                txtMaHSDNHT_DADT.Enabled = false;
                                txtMaHSDNHT_DADT.Text = "";
                            }
                        }
                        else
                        {
                            txtMaHSDNHT_DADT.Enabled = false;
                            txtMaHSDNHT_DADT.Text = "";
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Same normalisation as mskTuThang_Leave, applied to the to-month box.
        /// </summary>
        private void mskDenThang_Leave(object sender, EventArgs e)
        {
            try
            {
                string strDdmmyyyy = HTKKFormater.FormatDdmmyyyy("01/" + this.mskDenThang.Text);
                if (strDdmmyyyy.Length == 10)
                {
                    if (chkTuQuyDenQuy.Checked)
                        mskDenThang.Text = strDdmmyyyy.Substring(4, 6);
                    else
                        mskDenThang.Text = strDdmmyyyy.Substring(3, 7);
                }

                if (menuID == "A4")
                {
                    string[] arrStrMskDenThang = mskDenThang.Text.Split(new char[] { '/' });
                    if(arrStrMskDenThang != null && arrStrMskDenThang.Length > 1)
                    {
                        if (cboNganhKD.SelectedValue.Equals("0039"))
                        {
                            if (ConvertHelpers.ConvertToInt(arrStrMskDenThang[1], 0) >= 2021)
                            {
                                txtMaHSDNHT_DADT.Enabled = true;
                            }
                            else
                            {
                                txtMaHSDNHT_DADT.Enabled = false;
                                txtMaHSDNHT_DADT.Text = "";
                            }
                        }
                        else
                        {
                            txtMaHSDNHT_DADT.Enabled = false;
                            txtMaHSDNHT_DADT.Text = "";
                        }
                    }
                    
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// The mask's '/' separators and '_' prompt characters are stripped first, so a box holding
        /// only the empty mask is left alone instead of being reformatted.
        /// </summary>
        private void mskNgayLapKHBS_Leave(object sender, EventArgs e)
        {
            try
            {
                if (!HTKKFormater.isNullString(this.mskNgayLapKHBS.Text.Replace("/", "").Replace("_", "")))
                {
                    string date = HTKKFormater.FormatDdmmyyyy(this.mskNgayLapKHBS.Text);
                    this.mskNgayLapKHBS.Text = date;
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        #endregion

        /// <summary>
        /// Validates the day range only when both day panels are visible, and returns true without
        /// checks otherwise. Each rule below shows its message, focuses a box and returns false at
        /// once, so only the first failure is reported. resultCheck is also the out flag of the two
        /// parses, so a parse failure returns false directly.
        /// </summary>
        private bool CheckTuNgayDenNgay()
        {
            bool resultCheck = true;
            try
            {
                string kieuKy = WinSettings.TTPeriodInfo.KieuKy;
                if (this.pnTuNgay.Visible & this.pnDenNgay.Visible)
                {

                    DateTime date = HTKKFormater.ConvertToDateTime(this.mskTuNgay.Text, out resultCheck);
                    if (!resultCheck)
                    {
                        var error = new frmMessage("0071", "3", "1", "Thông báo");
                        error.ShowDialog();
                        this.mskTuNgay.Focus();
                        return resultCheck;
                    }
                    DateTime date2 = HTKKFormater.ConvertToDateTime(this.mskDenNgay.Text, out resultCheck);
                    if (!resultCheck)
                    {
                        var error = new frmMessage("0071", "3", "1", "Thông báo");
                        error.ShowDialog();
                        this.mskDenNgay.Focus();
                        return resultCheck;
                    }
                    if (date > date2)
                    {
                        var error = new frmMessage("0069", "3", "1", "Thông báo");
                        error.ShowDialog();
                        this.mskDenNgay.Focus();
                        resultCheck = false;
                        return resultCheck;
                    }
                    string[] arrTuNgay = this.mskTuNgay.Text.Split('/');
                    string[] arrDenNgay = this.mskDenNgay.Text.Split('/');
                    // Both dates are reduced to MMyyyy, with the month padded to two digits, for
                    // GetSoThang. Adding 1 counts both end months, and a result above 15 is
                    // rejected except for menus 30, 82 and 80.
                    if (DateUtils.GetSoThang(arrTuNgay[1].PadLeft(2, '0') + arrTuNgay[2], arrDenNgay[1].PadLeft(2, '0') + arrDenNgay[2]) + 1 > 15
                        && menuID != "30" && menuID != "82" && menuID != "80")
                    {
                        var error = new frmMessage("0068", "3", "1", "Thông báo");
                        error.ShowDialog();
                        this.mskDenNgay.Focus();
                        resultCheck = false;
                        return resultCheck;
                    }

                    #region Check thời gian
                    // Menus 03 and 83 require the chosen year to lie between the years of the two
                    // dates, e.g. 01/04/2023 to 31/03/2024 accepts 2023 and 2024 but not 2025.
                    if (menuID.Equals("03") || menuID.Equals("83"))
                    {
                        if (((ConvertHelpers.ConvertToInt(mskYear.Text, 0) < ConvertHelpers.ConvertToInt(arrTuNgay[2], 0) ||
                            ConvertHelpers.ConvertToInt(mskYear.Text, 0) > ConvertHelpers.ConvertToInt(arrDenNgay[2], 0))))
                        {
                            var error = new frmMessage("0480", "3", "1", "Thông báo");
                            error.ShowDialog();
                            this.mskDenNgay.Focus();
                            resultCheck = false;
                            return resultCheck;
                        }
                    }
                    // Only the start date is compared with the current time here. A to-date in the
                    // future is handled for some menus further down.
                    if (date > DateTime.Now)
                    {
                        var error = new frmMessage("0401", "3", "1", "Thông báo");
                        error.ShowDialog();
                        this.mskDenNgay.Focus();
                        resultCheck = false;
                        return resultCheck;
                    }
                    // For these menus, a quarterly kind requires the range to stay inside the
                    // selected quarter's bounds and to start no earlier than a fixed cutoff, which
                    // differs for menu 62. A monthly kind requires the range to stay inside the
                    // month built from mskYear and mskMonth. Both branches parse the boxes again
                    // with the dd/MM/yyyy pattern.
                    if (menuID.Equals("68") || menuID.Equals("14") ||
                            menuID.Equals("13") || (menuID.Equals("65") &&
                            cbbQuy.Visible) || (menuID.Equals("18") || menuID.Equals("38"))
                            || menuID.Equals("62"))
                    {
                        if (kieuKy.Equals("Q"))
                        {
                            if (this.mskTuNgay.Visible && this.mskDenNgay.Visible)
                            {
                                DateTime fromDateTime = ConvertHelpers.ConvertToDateTime(mskTuNgay.Text, "dd/MM/yyyy");
                                DateTime toDateTime = ConvertHelpers.ConvertToDateTime(mskDenNgay.Text, "dd/MM/yyyy");
                                DateTime start = GeneralFunctions.GetNgayDauQuy(ConvertHelpers.ConvertToInt(cbbQuy.Text, 0), ConvertHelpers.ConvertToInt(mskYear.Text, 0), 1, 1);
                                DateTime finish = GeneralFunctions.GetNgayCuoiQuy(ConvertHelpers.ConvertToInt(cbbQuy.Text, 0), ConvertHelpers.ConvertToInt(mskYear.Text, 0), 1, 1);
                                if (DateTime.Compare(toDateTime, finish) > 0)
                                {
                                    var error = new frmMessage("0255", "3", "1", "Thông báo");
                                    error.ShowDialog();
                                    this.mskDenNgay.Focus();
                                    resultCheck = false;
                                    return resultCheck;
                                }
                                if (DateTime.Compare(fromDateTime, start) < 0)
                                {
                                    var error = new frmMessage("0256", "3", "1", "Thông báo");
                                    error.ShowDialog();
                                    this.mskTuNgay.Focus();
                                    resultCheck = false;
                                    return resultCheck;
                                }
                                if (menuID.Equals("62"))
                                {
                                    if (DateTime.Compare(fromDateTime, new DateTime(2014, 1, 1)) < 0)
                                    {
                                        var error = new frmMessage("0416", "3", "1", "Thông báo");
                                        error.ShowDialog();
                                        this.mskTuNgay.Focus();
                                        resultCheck = false;
                                        return resultCheck;
                                    }
                                }
                                else
                                {
                                    if (DateTime.Compare(fromDateTime, new DateTime(2011, 1, 1)) < 0)
                                    {
                                        var error = new frmMessage("0257", "3", "1", "Thông báo");
                                        error.ShowDialog();
                                        this.mskTuNgay.Focus();
                                        resultCheck = false;
                                        return resultCheck;
                                    }
                                }
                            }
                        }
                        else
                            if (kieuKy.Equals("M"))
                        {
                            if (this.mskTuNgay.Visible && this.mskDenNgay.Visible)
                            {
                                DateTime fromDateTime = ConvertHelpers.ConvertToDateTime(mskTuNgay.Text, "dd/MM/yyyy");
                                DateTime toDateTime = ConvertHelpers.ConvertToDateTime(mskDenNgay.Text, "dd/MM/yyyy");
                                // Month bounds run from the first day of the selected month to the
                                // day before the next month's first, e.g. 02/2023 gives 01/02/2023
                                // to 28/02/2023.
                                var start = new DateTime(ConvertHelpers.ConvertToInt(mskYear.Text, 0), ConvertHelpers.ConvertToInt(mskMonth.Text, 0), 1);
                                var finish = start.AddMonths(1);
                                finish = finish.AddDays(-1);
                                if (DateTime.Compare(toDateTime, finish) > 0)
                                {
                                    var error = new frmMessage("0319", "3", "1", "Thông báo");
                                    error.ShowDialog();
                                    this.mskDenNgay.Focus();
                                    resultCheck = false;
                                    return resultCheck;
                                }
                                if (DateTime.Compare(fromDateTime, start) < 0)
                                {
                                    var error = new frmMessage("0318", "3", "1", "Thông báo");
                                    error.ShowDialog();
                                    this.mskDenNgay.Focus();
                                    resultCheck = false;
                                    return resultCheck;
                                }
                            }
                        }
                    }
                    // These menus reject a to-date in a later month than today. Comparing first
                    // days of months lets any day of the current month pass: on 15/06 a to-date of
                    // 30/06 gives 01/06 on both sides and is accepted, while 01/07 is not.
                    if (menuID.Equals("80") || menuID.Equals("82") || menuID.Equals("03") || menuID.Equals("83"))
                    {
                        var firstDayOfMonth = new DateTime(date2.Year, date2.Month, 1);
                        var nowFirstDayOfMonth = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
                        if (DateTime.Compare(nowFirstDayOfMonth, firstDayOfMonth) < 0)
                        {
                            var error = new frmMessage("0247", "3", "1", "Thông báo");
                            error.ShowDialog();
                            this.mskDenNgay.Focus();
                            resultCheck = false;
                            return resultCheck;
                        }
                    }
                    #endregion
                }

                return resultCheck;
            }
            catch (Exception ex)
            {
                // The catch returns resultCheck as it stood, so an exception raised after both
                // dates parsed yields true.
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return resultCheck;
            }
        }

        /// <summary>
        /// Validates the month range only when both month panels are visible and
        /// from-quarter-to-quarter mode is off; otherwise it returns true. Each month is parsed as
        /// day 01, so fromDateTime and toDateTime are month starts. As in CheckTuNgayDenNgay, the
        /// first failed rule shows its message, focuses a box and returns false.
        /// </summary>
        private bool CheckTuThangDenThang()
        {
            bool resultCheck = true;
            try
            {
                if (this.pnTuThang.Visible && this.pnDenThang.Visible&&!chkTuQuyDenQuy.Checked)
                {
                    DateTime fromDateTime = HTKKFormater.ConvertToDateTime("01/" + this.mskTuThang.Text, out resultCheck);
                    if (!resultCheck)
                    {
                        var error = new frmMessage("0018", "3", "1", "Thông báo");
                        error.ShowDialog();
                        this.mskTuThang.Focus();
                        return resultCheck;
                    }

                    DateTime toDateTime = HTKKFormater.ConvertToDateTime("01/" + this.mskDenThang.Text, out resultCheck);
                    if (!resultCheck)
                    {
                        var error = new frmMessage("0018", "3", "1", "Thông báo");
                        error.ShowDialog();
                        this.mskDenThang.Focus();
                        return resultCheck;
                    }

                    #region Check thời gian
                    if (fromDateTime > toDateTime)
                    {
                        var error = new frmMessage("0097", "3", "1", "Thông báo");
                        error.ShowDialog();
                        this.mskDenThang.Focus();
                        resultCheck = false;
                        return resultCheck;
                    }
                    if(menuID == "44")
                    {
                        #region ThuTN MT TT 40/2019/TT-BTC TKhai 44
                        string tuThang = mskTuThang.Text;
                        string denThang = mskDenThang.Text;
                        string year = mskYear.Text;
                        // Contains is a substring test, so the year only has to appear somewhere
                        // in the MM/yyyy text.
                        if (!tuThang.Contains(year))
                        {
                            var error = new frmMessage("0336", "3", "1", "Thông báo");
                            error.ShowDialog();
                            this.mskTuThang.Focus();
                            return false;
                        }
                        // Inclusive month count is (end year - start year) * 12 + end month -
                        // start month + 1. For example, 11/2023 to 02/2025 gives 24 + 2 - 11 + 1 =
                        // 16, which exceeds 15 and is rejected.
                        int result = ((ConvertHelpers.ConvertToDateTime(denThang, "MM/yyyy").Year - ConvertHelpers.ConvertToDateTime(tuThang, "MM/yyyy").Year) * 12) + ConvertHelpers.ConvertToDateTime(denThang, "MM/yyyy").Month - ConvertHelpers.ConvertToDateTime(tuThang, "MM/yyyy").Month + 1;
                        if (result > 15)
                        {
                            var error = new frmMessage("0335", "3", "1", "Thông báo");
                            error.ShowDialog();
                            this.mskDenThang.Focus();
                            return false;
                        }
                        #endregion
                    }
                    // For menus whose id is found in this text, the range is capped at 12
                    // inclusive months and the start year must equal mskYear. Menu 33 also
                    // requires the end year to equal it.
                    if ("52,57,95,39,33,37,29".Contains(menuID))
                    {
                        if (DateUtils.GetSoThang(mskTuThang.Text.Replace("/", ""), mskDenThang.Text.Replace("/", "")) + 1 > 12)
                        {
                            var error = new frmMessage("0339", "3", "1", "Thông báo");
                            error.ShowDialog();
                            this.mskDenThang.Focus();
                            resultCheck = false;
                            return resultCheck;
                        }
                        string[] arrTuThang = this.mskTuThang.Text.Split('/');
                        if (arrTuThang.Length == 2)
                        {
                            if (!arrTuThang[1].Equals(this.mskYear.Text))
                            {
                                var error = new frmMessage("0336", "3", "1", "Thông báo");
                                error.ShowDialog();
                                this.mskTuThang.Focus();
                                resultCheck = false;
                                return resultCheck;
                            }
                        }                      
                        if (menuID == "33")
                        {
                            if (!toDateTime.Year.ToString().Equals(mskYear.Text))
                            {
                                var error = new frmMessage("0435", "3", "1", "Thông báo");
                                error.ShowDialog();
                                this.mskTuThang.Focus();
                                resultCheck = false;
                                return resultCheck;
                            }
                        }

                    }
                    else
                    {
                        if (this.mskTuThang.Visible && this.mskDenThang.Visible)
                        {
                            // Menu 35 must stay inside the selected quarter. The to-month is
                            // extended to its last day (month start plus one month, minus one day)
                            // before it is compared with the quarter end.
                            if (menuID.Equals("35"))
                            {
                                DateTime start = GeneralFunctions.GetNgayDauQuy(ConvertHelpers.ConvertToInt(cbbQuy.Text, 0), ConvertHelpers.ConvertToInt(mskYear.Text, 0), 1, 1);
                                DateTime finish = GeneralFunctions.GetNgayCuoiQuy(ConvertHelpers.ConvertToInt(cbbQuy.Text, 0), ConvertHelpers.ConvertToInt(mskYear.Text, 0), 1, 1);
                                DateTime fromDateTime3 = ConvertHelpers.ConvertToDateTime("01/" + mskTuThang.Text, "dd/MM/yyyy");
                                DateTime toDateTime2 = ConvertHelpers.ConvertToDateTime("01/" + mskDenThang.Text, "dd/MM/yyyy");
                                toDateTime2 = toDateTime2.AddMonths(1);
                                toDateTime2 = toDateTime2.AddDays(-1);
                                if (DateTime.Compare(fromDateTime3, start) < 0 || DateTime.Compare(toDateTime2, finish) > 0)
                                {
                                    var error = new frmMessage("0365", "3", "1", "Thông báo");
                                    error.ShowDialog();
                                    this.mskDenThang.Focus();
                                    resultCheck = false;
                                    return resultCheck;
                                }
                            }
                            else
                            if(menuID != "A4")
                            {
                                if (DateUtils.GetSoThang(this.mskTuThang.Text.Replace("/", ""), this.mskDenThang.Text.Replace("/", "")) + 1 > 15)
                                {
                                    var error = new frmMessage("0335", "3", "1", "Thông báo");
                                    error.ShowDialog();
                                    this.mskDenThang.Focus();
                                    resultCheck = false;
                                    return resultCheck;
                                }
                                string[] arrTuThang = this.mskTuThang.Text.Split('/');
                           
                                if (arrTuThang.Length == 2)
                                {
                                    if (ConvertHelpers.ConvertToInt(mskYear.Text, 0) > 0)
                                        if (!arrTuThang[1].Equals(mskYear.Text))
                                        {
                                            var error = new frmMessage("0336", "3", "1", "Thông báo");
                                            error.ShowDialog();
                                            this.mskTuThang.Focus();
                                            resultCheck = false;
                                            return resultCheck;
                                        }
                                }
                            }
                        }
                    }

                    // Both values are month starts, so a range ending in the current month passes,
                    // while one starting in a future month fails. Menu 28 may also end in a future
                    // month.
                    if (fromDateTime > DateTime.Today)
                    {
                        var error = new frmMessage("0470", "3", "1", "Thông báo");
                        error.ShowDialog();
                        this.mskTuThang.Focus();
                        resultCheck = false;
                        return resultCheck;
                    }

                    if (toDateTime > DateTime.Today)
                    {
                        if (menuID != "28")
                        {
                            var error = new frmMessage("0471", "3", "1", "Thông báo");
                            error.ShowDialog();
                            this.mskDenThang.Focus();
                            resultCheck = false;
                            return resultCheck;
                        }
                    }

                    #endregion
                }
                // Reached when either month panel is hidden, quarter mode is on, or every rule
                // passed.
                return true;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return resultCheck;
            }
        }
    }
}
