/*
 * Grows an in-cell editor so its content can spill over neighbouring columns and, for hosted
 * editors, rows, and connects the editor control's events to this view's handlers.
 * ComputeEditorBounds asks the active editor for a preferred size and picks a direction from the
 * cell's horizontal alignment: rightwards for Left or General, leftwards for Right, or both ways
 * for Center. It walks the visible column segments that way until the preferred width is covered,
 * then clamps the result to the viewport. ApplyOverflowBounds runs an editor control's current
 * bounds through that computation and writes them back. HookEditorControl and OnEditorValueChanged
 * call it when editing starts and when the value changes. All of these share the view's
 * activeEditor, editorControl, editRow, editColumn, span and editorOverlay state.
 */
namespace FarPoint.Win.Spread
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;
    using FarPoint.Win.Spread.CellType;
    using FarPoint.Win.Spread.Model;

    public partial class SpreadView
	{
        /// <summary>
        /// Takes the editor's current bounds in left, top, width and height and rewrites them in
        /// place; top is only read. When isEditorCall is true it also moves editorOverlay along
        /// with the editor. Each early return before the horizontal assignments leaves left and
        /// width as they came in. Once attachedControl has been moved, an early return in the
        /// height step leaves height unchanged.
        /// </summary>
        private void ComputeEditorBounds(Control attachedControl, ref int left, ref int top, ref int width, ref int height, bool isEditorCall)
        {
            SheetView sheet = this.GetSheetView();
            int columnPane = this.GetActiveColumnPaneIndex();
            int rowPane = this.GetActiveRowPaneIndex();
            int viewportWidth = this.GetViewportWidth(columnPane, true);
            int viewportX = this.GetViewportX(columnPane);
            // width and height are overwritten further down, so their incoming values are kept
            // here for comparisons and for cell rectangle measurements.
            int oldWidth = width;
            int oldHeight = height;
            // With no span, the span width is simply the editor's current width. With a span, its
            // ViewColumnCount is used, and later code adds it to and compares it with pixel
            // widths.
            int spanWidth = (this.span == null) ? oldWidth : this.span.ViewColumnCount;
            Size editorSize;
            Rectangle editRect = Rectangle.Empty;
            global::IPreferredSizeProvider sizeProvider = this.activeEditor as global::IPreferredSizeProvider;
            // A preferred-size provider is given the room left in the viewport. That room runs
            // from the cell's top-left corner, pulled inside the viewport, to the viewport's
            // bottom-right corner. For example, with viewportX 0, viewport width 500 and left -20,
            // x becomes 0 and the rectangle is 500 wide.
            if (sizeProvider != null)
            {
                int viewportRight = viewportX + viewportWidth;
                int viewportY = this.GetViewportY(rowPane);
                int viewportBottom = viewportY + this.GetViewportHeight(rowPane, true);
                int x = Math.Max(viewportX, left);
                int y = Math.Max(viewportY, top);
                editRect = new Rectangle(x, y, viewportRight - x, viewportBottom - y);
                editorSize = sizeProvider.GetPreferredSize(attachedControl, editRect);
            }
            else
            {
                editorSize = this.activeEditor.GetPreferredSize(attachedControl);
            }
            // A hosted editor never asks for less than its current width. If it prefers 80 but is
            // 100 wide, preferredWidth is 100, which equals oldWidth, so the horizontal step is
            // skipped and only the height step runs.
            bool isHosted = attachedControl is global::IEditorHost;
            int preferredWidth = isHosted ? Math.Max(editorSize.Width, width) : editorSize.Width;
            // The horizontal overflow logic runs only when the wanted width differs from the
            // current one.
            if (preferredWidth != oldWidth)
            {
                // The edit cell's style format and border decide how much of a cell rectangle is
                // lost to borders and grid lines.
                GrapeCity.Spreadsheet.StyleFormat format = sheet.GetStyleFormat(this.editRow, this.editColumn);
                IBorder border = global::CellPainter.GetBorder(ref format, this.spreadControl.Workbook, false);
                if (isHosted)
                {
                    // Measures a cell of spanWidth at the origin. The part lost to border and
                    // grid-line insets is added back, so the editor's own width ends up as the
                    // cell's inner width. Example: spanWidth 100 and an inner rectangle of 96 add
                    // 4.
                    Rectangle cellRect = this.GetCellRectangle2(sheet, border, sheet.VerticalGridLine, sheet.HorizontalGridLine, 0, 0, spanWidth, oldHeight);
                    preferredWidth += spanWidth - cellRect.Width;
                }
                else
                {
                    // Non-hosted editors get a fixed 12 pixel allowance on top of their preferred
                    // width instead of a measured border inset.
                    preferredWidth += 12;
                }
                CellHorizontalAlignment alignment = this.cellAlignment;
                // Only hosted editors in a right-to-left layout have their alignment mirrored:
                // General and Left become Right, Right becomes Left, and Center stays Center.
                if (isHosted && this.IsRightToLeftLayout())
                {
                    if ((alignment == CellHorizontalAlignment.General) || (alignment == CellHorizontalAlignment.Left))
                    {
                        alignment = CellHorizontalAlignment.Right;
                    }
                    else if (alignment == CellHorizontalAlignment.Right)
                    {
                        alignment = CellHorizontalAlignment.Left;
                    }
                }
                global::ColumnSegment segment = null;
                global::CellSpanInfo spanSegment = this.GetSpanSegment(rowPane, columnPane, this.editRow, this.editColumn);
                // When the edit cell is the anchor of a span segment (Level is the edit row and
                // Depth is the edit column), the wanted width is raised to at least the span's
                // ViewColumnCount minus one.
                if ((spanSegment != null) && (spanSegment.Level == this.editRow) && (spanSegment.Depth == this.editColumn))
                {
                    preferredWidth = Math.Max(preferredWidth, spanSegment.ViewColumnCount - 1);
                }
                int headerViewportWidth = 0;
                global::ColumnSegmentList columns = this.GetColumnPane(columnPane, true);
                // With no column segments in the pane there is nothing to grow into, so the bounds
                // stay as they came in.
                if (columns.Count < 1)
                {
                    return;
                }
                // The last segment counts as visible only if it fits fully inside the viewport.
                // Example: a viewport of 0 to 500 and a last column starting at 450 that is 100
                // wide end at 550, so the previous column becomes the last one the editor may
                // overflow into. In right-to-left mode, a last segment starting left of viewportX
                // is dropped the same way.
                global::ColumnSegment lastColumn = columns[columns.Count - 1];
                int lastVisibleColumn = lastColumn.Index;
                if (this.IsLeftToRight())
                {
                    if ((lastColumn.Start + lastColumn.Width) > (viewportX + viewportWidth))
                    {
                        lastVisibleColumn--;
                    }
                }
                else if (lastColumn.Start < viewportX)
                {
                    lastVisibleColumn--;
                }
                // Hosted editors always use the default padding. Otherwise the sheet's padding for
                // the cell is used, and a null result falls back to the default.
                CellPadding padding = isHosted ? CellPadding.Default : sheet.GetCellPadding(this.editRow, this.editColumn);
                if (padding == null)
                {
                    padding = CellPadding.Default;
                }
                // Adds the padding on the side the text starts from, scaled by ScaleDimensionX and
                // rounded half up. Example: padding 3 at scale 1.5 gives 4.5 + 0.5, truncated to
                // 5.
                if ((alignment == CellHorizontalAlignment.Left) || (alignment == CellHorizontalAlignment.General))
                {
                    preferredWidth += (int)((padding.Left * sheet.ScaleDimensionX) + 0.5);
                }
                else if (alignment == CellHorizontalAlignment.Right)
                {
                    preferredWidth += (int)((padding.Right * sheet.ScaleDimensionX) + 0.5);
                }
                // Left and General alignment grow the editor towards later columns, starting from
                // the edit cell's visible column.
                if ((alignment == CellHorizontalAlignment.Left) || (alignment == CellHorizontalAlignment.General))
                {
                    global::ColumnSegment first = this.GetColumnPaneSegment(columnPane, this.GetVisibleColumn(this.editColumn, false, false));
                    // When a span is active, its last column segment is looked up from span.Row +
                    // span.RowCount - 1. It stands in for the start when the edit column itself
                    // has no segment in this pane.
                    global::ColumnSegment spanLast = (this.span != null) ? this.GetColumnPaneSegment(columnPane, (this.span.Row + this.span.RowCount) - 1) : null;
                    // Without either segment there is no position to grow from, so the bounds stay
                    // as they came in.
                    if ((first == null) && (spanLast == null))
                    {
                        return;
                    }
                    // Starts from the cell's own width (or the span's ViewColumnCount) and keeps
                    // taking the next column until the preferred width is covered or the last
                    // fully visible column is passed. Example left to right: startOffset 100 and a
                    // first width of 50 with preferredWidth 120. A column at 150 that is 60 wide
                    // gives 110; the next at 210 that is 40 wide gives 150, and the loop stops.
                    int overflowWidth = (this.span == null) ? first.Width : this.span.ViewColumnCount;
                    int startOffset = (first != null) ? first.Start : spanLast.Start;
                    int column = this.editColumn + 1;
                    int endOffset = overflowWidth + startOffset;
                    for (; (preferredWidth > overflowWidth) && (column <= lastVisibleColumn); column++)
                    {
                        segment = this.GetColumnPaneSegment(columnPane, column);
                        if (segment != null)
                        {
                            if (this.IsLeftToRight())
                            {
                                // Left to right, the width runs from the cell's start to the right
                                // edge of the newest column taken.
                                overflowWidth = (segment.Start - startOffset) + segment.Width;
                            }
                            else
                            {
                                // Right to left, columns lie at smaller offsets, so the width runs
                                // from that column's start to the fixed end of the starting cell.
                                overflowWidth = endOffset - segment.Start;
                            }
                        }
                    }
                    // In pane -1 the walk goes on into that pane's own segments. It uses that
                    // pane's last fully visible column and continues from whatever column the
                    // first loop reached. Partial visibility is checked here only against the
                    // right edge.
                    if (columnPane == -1)
                    {
                        headerViewportWidth = this.GetViewportWidth(-1, true);
                        lastVisibleColumn = 0;
                        global::ColumnSegmentList headerColumns = this.GetColumnPane(-1, true);
                        if (headerColumns.Count > 0)
                        {
                            lastVisibleColumn = headerColumns[headerColumns.Count - 1].Index;
                            if ((headerColumns[headerColumns.Count - 1].Start + headerColumns[headerColumns.Count - 1].Width) > (this.GetViewportX(-1) + headerViewportWidth))
                            {
                                lastVisibleColumn--;
                            }
                        }
                        for (; (preferredWidth > overflowWidth) && (column <= lastVisibleColumn); column++)
                        {
                            segment = this.GetColumnPaneSegment(-1, column);
                            if (segment != null)
                            {
                                if (this.IsLeftToRight())
                                {
                                    overflowWidth = (segment.Start - first.Start) + segment.Width;
                                }
                                else
                                {
                                    overflowWidth = (first.Start - segment.Start) + first.Width;
                                }
                            }
                        }
                    }
                    Rectangle editorRect = Rectangle.Empty;
                    bool handled = false;
                    // With enhanced borders, an editor that supports them works out its own
                    // rectangle. It is given a zero-based box of the overflow size, the cell value
                    // and the cell's conditional-format render result.
                    if (this.spreadControl.UsesEnhancedBorders())
                    {
                        IEditorBorderEnhancedSupport enhanced = this.activeEditor as IEditorBorderEnhancedSupport;
                        if (enhanced != null)
                        {
                            Rectangle bounds = new Rectangle(0, 0, overflowWidth, oldHeight);
                            var worksheet = sheet.Worksheet;
                            GrapeCity.Spreadsheet.CfExecutedResult result;
                            ((GrapeCity.Spreadsheet.Workbook)worksheet.Workbook).Styles.GetRenderStyle(worksheet, this.editRow, this.editColumn, default(GrapeCity.Spreadsheet.CellRenderOptions), out result);
                            editorRect = enhanced.GetEditorRectangle(bounds, sheet.GetValue(this.editRow, this.editColumn), ref result);
                            handled = true;
                        }
                    }
                    // Otherwise the overflow area becomes a cell rectangle at startOffset and top
                    // minus border and grid-line insets, and the editor's start moves to that
                    // rectangle's X.
                    if (!handled)
                    {
                        editorRect = this.GetCellRectangle2(sheet, border, sheet.VerticalGridLine, sheet.HorizontalGridLine, startOffset, top, overflowWidth, oldHeight);
                        startOffset = editorRect.X;
                    }
                    // trim is the width lost to borders. It is taken off both the overflow width
                    // and spanWidth so the span comparison below uses inner widths on both sides.
                    // Example: 150 becomes 146, so trim is 4.
                    int trim = overflowWidth - editorRect.Width;
                    overflowWidth = editorRect.Width;
                    spanWidth -= trim;
                    if (overflowWidth != oldWidth)
                    {
                        // With a span, growth is dropped if the result is narrower than the span's
                        // inner width or would fill the whole viewport, and the bounds stay
                        // unchanged.
                        if (this.span != null)
                        {
                            if ((overflowWidth < spanWidth) || (overflowWidth >= this.GetViewportWidth(columnPane, true)))
                            {
                                return;
                            }
                        }
                        // The editor sits inside the left padding, so the scaled left padding is
                        // removed from the width here, having been added to the target earlier.
                        overflowWidth -= (int)((padding.Left * sheet.ScaleDimensionX) + 0.5);
                        // Right to left, the right edge stays put and left moves by the extra
                        // width. Example: a control 80 wide that grows to 130 moves left by 50.
                        // Left to right, the editor starts at the cell rectangle's X.
                        if (!this.IsLeftToRight())
                        {
                            left -= overflowWidth - attachedControl.Width;
                        }
                        else
                        {
                            left = startOffset;
                        }
                        width = overflowWidth;
                        // The overlay is stretched past the editor by the scaled left padding (to
                        // the left only in left-to-right mode) and raised by the scaled top
                        // padding. Its own height is kept.
                        if (isEditorCall)
                        {
                            int leftPadding;
                            if (this.IsLeftToRight())
                            {
                                leftPadding = padding.Left;
                            }
                            else
                            {
                                leftPadding = 0;
                            }
                            this.editorOverlay.SetBounds(left - ((int)((leftPadding * sheet.ScaleDimensionX) + 0.5)), attachedControl.Bounds.Top - ((int)((padding.Top * sheet.ScaleDimensionX) + 0.5)), width + ((int)((padding.Left * sheet.ScaleDimensionX) + 0.5)), this.editorOverlay.Height);
                        }
                    }
                }
                else if (alignment == CellHorizontalAlignment.Right)
                {
                    // Right alignment grows the editor towards earlier columns, so its right edge
                    // stays at the edit cell.
                    global::ColumnSegment first = this.GetColumnPaneSegment(columnPane, this.GetVisibleColumn(this.editColumn, false, false));
                    global::ColumnSegment spanLast = (this.span != null) ? this.GetColumnPaneSegment(columnPane, (this.span.Row + this.span.RowCount) - 1) : null;
                    // The grid line's left and right insets are swapped in a right-to-left layout,
                    // so leadingLine is always the inset at the side where the editor starts.
                    int leadingLine = this.IsRightToLeftLayout() ? sheet.VerticalGridLine.GetRightInset() : sheet.VerticalGridLine.GetLeftInset();
                    int trailingLine = this.IsRightToLeftLayout() ? sheet.VerticalGridLine.GetLeftInset() : sheet.VerticalGridLine.GetRightInset();
                    // segment starts as the edit cell's segment, so it is not null when no column
                    // is added; its Start later gives the new left edge.
                    segment = first;
                    if ((first == null) && (spanLast == null))
                    {
                        return;
                    }
                    // Walks from the column before the edit column back to the viewport's leftmost
                    // column until the preferred width is covered. Example left to right: first
                    // starts at 300 and is 50 wide, preferredWidth is 120. A column at 240 gives
                    // 110, one at 200 gives 150, and the walk stops.
                    int overflowWidth = (this.span == null) ? first.Width : this.span.ViewColumnCount;
                    int column = this.editColumn - 1;
                    int leftColumn = this.GetViewportLeftColumn(columnPane);
                    for (; (preferredWidth > overflowWidth) && (column >= leftColumn); column--)
                    {
                        segment = this.GetColumnPaneSegment(columnPane, column);
                        if (segment != null)
                        {
                            if (this.IsLeftToRight())
                            {
                                // For a Mode 0 span segment, the width is measured from the span's
                                // ViewColumn and ViewColumnCount instead of the single first cell.
                                if ((spanSegment != null) && (spanSegment.Mode == 0))
                                {
                                    overflowWidth = (spanSegment.ViewColumn - segment.Start) + this.span.ViewColumnCount;
                                }
                                else
                                {
                                    overflowWidth = (first.Start - segment.Start) + first.Width;
                                }
                            }
                            else if ((spanSegment != null) && (spanSegment.Mode == 0) && ((spanSegment.ViewColumn + spanSegment.ViewColumnCount) <= segment.Start))
                            {
                                overflowWidth = (segment.Start - this.span.ViewColumn) + segment.Width;
                            }
                            else
                            {
                                overflowWidth = (segment.Start - first.Start) + segment.Width;
                            }
                        }
                    }
                    // In pane -1 the leftward walk continues through that pane's segments, down to
                    // its own leftmost viewport column, with the same width rules.
                    if (columnPane == -1)
                    {
                        headerViewportWidth = this.GetViewportWidth(-1, true);
                        leftColumn = this.GetViewportLeftColumn(-1);
                        for (; (preferredWidth > overflowWidth) && (column >= leftColumn); column--)
                        {
                            segment = this.GetColumnPaneSegment(-1, column);
                            if (segment != null)
                            {
                                if (this.IsLeftToRight())
                                {
                                    if ((spanSegment != null) && (spanSegment.Mode == 0))
                                    {
                                        overflowWidth = (spanSegment.ViewColumn - segment.Start) + this.span.ViewColumnCount;
                                    }
                                    else
                                    {
                                        overflowWidth = (first.Start - segment.Start) + first.Width;
                                    }
                                }
                                else if ((spanSegment != null) && (spanSegment.Mode == 0) && ((spanSegment.ViewColumn + spanSegment.ViewColumnCount) <= segment.Start))
                                {
                                    overflowWidth = (segment.Start - this.span.ViewColumn) + segment.Width;
                                }
                                else
                                {
                                    overflowWidth = (segment.Start - first.Start) + segment.Width;
                                }
                            }
                        }
                    }
                    // Both widths lose the grid-line insets on each side, so they are compared as
                    // inner widths.
                    overflowWidth -= leadingLine + trailingLine;
                    spanWidth -= leadingLine + trailingLine;
                    // A new left edge needs a reached segment, so nothing changes without one.
                    if ((overflowWidth != oldWidth) && (segment != null))
                    {
                        if (this.span != null)
                        {
                            if ((overflowWidth < spanWidth) || (overflowWidth >= this.GetViewportWidth(columnPane, true)))
                            {
                                return;
                            }
                        }
                        // The viewport's leftmost column can be scrolled partly out of view
                        // (leftOffset above zero). If the walk ended there, the hidden part is cut
                        // from the width, and in left-to-right mode the start moves right by the
                        // same amount.
                        int leftOffset = this.GetViewportLeftOffset(columnPane);
                        bool clipped = (leftOffset > 0) && (segment.Index == leftColumn);
                        int offset = segment.Start;
                        if (clipped)
                        {
                            overflowWidth -= leftOffset;
                        }
                        // Only left-to-right moves left here, to the reached column's start past
                        // its leading grid line. In right-to-left mode left stays as passed in.
                        if (this.IsLeftToRight())
                        {
                            if (clipped)
                            {
                                offset += leftOffset;
                            }
                            left = offset + leadingLine;
                        }
                        // The editor sits inside the right padding, so the scaled right padding
                        // comes off the final width.
                        overflowWidth -= (int)((padding.Right * sheet.ScaleDimensionX) + 0.5);
                        width = overflowWidth;
                        // The overlay uses the control's bounds as they were before this call. It
                        // is widened by the scaled right padding, shifted left by that padding
                        // only in right-to-left mode, and raised by the scaled top padding.
                        if (isEditorCall)
                        {
                            int rightPadding = 0;
                            if (this.IsLeftToRight())
                            {
                                rightPadding = 0;
                            }
                            else
                            {
                                rightPadding = (int)((padding.Right * sheet.ScaleDimensionX) + 0.5);
                            }
                            this.editorOverlay.SetBounds(attachedControl.Bounds.Left - rightPadding, attachedControl.Bounds.Top - ((int)((padding.Top * sheet.ScaleDimensionX) + 0.5)), attachedControl.Bounds.Width + ((int)((padding.Right * sheet.ScaleDimensionX) + 0.5)), this.editorOverlay.Height);
                        }
                    }
                }
                else if (alignment == CellHorizontalAlignment.Center)
                {
                    // Center alignment grows equally both ways from the cell's midpoint. A span
                    // with more than one row is centred on its last column segment.
                    global::ColumnSegment first = this.GetColumnPaneSegment(columnPane, this.GetVisibleColumn(this.editColumn, false, false));
                    bool multiSpan = (this.span != null) && (this.span.RowCount > 1);
                    global::ColumnSegment spanLast = multiSpan ? this.GetColumnPaneSegment(columnPane, (this.span.Row + this.span.RowCount) - 1) : null;
                    segment = first;
                    if ((first == null) && (spanLast == null))
                    {
                        return;
                    }
                    // Each side needs half the preferred width. Example: a cell at 200 that is 60
                    // wide has half-width 30 and centre 230, and preferredWidth 140 becomes 70.
                    // Columns ending at 290 and then 330 give 60 and then 100, so the right walk
                    // stops.
                    int centerWidth = (spanLast == null) ? (first.Width / 2) : (this.span.ViewColumnCount / 2);
                    int center = (spanLast == null) ? (first.Start + centerWidth) : (spanLast.End - centerWidth);
                    int middle = center;
                    preferredWidth /= 2;
                    // The rightward walk starts after the span's last column when there is a
                    // multi-row span, and after the edit column otherwise.
                    int column = ((spanLast == null) ? this.editColumn : spanLast.Index) + 1;
                    for (; (preferredWidth > centerWidth) && (column <= lastVisibleColumn); column++)
                    {
                        segment = this.GetColumnPaneSegment(columnPane, column);
                        if (segment != null)
                        {
                            if (this.IsLeftToRight())
                            {
                                centerWidth = segment.End - middle;
                            }
                            else
                            {
                                centerWidth = middle - segment.Start;
                            }
                        }
                    }
                    // In pane -1 the rightward walk goes on through that pane's segments, with its
                    // own last fully visible column worked out the same way as above.
                    if (columnPane == -1)
                    {
                        headerViewportWidth = this.GetViewportWidth(-1, true);
                        lastVisibleColumn = 0;
                        global::ColumnSegmentList headerColumns = this.GetColumnPane(-1, true);
                        if (headerColumns.Count > 0)
                        {
                            lastVisibleColumn = headerColumns[headerColumns.Count - 1].Index;
                            if ((headerColumns[headerColumns.Count - 1].Start + headerColumns[headerColumns.Count - 1].Width) > (this.GetViewportX(-1) + headerViewportWidth))
                            {
                                lastVisibleColumn--;
                            }
                        }
                        for (; (preferredWidth > centerWidth) && (column <= lastVisibleColumn); column++)
                        {
                            segment = this.GetColumnPaneSegment(-1, column);
                            if (segment != null)
                            {
                                if (this.IsLeftToRight())
                                {
                                    centerWidth = segment.End - first.Start;
                                }
                                else
                                {
                                    centerWidth = middle - segment.Start;
                                }
                            }
                        }
                    }
                    // The right end is kept in endSegment. The walk state is then reset to the
                    // same centre and half-width so the leftward walk is measured independently.
                    global::ColumnSegment endSegment = segment;
                    segment = first;
                    middle = center;
                    centerWidth = (spanLast == null) ? (first.Width / 2) : (this.span.ViewColumnCount / 2);
                    column = this.editColumn - 1;
                    int leftColumn = this.GetViewportLeftColumn(columnPane);
                    // Walks left from the column before the edit column until half the preferred
                    // width is covered on that side too. The last column reached becomes the
                    // editor's left end.
                    for (; (preferredWidth > centerWidth) && (column >= leftColumn); column--)
                    {
                        segment = this.GetColumnPaneSegment(columnPane, column);
                        if (segment != null)
                        {
                            if (this.IsLeftToRight())
                            {
                                centerWidth = middle - segment.Start;
                            }
                            else
                            {
                                centerWidth = segment.End - middle;
                            }
                        }
                    }
                    if (columnPane == -1)
                    {
                        headerViewportWidth = this.GetViewportWidth(-1, true);
                        leftColumn = this.GetViewportLeftColumn(-1);
                        for (; (preferredWidth > centerWidth) && (column >= leftColumn); column--)
                        {
                            segment = this.GetColumnPaneSegment(-1, column);
                            if (segment != null)
                            {
                                if (this.IsLeftToRight())
                                {
                                    centerWidth = middle - segment.Start;
                                }
                                else
                                {
                                    centerWidth = segment.End - middle;
                                }
                            }
                        }
                    }
                    // first now holds the leftmost segment reached, or the cell itself if no
                    // column was added on that side.
                    first = segment;
                    int leadingLine = this.IsRightToLeftLayout() ? sheet.VerticalGridLine.GetRightInset() : sheet.VerticalGridLine.GetLeftInset();
                    int trailingLine = this.IsRightToLeftLayout() ? sheet.VerticalGridLine.GetLeftInset() : sheet.VerticalGridLine.GetRightInset();
                    // Both ends are needed to measure the combined width, so the bounds stay
                    // unchanged if either is missing.
                    if ((endSegment == null) || (first == null))
                    {
                        return;
                    }
                    // The full width runs from the left end's start to the right end's right edge,
                    // minus both grid-line insets. In right-to-left mode the two ends swap roles.
                    if (this.IsLeftToRight())
                    {
                        centerWidth = (endSegment.Start - first.Start) + endSegment.Width - leadingLine - trailingLine;
                    }
                    else
                    {
                        centerWidth = (first.Start - endSegment.Start) + first.Width - leadingLine - trailingLine;
                    }
                    // When the span is wider than spanWidth, shift is zero or negative. It pulls
                    // the width back by how far the right end lies past the viewport's right edge
                    // (left to right) or how far the end segment starts before viewportX (right to
                    // left).
                    int shift = 0;
                    if ((spanSegment != null) && (spanWidth < (spanSegment.ViewColumnCount - leadingLine - trailingLine)))
                    {
                        if (this.IsLeftToRight())
                        {
                            int viewportRight = this.GetViewportX(columnPane) + this.GetViewportWidth(columnPane, true);
                            int endLeft = endSegment.Start - endSegment.Width;
                            if (endLeft > viewportRight)
                            {
                                shift = viewportRight - endLeft;
                            }
                        }
                        else if (endSegment.Start < viewportX)
                        {
                            shift = endSegment.Start - viewportX;
                        }
                        centerWidth += shift;
                    }
                    // A Mode 0 span segment never lets the centred editor become narrower than the
                    // span's inner width.
                    if ((spanSegment != null) && (spanSegment.Mode == 0) && (centerWidth < ((spanWidth - leadingLine) - trailingLine)))
                    {
                        centerWidth = (spanWidth - leadingLine) - trailingLine;
                    }
                    spanWidth -= leadingLine + trailingLine;
                    if (centerWidth != oldWidth)
                    {
                        // Only a multi-row span has the narrower-than-span and fills-the-viewport
                        // guard; other cells take the centred width as is.
                        if (multiSpan)
                        {
                            if ((centerWidth < spanWidth) || (centerWidth >= this.GetViewportWidth(columnPane, true)))
                            {
                                return;
                            }
                        }
                        // The same partial-scroll trim as for right alignment applies when the
                        // left end is the viewport's leftmost column.
                        int leftOffset = this.GetViewportLeftOffset(columnPane);
                        bool clipped = (leftOffset > 0) && (first.Index == leftColumn);
                        int offset = first.Start;
                        if (clipped)
                        {
                            centerWidth -= leftOffset;
                        }
                        if (this.IsLeftToRight())
                        {
                            if (clipped)
                            {
                                offset += leftOffset;
                            }
                            left = offset + leadingLine;
                        }
                        else if (shift == 0)
                        {
                            left = ((spanSegment == null) ? endSegment.Start : ((endSegment.Index > spanSegment.Row) ? endSegment.Start : spanSegment.ViewColumn)) + leadingLine;
                        }
                        width = centerWidth;
                        if (isEditorCall)
                        {
                            // The overlay keeps the control's current left and width and is only
                            // raised by the scaled top padding.
                            this.editorOverlay.SetBounds(attachedControl.Bounds.Left, attachedControl.Bounds.Top - ((int)((padding.Top * sheet.ScaleDimensionX) + 0.5)), attachedControl.Bounds.Width, this.editorOverlay.Height);
                        }
                    }
                }
                // Final clamp to the viewport. Left to right, a 100 wide editor at 450 in a
                // viewport ending at 500 becomes 50 wide. Right to left, one at -30 that is 100
                // wide with viewportX 0 becomes 70 wide at 0.
                if (this.IsLeftToRight())
                {
                    int viewportRight = viewportX + viewportWidth;
                    if ((left + width) > viewportRight)
                    {
                        width = viewportRight - left;
                    }
                }
                else if (left < viewportX)
                {
                    width = (left + width) - viewportX;
                    left = viewportX;
                }
            }
            // A hosted control gets its new left and width at once, so the editor is asked for its
            // preferred height at the new width. A provider sees the rectangle narrowed to those
            // values.
            if (isHosted)
            {
                attachedControl.Left = left;
                attachedControl.Width = width;
                global::IPreferredSizeProvider provider = this.activeEditor as global::IPreferredSizeProvider;
                if (provider != null)
                {
                    editRect.X = left;
                    editRect.Width = width;
                    editorSize = provider.GetPreferredSize(attachedControl, editRect);
                }
                else
                {
                    editorSize = this.activeEditor.GetPreferredSize(attachedControl);
                }
                int preferredHeight = editorSize.Height;
                // Any change in wanted height leads into the row logic, but the editor only grows
                // when the wanted height exceeds the current row height.
                if (oldHeight != preferredHeight)
                {
                    // Without row segments there is nothing to grow into, and height stays as
                    // passed in.
                    global::RowSegmentList rows = this.GetRowPane(rowPane, true);
                    if ((rows == null) || (rows.Count < 1))
                    {
                        return;
                    }
                    global::BandRange firstRow = this.GetRowPaneSegment(rowPane, this.FindVisibleRow(this.editRow, false));
                    // With a span, the segment found at span.Column + span.ColumnCount - 1 stands
                    // in for the start when the edit row has no segment in this pane.
                    global::BandRange spanLastRow = (this.span != null) ? this.GetRowPaneSegment(rowPane, (this.span.Column + this.span.ColumnCount) - 1) : null;
                    // The current height is the span's ViewRowCount or the edit row's Count. It is
                    // zero when neither exists, and then no vertical growth happens.
                    int rowHeight = (this.span == null) ? ((firstRow == null) ? 0 : firstRow.Count) : this.span.ViewRowCount;
                    if (rowHeight != 0)
                    {
                        int rowOffset = (firstRow != null) ? firstRow.Start : ((spanLastRow == null) ? 0 : spanLastRow.Start);
                        if (preferredHeight > rowHeight)
                        {
                            // bottom is where the editor would end. The row that FindSegment
                            // returns for it is the first candidate for the last row.
                            int bottom = rowOffset + preferredHeight;
                            global::BandRange lastRow = rows.FindSegment(bottom);
                            int viewportY = this.GetViewportY(rowPane);
                            int viewportHeight = this.GetViewportHeight(rowPane, true);
                            int index = lastRow.Origin;
                            global::BandRange entry = rows.GetSegment(index - 1);
                            // Only the nearest non-empty segment before the candidate is checked.
                            // If it ends exactly at bottom it becomes the last row, so a height
                            // landing on a row boundary does not take the next row. Example:
                            // bottom 140 and a previous row covering 120 to 140 make that previous
                            // row the last one.
                            while (index > 0)
                            {
                                entry = rows.GetSegment(--index);
                                if ((entry != null) && (entry.Count > 0))
                                {
                                    if ((entry.Start + entry.Count) != bottom)
                                    {
                                        break;
                                    }
                                    lastRow = entry;
                                    break;
                                }
                            }
                            // A last row that runs past the viewport bottom is replaced by the one
                            // before it. If that is the edit row itself, no growth is possible and
                            // height stays unchanged.
                            if ((lastRow.Start + lastRow.Count) > (viewportHeight + viewportY))
                            {
                                entry = rows.GetSegment(lastRow.Origin - 1);
                                if (entry != null)
                                {
                                    lastRow = entry;
                                }
                                if (lastRow == firstRow)
                                {
                                    return;
                                }
                            }
                            GrapeCity.Spreadsheet.StyleFormat rowFormat = sheet.GetStyleFormat(this.editRow, this.editColumn);
                            IBorder rowBorder = global::CellPainter.GetBorder(ref rowFormat, this.spreadControl.Workbook, false);
                            int verticalInset;
                            int horizontalInset;
                            this.ComputeCellRectangle(sheet, rowBorder, sheet.VerticalGridLine, sheet.HorizontalGridLine, 0, 0, oldWidth, oldHeight, out verticalInset, out horizontalInset);
                            // The new height runs from the edit row's start to the last row's end,
                            // minus the grid line's bottom inset and the vertical inset reported
                            // for the cell border. Example: rows from 100 to 160 with insets of 1
                            // and 1 give 58.
                            rowHeight = lastRow.Count + (lastRow.Start - firstRow.Start) - sheet.VerticalGridLine.GetBottomInset() - verticalInset;
                            height = rowHeight;
                            if (isEditorCall)
                            {
                                // The overlay takes the new height and keeps its own width and the
                                // control's position.
                                this.editorOverlay.SetBounds(attachedControl.Bounds.Left, attachedControl.Bounds.Top, this.editorOverlay.Width, height);
                            }
                        }
                    }
                }
            }
        }

		/// <summary>
		/// Does nothing unless edit overflow is allowed, or when a cached sheet view exists and
		/// differs from the current sheet. Otherwise it sends the control's bounds through
		/// ComputeEditorBounds with isEditorCall set, so the overlay moves too, and writes all four
		/// values back.
		/// </summary>
		internal void ApplyOverflowBounds(Control editControl)
		{
			if (!this.AllowEditOverflow)
			{
				return;
			}
			SheetView view = this.GetSheetView();
			if ((this.cachedSheetView != null) && (this.cachedSheetView != view))
			{
				return;
			}
			int left = editControl.Left;
			int top = editControl.Top;
			int width = editControl.Width;
			int height = editControl.Height;
			this.ComputeEditorBounds(editControl, ref left, ref top, ref width, ref height, true);
            editControl.Left = left;
            editControl.Width = width;
            editControl.Top = top;
            editControl.Height = height;
		}

		/// <summary>
		/// Only editors whose control is not a host get their own cancel and stop events routed to
		/// CloseEditor and CommitEdit. These are unhooked first so repeated calls do not add a
		/// second subscription.
		/// </summary>
		private void HookEditingEvents()
		{
			global::IEditorHost host = this.editorControl as global::IEditorHost;
			if (host == null)
			{
				this.UnhookEditingEvents();
				this.activeEditor.EditingCanceled += new EventHandler(this.CloseEditor);
				this.activeEditor.EditingStopped += new EventHandler(this.CommitEdit);
			}
		}

		/// <summary>
		/// Mirrors HookEditingEvents and only removes handlers in the same non-host case.
		/// </summary>
		private void UnhookEditingEvents()
		{
			global::IEditorHost host = this.editorControl as global::IEditorHost;
			if (host == null)
			{
				this.activeEditor.EditingCanceled -= new EventHandler(this.CloseEditor);
				this.activeEditor.EditingStopped -= new EventHandler(this.CommitEdit);
			}
		}

		/// <summary>
		/// Needs both an editor control and an active editor. It detaches earlier handlers first,
		/// adds the general focus, text and value handlers, then one control-specific group.
		/// Because those groups form a single else-if chain, a host control excludes all later type
		/// checks.
		/// </summary>
		private void HookEditorControl()
		{
			if ((this.editorControl == null) || (this.activeEditor == null))
			{
				return;
			}
			this.DetachEditorEvents();
            this.editorControl.LostFocus += new EventHandler(this.HandleEditorFocusLeave);
            // Formula changes are synced to the view. The GotFocus handler is added only when the
            // control reports that it cannot cut.
            global::IFormulaEditor2 formulaSource = this.editorControl as global::IFormulaEditor2;
			if (formulaSource != null)
			{
                formulaSource.FormulaChanged += new EventHandler(this.SyncFormulaText);
				if (!formulaSource.CanCut)
				{
					this.editorControl.GotFocus += new EventHandler(this.HandleEditorEnter);
				}
			}
			this.editorControl.TextChanged += new EventHandler(this.HandleEditorChanged);
			// With a formula editor present, clicks and mouse-ups in text-based editors end
			// reference choosing in the formula editor.
			if (this.formulaEditor != null)
			{
				if ((this.editorControl is SuperEditBase || this.editorControl is TextBoxBase))
				{
					this.editorControl.Click += new EventHandler(this.OnEditorClick);
					this.editorControl.MouseUp += new MouseEventHandler(this.OnEditorMouseUp);
				}
			}
			INotifyEditorValueChanged valueNotifier = this.activeEditor as INotifyEditorValueChanged;
			if (valueNotifier != null)
			{
				valueNotifier.EditorValueChanged += new EventHandler(this.OnEditorValueChanged);
			}
			// This editor kind has its overflow bounds applied as soon as it is hooked. Vertical
			// alignment is then updated afterwards, against those new bounds.
			if (this.activeEditor is global::GcCellEditor)
			{
				this.ApplyOverflowBounds(this.editorControl);
				IVerticalAlignmentSupport verticalSupport = this.editorControl as IVerticalAlignmentSupport;
				if ((verticalSupport != null) && verticalSupport.AllowEditorVerticalAlignment)
				{
					verticalSupport.UpdateEditorBounds();
				}
				// A general editor that is not a multi-column editor gets focus, error, sub-editor
				// and key handlers here.
				if (this.editorControl is GeneralEditor && !(this.editorControl is MultiColumnEditor))
				{
					((GeneralEditor)this.editorControl).AfterFocus += new EventHandler(this.HandleEditorEvent);
					((GeneralEditor)this.editorControl).UserError += new FarPoint.Win.SuperEdit.UserErrorEventHandler(this.OnUserError);
					((GeneralEditor)this.editorControl).SubEditorClosed += new EventHandler(this.HandleSubEditorEnter);
					((GeneralEditor)this.editorControl).SubEditorOpening += new GeneralEditor.SubEditorCancelEventHandler(this.HandleSubEditorValidating);
					this.editorControl.KeyPress += new KeyPressEventHandler(this.HandleEditorKeyPress);
				}
			}
			// Editors implementing the editor-support interface get the same four handlers, unless
			// the cell type is a BaseCellType with a general editor control.
			if (this.editorControl is IEditorSupport)
			{
				if (!(this.activeEditor is BaseCellType) || !(this.editorControl is GeneralEditor))
				{
					((IEditorSupport)this.editorControl).AfterFocus += new EventHandler(this.HandleEditorEvent);
					((IEditorSupport)this.editorControl).UserError += new FarPoint.Win.SuperEdit.UserErrorEventHandler(this.OnUserError);
					((IEditorSupport)this.editorControl).SubEditorClosed += new EventHandler(this.HandleSubEditorEnter);
					((IEditorSupport)this.editorControl).SubEditorOpening += new GeneralEditor.SubEditorCancelEventHandler(this.HandleSubEditorValidating);
				}
			}
			// Host controls close the editor on selection change, commit on format change and
			// treat validation changes as value changes.
			global::IEditorHost host = this.editorControl as global::IEditorHost;
            if (host != null)
            {
                host.SelectionChanged += new EventHandler(this.CloseEditor);
                host.FormatChanged += new EventHandler(this.CommitEdit);
                host.ValidationChanged += new EventHandler(this.OnEditorValueChanged);
            }
            else if (this.activeEditor is RichTextCellType)
			{
				// Rich text editors also get their overflow bounds applied when hooked.
				this.ApplyOverflowBounds(this.editorControl);
				if (this.editorControl is RichTextEditor)
				{
					((RichTextEditor)this.editorControl).UserError += new FarPoint.Win.SuperEdit.UserErrorEventHandler(this.OnUserError);
					((RichTextEditor)this.editorControl).SubEditorClosed += new EventHandler(this.HandleRichTextEditorEnter);
					((RichTextEditor)this.editorControl).SubEditorOpening += new RichTextEditor.SubEditorCancelEventHandler(this.HandleRichTextEditorValidating);
					((RichTextEditor)this.editorControl).AfterFocus += new EventHandler(this.HandleEditorEvent);
				}
			}
			else if (this.editorControl is FpButton)
			{
				((FpButton)this.editorControl).ButtonClicked += new EventHandler(this.HandleEditorLeave);
				((FpButton)this.editorControl).AfterFocus += new EventHandler(this.HandleEditorEvent);
			}
			else if (this.editorControl is FpCheckBox)
			{
				((FpCheckBox)this.editorControl).CheckChanged += new EventHandler(this.HandleEditorLeave);
				// Check boxes also pass key presses to the view, besides committing through
				// HandleEditorLeave on a check change.
				this.editorControl.KeyPress += new KeyPressEventHandler(this.HandleEditorKeyPress);
				((FpCheckBox)this.editorControl).AfterFocus += new EventHandler(this.HandleEditorEvent);
			}
			else if (this.editorControl is FpHyperlink)
			{
				((FpHyperlink)this.editorControl).InvalidLink += new EventHandler(this.OnInvalidHyperlink);
				((FpHyperlink)this.editorControl).LinkClicked += new EventHandler(this.OnHyperlinkClicked);
				((FpHyperlink)this.editorControl).AfterFocus += new EventHandler(this.HandleEditorEvent);
			}
			else if (this.editorControl is FpColorPicker)
			{
				((FpColorPicker)this.editorControl).ValueChanged += new EventHandler(this.OnColorPickerValueChanged);
				((FpColorPicker)this.editorControl).AfterFocus += new EventHandler(this.HandleEditorEvent);
			}
			else if (this.editorControl is FpMultiOption)
			{
				((FpMultiOption)this.editorControl).ValueChanged += new EventHandler(this.HandleEditorLeave);
				((FpMultiOption)this.editorControl).AfterFocus += new EventHandler(this.HandleEditorEvent);
			}
			else if (this.editorControl is FpCombo)
			{
				((SuperEditBase)this.editorControl).DropDown += new DropDownEventHandler(this.HandleDropDownClosed);
				((FpCombo)this.editorControl).CloseUp += new EventHandler(this.HandleEditorCloseUp);
				((FpCombo)this.editorControl).SelectedIndexChanged += new EventHandler(this.HandleEditorMouseUp);
				((FpCombo)this.editorControl).ItemSubmited += new EventHandler(this.HandleComboDropDownItemSelected);
				((FpCombo)this.editorControl).AfterFocus += new EventHandler(this.HandleEditorEvent);
			}
			else if (this.editorControl is FpList)
			{
				((FpList)this.editorControl).SelectedIndexChanged += new EventHandler(this.HandleListEditorLeave);
				((FpList)this.editorControl).AfterFocus += new EventHandler(this.HandleEditorEvent);
			}
			else if (this.editorControl is global::BarCodeSettings.BarCodeValueEditor)
			{
				((Control)((global::BarCodeSettings.BarCodeValueEditor)this.editorControl).EditBox).LostFocus += new EventHandler(this.HandleEditorFocusLeave);
				((global::BarCodeSettings.BarCodeValueEditor)this.editorControl).UserError += new FarPoint.Win.SuperEdit.UserErrorEventHandler(this.OnUserError);
			}
			else if (this.activeEditor is MultiColumnComboBoxCellType
				&& this.editorControl is GeneralEditor)
			{
				((GeneralEditor)this.editorControl).SubEditorClosed -= new EventHandler(this.HandleSubEditorEnter);
				((GeneralEditor)this.editorControl).SubEditorOpening -= new GeneralEditor.SubEditorCancelEventHandler(this.HandleSubEditorValidating);
				// The general sub-editor handlers are removed first and re-added last. When the
				// sub-editor is an auto-search grid, its opening, closing and search-match
				// handlers are attached in between.
				if ((((GeneralEditor)this.editorControl).SubEditor is global::AutoSearchSpread))
				{
					((MultiColumnEditor)this.editorControl).SubEditorOpening += new GeneralEditor.SubEditorCancelEventHandler(this.HandleSubEditorClosing);
                    ((MultiColumnEditor)this.editorControl).SubEditorClosed += new EventHandler(this.HandleEditorCloseUp);
					((global::AutoSearchSpread)((MultiColumnEditor)this.editorControl).SubEditor).SearchMatched += new EventHandler(this.HandleEditorMouseUp);
				}
				((GeneralEditor)this.editorControl).SubEditorClosed += new EventHandler(this.HandleSubEditorEnter);
				((GeneralEditor)this.editorControl).SubEditorOpening += new GeneralEditor.SubEditorCancelEventHandler(this.HandleSubEditorValidating);
			}
			else if (this.editorControl is ComboBox)
			{
                ((ComboBox)this.editorControl).DropDown += new EventHandler(this.HandleSubEditorLeave);
                ((ComboBox)this.editorControl).SelectedIndexChanged += new EventHandler(this.HandleEditorMouseUp);
            }
            else if (this.editorControl is FpSlider)
            {
                ((FpSlider)this.editorControl).ValueChanged += new EventHandler(this.HandleEditorChanged);
			    ((FpSlider)this.editorControl).Error += new EventHandler(this.OnInvalidCellData);
				((FpSlider)this.editorControl).AfterFocus += new EventHandler(this.HandleEditorEvent);
			}
			// Removing each drop-down handler before adding it means a single earlier subscription
			// is not doubled when the control is hooked again.
			if (this.editorControl is IDropDownEventSupport)
			{
				((IDropDownEventSupport)this.editorControl).DropDownOpened -= new DropDownEventHandler(this.HandleDropDownClosed);
				((IDropDownEventSupport)this.editorControl).DropDownClosed -= new EventHandler(this.HandleEditorCloseUp);
				((IDropDownEventSupport)this.editorControl).SelectedIndexChanged -= new EventHandler(this.HandleEditorMouseUp);
				((IDropDownEventSupport)this.editorControl).DropDownOpened += new DropDownEventHandler(this.HandleDropDownClosed);
				((IDropDownEventSupport)this.editorControl).DropDownClosed += new EventHandler(this.HandleEditorCloseUp);
				((IDropDownEventSupport)this.editorControl).SelectedIndexChanged += new EventHandler(this.HandleEditorMouseUp);
			}
			// Validation handlers are attached only when the control takes part in validation.
			if (this.editorControl.CausesValidation)
			{
				this.editorControl.Validating += new CancelEventHandler(this.HandleEditorValidating);
				this.editorControl.Validated += new EventHandler(this.HandleEditorClosed);
			}
		}

		/// <summary>
		/// Only matters while a formula editor exists and lacks focus: reference choosing ends
		/// there. Unless the selection block is retained or no sheet is active (index -1), layout
		/// is refreshed and the focus cell range repainted.
		/// </summary>
		private void OnEditorMouseUp(object sender, MouseEventArgs e)
		{
			if ((this.formulaEditor != null) && !((Control)this.formulaEditor).Focused)
			{
				this.formulaEditor.ExitChoosing();
				if (!this.RetainSelectionBlock && (this.ActiveSheetIndex != -1))
				{
					this.RefreshLayout(true, true);
					this.InvalidateFocusCellRange(this.spreadControl.FocusCellMode);
				}
			}
		}

		/// <summary>
		/// Like OnEditorMouseUp, but first copies the caret position into the formula editor. The
		/// sender is expected to be a SuperEditBase or TextBoxBase, the two control kinds this
		/// handler is attached to.
		/// </summary>
		private void OnEditorClick(object sender, EventArgs e)
		{
			if ((this.formulaEditor != null) && !((Control)this.formulaEditor).Focused)
			{
                this.formulaEditor.SelectionStart = sender is SuperEditBase ? ((SuperEditBase)sender).SelectionStart : ((TextBoxBase)sender).SelectionStart;
				this.formulaEditor.ExitChoosing();
				if (!this.RetainSelectionBlock && (this.ActiveSheetIndex != -1))
				{
					this.RefreshLayout(true, true);
					this.InvalidateFocusCellRange(this.spreadControl.FocusCellMode);
				}
			}
		}

		/// <summary>
		/// When the sheet is bound to a data source that allows adding rows and supports unbound
		/// rows, a value change commits the new-row edit. It also shows the editing row selector
		/// when enabled. When the editor control itself raised the change, overflow bounds are
		/// recomputed so the editor keeps growing as content changes.
		/// </summary>
		private void OnEditorValueChanged(object sender, EventArgs e)
		{
			SheetView sheet = this.GetSheetView();
			if (sheet.DataAllowAddNew)
			{
				IDataSourceSupport dataModel = sheet.DataModel as IDataSourceSupport;
				if ((dataModel != null) && (dataModel.DataSource != null) && (sheet.DataModel is IUnboundRowSupport))
				{
					EditorNotifyEventArgs e1 = new EditorNotifyEventArgs(this, this.editorControl, this.editRow, this.editColumn);
					this.CommitNewRowEdit(sender, e1);
				}
			}
			if ((sheet != null) && sheet.ShowEditingRowSelector)
			{
				this.SetEditingRowSelector(true);
			}
			if ((sender == this.editorControl) && (this.activeEditor is global::GcCellEditor))
			{
				this.ApplyOverflowBounds(this.editorControl);
			}
		}

		/// <summary>
		/// A colour picker change raises the edit-change notification for the edit cell and then
		/// refreshes the formula text box.
		/// </summary>
		private void OnColorPickerValueChanged(object sender, EventArgs e)
		{
			this.spreadControl.RaiseEditChange(this, this.editorControl, this.editRow, this.editColumn);
			this.UpdateFormulaTextBox(false);
		}
	}
}
