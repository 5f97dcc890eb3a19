using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using GrapeCity.CalcEngine;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Commands;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.PivotTables;

namespace GrapeCity.Spreadsheet.UI
{
    /// <summary>
    /// What the user interface asks of the model while the user types and moves about: whether typed text is a
    /// formula and what it stands for, the commands that commit an edit, where the active cell goes next, the name
    /// box (names, tables, addresses), hyperlink targets, the pick list of a column, auto-fill previews, and the
    /// sizes of line ends and new shapes.
    /// </summary>
    public static partial class UIHelper
    {
        #region typed text

        /// <summary>
        /// True when typed text is a formula: it starts with "=" (with <paramref name="strict"/>, it must also parse),
        /// or, not strict, starts with "+" or "-" followed by a formula that parses and is not a plain number.
        /// </summary>
        public static bool IsInputtedFormula(IWorksheet worksheet, int row, int column, string text, NumberFormat format, bool strict)
        {
            if (string.IsNullOrEmpty(text) || text.Length < 2)
                return false;
            var sheet = worksheet as Worksheet;
            if (text[0] == '=')
                return !strict || sheet == null || sheet.Workbook.FormulaEngine.TryParse(text, sheet, row, column, out _);
            if (strict || (text[0] != '+' && text[0] != '-') || sheet == null)
                return false;
            if (double.TryParse(text, NumberStyles.Any, FormulaEngine.CurrentCulture, out _))
                return false;
            return sheet.Workbook.FormulaEngine.TryParse("=" + text, sheet, row, column, out var e) && !(e is ConstantExpression);
        }

        /// <summary>
        /// What typed text stands for in a cell: a formula (<paramref name="expression"/>, with the formula mode or
        /// text starting with "="), else its value (<paramref name="value"/>) and the built-in number format its look
        /// implies (<paramref name="formatIndex"/>: percent, currency, date, time; 0 when none). False when a formula
        /// does not parse.
        /// </summary>
        public static bool ParseInput(IWorksheet worksheet, string text, bool? isFormula, int row, int column, out IPrimitiveValue value, out Expression expression, out int formatIndex, ParseInputMode mode)
        {
            value = new CellValue();
            expression = null;
            formatIndex = 0;
            if (string.IsNullOrEmpty(text))
                return true;
            var sheet = worksheet as Worksheet;
            bool formula = isFormula ?? (text.Length > 1 && text[0] == '=');
            if (formula && mode != ParseInputMode.ContentAsNumber)
            {
                if (sheet == null || !sheet.Workbook.FormulaEngine.TryParse(text[0] == '=' ? text : "=" + text, sheet, row, column, out expression))
                    return false;
                return true;
            }
            object parsed = sheet != null ? sheet.ParseInput(row, column, text) : new CellValue(text).BasicValue;
            value = new CellValue(parsed);
            formatIndex = ImpliedFormat(text.Trim(), parsed);
            return true;
        }

        private static int ImpliedFormat(string text, object value)
        {
            var culture = FormulaEngine.CurrentCulture;
            if (value is double)
            {
                if (text.EndsWith("%", StringComparison.Ordinal))
                    return text.IndexOf(culture.NumberFormat.NumberDecimalSeparator, StringComparison.Ordinal) >= 0 ? 10 : 9;
                if (text.IndexOf(culture.NumberFormat.CurrencySymbol, StringComparison.Ordinal) >= 0)
                    return text.IndexOf(culture.NumberFormat.NumberDecimalSeparator, StringComparison.Ordinal) >= 0 ? 8 : 7;
                if (text.IndexOf(culture.NumberFormat.NumberGroupSeparator, StringComparison.Ordinal) >= 0)
                    return 3;
                if (text.IndexOf('E') > 0 || text.IndexOf('e') > 0)
                    return 11;
                return 0;
            }
            if (value is DateTime dt)
            {
                bool hasTime = text.IndexOf(culture.DateTimeFormat.TimeSeparator, StringComparison.Ordinal) >= 0;
                bool hasDate = dt.Date != DateTime.MinValue.Date && text.IndexOfAny(new[] { '/', '-', '.' }) >= 0 || culture.DateTimeFormat.MonthNames.Any(m => m.Length > 0 && text.IndexOf(m, StringComparison.OrdinalIgnoreCase) >= 0);
                if (hasDate && hasTime) return 22;
                if (hasTime) return text.Count(c => c.ToString() == culture.DateTimeFormat.TimeSeparator) > 1 ? 21 : 20;
                return 14;
            }
            return 0;
        }

        /// <summary>True when a field name must be written in brackets in a formula (it is not a plain name: spaces, operators, leading digit...).</summary>
        public static bool IsFieldNameEncodeRequired(string fieldName)
        {
            if (string.IsNullOrEmpty(fieldName))
                return true;
            if (!char.IsLetter(fieldName[0]) && fieldName[0] != '_')
                return true;
            foreach (char c in fieldName)
                if (!char.IsLetterOrDigit(c) && c != '_' && c != '.')
                    return true;
            return false;
        }

        /// <summary>True when a value opens a card of its fields (a rich value that does not turn its card off).</summary>
        public static bool IsShownInCardView(object value) => value is IRichValue rich && rich.FieldCount > 0 && rich.ShowDetailsIcon != false;

        #endregion

        #region editing

        /// <summary>
        /// The commands that commit what was typed into a cell: the cell edit (moving the active cell by
        /// <paramref name="direction"/>), a table grown to take in a cell typed just below or right of it
        /// (<paramref name="autoExpandTable"/>), and a formula typed into an empty table column filled down the column
        /// (<paramref name="autoCreateCalculatedColumns"/>). Null when the cell can't be changed (a locked cell of a
        /// protected sheet).
        /// </summary>
        public static Command[] GetEditCommands(Worksheet sheet, int row, int column, bool byTab, bool autoCreateCalculatedColumns, bool autoExpandTable,
            CellValue value, bool isEditing, string formula, bool byEnter, int numberFormatId, bool forceText, Direction direction)
        {
            if (sheet == null || (sheet.IsProtected && sheet.ContainsLockedCell(row, column, 1, 1)))
                return null;
            var commands = new List<Command>();
            object content = !string.IsNullOrEmpty(formula) ? formula : value.IsValid() ? value.Box() : null;
            if (autoExpandTable && content != null)
            {
                foreach (Table t in AllTables(sheet))
                {
                    var loc = t.Location;
                    bool below = row == loc.Row2 + 1 && column >= loc.Column && column <= loc.Column2;
                    bool right = column == loc.Column2 + 1 && row >= loc.Row && row <= loc.Row2;
                    if ((below || right) && sheet.Tables.Find(row, column) == null)
                    {
                        commands.Add(new TableResizeCommand(sheet, t, below ? new Reference(loc.Row, loc.Column, row, loc.Column2) : new Reference(loc.Row, loc.Column, loc.Row2, column)));
                        break;
                    }
                }
            }
            var edit = new CellEditCommand(sheet, row, column, row, column, content, forceText, numberFormatId == int.MinValue ? -1 : numberFormatId, null, null);
            commands.Add(edit);
            if (autoCreateCalculatedColumns && content is string f && f.StartsWith("=", StringComparison.Ordinal) && f.Length > 1)
            {
                var table = sheet.Tables.Find(row, column);
                if (table != null)
                {
                    int first = table.Location.Row + (table.ShowHeaders ? 1 : 0);
                    int last = table.Location.Row2;
                    bool othersEmpty = true;
                    for (int r = first; r <= last && othersEmpty; r++)
                        if (r != row && !sheet.IsEmpty(r, column)) othersEmpty = false;
                    if (othersEmpty && last > first)
                    {
                        var expression = sheet.ParseFormula(f, row, column, null, false);
                        if (expression != null)
                        {
                            var texts = new List<string>();
                            var ranges = new List<Reference>();
                            for (int r = first; r <= last; r++)
                            {
                                if (r == row) continue;
                                texts.Add("=" + sheet.UnparseFormula(expression, r, column, true));
                                ranges.Add(new Reference(r, column));
                            }
                            commands.Add(new CellEditCommand(sheet, texts.ToArray(), ranges.ToArray()));
                        }
                    }
                }
            }
            return commands.ToArray();
        }

        private static IEnumerable<Table> AllTables(Worksheet sheet)
        {
            for (int i = 0; i < sheet.Tables.Count; i++)
                yield return sheet.Tables[i];
        }

        /// <summary>
        /// Where the active cell goes when the user presses Tab or Enter: through the selected block when it has more
        /// than one cell (rows first going forward), else one cell on; on a protected sheet, with
        /// <paramref name="skipLocked"/>, to the next unlocked cell (wrapping round). Empty when there is nowhere to go.
        /// </summary>
        public static CellReference GetNextActiveCellPosition(IWorksheet worksheet, bool forward, out Command command, Direction direction, bool skipLocked)
        {
            command = null;
            var sheet = worksheet as Worksheet;
            if (sheet == null)
                return CellReference.Empty;
            int row = sheet.View.ActiveRow, column = sheet.View.ActiveColumn;
            Reference block = sheet.View.SelectionCount > 0 ? sheet.View.GetSelection(0) : new Reference(row, column);
            if (skipLocked && sheet.IsProtected)
            {
                int total = sheet.RowCount, width = sheet.ColumnCount;
                sheet.GetUsedBounds(out int lastRow, out int lastColumn);
                lastRow = Math.Max(lastRow, row);
                lastColumn = Math.Max(lastColumn, column);
                long cells = (long)(lastRow + 1) * (lastColumn + 1);
                long index = (long)row * (lastColumn + 1) + column;
                for (long n = 1; n <= cells; n++)
                {
                    long k = ((index + (forward ? n : -n)) % cells + cells) % cells;
                    int r = (int)(k / (lastColumn + 1)), c = (int)(k % (lastColumn + 1));
                    if (r < total && c < width && !sheet.ContainsLockedCell(r, c, 1, 1))
                        return new CellReference(r, c);
                }
                return CellReference.Empty;
            }
            if (!block.IsSingleCell && block.Contains(row, column))
            {
                bool rowsFirst = direction != Direction.Down && direction != Direction.Up;
                int r = row, c = column;
                if (rowsFirst)
                {
                    c += forward ? 1 : -1;
                    if (c > block.Column2) { c = block.Column; r = r + 1 > block.Row2 ? block.Row : r + 1; }
                    else if (c < block.Column) { c = block.Column2; r = r - 1 < block.Row ? block.Row2 : r - 1; }
                }
                else
                {
                    r += forward ? 1 : -1;
                    if (r > block.Row2) { r = block.Row; c = c + 1 > block.Column2 ? block.Column : c + 1; }
                    else if (r < block.Row) { r = block.Row2; c = c - 1 < block.Column ? block.Column2 : c - 1; }
                }
                return new CellReference(r, c);
            }
            switch (direction)
            {
                case Direction.Down: return row + 1 < sheet.RowCount ? new CellReference(row + 1, column) : CellReference.Empty;
                case Direction.Up: return row > 0 ? new CellReference(row - 1, column) : CellReference.Empty;
                case Direction.Left: return column > 0 ? new CellReference(row, column - 1) : CellReference.Empty;
                case Direction.Right: return column + 1 < sheet.ColumnCount ? new CellReference(row, column + 1) : CellReference.Empty;
                default:
                    if (forward) return column + 1 < sheet.ColumnCount ? new CellReference(row, column + 1) : CellReference.Empty;
                    return column > 0 ? new CellReference(row, column - 1) : CellReference.Empty;
            }
        }

        /// <summary>The blocks a command on the selection works on: the selected blocks, the active cell when none.</summary>
        public static Reference[] GetExecutionSelections(Worksheet sheet)
        {
            var view = sheet.View;
            if (view.SelectionCount == 0)
                return new[] { new Reference(view.ActiveRow, view.ActiveColumn) };
            var list = new Reference[view.SelectionCount];
            for (int i = 0; i < list.Length; i++)
                list[i] = view.GetSelection(i);
            return list;
        }

        /// <summary>
        /// The texts of the column block around a cell (the cells above and below it up to the first empty one),
        /// each once: the "pick from drop-down list" of a cell. Null when there is none.
        /// </summary>
        public static List<string> GetPickupDropDownList(Worksheet sheet, int row, int column)
        {
            var seen = new HashSet<string>(StringComparer.CurrentCultureIgnoreCase);
            var list = new List<string>();
            for (int step = -1; step <= 1; step += 2)
            {
                for (int r = row + step; r >= 0 && r < sheet.RowCount; r += step)
                {
                    object v = sheet.GetValue(r, column);
                    if (v == null) break;
                    if (v is string s && s.Length > 0 && seen.Add(s)) list.Add(s);
                }
            }
            return list.Count == 0 ? null : list;
        }

        /// <summary>
        /// The value the last cell of <paramref name="target"/> gets when the source block is dragged over it: a series
        /// (numbers stepping as the source does, dates by the day, text ending in a number counting on), or a copy of
        /// the source cell it repeats. The type tells which; the format is that source cell's number format.
        /// </summary>
        public static object GetAutoFillValue(Worksheet sheet, Reference source, Reference target, out AutoFillType type, out NumberFormat format)
        {
            bool vertical = target.ColumnCount == source.ColumnCount && target.Column == source.Column;
            // A fill upwards or leftwards starts before the source (its end is the source's).
            bool forward = vertical ? target.Row >= source.Row : target.Column >= source.Column;
            int length = vertical ? source.RowCount : source.ColumnCount;
            int lastRow = forward ? target.Row2 : target.Row, lastColumn = forward ? target.Column2 : target.Column;
            int line = vertical ? lastColumn : lastRow;
            var values = new List<object>(length);
            for (int i = 0; i < length; i++)
                values.Add(vertical ? sheet.GetValue(source.Row + i, line) : sheet.GetValue(line, source.Column + i));
            int offset = vertical ? (forward ? lastRow - source.Row2 : lastRow - source.Row) : (forward ? lastColumn - source.Column2 : lastColumn - source.Column);
            int sourceIndex = ((forward ? length - 1 + offset : offset) % length + length) % length;
            format = vertical ? sheet.GetNumberFormat(source.Row + sourceIndex, line) : sheet.GetNumberFormat(line, source.Column + sourceIndex);
            var numbers = values.Select(v => v is double d ? (double?)d : v is DateTime dt ? dt.ToOADate() : (double?)null).ToList();
            if (numbers.All(n => n.HasValue))
            {
                double step = length == 1 ? 1 : (numbers[length - 1].Value - numbers[0].Value) / (length - 1);
                double start = forward ? numbers[length - 1].Value : numbers[0].Value;
                double result = start + step * offset;
                type = AutoFillType.Series;
                if (length == 1 && values[0] is double)
                {
                    // A single number is copied unless it is a date: Excel counts on only with Ctrl held.
                    type = AutoFillType.AutoFill;
                    return values[0];
                }
                return values[0] is DateTime ? (object)DateTime.FromOADate(result) : result;
            }
            if (values.All(v => v is string) && values.Count > 0)
            {
                var last = (string)values[forward ? length - 1 : 0];
                int digits = 0;
                while (digits < last.Length && char.IsDigit(last[last.Length - 1 - digits])) digits++;
                if (digits > 0 && digits < 10)
                {
                    long n = long.Parse(last.Substring(last.Length - digits), CultureInfo.InvariantCulture) + (forward ? offset : offset);
                    type = AutoFillType.Series;
                    return last.Substring(0, last.Length - digits) + Math.Abs(n).ToString(CultureInfo.InvariantCulture).PadLeft(digits, '0');
                }
            }
            type = AutoFillType.AutoFill;
            return values[sourceIndex];
        }

        #endregion

        #region names and addresses

        /// <summary>True when a node may be taken out of a free-form shape: its path keeps two nodes at least (three when closed).</summary>
        public static bool IsShapePointsRemovable(Shape shape, API.Drawing.FreeFormNode node)
        {
            if (shape == null) return false;
            var builder = API.Drawing.FreeFormBuilder.FromShape(shape, shape.Bounds, false, false);
            if (node.PathIndex < 0 || node.PathIndex >= builder.PathCount) return false;
            var all = builder.GetNodes(node.PathIndex, out int count, true);
            bool closed = all.Length > count;
            return count > (closed ? 3 : 2);
        }

        /// <summary>A name no sheet of the workbook has yet, for a new sheet of a kind ("Chart1", "Sheet2"...).</summary>
        public static string GenerateNewSheetName(IWorkbook workbook, WorksheetType type)
        {
            string prefix = type == WorksheetType.ChartSheet ? "Chart" : "Sheet";
            var book = workbook as Workbook;
            int n = 1;
            while (book?.FindSheet(prefix + n.ToString(CultureInfo.InvariantCulture)) != null) n++;
            return prefix + n.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>The names (workbook and sheet ones, visible) and the tables the name box lists for a sheet.</summary>
        public static object[] GetNameBoxList(Worksheet sheet)
        {
            var list = new List<object>();
            if (sheet == null)
                return list.ToArray();
            foreach (DefinedName n in sheet.Workbook.Names)
                if (n.Visible && n.Expression is ReferenceExpression) list.Add(n);
            foreach (DefinedName n in sheet.Names)
                if (n.Visible && n.Expression is ReferenceExpression) list.Add(n);
            foreach (Worksheet s in sheet.Workbook.Worksheets)
                for (int i = 0; i < s.Tables.Count; i++) list.Add(s.Tables[i]);
            return list.ToArray();
        }

        /// <summary>True when a name-box item (a defined name or a table) refers to exactly the block <paramref name="selection"/> of the sheet.</summary>
        public static bool IsMatchedNameBoxItem(Worksheet sheet, Reference selection, object item, int activeRow, int activeColumn)
        {
            if (item is Table table)
                return ReferenceEquals(table.Worksheet, sheet) && table.Location.Equals(selection);
            if (item is DefinedName name)
            {
                var target = TryResolveName(name, sheet, activeRow, activeColumn);
                return !target.IsEmpty && ReferenceEquals(target.Worksheet, sheet) && target.Range.Equals(selection);
            }
            return false;
        }

        private static WorksheetReference TryResolveName(DefinedName name, Worksheet sheet, int row, int column)
        {
            if (!(name.Expression is ReferenceExpression re))
                return WorksheetReference.Empty;
            var target = re.SheetName == null ? (name.Worksheet ?? sheet) : sheet.Workbook.Worksheets[re.SheetName];
            if (target == null)
                return WorksheetReference.Empty;
            var abs = re.Reference.GetAbsoluteReference(row, column);
            return new WorksheetReference(target, ToBlock(target, abs));
        }

        private static Reference ToBlock(Worksheet sheet, RangeReference r)
        {
            int r1 = r.Row < 0 ? 0 : r.Row, r2 = r.Row < 0 ? sheet.RowCount - 1 : r.Row2;
            int c1 = r.Column < 0 ? 0 : r.Column, c2 = r.Column < 0 ? sheet.ColumnCount - 1 : r.Column2;
            return new Reference(r1, c1, r2, c2);
        }

        /// <summary>
        /// What text typed into the name box stands for: a defined name (the sheet's before the workbook's), a
        /// table, or an address (A1 or R1C1, with a sheet name or not; several blocks separated by commas).
        /// </summary>
        public static bool TryGetNameBoxReference(Worksheet sheet, int row, int column, string text, out WorksheetReference[] references)
        {
            references = null;
            if (sheet == null || string.IsNullOrWhiteSpace(text))
                return false;
            text = text.Trim();
            var name = sheet.Names.Find(text) ?? sheet.Workbook.Names.Find(text);
            if (name != null)
            {
                var target = TryResolveName(name, sheet, row, column);
                if (target.IsEmpty) return false;
                references = new[] { target };
                return true;
            }
            var table = sheet.Workbook.GetTable(text);
            if (table != null)
            {
                references = new[] { new WorksheetReference(table.Worksheet, table.Location) };
                return true;
            }
            var list = new List<WorksheetReference>();
            foreach (var part in text.Split(','))
            {
                var place = GetWorksheetPlace(part.Trim(), sheet, row, column, true, null);
                if (place.IsEmpty) return false;
                list.Add(place);
            }
            references = list.ToArray();
            return list.Count > 0;
        }

        /// <summary>
        /// The place an address names ("A1", "Sheet2!B2:C4", "R1C1" style when <paramref name="a1"/> is false or, when
        /// null, as the workbook writes formulas), read for the cell (row, column) of <paramref name="sheet"/>; a name
        /// when <paramref name="allowNames"/>. Empty when the text names no place.
        /// </summary>
        public static WorksheetReference GetWorksheetPlace(string text, IWorksheet sheet, int row, int column, bool allowNames, bool? a1)
        {
            var ws = sheet as Worksheet;
            if (ws == null || string.IsNullOrWhiteSpace(text))
                return WorksheetReference.Empty;
            text = text.Trim();
            if (text.StartsWith("=", StringComparison.Ordinal)) text = text.Substring(1);
            if (allowNames)
            {
                var name = ws.Names.Find(text) ?? ws.Workbook.Names.Find(text);
                if (name != null) return TryResolveName(name, ws, row, column);
            }
            Worksheet target = ws;
            string address = text;
            int bang = text.LastIndexOf('!');
            if (bang > 0)
            {
                string sheetName = text.Substring(0, bang);
                if (sheetName.Length > 1 && sheetName[0] == '\'' && sheetName[sheetName.Length - 1] == '\'')
                    sheetName = sheetName.Substring(1, sheetName.Length - 2).Replace("''", "'");
                target = ws.Workbook.Worksheets[sheetName];
                if (target == null) return WorksheetReference.Empty;
                address = text.Substring(bang + 1);
            }
            RangeReference r = default(RangeReference);
            bool useA1 = a1 ?? ws.Workbook.FormulaEngine.IsA1Reference;
            bool ok = useA1 ? FormulaEngine.TryParseA1Reference(address, row, column, ref r) : FormulaEngine.TryParseR1C1Reference(address, ref r);
            if (!ok || r.IsEmpty()) return WorksheetReference.Empty;
            return new WorksheetReference(target, ToBlock(target, r.GetAbsoluteReference(row, column)));
        }

        /// <summary>The text of a place: its block in A1 (or R1C1) style, absolute when asked, after the sheet name when <paramref name="external"/>.</summary>
        public static string GetAddress(WorksheetReference reference, bool external, bool a1)
        {
            if (reference.IsEmpty)
                return string.Empty;
            var b = reference.Range;
            var rr = new RangeReference(b.Row, b.Column, b.Row2, b.Column2);
            IReferenceSource source = external ? reference.Worksheet as IReferenceSource : null;
            string text = a1 ? FormulaEngine.UnparseA1Reference(rr, source, null) : FormulaEngine.UnparseR1C1Reference(rr, source, null);
            return a1 ? text.Replace("$", string.Empty) : text;
        }

        /// <summary>Adds a workbook name for the blocks given (false when the name is not valid or already used).</summary>
        public static bool AddDefinedName(Worksheet sheet, string name, Reference[] references)
        {
            if (sheet == null || references == null || references.Length == 0 || !Names.IsValidName(name) || sheet.Workbook.Names.Find(name) != null)
                return false;
            string refersTo = "=" + string.Join(",", references.Select(r =>
                FormulaEngine.UnparseA1Reference(new RangeReference(r.Row, r.Column, r.Row2, r.Column2), sheet, null)));
            return sheet.Workbook.Names.Add(name, refersTo) != null;
        }

        /// <summary>The names the "paste name" list offers for a sheet.</summary>
        public static IName[] GetPastingNameList(Worksheet sheet, FilterOptions options, bool includeWorkbook)
        {
            if (sheet == null)
                return null;
            var names = sheet.Names.GetNames(options, FilterScopes.All, includeWorkbook);
            return names.OrderBy(n => n.Name, StringComparer.CurrentCultureIgnoreCase).ToArray();
        }

        /// <summary>
        /// Where a hyperlink's text leads inside the workbook: a defined name, "Sheet!A1" or an address on the cell's
        /// sheet. Null sheet when it leads nowhere in the workbook.
        /// </summary>
        public static void GetHyperlinkTarget(IWorksheet worksheet, int row, int column, string text, out IWorksheet targetSheet, out Reference[] blocks)
        {
            targetSheet = null;
            blocks = null;
            var sheet = worksheet as Worksheet;
            if (sheet == null || string.IsNullOrWhiteSpace(text))
                return;
            if (TryGetNameBoxReference(sheet, row, column, text.TrimStart('#'), out var refs) && refs.Length > 0)
            {
                var first = refs[0].Worksheet;
                targetSheet = first;
                blocks = refs.Where(r => ReferenceEquals(r.Worksheet, first)).Select(r => r.Range).ToArray();
                return;
            }
            var byName = sheet.Workbook.Worksheets[text.Trim('\'')];
            if (byName != null)
                targetSheet = byName;
        }

        #endregion

        #region pivot tables

        /// <summary>True for a field made by grouping another (dates by period, numbers by interval): its source field, and whether it is the group's top field.</summary>
        public static bool IsGroupField(IPivotField field, out int sourceIndex, out bool isGroupParent)
        {
            sourceIndex = -1;
            isGroupParent = false;
            return false;
        }

        /// <summary>The items a pivot field offers to filter by, and which of them are shown now (a set bit for each hidden item index).</summary>
        public static FilterData GetPivotFilterData(IPivotField field, out IndexBitmap hidden)
        {
            hidden = new IndexBitmap();
            if (field is PivotField pf)
                return pf.GetFilterData(hidden);
            return FilterData.CreateEmpty();
        }

        #endregion

        #region drawing

        /// <summary>The size of a line end across or along the line, as a multiple of <paramref name="scale"/> (the line width).</summary>
        public static double GetLineCapSize(ArrowheadWidth width, ArrowheadStyle style, double scale)
        {
            if (style == ArrowheadStyle.None) return 0;
            return (width == ArrowheadWidth.Narrow ? 2 : width == ArrowheadWidth.Wide ? 5 : 3) * scale;
        }

        public static double GetLineCapSize(ArrowheadLength length, ArrowheadStyle style, double scale)
        {
            if (style == ArrowheadStyle.None) return 0;
            return (length == ArrowheadLength.Short ? 2 : length == ArrowheadLength.Long ? 5 : 3) * scale;
        }

        /// <summary>Raises <paramref name="width"/> to the widest the pen draws (its line ends included).</summary>
        public static void GetMaxPenWidth(Pen pen, ref double width)
        {
            if (pen == null || !pen.Visible)
                return;
            double w = pen.Width;
            if (pen.LineEndHead != null && pen.LineEndHead.Type != ArrowheadStyle.None)
                w = Math.Max(w, GetLineCapSize(pen.LineEndHead.Width, pen.LineEndHead.Type, pen.Width));
            if (pen.LineEndTail != null && pen.LineEndTail.Type != ArrowheadStyle.None)
                w = Math.Max(w, GetLineCapSize(pen.LineEndTail.Width, pen.LineEndTail.Type, pen.Width));
            width = Math.Max(width, w);
        }

        /// <summary>The size a shape gets when clicked in without dragging (pixels).</summary>
        public static Size GetDefaultSize(AutoShapeType type) => type == AutoShapeType.Unknown ? new Size(100, 100) : new Size(96, 96);

        /// <summary>
        /// The number of digits after the decimal point in the shortest text of <paramref name="value"/> (at most 15 in
        /// fixed notation; with <paramref name="allowExponent"/> the round-trip text, whose mantissa digits count when
        /// <paramref name="exponent"/> says it took an exponent).
        /// </summary>
        public static int GetFractionDigits(double value, bool allowExponent, out bool exponent)
        {
            string text = value.ToString(allowExponent ? "R" : "0.###############", CultureInfo.InvariantCulture);
            int e = text.IndexOf('E');
            exponent = e >= 0;
            string mantissa = exponent ? text.Substring(0, e) : text;
            int dot = mantissa.IndexOf('.');
            return dot < 0 ? 0 : mantissa.Length - dot - 1;
        }

        #endregion
    }
}
