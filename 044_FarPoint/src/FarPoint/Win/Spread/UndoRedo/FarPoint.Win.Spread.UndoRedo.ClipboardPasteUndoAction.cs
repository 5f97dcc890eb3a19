/*
 * Implements the undoable clipboard paste for a spreadsheet sheet. It can paste cells, text, chart
 * shapes or drawing shapes. SaveUndoState reads the clipboard once and keeps two snapshots: the
 * clip* fields hold what is being pasted, and fields such as cellInfo, rowInfo, columnInfo, text
 * and tableInfo hold what the target range held before. PasteClipboard calls SaveUndoState first,
 * then builds a fresh DataObject from the clip* snapshot and pastes it, so a redo reuses the
 * captured data and not the live clipboard. UndoPaste pastes the before-snapshot back over the
 * range and restores headers, table column names, dependent names, conditional formats and row
 * heights. GetLegacyPasteCommand lazily builds the command that SaveUndoState prepares and
 * UndoPaste passes back in.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Design;
using FarPoint.Win.Spread.DrawingSpace;
using FarPoint.Win.Spread.Chart;
using FarPoint.Win.Spread.Save.Serialization;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Commands;
using GrapeCity.Spreadsheet.Localization;
using GrapeCity.Spreadsheet.Formats.ExcelBinary;
using GrapeCity.Spreadsheet.Data;
using GrapeCity.Spreadsheet.Helpers;
using GrapeCity.Spreadsheet.Win;

namespace FarPoint.Win.Spread.UndoRedo
{
        /// <summary>
        /// Undo action for one paste, in one of three modes chosen from the saved state: a single
        /// drawing shape is added to or removed from the drawing container; a shape-command paste
        /// is delegated to ClipboardPasteShapeCommand; or a cell-range paste is replayed from saved
        /// DataObjects. The shape mode is checked first, then the shape command, then the cell
        /// range.
        /// </summary>
        public class ClipboardPasteUndoAction : UndoAction
    {
        /// <summary>
        /// Filled by SheetView.CaptureConditionalAndValidation just before the cell paste runs, and
        /// handed to SheetView.RestoreConditionalAndValidation when the paste is undone.
        /// </summary>
        private RangeUndoState rangeUndoState;
        protected SheetView sheetView;
        /// <summary>
        /// Target range of the paste. It stays null until SaveUndoState fills it from the
        /// constructor arguments, the first selection or the active cell. A Row or Column of -1
        /// together with a count of -1 means whole columns or whole rows.
        /// </summary>
        protected CellRange cellRange;
        protected ClipboardPasteOptions pasteOption;
        /// <summary>
        /// Snapshot of the target cells taken before the paste. UndoPaste pastes it back to revert
        /// the change; when it is null, no cell-range undo is possible.
        /// </summary>
        protected CellInfoRange cellInfo;
        protected ColumnClipInfoRange columnInfo;
        protected RowClipInfoRange rowInfo;
        protected StyleInfo sheetCornerStyle;
        /// <summary>
        /// Clipboard cell data read once by SaveUndoState. PasteClipboard feeds it into a new
        /// DataObject on every perform or redo, so later clipboard changes do not affect this
        /// action.
        /// </summary>
        protected CellInfoRange clipCellInfo;
        protected ColumnClipInfoRange clipColumnInfo;
        protected RowClipInfoRange clipRowInfo;
        protected StyleInfo clipSheetCornerStyle;
        /// <summary>
        /// Set once SaveUndoState has captured something useful. Later calls return at once and
        /// keep both snapshots unchanged between undo and redo.
        /// </summary>
        protected bool undoStateSaved;
        protected RangeGroupInfo rowRangeGroupInfo;
        protected RangeGroupInfo columnRangeGroupInfo;
        protected RangeGroupInfo[] clipRangeGroupInfos;
        /// <summary>
        /// Set by GetLegacyPasteCommand when the clipboard holds a MemoryStream. PasteClipboard
        /// hands the legacy command to the paste only when this is true and PasteToFill is false.
        /// </summary>
        private bool hasBinaryFormat = false;
        /// <summary>
        /// If true, the data in the clipboard will be fill to the activeCell
        /// </summary>
        protected bool pasteToFill;
        private Chart.SpreadChartClipboardInfo spreadChartClipboardInfo;
        /// <summary>
        /// Maps each table's name to the column names captured before the paste. UndoPaste uses it
        /// to give tables back the header names that the paste overwrote.
        /// </summary>
        private Dictionary<string, object> savedTableColumnNames = null;
        private TableViewClipboardInfo clipTableInfo;
        private TableViewClipboardInfo tableInfo;
        /// <summary>
        /// Dependent names captured from GetDependentRanges when the target overlaps tables and the
        /// option is All. They are passed to DependencyNameHelper.RestoreNames on undo; when
        /// nothing was captured the value stays null.
        /// </summary>
        private Dictionary<string, DependencyNameHelper> dependencyNames;
        protected PreviewRowInfo previewRowInfo;
        protected string clipText;
        /// <summary>
        /// Text of the target range before the paste, taken through GetClipDataObject with a string
        /// copy option. It is only set on the text-paste path and is put back into the undo
        /// DataObject.
        /// </summary>
        protected string text;
        protected ElementWindowless shape;
        /// <summary>
        /// Drawing object that was active before a shape paste. UndoPaste makes it active again if
        /// it is still in the container.
        /// </summary>
        [NonSerialized]
        private ElementWindowless activeWindowlessObject;

        private EnhancedSortClipboardInfo clipSortInfo;
        private EnhancedSortClipboardInfo sortInfo;
        /// <summary>
        /// Binary clipboard payload, read only when PasteToFill holds. It is passed to
        /// SheetView.PasteFromClipboard alongside the legacy command.
        /// </summary>
        private MemoryStream binaryFormatStream;
        /// <summary>
        /// Row heights saved before the paste when automatic row height is not a legacy behavior;
        /// SetAutoHeights writes them back from cellRange.Row on undo.
        /// </summary>
        private int[] autoHeights;
        /// <summary>
        /// Records that the PasteToFill setter was called. Until then, PasteClipboard copies the
        /// view's ClipboardPasteToFill into pasteToFill on each run.
        /// </summary>
        private bool pasteToFillSet;
        private ClipboardPasteShapeCommand pasteShapeCommand = null;
        private LegacyClipboardPasteCommand legacyPasteCommand = null;

        /// <summary>
        /// Defaults to pasting everything, with no sheet or range yet; PasteClipboard fills in the
        /// sheet from the sender view.
        /// </summary>
        public ClipboardPasteUndoAction()
            : this(ClipboardPasteOptions.All)
        {
        }

        /// <summary>
        /// -1 means "not captured". SaveUndoState records the header and footer counts, and
        /// UndoPaste restores only values that are 0 or more and differ from the current ones.
        /// </summary>
        private int columnHeaderRowCount = -1;
        private int rowHeaderColumnCount = -1;
        private int columnFooterRowCount = -1;

        /// <summary>
        /// Creates a new ClipboardPasteUndoAction object.
        /// </summary>
        /// <param name="pasteOption"></param>
        public ClipboardPasteUndoAction(ClipboardPasteOptions pasteOption)
        {
            // Every snapshot starts null, so SaveUndoState decides from the clipboard what to
            // capture on the first paste.
            this.pasteOption = pasteOption;
            this.sheetView = null;
            this.cellRange = null;
            this.cellInfo = null;
            this.columnInfo = null;
            this.rowInfo = null;
            this.clipCellInfo = null;
            this.clipRowInfo = null;
            this.clipColumnInfo = null;
            this.clipText = null;
            this.shape = null;
            this.rowRangeGroupInfo = null;
            this.columnRangeGroupInfo = null;
            this.clipRangeGroupInfos = null;
            this.tableInfo = null;
            this.clipTableInfo = null;
            this.clipSortInfo = null;
            this.sortInfo = null;
            this.legacyPasteCommand = null;
            this.binaryFormatStream = null;
        }

        /// <summary>
        /// Creates a new ClipboardPasteUndoAction object.
        /// </summary>
        public ClipboardPasteUndoAction(SheetView sheetView, ElementWindowless shape)
        {
            // Preloads the shape to paste. SaveUndoState may still replace it with the one found
            // on the clipboard.
            this.sheetView = sheetView;
            this.shape = shape;
            this.cellRange = null;
            this.cellInfo = null;
            this.columnInfo = null;
            this.rowInfo = null;
            this.clipCellInfo = null;
            this.clipRowInfo = null;
            this.clipColumnInfo = null;
            this.clipText = null;
            this.rowRangeGroupInfo = null;
            this.columnRangeGroupInfo = null;
            this.clipRangeGroupInfos = null;
            this.tableInfo = null;
            this.clipTableInfo = null;
            this.clipSortInfo = null;
            this.sortInfo = null;
            this.legacyPasteCommand = null;
            this.binaryFormatStream = null;
        }


        /// <summary>
        /// Creates a new ClipboardPasteUndoAction object.
        /// </summary>
        /// <param name="sheetView"></param>
        /// <param name="row"></param>
        /// <param name="column"></param>
        /// <param name="rowCount"></param>
        /// <param name="columnCount"></param>
        /// <param name="pasteOption"></param>
        public ClipboardPasteUndoAction(SheetView sheetView, int row, int column, int rowCount, int columnCount, ClipboardPasteOptions pasteOption)
        {
            this.sheetView = sheetView;
            // A range given here is kept by SaveUndoState instead of the current selection, though
            // the clipboard size may later resize it.
            this.cellRange = new CellRange(row, column, rowCount, columnCount);
            this.pasteOption = pasteOption;
            this.cellInfo = null;
            this.columnInfo = null;
            this.rowInfo = null;
            this.clipCellInfo = null;
            this.clipRowInfo = null;
            this.clipColumnInfo = null;
            this.clipText = null;
            this.shape = null;
            this.rowRangeGroupInfo = null;
            this.columnRangeGroupInfo = null;
            this.clipRangeGroupInfos = null;
            this.clipSortInfo = null;
            this.sortInfo = null;
            this.legacyPasteCommand = null;
            this.binaryFormatStream = null;
        }

        /// <summary>
        /// If pasteToFill is true, the data in the clipboard will be fill to the activeCell
        /// </summary>
        public bool PasteToFill
        {
            get
            {
                // Fill only counts for a single-cell source. With a 2x3 CellInfoRange on the
                // clipboard, this returns false even if fill was requested. It also returns true
                // before any clipboard cell data has been read.
                return pasteToFill && (clipCellInfo == null || (clipCellInfo.ColumnCount == 1 && clipCellInfo.RowCount == 1));
            }
            set
            {
                // Marking the value as set stops PasteClipboard from overwriting it with the
                // view's setting.
                pasteToFill = value;
                pasteToFillSet = true;
            }
        }

        /// <summary>
        /// Saves data required for undo actions.
        /// </summary>
        /// <returns>True if the undo state was saved successfully.</returns>
        protected override bool SaveUndoState()
        {
            // A second call, such as during redo, keeps the first capture so that both snapshots
            // stay in sync with each other.
            if (undoStateSaved)
            {
                return true;
            }

            if (sheetView != null)
            {
                RalraNo fp = null;

                // The clipboard is read once here. All later reads in this method go through this
                // same data object.
                IDataObject dataObj = Clipboard.GetDataObject();
                // Cell snapshots are skipped below for formula worksheets, so on such sheets only
                // shape, chart and table data can be captured.
                bool isFormula = sheetView.Worksheet.Type == GrapeCity.Spreadsheet.WorksheetType.Formula;
                bool invalidCast = false;
                bool shapePasted = false;

                try
                {
                    // A clipboard shape wins over every other format unless the paste is AsString.
                    // The active drawing object is remembered so that undo can reselect it.
                    if (dataObj.GetDataPresent(typeof(ShapeClipboardObject).FullName) && pasteOption != ClipboardPasteOptions.AsString)
                    {
                        ShapeClipboardObject cbObj = ((ShapeClipboardObject)dataObj.GetData(typeof(ShapeClipboardObject).FullName));
                        this.shape = cbObj.Shape;
                        fp = this.sheetView.GetFirstOwner();
                        this.activeWindowlessObject = fp == null ? null : fp.ActiveWindowlessObject;
                        shapePasted = true;
                    }
                    else
                    {
                        // Chart, table and outline-group data are each read only if not already
                        // held, so a repeated call does not replace earlier captures.
                        if (this.spreadChartClipboardInfo == null && dataObj.GetDataPresent(SpreadChartClipboardInfo.ClipboardFormat.Name))
                        {
                            this.spreadChartClipboardInfo = (SpreadChartClipboardInfo)dataObj.GetData(SpreadChartClipboardInfo.ClipboardFormat.Name);
                        }

                        if (this.clipTableInfo == null && dataObj.GetDataPresent(typeof(TableViewClipboardInfo).FullName))
                        {
                            this.clipTableInfo = (TableViewClipboardInfo)dataObj.GetData(typeof(TableViewClipboardInfo).FullName);
                        }

                        if (this.clipRangeGroupInfos == null && dataObj.GetDataPresent(typeof(RangeGroupInfo[]).FullName) && pasteOption != ClipboardPasteOptions.AsString)
                        {
                            clipRangeGroupInfos = (RangeGroupInfo[])dataObj.GetData(typeof(RangeGroupInfo[]));
                        }
                    }
                }
                catch (InvalidCastException)
                {
                    invalidCast = true;
                    clipCellInfo = null;
                    clipColumnInfo = null;
                    clipRowInfo = null;
                    clipSheetCornerStyle = null;
                    clipRangeGroupInfos = null;
                    clipTableInfo = null;
                    clipSortInfo = null;
                    legacyPasteCommand = null;
                    binaryFormatStream = null;
                }

                if (!shapePasted)
                {
                    // Outside the shape case, fp is taken from the first view's Owner, and that
                    // replaces any earlier value.
                    fp = ((SpreadView)sheetView.SpreadViews[0]).Owner;
                    if (fp != null && fp.ActiveWindowlessObject == null && !isFormula)
                    {
                        // Since && binds before ||, this runs when the clipboard has a
                        // CellInfoRange and no before-snapshot exists yet, or whenever the
                        // clipboard has text.
                        if (dataObj.GetDataPresent(typeof(CellInfoRange).FullName) && cellInfo == null || dataObj.GetDataPresent(DataFormats.Text))
                        {
                            // The target falls back first to the first selection and then to the
                            // active cell as a 1x1 range.
                            if (this.cellRange == (CellRange)null)
                            {
                                this.cellRange = this.sheetView.GetSelection(0);
                                if (this.cellRange == (CellRange)null)
                                {
                                    this.cellRange = new CellRange(sheetView.ActiveRowIndex, sheetView.ActiveColumnIndex, 1, 1);
                                }
                            }
                            if (!invalidCast)
                            {
                                try
                                {
                                    // Preview row data is read only for a whole-sheet target,
                                    // where Row, Column and both counts are -1, and only for the
                                    // All or Formatting options.
                                    if (this.cellRange != (CellRange)null &&
                                   this.cellRange.Row == -1 && this.cellRange.Column == -1 &&
                                   this.cellRange.RowCount == -1 && this.cellRange.ColumnCount == -1 &&
                                   (pasteOption == ClipboardPasteOptions.All || pasteOption == ClipboardPasteOptions.Formatting))
                                    {
                                        if (this.previewRowInfo == null && dataObj.GetDataPresent(typeof(PreviewRowInfo)))
                                        {
                                            this.previewRowInfo = (PreviewRowInfo)dataObj.GetData(typeof(PreviewRowInfo));
                                        }
                                    }
                                    if (dataObj.GetDataPresent(typeof(CellInfoRange).FullName) && pasteOption != ClipboardPasteOptions.AsString)
                                    {
                                        // The clipboard cell block also brings its column, row and
                                        // sort details, read together so that the replay carries
                                        // all of them.
                                        clipCellInfo = (CellInfoRange)dataObj.GetData(typeof(CellInfoRange).FullName);
                                        if (dataObj.GetDataPresent(typeof(ColumnClipInfoRange).FullName))
                                        {
                                            clipColumnInfo = (ColumnClipInfoRange)dataObj.GetData(typeof(ColumnClipInfoRange).FullName);
                                        }
                                        if (dataObj.GetDataPresent(typeof(RowClipInfoRange).FullName))
                                        {
                                            clipRowInfo = (RowClipInfoRange)dataObj.GetData(typeof(RowClipInfoRange).FullName);
                                        }
                                        if (dataObj.GetDataPresent(typeof(EnhancedSortClipboardInfo).FullName))
                                        {
                                            clipSortInfo = (EnhancedSortClipboardInfo)dataObj.GetData(typeof(EnhancedSortClipboardInfo).FullName);
                                        }
                                        if (clipCellInfo != null)
                                        {
                                            // Normally the target takes the clipboard's size at
                                            // the target's top-left cell. A 3x2 block pasted at
                                            // (5,1) becomes the range (5,1,3,2) whatever the
                                            // selection size was.
                                            if (!(pasteToFill && clipCellInfo.RowCount == 1 && clipCellInfo.ColumnCount == 1))
                                            {
                                                cellRange = new CellRange(cellRange.Row, cellRange.Column, clipCellInfo.RowCount, clipCellInfo.ColumnCount);
                                            }
                                            else
                                            {
                                                // Fill case with a one-cell source: the selection is
                                                // kept, but rounded up to whole multiples of the
                                                // source cell's span.
                                                if (pasteToFill && clipCellInfo.RowCount == 1 && clipCellInfo.ColumnCount == 1)
                                                {
                                                    int aRow = cellRange.Row;
                                                    int aColumn = cellRange.Column;
                                                    int aRowCount = cellRange.RowCount;
                                                    int aColumnCount = cellRange.ColumnCount;

                                                    if (aRowCount != 1 || aColumnCount != 1)
                                                    {
                                                        int cellRowSpan = clipCellInfo[0, 0].RowSpan;
                                                        int cellColSpan = clipCellInfo[0, 0].ColumnSpan;

                                                        // Each count is rounded up to a multiple of the
                                                        // span. Five selected rows with a RowSpan of 2 give
                                                        // 5/2=2 plus 1 for the remainder, so 3*2=6 rows.
                                                        // Four columns with a ColumnSpan of 3 give
                                                        // (1+1)*3=6.
                                                        aRowCount = (aRowCount / cellRowSpan + (aRowCount % cellRowSpan != 0 ? 1 : 0)) * cellRowSpan;
                                                        aColumnCount = (aColumnCount / cellColSpan + (aColumnCount % cellColSpan != 0 ? 1 : 0)) * cellColSpan;
                                                    }

                                                    cellRange = new CellRange(aRow, aColumn, aRowCount, aColumnCount);
                                                }
                                            }
                                        }
                                    }

                                    if (pasteOption != ClipboardPasteOptions.AsString && dataObj.GetDataPresent(typeof(StyleInfo).FullName))
                                    {
                                        clipSheetCornerStyle = (StyleInfo)dataObj.GetData(typeof(StyleInfo).FullName);
                                    }
                                }
                                catch (InvalidCastException)
                                {
                                    // A bad cast here clears the clipboard snapshots taken so far.
                                    // clipCellInfo is null afterwards, so the text path below
                                    // takes over.
                                    clipCellInfo = null;
                                    clipColumnInfo = null;
                                    clipRowInfo = null;
                                    clipSheetCornerStyle = null;
                                    clipRangeGroupInfos = null;
                                    this.clipSortInfo = null;
                                    this.legacyPasteCommand = null;
                                    this.binaryFormatStream = null;
                                }
                            }

                            // The text path runs when no cell block was read or a string option
                            // was asked for. rowCount and columnCount start at 1 so that one value
                            // covers one cell.
                            if (clipCellInfo == null || pasteOption == ClipboardPasteOptions.AsString || pasteOption == ClipboardPasteOptions.AsStringSkipHidden)
                            {
                                int rowCount = 1;
                                int columnCount = 1;
                                // The first present format in this order wins: StringFormat,
                                // UnicodeText, OemText, Text. The same order is used below for the
                                // target's old text.
                                if (dataObj.GetDataPresent(DataFormats.StringFormat))
                                {
                                    clipText = (string)dataObj.GetData(DataFormats.StringFormat);
                                }
                                else if (dataObj.GetDataPresent(DataFormats.UnicodeText))
                                {
                                    clipText = (string)dataObj.GetData(DataFormats.UnicodeText);
                                }
                                else if (dataObj.GetDataPresent(DataFormats.OemText))
                                {
                                    clipText = (string)dataObj.GetData(DataFormats.OemText);
                                }
                                else if (dataObj.GetDataPresent(DataFormats.Text))
                                {
                                    clipText = (string)dataObj.GetData(DataFormats.Text);
                                }

                                if (clipText != null)
                                {
                                    // Fills rowCount and columnCount with the size of the parsed
                                    // text block.
                                    sheetView.PrepareClipboardText(pasteOption, clipText, ref rowCount, ref columnCount);
                                    // The range is resized unless fill was requested with a single
                                    // text value. In that case the selection is kept for filling.
                                    bool isSingleRange = !pasteToFill || rowCount > 1 || columnCount > 1;
                                    if (isSingleRange)
                                    {
                                        int addRow = 0;
                                        int addColumn = 0;
                                        if (pasteOption == ClipboardPasteOptions.AsStringSkipHidden)
                                        {
                                            int clipboardMaxRow = sheetView.RowCount;
                                            int clipboardMaxColumn = sheetView.ColumnCount;
                                            if (cellRange.Row > -1)
                                            {
                                                // AsStringSkipHidden stretches the range over hidden
                                                // or zero-height rows. Take a start at row 3 with 2
                                                // text rows and row 4 hidden: row 4 adds 1, the loop
                                                // bound rises to 6, and row 5 is checked, so 3 rows
                                                // are covered. The sheet's RowCount caps the loop.
                                                for (int rIndex = cellRange.Row; rIndex < cellRange.Row + rowCount + addRow && rIndex < clipboardMaxRow; rIndex++)
                                                {
                                                    if (!sheetView.GetRowVisible(rIndex) || sheetView.GetRowHeight(rIndex) == 0)
                                                    {
                                                        addRow++;
                                                    }

                                                }
                                            }


                                            if (cellRange.Column > -1)
                                            {
                                                // Columns follow the same rule, where hidden or
                                                // zero-width columns widen the range without using
                                                // up a text column.
                                                for (int cIndex = cellRange.Column; cIndex < cellRange.Column + columnCount + addColumn && cIndex < clipboardMaxColumn; cIndex++)
                                                {
                                                    if (!sheetView.GetColumnVisible(cIndex) || sheetView.GetColumnWidth(cIndex) == 0)
                                                    {
                                                        addColumn++;
                                                    }
                                                }
                                            }
                                        }

                                        rowCount += addRow;
                                        columnCount += addColumn;
                                        cellRange = new CellRange(cellRange.Row, cellRange.Column, rowCount, columnCount);
                                    }

                                    // Takes the target's current text in the same string form the
                                    // paste will use, so that undo can put the old text back.
                                    DataObject cbDataObject = sheetView.GetClipDataObject(false, cellRange, pasteOption == ClipboardPasteOptions.AsStringSkipHidden ? ClipboardCopyOptions.AsStringSkipHidden : ClipboardCopyOptions.AsString);
                                    if (cbDataObject.GetDataPresent(DataFormats.StringFormat))
                                    {
                                        text = (string)cbDataObject.GetData(DataFormats.StringFormat);
                                    }
                                    else if (cbDataObject.GetDataPresent(DataFormats.UnicodeText))
                                    {
                                        text = (string)cbDataObject.GetData(DataFormats.UnicodeText);
                                    }
                                    else if (cbDataObject.GetDataPresent(DataFormats.OemText))
                                    {
                                        text = (string)cbDataObject.GetData(DataFormats.OemText);
                                    }
                                    else if (cbDataObject.GetDataPresent(DataFormats.Text))
                                    {
                                        text = (string)cbDataObject.GetData(DataFormats.Text);
                                    }
                                    sheetView.PrepareClipboardText(pasteOption, text, ref rowCount, ref columnCount);
                                }
                            }

                            // Clamps the range to the sheet. With 100 rows, Row 98 and RowCount 5,
                            // the count becomes Min(5, 100-98)=2. Columns are clamped the same
                            // way.
                            if (cellRange.Row + cellRange.RowCount > sheetView.RowCount || cellRange.Column + cellRange.ColumnCount > sheetView.ColumnCount)
                            {
                                cellRange = new CellRange(cellRange.Row, cellRange.Column, Math.Min(cellRange.RowCount, sheetView.RowCount - cellRange.Row), Math.Min(cellRange.ColumnCount, sheetView.ColumnCount - cellRange.Column));
                            }

                            if (cellRange.IsValidRange(sheetView, false))
                            {
                                // Takes the before-snapshot of the cells. The same call also fills
                                // rowInfo, columnInfo and tableInfo by reference for the restore.
                                cellInfo = CellInfoRange.FromCellRange(sheetView, cellRange, ref this.rowInfo, ref this.columnInfo, ref this.tableInfo);
                            }

                            // Dependent names are kept only for a full paste over ranges that
                            // include tables. Any other option leaves them null.
                            if (this.tableInfo != null && this.tableInfo.tables != null && this.tableInfo.tables.Count > 0)
                            {
                                this.dependencyNames = null;
                                if (pasteOption == ClipboardPasteOptions.All)
                                {
                                    this.dependencyNames = sheetView.GetDependentRanges(cellRange);
                                }
                            }

                            if (sheetView.TableViewManager.Count > 0)
                            {
                                List<ITableRange> rangeList = sheetView.TableViewManager.Find(cellRange.Row, cellRange.Column, cellRange.RowCount, cellRange.ColumnCount);
                                if (rangeList != null && rangeList.Count > 0)
                                {

                                    // Saves the header names of each table overlapping the target,
                                    // since the pasted values may rename table columns.
                                    this.savedTableColumnNames = new Dictionary<string, object>();
                                    foreach (TableView tv in rangeList)
                                    {
                                        this.savedTableColumnNames.Add(tv.Name, tv.CaptureColumnNames());
                                    }
                                }
                            }

                            if (cellInfo != null)
                            {
                                for (int index1 = 0; index1 < cellInfo.RowCount; ++index1)
                                {
                                    for (int index2 = 0; index2 < cellInfo.ColumnCount; ++index2)
                                    {
                                        CellInfo cell = cellInfo[index1, index2];
                                        if (cell != null && cell.SparklineInfo != null)
                                        {
                                            // Marks each saved sparkline as not in copy mode
                                            // before it is stored for undo.
                                            cell.SparklineInfo.CopyMode = false;
                                        }
                                    }
                                }
                            }
                            // The sort state is saved when the target contains the whole
                            // auto-filter sort range, because pasting styles or everything over it
                            // can change that state.
                            if ((pasteOption == ClipboardPasteOptions.All || pasteOption == ClipboardPasteOptions.Formatting) && sheetView.HasAutoFilterSort())
                            {
                                CellRange sortRange = new CellRange(sheetView.Worksheet.AutoFilter.Sort.Range);
                                if (sortRange != null && cellRange.Contains(sortRange))
                                {
                                    this.sortInfo = new EnhancedSortClipboardInfo(sheetView.EnhancedSortInfo, cellRange);
                                }
                            }
                        }
                    }

                    if (cellRange != (CellRange)null)
                    {
                        // A range with Column and ColumnCount of -1 spans all columns, so the
                        // outline groups of its rows are saved; a Row of -1 saves column groups.
                        // When both are -1, the groups of the whole sheet are saved.
                        bool columnEntire = cellRange.Column == -1 && cellRange.ColumnCount == -1;
                        bool rowEntire = cellRange.Row == -1 && cellRange.RowCount == -1;
                        bool rowColEntire = columnEntire && rowEntire;
                        if (rowColEntire)
                        {
                            this.rowRangeGroupInfo = sheetView.RangeGroupModel.GetCopy(0, sheetView.RowCount, true);
                            this.columnRangeGroupInfo = sheetView.RangeGroupModel.GetCopy(0, sheetView.ColumnCount, false);
                        }
                        else if (columnEntire)
                        {
                            if (cellRange.Row != -1 && cellRange.RowCount != -1)
                            {
                                this.rowRangeGroupInfo = sheetView.RangeGroupModel.GetCopy(cellRange.Row, cellRange.RowCount, true);
                            }
                        }
                        else if (rowEntire)
                        {
                            if (cellRange.Column != -1 && cellRange.ColumnCount != -1)
                            {
                                this.columnRangeGroupInfo = sheetView.RangeGroupModel.GetCopy(cellRange.Column, cellRange.ColumnCount, false);
                            }
                        }
                    }

                    // Header and footer sizes are recorded on every capture, so undo can reverse a
                    // paste that changes how many header rows or columns there are.
                    this.columnHeaderRowCount = sheetView.ColumnHeader.RowCount;
                    this.rowHeaderColumnCount = sheetView.RowHeader.ColumnCount;
                    this.columnFooterRowCount = sheetView.ColumnFooter.RowCount;

                    if (fp != null)
                    {
                        if (this.cellRange != (CellRange)null)
                        {
                            // The legacy paste command prepares its own undo state only when
                            // legacy style behavior is off, no row or column view index is set,
                            // and the option carries formatting.
                            if ((fp.LegacyBehaviors & LegacyBehaviors.Style) == LegacyBehaviors.None && !sheetView.Models.IsAnyColumnViewIndexSet() && !sheetView.Models.IsAnyRowViewIndexSet())
                            {
                                if (pasteOption == ClipboardPasteOptions.All || pasteOption == ClipboardPasteOptions.Formatting)
                                {
                                    // The binary payload is kept only for fill pastes.
                                    // GetLegacyPasteCommand reads the clipboard's stream again for
                                    // its own use.
                                    if (this.PasteToFill && dataObj.GetDataPresent(typeof(MemoryStream).FullName))
                                        this.binaryFormatStream = (MemoryStream)dataObj.GetData(typeof(MemoryStream).FullName);

                                    LegacyClipboardPasteCommand command = this.GetLegacyPasteCommand();
                                    command.SaveUndoState();
                                }
                            }

                            if ((fp.LegacyBehaviors & LegacyBehaviors.AutoRowHeight) == LegacyBehaviors.None)
                            {
                                // Saves automatic heights for the rows from cellRange.Row through
                                // cellRange.Row2, so undo can reapply them after the restore
                                // paste.
                                autoHeights = WorksheetExtension.GetAutoHeights((sheetView.Worksheet), cellRange.Row, cellRange.Row2, true);
                            }
                            else
                            {
                                autoHeights = null;
                            }
                        }
                        else if (fp.Features.EnhancedShapeEngine)
                        {
                            if (GrapeCity.Spreadsheet.UI.Clipboard.IsAvailable("Office Drawing Shape Format") || GrapeCity.Spreadsheet.UI.Clipboard.IsAvailable("Excel 2007 Internal Shape"))
                            {
                                this.pasteShapeCommand = new ClipboardPasteShapeCommand(sheetView.Worksheet);
                                this.pasteShapeCommand.SaveUndoState();
                            }
                        }
                    }
                }

                // The capture counts as done if any of these is present: a shape, a cell snapshot,
                // a shape command, chart data, table data or preview row data. Otherwise the next
                // call reads the clipboard again.
                undoStateSaved = shape != null || cellInfo != null || pasteShapeCommand != null;
                undoStateSaved = undoStateSaved || this.spreadChartClipboardInfo != null;
                undoStateSaved = undoStateSaved || tableInfo != null;
                undoStateSaved = undoStateSaved || previewRowInfo != null;
            }
 
            return undoStateSaved;
        }

        /// <summary>
        /// Performs the paste operation.
        /// </summary>
        /// <param name="sender">The sender of the action.</param>
        /// <param name="peformAction">True to be performed the action.</param>
        /// <param name="redoAction">True to be processed the redo action.</param>
        /// <returns></returns>
        internal bool PasteClipboard(object sender, bool peformAction, bool redoAction)
        {
            // The cursor in use before the paste is restored in the outer finally, whichever path
            // returns.
            Cursor c = Cursor.Current;

            if (c != Cursors.WaitCursor)
            {
                Cursor.Current = Cursors.WaitCursor;
            }

            try
            {
                SpreadView view = sender as SpreadView;

                if (view != null)
                {

                    // If no sheet is known yet, the view must show row headers or the paste stops
                    // here.
                    if (sheetView == null)
                    {
                        if (!view.ShowRowHeaders)
                            return false;
                    }

                    SpreadView activeView = view.GetActiveWorkbook();

                    if (view != activeView)
                    {
                        view = activeView;
                    }

                    if (sheetView == null)
                    {
                        sheetView = view.GetSheetView();
                    }

                    if (sheetView == null || sheetView.HasDefaultStyle)
                    {
                        return false;
                    }

                    // Handlers can cancel by returning true. The behavior passed depends on
                    // whether the undo manager uses the undo toggle.
                    if (view.Owner.RaiseClipboardPasting((view.Owner.UndoManager.UsesUndoToggle) ? ClipboardBehavior.Redo : ClipboardBehavior.InternalClipboard))
                    {
                        return false;
                    }

                    // Copied from the view on each run unless the PasteToFill setter was used.
                    if (!this.pasteToFillSet)
                    {
                        pasteToFill = view.ClipboardPasteToFill;
                    }
                }

                // The capture runs before any change to the sheet. If nothing could be captured,
                // nothing is pasted and the method returns false.
                if (SaveUndoState())
                {
                    if (pasteOption == ClipboardPasteOptions.All || pasteOption == ClipboardPasteOptions.Shape)
                    {
                        if (shape != null)
                        {
                            // A shape is pasted as a drawing object when a drawing object is
                            // active or no clipboard cells were read. Otherwise the cell path
                            // handles it.
                            if ((view.Owner != null && view.Owner.ActiveWindowlessObject != null) || clipCellInfo == null)
                            {
                                SpreadWorksheetAdapter worksheet = sheetView.Worksheet;
                                // The paste is refused when legacy protection is off, the
                                // protection mode is not Compatible, and content is locked. The
                                // same test guards the shape-command path.
                                if ((worksheet.SpreadBook.LegacyBehaviors & LegacyBehaviors.Protect) == LegacyBehaviors.None && worksheet.ProtectionMode != ProtectionMode.Compatible && (worksheet.Locks & WorksheetLocks.Content) != WorksheetLocks.None)
                                    return false;

                                Elements itmBandContent = sheetView.DrawingContainer.ContainedObjects;
                                // When the shape is already on the sheet, as on a redo, a clone is
                                // added so the container does not receive the same object twice.
                                if (itmBandContent.Contains(shape))
                                {
                                    this.shape = (ElementWindowless)shape.Clone();
                                }

                                ((PSShape)shape).Chart = null;
                                // Each paste shifts the shape by 5. If it would cross the right
                                // margin, as with a left of 150 and a width of 50 against width
                                // 200 minus margin 10, left goes back to 0. Top wraps the same
                                // way.
                                view.pasteShapeLeft += 5;
                                view.pasteShapeTop += 5;
                                if (view.pasteShapeLeft + ((PSShape)shape).Width
                                    > sheetView.DrawingContainer.Width - sheetView.DrawingContainer.MarginRight)
                                {
                                    //reset the left
                                    view.pasteShapeLeft = 0;
                                }
                                if (view.pasteShapeTop + ((PSShape)shape).Height
                                    > sheetView.DrawingContainer.Height - sheetView.DrawingContainer.MarginBottom)
                                {
                                    //reset the top
                                    view.pasteShapeTop = 0;
                                }
                                ((PSShape)shape).Left = view.pasteShapeLeft;
                                ((PSShape)shape).Top = view.pasteShapeTop;
                                sheetView.DrawingContainer.ContainedObjects.Add(shape);

                                if (view != null)
                                {
                                    // The pasted shape becomes the active object before the pasted
                                    // event is raised with the All option and no range.
                                    view.Owner.ActiveWindowlessObject = shape;
                                    DataObject dataObject = new DataObject();
                                    ShapeClipboardObject shapeClipboardObject = new ShapeClipboardObject();
                                    shapeClipboardObject.Left = ((PSShape)shape).Left;
                                    shapeClipboardObject.Top = ((PSShape)shape).Top;
                                    shapeClipboardObject.Width = ((PSShape)shape).Width;
                                    shapeClipboardObject.Height = ((PSShape)shape).Height;
                                    shapeClipboardObject.Shape = (PSShape)shape;
                                    view.Owner.RaiseClipboardPasted(sheetView, ClipboardPasteOptions.All, null, dataObject);
                                }
                                return true;
                            }
                        }
                    }

                    if (this.pasteShapeCommand != null)
                    {
                        // While calculation is suspended, an empty sheet with no rows or no
                        // columns refuses the shape paste.
                        if (sheetView.IsCalculationSuspended)
                        {
                            if (sheetView.ColumnCount == 0 || sheetView.RowCount == 0)
                                return false;
                        }

                        SpreadWorksheetAdapter worksheet = sheetView.Worksheet;
                        if ((worksheet.SpreadBook.LegacyBehaviors & LegacyBehaviors.Protect) == LegacyBehaviors.None && worksheet.ProtectionMode != ProtectionMode.Compatible && (worksheet.Locks & WorksheetLocks.Content) != WorksheetLocks.None)
                            return false;

                        RalraNo workbook = view.Owner;
                        // The pending-layout flag is forced on while the command runs, then put
                        // back in finally, and the formula text box is refreshed either way.
                        bool isLayoutPending = workbook.isLayoutPending;

                        try
                        {
                            workbook.isLayoutPending = true;
                            // On redo the shape command replays its own saved result; otherwise it
                            // executes against the current clipboard.
                            if (redoAction)
                            {
                                return pasteShapeCommand.Redo((Workbook)null).Success;
                            }
                            return pasteShapeCommand.Execute((Workbook)null).Success;
                        }
                        finally
                        {
                            workbook.isLayoutPending = isLayoutPending;
                            view.RefreshFormulaTextBox(false);
                        }

                    }

                    // A target that exactly matches the span at its top-left becomes that one
                    // anchor cell. With a 2x3 span at (4,1), the range (4,1,2,3) becomes
                    // (4,1,1,1). Negative indexes are clamped to 0 for the lookup.
                    CellRange adjustedRange = cellRange;
                    if (adjustedRange != null && !sheetView.SpanModel.IsEmpty())
                    {
                        int row = Math.Max(0, adjustedRange.Row);
                        int column = Math.Max(0, adjustedRange.Column);
                        CellRange tmpRange = sheetView.GetSpanCell(row, column);
                        if (tmpRange != null && tmpRange.Equals(adjustedRange))
                        {
                            adjustedRange = new CellRange(row, column, 1, 1);
                        }
                    }

                    // Without a range, the action range falls back to the selection and then to
                    // the active cell.
                    CellRange actionRange = adjustedRange ?? sheetView.GetSelection(0) ?? new CellRange(sheetView.ActiveRowIndex, sheetView.ActiveColumnIndex, 1, 1);

                    int pasteRow;
                    int pasteColumn;

                    bool setActiveCell;
                    pasteRow = pasteColumn = -1;
                    setActiveCell = false;

                    // Moving the active cell to the paste origin raises the leave-cell event
                    // first. A handler returning true cancels the paste. Negative origin indexes
                    // are clamped to 0.
                    if (!view.PasteToToPatterns && actionRange != null)
                    {
                        bool isMultiSelect = view.OperationMode == OperationMode.ExtendedSelect || view.OperationMode == OperationMode.MultiSelect || view.OperationMode == OperationMode.SingleSelect;
                        pasteRow = Math.Max(actionRange.Row, 0);
                        pasteColumn = Math.Max(actionRange.Column, 0);
                        if (!isMultiSelect && sheetView.ActiveColumnIndex != pasteColumn || sheetView.ActiveRowIndex != pasteRow)
                        {
                            setActiveCell = true;
                            if (view.Owner.RaiseLeaveCell(view, sheetView.ActiveRowIndex, sheetView.ActiveColumnIndex, ref pasteRow, ref pasteColumn))
                            {
                                return false;
                            }
                        }
                    }

                    // The paste payload is rebuilt from the snapshot fields, not read from the
                    // live clipboard, so perform and redo paste the same data.
                    DataObject cbObj = new DataObject();


                    if (this.spreadChartClipboardInfo != null)
                    {
                        SpreadWorksheetAdapter worksheet = sheetView.Worksheet;
                        // Chart data is included only when content is not locked by protection,
                        // which is the reverse of the refusal test on the shape paths.
                        if ((worksheet.SpreadBook.LegacyBehaviors & LegacyBehaviors.Protect) != LegacyBehaviors.None || worksheet.ProtectionMode == ProtectionMode.Compatible || (worksheet.Locks & WorksheetLocks.Content) == WorksheetLocks.None)
                            cbObj.SetData(SpreadChartClipboardInfo.ClipboardFormat.Name, false, this.spreadChartClipboardInfo);
                    }

                    // Table data goes in only when there is no legacy command.
                    if (this.clipTableInfo != null && legacyPasteCommand == null)
                    {
                        cbObj.SetData(typeof(TableViewClipboardInfo).FullName, this.clipTableInfo);
                    }

                    if (previewRowInfo != null)
                    {
                        cbObj.SetData(previewRowInfo);
                    }

                    if (clipRangeGroupInfos != null)
                    {
                        cbObj.SetData(clipRangeGroupInfos);
                    }

                    if (clipCellInfo != null)
                    {
                        cbObj.SetData(clipCellInfo);
                    }

                    if (clipRowInfo != null)
                    {
                        cbObj.SetData(clipRowInfo);
                    }

                    if (clipColumnInfo != null)
                    {
                        cbObj.SetData(clipColumnInfo);
                    }

                    if (clipSheetCornerStyle != null)
                    {
                        cbObj.SetData(typeof(StyleInfo).FullName, clipSheetCornerStyle);
                    }

                    if (clipText != null)
                    {
                        cbObj.SetData(DataFormats.Text, clipText);
                    }

                    if (clipSortInfo != null)
                    {
                        cbObj.SetData(typeof(EnhancedSortClipboardInfo).FullName, clipSortInfo);
                    }

                    if (adjustedRange != null)
                    {
                        // The target's top-left becomes the active cell, and it is selected when
                        // cell selection is allowed, so the view matches the pasted block.
                        if (sheetView.ActiveRowIndex != Math.Max(adjustedRange.Row, 0) ||
                            sheetView.ActiveColumnIndex != Math.Max(adjustedRange.Column, 0))
                        {
                            sheetView.SetActiveCell(Math.Max(adjustedRange.Row, 0), Math.Max(adjustedRange.Column, 0));
                        }

                        if (view == null || (view.SelectionBlockFlags & SelectionBlockOptions.Cells) == SelectionBlockOptions.Cells)
                        {
                            sheetView.SelectionModel.SetSelection(
                                adjustedRange.Row, adjustedRange.Column, adjustedRange.RowCount, adjustedRange.ColumnCount);
                        }
                    }

                    sheetView.isHeaderRedraw = true;
                    // The view's fill setting is switched to this action's value for the paste and
                    // switched back after it, since it is a bool.
                    bool clipboardPasteToFill = false;
                    if (view != null && view.ClipboardPasteToFill != pasteToFill)
                    {
                        clipboardPasteToFill = true;
                        view.ClipboardPasteToFill = pasteToFill;
                    }

                    if (view != null && view.Sheets.Contains(sheetView) && view.GetSheetView() != sheetView)
                    {
                        view.ActiveSheetIndex = view.Sheets.IndexOf(sheetView);
                    }

                    bool invalidCellMembers = false;
                    bool result = true;
                    Exception caughtException = null;

                    try
                    {
                        // The clipboard-operation flag on the worksheet is raised only for ranges
                        // wider than one column and is always cleared in finally.
                        if (adjustedRange != null && adjustedRange.ColumnCount > 1)
                        {
                            sheetView.Worksheet.performingClipboardOperation = true;
                        }

                        sheetView.isGroupBarVisible = true;

                        if (adjustedRange != null)
                        {
                            // Conditional formats and data validation of the target are saved
                            // right before the paste, for RestoreConditionalAndValidation on undo.
                            SheetView.CaptureConditionalAndValidation(sheetView, ref rangeUndoState, new List<CellRange> { new CellRange(adjustedRange.Row, adjustedRange.Column, adjustedRange.RowCount, adjustedRange.ColumnCount) });
                        }

                        // The legacy command is used only when fill is off and a binary clipboard
                        // format was seen. Otherwise null is passed. invalidCellMembers reports
                        // whether some cells rejected their data.
                        sheetView.PasteFromClipboard(pasteOption, cbObj, adjustedRange, pasteRow, pasteColumn, true, (PasteToFill || this.hasBinaryFormat == false) ? null : this.legacyPasteCommand, this.binaryFormatStream, out invalidCellMembers, false, false, ManipulationOptions.None);
                        if (adjustedRange != null)
                        {
                            // The filter is refreshed over the pasted area after the paste.
                            sheetView.Worksheet.UpdateFilter(adjustedRange.Row, adjustedRange.Column, adjustedRange.Row2, adjustedRange.Column2);
                        }

                        if (invalidCellMembers)
                        {
                            result = false;
                        }
                    }
                    catch (SpreadException invalidEx)
                    {
                        invalidCellMembers = true;
                        result = false;
                        caughtException = invalidEx;
                    }
                    catch (Exception ex)
                    {
                        result = false;
                        caughtException = ex;
                    }
                    finally
                    {
                        // Rows are auto-fitted only after a successful paste, and only when
                        // automatic row height is not a legacy behavior.
                        if (result && adjustedRange != null)
                        {
                            RalraNo workbook = view.Owner;

                            if (sheetView.RowCount > 0 && ((workbook.LegacyBehaviors & LegacyBehaviors.AutoRowHeight) == LegacyBehaviors.None))
                            {
                                sheetView.Worksheet.AutoFitRow(adjustedRange.Row, adjustedRange.Column, adjustedRange.Row2, adjustedRange.Column2, false, false);
                            }
                        }
                        sheetView.Worksheet.performingClipboardOperation = false;
                        // Enter-cell is raised only when the active cell was moved above, so it
                        // pairs with the earlier leave-cell event.
                        if (setActiveCell)
                        {
                            RalraNo fp = sheetView.GetFirstOwner();
                            fp.RaiseEnterCell(fp.ActiveView, sheetView.ActiveRowIndex, sheetView.ActiveColumnIndex);
                        }

                        sheetView.isGroupBarVisible = false;

                        // The pasted event is raised even after a failure, unless the sheet's
                        // footer-redraw flag is set.
                        if (view != null && !sheetView.isFooterRedraw)
                        {
                            view.Owner.RaiseClipboardPasted(sheetView, pasteOption, adjustedRange, cbObj);
                        }
                    }

                    if (clipboardPasteToFill)
                    {
                        view.ClipboardPasteToFill = !pasteToFill;
                    }

                    if (!view.ScrollBarShowMax)
                    {
                        view.UpdateHorizontalScrollBars(false);
                        view.UpdateVerticalScrollBars(false);
                    }

                    // For bound sheets, each pasted row ends its data edit. Any failure there
                    // counts as a failed paste.
                    if (sheetView.DataSource != null && view != null && adjustedRange != null)
                    {
                        try
                        {
                            for (int rowToSet = adjustedRange.Row; rowToSet < adjustedRange.Row + adjustedRange.RowCount; rowToSet++)
                            {
                                view.EndDataRowEdit(sheetView, rowToSet, true);
                            }
                        }
                        catch
                        {
                            result = false;
                        }
                    }

                    // On failure the paste is undone. Passing invalidCellMembers as performAction
                    // skips the restore paste when cells rejected the data, and an edit error is
                    // then raised with the caught exception.
                    if (!result)
                    {
                        UndoPaste(sender, invalidCellMembers);

                        if (view != null)
                        {
                            view.Owner.RaiseEditError(view, false, EditError.None, adjustedRange.Row, adjustedRange.Column, "Clipboard paste failed.", caughtException, false);
                        }
                    }
                    return result;
                }

                return false;
            }
            finally
            {
                Cursor.Current = c;
            }
        }

        /// <summary>
        /// Performs an action.
        /// </summary>
        /// <remarks>
        /// Override this method to create a new undo action type.
        /// You should always derive from  UndoActionModel instead 
        /// of deriving from UndoAction.
        /// </remarks>
        /// <param name="sender">Object to send action on.</param>
        public override bool PerformUndoAction(object sender)
        {
            // Performing the action is the same as a first paste without redo.
            return PasteClipboard(sender, true, false);
        }

        internal override CommandResult ExecuteUndo(object sender, bool peformAction, bool redoAction)
        {
            // Maps the bool from PasteClipboard to Succeed or Failed.
            bool result = PasteClipboard(sender, peformAction, redoAction);
            if (!result)
            {
                return CommandResult.Failed;
            }
            return CommandResult.Succeed;
        }

        /// <summary>
        /// Undo an action.
        /// </summary>
        /// <param name="sender">The sender of the action</param>
        /// <returns>True if the action can be undone successfully.</returns>
        public override bool Undo(object sender)
        {
            // A normal undo runs the full restore, including the paste of the before-snapshot.
            return UndoPaste(sender, false);
        }

        /// <summary>
        /// Reverts the paste operation.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="performAction"></param>
        /// <returns></returns>
        internal bool UndoPaste(object sender, bool performAction)
        {
            SpreadView view = sender as SpreadView;
            RalraNo fp;

            // Shape undo removes the pasted shape. The previously active object is reselected if
            // still present, else the one before the removed shape, wrapping to the last when the
            // removed one was first. It returns false if the shape is no longer in the container.
            if (shape != null && sheetView != null)
            {
                Elements itmBandContent = sheetView.DrawingContainer.ContainedObjects;
                int index = itmBandContent.IndexOf(shape);
                bool isFind = index >= 0;
                if (isFind)
                {
                    Rectangle redrawBounds = shape.Rectangle;
                    fp = (RalraNo)shape.Parent;
                    itmBandContent.Remove(shape);
                    if (this.activeWindowlessObject != null && itmBandContent.IndexOf(this.activeWindowlessObject) >= 0)
                    {
                        fp.ActiveWindowlessObject = this.activeWindowlessObject;
                    }
                    else if (itmBandContent.Count > 0)
                    {
                        fp.ActiveWindowlessObject = (ElementWindowless)(index == 0 ? itmBandContent[itmBandContent.Count - 1] : itmBandContent[index - 1]);
                    }
                    else
                    {
                        fp.ActiveWindowlessObject = null;
                    }
                }

                return isFind;
            }
            else if (pasteShapeCommand != null)
            {
                // Shape-command pastes are reversed by the command's own undo.
                return pasteShapeCommand.Undo(true).Success;
            }
            else if (cellRange == (CellRange)null && this.spreadChartClipboardInfo != null)
            {
                // A chart-only paste, where no range was captured, is reversed by removing the
                // copied charts.
                return view.Owner.RemoveCopiedCharts(sheetView, spreadChartClipboardInfo);
            }
            else if (cellRange.IsValidRange(sheetView, false) && cellInfo != null)
            {
                DataObject cbObj = new DataObject();
                if (!performAction)
                {
                    // Adds the Undo flag to the snapshot's behavior for a real restore; it is
                    // masked again after the restore paste.
                    cellInfo.ClipboardBehavior |= ClipboardBehavior.Undo;
                }
                cbObj.SetData(cellInfo);

                // Header and footer sizes go back first, so that the restored cells line up with
                // the headers and footers the sheet had before.
                if (columnHeaderRowCount >= 0 && sheetView.ColumnHeader.RowCount != columnHeaderRowCount)
                {
                    sheetView.ColumnHeader.RowCount = columnHeaderRowCount;
                }
                if (rowHeaderColumnCount >= 0 && sheetView.RowHeader.ColumnCount != rowHeaderColumnCount)
                {
                    sheetView.RowHeader.ColumnCount = rowHeaderColumnCount;
                }
                if (columnFooterRowCount >= 0 && sheetView.ColumnFooter.RowCount != columnFooterRowCount)
                {
                    sheetView.ColumnFooter.RowCount = columnFooterRowCount;
                }
                if (text != null)
                {
                    cbObj.SetData(text);

                }



                if (columnInfo != null)
                {
                    cbObj.SetData(columnInfo);
                }

                if (rowInfo != null)
                {
                    cbObj.SetData(rowInfo);
                }

                if (sheetCornerStyle != null)
                {
                    cbObj.SetData(typeof(StyleInfo).FullName, sheetCornerStyle);
                }

                // Row and column outline groups are always sent, even when one or both were never
                // captured and are null.
                cbObj.SetData(new RangeGroupInfo[] {rowRangeGroupInfo,columnRangeGroupInfo});

                if (sortInfo != null)
                {
                    cbObj.SetData(typeof(EnhancedSortClipboardInfo).FullName, sortInfo);
                }

                // Charts brought in by the paste are removed before the cells are restored.
                if (this.spreadChartClipboardInfo != null)
                {
                    view.Owner.RemoveChartShapes(sheetView, spreadChartClipboardInfo);
                }

                // The restored range is selected again from its top-left, in the same way the
                // paste set it.
                if (sheetView.ActiveRowIndex != Math.Max(cellRange.Row, 0) ||
                    sheetView.ActiveColumnIndex != Math.Max(cellRange.Column, 0))
                {
                    sheetView.SetActiveCell(Math.Max(cellRange.Row, 0), Math.Max(cellRange.Column, 0));
                }

                if (view == null || (view.SelectionBlockFlags & SelectionBlockOptions.Cells) == SelectionBlockOptions.Cells)
                {
                    sheetView.SelectionModel.SetSelection(
                        cellRange.Row, cellRange.Column, cellRange.RowCount, cellRange.ColumnCount);
                }

                if (view != null && view.Sheets.Contains(sheetView) && view.GetSheetView() != sheetView)
                {
                    view.ActiveSheetIndex = view.Sheets.IndexOf(sheetView);
                }

                if (this.tableInfo != null)
                {
                    cbObj.SetData(typeof(TableViewClipboardInfo).FullName, tableInfo);
                }

                // With performAction true, as after a paste that failed on cell data, only the
                // layout state above is reset. The restore paste and the restores after it are
                // skipped.
                if (!performAction)
                {
                    bool invalidCellMembers;
                    // Pastes the saved before-state over the same range, with no origin cell and
                    // the same legacy command.
                    sheetView.PasteFromClipboard(pasteOption, cbObj, cellRange, -1, -1, true, legacyPasteCommand, null, out invalidCellMembers, true, false, ManipulationOptions.None);
                    cellInfo.ClipboardBehavior &= (ClipboardBehavior)Int32.MaxValue;

                    // The conditional formats, validation, table column names, dependent names and
                    // row heights are restored after the cell paste, so that the pasted snapshot
                    // does not overwrite them.
                    SheetView.RestoreConditionalAndValidation(rangeUndoState);
                    if (this.savedTableColumnNames != null)
                    {
                        foreach (var item in savedTableColumnNames)
                        {
                            TableView tableView = sheetView.GetTable(item.Key);
                            if (tableView != null)
                            {
                                tableView.RestoreColumnNames(item.Value);
                            }
                        }
                    }

                    DependencyNameHelper.RestoreNames(view.Owner, dependencyNames, null);

                    if (autoHeights != null)
                    {
                        WorksheetExtension.SetAutoHeights((sheetView.Worksheet), autoHeights, cellRange.Row);
                    }
                }

                // Layouts are rebuilt so that sizes and headers changed by the restore show
                // correctly.
                view.ResetAllLayouts(false);
                return true;
            }

            return false;
        }
   
        /// <summary>
        /// Retrieves a string representation of an undo action.
        /// </summary>
        /// <remarks>
        /// Together with UndoAction.Description, this method determines the description 
        /// for an undo/redo of this action type.
        /// Override this method for specific action types and return the appropriate string.
        /// </remarks>
        /// <returns>The Undo/Redo description for the action.</returns>
        public override string ToString()
        {
            // The undo and redo description is the localized "Paste" text.
            return Localizer.ResourceStrings.GetLocalizedText("Action.Description.Paste", null);
        }

        internal LegacyClipboardPasteCommand GetLegacyPasteCommand()
        {
            // Built once and reused, so SaveUndoState, PasteClipboard and UndoPaste all share the
            // same command and its saved state.
            if (legacyPasteCommand == null)
            {
                IDataObject tmp = Clipboard.GetDataObject();

                MemoryStream binaryStream = null;
                // Reads the live clipboard again; the presence of a binary stream sets
                // hasBinaryFormat, which then lets PasteClipboard pass this command.
                if (tmp.GetDataPresent(typeof(MemoryStream).FullName))
                {
                    this.hasBinaryFormat = true;
                    binaryStream = (MemoryStream)tmp.GetData(typeof(MemoryStream).FullName);
                }

                // Formatting pastes manipulate styles only, and other options manipulate styles
                // and data. A whole-row or whole-column target, with Row or Column at -1, adds
                // span handling, and chart handling is always added.
                ManipulationOptions options = pasteOption == ClipboardPasteOptions.Formatting ? ManipulationOptions.Styles : ManipulationOptions.StylesAndData;
                if (cellRange.Row == -1 || cellRange.Column == -1)
                {
                    options = options | SheetView.SpanManipulationOption;
                }
                options = options | SheetView.ChartManipulationOption;
                legacyPasteCommand = new LegacyClipboardPasteCommand(sheetView.Worksheet, cellRange.Row, cellRange.Column, cellRange.Row2, cellRange.Column2, options, binaryStream);
            }
            return legacyPasteCommand;
        }
    }
}
