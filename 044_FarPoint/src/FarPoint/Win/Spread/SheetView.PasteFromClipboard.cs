/*
 * Pastes clipboard data into this sheet, choosing among several routes: grid cell information
 * copied from a spreadsheet, column and row header information, tables, charts, or plain text. The
 * method resolves the paste options and the view's clipboard options, moves the active cell to the
 * paste origin, and then batches every workbook change between InitializeBatching and
 * TerminateBatching while the default data model defers its change events. For non-undo pastes it
 * first checks the target area with ShouldStopClipboardPasting, which can cancel the paste. It
 * then clears the target, pastes tables, header layout and cells (or a single-cell fill, or
 * tab-separated text), and restores the table column-name state in a finally block. Last come
 * charts, table renaming, filter reapplication and owner notification. The outer finally always
 * ends batching and restores the saved SuspendFireChanged value.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Windows.Forms;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.Chart;

namespace FarPoint.Win.Spread
{
    public partial class SheetView : Component, ISerializeSupport, ISerializeSettings, ISerializeStyles, ISerializeData,
        ISerializePresentation2, ISerializePresentation, ISerializable, IDeserializationCallback,
        System.ComponentModel.ISupportInitialize, IFilterSupport, ISerializeDrawing, ICloneable, IRangeGroupSupport,
        IDisposable, ISerializeSupport3, ISerializeStyles2, global::IImportState, ICustomTypeDescriptor
    {
        /// <summary>
        /// The row and column arguments give the paste origin, and -1 means take it from range.
        /// handleSpans, command, stream and manipulationOptions pass through to span clearing,
        /// ExecuteClipboardPaste and CommandExtension.ProcessStream. cancelled is true only when
        /// ShouldStopClipboardPasting refuses the target area. beginEdit asks for the worksheet's
        /// m_e/m_f pair around cell pasting. skipTables suppresses table clearing and the table
        /// column-name bookkeeping.
        /// </summary>
        internal void PasteFromClipboard(ClipboardPasteOptions pasteOptions, IDataObject data, FarPoint.Win.Spread.Model.CellRange range, int row, int column, bool handleSpans, GrapeCity.Spreadsheet.Commands.Command command, System.IO.MemoryStream stream, out bool cancelled, bool beginEdit = false, bool skipTables = false, GrapeCity.Spreadsheet.ManipulationOptions manipulationOptions = (GrapeCity.Spreadsheet.ManipulationOptions)0)
        {
            // Set first, so that every early return reports "not cancelled" unless one of the
            // ShouldStopClipboardPasting checks below refuses the area.
            cancelled = false;
            // Nothing is pasted while the first owner's active view shows a modeless form. When
            // there is no owner, this check is skipped.
            RalraNo ralraNo = GetFirstOwner();
            if (ralraNo != null && ralraNo.ActiveView.IsModelessFormShowing)
            {
                return;
            }
            // When the data model implements IGroupSupport, only shapes can be pasted: All is
            // narrowed to Shape and every other option returns at once. For example, Values
            // returns here with nothing changed.
            if (this.Models.Data is FarPoint.Win.Spread.Model.IGroupSupport)
            {
                if (pasteOptions == ClipboardPasteOptions.All)
                    pasteOptions = ClipboardPasteOptions.Shape;
                if (pasteOptions != ClipboardPasteOptions.Shape)
                    return;
            }
            // copyOptions mirrors pasteOptions for the five options that have a matching copy
            // option; Shape, AsLink and All all fall to All. It is read only at the end, to decide
            // whether the IME mode is refreshed.
            ClipboardCopyOptions copyOptions;
            switch (pasteOptions)
            {
                case ClipboardPasteOptions.AsString:
                    copyOptions = ClipboardCopyOptions.AsString;
                    break;

                case ClipboardPasteOptions.AsStringSkipHidden:
                    copyOptions = ClipboardCopyOptions.AsStringSkipHidden;
                    break;

                case ClipboardPasteOptions.Values:
                    copyOptions = ClipboardCopyOptions.Values;
                    break;

                case ClipboardPasteOptions.Formulas:
                    copyOptions = ClipboardCopyOptions.Formulas;
                    break;

                case ClipboardPasteOptions.Formatting:
                    copyOptions = ClipboardCopyOptions.Formatting;
                    break;

                default:
                    copyOptions = ClipboardCopyOptions.All;
                    break;
            }
            // pasteToFill and fillRange keep the original selection for the text route, so a
            // single pasted value can be repeated over it. textRowCount and textColumnCount are
            // filled in by PrepareClipboardText, and pasted records whether any route wrote
            // something, which decides the final owner notification.
            bool pasteToFill = false;
            FarPoint.Win.Spread.Model.CellRange fillRange = null;
            int textRowCount = 0;
            int textColumnCount = 1;
            bool pasted = false;
            string text = null;
            // Used as is when the sheet has no views. Otherwise it is replaced by the options of a
            // view that shows this sheet.
            ClipboardOptions clipboardOptions = ClipboardOptions.AllHeadersAndFilterBar;
            // Among the views that show this sheet, the first one supplies the options. If that
            // view's owner has focus, the search stops. If not, a later view of this sheet whose
            // owner has focus replaces them. When no view shows this sheet, the first owner's
            // options are used.
            if (spreadViews.Count > 0)
            {
                bool found = false;
                foreach (SpreadView spreadView in spreadViews)
                {
                    if (spreadView.GetSheetView() != this)
                        continue;
                    if (!found)
                    {
                        clipboardOptions = spreadView.ClipboardOptions;
                        found = true;
                        if (!spreadView.Owner.ContainsFocus)
                            continue;
                        break;
                    }
                    else
                    {
                        if (spreadView.Owner.ContainsFocus)
                        {
                            clipboardOptions = spreadView.ClipboardOptions;
                            break;
                        }
                        continue;
                    }
                }
                if (!found)
                {
                    clipboardOptions = this.GetFirstOwner().ClipboardOptions;
                }
            }
            // With no range, the paste targets just the active cell, as a 1x1 range.
            if (range == null)
            {
                range = new FarPoint.Win.Spread.Model.CellRange(activeRow, activeColumn, 1, 1);
            }
            // An explicit row or column wins. Otherwise the range start is used, and a -1 start
            // (whole columns or whole rows) becomes 0. For example, row = -1 with range.Row = -1
            // gives pasteRow 0.
            int pasteRow = (row == -1) ? ((range.Row == -1) ? 0 : range.Row) : row;
            int pasteColumn = (column == -1) ? ((range.Column == -1) ? 0 : range.Column) : column;
            // Much of the code below anchors on activeRow and activeColumn rather than on pasteRow
            // and pasteColumn, so the active cell must be moved to the origin before any of it
            // runs.
            if (activeRow != pasteRow || activeColumn != pasteColumn)
            {
                SetActiveCell(pasteRow, pasteColumn);
            }
            // Headers take part only when the range spans whole rows or whole columns and the
            // clipboard options allow it. Row headers need range.Column == -1; column headers and
            // the filter bar need range.Row == -1. Footers simply follow the column-header flag.
            bool pasteRowHeaders = range.Column == -1 && (clipboardOptions & ClipboardOptions.RowHeaders) == ClipboardOptions.RowHeaders;
            bool pasteColumnHeaders = range.Row == -1 && (clipboardOptions & ClipboardOptions.ColumnHeaders) == ClipboardOptions.ColumnHeaders;
            bool pasteColumnFooters = pasteColumnHeaders;
            bool pasteFilterBar = range.Row == -1 && (clipboardOptions & ClipboardOptions.FilterBar) == ClipboardOptions.FilterBar;
            // These two returns come before batching starts, so nothing needs undoing. They stop a
            // paste that would begin beyond the non-empty columns or rows when the matching
            // restriction is on.
            if (IsColumnDataRestricted && range.Column > NonEmptyColumnCount)
            {
                return;
            }
            if (RuntimeAllowFlag && range.Row > NonEmptyRowCount)
            {
                return;
            }
            // Batching starts here, and the outer finally ends it on every path that follows,
            // including the early returns inside the try.
            GrapeCity.Spreadsheet.IWorkbookSet workbookSet = worksheet.p_g;
            workbookSet.InitializeBatching();
            bool suspendFireChanged = false;
            // For the default data model, the current SuspendFireChanged value is saved so the
            // outer finally can put it back, and deferFire is switched on while the paste runs.
            FarPoint.Win.Spread.Model.DefaultSheetDataModel defaultSheetDataModel = dataModel as FarPoint.Win.Spread.Model.DefaultSheetDataModel;
            if (defaultSheetDataModel != null)
            {
                suspendFireChanged = defaultSheetDataModel.SuspendFireChanged;
                defaultSheetDataModel.deferFire = true;
            }
            try
            {
                // With no data object, only the filter reapplication and notification steps after
                // this block run.
                if (data != null)
                {
                    CellInfoRange clipInfo = null;
                    // Any failure while reading the CellInfoRange format leaves clipInfo null. The
                    // validation and pre-clear steps are then skipped, and the later routes decide
                    // what to paste.
                    try
                    {
                        if (data.GetDataPresent(typeof(CellInfoRange)))
                        {
                            clipInfo = (CellInfoRange)data.GetData(typeof(CellInfoRange));
                        }
                    }
                    catch (Exception)
                    {
                        clipInfo = null;
                    }
                    // Without cell info the behavior is Unknown, so isUndo is false. An Undo flag
                    // in the clipboard behavior marks a paste that replays an earlier state; such
                    // a paste skips validation, lock checks and several renaming steps below.
                    ClipboardBehavior clipboardBehavior = (clipInfo == null) ? ClipboardBehavior.Unknown : clipInfo.ClipboardBehavior;
                    bool isUndo = (clipboardBehavior & ClipboardBehavior.Undo) == ClipboardBehavior.Undo;
                    // processStyleChanges needs an owner whose LegacyBehaviors lack the Style
                    // flag, and an All or Formatting paste. processStyle also needs cell info
                    // written in A1 reference style; it selects the command-based cell paste
                    // below.
                    bool processStyleChanges = ralraNo != null && (ralraNo.LegacyBehaviors & LegacyBehaviors.Style) == LegacyBehaviors.None && (pasteOptions == ClipboardPasteOptions.All || pasteOptions == ClipboardPasteOptions.Formatting);
                    bool processStyle = processStyleChanges && clipInfo != null && clipInfo.ReferenceStyle == FarPoint.Win.Spread.Model.ReferenceStyle.A1;
                    Dictionary<string, FarPoint.Win.Spread.Model.ITableRange> tableOriginalNames = null;
                    // Validation runs only for fresh pastes of grid cell info.
                    if (!isUndo && clipInfo != null)
                    {
                        // lastRow and lastColumn start as the clip's own footprint from the active
                        // cell and grow to cover any merged span. For example, with the active
                        // cell at (2,3), a 2x2 clip and a cell at offset (1,1) with RowSpan 3,
                        // spanLastRow = 2+1+3-1 = 5, so lastRow becomes 5 instead of 3.
                        int lastRow = activeRow + clipInfo.RowCount - 1;
                        int lastColumn = activeColumn + clipInfo.ColumnCount - 1;
                        List<GrapeCity.Spreadsheet.Reference> spanAreas = new List<GrapeCity.Spreadsheet.Reference>();
                        int infoRowCount = clipInfo.RowCount;
                        int infoColumnCount = clipInfo.ColumnCount;
                        // A single-cell clip is not scanned for spans, so spanAreas stays empty
                        // and the footprint stays one cell.
                        if (infoRowCount != 1 || infoColumnCount != 1)
                        {
                            for (int r = 0; r < infoRowCount; r++)
                            {
                                for (int col = 0; col < infoColumnCount; col++)
                                {
                                    CellInfo cellInfo = clipInfo[r, col];
                                    if (cellInfo == null)
                                        continue;
                                    // Only cells that really span more than one row or column are
                                    // recorded, each as an absolute area at its pasted position.
                                    if (cellInfo.RowSpan == 1 && cellInfo.ColumnSpan == 1)
                                        continue;
                                    int spanLastRow = activeRow + r + cellInfo.RowSpan - 1;
                                    int spanLastColumn = activeColumn + col + cellInfo.ColumnSpan - 1;
                                    spanAreas.Add(new GrapeCity.Spreadsheet.Reference(activeRow + r, activeColumn + col, spanLastRow, spanLastColumn));
                                    lastRow = Math.Max(spanLastRow, lastRow);
                                    lastColumn = Math.Max(spanLastColumn, lastColumn);
                                }
                            }
                        }
                        // Formula references and table checks matter only when formulas are
                        // pasted, that is for All or Formulas.
                        if (pasteOptions == ClipboardPasteOptions.All || pasteOptions == ClipboardPasteOptions.Formulas)
                        {
                            Dictionary<GrapeCity.CalcEngine.RangeReference, string> rangeReferences = clipInfo.rangeReferences;
                            Type stopType;
                            string stopFunction;
                            GrapeCity.CalcEngine.RangeReference[] references = null;
                            string[] referenceTexts = null;
                            GrapeCity.Spreadsheet.Worksheet headerSheet;
                            if (rangeReferences != null && rangeReferences.Count > 0)
                            {
                                // Every copied reference is later clipped to this area, the whole
                                // pasted footprint including spans.
                                GrapeCity.CalcEngine.RangeReference pasteArea = new GrapeCity.CalcEngine.RangeReference(activeRow, activeColumn, lastRow, lastColumn);
                                int index = 0;
                                int count = rangeReferences.Count;
                                referenceTexts = new string[count];
                                references = new GrapeCity.CalcEngine.RangeReference[count];
                                // The offset moves references from the copy anchor to the paste
                                // origin; an anchor of -1 counts as 0. For example, anchor row 4
                                // and row 10 shift references down 6 rows. The shift is applied
                                // only when both row and column were given explicitly.
                                int rowOffset = row - ((clipInfo.AnchorRow == -1) ? 0 : clipInfo.AnchorRow);
                                int columnOffset = column - ((clipInfo.AnchorColumn == -1) ? 0 : clipInfo.AnchorColumn);
                                foreach (GrapeCity.CalcEngine.RangeReference key in rangeReferences.Keys)
                                {
                                    GrapeCity.CalcEngine.RangeReference reference = key;
                                    if (row != -1 && column != -1)
                                    {
                                        reference.Offset(rowOffset, columnOffset);
                                    }
                                    // referenceTexts and references are parallel arrays that share
                                    // one index, so the text at position i belongs to the clipped
                                    // reference at position i.
                                    referenceTexts[index] = rangeReferences[key];
                                    references[index++] = reference.IntersectWith(ref pasteArea);
                                }
                            }
                            List<GrapeCity.Spreadsheet.Table> list = null;
                            // For an All paste with tables on the clipboard, the tables are built
                            // against this worksheet only so the stop check can see them. The real
                            // table paste happens later in PasteTables.
                            if (pasteOptions == ClipboardPasteOptions.All && data.GetDataPresent(typeof(TableViewClipboardInfo).FullName))
                            {
                                list = new List<GrapeCity.Spreadsheet.Table>();
                                TableViewClipboardInfo tableViewClipboardInfo = (TableViewClipboardInfo)data.GetData(typeof(TableViewClipboardInfo).FullName);
                                foreach (TableView tableView in tableViewClipboardInfo.tables)
                                {
                                    list.Add(tableView.CreateTable(worksheet));
                                }
                            }
                            // The end coordinates are clamped to the worksheet's last row and
                            // column. A refusal sets cancelled and returns; the outer finally
                            // still ends batching.
                            if (GrapeCity.Spreadsheet.Win.WorksheetExtension.ShouldStopClipboardPasting(worksheet, activeRow, activeColumn, Math.Min(lastRow, ((GrapeCity.Spreadsheet.WorksheetBase)worksheet).RowCount - 1), Math.Min(lastColumn, ((GrapeCity.Spreadsheet.WorksheetBase)worksheet).ColumnCount - 1), list, references, referenceTexts, spanAreas, worksheet, out stopType, out stopFunction))
                            {
                                cancelled = true;
                                return;
                            }
                            // The header and footer sheets are checked over their full height,
                            // across the pasted columns, so a column paste cannot break something
                            // in those bands either.
                            if (pasteColumnHeaders)
                            {
                                headerSheet = worksheet.p_b as GrapeCity.Spreadsheet.Worksheet;
                                if (GrapeCity.Spreadsheet.Win.WorksheetExtension.ShouldStopClipboardPasting(headerSheet, 0, activeColumn, ((GrapeCity.Spreadsheet.WorksheetBase)headerSheet).RowCount - 1, lastColumn, null, null, null, null, headerSheet, out stopType, out stopFunction))
                                {
                                    cancelled = true;
                                    return;
                                }
                            }
                            if (pasteColumnFooters)
                            {
                                headerSheet = worksheet.p_c as GrapeCity.Spreadsheet.Worksheet;
                                if (GrapeCity.Spreadsheet.Win.WorksheetExtension.ShouldStopClipboardPasting(headerSheet, 0, activeColumn, ((GrapeCity.Spreadsheet.WorksheetBase)headerSheet).RowCount - 1, lastColumn, null, null, null, null, headerSheet, out stopType, out stopFunction))
                                {
                                    cancelled = true;
                                    return;
                                }
                            }
                            // The row header sheet is checked over its full width, down the pasted
                            // rows.
                            if (pasteRowHeaders)
                            {
                                headerSheet = worksheet.p_d as GrapeCity.Spreadsheet.Worksheet;
                                if (GrapeCity.Spreadsheet.Win.WorksheetExtension.ShouldStopClipboardPasting(headerSheet, activeRow, 0, lastRow, ((GrapeCity.Spreadsheet.WorksheetBase)headerSheet).ColumnCount - 1, null, null, null, null, headerSheet, out stopType, out stopFunction))
                                {
                                    cancelled = true;
                                    return;
                                }
                            }
                        }
                    }
                    // Before an All paste of cell info, the target is cleared: tables unless
                    // skipTables, then array formulas, then the cells. The area is clipped to the
                    // sheet. For example, with 100 rows, clearRow 98 and a 5-row clip,
                    // clearRowCount is min(2, 5) = 2.
                    if (pasteOptions == ClipboardPasteOptions.All && clipInfo != null)
                    {
                        int clearRow = range.Row == -1 ? 0 : range.Row;
                        int clearColumn = range.Column == -1 ? 0 : range.Column;
                        int clearRowCount = Math.Min(this.RowCount - clearRow, clipInfo.RowCount);
                        int clearColumnCount = Math.Min(this.ColumnCount - clearColumn, clipInfo.ColumnCount);
                        if (clearRowCount > 0 && clearColumnCount > 0)
                        {
                            if (!skipTables)
                            {
                                TableViewManager.ClearTableFromRange(clearRow, clearColumn, clearRowCount, clearColumnCount);
                            }
                            worksheet.ClearAllArrayFormulaInRange(clearRow, clearColumn, clearRowCount, clearColumnCount, false, false);
                            ((GrapeCity.Spreadsheet.Worksheet)worksheet).Cells[clearRow, clearColumn, clearRow + clearRowCount - 1, clearColumn + clearColumnCount - 1].Clear(RowManipulationOption);
                        }
                    }
                    // When the first view's owner returns true from m_gk for this clipboard
                    // behavior and no header redraw is pending, batching ends and the method
                    // returns. The outer finally then runs as well.
                    if (spreadViews.Count > 0 && ((SpreadView)spreadViews[0]).Owner != null && !isHeaderRedraw && ((SpreadView)spreadViews[0]).Owner.m_gk(clipboardBehavior))
                    {
                        workbookSet.TerminateBatching();
                        return;
                    }
                    // Both redraw flags are reset once the m_gk check has passed. isFooterRedraw
                    // is set again only after the owner is notified of a paste.
                    isHeaderRedraw = false;
                    isFooterRedraw = false;
                    Dictionary<FarPoint.Win.Spread.Model.ITableRange, FarPoint.Win.Spread.Model.ITableRange> tableKeyMap = null;
                    List<TableView> pastedTables = null;
                    // Tables are pasted at the range origin, with -1 read as 0. PasteTables fills
                    // tableKeyMap and pastedTables, which are used after the charts step to swap
                    // table names and show all filtered data.
                    if (pasteOptions == ClipboardPasteOptions.All && data.GetDataPresent(typeof(TableViewClipboardInfo).FullName))
                    {
                        TableViewClipboardInfo tableViewClipboardInfo = (TableViewClipboardInfo)data.GetData(typeof(TableViewClipboardInfo).FullName);
                        int tableRow = range.Row;
                        int tableColumn = range.Column;
                        tableRow = ((tableRow == -1) ? 0 : tableRow);
                        tableColumn = ((tableColumn == -1) ? 0 : tableColumn);
                        PasteTables(tableViewClipboardInfo, ref tableOriginalNames, tableRow, tableColumn, isUndo, out tableKeyMap, handleSpans, out pastedTables);
                    }
                    // sheetRange is the target limited to the sheet's cells. A -1 row or column
                    // count yields a range the intersection resolves. It is null when the target
                    // lies outside the sheet, and then no table bookkeeping is done.
                    FarPoint.Win.Spread.Model.CellRange sheetRange = (new FarPoint.Win.Spread.Model.CellRange(range.Row, range.Column, range.RowCount, range.ColumnCount)).IntersectWith(new FarPoint.Win.Spread.Model.CellRange(0, 0, RowCount, ColumnCount));
                    // Tables are looked up only when skipTables is off, sheetRange exists and
                    // tableRanges3.p_b is positive.
                    List<FarPoint.Win.Spread.Model.ITableRange> tablesInRange = (skipTables || sheetRange == null) ? null : ((tableRanges3.p_b > 0) ? TableViewManager.Find(sheetRange.Row, sheetRange.Column, sheetRange.RowCount, sheetRange.ColumnCount) : null);
                    // restoringVariableRangeTables and listIgnoreCheckColumnName are parallel
                    // lists filled in the same order. The finally below walks them together to
                    // restore each table's IgnoreCheckColumnName.
                    List<TableView> restoringVariableRangeTables = new List<TableView>();
                    Dictionary<string, bool[]> isDefaultColumnNameDictionary = new Dictionary<string, bool[]>();
                    List<bool> listIgnoreCheckColumnName = new List<bool>();
                    try
                    {
                        if (tablesInRange != null)
                        {
                            foreach (TableView item in tablesInRange)
                            {
                                // Only tables whose header row lies inside the pasted rows are
                                // touched. Their column-name checking is switched off while cells
                                // are overwritten, because the pasted values may change the header
                                // names.
                                if (sheetRange.Row <= item.HeaderRowIndex && item.HeaderRowIndex < sheetRange.Row + sheetRange.RowCount)
                                {
                                    listIgnoreCheckColumnName.Add(item.IgnoreCheckColumnName);
                                    item.IgnoreCheckColumnName = true;
                                    restoringVariableRangeTables.Add(item);
                                    if (range.Contains(item.DataRange) || isUndo)
                                    {
                                        TableViewColumnCollection tableColumns = item.TableColumns;
                                        bool[] defaultNames = new bool[tableColumns.Count];
                                        for (int index = 0; index < tableColumns.Count; index++)
                                        {
                                            defaultNames[index] = item.GetColumn(index).IsDefaultName();
                                        }
                                        isDefaultColumnNameDictionary.Add(item.Name, defaultNames);
                                    }
                                }
                            }
                        }
                        CellInfoRange cellInfoRange = null;
                        try
                        {
                            // Preview row settings are taken only for a whole-sheet paste, where
                            // all four range values are -1, and only for All or Formatting.
                            if (range.Row == -1 && range.Column == -1 && range.RowCount == -1 && range.ColumnCount == -1 && data.GetDataPresent(typeof(PreviewRowInfo)))
                            {
                                if (pasteOptions == ClipboardPasteOptions.All || pasteOptions == ClipboardPasteOptions.Formatting)
                                {
                                    this.PreviewRowInfo = (PreviewRowInfo)data.GetData(typeof(PreviewRowInfo));
                                }
                            }
                            // The sheet corner style is pasted only when both header flags are
                            // set. pasted becomes true even when the stored style is null.
                            if (pasteRowHeaders & pasteColumnHeaders && data.GetDataPresent(typeof(StyleInfo).FullName))
                            {
                                if (pasteOptions == ClipboardPasteOptions.All || pasteOptions == ClipboardPasteOptions.Formatting)
                                {
                                    StyleInfo styleInfo = (StyleInfo)data.GetData(typeof(StyleInfo).FullName);
                                    if (styleInfo != null)
                                    {
                                        this.SheetCornerStyle = styleInfo;
                                    }
                                    pasted = true;
                                }
                            }
                            // Column header information carries per-column layout, sort and filter
                            // settings, plus optional enhanced sort info, which is read with it.
                            if (pasteColumnHeaders && data.GetDataPresent(typeof(ColumnClipInfoRange)))
                            {
                                if (pasteOptions == ClipboardPasteOptions.All || pasteOptions == ClipboardPasteOptions.Formatting)
                                {
                                    ColumnClipInfoRange columnClipInfoRange = (ColumnClipInfoRange)data.GetData(typeof(ColumnClipInfoRange));
                                    global::EnhancedSortClipboardInfo sortClipInfo = (global::EnhancedSortClipboardInfo)data.GetData(typeof(global::EnhancedSortClipboardInfo));
                                    FarPoint.Win.Spread.Model.CellRange autoFilterSortRange = null;
                                    bool hasAutoFilterSort = HasAutoFilterSort();
                                    if (hasAutoFilterSort)
                                    {
                                        autoFilterSortRange = new FarPoint.Win.Spread.Model.CellRange(((GrapeCity.Spreadsheet.Worksheet)worksheet).AutoFilter.Sort.Range);
                                    }
                                    // skipSortSettings decides whether sort and filter settings
                                    // are copied. It is evaluated only for non-undo pastes; an
                                    // undo always restores them.
                                    FarPoint.Win.Spread.Model.CellRange sortRange = (sortClipInfo != null) ? sortClipInfo.SortInfo.p_a : null;
                                    bool skipSortSettings = false;
                                    if ((clipboardBehavior & ClipboardBehavior.Undo) != ClipboardBehavior.Undo)
                                    {
                                        if (sortRange != null && !skipSortSettings)
                                        {
                                            // Skips the sort settings when the copied sort range,
                                            // shifted to the paste column, would run past the last
                                            // column. For example, range.Column 8, a sort range
                                            // starting at column 2 with 3 columns, copied from
                                            // column 1: 8+3+2-1 = 12, which exceeds ColumnCount
                                            // 10, so sorting is skipped.
                                            int sortColumnCount = sortClipInfo.SortInfo.p_a.ColumnCount;
                                            if (range.Column + sortColumnCount + sortClipInfo.SortInfo.p_a.Column - sortClipInfo.CopyCellRange.Column > this.ColumnCount)
                                            {
                                                skipSortSettings = true;
                                            }
                                        }
                                        // Also skips them when the sheet has an auto-filter sort
                                        // whose range is not fully inside the pasted range, so the
                                        // existing sort is kept.
                                        if (hasAutoFilterSort && !skipSortSettings && !range.Contains(autoFilterSortRange))
                                        {
                                            skipSortSettings = true;
                                        }
                                    }
                                    if (columnClipInfoRange != null)
                                    {
                                        // A wait cursor is shown during the column update. The
                                        // previous cursor is restored afterwards, and also inside
                                        // the ArgumentOutOfRangeException catch.
                                        Cursor currentCursor = Cursor.Current;
                                        if (currentCursor != Cursors.WaitCursor)
                                        {
                                            Cursor.Current = Cursors.WaitCursor;
                                        }
                                        try
                                        {
                                            RangeGroupInfo rangeGroupInfo = null;
                                            // Column grouping is pasted only when the paste starts
                                            // in row 0. Element 1 of the stored RangeGroupInfo
                                            // array is used for columns; element 0 is used for
                                            // rows further down. Groups with children are first
                                            // expanded over their length.
                                            if (activeRow == 0 && data.GetDataPresent(typeof(RangeGroupInfo[])))
                                            {
                                                rangeGroupInfo = ((RangeGroupInfo[])data.GetData(typeof(RangeGroupInfo[])))[1];
                                                if (rangeGroupInfo != null && rangeGroupInfo.HasChildren())
                                                {
                                                    RangeGroupModel.Expands(activeColumn, rangeGroupInfo.Length, false, true);
                                                }
                                            }
                                            // A group with children is pasted as is. Otherwise,
                                            // when the range has a column count, a flat group over
                                            // those columns is pasted; WorkSheetRangeGroupModel
                                            // gets the undo flag through PasteGroupInternal. With
                                            // neither, the column outline is cleared over the same
                                            // span.
                                            if (activeRow == 0 && rangeGroupInfo != null && rangeGroupInfo.HasChildren())
                                            {
                                                RangeGroupModel.PasteGroup(rangeGroupInfo, activeColumn, false);
                                            }
                                            else if (range.ColumnCount != -1)
                                            {
                                                if (RangeGroupModel is WorkSheetRangeGroupModel)
                                                {
                                                    ((WorkSheetRangeGroupModel)RangeGroupModel).PasteGroupInternal(new RangeGroupInfo(activeColumn, activeColumn + range.ColumnCount - 1, null), activeColumn, false, isUndo);
                                                }
                                                else
                                                {
                                                    RangeGroupModel.PasteGroup(new RangeGroupInfo(activeColumn, activeColumn + range.ColumnCount - 1, null), activeColumn, false);
                                                }
                                            }
                                            else if (rangeGroupInfo == null)
                                            {
                                                ((GrapeCity.Spreadsheet.LayoutManager)worksheet.p_i).ColumnOutline.Clear(activeColumn, activeColumn + range.ColumnCount - 1);
                                            }
                                            // Applies each clipped column's settings, indexed by
                                            // its distance from activeColumn, stopping at the
                                            // shorter of the clip and the sheet. For example,
                                            // activeColumn 8, a 5-column clip and ColumnCount 10
                                            // touch only columns 8 and 9.
                                            for (int viewColumn = activeColumn; viewColumn < activeColumn + Math.Min(columnClipInfoRange.ColumnCount, ColumnCount) && viewColumn < ColumnCount; viewColumn++)
                                            {
                                                Columns[viewColumn].DataField = columnClipInfoRange[viewColumn - activeColumn].DataField;
                                                SetColumnWidth(viewColumn, (int)columnClipInfoRange[viewColumn - activeColumn].Width);
                                                SetColumnVisible(viewColumn, columnClipInfoRange[viewColumn - activeColumn].Visible);
                                                SetColumnSizeable(viewColumn, columnClipInfoRange[viewColumn - activeColumn].Resizable);
                                                SetColumnPageBreak(viewColumn, columnClipInfoRange[viewColumn - activeColumn].PageBreak);
                                                SetColumnMerge(viewColumn, columnClipInfoRange[viewColumn - activeColumn].MergePolicy);
                                                if (!skipSortSettings)
                                                {
                                                    SetColumnSortIndicator(viewColumn, columnClipInfoRange[viewColumn - activeColumn].SortIndicator);
                                                    SetColumnAutoSortAllowed(viewColumn, columnClipInfoRange[viewColumn - activeColumn].AllowAutoSort, true);
                                                    SetColumnShowSortIndicator(viewColumn, columnClipInfoRange[viewColumn - activeColumn].ShowSortIndicator);
                                                    SetColumnFilterAllowed(viewColumn, columnClipInfoRange[viewColumn - activeColumn].AllowAutoFilter, true);
                                                    // An existing filter definition for the column is
                                                    // dropped and added again with the clipboard's list
                                                    // behavior. DefaultRowFilter is dropped through m_z
                                                    // and other filters through RemoveColumn.
                                                    if (rowFilter != null)
                                                    {
                                                        FilterColumnDefinition filterColumnDefinition = rowFilter.GetFilterColumnDefinition(viewColumn);
                                                        if (filterColumnDefinition != null)
                                                        {
                                                            if (rowFilter is DefaultRowFilter)
                                                            {
                                                                ((DefaultRowFilter)rowFilter).m_z(filterColumnDefinition.ColumnIndex, true);
                                                            }
                                                            else
                                                            {
                                                                rowFilter.RemoveColumn(filterColumnDefinition.ColumnIndex);
                                                            }
                                                            rowFilter.AddColumn(filterColumnDefinition.ColumnIndex, columnClipInfoRange[viewColumn - activeColumn].ListBehavior);
                                                        }
                                                    }
                                                }
                                                // Collapsed state from the clipboard is applied to
                                                // the column's range group.
                                                if (columnClipInfoRange[viewColumn - activeColumn].Collapsed)
                                                {
                                                    RangeGroupModel.Expands(viewColumn, false, false);
                                                }
                                                if (!skipSortSettings)
                                                {
                                                    SetColumnAutoFilterIndex(viewColumn, columnClipInfoRange[viewColumn - activeColumn].AutoFilterIndex);
                                                    SetColumnAutoSortIndex(viewColumn, columnClipInfoRange[viewColumn - activeColumn].AutoSortIndex);
                                                }
                                            }
                                            if (!skipSortSettings)
                                            {
                                                // With the enhanced context-menu auto filter, the
                                                // copied sort keys are moved by the distance between
                                                // the copy and paste columns. For example, copied
                                                // from column 2 and pasted at column 5, a key on
                                                // column 4 becomes column 7.
                                                if (sortClipInfo != null && AutoSortEnhancedContextMenu && this.AutoFilterMode == FarPoint.Win.Spread.AutoFilterMode.EnhancedContextMenu)
                                                {
                                                    int indexOffset = range.Column - sortClipInfo.CopyCellRange.Column;
                                                    ComplexSortInfo[] sortInfos = new ComplexSortInfo[sortClipInfo.SortInfo.p_b.Length];
                                                    for (int index = 0; index < sortClipInfo.SortInfo.p_b.Length; index++)
                                                    {
                                                        sortInfos[index] = new ComplexSortInfo(sortClipInfo.SortInfo.p_b[index]);
                                                        sortInfos[index].Index += indexOffset;
                                                    }
                                                    SetSortInfos(sortInfos);
                                                }
                                                else if (range.Row == -1 && HasAutoFilterSort())
                                                {
                                                    FarPoint.Win.Spread.Model.CellRange currentSortRange = new FarPoint.Win.Spread.Model.CellRange(((GrapeCity.Spreadsheet.Worksheet)worksheet).AutoFilter.Sort.Range);
                                                    if (range.Contains(currentSortRange))
                                                    {
                                                        EnhancedSortInfo = null;
                                                    }
                                                }
                                            }
                                        }
                                        catch (ArgumentOutOfRangeException)
                                        {
                                            Cursor.Current = currentCursor;
                                        }
                                        // Reached both normally and after the
                                        // ArgumentOutOfRangeException catch. A partly applied
                                        // column update still counts as pasted.
                                        Cursor.Current = currentCursor;
                                        pasted = true;
                                    }
                                }
                            }
                            // The row header route mirrors the column route: it pastes row layout,
                            // grouping and error text for whole-row pastes with All or Formatting.
                            if (pasteRowHeaders && data.GetDataPresent(typeof(RowClipInfoRange)))
                            {
                                if (pasteOptions == ClipboardPasteOptions.All || pasteOptions == ClipboardPasteOptions.Formatting)
                                {
                                    RowClipInfoRange rowClipInfoRange = (RowClipInfoRange)data.GetData(typeof(RowClipInfoRange));
                                    if (rowClipInfoRange != null)
                                    {
                                        Cursor currentCursor2 = Cursor.Current;
                                        if (currentCursor2 != Cursors.WaitCursor)
                                        {
                                            Cursor.Current = Cursors.WaitCursor;
                                        }
                                        try
                                        {
                                            RangeGroupInfo rangeGroupInfo2 = null;
                                            // Row grouping uses element 0 of the stored array, and
                                            // only when the paste starts in column 0.
                                            if (activeColumn == 0 && data.GetDataPresent(typeof(RangeGroupInfo[])))
                                            {
                                                rangeGroupInfo2 = ((RangeGroupInfo[])data.GetData(typeof(RangeGroupInfo[])))[0];
                                                if (rangeGroupInfo2 != null && rangeGroupInfo2.HasChildren())
                                                {
                                                    RangeGroupModel.Expands(activeRow, rangeGroupInfo2.Length, true, true);
                                                }
                                            }
                                            // Only a group with children triggers a group paste
                                            // here. In column 0 it is pasted directly; otherwise a
                                            // flat group over range.RowCount rows is pasted. With
                                            // no group info at all, the row outline is cleared
                                            // over the pasted rows.
                                            if (rangeGroupInfo2 != null && rangeGroupInfo2.HasChildren())
                                            {
                                                if (activeColumn == 0)
                                                {
                                                    RangeGroupModel.PasteGroup(rangeGroupInfo2, activeRow, true);
                                                }
                                                else if (range.RowCount != -1)
                                                {
                                                    if (RangeGroupModel is WorkSheetRangeGroupModel)
                                                    {
                                                        ((WorkSheetRangeGroupModel)RangeGroupModel).PasteGroupInternal(new RangeGroupInfo(activeRow, activeRow + range.RowCount - 1, null), activeRow, true, isUndo);
                                                    }
                                                    else
                                                    {
                                                        RangeGroupModel.PasteGroup(new RangeGroupInfo(activeRow, activeRow + range.RowCount - 1, null), activeRow, true);
                                                    }
                                                }
                                            }
                                            else if (rangeGroupInfo2 == null)
                                            {
                                                ((GrapeCity.Spreadsheet.LayoutManager)worksheet.p_i).RowOutline.Clear(activeRow, activeRow + range.RowCount - 1);
                                            }
                                            // When automatic row height is in effect, that is when
                                            // the owner lacks the legacy AutoRowHeight flag, rows
                                            // without a custom height get their height only in the
                                            // view, so auto-fit can still change it. Other rows
                                            // get a fixed height.
                                            bool autoRowHeight = ralraNo != null && (ralraNo.LegacyBehaviors & LegacyBehaviors.AutoRowHeight) == LegacyBehaviors.None;
                                            // The loop stops at the end of the clip or of the
                                            // sheet, whichever comes first. Clip rows are indexed
                                            // by their distance from activeRow.
                                            for (int viewRow = activeRow; viewRow < Math.Min(activeRow + rowClipInfoRange.RowCount, this.RowCount); viewRow++)
                                            {
                                                RowClipInfo rowClipInfo = rowClipInfoRange[viewRow - activeRow];
                                                if (!autoRowHeight || rowClipInfo.HasCustomHeight)
                                                {
                                                    SetRowHeight(viewRow, (int)rowClipInfo.Height);
                                                }
                                                else
                                                {
                                                    SetRowHeightInView(viewRow, (int)rowClipInfo.Height);
                                                }
                                                SetRowVisible(viewRow, rowClipInfo.Visible);
                                                SetRowSizeable(viewRow, rowClipInfo.Resizable);
                                                SetRowPageBreak(viewRow, rowClipInfo.PageBreak);
                                                SetRowMerge(viewRow, rowClipInfo.MergePolicy);
                                                SetRowErrorText(viewRow, rowClipInfo.ErrorText);
                                                if (rowClipInfo.Collapsed)
                                                {
                                                    RangeGroupModel.Expands(viewRow, true, false);
                                                }
                                            }
                                        }
                                        catch (ArgumentOutOfRangeException)
                                        {
                                            Cursor.Current = currentCursor2;
                                        }
                                        Cursor.Current = currentCursor2;
                                        pasted = true;
                                    }
                                }
                            }
                            // The cell info is read again for the cell route. A clipboard object
                            // of the wrong type leaves it null instead of failing the paste.
                            if (data.GetDataPresent(typeof(CellInfoRange)))
                            {
                                cellInfoRange = (CellInfoRange)data.GetData(typeof(CellInfoRange));
                            }
                        }
                        catch (InvalidCastException)
                        {
                            cellInfoRange = null;
                        }
                        bool cellInfoHandled = false;
                        // Cell info is used for these five options, AsLink included.
                        // cellInfoHandled is set even when the read returns null, which keeps the
                        // text route from running.
                        if (cellInfoRange != null && (pasteOptions == ClipboardPasteOptions.All || pasteOptions == ClipboardPasteOptions.Values || pasteOptions == ClipboardPasteOptions.Formatting || pasteOptions == ClipboardPasteOptions.Formulas || pasteOptions == ClipboardPasteOptions.AsLink))
                        {
                            cellInfoHandled = true;
                            CellInfoRange pasteInfo = (CellInfoRange)data.GetData(typeof(CellInfoRange));
                            if (pasteInfo != null)
                            {
                                Cursor currentCursor3 = Cursor.Current;
                                if (currentCursor3 != Cursors.WaitCursor)
                                {
                                    Cursor.Current = Cursors.WaitCursor;
                                }
                                // Fill route: a fresh paste of a single clipped cell into a
                                // multi-cell selection, when the first view has
                                // ClipboardPasteToFill, repeats that cell over the whole first
                                // selection. Selection bounds of -1 become the full sheet.
                                if (SelectionCount >= 1)
                                {
                                    FarPoint.Win.Spread.Model.CellRange selection = GetSelection(0);
                                    int selectionRow = (selection.Row == -1) ? 0 : selection.Row;
                                    int selectionColumn = (selection.Column == -1) ? 0 : selection.Column;
                                    int selectionRowCount = (selection.RowCount == -1) ? RowCount : selection.RowCount;
                                    int selectionColumnCount = (selection.ColumnCount == -1) ? ColumnCount : selection.ColumnCount;
                                    if (!isUndo && spreadViews.Count > 0 && ((SpreadView)spreadViews[0]).ClipboardPasteToFill && pasteInfo.ColumnCount == 1 && pasteInfo.RowCount == 1 && selection != null && (selectionColumnCount > 1 || selectionRowCount > 1))
                                    {
                                        // The m_e call is paired with the m_f call after the fill
                                        // loop.
                                        if (beginEdit | isUndo)
                                        {
                                            worksheet.m_e();
                                        }
                                        // The caller's manipulation options are used as given
                                        // unless they are zero. In that case a preset is picked by
                                        // paste option: one for Formatting, one for All, and for
                                        // the rest a value combined with RowManipulationOption.
                                        GrapeCity.Spreadsheet.ManipulationOptions fillOptions = manipulationOptions;
                                        if (fillOptions == (GrapeCity.Spreadsheet.ManipulationOptions)0)
                                        {
                                            switch (pasteOptions)
                                            {
                                                case ClipboardPasteOptions.Formatting:
                                                    fillOptions = (GrapeCity.Spreadsheet.ManipulationOptions)240;
                                                    break;
                                                case ClipboardPasteOptions.All:
                                                    fillOptions = (GrapeCity.Spreadsheet.ManipulationOptions)2047;
                                                    break;
                                                default:
                                                    fillOptions = (GrapeCity.Spreadsheet.ManipulationOptions)(48 | (int)RowManipulationOption);
                                                    break;
                                            }
                                        }
                                        // Before filling, spans are cleared over the selection
                                        // rounded up to a whole number of the first cell's spans.
                                        // For example, a 5-column selection with ColumnSpan 2
                                        // clears (2+1)*2 = 6 columns.
                                        if (handleSpans)
                                        {
                                            if (pasteOptions == ClipboardPasteOptions.All || pasteOptions == ClipboardPasteOptions.Formatting)
                                            {
                                                CellInfo firstCell = cellInfoRange[0, 0];
                                                int rowSpan = firstCell.RowSpan;
                                                int columnSpan = firstCell.ColumnSpan;
                                                int spanColumnCount = (selectionColumnCount / columnSpan + ((selectionColumnCount % columnSpan > 0) ? 1 : 0)) * columnSpan;
                                                int spanRowCount = (selectionRowCount / rowSpan + ((selectionRowCount % rowSpan > 0) ? 1 : 0)) * rowSpan;
                                                ClearSpanRanges(cellInfoRange, selectionRow, selectionColumn, spanRowCount, spanColumnCount, false, false, false, false);
                                            }
                                        }
                                        // The sheet returned by ProcessStream is passed back on
                                        // every call so one sheet is reused for the whole fill,
                                        // and it is closed once after the loop.
                                        GrapeCity.Spreadsheet.Worksheet streamSheet = null;
                                        for (int r = selectionRow; r < selectionRow + selectionRowCount; r++)
                                        {
                                            for (int col = selectionColumn; col < selectionColumn + selectionColumnCount; col++)
                                            {
                                                // On the command route, protected locked cells are
                                                // skipped unless this is an undo. Each allowed cell
                                                // first gets the stream processed, then the cell
                                                // info pasted.
                                                if (processStyle)
                                                {
                                                    if (isUndo || !Protect || !IsCellRangeLocked(r, col, r, col))
                                                    {
                                                        if (stream != null)
                                                        {
                                                            streamSheet = GrapeCity.Spreadsheet.Win.CommandExtension.ProcessStream(worksheet, r, col, r, col, fillOptions, stream, streamSheet, handleSpans, false);
                                                        }
                                                        PasteCellInfoRange(r, col, 1, 1, cellInfoRange, pasteOptions, false, false, false, false, false, tableOriginalNames, restoringVariableRangeTables, handleSpans, false, stream != null, false, true);
                                                    }
                                                }
                                                else
                                                {
                                                    // On the other route, every cell gets the cell info
                                                    // pasted. The stream is processed afterwards, and
                                                    // only for cells that pass the same lock test.
                                                    PasteCellInfoRange(r, col, 1, 1, cellInfoRange, pasteOptions, false, false, false, false, false, tableOriginalNames, restoringVariableRangeTables, handleSpans, processStyleChanges && command != null, false, isUndo, true);
                                                    if (processStyleChanges && stream != null && (isUndo || !Protect || !IsCellRangeLocked(r, col, r, col)))
                                                    {
                                                        streamSheet = GrapeCity.Spreadsheet.Win.CommandExtension.ProcessStream(worksheet, r, col, r, col, fillOptions, stream, streamSheet, handleSpans, false);
                                                    }
                                                }
                                            }
                                        }
                                        if (streamSheet != null)
                                        {
                                            streamSheet.Workbook.Close(false, null, true);
                                        }
                                        worksheet.m_f();
                                        // The fill route finishes here. The owner is notified with
                                        // the original range only if no header step has pasted,
                                        // batching ends, and the method returns; the outer finally
                                        // still runs.
                                        Cursor.Current = currentCursor3;
                                        RalraNo owner = this.GetFirstOwner();
                                        if (!pasted && owner != null)
                                        {
                                            owner.m_gl(this, pasteOptions, range, data);
                                            isFooterRedraw = true;
                                        }
                                        workbookSet.TerminateBatching();
                                        return;
                                    }
                                }
                                try
                                {
                                    // Layout is suspended on every owner for the block paste and
                                    // resumed in the finally below, so the views do not lay out
                                    // after each change.
                                    if (spreadViews.Count > 0)
                                    {
                                        foreach (SpreadView spreadView2 in SpreadViews)
                                        {
                                            spreadView2.Owner.SuspendLayout();
                                        }
                                    }
                                    // Row headers are pasted only when the clipboard has a row
                                    // header that differs from this sheet's one and the options
                                    // allow it. Even then, the range must cover whole rows or
                                    // every row of the sheet.
                                    pasteRowHeaders = (pasteInfo.RowHeader != null && (!pasteInfo.RowHeader.Equals(this.RowHeader) || (pasteInfo.RowHeader == null && this.RowHeader != null)) && (clipboardOptions & ClipboardOptions.RowHeaders) == ClipboardOptions.RowHeaders);
                                    if (pasteRowHeaders)
                                    {
                                        pasteRowHeaders &= (range.Column == -1 || range.ColumnCount == -1 || (range.Row == 0 && range.RowCount == RowCount));
                                    }
                                    // Column headers follow the same rule. Both flags are
                                    // recalculated here and replace the values set from the range
                                    // earlier.
                                    pasteColumnHeaders = (pasteInfo.ColumnHeader != null && (!pasteInfo.ColumnHeader.Equals(this.ColumnHeader) || (pasteInfo.ColumnHeader == null && this.ColumnHeader != null)) && (clipboardOptions & ClipboardOptions.ColumnHeaders) == ClipboardOptions.ColumnHeaders);
                                    if (pasteColumnHeaders)
                                    {
                                        pasteColumnHeaders &= (range.Row == -1 || range.RowCount == -1 || (range.Column == 0 && range.ColumnCount == RowCount));
                                    }
                                    if (beginEdit | isUndo)
                                    {
                                        worksheet.m_e();
                                    }
                                    // On the command route, header and footer bands are enlarged
                                    // to hold the copied bands, but only for All pastes, and never
                                    // shrunk.
                                    if (processStyle)
                                    {
                                        if (pasteColumnHeaders && pasteOptions == ClipboardPasteOptions.All && this.ColumnHeader.RowCount < cellInfoRange.ColumnHeader.RowCount)
                                        {
                                            this.ColumnHeader.RowCount = cellInfoRange.ColumnHeader.RowCount;
                                        }
                                        if (pasteRowHeaders && pasteOptions == ClipboardPasteOptions.All && this.RowHeader.ColumnCount < cellInfoRange.RowHeader.ColumnCount)
                                        {
                                            this.RowHeader.ColumnCount = cellInfoRange.RowHeader.ColumnCount;
                                        }
                                        if (pasteColumnFooters && pasteOptions == ClipboardPasteOptions.All && cellInfoRange.ColumnFooter != null && this.ColumnFooter.RowCount < cellInfoRange.ColumnFooter.RowCount)
                                        {
                                            this.ColumnFooter.RowCount = cellInfoRange.ColumnFooter.RowCount;
                                        }
                                        if (handleSpans)
                                        {
                                            if (pasteOptions == ClipboardPasteOptions.All || pasteOptions == ClipboardPasteOptions.Formatting)
                                            {
                                                // Spans are cleared over the clipped block. A -1
                                                // start means the whole header band is included.
                                                ClearSpanRanges(cellInfoRange, pasteColumnHeaders ? -1 : activeRow, pasteRowHeaders ? -1 : activeColumn, cellInfoRange.RowCount, cellInfoRange.ColumnCount, pasteColumnHeaders, pasteRowHeaders, false, false);
                                            }
                                        }
                                        // The command runs first, then the cell info is pasted on
                                        // top of it. When the command succeeds and returns custom
                                        // data, that data is used as a table-name map to retarget
                                        // structured references in the range.
                                        GrapeCity.Spreadsheet.Commands.CommandResult commandResult = ExecuteClipboardPaste(command, stream, isUndo, range, pasteOptions, handleSpans, manipulationOptions);
                                        PasteCellInfoRange(pasteColumnHeaders ? -1 : activeRow, pasteRowHeaders ? -1 : activeColumn, cellInfoRange.RowCount, cellInfoRange.ColumnCount, cellInfoRange, pasteOptions, pasteRowHeaders, pasteColumnHeaders, false, false, pasteFilterBar, tableOriginalNames, restoringVariableRangeTables, handleSpans, false, command != null || stream != null, false, false);
                                        if (!isUndo && commandResult.Success && commandResult.CustomData != null)
                                        {
                                            ((GrapeCity.Spreadsheet.Worksheet)worksheet).RetargetStructuredReferenceExpressionInRange(range.Row, range.Column, range.RowCount, range.ColumnCount, (Dictionary<string, GrapeCity.Spreadsheet.Table>)commandResult.CustomData);
                                        }
                                        // For a fresh paste from another sheet of the same owner,
                                        // found by name, custom names are created in this
                                        // worksheet's name scope for the pasted range.
                                        if (!isUndo)
                                        {
                                            SheetView sheetView = GetFirstOwner().Sheets.Find(cellInfoRange.SheetName);
                                            if (sheetView != null && worksheet != sheetView.worksheet)
                                            {
                                                worksheet.p_l.CreateCustomNameWhenClipBoardPaste(range.Row, range.Column, range.RowCount, range.ColumnCount, sheetView.worksheet);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // On the route without commands, formatting is kept when
                                        // style changes apply and a legacy paste command's
                                        // ManipulationOptions has its lowest bit set, or whenever
                                        // the command is an AutoFill.
                                        GrapeCity.Spreadsheet.Commands.LegacyClipboardPasteCommand legacyCommand = command as GrapeCity.Spreadsheet.Commands.LegacyClipboardPasteCommand;
                                        bool keepFormatting = (processStyleChanges && legacyCommand != null && ((int)legacyCommand.ManipulationOptions & 1) != 0) || command is GrapeCity.Spreadsheet.Commands.AutoFillCommand;
                                        PasteCellInfoRange(pasteColumnHeaders ? -1 : activeRow, pasteRowHeaders ? -1 : activeColumn, cellInfoRange.RowCount, cellInfoRange.ColumnCount, cellInfoRange, pasteOptions, pasteRowHeaders, pasteColumnHeaders, false, false, pasteFilterBar, tableOriginalNames, restoringVariableRangeTables, handleSpans, keepFormatting, false, isUndo, false);
                                    }
                                    // Called whether or not m_e ran above.
                                    worksheet.m_f();
                                    // After a block paste the selection becomes the pasted block.
                                    // It covers the whole sheet, whole rows, whole columns or
                                    // cells according to the header flags, each only when the
                                    // owner's SelectionBlockOptions allow that kind; with no
                                    // owner, every kind is allowed.
                                    selectionModel.ClearSelection();
                                    RalraNo ralraNo3 = this.RalraNo;
                                    if (pasteRowHeaders & pasteColumnHeaders)
                                    {
                                        if (ralraNo3 == null || (ralraNo3.SelectionBlockOptions & SelectionBlockOptions.Sheet) == SelectionBlockOptions.Sheet)
                                        {
                                            selectionModel.AddSelection(-1, -1, -1, -1);
                                        }
                                    }
                                    else if (pasteRowHeaders)
                                    {
                                        if (ralraNo3 == null || (ralraNo3.SelectionBlockOptions & SelectionBlockOptions.Rows) == SelectionBlockOptions.Rows)
                                        {
                                            selectionModel.AddSelection(activeRow, -1, pasteInfo.RowCount, -1);
                                        }
                                    }
                                    else if (pasteColumnHeaders)
                                    {
                                        if (ralraNo3 == null || (ralraNo3.SelectionBlockOptions & SelectionBlockOptions.Columns) == SelectionBlockOptions.Columns)
                                        {
                                            selectionModel.AddSelection(-1, activeColumn, -1, pasteInfo.ColumnCount);
                                        }
                                    }
                                    else if (ralraNo3 == null || (ralraNo3.SelectionBlockOptions & SelectionBlockOptions.Cells) == SelectionBlockOptions.Cells)
                                    {
                                        selectionModel.AddSelection(activeRow, activeColumn, pasteInfo.RowCount, pasteInfo.ColumnCount);
                                    }
                                    // range is rewritten to the pasted block, so the owner
                                    // notification and the finally steps use what was actually
                                    // written. Header flags turn the matching bounds into -1.
                                    if (range.Row != activeRow || range.Column != activeColumn || range.RowCount != pasteInfo.RowCount || range.ColumnCount != pasteInfo.ColumnCount)
                                    {
                                        range = new FarPoint.Win.Spread.Model.CellRange(pasteColumnHeaders ? -1 : activeRow, pasteRowHeaders ? -1 : activeColumn, pasteColumnHeaders ? -1 : pasteInfo.RowCount, pasteRowHeaders ? -1 : pasteInfo.ColumnCount);
                                    }
                                }
                                catch (ArgumentOutOfRangeException)
                                {
                                    Cursor.Current = currentCursor3;
                                }
                                finally
                                {
                                    if (spreadViews.Count > 0)
                                    {
                                        foreach (SpreadView spreadView3 in SpreadViews)
                                        {
                                            spreadView3.Owner.ResumeLayout();
                                        }
                                    }
                                }
                                // Restored and marked pasted even when an
                                // ArgumentOutOfRangeException cut the block paste short.
                                Cursor.Current = currentCursor3;
                                pasted = true;
                            }
                        }
                        // Text route: used when cell info was not handled and the option can
                        // accept text, namely AsString, All, Values or AsStringSkipHidden.
                        if (!cellInfoHandled && (pasteOptions == ClipboardPasteOptions.AsString || pasteOptions == ClipboardPasteOptions.All || pasteOptions == ClipboardPasteOptions.Values || pasteOptions == ClipboardPasteOptions.AsStringSkipHidden))
                        {
                            // Formats are tried in a fixed order, StringFormat, UnicodeText,
                            // OemText and then Text, and the first one present supplies the text.
                            if (data.GetDataPresent(DataFormats.StringFormat))
                            {
                                text = (string)data.GetData(DataFormats.StringFormat);
                            }
                            else if (data.GetDataPresent(DataFormats.UnicodeText))
                            {
                                text = (string)data.GetData(DataFormats.UnicodeText);
                            }
                            else if (data.GetDataPresent(DataFormats.OemText))
                            {
                                text = (string)data.GetData(DataFormats.OemText);
                            }
                            else if (data.GetDataPresent(DataFormats.Text))
                            {
                                text = (string)data.GetData(DataFormats.Text);
                            }
                            if (text != null && text.Length > 0)
                            {
                                // PrepareClipboardText returns the text to paste and sets its row
                                // and column counts.
                                text = this.PrepareClipboardText(pasteOptions, text, ref textRowCount, ref textColumnCount);
                                // When hidden cells are skipped, the pasted block must grow by the
                                // hidden rows and columns it crosses. The loop limit grows as each
                                // hidden one is found. For example, starting at row 3 with 2 text
                                // rows and row 4 hidden, rows 3, 4 and 5 are scanned and
                                // textRowCount becomes 3.
                                if (pasteOptions == ClipboardPasteOptions.AsStringSkipHidden)
                                {
                                    int hiddenRows = 0;
                                    int hiddenColumns = 0;
                                    int sheetRowCount = this.RowCount;
                                    int sheetColumnCount = this.ColumnCount;
                                    for (int r = range.Row; r < range.Row + textRowCount + hiddenRows && r < sheetRowCount; r++)
                                    {
                                        if (!GetRowVisible(r) || GetRowHeight(r) == 0)
                                        {
                                            hiddenRows++;
                                        }
                                    }
                                    for (int col = range.Column; col < range.Column + textColumnCount + hiddenColumns && col < sheetColumnCount; col++)
                                    {
                                        if (!GetColumnVisible(col) || GetColumnWidth(col) == 0)
                                        {
                                            hiddenColumns++;
                                        }
                                    }
                                    textRowCount += hiddenRows;
                                    textColumnCount += hiddenColumns;
                                    // The enlarged counts are capped at the sheet size, plus
                                    // header and footer rows or header columns when those bands
                                    // take part.
                                    int maxRows = RowCount + (pasteColumnHeaders ? ColumnHeaderRowCount : 0) + (pasteColumnFooters ? ColumnFooterRowCount : 0);
                                    int maxColumns = ColumnCount + (pasteRowHeaders ? RowHeaderColumnCount : 0);
                                    if (textRowCount > maxRows)
                                    {
                                        textRowCount = maxRows;
                                    }
                                    if (textColumnCount > maxColumns)
                                    {
                                        textColumnCount = maxColumns;
                                    }
                                }
                                // fillRange keeps the original target for a possible fill, while
                                // range is resized to the text, clipped at the sheet edge. Counts
                                // of -1 (whole rows or columns) are left as they are.
                                pasteToFill = (spreadViews.Count > 0 && ((SpreadView)spreadViews[0]).ClipboardPasteToFill);
                                fillRange = range;
                                if (range.RowCount != -1 && range.RowCount != textRowCount)
                                {
                                    range = new FarPoint.Win.Spread.Model.CellRange(range.Row, range.Column, Math.Min(textRowCount, RowCount - range.Row), range.ColumnCount);
                                }
                                if (range.ColumnCount != -1 && range.ColumnCount != textColumnCount)
                                {
                                    range = new FarPoint.Win.Spread.Model.CellRange(range.Row, range.Column, range.RowCount, Math.Min(textColumnCount, ColumnCount - range.Column));
                                }
                                bool formulaHandled = false;
                                // A single cell of text starting with '=' becomes a formula when
                                // the first view's owner has user formulas. The '=' is removed
                                // before SetFormula. If parsing fails, the whole text, '='
                                // included, is stored as plain text.
                                if (textColumnCount == 1 && textRowCount == 1 && text != null && text.Length > 0 && text[0] == '=' && spreadViews.Count > 0 && ((SpreadView)spreadViews[0]).Owner != null && ((SpreadView)spreadViews[0]).Owner.HasUserFormulas)
                                {
                                    try
                                    {
                                        SetFormula(activeRow, activeColumn, text.Remove(0, 1));
                                        ((SpreadView)spreadViews[0]).Owner.RaiseUserFormulaEntered((SpreadView)spreadViews[0], activeRow, activeColumn);
                                    }
                                    catch (FarPoint.Win.Spread.Model.ParseException)
                                    {
                                        SetText(activeRow, activeColumn, text);
                                    }
                                    formulaHandled = true;
                                }
                                if (!formulaHandled)
                                {
                                    StringBuilder stringBuilder = new StringBuilder();
                                    // Only visible header bands take part in splitting the text.
                                    int headerRows = ColumnHeaderVisible ? ColumnHeaderRowCount : 0;
                                    int headerColumns = RowHeaderVisible ? RowHeaderColumnCount : 0;
                                    int maxFieldCount = 0;
                                    int bodyStart = 0;
                                    // The text is split into lines once. The header, footer, row
                                    // header and body pastes below all work on slices of these
                                    // lines.
                                    string[] lines = FarPoint.Win.Spread.Model.SpreadSerializer.FlattenTextRows(text, "\r\n", "\t", null);
                                    // With column headers, the first headerRows lines go into the
                                    // column header. When row headers also take part, their
                                    // leading fields are removed from those lines. Failures
                                    // anywhere in this split are ignored.
                                    if (pasteColumnHeaders)
                                    {
                                        try
                                        {
                                            int lineCount = Math.Min(lines.Length, headerRows);
                                            if (pasteRowHeaders)
                                            {
                                                for (int index = 0; index < lineCount; index++)
                                                {
                                                    stringBuilder.Append(FarPoint.Win.Spread.Model.SpreadSerializer.SkipLeadingFields(lines[index], headerColumns));
                                                    stringBuilder.Append("\r\n");
                                                }
                                            }
                                            else
                                            {
                                                for (int index = 0; index < lineCount; index++)
                                                {
                                                    stringBuilder.Append(lines[index]);
                                                    stringBuilder.Append("\r\n");
                                                }
                                            }
                                            FarPoint.Win.Spread.Model.SpreadSerializer.PasteTextWithOptions(this, 0, activeColumn, lineCount, textColumnCount, false, false, true, false, stringBuilder.ToString(), "\r\n", "\t", null, false, false, false, false, pasteOptions == ClipboardPasteOptions.AsStringSkipHidden);
                                            textRowCount -= lineCount;
                                            lineCount = lines.Length;
                                            stringBuilder = new StringBuilder();
                                            text = null;
                                            int footerRows = ColumnFooterVisible ? this.ColumnFooter.RowCount : 0;
                                            if (lineCount - headerRows > 0)
                                            {
                                                int footerStart = Math.Max(headerRows, lineCount - footerRows);
                                                if (pasteRowHeaders)
                                                {
                                                    for (int index = footerStart; index < lineCount; index++)
                                                    {
                                                        stringBuilder.Append(FarPoint.Win.Spread.Model.SpreadSerializer.SkipLeadingFields(lines[index], headerColumns));
                                                        stringBuilder.Append("\r\n");
                                                    }
                                                }
                                                else
                                                {
                                                    for (int index = footerStart; index < lineCount; index++)
                                                    {
                                                        stringBuilder.Append(lines[index]);
                                                        stringBuilder.Append("\r\n");
                                                    }
                                                }
                                                int footerLineCount = Math.Min(footerRows, lineCount - footerStart);
                                                text = stringBuilder.ToString();
                                                FarPoint.Win.Spread.Model.SpreadSerializer.PasteTextWithOptions(this, 0, activeColumn, footerLineCount, textColumnCount, false, false, false, true, stringBuilder.ToString(), "\r\n", "\t", null, false, false, false, false, pasteOptions == ClipboardPasteOptions.AsStringSkipHidden);
                                                lineCount = footerStart;
                                                textRowCount -= footerLineCount;
                                                stringBuilder = new StringBuilder();
                                                text = null;
                                                // The body text is rebuilt from the lines between
                                                // the header and footer slices, and bodyStart
                                                // remembers where it begins for the row header
                                                // split.
                                                for (int index = headerRows; index < lineCount; index++)
                                                {
                                                    stringBuilder.Append(lines[index]);
                                                    stringBuilder.Append("\r\n");
                                                }
                                                text = stringBuilder.ToString();
                                                bodyStart = headerRows;
                                            }
                                            else
                                            {
                                                // When the text has no lines beyond the header rows,
                                                // only the header was pasted. Batching ends and the
                                                // method returns; the outer finally still runs.
                                                workbookSet.TerminateBatching();
                                                return;
                                            }
                                        }
                                        catch
                                        {
                                        }
                                    }
                                    // With row headers, each body line is split by field: its
                                    // first headerColumns fields go to the row header text and the
                                    // rest to the body text. At most RowCount lines are used.
                                    // maxFieldCount records the widest line.
                                    if (pasteRowHeaders)
                                    {
                                        try
                                        {
                                            StringBuilder stringBuilder2 = new StringBuilder();
                                            stringBuilder = new StringBuilder();
                                            for (int index = bodyStart; index < Math.Min(lines.Length, RowCount + bodyStart); index++)
                                            {
                                                string[] fields = FarPoint.Win.Spread.Model.SpreadSerializer.SplitFirstRow(lines[index], "\r\n", "\t", null);
                                                maxFieldCount = Math.Max(maxFieldCount, fields.Length);
                                                int fieldCount = Math.Min(fields.Length, headerColumns);
                                                int lastField = fieldCount - 1;
                                                for (int field = 0; field < fieldCount; field++)
                                                {
                                                    stringBuilder.Append(fields[field]);
                                                    if (field < lastField)
                                                    {
                                                        stringBuilder.Append("\t");
                                                    }
                                                }
                                                fieldCount = fields.Length;
                                                lastField = fieldCount - 1;
                                                for (int field = Math.Min(fields.Length, headerColumns); field < fieldCount; field++)
                                                {
                                                    stringBuilder2.Append(fields[field]);
                                                    if (field < lastField)
                                                    {
                                                        stringBuilder2.Append("\t");
                                                    }
                                                }
                                                stringBuilder.Append("\r\n");
                                                stringBuilder2.Append("\r\n");
                                            }
                                            text = stringBuilder2.ToString();
                                        }
                                        catch
                                        {
                                        }
                                        try
                                        {
                                            // The row header text is pasted from column 0 at the
                                            // active row, no wider than the widest line or the
                                            // header band. Failures are ignored.
                                            FarPoint.Win.Spread.Model.SpreadSerializer.PasteTextWithOptions(this, activeRow, 0, textRowCount, Math.Min(maxFieldCount, headerColumns), false, true, false, false, stringBuilder.ToString(), "\r\n", "\t", null, false, false, false, false, pasteOptions == ClipboardPasteOptions.AsStringSkipHidden);
                                        }
                                        catch
                                        {
                                        }
                                    }
                                    try
                                    {
                                        // The body is pasted at the active cell. With pasteToFill
                                        // and a single value, that value is then pasted into every
                                        // other cell of the original fill target. For example, a
                                        // 2x3 fill range gets 5 more single-cell pastes. A -1 fill
                                        // start or count means the whole sheet extent.
                                        FarPoint.Win.Spread.Model.SpreadSerializer.PasteTextWithOptions(this, activeRow, activeColumn, textRowCount, textColumnCount, false, false, false, false, text, "\r\n", "\t", null, false, false, false, false, pasteOptions == ClipboardPasteOptions.AsStringSkipHidden);
                                        int fillColumnCount = (fillRange.Column == -1) ? ColumnCount : fillRange.ColumnCount;
                                        int fillRowCount = (fillRange.Row == -1) ? RowCount : fillRange.RowCount;
                                        if (pasteToFill && textRowCount == 1 && textColumnCount == 1 && (fillColumnCount > 1 || fillRowCount > 1))
                                        {
                                            int fillRow = (fillRange.Row == -1) ? 0 : fillRange.Row;
                                            int fillColumn = (fillRange.Column == -1) ? 0 : fillRange.Column;
                                            for (int r = fillRow; r < fillRow + fillRowCount; r++)
                                            {
                                                for (int col = fillColumn; col < fillColumn + fillColumnCount; col++)
                                                {
                                                    if (r != fillRow || col != fillColumn)
                                                    {
                                                        FarPoint.Win.Spread.Model.SpreadSerializer.PasteTextWithOptions(this, r, col, 1, 1, false, false, false, false, text, "\r\n", "\t", null, false, false, false, false, pasteOptions == ClipboardPasteOptions.AsStringSkipHidden);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    catch
                                    {
                                    }
                                }
                                // The selection ends up on the fill target when filling was
                                // possible, otherwise on the range resized to the text.
                                if (pasteToFill)
                                {
                                    selectionModel.SetSelection(fillRange.Row, fillRange.Column, fillRange.RowCount, fillRange.ColumnCount);
                                }
                                else
                                {
                                    selectionModel.SetSelection(range.Row, range.Column, range.RowCount, range.ColumnCount);
                                }
                                pasted = true;
                            }
                            else if (text != null && text.Length == 0 && pasteOptions != ClipboardPasteOptions.Shape && !IsRangeLocked(range))
                            {
                                int cols = ((range.Column == -1) ? ColumnCount : range.ColumnCount);
                                int rows = ((range.Row == -1) ? RowCount : range.RowCount);
                                int clearStartRow = ((range.Row == -1) ? 0 : range.Row);
                                int clearStartColumn = ((range.Column == -1) ? 0 : range.Column);
                                ClearCells(clearStartRow, clearStartColumn, rows, cols, true, (ClipboardCopyOptions)(pasteOptions == ClipboardPasteOptions.AsStringSkipHidden ? 6 : 5), true, false);
                                pasted = true;
                            }
                        }
                        // When style changes apply but the A1 command route was not taken, the
                        // clipboard command runs after the cell paste. Editing is then ended row
                        // by row over the range: rows 0 to RowCount-1 when range.Row is -1,
                        // otherwise range.Row to Row2.
                        if (!processStyle & processStyleChanges)
                        {
                            ExecuteClipboardPaste(command, stream, isUndo, range, pasteOptions, handleSpans, manipulationOptions);
                            int firstRow = (range.Row == -1) ? 0 : range.Row;
                            int endRow = (range.Row == -1) ? (RowCount - 1) : range.Row2;
                            for (int r = firstRow; r <= endRow; r++)
                            {
                                EndEditOnPaste(pasteOptions, GetModelRowFromViewRow(r), r);
                            }
                        }
                    }
                    finally
                    {
                        // Runs even when the paste fails. Tables are restored in reverse order,
                        // using the same index for the table and its saved IgnoreCheckColumnName
                        // value, and their column names are resynchronized.
                        for (int index = restoringVariableRangeTables.Count - 1; index >= 0; index--)
                        {
                            TableView tableView3 = restoringVariableRangeTables[index];
                            tableView3.IgnoreCheckColumnName = listIgnoreCheckColumnName[index];
                            tableView3.SyncColumnNames(true, true, false, true);
                            bool[] defaultNames;
                            if ((range.Contains(tableView3.DataRange) || isUndo) && isDefaultColumnNameDictionary.TryGetValue(tableView3.Name, out defaultNames))
                            {
                                for (int field = 0; field < defaultNames.Length; field++)
                                {
                                    if (defaultNames[field])
                                    {
                                        tableView3.SetAutoGeneratedName(field, defaultNames[field]);
                                    }
                                }
                            }
                        }
                        // For a fresh paste while the worksheet flags a clipboard operation, table
                        // column names in the range are regenerated. The end row and column are
                        // computed from range and its counts.
                        if (!isUndo && worksheet.performingClipboardOperation)
                        {
                            (((GrapeCity.Spreadsheet.Worksheet)worksheet).Tables as GrapeCity.Spreadsheet.Win.SpreadTables).RegenerateColumnNamesForTablesInRange(worksheet, range.Row, range.Column, range.Row + range.RowCount - 1, range.Column + range.ColumnCount - 1);
                        }
                        // The views and the active view's formula text box are refreshed. The IME
                        // mode is re-applied only after a command-route paste that copied
                        // formatting.
                        RefreshSpreadViews();
                        if (ralraNo != null)
                        {
                            SpreadView activeView = ralraNo.ActiveView;
                            activeView.RefreshFormulaTextBox(false);
                            if (processStyle && (copyOptions == ClipboardCopyOptions.All || copyOptions == ClipboardCopyOptions.Formatting))
                            {
                                activeView.SetAutoImeMode();
                                activeView.ApplyImeMode();
                            }
                        }
                    }
                    // Charts are pasted for All or Shape at the range origin, after the cell work
                    // and the table restoration. This is the one route a grouped data model
                    // allows.
                    if ((pasteOptions == ClipboardPasteOptions.All || pasteOptions == ClipboardPasteOptions.Shape) && data.GetDataPresent(SpreadChartClipboardInfo.ClipboardFormat.Name))
                    {
                        SpreadChartClipboardInfo spreadChartClipboardInfo = (SpreadChartClipboardInfo)data.GetData(SpreadChartClipboardInfo.ClipboardFormat.Name);
                        PasteCharts(spreadChartClipboardInfo, range.Row, range.Column, null);
                        pasted = true;
                    }
                    // After the cell paste, each pasted table takes the name of its key table, and
                    // the key table takes the value from TotalStyleNameCache. The worksheet's
                    // copied-table state is saved before the swap and restored after it.
                    if (tableKeyMap != null)
                    {
                        bool copiedTable = worksheet.p_f.BackupIsCopiedTable();
                        foreach (KeyValuePair<FarPoint.Win.Spread.Model.ITableRange, FarPoint.Win.Spread.Model.ITableRange> pair in tableKeyMap)
                        {
                            TableView tableView = (TableView)pair.Key;
                            TableView tableView2 = (TableView)pair.Value;
                            string name = tableView.Name;
                            tableView.Name = tableView.TotalStyleNameCache;
                            tableView2.Name = name;
                        }
                        // For fresh pastes with span handling, the auto filters of pasted tables
                        // show all data again, so pasted rows are not hidden by a copied filter.
                        if (!isUndo & handleSpans && pastedTables != null && pastedTables.Count > 0)
                        {
                            foreach (TableView tableView4 in pastedTables)
                            {
                                if (tableView4.BoundTable?.AutoFilter != null)
                                {
                                    tableView4.BoundTable.AutoFilter.ShowAllData(true);
                                }
                            }
                        }
                        worksheet.p_f.RestoreIsCopiedTable(copiedTable);
                    }
                }
                // Outside the data block, so this also runs when data is null. Unless the paste is
                // Shape-only or the row filter is manual, every filtered column with a non-empty
                // filter text is filtered again through its view column, so pasted values are
                // evaluated.
                if (pasteOptions != ClipboardPasteOptions.Shape && rowFilter != null && (!(rowFilter is IManualRowFilterSupport) || !((IManualRowFilterSupport)rowFilter).IsManual))
                {
                    foreach (int columnIndex in rowFilter.GetFilteredColumnIndexes())
                    {
                        string filterBy = rowFilter.GetColumnFilterBy(columnIndex);
                        if (filterBy != null && filterBy.Length > 0)
                        {
                            this.AutoFilterColumn(GetViewColumnFromModelColumn(columnIndex), filterBy, 0);
                        }
                    }
                }
                // The owner is told what was pasted: the fill target when filling, otherwise the
                // final range. isFooterRedraw is then set.
                if (pasted && spreadViews.Count > 0 && ((SpreadView)spreadViews[0]).Owner != null)
                {
                    ((SpreadView)spreadViews[0]).Owner.m_gl(this, pasteOptions, pasteToFill ? fillRange : range, data);
                    isFooterRedraw = true;
                }
            }
            finally
            {
                // Ends the batching started before the try and restores the data model's
                // SuspendFireChanged. This runs on every path after batching began, including the
                // early returns.
                workbookSet.TerminateBatching();
                if (defaultSheetDataModel != null)
                {
                    defaultSheetDataModel.SuspendFireChanged = suspendFireChanged;
                }
            }
            // Reached only when the try block finishes without returning. The cancellation, m_gk,
            // fill and header-only text returns all skip this m_nt / m_nr step.
            if (ralraNo != null && ralraNo.m_nt())
            {
                ralraNo.m_nr((GrapeCity.Spreadsheet.UI.StateType)1);
            }
        }
    }
}
