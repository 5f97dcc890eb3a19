/*
 * Validates the user's report-selection checkboxes and writes formatted values into FarPoint
 * Spread cells for export and printing. CheckChonPlBctc reads boolean cells in column 0 of sheet 0
 * and applies rules that depend on the menu ID and year. It shows a message dialog for the first
 * rule that fails and returns false. CellFormatImport and SetRalraNoExp look up a same-named
 * method with GetMethod and invoke it on WinSettings.InstanceClass, so each form can supply its
 * own behaviour. SetCellExport, SetCellExportExcel and SetCellAfterExportExcel take 1-based row
 * and column numbers, switch on a cell-type code string and then refit the row height. Every
 * method catches its own exceptions and passes them to HTKKFile.Log instead of throwing.
 */
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;
using TAX.HTKK.Business;
using TAX.HTKK.Utilities.Control;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Entity;

namespace HTKK
{
    public partial class WinDoWorkEvent
    {
        private static string soLanTT = "";
        /// <summary>
        /// Evaluated once by the static initializer when the type is first used, so its value stays
        /// fixed for the life of the type.
        /// </summary>
        private static string strSession = HTKKFile.GetSession(6);

        /// <summary>
        /// Each menu block tests fixed rows of column 0 on sheet 0, casting every cell Value to
        /// bool, and the first rule that fails shows a frmMessage dialog and returns false. If
        /// every rule passes, the method returns true. An exception, for example a cell whose Value
        /// cannot be cast to bool, is logged and the method also returns true, because result is
        /// set to false only right before each return.
        /// </summary>
        public static bool CheckChonPlBctc(HTKKPeriodInfo periodInfo, RalraNo winRalraNo)
        {
            bool result = true;
            try
            {
                string menuID = periodInfo.menuID;
                string nam = periodInfo.Nam;

                // string.Contains does a substring test against the whole comma-joined literal, so
                // any menuID that occurs as text inside it enters this block. The same applies to
                // every list test below, and one ID can enter several blocks in turn.
                if ("69,19,22".Contains(menuID))
                {
                    // If rows 1 and 2 are both ticked, a dialog built with "2","2" is shown. This
                    // is the only rule that lets the user carry on, because it returns false only
                    // when frmMessage.Yes is not set.
                    if ((bool)winRalraNo.Sheets[0].Cells[1, 0].Value && (bool)winRalraNo.Sheets[0].Cells[2, 0].Value)
                    {
                        frmMessage frmMessage = new frmMessage("0314", "2", "2", "Thông báo");
                        frmMessage.ShowDialog();
                        if (!frmMessage.Yes)
                        {
                            result = false;
                            return result;
                        }
                    }
                }
                // For these menus, rows 1 and 2 may not both be ticked and row 0 must be ticked.
                // Each failure is final, with no choice offered in the dialog.
                if ("78,53,54,58,A1,H1,A8,H8".Contains(menuID))
                {
                    if ((bool)winRalraNo.Sheets[0].Cells[1, 0].Value && (bool)winRalraNo.Sheets[0].Cells[2, 0].Value)
                    {
                        frmMessage frmMessage2 = new frmMessage("0395", "3", "3", "Thông báo");
                        frmMessage2.ShowDialog();
                        result = false;
                        return result;
                    }
                    if (!(bool)winRalraNo.Sheets[0].Cells[0, 0].Value)
                    {
                        frmMessage frmMessage3 = new frmMessage("0475", "3", "3", "Thông báo");
                        frmMessage3.ShowDialog();
                        result = false;
                        return result;
                    }
                }
                // Rows 1 and 2 are mutually exclusive. Rows 0 and 3 are both required, and both
                // report the same message code.
                if ("A2,A5".Contains(menuID))
                {
                    if ((bool)winRalraNo.Sheets[0].Cells[1, 0].Value && (bool)winRalraNo.Sheets[0].Cells[2, 0].Value)
                    {
                        frmMessage frmMessage4 = new frmMessage("0395", "3", "3", "Thông báo");
                        frmMessage4.ShowDialog();
                        result = false;
                        return result;
                    }
                    if (!(bool)winRalraNo.Sheets[0].Cells[0, 0].Value)
                    {
                        frmMessage frmMessage5 = new frmMessage("0485", "3", "3", "Thông báo");
                        frmMessage5.ShowDialog();
                        result = false;
                        return result;
                    }
                    if (!(bool)winRalraNo.Sheets[0].Cells[3, 0].Value)
                    {
                        frmMessage frmMessage6 = new frmMessage("0485", "3", "3", "Thông báo");
                        frmMessage6.ShowDialog();
                        result = false;
                        return result;
                    }
                }
                // Together with the check at 101, exactly one of rows 1 and 2 must be ticked. Rows
                // 0 and 3 are also required.
                if ("B3".Contains(menuID))
                {
                    if ((bool)winRalraNo.Sheets[0].Cells[1, 0].Value && (bool)winRalraNo.Sheets[0].Cells[2, 0].Value)
                    {
                        frmMessage frmMessage7 = new frmMessage("0395", "3", "3", "Thông báo");
                        frmMessage7.ShowDialog();
                        result = false;
                        return result;
                    }
                    if (!(bool)winRalraNo.Sheets[0].Cells[0, 0].Value)
                    {
                        frmMessage frmMessage8 = new frmMessage("0491", "3", "3", "Thông báo");
                        frmMessage8.ShowDialog();
                        result = false;
                        return result;
                    }
                    // Combined with the check above, which rejects both rows being ticked, this
                    // rejects neither being ticked.
                    if (!(bool)winRalraNo.Sheets[0].Cells[1, 0].Value && !(bool)winRalraNo.Sheets[0].Cells[2, 0].Value)
                    {
                        frmMessage frmMessage9 = new frmMessage("0491", "3", "3", "Thông báo");
                        frmMessage9.ShowDialog();
                        result = false;
                        return result;
                    }
                    if (!(bool)winRalraNo.Sheets[0].Cells[3, 0].Value)
                    {
                        frmMessage frmMessage10 = new frmMessage("0491", "3", "3", "Thông báo");
                        frmMessage10.ShowDialog();
                        result = false;
                        return result;
                    }
                }
                // Same as the previous block but without the row 3 requirement, and with its own
                // message code.
                if ("B4".Contains(menuID))
                {
                    if ((bool)winRalraNo.Sheets[0].Cells[1, 0].Value && (bool)winRalraNo.Sheets[0].Cells[2, 0].Value)
                    {
                        frmMessage frmMessage11 = new frmMessage("0395", "3", "3", "Thông báo");
                        frmMessage11.ShowDialog();
                        result = false;
                        return result;
                    }
                    if (!(bool)winRalraNo.Sheets[0].Cells[0, 0].Value)
                    {
                        frmMessage frmMessage12 = new frmMessage("0492", "3", "3", "Thông báo");
                        frmMessage12.ShowDialog();
                        result = false;
                        return result;
                    }
                    if (!(bool)winRalraNo.Sheets[0].Cells[1, 0].Value && !(bool)winRalraNo.Sheets[0].Cells[2, 0].Value)
                    {
                        frmMessage frmMessage13 = new frmMessage("0492", "3", "3", "Thông báo");
                        frmMessage13.ShowDialog();
                        result = false;
                        return result;
                    }
                }
                // Same rules as the B3 block (exactly one of rows 1 and 2, rows 0 and 3 required),
                // with a different message code.
                if ("B5".Contains(menuID))
                {
                    if ((bool)winRalraNo.Sheets[0].Cells[1, 0].Value && (bool)winRalraNo.Sheets[0].Cells[2, 0].Value)
                    {
                        frmMessage frmMessage14 = new frmMessage("0395", "3", "3", "Thông báo");
                        frmMessage14.ShowDialog();
                        result = false;
                        return result;
                    }
                    if (!(bool)winRalraNo.Sheets[0].Cells[0, 0].Value)
                    {
                        frmMessage frmMessage15 = new frmMessage("0493", "3", "3", "Thông báo");
                        frmMessage15.ShowDialog();
                        result = false;
                        return result;
                    }
                    if (!(bool)winRalraNo.Sheets[0].Cells[1, 0].Value && !(bool)winRalraNo.Sheets[0].Cells[2, 0].Value)
                    {
                        frmMessage frmMessage16 = new frmMessage("0493", "3", "3", "Thông báo");
                        frmMessage16.ShowDialog();
                        result = false;
                        return result;
                    }
                    if (!(bool)winRalraNo.Sheets[0].Cells[3, 0].Value)
                    {
                        frmMessage frmMessage17 = new frmMessage("0493", "3", "3", "Thông báo");
                        frmMessage17.ShowDialog();
                        result = false;
                        return result;
                    }
                }
                // Exactly one of rows 1 and 2 and row 0 required. A missing row 0 and a missing
                // row 1 or 2 report different message codes.
                if ("A6".Contains(menuID))
                {
                    if ((bool)winRalraNo.Sheets[0].Cells[1, 0].Value && (bool)winRalraNo.Sheets[0].Cells[2, 0].Value)
                    {
                        frmMessage frmMessage18 = new frmMessage("0395", "3", "3", "Thông báo");
                        frmMessage18.ShowDialog();
                        result = false;
                        return result;
                    }
                    if (!(bool)winRalraNo.Sheets[0].Cells[0, 0].Value)
                    {
                        frmMessage frmMessage19 = new frmMessage("0486", "3", "3", "Thông báo");
                        frmMessage19.ShowDialog();
                        result = false;
                        return result;
                    }
                    if (!(bool)winRalraNo.Sheets[0].Cells[1, 0].Value && !(bool)winRalraNo.Sheets[0].Cells[2, 0].Value)
                    {
                        frmMessage frmMessage20 = new frmMessage("0478", "3", "3", "Thông báo");
                        frmMessage20.ShowDialog();
                        result = false;
                        return result;
                    }
                }
                // Only row 0 is required. No other rows are checked for this menu.
                if ("A7".Contains(menuID))
                {
                    if (!(bool)winRalraNo.Sheets[0].Cells[0, 0].Value)
                    {
                        frmMessage frmMessage21 = new frmMessage("0484", "3", "3", "Thông báo");
                        frmMessage21.ShowDialog();
                        result = false;
                        return result;
                    }
                }
                // Rows 0 and 1 must both be ticked. Row 2 is not checked here, so there is no
                // exclusivity rule.
                if ("A3,H3,A9,H9".Contains(menuID))
                {
                    if (!(bool)winRalraNo.Sheets[0].Cells[0, 0].Value)
                    {
                        frmMessage frmMessage22 = new frmMessage("0475", "3", "3", "Thông báo");
                        frmMessage22.ShowDialog();
                        result = false;
                        return result;
                    }
                    if (!(bool)winRalraNo.Sheets[0].Cells[1, 0].Value)
                    {
                        frmMessage frmMessage23 = new frmMessage("0479", "3", "3", "Thông báo");
                        frmMessage23.ShowDialog();
                        result = false;
                        return result;
                    }
                }
                // Exactly one of rows 1 and 2 plus row 0, with every failure reporting the same
                // message code.
                if ("C1".Contains(menuID))
                {
                    if ((bool)winRalraNo.Sheets[0].Cells[1, 0].Value && (bool)winRalraNo.Sheets[0].Cells[2, 0].Value)
                    {
                        frmMessage frmMessage24 = new frmMessage("0395", "3", "3", "Thông báo");
                        frmMessage24.ShowDialog();
                        result = false;
                        return result;
                    }
                    if (!(bool)winRalraNo.Sheets[0].Cells[0, 0].Value)
                    {
                        frmMessage frmMessage25 = new frmMessage("0498", "3", "3", "Thông báo");
                        frmMessage25.ShowDialog();
                        result = false;
                        return result;
                    }
                    if (!(bool)winRalraNo.Sheets[0].Cells[1, 0].Value && !(bool)winRalraNo.Sheets[0].Cells[2, 0].Value)
                    {
                        frmMessage frmMessage26 = new frmMessage("0498", "3", "3", "Thông báo");
                        frmMessage26.ShowDialog();
                        result = false;
                        return result;
                    }
                }
                // Rows 0 and 1 are both required.
                if ("C2".Contains(menuID))
                {
                    if (!(bool)winRalraNo.Sheets[0].Cells[0, 0].Value)
                    {
                        frmMessage frmMessage27 = new frmMessage("0498", "3", "3", "Thông báo");
                        frmMessage27.ShowDialog();
                        result = false;
                        return result;
                    }
                    if (!(bool)winRalraNo.Sheets[0].Cells[1, 0].Value)
                    {
                        frmMessage frmMessage28 = new frmMessage("0498", "3", "3", "Thông báo");
                        frmMessage28.ShowDialog();
                        result = false;
                        return result;
                    }
                }
                // Rows 0 and 1 are both required, reported with one message code shared by the
                // three menus.
                if ("C3,C4,C5".Contains(menuID))
                {
                    if (!(bool)winRalraNo.Sheets[0].Cells[0, 0].Value)
                    {
                        frmMessage frmMessage29 = new frmMessage("0499", "3", "3", "Thông báo");
                        frmMessage29.ShowDialog();
                        result = false;
                        return result;
                    }
                    if (!(bool)winRalraNo.Sheets[0].Cells[1, 0].Value)
                    {
                        frmMessage frmMessage30 = new frmMessage("0499", "3", "3", "Thông báo");
                        frmMessage30.ShowDialog();
                        result = false;
                        return result;
                    }
                }
                // Exact match, unlike the list tests above. The rules here depend on the year,
                // which is converted from nam each time. Year 2016 rejects rows 10, 15–18, 23 and
                // 24. Year 2019 rejects rows 10, 11 and 23, allows rows 15–18 or rows 19–22 but
                // not both groups, and allows row 24.
                if (menuID.Equals("03"))
                {
                    // The year picks which single row is forbidden: row 14 up to 2015, and row 10
                    // from 2016 on.
                    if (ConvertHelpers.ConvertToInt(nam, 0) <= 2015)
                    {
                        if ((bool)winRalraNo.Sheets[0].Cells[14, 0].Value)
                        {
                            frmMessage frmMessage31 = new frmMessage("0415", "3", "3", "Thông báo");
                            frmMessage31.ShowDialog();
                            result = false;
                            return result;
                        }
                    }
                    else
                    {
                        if ((bool)winRalraNo.Sheets[0].Cells[10, 0].Value)
                        {
                            frmMessage frmMessage32 = new frmMessage("0414", "3", "3", "Thông báo");
                            frmMessage32.ShowDialog();
                            result = false;
                            return result;
                        }
                    }
                    // Rows 15–18 may be ticked only for years 2017 through 2019.
                    if (ConvertHelpers.ConvertToInt(nam, 0) < 2017 || ConvertHelpers.ConvertToInt(nam, 0) > 2019)
                    {
                        if ((bool)winRalraNo.Sheets[0].Cells[18, 0].Value || (bool)winRalraNo.Sheets[0].Cells[15, 0].Value || (bool)winRalraNo.Sheets[0].Cells[16, 0].Value || (bool)winRalraNo.Sheets[0].Cells[17, 0].Value)
                        {
                            frmMessage frmMessage33 = new frmMessage("0482", "3", "", "Thông báo");
                            frmMessage33.ShowDialog();
                            result = false;
                            return result;
                        }
                    }
                    // Only for 2019: ticking anything in rows 15–18 together with anything in rows
                    // 19–22 is rejected. Either group on its own passes.
                    if (ConvertHelpers.ConvertToInt(nam, 0) == 2019)
                    {
                        bool flag = false;
                        bool flag2 = false;
                        if ((bool)winRalraNo.Sheets[0].Cells[18, 0].Value || (bool)winRalraNo.Sheets[0].Cells[15, 0].Value || (bool)winRalraNo.Sheets[0].Cells[16, 0].Value || (bool)winRalraNo.Sheets[0].Cells[17, 0].Value)
                        {
                            flag = true;
                        }
                        if ((bool)winRalraNo.Sheets[0].Cells[19, 0].Value || (bool)winRalraNo.Sheets[0].Cells[20, 0].Value || (bool)winRalraNo.Sheets[0].Cells[21, 0].Value || (bool)winRalraNo.Sheets[0].Cells[22, 0].Value)
                        {
                            flag2 = true;
                        }
                        if (flag && flag2)
                        {
                            frmMessage frmMessage34 = new frmMessage("0525", "3", "", "Thông báo");
                            frmMessage34.ShowDialog();
                            result = false;
                            return result;
                        }
                    }
                    // Row 11 is rejected from 2017 on.
                    if (ConvertHelpers.ConvertToInt(nam, 0) >= 2017)
                    {
                        if ((bool)winRalraNo.Sheets[0].Cells[11, 0].Value)
                        {
                            frmMessage frmMessage35 = new frmMessage("0483", "3", "", "Thông báo");
                            frmMessage35.ShowDialog();
                            result = false;
                            return result;
                        }
                    }
                    // Equivalent to the year not being 2020, so row 23 is accepted only for 2020.
                    if (ConvertHelpers.ConvertToInt(nam, 0) < 2020 || ConvertHelpers.ConvertToInt(nam, 0) > 2020)
                    {
                        if ((bool)winRalraNo.Sheets[0].Cells[23, 0].Value)
                        {
                            frmMessage frmMessage36 = new frmMessage("0503", "3", "", "Thông báo");
                            frmMessage36.ShowDialog();
                            result = false;
                            return result;
                        }
                    }
                    // Row 24 is rejected before 2019.
                    if (ConvertHelpers.ConvertToInt(nam, 0) < 2019)
                    {
                        if ((bool)winRalraNo.Sheets[0].Cells[24, 0].Value)
                        {
                            frmMessage frmMessage37 = new frmMessage("0528", "3", "", "Thông báo");
                            frmMessage37.ShowDialog();
                            result = false;
                            return result;
                        }
                    }
                }
                // For these two menus, row 0 is accepted only when the year is 2020.
                if (menuID == "73" || menuID == "55")
                {
                    if (ConvertHelpers.ConvertToInt(nam, 0) < 2020 || ConvertHelpers.ConvertToInt(nam, 0) > 2020)
                    {
                        if ((bool)winRalraNo.Sheets[0].Cells[0, 0].Value)
                        {
                            frmMessage frmMessage38 = new frmMessage("0503", "3", "", "Thông báo");
                            frmMessage38.ShowDialog();
                            result = false;
                            return result;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Logging does not change result, which is still true at this point.
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
            return result;
        }

        /// <summary>
        /// Forwards to the form-specific CellFormatImport found by GetMethod. If no such method is
        /// found, the call does nothing.
        /// </summary>
        public static void CellFormatImport(RalraNo winRalraNo, int sheetIndex, long iRow, long iCol)
        {
            try
            {
                MethodInfo method = GetMethod("CellFormatImport");
                if (method == null) return;
                ParameterInfo[] parameters = method.GetParameters();
                object[] array = new object[parameters.Length];
                // Arguments are matched to the target's parameters by name, not by position. A
                // parameter with any other name is passed as null.
                for (int i = 0; i < parameters.Length; i++)
                {
                    switch (parameters[i].Name)
                    {
                        case "winRalraNo":
                            array[i] = winRalraNo;
                            break;
                        case "ToKhaiInfo":
                            array[i] = WinSettings.ToKhaiInfo;
                            break;
                        case "TTinChung":
                            array[i] = WinSettings.TTinChung;
                            break;
                        case "PeriodInfo":
                            array[i] = WinSettings.TTPeriodInfo;
                            break;
                        case "sheetIndex":
                            array[i] = sheetIndex;
                            break;
                        // iRow and iCol are boxed as long, so the target's parameters with these
                        // names must accept a long for Invoke to bind.
                        case "iRow":
                            array[i] = iRow;
                            break;
                        case "iCol":
                            array[i] = iCol;
                            break;
                    }
                }
                // Exceptions thrown inside the target arrive wrapped by reflection and are logged
                // by the catch below.
                method.Invoke(WinSettings.InstanceClass, array);
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// iRow and iCol are 1-based and converted to 0-based indexes. The cell is reset to a
        /// wrapping text type and receives display text formatted according to the cellType code.
        /// For code "16", defaultValue selects the number layout. Most paths then fit the row
        /// height to the text.
        /// </summary>
        public static void SetCellExport(SheetView sview, int iRow, int iCol, string cellType, string value, string defaultValue)
        {
            try
            {
                string text = value;

                // WordWrap lets long text span several lines, which the GetPreferredHeight call
                // below then accounts for when sizing the row. MaxLength caps the cell at 500
                // characters.
                TextCellType cellType2 = new TextCellType
                {
                    WordWrap = true,
                    MaxLength = 500
                };
                // Clearing any formula makes the cell show the text written below rather than a
                // computed result.
                sview.Cells[iRow - 1, iCol - 1].Formula = "";
                sview.Cells[iRow - 1, iCol - 1].CellType = cellType2;
                if (cellType != null)
                {
                    switch (cellType)
                    {
                        case "2":
                            // Code "2" becomes "x" for "TRUE", "1" or "X" in any case, and an
                            // empty string for anything else.
                            text = (!((text.ToUpper() == "TRUE") || (text == "1") || (text.ToUpper() == "X")) ? "" : "x");
                            break;
                        case "14":
                            text = HTKKFormater.toDateDDMMYYYY(text, false);
                            break;
                        case "19":
                            text = HTKKFormater.toDateMMYYYY(text, false);
                            break;
                        case "16":
                            {
                                // When printing, a zero value is shown blank. This returns before
                                // the row-height step at the end.
                                if (ConvertHelpers.ConvertToDouble(text) == 0.0 && WinSettings.isActionPrint)
                                {
                                    sview.Cells[iRow - 1, iCol - 1].Text = "";
                                    return;
                                }
                                int num2 = 0;
                                string text2 = "";
                                // In da-DK, "." groups digits and "," marks decimals, so 1234.5
                                // becomes "1.234,50". Row 38 is excluded and uses the branches
                                // below.
                                if (WinSettings.MenuID == "78" && WinSettings.TTPeriodInfo.DonViTinhMa == "NT" && iRow != 38)
                                {
                                    CultureInfo cultureInfo = CultureInfo.CreateSpecificCulture("da-DK");
                                    text2 = "{0:0,0.00}";
                                    text = string.Format(cultureInfo, text2, ConvertHelpers.ConvertToDouble(text));
                                    // Negative numbers are shown in parentheses: "-1.234,50"
                                    // becomes "(1.234,50)".
                                    if (text.IndexOf("-") == 0) text = "(" + text.Substring(1) + ")";
                                }
                                else if (HTKKFormater.isNullString(defaultValue) || (defaultValue == "0"))
                                {
                                    // Branch for whole numbers, used when defaultValue is empty or
                                    // "0". el-GR also groups digits with ".", so 1234567 becomes
                                    // "1.234.567". A zero value shows "0".
                                    CultureInfo cultureInfo2 = CultureInfo.CreateSpecificCulture("el-GR");
                                    if (ConvertHelpers.ConvertToDouble1(text) == 0.0)
                                    {
                                        sview.Cells[iRow - 1, iCol - 1].Text = "0";
                                        return;
                                    }
                                    // Math.Round uses round-half-to-even by default, so 2.5
                                    // becomes 2 and 3.5 becomes 4.
                                    text = (Math.Round(ConvertHelpers.ConvertToDouble(text), 0)).ToString();
                                    // The two zero placeholders in "0,0" force at least two
                                    // digits, so 5 formats as "05" and -5 as "-05". The next two
                                    // lines undo this padding.
                                    text = string.Format(cultureInfo2, "{0:0,0}", ConvertHelpers.ConvertToDouble1(text));
                                    // "05" becomes "5".
                                    if ((text.Length <= 2) && (text.IndexOf("0") == 0)) text = text.Substring(1);
                                    // "-05" becomes "(5)". Because the text now starts with "(",
                                    // the negative check on the next line no longer applies.
                                    if ((text.Length <= 3) && ((text.IndexOf("-0") == 0) || (text.IndexOf("(0") == 0))) text = "(" + text.Substring(2) + ")";
                                    if (text.IndexOf("-") == 0) text = "(" + text.Substring(1) + ")";
                                }
                                else if (defaultValue.IndexOf(".") > -1)
                                {
                                    // Branch for when defaultValue has a "." fraction. A zero
                                    // value shows defaultValue itself, and otherwise the number of
                                    // decimals follows defaultValue.
                                    if (ConvertHelpers.ConvertToDouble1(text) == 0.0)
                                    {
                                        sview.Cells[iRow - 1, iCol - 1].Text = defaultValue;
                                        return;
                                    }
                                    // Counts the characters after the last ".", so defaultValue
                                    // "0.000" gives 3 decimal places in the format built next.
                                    num2 = defaultValue.Substring(defaultValue.LastIndexOf(".") + 1).Length;
                                    CultureInfo cultureInfo3 = CultureInfo.CreateSpecificCulture("da-DK");
                                    text2 = "{0:0,0." + HTKKFile.GetStrByLengh("0", num2) + "}";
                                    text = string.Format(cultureInfo3, text2, ConvertHelpers.ConvertToDouble(text));
                                    if (text.IndexOf("-") == 0) text = "(" + text.Substring(1) + ")";
                                }
                                else if (defaultValue.IndexOf(",") > -1)
                                {
                                    // Branch for when defaultValue has a "," fraction. The decimal
                                    // count comes from the text after the last ",", and a zero
                                    // value shows defaultValue.
                                    if (ConvertHelpers.ConvertToDouble1(text) == 0.0)
                                    {
                                        sview.Cells[iRow - 1, iCol - 1].Text = defaultValue;
                                        return;
                                    }
                                    num2 = defaultValue.Substring(defaultValue.LastIndexOf(",") + 1).Length;
                                    CultureInfo cultureInfo4 = CultureInfo.CreateSpecificCulture("da-DK");
                                    text2 = "{0:0,0." + HTKKFile.GetStrByLengh("0", num2) + "}";
                                    text = string.Format(cultureInfo4, text2, ConvertHelpers.ConvertToDouble(text));
                                    // The "0,0" pattern pads the integer part to two digits, so
                                    // 0.5 with two decimals gives "00,50". When the integer part
                                    // is zero, the text is rebuilt as "0,50", or "-0,50" for a
                                    // negative value.
                                    if (ConvertHelpers.ConvertToDouble(text.Split(',')[0].Replace(".", "")) == 0.0)
                                    {
                                        text = (text.IndexOf("-") == 0 ? "-0," : "0,") + text.Split(',')[1];
                                    }
                                    else
                                    {
                                        // Strips leading zeros and removes the fraction when it
                                        // equals defaultValue's fraction. With defaultValue
                                        // "0,00", 5 goes "05,00" → "5,00" → "5", while 12.5 stays
                                        // "12,50".
                                        text = text.TrimStart('0').Replace("," + defaultValue.Split(',')[1], "");
                                    }
                                    if (text.IndexOf("-") == 0) text = "(" + text.Substring(1) + ")";
                                    sview.Cells[iRow - 1, iCol - 1].Text = text;
                                }
                            }
                            break;
                    }
                }
                // For menu 38 only, a fraction that parses to zero is dropped and a closing
                // parenthesis restored: "(12,00)" becomes "(12)", and "1.234,00" becomes "1.234".
                if (!string.IsNullOrEmpty(text) && (text.IndexOf(",") > 0) && (WinSettings.MenuID == "38") && (ConvertHelpers.ConvertToInt(text.Split(',')[1].Replace(")", ""), 0) == 0))
                {
                    text = text.Split(',')[0];
                    if (text.StartsWith("(")) text += ")";
                }
                sview.Cells[iRow - 1, iCol - 1].Text = text;
                // iRow is 1-based, so iRow - 1 selects the same row whose cell was written.
                Row row = sview.Rows[iRow - 1];
                float preferredHeight = row.GetPreferredHeight();
                // For menu 68 with text over 30 characters, the preferred height is scaled up.
                // With preferred 40 and current height 20, the ratio is 2, so the row becomes 40 +
                // 2 × 5 = 50.
                if (WinSettings.MenuID == "68")
                {
                    if (text.Length > 30)
                    {
                        float num3 = preferredHeight / row.Height;
                        preferredHeight += num3 * 5f;
                        row.Height = preferredHeight;
                    }
                }
                else if ((WinSettings.MenuID == "33") && ((iRow == 61) || (iRow == 62)))
                {
                }
                else
                {
                    // Rows 61 and 62 of menu 33 are left at their height. Every other row is set
                    // to exactly its preferred height.
                    row.Height = preferredHeight;
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// For codes "2", "14", "19" and "15", this replaces the cell with a plain TextCellType
        /// holding converted text, or an empty value for "15". Other codes, "16" included, leave
        /// the cell content as is.
        /// </summary>
        public static void SetCellExportExcel(SheetView sview, int iRow, int iCol, string cellType, string value, string defaultValue)
        {
            try
            {
                string text = value;
                if (cellType != null)
                {
                    switch (cellType)
                    {
                        case "2":
                            text = (!((text.ToUpper() == "TRUE") || (text == "1") || (text.ToUpper() == "X")) ? "" : "x");
                            sview.Cells[iRow - 1, iCol - 1].CellType = new TextCellType();
                            sview.Cells[iRow - 1, iCol - 1].Text = text;
                            break;
                        case "14":
                            text = HTKKFormater.toDateDDMMYYYY(text, false);
                            sview.Cells[iRow - 1, iCol - 1].CellType = new TextCellType();
                            sview.Cells[iRow - 1, iCol - 1].Text = text;
                            break;
                        case "19":
                            text = HTKKFormater.toDateMMYYYY(text, false);
                            sview.Cells[iRow - 1, iCol - 1].CellType = new TextCellType();
                            sview.Cells[iRow - 1, iCol - 1].Text = text;
                            break;
                        // Code "15" cells are emptied rather than given text.
                        case "15":
                            sview.Cells[iRow - 1, iCol - 1].CellType = new TextCellType();
                            sview.Cells[iRow - 1, iCol - 1].Value = "";
                            break;
                    }
                }
                Row row = sview.Rows[iRow - 1];
                float preferredHeight = row.GetPreferredHeight();
                // The row is resized only when it is more than 5 off its preferred height. With
                // preferred 24, a height of 20 stays, while a height of 18 is set to 24.
                if (row.Height < preferredHeight - 5f || row.Height > preferredHeight + 5f) row.Height = preferredHeight;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Puts editing cell types back on the same codes that SetCellExportExcel turns into plain
        /// text, then applies the same 5-unit height tolerance.
        /// </summary>
        public static void SetCellAfterExportExcel(SheetView sview, int iRow, int iCol, string cellType, string value, string defaultValue)
        {
            try
            {
                if (cellType != null)
                {
                    switch (cellType)
                    {
                        case "2":
                            sview.Cells[iRow - 1, iCol - 1].CellType = new CheckBoxCellType();
                            sview.Cells[iRow - 1, iCol - 1].Text = value;
                            break;
                        case "14":
                            {
                                // Both mask cell types accept digits only, with "." shown in
                                // unfilled positions. Code "14" takes a full day/month/year date,
                                // and code "19" takes month and year.
                                MaskCellType cellType2 = new MaskCellType
                                {
                                    Mask = "00/00/0000",
                                    MaskChar = '.'
                                };
                                sview.Cells[iRow - 1, iCol - 1].CellType = cellType2;
                                sview.Cells[iRow - 1, iCol - 1].Text = value;
                            }
                            break;
                        case "19":
                            {
                                MaskCellType cellType3 = new MaskCellType
                                {
                                    Mask = "00/0000",
                                    MaskChar = '.'
                                };
                                sview.Cells[iRow - 1, iCol - 1].CellType = cellType3;
                                sview.Cells[iRow - 1, iCol - 1].Text = value;
                            }
                            break;
                        case "15":
                            {
                                // Code "15" becomes a flat, non-toggling button labelled with
                                // defaultValue in blue text.
                                ButtonCellType cellType4 = new ButtonCellType
                                {
                                    TwoState = false,
                                    Text = defaultValue,
                                    ShadowSize = 0,
                                    TextColor = Color.Blue
                                };
                                sview.Cells[iRow - 1, iCol - 1].CellType = cellType4;
                            }
                            break;
                    }
                }
                Row row = sview.Rows[iRow - 1];
                float preferredHeight = row.GetPreferredHeight();
                if (row.Height < preferredHeight - 5f || row.Height > preferredHeight + 5f) row.Height = preferredHeight;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Forwards to the form-specific SetRalraNoExp found by GetMethod, if there is one.
        /// </summary>
        public static void SetRalraNoExp(RalraNo winFpExp, List<HTKKCMCSheetInfo> sheetInfos)
        {
            try
            {
                MethodInfo method = GetMethod("SetRalraNoExp");
                if (method != null)
                {
                    // Unlike CellFormatImport, arguments are passed by position, so the target
                    // must declare these six parameters in exactly this order.
                    object[] parameters = new object[]
                    {
                        winFpExp,
                        sheetInfos,
                        WinSettings.TTPeriodInfo,
                        WinSettings.ToKhaiInfo,
                        WinSettings.TTinChung,
                        WinSettings.HTKKHeaderInfo
                    };
                    method.Invoke(WinSettings.InstanceClass, parameters);
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }
    }
}
