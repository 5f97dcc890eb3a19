/*
 * Keeps each drawing shape's cell anchor, a start and end row and column with pixel offsets inside
 * the start and end cells, in step with the sheet when rows or columns are inserted, removed or
 * shifted, and turns anchors back into pixel rectangles. AdjustShapesForRowChange and
 * AdjustShapesForColumnChange work out one offset for an anchor's start and one for its end, write
 * them onto the anchor, and then call GetBoundsForRange and ApplyShapeBounds to move the shape.
 * For shapes that are not dynamically sized, the end cell is then read back from the shape's pixel
 * rectangle. The index one past the last row or column (RowCount + 1, ColumnCount + 1) marks an
 * edge tied to the frozen trailing area, and many branches test for it. All methods share
 * ContainedObjects, the stored cellAnchors and sheetView. Most adjusting methods do nothing while
 * isRememberRectLast is set.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Security;

using FarPoint.Excel;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Chart;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread.DrawingSpace
{
    public partial class SpreadShapesContainer : PSContainer, ISerializable, IDeserializationCallback, IPdfSupportPSObject
    {
        /// <summary>
        /// CAUTION:Do not use this method.  This method has been used internally.
        /// </summary>
        internal void AdjustShapesForRowChange(int row, int col, int count)
        {
            // An empty container has nothing to adjust. While isRememberRectLast is set, anchors
            // are left as they are; RefreshShapesInRange, RepositionAllShapes and
            // UpdateTrailingFrozenShapes use the same guard.
            if (ContainedObjects.Count == 0 || isRememberRectLast)
                return;

            foreach (PSShape so in ContainedObjects)
            {
                // IsLockedShape passes saveRect as true, so a locked shape gets
                // UpdateShapesCollection and is otherwise left where it is.
                if (!IsLockedShape(so))
                {
                    // The shape's own ShapeLocator is edited in place by the rest of this loop.
                    // Shapes with no locator are skipped.
                    global::CellAnchor rect = so.ShapeLocator;
                    if (rect != null)
                    {
                        // Here the footer means the frozen trailing rows, and footerIndex is the
                        // first of them.
                        bool isFooterVisible = this.sheetView.HasFrozenTrailingRow;
                        int footerIndex = this.sheetView.FirstFrozenTrailingRowIndex;
                        // Both edges sit on the marker index, so there is no row arithmetic to do:
                        // the shape's row bounds are recomputed from its unchanged anchor.
                        if (rect.StartRow == this.sheetView.RowCount + 1 && rect.EndRow == this.sheetView.RowCount + 1)
                        {
                            // This shape locked to FTR
                            RepositionShape(so, true, false);
                        }
                        else if (rect.EndRow >= this.sheetView.RowCount + 1
                          || rect.EndRow >= row
                          || rect.EndRow >= col)
                        {
                            // With the outer test, this is a coarse filter. A shape is processed
                            // only when its end reaches the marker, row or col, and its start is
                            // on the marker, at or before row + count, or at or before col. Other
                            // shapes keep their anchors.
                            if (rect.StartRow >= this.sheetView.RowCount + 1
                              || row + count >= rect.StartRow
                              || col >= rect.StartRow)
                            {
                                // Cleared when the offsets below are set as absolute values or
                                // must not be undone; this skips the add-back step at the
                                // needRefresh block.
                                bool needRefresh = true;
                                int offsetRow1 = 0;
                                int offsetRow2 = 0;
                                // Last index of the affected block: row 5 with count 3 gives 7.
                                int spanRow1 = row + count - 1;
                                // True for a shape that starts above the footer and ends exactly
                                // on the marker, with no extra pixel span, so it stretches down
                                // into the footer. Its end is set to footerIndex just below so
                                // that the arithmetic works on a real row, and it is snapped back
                                // to the marker near the end.
                                bool oldRangeContainsFooter = isFooterVisible && rect.StartRow < footerIndex && rect.EndRow == this.sheetView.RowCount + 1 && rect.RowSpanExtra == 0;
                                bool needRangeCheckWithFooter = oldRangeContainsFooter;
                                if (isFooterVisible)
                                {
                                    // The later snap-back to the marker is also allowed for an
                                    // anchor lying wholly above the footer or wholly inside the
                                    // footer rows.
                                    if (rect.StartRow < footerIndex && rect.EndRow < footerIndex)
                                    {
                                        needRangeCheckWithFooter = true;
                                    }
                                    else if (rect.StartRow >= footerIndex && rect.StartRow < this.sheetView.RowCount + 1 && rect.EndRow >= footerIndex && rect.EndRow < this.sheetView.RowCount + 1)
                                    {
                                        needRangeCheckWithFooter = true;
                                    }
                                }
                                if (oldRangeContainsFooter)
                                {
                                    rect.EndRow = footerIndex;
                                }
                                Rectangle rectangle;

                                // There are three cases. If only the end is on the marker, only
                                // the start moves. If only the start is on the marker, only the
                                // end of a dynamically sized shape moves. Otherwise both edges are
                                // ordinary rows.
                                if (rect.EndRow == this.sheetView.RowCount + 1)
                                {
                                    // The block lies wholly above the start, so the start moves up
                                    // by count. For example, row 2 with count 3 ends at 4, and a
                                    // start of 10 moves to 7.
                                    if (spanRow1 < rect.StartRow)
                                    {
                                        offsetRow1 -= count;
                                    }
                                    else if (spanRow1 >= rect.StartRow && row <= rect.StartRow)
                                    {
                                        offsetRow1 -= rect.StartRow - row;
                                        rect.Order = 0;
                                    }
                                    // When col lies before the start, or equals it while col <
                                    // row, count is added back. Together with the -count above,
                                    // this leaves the start where it was.
                                    if ((col < rect.StartRow) || (col == rect.StartRow && col < row))
                                    {
                                        offsetRow1 += count;
                                    }
                                }
                                else if (rect.StartRow == this.sheetView.RowCount + 1)
                                {
                                    // A shape whose start is on the marker changes only its end,
                                    // and only when it is dynamically sized.
                                    if (IsDynamicSizeShape(so))
                                    {
                                        if (row <= rect.EndRow)
                                        {
                                            // The affected block reaches into the frozen trailing
                                            // rows.
                                            if (spanRow1 >= footerIndex)
                                            {
                                                // The block ends above the shape's end, so the end
                                                // moves up by count. Otherwise the end is clamped to
                                                // row with no pixel overhang. For example, row 20,
                                                // spanRow1 25 and EndRow 22 gives -2, and the end
                                                // becomes 20.
                                                if (spanRow1 < rect.EndRow)
                                                {
                                                    offsetRow2 -= count;
                                                }
                                                else
                                                {
                                                    offsetRow2 -= rect.EndRow - row;
                                                    rect.RowSpanExtra = 0;
                                                }
                                                // The end gets count back when col falls before it
                                                // under either of these two orderings of col and
                                                // row.
                                                if ((col <= rect.EndRow - 1 && (row >= col || col != rect.StartRow))
                                                  || (col < row && (col < rect.StartRow || col == rect.EndRow && rect.RowSpanExtra > 0)))
                                                {
                                                    offsetRow2 += count;
                                                }
                                            }
                                            else if (col > rect.EndRow)
                                            {
                                                // The block lies wholly above the footer and col is
                                                // past the end, so the end moves up by count.
                                                offsetRow2 -= count;
                                            }
                                        }
                                        else if ((col < rect.EndRow) || (col == rect.EndRow && rect.RowSpanExtra > 0))
                                        {
                                            // The block starts after the end, so only a col before
                                            // the end, or at the end with a pixel overhang, pushes
                                            // the end down by count.
                                            offsetRow2 += count;
                                        }
                                    }
                                }
                                else
                                {
                                    // True when the anchor straddles the boundary after col: it
                                    // starts at or before col and ends past col + 1, or on col + 1
                                    // with a pixel overhang into that row.
                                    bool rowSpansRecords =
                                      (rect.EndRow > col + 1 || (rect.EndRow == col + 1 && rect.RowSpanExtra > 0))
                                      && !(rect.StartRow > col);
                                    // The block lies wholly above a shape that does not straddle
                                    // col, so both edges move up by count and the row height of
                                    // the shape is kept.
                                    if (!rowSpansRecords && spanRow1 < rect.StartRow)
                                    {
                                        offsetRow1 -= count;
                                        offsetRow2 -= count;
                                    }
                                    else if (rowSpansRecords && spanRow1 < rect.StartRow)
                                    {
                                        // The shape straddles col, so only its start moves up, and
                                        // the add-back step is skipped. A shape that is not
                                        // dynamically sized still has its end set to the start's
                                        // offset further down.
                                        offsetRow1 -= count;
                                        needRefresh = false;
                                    }
                                    else if (spanRow1 >= rect.StartRow)
                                    {
                                        if (row <= rect.StartRow)
                                        {
                                            // The block covers the whole shape: it reaches EndRow,
                                            // or it ends on the row just before an EndRow that has
                                            // no overhang. Both edges get the same absolute
                                            // offset, so the shape moves intact. For example, row
                                            // 3, count 2 and col 8 give 8 - 3 - 2 + 1 = 4, so a
                                            // start of 3 becomes 7. With col 2 and row 6 the
                                            // offset is -4.
                                            if (spanRow1 >= rect.EndRow || (rect.RowSpanExtra == 0 && rect.EndRow == spanRow1 + 1))
                                            {
                                                needRefresh = false;
                                                if (row < col)
                                                {
                                                    offsetRow1 = col - row - count + 1;
                                                }
                                                else
                                                {
                                                    offsetRow1 = col - row;
                                                }
                                                offsetRow2 = offsetRow1;
                                            }
                                            else
                                            {
                                                // The block covers only the start. The start moves
                                                // to row with its pixel offset cleared, and a
                                                // dynamically sized shape loses count rows from its
                                                // end.
                                                offsetRow1 -= rect.StartRow - row;
                                                rect.Order = 0;
                                                if (IsDynamicSizeShape(so))
                                                {
                                                    offsetRow2 = -count;
                                                }
                                            }
                                        }
                                        else if (row <= rect.EndRow && IsDynamicSizeShape(so))
                                        {
                                            // The block begins inside the shape. A dynamically
                                            // sized shape's end moves up by count, or is clamped
                                            // to row when the block passes the end.
                                            if (spanRow1 < rect.EndRow)
                                            {
                                                offsetRow2 -= count;
                                            }
                                            else
                                            {
                                                offsetRow2 -= rect.EndRow - row;
                                                rect.RowSpanExtra = 0;
                                            }
                                        }
                                    }

                                    if (needRefresh)
                                    {
                                        // This is the same add-back for the start as in the
                                        // marker-end case. It runs only when no absolute offset
                                        // was set above.
                                        if (col < rect.StartRow || (col == rect.StartRow && col < row))
                                        {
                                            offsetRow1 += count;
                                        }
                                        if (IsDynamicSizeShape(so))
                                        {
                                            // The end of a dynamically sized shape gets count back
                                            // when col falls before it. The limit is one row
                                            // tighter when row < col than when col < row.
                                            if ((row < col && (col < rect.EndRow - 1 || (col == rect.EndRow - 1 && rect.RowSpanExtra > 0)))
                                              || (col < row && (col < rect.EndRow || (col == rect.EndRow && rect.RowSpanExtra > 0))))
                                            {
                                                offsetRow2 += count;
                                            }
                                        }
                                    }
                                    // A shape that is not dynamically sized keeps its row count,
                                    // so its end follows its start. Its real end is recomputed
                                    // from pixels after it is moved.
                                    if (!IsDynamicSizeShape(so))
                                    {
                                        offsetRow2 = offsetRow1;
                                    }
                                }

                                // An edge on the marker stays on the marker.
                                if (rect.StartRow != this.sheetView.RowCount + 1)
                                {
                                    // If a shape ending on the marker would have its start pushed
                                    // into the footer, the start itself becomes the marker with no
                                    // pixel offset, which ties the whole shape to the footer.
                                    if (footerIndex > 0 && rect.EndRow == this.sheetView.RowCount + 1 && rect.StartRow < footerIndex && rect.StartRow + offsetRow1 >= footerIndex)
                                    {
                                        rect.StartRow = this.sheetView.RowCount + 1;
                                        rect.Order = 0;
                                    }
                                    else
                                    {
                                        rect.StartRow += offsetRow1;
                                    }

                                }

                                if (rect.EndRow != this.sheetView.RowCount + 1)
                                {
                                    // If a shape starting on the marker would have its end pulled
                                    // above the footer, the end is clamped to footerIndex with no
                                    // overhang.
                                    if (footerIndex > 0 && rect.StartRow == this.sheetView.RowCount + 1 && rect.EndRow >= footerIndex && rect.EndRow + offsetRow2 < footerIndex)
                                    {
                                        rect.EndRow = footerIndex;
                                        rect.RowSpanExtra = 0;
                                    }
                                    else
                                    {
                                        rect.EndRow += offsetRow2;
                                        if (isFooterVisible)
                                        {
                                            // The end goes back to the marker when it moved and
                                            // the footer check is enabled, or when it did not move
                                            // and the shape stretched into the footer before. The
                                            // second case undoes the temporary footerIndex set
                                            // earlier. Both operands are plain booleans, so &
                                            // gives the same result as &&.
                                            if ((offsetRow2 != 0 & needRangeCheckWithFooter) || (offsetRow2 == 0 & oldRangeContainsFooter))
                                            {
                                                if (rect.StartRow < footerIndex && rect.EndRow == footerIndex && rect.RowSpanExtra == 0)
                                                {
                                                    // Following the footer
                                                    rect.EndRow = this.sheetView.RowCount + 1;
                                                }
                                            }
                                        }
                                    }
                                }

                                // The true argument asks for bounds along rows; the new bounds are
                                // applied whether or not the shape is in the viewport.
                                rectangle = GetBoundsForRange(so, true, rect);
                                ApplyShapeBounds(so, rectangle, IsShapeWithinViewport(so), true, true);

                                // A shape that is not dynamically sized keeps its pixel size. Its
                                // end row and overhang are read back from the bottom edge of the
                                // rectangle just applied.
                                if (so.DynamicSize == false)
                                {
                                    // These receive the edge row and the pixel offset into it
                                    // through ref.
                                    int endIndex = -1;
                                    int endOffset = -1;
                                    GetShapeEdgeIndex(so, ref endIndex, ref endOffset, true);
                                    rect.EndRow = endIndex;
                                    rect.RowSpanExtra = endOffset;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// CAUTION:Do not use this method.  This method has been used internally.
        /// </summary>
        internal void RefreshShapesInRange(int row, int col, int rowCount, int colCount)
        {
            // Same guard as the other adjusting methods: an empty container or a set
            // isRememberRectLast leaves every shape as it is.
            if (ContainedObjects.Count == 0 || isRememberRectLast)
                return;

            foreach (PSShape so in ContainedObjects)
            {
                if (!IsLockedShape(so))
                {
                    global::CellAnchor rect = so.ShapeLocator;
                    // Only shapes whose end row is at or after row and whose end column is at or
                    // after col get fresh bounds from their current anchor. The rowCount and
                    // colCount arguments are not part of this test.
                    if (rect != null && row <= rect.EndRow && col <= rect.EndColumn)
                    {
                        Rectangle rectangle = GetBoundsForCell(so, rect);
                        // The bounds go straight onto the shape. There is no viewport check and no
                        // ApplyShapeBounds step as in the other paths.
                        so.SetBoundsSafely(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
                    }
                }
            }
        }

        /// <summary>
        /// CAUTION:Do not use this method.  This method has been used internally.
        /// </summary>
        internal void EnsureShapeAnchors(int xy, bool isRow)
        {
            // The threshold is clamped to the first frozen trailing row or column, so shapes
            // ending inside the frozen area still qualify. For example, xy 50 with the frozen rows
            // starting at 40 gives 40.
            int tmpXY = xy;
            if (isRow == true && sheetView.HasFrozenTrailingRow)
            {
                tmpXY = Math.Min(xy, sheetView.FirstFrozenTrailingRowIndex);
            }
            else if (isRow == false && sheetView.HasFrozenTrailingColumn)
            {
                tmpXY = Math.Min(xy, sheetView.FirstFrozenTrailingColumnIndex);
            }

            foreach (PSShape so in ContainedObjects)
            {
                // saveRect false: locked shapes are skipped without UpdateShapesCollection being
                // called.
                if (!IsShapeMovementLocked(so, false))
                {
                    global::CellAnchor rect = so.ShapeLocator;
                    // A shape with no locator gets one built from its stored anchor in
                    // cellAnchors, looked up by the string form of UniqueIdentifier.
                    if (rect == null)
                        rect = CreateShapeRange(so, cellAnchors.Find(so.UniqueIdentifier.ToString()), 0, 0, -1, -1, true, true);
                    else if (so.DynamicSize == false)
                    {
                        // For a fixed-size shape, the end row and column with their overhangs are
                        // taken from a freshly built range. They are written to the result of
                        // rect.Clone(), which becomes the locator only if the test below passes.
                        global::CellAnchor rectNew = CreateShapeRange(so, cellAnchors.Find(so.UniqueIdentifier.ToString()), 0, 0, -1, -1, false, true);
                        rect = rect.Clone();
                        rect.EndColumn = rectNew.EndColumn;
                        rect.ColumnSpanExtra = rectNew.ColumnSpanExtra;
                        rect.EndRow = rectNew.EndRow;
                        rect.RowSpanExtra = rectNew.RowSpanExtra;
                    }

                    // The anchor is assigned only to shapes whose end on the chosen axis reaches
                    // the threshold. For example, with tmpXY 40, a shape ending at row 38 keeps
                    // its old locator.
                    bool needCalcLocation = (isRow ? rect.EndRow : rect.EndColumn) >= tmpXY;
                    if (needCalcLocation)
                        so.ShapeLocator = rect;
                }
            }
        }

        /// <summary>
        /// CAUTION:Do not use this method.  This method has been used internally.
        /// </summary>
        internal void ApplyAnchorsInRange(int row1, int col1, int row2, int col2, int colHeaderOffset, int rowHeaderOffset)
        {
            foreach (PSShape so in ContainedObjects)
            {
                // Same preparation as EnsureShapeAnchors: locked shapes are skipped, a missing
                // locator is built from the stored anchor, and a fixed-size shape's end is
                // refreshed on a clone.
                if (!IsShapeMovementLocked(so, false))
                {
                    global::CellAnchor rect = so.ShapeLocator;

                    if (rect == null)
                        rect = CreateShapeRange(so, cellAnchors.Find(so.UniqueIdentifier.ToString()), 0, 0, -1, -1, true, true);
                    else if (so.DynamicSize == false)
                    {
                        global::CellAnchor rectNew = CreateShapeRange(so, cellAnchors.Find(so.UniqueIdentifier.ToString()), 0, 0, -1, -1, false, true);
                        rect = rect.Clone();
                        rect.EndColumn = rectNew.EndColumn;
                        rect.ColumnSpanExtra = rectNew.ColumnSpanExtra;
                        rect.EndRow = rectNew.EndRow;
                        rect.RowSpanExtra = rectNew.RowSpanExtra;
                    }

                    bool calculateRange = false;
                    // The header offsets shift the indexes into view coordinates. Columns take
                    // rowHeaderOffset and rows take colHeaderOffset. These shifted values are
                    // compared with the anchor start, while the unshifted col1 and row1 are
                    // compared with the anchor end.
                    int viewCol1 = col1 + rowHeaderOffset;
                    int viewRow1 = row1 + colHeaderOffset;
                    int viewCol2 = col2 + rowHeaderOffset;
                    int viewRow2 = row2 + colHeaderOffset;

                    // Both indexes are -1, so every unlocked shape has its anchor assigned.
                    if (row1 == -1 && col1 == -1)
                    {
                        calculateRange = true;
                    }
                    else if (row1 == -1)
                    {
                        //Column Header
                        if ((rect.EndColumn >= col1 || (rect.EndColumn >= col2 && col2 != -1)) &&
                            (viewCol1 >= rect.StartColumn || (viewCol2 >= rect.StartColumn && col2 != -1))
                            || (rect.StartColumn == this.sheetView.ColumnCount + 1 || rect.EndColumn == this.sheetView.ColumnCount + 1))
                        {
                            // A column-only range: shapes whose columns overlap col1 to col2 (col2
                            // of -1 means only col1), or that touch the marker column, are
                            // recalculated.
                            calculateRange = true;
                        }

                    }
                    else if (col1 == -1)
                    {
                        //Row Header
                        if ((rect.EndRow >= row1 || (rect.EndRow >= row2 && row2 != -1)) &&
                            (viewRow1 >= rect.StartRow || (viewRow2 >= rect.StartRow && row2 != -1))
                            || (rect.StartRow == this.sheetView.RowCount + 1 || rect.EndRow == this.sheetView.RowCount + 1))
                        {
                            // A row-only range, tested like the column case but on rows and the
                            // marker row.
                            calculateRange = true;
                        }
                    }
                    else if (col1 <= rect.StartColumn)
                    {
                        // A cell range: only a shape starting at or after col1 and row1, and
                        // ending at or before the view-adjusted col1 and row1, qualifies. Ending
                        // one past them with no overhang also counts. For example, col1 = 2,
                        // offset 0 and StartColumn 2 pass only if EndColumn is 2, or 3 with
                        // ColumnSpanExtra 0.
                        if (viewCol1 >= rect.EndColumn || (rect.ColumnSpanExtra == 0 && rect.EndColumn == viewCol1 + 1))
                        {
                            if (row1 <= rect.StartRow)
                            {
                                if (viewRow1 >= rect.EndRow || (rect.RowSpanExtra == 0 && rect.EndRow == viewRow1 + 1))
                                {
                                    calculateRange = true;
                                }
                            }
                        }
                    }
                    if (calculateRange)
                        so.ShapeLocator = rect;
                }

            }
        }

        /// <summary>
        /// CAUTION:Do not use this method.  This method has been used internally.
        /// </summary>
        internal void ApplyShapeLayoutEntries(List<DrawingShapeComparer> list)
        {
            // A null or empty list does nothing.
            if (list != null && list.Count > 0)
            {
                foreach (DrawingShapeComparer item in list)
                {
                    PSShape shape = item.Shape;
                    // An entry without an anchor only gets UpdateShapesCollection. Otherwise the
                    // locator and the bounds calculation each get their own Clone() result of the
                    // entry's anchor.
                    if (item.Anchor == null)
                        UpdateShapesCollection(shape);
                    else
                    {
                        shape.ShapeLocator = item.Anchor.Clone();
                        Rectangle rectangle = GetBoundsForCell(shape, item.Anchor.Clone());
                        ApplyShapeBounds(shape, rectangle, IsShapeWithinViewport(shape), true, true);
                    }
                }
            }
        }

        /// <summary>
        /// CAUTION:Do not use this method.  This method has been used internally.
        /// </summary>
        internal void ReapplyShapeBounds(List<DrawingShapeComparer> list, bool calcSpanRowCol)
        {
            // item.Anchor is dereferenced without a null check, so each entry in a non-empty list
            // must carry an anchor.
            if (list != null && list.Count > 0)
            {
                foreach (DrawingShapeComparer item in list)
                {
                    AssignShapeRange(item.Shape, item.Anchor.Clone(), calcSpanRowCol);
                }
            }
        }

        /// <summary>
        /// The pair passed by ref receives an index and then a pixel offset into it: a row and its
        /// offset from the bottom edge when isSpanRow is true, otherwise a column and its offset
        /// from the right edge.
        /// </summary>
        private void GetShapeEdgeIndex(PSShape shape, ref int lastRowIndex, ref int colIndex, bool isSpanRow)
        {
            Rectangle rect = shape.Rectangle;
            if (isSpanRow)
            {
                GetRowPosition(rect.Top + rect.Height, ref lastRowIndex, ref colIndex, true);
            }
            else
            {
                GetColumnPosition(rect.Left + rect.Width, ref lastRowIndex, ref colIndex, true);
            }
        }

        /// <summary>
        /// CAUTION:Do not use this method.  This method has been used internally.
        /// </summary>
        internal void AdjustShapesForColumnChange(int col, int row, int colCount)
        {
            // Mirrors AdjustShapesForRowChange for columns, using the same guard. The pixel offset
            // in the start column is Index instead of Order, and the frozen trailing columns play
            // the part of the footer.
            if (ContainedObjects.Count == 0 || isRememberRectLast)
                return;

            foreach (PSShape so in ContainedObjects)
            {
                if (!IsLockedShape(so))
                {
                    global::CellAnchor rect = so.ShapeLocator;
                    if (rect != null)
                    {
                        bool isFooterVisible = this.sheetView.HasFrozenTrailingColumn;
                        int footerIndex = this.sheetView.FirstFrozenTrailingColumnIndex;
                        // Both edges on the marker column: only the column bounds are recomputed,
                        // with no arithmetic.
                        if (rect.EndColumn == this.sheetView.ColumnCount + 1 && rect.StartColumn == this.sheetView.ColumnCount + 1)
                        {
                            RepositionShape(so, false, true);
                        }
                        else if (rect.EndColumn >= this.sheetView.ColumnCount + 1
                          || rect.EndColumn >= col
                          || rect.EndColumn >= row)
                        {
                            // The same coarse filter as for rows: the end must reach the marker,
                            // col or row, and the start must be on the marker or no later than col
                            // + colCount or row.
                            if (rect.StartColumn >= this.sheetView.ColumnCount + 1
                              || col + colCount >= rect.StartColumn
                              || row >= rect.StartColumn)
                            {
                                bool needRefresh = true;
                                int offsetCol1 = 0;
                                int offsetCol2 = 0;
                                // The shape starts left of the frozen trailing columns and ends
                                // exactly on the marker. Its end is set to footerIndex for the
                                // arithmetic and snapped back near the end.
                                bool oldRangeContainsFooter = isFooterVisible && rect.StartColumn < footerIndex && rect.EndColumn == this.sheetView.ColumnCount + 1 && rect.ColumnSpanExtra == 0;
                                bool needRangeCheckWithFooter = oldRangeContainsFooter;
                                if (isFooterVisible)
                                {
                                    if (rect.StartColumn < footerIndex && rect.EndColumn < footerIndex)
                                    {
                                        needRangeCheckWithFooter = true;
                                    }
                                    else if (rect.StartColumn >= footerIndex && rect.StartColumn < this.sheetView.ColumnCount + 1 && rect.EndColumn >= footerIndex && rect.EndColumn < this.sheetView.ColumnCount + 1)
                                    {
                                        needRangeCheckWithFooter = true;
                                    }
                                }
                                if (oldRangeContainsFooter)
                                {
                                    rect.EndColumn = footerIndex;
                                }
                                // Last column of the block: col 4 with colCount 2 gives 5.
                                int spanCol1 = col + colCount - 1;

                                Rectangle rectangle;

                                if (rect.EndColumn == this.sheetView.ColumnCount + 1)
                                {
                                    // The block lies left of the start, so the start moves left by
                                    // colCount. A block covering the start pulls it back to col
                                    // and clears Index.
                                    if (spanCol1 < rect.StartColumn)
                                    {
                                        offsetCol1 -= colCount;
                                    }
                                    else if (spanCol1 >= rect.StartColumn && col <= rect.StartColumn)
                                    {
                                        offsetCol1 -= rect.StartColumn - col;
                                        rect.Index = 0;
                                    }
                                    // The row argument is the column index compared here. When it
                                    // lies before the start, colCount is added back, which cancels
                                    // the shift above.
                                    if ((row < rect.StartColumn) || (row == rect.StartColumn && row < col))
                                    {
                                        offsetCol1 += colCount;
                                    }
                                }
                                else if (rect.StartColumn == this.sheetView.ColumnCount + 1)
                                {
                                    // A start on the marker column changes only the end, and only
                                    // for a dynamically sized shape, using the same rules as the
                                    // row case.
                                    if (IsDynamicSizeShape(so))
                                    {
                                        if (col <= rect.EndColumn)
                                        {
                                            if (spanCol1 >= footerIndex)
                                            {
                                                if (spanCol1 < rect.EndColumn)
                                                {
                                                    offsetCol2 -= colCount;
                                                }
                                                else
                                                {
                                                    offsetCol2 -= rect.EndColumn - col;
                                                    rect.ColumnSpanExtra = 0;
                                                }
                                                if ((row <= rect.EndColumn - 1 && (col >= row || row != rect.StartColumn))
                                                  || (row < col && (row < rect.EndColumn || row == rect.EndColumn && rect.ColumnSpanExtra > 0)))
                                                {
                                                    offsetCol2 += colCount;
                                                }
                                            }
                                            else if (row > rect.EndColumn)
                                            {
                                                offsetCol2 -= colCount;
                                            }
                                        }
                                        else if ((row < rect.EndColumn) || (row == rect.EndColumn && rect.ColumnSpanExtra > 0))
                                        {
                                            offsetCol2 += colCount;
                                        }
                                    }
                                }
                                else
                                {
                                    // True when the shape starts at or before row and ends past
                                    // row + 1, or on row + 1 with a pixel overhang.
                                    bool colSpansOtherColumns =
                                      (rect.EndColumn > row + 1 || (rect.EndColumn == row + 1 && rect.ColumnSpanExtra > 0))
                                      && !(rect.StartColumn > row);
                                    // Unlike the row version, these two branches also require the
                                    // start to be below the marker column.
                                    if (!colSpansOtherColumns && spanCol1 < rect.StartColumn && rect.StartColumn < this.sheetView.ColumnCount + 1)
                                    {
                                        offsetCol1 -= colCount;
                                        offsetCol2 -= colCount;
                                    }
                                    else if (colSpansOtherColumns && spanCol1 < rect.StartColumn && rect.StartColumn < this.sheetView.ColumnCount + 1)
                                    {
                                        offsetCol1 -= colCount;
                                        needRefresh = false;
                                    }
                                    else if (spanCol1 >= rect.StartColumn)
                                    {
                                        if (col <= rect.StartColumn)
                                        {
                                            // Unlike the row version, spanCol1 + 1 >= EndColumn
                                            // with no overhang counts as covering the shape, so
                                            // the shape moves intact. For example, col 2, colCount
                                            // 3 and row 9 give 9 - 2 - 3 + 1 = 5.
                                            if (spanCol1 >= rect.EndColumn || (rect.ColumnSpanExtra == 0 && spanCol1 + 1 >= rect.EndColumn))
                                            {
                                                needRefresh = false;
                                                if (col < row)
                                                {
                                                    offsetCol1 = row - col - colCount + 1;
                                                }
                                                else
                                                {
                                                    offsetCol1 = row - col;
                                                }
                                                offsetCol2 = offsetCol1;
                                            }
                                            else
                                            {
                                                // The block covers only the start: the start goes to
                                                // col with Index cleared, and a dynamically sized
                                                // shape's end shrinks by colCount.
                                                offsetCol1 -= rect.StartColumn - col;
                                                rect.Index = 0;
                                                if (IsDynamicSizeShape(so))
                                                {
                                                    offsetCol2 = -colCount;
                                                }
                                            }
                                        }
                                        else if (col <= rect.EndColumn && IsDynamicSizeShape(so))
                                        {
                                            if (spanCol1 < rect.EndColumn)
                                            {
                                                offsetCol2 -= colCount;
                                            }
                                            else
                                            {
                                                offsetCol2 -= rect.EndColumn - col;
                                                rect.ColumnSpanExtra = 0;
                                            }
                                        }
                                    }

                                    if (needRefresh)
                                    {
                                        // The add-back for the start and, for dynamically sized
                                        // shapes, for the end. The limits are the same as in the
                                        // row case.
                                        if (row < rect.StartColumn || (row == rect.StartColumn && row < col))
                                        {
                                            offsetCol1 += colCount;
                                        }

                                        if (IsDynamicSizeShape(so))
                                        {
                                            if ((col < row && (row < rect.EndColumn - 1 || (row == rect.EndColumn - 1 && rect.ColumnSpanExtra > 0)))
                                              || (row < col && (row < rect.EndColumn || (row == rect.EndColumn && rect.ColumnSpanExtra > 0))))
                                            {
                                                offsetCol2 += colCount;
                                            }
                                        }
                                    }
                                    // A fixed-size shape moves its end with its start. Its true
                                    // end is read back from pixels after it is repositioned.
                                    if (!IsDynamicSizeShape(so))
                                    {
                                        offsetCol2 = offsetCol1;
                                    }
                                }

                                if (rect.StartColumn != this.sheetView.ColumnCount + 1)
                                {
                                    // A start pushed into the frozen trailing columns for a shape
                                    // ending on the marker is moved onto the marker itself.
                                    if (footerIndex > 0 && rect.EndColumn == this.sheetView.ColumnCount + 1 && rect.StartColumn < footerIndex && rect.StartColumn + offsetCol1 >= footerIndex)
                                    {
                                        rect.StartColumn = this.sheetView.ColumnCount + 1;
                                        rect.Index = 0;
                                    }
                                    else
                                    {
                                        rect.StartColumn += offsetCol1;
                                    }
                                }

                                if (rect.EndColumn != this.sheetView.ColumnCount + 1)
                                {
                                    // An end pulled left of the frozen columns for a shape
                                    // starting on the marker is clamped to footerIndex with no
                                    // overhang.
                                    if (footerIndex > 0 && rect.StartColumn == this.sheetView.ColumnCount + 1 && rect.EndColumn >= footerIndex && rect.EndColumn + offsetCol2 < footerIndex)
                                    {
                                        rect.EndColumn = footerIndex;
                                        rect.ColumnSpanExtra = 0;
                                    }
                                    else
                                    {
                                        rect.EndColumn += offsetCol2;
                                        if (isFooterVisible)
                                        {
                                            // This snap-back to the marker column mirrors the row
                                            // case, including the undo of the temporary
                                            // footerIndex end.
                                            if ((offsetCol2 != 0 & needRangeCheckWithFooter) || (offsetCol2 == 0 & oldRangeContainsFooter))
                                            {
                                                if (rect.StartColumn < footerIndex && rect.EndColumn == footerIndex && rect.ColumnSpanExtra == 0)
                                                {
                                                    rect.EndColumn = this.sheetView.ColumnCount + 1;
                                                }
                                            }
                                        }
                                    }
                                }

                                // false selects column bounds. A fixed-size shape then has its end
                                // column and overhang read from its right edge.
                                rectangle = GetBoundsForRange(so, false, rect);
                                ApplyShapeBounds(so, rectangle, IsShapeWithinViewport(so), true, true);
                                if (so.DynamicSize == false)
                                {
                                    int endIndex = -1;
                                    int endOffset = -1;
                                    GetShapeEdgeIndex(so, ref endIndex, ref endOffset, false);

                                    rect.EndColumn = endIndex;
                                    rect.ColumnSpanExtra = endOffset;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// CAUTION:Do not use this method.  This method has been used internally.
        /// </summary>
        internal bool IsDynamicSizeShape(PSShape so)
        {
            // Null shapes and camera shapes whose sizing is ignored never count as dynamically
            // sized, even when DynamicSize is set.
            return (so != null && so.DynamicSize && !IsSizingIgnoredCamera(so));
        }

        private bool GetCameraAdjustFlags(PSShape so, out bool isColumnHeaderVisible, out bool isRowHeaderVisible)
        {
            // Only valid for camera shapes whose sizing is ignored; any other shape throws, which
            // also makes the cast below safe to rely on.
            if (!IsSizingIgnoredCamera(so))
            {
                throw new InvalidOperationException();
            }

            SpreadCameraShape cam = (SpreadCameraShape)so;
            return cam.IsRangeVisible(out isColumnHeaderVisible, out isRowHeaderVisible);
        }

        private bool IsAdjustSizeOnlyShape(PSShape so)
        {
            // A camera shape reports its own IsAdjustSizeOnly, any other shape gives false, and
            // null gives true.
            if (so is SpreadCameraShape)
                return ((SpreadCameraShape)so).IsAdjustSizeOnly;
            else if (so != null)
                return false;
            else
                return true;
        }

        private bool IsLockedShape(PSShape so)
        {
            return IsShapeMovementLocked(so, true);
        }

        private bool IsShapeMovementLocked(PSShape so, bool saveRect)
        {
            // While chart layout is suspended, every chart counts as locked, and this path returns
            // before UpdateShapesCollection.
            if (sheetView.suspendChartLayout && so is SpreadChart)
            {
                return true;
            }

            bool ret = false;
            // A shape is locked when it is a lock object, cannot change its visible property, or
            // does not move with cells. Only with saveRect does it also get
            // UpdateShapesCollection.
            if (so.IsLockObject || so.canChangeVisibleProperty == false || so.DynamicMove == false)
            {
                if (saveRect)
                    UpdateShapesCollection(so);

                ret = true;
            }
            return ret;
        }

        private void SyncAnchorFromRectangle(PSShape so, global::CellAnchor rect, bool isCreateDefault)
        {
            if (isRememberRectLast)
                return;
            // Without a given anchor, the stored one is looked up by UniqueIdentifierPriv. The
            // other lookups in this class use UniqueIdentifier.
            if (rect == null)
            {
                rect = cellAnchors.Find(so.UniqueIdentifierPriv.ToString());
            }

            // Hidden shapes are left alone unless a default is being created.
            if (so.Visible || isCreateDefault)
            {
                int endRow = -1;
                int endColumn = -1;
                int rowOffset = 0;
                int columnOffset = 0;

                // The shape keeps its pixel size but is placed at the anchor's start cell. The end
                // cell and overhangs are then recomputed from the resulting bottom and right
                // edges.
                Rectangle bounds = so.Rectangle;
                bounds.X = GetCellLeft(rect);
                bounds.Y = GetCellTop(rect);
                rect.Bounds = bounds;

                GetRowPosition(bounds.Top + bounds.Height, ref endRow, ref rowOffset, true);
                rect.EndRow = endRow;
                rect.RowSpanExtra = rowOffset;
                GetColumnPosition(bounds.Left + bounds.Width, ref endColumn, ref columnOffset, true);
                rect.EndColumn = endColumn;
                rect.ColumnSpanExtra = columnOffset;
            }
        }

        private bool IsAnchorHidden(global::CellAnchor anchor)
        {
            bool cx = false, cy = false;
            int row = anchor.StartRow;
            int col = anchor.StartColumn;
            // With no overhang the shape ends exactly at the top of EndRow, so that row is not
            // part of it. The same applies to columns.
            int lastRow = anchor.RowSpanExtra == 0 ? anchor.EndRow - 1 : anchor.EndRow;
            int lastCol = anchor.ColumnSpanExtra == 0 ? anchor.EndColumn - 1 : anchor.EndColumn;
            if (col <= lastCol)
            {
                // The column count passed is one smaller when the last column equals ColumnCount.
                // For example, col 2 and lastCol 5 give a count of 4, but give 3 if ColumnCount is
                // 5. An anchor with col > lastCol is never reported hidden.
                if (!sheetView.CachedLinearRangeAxisManager.HasVisibleColumnInRange(col, lastCol == sheetView.ColumnCount ? lastCol - col : lastCol - col + 1))
                {
                    cx = true;
                }
            }
            // Rows are checked only when the columns are already all hidden. The result is true
            // only when both rows and columns are hidden.
            if (cx == true && row <= lastRow)
            {
                if (!sheetView.CachedLinearRangeAxisManager.HasVisibleRowInRange(row, lastRow == sheetView.RowCount ? lastRow - row : lastRow - row + 1))
                {
                    cy = true;
                }
            }
            return (cy == true && cx == true);
        }

        /// <summary>
        /// The caller passes cy and cx in as true. Each flag stays true only if every row (or
        /// column) from the start up to, but not including, the last one is hidden, and each loop
        /// stops at the first visible one.
        /// </summary>
        private void GetAnchorVisibility(global::CellAnchor anchor, ref bool cy, ref bool cx)
        {
            int row = anchor.StartRow;
            int col = anchor.StartColumn;
            int lastRow = anchor.RowSpanExtra == 0 ? anchor.EndRow - 1 : anchor.EndRow;
            int lastCol = anchor.ColumnSpanExtra == 0 ? anchor.EndColumn - 1 : anchor.EndColumn;
            for (int i = row; i < lastRow; i++)
            {
                bool v = this.sheetView.RowAxisModel.GetVisible(this.sheetView.GetModelRowFromViewRow(i));
                cy &= !v;
                if (cy == false)
                    break;
            }
            for (int i = col; i < lastCol; i++)
            {
                bool v = this.sheetView.ColumnAxisModel.GetVisible(this.sheetView.GetModelColumnFromViewColumn(i));
                cx &= !v;
                if (cx == false)
                    break;
            }
        }

        internal Rectangle GetAnchorRectangle(global::CellAnchor anchor, bool drawnarea)
        {
            // A fully hidden anchor uses the plain cell geometry from GetCellTop, GetCellLeft,
            // GetCellHeight and GetCellWidth.
            if (IsAnchorHidden(anchor))
            {
                int top = GetCellTop(anchor);
                int cellHeight = GetCellHeight(anchor);
                int left = GetCellLeft(anchor);
                int cellWidth = GetCellWidth(anchor);
                return new Rectangle(left, top, cellWidth, cellHeight);
            }
            bool cy = true;
            bool cx = true;
            GetAnchorVisibility(anchor, ref cy, ref cx);

            // The top is the start-row offset, capped at the start row's height, plus the heights
            // of all rows above. Passing cy as the drawnarea flag means that when the anchored
            // rows are all hidden, hidden rows keep their size instead of counting as zero.
            int y = System.Math.Min(anchor.Order, GetViewRowHeight(anchor.StartRow, cy));
            for (int i = 0; i < anchor.StartRow; i++)
            {
                y += GetViewRowHeight(i, cy);
            }

            int height = 0;
            for (int i = anchor.StartRow; i <= anchor.EndRow; i++)
            {
                // With drawnarea true, hidden rows count as zero height in the span.
                int rowLocationHeight = GetViewRowHeight(i, drawnarea ? false : cy);
                if (anchor.StartRow == anchor.EndRow)
                {
                    // For a single-row anchor the height is RowSpanExtra when it fits in the row,
                    // otherwise the row height minus Order. For a multi-row anchor it is the rest
                    // of the start row, plus the full middle rows, plus RowSpanExtra. For example,
                    // rows 3 to 5 of height 20, Order 5 and RowSpanExtra 7 give 15 + 20 + 7 = 42.
                    height = rowLocationHeight >= anchor.RowSpanExtra ? anchor.RowSpanExtra : rowLocationHeight - anchor.Order;
                }
                else if (i == anchor.StartRow)
                {
                    height += rowLocationHeight - anchor.Order;
                }
                else if (i == anchor.EndRow)
                {
                    height += anchor.RowSpanExtra;
                }
                else
                {
                    height += rowLocationHeight;
                }
            }

            // Horizontal position and width are built the same way, using Index and
            // ColumnSpanExtra in place of Order and RowSpanExtra.
            int x = System.Math.Min(anchor.Index, GetViewColumnWidth(anchor.StartColumn, cx));
            for (int i = 0; i < anchor.StartColumn; i++)
            {
                x += GetViewColumnWidth(i, cx);
            }

            int width = 0;
            for (int i = anchor.StartColumn; i <= anchor.EndColumn; i++)
            {
                int colLocationWidth = GetViewColumnWidth(i, drawnarea ? false : cy);
                if (anchor.StartColumn == anchor.EndColumn)
                {
                    width = colLocationWidth >= anchor.ColumnSpanExtra ? anchor.ColumnSpanExtra : colLocationWidth - anchor.Index;
                }
                else if (i == anchor.StartColumn)
                {
                    width += colLocationWidth - anchor.Index;
                }
                else if (i == anchor.EndColumn)
                {
                    width += anchor.ColumnSpanExtra;
                }
                else
                {
                    width += colLocationWidth;
                }
            }
            return new Rectangle(x,
                y,
                width,
                height);
        }

        internal void UpdateShapeDynamicMove(PSShape shape)
        {
            // With no SpreadView attached there is nothing to update visibility against.
            if (sheetView != null && sheetView.SpreadViews.Count == 0)
                return;
            if (IsLockedShape(shape))
                return;
            global::CellAnchor anchor = shape.ShapeLocator;
            if (anchor != null && shape.DynamicMove)
            {
                // Only anchored shapes that move with cells get their visibility set, based on
                // whether the anchor is in the scrollable range.
                bool needUpdateDrawnLocation = IsInScrollableRange(shape, anchor);
                SetShapeVisibility(shape, needUpdateDrawnLocation);
            }
        }

        private void RepositionShape(PSShape shape, bool updateRow, bool updateColumn)
        {
            // No views, or neither axis requested, leaves the shape untouched. A locked shape gets
            // UpdateShapesCollection through IsLockedShape.
            if (sheetView != null && sheetView.SpreadViews.Count == 0)
                return;
            if (!updateRow && !updateColumn)
                return;
            if (IsLockedShape(shape))
                return;
            Rectangle rtl = shape.Rectangle;
            global::CellAnchor anchor = shape.ShapeLocator;
            bool updated = false;
            if (anchor != null && shape.DynamicMove)
            {
                // With both axes the whole cell bounds are recomputed. With one axis,
                // GetBoundsForRange recomputes rows when updateRow is true, otherwise columns.
                if (updateRow && updateColumn)
                {
                    rtl = GetBoundsForCell(shape, anchor);
                }
                else
                {
                    rtl = GetBoundsForRange(shape, updateRow, anchor);
                }
                bool needUpdateDrawnLocation = IsInScrollableRange(shape, anchor);
                ApplyShapeBounds(shape, rtl, needUpdateDrawnLocation, true, true);
                updated = true;
            }
            // A shape without a locator, or one that does not move with cells, gets
            // UpdateShapesCollection instead of new bounds.
            if (!updated)
            {
                UpdateShapesCollection(shape);
            }
        }

        /// <summary>
        /// CAUTION:Do not use this method.  This method has been used internally.
        /// </summary>
        internal void RestoreAllShapeAnchors()
        {
            foreach (PSShape so in ContainedObjects)
            {
                RestoreShapeAnchor(so);
            }
        }

        /// <summary>
        /// CAUTION:Do not use this method.  This method has been used internally.
        /// </summary>
        internal void RestoreShapeAnchor(PSShape so)
        {
            global::CellAnchor anchor = null;
            // Only shapes that lack a locator but move with cells get one, and only if a stored
            // anchor exists for them.
            if (so.ShapeLocator == null && so.DynamicMove)
            {
                if ((anchor = cellAnchors.Find(so.UniqueIdentifier.ToString())) != null)
                {
                    so.ShapeLocator = GetShapeRange(so, anchor, -1, -1, true);
                }
            }
        }

        /// <summary>
        /// CAUTION:Do not use this method.  This method has been used internally.
        /// </summary>
        internal void RestoreMissingAnchors()
        {
            foreach (PSShape so in ContainedObjects)
            {
                // Skipped while the sheet is loading. Unlike RestoreShapeAnchor, the lookup result
                // goes to GetShapeRange even when no stored anchor is found.
                if (so.ShapeLocator == null && so.DynamicMove
                   && this.SheetView != null && !this.SheetView.isLoading)
                {
                    global::CellAnchor rect = this.cellAnchors.Find(so.UniqueIdentifier.ToString());
                    so.ShapeLocator = GetShapeRange(so, rect, -1, -1, true);
                }
            }
        }

        /// <summary>
        /// CAUTION:Do not use this method.  This method has been used internally.
        /// </summary>
        internal void RepositionAllShapes(bool forRow)
        {
            if (isRememberRectLast)
                return;

            foreach (PSShape so in ContainedObjects)
            {
                // One call updates one axis: rows when forRow is true, columns otherwise.
                RepositionShape(so, forRow, !forRow);
            }
        }

        /// <summary>
        /// CAUTION:Do not use this method.  This method has been used internally.
        /// </summary>
        internal void RefreshFrozenShapes()
        {
            // Nothing is done without a sheet or while it is loading. Frozen shapes are
            // repositioned as well as re-anchored.
            if (sheetView == null || sheetView.isLoading)
                return;

            UpdateTrailingFrozenShapes(true);
        }

        /// <summary>
        /// CAUTION:Do not use this method.  This method has been used internally.
        /// </summary>
        public override bool Serialize(XmlTextWriter w)
        {
            // With frozen trailing rows or columns, or a visible preview row, shape ranges are
            // ensured before the base writer runs.
            if (sheetView.FrozenTrailingColumnCount > 0 || sheetView.FrozenTrailingRowCount > 0 || sheetView.PreviewRowInfo.Visible)
            {
                this.EnsureShapeRanges();
            }
            return base.Serialize(w);
        }

        internal void UpdateTrailingFrozenShapes(bool resetShapeRange)
        {
            // Without stored anchors, or with no frozen trailing rows or columns, there is nothing
            // to check.
            if (isRememberRectLast || cellAnchors == null)
                return;

            bool isColumnFooterVisible = sheetView.FrozenTrailingColumnCount > 0;
            bool isRowFooterVisible = sheetView.FrozenTrailingRowCount > 0;

            // The last row before the frozen trailing rows. For example, 100 rows with 3 frozen
            // gives 96. When every row is frozen this is -1, and the height lookup below is
            // skipped.
            int lastFrozenArea = Math.Max(0, sheetView.RowCount - sheetView.FrozenTrailingRowCount) - 1;
            int rightMostFrozenArea = Math.Max(0, sheetView.ColumnCount - sheetView.FrozenTrailingColumnCount) - 1;
            if (!isColumnFooterVisible && !isRowFooterVisible)
                return;

            bool xChanged = false;
            bool yChanged = false;

            PSShape shape = null;

            int lastFrozenAreaHeight = 0;
            if (isRowFooterVisible && lastFrozenArea >= 0)
            {
                lastFrozenAreaHeight = GetRowOffset(lastFrozenArea);
            }
            int locationWidth = 0;
            if (isColumnFooterVisible && rightMostFrozenArea >= 0)
            {
                locationWidth = sheetView.GetColumnWidth(rightMostFrozenArea);
            }
            foreach (global::CellAnchor anchor in cellAnchors)
            {
                xChanged = false;
                yChanged = false;
                if (isRowFooterVisible)
                {
                    // An anchor is affected on an axis if either edge lies past that last unfrozen
                    // row or column. Lying on it with a pixel offset beyond the measured size also
                    // counts: GetRowOffset for rows, the column width for columns.
                    if (anchor.StartRow > lastFrozenArea
                      || (anchor.StartRow == lastFrozenArea && anchor.Order > lastFrozenAreaHeight))
                        yChanged = true;

                    if (anchor.EndRow > lastFrozenArea
                      || (anchor.EndRow == lastFrozenArea && anchor.RowSpanExtra > lastFrozenAreaHeight))
                        yChanged = true;
                }
                if (isColumnFooterVisible)
                {
                    if (anchor.StartColumn > rightMostFrozenArea
                      || (anchor.StartColumn == rightMostFrozenArea && anchor.Index > locationWidth))
                        xChanged = true;

                    if (anchor.EndColumn > rightMostFrozenArea
                      || (anchor.EndColumn == rightMostFrozenArea && anchor.ColumnSpanExtra > locationWidth))
                        xChanged = true;
                }

                if (yChanged || xChanged)
                {
                    // Anchor names are converted to integers to find the shape, so every stored
                    // anchor's name must parse as an int or Convert.ToInt32 throws.
                    shape = Find(Convert.ToInt32(anchor.Name)) as PSShape;
                    if (shape != null)
                    {
                        // A missing locator is restored first. Only the axes that were flagged are
                        // repositioned, and only when resetShapeRange is set.
                        if (shape.ShapeLocator == null && shape.DynamicMove)
                        {
                            shape.ShapeLocator = GetShapeRange(shape, anchor, -1, -1, true);
                        }
                        if (resetShapeRange)
                        {
                            RepositionShape(shape, yChanged, xChanged);
                        }
                    }
                }
            }
        }

        private int GetViewColumnWidth(int col, bool drawnarea)
        {
            int modelCol = sheetView.GetModelColumnFromViewColumn(col);
            bool visibility = sheetView.ColumnAxisModel.GetVisible(modelCol);
            // A hidden column counts as width zero unless drawnarea asks for its real size.
            if (!drawnarea & !visibility)
            {
                return 0;
            }
            return sheetView.ColumnAxisModel.GetSize(sheetView.GetModelColumnFromViewColumn(col));
        }

        private int GetColumnSizeFromView(int col)
        {
            // Returns the model size whether or not the column is visible.
            return sheetView.ColumnAxisModel.GetSize(sheetView.GetModelColumnFromViewColumn(col));

        }

        private int GetViewRowHeight(int row, bool drawnarea)
        {
            int modelRow = sheetView.GetModelRowFromViewRow(row);
            bool visibility = sheetView.RowAxisModel.GetVisible(modelRow);
            // A hidden row counts as height zero unless drawnarea asks for its real size.
            if (!drawnarea & !visibility)
            {
                return 0;
            }
            return sheetView.RowAxisModel.GetSize(modelRow);
        }

        private int GetRowHeightWithChildren(int viewRow)
        {
            int rowHeight = sheetView.RowAxisModel.GetSize(sheetView.GetModelRowFromViewRow(viewRow));
            bool drawPreview = false;

            IGroupSupport group = sheetView.Models.Data as IGroupSupport;
            if (group != null)
            {
                drawPreview = group.IsGroup(viewRow);
            }

            // The preview row height is added to non-zero rows that are not group rows while
            // preview rows are shown.
            if (sheetView.PreviewRowInfo.Visible && rowHeight != 0 && !drawPreview)
            {
                rowHeight += sheetView.PreviewRowInfo.Height;
            }

            // For an expanded row, the sizes of its child views are added. They are taken from the
            // SpreadView owned by this container's parent.
            if (sheetView.ChildRelationCount > 0 && sheetView.IsRowExpanded(viewRow))
            {
                SpreadView sv = null;
                foreach (SpreadView s in sheetView.SpreadViews)
                {
                    if (s.Owner == this.Parent)
                    {
                        sv = s;
                        break;
                    }
                }
                if (sv != null)
                {
                    int childRelationHeight = 0;

                    for (int j = 0; j < sheetView.ChildRelationCount; j++)
                    {
                        SheetView view = sheetView.FindChildView(viewRow, j);
                        if (view != null)
                        {
                            childRelationHeight += sv.GetChildViewWidth(view);
                        }
                    }
                    // The summed child size is divided by ScaleDimensionX and rounded. For
                    // example, 150 at a scale of 1.5 adds 100.
                    double dim = sheetView.ScaleDimensionX;
                    rowHeight += Convert.ToInt32(Math.Round(childRelationHeight / dim));
                }
            }
            return rowHeight;
        }

        private bool IsAnchorInRange(global::CellAnchor anchor, int xy, int lastXYIndex, bool forRow, bool onlyFrozenRange, bool drawnarea)
        {
            // Only the frozen-range check is implemented. Without onlyFrozenRange the anchor never
            // counts as in range.
            if (!onlyFrozenRange)
                return false;

            int start = 0;
            int lastXY = 0;
            if (forRow)
            {
                int footerRow = this.sheetView.RowCount - this.sheetView.FrozenTrailingRowCount;
                // Anchors on the marker, or with either edge in the frozen trailing rows, are
                // always in range.
                if (anchor.StartRow == this.sheetView.RowCount + 1 || anchor.EndRow == this.sheetView.RowCount + 1
                  || anchor.StartRow >= footerRow || anchor.EndRow >= footerRow)
                {
                    return true;
                }
                else
                {
                    if (drawnarea)
                    {
                        // In drawn-area mode this is an overlap test. An anchor starting at or
                        // before xy is in range if it ends at or after xy. Otherwise it must start
                        // no later than lastXYIndex. For example, xy 10 and lastXYIndex 20 accept
                        // an anchor from 5 to 12 but not one from 21 to 30.
                        if (anchor.StartRow <= xy)
                        {
                            start = xy;
                            lastXY = anchor.EndRow;
                        }
                        else
                        {
                            start = anchor.StartRow;
                            lastXY = lastXYIndex;
                        }
                    }
                    else
                    {
                        // Outside drawn-area mode only the start row is tested, and it must lie
                        // between xy and lastXYIndex inclusive.
                        return (xy <= anchor.StartRow && anchor.StartRow <= lastXYIndex);
                    }
                }
            }
            else
            {
                int footerColumn = this.sheetView.ColumnCount - this.sheetView.FrozenTrailingColumnCount;
                // Columns use the same rules, with the frozen trailing columns and the marker
                // column.
                if (anchor.StartColumn == this.sheetView.ColumnCount + 1 || anchor.EndColumn == this.sheetView.ColumnCount + 1
                  || anchor.StartColumn >= footerColumn || anchor.EndColumn >= footerColumn)
                {
                    return true;
                }
                else
                {
                    if (drawnarea)
                    {
                        if (anchor.StartColumn <= xy)
                        {
                            start = xy;
                            lastXY = anchor.EndColumn;
                        }
                        else
                        {
                            start = anchor.StartColumn;
                            lastXY = lastXYIndex;
                        }
                    }
                    else
                    {
                        return (xy <= anchor.StartColumn && anchor.StartColumn <= lastXYIndex);
                    }
                }
            }
            if (start <= lastXY)
                return true;

            return false;
        }

        private bool IsAnchorOutOfBounds(global::CellAnchor anchor)
        {
            // Any edge at or past the row or column count counts, so anchors on the marker index
            // are always reported as out of bounds.
            return (anchor.StartColumn >= this.sheetView.ColumnCount
                  || anchor.EndColumn >= this.sheetView.ColumnCount
                  || anchor.StartRow >= this.sheetView.RowCount
                  || anchor.EndRow >= this.sheetView.RowCount);
        }
    }
}
