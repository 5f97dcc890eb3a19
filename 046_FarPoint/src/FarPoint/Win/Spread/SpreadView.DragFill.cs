/*
 * Runs two mouse drag operations on a spread view: resizing a table by dragging its corner handle,
 * and drag-filling outward from a source range. Each has a start method that stores the source
 * range, anchor panes and handle state in instance fields, and a continue method that takes
 * pointer coordinates and reads those fields. So the start method must run first. Each continue
 * method hit-tests the pointer, computes a new target range and redraws the feedback only when
 * that range changes. Drag-fill continuation also picks a fill direction, previews a fill value in
 * a tooltip through the worksheet auto-fill engine or a series generator, and sets the fill kind
 * and cursor. The helpers at the end format preview values and map each filled cell back to the
 * source cell it repeats.
 */
using System;
using System.Runtime.Serialization;
using System.Runtime.InteropServices;
using System.Drawing; 
using System.Drawing.Design; 
using System.Windows.Forms; 
using System.Security.Permissions;
using System.Drawing.Printing; 
using System.Diagnostics.CodeAnalysis;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.CellType;
using System.Linq;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Data;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.UI;
using IFormatter = FarPoint.Win.Spread.CellType.IFormatter;

namespace FarPoint.Win.Spread
{
    public partial class SpreadView : ISerializable, IDisposable, IPageLayoutMetrics
    {
        /// <summary>
        /// Begins a table resize from the cell at (row, column) in the given panes. It stops early
        /// when there is no sheet, when no table covers that cell, or when an active cell or
        /// filter-bar edit cannot be ended. On success it records the table's data range and the
        /// pixel position of its resize handle, then captures the mouse so ContinueTableResizing
        /// keeps receiving moves.
        /// </summary>
        protected void StartTableResizing(int rowPane, int columnPane, int row, int column)
        {
            SheetView sheetview = GetSheetView();
            if (sheetview == null) return;
            ISheetSelectionModel selection = sheetview.SelectionModel;
            // The table is kept in resizingTable because ContinueTableResizing reads its
            // DataRange, HeaderRowVisible and binding state on every move.
            resizingTable = sheetview.GetTable(row, column);
            if (resizingTable == null) return;            
            // Any pending cell or filter-bar edit must be committed before resizing. If the editor
            // refuses to stop, the resize is not started.
            if (EditMode && !StopCellEditing()) return;
            if (FilterBarEditMode && !StopFilterBarEditing()) return;
            // ContinueTableResizing returns immediately while this flag is false. It is set only
            // after every check above has passed.
            isClipboardBusy = true;
            tableResizeStartRow = rowPane;
            tableResizeStartColumn = columnPane;                        
            // The data range's top-left corner stays fixed during the drag. Only selectionRowSpan
            // and selectionColumnSpan are changed afterwards.
            CellRange r = resizingTable.DataRange;
            selectionStartRow2 = r.Row;
            selectionStartColumn2 = r.Column;
            selectionRowSpan = r.RowCount;
            selectionColumnSpan = r.ColumnCount;
            bool bTRtLTable = IsRightToLeftLayout();
            Rectangle rect = GetRangeRectangle(rowPane, columnPane, r);
            // The handle sits at the bottom-right corner of the table, or at the bottom-left
            // corner in right-to-left layout, where the table's far edge is on the left.
            m_nTResizeX = bTRtLTable ? rect.Left : rect.Right;
            m_nTResizeY = rect.Bottom;
            // The start position is kept separately from the moving handle position.
            // ContinueTableResizing uses it to decide whether the drag is mostly vertical or
            // horizontal, and to reset the axis it is not changing.
            m_nTResizeStartX = m_nTResizeX;
            m_nTResizeStartY = m_nTResizeY;
            // Mouse capture lets moves outside the control still reach the resize logic.
            this.spreadControl.Capture = true;
        }

        /// <summary>
        /// Begins a drag-fill from the current selection and records the source block that
        /// ContinueDragFilling extends. The source is the last selection range, the span around a
        /// lone anchor cell in touch mode, or else the 1x1 anchor cell. The source is stored twice:
        /// once as fixed source fields and once as the current preview range. It then draws the
        /// first feedback rectangle.
        /// </summary>
        protected void StartDragFilling(int rowPane, int columnPane, int row, int column)
        {
            SheetView sheetview = GetSheetView();
            if (sheetview == null) return;
            // This runs before the source is chosen and before the edit checks below. The edit
            // checks can still return, which leaves drag-fill begun but with no anchor or source
            // recorded.
            BeginDragFill(false, true);
            ISheetSelectionModel selection = sheetview.SelectionModel;
            int startRow, startColumn, rowCount, columnCount;
            if (selection.Count > 0)
            {
                // Only the most recently added selection range is used as the source. Earlier
                // ranges in a multi-range selection are ignored.
                CellRange lastSelectionRange = selection[selection.Count-1];
                
                // In ControlCopy mode, when not limited to data only, a single selected cell that
                // belongs to a span is widened to the whole span. Otherwise dragging from a span's
                // corner would copy just one cell of it.
                if(!this.spreadControl.DragFillDataOnly && (DragFillMode)RangeDragFillMode == DragFillMode.ControlCopy)
                {
                    // When any row or column view index is set in the models, span widening is
                    // skipped. The span is then kept as the single selected cell.
                    bool anyModelViewSet = sheetview.Models.IsAnyRowViewIndexSet() || sheetview.Models.IsAnyColumnViewIndexSet();
                    // Only when a single cell is selected: find the span it belongs to, if any, and use that span instead
                    if (lastSelectionRange.RowCount == 1 && lastSelectionRange.ColumnCount == 1)
                    {
                        CellRange spanModelRange = sheetview.SpanModel.Find(lastSelectionRange.Row, lastSelectionRange.Column);
                        if (!anyModelViewSet && spanModelRange != null && spanModelRange.Contains(lastSelectionRange))
                            lastSelectionRange = spanModelRange;
                    }
                }

                startRow = lastSelectionRange.Row;
                startColumn = lastSelectionRange.Column;
                rowCount = lastSelectionRange.RowCount;
                columnCount = lastSelectionRange.ColumnCount;
            }
            else if (IsTouchStatus && !this.spreadControl.DragFillDataOnly)
            {
                // No range is selected in touch mode, so the anchor cell is used. It is widened to
                // its span when it lies inside one, without the view-index check used for a
                // selection.
                CellRange unselectedRange = new CellRange(selection.AnchorRow, selection.AnchorColumn, 1, 1);
                CellRange spanModelRange = sheetview.SpanModel.Find(unselectedRange.Row, unselectedRange.Column);
                if (spanModelRange != null && spanModelRange.Contains(unselectedRange))
                    unselectedRange = spanModelRange;

                startRow = unselectedRange.Row;
                startColumn = unselectedRange.Column;
                rowCount = unselectedRange.RowCount;
                columnCount = unselectedRange.ColumnCount;
            }
            else
            {
                // Fallback: with no selection and no touch mode, the source is just the anchor
                // cell.
                startRow = selection.AnchorRow;
                startColumn = selection.AnchorColumn;
                rowCount = 1;
                columnCount = 1;
            }
            // The source is computed first, but the drag is only armed once any active edit has
            // been ended successfully.
            if (EditMode && !StopCellEditing()) return;
            if (FilterBarEditMode && !StopFilterBarEditing()) return;
            isCellEditLocked = true;
            dragFillAnchorRow = rowPane;
            dragFillAnchorColumn = columnPane;

            // selectionStartRow, selectionStartColumn, horizontalZoom and selectionColumnCount
            // keep the fixed source: top row, left column, row count and column count.
            // columnSelectionRow, columnSelectionColumn, columnSelectionRowSpan and
            // columnSelectionColumnSpan hold the range currently previewed. Both sets begin equal.
            columnSelectionRow = selectionStartRow = startRow;
            columnSelectionColumn = selectionStartColumn = startColumn;
            columnSelectionRowSpan = horizontalZoom = rowCount;
            columnSelectionColumnSpan = selectionColumnCount = columnCount;
            
            // The first feedback is drawn at the source range itself. ContinueDragFilling later
            // redraws it at the previous range before drawing the new one.
            DrawCopyDragFeedback(dragFillAnchorRow, dragFillAnchorColumn, columnSelectionRow, columnSelectionColumn, columnSelectionRowSpan, columnSelectionColumnSpan);
            Owner.TryBeginEdit(Step2.Stage4);
        }
        
        /// <summary>
        /// Updates the table resize preview for pointer position (x, y). It hit-tests the cell
        /// under the pointer and works on one axis at a time. Once the pointer has moved at least
        /// half a cell past the handle, the row or column count is set so the table ends just
        /// before (shrink) or at (grow) the hit cell. Counts never go below the minimum. The
        /// feedback is repainted only when a count changed.
        /// </summary>
        protected void ContinueTableResizing(int x, int y)
        {
            SheetView sheetview = GetSheetView();
            // Calls made outside an active resize, or before StartTableResizing finished its
            // checks, do nothing.
            if (sheetview == null || !isClipboardBusy) return;
            BandRange rowpane = GetRowHitPane(tableResizeStartRow, y, true);
            ColumnSegment columnpane = GetColumnHitPane(tableResizeStartColumn, x, true);
            // When the pointer is over a span, the span's own cell coordinates and view bounds can
            // replace the plain row and column hit below.
            CellSpanInfo ccp = GetSpanRange(tableResizeStartRow, tableResizeStartColumn, x, y);
            int nRowCount = sheetview.RowCount;
            int nColumnCount = sheetview.ColumnCount;
            int rowIndex, columnIndex;
            int rowCnt = resizingTable.DataRange.RowCount;
            int colCnt = resizingTable.DataRange.ColumnCount;
            if (rowpane != null && columnpane != null)
            {
                int cellX, cellY, cellHeight, cellWidth;
                // When a span hit exists and its Mode is neither 1 nor 2, its Level, Depth and
                // view rectangle are used. Otherwise the row band and column segment from the pane
                // hit tests supply the cell index and pixel bounds.
                if (ccp != null && ccp.Mode != 1 && ccp.Mode != 2)
                {
                    rowIndex = ccp.Level;
                    columnIndex = ccp.Depth;
                    cellX = ccp.ViewColumn;
                    cellY = ccp.ViewRow;
                    cellHeight = ccp.ViewRowCount;
                    cellWidth = ccp.ViewColumnCount;
                }
                else
                {
                    rowIndex = rowpane.Origin;
                    columnIndex = columnpane.Index;
                    cellY = rowpane.Start;
                    cellHeight = rowpane.Count;
                    cellX = columnpane.Start;
                    cellWidth = columnpane.Width;
                }
                // m_nTResizeX and m_nTResizeY are the current handle pixels. The offsets to them
                // decide shrink or grow. The Start pair is the drag origin and decides which axis
                // is active.
                int resizeX = m_nTResizeX;
                int resizeY = m_nTResizeY;
                int startX = m_nTResizeStartX;
                int startY = m_nTResizeStartY;
                bool rowUpdate = false;
                int offsetToBottom = y - resizeY;
                int offsetToRight = x - resizeX;
                TableView resizeTable = resizingTable;
                // A table keeps at least one data row, plus one more when its header row is
                // visible, and at least one column.
                int minRowCount = 1 + (resizeTable.HeaderRowVisible ? 1 : 0);
                int minColumnCount = 1;
                bool bTRtL = IsRightToLeftLayout();
                // A change needs at least half the hit cell's size. Example: cellHeight 20 and
                // handle at y = 200. At y = 212 the offset is 12, which is at least 10, so growRow
                // is set. At y = 205 nothing changes.
                bool shrinkOrGrowV = Math.Abs(offsetToBottom) >= cellHeight / 2;
                bool shrinkRow = shrinkOrGrowV && offsetToBottom < 0;
                bool growRow = shrinkOrGrowV && offsetToBottom > 0;
                bool shrinkOrGrowH = Math.Abs(offsetToRight) >= cellWidth / 2;
                // In right-to-left layout the horizontal direction is mirrored. Moving right
                // shrinks the table and moving left grows it.
                bool shrinkColumn = shrinkOrGrowH && (bTRtL ? offsetToRight > 0 : offsetToRight < 0);
                bool growColumn = shrinkOrGrowH && (bTRtL ? offsetToRight < 0 : offsetToRight > 0);

                int offsetX = x - startX;
                int offsetY = y - startY;
                // Rows change only when the table is not bound and the pointer has moved farther
                // vertically than horizontally since the drag began. A bound table can only change
                // its columns here.
                if (!resizingTable.BoundTable.IsBinding() && Math.Abs(offsetY) > Math.Abs(offsetX))
                {
                    // The handle's X goes back to its start so a switch to row resizing does not
                    // keep a stale column position.
                    this.m_nTResizeX = m_nTResizeStartX;
                    // row
                    if (shrinkRow)
                    {
                        // When shrinking, the hit row itself is excluded. Example: data starting
                        // at row 5 and pointer on row 8 gives 3 rows. The handle moves to the top
                        // of the hit row.
                        rowCnt = Math.Max(rowIndex - selectionStartRow2, minRowCount);
                        rowUpdate = true;
                        this.m_nTResizeY = cellY;
                    }
                    else if (growRow)
                    {
                        // When growing, the hit row is included. Example: data starting at row 5
                        // and pointer on row 8 gives 4 rows. The handle moves to the hit row's
                        // bottom edge.
                        rowCnt = Math.Max(rowIndex - selectionStartRow2 + 1, minRowCount);
                        rowUpdate = true;
                        this.m_nTResizeY = cellY + cellHeight;
                    }
                }
                else
                {
                    // The handle's Y goes back to its start while columns are being resized.
                    this.m_nTResizeY = m_nTResizeStartY;
                    // column
                    if (shrinkColumn)
                    {
                        // Same rule as for rows. The handle moves to the edge of the hit column
                        // nearest the table: the left edge, or the right edge in right-to-left
                        // layout.
                        colCnt = Math.Max(columnIndex - selectionStartColumn2, minColumnCount);
                        rowUpdate = true;
                        if (bTRtL)
                            this.m_nTResizeX = cellX + cellWidth;
                        else
                            this.m_nTResizeX = cellX;
                    }
                    else if (growColumn)
                    {
                        // When growing, the hit column is included and the handle moves to its far
                        // edge.
                        colCnt = Math.Max(columnIndex - selectionStartColumn2 + 1, minColumnCount);
                        rowUpdate = true;
                        if (bTRtL)
                            this.m_nTResizeX = cellX;
                        else
                            this.m_nTResizeX = cellX + cellWidth;
                    }
                }

                // if new range is get
                if (rowUpdate)
                {
                    // The flag name notwithstanding, rowUpdate is set for column changes too.
                    // Feedback is repainted whenever either count changed.
                    hasActiveSelection = true;

                    //clear old
                    DrawDefaultDragFeedback(tableResizeStartRow, tableResizeStartColumn, selectionStartRow2, selectionStartColumn2, selectionRowSpan, selectionColumnSpan);

                    // Only the spans change. The feedback is drawn once at the old spans and once
                    // at the new spans so the preview follows the counts.
                    selectionRowSpan = rowCnt;
                    selectionColumnSpan = colCnt;

                    //paint new
                    DrawDefaultDragFeedback(tableResizeStartRow, tableResizeStartColumn, selectionStartRow2, selectionStartColumn2, selectionRowSpan, selectionColumnSpan);
                }
            }
        }

        /// <summary>
        /// Reads one generated value from a series accessor. Any exception becomes an empty string,
        /// so building tooltip text never aborts the drag.
        /// </summary>
        private object ReadCellValue(ICellGridAccessor calcInfo, int index)
        {
            try
            {
                return calcInfo.GetCellValue(index);
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// Computes the tooltip preview and the copy flag for a fill that runs along rows, one
        /// column at a time from tempStartColumn up to but not including tempEndColumn. When
        /// isSeriesFill is true, the worksheet auto-fill engine supplies a single value. Otherwise
        /// a series generator is walked column by column. isCopy is only ever OR-ed, so callers
        /// must start it false.
        /// </summary>
        private void FillRange(GeneralFormatter fillFormatter, SheetView sheetview, CellRange selectionRange, int tempStartColumn, int tempEndColumn, int tempStartRow, int tempEndRow, bool isSeriesFill, bool considerAutoFillValue, bool useGeneralFormat, bool isTouchStatus, FillDirection direction, int maxItemCount, ref bool isCopy, ref string toolTipStr, bool setToolTipText = true)
        {
            if (isSeriesFill)
            {
                if (considerAutoFillValue)
                {
                    // The auto-fill target runs from the source's top row to the last filled row
                    // (tempEndRow is exclusive, hence the -1) across the filled columns.
                    var reference = new GrapeCity.Spreadsheet.Reference(selectionRange.Row, tempStartColumn, tempEndRow - 1, tempEndColumn - 1);
                    GrapeCity.Spreadsheet.AutoFillType autoFillType;
                    GrapeCity.Spreadsheet.NumberFormat numberFormat;
                    object autofillValue = UIHelper.GetAutoFillValue(sheetview.Worksheet, selectionRange.ToReference(), reference, out autoFillType, out numberFormat);
                    if (setToolTipText)
                    {
                        toolTipStr = FormatFillValue(autofillValue, useGeneralFormat ? NumberFormat.General : numberFormat, sheetview.Worksheet.Workbook);
                    }
                    // Any auto-fill type other than Series marks the operation as a copy.
                    isCopy |= autoFillType != AutoFillType.Series;
                }
            }
            else
            {
                // The generator is always built for FillDirection.Down, whatever the direction
                // argument is. The direction argument is used only when mapping preview cells back
                // to their source.
                FillSeriesGenerator ci = new FillSeriesGenerator(sheetview, selectionRange, FillDirection.Down, this.CustomFillSeriesList, isTouchStatus || useGeneralFormat);
                
                for (int j = tempStartColumn; j < tempEndColumn; j++)
                {
                    // Each column gets its own series collection, indexed from zero at the first
                    // filled column.
                    SeriesCollection2 items = ci.GetSeriesCollection(j - tempStartColumn);
                    int rangeStartR = tempStartRow;
                    int nth = 0;
                    // The collection's series are cycled until the filled rows are used up.
                    // Example: series lengths 2 and 1 and 5 rows to fill use the series in order
                    // 2, 1, 2, and nth counts these passes.
                    while (rangeStartR < tempEndRow)
                    {
                        for (int i = 0; i < items.Count && rangeStartR < tempEndRow; i++)
                        {
                            var dataItem = items.GetSeries(i);
                            // A series that is not a ListSeries is treated as a copy.
                            isCopy |= !(dataItem is ListSeries);

                            if (setToolTipText)
                            {
                                if (considerAutoFillValue)
                                {
                                    for (int itemIndex = 0; itemIndex < dataItem.Count && rangeStartR < tempEndRow; itemIndex++, rangeStartR++)
                                    {
                                        // Only the first filled column updates the tooltip. Each
                                        // row overwrites it, so the final text belongs to the last
                                        // filled row of that column.
                                        if (j == tempStartColumn)
                                        {
                                            int row;
                                            int column;
                                            MapFillSourceCell(sheetview, selectionRange, direction, rangeStartR, j, out row, out column);
                                            // Cells whose mapped source holds an expression get no
                                            // preview (null), since the generated value would not
                                            // show the formula's result.
                                            bool hasExpression = row != -1 && column != -1 && sheetview.Worksheet != null && sheetview.Worksheet.GetExpression(row, column) != null;
                                            toolTipStr = hasExpression
                                                ? null
                                                : useGeneralFormat
                                                    ? fillFormatter.FormatValue(ReadCellValue(dataItem, itemIndex + dataItem.Count * nth))
                                                    : GetFillPreviewText(sheetview, selectionRange, direction, rangeStartR, j, ReadCellValue(dataItem, itemIndex + dataItem.Count * nth));
                                        }
                                    }
                                }
                                else
                                {
                                    // Without per-value previews, the row cursor jumps by the
                                    // series length, capped at maxItemCount, so the loop still
                                    // ends.
                                    rangeStartR += Math.Min(dataItem.Count, maxItemCount);
                                }
                            }
                        }
                        // nth scales the read index (itemIndex + Count * nth) so later passes read
                        // further values of the same series instead of repeating the first ones.
                        nth++;
                    }
                }
            }
        }

        /// <summary>
        /// Updates the drag-fill preview for pointer (x, y). The pointer's cell is compared with
        /// the fixed source to build a candidate range extended up, down, left or right, in that
        /// order of precedence. If that range differs from the one last shown and does not reach
        /// pinned rows or columns, the method stores it and, when fill is armed with undo allowed,
        /// computes direction, fill kind, tooltip and cursor. Finally it redraws the feedback from
        /// the old range to the new one.
        /// </summary>
        protected void ContinueDragFilling(int x, int y)
        {
            SheetView sheetview = GetSheetView();
            if (sheetview == null)
                return;
            // The hit tests are relative to the anchor panes saved by StartDragFilling.
            BandRange rowpane = GetRowHitPane(dragFillAnchorRow, y, true);
            ColumnSegment columnpane = GetColumnHitPane(dragFillAnchorColumn, x, true);
            CellSpanInfo ccp = GetSpanRange(dragFillAnchorRow, dragFillAnchorColumn, x, y);
            int nRowCount = sheetview.RowCount;
            int nColumnCount = sheetview.ColumnCount;
            int rowIndex,columnIndex;
            // oRow, oColumn, oRowCount and oColumnCount snapshot the range currently shown, so a
            // change can be detected and the old feedback redrawn. The base* values start as the
            // fixed source and become the candidate range.
            int oRow = columnSelectionRow, oColumn = columnSelectionColumn, oRowCount = columnSelectionRowSpan, oColumnCount = columnSelectionColumnSpan;
            int baseRow = selectionStartRow, baseColumn = selectionStartColumn, baseRowC = horizontalZoom, baseColC = selectionColumnCount;
            if (rowpane != null && columnpane != null)
            {
                // As in table resizing, a span hit whose Mode is neither 1 nor 2 supplies the row
                // and column. Otherwise the row band's Origin and the column segment's Index are
                // used.
                if (ccp != null && ccp.Mode != 1 && ccp.Mode != 2)
                {
                    rowIndex = ccp.Level;
                    columnIndex = ccp.Depth;
                }
                else
                {
                    rowIndex = rowpane.Origin;
                    columnIndex = columnpane.Index;
                }
                // Pointer above the source: the range grows upward and keeps the source's bottom
                // edge, and upward fills win over every other direction.
                if (0 <= selectionStartRow && rowIndex < selectionStartRow)
                {
                    if (!this.spreadControl.DragFillDataOnly)
                    {
                        bool anyModelViewSet = sheetview.Models.IsAnyRowViewIndexSet() || sheetview.Models.IsAnyColumnViewIndexSet();
                        CellRange spanModelRange = null;
                        if (selectionStartColumn > -1 && selectionStartRow > -1)
                            spanModelRange = sheetview.SpanModel.Find(selectionStartRow, selectionStartColumn);
                        if (!anyModelViewSet && spanModelRange != null && spanModelRange.RowCount > 1)
                        {
                            // With a multi-row span and no view indexes, the top edge moves in
                            // whole source heights. Example: source at row 10 with height 3 and
                            // pointer at row 6 gives ceil(4/3) = 2, so baseRow is 4. If that goes
                            // below 0 (source at row 4, pointer at row 0, baseRow -2), one fewer
                            // multiple is used, giving row 1.
                            int fillMultiples = (int)Math.Ceiling((float)(selectionStartRow - rowIndex) / horizontalZoom);
                            baseRow = selectionStartRow - fillMultiples * horizontalZoom;
                            if (baseRow < 0)
                                baseRow = selectionStartRow - (fillMultiples - 1) * horizontalZoom;
                        }
                        else
                            baseRow = rowIndex;
                    }
                    else
                        baseRow = rowIndex;
                    baseColumn = selectionStartColumn;
                    // The height is measured from the new top down to the source's bottom edge.
                    // Example: baseRow 4 with the source at rows 10 to 12 gives 9 rows.
                    baseRowC = selectionStartRow + horizontalZoom - baseRow;
                    baseColC = selectionColumnCount;
                }
                else if (0 <= selectionStartRow && selectionStartRow + horizontalZoom <= rowIndex)
                {
                    // Pointer on or below the source's last row plus one: the range keeps the
                    // source's top and extends to include the pointer row.
                    baseRow = selectionStartRow;
                    baseColumn = selectionStartColumn;
                    baseRowC = rowIndex - selectionStartRow + 1;
                    baseColC = selectionColumnCount;
                }
                else if (0 <= selectionStartColumn && columnIndex < selectionStartColumn)
                {
                    // Pointer left of the source, and not above or below it: the range grows
                    // leftward and keeps the source's right edge.
                    baseRow = selectionStartRow;
                    if (IsTouchStatus && !this.spreadControl.DragFillDataOnly)
                    {
                        // when touch status, drag filling update to first corner of span
                        bool anyModelViewSet = sheetview.Models.IsAnyRowViewIndexSet() || sheetview.Models.IsAnyColumnViewIndexSet();
                        CellRange spanModelRange = null;
                        if (selectionStartColumn > -1 && selectionStartRow > -1)
                            spanModelRange = sheetview.SpanModel.Find(selectionStartRow, selectionStartColumn);
                        if (!anyModelViewSet && spanModelRange != null && spanModelRange.ColumnCount > 1)
                        {
                            // In touch mode a multi-column span moves the left edge in whole
                            // source widths, with the same step back when the result is negative.
                            int fillMultiples = (int)Math.Ceiling((float)(selectionStartColumn - columnIndex) / selectionColumnCount);
                            baseColumn = selectionStartColumn - fillMultiples * selectionColumnCount;
                            if (baseColumn < 0)
                                baseColumn = selectionStartColumn - (fillMultiples - 1) * selectionColumnCount;
                        }
                        else
                            baseColumn = columnIndex;
                    }
                    else
                        baseColumn = columnIndex;
                    baseRowC = horizontalZoom;
                    baseColC = selectionStartColumn + selectionColumnCount - baseColumn;
                }
                else if (0 <= selectionStartColumn && selectionStartColumn + selectionColumnCount <= columnIndex)
                {
                    // Pointer right of the source: the range extends through the pointer column.
                    baseRow = selectionStartRow;
                    baseColumn = selectionStartColumn;
                    baseRowC = horizontalZoom;
                    baseColC = columnIndex - selectionStartColumn + 1;
                }
                else
                {
                    // Pointer within the source's rows and columns: the candidate collapses back
                    // to the source itself.
                    baseRow = selectionStartRow;
                    baseColumn = selectionStartColumn;
                    baseRowC = horizontalZoom;
                    baseColC = selectionColumnCount;
                }
                // Everything below runs only when the candidate range differs from the one last
                // shown, so repeated moves within one cell cost nothing.
                if (baseRow != oRow || baseColumn != oColumn || baseRowC != oRowCount
                    || baseColC != oColumnCount)
                {
                    GridLayout2 cpinfo = GetViewportLayout(true);
                    // A merged cell inside the source makes the fill repeat in whole source-sized
                    // blocks. The pinned checks below then round the tested extent to those
                    // blocks.
                    bool duplicateFill = !this.spreadControl.DragFillDataOnly && sheetview.Worksheet.Layout.IsMergedCellAvailable()
                        && sheetview.Worksheet.Layout.FindMergedCell(selectionStartRow, selectionStartColumn, selectionStartRow + horizontalZoom - 1, selectionStartColumn + selectionColumnCount - 1, out _);
                    // When pinned rows exist and the vertical extent changed, a range that would
                    // reach pinned rows ends the method early. Neither the stored range nor the
                    // feedback changes.
                    if (IsPinnedRowAvailable())
                    {
                        // if the selected range is pinned row or before the pinned row area or remains on the original range, return.
                        if ((baseRow != oRow || baseRowC != oRowCount))
                        {
                            int otherStartRow = baseRow;
                            int otherEndRow = baseRow + baseRowC - 1;
                            if (duplicateFill)
                            {
                                int newHeight = baseRowC - horizontalZoom;
                                if (baseRow < selectionStartRow)
                                {
                                    // Growing upward, the extra height rounds up to whole source
                                    // heights, capped at selectionStartRow + 1. Example: height 2
                                    // and 3 extra rows round up to 4.
                                    newHeight = Math.Min(selectionStartRow + 1, ((newHeight / horizontalZoom) * horizontalZoom) + ((newHeight % horizontalZoom > 0) ? horizontalZoom : 0));
                                    otherStartRow = selectionStartRow - newHeight - 1;
                                }
                                else if (baseRowC > horizontalZoom)
                                {
                                    // Growing downward, the extra height rounds up the same way.
                                    // It is capped by the whole blocks that fit between the
                                    // source's end and the last row of the sheet.
                                    newHeight = Math.Min((sheetview.RowCount - (selectionStartRow + horizontalZoom)) / horizontalZoom * horizontalZoom,
                                                                (newHeight / horizontalZoom) * horizontalZoom + ((newHeight % horizontalZoom > 0) ? horizontalZoom : 0));
                                    otherEndRow = selectionStartRow + horizontalZoom + newHeight - 1;
                                }
                            }
                            // The candidate rows are tested against the layout's ColumnBands. If
                            // they intersect, the preview is not moved.
                            if (RangeIntersectsPinned(otherStartRow, otherEndRow, cpinfo.ColumnBands))
                                return;
                        }
                    }
                    // The column check runs only when the candidate is wider than one column and
                    // pinned columns exist. It rounds to source widths the same way.
                    if (baseColC > 1 && IsPinnedColumnAvailable())
                    {
                        // if the selected range is pinned column or before the pinned column area or remains on the original range, return.
                        if ((baseColumn != oColumn || baseColC != oColumnCount))
                        {
                            int otherStartColumn = baseColumn;
                            int otherEndColumn = baseColumn + baseColC - 1;
                            if (duplicateFill)
                            {
                                int newWidth = baseColC - selectionColumnCount;
                                if (baseColumn < selectionStartColumn)
                                {
                                    newWidth = Math.Min(selectionStartColumn + 1, ((newWidth / selectionColumnCount) * selectionColumnCount) + ((newWidth % selectionColumnCount > 0) ? selectionColumnCount : 0));
                                    otherStartColumn = selectionStartColumn - newWidth - 1;
                                }
                                else if (baseColC > selectionColumnCount)
                                {
                                    newWidth = Math.Min((sheetview.ColumnCount - (selectionStartColumn + selectionColumnCount)) / selectionColumnCount * selectionColumnCount,
                                                                (newWidth / selectionColumnCount) * selectionColumnCount + ((newWidth % selectionColumnCount > 0) ? selectionColumnCount : 0));
                                    otherEndColumn = selectionStartColumn + selectionColumnCount + newWidth - 1;
                                }
                            }
                            // The candidate columns are tested against the layout's RowBands.
                            if (RangeIntersectsPinned(otherStartColumn, otherEndColumn, cpinfo.RowBands))
                                return;
                        }
                    }

                    // The candidate becomes the shown range. This must happen before the redraw at
                    // the end, and after the pinned checks that may return early.
                    columnSelectionRow = baseRow;
                    columnSelectionColumn = baseColumn;
                    columnSelectionRowSpan = baseRowC;
                    columnSelectionColumnSpan = baseColC;
                    // Fill kind, tooltip and cursor are only computed while drag-fill is armed and
                    // undo is allowed.
                    if (dragFillArmed && this.AllowUndoInternal)
                    {
                        bool canFillDataOnly = false;
                        DragFillMode rootDragFillMode = GetRootWorkbook().RangeDragFillMode;
                        // Data-only filling applies in Series mode, in ControlSeries mode only
                        // while Ctrl is held, and in ControlCopy mode only while Ctrl is not held.
                        // Other modes leave it false.
                        switch (rootDragFillMode)
                        {
                            case DragFillMode.Series:
                            case DragFillMode.ControlSeries when (System.Windows.Forms.Control.ModifierKeys & (System.Windows.Forms.Keys.Control)) == Keys.Control:
                            case DragFillMode.ControlCopy when !((Control.ModifierKeys & Keys.Control) == Keys.Control):
                                canFillDataOnly = true;
                                break;
                        }

                        // Get Direction
                        if (this.AllowUndoInternal)
                        {
                            FillDirection direction;
                            int maxItemCount;
                            // Direction precedence is up, down, left, then right. maxItemCount is
                            // how many rows or columns lie beyond the source. Example: a 2-row
                            // source previewed as 5 rows downward gives Down with 3.
                            if (columnSelectionRow < selectionStartRow)
                            {
                                direction = FillDirection.Up;
                                maxItemCount = columnSelectionRowSpan - horizontalZoom;
                            }
                            else if (horizontalZoom < columnSelectionRowSpan)
                            {
                                direction = FillDirection.Down;
                                maxItemCount = columnSelectionRowSpan - horizontalZoom;
                            }
                            else if (columnSelectionColumn < selectionStartColumn)
                            {
                                direction = FillDirection.Left;
                                maxItemCount = columnSelectionColumnSpan - selectionColumnCount;
                            }
                            else
                            {
                                direction = FillDirection.Right;
                                maxItemCount = columnSelectionColumnSpan - selectionColumnCount;
                            }

                            // When nothing extends past the source, there is nothing to preview,
                            // and the tooltip and cursor are left unchanged.
                            if (maxItemCount > 0)
                            {
                                // The general-format path is used when the Style legacy behavior
                                // is off and parentView2 is null.
                                bool useGeneralFormat = (this.spreadControl.LegacyBehaviors & LegacyBehaviors.Style) == 0 && parentView2 == null;

                                var workbook = sheetview.Worksheet.Workbook;
                                GeneralFormatter fillFormatter = new GeneralFormatter();
                                string toolTipStr = string.Empty;

                                // Negative source coordinates are read as 0, and negative counts
                                // as the whole sheet's row or column count, giving a concrete
                                // range for the fill engines.
                                var selectionRange = new CellRange(selectionStartRow < 0 ? 0 : selectionStartRow, selectionStartColumn < 0 ? 0 : selectionStartColumn,
                                    horizontalZoom < 0 ? sheetview.RowCount : horizontalZoom, selectionColumnCount < 0 ? sheetview.ColumnCount : selectionColumnCount);
                                // A source overlapping spans is never filled as data only.
                                canFillDataOnly = canFillDataOnly && !HasSpanOverlap(selectionRange);
                                int tempStartRow = -1;
                                int tempEndRow = -1;
                                int tempStartColumn = -1;
                                int tempEndColumn = -1;
                                FillSeriesGenerator ci = null;
                                SeriesCollection2 groups = null;
                                // A pointer on a header (index -1) is passed to the series
                                // generator as its last flag, for horizontal fills the row-header
                                // case and for vertical fills the column-header case.
                                bool isRowHeaderIndex = rowIndex == -1;
                                bool isColumnHeaderIndex = columnIndex == -1;

                                bool fillSeriesAllowed = false;
                                int row = -1;
                                int column = -1;
                                bool hasExpression = false;

                                switch(direction)
                                {
                                    case FillDirection.Left:
                                        // Left fill: the source's rows, starting one column left
                                        // of it. Example: source at column 5 with maxItemCount 3
                                        // fills columns 4 down to 2.
                                        tempStartRow = selectionRange.Row;
                                        tempEndRow = selectionRange.Row + selectionRange.RowCount;
                                        tempStartColumn = selectionRange.Column - 1;
                                        tempEndColumn = tempStartColumn - maxItemCount + 1;

                                        // Ends are clamped at 0 so a fill past the sheet's left
                                        // edge stops at column 0.
                                        tempEndRow = tempEndRow < 0 ? 0 : tempEndRow;
                                        tempEndColumn = tempEndColumn < 0 ? 0 : tempEndColumn;

                                        // ControlCopy mode computes no series preview here. Its
                                        // tooltip, if any, comes from the copy branch further
                                        // down.
                                        if (rootDragFillMode != DragFillMode.ControlCopy)
                                        {
                                            if (useGeneralFormat)
                                            {
                                                if (canFillDataOnly)
                                                {
                                                    // The auto-fill target runs from the leftmost filled
                                                    // column through the source's last column, over the
                                                    // source rows.
                                                    var reference = new GrapeCity.Spreadsheet.Reference(tempStartRow, tempEndColumn, tempEndRow - 1, selectionRange.Column2);
                                                    GrapeCity.Spreadsheet.AutoFillType autoFillType;
                                                    GrapeCity.Spreadsheet.NumberFormat numberFormat;
                                                    object autofillValue = UIHelper.GetAutoFillValue(sheetview.Worksheet, selectionRange.ToReference(), reference, out autoFillType, out numberFormat);
                                                    fillSeriesAllowed |= autoFillType != AutoFillType.Series;
                                                    toolTipStr = FormatFillValue(autofillValue, dragFillIsReverse ? NumberFormat.General : numberFormat, workbook);
                                                }
                                            }
                                            else
                                            {
                                                // The generator is built for the Left direction, one
                                                // series collection per source row.
                                                ci = new FillSeriesGenerator(sheetview, selectionRange, direction, this.CustomFillSeriesList, isRowHeaderIndex || dragFillIsReverse);
                                                for (int j = tempStartRow; j < tempEndRow; j++)
                                                {
                                                    groups = ci.GetSeriesCollection(j - tempStartRow);
                                                    int rangeStartC = tempStartColumn;
                                                    int nth = 0;
                                                    while (rangeStartC >= tempEndColumn)
                                                    {
                                                        // Series are taken from last to first because
                                                        // filling runs away from the source, to the left.
                                                        for (int i = groups.Count - 1; i > -1 && rangeStartC >= tempEndColumn; i--)
                                                        {
                                                            ICellGridAccessor item = groups.GetSeries(i);
                                                            fillSeriesAllowed |= !(item is ListSeries);
                                                            // With data-only filling, every filled cell is
                                                            // visited and the first row's preview is overwritten
                                                            // each time, ending at the leftmost cell. Otherwise
                                                            // the column cursor jumps by whole series lengths,
                                                            // capped at maxItemCount.
                                                            if (canFillDataOnly)
                                                            {
                                                                for (int itemIndex = 0; itemIndex < item.Count && rangeStartC >= tempEndColumn; itemIndex++, rangeStartC--)
                                                                {
                                                                    if (j == tempStartRow)
                                                                    {
                                                                        MapFillSourceCell(sheetview, selectionRange, direction, j, rangeStartC, out row, out column);
                                                                        hasExpression = row != -1 && column != -1 && sheetview.Worksheet != null && sheetview.Worksheet.GetExpression(row, column) != null;
                                                                        toolTipStr = hasExpression
                                                                            ? null
                                                                            : dragFillIsReverse
                                                                                ? fillFormatter.FormatValue(ReadCellValue(item, itemIndex + item.Count * nth))
                                                                                : GetFillPreviewText(sheetview, selectionRange, direction, j, rangeStartC, ReadCellValue(item, itemIndex + item.Count * nth));
                                                                    }
                                                                }
                                                            }
                                                            else
                                                                rangeStartC -= Math.Min(item.Count, maxItemCount);
                                                        }
                                                        nth++;
                                                    }
                                                }
                                            }
                                        }
                                        break;
                                    case FillDirection.Right:
                                        // Right fill: columns from just past the source's right
                                        // edge, with tempEndColumn exclusive.
                                        tempStartRow = selectionRange.Row;
                                        tempEndRow = selectionRange.Row + selectionRange.RowCount;
                                        tempStartColumn = selectionRange.Column + selectionRange.ColumnCount;
                                        tempEndColumn = tempStartColumn + maxItemCount;

                                        tempEndRow = tempEndRow < 0 ? 0 : tempEndRow;
                                        tempEndColumn = tempEndColumn < 0 ? 0 : tempEndColumn;
                                        
                                        if (rootDragFillMode != DragFillMode.ControlCopy)
                                        {
                                            if (useGeneralFormat)
                                            {
                                                if (canFillDataOnly)
                                                {
                                                    // The auto-fill target runs from the source's first
                                                    // column to the last filled column.
                                                    GrapeCity.Spreadsheet.Reference reference = new GrapeCity.Spreadsheet.Reference(tempStartRow, selectionRange.Column, tempEndRow - 1, tempEndColumn - 1);
                                                    GrapeCity.Spreadsheet.AutoFillType autoFillType;
                                                    GrapeCity.Spreadsheet.NumberFormat numberFormat;
                                                    object autofillValue = UIHelper.GetAutoFillValue(sheetview.Worksheet, selectionRange.ToReference(), reference, out autoFillType, out numberFormat);
                                                    toolTipStr = FormatFillValue(autofillValue, dragFillIsReverse ? NumberFormat.General : numberFormat, workbook);
                                                    fillSeriesAllowed |= autoFillType != AutoFillType.Series;
                                                }
                                            }
                                            else
                                            {
                                                ci = new FillSeriesGenerator(sheetview, selectionRange, direction, this.CustomFillSeriesList, isRowHeaderIndex || dragFillIsReverse);
                                                for (int j = tempStartRow; j < tempEndRow; j++)
                                                {
                                                    groups = ci.GetSeriesCollection(j - tempStartRow);
                                                    int rangeStartC = tempStartColumn;
                                                    int nth = 0;
                                                    // Series are taken in their natural order, and the
                                                    // last first-row cell reached gives the preview.
                                                    while (rangeStartC < tempEndColumn)
                                                    {
                                                        for (int i = 0; i < groups.Count && rangeStartC < tempEndColumn; i++)
                                                        {
                                                            ICellGridAccessor item = groups.GetSeries(i);
                                                            fillSeriesAllowed |= !(item is ListSeries);
                                                            if (canFillDataOnly)
                                                            {
                                                                for (int itemIndex = 0; itemIndex < item.Count && rangeStartC < tempEndColumn; itemIndex++, rangeStartC++)
                                                                {
                                                                    if (j == tempStartRow)
                                                                    {
                                                                        MapFillSourceCell(sheetview, selectionRange, direction, j, rangeStartC, out row, out column);
                                                                        hasExpression = row != -1 && column != -1 && sheetview.Worksheet != null && sheetview.Worksheet.GetExpression(row, column) != null;
                                                                        toolTipStr = hasExpression
                                                                            ? null
                                                                            : dragFillIsReverse
                                                                                ? fillFormatter.FormatValue(ReadCellValue(item, itemIndex + item.Count * nth))
                                                                                : GetFillPreviewText(sheetview, selectionRange, direction, j, rangeStartC, ReadCellValue(item, itemIndex + item.Count * nth));
                                                                    }
                                                                }
                                                            }
                                                            else
                                                                rangeStartC += Math.Min(item.Count, maxItemCount);
                                                        }
                                                        nth++;
                                                    }
                                                }
                                            }
                                        }
                                        break;
                                    case FillDirection.Up:
                                        // Up fill: rows from just above the source up to
                                        // tempEndRow inclusive. Example: source at row 6 with
                                        // maxItemCount 2 fills rows 5 and 4.
                                        tempStartRow = selectionRange.Row - 1;
                                        tempEndRow = tempStartRow - maxItemCount + 1;
                                        tempStartColumn = selectionRange.Column;
                                        tempEndColumn = selectionRange.Column + selectionRange.ColumnCount;

                                        tempEndRow = tempEndRow < 0 ? 0 : tempEndRow;
                                        tempEndColumn = tempEndColumn < 0 ? 0 : tempEndColumn;

                                        if (rootDragFillMode != DragFillMode.ControlCopy)
                                        {
                                            if (useGeneralFormat)
                                            {
                                                if (canFillDataOnly)
                                                {
                                                    // The auto-fill target runs from the topmost filled
                                                    // row through the source's last row.
                                                    GrapeCity.Spreadsheet.Reference reference = new GrapeCity.Spreadsheet.Reference(tempEndRow, tempStartColumn, selectionRange.Row2, tempEndColumn - 1);
                                                    GrapeCity.Spreadsheet.AutoFillType autoFillType;
                                                    GrapeCity.Spreadsheet.NumberFormat numberFormat;
                                                    object autofillValue = UIHelper.GetAutoFillValue(sheetview.Worksheet, selectionRange.ToReference(), reference, out autoFillType, out numberFormat);
                                                    toolTipStr = FormatFillValue(autofillValue, dragFillIsReverse ? NumberFormat.General : numberFormat, workbook);
                                                    fillSeriesAllowed |= autoFillType != AutoFillType.Series;
                                                }
                                            }
                                            else
                                            {
                                                ci = new FillSeriesGenerator(sheetview, selectionRange, direction, this.CustomFillSeriesList, isColumnHeaderIndex || dragFillIsReverse);
                                                for (int j = tempStartColumn; j < tempEndColumn; j++)
                                                {
                                                    groups = ci.GetSeriesCollection(j - tempStartColumn);
                                                    int rangeStartR = tempStartRow;
                                                    int nth = 0;
                                                    // The generator is built per source column, with
                                                    // series reversed while moving up.
                                                    while (rangeStartR >= tempEndRow)
                                                    {
                                                        for (int i = groups.Count - 1; i > -1 && rangeStartR >= tempEndRow; i--)
                                                        {
                                                            ICellGridAccessor item = groups.GetSeries(i);
                                                            fillSeriesAllowed |= !(item is ListSeries);
                                                            if (canFillDataOnly)
                                                            {
                                                                for (int itemIndex = 0; itemIndex < item.Count && rangeStartR >= tempEndRow; itemIndex++, rangeStartR--)
                                                                {
                                                                    if (j == tempStartColumn)
                                                                    {
                                                                        MapFillSourceCell(sheetview, selectionRange, direction, rangeStartR, j, out row, out column);
                                                                        hasExpression = row != -1 && column != -1 && sheetview.Worksheet != null && sheetview.Worksheet.GetExpression(row, column) != null;
                                                                        toolTipStr = hasExpression
                                                                            ? null
                                                                            : dragFillIsReverse
                                                                                ? fillFormatter.FormatValue(ReadCellValue(item, itemIndex + item.Count * nth))
                                                                                : GetFillPreviewText(sheetview, selectionRange, direction, rangeStartR, j, ReadCellValue(item, itemIndex + item.Count * nth));
                                                                    }
                                                                }
                                                            }
                                                            else
                                                                rangeStartR -= Math.Min(item.Count, maxItemCount);
                                                        }
                                                        nth++;
                                                    }
                                                }
                                            }
                                        }
                                        break;
                                    case FillDirection.Down:
                                        // Down fill: rows from just below the source, with
                                        // tempEndRow exclusive.
                                        tempStartRow = selectionRange.Row + selectionRange.RowCount;
                                        tempEndRow = tempStartRow + maxItemCount;
                                        tempStartColumn = selectionRange.Column;
                                        tempEndColumn = selectionRange.Column + selectionRange.ColumnCount;

                                        tempEndRow = tempEndRow < 0 ? 0 : tempEndRow;
                                        tempEndColumn = tempEndColumn < 0 ? 0 : tempEndColumn;

                                        if (rootDragFillMode != DragFillMode.ControlCopy)
                                        {
                                            // The shared helper is given useGeneralFormat as
                                            // isSeriesFill, canFillDataOnly as
                                            // considerAutoFillValue, dragFillIsReverse as its
                                            // useGeneralFormat, and isColumnHeaderIndex as
                                            // isTouchStatus. This matches the roles these values
                                            // play in the inline Up case.
                                            FillRange(fillFormatter, sheetview, selectionRange, tempStartColumn, tempEndColumn, tempStartRow, tempEndRow, useGeneralFormat, canFillDataOnly, dragFillIsReverse, isColumnHeaderIndex, direction, maxItemCount, ref fillSeriesAllowed, ref toolTipStr);
                                        }
                                        break;
                                }

                                // The kind is Action1 only when data-only filling applies and at
                                // least one series or auto-fill result counts as a copy. Otherwise
                                // it is Action0.
                                if (canFillDataOnly && fillSeriesAllowed)
                                    this.dragFillKind = Action2.Action1;
                                else
                                    this.dragFillKind = Action2.Action0;

                                // When the drag is not a data fill, the tooltip shows the source
                                // value that the pointer's cell repeats.
                                if (!canFillDataOnly)
                                {
                                    object val = null;
                                    // For vertical fills the first source column is used, and for
                                    // horizontal fills the first source row, so only the axis
                                    // being filled follows the pointer.
                                    int col2 = columnIndex;
                                    int row2 = rowIndex;
                                    if (direction == FillDirection.Up || direction == FillDirection.Down)
                                        col2 = selectionRange.Column;
                                    if (direction == FillDirection.Left || direction == FillDirection.Right)
                                        row2 = selectionRange.Row;
                                    // The pointer's cell is mapped back to the source cell it
                                    // would repeat.
                                    MapFillSourceCell(sheetview, selectionRange, direction, row2, col2, out row, out column);
                                    // In the reverse case, source cells holding an expression show
                                    // no tooltip. Other values use the general formatter.
                                    if (dragFillIsReverse)
                                    {
                                        if (sheetview.GetExpression(row, column) != null)
                                            toolTipStr = null;
                                        else
                                        {
                                            val = sheetview.GetValue(row, column);
                                            toolTipStr = fillFormatter.FormatValue(val);
                                        }
                                    }
                                    else
                                    {
                                        if (sheetview.GetExpression(row, column) != null)
                                            toolTipStr = null;
                                        else
                                        {
                                            // With the general format on a worksheet-backed model,
                                            // the worksheet's own display text is used, looked up
                                            // through the model row and column. Otherwise the
                                            // cell's formatter is used.
                                            if (useGeneralFormat && sheetview.IsWorksheetDataModel)
                                            {
                                                val = sheetview.GetValue(row, column);
                                                toolTipStr = ((GrapeCity.Spreadsheet.Worksheet)sheetview.Worksheet).GetText(sheetview.GetModelRowFromViewRow(row), sheetview.GetModelColumnFromViewColumn(column));
                                            }
                                            else
                                            {
                                                val = sheetview.GetValue(row, column);
                                                toolTipStr = GetFillPreviewText(sheetview, selectionRange, direction, row, column, val);
                                            }
                                        }
                                    }
                                }
                                // Add ToolTip
                                toolTip.Text = toolTipStr;

                                // The tooltip is placed at the cell at the fill's end values. For
                                // Right and Down those are exclusive, so this is the cell just
                                // past the fill. For Left and Up it is the farthest filled cell.
                                Point pt = GetTooltipLocation(sheetview, dragFillAnchorRow, dragFillAnchorColumn, tempEndRow, tempEndColumn);

                                // Set the ToolTip text and display it.
                                if (!toolTip.Visible && !string.IsNullOrEmpty(toolTipStr))
                                    ShowTextTip(this.spreadControl.PointToScreen(pt), true, toolTipStr, true, F9KeyCode, false, false);
                                else
                                {
                                    // A tooltip that is already visible, or text that is null or
                                    // empty, is not shown again. The existing tooltip is only
                                    // moved and repainted.
                                    toolTip.MultipleLines = false;
                                    toolTip.Location = this.spreadControl.PointToScreen(pt);
                                    toolTip.Invalidate();
                                    toolTip.Update();
                                }

                                // The fill cursor is shown only in modes from ControlSeries up
                                // while Ctrl is held. Custom FillCursor and NormalCursor take
                                // precedence over the built-in ones.
                                if (this.dragFillMode >= DragFillMode.ControlSeries && (((Control.ModifierKeys & Keys.Control) != 0)))
                                    this.spreadControl.Cursor = FillCursor != null ? FillCursor : DragFillCursorHolder.Cursor;
                                else
                                    this.spreadControl.Cursor = NormalCursor != null ? NormalCursor : DefaultCursorHolder.Cursor;
                            }
                        }
                    }

                    // Feedback is drawn at the previous range and then at the new one, the same
                    // old-then-new order that ContinueTableResizing uses to clear and repaint.
                    DrawCopyDragFeedback(dragFillAnchorRow, dragFillAnchorColumn, oRow, oColumn, oRowCount, oColumnCount);
                    DrawCopyDragFeedback(dragFillAnchorRow, dragFillAnchorColumn, baseRow, baseColumn, baseRowC, baseColC);
                }
                // When the pointer is back on the source's top-left cell, the fill tooltip is
                // hidden.
                if (rowIndex == selectionStartRow && columnIndex == selectionStartColumn)
                    //clear filling tooltip
                    HideTextTip();
            }
        }
        
        /// <summary>
        /// Returns strings as they are, so auto-fill text values keep their text. Any other value
        /// is formatted with the number format.
        /// </summary>
        private string FormatFillValue(object val, GrapeCity.Spreadsheet.NumberFormat nf, GrapeCity.Spreadsheet.Workbook workbook)
        {
            string strVal = val as string;
            if (strVal != null)
                return strVal;
            else
                return FormatWithNumberFormat(val, nf, workbook);
        }
        /// <summary>
        /// Formats a value with a number format. An empty format falls back to ToString, and a null
        /// value gives an empty string.
        /// </summary>
        private string FormatWithNumberFormat(object val, GrapeCity.Spreadsheet.NumberFormat nf, GrapeCity.Spreadsheet.Workbook workbook)
        {
            if (!nf.IsEmpty())
            {
                // Formatting uses the workbook set's culture. A failed format gives an empty
                // string rather than throwing.
                FormatResult result = nf.GetFormatter(workbook, workbook.WorkbookSet.Culture).Format(val, default(GrapeCity.Spreadsheet.FormatOptions));
                if (!result.Success)
                    return "";
                return result.Text;
            }
            else if(val != null)
                return val.ToString();
            return "";
        }
        /// <summary>
        /// Returns the client point for the fill tooltip. This is the top-left corner of the
        /// span-aware bounds of cell (row, column) in the given panes. When those bounds are empty,
        /// it uses the cursor position offset by 4 zoomed pixels, clamped into a rectangle taken
        /// from the viewport layout.
        /// </summary>
        private System.Drawing.Point GetTooltipLocation(SheetView sheetview, int rowPane, int columnPane, int row, int column)
        {
            System.Drawing.Point pt = new System.Drawing.Point(0, 0);
            Rectangle nRange = Rectangle.Empty;
            Rectangle nClip = Rectangle.Empty;
            // A cell inside a span is widened to the whole span so the tooltip aligns with the
            // span's corner.
            CellRange selection = sheetview.GetSpanAwareRange(new CellRange(row, column, 1, 1));
            nRange = GetCellRangeBounds(selection, rowPane, columnPane, ref nClip, true);
            if (nRange != Rectangle.Empty)
                pt = new System.Drawing.Point(nRange.X, nRange.Y);
            else
            {
                // set tooltip position by cursor
                pt = this.spreadControl.PointToClient(new System.Drawing.Point((int)(System.Windows.Forms.Cursor.Position.X + 4f * this.spreadControl.BaseZoomFactor), (int)(System.Windows.Forms.Cursor.Position.Y + 4f * this.spreadControl.BaseZoomFactor)));

                // The clamp rectangle starts at the viewport origin plus the content size. Its
                // size is the viewport size minus the content size and the header width and
                // height.
                GridLayout2 cpinfo = GetViewportLayout(true);
                Rectangle activeClientRect = new Rectangle(cpinfo.ViewportX + cpinfo.ContentWidth, cpinfo.ViewportY + cpinfo.ContentHeight, cpinfo.ViewportWidth - cpinfo.ContentWidth - cpinfo.RowHeaderWidth, cpinfo.ViewportHeight - cpinfo.ContentHeight - cpinfo.RowHeaderHeight);

                if (pt.X > activeClientRect.Right)
                    pt.X = activeClientRect.Right;
                else if (pt.X < activeClientRect.Left)
                    pt.X = activeClientRect.Left;
                if (pt.Y > activeClientRect.Bottom)
                    pt.Y = activeClientRect.Bottom;
                else if (pt.Y < activeClientRect.Top)
                    pt.Y = activeClientRect.Top;
            }
            return pt;
        }
        /// <summary>
        /// Get the formatted value of some cell of range.
        /// </summary>
        /// <param name="sheetview">sheetview</param>
        /// <param name="tableRange">autofill range</param>
        /// <param name="dir">Autofill Direction</param>
        /// <param name="targetRow">current cell's row</param>
        /// <param name="targetColumn">current cell's column</param>
        /// <param name="val">current calculated value</param>
        /// <returns>current calculated value's string</returns>
        private string GetFillPreviewText(SheetView sheetview, CellRange tableRange, FillDirection dir, int targetRow, int targetColumn, object val)
        {
            // The formatter comes from the source cell the target repeats, not from the target
            // cell, so the preview keeps the source's formatting.
            int row = -1, column = -1;
            MapFillSourceCell(sheetview, tableRange, dir, targetRow, targetColumn, out row, out column);
            // Without a formatter the value's ToString is used, and a null value gives null, which
            // means no tooltip.
            IFormatter formatter = sheetview.GetFormatter(row, column);
            if (formatter != null)
                return formatter.Format(val);
            else if (val != null)
            {
                return val.ToString();
            }
            return null;
        }

        /// <summary>
        /// Maps a filled cell to the source cell whose content it repeats, cycling through the
        /// source along the fill axis. A row or column of -1 in the range becomes 0, and a count of
        /// -1 becomes the sheet's full count. The coordinate not on the fill axis is only clamped
        /// at 0.
        /// </summary>
        private static void MapFillSourceCell(SheetView sheetview, CellRange tableRange, FillDirection dir, int targetRow, int targetColumn, out int row, out int column)
        {
            int rangeRow = (int)tableRange.Row == -1 ? 0 : tableRange.Row;
            int rangeColumn = (int)tableRange.Column == -1 ? 0 : tableRange.Column;
            int rangeRowCount = (int)tableRange.RowCount == -1 ? sheetview.RowCount : tableRange.RowCount;
            int rangeColumnCount = (int)tableRange.ColumnCount == -1 ? sheetview.ColumnCount : tableRange.ColumnCount;
            row = targetRow > 0 ? targetRow : 0;
            column = targetColumn > 0 ? targetColumn : 0;
            // Down example: source at rows 2 to 4 (count 3) and target row 7 gives 2 + (5 % 3) =
            // 4.
            if (dir == FillDirection.Down || dir == FillDirection.Up)
            {
                if (dir == FillDirection.Down)
                    row = rangeRow + (targetRow - rangeRow) % rangeRowCount;
                else
                {
                    // Up counts from the source's last row. Example: source at rows 5 and 6 makes
                    // rangeRow 6. Target row 4 gives 6 - (2 % 2) = 6, and target row 3 gives 6 -
                    // (3 % 2) = 5.
                    rangeRow = rangeRow + rangeRowCount - 1;
                    row = rangeRow - (rangeRow - targetRow) % rangeRowCount;
                }
            }
            if (dir == FillDirection.Right || dir == FillDirection.Left)
            {
                // Right mirrors Down for columns. Example: source columns 0 and 1 with target
                // column 5 gives 0 + (5 % 2) = 1.
                if (dir == FillDirection.Right)
                    column = rangeColumn + (targetColumn - rangeColumn) % rangeColumnCount;
                else
                {
                    // Left counts back from the source's last column, as Up does for rows.
                    rangeColumn = rangeColumn + rangeColumnCount - 1;
                    column = rangeColumn - (rangeColumn - targetColumn) % rangeColumnCount;
                }
            }
        }
    }
}
