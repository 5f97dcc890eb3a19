/*
 * Scans the taxpayer's data folder for XML files named "Giay_GHNT_ND52…" and reads the date
 * segment after that prefix. One method reports whether any file's date differs from a given
 * period; the other returns the latest valid date found. Both log exceptions and fall back to
 * false or DateTime.MinValue.
 */
using System;
using System.Windows.Forms;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Entity;
using HTKK;
using System.Xml.Serialization;
using Microsoft.Win32;
using System.Reflection;
using System.Drawing.Printing;
using TAX.HTKK.Business;
using FarPoint.Win.Spread;
using System.IO;

namespace HTKK
{
    public partial class frmHTKKPeriod : Form
    {
        #region "Properties"

        #region Private

        #endregion

        #region Public

        #endregion

        #endregion

        #region Method private
        /// <summary>
        /// Ham final chay cuoi cung
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Managed components are released only on an explicit dispose; base disposal always
            // runs.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void txtMaHSDNHT_DADT_TextChanged(object sender, EventArgs e)
        {
            try
            {
            }
            catch (Exception exc)
            {
                TAX.HTKK.Utilities.Core.HTKKFile.Log(MethodBase.GetCurrentMethod().Name, exc);
            }
        }

        /// <summary>
        /// Returns true at the first file whose date segment differs from Ngay + Thang + Nam. It
        /// returns false when there are no matching files or all segments match. A missing folder
        /// makes GetFiles throw, which is logged and also yields false.
        /// </summary>
        private bool isToKhaiLanDau(HTKKPeriodInfo periodInfor)
        {
            try
            {
                bool result = false;
                DirectoryInfo dir = new DirectoryInfo(HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst);
                FileInfo[] cFile = dir.GetFiles("Giay_GHNT_ND52*.xml");
                foreach (FileInfo file in cFile)
                {
                    // For "Giay_GHNT_ND52_05032024_1.xml" this leaves "05032024_1.xml", and the
                    // first piece after splitting on '_' is "05032024".
                    string name = file.Name.Replace("Giay_GHNT_ND52_", "");
                    string[] tchTemp = name.Split(new char[] {'_'});
                    string ngayNopTemp = tchTemp[0];

                    // Plain string equality, so the period parts must be formatted exactly as they
                    // appear in file names.
                    if (!ngayNopTemp.Equals(periodInfor.Ngay + periodInfor.Thang + periodInfor.Nam))
                    {
                        result = true;
                        break;
                    }
                }
                return result;
            }
            catch (Exception exc)
            {

                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, exc);
                return false;
            }

        }

        /// <summary>
        /// Returns DateTime.MinValue when no file qualifies.
        /// </summary>
        private DateTime getDateTKLanDau()
        {
            try
            {
                DateTime maxDate = DateTime.MinValue;
                DirectoryInfo dir = new DirectoryInfo(HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst);
                FileInfo[] cFile = dir.GetFiles("Giay_GHNT_ND52*.xml");
                foreach(FileInfo file in cFile)
                {
                    string name = file.Name.Replace("Giay_GHNT_ND52_", "");
                    string[] tchTemp = name.Split(new char[] {'_'});
                    string ngayNopTemp = tchTemp[0];

                    // A name with no second underscore keeps its extension, for example
                    // "05032024.xml" of length 12, so that file is skipped.
                    if (ngayNopTemp.Length == 8)
                    {
                        // Reads the first eight characters as ddMMyyyy; for example "05032024"
                        // becomes 5 March 2024. Each match is compared with the previous one, so
                        // the result is the latest date found.
                        DateTime ngayNop = new DateTime(ConvertHelpers.ConvertToInt(ngayNopTemp.Substring(4, 4), 0), ConvertHelpers.ConvertToInt(ngayNopTemp.Substring(2, 2), 0), ConvertHelpers.ConvertToInt(ngayNopTemp.Substring(0, 2), 0));
                        if (ngayNop > maxDate)
                        {
                            maxDate = ngayNop;
                        }
                    }
                }
                return maxDate;
            }
            catch (Exception exc)
            {
                // An out-of-range day, month or year makes the DateTime constructor throw. That
                // ends the whole scan here instead of skipping just that file.
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, exc);
                return DateTime.MinValue;
            }
            
        }
        #endregion
    }
}
