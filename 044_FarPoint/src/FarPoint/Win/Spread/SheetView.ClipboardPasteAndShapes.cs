/*
 * Extends the sheet view with clipboard pasting of cell data, tables and charts, with shape copy,
 * cut and paste through the Windows clipboard, and with protection-driven style locking. Cell
 * pastes go through ExecuteClipboardPaste. It either replays a command or applies a serialized
 * stream to the worksheet, one cell at a time when a protected target holds locked cells.
 * PasteTables clones clipboard tables to an offset position, splits them into pasted and skipped
 * sets, then adds the pasted ones. PasteCharts places chart copies at a cell, renames clashes and
 * restores stacking order. ClipboardCutShape calls ClipboardCopyShape and then removes the shape;
 * ClipboardPasteShape reads either clipboard format back.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;

using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Design;

using FarPoint.Win.Spread;
using FarPoint.Win.Spread.DrawingSpace;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread {
    /// <summary>
    /// Represents a sheet within the <see cref="RalraNo"/> control.
    /// </summary>
    public partial class SheetView :
        IRangeGroupSupport, IFilterSupport, IImportState, ISerializeSupport3, ISerializeDrawing, ISerializeSettings, ISerializeStyles2
    {
        /// <summary>
        /// These masks decide what a stream paste carries. ExecuteClipboardPaste uses
        /// PasteAllOptions for ClipboardPasteOptions.All and PasteFormattingOptions for Formatting.
        /// For other options it uses PasteValueOptions combined with row flags, plus column flags
        /// when the range is not locked.
        /// </summary>
        private const GrapeCity.Spreadsheet.ManipulationOptions PasteAllOptions = (GrapeCity.Spreadsheet.ManipulationOptions)2047;
        private const GrapeCity.Spreadsheet.ManipulationOptions PasteFormattingOptions = (GrapeCity.Spreadsheet.ManipulationOptions)240;
        private const GrapeCity.Spreadsheet.ManipulationOptions PasteValueOptions = (GrapeCity.Spreadsheet.ManipulationOptions)48;

        /// <summary>
        /// Subscriptions are only combined into or removed from the deserializedHandler delegate
        /// field; nothing else happens in the accessors.
        /// </summary>
        internal event EventHandler SheetViewEndReset
        {
            add { deserializedHandler += value; }
            remove { deserializedHandler -= value; }
        }

        #region Events

        /// <summary>
        /// Subscriptions are stored in the removedFromSpreadHandler delegate field.
        /// </summary>
        internal event ActionHandler RemovedFromSpread
        {
            add { removedFromSpreadHandler += value; }
            remove { removedFromSpreadHandler -= value; }
        }

        #endregion

        /// <summary>
        /// Until bestFitSpansReady is set, each call returns a new empty dictionary, so writes to
        /// it are lost. After that, the cached dictionary instance itself is returned, so a caller
        /// that modifies it changes the cache.
        /// </summary>
        internal Dictionary<int, float> GetBestFitColumnWidths()
        {
            if (bestFitSpansReady)
                return cachedColumnWidths;

            return new Dictionary<int, float>();
        }

        #region Description Attributes for Properties.
        [Category("Appearance"), DefaultValue(false), FpDescription("SheetView.EnableDiagonalLine")]
        public bool EnableDiagonalLine
        {
            get { return enableDiagonalLine; }
            set
            {
                // The guard skips PropertyChanged and the property-array update when the value is
                // unchanged. UpdatePropArray reads through the getter, so the field must be
                // assigned first.
                if (enableDiagonalLine != value)
                {
                    enableDiagonalLine = value;
                    FirePropertyChanged("EnableDiagonalLine");
                    UpdatePropArray("EnableDiagonalLine", EnableDiagonalLine);
                }
            }
        }

        #endregion

        [Browsable(false),DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public SheetCorner SheetCorner
        {
            get
            {
                // Created lazily on first access, bound to this sheet, and reused for every later
                // call.
                if(sheetCorner == null)
                    sheetCorner = new SheetCorner(this);
                return sheetCorner;
            }
        }

        /// <summary>
        /// Reading reports only the data model's flag. Writing pushes the flag to the data, row
        /// header, column header, column footer, corner and span models, skipping any that do not
        /// implement IImportState. If the data model does not implement it, the getter returns
        /// false even right after setting true.
        /// </summary>
        bool IImportState.Importing
        {
            get
            {
                IImportState ie = this.dataModel as IImportState;
                return ((ie != null) && (ie.Importing == true));
            }
            set
            {
                IImportState ie = this.dataModel as IImportState;
                if (ie != null)
                {
                    ie.Importing = value;
                }
                ie = this.rowHeaderModel as IImportState;
                if (ie != null)
                {
                    ie.Importing = value;
                }
                ie = this.columnHeaderModel as IImportState;
                if (ie != null)
                {
                    ie.Importing = value;
                }
                ie = this.columnFooterDataModel as IImportState;
                if (ie != null)
                {
                    ie.Importing = value;
                }
                ie = this.cornerModel as IImportState;
                if (ie != null)
                {
                    ie.Importing = value;
                }
                ie = this.spanModel as IImportState;
                if (ie != null)
                {
                    ie.Importing = value;
                }
            }
        }

        #region Internal Properties.

        [Category("Appearance"), DefaultValue(GrapeCity.Spreadsheet.SheetViewType.Normal)]
        [FpDescription("SheetView.View")]
        [Browsable(false)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public GrapeCity.Spreadsheet.SheetViewType View
        {
            // The view type is not stored in this class; both accessors pass straight through to
            // Worksheet.View.Type.
            get
            {
                var shv = Worksheet.View.Type;
                return shv;
            }
            set
            {
                Worksheet.View.Type = value;
            }
        }

        #endregion

        #region Unique Serializable Properties

        [Category("Appearance"), DefaultValue(false), FpDescription("SheetView.AllowTableCorner")]
        public Boolean AllowTableCorner
        {
            get
            {
                return allowTableCorner;
            }
            // This setter raises PropertyChanged on every assignment, even when the value is
            // unchanged, and does not touch the property array.
            set
            {
                allowTableCorner = value;
                FirePropertyChanged("AllowTableCorner");
            }
        }

        #endregion

        /// <summary>
        /// The getter returns FilterStyleModel, and the setter goes through
        /// SetSheetCornerStyleModel. Reading this property therefore yields the same object as the
        /// filter style model.
        /// </summary>
        internal ISheetStyleModel SheetCornerStyleModel 
        {
            get
            {
                return this.FilterStyleModel;
            }
            set
            {
                SetSheetCornerStyleModel(value, true);
            }
        }

        #region Range
        IRowFilter rowFilter
        {
            get
            {
                // When the data model supports grouping and IsGroup(0) is true, callers see no
                // filter. rowFilterCore is left in place and is returned again once that check
                // fails.
                if (dataModel is IGroupSupport && ((IGroupSupport)dataModel).IsGroup(0))
                    return null;

                return this.rowFilterCore;
            }
            set
            {
                rowFilterCore = value;
            }
        }
        #endregion

        internal global::ExcelSheetData ExcelData
        {
            get
            {
                // Lazily created for this sheet. Setting null makes the next read build a fresh
                // ExcelSheetData.
                if (excelData == null)
                    excelData = new global::ExcelSheetData(this);
                return excelData;
            }
            set
            {
                excelData = value;
            }
        }

        #region Clipboard Paste

        /// <summary>
        /// A non-null command takes precedence and is either undone or executed against the
        /// workbook; its result is returned. Otherwise a non-null stream is applied to the
        /// worksheet. With both null nothing changes. Both non-command paths return Succeed.
        /// </summary>
        private GrapeCity.Spreadsheet.Commands.CommandResult ExecuteClipboardPaste(GrapeCity.Spreadsheet.Commands.Command command, System.IO.MemoryStream stream, bool isUndo, FarPoint.Win.Spread.Model.CellRange range, ClipboardPasteOptions options, bool processFlag, GrapeCity.Spreadsheet.ManipulationOptions manipulationOptions)
        {
            if (command != null)
            {
                if (isUndo)
                    return command.Undo(true);
                return command.Execute((GrapeCity.Spreadsheet.Workbook)worksheet.SpreadBook);
            }
            if (stream != null)
            {
                // The cell-by-cell path is taken only on a forward paste into a protected sheet
                // whose range contains a locked cell. An undo always uses the whole-range path
                // below, so restoring also covers locked cells.
                if (!isUndo && Protect && IsRangeLocked(range))
                {
                    int firstRow, lastRow, firstColumn, lastColumn;
                    // A row or column of -1 marks a whole-column or whole-row selection and is
                    // widened to the full sheet. For example, Row -1 with RowCount 100 gives rows
                    // 0 through 99.
                    if (range.Row == -1)
                    {
                        firstRow = 0;
                        lastRow = RowCount - 1;
                    }
                    else
                    {
                        firstRow = range.Row;
                        lastRow = range.Row2;
                    }
                    if (range.Column == -1)
                    {
                        firstColumn = 0;
                        lastColumn = ColumnCount - 1;
                    }
                    else
                    {
                        firstColumn = range.Column;
                        lastColumn = range.Column2;
                    }
                    // Here only All keeps its own mask. Formatting and any other option fall back
                    // to values plus row flags, with no column flags.
                    GrapeCity.Spreadsheet.ManipulationOptions cellOptions = options == ClipboardPasteOptions.All ? PasteAllOptions : (PasteValueOptions | RowManipulationOption);
                    // The worksheet returned by the first successful ProcessStream call is handed
                    // to each later call and closed once after the loop.
                    GrapeCity.Spreadsheet.Worksheet sourceSheet = null;
                    for (int r = firstRow; r <= lastRow; r++)
                    {
                        for (int c = firstColumn; c <= lastColumn; c++)
                        {
                            // Each unlocked cell is pasted as a one-cell range (r, c, r, c).
                            // Locked cells are skipped and keep their content.
                            if (!IsCellRangeLocked(r, c, r, c))
                                sourceSheet = GrapeCity.Spreadsheet.Win.CommandExtension.ProcessStream((GrapeCity.Spreadsheet.Worksheet)worksheet, r, c, r, c, cellOptions, stream, sourceSheet, processFlag, false);
                        }
                    }
                    // When every cell was locked, no sheet was produced and there is nothing to
                    // close.
                    if (sourceSheet != null)
                        sourceSheet.Workbook.Close(false, null, true);
                }
                else
                {
                    GrapeCity.Spreadsheet.ManipulationOptions pasteOptions;
                    // A nonzero manipulationOptions from the caller replaces the
                    // ClipboardPasteOptions mapping entirely.
                    if (manipulationOptions == 0)
                    {
                        switch (options)
                        {
                            case ClipboardPasteOptions.Formatting:
                                pasteOptions = PasteFormattingOptions;
                                break;
                            case ClipboardPasteOptions.All:
                                pasteOptions = PasteAllOptions;
                                break;
                            default:
                                pasteOptions = PasteValueOptions | RowManipulationOption | ColumnManipulationOption;
                                break;
                        }
                    }
                    else
                    {
                        pasteOptions = manipulationOptions;
                    }
                    // A whole-row or whole-column range also carries span data.
                    if (range.Row == -1 || range.Column == -1)
                        pasteOptions |= SpanManipulationOption;
                    // An undo adds view data and caches the protection state before the paste.
                    // RestoreProtected then runs after the paste whether or not this is an undo.
                    if (isUndo)
                    {
                        pasteOptions |= ViewManipulationOption;
                        worksheet.CacheProtected();
                    }
                    // The workbook of the sheet returned for the single range paste is closed
                    // immediately after use.
                    GrapeCity.Spreadsheet.Win.CommandExtension.ProcessStream((GrapeCity.Spreadsheet.Worksheet)worksheet, range.Row, range.Column, range.Row2, range.Column2, pasteOptions, stream, null, processFlag, false).Workbook.Close(false, null, true);
                    worksheet.RestoreProtected();
                }
            }
            return GrapeCity.Spreadsheet.Commands.CommandResult.Succeed;
        }

        /// <summary>
        /// Shifts every clipboard table by the distance from the clipboard base cell to (row,
        /// column). For example, BaseRow 2 and row 10 give rowOffset 8, so a table starting at row
        /// 3 moves to row 11. Both out collections are always new. skippedTables is created lazily,
        /// or the caller's dictionary is extended, with names compared case-insensitively under the
        /// current culture.
        /// </summary>
        private void PasteTables(TableViewClipboardInfo info, ref Dictionary<string, ITableRange> skippedTables, int row, int column, bool restoring, out Dictionary<ITableRange, ITableRange> replacedTables, bool updateReferences, out List<TableView> pastedTables)
        {
            pastedTables = new List<TableView>();
            replacedTables = new Dictionary<ITableRange, ITableRange>();
            GrapeCity.Spreadsheet.Win.SpreadWinLayoutManager layoutManager = Worksheet.SpreadLayout;
            int rowOffset = row - info.BaseRow;
            int columnOffset = column - info.BaseColumn;
            RalraNoWorkbook workbook = worksheet.SpreadBook;
            foreach (TableView table in info.tables)
            {
                bool fits = false;
                // The shifted header row (or -1 when the header is hidden) and the shifted column
                // span must pass VerifyFormulaRange, or the table is skipped.
                if (TableViewManager.VerifyFormulaRange(table.HeaderRowVisible ? table.FirstRowIndex + rowOffset : -1, -1, table.FirstColumnIndex + columnOffset, table.LastColumnIndex + columnOffset))
                {
                    // Restoring (undo or redo) skips the workbook preparation and the renaming,
                    // and never updates references when moving.
                    if (!restoring)
                        workbook.PrepareInfoForPastingClipboardTable((GrapeCity.Spreadsheet.Workbook)workbook);
                    TableView copy = (TableView)((ICloneable)table).Clone();
                    int oldFirstRow = copy.FirstRowIndex;
                    int newFirstRow = oldFirstRow + rowOffset;
                    copy.MoveToInternal(newFirstRow, copy.FirstColumnIndex + columnOffset, restoring ? false : updateReferences);
                    // The rows between the old and new first row are marked dirty, with the bounds
                    // passed low to high. For example, old 11 and new 3 (offset -8) mark rows 3 to
                    // 11.
                    if (rowOffset < 0)
                        layoutManager.MarkRowRangeDirty(newFirstRow, oldFirstRow);
                    else
                        layoutManager.MarkRowRangeDirty(oldFirstRow, newFirstRow);
                    // A copy is accepted only when no table already sits at its position, no
                    // filter affects its range, and it ends inside RowCount and ColumnCount.
                    if (!TableViewManager.ContainsTableAt(copy) && !TableViewManager.IsRangeAffectedByFilter(copy) && copy.LastRowIndex < RowCount && copy.LastColumnIndex < ColumnCount)
                    {
                        if (!restoring)
                        {
                            // The workbook's suffix counter is advanced first, and the generated
                            // name built from the base name is then stored in TotalStyleNameCache.
                            string baseName = copy.Name;
                            workbook.IncreaseTableGeneratedSuffixNumber();
                            copy.TotalStyleNameCache = GrapeCity.Spreadsheet.Win.TableCommonExtensions.GetGeneratedTableName(((GrapeCity.Spreadsheet.Worksheet)worksheet).Tables, baseName, true);
                        }
                        pastedTables.Add(copy);
                        fits = true;
                    }
                }
                if (!fits)
                {
                    if (skippedTables == null)
                        skippedTables = new Dictionary<string, ITableRange>(StringComparer.Create(System.Globalization.CultureInfo.CurrentCulture, true));
                    skippedTables.Add(table.Name, (ITableRange)table);
                }
            }
            // Local parsing support is switched off for the whole add loop. The finally block
            // restores the previous setting even if ClearRange or AddTable throws.
            bool ignoreLocal = FarPoint.Win.Spread.Model.Parser.LocalSupport.ignoreLocalSupport;
            FarPoint.Win.Spread.Model.Parser.LocalSupport.ignoreLocalSupport = true;
            try
            {
                object columnNames = null;
                foreach (TableView table in pastedTables)
                {
                    // The header row and the total row are cleared over the table's column count
                    // before the table is added on top of them.
                    if (table.HeaderRowVisible)
                        ClearRange(table.HeaderRowIndex, table.FirstColumnIndex, 1, table.TableColumns.Count, false);
                    if (table.TotalRowVisible)
                        ClearRange(table.TotalRowIndex, table.FirstColumnIndex, 1, table.TableColumns.Count, false);
                    // The column names are captured before AddTable and reapplied after it, so the
                    // table keeps the names it had on the clipboard.
                    columnNames = table.CaptureColumnNames();
                    // A workbook table that already has this name is renamed to "tbl____" followed
                    // by the current tick count. The new-to-existing pair is recorded in
                    // replacedTables for the caller.
                    ViewBoundTable existing = workbook.FindTable(table.Name) as ViewBoundTable;
                    if (existing != null)
                    {
                        TableView existingView = existing.View;
                        existingView.Name = string.Format("tbl____{0}", DateTime.Now.Ticks);
                        replacedTables.Add((ITableRange)table, (ITableRange)existingView);
                    }
                    AddTable(table);
                    table.RestoreColumnNames(columnNames);
                }
            }
            finally
            {
                FarPoint.Win.Spread.Model.Parser.LocalSupport.ignoreLocalSupport = ignoreLocal;
            }
        }

        /// <summary>
        /// Returns at once while a modeless form is showing. When undoing, undoCharts must hold the
        /// chart for each index in info.Charts, because entries are read by the same index.
        /// Position, naming, insertion, stacking order and activation are handled in that order.
        /// </summary>
        internal void PasteCharts(FarPoint.Win.Spread.Chart.SpreadChartClipboardInfo info, int row, int column, List<FarPoint.Win.Spread.Chart.SpreadChart> undoCharts)
        {
            RalraNo spread = (RalraNo)DrawingContainer.Parent;
            if (spread != null && spread.ActiveView.IsModelessFormShowing)
                return;
            SpreadView view = DrawingContainer.SpreadView;
            if (view == null)
                view = spread.ActiveView;
            int rowPane = ViewportInfo.ActiveRowPane;
            int columnPane = ViewportInfo.ActiveColumnPane;
            bool isRedoing = view.UndoManager.IsRedoing;
            // A -1 row or column (whole-line selection) anchors the charts at the first row or
            // column.
            if (row == -1)
                row = 0;
            if (column == -1)
                column = 0;
            Rectangle cellRect = view.GetCellRectangle(rowPane, columnPane, row, column);
            List<FarPoint.Win.Spread.Chart.SpreadChart> renamedCharts = null;
            List<FarPoint.Win.Spread.Chart.SpreadChart> renamedUndoCharts = null;
            bool isUndoing = view.UndoManager.IsUndoing;
            if (info.Charts != null)
            {
                for (int i = 0, count = info.Charts.Count; i < count; i++)
                {
                    FarPoint.Win.Spread.Chart.SpreadChart chart = info.Charts[i];
                    // A position is computed only on a fresh paste. Undo and redo keep the bounds
                    // the charts already carry.
                    if (!isRedoing && !isUndoing)
                    {
                        Rectangle bounds = cellRect;
                        // In right-to-left layout the anchor moves to the cell's opposite edge.
                        if (spread.RightToLeft == RightToLeft.Yes)
                            bounds.X += bounds.Width;
                        if (DrawingContainer.Count == 0)
                            DrawingContainer.needsRefresh = true;
                        DrawingContainer.UpdateShapeLocations(null, rowPane, columnPane, true, true);
                        PointF location = DrawingContainer.AdjustPointForViewport(bounds.Location);
                        float zoom = worksheet.ZoomFactor;
                        // The viewport point is divided by the zoom to get unscaled coordinates
                        // before the offset is added. For example, zoom 2 turns (200, 100) into
                        // (100, 50). ClipboardCopyShape resets PasteOffset to empty, so copied
                        // charts land exactly at the cell.
                        if (zoom != 1f)
                        {
                            location.X = location.X / zoom;
                            location.Y = location.Y / zoom;
                        }
                        location.X = location.X + chart.PasteOffset.X;
                        location.Y = location.Y + chart.PasteOffset.Y;
                        chart.SetBounds(new RectangleF(location, chart.Rectangle.Size));
                    }
                    // A chart whose name is already taken is given DYNAMICNAME and deferred to the
                    // second loop, so non-clashing charts are added first. When undoing, the
                    // matching undoCharts entry is recorded at the same position.
                    if (GetShape(chart.Name) != null)
                    {
                        if (renamedCharts == null)
                        {
                            renamedCharts = new List<FarPoint.Win.Spread.Chart.SpreadChart>();
                            if (isUndoing)
                                renamedUndoCharts = new List<FarPoint.Win.Spread.Chart.SpreadChart>();
                        }
                        chart.Name = ElementWindowless.DYNAMICNAME;
                        renamedCharts.Add(chart);
                        if (isUndoing)
                            renamedUndoCharts.Add(undoCharts[i]);
                    }
                    else
                    {
                        // When undoing, the undo list's chart is added to Charts, while SheetView
                        // and range lookup are set on the clipboard chart.
                        Charts.Add(isUndoing ? undoCharts[i] : chart);
                        chart.SheetView = this;
                        FarPoint.Win.Spread.Chart.SpreadChartExtension.Instance.FindSheetViewForSheetCellRanges(chart, spread);
                    }
                }
            }
            if (renamedCharts != null)
            {
                for (int i = 0, count = renamedCharts.Count; i < count; i++)
                {
                    FarPoint.Win.Spread.Chart.SpreadChart renamed = renamedCharts[i];
                    Charts.Add(isUndoing ? renamedUndoCharts[i] : renamed);
                    renamed.SheetView = this;
                    FarPoint.Win.Spread.Chart.SpreadChartExtension.Instance.FindSheetViewForSheetCellRanges(renamed, spread);
                }
            }
            // Stacking order is restored in reverse order. Each chart with a recorded index of 0
            // or more is removed and reinserted at that index, clamped to the current count. For
            // example, index 5 with 3 remaining objects inserts at position 3, the end. Copies
            // made by ClipboardCopyShape record -1 and are left where they were added.
            if (info.ChartIndexes != null && info.Charts != null)
            {
                for (int i = info.Charts.Count - 1; i >= 0; i--)
                {
                    int index = info.ChartIndexes[i];
                    if (index >= 0)
                    {
                        FarPoint.Win.Spread.Chart.SpreadChart source = info.Charts[i];
                        FarPoint.Win.Spread.Chart.SpreadChart target = source;
                        if (isUndoing)
                        {
                            target = FindChartByName(source.Name, undoCharts);
                            if (target == null)
                                target = source;
                        }
                        DrawingContainer.ContainedObjects.Remove(target);
                        if (index > DrawingContainer.Count)
                            index = DrawingContainer.Count;
                        DrawingContainer.ContainedObjects.Insert(index, target);
                    }
                }
            }
            // This runs only for a single chart flagged ReActivate, as ClipboardCopyShape sets it.
            // It switches the control to the chart's root sheet if needed and makes the chart the
            // active windowless object.
            if (info.ReActivate && info.Charts.Count == 1)
            {
                FarPoint.Win.Spread.Chart.SpreadChart activeChart = info.Charts[0];
                SheetView rootSheet = activeChart.SheetView.GetRootSheet();
                if (spread.ActiveSheet != rootSheet)
                    spread.ActiveSheet = rootSheet;
                spread.ActiveWindowlessObject = activeChart;
            }
        }

        /// <summary>
        /// Linear search that returns the first chart with an exact name match, or null when none
        /// matches; charts must not be null.
        /// </summary>
        private FarPoint.Win.Spread.Chart.SpreadChart FindChartByName(string name, List<FarPoint.Win.Spread.Chart.SpreadChart> charts)
        {
            foreach (FarPoint.Win.Spread.Chart.SpreadChart chart in charts)
            {
                if (chart.Name == name)
                    return chart;
            }
            return null;
        }

        #endregion

        #region DrawingSpace Methods.

        #region ShapeClipboards
        /// <summary>
        /// Copies the selected shape to the clipboard.
        /// </summary>
        public void ClipboardCopyShape()
        {
            // The owner of the first spread view supplies the active windowless object; with no
            // views, nothing is copied.
            if (spreadViews.Count > 0)
            {
                SpreadView sv = (SpreadView)spreadViews[0];
                RalraNo fps = sv.Owner;
                ElementWindowless objActive = fps.ActiveWindowlessObject;
                if (objActive is FarPoint.Win.Spread.Chart.SpreadChart)
                {
                    FarPoint.Win.Spread.Chart.SpreadChart chart = (FarPoint.Win.Spread.Chart.SpreadChart)objActive;
                    // Locked charts are not copied.
                    if (!chart.IsLocked)
                    {
                        DataFormats.Format formatChartClipboardInfo = DataFormats.GetFormat(typeof(FarPoint.Win.Spread.Chart.SpreadChartClipboardInfo).FullName);
                        FarPoint.Win.Spread.Chart.SpreadChartClipboardInfo info = new FarPoint.Win.Spread.Chart.SpreadChartClipboardInfo();

                        chart.PasteOffset = Point.Empty;
                        info.Charts = new List<FarPoint.Win.Spread.Chart.SpreadChart>();
                        info.ChartIndexes = new List<int>();
                        // IncludeRangesInClone is forced on only for the clone so the copy carries
                        // its ranges, then set back to its previous value. The -1 index means the
                        // paste keeps the chart at its appended position.
                        bool ut = chart.IncludeRangesInClone;
                        chart.IncludeRangesInClone = true;
                        info.Charts.Add((FarPoint.Win.Spread.Chart.SpreadChart)chart.Clone());
                        info.ChartIndexes.Add(-1);
                        chart.IncludeRangesInClone = ut;
                        info.ReActivate = true;

                        DataObject data = new DataObject();
                        data.SetData(typeof(FarPoint.Win.Spread.Chart.SpreadChartClipboardInfo).FullName, info);
                        // Clipboard failures are swallowed, so a busy clipboard makes the copy a
                        // silent no-op.
                        try
                        {
                            Clipboard.SetDataObject(data);
                        }
                        catch
                        {
                        }
                    }
                }
                else if (objActive != null && objActive is PSShape && !(objActive is FarPoint.Win.Spread.DrawingSpace.Internal.CellNote) && !(objActive is DataValidationNote))
                {
                    // ClipboardChanging is raised on every owning control before the shape data
                    // replaces the clipboard; the chart path above does not raise it.
                    foreach (SpreadView spreadView in SpreadViews)
                    {
                        if (spreadView.Owner != null)
                            spreadView.Owner.RaiseClipboardChanging();
                    }

                    DataFormats.Format format = DataFormats.GetFormat("FarPoint.Win.Spread.ShapeClipboardObject");
                    ShapeClipboardObject shapeInfo = new ShapeClipboardObject();
                    // The copy is made by an XML round trip, giving an independent object of the
                    // same runtime type.
                    string xmlString = Serializer.GetObjectXml(objActive, "shapeClipObject");
                    PSShape shapeClone = (PSShape)Serializer.LoadObjectXml(objActive.GetType(), xmlString, "shapeClipObject");

                    // A camera shape with a formula gets the original's rendered image cached, so
                    // the copy has a picture before it is evaluated again.
                    if (objActive is SpreadCameraShape && shapeClone is SpreadCameraShape)
                    {
                        SpreadCameraShape newShape = (SpreadCameraShape)shapeClone;
                        if (!string.IsNullOrEmpty(newShape.Formula))
                             newShape.SetCachedImage(((SpreadCameraShape)objActive).RenderCachedImage());
                    }

                    // The clone takes DYNAMICNAME, and its bounds are copied into the clipboard
                    // object for ClipboardPasteShape to reapply.
                    shapeClone.Name = ElementWindowless.DYNAMICNAME;
                    shapeInfo.Top = shapeClone.Top;
                    shapeInfo.Left = shapeClone.Left;
                    shapeInfo.Height = shapeClone.Height;
                    shapeInfo.Width = shapeClone.Width;
                    shapeInfo.Shape = shapeClone;
                    DataObject data = new DataObject();
                    data.SetData("FarPoint.Win.Spread.ShapeClipboardObject", shapeInfo);
                    try
                    {
                        Clipboard.SetDataObject(data);
                    }
                    catch
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Cuts the selected shape to the clipboard.
        /// </summary>
        public void ClipboardCutShape()
        {
            if (spreadViews.Count > 0)
            {
                // Cutting is refused while a modeless form is showing or when the active object is
                // a locked chart.
                RalraNo fps = this.GetFirstOwner();
                if (fps != null && fps.ActiveView.IsModelessFormShowing)
                {
                    return;
                }
                ElementWindowless objActive = fps.ActiveWindowlessObject;
                if ((objActive is FarPoint.Win.Spread.Chart.ChartShape) && ((FarPoint.Win.Spread.Chart.ChartShape)objActive).IsLocked)
                {
                    return;
                }
                if (objActive != null && objActive is PSShape && !(objActive is FarPoint.Win.Spread.DrawingSpace.Internal.CellNote) && !(objActive is DataValidationNote))
                {
                    ClipboardCopyShape();
                    // The removed shape's index picks the next active object: the previous one, or
                    // the last one when the first was removed. For example, removing A from [A, B,
                    // C] activates C, and removing C activates B. With nothing left, the active
                    // object is cleared.
                    int state = DrawingContainer.ContainedObjects.IndexOf(objActive);
                    if (state != -1)
                    {
                        // Update is called on the shape before removal and on the newly active
                        // object afterward.
                        objActive.Update();
                        DrawingContainer.RemoveShape(objActive.Name);
                        if (DrawingContainer.ContainedObjects.Count != 0)
                        {
                            fps.ActiveWindowlessObject = (state == 0 ? (ElementWindowless)DrawingContainer.ContainedObjects[DrawingContainer.ContainedObjects.Count - 1] : (ElementWindowless)DrawingContainer.ContainedObjects[state - 1]);
                        }
                        else
                        {
                            fps.ActiveWindowlessObject = null;
                        }
                        if (fps.ActiveWindowlessObject != null)
                        {
                            fps.ActiveWindowlessObject.Update();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Pastes the shape from the clipboard.
        /// </summary>
        public void ClipboardPasteShape()
        {
            // Chart data is pasted at the active cell first. The shape paste below then runs
            // independently of it.
            IDataObject dataObject = Clipboard.GetDataObject();
            if (dataObject.GetDataPresent(typeof(FarPoint.Win.Spread.Chart.SpreadChartClipboardInfo).FullName))
            {
                FarPoint.Win.Spread.Chart.SpreadChartClipboardInfo shapeInfo = (FarPoint.Win.Spread.Chart.SpreadChartClipboardInfo)dataObject.GetData(typeof(FarPoint.Win.Spread.Chart.SpreadChartClipboardInfo).FullName);
                PasteCharts(shapeInfo, ActiveRowIndex, ActiveColumnIndex, null);
            }
            // With the enhanced engine and an internal shape on the clipboard, the paste runs as
            // an action. Otherwise the classic shape object is read; when it is absent, GetData
            // returns null and the overload ignores it.
            if (RalraNo.Features.EnhancedShapeEngine && GrapeCity.Spreadsheet.UI.Clipboard.IsAvailable("Excel 2007 Internal Shape"))
            {
                Action action = new ClipboardPasteAction();
                FarPoint.Win.Spread.UndoRedo.UndoManager um = RalraNo.UndoManager;
                // The action is recorded for undo only when undo is allowed and the action
                // supports it; otherwise it runs directly on the root workbook.
                if ((RalraNo.AllowUndo == true) && (action is FarPoint.Win.Spread.UndoRedo.UndoAction))
                {
                    um.PerformUndoAction((FarPoint.Win.Spread.UndoRedo.UndoAction)(object)action);
                }
                else
                {
                    action.PerformAction(RalraNo.GetRootWorkbook());
                }
            }
            else
            {
                ShapeClipboardObject shapeInfo = (ShapeClipboardObject)dataObject.GetData("FarPoint.Win.Spread.ShapeClipboardObject");
                ClipboardPasteShape(shapeInfo);
            }
        }

        /// <summary>
        /// Pastes the shape from the clipboard.
        /// </summary>
        /// <param name="shapeInfo"><see cref="FarPoint.Win.Spread.DrawingSpace.ShapeClipboardObject">ShapeClipboardObject</see></param>
        public void ClipboardPasteShape(ShapeClipboardObject shapeInfo)
        {
            if (shapeInfo != null && shapeInfo.Shape != null)
            {
                // Nothing is pasted while the owning control reports that editing is blocked.
                if (this.spreadViews.Count > 0 && ((SpreadView)this.spreadViews[0]).Owner != null && ((SpreadView)this.spreadViews[0]).Owner.IsEditingBlocked())
                {
                    return;
                }
                // isHeaderRedraw and isFooterRedraw are cleared for the paste. isFooterRedraw is
                // set back only when an owner exists.
                isHeaderRedraw = false;
                isFooterRedraw = false;
                // Suffixes are tried on the original name until one is free, and each later paste
                // shifts 5 units further. For example, with "S" and "S_1" taken, the loop ends at
                // "S_2" with i = 3, so the shape is offset by 10 right and down.
                int i = 1;
                string text = "";
                while (GetShape(shapeInfo.Shape.Name + text) != null)
                {
                    text = "_" + i.ToString();
                    i++;
                }
                shapeInfo.Shape.Name = shapeInfo.Shape.Name + text;
                shapeInfo.Shape.SetBounds(shapeInfo.Left + 5 * (i - 1), shapeInfo.Top + 5 * (i - 1), shapeInfo.Width, shapeInfo.Height);
                AddShape(shapeInfo.Shape);

                if (this.spreadViews.Count > 0 && ((SpreadView)this.spreadViews[0]).Owner != null)
                {
                    ((SpreadView)this.spreadViews[0]).Owner.ActiveWindowlessObject = shapeInfo.Shape;
                }
                if ((this.spreadViews.Count > 0) && (((SpreadView)this.spreadViews[0]).Owner != null))
                {
                    ((SpreadView)this.spreadViews[0]).Owner.RaiseClipboardPasted(this, ClipboardPasteOptions.All, null, Clipboard.GetDataObject());
                    isFooterRedraw = true;
                }
            }
        }
        #endregion
        #endregion

        /// <summary>
        /// Only styles whose Locked flag was never set explicitly are changed. Protecting sets them
        /// to unlocked, and unprotecting sets them to locked. preserveLocked leaves everything as
        /// it is. headersOnly limits the change to the header, footer and cached styles. The filter
        /// bar style is skipped when it is null.
        /// </summary>
        internal void SetLockedStyles(bool preserveLocked, bool protect, bool headersOnly = false)
        {
            if (protect)
            {
                if (!preserveLocked)
                {
                    if (!ColumnHeader.DefaultStyle.IsLockedSet())
                        ColumnHeader.DefaultStyle.Locked = false;
                    if (!ColumnFooter.DefaultStyle.IsLockedSet())
                        ColumnFooter.DefaultStyle.Locked = false;
                    if (!RowHeader.DefaultStyle.IsLockedSet())
                        RowHeader.DefaultStyle.Locked = false;
                    if (!footerCellStyle.IsLockedSet())
                        footerCellStyle.Locked = false;
                    if (!cachedCellStyle.IsLockedSet())
                        cachedCellStyle.Locked = false;

                    if(!headersOnly)
                    {
                        if (!DefaultStyle.IsLockedSet())
                            DefaultStyle.Locked = false;
                        if (!defaultCellStyle.IsLockedSet())
                            defaultCellStyle.Locked = false;
                        if (this.FilterBar.DefaultStyle != null)
                            if (!this.FilterBar.DefaultStyle.IsLockedSet())
                                this.FilterBar.DefaultStyle.Locked = false;
                    }                    
                }
            }
            else if (!preserveLocked)
            {
                if (!ColumnHeader.DefaultStyle.IsLockedSet())
                    ColumnHeader.DefaultStyle.Locked = true;
                if (!ColumnFooter.DefaultStyle.IsLockedSet())
                    ColumnFooter.DefaultStyle.Locked = true;
                if (!RowHeader.DefaultStyle.IsLockedSet())
                    RowHeader.DefaultStyle.Locked = true;
                if (!footerCellStyle.IsLockedSet())
                    footerCellStyle.Locked = true;
                if (!cachedCellStyle.IsLockedSet())
                    cachedCellStyle.Locked = true;
                if (!headersOnly)
                {
                    if (!DefaultStyle.IsLockedSet())
                        DefaultStyle.Locked = true;
                    if (!defaultCellStyle.IsLockedSet())
                        defaultCellStyle.Locked = true;
                    if (this.FilterBar.DefaultStyle != null)
                        if (!this.FilterBar.DefaultStyle.IsLockedSet())
                            this.FilterBar.DefaultStyle.Locked = true;
                }
                    
            }
        }

        /// <summary>
        /// Worksheet protection is not applied while exporting, but the style locking and policies
        /// still are. In skipFlags, bit 2 keeps SelectionPolicy and bit 1 keeps AutoFilterMode; for
        /// example, 3 leaves both unchanged. restrictSelection picks Range with FilterGadget, and
        /// otherwise MultiRange with EnhancedContextMenu.
        /// </summary>
        internal void ApplyProtectionState(bool restrictSelection, bool preserveLocked, bool protect, int skipFlags = 0)
        {
            if(!isExporting)
            {
                if (protect)
                    ApplyProtect(worksheet, true, true);
                else
                    ApplyProtect(worksheet, false, true);
            }        

            SetLockedStyles(preserveLocked, protect, false);
            if (restrictSelection)
            {
                if ((skipFlags & 2) == 0)
                    SelectionPolicy = Model.SelectionPolicy.Range;
                if ((skipFlags & 1) == 0)
                    AutoFilterMode = AutoFilterMode.FilterGadget;
            }
            else
            {
                if ((skipFlags & 2) == 0)
                    SelectionPolicy = Model.SelectionPolicy.MultiRange;
                if ((skipFlags & 1) == 0)
                    AutoFilterMode = AutoFilterMode.EnhancedContextMenu;
            }
        }
    }    
}
