namespace FarPoint.Win.Spread
{
    using FarPoint.Win.Spread.DrawingSpace;
    using FarPoint.Win.Spread.Model;
    using System;
    using System.Collections;

    /// <summary>
    /// State flags and small helpers of the sheet that the other partial files use but that had no
    /// declaration: load-time queues, clipboard and chart flags, and range helpers.
    /// </summary>
    public partial class SheetView
    {
        /// <summary>Cells whose text is parsed with the cell format once loading ends (see Cell.Text).</summary>
        [NonSerialized]
        internal ArrayList parseFormatRanges;

        /// <summary>The sort settings read by the deserializing constructor, applied once the models are attached.</summary>
        [NonSerialized]
        internal global::EnhancedSortSettings savedSortInfo;

        /// <summary>The protection flag read by the deserializing constructor, applied with the worksheet.</summary>
        [NonSerialized]
        private bool savedProtect;

        /// <summary>Set while a copy of the whole sheet placed on the clipboard holds slicers.</summary>
        [NonSerialized]
        internal bool hasSlicerInClipboard;

        /// <summary>Lets the row count grow while a paste is applied.</summary>
        [NonSerialized]
        internal bool CanUpdateRowCount;

        /// <summary>Keeps ClipboardPasted from being raised for a paste run by an undo action.</summary>
        [NonSerialized]
        internal bool SuppressPastedEvent;

        /// <summary>While set, charts are not moved or sized with the cells.</summary>
        [NonSerialized]
        internal bool suspendChartLayout;

        /// <summary>The display-formulas setting read from a saved sheet.</summary>
        [NonSerialized]
        internal bool displayFormulas;

        /// <summary>Rows whose heights are fitted after an import; cleared when the import ends.</summary>
        [NonSerialized]
        internal object resizeRowHeightInfo;

        /// <summary>The automatic-calculation flag of a sheet read from a legacy binary file.</summary>
        [NonSerialized]
        internal bool LegacyCalcFlag;

        /// <summary>Set while the selection is being changed, so the views skip painting it.</summary>
        [NonSerialized]
        internal bool IsSelectionDirty;

        [NonSerialized]
        private bool hasDrawingContainer;

        [NonSerialized]
        private ExcelDataHelper excelData;

        [NonSerialized]
        private StatusHandler removedFromSpreadHandler;

        [NonSerialized]
        private bool isRowCommitted;

        [NonSerialized]
        private bool autoUpdateChartDataSuspended;

        [NonSerialized]
        private bool ignoreRemoveChartFromSheetView;

        [NonSerialized]
        private bool clipboardPasteRaised;

        [NonSerialized]
        private bool validatingCell;

        [NonSerialized]
        private bool rowAddedToDataSource;

        [NonSerialized]
        private bool reapplyGroupStyle;

        [NonSerialized]
        private bool needMapToRangeGroup;

        [NonSerialized]
        private object dataColumnViews;

        [NonSerialized]
        private object shapeSelectionModel;

        [NonSerialized]
        private bool suspendParseFormula;

        private AlternatingRows alternatingRowCollection;

        /// <summary>The filter button style is created without a parent name.</summary>
        private const string filterButtonStyleID = null;

        /// <summary>
        /// Clears the cells of a range. A -1 row or column stands for whole columns or rows; -1 for
        /// both clears the whole sheet.
        /// </summary>
        public void ClearRange(int row, int column, int rowCount, int columnCount, bool dataOnly)
        {
            ClearRangeCore(row, column, rowCount, columnCount, dataOnly, ClipboardCopyOptions.All, false);
        }

        /// <summary>Widens the reference so that it covers every span it touches.</summary>
        internal void ExpandReference(ref GrapeCity.Spreadsheet.Reference reference)
        {
            if (reference.IsEmpty())
                return;
            CellRange expanded = ExpandToSpans(new CellRange(reference.Row, reference.Column, reference.RowCount, reference.ColumnCount), false);
            if (expanded != null)
                reference = new GrapeCity.Spreadsheet.Reference(expanded.Row, expanded.Column, expanded.Row + expanded.RowCount - 1, expanded.Column + expanded.ColumnCount - 1);
        }

        /// <summary>Drops the layout caches every view keeps for this sheet.</summary>
        internal void ClearViewportInfos()
        {
            foreach (SpreadView view in spreadViews)
            {
                view?.ClearViewportInfoCache();
            }
        }

        /// <summary>
        /// A condition is valid when it is absent or parsed to an expression that is not an error.
        /// </summary>
        private bool ValidateExpression(int row, int column, FarPoint.CalcEngine.Expression condition)
        {
            return !(condition is FarPoint.CalcEngine.ErrorExpression);
        }

        /// <summary>
        /// The range a double click on the fill handle fills: the source extended down as far as
        /// the column left of it (or, without one, right of it) holds values. Empty when there is
        /// nothing to extend.
        /// </summary>
        internal GrapeCity.Spreadsheet.Reference GetAutoFillRange(GrapeCity.Spreadsheet.Reference source)
        {
            if (source.IsEmpty())
                return GrapeCity.Spreadsheet.Reference.Empty;
            int rowCount = RowCount;
            int guide = -1;
            if (source.Column > 0 && HasContent(source.Row2 + 1, source.Column - 1))
                guide = source.Column - 1;
            else if (source.Column2 + 1 < ColumnCount && HasContent(source.Row2 + 1, source.Column2 + 1))
                guide = source.Column2 + 1;
            if (guide == -1)
                return GrapeCity.Spreadsheet.Reference.Empty;
            int last = source.Row2;
            while (last + 1 < rowCount && HasContent(last + 1, guide))
                last++;
            if (last <= source.Row2)
                return GrapeCity.Spreadsheet.Reference.Empty;
            return new GrapeCity.Spreadsheet.Reference(source.Row, source.Column, last, source.Column2);
        }

        private bool HasContent(int row, int column)
        {
            if (row < 0 || column < 0 || row >= RowCount || column >= ColumnCount)
                return false;
            object value = GetValue(row, column);
            if (value != null && !(value is string s && s.Length == 0))
                return true;
            return !string.IsNullOrEmpty(GetFormula(row, column));
        }

        /// <summary>A -1 row stands for all rows: the range then starts at 0 and spans RowCount.</summary>
        internal void GetRowRange(CellRange range, out int beginIndex, out int length)
        {
            beginIndex = range.Row;
            if (beginIndex == -1)
            {
                beginIndex = 0;
                length = RowCount;
            }
            else
            {
                length = range.RowCount;
            }
        }

        /// <summary>A -1 column stands for all columns: the range then starts at 0 and spans ColumnCount.</summary>
        internal void GetColumnRange(CellRange range, out int beginIndex, out int length)
        {
            beginIndex = range.Column;
            if (beginIndex == -1)
            {
                beginIndex = 0;
                length = ColumnCount;
            }
            else
            {
                length = range.ColumnCount;
            }
        }

        /// <summary>
        /// Repaints the cells of the table's data range; when the active cell lies in it, the
        /// column headers that show the table's header are repainted too.
        /// </summary>
        internal void OnTableDataRangeChanged(TableView table)
        {
            CellRange dataRange = table.DataRange;
            RaiseCellChanged(dataRange.Row, dataRange.Column, 1, dataRange.ColumnCount);
            if (dataRange.Contains(ActiveRowIndex, ActiveColumnIndex))
            {
                foreach (SpreadView view in spreadViews)
                {
                    if (view != null && view.IsHeaderRowAtTop(this, table))
                        view.InvalidateColumnHeaderCells(-1, dataRange.Column, -1, dataRange.ColumnCount);
                }
            }
        }

        /// <summary>
        /// Reloads the sparkline formulas under R1C1 references (they are stored relative) and puts
        /// the engine's reference style back.
        /// </summary>
        internal void WorksheetDataModelShareECF()
        {
            if (worksheet == null)
                return;
            RalraNo spread = GetFirstOwnerSpread();
            if (spread == null || sparklineContainer == null)
                return;
            var engine = ((GrapeCity.Spreadsheet.WorkbookSet)worksheet.OwnerWorkbookSet).CalculationEngine;
            GrapeCity.Spreadsheet.ReferenceStyle saved = engine.ReferenceStyle;
            try
            {
                engine.ReferenceStyle = GrapeCity.Spreadsheet.ReferenceStyle.R1C1;
                foreach (ISparklineGroup group in (System.Collections.Generic.IEnumerable<ISparklineGroup>)sparklineContainer)
                {
                    (group as ISheetCellRangeSupport)?.ReLoadFormula(spread, this);
                }
            }
            finally
            {
                engine.ReferenceStyle = saved;
            }
        }

        /// <summary>
        /// Copies sticky note styles of a block. A -1 column stands for whole rows, a -1 row for
        /// whole columns. Whole rows and columns copy only the cells that have a style; a block is
        /// copied away from the direction of travel so overlapping cells are read before they are
        /// overwritten, and there empty styles are copied too.
        /// </summary>
        private void CopyStickyNoteBlock(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount)
        {
            if (fromColumn == -1)
            {
                for (int i = 0; i < rowCount; i++)
                    for (int j = 0; j < ColumnCount; j++)
                    {
                        StickyNoteStyleInfo s = GetStickyNoteStyleInfo(fromRow + i, j);
                        if (s != null)
                            SetStickyNoteStyleInfo(toRow + i, j, s);
                    }
            }
            else if (fromRow == -1)
            {
                for (int i = 0; i < columnCount; i++)
                    for (int j = 0; j < RowCount; j++)
                    {
                        StickyNoteStyleInfo s = GetStickyNoteStyleInfo(j, fromColumn + i);
                        if (s != null)
                            SetStickyNoteStyleInfo(j, toColumn + i, s);
                    }
            }
            else
            {
                bool rowsBackward = fromRow < toRow;
                bool columnsBackward = fromColumn < toColumn;
                for (int ri = 0; ri < rowCount; ri++)
                {
                    int r = rowsBackward ? rowCount - 1 - ri : ri;
                    for (int ci = 0; ci < columnCount; ci++)
                    {
                        int c = columnsBackward ? columnCount - 1 - ci : ci;
                        SetStickyNoteStyleInfo(toRow + r, toColumn + c, GetStickyNoteStyleInfo(fromRow + r, fromColumn + c));
                    }
                }
            }
        }

        /// <summary>
        /// A sheet style model read from an older file sets Locked on the sheet default style where
        /// the worksheet keeps its own default; once all models are built that setting is dropped.
        /// </summary>
        private void ResetLockedStyles()
        {
            if (!defaultsLockPending)
                return;
            defaultsLockPending = false;
            StyleInfo info = StyleModel.GetDirectInfo(-1, -1, null);
            if (info != null && info.IsLockedSet())
            {
                info.ResetLocked();
                StyleModel.SetDirectInfo(-1, -1, info);
            }
        }

        /// <summary>A grid line draws nothing when its type is None or its colour is empty or transparent.</summary>
        private static bool IsGridLineEmpty(GridLine line)
        {
            if (line == null || line.Type == GridLineType.None)
                return true;
            return line.Color.IsEmpty || line.Color.A == 0;
        }

        /// <summary>
        /// An object can be edited unless the sheet protects objects and the object is locked.
        /// </summary>
        internal bool IsObjectEditable(GrapeCity.Spreadsheet.Drawing.Shape shape)
        {
            if (shape == null)
                return false;
            return SpreadView.IsSheetUnlockedFor((GrapeCity.Spreadsheet.Worksheet)worksheet, GrapeCity.Spreadsheet.WorksheetLocks.Objects) || !shape.Locked;
        }

        /// <summary>The context menu of an object is shown when the object can be edited.</summary>
        internal bool CanShowContextMenu(GrapeCity.Spreadsheet.Drawing.Shape shape)
        {
            return IsObjectEditable(shape);
        }

        /// <summary>
        /// Gives the target sheet the presentation settings of this sheet that the worksheet copy
        /// does not carry (zoom, gray area, selection and lock colours, selection behaviour).
        /// </summary>
        internal void CopyContentTo(SheetView target)
        {
            if (target == null || ReferenceEquals(target, this))
                return;
            target.ZoomFactor = ZoomFactor;
            target.GrayAreaBackColor = GrayAreaBackColor;
            target.SelectionBackColor = SelectionBackColor;
            target.SelectionForeColor = SelectionForeColor;
            target.LockBackColor = LockBackColor;
            target.LockForeColor = LockForeColor;
            target.SelectionStyle = SelectionStyle;
            target.SelectionUnit = SelectionUnit;
            target.SelectionPolicy = SelectionPolicy;
        }
    }
}
