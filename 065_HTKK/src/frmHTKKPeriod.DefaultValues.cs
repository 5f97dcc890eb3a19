/*
 * Fills the period-selection form's inputs with a default tax period taken from the system clock,
 * chosen by the period type code in periodTypeValue. SetDefaultValues first runs LoadDefaultInfor,
 * which stores today's day, month and year in the defaultDay, defaultMonth and defaultYear fields
 * and writes month, year, quarter or date-range text for the matching type, then calls
 * SetPeriodCustom. SetDefaultValues then runs SetDefaultView, which pads the day and month text
 * and, for some menus, turns the from/to date boxes on or off. A failure while loading is logged
 * and rethrown, so SetPeriodCustom and SetDefaultView are not reached.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Globalization;
using System.Windows.Forms;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Business;

namespace HTKK
{
    public partial class frmHTKKPeriod : Form
    {
        private void SetDefaultValues() 
        {
            /*
             * Do không sử dụng cách so sánh DateTime.Now > 1/6/XXXX 
             * để tránh trường hợp mà ngày hiện tại của máy người dùng đã bị thay đổi
             */
            LoadDefaultInfor();

            // This must run after LoadDefaultInfor, because it pads the day and month text written
            // there and reads the state of the controls set up by then.
            SetDefaultView();
        }
        private void LoadDefaultInfor() 
        {
            try
            {
                // These fields are shared with the rest of the form. The quarter branches below
                // read DateTime.Now.Month again instead of using them.
                defaultDay = DateTime.Now.Day;
                defaultMonth = DateTime.Now.Month; ;
                defaultYear = DateTime.Now.Year;
                int day = defaultDay;
                int month = defaultMonth;
                int year = defaultYear;

                // Monthly type defaults to the previous month and rolls back across the year, e.g.
                // January 2024 gives "12" and "2023", and March gives "02".
                if (periodTypeValue.Equals("1")) //Loai ky la thang
                {
                    if (month == 1)
                    {
                        month = 12;
                        year -= 1;
                    }
                    else
                    {
                        month--;
                    }
                    mskMonth.Text = month.ToString().PadLeft(2, '0');
                    mskYear.Text = year.ToString();
                }

                else if (periodTypeValue.Equals("2")) //Loai ky la quy
                {
                    // Quarterly defaults point to the previous quarter. Months 10–12 select index
                    // 2, 7–9 index 1, 4–6 index 0, and 1–3 index 3 with the previous year, e.g.
                    // February 2024 gives index 3 and 2023. The ranges do not overlap, so exactly
                    // one block runs. Types "4", "10" and the calendar case of "11" repeat the
                    // same mapping.
                    if (DateTime.Now.Month <= 12 && DateTime.Now.Month > 9)
                    {
                        cbbQuy.SelectedIndex = 2;
                        mskYear.Text = defaultYear.ToString();
                    }
                    if (DateTime.Now.Month <= 9 && DateTime.Now.Month > 6)
                    {
                        cbbQuy.SelectedIndex = 1;
                        mskYear.Text = defaultYear.ToString();
                    }
                    if (DateTime.Now.Month <= 6 && DateTime.Now.Month > 3)
                    {
                        cbbQuy.SelectedIndex = 0;
                        mskYear.Text = defaultYear.ToString();
                    }
                    if (DateTime.Now.Month <= 3 && DateTime.Now.Month > 0)
                    {
                        cbbQuy.SelectedIndex = 3;
                        mskYear.Text = (defaultYear - 1).ToString();
                    }
                }
                else if (periodTypeValue.Equals("4")) //Loai ky la quy (dung cho to khai 03-CNKD yeu cau)
                {
                    if (DateTime.Now.Month <= 12 && DateTime.Now.Month > 9)
                    {
                        cbbQuy.SelectedIndex = 2;
                        mskYear.Text = defaultYear.ToString();
                    }
                    if (DateTime.Now.Month <= 9 && DateTime.Now.Month > 6)
                    {
                        cbbQuy.SelectedIndex = 1;
                        mskYear.Text = defaultYear.ToString();
                    }
                    if (DateTime.Now.Month <= 6 && DateTime.Now.Month > 3)
                    {
                        cbbQuy.SelectedIndex = 0;
                        mskYear.Text = defaultYear.ToString();
                    }
                    if (DateTime.Now.Month <= 3 && DateTime.Now.Month > 0)
                    {
                        cbbQuy.SelectedIndex = 3;
                        mskYear.Text = (defaultYear - 1).ToString();
                    }
                }

                /**
                 *   3:Loai ky la nam  
                 **/
                else if (periodTypeValue.Equals("3"))
                {
                    // Yearly type: menu "63" defaults to the current year, every other menu to the
                    // previous one.
                    if (menuID.Equals("63"))
                    {
                        mskYear.Text = defaultYear.ToString();
                    }
                    else
                        mskYear.Text = (defaultYear - 1).ToString();
                }

                /**
                 *   6: Loai ky la hoat dong tung lan phat sinh  
                 **/
                else if (periodTypeValue.Equals("6"))
                {
                    // The range runs from 1 January of the year returned by
                    // DateUtils.GetNamHienTai(1, 1) less one, up to the day before the same date a
                    // year later, i.e. 01/01/Y to 31/12/Y.
                    int started = 1, ended = 1;
                    year = DateUtils.GetNamHienTai(started, ended);
                    year -= 1;
                    DateTime nbd = new DateTime(year, started, ended);
                    DateTime nkt = nbd.AddMonths(12);
                    nkt = nkt.AddDays(-1);
                    mskYear.Text = year.ToString();
                    mskTuNgay.Text = nbd.ToString("dd/MM/yyyy");
                    mskDenNgay.Text = nkt.ToString("dd/MM/yyyy");
                }
                /*** 7: FiscalYear */
                else if (periodTypeValue.Equals("7"))
                {
                    // The fiscal-year start is a "day/month" string, and "01/01" is used when it
                    // is empty.
                    string ngayBatDauNamTC = WinSettings.HTKKHeaderInfo.NgayBatDauNamTaiChinh;
                    if (string.IsNullOrEmpty(ngayBatDauNamTC))
                    {
                        ngayBatDauNamTC = "01/01";
                    }
                    string[] arrNgayBatDauNamTC = ngayBatDauNamTC.Split('/');
                    // Despite the names, started holds the day and ended the month. For "01/04"
                    // and a year of 2023, the range is 01/04/2023 to 31/03/2024. Non-numeric parts
                    // or a missing '/' throw here and reach the catch block.
                    int started = short.Parse(arrNgayBatDauNamTC[0]), ended = short.Parse(arrNgayBatDauNamTC[1]);
                    year = DateUtils.GetNamHienTai(started, ended);
                    year -= 1;
                    DateTime nbd = new DateTime(year, ended, started);
                    DateTime nkt = nbd.AddMonths(12);
                    nkt = nkt.AddDays(-1);
                    mskYear.Text = year.ToString();
                    mskTuNgay.Text = nbd.ToString("dd/MM/yyyy", CultureInfo.CurrentCulture);
                    mskDenNgay.Text = nkt.ToString("dd/MM/yyyy");
                }
                /**
     *   5:Loai ky tinh thue la ngay cu the(HoaDon)  
     **/
                else if (periodTypeValue.Equals("5"))
                {
                    // Types "5" and "13" both default to today's full date.
                    mskYear.Text = defaultYear.ToString();
                    mskMonth.Text = defaultMonth.ToString().PadLeft(2, '0');
                    mskDay.Text = defaultDay.ToString().PadLeft(2, '0');
                }
                /**
                *   13:Loai ky tinh thue la ngay cu the (Tobacco)  
                **/
                else if (periodTypeValue.Equals("13"))
                {
                    mskYear.Text = defaultYear.ToString();
                    mskMonth.Text = defaultMonth.ToString().PadLeft(2, '0');
                    mskDay.Text = defaultDay.ToString().PadLeft(2, '0');
                }
                /**
                 *   14: Loại kỳ tính thuế là tháng trước (Ngày Khóa sổ) 
                 **/
                else if (periodTypeValue.Equals("14"))
                {
                }
                /**
                 *   8: Loại kỳ tính thuế năm trước (Sổ chi tiết hàng hóa, dịch vụ bán ra theo tháng trong năm 01-1/BK-HĐĐT)
                 **/
                else if (periodTypeValue.Equals("8"))
                {
                    // Previous year, covering months "01/Y" through "12/Y".
                    year = defaultYear;
                    year -= 1;
                    mskYear.Text = year.ToString();
                    mskTuThang.Text = "01/" + year.ToString();
                    mskDenThang.Text = "12/" + year.ToString();
                }
                /**
                 * Luật tương đương HTKK 2.2.9 : nếu QuyetToan(98) bởi thì lần ban hành =1
                 **/
                else if (periodTypeValue.Equals("9"))
                {
                    // Previous year, with the issue count fixed at "1".
                    mskYear.Text = (defaultYear - 1).ToString();
                    txtLan.Text = "1";
                }
                /**
                 *   10: Loai ky la quy(Tobacco)
                 **/
                else if (periodTypeValue.Equals("10"))
                {
                    if (DateTime.Now.Month <= 12 && DateTime.Now.Month > 9)
                    {
                        cbbQuy.SelectedIndex = 2;
                        mskYear.Text = defaultYear.ToString();
                    }
                    if (DateTime.Now.Month <= 9 && DateTime.Now.Month > 6)
                    {
                        cbbQuy.SelectedIndex = 1;
                        mskYear.Text = defaultYear.ToString();
                    }
                    if (DateTime.Now.Month <= 6 && DateTime.Now.Month > 3)
                    {
                        cbbQuy.SelectedIndex = 0;
                        mskYear.Text = defaultYear.ToString();
                    }
                    if (DateTime.Now.Month <= 3 && DateTime.Now.Month > 0)
                    {
                        cbbQuy.SelectedIndex = 3;
                        mskYear.Text = (defaultYear - 1).ToString();
                    }
                    // The displayed text of the selected quarter item is parsed as a number, so
                    // this relies on the combo's item texts being numeric.
                    int month2 = int.Parse(cbbQuy.Text);
                    int year2 = int.Parse(mskYear.Text);
                    //tieu chi bo sung moi 
                    DateTime ngayBatDauQuy = GeneralFunctions.GetNgayDauQuy(month2, year2, 1,1);
                    DateTime ngayKetThucQuy = GeneralFunctions.GetNgayCuoiQuy(month2, year2,1,1);

                    // The month is written as two digits directly followed by the four-digit year
                    // with no separator, e.g. month 4 of 2024 gives "042024".
                    mskTuThang.Text = ngayBatDauQuy.Month.ToString().PadLeft(2, '0') + ngayBatDauQuy.Year;
                    mskDenThang.Text = ngayKetThucQuy.Month.ToString().PadLeft(2, '0') + ngayKetThucQuy.Year;
                }

                /**
                 *   11: Loại kỳ + tháng trước
                 * 11: Loại kỳ + ky ke khai goan voi nam tai chinh
                 **/
                else if (periodTypeValue.Equals("11"))
                {
                    // Falls back to an empty string when the current menu node has no ParentID
                    // attribute.
                    var Parent = WinSettings.xmlMenuNode.Attributes["ParentID"] == null ? "" : WinSettings.xmlMenuNode.Attributes["ParentID"].Value;
                    if (Parent == "101_6") 
                    {
                        // Here the first part of NgayBatDauNamTaiChinh is taken as the day and
                        // the second as the month.
                        int day1 = WinSettings.HTKKHeaderInfo.NgayBatDauNamTaiChinh.Split('/')[0].ConvertToInt();
                        int month1 = WinSettings.HTKKHeaderInfo.NgayBatDauNamTaiChinh.Split('/')[1].ConvertToInt();
                        // Steps back three months. For January to March the month becomes 12 and
                        // the shared defaultYear field is decremented, e.g. February 2024 gives 12
                        // and 2023. April gives 1.
                        int monthtCurrent = DateTime.Now.Month - 3;
                        if (monthtCurrent <= 0)
                        {
                            monthtCurrent = 12;
                            defaultYear -= 1;
                        }
                        // These are fallback values, replaced below when GetQuyByNamTC returns a
                        // quarter text (list[0]) and a year (list[1]).
                        cbbQuy.SelectedIndex = 1;
                        mskYear.Text = defaultYear.ToString();
                        List<string> list = GeneralFunctions.GetQuyByNamTC(monthtCurrent, defaultYear, WinSettings.HTKKHeaderInfo.NgayBatDauNamTaiChinh);
                        if (list.Count > 0) { cbbQuy.Text = list[0]; mskYear.Text = list[1]; }

                        int month2 = int.Parse(cbbQuy.Text);
                        int year2 = int.Parse(mskYear.Text);
                        // Here the quarter bounds use the fiscal-year start month and day rather
                        // than 1 January.
                        DateTime ngayBatDauQuy = GeneralFunctions.GetNgayDauQuy(month2, year2, month1, day1);
                        DateTime ngayKetThucQuy = GeneralFunctions.GetNgayCuoiQuy(month2, year2, month1, day1);

                        mskTuNgay.Text = ngayBatDauQuy.ToString("dd/MM/yyyy");
                        mskDenNgay.Text = ngayKetThucQuy.ToString("dd/MM/yyyy");
                    }
                    else 
                    {
                        if (DateTime.Now.Month <= 12 && DateTime.Now.Month > 9)
                        {
                            cbbQuy.SelectedIndex = 2;
                            mskYear.Text = defaultYear.ToString();
                        }
                        if (DateTime.Now.Month <= 9 && DateTime.Now.Month > 6)
                        {
                            cbbQuy.SelectedIndex = 1;
                            mskYear.Text = defaultYear.ToString();
                        }
                        if (DateTime.Now.Month <= 6 && DateTime.Now.Month > 3)
                        {
                            cbbQuy.SelectedIndex = 0;
                            mskYear.Text = defaultYear.ToString();
                        }
                        if (DateTime.Now.Month <= 3 && DateTime.Now.Month > 0)
                        {
                            cbbQuy.SelectedIndex = 3;
                            mskYear.Text = (defaultYear - 1).ToString();
                        }

                        int month2 = int.Parse(cbbQuy.Text);
                        int year2 = int.Parse(mskYear.Text);
                        // For menu "13" with period kind "7", the range is a half-year picked by
                        // cbbKy. Index 1 gives July to December and index 0 gives January to June.
                        // Any other index leaves both boxes unchanged. The start text has no slash
                        // before the year, e.g. "01/072024", while the end reads like
                        // "31/12/2024".
                        if (WinSettings.MenuID == "13" && this.strKieuKy == "7") //03-ThueTNCN compare FULL-MENUID
                        {
                            if (this.cbbKy.SelectedIndex == 1) 
                            {
                                mskTuNgay.Text = "01/07" + this.mskYear.Text;
                                mskDenNgay.Text = (DateTime.DaysInMonth(this.mskYear.Text.ConvertToInt(), 12)).ToString() + "/12/" + this.mskYear.Text;
                            }
                            if (this.cbbKy.SelectedIndex == 0) 
                            {
                                mskTuNgay.Text = "01/01" + this.mskYear.Text;
                                mskDenNgay.Text = (DateTime.DaysInMonth(this.mskYear.Text.ConvertToInt(), 6)).ToString() + "/06/" + this.mskYear.Text;
                            }
                        }
                        else 
                        {
                            // Otherwise the range is the calendar quarter chosen above, passed
                            // with month 1 and day 1.
                            DateTime ngayBatDauQuy = GeneralFunctions.GetNgayDauQuy(month2, year2,1,1);
                            DateTime ngayKetThucQuy = GeneralFunctions.GetNgayCuoiQuy(month2, year2,1,1);

                            mskTuNgay.Text = ngayBatDauQuy.ToString("dd/MM/yyyy");
                            mskDenNgay.Text = ngayKetThucQuy.ToString("dd/MM/yyyy");
                        
                        }
                    }
                }

                /**
                 *   12: Loai ky tinh thue la nam truoc do(phuc hoi hoa don)
                 **/
                else if (periodTypeValue.Equals("12"))
                {
                    // Type "14" above sets nothing. Type "12" sets only the current year.
                    mskYear.Text = defaultYear.ToString();

                }
            }

            catch (Exception ex) 
            {
                // The error is logged under this method's name and rethrown, which skips
                // SetPeriodCustom.
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                throw ex;
            }
          
            // Runs after every branch, including type "14" and codes that match no branch, where
            // no default is written.
            SetPeriodCustom();
        }
        private void SetDefaultView()
        {
            // Pads single digits, e.g. "5" becomes "05". Empty text becomes "00".
            mskDay.Text = mskDay.Text.PadLeft(2, '0');
            mskMonth.Text = mskMonth.Text.PadLeft(2, '0');

            // Only for menus "65" and "13", and only when both date boxes are visible: the boxes
            // are locked while chkTKKy is visible and checked, and enabled otherwise.
            if (menuID == "65" || menuID == "13") 
            {
                if (mskTuNgay.Visible && this.mskDenNgay.Visible) 
                {
                    if (this.chkTKKy.Visible && this.chkTKKy.Checked) 
                    {
                        this.mskTuNgay.Enabled = false;
                        this.mskDenNgay.Enabled = false;
                    } 
                    else 
                    {
                        this.mskTuNgay.Enabled = true;
                        this.mskDenNgay.Enabled = true;
                    }
                } 
            }
        }
    }
}
