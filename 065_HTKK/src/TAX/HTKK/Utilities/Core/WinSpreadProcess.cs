using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Xml;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using TAX.HTKK.Utilities.Control;
using TAX.HTKK.Utilities.Entity;

namespace TAX.HTKK.Utilities.Core
{
    /// <summary>
    /// Work on the declaration's workbook: the cell types and values of the control types, the
    /// rows of dynamic tables (insert, remove, renumber, bind), drop-down lists from the
    /// catalogues, and reading an Excel list. Row and column arguments are 1-based, as the
    /// templates write them, unless named otherwise.
    ///
    /// Control types: "2" check box, "14" date dd/MM/yyyy, "19" month MM/yyyy, "16" number,
    /// "15" button, "3" "4" "5" "8" "10" "29" "54" "55" "56" "61" "64" drop-downs filled from their
    /// catalogue, "6" "7" "9" drop-downs filled from their parent's choice; anything else text.
    /// </summary>
    public static class WinSpreadProcess
    {
        #region Catalogues

        /// <summary>
        /// A catalogue of InterfaceIni named after its getter: "GetDMThueBVMT" reads
        /// Catalogue_DMThueBVMT.xml, whose Item values are "code###name"; code → name. A missing
        /// catalogue is empty.
        /// </summary>
        public static Dictionary<string, string> GetDanhMuc(string name)
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            foreach (string[] parts in ReadItems(name))
                if (parts.Length >= 2)
                    dic[parts[0]] = parts[1];
            return dic;
        }

        private static List<string[]> ReadItems(string name)
        {
            List<string[]> items = new List<string[]>();
            string fileName = "Catalogue_" + (name.StartsWith("Get") ? name.Substring(3) : name) + ".xml";
            string path = Path.Combine(HTKKConfig.INTERFACE_INI, fileName);
            if (!File.Exists(path))
                return items;
            XmlDocument doc = new XmlDocument();
            doc.Load(path);
            foreach (XmlNode item in doc.GetElementsByTagName("Item"))
                if (item.Attributes["Value"] != null)
                    items.Add(item.Attributes["Value"].Value.Split(new string[] { "###" }, StringSplitOptions.None));
            return items;
        }

        public static Dictionary<string, string> GetDMYKienKiemToan() { return GetDanhMuc("GetDMYKienKiemToan"); }
        public static Dictionary<string, string> GetDMQuocGia() { return HTKKWinDictionaryDiaDanh.QuocGia; }
        public static Dictionary<string, string> GetDMPPLK() { return GetDanhMuc("GetDMPPLK"); }
        public static Dictionary<string, string> GetDMPPLKND132() { return GetDanhMuc("GetDMPPLKND132"); }
        public static Dictionary<string, string> GetDMTM() { return GetDanhMuc("GetDMTM"); }
        public static Dictionary<string, string> DMTaiNguyen() { return GetDanhMuc("GetDMTaiNguyen"); }
        public static Dictionary<string, string> DMPhiLephi() { return GetDanhMuc("GetDMPhiLePhi"); }
        public static Dictionary<string, string> DMLoaiTemRuou() { return GetDanhMuc("GetDMLoaiTemRuou"); }
        public static Dictionary<string, string> DMGhiChuTemRuou() { return GetDanhMuc("GetDMGhiChuTemRuou"); }
        public static Dictionary<string, string> DMKhoangSan(string name) { return GetDanhMuc(name); }

        /// <summary>
        /// Fee code → its budget sub-item, from the third part of the fee catalogue's items.
        /// </summary>
        public static Dictionary<string, string> DMPhiLephi_TieuMuc()
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            foreach (string[] parts in ReadItems("GetDMPhiLePhi"))
                if (parts.Length >= 3)
                    dic[parts[0]] = parts[2];
            return dic;
        }

        /// <summary>
        /// Mineral code → unit code, from items "code###name###unit code###unit name"; the units
        /// (code → name) go into dicDonViTinh.
        /// </summary>
        public static Dictionary<string, string> DMKhoangSanDonVi(ref Dictionary<string, string> dicDonViTinh, string name)
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            foreach (string[] parts in ReadItems(name))
            {
                if (parts.Length < 3) continue;
                dic[parts[0]] = parts[2];
                if (parts.Length >= 4)
                    dicDonViTinh[parts[2]] = parts[3];
            }
            return dic;
        }

        /// <summary>
        /// The list a drop-down of the control type starts with (its items are the keys), or
        /// null for types whose list comes from their parent's choice.
        /// </summary>
        public static ICollection<string> GetComboItems(string controlType)
        {
            switch (controlType)
            {
                case "3": return HTKKWinDictionaryDiaDanh.QuanHe.Keys;
                case "4": return HTKKWinDictionaryDiaDanh.QuocTich.Keys;
                case "5": return HTKKWinDictionaryDiaDanh.dicTinhTP.Keys;
                case "8": return HTKKWinDictionaryDiaDanh.CoQuanThueCapCuc.Keys;
                case "10": return HTKKWinDictionaryDiaDanh.LyDoGiaHan.Keys;
                case "29": return Functions.getDictionary("Catalogue_DM_Lydo_GH_TT16.xml").Keys;
                case "54": return HTKKWinDictionaryDiaDanh.GioiTinh.Keys;
                case "55": return HTKKWinDictionaryDiaDanh.LoaiGiayToTuyThan.Keys;
                case "56": return HTKKWinDictionaryDiaDanh.QuocGia.Values;
                case "61": return HTKKWinDictionaryDiaDanh.NoiCap.Keys;
                case "64": return HTKKWinDictionaryDiaDanh.LinhVucHD.Keys;
                default: return null;
            }
        }

        #endregion

        #region Cells

        /// <summary>
        /// Common look of the program's workbooks: sheet tabs shown, no split boxes.
        /// </summary>
        public static void WinSetupSpread(RalraNo winRalraNo)
        {
            winRalraNo.TabStripPolicy = TabStripPolicy.AsNeeded;
            winRalraNo.RowSplitBoxPolicy = SplitBoxPolicy.Never;
            winRalraNo.ColumnSplitBoxPolicy = SplitBoxPolicy.Never;
            winRalraNo.VerticalScrollBarPolicy = ScrollBarPolicy.AsNeeded;
            winRalraNo.EditModeReplace = true;
        }

        /// <summary>
        /// Makes the cell an editor of its control type.
        /// </summary>
        public static void SetCellType(SheetView sheet, int row, int col, string controlType, string defaultValue)
        {
            Cell cell = sheet.Cells[row - 1, col - 1];
            if (!string.IsNullOrEmpty(cell.Formula))
                return;
            switch (controlType)
            {
                case "2":
                    cell.CellType = new CheckBoxCellType();
                    break;
                case "14":
                    cell.CellType = new MaskCellType { Mask = "00/00/0000", MaskChar = '_' };
                    break;
                case "19":
                    cell.CellType = new MaskCellType { Mask = "00/0000", MaskChar = '_' };
                    break;
                case "16":
                    {
                        NumberCellType number = new NumberCellType();
                        number.DecimalPlaces = DecimalPlaces(defaultValue);
                        number.ShowSeparator = true;
                        cell.CellType = number;
                    }
                    break;
                case "15":
                    cell.CellType = new ButtonCellType { Text = defaultValue, TextColor = Color.Blue };
                    break;
                default:
                    ICollection<string> items = GetComboItems(controlType);
                    if (items != null || controlType == "6" || controlType == "7" || controlType == "9")
                    {
                        ComboBoxCellType combo = new ComboBoxCellType();
                        combo.Items = items == null ? new string[0] : new List<string>(items).ToArray();
                        combo.Editable = false;
                        cell.CellType = combo;
                    }
                    break;
            }
        }

        private static int DecimalPlaces(string defaultValue)
        {
            if (string.IsNullOrEmpty(defaultValue)) return 0;
            int sep = Math.Max(defaultValue.LastIndexOf('.'), defaultValue.LastIndexOf(','));
            return sep < 0 ? 0 : defaultValue.Length - sep - 1;
        }

        /// <summary>
        /// Writes a stored value (as data files hold it) into the cell: a check box takes
        /// "True"/"1"/"x", a number the invariant text, a date or month its digits (the mask
        /// shows the slashes).
        /// </summary>
        public static void fpSpBindDataCell(SheetView sheet, int row, int col, string controlType, string value)
        {
            Cell cell = sheet.Cells[row - 1, col - 1];
            if (!string.IsNullOrEmpty(cell.Formula))
                return;
            value = value ?? "";
            switch (controlType)
            {
                case "2":
                    cell.Value = ConvertHelpers.ConvertToBool(value);
                    break;
                case "16":
                    if (value.Trim().Length == 0)
                        cell.Value = null;
                    else
                        cell.Value = ConvertHelpers.ConvertToDouble(value.Replace(",", "."));
                    break;
                case "14":
                    cell.Text = HTKKFormater.toDateDDMMYYYY(value, false).Replace("/", "");
                    break;
                case "19":
                    cell.Text = HTKKFormater.toDateMMYYYY(value, false).Replace("/", "");
                    break;
                case "15":
                    break;
                default:
                    cell.Text = value;
                    break;
            }
        }

        /// <summary>
        /// The value of a cell as data files hold it (the inverse of fpSpBindDataCell).
        /// </summary>
        public static string GetCellValue(SheetView sheet, int row, int col, string controlType)
        {
            Cell cell = sheet.Cells[row - 1, col - 1];
            switch (controlType)
            {
                case "2":
                    return ConvertHelpers.ConvertToBool(cell.Value) ? "True" : "False";
                case "16":
                    if (cell.Value == null || cell.Value.ToString().Trim() == "") return "";
                    double number;
                    if (cell.Value is IConvertible && !(cell.Value is string))
                        return Convert.ToDouble(cell.Value, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
                    return double.TryParse(cell.Value.ToString(), NumberStyles.Any, CultureInfo.InvariantCulture, out number) ? number.ToString(CultureInfo.InvariantCulture) : cell.Value.ToString();
                case "14":
                    return HTKKFormater.toDateDDMMYYYY(Convert.ToString(cell.Value).Replace("_", "").Trim(), true);
                case "19":
                    return HTKKFormater.toDateMMYYYY(Convert.ToString(cell.Value).Replace("_", "").Trim(), true);
                default:
                    return cell.Text ?? "";
            }
        }

        public static void ResetColorCellDefault(SheetView sheet, Color colorDefault, int row, int col)
        {
            sheet.Cells[row - 1, col - 1].BackColor = colorDefault;
        }

        /// <summary>
        /// Takes the error marks off a sheet: its cells and its tab return to their colours.
        /// </summary>
        public static void ResetColorSheetDefault(RalraNo winRalraNo, HTKKCMCToKhaiInfo toKhaiInfo, int sheetIndex)
        {
            SheetView sheet = winRalraNo.Sheets[sheetIndex];
            HTKKCMCSheetInfo sInfo = toKhaiInfo.SheetInfos[sheetIndex];
            if (sInfo != null)
            {
                foreach (HTKKCMCCellInfo cell in sInfo.StaticCells)
                    if (cell.CellTemplate != null)
                        ResetColorCellDefault(sheet, Color.White, cell.CellTemplate.RowIndex, cell.CellTemplate.ColIndex);
                foreach (HTKKCMCTableInfo table in sInfo.Tables)
                    for (int r = 0; r < Math.Max(1, table.RowsValues.Count); r++)
                        foreach (HTKKCMCTableCellInfo col in table.RowsInfo.Cells)
                            ResetColorCellDefault(sheet, col.Validate.ColorDefault, table.Location.DataLocationTemplateRowStart + r, col.CellTemplate.ColIndex);
            }
            winRalraNo.TabStrip[sheetIndex].BackColor = Color.White;
        }

        /// <summary>
        /// Gives a drop-down cell the dictionary's values as its list.
        /// </summary>
        public static void WinInsertCombox(SheetView sheet, int row, int col, Dictionary<string, string> items)
        {
            ComboBoxCellType combo = new ComboBoxCellType();
            combo.Items = new List<string>(items.Values).ToArray();
            combo.Editable = false;
            sheet.Cells[row - 1, col - 1].CellType = combo;
        }

        /// <summary>
        /// Gives a drop-down cell the dictionary's keys as its list.
        /// </summary>
        public static void WinInsertComboxKey(SheetView sheet, int row, int col, Dictionary<string, string> items)
        {
            ComboBoxCellType combo = new ComboBoxCellType();
            combo.Items = new List<string>(items.Keys).ToArray();
            combo.Editable = false;
            sheet.Cells[row - 1, col - 1].CellType = combo;
        }

        /// <summary>
        /// Refills the list of a fixed drop-down cell whose items depend on another cell's code:
        /// districts of the province, wards of the district, offices of the tax department.
        /// </summary>
        public static void FillChildCombo(SheetView sheet, HTKKCMCSheetInfo sInfo, HTKKCMCCellInfo cell)
        {
            if (cell.ParentCell == null || cell.CellTemplate == null) return;
            string parent = sheet.Cells[cell.ParentCell.RowIndex - 1, cell.ParentCell.ColIndex - 1].Text;
            Dictionary<string, string> items = null;
            if (cell.Controltype == "6")
            {
                HTKKWinDictionaryDiaDanh.dicQuanHuyenByTinhTP.TryGetValue(parent ?? "", out items);
            }
            else if (cell.Controltype == "7")
            {
                items = new Dictionary<string, string>();
                foreach (KeyValuePair<string, string> xa in HTKKWinDictionaryDiaDanh.dicPhuongXa)
                    if (xa.Key.StartsWith(parent ?? "") && (parent ?? "") != "")
                        items.Add(xa.Key, xa.Value);
            }
            else if (cell.Controltype == "9")
            {
                string maCuc;
                if (HTKKWinDictionaryDiaDanh.CoQuanThueCapCuc.TryGetValue(parent ?? "", out maCuc))
                    items = HTKKWinDictionaryDiaDanh.getCoQuanThueQuanLybyMaCoQuanThueCapCuc(maCuc);
            }
            WinInsertCombox(sheet, cell.CellTemplate.RowIndex, cell.CellTemplate.ColIndex, items ?? new Dictionary<string, string>());
        }

        #endregion

        #region Sheets and tables

        /// <summary>
        /// Lays a sheet's information onto its fresh (template) sheet: the fixed cells' editors
        /// and values, and the rows of each table (one sheet row per entered row, numbered). The
        /// information's positions already count the rows of the tables above, so the tables are
        /// grown from the top and nothing is moved again.
        /// </summary>
        public static void BindSheet(SheetView sheet, HTKKCMCSheetInfo sInfo)
        {
            bool autoCalculation = sheet.AutoCalculation;
            sheet.AutoCalculation = false;
            int maxRow = 0, maxCol = 0;
            foreach (HTKKCMCCellInfo cell in sInfo.StaticCells)
            {
                if (cell.CellTemplate == null) continue;
                maxRow = Math.Max(maxRow, cell.CellTemplate.RowIndex);
                maxCol = Math.Max(maxCol, cell.CellTemplate.ColIndex);
            }
            foreach (HTKKCMCTableInfo table in sInfo.Tables)
                foreach (HTKKCMCTableCellInfo col in table.RowsInfo.Cells)
                    maxCol = Math.Max(maxCol, col.CellTemplate.ColIndex);
            if (sheet.RowCount < maxRow) sheet.RowCount = maxRow;
            if (sheet.ColumnCount < maxCol) sheet.ColumnCount = maxCol;
            List<HTKKCMCTableInfo> tables = new List<HTKKCMCTableInfo>(sInfo.Tables);
            tables.Sort((a, b) => a.Location.DataLocationTemplateRowStart.CompareTo(b.Location.DataLocationTemplateRowStart));
            foreach (HTKKCMCTableInfo table in tables)
            {
                int rows = Math.Max(1, table.RowsValues.Count);
                if (rows > 1)
                    InsertTableRows(sheet, table.Location.DataLocationTemplateRowStart, -1, table.Location.DataLocationTemplateRowStart, -1, rows - 1, -1, null);
                for (int r = 0; r < table.RowsValues.Count; r++)
                {
                    for (int c = 0; c < table.RowsInfo.Cells.Count; c++)
                    {
                        HTKKCMCTableCellInfo col = table.RowsInfo.Cells[c];
                        int row = table.Location.DataLocationTemplateRowStart + r;
                        SetCellType(sheet, row, col.CellTemplate.ColIndex, col.Controltype, col.DefaultValue);
                        fpSpBindDataCell(sheet, row, col.CellTemplate.ColIndex, col.Controltype, c < table.RowsValues[r].RowValue.Count ? table.RowsValues[r].RowValue[c] : col.DefaultValue);
                    }
                }
                foreach (HTKKCMCCellInfo cell in table.Header.StaticCells)
                    BindStaticCell(sheet, cell);
                foreach (HTKKCMCCellInfo cell in table.Footer.StaticCells)
                    BindStaticCell(sheet, cell);
                fpSpReindexingTableTemplate(sheet, table);
            }
            foreach (HTKKCMCCellInfo cell in sInfo.StaticCells)
                BindStaticCell(sheet, cell);
            foreach (HTKKCMCCellInfo cell in sInfo.StaticCells)
            {
                if (cell.ParentCell != null)
                {
                    string text = sheet.Cells[cell.CellTemplate.RowIndex - 1, cell.CellTemplate.ColIndex - 1].Text;
                    FillChildCombo(sheet, sInfo, cell);
                    sheet.Cells[cell.CellTemplate.RowIndex - 1, cell.CellTemplate.ColIndex - 1].Text = text;
                }
            }
            sheet.AutoCalculation = autoCalculation;
        }

        private static void BindStaticCell(SheetView sheet, HTKKCMCCellInfo cell)
        {
            if (cell.CellTemplate == null) return;
            SetCellType(sheet, cell.CellTemplate.RowIndex, cell.CellTemplate.ColIndex, cell.Controltype, cell.DefaultValue);
            fpSpBindDataCell(sheet, cell.CellTemplate.RowIndex, cell.CellTemplate.ColIndex, cell.Controltype, HTKKFormater.isNullString(cell.Value) ? cell.DefaultValue : cell.Value);
        }

        /// <summary>
        /// Reads a sheet back into its information: the fixed cells' values and the rows of each
        /// table, and whether anything differs from the defaults.
        /// </summary>
        public static void ReadSheet(SheetView sheet, HTKKCMCSheetInfo sInfo)
        {
            bool coDuLieu = false;
            foreach (HTKKCMCCellInfo cell in sInfo.StaticCells)
            {
                if (cell.CellTemplate == null) continue;
                cell.Value = GetCellValue(sheet, cell.CellTemplate.RowIndex, cell.CellTemplate.ColIndex, cell.Controltype);
                if (!HTKKFormater.isNullString(cell.Value) && cell.Value != cell.DefaultValue && !(cell.Controltype == "2" && cell.Value == "False") && !(cell.Controltype == "16" && ConvertHelpers.ConvertToDouble(cell.Value) == 0))
                    coDuLieu = true;
            }
            foreach (HTKKCMCTableInfo table in sInfo.Tables)
            {
                foreach (HTKKCMCCellInfo cell in table.Header.StaticCells)
                    if (cell.CellTemplate != null) cell.Value = GetCellValue(sheet, cell.CellTemplate.RowIndex, cell.CellTemplate.ColIndex, cell.Controltype);
                foreach (HTKKCMCCellInfo cell in table.Footer.StaticCells)
                    if (cell.CellTemplate != null) cell.Value = GetCellValue(sheet, cell.CellTemplate.RowIndex, cell.CellTemplate.ColIndex, cell.Controltype);
                for (int r = 0; r < table.RowsValues.Count; r++)
                {
                    HTKKCMCRowValue row = new HTKKCMCRowValue();
                    foreach (HTKKCMCTableCellInfo col in table.RowsInfo.Cells)
                        row.RowValue.Add(GetCellValue(sheet, table.Location.DataLocationTemplateRowStart + r, col.CellTemplate.ColIndex, col.Controltype));
                    table.RowsValues[r] = row;
                    if (RowHasData(table, row)) coDuLieu = true;
                }
            }
            sInfo.CoDuLieu = coDuLieu;
        }

        private static bool RowHasData(HTKKCMCTableInfo table, HTKKCMCRowValue row)
        {
            for (int c = 0; c < table.RowsInfo.Cells.Count; c++)
            {
                HTKKCMCTableCellInfo col = table.RowsInfo.Cells[c];
                if (col.CellTemplate.ColIndex == table.iColumnSTT) continue;
                string value = row.RowValue[c];
                if (col.Controltype == "16" ? ConvertHelpers.ConvertToDouble(value) != ConvertHelpers.ConvertToDouble(col.DefaultValue) : (value ?? "").Trim() != (col.DefaultValue ?? "").Trim() && !(col.Controltype == "2" && value == "False"))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Moves what lies below a row (other tables, fixed cells, the table's own footer) by the
        /// number of rows added or, when negative, removed. The fixed cells right of the tables
        /// keep their rows, and what the sheet moved of them goes back there.
        /// </summary>
        private static void ShiftBelow(SheetView sheet, HTKKCMCSheetInfo sInfo, int afterRow, int rows)
        {
            if (sInfo == null || rows == 0) return;
            foreach (HTKKCMCTableInfo table in sInfo.Tables)
            {
                if (table.Location.DataLocationTemplateRowStart > afterRow)
                    table.Increment(rows);
                else
                    foreach (HTKKCMCCellInfo cell in table.Footer.StaticCells)
                        if (cell.CellTemplate != null && cell.CellTemplate.RowIndex > afterRow)
                            cell.CellTemplate.RowIndex += rows;
            }
            sInfo.IncrementStaticCell(afterRow, rows);
            List<HTKKCMCCellInfo> kept = sInfo.StaticCells.FindAll(c => c.CellTemplate != null && c.CellTemplate.RowIndex > afterRow && sInfo.IsRightOfTables(c));
            List<Cell> moved = kept.ConvertAll(c => sheet.Cells[c.CellTemplate.RowIndex - 1 + rows, c.CellTemplate.ColIndex - 1]);
            List<string> formulas = moved.ConvertAll(c => c.Formula);
            List<object> values = moved.ConvertAll(c => c.Value);
            moved.ForEach(c => { c.Formula = ""; c.Value = null; });
            WriteFixedCells(sheet, kept, formulas, values);
        }

        /// <summary>
        /// Writes each fixed cell's formula, or its value where it has none, at the cell's row.
        /// </summary>
        private static void WriteFixedCells(SheetView sheet, List<HTKKCMCCellInfo> kept, List<string> formulas, List<object> values)
        {
            for (int i = 0; i < kept.Count; i++)
            {
                Cell cell = sheet.Cells[kept[i].CellTemplate.RowIndex - 1, kept[i].CellTemplate.ColIndex - 1];
                if (string.IsNullOrEmpty(formulas[i])) cell.Value = values[i]; else cell.Formula = formulas[i];
            }
        }

        /// <summary>
        /// Adds numberRows rows to a table after row rowLast, each copied from the template row
        /// rowTemplate (its editors, formats and row formulas); what lies below moves down.
        /// The column arguments are not used: whole rows are copied.
        /// </summary>
        public static void InsertTableRows(SheetView sheet, int rowTemplate, int colTemplate, int rowLast, int colLast, int numberRows, int numberCols, HTKKCMCSheetInfo sInfo)
        {
            if (numberRows <= 0) return;
            sheet.AddRows(rowLast, numberRows);
            for (int i = 0; i < numberRows; i++)
                sheet.CopyRange(rowTemplate - 1, 0, rowLast + i, 0, 1, sheet.ColumnCount, false);
            ShiftBelow(sheet, sInfo, rowLast, numberRows);
        }

        /// <summary>
        /// Removes count sheet rows from rowStart; what lies below moves up. The fixed cells right
        /// of the tables on the removed rows are written back there.
        /// </summary>
        public static void RemoveDataRows(SheetView sheet, int rowStart, int count, HTKKCMCSheetInfo sInfo)
        {
            if (count <= 0) return;
            List<HTKKCMCCellInfo> kept = sInfo.StaticCells.FindAll(c => c.CellTemplate != null && c.CellTemplate.RowIndex >= rowStart && c.CellTemplate.RowIndex < rowStart + count && sInfo.IsRightOfTables(c));
            List<string> formulas = kept.ConvertAll(c => sheet.Cells[c.CellTemplate.RowIndex - 1, c.CellTemplate.ColIndex - 1].Formula);
            List<object> values = kept.ConvertAll(c => sheet.Cells[c.CellTemplate.RowIndex - 1, c.CellTemplate.ColIndex - 1].Value);
            sheet.RemoveRows(rowStart - 1, count);
            ShiftBelow(sheet, sInfo, rowStart + count - 1, -count);
            WriteFixedCells(sheet, kept, formulas, values);
        }

        /// <summary>
        /// Removes a copy of a repeated table from the sheet (its header and rows) and from the
        /// sheet's information.
        /// </summary>
        public static void RemoveTable(SheetView sheet, int tableIndex, HTKKCMCSheetInfo sInfo)
        {
            HTKKCMCTableInfo table = sInfo.Tables[tableIndex];
            int first = table.Location.TableTemplateRowStart > 0 ? table.Location.TableTemplateRowStart : table.Location.DataLocationTemplateRowStart;
            int last = table.Location.DataLocationTemplateRowStart + Math.Max(1, table.RowsValues.Count) - 1;
            sInfo.Tables.RemoveAt(tableIndex);
            RemoveDataRows(sheet, first, last - first + 1, sInfo);
        }

        /// <summary>
        /// Writes the row numbers 1, 2, ... into the table's numbering column.
        /// </summary>
        public static void fpSpReindexingTableTemplate(SheetView sheet, HTKKCMCTableInfo tableInfo)
        {
            fpSpQuickReindexingTableTemplate(sheet, tableInfo, Math.Max(1, tableInfo.RowsValues.Count));
        }

        /// <summary>
        /// Numbers the first rowCount rows of the table, in the sheet and in its values.
        /// </summary>
        public static void fpSpQuickReindexingTableTemplate(SheetView sheet, HTKKCMCTableInfo tableInfo, int rowCount)
        {
            if (tableInfo.iColumnSTT <= 0) return;
            int k = tableInfo.RowsInfo.Cells.FindIndex(c => c.CellTemplate.ColIndex == tableInfo.iColumnSTT);
            for (int i = 0; i < rowCount; i++)
            {
                sheet.Cells[tableInfo.Location.DataLocationTemplateRowStart - 1 + i, tableInfo.iColumnSTT - 1].Text = (i + 1).ToString();
                if (k >= 0 && i < tableInfo.RowsValues.Count && k < tableInfo.RowsValues[i].RowValue.Count)
                    tableInfo.RowsValues[i].RowValue[k] = (i + 1).ToString();
            }
        }

        /// <summary>
        /// Binds many rows at once after the table's existing rows (layout and calculation held
        /// by the caller).
        /// </summary>
        public static void BindDataLarge(SheetView sheet, HTKKCMCSheetInfo sInfo, int tableIndex, List<HTKKCMCRowValue> rowsValues)
        {
            HTKKCMCTableInfo table = sInfo.Tables[tableIndex];
            for (int r = 0; r < rowsValues.Count; r++)
                for (int c = 0; c < table.RowsInfo.Cells.Count; c++)
                    fpSpBindDataCell(sheet, table.Location.DataLocationTemplateRowStart + table.RowsValues.Count + r, table.RowsInfo.Cells[c].CellTemplate.ColIndex, table.RowsInfo.Cells[c].Controltype, rowsValues[r].RowValue[c]);
        }

        /// <summary>
        /// Writes a large table into an export workbook as text (check boxes as "x").
        /// </summary>
        public static void BindDataLargeExport(SheetView sheet, HTKKCMCSheetInfo sInfo, int tableIndex, List<HTKKCMCRowValue> rowsValues)
        {
            HTKKCMCTableInfo table = sInfo.Tables[tableIndex];
            List<HTKKCMCRowValue> rows = rowsValues ?? table.RowsValues;
            for (int r = 0; r < rows.Count; r++)
            {
                for (int c = 0; c < table.RowsInfo.Cells.Count; c++)
                {
                    Cell cell = sheet.Cells[table.Location.DataLocationTemplateRowStart - 1 + r, table.RowsInfo.Cells[c].CellTemplate.ColIndex - 1];
                    string value = rows[r].RowValue[c];
                    cell.CellType = new TextCellType();
                    cell.Text = table.RowsInfo.Cells[c].Controltype == "2" ? (ConvertHelpers.ConvertToBool(value) ? "x" : "") : value;
                }
            }
        }

        /// <summary>
        /// Gives a large table its editors back after an export.
        /// </summary>
        public static void BindDataLargeAfterExport(SheetView sheet, HTKKCMCSheetInfo sInfo, int tableIndex, List<HTKKCMCRowValue> rowsValues)
        {
            HTKKCMCTableInfo table = sInfo.Tables[tableIndex];
            List<HTKKCMCRowValue> rows = rowsValues ?? table.RowsValues;
            for (int r = 0; r < rows.Count; r++)
            {
                for (int c = 0; c < table.RowsInfo.Cells.Count; c++)
                {
                    HTKKCMCTableCellInfo col = table.RowsInfo.Cells[c];
                    SetCellType(sheet, table.Location.DataLocationTemplateRowStart + r, col.CellTemplate.ColIndex, col.Controltype, col.DefaultValue);
                    fpSpBindDataCell(sheet, table.Location.DataLocationTemplateRowStart + r, col.CellTemplate.ColIndex, col.Controltype, rows[r].RowValue[c]);
                }
            }
        }

        /// <summary>
        /// Adds rows to the first table of the sheet and binds them.
        /// </summary>
        public static void InserRowTKDkNPT(SheetView sheet, HTKKCMCSheetInfo sInfo, List<HTKKCMCRowValue> rows)
        {
            HTKKCMCTableInfo table = sInfo.Tables[0];
            int existing = table.RowsValues.Count;
            if (existing == 1 && table.IsEqualDefaultValue(table.RowsValues[0]))
            {
                table.RowsValues.Clear();
                existing = 0;
            }
            int newRows = Math.Max(0, existing + rows.Count - 1) - Math.Max(0, existing - 1);
            InsertTableRows(sheet, table.Location.DataLocationTemplateRowStart, -1, table.Location.DataLocationTemplateRowStart + Math.Max(0, existing - 1), -1, newRows, -1, sInfo);
            BindDataLarge(sheet, sInfo, 0, rows);
            table.RowsValues.AddRange(rows);
        }

        /// <summary>
        /// Clears the entered data of a sheet: fixed cells back to their defaults (formula cells
        /// too when clearFormulaCells) and each table back to one row of defaults.
        /// </summary>
        public static void ClearData(RalraNo winRalraNo, int sheetIndex, bool clearFormulaCells)
        {
            SheetView sheet = winRalraNo.Sheets[sheetIndex];
            HTKKCMCSheetInfo sInfo = WinSettings.ToKhaiInfo.SheetInfos[sheetIndex];
            if (sInfo == null) return;
            foreach (HTKKCMCTableInfo table in sInfo.Tables)
            {
                if (table.RowsValues.Count > 1)
                    RemoveDataRows(sheet, table.Location.DataLocationTemplateRowStart + 1, table.RowsValues.Count - 1, sInfo);
                table.RowsValues.Clear();
                table.RowsValues.Add(table.getDefaultRowValue());
                for (int c = 0; c < table.RowsInfo.Cells.Count; c++)
                    fpSpBindDataCell(sheet, table.Location.DataLocationTemplateRowStart, table.RowsInfo.Cells[c].CellTemplate.ColIndex, table.RowsInfo.Cells[c].Controltype, table.RowsInfo.Cells[c].DefaultValue);
                fpSpReindexingTableTemplate(sheet, table);
            }
            foreach (HTKKCMCCellInfo cell in sInfo.StaticCells)
            {
                if (cell.CellTemplate == null) continue;
                Cell c = sheet.Cells[cell.CellTemplate.RowIndex - 1, cell.CellTemplate.ColIndex - 1];
                if (!string.IsNullOrEmpty(c.Formula) && !clearFormulaCells) continue;
                if (!string.IsNullOrEmpty(c.Formula)) c.Formula = "";
                cell.Value = cell.DefaultValue;
                fpSpBindDataCell(sheet, cell.CellTemplate.RowIndex, cell.CellTemplate.ColIndex, cell.Controltype, cell.DefaultValue);
            }
            sInfo.CoDuLieu = false;
        }

        /// <summary>
        /// Reads the rows of an Excel list (its first sheet) for a table, from row startRow on,
        /// taking each column at the table's column positions. Reading stops at an empty row or
        /// at a row whose first cell holds the end mark (anything but "aa"); rowIndex then names
        /// the row after it. A number or date that cannot be read stops with its cell (e.g. "F12")
        /// in strErrorCellIndex.
        /// </summary>
        public static List<HTKKCMCRowValue> GetDataFromExcelFile(RalraNo winRalraNoBK, HTKKCMCRowInfo rowsInfo, int startRow, string sMaChiTieu, out int rowIndex, out string strErrorCellIndex)
        {
            List<HTKKCMCRowValue> rows = new List<HTKKCMCRowValue>();
            strErrorCellIndex = "";
            SheetView sheet = winRalraNoBK.Sheets[winRalraNoBK.ActiveSheetIndex];
            int r = Math.Max(1, startRow) - 1;
            for (; r < sheet.RowCount; r++)
            {
                bool empty = true;
                bool endMark = false;
                HTKKCMCRowValue row = new HTKKCMCRowValue();
                foreach (HTKKCMCTableCellInfo col in rowsInfo.Cells)
                {
                    Cell cell = sheet.Cells[r, col.CellTemplate.ColIndex - 1];
                    string text = (cell.Text ?? "").Trim();
                    if (text != "") empty = false;
                    if (sMaChiTieu != "aa" && text != "" && text.StartsWith(sMaChiTieu)) endMark = true;
                    string value = text;
                    if (col.Controltype == "16" && text != "")
                    {
                        double number;
                        if (cell.Value is double || cell.Value is int || cell.Value is decimal)
                            value = Convert.ToDouble(cell.Value, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
                        else if (double.TryParse(text.Replace(".", "").Replace(",", "."), NumberStyles.Any, CultureInfo.InvariantCulture, out number))
                            value = number.ToString(CultureInfo.InvariantCulture);
                        else
                            strErrorCellIndex = HTKKFile.ColumnIndexToLetters(col.CellTemplate.ColIndex) + (r + 1);
                    }
                    else if (col.Controltype == "14" && text != "")
                    {
                        if (cell.Value is DateTime)
                            value = ((DateTime)cell.Value).ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);
                        else
                        {
                            bool ok;
                            HTKKFormater.ConvertToDateTime(text, out ok);
                            if (ok) value = HTKKFormater.FormatDdmmyyyy(text);
                            else strErrorCellIndex = HTKKFile.ColumnIndexToLetters(col.CellTemplate.ColIndex) + (r + 1);
                        }
                    }
                    else if (col.Controltype == "2")
                    {
                        value = ConvertHelpers.ConvertToBool(cell.Value ?? text) ? "True" : "False";
                    }
                    else if (text == "")
                    {
                        value = col.DefaultValue;
                    }
                    row.RowValue.Add(value);
                }
                if (empty || endMark) break;
                if (strErrorCellIndex != "") break;
                rows.Add(row);
            }
            rowIndex = r + 2;
            return rows;
        }

        public static void StartForm(ProgressForm form)
        {
            form.ShowDialog();
        }

        #endregion
    }
}
