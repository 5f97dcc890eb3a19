/*
 * Shows hover tooltips when a timer fires, and splits a rectangular selection into several cell
 * ranges around the listed row and column indices (visibleRows/visibleCols), then installs those
 * ranges as the sheet's selection. TryExpandSelection turns the four corner indices into per-axis
 * index ranges through AddIndexRanges. AddIndexRanges uses AddContiguousRanges for runs of listed
 * indices and AddUnfrozenRanges for the gaps between them. TryExpandSelection then pushes the
 * corners outward to cover merged cells and repeats until they stop moving. ReplaceActiveSelection
 * takes the resulting list and re-adds the ranges, so that the range holding the active cell goes
 * in last.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Runtime.Serialization;
using System.Drawing;
using FarPoint.Win.Spread.Model;
using RichText = GrapeCity.Spreadsheet.RichText;
using Utils = GrapeCity.Spreadsheet.Utils;
using Worksheet = GrapeCity.Spreadsheet.Worksheet;

namespace FarPoint.Win.Spread
{
	public partial class SpreadView : ISerializable, IDisposable, global::IFormulaContext
	{
        /// <summary>
        /// Runs on each tick of tooltipTimer; the tooltip content comes from the timer's Tag, read
        /// as a tuple of title, plain text, rich text and point.
        /// </summary>
        private void OnToolTipTimerTick(object sender, EventArgs e)
        {
            // Returning here skips Stop, so the timer keeps ticking and the tip is tried again
            // once layout, range selection, formula editing and dragging have all ended.
            if (this.IsLayoutSuspended || this.hasActiveRangeSelection || this.isFormulaActive || this.isDragging2) { return; }
            System.Windows.Forms.Timer tipTimer = this.tooltipTimer;
            tipTimer.Stop();
            // Passing false only fetches the current tooltip, which the code allows to be null;
            // one is requested with true further down only when there is plain text to show.
            ToolTip toolTip = (spreadControl.GetMouseToolTip(false));
            global::DescriptionPopup richToolTip = this.NoteWindow;
            // A null Tag leaves details null, so both texts below are null and the hide branch
            // runs.
            var details = (Tuple<string, string, RichText, Point>)tipTimer.Tag;
            string toolTipText = details?.Item2;
            RichText toolTipRichText = details?.Item3;
            // Nothing to show: hide whichever of the plain tooltip and the rich popup exists.
            if (string.IsNullOrEmpty(toolTipText) && toolTipRichText == null)
            {
                toolTip?.Hide(spreadControl);
                if (richToolTip != null) { richToolTip.HideFloating(); }
            }
            else
            {
                this.HideTip();

                // Plain text wins over rich text: when both are set, only the plain tooltip is
                // shown and the method returns.
                if (!string.IsNullOrEmpty(toolTipText))
                {
                    if (toolTip == null) { toolTip = spreadControl.GetMouseToolTip(true); }
                    toolTip.ToolTipTitle = details.Item1;
                    toolTip.Show(toolTipText, spreadControl, details.Item4);
                    return;
                }

                // The rich popup is created once, kept in NoteWindow, and reused on later ticks.
                if (richToolTip == null)
                {
                    richToolTip = this.NoteWindow = new global::DescriptionPopup(spreadControl) { Padding = new Padding(3) };
                }

                richToolTip.ShowAt(spreadControl.Workbook, toolTipRichText, details.Item4);
            }
        }

        /// <summary>
        /// Splits the rectangle given by the four age corners into several CellRanges when the
        /// listed indices break either axis into more than one range. Returns true with those
        /// ranges in selections, or false with selections null when each axis stays a single range.
        /// A null index array leaves that axis unsplit.
        /// </summary>
        private bool TryExpandSelection(SheetView sheetView, int ageTop, int ageLeft, int ageBottom, int ageRight, out List<CellRange> selections, int[] visibleRows, int[] visibleCols)
        {
            int selectionCount = sheetView.SelectionModel.Count;
            if (selectionCount > 0)
            {
                // Only the newest selection is checked: a negative Row marks whole columns, so the
                // row bounds become -1 (whole axis), and a negative Column does the same for the
                // column bounds.
                CellRange cr = sheetView.SelectionModel[selectionCount - 1];
                if (cr.Row < 0) { ageTop = -1; ageBottom = -1; }
                if (cr.Column < 0) { ageLeft = -1; ageRight = -1; }
            }
            List<Tuple<int, int>> columnRanges;
            List<Tuple<int, int>> rowRanges;
            // Each pass rebuilds the ranges from the current bounds; a pass that widens any bound
            // for merged cells starts over, and the loop ends only when a pass leaves all four
            // bounds unchanged.
            while (true)
            {
                selections = null;
                columnRanges = new List<Tuple<int, int>>();
                rowRanges = new List<Tuple<int, int>>();
                if (visibleCols == null)
                {
                    // The order is normalised in place, so later passes see ageLeft <= ageRight on
                    // this axis.
                    if (ageLeft > ageRight)
                    {
                        Utils.Swap(ref ageLeft, ref ageRight);
                    }
                    columnRanges.Add(Tuple.Create(ageLeft, ageRight));
                }
                else
                {
                    AddIndexRanges(sheetView, ageLeft, ageRight, visibleCols, columnRanges, sheetView.FrozenColumnCount, sheetView.ColumnCount - 1);
                }
                if (visibleRows == null)
                {
                    if (ageTop > ageBottom)
                    {
                        Utils.Swap(ref ageTop, ref ageBottom);
                    }
                    rowRanges.Add(Tuple.Create(ageTop, ageBottom));
                }
                else
                {
                    AddIndexRanges(sheetView, ageTop, ageBottom, visibleRows, rowRanges, sheetView.FrozenRowCount, sheetView.RowCount - 1);
                }

                // A single range on both axes needs no split, so control breaks out and returns
                // false.
                if (columnRanges.Count > 1 || rowRanges.Count > 1)
                {
                    bool isExpanded = false;
                    selections = new List<CellRange>();
                    // Snapshot of the bounds, compared after the loops to detect growth from
                    // merged cells.
                    int originalRow = ageTop;
                    int originalRow2 = ageBottom;
                    int originalColumn = ageLeft;
                    int originalColumn2 = ageRight;
                    // Every column range is paired with every row range; for example, 2 column
                    // ranges and 3 row ranges give 6 CellRanges.
                    foreach (Tuple<int,int> colRange in columnRanges)
                    {
                        foreach (Tuple<int,int> rowRange in rowRanges)
                        {
                            // Counts come from inclusive bounds, so row range (3,7) yields Row 3
                            // with RowCount 5; a -1 start keeps -1 as the count, so the piece
                            // spans the whole axis.
                            CellRange cellRange = new CellRange(rowRange.Item1, colRange.Item1, rowRange.Item1 == -1 ? -1 : rowRange.Item2 - rowRange.Item1 + 1, colRange.Item1 == -1 ? -1 : colRange.Item2 - colRange.Item1 + 1);
                            int curTop = cellRange.Row;
                            int curLeft = cellRange.Column;
                            int curBottom = cellRange.Row2;
                            int curRight = cellRange.Column2;

                            // The piece widened to take in merged cells crossing its edges; where
                            // this sticks out past the piece, a corner is pushed outward.
                            CellRange spanExtendedRange = sheetView.GetMergedCellRange(cellRange, false);
                            // Merged-cell growth applies only when both axes have real indices,
                            // not to whole-row or whole-column selections.
                            if (ageTop >= 0 && ageLeft >= 0)
                            {
                                // The span reaches left of the piece. When ageLeft is listed,
                                // ageRight moves only if it is unlisted and inside the frozen
                                // columns; otherwise the smaller corner moves to the span's start.
                                if (spanExtendedRange.Column < curLeft)
                                {
                                    if (this.IsIndexPinned(ageLeft, visibleCols))
                                    {
                                        if (spanExtendedRange.Column < ageRight && ageRight < sheetView.FrozenColumnCount && !this.IsIndexPinned(ageRight, visibleCols)) { ageRight = spanExtendedRange.Column; }
                                    }
                                    else if (ageLeft <= ageRight)
                                    {
                                        if (spanExtendedRange.Column < ageLeft)
                                        {
                                            ageLeft = spanExtendedRange.Column;
                                        }
                                    }
                                    else if (spanExtendedRange.Column < ageRight && !this.IsIndexPinned(ageRight, visibleCols)) { ageRight = spanExtendedRange.Column; }
                                }
                                // The span reaches right of the piece. When ageLeft is listed,
                                // only an unlisted ageRight moves. Otherwise ageLeft moves if it
                                // is the larger corner or ageRight is listed, else ageRight moves
                                // to the span's end.
                                if (spanExtendedRange.Column2 > curRight)
                                {
                                    if (this.IsIndexPinned(ageLeft, visibleCols))
                                    {
                                        if (spanExtendedRange.Column2 > ageRight && !this.IsIndexPinned(ageRight, visibleCols))
                                        {
                                            ageRight = spanExtendedRange.Column2;
                                        }
                                    }
                                    else if (ageLeft >= ageRight || this.IsIndexPinned(ageRight, visibleCols))
                                    {
                                        if (spanExtendedRange.Column2 > ageLeft)
                                        {
                                            ageLeft = spanExtendedRange.Column2;
                                        }
                                    }
                                    else
                                    {
                                        ageRight = spanExtendedRange.Column2;
                                    }
                                }
                                // Same rule as the left edge, applied to the top with ageTop,
                                // ageBottom and the frozen row count.
                                if (spanExtendedRange.Row < curTop)
                                {
                                    if (this.IsIndexPinned(ageTop, visibleRows))
                                    {
                                        if (spanExtendedRange.Row < ageBottom && ageBottom < sheetView.FrozenRowCount && !this.IsIndexPinned(ageBottom, visibleRows))
                                        {
                                            ageBottom = spanExtendedRange.Row;
                                        }
                                    }
                                    else if (ageTop <= ageBottom)
                                    {
                                        if (spanExtendedRange.Row < ageTop)
                                        {
                                            ageTop = spanExtendedRange.Row;
                                        }
                                    }
                                    else if (spanExtendedRange.Row < ageBottom && !this.IsIndexPinned(ageBottom, visibleRows))
                                    {
                                        ageBottom = spanExtendedRange.Row;
                                    }
                                }
                                // Same rule as the right edge, applied to the bottom.
                                if (spanExtendedRange.Row2 > curBottom)
                                {
                                    if (this.IsIndexPinned(ageTop, visibleRows))
                                    {
                                        if (spanExtendedRange.Row2 > ageBottom && !this.IsIndexPinned(ageBottom, visibleRows))
                                        {
                                            ageBottom = spanExtendedRange.Row2;
                                        }
                                    }
                                    else if (ageTop >= ageBottom || this.IsIndexPinned(ageBottom, visibleRows))
                                    {
                                        if (spanExtendedRange.Row2 > ageTop)
                                        {
                                            ageTop = spanExtendedRange.Row2;
                                        }
                                    }
                                    else
                                    {
                                        ageBottom = spanExtendedRange.Row2;
                                    }
                                }
                            }
                            // The unwidened piece is stored; widening only changes the bounds,
                            // which take effect on the next pass.
                            selections.Add(new CellRange(cellRange));
                        }
                    }
                    // Any moved corner means the split must be recomputed; the next pass starts a
                    // fresh list.
                    if (originalRow != ageTop || originalRow2 != ageBottom || originalColumn != ageLeft ||
                        originalColumn2 != ageRight)
                        continue;
                    return true;
                }
                break;
            }
            return false;
        }

        /// <summary>
        /// Appends to resultCells the inclusive index ranges covering ageWithin..ageOutside on one
        /// axis, keeping listed runs and unlisted stretches apart; a -1 ageWithin yields the
        /// whole-axis marker instead.
        /// </summary>
        private static void AddIndexRanges(SheetView sheetView, int ageWithin, int ageOutside, int[] visibleCells, List<Tuple<int, int>> resultCells, int frozenCount, int rightmostIndex)
        {
            if (ageWithin != -1)
            {
                // Array positions of both corners, -1 for a corner that is not listed.
                int ageWithinIndex = Array.IndexOf(visibleCells, ageWithin);
                int ageOutsideIndex = Array.IndexOf(visibleCells, ageOutside);

                // Both corners listed: the pieces are the consecutive runs of the array between
                // their positions.
                if (ageWithinIndex != -1 && ageOutsideIndex != -1)
                {
                    AddContiguousRanges(visibleCells, resultCells, ageWithinIndex, ageOutsideIndex);
                }
                else if (ageWithinIndex != -1 || ageOutsideIndex != -1)
                {
                    // With exactly one corner listed, this swap puts the listed one in ageWithin
                    // when the unlisted one is at or past frozenCount. It puts the listed one in
                    // ageOutside when the unlisted one is before frozenCount.
                    if ((ageWithinIndex != -1 && ageOutside < frozenCount) || (ageOutsideIndex != -1 && ageWithin >= frozenCount))
                    {
                        Utils.Swap(ref ageWithin, ref ageOutside);
                        Utils.Swap(ref ageWithinIndex, ref ageOutsideIndex);
                    }
                    int ageStart;
                    int ageEnd;
                    if (ageWithinIndex != -1)
                    {
                        // Listed corner first: the array's runs from it to the array's end, then
                        // an unlisted stretch up to ageOutside, starting where
                        // FindNextUnpinnedIndex says.
                        AddContiguousRanges(visibleCells, resultCells, ageWithinIndex, visibleCells.Length - 1);
                        if (ageOutside < frozenCount)
                        {
                            ageStart = frozenCount;
                            ageEnd = ageOutside;
                        }
                        else
                        {
                            ageStart = FindNextUnpinnedIndex(frozenCount, rightmostIndex, visibleCells);
                            ageEnd = ageOutside;
                        }
                    }
                    else
                    {
                        // Unlisted corner below the frozen boundary: the array's runs from its
                        // start through the listed corner, then the stretch from ageWithin to the
                        // last frozen index.
                        AddContiguousRanges(visibleCells, resultCells, 0, ageOutsideIndex);
                        ageStart = ageWithin;
                        ageEnd = frozenCount - 1;
                    }
                    // AddUnfrozenRanges leaves out any listed indices inside that stretch.
                    AddUnfrozenRanges(visibleCells, ageStart, ageEnd, resultCells);

                }
                else
                {
                    if (ageWithin > ageOutside)
                    {
                        Utils.Swap(ref ageWithin, ref ageOutside);
                    }
                    // A span crossing the frozen boundary is split into the frozen part, every run
                    // of the array, and the unfrozen part; for example, frozenCount 2,
                    // visibleCells [2,3] and span 0..6 give (0,1), (2,3), (4,6).
                    if (visibleCells != null && visibleCells.Length > 0 && ageWithin < frozenCount && ageOutside >= frozenCount)
                    {
                        AddUnfrozenRanges(visibleCells, ageWithin, frozenCount - 1, resultCells);
                        AddContiguousRanges(visibleCells, resultCells, 0, visibleCells.Length - 1);
                        // ageMiddle skips listed indices right after the frozen boundary, so the
                        // last part starts at the first unlisted one.
                        int ageMiddle = frozenCount;
                        while (ageMiddle <= ageOutside && Array.IndexOf(visibleCells, ageMiddle) >= 0) ageMiddle++;
                        AddUnfrozenRanges(visibleCells, ageMiddle, ageOutside, resultCells);
                    }
                    else
                    {
                        // Otherwise the span is split only around listed indices inside it.
                        AddUnfrozenRanges(visibleCells, ageWithin, ageOutside, resultCells);
                    }
                }
            }
            else
            {
                // The (-1,-1) pair makes TryExpandSelection build a piece covering the whole axis.
                resultCells.Add(Tuple.Create(-1, -1));
            }
        }

        /// <summary>
        /// Walks visibleCells between two array positions, given in either order, and appends each
        /// run of consecutive values as an inclusive range; for example, [0,1,2,5,6] from position
        /// 0 to 4 gives (0,2) and (5,6).
        /// </summary>
        private static void AddContiguousRanges(int[] visibleCells, List<Tuple<int, int>> resultCells, int startIndex, int endIndex)
        {
            if (startIndex > endIndex) Utils.Swap(ref startIndex, ref endIndex);
            int start = visibleCells[startIndex];
            int end = visibleCells[endIndex];
            int previous = start;
            for (int i = startIndex + 1; i <= endIndex; i++)
            {
                // A gap closes the current run and opens a new one at this value.
                if (previous + 1 != visibleCells[i])
                {
                    resultCells.Add(Tuple.Create(start, previous));
                    start = visibleCells[i];
                }
                previous = visibleCells[i];
            }
            // The last run ends at visibleCells[endIndex] and is added only if that does not lie
            // before its start.
            if (start <= end) resultCells.Add(Tuple.Create(start, end));
        }

        /// <summary>
        /// Appends the parts of ageStart..ageEnd that lie between filler values, leaving those
        /// values out; for example, filler [0,1,4,5,8] and span 2..10 give (2,3), (6,7), (9,10).
        /// Adds nothing when ageStart &gt; ageEnd.
        /// </summary>
        private static void AddUnfrozenRanges(int[] filler, int ageStart, int ageEnd, List<Tuple<int, int>> resultCells)
        {
            if (ageStart > ageEnd) return;
            int start = ageStart;
            if (ageStart != -1 && filler != null && filler.Length > 0)
            {
                foreach (var visibleCell in filler)
                {
                    // A filler value on the very start moves the start past it.
                    if (visibleCell == ageStart)
                    {
                        start = visibleCell + 1;
                    }
                    else if (visibleCell >= ageStart && visibleCell >= start)
                    {
                        // The scan stops at the first filler value at or beyond ageEnd, and later
                        // values are not looked at; the rest up to ageEnd is added after the loop.
                        if (visibleCell >= ageEnd) { break; }
                        resultCells.Add(Tuple.Create(start, visibleCell - 1));
                        // The next part starts after this value and after any filler values
                        // directly behind it.
                        start = visibleCell + 1;
                        while (start < ageEnd && Array.IndexOf(filler, start) >= 0) start++;
                    }
                }
            }
            // Closing part through ageEnd; with no filler this is the whole span, and an ageStart
            // of -1 gives (-1, ageEnd).
            if (start <= ageEnd) resultCells.Add(Tuple.Create(start, ageEnd));
        }

        /// <summary>
        /// Installs the split ranges as the worksheet view's selections and returns the range
        /// holding the active cell, or null if none holds it.
        /// </summary>
        private static CellRange ReplaceActiveSelection(SpreadView spreadView, SheetView sheetView, CellRange hoveredCell, ISheetSelectionModel selectionModel, List<CellRange> selections)
        {
            CellRange excludedRange = null;
            var sheetViewEx = ((Worksheet)sheetView.Worksheet).View;
            // With a hovered cell given, the newest existing selection is repainted and removed
            // first, so the split ranges replace it.
            if (hoveredCell != null && ((Worksheet)sheetView.Worksheet).View.SelectionCount > 0)
            {
                var range = ((Worksheet)sheetView.Worksheet).View.GetSelection(((Worksheet)sheetView.Worksheet).View.SelectionCount - 1);
                spreadView.InvalidateCellRange(range.Row, range.Column, range.RowCount, range.ColumnCount);
                sheetViewEx.RemoveAt(((Worksheet)sheetView.Worksheet).View.SelectionCount - 1);
            }
            int activeRowIndex = sheetView.ActiveRowIndex;
            int activeColumnIndex = sheetView.ActiveColumnIndex;
            bool isActiveInc = false;
            // The first range containing the active cell is held back; every other range is added
            // and repainted in list order.
            foreach (CellRange cellRange in selections)
            {
                if (!isActiveInc && cellRange.Contains(activeRowIndex, activeColumnIndex))
                {
                    excludedRange = cellRange;
                    isActiveInc = true;
                } else {
                    // A negative Row or Column also passes -1 as the far edge, keeping the
                    // whole-column or whole-row form.
                    sheetViewEx.AddSelection(cellRange.Row, cellRange.Column, cellRange.Row < 0 ? -1 : cellRange.Row2, cellRange.Column < 0 ? -1 : cellRange.Column2, false, false);
                    spreadView.InvalidateCellRange(cellRange.Row, cellRange.Column, cellRange.RowCount, cellRange.ColumnCount);
                }
            }
            // The held-back range is added last, and unlike the others with the first flag set to
            // true, so it becomes the newest selection.
            if (excludedRange != null) {
                sheetViewEx.AddSelection(excludedRange.Row, excludedRange.Column, excludedRange.Row < 0 ? -1 : excludedRange.Row2, excludedRange.Column < 0 ? -1 : excludedRange.Column2, true, false);
                spreadView.InvalidateCellRange(excludedRange.Row, excludedRange.Column, excludedRange.RowCount, excludedRange.ColumnCount);
            }
            return excludedRange;
        }
    }
}
