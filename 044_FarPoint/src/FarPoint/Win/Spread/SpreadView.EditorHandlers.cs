/*
 * Sizes and wires the in-cell editor of the spreadsheet view. ApplyEditorOverflow reads the editor
 * control's bounds, passes them by reference to AdjustEditorBounds and writes the result back.
 * AdjustEditorBounds widens the editor across neighbouring visible columns according to its
 * horizontal alignment and clamps it to the viewport; for ICellEditor controls it can also grow
 * the height across following rows. AttachControlHandlers subscribes the view's handlers to the
 * editor control's events by control type, and runs a first overflow pass for some editor kinds.
 * The handlers at the end react to clicks, value changes and commits, and all of these share
 * fields such as activeEditor, editorControl, mergedCellInfo and overlayControl.
 */
using System;
using System.Drawing;
using System.Runtime.Serialization;
using System.Windows.Forms;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.CellType;

namespace FarPoint.Win.Spread
{
	public partial class SpreadView : ISerializable, IDisposable, IFormulaContext
	{
        /// <summary>
        /// Computes overflow bounds for the active cell's editor in the active pane. x, y, width
        /// and height come in as the control's current bounds and go out adjusted; when
        /// updateControlBounds is true, overlayControl is resized to match. Several early returns
        /// leave the values unchanged or only partly changed: an empty column pane, no segment for
        /// the active cell, or a merged cell whose new width would be narrower than the cell or at
        /// least as wide as the viewport. For ICellEditor controls the method also writes Left and
        /// Width straight to the control.
        /// </summary>
        private void AdjustEditorBounds(System.Windows.Forms.Control editControl, ref int x, ref int y, ref int width, ref int height, bool updateControlBounds)
        {
            SheetView viewInternal = GetSheetView();
            int columnPane = GetActiveColumnPane();
            int rowPane = GetActiveRowPane();
            int leftColumnViewportWidth = GetViewportWidth(columnPane, true);
            int viewportLeftX = GetViewportX(columnPane);
            // The incoming width is kept. Each alignment branch changes bounds only when its
            // computed width differs from this value.
            int prefferedWidth = width;
            int cellHeight = height;
            // For a merged cell, the starting width is the whole merged area rather than the
            // control's width.
            int cellWidth = mergedCellInfo == null ? prefferedWidth : mergedCellInfo.Width;

            System.Drawing.Size editorPreferSize;
            Rectangle contentRect = Rectangle.Empty;
            // Editors that can size themselves against an area get the visible region from the
            // cell's top-left, clamped to the viewport, out to the viewport's right and bottom
            // edges. Example: viewport left 0 and width 500, cell x of -20 (partly scrolled off)
            // gives left 0 and a width of 500.
            IPreferredSizeProvider overflowSupport = activeEditor as IPreferredSizeProvider;
            if (overflowSupport != null)
            {
                int right = viewportLeftX + leftColumnViewportWidth;
                int viewportY = GetViewportY(rowPane);
                int viewportBottom = viewportY + GetViewportHeight(rowPane, true);
                int left = Math.Max(viewportLeftX, x);
                int top = Math.Max(viewportY, y);
                contentRect = new Rectangle(left, top, right - left, viewportBottom - top);
                editorPreferSize = overflowSupport.GetPreferredSize(editControl, contentRect);
            }
            else
            {
                editorPreferSize = activeEditor.GetPreferredSize(editControl);
            }

			// An ICellEditor never gets narrower than its current width, because the preferred
			// width is raised to at least width. Other editors use their preferred width as
			// reported, which may be smaller.
			bool isCellEditor = editControl is ICellEditor;

			int preferWidth = isCellEditor ? Math.Max(editorPreferSize.Width, width) : editorPreferSize.Width;

			// When the preferred width equals the incoming width, the whole horizontal pass is
			// skipped. The height pass for ICellEditor controls still runs.
			if (preferWidth != prefferedWidth)
            {
                GrapeCity.Spreadsheet.StyleFormat style = viewInternal.GetStyleFormat(ActiveRow, ActiveColumn);
                IBorder border = StyleBridge.GetBorderFromStyle(ref style, spreadControl.Workbook, false);

				if (isCellEditor)
				{
					// Bounds of a cell placed at the origin show how much its borders and grid
					// lines take from cellWidth. Adding that difference turns the editor's content
					// width into a cell width. Example: cellWidth 80 with inner width 78 adds 2.
					// Other editors get a fixed 12 pixels instead.
					Rectangle sellist = GetCellBounds(viewInternal, border, viewInternal.VerticalGridLine, viewInternal.HorizontalGridLine, 0, 0, cellWidth, cellHeight);

					preferWidth += (cellWidth - sellist.Width);
				}
				else
                    preferWidth += 12;

                CellHorizontalAlignment hAlignment = editorAlignment;

                // In right-to-left layout the alignment of an ICellEditor is mirrored: General and
                // Left become Right, and Right becomes Left. Center is left as is. The branches
                // below then work with the mirrored value.
                if (isCellEditor && IsRightToLeft())
                {
                    switch (hAlignment)
                    {
                        case CellHorizontalAlignment.General:
                        case CellHorizontalAlignment.Left:
                            hAlignment = CellHorizontalAlignment.Right;
                            break;
                        case CellHorizontalAlignment.Right:
                            hAlignment = CellHorizontalAlignment.Left;
                            break;
                    }
                }

                AxisBand band = null;
                // When the active cell is the anchor of a span, the width is never less than the
                // span's width minus one.
                CellSpan cellStart = GetCellStart(rowPane, columnPane, ActiveRow, ActiveColumn);
                if (cellStart != null && cellStart.AnchorRow == ActiveRow && cellStart.AnchorColumn == ActiveColumn)
                {
                    preferWidth = Math.Max(preferWidth, cellStart.Width - 1);
                }

                int frozenViewportWidth = 0;

                AxisBandList activeColumnViewport = GetColumnPane(columnPane, true);
                // A pane with no column bands leaves the bounds untouched.
                if (activeColumnViewport.Count < 1)
                {
                    return;
                }

                // lastActiveViewportColumn ends as the last column that is fully visible. If the
                // last band crosses the viewport's right edge (left-to-right), or starts left of
                // the viewport (right-to-left), the previous index is used. Example: viewport 0 to
                // 500, last band starting at 460 with size 60 ends at 520, so the index drops by
                // one.
                AxisBand c = activeColumnViewport[activeColumnViewport.Count - 1];
                int lastActiveViewportColumn = c.Index;

				if (IsLeftToRight())
				{
					if ((c.Start + c.Size) > (viewportLeftX + leftColumnViewportWidth))
						lastActiveViewportColumn--;
				}
                else
                {
                    if (c.Start < viewportLeftX)
                        lastActiveViewportColumn--;
                }

                // ICellEditor controls always use the default padding. Other editors use the
                // cell's padding, and a null result falls back to the default.
                CellPadding padding = isCellEditor ? CellPadding.Default : viewInternal.GetCellPadding(ActiveRow, ActiveColumn);

                if (padding == null)
                    padding = CellPadding.Default;

                // Only the padding on the aligned side is added, scaled by ScaleDimensionX and
                // rounded to nearest. Example: padding 3 at scale 1.5 gives (int)(4.5 + 0.5) = 5.
                if (hAlignment == CellHorizontalAlignment.Left || hAlignment == CellHorizontalAlignment.General)
                    preferWidth += (int)(padding.Left * viewInternal.ScaleDimensionX + 0.5);
                else if (hAlignment == CellHorizontalAlignment.Right)
                    preferWidth += (int)(padding.Right * viewInternal.ScaleDimensionX + 0.5);

                if (hAlignment == CellHorizontalAlignment.Left || hAlignment == CellHorizontalAlignment.General)
                {
                    // Left and General alignment grow the editor toward the following columns. The
                    // start is the active column's band; for a merged cell it is the band of the
                    // merge's last column.
                    AxisBand rightViewport = GetColumnSegmentInPane(columnPane, GetVisibleColumnIndex(ActiveColumn, false, false));
                    AxisBand editingViewport = mergedCellInfo != null ? GetColumnSegmentInPane(columnPane,
                        mergedCellInfo.StartColumn + mergedCellInfo.ColumnCount - 1) : null;
                    if (rightViewport == null && editingViewport == null)
                        return;

                    // The starting width is the active column's size, or the merged width for a
                    // merged cell.
                    int iWidth = mergedCellInfo == null ? rightViewport.Size : mergedCellInfo.Width;

                    int viewportLeft = rightViewport != null ? rightViewport.Start : editingViewport.Start;

                    int i = ActiveColumn + 1;
                    int right = iWidth + viewportLeft;
                    // Extends across the following columns until preferWidth fits or the last
                    // fully visible column is passed. In left-to-right layout the width runs from
                    // viewportLeft to the end of band i. Example: viewportLeft 100, preferWidth
                    // 120; band 150+40 gives 90, band 190+60 gives 150, and the loop stops. A null
                    // band (no segment) leaves the width unchanged while i still advances.
                    for (; preferWidth > iWidth && i <= lastActiveViewportColumn; i++)
                    {
                        band = GetColumnSegmentInPane(columnPane, i);
                        if (band != null)
                        {
                            if (IsLeftToRight())
                                iWidth = band.Start - viewportLeft + band.Size;
                            else
                                iWidth = right - band.Start;
                        }
                    }

                    // For pane -1 the search goes on into that pane from the same column index. It
                    // uses that pane's own last fully visible column, found with the same edge
                    // test as above.
                    if (columnPane == -1)
                    {
                        frozenViewportWidth = GetViewportWidth(-1, true);
                        lastActiveViewportColumn = 0;
                        AxisBandList vi = GetColumnPane(-1, true);
                        if (vi.Count > 0)
                        {
                            lastActiveViewportColumn = vi[vi.Count - 1].Index;
                            if (vi[vi.Count - 1].Start + vi[vi.Count - 1].Size > GetViewportX(-1) + frozenViewportWidth)
                                lastActiveViewportColumn--;
                        }

                        for (; preferWidth > iWidth && i <= lastActiveViewportColumn; i++)
                        {
                            band = GetColumnSegmentInPane(-1, i);
                            if (band != null)
                            {
                                if (IsLeftToRight())
                                    iWidth = band.Start - rightViewport.Start + band.Size;
                                else
                                    iWidth = rightViewport.Start - band.Start + rightViewport.Size;
                            }
                        }
                    }

                    Rectangle rect;
                    // With enhanced border collapse, an editor that supports it returns its own
                    // rectangle from the covered area at the origin, the cell value and the
                    // conditional-format result. Otherwise the covered area is placed at
                    // viewportLeft and trimmed by borders and grid lines, and its inner left edge
                    // becomes the new start.
                    FarPoint.Win.Spread.CellType.IEditorBorderEnhancedSupport enhancedSupport = spreadControl.UsesEnhancedBorderCollapse() ? activeEditor as FarPoint.Win.Spread.CellType.IEditorBorderEnhancedSupport : null;
                    if (enhancedSupport != null)
                    {
                        Rectangle coveredCellsRect = new Rectangle(0, 0, iWidth, cellHeight);
                        SpreadWorksheetAdapter s = viewInternal.Worksheet;
                        GrapeCity.Spreadsheet.CfExecutedResult cfExecuted;
                        ((GrapeCity.Spreadsheet.Workbook)s.SpreadBook).Styles.GetRenderStyle((GrapeCity.Spreadsheet.Worksheet)s, ActiveRow, ActiveColumn, GrapeCity.Spreadsheet.CellRenderOptions.None, out cfExecuted);
                        rect = enhancedSupport.GetEditorRectangle(coveredCellsRect, viewInternal.GetValue(ActiveRow, ActiveColumn), ref cfExecuted);
                    }
                    else
                    {
                        rect = GetCellBounds(viewInternal, border, viewInternal.VerticalGridLine, viewInternal.HorizontalGridLine, viewportLeft, y, iWidth, cellHeight);
                        viewportLeft = rect.X;
                    }

                    // Whatever the rectangle trimmed off is also taken from cellWidth, so the
                    // merged-cell check below compares inner widths. Example: iWidth 150 and rect
                    // width 147 give a deviation of 3, and cellWidth 80 becomes 77.
                    int deviation = iWidth - rect.Width;
                    iWidth = rect.Width;
                    cellWidth -= deviation;

                    if (iWidth != prefferedWidth)
                    {
                        // For a merged cell the overflow is dropped when it would be narrower than
                        // the merged inner width or would not fit inside the viewport.
                        if (mergedCellInfo != null)
                        {
                            if (iWidth < cellWidth || iWidth >= GetViewportWidth(columnPane, true))
                                return;
                        }
                        // The editor's width excludes the scaled left padding. The overlay below
                        // adds it back and starts that many pixels further left.
                        iWidth -= (int)(padding.Left * viewInternal.ScaleDimensionX + 0.5);
                        // In right-to-left layout the editor keeps its right edge and grows
                        // leftward. Example: control width 80 and iWidth 150 move x left by 70. In
                        // left-to-right layout x becomes the left of the covered range.
                        if (!IsLeftToRight())
                            x -= iWidth - editControl.Width;
                        else
                            x = viewportLeft;

                        width = iWidth;

                        if (updateControlBounds)
                        {
                            // The overlay moves left by the scaled left padding only in
                            // left-to-right layout, but it is widened by that padding in both
                            // directions.
                            int leftPadding;
                            if (IsLeftToRight())
                                leftPadding = padding.Left;
                            else
                                leftPadding = 0;

							overlayControl.SetBounds(x - (int)(leftPadding * viewInternal.ScaleDimensionX + 0.5),
								editControl.Bounds.Top - (int)(padding.Top * viewInternal.ScaleDimensionX + 0.5),
								width + (int)(padding.Left * viewInternal.ScaleDimensionX + 0.5),
								overlayControl.Height);
						}
                    }
                }
                else if (hAlignment == CellHorizontalAlignment.Right)
                {
                    // Right alignment grows the editor toward the preceding columns. gridLineWidth
                    // and rightLineWidth are the two vertical grid-line widths, swapped in
                    // right-to-left layout; both are subtracted from the final width.
                    AxisBand editingViewportRight = GetColumnSegmentInPane(columnPane, GetVisibleColumnIndex(ActiveColumn, false, false));
                    AxisBand righteditingViewport = mergedCellInfo != null ? GetColumnSegmentInPane(columnPane,
                        mergedCellInfo.StartColumn + mergedCellInfo.ColumnCount - 1) : null;
                    int gridLineWidth = IsRightToLeft() ? viewInternal.VerticalGridLine.GetLeftWidth() :
                        viewInternal.VerticalGridLine.GetRightWidth();
                    int rightLineWidth = IsRightToLeft() ? viewInternal.VerticalGridLine.GetRightWidth() :
                        viewInternal.VerticalGridLine.GetLeftWidth();
                    band = editingViewportRight;
                    if (editingViewportRight == null && righteditingViewport == null)
                    {
                        return;
                    }

                    int iWidth = mergedCellInfo == null ? editingViewportRight.Size : mergedCellInfo.Width;

                    // Walks leftward from the column before the active one down to the pane's
                    // first visible column, until preferWidth fits. In left-to-right layout
                    // without a span, the width runs from band i's start to the active band's
                    // right edge. Example: active band 200+50, preferWidth 100, band 150+50 gives
                    // 200 - 150 + 50 = 100, and the loop stops.
                    int i = ActiveColumn - 1;
                    int viewportRightX = GetViewportLeftColumn(columnPane);
                    for (; preferWidth > iWidth && i >= viewportRightX; i--)
                    {
                        band = GetColumnSegmentInPane(columnPane, i);
                        if (band != null)
                        {
                            if (IsLeftToRight())
                            {
                                if (cellStart != null && cellStart.TopOffset == 0)
                                    iWidth = cellStart.Left - band.Start + mergedCellInfo.Width;
                                else
                                    iWidth = editingViewportRight.Start - band.Start + editingViewportRight.Size;
                            }
                            else
                            {
                                if (cellStart != null && cellStart.TopOffset == 0 &&
                                    cellStart.Left + cellStart.Width <= band.Start)
                                    iWidth = band.Start - mergedCellInfo.Left + band.Size;
                                else
                                    iWidth = band.Start - editingViewportRight.Start + band.Size;
                            }
                        }
                    }

                    // For pane -1 the leftward walk continues in that pane from its first visible
                    // column, using the same width rules.
                    if (columnPane == -1)
                    {
                        frozenViewportWidth = GetViewportWidth(-1, true);
                        viewportRightX = GetViewportLeftColumn(-1);
                        for (; preferWidth > iWidth && i >= viewportRightX; i--)
                        {
                            band = GetColumnSegmentInPane(-1, i);
                            if (band != null)
                            {
                                if (IsLeftToRight())
                                {
                                    if (cellStart != null && cellStart.TopOffset == 0)
                                        iWidth = cellStart.Left - band.Start + mergedCellInfo.Width;
                                    else
                                        iWidth = editingViewportRight.Start - band.Start + editingViewportRight.Size;
                                }
                                else
                                {
                                    if (cellStart != null && cellStart.TopOffset == 0 &&
                                        cellStart.Left + cellStart.Width <= band.Start)
                                        iWidth = band.Start - mergedCellInfo.Left + band.Size;
                                    else
                                        iWidth = band.Start - editingViewportRight.Start + band.Size;
                                }
                            }
                        }
                    }

                    iWidth -= gridLineWidth + rightLineWidth;
                    cellWidth -= gridLineWidth + rightLineWidth;

                    // band is now the leftmost covered band, or the active column's band if no
                    // step was taken. A null band leaves the bounds unchanged.
                    if (iWidth != prefferedWidth && band != null)
                    {
                        if (mergedCellInfo != null)
                        {
                            if (iWidth < cellWidth || iWidth >= GetViewportWidth(columnPane, true))
                                return;
                        }
                        // When the leftmost covered band is the viewport's first column and the
                        // viewport has a positive left offset, that hidden part is taken off the
                        // width. In left-to-right layout x also moves right by the offset and past
                        // the grid line; in right-to-left layout x is not changed here. The scaled
                        // right padding is then removed from the width.
                        int viewportLeftOffset = GetViewportLeftOffset(columnPane);
                        bool isFirstColumn = viewportLeftOffset > 0 && band.Index == viewportRightX;
                        int leftBound = band.Start;
                        if (isFirstColumn)
                            iWidth -= viewportLeftOffset;
                        if (IsLeftToRight())
                        {
                            if (isFirstColumn)
                                leftBound += viewportLeftOffset;
                            x = leftBound + gridLineWidth;
                        }
                        iWidth -= (int)(padding.Right * viewInternal.ScaleDimensionX + 0.5);

                        width = iWidth;

                        if (updateControlBounds)
                        {
							// The overlay is widened by the scaled right padding. Only in
							// right-to-left layout is it also shifted left by that amount.
							int additionalWidth = 0;
							if (IsLeftToRight())
							{
								additionalWidth = 0;
							}
							else
							{
								additionalWidth = (int)(padding.Right * viewInternal.ScaleDimensionX + 0.5);
							}

							overlayControl.SetBounds(editControl.Bounds.Left - additionalWidth,
                                editControl.Bounds.Top - (int)(padding.Top * viewInternal.ScaleDimensionX + 0.5),
								editControl.Bounds.Width + (int)(padding.Right * viewInternal.ScaleDimensionX + 0.5),
                                overlayControl.Height);
                        }
                    }
                }
                else if (hAlignment == CellHorizontalAlignment.Center)
                {
                    // Center alignment works with half-widths. preferWidth is halved, the covered
                    // half starts as half the cell (or merged) width, and rightBoundary is the
                    // cell's centre. Example: cell 100+60 gives a half of 30 and a centre of 130;
                    // preferWidth 140 becomes 70.
                    AxisBand editingViewport = GetColumnSegmentInPane(columnPane, GetVisibleColumnIndex(ActiveColumn, false, false));
                    bool isUseMerge = mergedCellInfo != null && mergedCellInfo.ColumnCount > 1;
                    AxisBand righteditingViewport = isUseMerge ? GetColumnSegmentInPane(columnPane,
                        mergedCellInfo.StartColumn + mergedCellInfo.ColumnCount - 1) : null;
                    band = editingViewport;
                    if (editingViewport == null && righteditingViewport == null)
                    {
                        return;
                    }
                    int centerCellWidth = (righteditingViewport == null) ? editingViewport.Size / 2 : mergedCellInfo.Width / 2;
                    int rightBoundary = (righteditingViewport == null) ? editingViewport.Start + centerCellWidth : righteditingViewport.End - centerCellWidth;
                    int targetRight = rightBoundary;
                    preferWidth = preferWidth / 2;
                    // Rightward growth starts after the merge's last column for a merged cell,
                    // otherwise after the active column. Continuing the example, band 160..210
                    // gives 210 - 130 = 80, which is at least 70, so the loop stops there.
                    int column = (righteditingViewport == null ? ActiveColumn : righteditingViewport.Index) + 1;
                    // Determine the extra space on the right side
                    for (; preferWidth > centerCellWidth && column <= lastActiveViewportColumn; column++)
                    {
                        band = GetColumnSegmentInPane(columnPane, column);
                        if (band != null)
                        {
                            if (IsLeftToRight())
                                centerCellWidth = band.End - targetRight;
                            else
                                centerCellWidth = targetRight - band.Start;
                        }
                    }
                    // For pane -1 the rightward walk continues into that pane up to its last fully
                    // visible column.
                    if (columnPane == -1)
                    {
                        frozenViewportWidth = GetViewportWidth(-1, true);
                        lastActiveViewportColumn = 0;
                        AxisBandList activeColumnViewport1 = GetColumnPane(-1, true);
                        if (activeColumnViewport1.Count > 0)
                        {
                            lastActiveViewportColumn = activeColumnViewport1[activeColumnViewport1.Count - 1].Index;
                            if (activeColumnViewport1[activeColumnViewport1.Count - 1].Start + activeColumnViewport1[activeColumnViewport1.Count - 1].Size > GetViewportX(-1) + frozenViewportWidth)
                                lastActiveViewportColumn--;
                        }
                        for (; preferWidth > centerCellWidth && column <= lastActiveViewportColumn; column++)
                        {
                            band = GetColumnSegmentInPane(-1, column);
                            if (band != null)
                            {
                                if (IsLeftToRight())
                                    centerCellWidth = band.End - editingViewport.Start;
                                else
                                    centerCellWidth = targetRight - band.Start;
                            }
                        }
                    }
                    // editingColumnWithExtra is the rightmost covered band. If no step was taken
                    // it is still the active column's band.
                    AxisBand editingColumnWithExtra = band;
                    // Determine the extra space on the left side
                    band = editingViewport;
                    // The half-width is reset so the left side is measured from the same centre.
                    // Continuing the example, band 50..100 gives 130 - 50 = 80, and the loop
                    // stops.
                    targetRight = rightBoundary;
                    centerCellWidth = (righteditingViewport == null) ? editingViewport.Size / 2 : mergedCellInfo.Width / 2;
                    column = ActiveColumn - 1;
                    int viewportLeftColumn = GetViewportLeftColumn(columnPane);
                    for (; preferWidth > centerCellWidth && column >= viewportLeftColumn; column--)
                    {
                        band = GetColumnSegmentInPane(columnPane, column);
                        if (band != null)
                        {
                            if (IsLeftToRight())
                                centerCellWidth = targetRight - band.Start;
                            else
                                centerCellWidth = band.End - targetRight;
                        }
                    }
                    // For pane -1 the leftward walk continues from that pane's first visible
                    // column.
                    if (columnPane == -1)
                    {
                        frozenViewportWidth = GetViewportWidth(-1, true);
                        viewportLeftColumn = GetViewportLeftColumn(-1);
                        for (; preferWidth > centerCellWidth && column >= viewportLeftColumn; column--)
                        {
                            band = GetColumnSegmentInPane(-1, column);
                            if (band != null)
                            {
                                if (IsLeftToRight())
                                    centerCellWidth = targetRight - band.Start;
                                else
                                    centerCellWidth = band.End - targetRight;
                            }
                        }
                    }
                    // editingColumn is the leftmost covered band.
                    AxisBand editingColumn = band;

                    // Subtract the space of border grids
                    int gridLineWidth = IsRightToLeft() ? viewInternal.VerticalGridLine.GetLeftWidth() :
                        viewInternal.VerticalGridLine.GetRightWidth();
                    int rightLineWidth = IsRightToLeft() ? viewInternal.VerticalGridLine.GetRightWidth() :
                        viewInternal.VerticalGridLine.GetLeftWidth();
                    // A missing band at either end leaves the bounds unchanged.
                    if (editingColumnWithExtra == null || editingColumn == null)
                    {
                        return;
                    }

                    // Total usable space
                    if (IsLeftToRight())
                        centerCellWidth = editingColumnWithExtra.Start - editingColumn.Start + editingColumnWithExtra.Size - gridLineWidth - rightLineWidth;
                    else
                        centerCellWidth = editingColumn.Start - editingColumnWithExtra.Start + editingColumn.Size - gridLineWidth - rightLineWidth;

                    // When the active cell lies in a span wider than cellWidth, the width is
                    // shortened by how far the covered range runs past the viewport edge. In
                    // right-to-left layout a non-zero adjustment also keeps x where it is further
                    // below.
                    int viewportAdjust = 0;
                    if (cellStart != null && cellWidth < cellStart.Width - gridLineWidth - rightLineWidth)
                    {
                        if (IsLeftToRight())
                        {
                            int viewportRight = GetViewportX(columnPane) + GetViewportWidth(columnPane, true);
                            int extraRight = editingColumnWithExtra.Start - editingColumnWithExtra.Size;
                            if (extraRight > viewportRight)
                                viewportAdjust = viewportRight - extraRight;
                        }
                        else if (editingColumnWithExtra.Start < viewportLeftX)
                        {
                            viewportAdjust = editingColumnWithExtra.Start - viewportLeftX;
                        }
                        centerCellWidth += viewportAdjust;
                    }
                    // For a span starting at top offset 0, the centred editor is never narrower
                    // than the cell's inner width.
                    if (cellStart != null && cellStart.TopOffset == 0 && centerCellWidth < cellWidth - gridLineWidth - rightLineWidth)
                    {
                        centerCellWidth = cellWidth - gridLineWidth - rightLineWidth;
                    }

                    cellWidth -= gridLineWidth + rightLineWidth;

                    if (centerCellWidth != prefferedWidth)
                    {
                        if (isUseMerge)
                        {
                            if (centerCellWidth < cellWidth || centerCellWidth >= GetViewportWidth(columnPane, true))
                                return;
                        }
                        // Same first-column offset handling as for right alignment. In
                        // right-to-left layout x is placed at the rightmost covered band, or at
                        // the span's left when that band is not past the span start, plus the grid
                        // line.
                        int viewportLeftOffset = GetViewportLeftOffset(columnPane);
                        bool isFirstColumn = viewportLeftOffset > 0 && editingColumn.Index == viewportLeftColumn;
                        int viewportLeft = editingColumn.Start;
                        if (isFirstColumn)
                            centerCellWidth -= viewportLeftOffset;
                        if (IsLeftToRight())
                        {
                            if (isFirstColumn)
                                viewportLeft += viewportLeftOffset;
                            x = viewportLeft + gridLineWidth;
                        }
                        else if (viewportAdjust == 0)
                            x = (cellStart == null ? editingColumnWithExtra.Start : editingColumnWithExtra.Index > cellStart.StartColumn ? editingColumnWithExtra.Start : cellStart.Left) + gridLineWidth;

                        width = centerCellWidth;

                        if (updateControlBounds)
                        {
                            // For centred editors the overlay only moves up by the scaled top
                            // padding and keeps the control's width.
                            overlayControl.SetBounds(editControl.Bounds.Left,
                                editControl.Bounds.Top - (int)(padding.Top * viewInternal.ScaleDimensionX + 0.5),
                                editControl.Bounds.Width,
                                overlayControl.Height);
                        }
                    }
                }

                // Final clamp to the viewport. Left-to-right layout cuts the right edge at the
                // viewport's right; right-to-left layout moves a start left of the viewport onto
                // its edge and shortens the width. Example: viewport left 0, x -30, width 200
                // gives x 0 and width 170.
                if (IsLeftToRight())
                {
                    int right = viewportLeftX + leftColumnViewportWidth;
                    if (x + width > right)
                        width = right - x;
                }
                else if (x < viewportLeftX)
                {
                    width = x + width - viewportLeftX;
                    x = viewportLeftX;
                }
            }

            // The new width is applied first so the preferred height is measured at the widened
            // size. The content area is given the same x and width.
            if (isCellEditor)
            {
                editControl.Left = x;
                editControl.Width = width;
                IPreferredSizeProvider sizeProvider = activeEditor as IPreferredSizeProvider;
                if (sizeProvider != null)
                {
                    contentRect.X = x;
                    contentRect.Width = width;
                    editorPreferSize = sizeProvider.GetPreferredSize(editControl, contentRect);
                }
                else
                {
                    editorPreferSize = activeEditor.GetPreferredSize(editControl);
                }

                int preferHeight = editorPreferSize.Height;

                // Only a change in preferred height triggers the vertical pass, and an empty row
                // pane leaves the height unchanged.
                if (cellHeight != preferHeight)
                {
                    SegmentList activeRowViewport = GetRowPane(rowPane, true);
                    if ((activeRowViewport == null) || (activeRowViewport.Count < 1))
                    {
                        return;
                    }
                    SheetSegment editViewport = GetRowSegmentInPane(rowPane, FindVisibleRowForward(ActiveRow, false));
                    SheetSegment lastSpanViewport = mergedCellInfo != null ? GetRowSegmentInPane(rowPane, mergedCellInfo.StartRow + mergedCellInfo.RowCount - 1) : null;
                    // The current height is the active row's segment size, or the merged height; a
                    // zero height skips the vertical pass.
                    int editHeight = mergedCellInfo == null ? (editViewport == null ? 0 : editViewport.Size) : mergedCellInfo.Height;
                    if (editHeight != 0)
                    {
                        int topPosition = editViewport != null ? editViewport.Origin : (lastSpanViewport == null ? 0 : lastSpanViewport.Origin);
                        // The editor only grows downward. updateHeight is the bottom edge it would
                        // need, measured from the top of the editing row.
                        if (preferHeight > editHeight)
                        {
                            int updateHeight = topPosition + preferHeight;
                            // Starting from the row segment that GetNearest returns for that
                            // bottom edge, the loop looks back for the nearest earlier row with a
                            // positive size. It takes that row only when it ends exactly at
                            // updateHeight; either way the search stops at the first such row.
                            // Zero-size and missing rows are passed over.
                            SheetSegment viewportCheck = activeRowViewport.GetNearest(updateHeight);
                            int viewportY = GetViewportY(rowPane);
                            int viewportHeightSize = GetViewportHeight(rowPane, true);
                            int vIndex = viewportCheck.Index;
                            SheetSegment tempOut;
                            while (vIndex > 0)
                            {
                                tempOut = activeRowViewport.FindSegment(vIndex -= 1);
                                if ((tempOut != null) && (tempOut.Size > 0))
                                {
                                    if ((tempOut.Origin + tempOut.Size) != updateHeight)
                                    {
                                        break;
                                    }
                                    viewportCheck = tempOut;
                                    break;
                                }
                            }
                            // If the chosen row ends below the viewport, the row before it is used
                            // instead. If that is the editing row itself, no growth is possible
                            // and the height is left as it was.
                            if ((viewportCheck.Origin + viewportCheck.Size) > (viewportHeightSize + viewportY))
                            {
                                tempOut = activeRowViewport.FindSegment(viewportCheck.Index - 1);
                                if (tempOut != null)
                                {
                                    viewportCheck = tempOut;
                                }
                                if (viewportCheck == editViewport)
                                {
                                    return;
                                }
                            }
                            GrapeCity.Spreadsheet.StyleFormat style1 = viewInternal.GetStyleFormat(ActiveRow, ActiveColumn);
                            IBorder border1 = StyleBridge.GetBorderFromStyle(ref style1, spreadControl.Workbook, false);

                            int heightAdjust;
                            int otherAdjust;
                            // heightAdjust is the border share of a cell's height. The new height
                            // runs from the editing row's top to the chosen row's bottom, minus a
                            // grid-line width and that share. Example: editing row at 40, chosen
                            // row at 80 with size 20, gives 60 minus both amounts.
                            ComputeCellBounds(viewInternal, border1, viewInternal.VerticalGridLine, viewInternal.HorizontalGridLine, 0, 0, prefferedWidth, cellHeight, out heightAdjust, out otherAdjust);
                            editHeight = (viewportCheck.Size + (viewportCheck.Origin - editViewport.Origin)) - viewInternal.VerticalGridLine.GetBottomWidth() - heightAdjust;
                            height = editHeight;
                            if (updateControlBounds)
                            {
                                overlayControl.SetBounds(editControl.Bounds.Left, editControl.Bounds.Top, overlayControl.Width, height);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Applies overflow sizing to the editor control and writes the adjusted bounds back. It
        /// does nothing when AllowEditOverflow is off, or when a sheet is being edited that is not
        /// the current sheet view.
        /// </summary>
        internal void ApplyEditorOverflow(System.Windows.Forms.Control editControl)
        {
            if (!AllowEditOverflow)
                return;

            SheetView viewInternal = GetSheetView();

            if (editingSheetView != null)
            {
                if (editingSheetView != viewInternal)
                    return;
            }

            int x = editControl.Left;
            int y = editControl.Top;
            int width = editControl.Width;
            int height = editControl.Height;
            AdjustEditorBounds(editControl, ref x, ref y, ref width, ref height, true);

            editControl.Left = x;
            editControl.Width = width;
            editControl.Top = y;
            editControl.Height = height;
        }

        /// <summary>
        /// Only non-ICellEditor controls take cancel and stop notifications from activeEditor;
        /// ICellEditor controls get them through their own events in AttachControlHandlers.
        /// Detaching first means repeated calls leave one subscription of each handler, since
        /// removing a delegate removes one matching instance.
        /// </summary>
        private void AttachEditorHandlers()
        {
            ICellEditor cellEditor = editorControl as ICellEditor;
            if (cellEditor == null)
            {
                DetachEditorHandlers();
                activeEditor.EditingCanceled += new EventHandler(CellEditControl_EditingCanceled);
                activeEditor.EditingStopped += new EventHandler(CellEditControl_EditingStopped);
            }
        }

        /// <summary>
        /// Removes the two activeEditor subscriptions made by AttachEditorHandlers, under the same
        /// non-ICellEditor condition.
        /// </summary>
        private void DetachEditorHandlers()
        {
            ICellEditor cellEditor = editorControl as ICellEditor;
            if (cellEditor == null)
            {
                activeEditor.EditingCanceled -= new EventHandler(CellEditControl_EditingCanceled);
                activeEditor.EditingStopped -= new EventHandler(CellEditControl_EditingStopped);
            }
        }

        /// <summary>
        /// Subscribes the view to the current editor control's events. It needs both editorControl
        /// and activeEditor, and calls DetachEditorEvents before subscribing.
        /// </summary>
        private void AttachControlHandlers()
        {
            if (editorControl == null || activeEditor == null)
                return;

            DetachEditorEvents();

            editorControl.LostFocus += new EventHandler(HandleEditorLeave);
            // Formula editors report formula changes. They get the focus-enter handler only when
            // they have no selection.
            IFormulaEditor2 sCbBTN = editorControl as IFormulaEditor2;
            if (sCbBTN != null)
            {
                sCbBTN.FormulaChanged += new EventHandler(SyncFormulaEditor);
                if (!sCbBTN.HasSelection)
                    editorControl.GotFocus += new EventHandler(HandleEditorEnter);
            }

            // change event handler
            editorControl.TextChanged += new System.EventHandler(HandleEditorChanged);

            // mouse move check
            if (formulaTextBox != null)
            {
                // With a formula text box present, clicks and mouse-ups in text-like editors pass
                // control back to it.
                if (editorControl is SuperEditBase || editorControl is System.Windows.Forms.TextBoxBase)
                {
                    editorControl.Click += new EventHandler(OnEditorClick);
                    editorControl.MouseUp += new System.Windows.Forms.MouseEventHandler(OnEditorMouseUp);
                }
            }

            // Editors that notify value changes reach OnEditorValueChanged, which can commit a new
            // data row and re-run overflow sizing.
            INotifyEditorValueChanged change = activeEditor as INotifyEditorValueChanged;
            if (change != null)
            {
                change.EditorValueChanged += new EventHandler(OnEditorValueChanged);
            }
            // adjust control boundary
            if (activeEditor is ICellEditVeto)
            {
                // Editors implementing ICellEditVeto are sized for overflow at once, before
                // vertical alignment adjusts the bounds. A GeneralEditor that is not a
                // MultiColumnEditor then gets focus, error, sub-editor and key-press handlers.
                ApplyEditorOverflow(editorControl);
                IVerticalAlignmentSupport va = editorControl as IVerticalAlignmentSupport;
                if (va != null && va.AllowEditorVerticalAlignment)
                    va.UpdateEditorBounds();

                if (editorControl is FarPoint.Win.Spread.CellType.GeneralEditor && !(editorControl is FarPoint.Win.Spread.CellType.MultiColumnEditor))
                {
                    ((FarPoint.Win.Spread.CellType.GeneralEditor)editorControl).AfterFocus += new EventHandler(m_editChildControl_AfterFocus);
                    ((FarPoint.Win.Spread.CellType.GeneralEditor)editorControl).UserError += new FarPoint.Win.SuperEdit.UserErrorEventHandler(m_editChildControl_UserError);
                    ((FarPoint.Win.Spread.CellType.GeneralEditor)editorControl).SubEditorClosed += new EventHandler(OnEditorEnter);
                    ((FarPoint.Win.Spread.CellType.GeneralEditor)editorControl).SubEditorOpening += new FarPoint.Win.Spread.CellType.GeneralEditor.SubEditorCancelEventHandler(OnSubEditorValidating);
                    ((System.Windows.Forms.Control)editorControl).KeyPress += new System.Windows.Forms.KeyPressEventHandler(OnEditorKeyPress);
                }
            }

            if (editorControl is IEditorSupport)
            {
                // IEditorSupport controls get the focus, error and sub-editor handlers unless
                // activeEditor is a BaseCellType and the control is a GeneralEditor.
                if ((!((activeEditor is FarPoint.Win.Spread.CellType.BaseCellType)) || !((editorControl is FarPoint.Win.Spread.CellType.GeneralEditor))))
                {
                    ((FarPoint.Win.Spread.CellType.IEditorSupport)editorControl).AfterFocus += new EventHandler(m_editChildControl_AfterFocus);
                    ((FarPoint.Win.Spread.CellType.IEditorSupport)editorControl).UserError += new FarPoint.Win.SuperEdit.UserErrorEventHandler(m_editChildControl_UserError);
                    ((FarPoint.Win.Spread.CellType.IEditorSupport)editorControl).SubEditorClosed += new System.EventHandler(OnEditorEnter);
                    ((FarPoint.Win.Spread.CellType.IEditorSupport)editorControl).SubEditorOpening += new FarPoint.Win.Spread.CellType.GeneralEditor.SubEditorCancelEventHandler(OnSubEditorValidating);
				}
            }

            // The chain below is exclusive: only the first matching editor kind is wired. For
            // ICellEditor, Cancelled maps to the cancel handler, ValueChanged to the stop handler
            // and EditStarted to the value-change handler.
            ICellEditor cellEditor = editorControl as ICellEditor;
            if (cellEditor != null)
            {
                cellEditor.Cancelled += new EventHandler(CellEditControl_EditingCanceled);
                cellEditor.ValueChanged += new EventHandler(CellEditControl_EditingStopped);
                cellEditor.EditStarted += new EventHandler(OnEditorValueChanged);
            }
            else if (activeEditor is FarPoint.Win.Spread.CellType.RichTextCellType)
            {
                // Rich text editors are sized for overflow here and get their own sub-editor
                // handlers.
                ApplyEditorOverflow(editorControl);
                if (editorControl is FarPoint.Win.Spread.CellType.RichTextEditor)
                {
                    ((FarPoint.Win.Spread.CellType.RichTextEditor)editorControl).UserError += new FarPoint.Win.SuperEdit.UserErrorEventHandler(m_editChildControl_UserError);
                    ((FarPoint.Win.Spread.CellType.RichTextEditor)editorControl).SubEditorClosed += new EventHandler(OnRichTextEnter);
                    ((FarPoint.Win.Spread.CellType.RichTextEditor)editorControl).SubEditorOpening += new FarPoint.Win.Spread.CellType.RichTextEditor.SubEditorCancelEventHandler(OnRichTextValidating);
                    ((FarPoint.Win.Spread.CellType.RichTextEditor)editorControl).AfterFocus += new EventHandler(m_editChildControl_AfterFocus);
                }
            }
            else if (editorControl is FpButton)
            {
                ((FpButton)editorControl).ButtonClicked += new System.EventHandler(m_editChildControl_ChangedValue);
                ((FpButton)editorControl).AfterFocus += new EventHandler(m_editChildControl_AfterFocus);
            }
            else if (editorControl is FpCheckBox)
            {
                ((FpCheckBox)editorControl).CheckChanged += new System.EventHandler(m_editChildControl_ChangedValue);
                // Check boxes also send key presses to the view.
                editorControl.KeyPress += new System.Windows.Forms.KeyPressEventHandler(OnEditorKeyPress);
                ((FpCheckBox)editorControl).AfterFocus += new EventHandler(m_editChildControl_AfterFocus);
            }
            else if (editorControl is FpHyperlink)
            {
                ((FpHyperlink)editorControl).InvalidLink += new EventHandler(m_editChildControl_InvalidLink);
                ((FpHyperlink)editorControl).LinkClicked += new System.EventHandler(m_editChildControl_LinkClicked);
                ((FpHyperlink)editorControl).AfterFocus += new EventHandler(m_editChildControl_AfterFocus);
            }
            else if (editorControl is FarPoint.Win.Spread.CellType.FpColorPicker)
            {
                ((FarPoint.Win.Spread.CellType.FpColorPicker)editorControl).ValueChanged += new EventHandler(OnEditorValueCommitted);
                ((FarPoint.Win.Spread.CellType.FpColorPicker)editorControl).AfterFocus += new EventHandler(m_editChildControl_AfterFocus);
			}
			else if (editorControl is FpMultiOption)
            {
                ((FpMultiOption)editorControl).ValueChanged += new System.EventHandler(m_editChildControl_ChangedValue);
                ((FpMultiOption)editorControl).AfterFocus += new EventHandler(m_editChildControl_AfterFocus);
            }
            else if (editorControl is FpCombo)
            {
                ((SuperEditBase)editorControl).DropDown += new DropDownEventHandler(SubEditor_DropDown);
                ((FpCombo)editorControl).CloseUp += new System.EventHandler(OnEditorDeactivate);
                ((FpCombo)editorControl).SelectedIndexChanged += new System.EventHandler(OnEditorFocusChanged);
                ((FpCombo)editorControl).ItemSubmited += new EventHandler(OnDropDownItemSelected);
                ((FpCombo)editorControl).AfterFocus += new EventHandler(m_editChildControl_AfterFocus);
            }
            else if (editorControl is FarPoint.Win.Spread.CellType.FpList)
            {
                ((FarPoint.Win.Spread.CellType.FpList)editorControl).SelectedIndexChanged += new System.EventHandler(OnEditorClosing);
                ((FarPoint.Win.Spread.CellType.FpList)editorControl).AfterFocus += new EventHandler(m_editChildControl_AfterFocus);
            }
            else if (activeEditor is FarPoint.Win.Spread.CellType.MultiColumnComboBoxCellType && editorControl is GeneralEditor)
            {
                ((FarPoint.Win.Spread.CellType.GeneralEditor)editorControl).SubEditorClosed -= new EventHandler(OnEditorEnter);
                ((FarPoint.Win.Spread.CellType.GeneralEditor)editorControl).SubEditorOpening -= new FarPoint.Win.Spread.CellType.GeneralEditor.SubEditorCancelEventHandler(OnSubEditorValidating);
                // The two sub-editor handlers were removed above and are re-added after this
                // block. For a list sub-editor, the validating and deactivate handlers are
                // therefore subscribed first and run before them, since multicast delegates are
                // called in subscription order.
                if (((FarPoint.Win.Spread.CellType.GeneralEditor)editorControl).SubEditor is ListSubEditor)
                {
                    ((FarPoint.Win.Spread.CellType.MultiColumnEditor)editorControl).SubEditorOpening += new FarPoint.Win.Spread.CellType.GeneralEditor.SubEditorCancelEventHandler(OnEditorValidating);
                    ((FarPoint.Win.Spread.CellType.MultiColumnEditor)editorControl).SubEditorClosed += new EventHandler(OnEditorDeactivate);
                    ((ListSubEditor)((FarPoint.Win.Spread.CellType.MultiColumnEditor)editorControl).SubEditor).ActiveRowChanged += new System.EventHandler(OnEditorFocusChanged);
                }
                ((FarPoint.Win.Spread.CellType.GeneralEditor)editorControl).SubEditorClosed += new EventHandler(OnEditorEnter);
                ((FarPoint.Win.Spread.CellType.GeneralEditor)editorControl).SubEditorOpening += new FarPoint.Win.Spread.CellType.GeneralEditor.SubEditorCancelEventHandler(OnSubEditorValidating);
            }
            else if (editorControl is System.Windows.Forms.ComboBox)
            {
                ((System.Windows.Forms.ComboBox)editorControl).DropDown += new EventHandler(OnEditorLeave);
                ((System.Windows.Forms.ComboBox)editorControl).SelectedIndexChanged += new System.EventHandler(OnEditorFocusChanged);
            }
            else if (editorControl is FpSlider)
            {
                ((FpSlider)editorControl).ValueChanged += new System.EventHandler(HandleEditorChanged);
                ((FpSlider)editorControl).Error += new System.EventHandler(m_editChildControl_Error);
                ((FpSlider)editorControl).AfterFocus += new EventHandler(m_editChildControl_AfterFocus);
            }

            // Subeditor events
            IDropDownEventSupport support = editorControl as IDropDownEventSupport;
            // Removing before adding leaves one copy of each drop-down handler, even if they were
            // already attached.
            if (support != null)
            {
                support.DropDownOpened -= new DropDownEventHandler(SubEditor_DropDown);
                support.DropDownClosed -= new EventHandler(OnEditorDeactivate);
                support.SelectedIndexChanged -= new EventHandler(OnEditorFocusChanged);
                support.DropDownOpened += new DropDownEventHandler(SubEditor_DropDown);
                support.DropDownClosed += new EventHandler(OnEditorDeactivate);
                support.SelectedIndexChanged += new EventHandler(OnEditorFocusChanged);
            }

            // Validation handlers are attached only when the control raises validation events.
            if (editorControl.CausesValidation)
            {
                editorControl.Validating += new System.ComponentModel.CancelEventHandler(m_editChildControl_Validating);
                editorControl.Validated += new EventHandler(OnEditorIdle);
            }
        }

        /// <summary>
        /// A mouse-up in the editor while the formula text box is not focused ends the formula
        /// box's editing. The layout is refreshed unless RetainSelectionBlock is set.
        /// </summary>
        private void OnEditorMouseUp(object sender, MouseEventArgs e)
        {
            if (formulaTextBox != null && !formulaTextBox.Focused)
            {
                formulaTextBox.FinishEditing();
                if (!RetainSelectionBlock)
                    RefreshLayoutHierarchy(true, true);
            }
        }

        /// <summary>
        /// Like the mouse-up handler, but it first copies a selection value from the clicked editor
        /// into the formula box's SelectionStart.
        /// </summary>
        private void OnEditorClick(object sender, EventArgs e)
        {
            if (formulaTextBox != null && !formulaTextBox.Focused)
            {
                formulaTextBox.SelectionStart = sender is SuperEditBase ? ((SuperEditBase)sender).SelectionStart : ((System.Windows.Forms.TextBoxBase)sender).SelectionLength;
                formulaTextBox.FinishEditing();
                if (!RetainSelectionBlock)
                    RefreshLayoutHierarchy(true, true);
            }
        }

        /// <summary>
        /// When the sheet allows new rows, has a bound data source, and its model supports unbound
        /// rows, the edit is committed as a new row. The editing row's header is highlighted when
        /// the row selector is shown.
        /// </summary>
        private void OnEditorValueChanged(object sender, EventArgs ea)
        {
            SheetView view = GetSheetView();
            if (view.DataAllowAddNew)
            {
                IDataSourceSupport datasource = view.DataModel as IDataSourceSupport;
                if (datasource != null && datasource.DataSource != null)
                {
                    if (view.DataModel is IUnboundRowSupport)
                    {
                        EditorNotifyEventArgs e = new EditorNotifyEventArgs(this, editorControl, ActiveRow, ActiveColumn);
                        CommitNewRowFromEdit(sender, e);
                    }
                }
            }
            if (view != null && view.ShowEditingRowSelector)
            {
                SetRowHeaderHighlight(true);
            }
            // Overflow sizing is re-run only for events from the editor control itself with an
            // ICellEditVeto editor, so the editor widens as its content changes.
            if (sender == editorControl && activeEditor is ICellEditVeto)
                ApplyEditorOverflow(editorControl);
        }

        /// <summary>
        /// Raises the control's edit-change notification for the active cell, then refreshes the
        /// formula text box.
        /// </summary>
        private void OnEditorValueCommitted(object sender, System.EventArgs e)
        {
            spreadControl.RaiseEditChange(this, editorControl, ActiveRow, ActiveColumn);
            RefreshFormulaTextBox(false);
        }
    }
}
