/*
 * Checks the day, month and year typed into the period form before the form goes on. It runs the
 * year and month checks first, then joins the visible fields into a day/month/year string and lets
 * HTKKFormater.ConvertToDateTime decide whether that string is a real date. Each failure shows a
 * message dialog, moves focus to a field and returns false.
 */
using System;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using TAX.HTKK.Utilities.Control;
using TAX.HTKK.Utilities.Core;

namespace HTKK
{
    public partial class frmHTKKPeriod : Form
    {
        #region Common Function

        private bool CheckNgayThangNam()
        {
            bool IsOk = true;
            try
            {
                string Day = "01";
                string Month = "01";
                // If the day, month and year panels are all hidden, there is no date to check, so
                // the method passes.
                if (this.pnNgay.Visible == false &
                    this.pnThang.Visible == false &
                    this.pnNam.Visible == false) return true;

                // This runs whenever any of the three panels is visible, even if the year panel is
                // hidden, so a year below 2000 always fails.
                if (ConvertHelpers.ConvertToInt(mskYear.Text, 0) < 2000)
                {
                    frmMessage frm = new frmMessage("0067", "3", "3", "Thông báo");
                    frm.ShowDialog();
                    mskYear.Focus();
                    return false;
                }

                if (mskMonth.Text.Trim().Length > 0 && mskMonth.Visible == true)
                {
                    if (HTKKFormater.IsMonth(mskMonth.Text) == false)
                    {
                        frmMessage frm = new frmMessage("0062", "3", "3", "Thông báo");
                        frm.ShowDialog();
                        mskMonth.Focus();
                        return false;
                    }
                }

                if (mskYear.Text.Trim().Length > 0 && mskYear.Visible == true)
                {
                    if (HTKKFormater.IsYear(mskYear.Text) == false)
                    {
                        frmMessage frm = new frmMessage("0062", "3", "3", "Thông báo");
                        frm.ShowDialog();
                        mskYear.Focus();
                        return false;
                    }
                }

                // Hidden panels keep the "01" defaults, so a year-only entry of 2023 is checked as
                // "01/01/2023".
                if (this.pnNgay.Visible == true) Day = mskDay.Text;
                if (this.pnThang.Visible == true) Month = mskMonth.Text;

                // Only the out flag is used; the converted value is discarded.
                HTKKFormater.ConvertToDateTime(Day + '/' + Month + '/' + mskYear.Text, out IsOk);
                if (IsOk == false)
                {
                    frmMessage frm = new frmMessage("0071", "3", "1", "Thông báo");
                    frm.ShowDialog();
                    mskDay.Focus();
                }
                return IsOk;
            }
            catch (Exception ee)
            {
                // The method returns IsOk as it is at this point, which is still true if the
                // exception came before the conversion.
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ee);
                return IsOk;
            }
        }

        #endregion
    }
}
