/*
 * Paints the cell borders of one sheet area and keeps the per-viewport cell cache current.
 * PaintCells walks the row and column bands cached on the painting context. When asked to, it
 * first adds one neighbour band before and after each axis, so borders shared with off-screen
 * cells are drawn. For every cell it resolves the spans that cover it, builds a span rectangle and
 * a cell rectangle, and applies the resize-zero grip adjustments and the selection-header rule. It
 * then hands the cell to the given BorderPainter and afterwards removes the bands it added. The
 * other members return shared painter instances, test selection membership, clear entries of the
 * cell cache and filter span lists.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.Serialization;
using FarPoint.Win.Spread.Model;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet;

namespace FarPoint.Win.Spread
{
    public partial class SpreadView : ISerializable, IDisposable, IFormulaContext
    {
        /// <summary>
        /// Parameter e is the dirty area used to skip cells, and only outside print mode. Passing
        /// -1 for frozenRow or frozenColumn allows a trailing neighbour at index 0 on that axis.
        /// paintPinned turns on neighbour detection, and without it no bands are added. The row and
        /// column caches of renderingCanvas are changed during the call and restored before it
        /// returns.
        /// </summary>
        private void PaintCells(CellPaintingContext renderingCanvas, BorderPainter renderer, RectangleF e, int frozenRow, int frozenColumn, bool paintPinned)
        {
            SheetView sheetView = renderingCanvas.sheetView;
            Graphics graphics = renderingCanvas.Graphics;
            Worksheet worksheet = (Worksheet)renderingCanvas.Worksheet;
            var worksheetSubType = renderingCanvas.subType;

            // isPinned covers both horizontal frozen subtypes and isVFrozen covers the vertical
            // one. Print mode is kept in paintPinnedCell, which later turns off the dirty-area
            // test, the resize-zero grip handling and the selection header.
            bool isPinned = worksheetSubType == WorksheetSubType.HorizontalFrozen || worksheetSubType == WorksheetSubType.HorizontalFrozenTrailing;
            bool isVFrozen = worksheetSubType == WorksheetSubType.VerticalFrozen;
            bool paintPinnedCell = renderingCanvas.IsPrintMode;

            // The clip is widened by the collapsed border sizes, so borders lying just outside it
            // still count as visible. For example, a clip of (10, 0, 100, 50) with
            // clipLeadingWidth 1, clipLeft 1 and clipLeadingHeight 1 becomes (9, 0, 102, 51).
            Rectangle vClip = Rectangle.Truncate(graphics.ClipBounds);
            int top = 0;
            int left =0;
            int width = 0;
            int height = 0;

            AxisBand dataColumnEx;

            int layoutOffset = 0;
            int layoutClipOffset = 0;
            int leading;
            int leadingClip;
            // This call must come first, because GetCollapsedBorderSizes reads its outputs
            // layoutOffset, layoutClipOffset and leadingClip.
            GetGridLineSizes(sheetView, sheetView.VerticalGridLine, sheetView.HorizontalGridLine, out leading, out layoutOffset, out layoutClipOffset, out leadingClip);
            int clipLeft;
            int clipLeadingWidth;
            int clipLeadingHeight;
            GetCollapsedBorderSizes(layoutOffset, layoutClipOffset, leadingClip, out clipLeft, out clipLeadingWidth, out clipLeadingHeight);
            Rectangle vBoundsClip = new Rectangle(vClip.X - clipLeadingWidth, vClip.Y, vClip.Width + clipLeft + clipLeadingWidth, vClip.Height + clipLeadingHeight);

            bool paintSelectionBorder = Owner.PaintSelectionBorder;
            var paintSelectionHeader = Owner.PaintSelectionHeader;
            OperationMode operationMode = sheetView.EffectiveOperationMode;
            bool isSelectionIndicator = IsFillHandleVisible();

            bool resizeZeroEnhanced = spreadControl.ResizeZeroIndicator == ResizeZeroIndicator.Enhanced;

            bool clearZeroWIndicatorRow = false;
            bool clearZeroWIndicatorCol = false;
            bool clearZeroWIndicatorCol2 = false;
            bool clearZeroWIndicatorRow2 = false;
            bool skippedColumnSpan = false;
            bool skippedRowSpan = false;

            // The caches are read at index 0 before any count check, so each must hold at least
            // one band. The edge bands and the begin and end indices are taken before any
            // neighbour is added, so they describe the original visible range. Later code relies
            // on that to tell added bands apart.
            var rowEx = renderingCanvas.rowCache;
            var columnEx = renderingCanvas.columnCache;
            var tmpColumnEx = renderingCanvas.mergeState;
            var rowCountEx = rowEx.Count;
            var columnCountEx = columnEx.Count;
            var leadingRow = rowEx[0];
            var trailingRow = rowEx[rowCountEx - 1];
            var headColumn = columnEx[0];
            var tailColumn = columnEx[columnCountEx - 1];
            var rowBegin = rowEx[0].Index;
            var rowEnd = rowEx[rowCountEx - 1].Index;
            var columnBegin = columnEx[0].Index;
            var columnEnd = columnEx[columnCountEx - 1].Index;
            bool addedLeadingColumn = false;
            bool addedTrailingColumn = false;
            bool addedLeadingRow = false;
            bool addedTrailingRow = false;

            bool pinnedRowAvailable = IsPinnedRowAvailable();
            bool pinnedColumnAvailable = IsPinnedColumnAvailable();
            bool foundLeading = false;
            bool foundTrailing = false;
            bool foundLeading2 = false;
            bool foundTrailing2 = false;
            // A leading neighbour is wanted when the first cached index is above 0. A trailing one
            // is wanted when the last cached index is below the sheet's last, or when no frozen
            // index was passed, pinned rows or columns exist and fewer are frozen than the sheet
            // holds.
            if (paintPinned)
            {
                foundLeading = rowBegin > 0;
                foundTrailing = rowEnd < worksheet.RowCount - 1 || (frozenRow == -1 && pinnedRowAvailable && sheetView.FrozenRowCount < worksheet.RowCount);
                foundLeading2 = columnBegin > 0;
                foundTrailing2 = columnEnd < worksheet.ColumnCount - 1 || (frozenColumn == -1 && pinnedColumnAvailable && sheetView.FrozenColumnCount < worksheet.ColumnCount);
            }

            double scaleDimensionX = ScaleDimensionX;
            bool rightToLeft = renderingCanvas.RightToLeft;

            bool synTrailingColumn = frozenColumn == -1;
            bool synTrailingRow = frozenRow == -1;

            // The next column comes from the next visible column in print mode or when no columns
            // are pinned, and from the next unpinned column otherwise. Because && binds tighter
            // than ||, index 0 is taken only outside print mode and only when frozenColumn is -1.
            // The width is scaled and rounded, so 64 at a scale of 1.25 gives 80. In right-to-left
            // layout the band sits before the last band's Start; otherwise it starts at its End.
            if (columnCountEx > 0 && foundTrailing2)
            {
                int lastColumn = columnEx[columnCountEx - 1].Index;
                int x1 = paintPinnedCell || !pinnedColumnAvailable ? GetVisibleColumnIndex(lastColumn + 1, false, false) : GetNextUnpinnedColumn(lastColumn);
                if (x1 > 0 || (!paintPinnedCell && x1 == 0) && synTrailingColumn)
                {
                    if (x1 < worksheet.ColumnCount)
                    {
                        width = (int)Math.Round((double)sheetView.GetColumnWidth(x1) * scaleDimensionX);
                        left = rightToLeft ?
                            columnEx[columnCountEx - 1].Start - width :
                            columnEx[columnCountEx - 1].End;
                        var newColumnEx = new AxisBand(x1, left, width);
                        columnEx.Add(newColumnEx);
                        addedTrailingColumn = true;
                    }
                }
            }

            // The previous column is inserted at position 0, placed after the first band's End in
            // right-to-left layout and before its Start otherwise. A first index of 0 has no
            // neighbour, so nothing is inserted.
            if (columnCountEx > 0 && foundLeading2)
            {
                int leadingColumn = columnEx[0].Index;
                if (leadingColumn > 0)
                {
                    var x2 = paintPinnedCell || !pinnedColumnAvailable ? FindVisibleColumnBackward(leadingColumn - 1, false, false) : GetPreviousColumn(leadingColumn);
                    if (x2 >= 0)
                    {
                        width = (int)Math.Round((double)sheetView.GetColumnWidth(x2) * scaleDimensionX);
                        left = rightToLeft ?
                            columnEx[0].End :
                            columnEx[0].Start - width;

                        var newColumnEx = new AxisBand(x2, left, width);
                        columnEx.Insert(0, newColumnEx);
                        addedLeadingColumn = true;
                    }
                }
            }

            // The trailing row follows the same index rules as the trailing column. It starts at
            // the last band's BodyEnd, and its height is scaled with the X scale factor.
            if (rowCountEx > 0 && foundTrailing)
            {
                int x3 = paintPinnedCell || !pinnedRowAvailable ? FindVisibleRowForward(rowEx[rowCountEx - 1].Index + 1, false) : GetNextUnpinnedRow(rowEx[rowCountEx - 1].Index);
                if (x3 > 0 || (!paintPinnedCell && x3 == 0) && synTrailingRow)
                {
                    if (x3 < worksheet.RowCount)
                    {
                        top = rowEx[rowCountEx - 1].BodyEnd;
                        height = (int)Math.Round((double)sheetView.GetRowHeight(x3) * scaleDimensionX);
                        top = rowEx[rowCountEx - 1].BodyEnd;

                        var newRowEx = new SheetSegment(x3, top, height);
                        rowEx.Add(newRowEx);
                        addedTrailingRow = true;
                    }
                }
            }

            // The leading row ends where the first band begins. For example, an Origin of 0 and a
            // scaled height of 20 place it at -20, outside the visible area, but its shared edge
            // still reaches the border painter.
            if (rowCountEx > 0 && foundLeading)
            {
                int leadingRowTmp = rowEx[0].Index;
                if (leadingRowTmp > 0)
                {
                    var x4 = paintPinnedCell || !pinnedRowAvailable ? FindVisibleRowBackward(leadingRowTmp - 1, false) : GetPreviousRow(leadingRowTmp);
                    if (x4 >= 0)
                    {
                        height = (int)Math.Round((double)sheetView.GetRowHeight(x4) * scaleDimensionX);
                        top = rowEx[0].Origin - height;

                        var newRowEx = new SheetSegment(x4, top, height);
                        rowEx.Insert(0, newRowEx);
                        addedLeadingRow = true;
                    }
                }
            }

            // The counts are refreshed so that both loops include the added bands, while rowBegin,
            // rowEnd, columnBegin and columnEnd still hold the original range.
            rowCountEx = rowEx.Count;
            columnCountEx = columnEx.Count;

            // The outer loop walks row bands through iColumn and the inner loop walks column bands
            // through iRow.
            for (int iColumn = 0; iColumn < rowCountEx; iColumn++)
            {
                SheetSegment rowEx2 = rowEx[iColumn];
                // A zero-height row in a frozen subtype without the enhanced indicator is skipped.
                // The flag it sets makes the next painted row be treated as a leading edge when
                // its borders are painted.
                if (!resizeZeroEnhanced && worksheetSubType != WorksheetSubType.Normal && rowEx2.Size == 0)
                {
                    clearZeroWIndicatorRow = true;
                    continue;
                }
                // In the horizontal frozen subtypes, rows whose body lies outside the widened clip
                // are skipped.
                if ((worksheetSubType == WorksheetSubType.HorizontalFrozenTrailing || worksheetSubType == WorksheetSubType.HorizontalFrozen) && !rowEx2.OverlapsBody(vBoundsClip))
                {
                    continue;
                }

                var visualRowIndex = rowEx2.Index;

                int rowExCount = columnCountEx;
                // The span-skip state is saved here and restored once the row ends. Clearing
                // clearZeroWIndicatorRow also happens only when the whole row was walked.
                bool previousSkippedRowSpan = skippedRowSpan;

                // In the vertical frozen subtype, a row grip skipped in the previous row makes
                // this row count as a leading edge. The carry flag is then cleared for this row.
                if (clearZeroWIndicatorRow2 && isVFrozen)
                    clearZeroWIndicatorRow = true;

                clearZeroWIndicatorRow2 = false;

                bool nextRow = false;

                for (int iRow = 0; iRow < rowExCount; iRow++)
                {
                    dataColumnEx = columnEx[iRow];
                    // This mirrors the zero-height row rule for columns. clearZeroWIndicatorCol
                    // marks the next painted column as a leading edge.
                    if (!resizeZeroEnhanced  && worksheetSubType != WorksheetSubType.Normal && dataColumnEx.Size == 0)
                    {
                        clearZeroWIndicatorCol = true;
                        continue;
                    }
                    if (worksheetSubType == WorksheetSubType.VerticalFrozen && !dataColumnEx.Intersects(vBoundsClip))
                    {
                        continue;
                    }

                    // clearZeroWIndicatorCol2 carries the result of ShouldSkipColumnGrip from the
                    // previous column. In the horizontal frozen subtypes it turns the current
                    // column into a leading edge, and it is cleared before this column can set it
                    // again.
                    if (clearZeroWIndicatorCol2)
                    {
                        if (worksheetSubType == WorksheetSubType.HorizontalFrozenTrailing
                            || worksheetSubType == WorksheetSubType.HorizontalFrozen)
                        {
                            clearZeroWIndicatorCol = true;
                        }
                    }

                    clearZeroWIndicatorCol2 = false;

                    // Grip handling runs only outside print mode with the enhanced indicator.
                    // Pinned subtypes test column grips and the vertical frozen subtype tests row
                    // grips, both against the widened clip.
                    if (!paintPinnedCell && ResizeZeroIndicator == ResizeZeroIndicator.Enhanced)
                    {
                        if (isPinned)
                        {
                            bool outsideClip = !dataColumnEx.Intersects(vBoundsClip);
                            if (ShouldSkipColumnGrip(dataColumnEx, outsideClip, columnCountEx, columnEx, iRow, ref clearZeroWIndicatorCol2, vBoundsClip))
                            {
                                continue;
                            }
                        }
                        else if (isVFrozen)
                        {
                            bool outsideClip = !rowEx2.OverlapsBody(vBoundsClip);
                            if (ShouldSkipRowGrip(rowEx2, outsideClip, rowEx.Count, rowEx, iColumn, ref clearZeroWIndicatorRow2, vBoundsClip))
                            {
                                continue;
                            }
                        }
                    }

                    // ApplyEditingCellMask may clear flag through its ref argument. A cleared flag
                    // sends the entry down the single-cell path even when a span is present.
                    bool flag = true;

                    var visualColumnIndex = dataColumnEx.Index;

                    // Each entry returned for the cell gives one border pass. The SpanList2.NoSpan
                    // sentinel is turned into null, which means a plain cell, and there are no
                    // entries at all when the context has no merge state.
                    var dataCell = tmpColumnEx == null ? null : tmpColumnEx.FindAllSpans(rowEx2.Index, dataColumnEx.Index);

                    bool nextColumn = false;

                    if (dataCell != null)
                    {
                        for (int itmp = 0; itmp < dataCell.Count; itmp++)
                        {
                            var dataCellTmp = dataCell[itmp];
                            CellSpan dgColumnEx2;
                            if (ReferenceEquals(dataCellTmp, SpanList2.NoSpan))
                            {
                                dgColumnEx2 = null;
                            }
                            else
                            {
                                dgColumnEx2 = dataCellTmp;
                            }
                            if (dgColumnEx2 != null)
                            {
                                ApplyEditingCellMask(true, rowEx2, dataColumnEx, dgColumnEx2, ref flag);
                            }
                            int visualTopRow;
                            int visualBottomRow;
                            visualTopRow = visualBottomRow = visualRowIndex;
                            int visualLeftColumn;
                            int visualRightColumn;
                            visualLeftColumn = visualRightColumn = visualColumnIndex;

                            left = dataColumnEx.Start;
                            top = rowEx2.Origin;
                            width = dataColumnEx.Size;
                            height = rowEx2.Size;

                            // Rect is built here from left, top, right and bottom. The span
                            // rectangle starts as the cell's own band rectangle, and the grip
                            // helpers below may replace it.
                            var rectSpan = new Rect(dataColumnEx.Start, rowEx2.Origin, dataColumnEx.Start + dataColumnEx.Size, rowEx2.BodyEnd);
                            Rect rectBounds;
                            // An entry with p_e other than 2 takes the span path. The covered rows
                            // run from p_f to p_f + p_j - 1, so p_f 4 and p_j 3 give rows 4 to 6.
                            // Columns work the same way with p_i and p_k. The bounds are read from
                            // p_l, p_m, p_p and p_q.
                            if (dgColumnEx2 != null && dgColumnEx2.p_e != 2 && flag)
                            {
                                visualTopRow = dgColumnEx2.p_f;
                                visualLeftColumn = dgColumnEx2.p_i;
                                visualBottomRow = visualTopRow + dgColumnEx2.p_j - 1;
                                visualRightColumn = visualLeftColumn + dgColumnEx2.p_k - 1;

                                left = dgColumnEx2.p_l;
                                top = dgColumnEx2.p_m;
                                width = dgColumnEx2.p_p;
                                height = dgColumnEx2.p_q;

                                if (!paintPinnedCell && ResizeZeroIndicator == ResizeZeroIndicator.Enhanced)
                                {
                                    if (isPinned)
                                    {
                                        int left2 = dataColumnEx.Start;
                                        int leadingCellWidth = dataColumnEx.Size;
                                        bool paintLeadingGridLine = true;
                                        // If no grip bounds are found, the entry is skipped and
                                        // skippedColumnSpan is set. Its negation is passed to the
                                        // next call.
                                        if (!TryGetColumnGripBounds(clearZeroWIndicatorCol2, iRow, dgColumnEx2, dataColumnEx, rowEx2, ref left2, ref left, ref leadingCellWidth, ref width, ref paintLeadingGridLine, columnCountEx, columnEx, rightToLeft, !skippedColumnSpan, out rectSpan))
                                        {
                                            skippedColumnSpan = true;
                                            continue;
                                        }
                                        skippedColumnSpan = false;
                                    }
                                    else if (isVFrozen)
                                    {
                                        int top2 = rowEx2.Origin;
                                        int leadingCellHeight = rowEx2.Size;

                                        bool paintTopGridLine = true;
                                        // A skipped row span also updates previousSkippedRowSpan,
                                        // so the restore at the end of the row keeps the skip.
                                        if (!TryGetRowGripBounds(clearZeroWIndicatorRow2, iColumn, dgColumnEx2, rowEx2, dataColumnEx, ref top2, ref top, ref leadingCellHeight, ref height, ref paintTopGridLine, rowEx.Count, rowEx, !skippedRowSpan, out rectSpan))
                                        {
                                            previousSkippedRowSpan = skippedRowSpan = true;
                                            continue;
                                        }
                                        previousSkippedRowSpan = false;
                                    }
                                }

                                rectBounds = new Rect(left, top, left + width, top + height);
                            }
                            else
                            {
                                // For a plain cell, the bounds and top-left indices come from the
                                // current bands.
                                ReadCellBounds(ref visualTopRow, ref visualLeftColumn, ref left, ref top, ref width, ref height, dataColumnEx, rowEx2);

                                if (!paintPinnedCell && ResizeZeroIndicator == ResizeZeroIndicator.Enhanced)
                                {
                                    if (isPinned)
                                    {
                                        // After the grip adjustment the span rectangle is rebuilt
                                        // from the adjusted bounds, so both rectangles agree.
                                        AdjustColumnGripBounds(clearZeroWIndicatorCol2, iRow, visualColumnIndex, columnCountEx, columnEx, ref left, ref width, rightToLeft);

                                        rectSpan = new Rect(left, top, left + width, top + height);
                                        skippedColumnSpan = false;
                                    }
                                    else if (isVFrozen)
                                    {
                                        AdjustRowGripBounds(clearZeroWIndicatorRow2, iColumn, visualRowIndex, rowEx.Count, rowEx, ref top, ref height);

                                        rectSpan = new Rect(left, top, left + width, top + height);
                                        skippedRowSpan = false;
                                    }
                                }

                                rectBounds = new Rect(left, top, left + width, top + height);
                            }
                            // In the HorizontalFrozenTrailing subtype both rectangles move down
                            // one pixel, so a Y range of 100 to 120 becomes 101 to 121.
                            if (isPinned)
                            {
                                if (worksheetSubType == WorksheetSubType.HorizontalFrozenTrailing)
                                {
                                    rectSpan = new Rect(rectSpan.X, rectSpan.Y + 1, rectSpan.Right, rectSpan.Bottom + 1);
                                    rectBounds = new Rect(rectBounds.X, rectBounds.Y + 1, rectBounds.Right, rectBounds.Bottom + 1);
                                }
                                // A zero-width last column that a span widens clears the grip
                                // carry flag, so nothing carries past the row's end.
                                if (dataColumnEx.Size == 0 && width != 0 && iRow == columnCountEx - 1)
                                {
                                    clearZeroWIndicatorCol2 = false;
                                }
                            }
                            else if (isVFrozen)
                            {
                                if (rowEx2.Size == 0 && height != 0 && iColumn == rowCountEx - 1)
                                {
                                    clearZeroWIndicatorRow2 = false;
                                }
                            }
                            else
                            {
                                // In the normal subtype, a zero-height row ends the whole row
                                // through nextRow. A zero-width column ends only that column
                                // through nextColumn, and each sets the flag that makes its
                                // neighbour a leading edge.
                                if (rowEx2.Size == 0)
                                {
                                    clearZeroWIndicatorRow = true;
                                    nextRow = true;
                                    break;
                                }
                                if (dataColumnEx.Size == 0)
                                {
                                    clearZeroWIndicatorCol = true;
                                    nextColumn = true;
                                    break;
                                }
                            }
                            // The test uses e rather than the widened clip. In print mode every
                            // resolved cell is painted.
                            bool okay3 = true;
                            if (!paintPinnedCell)
                            {
                                RectangleF bounds = new RectangleF((float)rectBounds.X, (float)rectBounds.Y, (float)rectBounds.Width, (float)rectBounds.Height);
                                if (!bounds.IntersectsWith(e))
                                {
                                    okay3 = false;
                                }
                            }
                            if (okay3)
                            {
                                // The selection header needs the owner's two selection options, a
                                // mode other than ReadOnly and no print mode. It applies to the
                                // first row in HorizontalFrozen, the last row in
                                // HorizontalFrozenTrailing and the first column in VerticalFrozen.
                                // When the fill handle is visible, the line or cell must also be
                                // outside the current selection and not active, unless the policy
                                // and editing-index test holds, and a line covered by a selected
                                // block is always excluded.
                                bool isPaintSelectionHeader = false;
                                if (!paintPinnedCell && paintSelectionHeader && paintSelectionBorder && operationMode != OperationMode.ReadOnly)
                                {
                                    if (worksheetSubType == WorksheetSubType.HorizontalFrozen)
                                    {
                                        isPaintSelectionHeader = iColumn == 0;
                                        if (isPaintSelectionHeader && isSelectionIndicator)
                                        {
                                            isPaintSelectionHeader = (int)cellSpanPolicy == 0 && EditingSheetViewIndex != -1 && EditingSheetViewIndex != ActiveSheetIndex || !sheetView.SelectionModel.IsAnyCellInColumnSelected(visualColumnIndex) && !(sheetView.ActiveColumnIndex == visualColumnIndex);
                                            if (isPaintSelectionHeader)
                                            {
                                                isPaintSelectionHeader = !IsColumnInSelection(dataColumnEx, visualColumnIndex);
                                            }
                                        }
                                    }
                                    else if (worksheetSubType == WorksheetSubType.HorizontalFrozenTrailing)
                                    {
                                        isPaintSelectionHeader = iColumn == rowCountEx - 1;
                                        if (isPaintSelectionHeader && isSelectionIndicator)
                                        {
                                            isPaintSelectionHeader = (int)cellSpanPolicy == 0 && EditingSheetViewIndex != -1 && EditingSheetViewIndex != ActiveSheetIndex || !sheetView.SelectionModel.IsAnyCellInColumnSelected(visualColumnIndex) && !(sheetView.ActiveColumnIndex == visualColumnIndex);
                                            if (isPaintSelectionHeader)
                                            {
                                                isPaintSelectionHeader = !IsColumnInSelection(dataColumnEx, visualColumnIndex);
                                            }
                                        }
                                    }
                                    else if (worksheetSubType == WorksheetSubType.VerticalFrozen)
                                    {
                                        isPaintSelectionHeader = iRow == 0;
                                        if (isPaintSelectionHeader && isSelectionIndicator)
                                        {
                                            isPaintSelectionHeader = (int)cellSpanPolicy == 0 && EditingSheetViewIndex != -1 && EditingSheetViewIndex != ActiveSheetIndex || !sheetView.SelectionModel.IsAnyCellInRowSelected(visualRowIndex) && !(sheetView.ActiveRowIndex == visualRowIndex);
                                            if (isPaintSelectionHeader)
                                            {
                                                isPaintSelectionHeader = !IsRowInSelection(rowEx2, visualRowIndex);
                                            }
                                        }
                                    }
                                }
                                // onePass is true only when the cell has exactly two entries.
                                // flag12 is true for plain cells and for entries with p_e equal to
                                // 2; for other entries it takes the first output of GetEdgeFlags.
                                bool onePass = dataCell.Count == 2;
                                bool flag12 = dgColumnEx2 == null || dgColumnEx2.p_e == 2;
                                if (!flag12)
                                {
                                    bool flag6;
                                    bool flag7;
                                    // columnEx[rowExCount - 1] is the last column band, counting
                                    // an added trailing neighbour.
                                    GetEdgeFlags(rowEx2, dataColumnEx, dgColumnEx2, leadingRow, trailingRow, headColumn, tailColumn, columnEx[rowExCount - 1].Index, out flag6, out flag7);
                                    flag12 = flag6;
                                }
                                // The two booleans before flag12 are chosen by the row and column
                                // position. An added neighbour row passes whether it is the last
                                // row band plus true, and an added neighbour column passes true
                                // plus whether it is the last column band. Cells in the original
                                // range are treated as leading on an axis when they are first in
                                // the range or follow a zero-size band.
                                if (visualRowIndex < rowBegin || visualRowIndex > rowEnd)
                                {
                                    renderer.PaintBorders(renderingCanvas, worksheet, visualRowIndex, visualColumnIndex, visualTopRow, visualLeftColumn, visualBottomRow, visualRightColumn, rectSpan, rectBounds, clipLeft, clipLeadingHeight, clipLeadingWidth, dgColumnEx2, isPaintSelectionHeader, visualRowIndex == rowEx[rowCountEx - 1].Index, true, flag12, onePass);
                                }
                                else if (visualColumnIndex < columnBegin || visualColumnIndex > columnEnd)
                                {
                                    renderer.PaintBorders(renderingCanvas, worksheet, visualRowIndex, visualColumnIndex, visualTopRow, visualLeftColumn, visualBottomRow, visualRightColumn, rectSpan, rectBounds, clipLeft, clipLeadingHeight, clipLeadingWidth, dgColumnEx2, isPaintSelectionHeader, true, visualColumnIndex == columnEx[columnCountEx - 1].Index, flag12, onePass);
                                }
                                else
                                {
                                    renderer.PaintBorders(renderingCanvas, worksheet, visualRowIndex, visualColumnIndex, visualTopRow, visualLeftColumn, visualBottomRow, visualRightColumn, rectSpan, rectBounds, clipLeft, clipLeadingHeight, clipLeadingWidth, dgColumnEx2, isPaintSelectionHeader, clearZeroWIndicatorRow || visualRowIndex == rowBegin, clearZeroWIndicatorCol || visualColumnIndex == columnBegin, flag12, onePass);
                                }
                            }
                        }
                    }
                    // A zero-height row ends the column loop. Skipping the reset below keeps
                    // clearZeroWIndicatorRow set for the next row.
                    if (nextRow)
                    {
                        break;
                    }
                    // The column flag survives only when this column was cut short for being
                    // zero-width.
                    if (!nextColumn)
                    {
                        clearZeroWIndicatorCol = false;
                    }
                }
                if (nextRow)
                {
                    continue;
                }
                skippedRowSpan = previousSkippedRowSpan;
                clearZeroWIndicatorRow = false;
            }
            // The added bands are removed from the ends they were added to, so the context's
            // caches end as they began.
            if (addedLeadingColumn)
            {
                columnEx.RemoveAt(0);
            }
            if (addedTrailingColumn)
            {
                columnEx.RemoveAt(columnEx.Count - 1);
            }
            if (addedLeadingRow)
            {
                rowEx.RemoveAt(0);
            }
            if (addedTrailingRow)
            {
                rowEx.RemoveAt(rowEx.Count - 1);
            }
        }

        /// <summary>
        /// Each of these properties returns the GetInstance result of one painter type.
        /// </summary>
        internal BorderPainter CalcHost
        {
            get
            {
                return InnerBorderPainter.GetInstance();
            }
        }

        internal BorderPainter BaseImeSentenceMode
        {
            get
            {
                return BorderPainter.GetInstance();
            }
        }

        internal BorderPainter ColumnHeaderRenderer
        {
            get
            {
                return BorderLineCalculator.GetInstance();
            }
        }

        internal BorderPainter ColumnIndicator
        {
            get
            {
                return SideBorderPainter.GetInstance();
            }
        }

        internal BorderPainter CornerHeaderRenderer
        {
            get
            {
                return GradientSideBorderPainter.GetInstance();
            }
        }

        internal BorderPainter ActiveFocusState
        {
            get
            {
                return ReversibleBorderPainter.GetInstance();
            }
        }

        internal BorderPainter GridBorderPainter
        {
            get
            {
                return DirectionalGradientBorderPainter.GetInstance();
            }
        }

        /// <summary>
        /// These two properties return the trailing instance of their painter type instead of
        /// GetInstance.
        /// </summary>
        internal BorderPainter CurrentSheetIsEditing
        {
            get
            {
                return ReversibleBorderPainter.GetTrailingInstance();
            }
        }

        internal BorderPainter AllowsCrossSheetReferences
        {
            get
            {
                return DirectionalGradientBorderPainter.GetTrailingInstance();
            }
        }

        /// <summary>
        /// This returns false when the span ranges are null or empty. Blocks that intersect the
        /// pinned range are ignored. With selection policy 0 the visual column index is tested, and
        /// otherwise the band's Index is. A block at Column 3 with ColumnCount 2 covers columns 3
        /// and 4, so 5 is outside it.
        /// </summary>
        private bool IsColumnInSelection(AxisBand rowEx, int columnVisualIndex)
        {
            var selectedBlocks = GetSpanRanges();
            bool isSpan = false;
            if(selectedBlocks != null)
            {
                int count;
                if((count= selectedBlocks.Count) > 0)
                {
                    for (int i = 0; i < count; i++) {
                        CellRange selectedBlock = (CellRange)selectedBlocks[i];
                        if (!IntersectsPinnedRange(selectedBlock))
                        { 
                            if ((int)CellSpanSelectionPolicy == 0)
                            {
                                if ((selectedBlock.Column <= columnVisualIndex) && (columnVisualIndex < (selectedBlock.Column + selectedBlock.ColumnCount)))
                                {
                                    isSpan = true;
                                    break;
                                }
                            }
                            else
                            {
                                if ((rowEx.Index >= selectedBlock.Column) && (rowEx.Index < (selectedBlock.Column + selectedBlock.ColumnCount)))
                                {
                                    isSpan = true;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            return isSpan;
        }

        /// <summary>
        /// Blocks that intersect the pinned range are ignored. While the preview row is visible,
        /// each block is treated as one row tall. The visual row index is tested for policy 0, or
        /// for any policy but IgnoreSpan in row, single-select or multi-select mode. Otherwise the
        /// band's Index is tested against the half-open range from Row to Row + RowCount.
        /// </summary>
        private bool IsRowInSelection(SheetSegment dataRowEx, int rowVisualIndex)
        {
            SheetView sheetView = GetSheetView();
            var selectedBlocks = GetSpanRanges();
            bool isSpan = false;

            if(selectedBlocks != null)
            {
                int count;
                if((count = selectedBlocks.Count) > 0)
                {
                    for (int i = 0; i < count; i++)
                    {
                        CellRange spanExtension = (CellRange)selectedBlocks[i];
                        if(!IntersectsPinnedRange(spanExtension))
                        {
                            if(sheetView.PreviewRowInfo.Visible)
                            {
                                spanExtension.RowCount = 1;
                            }
                            if((int)CellSpanSelectionPolicy == 0 ||
                                (CellSpanSelectionPolicy != CellSpanSelectionPolicy.IgnoreSpan &&
                                    (sheetView.EffectiveOperationMode == OperationMode.RowMode || sheetView.EffectiveOperationMode == OperationMode.SingleSelect || sheetView.EffectiveOperationMode == OperationMode.MultiSelect)))
                            {
                                if (spanExtension.Row <= rowVisualIndex && rowVisualIndex < (spanExtension.Row + spanExtension.RowCount))
                                {
                                    isSpan = true;
                                    break;
                                }
                            }
                            else if ((spanExtension.Row <= dataRowEx.Index) && (dataRowEx.Index < (spanExtension.Row + spanExtension.RowCount)))
                            {
                                isSpan = true;
                                break;
                            }
                        }
                    }
                }
            }

            return isSpan;
        }

        /// <summary>
        /// The cache is indexed by viewport plus one, so viewport -1 maps to slot 0. A row viewport
        /// below -1 drops the whole cache, and a missing inner array makes the call do nothing.
        /// </summary>
        internal void InvalidateCell(int rowViewport, int columnViewport)
        {
            if(cellCache2 == null)
            {
                return;
            }
            if (rowViewport < -1)
            {
                cellCache2 = null;
                return;
            }
            if(cellCache2[rowViewport + 1] != null)
            {
                cellCache2[rowViewport + 1][columnViewport + 1] = null;
            }
        }

        /// <summary>
        /// The range is first normalised through the sheet view's row and column range methods,
        /// using the cached sheet view when one is set. Each viewport pair from -1 up to the layout
        /// counts is cleared when its rows and columns overlap the range. For example, columns 5 to
        /// 7 do not overlap a viewport spanning 0 to 4, but do overlap one spanning 4 to 10.
        /// </summary>
        internal void InvalidateRange(int row, int column, int rowCount, int columnCount)
        {
            if(cellCache2 == null)
            {
                return;
            }
            var modifiedRange = new CellRange(row, column, rowCount, columnCount);
            SheetView sheetView = this.cachedSheetView == null ? GetSheetView() : this.cachedSheetView;
            sheetView.GetRowRange(modifiedRange, out row, out rowCount);
            sheetView.GetColumnRange(modifiedRange, out column, out columnCount);

            var layout = GetRowHeaderPane(true);
            int num3 = layout.ColumnCount;
            int num4 = layout.RowCount;

            for(int viewportRow = -1; viewportRow <= num3; viewportRow++)
            {
                int viewportTopRow = GetViewportTopRow(viewportRow);
                int viewportBottomRow = GetViewportBottomRow(viewportRow);
                for (int viewportColumn = -1; viewportColumn <= num4; viewportColumn++)
                {
                    int viewportLeftColumn = GetViewportLeftColumn(viewportColumn);
                    int viewportRightColumn = GetViewportRightColumn(viewportColumn);
                    if (((column <= viewportRightColumn && viewportLeftColumn < (column + columnCount)) && (row <= viewportBottomRow && viewportTopRow < (row + rowCount))) && cellCache2[viewportRow + 1] != null)
                    {
                        cellCache2[viewportRow + 1][viewportColumn + 1] = null;
                    }
                }
            }
        }

        /// <summary>
        /// This returns true when the row's Index falls in the half-open range from p_f to p_f +
        /// p_j. For example, p_f 2 and p_j 3 match rows 2, 3 and 4.
        /// </summary>
        private bool ContainsRowInSpans(List<CellSpan> list, SheetSegment rowEx)
        {
            foreach(var spreadDgColumnEx in list)
            {
                if(rowEx.Index >= spreadDgColumnEx.p_f && rowEx.Index < (spreadDgColumnEx.p_f + spreadDgColumnEx.p_j))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// This keeps entries whose p_e is 0 or 1 and whose rectangle intersects rect, with p_l and
        /// p_m as the origin and p_p and p_q as the size. A null list gives an empty result.
        /// </summary>
        private List<CellSpan> GetSpansInRectangle(Rectangle rect, SpanList2 cellsExtensionManager)
        {
            var list = new List<CellSpan>();
            if(cellsExtensionManager != null)
            {
                for(int i = 0, count = cellsExtensionManager.Count; i < count; i++)
                {
                    var item = cellsExtensionManager[i];
                    if(item.p_e == 1 || item.p_e == 0)
                    {
                        if (rect.IntersectsWith(new Rectangle(item.p_l, item.p_m, item.p_p, item.p_q)))
                        {
                            list.Add(item);
                        }
                    }
                }
            }
            return list;
        }
    }
}
