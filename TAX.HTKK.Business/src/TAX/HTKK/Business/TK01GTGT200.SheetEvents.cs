using System;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using HTKK;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Entity;

namespace TAX.HTKK.Business
{
    public partial class TK01GTGT200
    {
        /// <summary>
        /// The declaration's computed indicators: [25] = [24]; [31] and [33] the tax at 5% and
        /// 10%; [34], [35] the sales totals; [36] = [35] - [25]; [40] the tax payable after the
        /// credit brought forward [22]; [43] the credit carried forward.
        /// </summary>
        public void UpdateFormula_0(RalraNo winRalraNo)
        {
            SheetView sheet = winRalraNo.Sheets[0];
            sheet.Cells[9, 4].Formula = "E9";
            sheet.Cells[12, 4].Formula = "ROUND(D13*5/100,0)";
            sheet.Cells[13, 4].Formula = "ROUND(D14*10/100,0)";
            sheet.Cells[14, 3].Formula = "D11+D12+D13+D14";
            sheet.Cells[14, 4].Formula = "E13+E14";
            sheet.Cells[15, 4].Formula = "E15-E10";
            sheet.Cells[16, 4].Formula = "MAX(E16-E7,0)";
            sheet.Cells[17, 4].Formula = "MAX(E7-E16,0)";
        }

        /// <summary>
        /// The list's totals over its rows.
        /// </summary>
        public void UpdateFormula_1(RalraNo winRalraNo, HTKKCMCToKhaiInfo ToKhaiInfo)
        {
            HTKKCMCSheetInfo sInfo = ToKhaiInfo.SheetInfos.Count > 1 ? ToKhaiInfo.SheetInfos[1] : null;
            if (sInfo == null) return;
            SheetView sheet = winRalraNo.Sheets[1];
            HTKKCMCTableInfo table = sInfo.Tables[0];
            int first = table.Location.DataLocationTemplateRowStart;
            int last = first + Math.Max(1, table.RowsValues.Count) - 1;
            foreach (HTKKCMCCellInfo total in sInfo.StaticCells)
            {
                string column = HTKKFile.ColumnIndexToLetters(total.CellTemplate.ColIndex);
                sheet.Cells[total.CellTemplate.RowIndex - 1, total.CellTemplate.ColIndex - 1].Formula = "SUM(" + column + first + ":" + column + last + ")";
            }
        }

        /// <summary>
        /// The explanation's differences (adjusted less declared) on each row, the net
        /// adjustment (increases less decreases), its copy in column BH for the late-payment
        /// interest, and the days late and interest (BE20, BE21, which keep their rows) shown
        /// beside their labels, which move with the rows: three and four rows below the net
        /// adjustment.
        /// </summary>
        public void UpdateFormula_2(RalraNo winRalraNo, HTKKCMCToKhaiInfo ToKhaiInfo)
        {
            HTKKCMCSheetInfo sInfo = ToKhaiInfo.SheetInfos.Count > 2 ? ToKhaiInfo.SheetInfos[2] : null;
            if (sInfo == null) return;
            SheetView sheet = winRalraNo.Sheets[2];
            string[] sums = new string[2];
            for (int t = 0; t < sInfo.Tables.Count && t < 2; t++)
            {
                HTKKCMCTableInfo table = sInfo.Tables[t];
                int first = table.Location.DataLocationTemplateRowStart;
                int last = first + Math.Max(1, table.RowsValues.Count) - 1;
                for (int row = first; row <= last; row++)
                    sheet.Cells[row - 1, 5].Formula = "E" + row + "-D" + row;
                sums[t] = "SUM(F" + first + ":F" + last + ")";
            }
            HTKKCMCCellInfo tong = sInfo.StaticCells.Find(c => c.Path == "KHBS/tongHopDieuChinh");
            int tongRow = tong.CellTemplate.RowIndex;
            sheet.Cells[tongRow - 1, 5].Formula = sums[0] + "-" + sums[1];
            sheet.Cells[tongRow - 1, HTKKFile.ColumnLettersToIndex("BH") - 1].Formula = "F" + tongRow;
            sheet.Cells[tongRow + 2, 4].Formula = "BE20";
            sheet.Cells[tongRow + 3, 4].Formula = "BE21";
        }

        /// <summary>
        /// After the list's data is deleted its totals cover the remaining row again.
        /// </summary>
        public void Refresh_1(RalraNo winRalraNo, HTKKCMCToKhaiInfo ToKhaiInfo)
        {
            UpdateFormula_1(winRalraNo, ToKhaiInfo);
        }

        /// <summary>
        /// An imported list changes the rows the totals cover.
        /// </summary>
        public void FinishImportExcel(RalraNo winRalraNo, HTKKCMCToKhaiInfo ToKhaiInfo)
        {
            UpdateFormula_1(winRalraNo, ToKhaiInfo);
        }

        /// <summary>
        /// Ctrl+N adds a row below the active row of a list (PL 01-1, the KHBS tables), Ctrl+D
        /// removes the active row (a list keeps one); the sheet's totals are then recalculated.
        /// </summary>
        public void KeyPress(RalraNo winRalraNo, HTKKCMCToKhaiInfo ToKhaiInfo, int idxSheet, int idxRow, KeyPressEventArgs e)
        {
            if (!ThemXoaDong(winRalraNo.Sheets[idxSheet], ToKhaiInfo.SheetInfos[idxSheet], idxRow, e.KeyChar))
                return;
            e.Handled = true;
            WinDoWorkEvent.UpdateFormula(winRalraNo, idxSheet);
        }

        /// <summary>
        /// Adds (Ctrl+N) or removes (Ctrl+D) a row of the list holding sheet row idxRow (from 0),
        /// in the sheet and in the list's values, and numbers the rows again; false when the key
        /// is neither or the row is in no list.
        /// </summary>
        public static bool ThemXoaDong(SheetView sheet, HTKKCMCSheetInfo sInfo, int idxRow, char key)
        {
            if (sInfo == null || (key != (char)14 && key != (char)4))
                return false;
            int row = idxRow + 1;
            foreach (HTKKCMCTableInfo table in sInfo.Tables)
            {
                int index = row - table.Location.DataLocationTemplateRowStart;
                if (index < 0 || index >= Math.Max(1, table.RowsValues.Count))
                    continue;
                if (table.RowsValues.Count == 0)
                    table.RowsValues.Add(table.getDefaultRowValue());
                if (key == (char)14)
                {
                    WinSpreadProcess.InsertTableRows(sheet, table.Location.DataLocationTemplateRowStart, -1, row, -1, 1, -1, sInfo);
                    table.RowsValues.Insert(index + 1, table.getDefaultRowValue());
                    foreach (HTKKCMCTableCellInfo col in table.RowsInfo.Cells)
                        WinSpreadProcess.fpSpBindDataCell(sheet, row + 1, col.CellTemplate.ColIndex, col.Controltype, col.DefaultValue);
                }
                else if (table.RowsValues.Count > 1)
                {
                    WinSpreadProcess.RemoveDataRows(sheet, row, 1, sInfo);
                    table.RowsValues.RemoveAt(index);
                }
                WinSpreadProcess.fpSpReindexingTableTemplate(sheet, table);
                return true;
            }
            return false;
        }
    }
}
