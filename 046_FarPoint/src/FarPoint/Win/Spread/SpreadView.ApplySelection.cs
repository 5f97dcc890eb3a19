/*
 * Shows delayed hover tips and splits a cell selection into several rectangles when pinned rows or
 * columns break it apart. The hover timer's Tag carries a title, plain text, rich text and a
 * point, and each tick shows either a ToolTip or a rich-text popup. TryBuildSelectionRanges turns
 * the selection corners into spans on each axis through AddIndexSpans. AddIndexSpans uses
 * AddContiguousRanges for runs of pinned indexes and AddUnselectedRanges for the unpinned
 * stretches between them. TryBuildSelectionRanges crosses those spans into CellRanges and repeats
 * until merged-span expansion stops moving the corners. ApplySelection then replaces the last
 * worksheet selection with those ranges, adding the one holding the active cell last.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.Serialization;
using System.Windows.Forms;
using GrapeCity.Spreadsheet;
using FarPoint.Win.Spread.Model;
using RichText = GrapeCity.Spreadsheet.RichText;

namespace FarPoint.Win.Spread
{
    public partial class SpreadView : ISerializable, IDisposable, IPageLayoutMetrics
    {
        private void OnHoverTimerTick(object sender, EventArgs e)
        {
            // Returning here comes before timer.Stop, so the timer keeps ticking and the tip is
            // tried again once these states clear.
            if (cellSelecting || IsFormulaInputActive || IsMovingRange || isInitialized2)
            {
                return;
            }
            var timer = hoverTimer;
            timer.Stop();
            var toolTip = spreadControl.GetMouseToolTip(false);
            var popup = activeTipPopup;
            // Tag must be null or this tuple type, or the cast throws. Item1 is the title, Item2
            // the plain text, Item3 the rich text, and Item4 the point passed to Show and ShowAt.
            var tip = (Tuple<string, string, RichText, Point>)timer.Tag;
            var text = tip?.Item2;
            var richText = tip?.Item3;
            // With nothing to show, any visible tooltip or popup is hidden instead.
            if (string.IsNullOrEmpty(text) && richText == null)
            {
                toolTip?.Hide(spreadControl);
                popup?.HideWindow();
            }
            else
            {
                HideTextTip();
                // When both plain and rich text are set, the plain text wins and the rich text is
                // ignored.
                if (!string.IsNullOrEmpty(text))
                {
                    if (toolTip == null)
                    {
                        // The earlier call passed false and returned null; this call passes true
                        // to obtain a tooltip to show.
                        toolTip = spreadControl.GetMouseToolTip(true);
                    }
                    toolTip.ToolTipTitle = tip.Item1;
                    toolTip.Show(text, spreadControl, tip.Item4);
                }
                else
                {
                    if (popup == null)
                    {
                        // The popup is created once and cached in activeTipPopup, so later ticks
                        // reuse it.
                        this.activeTipPopup = popup = new LeaveDismissWindow(spreadControl)
                        {
                            Padding = new Padding(3)
                        };
                    }
                    popup.ShowAt(spreadControl.Workbook, richText, tip.Item4);
                }
            }
        }
        /// <summary>
        /// (row, column) and (row2, column2) are the two selection corners; a null pinned array
        /// means that axis has no pinning. Returns false with ranges null when each axis yields at
        /// most one span, so one plain rectangle will do. Otherwise it returns true with one
        /// CellRange per pair of column span and row span.
        /// </summary>
        private bool TryBuildSelectionRanges(SheetView sheet, int row, int column, int row2, int column2, out List<CellRange> ranges, int[] pinnedRows, int[] pinnedColumns)
        {
            var selectionCount = sheet.SelectionModel.Count;
            // If the last existing selection is whole-row or whole-column (negative index), that
            // axis is forced to -1, so the new ranges keep the whole-axis form.
            if (selectionCount > 0)
            {
                var lastSelection = sheet.SelectionModel[selectionCount - 1];
                if (lastSelection.Row < 0)
                {
                    row = -1;
                    row2 = -1;
                }
                if (lastSelection.Column < 0)
                {
                    column = -1;
                    column2 = -1;
                }
            }
            // Each pass rebuilds the spans from the current corners. A pass repeats when
            // merged-span expansion moved a corner.
            do
            {
                ranges = null;
                var columnSpans = new List<Tuple<int, int>>();
                var rowSpans = new List<Tuple<int, int>>();
                if (pinnedColumns == null)
                {
                    if (column > column2)
                    {
                        // Without pinning, the span is just the corners put in ascending order;
                        // the swapped locals carry into later passes.
                        Utils.Swap(ref column, ref column2);
                    }
                    columnSpans.Add(Tuple.Create(column, column2));
                }
                else
                {
                    AddIndexSpans(sheet, column, column2, pinnedColumns, columnSpans, sheet.FrozenColumnCount, sheet.ColumnCount - 1);
                }
                if (pinnedRows == null)
                {
                    if (row > row2)
                    {
                        Utils.Swap(ref row, ref row2);
                    }
                    rowSpans.Add(Tuple.Create(row, row2));
                }
                else
                {
                    AddIndexSpans(sheet, row, row2, pinnedRows, rowSpans, sheet.FrozenRowCount, sheet.RowCount - 1);
                }
                if (columnSpans.Count <= 1 && rowSpans.Count <= 1)
                {
                    // Breaking out leaves ranges null and reaches return false.
                    break;
                }
                ranges = new List<CellRange>();
                // Snapshot of the corners, compared after the pass to see whether expansion moved
                // any of them.
                var oldRow = row;
                var oldRow2 = row2;
                var oldColumn = column;
                var oldColumn2 = column2;
                foreach (var columnSpan in columnSpans)
                {
                    foreach (var rowSpan in rowSpans)
                    {
                        // A span starting at -1 gives count -1, the whole-axis form. Otherwise
                        // count is end minus start plus one, so row span (2,5) gives row 2, four
                        // rows.
                        var range = new CellRange(
                            rowSpan.Item1, columnSpan.Item1,
                            rowSpan.Item1 == -1 ? -1 : rowSpan.Item2 - rowSpan.Item1 + 1,
                            columnSpan.Item1 == -1 ? -1 : columnSpan.Item2 - columnSpan.Item1 + 1);
                        var top = range.Row;
                        var left = range.Column;
                        var bottom = range.Row2;
                        var right = range.Column2;
                        // The expanded range is compared only with this range's edges. Each edge
                        // it pushes outward moves one of the four corner indexes.
                        var expanded = sheet.ExpandToSpans(range, false);
                        // Expansion is ignored when either axis is whole-row or whole-column.
                        if (row >= 0 && column >= 0)
                        {
                            // Which corner moves depends on pinning. With a pinned column, only an
                            // unpinned column2 inside the frozen part is pulled left. Otherwise
                            // the lower corner of an ascending pair moves, or an unpinned column2
                            // of a descending pair.
                            if (expanded.Column < left)
                            {
                                if (ContainsPinnedIndex(column, pinnedColumns))
                                {
                                    if (expanded.Column < column2 && column2 < sheet.FrozenColumnCount && !ContainsPinnedIndex(column2, pinnedColumns))
                                    {
                                        column2 = expanded.Column;
                                    }
                                }
                                else if (column <= column2)
                                {
                                    if (expanded.Column < column)
                                    {
                                        column = expanded.Column;
                                    }
                                }
                                else if (expanded.Column < column2 && !ContainsPinnedIndex(column2, pinnedColumns))
                                {
                                    column2 = expanded.Column;
                                }
                            }
                            // For rightward growth with a pinned column, only an unpinned column2
                            // grows. If the pair is not ascending, or column2 is pinned, column
                            // moves instead; otherwise column2 takes the new right edge.
                            if (expanded.Column2 > right)
                            {
                                if (ContainsPinnedIndex(column, pinnedColumns))
                                {
                                    if (expanded.Column2 > column2 && !ContainsPinnedIndex(column2, pinnedColumns))
                                    {
                                        column2 = expanded.Column2;
                                    }
                                }
                                else if (column >= column2 || ContainsPinnedIndex(column2, pinnedColumns))
                                {
                                    if (expanded.Column2 > column)
                                    {
                                        column = expanded.Column2;
                                    }
                                }
                                else
                                {
                                    column2 = expanded.Column2;
                                }
                            }
                            // Rows follow the same corner rules as the columns above, using
                            // pinnedRows and FrozenRowCount.
                            if (expanded.Row < top)
                            {
                                if (ContainsPinnedIndex(row, pinnedRows))
                                {
                                    if (expanded.Row < row2 && row2 < sheet.FrozenRowCount && !ContainsPinnedIndex(row2, pinnedRows))
                                    {
                                        row2 = expanded.Row;
                                    }
                                }
                                else if (row <= row2)
                                {
                                    if (expanded.Row < row)
                                    {
                                        row = expanded.Row;
                                    }
                                }
                                else if (expanded.Row < row2 && !ContainsPinnedIndex(row2, pinnedRows))
                                {
                                    row2 = expanded.Row;
                                }
                            }
                            if (expanded.Row2 > bottom)
                            {
                                if (ContainsPinnedIndex(row, pinnedRows))
                                {
                                    if (expanded.Row2 > row2 && !ContainsPinnedIndex(row2, pinnedRows))
                                    {
                                        row2 = expanded.Row2;
                                    }
                                }
                                else if (row >= row2 || ContainsPinnedIndex(row2, pinnedRows))
                                {
                                    if (expanded.Row2 > row)
                                    {
                                        row = expanded.Row2;
                                    }
                                }
                                else
                                {
                                    row2 = expanded.Row2;
                                }
                            }
                        }
                        // A copy of the unexpanded range is stored; expansion only takes effect
                        // through the corners on the next pass.
                        ranges.Add(new CellRange(range));
                    }
                }
                // A moved corner can change the spans, so the whole set is rebuilt from scratch.
                if (oldRow != row || (oldRow2 != row2 || (oldColumn != column || oldColumn2 != column2)))
                {
                    continue;
                }
                return true;
            } while (true);
            return false;
        }
        /// <summary>
        /// Appends spans covering start..end on one axis: runs of pinned indexes plus unpinned
        /// stretches with pinned indexes left out. Start -1 gives the single whole-axis span
        /// (-1,-1).
        /// </summary>
        private static void AddIndexSpans(SheetView sheet, int start, int end, int[] pinned, List<Tuple<int, int>> spans, int frozenCount, int lastIndex)
        {
            if (start != -1)
            {
                var startPos = Array.IndexOf(pinned, start);
                var endPos = Array.IndexOf(pinned, end);
                // Both ends pinned: only the pinned runs between their positions in the array are
                // added.
                if (startPos != -1 && endPos != -1)
                {
                    AddContiguousRanges(pinned, spans, startPos, endPos);
                    return;
                }
                if (startPos != -1 || endPos != -1)
                {
                    // After this swap, a pinned start pairs with an end at or past frozenCount,
                    // and a pinned end pairs with a start before it.
                    if (startPos != -1 && end < frozenCount || endPos != -1 && start >= frozenCount)
                    {
                        Utils.Swap(ref start, ref end);
                        Utils.Swap(ref startPos, ref endPos);
                    }
                    int from, to;
                    if (startPos != -1)
                    {
                        // Pinned start: every pinned run from its position to the array's end,
                        // then unpinned indexes up to end, starting from NextUnpinnedIndex's
                        // result.
                        AddContiguousRanges(pinned, spans, startPos, pinned.Length - 1);
                        if (end < frozenCount)
                        {
                            from = frozenCount;
                            to = end;
                        }
                        else
                        {
                            from = NextUnpinnedIndex(frozenCount, lastIndex, pinned);
                            to = end;
                        }
                    }
                    else
                    {
                        // Pinned end: pinned runs from the array's first entry up to endPos, then
                        // unpinned indexes from start to frozenCount - 1.
                        AddContiguousRanges(pinned, spans, 0, endPos);
                        from = start;
                        to = frozenCount - 1;
                    }
                    AddUnselectedRanges(pinned, from, to, spans);
                    return;
                }
                if (start > end)
                {
                    Utils.Swap(ref start, ref end);
                }
                // Range straddles the frozen boundary. Example: frozenCount 3, pinned {6,7}, start
                // 1, end 9 gives spans (1,2), (6,7), (3,5), (8,9), with the pinned run placed
                // between the frozen and scrolling parts.
                if (pinned != null && pinned.Length > 0 && (start < frozenCount && end >= frozenCount))
                {
                    AddUnselectedRanges(pinned, start, frozenCount - 1, spans);
                    AddContiguousRanges(pinned, spans, 0, pinned.Length - 1);
                    var next = frozenCount;
                    while (next <= end && Array.IndexOf(pinned, next) >= 0)
                    {
                        next++;
                    }
                    AddUnselectedRanges(pinned, next, end, spans);
                }
                else
                {
                    AddUnselectedRanges(pinned, start, end, spans);
                }
            }
            else
            {
                spans.Add(Tuple.Create(-1, -1));
            }
        }
        /// <summary>
        /// Groups indexes[startPos..endPos] into runs of consecutive values. Example: indexes
        /// {3,4,6} over positions 0..2 adds (3,4) then (6,6). The runs match the values only if the
        /// entries ascend.
        /// </summary>
        private static void AddContiguousRanges(int[] indexes, List<Tuple<int, int>> spans, int startPos, int endPos)
        {
            if (startPos > endPos)
            {
                Utils.Swap(ref startPos, ref endPos);
            }
            var first = indexes[startPos];
            var last = indexes[endPos];
            var previous = first;
            for (var i = startPos + 1; i <= endPos; i++)
            {
                if (previous + 1 != indexes[i])
                {
                    spans.Add(Tuple.Create(first, previous));
                    first = indexes[i];
                }
                previous = indexes[i];
            }
            // Adds the final run. The loop only closes a run when the next value breaks the
            // sequence.
            if (first <= last)
            {
                spans.Add(Tuple.Create(first, last));
            }
        }
        /// <summary>
        /// Splits start..end into spans that skip pinned indexes. It walks pinned in array order
        /// and stops at the first entry not below end. Example: pinned {4,5,9}, start 2, end 10
        /// gives (2,3), (6,8), (10,10).
        /// </summary>
        private static void AddUnselectedRanges(int[] pinned, int start, int end, List<Tuple<int, int>> spans)
        {
            if (start > end)
            {
                return;
            }
            var next = start;
            if (start != -1 && pinned != null && pinned.Length > 0)
            {
                foreach (var index in pinned)
                {
                    if (index == start)
                    {
                        // A pinned start is stepped over, so the first span begins after it.
                        next = index + 1;
                        continue;
                    }
                    if (index < start || index < next)
                    {
                        continue;
                    }
                    if (index >= end)
                    {
                        break;
                    }
                    spans.Add(Tuple.Create(next, index - 1));
                    next = index + 1;
                    // Steps past consecutive pinned indexes, so no empty span is added between
                    // them.
                    while (next < end && Array.IndexOf(pinned, next) >= 0)
                    {
                        next++;
                    }
                }
            }
            // Adds the tail after the last pinned index, or the whole range when none fell inside
            // it.
            if (next <= end)
            {
                spans.Add(Tuple.Create(next, end));
            }
        }
        /// <summary>
        /// Writes ranges into the worksheet view's selections and returns the first range
        /// containing the active cell, or null if none contains it.
        /// </summary>
        private static CellRange ApplySelection(SpreadView view, SheetView sheet, CellRange anchor, ISheetSelectionModel selectionModel, List<CellRange> ranges)
        {
            CellRange activeRange = null;
            WorksheetView worksheetView = ((GrapeCity.Spreadsheet.Worksheet)sheet.Worksheet).View;
            // With an anchor, the last worksheet selection is replaced. Its area is invalidated
            // before removal, so the old highlight repaints.
            if (anchor != null && ((GrapeCity.Spreadsheet.Worksheet)sheet.Worksheet).View.SelectionCount > 0)
            {
                Reference last = ((GrapeCity.Spreadsheet.Worksheet)sheet.Worksheet).View.GetSelection(((GrapeCity.Spreadsheet.Worksheet)sheet.Worksheet).View.SelectionCount - 1);
                view.InvalidateRangeWithHeaders(last.Row, last.Column, last.RowCount, last.ColumnCount);
                worksheetView.RemoveAt(((GrapeCity.Spreadsheet.Worksheet)sheet.Worksheet).View.SelectionCount - 1);
            }
            var activeRow = sheet.ActiveRowIndex;
            var activeColumn = sheet.ActiveColumnIndex;
            var found = false;
            foreach (var range in ranges)
            {
                // Only the first range holding the active cell is held back; later matches are
                // added like the rest.
                if (!found && range.Contains(activeRow, activeColumn))
                {
                    activeRange = range;
                    found = true;
                    continue;
                }
                // A negative start row or column is passed with -1 as its end, keeping the
                // whole-row or whole-column form.
                worksheetView.AddSelection(range.Row, range.Column, range.Row < 0 ? -1 : range.Row2, range.Column < 0 ? -1 : range.Column2, false, false);
                view.InvalidateRangeWithHeaders(range.Row, range.Column, range.RowCount, range.ColumnCount);
            }
            if (activeRange != null)
            {
                // The active range is added after all others, and is the only one added with the
                // first flag set to true.
                worksheetView.AddSelection(activeRange.Row, activeRange.Column, activeRange.Row < 0 ? -1 : activeRange.Row2, activeRange.Column < 0 ? -1 : activeRange.Column2, true, false);
                view.InvalidateRangeWithHeaders(activeRange.Row, activeRange.Column, activeRange.RowCount, activeRange.ColumnCount);
            }
            return activeRange;
        }
    }
}
