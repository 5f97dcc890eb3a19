using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Spreadsheet.API.PivotTables;

namespace GrapeCity.Spreadsheet.PivotTables
{
    /// <summary>The questions the pivot table dialogs and menus ask about tables, fields, items and cells.</summary>
    public static class PivotTableHelper
    {
        /// <summary>The caption pattern of a data field summarised by <paramref name="function"/> ("Sum of {0}").</summary>
        public static string GetFunctionName(ConsolidationFunction function)
        {
            switch (function)
            {
                case ConsolidationFunction.Count: return "Count of {0}";
                case ConsolidationFunction.CountNumbers: return "Count of {0}";
                case ConsolidationFunction.Average: return "Average of {0}";
                case ConsolidationFunction.Max: return "Max of {0}";
                case ConsolidationFunction.Min: return "Min of {0}";
                case ConsolidationFunction.Product: return "Product of {0}";
                case ConsolidationFunction.StdDev: return "StdDev of {0}";
                case ConsolidationFunction.StdDevP: return "StdDevp of {0}";
                case ConsolidationFunction.Var: return "Var of {0}";
                case ConsolidationFunction.VarP: return "Varp of {0}";
                default: return "Sum of {0}";
            }
        }

        public static PivotFieldDataType GetDataType(IPivotField field) => field?.DataType ?? PivotFieldDataType.Number;

        /// <summary>The function a field's values are summarised with by default: Sum for numbers, Count otherwise.</summary>
        public static ConsolidationFunction GetAutoConsolidationFunction(IPivotField field)
        {
            if (field is PivotField f && f.Index >= 0 && f.Values().Any(v => GrapeCity.CalcEngine.CellValue.Normalize(v) is double) && f.Values().All(v => v == null || GrapeCity.CalcEngine.CellValue.Normalize(v) is double))
                return ConsolidationFunction.Sum;
            return ConsolidationFunction.Count;
        }

        /// <summary>True for a function the table's data fields can use (all of them can).</summary>
        public static bool CanChangeFieldFunction(IPivotTable pivotTable, ConsolidationFunction function)
            => function != ConsolidationFunction.None && function != ConsolidationFunction.Automatic;

        /// <summary>True for a field whose items can be sorted (placed on the rows, columns or pages).</summary>
        public static bool IsSortable(IPivotField field)
            => field != null && field.Index >= 0 && (field.Orientation == PivotFieldOrientation.Row || field.Orientation == PivotFieldOrientation.Column || field.Orientation == PivotFieldOrientation.Page);

        /// <summary>True when a field hides items or shows one page item.</summary>
        public static bool IsFiltered(IPivotField field) => field != null && (field.HiddenItems.Count > 0 || field.CurrentPage != null);

        /// <summary>True when the block (row, column)-(row2, column2) meets no pivot table or table of the sheet (a new pivot table may go there).</summary>
        public static bool IsPivotTableAvailable(IWorksheet worksheet, int row, int column, int row2, int column2)
        {
            var block = new Reference(row, column, row2, column2);
            var tables = worksheet.PivotTables;
            for (int i = 0; i < tables.Count; i++)
            {
                var r = tables[i].TableRange2;
                if (new Reference(r.Row, r.Column, r.Row + r.RowCount - 1, r.Column + r.ColumnCount - 1).Intersects(block)) return false;
            }
            if (worksheet is Worksheet ws && ws.Tables.Query(block, false).Length > 0) return false;
            return true;
        }

        /// <summary>True when <paramref name="source"/> names a table or a block of at least two rows whose first row names its fields.</summary>
        public static bool CanCreatePivotCacheSource(IWorkbook workbook, string source, out string errorMessage)
        {
            errorMessage = null;
            var book = workbook as Workbook;
            if (book == null || string.IsNullOrWhiteSpace(source)) { errorMessage = Localization.Localizer.Exceptions.GetLocalizedText("PivotTable.InvalidSource"); return false; }
            if (book.GetTable(source.Trim()) != null) return true;
            string text = source.Trim().TrimStart('=');
            Worksheet sheet = book.ActiveSheet;
            int bang = text.LastIndexOf('!');
            if (bang > 0) { sheet = book.FindSheet(text.Substring(0, bang).Trim('\'')); text = text.Substring(bang + 1); }
            var r = new GrapeCity.CalcEngine.RangeReference();
            if (sheet == null || !GrapeCity.CalcEngine.FormulaEngine.TryParseA1Reference(text.Replace("$", string.Empty), 0, 0, ref r))
            {
                errorMessage = Localization.Localizer.Exceptions.GetLocalizedText("PivotTable.InvalidSource");
                return false;
            }
            if (r.Row >= 0 && r.Row2 <= r.Row)
            {
                errorMessage = Localization.Localizer.Exceptions.GetLocalizedText("PivotTable.SourceNeedsTwoRows");
                return false;
            }
            sheet.GetUsedBounds(out _, out int lastColumn);
            int top = Math.Max(0, r.Row), left = Math.Max(0, r.Column), right = Math.Min(r.Column < 0 ? sheet.ColumnCount - 1 : r.Column2, lastColumn);
            for (int c = left; c <= right; c++)
                if (sheet.GetValue(top, c) == null)
                {
                    errorMessage = Localization.Localizer.Exceptions.GetLocalizedText("PivotTable.FieldNameNotValid");
                    return false;
                }
            return true;
        }

        /// <summary>True for a cell whose text may be typed over (a field's or data field's caption, an item label).</summary>
        public static bool IsEditable(IPivotCell cell)
        {
            if (cell == null) return false;
            switch (cell.PivotCellType)
            {
                case PivotCellType.PivotField:
                case PivotCellType.DataField:
                case PivotCellType.DataPivotField:
                case PivotCellType.PivotItem:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>Whether an item can be moved before or after its neighbours (items keep their sorted order: no).</summary>
        public static void IsMoveable(IPivotItem item, out bool toBefore, out bool toAfter)
        {
            toBefore = toAfter = false;
        }

        /// <summary>True when row <paramref name="row"/> of the sheet is a total row of the table.</summary>
        public static bool BelongToSubtotal(IPivotTable pivotTable, int row)
        {
            if (!(pivotTable is PivotTable t)) return false;
            var r = t.TableRange1;
            for (int c = r.Column; c < r.Column + r.ColumnCount; c++)
            {
                var cell = t.GetPivotCell(row, c);
                if (cell != null && (cell.PivotCellType == PivotCellType.GrandTotal || cell.PivotCellType == PivotCellType.Subtotal)) return true;
            }
            return false;
        }

        /// <summary>The number format a data field shows with for a calculation: percentages for the "% of" kinds, else its own.</summary>
        public static NumberFormat GetUpdateNumberFormat(IWorkbook workbook, IPivotField field, PivotFieldCalculation calculation, ConsolidationFunction function)
        {
            switch (calculation)
            {
                case PivotFieldCalculation.PercentOf:
                case PivotFieldCalculation.PercentOfColumn:
                case PivotFieldCalculation.PercentOfParent:
                case PivotFieldCalculation.PercentDifferenceFrom:
                    return new NumberFormat("0.00%");
            }
            return GetDefaultNumberFormat(workbook as Workbook, field, function);
        }

        /// <summary>The number format of a new data field: its own when set, the source column's for sums and averages, else General.</summary>
        public static NumberFormat GetDefaultNumberFormat(Workbook workbook, IPivotField field, ConsolidationFunction function)
        {
            if (!string.IsNullOrEmpty(field?.NumberFormat)) return new NumberFormat(field.NumberFormat);
            if (function == ConsolidationFunction.Count || function == ConsolidationFunction.CountNumbers) return NumberFormat.Empty;
            if (field is PivotField f && f.Index >= 0 && f.PivotTable.PivotCache.SourceRange is IRange src && src.Worksheet is Worksheet ws && src.RowCount > 1)
                return ws.GetStyleFormat(src.Row + 1, src.Column + f.Index, true).NumberFormat;
            return NumberFormat.Empty;
        }

        /// <summary>The field and item a data field's "show values as" compares with, as indexes (the field's index, the item's place).</summary>
        public static bool GetBaseFieldItemIndexes(IWorksheet worksheet, IPivotTable pivotTable, out int baseFieldIndex, out int baseItemIndex)
        {
            baseFieldIndex = -1;
            baseItemIndex = 0;
            var data = pivotTable?.DataFields;
            if (data == null || data.Count == 0) return false;
            var field = data[0];
            if (field.BaseField == null) return false;
            baseFieldIndex = field.BaseField.Index;
            baseItemIndex = field.BaseItem is PivotItem item ? Math.Max(0, item.Index) : 0;
            return true;
        }

        /// <summary>The fields whose filter button is in cell (row, column) of a pivot table (its row or column label cell, a page field), or null.</summary>
        public static IPivotField[] GetFilterPivotFields(IWorksheet worksheet, int row, int column)
        {
            var tables = worksheet?.PivotTables;
            if (tables == null) return null;
            for (int i = 0; i < tables.Count; i++)
                if (tables[i] is PivotTable t && t.GetPivotCell(row, column) is IPivotCell cell)
                {
                    if (cell.PivotCellType == PivotCellType.PivotField && cell.PivotField != null) return new[] { cell.PivotField };
                    if (cell.PivotCellType == PivotCellType.ColumnLabel) return t.ColumnFields.Where(f => f.Index >= 0).ToArray();
                    if (cell.PivotCellType == PivotCellType.PivotItem && cell.PivotField?.Orientation == PivotFieldOrientation.Page) return new[] { cell.PivotField };
                }
            return null;
        }

        /// <summary>The field the selected cells of a pivot table are items of (-1 when they are not items of one field) and how many there are.</summary>
        public static void GetSelectionGroupData(IRange range, out int selectedField, out int selectedCount)
        {
            selectedField = -1;
            selectedCount = 0;
            if (!(range?.PivotTable is PivotTable t)) return;
            for (int r = range.Row; r < range.Row + range.RowCount; r++)
                for (int c = range.Column; c < range.Column + range.ColumnCount; c++)
                    if (t.GetPivotCell(r, c) is PivotTable.PivotCell cell && cell.PivotItem is PivotItem item)
                    {
                        int index = item.Field.Index;
                        if (selectedField >= 0 && selectedField != index) { selectedField = -1; selectedCount = 0; return; }
                        selectedField = index;
                        selectedCount++;
                    }
        }

        /// <summary>How a field's items are grouped (the model does not group items: not grouped, with the field's numeric bounds).</summary>
        public static void GetGroupFieldSettings(IPivotField field, out bool groupBy, out double? start, out double? end, out double interval,
                                                 out double groupStart, out double groupEnd, out bool[] periods)
        {
            groupBy = false;
            interval = 1;
            periods = null;
            var numbers = field is PivotField f && f.Index >= 0
                ? f.Values().Select(v => v is DateTime d ? (object)d.ToOADate() : GrapeCity.CalcEngine.CellValue.Normalize(v)).OfType<double>().ToList()
                : new List<double>();
            start = numbers.Count > 0 ? numbers.Min() : (double?)null;
            end = numbers.Count > 0 ? numbers.Max() : (double?)null;
            groupStart = start ?? 0;
            groupEnd = end ?? 0;
        }
    }
}
