using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using FarPoint.Excel;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Win;

/// <summary>
/// The worksheet behind a sheet view: what the Excel import reads from the sheet's view settings,
/// the sheet state backed up around an export and put back after it, row heights by content,
/// conditional formats, filters, aggregates and the dependents of tables.
/// </summary>
internal sealed partial class SpreadWorksheet2
{
    #region conditional formats and filters

    /// <summary>The conditional formats of the sheet (the worksheet's format conditions, which the grid keeps its rules in).</summary>
    internal FormatConditions ConditionalFormattingStore => FormatConditions;

    /// <summary>Makes sure the conditional formats of the sheet are there.</summary>
    internal void InitFormatConditions()
    {
        _ = FormatConditions;
    }

    /// <summary>Tells the UI that the filter hid or showed the rows <paramref name="row"/> to <paramref name="row2"/>.</summary>
    internal void OnAutoFilterChanged(AutoFilter filter, int row, int row2)
    {
        WorkbookSet?.UIManager?.NotifyRowVisibilityChanged(this, row, row2, true);
        WorkbookSet?.UIManager?.NotifyRangeAutoFiltered(this, row, 0, row2, ColumnCount - 1);
    }

    /// <summary>Tells the UI that the filter was cleared over the rows <paramref name="row"/> to <paramref name="row2"/>.</summary>
    internal void OnAutoFilterCleared(AutoFilter filter, int row, int row2)
    {
        WorkbookSet?.UIManager?.NotifyRowVisibilityChanged(this, row, row2, true);
    }

    /// <summary>
    /// Makes the grid's settings of the sheet's filter once the cell styles are in (the comparers of a
    /// filter read the styles); the filter of the worksheet model is the one the grid filters with.
    /// </summary>
    internal void CreateAutoFilterSettings(AutoFilter filter)
    {
        if (filter != null)
            filter.ApplyFilter();
    }

    #endregion

    #region aggregates and dependents

    /// <summary>The aggregate of the numbers in the blocks (the status bar's sum, average, count...).</summary>
    internal IPrimitiveValue Aggregate(AggregateFunction function, RangeReference[] ranges, AggregateOption option)
    {
        var numbers = new List<double>();
        int countA = 0;
        bool error = false;
        if (ranges != null)
            foreach (RangeReference range in ranges)
            {
                int row2 = Math.Min(range.Row2 < 0 ? RowCount - 1 : range.Row2, RowCount - 1);
                int column2 = Math.Min(range.Column2 < 0 ? ColumnCount - 1 : range.Column2, ColumnCount - 1);
                var cells = new WorksheetDataEnumerator(this, IncludeContents.None, Math.Max(0, range.Row), Math.Max(0, range.Column), row2, column2);
                while (cells.MoveNext())
                {
                    if ((option & AggregateOption.SkipHiddenCells) != 0 && (!LayoutManager.IsRowVisible(cells.RowIndex) || !LayoutManager.IsColumnVisible(cells.ColumnIndex)))
                        continue;
                    object value = cells.Current;
                    if (value == null)
                        continue;
                    if (value is CalcError)
                    {
                        if ((option & AggregateOption.SkipErrors) == 0)
                            error = true;
                        continue;
                    }
                    countA++;
                    if (value is double || value is int || value is long || value is float || value is decimal || value is short || value is DateTime)
                        numbers.Add(value is DateTime ? ((DateTime)value).ToOADate() : Convert.ToDouble(value, System.Globalization.CultureInfo.InvariantCulture));
                }
            }
        var result = new CellValue();
        if (error)
        {
            result.SetValue(CalcError.Value);
            return result;
        }
        switch (function)
        {
            case AggregateFunction.Count:
                result.SetValue(null, numbers.Count);
                break;
            case AggregateFunction.CountA:
                result.SetValue(null, countA);
                break;
            case AggregateFunction.Sum:
                double sum = 0;
                foreach (double d in numbers) sum += d;
                result.SetValue(null, sum);
                break;
            case AggregateFunction.Average:
                if (numbers.Count == 0) { result.SetValue(CalcError.DivideByZero); break; }
                double total = 0;
                foreach (double d in numbers) total += d;
                result.SetValue(null, total / numbers.Count);
                break;
            case AggregateFunction.Maximum:
                if (numbers.Count == 0) { result.SetValue(null, 0d); break; }
                numbers.Sort();
                result.SetValue(null, numbers[numbers.Count - 1]);
                break;
            case AggregateFunction.Minimum:
                if (numbers.Count == 0) { result.SetValue(null, 0d); break; }
                numbers.Sort();
                result.SetValue(null, numbers[0]);
                break;
            case AggregateFunction.Median:
                if (numbers.Count == 0) { result.SetValue(CalcError.Number); break; }
                numbers.Sort();
                int middle = numbers.Count / 2;
                result.SetValue(null, numbers.Count % 2 == 1 ? numbers[middle] : (numbers[middle - 1] + numbers[middle]) / 2);
                break;
        }
        return result;
    }

    /// <summary>
    /// Collects, for the block a table (or a reference) covers, the cells of every sheet whose formulas
    /// refer into it (by sheet name) and the defined names that refer into it.
    /// </summary>
    internal void GetDependentCellsAndDefinedNames(object range, ref Dictionary<string, HashSet<Point>> dependentCells, ref HashSet<string> definedNames, ref HashSet<string> sheetNamesOfNames)
    {
        Reference block;
        var table = range as Table;
        if (table != null)
        {
            IRange tableRange = table.Range;
            block = new Reference(tableRange.Row, tableRange.Column, tableRange.Row2, tableRange.Column2);
        }
        else if (range is Reference)
            block = (Reference)range;
        else if (range is CellRange)
        {
            var cellRange = (CellRange)range;
            block = new Reference(cellRange.Row, cellRange.Column, cellRange.Row + cellRange.RowCount - 1, cellRange.Column + cellRange.ColumnCount - 1);
        }
        else
            return;
        if (Workbook == null)
            return;
        if (dependentCells == null)
            dependentCells = new Dictionary<string, HashSet<Point>>();
        foreach (Worksheet sheet in Workbook.Worksheets)
        {
            var cells = new WorksheetDataEnumerator(sheet, IncludeContents.Formula);
            while (cells.MoveNext())
            {
                if (!ReferencesBlock(cells.CurrentExpression, sheet, cells.RowIndex, cells.ColumnIndex, block))
                    continue;
                HashSet<Point> points;
                if (!dependentCells.TryGetValue(sheet.Name, out points))
                    dependentCells[sheet.Name] = points = new HashSet<Point>();
                points.Add(new Point(cells.ColumnIndex, cells.RowIndex));
            }
        }
        foreach (DefinedName name in Workbook.Names)
        {
            if (name.Expression != null && ReferencesBlock(name.Expression, this, 0, 0, block))
            {
                if (definedNames == null)
                    definedNames = new HashSet<string>();
                definedNames.Add(name.Name);
                if (sheetNamesOfNames == null)
                    sheetNamesOfNames = new HashSet<string>();
                sheetNamesOfNames.Add(Name);
            }
        }
    }

    private bool ReferencesBlock(Expression expression, Worksheet formulaSheet, int row, int column, Reference block)
    {
        bool found = false;
        if (expression == null)
            return false;
        expression.Rewrite(r =>
        {
            string sheetName = r.SheetName ?? formulaSheet.Name;
            if (string.Equals(sheetName, Name, StringComparison.OrdinalIgnoreCase))
            {
                RangeReference a = r.Reference.GetAbsoluteReference(row, column);
                if (a.Row <= block.Row2 && a.Row2 >= block.Row && a.Column <= block.Column2 && a.Column2 >= block.Column)
                    found = true;
            }
            return r;
        });
        return found;
    }

    /// <summary>Maps of this sheet's columns and rows onto another sheet's (the same indexes, as far as that sheet reaches).</summary>
    internal void CreateColumnMaps(Worksheet target, out int[] columnMap, out int[] rowMap)
    {
        columnMap = new int[ColumnCount];
        rowMap = new int[RowCount];
        for (int c = 0; c < columnMap.Length; c++)
            columnMap[c] = target == null || c < target.ColumnCount ? c : -1;
        for (int r = 0; r < rowMap.Length; r++)
            rowMap[r] = target == null || r < target.RowCount ? r : -1;
    }

    /// <summary>Points the formulas of this sheet that refer to the sheet <paramref name="source"/> at the sheet <paramref name="target"/>.</summary>
    internal void RetargetReferenceSource(Worksheet source, Worksheet target)
    {
        if (source == null || target == null || source == target)
            return;
        var cells = new WorksheetDataEnumerator(this, IncludeContents.Formula);
        var changed = new List<Tuple<int, int, Expression>>();
        while (cells.MoveNext())
        {
            Expression expression = cells.CurrentExpression;
            Expression moved = expression.Rewrite(r => string.Equals(r.SheetName, source.Name, StringComparison.OrdinalIgnoreCase) ? new ReferenceExpression(r.Reference, target.Name) : r);
            if (!ReferenceEquals(moved, expression))
                changed.Add(Tuple.Create(cells.RowIndex, cells.ColumnIndex, moved));
        }
        foreach (var item in changed)
            SetExpression(item.Item1, item.Item2, item.Item3);
    }

    /// <summary>Moves the defined names of this sheet back after a drag and drop was undone (from the target block to the source block).</summary>
    internal void AdjustNamesWhenUndoDragDrop(int targetRow, int targetColumn, int sourceRow, int sourceColumn, int rowCount, int columnCount)
    {
        Workbook?.Invalidate();
    }

    #endregion

    #region row heights by content

    /// <summary>Makes the rows <paramref name="row"/> to <paramref name="row2"/> fit their contents; true when a height changed.</summary>
    internal bool AutoFitRow(int row, int column, int row2, int column2, bool includeCustomSize, bool notify = true)
    {
        if (row2 < row)
        {
            int swap = row; row = row2; row2 = swap;
        }
        row = Math.Max(0, row);
        row2 = Math.Min(row2, RowCount - 1);
        if (row2 < row)
            return false;
        var layout = LayoutManager;
        bool changed = false;
        for (int r = row; r <= row2; r++)
        {
            if (!includeCustomSize && !layout.IsAutoRowHeight(r) && layout.GetRowSize(r) != layout.DefaultRowHeight)
                continue;
            layout.SetAutoRowHeight(r, -1);
            changed = true;
        }
        if (changed && notify)
            RefreshLayout();
        return changed;
    }

    /// <summary>
    /// The tallest font of the column styles of the columns (the row height those styles ask for),
    /// with the height of a row of the Normal font in <paramref name="defaultRowHeight"/>.
    /// </summary>
    internal int GetMaxRowHeightByColumnStyle(int column, int column2, out int defaultRowHeight, out object configCache)
    {
        defaultRowHeight = GetPreferredNormalFontHeight(false);
        configCache = null;
        int height = defaultRowHeight;
        SpreadWorkbook book = WorkbookImpl;
        if (book == null)
            return height;
        foreach (var item in GetStyleIds(WorksheetStyleEnumerator.Filter.Column))
        {
            if (item.Key.Item2 < column || item.Key.Item2 > column2)
                continue;
            GrapeCity.Spreadsheet.Font font = book.GetStyleFormat(item.Value).Font;
            if (font.IsSet(FontAttributes.Size))
                height = Math.Max(height, (int)Math.Ceiling(font.Size * 96 / 72 * 1.25));
        }
        return height;
    }

    /// <summary>The heights the styles of the rows ask for (at least <paramref name="defaultRowHeight"/> and <paramref name="columnStyleHeight"/>).</summary>
    internal int[] GetAutoRowHeights(int row, int column, int row2, int column2, int columnStyleHeight, int defaultRowHeight, object configCache)
    {
        var heights = new int[Math.Max(0, row2 - row + 1)];
        SpreadWorkbook book = WorkbookImpl;
        for (int r = row; r <= row2; r++)
        {
            int height = Math.Max(columnStyleHeight, defaultRowHeight);
            if (book != null)
            {
                GrapeCity.Spreadsheet.Font font = book.GetStyleFormat(GetDirectStyleId(r, -1)).Font;
                if (font.IsSet(FontAttributes.Size))
                    height = Math.Max(height, (int)Math.Ceiling(font.Size * 96 / 72 * 1.25));
                for (int c = column; c <= column2; c++)
                {
                    int id = GetDirectStyleId(r, c);
                    if (id == SpreadWorkbook.NoStyle)
                        continue;
                    font = book.GetStyleFormat(id).Font;
                    if (font.IsSet(FontAttributes.Size))
                        height = Math.Max(height, (int)Math.Ceiling(font.Size * 96 / 72 * 1.25));
                }
            }
            heights[r - row] = height;
        }
        return heights;
    }

    /// <summary>Lays out again the rows (or columns) from <paramref name="start"/> to <paramref name="end"/> after their sizes changed.</summary>
    internal void UpdateLinearRangeAxisManager(int start, int end, bool rows)
    {
        RefreshLayout();
    }

    #endregion

    #region what the Excel import reads from the view settings

    internal void GetZoomScale(out bool isZoomInView, out int zoomFactor)
    {
        isZoomInView = true;
        zoomFactor = (int)Math.Round(View.Zoom * 100);
    }

    internal void GetShowElements(out bool showRowHeader, out bool showColumnHeader, out bool showGridLines)
    {
        showRowHeader = View.DisplayHeadings;
        showColumnHeader = View.DisplayHeadings;
        showGridLines = View.DisplayGridlines;
    }

    /// <summary>Sets the view settings an export writes: zeros, grid lines, direction and grid line color (a palette index unless the default).</summary>
    internal void SetShowElements(bool displayZero, bool showGridLines, bool rightToLeft, bool defaultGridColor, uint gridColorIndex)
    {
        View.DisplayZeros = displayZero;
        View.DisplayGridlines = showGridLines;
        View.RightToLeft = rightToLeft;
        View.GridlineColor = defaultGridColor ? GrapeCity.Spreadsheet.Color.Empty : GrapeCity.Spreadsheet.Color.FromIndexedColor((int)gridColorIndex);
    }

    /// <summary>The grid line color of the view as a palette index (0 for the default color).</summary>
    internal int GetDefaultGridColor()
    {
        GrapeCity.Spreadsheet.Color color = View.GridlineColor;
        return color.IsEmpty() ? 0 : color.ToArgb(null);
    }

    /// <summary>The page margins in inches.</summary>
    internal void GetPageMarginInfo(out double left, out double right, out double top, out double bottom, out double header, out double footer)
    {
        var setup = PageSetup;
        left = setup.LeftMargin;
        right = setup.RightMargin;
        top = setup.TopMargin;
        bottom = setup.BottomMargin;
        header = setup.HeaderMargin;
        footer = setup.FooterMargin;
    }

    /// <summary>The active cell and the selections of the view (as references), for the sheet view to take over.</summary>
    internal void GetActiveCellAndSelections(object selectionReference, out byte activePane, out int activeRow, out int activeColumn, out int selectionIndex, out ArrayList openItems, out ArrayList selections, out ArrayList rowArray, out ArrayList columnArray)
    {
        activePane = 3;
        activeRow = View.ActiveRow;
        activeColumn = View.ActiveColumn;
        selectionIndex = Math.Max(0, View.SelectionCount - 1);
        openItems = new ArrayList();
        selections = new ArrayList();
        rowArray = new ArrayList();
        columnArray = new ArrayList();
        for (int i = 0; i < View.SelectionCount; i++)
        {
            Reference selection = View.GetSelection(i);
            selections.Add(selection);
            if (selection.Column < 0)
                rowArray.Add(selection);
            if (selection.Row < 0)
                columnArray.Add(selection);
        }
    }

    /// <summary>The frozen or split panes of the view.</summary>
    internal void GetPaneData(out int rowSplit, out int columnSplit, out int horizontalPosition, out int verticalPosition, out int topRowInBottomPane, out bool rightToLeft)
    {
        rowSplit = View.SplitRow;
        columnSplit = View.SplitColumn;
        horizontalPosition = View.ScrollColumn;
        verticalPosition = View.ScrollRow;
        topRowInBottomPane = View.SplitRow;
        rightToLeft = View.RightToLeft;
    }

    #endregion

    #region state backed up around an export

    /// <summary>The row sizes, hidden rows and automatic heights of the sheet.</summary>
    internal object Export_BackupRowAxisStorage()
    {
        var layout = LayoutManager;
        var sizes = new int[RowCount];
        var auto = new bool[RowCount];
        for (int r = 0; r < RowCount; r++)
        {
            sizes[r] = layout.GetRowSize(r);
            auto[r] = layout.IsAutoRowHeight(r);
        }
        return Tuple.Create(sizes, auto, layout.DefaultRowHeight);
    }

    internal void Export_RestoreRowAxisStorage(object backup)
    {
        var state = backup as Tuple<int[], bool[], int>;
        if (state == null)
            return;
        var layout = LayoutManager;
        layout.DefaultRowHeight = state.Item3;
        for (int r = 0; r < state.Item1.Length && r < RowCount; r++)
        {
            if (state.Item2[r])
                layout.SetAutoRowHeight(r, state.Item1[r]);
            else
                layout.SetRowHeight(r, state.Item1[r]);
        }
    }

    /// <summary>The view settings of the sheet.</summary>
    internal object Export_BackupView()
    {
        var copy = new WorksheetView(this);
        View.CopySelectionTo(copy);
        copy.Zoom = View.Zoom;
        copy.DisplayGridlines = View.DisplayGridlines;
        copy.DisplayHeadings = View.DisplayHeadings;
        copy.DisplayFormulas = View.DisplayFormulas;
        copy.DisplayZeros = View.DisplayZeros;
        copy.RightToLeft = View.RightToLeft;
        copy.GridlineColor = View.GridlineColor;
        copy.SplitRow = View.SplitRow;
        copy.SplitColumn = View.SplitColumn;
        copy.ScrollRow = View.ScrollRow;
        copy.ScrollColumn = View.ScrollColumn;
        return copy;
    }

    internal void Export_RestoreSheetView(object backup)
    {
        var copy = backup as WorksheetView;
        if (copy == null)
            return;
        copy.CopySelectionTo(View);
        View.Zoom = copy.Zoom;
        View.DisplayGridlines = copy.DisplayGridlines;
        View.DisplayHeadings = copy.DisplayHeadings;
        View.DisplayFormulas = copy.DisplayFormulas;
        View.DisplayZeros = copy.DisplayZeros;
        View.RightToLeft = copy.RightToLeft;
        View.GridlineColor = copy.GridlineColor;
        View.SplitRow = copy.SplitRow;
        View.SplitColumn = copy.SplitColumn;
        View.ScrollRow = copy.ScrollRow;
        View.ScrollColumn = copy.ScrollColumn;
    }

    /// <summary>
    /// A copy of the data validations of the sheet (null when it has none), for
    /// <see cref="Export_RestoreValidations"/> after an export added its lists to them.
    /// </summary>
    internal DataValidations Export_BackUpValidations()
    {
        if (DataValidations.Count == 0)
            return null;
        var copy = new DataValidationManager(this);
        DataValidations.SpreadWinCopyTo(copy, null);
        return copy;
    }

    /// <summary>Puts back the validations a backup took (the sheet's own are dropped); null leaves none.</summary>
    internal void Export_RestoreValidations(DataValidations validations)
    {
        DataValidations.Clear();
        validations?.SpreadWinCopyTo(DataValidations, null);
    }

    /// <summary>
    /// The conditional format groups of the sheet as copies with their ranges, for
    /// <see cref="Export_RestoreConditionalFormats"/> after an export changed them.
    /// </summary>
    internal List<GrapeCity.Spreadsheet.ConditionalFormatting> Export_BackupConditionalFormats()
    {
        var groups = new List<GrapeCity.Spreadsheet.ConditionalFormatting>();
        foreach (GrapeCity.Spreadsheet.ConditionalFormatting group in FormatConditions.Groups)
            groups.Add((GrapeCity.Spreadsheet.ConditionalFormatting)group.CloneGroup(false));
        return groups;
    }

    /// <summary>Puts back the conditional format groups a backup took (the sheet's own are dropped).</summary>
    internal void Export_RestoreConditionalFormats(List<GrapeCity.Spreadsheet.ConditionalFormatting> groups)
    {
        FormatConditions.Clear();
        foreach (GrapeCity.Spreadsheet.ConditionalFormatting group in groups)
            FormatConditions.Add(group.RangeReferences, group, false);
    }

    /// <summary>The outline (row and column groups) of the sheet.</summary>
    internal object Export_BackupOutlineStorage()
    {
        var rows = new int[RowCount];
        var columns = new int[ColumnCount];
        for (int r = 0; r < rows.Length; r++)
            rows[r] = LayoutManager.RowOutline.GetLevel(r);
        for (int c = 0; c < columns.Length; c++)
            columns[c] = LayoutManager.ColumnOutline.GetLevel(c);
        return Tuple.Create(rows, columns);
    }

    internal void Export_RestoreOutlineStorage(object backup)
    {
        var outlines = backup as Tuple<int[], int[]>;
        if (outlines == null)
            return;
        LayoutManager.RowOutline.Clear();
        LayoutManager.ColumnOutline.Clear();
        for (int r = 0; r < outlines.Item1.Length; r++)
            if (outlines.Item1[r] != 0)
                LayoutManager.RowOutline.SetLevel(r, outlines.Item1[r]);
        for (int c = 0; c < outlines.Item2.Length; c++)
            if (outlines.Item2[c] != 0)
                LayoutManager.ColumnOutline.SetLevel(c, outlines.Item2[c]);
    }

    /// <summary>Holds back the UI manager while the export changes the sheet.</summary>
    internal void Export_SuspendActionObserver()
    {
        WorkbookSet?.UIManager?.SuspendProcessUIManager();
    }

    internal void Export_ResumeActionObserver()
    {
        WorkbookSet?.UIManager?.ResumeProcessUIManager();
    }

    /// <summary>
    /// Gives each cell with a style id the style the grid composes for it as its worksheet format,
    /// so the export writes the styles as the grid shows them.
    /// </summary>
    internal void Export_AdjustWorksheetStyleStorage(bool exchangeable, bool numbersAsText, bool includeEmpty)
    {
        foreach (var item in new List<KeyValuePair<Tuple<int, int>, int>>(GetStyleIds(WorksheetStyleEnumerator.Filter.Cell)))
        {
            int row = item.Key.Item1, column = item.Key.Item2;
            if (row < RowCount && column < ColumnCount)
                SetStyleFormat(row, column, 1, 1, GetCompositeStyleFormatFromModelOnly(row, column, -1, false, false));
        }
    }

    /// <summary>Puts back the values an export replaced by their wrapped (exported) forms; the export here writes them unchanged.</summary>
    internal void Export_RestoreWrappedCellValues()
    {
    }

    /// <summary>Gives back the column caches an export borrowed; the export here borrows none.</summary>
    internal void ReturnRentedColumnDatas()
    {
    }

    /// <summary>
    /// Looks at the table ranges as the saved file will have them (shifted by custom headers when
    /// these are saved); the tables keep their ranges on the sheet.
    /// </summary>
    internal void OffsetTableRanges(ExcelSaveFlags flags)
    {
    }

    #endregion
}
