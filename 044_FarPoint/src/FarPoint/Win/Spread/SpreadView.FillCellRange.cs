/*
 * Drives the live preview of a drag-fill. As the pointer moves, ContinueDragFilling works out the
 * target block from the source selection and stores it in the LastFill* properties. It builds a
 * tip showing the value the farthest target cell would get, then invalidates the old and new
 * areas. Tip values come from the GrapeCity auto-fill engine or from FillSeriesBuilder groups,
 * with MapFillCell mapping a target cell back to its source cell. IsSeriesFill and FillState, set
 * during the drag, are later turned into fill options by ToAutoFillType and GetFillFlags.
 * StopTableResizing separately commits a table resize and resets that drag's state.
 */
using System;
using System.Drawing;
using System.Runtime.Serialization;
using System.Windows.Forms;
using FarPoint.Win.Spread.UndoRedo;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread
{
    public partial class SpreadView : ISerializable, IDisposable, IFormulaContext
    {
        /// <summary>
        /// Computes the downward-fill tip text and series flag for target rows rowIndex..rowEnd-1
        /// and columns columnIndex..columnEnd-1. Results come back through the ref parameters;
        /// tipText is only written when updateTip is true. isSeriesFill is only ever OR-ed, never
        /// cleared, so the caller must reset it first. In the style-ignored path the engine
        /// computes the value for the whole range in one call. Otherwise the series groups are
        /// walked cell by cell, so tipText ends up holding the value for the last row reached in
        /// the first target column.
        /// </summary>
        private void FillCellRange(FarPoint.Win.Spread.Model.GeneralFormatter formatter, SheetView view, CellRange source, int columnIndex, int columnEnd, int rowIndex, int rowEnd, bool isStyleModelIgnored, bool isChain, bool useGeneralFormat, bool isVirtual, FillDirection direction, int fillCount, ref bool isSeriesFill, ref string tipText, bool updateTip = true)
        {
            if (isStyleModelIgnored)
            {
                if (isChain)
                {
                    // The reference runs from the source's first row to the last filled row, so it
                    // spans the source plus every filled row. rowEnd and columnEnd are exclusive,
                    // hence the -1.
                    GrapeCity.Spreadsheet.Reference sourceRange = new GrapeCity.Spreadsheet.Reference(source.Row, columnIndex, rowEnd - 1, columnEnd - 1);
                    GrapeCity.Spreadsheet.AutoFillType type;
                    GrapeCity.Spreadsheet.NumberFormat numberFormat;
                    object value = GrapeCity.Spreadsheet.UI.UIHelper.GetAutoFillValue((GrapeCity.Spreadsheet.IWorksheet)view.Worksheet, source.ToReference(), sourceRange, out type, out numberFormat);

                    if (updateTip)
                    {
                        // With useGeneralFormat the engine's number format is replaced by General,
                        // so the tip shows the raw value rather than the formatted text.
                        tipText = FormatFillValue(value, useGeneralFormat ? GrapeCity.Spreadsheet.NumberFormat.General : numberFormat, view.Worksheet.Workbook);
                    }
                    // Any auto-fill result other than plain copying marks the drag as a series
                    // fill.
                    isSeriesFill |= type != GrapeCity.Spreadsheet.AutoFillType.CopyCells;
                }
            }
            else
            {
                // The builder is always created for FillDirection.Down here, whatever direction is
                // passed in. It returns one series group per source column, indexed by m.
                FillSeriesBuilder fillData = new FillSeriesBuilder(view, source, FillDirection.Down, CustomFillSeriesList, isVirtual || useGeneralFormat);
                for (int j = columnIndex, m = 0; j < columnEnd; j++, m++)
                {
                    FillSeriesList group = fillData.GetGroup(m);
                    // Each pass of this loop walks the group once; repeat counts the completed
                    // passes so series indexes keep increasing past the source length.
                    for (int n = rowIndex, repeat = 0; n < rowEnd; repeat++)
                    {
                        for (int l = 0; l < group.Count && ((n < rowEnd)); l++)
                        {
                            IRowLayout entry = group.Get(l);
                            // Any entry that is not a custom-list series marks the fill as a
                            // series fill.
                            isSeriesFill |= !(entry is CustomListFillSeries);

                            if (updateTip)
                            {
                                if (isChain)
                                {
                                    // Each entry covers entry.RowCount consecutive target rows. k
                                    // indexes into the entry and n advances through the target
                                    // rows.
                                    for (int k = 0; k < entry.RowCount && (n < rowEnd); k++, n++)
                                    {
                                        // Only the first target column produces tip text; the
                                        // other columns are walked only to keep n and the series
                                        // flag in step.
                                        if (j == columnIndex)
                                        {
                                            int mappedRow, mappedColumn;
                                            // A target cell whose mapped source cell holds a
                                            // formula gets a null tip, which the caller treats as
                                            // no tip.
                                            MapFillCell(view, source, direction, n, j, out mappedRow, out mappedColumn);
                                            bool hasExpression = mappedRow != -1 && mappedColumn != -1 && view.Worksheet != null &&
                                                ((GrapeCity.Spreadsheet.WorksheetBase)view.Worksheet).GetExpression(mappedRow, mappedColumn) != null;
                                            // The series index is k + RowCount * repeat. For
                                            // example, with RowCount 2 on the second pass (repeat
                                            // 1), k 0 reads index 2, the third generated value.
                                            tipText = hasExpression ? null : useGeneralFormat ? formatter.FormatValue(TryGetCellValue(entry, k + entry.RowCount * repeat)) :
                                                GetFillTipText(view, source, direction, n, j, TryGetCellValue(entry, k + entry.RowCount * repeat));
                                        }
                                    }
                                }
                                else
                                {
                                    // Without chaining no values are needed, so n jumps past the
                                    // entry by at most fillCount rows.
                                    n += Math.Min(entry.RowCount, fillCount);
                                }
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Called on each pointer move during a fill drag, with client coordinates. It turns the
        /// pointer position into a target block anchored on the source selection. When that block
        /// changes, it stores the block, refreshes the preview tip and cursor, and repaints both
        /// the old and new blocks.
        /// </summary>
        protected void ContinueDragFilling(int x, int y)
        {
            SheetView view = GetSheetView();
            if (view == null)
                return;

            SheetSegment rowViewAtY = FindRowSegment(DragAnchorRow, y, true);
            AxisBand colViewAtX = FindColumnSegment(DragAnchorColumn, x, true);
            // A span result is used as the pointer cell unless its Kind is 1 or 2; otherwise the
            // indexes of the segments under the pointer are used.
            CellSpan range2 = GetCellEnd(DragAnchorRow, DragAnchorColumn, x, y);

            int r;
            // The previous block is captured so a change can be detected and the old highlight can
            // be repainted after the new one is stored.
            int oldRow = LastFillRow;
            int oldColumn = LastFillColumn;
            int oldRowSpan = LastFillRowSpan;
            int oldColumnSpan = LastFillColumnSpan;
            int selectRow = FillRangeRow;
            int selectColumn = act;
            // The source block's row count is read from CachedWidth and its column count from
            // CachedHeight; these stay the fill-size defaults when the pointer is still inside the
            // source.
            int fillPreRowSpanCount = CachedWidth;
            int fillPreColumnSpanCount = CachedHeight;
            int lastSelectedCellColumn = selectColumn;
            int fillRow = fillPreRowSpanCount;
            int fillColumn = fillPreColumnSpanCount;
            // Nothing happens unless the pointer lies over both a row segment and a column
            // segment.
            if ((rowViewAtY != null) && (colViewAtX != null))
            {
                int viewRow;
                int viewCol;
                if ((range2 != null) && (range2.Kind != 1) && (range2.Kind != 2))
                {
                    viewRow = range2.Row;
                    viewCol = range2.Column;
                }
                else
                {
                    viewRow = rowViewAtY.Index;
                    viewCol = colViewAtX.Index;
                }

                //start by the row.
                if ((selectRow >= 0 && viewRow < selectRow))
                {
                    // When the source is a vertical span and no row or column view index is set,
                    // the top edge snaps to whole multiples of the source height so repeated spans
                    // stay aligned.
                    if (spreadControl.DragFillDataOnly == false)
                    {
                        bool hasRowViewIndexSet = view.Models.IsAnyRowViewIndexSet();
                        bool hasColumnViewIndexSet = view.Models.IsAnyColumnViewIndexSet();
                        CellRange cr = null;
                        if (selectColumn > -1 && selectRow > -1)
                        {
                            cr = view.SpanModel.Find(selectRow, selectColumn);
                        }
                        if (!hasRowViewIndexSet && !hasColumnViewIndexSet && cr != null && cr.RowCount > 1)
                        {
                            // Example: selectRow 10, viewRow 5, height 3 gives ceil(5/3) = 2
                            // blocks, so r = 10 - 6 = 4. If that would go below row 0 (selectRow
                            // 2, viewRow 0: r = -1), one block fewer is used, which gives r = 2.
                            int offsetRow = (int)(Math.Ceiling((float)(selectRow - viewRow) / (float)fillPreRowSpanCount));
                            r = selectRow - offsetRow * fillPreRowSpanCount;
                            if (r < 0)
                            {
                                r = selectRow - (offsetRow - 1) * fillPreRowSpanCount;
                            }
                        }
                        else
                        {
                            r = viewRow;
                        }
                    }
                    else
                    {
                        r = viewRow;
                    }
                    lastSelectedCellColumn = selectColumn;
                    // The fill covers rows r through the source's last row. With selectRow 10,
                    // height 3 and r 4 that is 9 rows, 4..12.
                    fillRow = selectRow + fillPreRowSpanCount - r;
                    fillColumn = fillPreColumnSpanCount;
                }
                else if ((selectRow >= 0) && ((selectRow + fillPreRowSpanCount <= viewRow)))
                {
                    r = selectRow;
                    lastSelectedCellColumn = selectColumn;
                    // Dragging below the source stretches the fill from the source top to the
                    // pointer row. With selectRow 10 and viewRow 15 that is 6 rows.
                    fillRow = viewRow - selectRow + 1;
                    fillColumn = fillPreColumnSpanCount;
                }
                else if ((selectColumn >= 0) && ((viewCol < selectColumn)))
                {
                    r = selectRow;
                    // Unlike the upward case, snapping to whole span widths on a leftward drag
                    // only happens when IsTouchStatus is set.
                    if (IsTouchStatus && spreadControl.DragFillDataOnly == false)
                    {
                        bool hasRowViewIndexSet = view.Models.IsAnyRowViewIndexSet();
                        bool hasColumnViewIndexSet = view.Models.IsAnyColumnViewIndexSet();
                        CellRange cr = null;
                        if (selectColumn > -1 && selectRow > -1)
                        {
                            cr = view.SpanModel.Find(selectRow, selectColumn);
                        }
                        if (!hasRowViewIndexSet && !hasColumnViewIndexSet && cr != null && cr.ColumnCount > 1)
                        {
                            // Example: selectColumn 8, viewCol 3, width 2 gives ceil(5/2) = 3, so
                            // the left edge is 8 - 6 = 2. A negative result falls back one block.
                            int offsetColumn = (int)(Math.Ceiling((float)(selectColumn - viewCol) / (float)fillPreColumnSpanCount));
                            lastSelectedCellColumn = selectColumn - offsetColumn * fillPreColumnSpanCount;
                            if (lastSelectedCellColumn < 0)
                            {
                                lastSelectedCellColumn = selectColumn - (offsetColumn - 1) * fillPreColumnSpanCount;
                            }
                        }
                        else
                        {
                            lastSelectedCellColumn = viewCol;
                        }
                    }
                    else
                    {
                        lastSelectedCellColumn = viewCol;
                    }
                    fillRow = fillPreRowSpanCount;
                    // The fill covers columns lastSelectedCellColumn through the source's last
                    // column.
                    fillColumn = selectColumn + fillPreColumnSpanCount - lastSelectedCellColumn;
                }
                else if ((selectColumn >= 0) && ((selectColumn + fillPreColumnSpanCount <= viewCol)))
                {
                    r = selectRow;
                    lastSelectedCellColumn = selectColumn;
                    fillRow = fillPreRowSpanCount;
                    fillColumn = viewCol - selectColumn + 1;
                }
                else
                {
                    // The pointer is inside or beside the source, so the block falls back to the
                    // source itself.
                    r = selectRow;
                    lastSelectedCellColumn = selectColumn;
                    fillRow = fillPreRowSpanCount;
                    fillColumn = fillPreColumnSpanCount;
                }
                // Work is only done when the target block differs from the one stored on the
                // previous move.
                if (r != oldRow || lastSelectedCellColumn != oldColumn || fillRow != oldRowSpan || fillColumn != oldColumnSpan)
                {
                    GridLayout pra = GetRowHeaderPane(true);
                    GrapeCity.Spreadsheet.Reference cr1;

                    // True only when fills are not data-only and a merged cell is found inside the
                    // source block; pinned checks then widen the range to whole source-sized
                    // blocks.
                    bool isMergedCellCheck = !spreadControl.DragFillDataOnly && ((GrapeCity.Spreadsheet.LayoutManager)view.Worksheet.LayoutManager).IsMergedCellAvailable() && ((GrapeCity.Spreadsheet.LayoutManager)view.Worksheet.LayoutManager).FindMergedCell(selectRow, selectColumn, selectRow + fillPreRowSpanCount - 1, selectColumn + fillPreColumnSpanCount - 1, out cr1);

                    if (IsPinnedRowAvailable())
                    {
                        if (r != oldRow || fillRow != oldRowSpan)
                        {
                            int ss = r;
                            int se = r + fillRow - 1;

                            if (isMergedCellCheck)
                            {
                                // fillRowOffset starts as the number of rows added beyond the
                                // source.
                                int fillRowOffset = fillRow - fillPreRowSpanCount;
                                if ((int)(r) < selectRow) //Fill toward Above
                                {
                                    // The extra rows are rounded up to a multiple of the source
                                    // height and capped at selectRow + 1. Example: selectRow 10,
                                    // height 3, fillRow 8 gives offset 5, rounded to 6, so ss = 10
                                    // - 6 - 1 = 3.
                                    fillRowOffset = Math.Min(selectRow + 1,
                                        (fillRowOffset / fillPreRowSpanCount) * fillPreRowSpanCount +
                                        ((fillRowOffset % fillPreRowSpanCount) > 0 ? fillPreRowSpanCount : 0));
                                    ss = (int)(selectRow - fillRowOffset - 1);
                                }
                                else if (fillRow > fillPreRowSpanCount)//Fill toward Below
                                {
                                    // The rounded offset is capped at the whole source-height
                                    // blocks that fit below the source. With 20 rows, selectRow 10
                                    // and height 3 the cap is (20 - 13) / 3 * 3 = 6.
                                    fillRowOffset = Math.Min(((view.RowCount - (selectRow + fillPreRowSpanCount)) / fillPreRowSpanCount) * fillPreRowSpanCount,
                                        (fillRowOffset / fillPreRowSpanCount) * fillPreRowSpanCount +
                                        ((fillRowOffset % fillPreRowSpanCount) > 0 ? fillPreRowSpanCount : 0));
                                    se = selectRow + fillPreRowSpanCount + fillRowOffset - 1;
                                }
                            }
                            // Returning here, before LastFill* are written, leaves the previous
                            // block and tip in place when the new row range would cross pinned
                            // indexes.
                            if (OverlapsPinnedIndexes(ss, se, pra.columnOrder))
                            {
                                return;
                            }
                        }
                    }
                    // The column check only runs when the fill is wider than one column; it rounds
                    // to whole source widths the same way as the row check.
                    if (fillColumn > 1 && IsPinnedColumnAvailable())
                    {
                        if (lastSelectedCellColumn != oldColumn || fillColumn != oldColumnSpan)
                        {
                            int sh = lastSelectedCellColumn;
                            int se = lastSelectedCellColumn + fillColumn - 1;

                            if (isMergedCellCheck)
                            {
                                int fillColumnOffset = fillColumn - fillPreColumnSpanCount;
                                if ((int)(lastSelectedCellColumn) < selectColumn) //Fill toward Left
                                {
                                    fillColumnOffset = Math.Min((int)(selectColumn + 1),
                                        (fillColumnOffset / fillPreColumnSpanCount) * fillPreColumnSpanCount +
                                        ((fillColumnOffset % fillPreColumnSpanCount) > 0 ? fillPreColumnSpanCount : 0));
                                    sh = (int)(selectColumn - fillColumnOffset - 1);
                                }
                                else if (fillColumn > fillPreColumnSpanCount)//Fill toward Right
                                {
                                    fillColumnOffset = Math.Min(((view.ColumnCount - (selectColumn + fillPreColumnSpanCount)) / fillPreColumnSpanCount) * fillPreColumnSpanCount,
                                        (fillColumnOffset / fillPreColumnSpanCount) * fillPreColumnSpanCount +
                                        ((fillColumnOffset % fillPreColumnSpanCount) > 0 ? fillPreColumnSpanCount : 0));
                                    se = selectColumn + fillPreColumnSpanCount + fillColumnOffset - 1;
                                }
                            }
                            if (OverlapsPinnedIndexes(sh, se, pra.rowOrder))
                            {
                                return;
                            }
                        }
                    }

                    // Stored before the tip is built; the direction and fill count below are read
                    // back from these properties.
                    LastFillRow = r;
                    LastFillColumn = lastSelectedCellColumn;
                    LastFillRowSpan = fillRow;
                    LastFillColumnSpan = fillColumn;
                    #region -----tip string
                    // The preview tip is only built while a fill drag is active and undo is
                    // enabled.
                    if (IsFillDragActive && UndoEnabled)
                    {
                        bool ischain = false;
                        DragFillMode mode = GetRootWorkbook().RangeDragFillMode;
                        // Chaining (series values) applies in Series mode, in ControlSeries mode
                        // only with Ctrl held, and in ControlCopy mode only without Ctrl. It never
                        // applies in Copy mode.
                        ischain = mode == DragFillMode.Series || (mode == DragFillMode.ControlSeries && ((Control.ModifierKeys & Keys.Control) == Keys.Control)) || (mode == DragFillMode.ControlCopy && !((Control.ModifierKeys & Keys.Control) == Keys.Control));

                        if (UndoEnabled)
                        {
                            FillDirection c;
                            int fillCount;
                            // Direction is tested in the order up, down, left, right. fillCount is
                            // the number of rows or columns added beyond the source; when the
                            // block equals the source it is 0 and the tip is skipped.
                            if (LastFillRow < selectRow) // fill toward above.
                            {
                                c = FillDirection.Up;
                                fillCount = LastFillRowSpan - fillPreRowSpanCount;
                            }
                            else if (fillPreRowSpanCount < LastFillRowSpan) // fill toward bottom.
                            {
                                c = FillDirection.Down;
                                fillCount = LastFillRowSpan - fillPreRowSpanCount;
                            }
                            else if (LastFillColumn < selectColumn) // fill toward left.
                            {
                                c = FillDirection.Left;
                                fillCount = LastFillColumnSpan - fillPreColumnSpanCount;
                            }
                            else // fill toward right.
                            {
                                c = FillDirection.Right;
                                fillCount = LastFillColumnSpan - fillPreColumnSpanCount;
                            }
                            if (fillCount > 0)
                            {
                                // When the legacy Style behavior is off and there is no parent
                                // view, values come from the worksheet's own auto-fill engine
                                // instead of FillSeriesBuilder.
                                bool isStyleModelIgnored = (spreadControl.LegacyBehaviors & LegacyBehaviors.Style) == 0 && parentView == null;

                                GrapeCity.Spreadsheet.Workbook wb = view.Worksheet.Workbook;
                                FarPoint.Win.Spread.Model.GeneralFormatter generalFormater = new FarPoint.Win.Spread.Model.GeneralFormatter();
                                string scrollTipString = string.Empty;
                                // Negative selection indexes are clamped to 0, and negative span
                                // counts (a whole-axis selection) become the sheet's full row or
                                // column count.
                                CellRange source = new FarPoint.Win.Spread.Model.CellRange(selectRow < 0 ? 0 : selectRow, selectColumn < 0 ? 0 : selectColumn, fillPreRowSpanCount < 0 ? view.RowCount : fillPreRowSpanCount, fillPreColumnSpanCount < 0 ? view.ColumnCount : fillPreColumnSpanCount);
                                // A source that overlaps spans never chains, so its tip falls back
                                // to the copied-value path below.
                                ischain &= !HasOverlappingSpans(source);

                                int rowIndex = -1;
                                int columnIndex = -1;
                                int end = -1;
                                int dataEnd = -1;
                                FillSeriesBuilder fda = null; FillSeriesList fd = null; IRowLayout fc = null;
                                // These flags are true when the pointer's row or column resolved
                                // to -1. They are passed on to FillSeriesBuilder along with
                                // IsAutoFitEnabled.
                                bool virtualToward0 = viewRow == -1;
                                bool virtualToward1 = viewCol == -1;
                                // Cleared here because each branch only OR-s into it.
                                IsSeriesFill = false;
                                int row = -1, coulumn = -1;
                                bool hasExpression = false;
                                Point toolTipLocation;
                                switch (c)
                                {
                                    case FillDirection.Left:
                                        #region toward left

                                        // For a leftward fill, rows rowIndex..dataEnd-1 are the
                                        // source rows, and the fill runs from columnIndex down to
                                        // end inclusive. Example: source column 5, fillCount 3
                                        // gives columns 4, 3, 2.
                                        rowIndex = source.Row;
                                        dataEnd = source.Row + source.RowCount;
                                        columnIndex = source.Column - 1;
                                        end = columnIndex - fillCount + 1;
                                        dataEnd = dataEnd < 0 ? 0 : dataEnd;
                                        end = end < 0 ? 0 : end;
                                        if (mode != DragFillMode.Copy)
                                        {
                                            if (isStyleModelIgnored)
                                            {
                                                if (ischain)
                                                {
                                                    // The reference spans the new left columns through
                                                    // the source's last column.
                                                    GrapeCity.Spreadsheet.Reference destinationRange = new GrapeCity.Spreadsheet.Reference(rowIndex, end, dataEnd - 1, source.Column2);
                                                    GrapeCity.Spreadsheet.AutoFillType type;
                                                    GrapeCity.Spreadsheet.NumberFormat numberFormat;
                                                    object value = GrapeCity.Spreadsheet.UI.UIHelper.GetAutoFillValue((GrapeCity.Spreadsheet.IWorksheet)view.Worksheet, source.ToReference(), destinationRange, out type, out numberFormat);
                                                    IsSeriesFill |= type != GrapeCity.Spreadsheet.AutoFillType.CopyCells;
                                                    scrollTipString = FormatFillValue(value, IsAutoFitEnabled ? GrapeCity.Spreadsheet.NumberFormat.General : numberFormat, wb);
                                                }
                                            }
                                            else
                                            {
                                                // One group per source row (index m). Entries are
                                                // taken from last to first because cells are
                                                // generated moving away from the source toward lower
                                                // columns.
                                                fda = new FillSeriesBuilder(view, source, c, CustomFillSeriesList, virtualToward0 || IsAutoFitEnabled);
                                                for (int j = rowIndex, m = 0; j < dataEnd; j++, m++)
                                                {
                                                    fd = fda.GetGroup(m);
                                                    for (int n = columnIndex, repeat = 0; n >= end; repeat++)
                                                    {
                                                        for (int l = fd.Count - 1; l > -1 && ((n >= end)); l--)
                                                        {
                                                            fc = fd.Get(l);
                                                            IsSeriesFill |= !(fc is CustomListFillSeries);
                                                            if (ischain)
                                                            {
                                                                for (int k = 0; k < fc.RowCount && (n >= end); k++, n--)
                                                                {
                                                                    // Only the first source row writes the tip, so it
                                                                    // ends as the value of the farthest column reached.
                                                                    if (j == rowIndex)
                                                                    {
                                                                        MapFillCell(view, source, c, j, n, out row, out coulumn);
                                                                        hasExpression = row != -1 && coulumn != -1 && view.Worksheet != null &&
                                                                            ((GrapeCity.Spreadsheet.WorksheetBase)view.Worksheet).GetExpression(row, coulumn) != null;
                                                                        scrollTipString = hasExpression ? null : IsAutoFitEnabled ? generalFormater.FormatValue(TryGetCellValue(fc, k + fc.RowCount * repeat)) :
                                                                            GetFillTipText(view, source, c, j, n, TryGetCellValue(fc, k + fc.RowCount * repeat));
                                                                    }
                                                                }

                                                            }
                                                            else
                                                            {
                                                                // Without chaining the walk only skips columns; tip
                                                                // text is set later from the copied source cell.
                                                                n -= System.Math.Min(fc.RowCount, fillCount);
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        #endregion
                                        break;
                                    case FillDirection.Right:
                                        #region toward right

                                        // Rightward fill targets columns columnIndex..end-1.
                                        // Example: source column 2, width 2, fillCount 3 gives
                                        // columns 4..6 and end 7.
                                        rowIndex = source.Row;
                                        dataEnd = source.Row + source.RowCount;
                                        columnIndex = source.Column + source.ColumnCount;
                                        end = columnIndex + fillCount;
                                        dataEnd = dataEnd < 0 ? 0 : dataEnd;
                                        end = end < 0 ? 0 : end;
                                        if (mode != DragFillMode.Copy)
                                        {
                                            if (isStyleModelIgnored)
                                            {
                                                if (ischain)
                                                {
                                                    // The reference spans from the source's first column
                                                    // through the last new column.
                                                    GrapeCity.Spreadsheet.Reference destinationRange = new GrapeCity.Spreadsheet.Reference(rowIndex, source.Column, dataEnd - 1, end - 1);
                                                    GrapeCity.Spreadsheet.AutoFillType type;
                                                    GrapeCity.Spreadsheet.NumberFormat numberFormat;
                                                    object value = GrapeCity.Spreadsheet.UI.UIHelper.GetAutoFillValue((GrapeCity.Spreadsheet.IWorksheet)view.Worksheet, source.ToReference(), destinationRange, out type, out numberFormat);
                                                    scrollTipString = FormatFillValue(value, IsAutoFitEnabled ? GrapeCity.Spreadsheet.NumberFormat.General : numberFormat, wb);
                                                    IsSeriesFill |= type != GrapeCity.Spreadsheet.AutoFillType.CopyCells;
                                                }
                                            }
                                            else
                                            {
                                                fda = new FillSeriesBuilder(view, source, c, CustomFillSeriesList, virtualToward0 || IsAutoFitEnabled);
                                                for (int j = rowIndex, m = 0; j < dataEnd; j++, m++)
                                                {
                                                    fd = fda.GetGroup(m);
                                                    for (int n = columnIndex, repeat = 0; n < end; repeat++)
                                                    {
                                                        for (int l = 0; l < fd.Count && ((n < end)); l++)
                                                        {
                                                            fc = fd.Get(l);
                                                            IsSeriesFill |= !(fc is CustomListFillSeries);
                                                            if (ischain)
                                                            {
                                                                for (int k = 0; k < fc.RowCount && (n < end); k++, n++)
                                                                {
                                                                    if (j == rowIndex)
                                                                    {
                                                                        MapFillCell(view, source, c, j, n, out row, out coulumn);
                                                                        hasExpression = row != -1 && coulumn != -1 && view.Worksheet != null &&
                                                                            ((GrapeCity.Spreadsheet.WorksheetBase)view.Worksheet).GetExpression(row, coulumn) != null;
                                                                        scrollTipString = hasExpression ? null : IsAutoFitEnabled ? generalFormater.FormatValue(TryGetCellValue(fc, k + fc.RowCount * repeat)) :
                                                                            GetFillTipText(view, source, c, j, n, TryGetCellValue(fc, k + fc.RowCount * repeat));
                                                                    }
                                                                }

                                                            }
                                                            else
                                                            {
                                                                n += System.Math.Min(fc.RowCount, fillCount);
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        #endregion
                                        break;
                                    case FillDirection.Up:
                                        #region toward up

                                        // Upward fill runs from rowIndex down to dataEnd
                                        // inclusive, with dataEnd clamped at 0; here end is the
                                        // exclusive column bound. Example: source row 6, fillCount
                                        // 2 gives rows 5 and 4.
                                        rowIndex = source.Row - 1;
                                        dataEnd = rowIndex - fillCount + 1;
                                        columnIndex = source.Column;
                                        end = source.Column + source.ColumnCount;
                                        dataEnd = dataEnd < 0 ? 0 : dataEnd;
                                        end = end < 0 ? 0 : end;
                                        if (mode != DragFillMode.Copy)
                                        {
                                            if (isStyleModelIgnored)
                                            {
                                                if (ischain)
                                                {
                                                    GrapeCity.Spreadsheet.Reference destinationRange = new GrapeCity.Spreadsheet.Reference(dataEnd, columnIndex, source.Row2, end - 1);
                                                    GrapeCity.Spreadsheet.AutoFillType type;
                                                    GrapeCity.Spreadsheet.NumberFormat numberFormat;
                                                    object value = GrapeCity.Spreadsheet.UI.UIHelper.GetAutoFillValue((GrapeCity.Spreadsheet.IWorksheet)view.Worksheet, source.ToReference(), destinationRange, out type, out numberFormat);
                                                    scrollTipString = FormatFillValue(value, IsAutoFitEnabled ? GrapeCity.Spreadsheet.NumberFormat.General : numberFormat, wb);
                                                    IsSeriesFill |= type != GrapeCity.Spreadsheet.AutoFillType.CopyCells;
                                                }
                                            }
                                            else
                                            {
                                                // One group per source column. Entries are walked
                                                // backwards, as in the leftward case.
                                                fda = new FillSeriesBuilder(view, source, c, CustomFillSeriesList, virtualToward1 || IsAutoFitEnabled);
                                                for (int j = columnIndex, m = 0; j < end; j++, m++)
                                                {
                                                    fd = fda.GetGroup(m);
                                                    for (int n = rowIndex, repeat = 0; n >= dataEnd; repeat++)
                                                    {
                                                        for (int l = fd.Count - 1; l > -1 && ((n >= dataEnd)); l--)
                                                        {
                                                            fc = fd.Get(l);
                                                            IsSeriesFill |= !(fc is CustomListFillSeries);
                                                            if (ischain)
                                                            {
                                                                for (int k = 0; k < fc.RowCount && (n >= dataEnd); k++, n--)
                                                                {
                                                                    if (j == columnIndex)
                                                                    {
                                                                        MapFillCell(view, source, c, n, j, out row, out coulumn);
                                                                        hasExpression = row != -1 && coulumn != -1 && view.Worksheet != null &&
                                                                            ((GrapeCity.Spreadsheet.WorksheetBase)view.Worksheet).GetExpression(row, coulumn) != null;
                                                                        scrollTipString = hasExpression ? null : IsAutoFitEnabled ? generalFormater.FormatValue(TryGetCellValue(fc, k + fc.RowCount * repeat)) :
                                                                            GetFillTipText(view, source, c, n, j, TryGetCellValue(fc, k + fc.RowCount * repeat));
                                                                    }
                                                                }

                                                            }
                                                            else
                                                            {
                                                                n -= System.Math.Min(fc.RowCount, fillCount);
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        #endregion
                                        break;
                                    case FillDirection.Down:
                                        #region toward down

                                        // Downward fill covers rows rowIndex..dataEnd-1 and
                                        // columns columnIndex..end-1, and is computed entirely by
                                        // FillCellRange.
                                        rowIndex = source.Row + source.RowCount;
                                        dataEnd = rowIndex + fillCount;
                                        columnIndex = source.Column;
                                        end = source.Column + source.ColumnCount;
                                        dataEnd = dataEnd < 0 ? 0 : dataEnd;
                                        end = end < 0 ? 0 : end;
                                        if (mode != DragFillMode.Copy)
                                        {
                                            FillCellRange(generalFormater, view, source, columnIndex, end, rowIndex,
                                                dataEnd, isStyleModelIgnored, ischain, IsAutoFitEnabled,
                                                virtualToward1, c, fillCount, ref IsSeriesFill, ref scrollTipString, true);
                                        }
                                        #endregion
                                        break;
                                }

                                // FillState records whether a series fill is in effect.
                                // ToAutoFillType later maps Actual to FillSeries and Fit to
                                // CopyCells.
                                if (ischain && IsSeriesFill)
                                {
                                    FillState = ZoomMode.Actual;
                                }
                                else
                                {
                                    FillState = ZoomMode.Fit;
                                }
                                // For a copy, the tip shows the source value that the pointer cell
                                // would receive. The coordinate along the fill axis comes from the
                                // pointer, and the other coordinate is pinned to the source's
                                // first row or column.
                                if (!ischain)
                                {
                                    object value = null;
                                    int fillColumn1 = viewCol, fillRow1 = viewRow;
                                    if (c == FillDirection.Up || c == FillDirection.Down)
                                        fillColumn1 = source.Column;
                                    if (c == FillDirection.Left || c == FillDirection.Right)
                                        fillRow1 = source.Row;


                                    MapFillCell(view, source, c, fillRow1, fillColumn1, out int row1, out int column1);

                                    // A null or empty tip is never shown as a tooltip, so formula
                                    // cells produce no value preview.
                                    if (IsAutoFitEnabled)
                                    {
                                        if (view.GetExpression(row1, column1) != null)
                                        {
                                            scrollTipString = null;
                                        }
                                        else
                                        {
                                            value = view.GetValue(row1, column1);
                                            scrollTipString = generalFormater.FormatValue(value);
                                        }
                                    }
                                    else if (view.GetExpression(row1, column1) != null)
                                    {
                                        scrollTipString = null;
                                    }
                                    else if (isStyleModelIgnored && view.IsWorksheetDataModel)
                                    {
                                        value = view.GetValue(row1, column1);
                                        // In the style-ignored worksheet model, the text comes
                                        // from the worksheet using model indexes translated from
                                        // view indexes.
                                        scrollTipString = ((GrapeCity.Spreadsheet.Worksheet)view.Worksheet).GetText(view.GetModelRowFromViewRow(row1), view.GetModelColumnFromViewColumn(column1), value);
                                    }
                                    else
                                    {
                                        value = view.GetValue(row1, column1);

                                        scrollTipString = GetFillTipText(view, source, c, row1, column1, value);
                                    }
                                }
                                ActionButton.Text = scrollTipString;


                                // determine the position of column index tip.		
                                toolTipLocation = GetFillTipLocation(view, DragAnchorRow, DragAnchorColumn, dataEnd, end);
                                // A tooltip is shown only while the action button is hidden and
                                // there is text. Otherwise the button is moved to the anchor and
                                // repainted at once.
                                if (!ActionButton.Visible && !string.IsNullOrEmpty(scrollTipString))
                                {
                                    ShowTip(spreadControl.PointToScreen(toolTipLocation), true, scrollTipString, true, FillTipDuration, false, false);
                                }
                                else
                                {
                                    ActionButton.IsPressed = false;
                                    ActionButton.Location = spreadControl.PointToScreen(toolTipLocation);
                                    ActionButton.Invalidate();
                                    ActionButton.Update();
                                }
                                // In ControlCopy or a later drag mode, holding Ctrl shows the
                                // alternate cursor, falling back to the native fill cursor.
                                if (DragFillMode >= DragFillMode.ControlCopy && ((Control.ModifierKeys & Keys.Control) != 0))
                                {
                                    spreadControl.Cursor = AlternateCursor != null ? AlternateCursor : FillNativeCursor.Cursor;
                                }
                                else
                                {
                                    spreadControl.Cursor = DefaultCursor != null ? DefaultCursor : ArrowCursorSource.Cursor;
                                }
                            }
                        }
                    }
                    #endregion
                    // The old block is repainted to erase its highlight, then the new block is
                    // repainted to draw it.
                    InvalidateFillArea(DragAnchorRow, DragAnchorColumn, oldRow, oldColumn, oldRowSpan, oldColumnSpan);
                    InvalidateFillArea(DragAnchorRow, DragAnchorColumn, r, lastSelectedCellColumn, fillRow, fillColumn);
                }

                if ((viewRow == selectRow) && (viewCol == selectColumn))
                {
                    HideTip(); //tooltip need to be hided when mouse arrive at the filling start point
                }
            }
        }

        /// <summary>
        /// With a non-empty format, the value is formatted under the workbook set's culture, and a
        /// failed format gives an empty string. With an empty format, the value's ToString is used,
        /// and null gives an empty string.
        /// </summary>
        private string FormatFillValue(object value, GrapeCity.Spreadsheet.NumberFormat format, GrapeCity.Spreadsheet.Workbook workbook)
        {
            if (!format.IsEmpty())
            {
                GrapeCity.Spreadsheet.FormatResult result = format.GetFormatter(workbook, ((GrapeCity.Spreadsheet.WorkbookBase)workbook).WorkbookSet.Culture).Format(value, GrapeCity.Spreadsheet.FormatOptions.None);
                if (!result.Success)
                {
                    return "";
                }
                return result.Text;
            }
            else
            {
                if (value == null)
                {
                    return "";
                }
                return value.ToString();
            }
        }
        /// <summary>
        /// Returns the top-left corner of the bounds of cell (row, column) when it has any.
        /// Otherwise it offsets the cursor position by 4 scaled pixels and clamps it into a
        /// rectangle built from the pane's frozen, scrolled and viewport counts.
        /// </summary>
        private Point GetFillTipLocation(SheetView view, int viewRow, int viewColumn, int row, int column)
        {
            Point po = new Point(0, 0);
            Rectangle rectangle1 = Rectangle.Empty;
            Rectangle rectangle2 = Rectangle.Empty;

            CellRange tcr = view.ResolvePreviewAwareRange(new FarPoint.Win.Spread.Model.CellRange
                (row, column, 1, 1));
            rectangle1 = GetRangeBounds(tcr, viewRow, viewColumn, ref rectangle2, true);

            if (rectangle1 != Rectangle.Empty)
            {
                po = new Point(rectangle1.X, rectangle1.Y);
            }
            else
            {
                po = spreadControl.PointToClient(new Point((int)(Cursor.Position.X + 4f * spreadControl.ScaleFactor), (int)(Cursor.Position.Y + 4f * spreadControl.ScaleFactor)));
                GridLayout sRA = GetRowHeaderPane(true);
                Rectangle innerRA = new Rectangle(sRA.FrozenRows + sRA.RowsScrolled, sRA.FrozenColumns + sRA.ColumnsScrolled, sRA.ViewportRows - (sRA.RowsScrolled + sRA.FrameY), sRA.ViewportColumns - (sRA.ColumnsScrolled + sRA.FrameWidth));
                if (po.X > innerRA.Right) { po.X = innerRA.Right; }
                else if (po.X < innerRA.Left) { po.X = innerRA.Left; }

                if (po.Y > innerRA.Bottom) { po.Y = innerRA.Bottom; }
                else if (po.Y < innerRA.Top) { po.Y = innerRA.Top; }
            }
            return po;
        }
        /// <summary>
        /// Formats value with the formatter of the source cell that the target cell maps to.
        /// Without a formatter it falls back to ToString, and null gives null.
        /// </summary>
        private string GetFillTipText(SheetView view, CellRange range, FillDirection direction, int row, int col, object value)
        {

            int rr = -1, rc = -1;

            MapFillCell(view, range, direction, row, col, out rr, out rc);

            FarPoint.Win.Spread.CellType.IFormatter formatter = view.GetFormatter(rr, rc);
            if (formatter != null)
            {
                return formatter.Format(value);
            }
            else
            {
                if (value != null)
                {
                    return value.ToString();
                }
                else
                {
                    return null;
                }
            }

        }


        /// <summary>
        /// Maps a target cell back to the source cell it repeats, using modulo over the source
        /// size. Down example: source starting at row 2 with 3 rows, row 7 maps to 2 + 5 % 3 = 4.
        /// Up example: same source, bottom row 4, row 0 maps to 4 - 4 % 3 = 3. The coordinate not
        /// on the fill axis is only clamped to 0 or more. A range index of -1 means start at 0, and
        /// a count of -1 means the whole axis.
        /// </summary>
        private static void MapFillCell(SheetView view, CellRange range, FillDirection direction, int row, int col, out int rowout, out int colout)
        {
            int startRow = range.Row == -1 ? 0 : range.Row;
            int startColumn = range.Column == -1 ? 0 : range.Column;
            int rowCount = range.RowCount == -1 ? view.RowCount : range.RowCount;
            int columnCount = range.ColumnCount == -1 ? view.ColumnCount : range.ColumnCount;
            rowout = (row > 0) ? (row) : 0;
            colout = (col > 0) ? (col) : 0;
            if (direction == FillDirection.Down || direction == FillDirection.Up)
            {
                if (direction == FillDirection.Down)
                {
                    rowout = (startRow + (row - startRow) % rowCount);
                }
                else
                {
                    startRow += rowCount - 1;
                    rowout = (startRow - (startRow - row) % rowCount);
                }
            }
            if (direction == FillDirection.Right || direction == FillDirection.Left)
            {
                if (direction == FillDirection.Right)
                {
                    colout = (startColumn + (col - startColumn) % columnCount);
                }
                else
                {
                    startColumn += columnCount - 1;
                    colout = (startColumn - (startColumn - col) % columnCount);
                }
            }
        }

        /// <summary>
        /// Ends a table resize drag. SplitHorizontalPixels and SplitVerticalPixels hold the new row
        /// and column counts. The table is resized only when they differ from its current data
        /// range. The finally block always releases capture, repaints and clears the resize state,
        /// even when the resize throws.
        /// </summary>
        protected void StopTableResizing()
        {
            SheetView view = GetSheetView();

            if (view == null)
                return;

            try
            {
                TableView table = ResizingTable;

                if (table != null)
                {
                    // With a total row shown, the pending row count is raised by one while it is
                    // below the current data row count.
                    if (table.TotalRowVisible)
                    {
                        if (SplitHorizontalPixels < table.DataRange.RowCount)
                        {
                            SplitHorizontalPixels++;
                        }
                    }

                    if (SplitHorizontalPixels != table.DataRange.RowCount || SplitVerticalPixels != table.DataRange.ColumnCount)
                    {
                        // With undo enabled, the resize goes through an undo action. Otherwise the
                        // table is resized directly and volatile cells are recalculated.
                        if (UndoEnabled)
                        {
                            UndoManager.PerformUndoAction(new TableResizeUndoAction(spreadControl, view, table, SplitHorizontalPixels, SplitVerticalPixels, -1));
                        }
                        else
                        {
                            table.Resize(SplitHorizontalPixels, SplitVerticalPixels, -1);
                            Owner.RefreshVolatileCells();
                        }
                    }
                }
            }
            catch (InvalidOperationException)
            {
                throw;
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                spreadControl.Capture = false;
                ResizingTable = null;
                IsResizingTable = false;
                isTableResizing = false;
                // The repaint must run before the deltas and counts are zeroed, because it uses
                // them to find the affected area.
                InvalidateCellArea(TableResizeStartRow, TableResizeStartColumn, TableResizeRowDelta, TableResizeColumnDelta, SplitHorizontalPixels, SplitVerticalPixels);
                TableResizeRowDelta = 0;
                TableResizeColumnDelta = 0;
                SplitHorizontalPixels = 0;
                SplitVerticalPixels = 0;

                if (EffectiveAllowEditOverflow)
                {
                    StartCellEditing(null, IsFormulaEditing3());
                }
            }
        }


        /// <summary>
        /// Places a tip 2 pixels below and right of bounds, using a tip size of 34 by 23 scaled.
        /// Example at scale 1 with viewport (0,0,200,100) and bounds (150,40,40,20): the start is
        /// (192,62). 192 + 34 reaches 200, so x becomes 200 - 34 - 2 = 164, giving (164,62).
        /// </summary>
        private Point ComputeTipPosition(Rectangle bounds, int viewAtX, int viewAtY)
        {
            Rectangle viewport = this.GetViewportRectangle(viewAtX, viewAtY, false);
            int margin = 2;
            Point location = new Point(bounds.Right + margin, bounds.Bottom + margin);
            int right = viewport.X + viewport.Width;
            int bottom = viewport.Y + viewport.Height;
            int tipWidth = (int)(34f * OwnerScaleDimension);
            int tipHeight = (int)(23f * OwnerScaleDimension);
            bool canAlignToBounds = true;
            bool overRight = (location.X + tipWidth) >= right;
            bool overBottom = (location.Y + tipHeight) >= bottom;
            if (overRight)
            {
                // When the tip also overflows the bottom, it moves to the left of the bounds;
                // otherwise it is pushed in from the viewport's right edge. If that passes the
                // viewport's left edge, x falls back to bounds.X.
                location.X = (overBottom ? bounds.X : right) - tipWidth - margin;
                if (location.X < viewport.X)
                {
                    canAlignToBounds = false;
                    location.X = bounds.X;
                }
            }
            if (overBottom)
            {
                // If the tip is still beside the bounds, its bottom is aligned with the lower of
                // the bounds bottom and the viewport bottom. Otherwise it goes above the bounds,
                // or into the viewport's bottom-right corner when there is no room above.
                if (canAlignToBounds)
                {
                    int aw = Math.Min(bounds.Y + bounds.Height, bottom);
                    location.Y = aw - tipHeight;
                }
                else
                {
                    int top = bounds.Y - tipHeight - margin;
                    if (top < viewport.Y)
                    {
                        location.X = right - tipWidth - margin;
                        location.Y = bottom - tipHeight - margin;
                    }
                    else
                    {
                        location.Y = top;
                    }
                }
            }
            return location;
        }

        /// <summary>
        /// Maps a drag-fill state to the engine's fill type. Fit means copy and Actual means
        /// series, each with or without formatting; Percent means formatting only. Any other state
        /// gives FillWithoutFormatting.
        /// </summary>
        internal GrapeCity.Spreadsheet.AutoFillType ToAutoFillType(ZoomMode state, bool withoutFormatting)
        {
            switch (state)
            {
                case ZoomMode.Fit:
                    if (!withoutFormatting)
                    {
                        return GrapeCity.Spreadsheet.AutoFillType.CopyCells;
                    }
                    return GrapeCity.Spreadsheet.AutoFillType.FillWithoutFormatting;

                case ZoomMode.Actual:
                    if (!withoutFormatting)
                    {
                        return GrapeCity.Spreadsheet.AutoFillType.FillSeries;
                    }
                    return GrapeCity.Spreadsheet.AutoFillType.FillSeriesWithoutFormatting;

                case ZoomMode.Percent:
                    return GrapeCity.Spreadsheet.AutoFillType.FillFormattingOnly;

                default:
                    return GrapeCity.Spreadsheet.AutoFillType.FillWithoutFormatting;
            }
        }

        /// <summary>
        /// Sets the fill options for a state. options defaults to Shift without formatting and
        /// AllModifiers otherwise, and useOptions follows withoutFormatting. Percent uses Control
        /// with Alt. Custom uses Shift and takes isSeries from DragFillMode, IsSeriesFill and the
        /// Ctrl key. For any state not listed, and any DragFillMode not listed under Custom,
        /// isSeries keeps its incoming value.
        /// </summary>
        internal void GetFillFlags(ZoomMode state, bool withoutFormatting, ref bool useOptions, ref bool isSeries, ref ModifierFlags options)
        {
            options = withoutFormatting ? ModifierFlags.Shift : ModifierFlags.AllModifiers;
            useOptions = withoutFormatting;
            switch (state)
            {
                case ZoomMode.Fit:
                    {
                        isSeries = false;
                    }
                    break;
                case ZoomMode.Actual:
                    {
                        isSeries = true;
                    }
                    break;
                case ZoomMode.Percent:
                    {
                        isSeries = false;
                        options = ModifierFlags.Control | ModifierFlags.Alt;
                    }
                    break;
                case ZoomMode.Custom:
                    {
                        options = ModifierFlags.Shift;
                        switch (DragFillMode)
                        {
                            case DragFillMode.Copy:
                                {
                                    isSeries = false;
                                    break;
                                }
                            case DragFillMode.Series:
                                {
                                    isSeries = IsSeriesFill;
                                    break;
                                }
                            case DragFillMode.ControlCopy:
                                {
                                    // In ControlCopy mode, holding Ctrl turns a series into a
                                    // copy; ControlSeries below is the reverse.
                                    isSeries = IsSeriesFill && ((Control.ModifierKeys & Keys.Control) == 0);
                                    break;
                                }
                            case DragFillMode.ControlSeries:
                                {
                                    isSeries = IsSeriesFill && ((Control.ModifierKeys & Keys.Control) != 0);
                                    break;
                                }
                        }
                    }
                    break;
            }
        }
    }
}
