/*
 * Draws the outline (range group) strips beside the row header and above the column header,
 * hit-tests them, and scrolls or changes the shown levels when a group is used. Small position
 * helpers turn a group's nesting level into pixel offsets inside those strips, mirrored for
 * right-to-left layout. The paint methods combine those offsets with a viewport's visible row
 * segments or column bands to draw backgrounds, buttons, bracket lines, ticks and dots. All
 * geometry comes from GetRowHeaderPane(true) and the sheet from GetSheetView on every call. A
 * level-box hit goes through HandleRangeGroupHit, which either records an undoable action or calls
 * ShowRangeGroupLevels directly.
 */
namespace FarPoint.Win.Spread
{
	public partial class SpreadView
	{
        /// <summary>
        /// Gives the x coordinate of a group's vertical bracket line in the row outline strip.
        /// Left-to-right, it moves one indicator width per level past the first, then centres a
        /// 5-pixel mark in that slot. For example, with TrailerEnd 0, an indicator size of 16 and
        /// Level 2, it returns 0 + 1 + 16 + (16 - 5) / 2 = 22. Right-to-left applies the same
        /// offsets backwards from the strip's far edge, TrailerEnd + TrailerY - 1, and takes off
        /// one more pixel.
        /// </summary>
        private int GetRangeGroupLinePosition(RangeGroupInfo groupInfo)
        {
            GridLayout layout = this.GetRowHeaderPane(true);
            if (this.IsLeftToRight())
            {
                return layout.TrailerEnd + 1 + (groupInfo.Level - 1) * this.GetGroupIndicatorSize() + (this.GetGroupIndicatorSize() - 5) / 2;
            }
            return layout.TrailerEnd + layout.TrailerY - 1 - (groupInfo.Level - 1) * this.GetGroupIndicatorSize() - (this.GetGroupIndicatorSize() - 5) / 2 - 1;
        }

        /// <summary>
        /// Gives the x coordinate used for a row group's button. When the group's summary side
        /// coincides with its parent's, the parent's position is used instead: that means the same
        /// End when summaries follow, or the same Start when they precede. This repeats up the
        /// chain until the edges differ or a group without a parent is reached. For example, with
        /// summaryAfter, rows 5..9 inside a parent 2..9 take the parent's value. Otherwise it is
        /// the left edge of slot Level - 1.
        /// </summary>
        private int GetRangeGroupButtonPosition(RangeGroupInfo groupInfo, bool summaryAfter)
        {
            GridLayout layout = this.GetRowHeaderPane(true);
            if (groupInfo.Parent != null)
            {
                if ((summaryAfter && groupInfo.End == groupInfo.Parent.End) || (!summaryAfter && groupInfo.Start == groupInfo.Parent.Start))
                {
                    return this.GetRangeGroupButtonPosition(groupInfo.Parent, summaryAfter);
                }
            }
            if (this.IsLeftToRight())
            {
                // With TrailerEnd 0, an indicator size of 16 and Level 2, this is 17: the first
                // pixel of the second slot, with no centring offset as used for the line.
                return layout.TrailerEnd + 1 + (groupInfo.Level - 1) * this.GetGroupIndicatorSize();
            }
            // Subtracts one indicator size beyond the level offset, so the result is the left edge
            // of the mirrored slot and the button still extends rightwards from it.
            return layout.TrailerEnd + layout.TrailerY - 1 - (groupInfo.Level - 1) * this.GetGroupIndicatorSize() - this.GetGroupIndicatorSize();
        }

        /// <summary>
        /// Gives the x coordinate of a level's slot in the row outline strip; it is used for the
        /// level boxes and for the anchor set in HandleRangeGroupHit. Left-to-right, level 1 starts
        /// at TrailerEnd + 1. Right-to-left subtracts a full level count of slots. With TrailerEnd
        /// 0, TrailerY 48 and size 16, level 1 gives 48 - 1 - 16 = 31, so the slot spans 31..46 at
        /// the right end of the strip.
        /// </summary>
        internal int GetRangeGroupLevelPosition(int level)
        {
            GridLayout layout = this.GetRowHeaderPane(true);
            if (this.IsLeftToRight())
            {
                return layout.TrailerEnd + 1 + (level - 1) * this.GetGroupIndicatorSize();
            }
            return layout.TrailerEnd + layout.TrailerY - 1 - level * this.GetGroupIndicatorSize();
        }

        /// <summary>
        /// Decides whether a header is shown. ActiveRowCol bit 1 gates the column header and bit 2
        /// the row header; a cleared bit or a null sheet gives false. After that, the header must
        /// be Visible, have a non-zero row or column count, and have at least one visible header
        /// row or column.
        /// </summary>
        private bool HasVisibleHeader(bool columnHeader, SheetView sheet)
        {
            if ((sheet == null) || ((((int)(this.ActiveRowCol)) & (columnHeader ? 1 : 2)) == 0))
            {
                return false;
            }
            bool allRowsHidden = true;
            bool allColumnsHidden = true;
            bool visible;
            if (columnHeader)
            {
                // The loop condition also tests the flag, so scanning stops at the first visible
                // header row. With zero rows the flag stays true, but the count check below
                // already yields false in that case.
                for (int row = 0; (row < sheet.ColumnHeader.RowCount) & allRowsHidden; row++)
                {
                    if (sheet.ColumnHeader.Rows[row].Visible)
                    {
                        allRowsHidden = false;
                    }
                }
            }
            else
            {
                // Same early-stopping scan over the row header's columns; a single visible column
                // is enough.
                for (int column = 0; (column < sheet.RowHeader.ColumnCount) & allColumnsHidden; column++)
                {
                    if (sheet.RowHeader.Columns[column].Visible)
                    {
                        allColumnsHidden = false;
                    }
                }
            }
            visible = columnHeader ? sheet.ColumnHeader.Visible && (sheet.ColumnHeader.RowCount != 0) && !allRowsHidden : sheet.RowHeader.Visible && (sheet.RowHeader.ColumnCount != 0) && !allColumnsHidden;
            return visible;
        }

        /// <summary>
        /// Returns true when the layout reserves room for the level boxes. Rows test
        /// ColumnsScrolled and columns test RowsScrolled. These are the same values
        /// PaintRangeGroupLevelBoxes uses as the box area's height and width, so a false result
        /// means that area is zero or negative in size.
        /// </summary>
        private bool GetHeaderExtent(bool isRow)
        {
            GridLayout layout = this.GetRowHeaderPane(true);
            if (!isRow)
            {
                return layout.RowsScrolled > 0;
            }
            return layout.ColumnsScrolled > 0;
        }

        /// <summary>
        /// Finds the top row that places the given row at the lower part of a viewport. It walks
        /// back from that row, summing the scaled m_h value of each index, until the sum passes the
        /// viewport height or index 0 has been added. Example: each scaled value is 20, the
        /// viewport is 50 and the row is 10. The sums are 20, 40 and 60, the loop stops at index 7,
        /// and the method returns 8. It returns -1 when there is no sheet or IsRowVisibleAvailable
        /// is false.
        /// </summary>
        private int GetViewportTopRowFor(int viewportIndex, int row)
        {
            SheetView sheet = this.GetSheetView();
            if ((sheet == null) || !sheet.IsRowVisibleAvailable)
            {
                return -1;
            }
            int viewportHeight = this.GetViewportHeight(viewportIndex, true);
            int index = row;
            int height = 0;
            float scale = this.ScaleDimensionX;
            for (; (height <= viewportHeight) && (0 <= index); index--)
            {
                // The cast truncates after scaling, one index at a time, so fractional parts are
                // lost per index rather than on the total.
                height += (int)(sheet.CachedLinearRangeAxisManager.m_h(index) * scale);
            }
            // The loop leaves index one below the last index it added, or at -1 when it ran past
            // row 0. Stepping forward gives the last counted index, which is never below 0.
            index++;
            return index;
        }

        /// <summary>
        /// Column counterpart of GetViewportTopRowFor: it walks left from the column, summing
        /// scaled m_f values against the viewport width, and returns the column to use as the left
        /// edge. It returns -1 when there is no sheet or IsColumnVisibleAvailable is false.
        /// </summary>
        private int GetViewportLeftColumnFor(int viewportIndex, int column)
        {
            SheetView sheet = this.GetSheetView();
            if ((sheet == null) || !sheet.IsColumnVisibleAvailable)
            {
                return -1;
            }
            int width = 0;
            int viewportWidth = this.GetViewportWidth(viewportIndex, true);
            int index = column;
            float scale = this.ScaleDimensionX;
            for (; (width <= viewportWidth) && (0 <= index); index--)
            {
                width += (int)(sheet.CachedLinearRangeAxisManager.m_f(index) * scale);
            }
            index++;
            return index;
        }

        /// <summary>
        /// Fills one band of the row outline strip. The band starts at x TrailerEnd and y
        /// RowCountPerPage + ColumnsScrolled, is GetRowRangeGroupWidth wide and ExtraHeight tall.
        /// When an InterfaceRenderer is set, it paints the band instead of the plain fill.
        /// </summary>
        private void PaintRowRangeGroupBackground(System.Drawing.Graphics g)
        {
            SheetView sheet = this.GetSheetView();
            if (sheet == null)
            {
                return;
            }
            GridLayout layout = this.GetRowHeaderPane(true);
            System.Drawing.Rectangle area = new System.Drawing.Rectangle(layout.TrailerEnd, layout.RowCountPerPage + layout.ColumnsScrolled, this.GetRowRangeGroupWidth(), layout.ExtraHeight);
            if (this.InterfaceRenderer != null)
            {
                InterfaceRenderer.PaintRangeGroupArea(g, area.Left, area.Top, area.Width, area.Height);
                return;
            }
            // The brush is created per call and disposed by the using block, so the fill follows
            // the sheet's current RangeGroupBackgroundColor.
            using (System.Drawing.SolidBrush brush = new System.Drawing.SolidBrush(sheet.RangeGroupBackgroundColor))
            {
                g.FillRectangle(brush, area);
            }
        }

        /// <summary>
        /// Paints one viewport's part of an outline strip, rows or columns. First it fills any gap
        /// past the last visible row or column with the gray area, then the group background, and
        /// then, clipped to the strip slice, the buttons, ticks, bracket lines and dots for every
        /// level. Groups are visited level by level, and the children of collapsed groups are
        /// dropped from the walk.
        /// </summary>
        private void PaintRangeGroups(System.Drawing.Graphics g, int viewportIndex, bool isRow)
        {
            SheetView sheet = this.GetSheetView();
            if (sheet == null)
            {
                return;
            }
            bool hasArea = true;
            GridLayout layout = this.GetRowHeaderPane(true);
            // A negative viewport index selects the leading frozen part and nothing is drawn
            // unless the sheet has frozen rows or columns. For rows, an index at or past the
            // layout's ColumnCount selects the trailing frozen part, which needs frozen trailing
            // rows. For columns, the index is tested against the layout's RowCount and needs
            // frozen trailing columns.
            if (viewportIndex < 0)
            {
                hasArea = isRow ? sheet.FrozenRowCount > 0 : sheet.FrozenColumnCount > 0;
            }
            else if (isRow)
            {
                if (viewportIndex >= layout.ColumnCount)
                {
                    hasArea = sheet.FrozenTrailingRowCount > 0;
                }
            }
            else if (viewportIndex >= layout.RowCount)
            {
                hasArea = sheet.FrozenTrailingColumnCount > 0;
            }
            if (!hasArea)
            {
                return;
            }
            if (isRow)
            {
                SegmentList rowSegments = this.GetRowPane(viewportIndex, true);
                // Cell segments are fetched only for a real viewport; for the leading frozen index
                // they stay null. The expanded-row swap below also requires an index of 0 or more,
                // so the null list is not indexed there.
                SegmentList cellSegments = (0 <= viewportIndex) ? this.GetRowCell(viewportIndex) : null;
                SheetSegment lastSegment = null;
                int extra = 0;
                if (rowSegments.Count > 0)
                {
                    lastSegment = rowSegments[rowSegments.Count - 1];
                    extra = lastSegment.Extra;
                    // For an expanded last row, the matching entry of the cell segment list gives
                    // the extent used for the content end instead of the row pane entry.
                    if ((lastSegment.Index > -1) && (0 <= viewportIndex) && sheet.IsRowExpanded(lastSegment.Index))
                    {
                        lastSegment = cellSegments[rowSegments.Count - 1];
                    }
                }
                // areaEnd is where the viewport slice ends and contentEnd is where the last row
                // segment ends; Extra is added when the preview row is visible. Any space between
                // them is painted gray across the full strip width, TrailerY.
                int areaEnd = layout.GetColumnStart(viewportIndex) + layout.GetColumnSize(viewportIndex);
                int contentEnd;
                if (sheet.PreviewRowInfo.Visible)
                {
                    contentEnd = (lastSegment == null) ? layout.GetColumnStart(viewportIndex) : ((lastSegment.Origin + lastSegment.Size) + extra);
                }
                else
                {
                    contentEnd = (lastSegment == null) ? layout.GetColumnStart(viewportIndex) : (lastSegment.Origin + lastSegment.Size);
                }
                if (contentEnd < areaEnd)
                {
                    int grayX = layout.TrailerEnd;
                    int grayWidth = layout.TrailerY;
                    this.PaintGrayArea(g, grayX, contentEnd, grayWidth, areaEnd - contentEnd);
                }
                int bottom = -1;
                // A second lookup takes the segment with the greatest origin to find where the
                // group background stops. Its Extra is reread here because the value read above
                // came from a different segment.
                SheetSegment bottomSegment = rowSegments.GetLastByOrigin(true);
                extra = (bottomSegment != null) ? bottomSegment.Extra : 0;
                if (bottomSegment != null)
                {
                    // When that row is expanded, the cell segment with the same index replaces it
                    // so its origin and size are used. The search stops at the first match.
                    if ((((bottomSegment.Index > -1) && (sheet != null)) && (sheet.IsRowExpanded(bottomSegment.Index))) && (cellSegments != null))
                    {
                        for (int i = 0; i < cellSegments.Count; i++)
                        {
                            if ((cellSegments[i] != null) && (cellSegments[i].Index == bottomSegment.Index))
                            {
                                bottomSegment = cellSegments[i];
                                break;
                            }
                        }
                    }
                    if (sheet.PreviewRowInfo.Visible)
                    {
                        // With the column footer visible, the background runs to ScrollX +
                        // ScrollViewportY instead of stopping at the last row.
                        bottom = sheet.ColumnFooterVisible ? ((layout.ScrollX + layout.ScrollViewportY)) : ((bottomSegment.Origin + bottomSegment.Size) + extra);
                    }
                    else
                    {
                        bottom = sheet.ColumnFooterVisible ? ((layout.ScrollX + layout.ScrollViewportY)) : ((bottomSegment.Origin + bottomSegment.Size));
                    }
                    // The group background runs from the viewport slice's start down to bottom.
                    System.Drawing.Rectangle groupArea = new System.Drawing.Rectangle(layout.TrailerEnd, layout.GetColumnStart(viewportIndex), this.GetRowRangeGroupWidth(), bottom - layout.GetColumnStart(viewportIndex));
                    if (this.InterfaceRenderer != null)
                    {
                        InterfaceRenderer.PaintRangeGroupArea(g, groupArea.Left, groupArea.Top, groupArea.Width, groupArea.Height);
                    }
                    else
                    {
                        using (System.Drawing.SolidBrush brush = new System.Drawing.SolidBrush(sheet.RangeGroupBackgroundColor))
                        {
                            g.FillRectangle(brush, groupArea);
                        }
                    }
                }
            }
            else
            {
                // Column branch. Left-to-right, the gap between the end of the last band and the
                // slice's end is painted gray. Right-to-left, the gap is from the slice's start to
                // the last band's start, because columns run the other way.
                AxisBandList columnBands = this.GetColumnPane(viewportIndex, true);
                AxisBand lastBand = null;
                if (columnBands.Count > 0)
                {
                    lastBand = columnBands[columnBands.Count - 1];
                }
                int areaStart = layout.GetRowStart(viewportIndex);
                int areaSize = layout.GetRowSize(viewportIndex);
                int areaTop = layout.TrailerHeight;
                int areaHeight = layout.TrailerWidth;
                if (this.IsLeftToRight())
                {
                    int contentEnd = (lastBand == null) ? layout.GetRowStart(viewportIndex) : (lastBand.Start + lastBand.Size);
                    if (contentEnd < (areaStart + areaSize))
                    {
                        this.PaintGrayArea(g, contentEnd, areaTop, (areaStart + areaSize) - contentEnd, areaHeight);
                    }
                }
                else
                {
                    int contentStart = (lastBand == null) ? layout.GetRowStart(viewportIndex) : lastBand.Start;
                    if (contentStart > areaStart)
                    {
                        this.PaintGrayArea(g, areaStart, areaTop, contentStart - areaStart, areaHeight);
                    }
                }
                int edge = -1;
                // Left-to-right, the background stops at the right edge of the largest band.
                // Right-to-left, it starts at the smallest band's start and runs to the slice's
                // end.
                AxisBand edgeBand = this.IsLeftToRight() ? columnBands.GetLargestBand(true) : columnBands.GetSmallestBand(true);
                if (edgeBand != null)
                {
                    if (this.IsLeftToRight())
                    {
                        edge = edgeBand.Start + edgeBand.Size;
                    }
                    else
                    {
                        edge = edgeBand.Start;
                    }
                    System.Drawing.Rectangle groupArea;
                    if (this.IsLeftToRight())
                    {
                        groupArea = new System.Drawing.Rectangle(layout.GetRowStart(viewportIndex), layout.TrailerHeight, edge - layout.GetRowStart(viewportIndex), this.GetColumnRangeGroupHeight());
                    }
                    else
                    {
                        groupArea = new System.Drawing.Rectangle(edge, layout.TrailerHeight, (layout.GetRowStart(viewportIndex) + layout.GetRowSize(viewportIndex)) - edge, this.GetColumnRangeGroupHeight());
                    }
                    if (this.InterfaceRenderer != null)
                    {
                        InterfaceRenderer.PaintRangeGroupArea(g, groupArea.Left, groupArea.Top, groupArea.Width, groupArea.Height);
                    }
                    else
                    {
                        using (System.Drawing.SolidBrush brush = new System.Drawing.SolidBrush(sheet.RangeGroupBackgroundColor))
                        {
                            g.FillRectangle(brush, groupArea);
                        }
                    }
                }
            }
            // Clips drawing to this viewport's slice of the strip so that buttons and lines near a
            // viewport boundary do not paint into the neighbouring slice. The state saved here is
            // restored at the end of the method, which removes this clip.
            System.Drawing.Rectangle clipArea;
            if (isRow)
            {
                clipArea = new System.Drawing.Rectangle(layout.TrailerEnd, layout.GetColumnStart(viewportIndex), this.GetRowRangeGroupWidth(), layout.GetColumnSize(viewportIndex));
            }
            else
            {
                clipArea = new System.Drawing.Rectangle(layout.GetRowStart(viewportIndex), layout.TrailerHeight, layout.GetRowSize(viewportIndex), this.GetColumnRangeGroupHeight());
            }
            System.Drawing.Drawing2D.GraphicsState state = g.Save();
            g.SetClip(clipArea);
            // With no group levels only the backgrounds drawn above remain.
            int levels = ((IRangeGroupSupport)sheet).GetRangeGroupLevels(isRow);
            if (0 < levels)
            {
                // In this bitmap a set bit marks a hidden index. That is how it is read when
                // searching for the first visible member and when filtering the dots.
                GrapeCity.Spreadsheet.IndexBitmap hiddenBits = isRow ? ((GrapeCity.Spreadsheet.LayoutManager)sheet.Worksheet.SpreadLayout).GetRowAxisVisibility() : ((GrapeCity.Spreadsheet.LayoutManager)sheet.Worksheet.SpreadLayout).GetColumnAxisVisibility();
                System.Drawing.Color backColor = sheet.RangeGroupBackgroundColor;
                // GetDirectInfo with -1, -1 is called on the row or column header style model. A
                // non-empty BackColor replaces the strip colour for the button fill.
                StyleInfo headerStyle = null;
                if (isRow)
                {
                    headerStyle = sheet.RowHeaderStyleModel.GetDirectInfo(-1, -1, headerStyle);
                }
                else
                {
                    headerStyle = sheet.ColumnHeaderStyleModel.GetDirectInfo(-1, -1, headerStyle);
                }
                // The button glyph pen stays black unless the header style has a back colour and
                // the button style is Enhanced, in which case the header's ForeColor is used.
                System.Drawing.Color foreColor = System.Drawing.Color.Black;
                if ((headerStyle != null) && (System.Drawing.Color.Empty != headerStyle.BackColor))
                {
                    backColor = headerStyle.BackColor;
                    if (sheet.RangeGroupButtonStyle == RangeGroupButtonStyle.Enhanced)
                    {
                        foreColor = headerStyle.ForeColor;
                    }
                }
                using (System.Drawing.SolidBrush backBrush = new System.Drawing.SolidBrush(backColor))
                {
                    using (System.Drawing.Pen linePen = new System.Drawing.Pen(System.Drawing.Color.Black, 2.0f))
                    {
                        using (System.Drawing.Pen buttonPen = new System.Drawing.Pen(foreColor, 2.0f))
                        {
                            using (System.Drawing.Pen borderPen = new System.Drawing.Pen(System.Drawing.Color.Gray))
                            {
                                // The walk starts from the level-1 groups. groups always holds the
                                // groups of the current level, and it is replaced at the end of
                                // each pass.
                                RangeGroupInfo[] topGroups = ((IRangeGroupSupport)sheet).GetRangeGroupInfo(1, isRow);
                                System.Collections.ArrayList groups = new System.Collections.ArrayList();
                                groups.AddRange(topGroups);
                                // summaryAfter is true when the model does not implement
                                // IRangeGroupSummary; otherwise the model's IsSummaryDefault
                                // decides. It decides whether the summary index, and so the
                                // button, lies after End or before Start.
                                bool summaryAfter = !(sheet.RangeGroupModel is IRangeGroupSummary) || ((IRangeGroupSummary)sheet.RangeGroupModel).IsSummaryDefault(isRow);
                                for (int level = 1; level <= levels; level++)
                                {
                                    for (int i = 0; i < groups.Count; i++)
                                    {
                                        RangeGroupInfo group = (RangeGroupInfo)groups[i];
                                        if (group != null)
                                        {
                                            int buttonX = -1;
                                            int buttonY = -1;
                                            // For a group covering 3..7, the button index is 8
                                            // when summaryAfter and 2 otherwise. The
                                            // TryGet...Center call reports whether that index is
                                            // visible in this viewport and returns its centre
                                            // coordinate.
                                            int buttonIndex = summaryAfter ? (group.End + 1) : (group.Start - 1);
                                            bool buttonVisible = isRow ? this.TryGetRowGroupCenter(buttonIndex, viewportIndex, out buttonY) : this.TryGetColumnGroupCenter(buttonIndex, viewportIndex, out buttonX);
                                            if (buttonVisible)
                                            {
                                                // A group whose summary edge matches its parent's
                                                // has the same button index as the parent, so only
                                                // the parent's button is drawn there.
                                                bool alignedWithParent = (summaryAfter && (group.End == group.Parent.End)) || (!summaryAfter && (group.Start == group.Parent.Start));
                                                if (!alignedWithParent)
                                                {
                                                    RangeGroupButton button = new RangeGroupButton(0, 0, group.State, sheet.RangeGroupButtonStyle);
                                                    // The button's size and placement are set after
                                                    // construction. For rows, the x comes from
                                                    // GetRangeGroupButtonPosition and the y from the row
                                                    // centre. For columns, the x comes from the column
                                                    // centre and the y from GetGroupLevelEdgeOffset.
                                                    button.p_a = (int)(9f * this.OwnerScaleDimension);
                                                    ((RangeGroupButtonBase)button).p_a = this.GetGroupIndicatorSize() - 1;
                                                    ((RangeGroupButtonBase)button).p_b = isRow ? this.GetRangeGroupButtonPosition(group, summaryAfter) : buttonX;
                                                    button.p_c = isRow ? buttonY : this.GetGroupLevelEdgeOffset(group, summaryAfter);
                                                    bool collapsed = group.State == GroupState.Collapsed;
                                                    if (collapsed)
                                                    {
                                                        button.p_b = GroupState.Collapsed;
                                                    }
                                                    System.Drawing.Rectangle buttonClip;
                                                    // The clip is captured before intersecting so that
                                                    // SetClip can put it back after this button. Without
                                                    // that, every later button, line and dot would be
                                                    // clipped to this one button's rectangle.
                                                    System.Drawing.RectangleF previousClip = g.ClipBounds;
                                                    bool clipped = this.TryGetRangeGroupRectangle(summaryAfter ? (group.End + 1) : (group.Start - 1), isRow, viewportIndex, out buttonClip);
                                                    if (clipped)
                                                    {
                                                        g.IntersectClip(buttonClip);
                                                    }
                                                    // Without an InterfaceRenderer the button draws
                                                    // itself with the gray border pen, the back brush
                                                    // and the glyph pen; otherwise the renderer receives
                                                    // the position, size, state, orientation and
                                                    // direction.
                                                    if (this.InterfaceRenderer == null)
                                                    {
                                                        button.m_a(g, borderPen, backBrush);
                                                        button.m_c(g, buttonPen);
                                                    }
                                                    else
                                                    {
                                                        this.InterfaceRenderer.PaintRangeGroupButton(g, ((RangeGroupButtonBase)button).p_b, button.p_c, ((RangeGroupButtonBase)button).p_a, ((RangeGroupButtonBase)button).p_a, button.p_b, isRow, this.IsRightToLeft());
                                                    }
                                                    if (clipped)
                                                    {
                                                        g.SetClip(previousClip);
                                                    }
                                                }
                                            }
                                            // Only an expanded group gets its bracket: a 5-pixel
                                            // tick at the first visible member, a line along the
                                            // group towards the summary edge, and dots at the
                                            // member positions.
                                            bool expanded = group.State == GroupState.Expanded;
                                            if (expanded)
                                            {
                                                bool sharesParentEdge = (summaryAfter && (group.End == group.Parent.End)) || (!summaryAfter && (group.Start == group.Parent.Start));
                                                // No tick or line is drawn when the group shares its
                                                // summary edge with its parent, or touches the
                                                // sheet's end on the summary side. On that side, End
                                                // is the last row or column when summaryAfter, or
                                                // Start is 0 otherwise. Dots are still drawn for
                                                // such groups.
                                                bool atSheetEdge = summaryAfter ? (group.End == (isRow ? (sheet.RowCount - 1) : (sheet.ColumnCount - 1))) : (group.Start == 0);
                                                bool drawConnector = !sharesParentEdge && !atSheetEdge;
                                                if (drawConnector)
                                                {
                                                    // Scans from the end of the group away from the
                                                    // summary: Start to End when summaryAfter, End to
                                                    // Start otherwise. Example: group 3..7,
                                                    // summaryAfter, rows 3 and 4 hidden gives
                                                    // firstVisible 5. If every member is hidden, or
                                                    // Start is greater than End, it stays -1.
                                                    int firstVisible = -1;
                                                    int start = summaryAfter ? group.Start : group.End;
                                                    int stop = summaryAfter ? (group.End + 1) : (group.Start - 1);
                                                    int step = summaryAfter ? 1 : -1;
                                                    if (group.Start <= group.End)
                                                    {
                                                        for (int index = start; index != stop; index += step)
                                                        {
                                                            if (!hiddenBits.Get(index))
                                                            {
                                                                firstVisible = index;
                                                                break;
                                                            }
                                                        }
                                                    }
                                                    int edgeX = -1;
                                                    int edgeY = -1;
                                                    // The Find...Edge call resolves that member's edge
                                                    // coordinate in this viewport. When no edge is
                                                    // found, the tick is skipped, and the -1 left in
                                                    // edgeX or edgeY also stops the main line below.
                                                    bool hasEdge = isRow ? this.FindRowGroupEdge(group, firstVisible, viewportIndex, out edgeY, summaryAfter) : this.FindColumnGroupEdge(group, firstVisible, viewportIndex, out edgeX, summaryAfter);
                                                    if (hasEdge)
                                                    {
                                                        // The tick sits one pixel past the edge on the
                                                        // summary side. For rows it is horizontal, from the
                                                        // bracket line's x outwards by 5 pixels: rightwards
                                                        // left-to-right, leftwards right-to-left. For
                                                        // columns it is vertical, 5 pixels down from the
                                                        // level offset, with its x mirrored right-to-left.
                                                        int direction = summaryAfter ? 1 : -1;
                                                        int x1;
                                                        int y1 = isRow ? (edgeY + direction) : (this.GetRangeGroupLevelOffset(group));
                                                        int x2;
                                                        int y2 = isRow ? (edgeY + direction) : (this.GetRangeGroupLevelOffset(group) + 5);
                                                        if (this.IsLeftToRight())
                                                        {
                                                            x1 = isRow ? this.GetRangeGroupLinePosition(group) : (edgeX + direction);
                                                            x2 = isRow ? (this.GetRangeGroupLinePosition(group) + 5) : (edgeX + direction);
                                                        }
                                                        else
                                                        {
                                                            x1 = isRow ? this.GetRangeGroupLinePosition(group) : (edgeX - direction);
                                                            x2 = isRow ? (this.GetRangeGroupLinePosition(group) - 5) : (edgeX - direction);
                                                        }
                                                        System.Drawing.Rectangle lineClip;
                                                        System.Drawing.RectangleF previousLineClip = g.ClipBounds;
                                                        // The tick is clipped to the first visible member's
                                                        // own range rectangle when one is found, and the
                                                        // previous clip is restored afterwards.
                                                        bool lineClipped = this.TryGetRangeGroupRectangle(firstVisible, isRow, viewportIndex, out lineClip);
                                                        if (lineClipped)
                                                        {
                                                            g.IntersectClip(lineClip);
                                                        }
                                                        if (this.InterfaceRenderer == null)
                                                        {
                                                            g.DrawLine(linePen, new System.Drawing.Point(x1, y1), new System.Drawing.Point(x2, y2));
                                                        }
                                                        else
                                                        {
                                                            this.InterfaceRenderer.PaintRangeGroupLine(g, new System.Drawing.Point(x1, y1), new System.Drawing.Point(x2, y2));
                                                        }
                                                        if (lineClipped)
                                                        {
                                                            g.SetClip(previousLineClip);
                                                        }
                                                    }
                                                    int endX = -1;
                                                    int endY = -1;
                                                    bool hasEndX = false;
                                                    bool hasEndY = false;
                                                    if (isRow)
                                                    {
                                                        // The Get...EdgePosition call gives the far end of
                                                        // the bracket line and sets the flag that says
                                                        // whether that end was found.
                                                        endY = this.GetRowGroupEdgePosition(group, viewportIndex, out hasEndY, summaryAfter);
                                                    }
                                                    else
                                                    {
                                                        endX = this.GetColumnGroupEdgePosition(group, viewportIndex, out hasEndX, summaryAfter);
                                                    }
                                                    // The main line needs a visible member, a resolved
                                                    // start edge and a found end. A row line runs
                                                    // vertically at GetRangeGroupLinePosition; a column
                                                    // line runs horizontally at
                                                    // GetRangeGroupLevelOffset.
                                                    bool drawLine = (firstVisible != -1) && (isRow ? (!(edgeY == -1) && hasEndY) : (!(edgeX == -1) && hasEndX));
                                                    if (drawLine)
                                                    {
                                                        if (isRow)
                                                        {
                                                            int lineX = this.GetRangeGroupLinePosition(group);
                                                            if (this.InterfaceRenderer == null)
                                                            {
                                                                g.DrawLine(linePen, new System.Drawing.Point(lineX, edgeY), new System.Drawing.Point(lineX, endY));
                                                            }
                                                            else
                                                            {
                                                                this.InterfaceRenderer.PaintRangeGroupLine(g, new System.Drawing.Point(lineX, edgeY), new System.Drawing.Point(lineX, endY));
                                                            }
                                                        }
                                                        else
                                                        {
                                                            int lineY = this.GetRangeGroupLevelOffset(group);
                                                            if (this.InterfaceRenderer == null)
                                                            {
                                                                g.DrawLine(linePen, new System.Drawing.Point(edgeX, lineY), new System.Drawing.Point(endX, lineY));
                                                            }
                                                            else
                                                            {
                                                                this.InterfaceRenderer.PaintRangeGroupLine(g, new System.Drawing.Point(edgeX, lineY), new System.Drawing.Point(endX, lineY));
                                                            }
                                                        }
                                                    }
                                                }
                                                // Dots are placed one slot deeper than the group's
                                                // own line because they use Level rather than Level
                                                // - 1, and they use the same 5-pixel centring.
                                                // Left-to-right, with TrailerEnd 0, size 16 and
                                                // Level 1, the x is 0 + 1 + 16 + 5 = 22.
                                                int[] positions = group.GetPositionsFrom(true, summaryAfter);
                                                for (int p = 0; p < positions.Length; p++)
                                                {
                                                    System.Drawing.Point point;
                                                    point = new System.Drawing.Point();
                                                    bool pointVisible = false;
                                                    if (isRow)
                                                    {
                                                        // A row dot needs the row's segment in this
                                                        // viewport. Without it the dot is not drawn; with
                                                        // it, the dot's y is the segment's vertical centre.
                                                        SegmentList segments = this.GetRowPane(viewportIndex, true);
                                                        SheetSegment segment = segments.FindSegment(positions[p]);
                                                        if (segment != null)
                                                        {
                                                            if (this.IsLeftToRight())
                                                            {
                                                                point = new System.Drawing.Point(layout.TrailerEnd + 1 + (group.Level * this.GetGroupIndicatorSize()) + ((this.GetGroupIndicatorSize() - 5) / 2), segment.Origin + (segment.Size / 2));
                                                            }
                                                            else
                                                            {
                                                                point = new System.Drawing.Point((layout.TrailerEnd + layout.TrailerY) - 1 - (group.Level * this.GetGroupIndicatorSize()) - ((this.GetGroupIndicatorSize() - 5) / 2), segment.Origin + (segment.Size / 2));
                                                            }
                                                            pointVisible = true;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        AxisBandList bands = this.GetColumnPane(viewportIndex, true);
                                                        // A column dot needs the column's band in this
                                                        // viewport. Its x is the band's horizontal centre
                                                        // and its y is one slot deeper than the group's
                                                        // level.
                                                        AxisBand band = bands.FindByIndex(positions[p]);
                                                        if (band != null)
                                                        {
                                                            point = new System.Drawing.Point(band.Start + (band.Size / 2), layout.TrailerHeight + 1 + (group.Level * this.GetGroupIndicatorSize()) + ((this.GetGroupIndicatorSize() - 5) / 2));
                                                            pointVisible = true;
                                                        }
                                                    }
                                                    // A position whose visibility bit is set is skipped
                                                    // even when a segment or band was found for it.
                                                    pointVisible &= !hiddenBits.Get(positions[p]);
                                                    if (pointVisible)
                                                    {
                                                        System.Drawing.Rectangle pointClip;
                                                        System.Drawing.RectangleF previousPointClip = g.ClipBounds;
                                                        bool pointClipped = this.TryGetRangeGroupRectangle(positions[p], isRow, viewportIndex, out pointClip);
                                                        if (pointClipped)
                                                        {
                                                            g.IntersectClip(pointClip);
                                                        }
                                                        using (System.Drawing.Brush pointBrush = new System.Drawing.SolidBrush(System.Drawing.Color.Black))
                                                        {
                                                            if (this.InterfaceRenderer == null)
                                                            {
                                                                // The dot is a square whose side is 2 scaled by
                                                                // OwnerScaleDimension and truncated, so a scale of
                                                                // 1.5 gives 3 pixels. Its top-left corner is at
                                                                // point.
                                                                int pointSize = (int)(2f * this.OwnerScaleDimension);
                                                                g.FillRectangle(pointBrush, new System.Drawing.Rectangle(point, new System.Drawing.Size(pointSize, pointSize)));
                                                            }
                                                            else
                                                            {
                                                                this.InterfaceRenderer.PaintRangeGroupPoint(g, point);
                                                            }
                                                        }
                                                        if (pointClipped)
                                                        {
                                                            g.SetClip(previousPointClip);
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    // The next level's list holds the children of every group that
                                    // is not collapsed, so descendants of a collapsed group are
                                    // never visited. Null entries are skipped here as well as in
                                    // the drawing pass.
                                    System.Collections.ArrayList nextGroups = new System.Collections.ArrayList();
                                    for (int i = 0; i < groups.Count; i++)
                                    {
                                        RangeGroupInfo child = (RangeGroupInfo)groups[i];
                                        if (child != null)
                                        {
                                            if (child.State != GroupState.Collapsed)
                                            {
                                                nextGroups.AddRange(child.ChildGroups);
                                            }
                                        }
                                    }
                                    groups = nextGroups;
                                }
                            }
                        }
                    }
                }
            }
            // Restores the state saved before clipping, which removes the strip clip and any clip
            // still in effect.
            g.Restore(state);
        }

        /// <summary>
        /// Fills the corner where the two strips meet. It starts at x TrailerEnd and y
        /// TrailerHeight, is TrailerY wide (the row strip's width) and TrailerWidth tall (the
        /// column strip's height). An InterfaceRenderer paints it instead when set.
        /// </summary>
        private void PaintCornerRangeGroupBackground(System.Drawing.Graphics g)
        {
            GridLayout layout = this.GetRowHeaderPane(true);
            SheetView sheet = this.GetSheetView();
            if (sheet == null)
            {
                return;
            }
            System.Drawing.Color backColor = (sheet == null) ? System.Windows.Forms.Control.DefaultBackColor : sheet.RangeGroupBackgroundColor;
            System.Drawing.Rectangle area = new System.Drawing.Rectangle(layout.TrailerEnd, layout.TrailerHeight, layout.TrailerY, layout.TrailerWidth);
            if (this.InterfaceRenderer != null)
            {
                InterfaceRenderer.PaintRangeGroupArea(g, area.Left, area.Top, area.Width, area.Height);
                return;
            }
            using (System.Drawing.SolidBrush brush = new System.Drawing.SolidBrush(backColor))
            {
                g.FillRectangle(brush, area);
            }
        }

        /// <summary>
        /// Draws the level number boxes in the corner band for one axis. The band is filled only
        /// when GetHeaderExtent reports room for it. The boxes are drawn only when the indicator
        /// size is strictly smaller than that room and the sheet has at least one level.
        /// </summary>
        private void PaintRangeGroupLevelBoxes(System.Drawing.Graphics g, bool isRow)
        {
            SheetView sheet = this.GetSheetView();
            if (sheet == null)
            {
                return;
            }
            GridLayout layout = this.GetRowHeaderPane(true);
            bool hasArea = this.GetHeaderExtent(isRow);
            if (hasArea)
            {
                System.Drawing.Rectangle area;
                if (isRow)
                {
                    // The row boxes sit in a band below the column outline strip, as wide as the
                    // row strip and ColumnsScrolled tall. The column boxes' band is RowsScrolled
                    // wide and starts after the row strip left-to-right, or at OriginX
                    // right-to-left.
                    area = new System.Drawing.Rectangle(layout.TrailerEnd, layout.TrailerHeight + this.GetColumnRangeGroupHeight(), this.GetRowRangeGroupWidth(), layout.ColumnsScrolled);
                }
                else if (this.IsLeftToRight())
                {
                    area = new System.Drawing.Rectangle(layout.TrailerEnd + this.GetRowRangeGroupWidth(), layout.TrailerHeight, layout.RowsScrolled, this.GetColumnRangeGroupHeight());
                }
                else
                {
                    area = new System.Drawing.Rectangle(layout.OriginX, layout.TrailerHeight, layout.RowsScrolled, this.GetColumnRangeGroupHeight());
                }
                if (this.InterfaceRenderer != null)
                {
                    InterfaceRenderer.PaintRangeGroupArea(g, area.Left, area.Top, area.Width, area.Height);
                }
                else
                {
                    using (System.Drawing.SolidBrush areaBrush = new System.Drawing.SolidBrush(sheet.RangeGroupBackgroundColor))
                    {
                        g.FillRectangle(areaBrush, area);
                    }
                }
                bool fits = isRow ? (this.GetGroupIndicatorSize() < layout.ColumnsScrolled) : (this.GetGroupIndicatorSize() < layout.RowsScrolled);
                if (fits)
                {
                    int levels = sheet.GetRangeGroupLevels(isRow);
                    if (0 < levels)
                    {
                        // One box object is reused for every level. Row boxes keep a fixed y and
                        // get a new x per level; column boxes keep a fixed x and get a new y.
                        RangeGroupLevelBox box = isRow ? new RangeGroupLevelBox(0, this.GetColumnRangeGroupTop(), 0, sheet.RangeGroupButtonStyle) : new RangeGroupLevelBox(this.GetRowRangeGroupLeft(), 0, 0, sheet.RangeGroupButtonStyle);
                        ((RangeGroupButtonBase)box).p_a = this.GetGroupIndicatorSize() - 1;
                        System.Drawing.Color backColor = sheet.RangeGroupBackgroundColor;
                        System.Drawing.Color foreColor = System.Windows.Forms.Control.DefaultForeColor;
                        // The sheet corner style's direct info supplies the box colours when its
                        // BackColor is set. The text colour changes only for the Enhanced button
                        // style and otherwise stays at the control default.
                        StyleInfo cornerStyle = sheet.SheetCornerStyleModel.GetDirectInfo(-1, -1, null);
                        if ((cornerStyle != null) && (System.Drawing.Color.Empty != cornerStyle.BackColor))
                        {
                            backColor = cornerStyle.BackColor;
                            if (sheet.RangeGroupButtonStyle == RangeGroupButtonStyle.Enhanced)
                            {
                                foreColor = cornerStyle.ForeColor;
                            }
                        }
                        using (System.Drawing.SolidBrush textBrush = new System.Drawing.SolidBrush(foreColor))
                        {
                            using (System.Drawing.SolidBrush backBrush = new System.Drawing.SolidBrush(backColor))
                            {
                                using (System.Drawing.Pen borderPen = new System.Drawing.Pen(System.Drawing.Color.Gray))
                                {
                                    // The font shrinks with a scale below 1 but never grows past
                                    // the control's default size. A 9-point default at scale 0.8
                                    // gives 7.2 points.
                                    float fontSize = (this.ScaleDimensionX >= 1f) ? System.Windows.Forms.Control.DefaultFont.Size : (System.Windows.Forms.Control.DefaultFont.Size * this.ScaleDimensionX);
                                    using (System.Drawing.Font font = new System.Drawing.Font(System.Windows.Forms.Control.DefaultFont.FontFamily, fontSize))
                                    {
                                        // Draws levels + 1 boxes, so two group levels produce
                                        // boxes 1, 2 and 3. This matches the upper bound
                                        // HandleRangeGroupHit accepts.
                                        for (int level = 1; level <= (levels + 1); level++)
                                        {
                                            if (isRow)
                                            {
                                                box.p_b = this.GetRangeGroupLevelPosition(level);
                                            }
                                            else
                                            {
                                                box.p_c = this.GetGroupLevelStart(level);
                                            }
                                            box.p_a = level;
                                            if (this.InterfaceRenderer == null)
                                            {
                                                box.m_a(g, borderPen, backBrush);
                                                box.m_b(g, textBrush, font);
                                            }
                                            else
                                            {
                                                this.InterfaceRenderer.PaintRangeGroupLevelBox(g, box.p_b, box.p_c, ((RangeGroupButtonBase)box).p_a, ((RangeGroupButtonBase)box).p_a, box.p_a, isRow, this.IsRightToLeft());
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Scrolls the active viewport so that a group that has just been expanded or collapsed
        /// stays in view. For an expanded group it tries to show both the group's Start and the
        /// index two past End, preferring Start when the block fits. For any other state, the
        /// viewport returns to Start only when the group is collapsed and the current first index
        /// lies inside it.
        /// </summary>
        private void ScrollToRangeGroup(RangeGroupInfo groupInfo, bool isRow, bool isLeadingEdge)
        {
            if (groupInfo.State == GroupState.Expanded)
            {
                // An expanded row group asked for its leading edge causes no scroll.
                if (isRow & isLeadingEdge)
                {
                    return;
                }
                SheetView sheet = this.GetSheetView();
                int totalSize = 0;
                // Sums the axis sizes from Start through End + 2 inclusive: the group, its summary
                // index and one more. A group covering 3..7 adds the seven sizes of indices 3..9.
                for (int i = groupInfo.Start; i <= (groupInfo.End + 2); i++)
                {
                    totalSize += isRow ? sheet.RowAxisModel.GetSize(i) : sheet.ColumnAxisModel.GetSize(i);
                }
                int viewportIndex = isRow ? this.GetActiveRowViewportIndex() : this.GetActiveColumnViewportIndex();
                if (isRow)
                {
                    SegmentList rowSegments = this.GetRowPane(viewportIndex, true);
                    SheetSegment segment = rowSegments.GetLastByOrigin(true);
                    int lastRow = -1;
                    if (segment != null)
                    {
                        lastRow = segment.Index;
                    }
                    segment = rowSegments.GetFirstByOrigin(true);
                    int firstRow = -1;
                    if (segment != null)
                    {
                        firstRow = segment.Index;
                    }
                    if ((-1 != firstRow) && (-1 != lastRow))
                    {
                        // The group counts as on screen when its Start or its summary index End +
                        // 1 lies between the first and last visible rows.
                        bool overlaps = ((firstRow <= groupInfo.Start) && (groupInfo.Start <= lastRow)) || ((firstRow <= (groupInfo.End + 1)) && !((groupInfo.End + 1) > lastRow));
                        if (overlaps)
                        {
                            // The target is clamped to the last row, so End 98 in a 100-row sheet
                            // gives 99 rather than 100.
                            int targetRow = System.Math.Min((groupInfo.End + 2), sheet.RowCount - 1);
                            if ((firstRow <= targetRow) && (targetRow <= lastRow))
                            {
                                if ((groupInfo.Start < firstRow) || (groupInfo.Start > lastRow))
                                {
                                    // When the target is visible but Start is not: if the summed
                                    // block is at least as tall as the viewport, the view is
                                    // scrolled so the target sits near the bottom; otherwise Start
                                    // becomes the top row.
                                    if (totalSize >= this.GetViewportHeight(viewportIndex, true))
                                    {
                                        this.SetViewportTopRow(viewportIndex, this.GetViewportTopRowFor(viewportIndex, targetRow), false);
                                        return;
                                    }
                                    this.SetViewportTopRow(viewportIndex, groupInfo.Start, false);
                                    return;
                                }
                            }
                            else
                            {
                                // When the target is not visible, the view is scrolled so the
                                // target lands near the bottom, whether or not Start stays
                                // visible.
                                this.SetViewportTopRow(viewportIndex, this.GetViewportTopRowFor(viewportIndex, targetRow), false);
                                return;
                            }
                        }
                    }
                }
                else
                {
                    AxisBandList columnBands = this.GetColumnPane(viewportIndex, true);
                    // The largest and smallest band lookups are swapped right-to-left, as in the
                    // column paint code, so that lastColumn and firstColumn come from opposite
                    // ends of the visible bands.
                    AxisBand band = this.IsLeftToRight() ? columnBands.GetLargestBand(true) : columnBands.GetSmallestBand(true);
                    int lastColumn = -1;
                    if (band != null)
                    {
                        lastColumn = band.Index;
                    }
                    band = this.IsLeftToRight() ? columnBands.GetSmallestBand(true) : columnBands.GetLargestBand(true);
                    int firstColumn = -1;
                    if (band != null)
                    {
                        firstColumn = band.Index;
                    }
                    if ((-1 != firstColumn) && (-1 != lastColumn))
                    {
                        bool overlaps = ((firstColumn <= groupInfo.Start) && (groupInfo.Start <= lastColumn)) || ((firstColumn <= (groupInfo.End + 1)) && !((groupInfo.End + 1) > lastColumn));
                        if (overlaps)
                        {
                            // For the leading edge it only makes sure Start is visible, by making
                            // it the left column when it is outside the range.
                            if (isLeadingEdge)
                            {
                                bool outside = (groupInfo.Start < firstColumn) || (groupInfo.Start > lastColumn);
                                if (outside)
                                {
                                    this.SetViewportLeftColumn(viewportIndex, groupInfo.Start, false);
                                    return;
                                }
                            }
                            else
                            {
                                // The trailing edge follows the row rules, with the target clamped
                                // to the last column and the width summed above compared with the
                                // viewport width.
                                int targetColumn = System.Math.Min((groupInfo.End + 2), sheet.ColumnCount - 1);
                                if ((firstColumn > targetColumn) || (targetColumn > lastColumn))
                                {
                                    this.SetViewportLeftColumn(viewportIndex, this.GetViewportLeftColumnFor(viewportIndex, targetColumn), false);
                                    return;
                                }
                                else if ((groupInfo.Start < firstColumn) || (groupInfo.Start > lastColumn))
                                {
                                    if (totalSize >= this.GetViewportWidth(viewportIndex, true))
                                    {
                                        this.SetViewportLeftColumn(viewportIndex, this.GetViewportLeftColumnFor(viewportIndex, targetColumn), false);
                                        return;
                                    }
                                    this.SetViewportLeftColumn(viewportIndex, groupInfo.Start, false);
                                    return;
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // Example: a collapsed group 3..7 with the top row at 6 (or at the summary row 8)
                // moves the top row to 3. A top row of 2 or 9 leaves the view unchanged.
                int viewportIndex = isRow ? this.GetActiveRowViewportIndex() : this.GetActiveColumnViewportIndex();
                int first;
                if (isRow)
                {
                    first = this.GetViewportTopRow(viewportIndex);
                }
                else
                {
                    first = this.GetViewportLeftColumn(viewportIndex);
                }
                if ((GroupState.Collapsed == groupInfo.State) && ((groupInfo.Start <= first) && (first <= (groupInfo.End + 1))))
                {
                    if (isRow)
                    {
                        this.SetViewportTopRow(viewportIndex, groupInfo.Start, false);
                        return;
                    }
                    this.SetViewportLeftColumn(viewportIndex, groupInfo.Start, false);
                }
            }
        }

        /// <summary>
        /// Marks both outline strips for repaint. The column strip is TrailerWidth tall and the row
        /// strip is TrailerY wide, and a strip with zero or negative size is skipped. Nothing
        /// happens when there is no spreadControl.
        /// </summary>
        internal void InvalidateRangeGroupArea()
        {
            if (spreadControl != null)
            {
                GridLayout layout = this.GetRowHeaderPane(true);
                int columnGroupHeight = layout.TrailerWidth;
                if (columnGroupHeight > 0)
                {
                    spreadControl.Invalidate(new System.Drawing.Rectangle(layout.FrozenRows, layout.TrailerHeight, layout.ViewportRows, columnGroupHeight));
                }
                int rowGroupWidth = layout.TrailerY;
                if (rowGroupWidth > 0)
                {
                    spreadControl.Invalidate(new System.Drawing.Rectangle(layout.TrailerEnd, layout.FrozenColumns, layout.TrailerY, layout.ViewportColumns));
                }
            }
        }

        /// <summary>
        /// Maps a point to a level box number along the strip's axis. The x is used for rows and
        /// the y for columns. A non-zero level count N allows results 0..N+1. Example
        /// left-to-right, TrailerEnd 0, size 16, two levels: the edges are 1, 17, 33, 49. A
        /// position of 10 gives level 1, 30 gives level 2, and anything past 49 falls through to 0.
        /// </summary>
        private int GetRangeGroupLevelAt(System.Drawing.Point point, bool isRow)
        {
            SheetView sheet = this.GetSheetView();
            GridLayout layout = this.GetRowHeaderPane(true);
            int position = isRow ? point.X : point.Y;
            int levels = ((IRangeGroupSupport)sheet).GetRangeGroupLevels(isRow);
            // Adding one matches the extra "show all" box drawn after the last level; with no
            // levels the loop still runs once and returns 0 or falls through to 0.
            levels = (levels == 0) ? 0 : (levels + 1);
            int edge = isRow ? (1 + layout.TrailerEnd) : (1 + layout.TrailerHeight);
            if (!isRow || this.IsLeftToRight())
            {
                for (int level = 0; level <= levels; level++)
                {
                    if (position <= edge)
                    {
                        return level;
                    }
                    edge += this.GetGroupIndicatorSize();
                }
            }
            else
            {
                // Right-to-left row boxes are counted from the strip's far edge, so a position at
                // or beyond each moving edge matches, and the edges decrease by one indicator size
                // per level.
                edge = (layout.TrailerEnd + layout.TrailerY) - 1;
                for (int level = 0; level <= levels; level++)
                {
                    if (position >= edge)
                    {
                        return level;
                    }
                    edge -= this.GetGroupIndicatorSize();
                }
            }
            return 0;
        }

        /// <summary>
        /// Reports whether a point lies in either outline strip. Row strip: x in
        /// TrailerEnd..TrailerEnd + TrailerY and y from RowCountPerPage to the end of the last
        /// column-pane slot. Column strip: y in TrailerHeight..TrailerHeight + TrailerWidth and x
        /// before the last row-pane slot's end, or right-to-left after its start. All bounds are
        /// inclusive.
        /// </summary>
        private bool IsInRangeGroupArea(int x, int y)
        {
            GridLayout layout = this.GetRowHeaderPane(true);
            bool inRowArea = ((layout.TrailerEnd <= x) && (x <= (layout.TrailerEnd + layout.TrailerY))) && (y <= (layout.GetColumnStart(layout.ColumnCount) + layout.GetColumnSize(layout.ColumnCount))) && !(y < layout.RowCountPerPage);
            bool inColumnArea;
            if (this.IsLeftToRight())
            {
                inColumnArea = ((layout.TrailerHeight <= y) && (y <= (layout.TrailerHeight + layout.TrailerWidth))) && !(x > (layout.GetRowStart(layout.RowCount) + layout.GetRowSize(layout.RowCount)));
            }
            else
            {
                inColumnArea = ((layout.TrailerHeight <= y) && (y <= (layout.TrailerHeight + layout.TrailerWidth))) && !(x < layout.GetRowStart(layout.RowCount));
            }
            return inRowArea | inColumnArea;
        }

        private void HandleRangeGroupHit(RangeGroupHitTestInformation hitInfo, bool isRow, bool clicked)
        {
            SheetView sheet = this.GetSheetView();
            int level = hitInfo.level;
            // Accepts levels 1 through the level count plus one, so a sheet with three levels
            // accepts 1..4. Level 0, which GetRangeGroupLevelAt returns for misses, is ignored.
            bool outOfRange = (level <= 0) || (level > (((IRangeGroupSupport)sheet).GetRangeGroupLevels(isRow) + 1));
            if (outOfRange)
            {
                return;
            }
            if (clicked)
            {
                // Before the click is acted on, the control's shape renderer gets m_bi or m_bh
                // depending on its p_i and p_j flags.
                if (spreadControl._shapeRenderer.p_i)
                {
                    spreadControl._shapeRenderer.m_bi(this, false);
                }
                else if (spreadControl._shapeRenderer.p_j)
                {
                    spreadControl._shapeRenderer.m_bh();
                }
                // With undo enabled, the level change is wrapped in a
                // RangeGroupButtonClickUndoAction performed through the UndoManager. Otherwise it
                // is applied directly and nothing is recorded.
                if (this.UndoEnabled)
                {
                    UndoManager.PerformUndoAction(new FarPoint.Win.Spread.UndoRedo.RangeGroupButtonClickUndoAction(sheet, level, isRow));
                }
                else
                {
                    this.ShowRangeGroupLevels(level, isRow);
                }
            }
            else
            {
                // A hit that is not a click only stores the box's coordinates. Rows use the level
                // position as x and the column group top as y; columns use the row group left as x
                // and the level start as y.
                this.anchorRow4 = isRow ? this.GetRangeGroupLevelPosition(level) : this.GetRowRangeGroupLeft();
                this.anchorColumn4 = isRow ? this.GetColumnRangeGroupTop() : this.GetGroupLevelStart(level);
            }
        }

        /// <summary>
        /// Shows the given outline level on one axis. Worksheet-backed models change the layout
        /// manager's row or column outline and then reset the layout; any other model goes to
        /// RefreshRangeGroups.
        /// </summary>
        internal void ShowRangeGroupLevels(int level, bool isRow)
        {
            SheetView sheet = this.GetSheetView();
            WorkSheetRangeGroupModel model = sheet.Models.RangeGroupModel as WorkSheetRangeGroupModel;
            // A model that is not a WorkSheetRangeGroupModel skips the worksheet outline entirely
            // and leaves the work to RefreshRangeGroups.
            if (model == null)
            {
                this.RefreshRangeGroups(sheet, level, isRow);
                return;
            }

            var worksheet = sheet.Worksheet;

            // show or hide rows or columns at the given level
            (isRow ? ((GrapeCity.Spreadsheet.LayoutManager)worksheet.SpreadLayout).RowOutline : ((GrapeCity.Spreadsheet.LayoutManager)worksheet.SpreadLayout).ColumnOutline).ShowLevels(level, spreadControl != null && spreadControl.m_hm());

            // The layout is reset after the outline changes, so the rows or columns the outline
            // just showed or hid are taken into account by the next layout.
            this.ResetLayout();
        }
    }
}
