/*
 * Paints the outline (range group) bands beside the row header and above the column header, maps
 * mouse points back into those bands, and scrolls or switches group levels in response.
 * GetLevelCenter, GetGroupBoundary and GetLevelOffset turn a group's nesting level into an x
 * position inside the column band, mirrored for right-to-left layout. PaintRangeGroups walks one
 * pane's group tree level by level and draws buttons, connecting lines and member dots.
 * PaintRangeGroupLevelBoxes draws the numbered level boxes. GetRangeGroupLevelAt and
 * IsInRangeGroupArea hit-test the bands, and HandleRangeGroupClick applies a level click through
 * undo or ShowRangeGroupLevels. Most methods fetch the layout with GetViewportLayout(true) on
 * every call, so they read whatever layout is current.
 */
#nullable disable

namespace FarPoint.Win.Spread
{
    using System;
    using System.Collections;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;
    using FarPoint.Win.Spread.CellType;
    using FarPoint.Win.Spread.UndoRedo;

    public partial class SpreadView
    {
        /// <summary>
        /// Returns the x of the vertical connector line for a group's level. Level 1 occupies the
        /// first slot of width w = GetGroupLevelWidth(). In left-to-right layout with
        /// ColumnBandLeft 0, w 15 and Level 2 the result is 1 + 15 + (10 / 2) = 21. In
        /// right-to-left layout the same offset is measured inward from the band's right edge, less
        /// one more pixel. The (w - 5) / 2 term lines up with the +5 and -5 stubs that
        /// PaintRangeGroups draws from this x.
        /// </summary>
        private int GetLevelCenter(RangeGroupInfo a)
        {
            global::GridLayout2 b = GetViewportLayout(true);
            if (IsLeftToRight())
            {
                return (b.ColumnBandLeft + 1) + (((a.Level - 1) * GetGroupLevelWidth()) + (GetGroupLevelWidth() - 5) / 2);
            }
            return (((b.ColumnBandLeft + b.ColumnBandWidth) - 1) - (((a.Level - 1) * GetGroupLevelWidth()) + (GetGroupLevelWidth() - 5) / 2)) - 1;
        }

        /// <summary>
        /// Returns the left x of the slot where a row group's expand/collapse button is drawn; b
        /// tells whether the summary sits after the group (End side) or before it (Start side).
        /// </summary>
        private int GetGroupBoundary(RangeGroupInfo a, bool b)
        {
            global::GridLayout2 c = GetViewportLayout(true);
            // A group whose summary edge coincides with its parent's edge (same End when b is
            // true, same Start otherwise) takes its parent's position, recursively. The recursion
            // stops at the first ancestor that differs or has no parent.
            if (a.Parent != null)
            {
                if (((b && (a.End == a.Parent.End)) || (!b && (a.Start == a.Parent.Start))))
                {
                    return GetGroupBoundary(a.Parent, b);
                }
            }
            // Left-to-right: ColumnBandLeft + 1 plus (Level - 1) slot widths. Right-to-left: the
            // extra "- GetGroupLevelWidth()" turns the slot's right edge into its left edge,
            // because the button is drawn rightward from X.
            if (IsLeftToRight())
            {
                return (c.ColumnBandLeft + 1) + ((a.Level - 1) * GetGroupLevelWidth());
            }
            return (((c.ColumnBandLeft + c.ColumnBandWidth) - 1) - ((a.Level - 1) * GetGroupLevelWidth())) - GetGroupLevelWidth();
        }

        /// <summary>
        /// Gives the left x of the slot for level number a, not for a group. Left-to-right with
        /// ColumnBandLeft 0 and w 15, level 3 gives 1 + 30 = 31. Right-to-left multiplies by a
        /// rather than a - 1, so the result is the slot's left edge. With band left 0 and width 60,
        /// level 3 gives 59 - 45 = 14.
        /// </summary>
        internal int GetLevelOffset(int a)
        {
            global::GridLayout2 b = GetViewportLayout(true);
            if (IsLeftToRight())
            {
                return (b.ColumnBandLeft + 1) + ((a - 1) * GetGroupLevelWidth());
            }
            return ((b.ColumnBandLeft + b.ColumnBandWidth) - 1) - (a * GetGroupLevelWidth());
        }

		// In case of 'TrailingFrozenHeadings' uncheck, the column range group needs to be drawn above the column header.
		// To meet this condition we will verify whether all the visible column header rows are displayed or not.
		//  If any column header row becomes invisible, set visiblity to False.
		private bool IsHeaderRangeGroupVisible(bool a, SheetView b)
		{
			// Returns false right away when there is no sheet or ShowOutline lacks the flag for
			// the requested axis (Rows when a is true, Columns otherwise).
			if (b == null || ((this.ShowOutline & (a ? RowCol.Rows : RowCol.Columns)) == 0))
			{
				return false;
			}
			// Both flags start true and only the one for the chosen branch is updated, so the
			// other keeps its initial value and is not read for that branch.
			bool isColumnHeaderRowsHidden = true;
			bool isRowHeaderColumnsHidden = true;

            if (a)
            {
                // Stops at the first visible header row. Both the loop condition and the break end
                // the scan, so only the existence of one visible row matters.
                for (int i = 0; (i < b.ColumnHeader.RowCount) && isColumnHeaderRowsHidden; i++)
                {
                    if (b.ColumnHeader.Rows[i].Visible)
                    {
                        isColumnHeaderRowsHidden = false;
                        break;
                    }
                }
            }
            else
            {
                for (int i = 0; (i < b.RowHeader.ColumnCount) && isRowHeaderColumnsHidden; i++)
                {
                    if (b.RowHeader.Columns[i].Visible)
                    {
                        isRowHeaderColumnsHidden = false;
                        break;
                    }
                }
            }

			// The group band counts as visible only when the header is visible, has at least one
			// row (or column), and at least one of those is visible. An empty header therefore
			// yields false even though the loop above never ran.
			bool js = a ? b.ColumnHeader.Visible && b.ColumnHeader.RowCount != 0 && !isColumnHeaderRowsHidden : b.RowHeader.Visible && b.RowHeader.ColumnCount != 0 && !isRowHeaderColumnsHidden;

			return js;
		}
		
		// To check if the range group area is visible or not
        private bool HasRangeGroupArea(bool a)
		{
			// ContentHeight is checked for rows (a true) and ContentWidth for columns. A zero or
			// negative extent means the area is absent, and PaintRangeGroupLevelBoxes then draws
			// nothing.
			global::GridLayout2 b = GetViewportLayout(true);
			if(a)
			{
				return (b.ContentHeight>0);
			}
			return (b.ContentWidth>0);
		}
		
        /// <summary>
        /// Finds the top row that places row b at the bottom of viewport a. Returns -1 when there
        /// is no sheet or row visibility data is unavailable.
        /// </summary>
        private int GetTopRowForViewport(int a,int b)
        {
            SheetView c = GetSheetView();
            if (c == null || !c.IsRowVisibleAvailable)
            {
                return -1;
            }
            int viewportHeight = GetViewportHeight(a, true);
            int d = b;
            int e = 0;
            float f = ScaleDimensionX;
            // Walks upward from b, adding each row's zoomed size scaled by ScaleDimensionX, until
            // the sum passes the viewport height or the index drops below 0. Example: height 50,
            // rows 20 px each, b = 10. The sums run 20 (row 10), 40 (row 9), 60 (row 8), the loop
            // exits with d = 7, and d++ returns 8. The run from the returned row to b can
            // therefore exceed the height by up to one row.
            while ((e <= viewportHeight) && (0 <= d))
            {
                e += (int)((float)c.CachedLinearRangeAxisManager.GetZoomedRowSize(d) * f);
                d -= 1;
            }
            // Undoes the final decrement so the result is the last row whose size was added. If b
            // is negative the loop never runs and b + 1 is returned.
            d++;
            return d;
        }

        /// <summary>
        /// Column counterpart of GetTopRowForViewport. It walks leftward from column b using zoomed
        /// column sizes, returns the leftmost column of the run that fills viewport a, and returns
        /// -1 when there is no sheet or no column visibility data.
        /// </summary>
        private int GetLeftColumnForViewport(int a, int b)
        {
            SheetView c = GetSheetView();
            if ((c == null) || !c.IsColumnVisibleAvailable)
            {
                return -1;
            }
            int d = 0;
            int viewportWidth = GetViewportWidth(a, true);
            int e = b;
            float f = ScaleDimensionX;
            while((d <= viewportWidth) && (0 <= e))
            {
                d += (int)((float)c.CachedLinearRangeAxisManager.GetZoomedColumnSize(e) * f);
                e -= 1;
            }
            e++;
            return e;
        }

        /// <summary>
        /// Fills the strip of the row group band that starts at TopEdge + ContentHeight, with
        /// height taken from the layout's Flags value. As everywhere in this file, an
        /// InterfaceRenderer takes over painting when present; otherwise a solid
        /// RangeGroupBackgroundColor fill is used.
        /// </summary>
        private void PaintRowRangeGroupArea(Graphics g)
        {
            SheetView a = GetSheetView();
            if (a == null)
            {
                return;
            }
            global::GridLayout2 psa = GetViewportLayout(true);
            Rectangle rectangle = new Rectangle(psa.ColumnBandLeft, psa.TopEdge + psa.ContentHeight, GetRowRangeGroupWidth(), psa.Flags);
            if (InterfaceRenderer != null)
            {
                InterfaceRenderer.PaintRangeGroupArea(g, rectangle.Left, rectangle.Top, rectangle.Width, rectangle.Height);
                return;
            }
            using (SolidBrush sb = new SolidBrush(a.RangeGroupBackgroundColor))
            {
                g.FillRectangle(sb, rectangle);
            }
        }

        /// <summary>
        /// Paints the group band for one pane: aan is the pane index and aao selects rows (true) or
        /// columns. It fills the band background, grays the space past the last cell, then draws
        /// buttons, lines and dots for every visible level, all clipped to this pane's part of the
        /// band.
        /// </summary>
        private void PaintRangeGroups(Graphics aam, int aan, bool aao)
        {
            SheetView sheetView = GetSheetView();
            if (sheetView == null)
            {
                return;
            }
            bool flag2 = true;
            global::GridLayout2 cellRect = GetViewportLayout(true);
            // A negative index is treated as the leading frozen pane, and an index at or past the
            // layout's RowCount/ColumnCount as the trailing frozen pane. Those are painted only
            // when the sheet has frozen rows or columns on that side; every other pane is always
            // painted.
            if (aan < 0)
            {
                flag2 = aao ? (sheetView.FrozenRowCount > 0) : (sheetView.FrozenColumnCount > 0);
            }
            else if (aao)
            {
                if (aan >= cellRect.RowCount)
                {
                    flag2 = sheetView.FrozenTrailingRowCount > 0;
                }
            }
            else if (aan >= cellRect.ColumnCount)
            {
                flag2 = sheetView.FrozenTrailingColumnCount > 0;
            }
            if (flag2)
            {
                Rectangle rc;
                GraphicsState state;
                int groupLevel;
                if (aao)
                {
                    global::RowSegmentList rowViewport = GetRowPane(aan, true);
                    // The cached pane is fetched only for non-negative indexes, so it is null for
                    // the leading frozen pane. Every later use is guarded by 0 <= aan or a null
                    // check.
                    global::RowSegmentList synchedRowViewport = 0 <= aan ? GetCachedRowPane(aan) : null;
                    global::BandRange rowViewportEntry = null;
                    int bottomMargin = 0;
                    // Takes the last segment and its Trailing margin. When that segment's origin
                    // row is expanded, the entry at the same position in the cached pane is used
                    // instead, so the geometry reflects the expanded row.
                    if (rowViewport.Count > 0)
                    {
                        rowViewportEntry = rowViewport[rowViewport.Count - 1];
                        bottomMargin = rowViewportEntry.Trailing;
                        if ((rowViewportEntry.Origin > -1) && (0 <= aan) && sheetView.IsRowExpanded(rowViewportEntry.Origin))
                        {
                            rowViewportEntry = synchedRowViewport[rowViewport.Count - 1];
                        }
                    }
                    // girdLineY is the pixel bottom of this pane. Any gap between the end of the
                    // last row and this line is painted gray.
                    int girdLineY = cellRect.GetRowStart(aan) + cellRect.GetRowSize(aan);
                    int Y;
                    // With preview rows shown, the last row's Trailing margin belongs to the row,
                    // so the gray area starts below it.
                    if (sheetView.PreviewRowInfo.Visible)
                    {
                        Y = rowViewportEntry == null ? cellRect.GetRowStart(aan) : (rowViewportEntry.Start + rowViewportEntry.Count + bottomMargin);
                    }
                    else
                    {
                        Y = rowViewportEntry == null ? cellRect.GetRowStart(aan) : rowViewportEntry.Start + rowViewportEntry.Count;
                    }
                    if (Y < girdLineY)
                    {
                        PaintGrayArea(aam, cellRect.ColumnBandLeft, Y, cellRect.ColumnBandWidth, girdLineY - Y);
                    }
                    int bottom = -1;
                    // The bottommost segment is looked up again for the band background. For an
                    // expanded origin row, the cached pane is searched for the segment with the
                    // same Origin rather than the same position.
                    global::BandRange lastRowViewportEntry = rowViewport.GetBottommost(true);
                    bottomMargin = lastRowViewportEntry != null ? lastRowViewportEntry.Trailing : 0;
                    if (lastRowViewportEntry != null)
                    {
                        if ((lastRowViewportEntry.Origin > -1) && (sheetView != null) && sheetView.IsRowExpanded(lastRowViewportEntry.Origin) && (synchedRowViewport != null))
                        {
                            for (int i = 0; i < synchedRowViewport.Count; i++)
                            {
                                if ((synchedRowViewport[i] != null) && (synchedRowViewport[i].Origin == lastRowViewportEntry.Origin))
                                {
                                    lastRowViewportEntry = synchedRowViewport[i];
                                    break;
                                }
                            }
                        }
                        // When the column footer is visible, the band extends to the bottom of the
                        // scroll area (ScrollY + ScrollHeight). Otherwise it stops at the end of
                        // the last row, including its preview margin when previews are shown.
                        if (sheetView.PreviewRowInfo.Visible)
                        {
                            bottom = sheetView.ColumnFooterVisible ? (cellRect.ScrollY + cellRect.ScrollHeight) : (lastRowViewportEntry.Start + lastRowViewportEntry.Count + bottomMargin);
                        }
                        else
                        {
                            bottom = sheetView.ColumnFooterVisible ? (cellRect.ScrollY + cellRect.ScrollHeight) : (lastRowViewportEntry.Start + lastRowViewportEntry.Count);
                        }
                        // The band background runs from this pane's top to the computed bottom. It
                        // is painted only when a bottommost segment exists, so an empty pane gets
                        // no background here.
                        Rectangle c = new Rectangle(cellRect.ColumnBandLeft, cellRect.GetRowStart(aan), GetRowRangeGroupWidth(), bottom - cellRect.GetRowStart(aan));
                        if (InterfaceRenderer != null)
                        {
                            InterfaceRenderer.PaintRangeGroupArea(aam, c.Left, c.Top, c.Width, c.Height);
                        }
                        else
                        {
                            using (SolidBrush rangeBrush = new SolidBrush(sheetView.RangeGroupBackgroundColor))
                            {
                                aam.FillRectangle(rangeBrush, c);
                            }
                        }
                    }
                }
                else
                {
                    // Column branch: the last segment of the pane marks where the columns end.
                    global::ColumnSegmentList columnViewport = GetColumnPane(aan, true);
                    global::ColumnSegment columnViewportEntry = null;
                    if (columnViewport.Count > 0)
                    {
                        columnViewportEntry = columnViewport[columnViewport.Count - 1];
                    }
                    int a1 = cellRect.GetColumnStart(aan);
                    int a2 = cellRect.GetColumnSize(aan);
                    int left = cellRect.RowBandTop;
                    int height = cellRect.RowBandHeight;
                    // Left-to-right columns grow rightward, so the gray gap lies between the last
                    // column's right edge and the pane's right edge. Right-to-left columns grow
                    // leftward, so the gap lies between the pane's left edge and the last column's
                    // start.
                    if (IsLeftToRight())
                    {
                        int X = columnViewportEntry == null ? cellRect.GetColumnStart(aan) : (columnViewportEntry.Start + columnViewportEntry.Width);
                        if (X < a1 + a2)
                        {
                            PaintGrayArea(aam, X, left, (a1 + a2) - X, height);
                        }
                    }
                    else
                    {
                        int num10 = columnViewportEntry == null ? cellRect.GetColumnStart(aan) : columnViewportEntry.Start;
                        if (num10 > a1)
                        {
                            PaintGrayArea(aam, a1, left, num10 - a1, height);
                        }
                    }
                    int right = -1;
                    // The far-end segment depends on direction: rightmost for left-to-right,
                    // leftmost for right-to-left. Its edge becomes the end of the band background.
                    global::ColumnSegment lastColumnViewportEntry = IsLeftToRight() ? columnViewport.GetRightmost(true) : columnViewport.GetLeftmost(true);
                    if (lastColumnViewportEntry != null)
                    {
                        if (IsLeftToRight())
                        {
                            right = lastColumnViewportEntry.Start + lastColumnViewportEntry.Width;
                        }
                        else
                        {
                            right = lastColumnViewportEntry.Start;
                        }
                        Rectangle rectangle3;
                        if (IsLeftToRight())
                        {
                            rectangle3 = new Rectangle(cellRect.GetColumnStart(aan), cellRect.RowBandTop, right - cellRect.GetColumnStart(aan), GetColumnRangeGroupHeight());
                        }
                        else
                        {
                            rectangle3 = new Rectangle(right, cellRect.RowBandTop, (cellRect.GetColumnStart(aan) + cellRect.GetColumnSize(aan)) - right, GetColumnRangeGroupHeight());
                        }
                        if (InterfaceRenderer != null)
                        {
                            InterfaceRenderer.PaintRangeGroupArea(aam, rectangle3.Left, rectangle3.Top, rectangle3.Width, rectangle3.Height);
                        }
                        else
                        {
                            using (SolidBrush brush2 = new SolidBrush(sheetView.RangeGroupBackgroundColor))
                            {
                                aam.FillRectangle(brush2, rectangle3);
                            }
                        }
                    }
                }
                // rc is this pane's slice of the band. Graphics state is saved and the clip set to
                // rc so nothing drawn below spills into neighbouring panes; the state is restored
                // at the end.
                if (aao)
                {
                    rc = new Rectangle(cellRect.ColumnBandLeft, cellRect.GetRowStart(aan), GetRowRangeGroupWidth(), cellRect.GetRowSize(aan));
                }
                else
                {
                    rc = new Rectangle(cellRect.GetColumnStart(aan), cellRect.RowBandTop, cellRect.GetColumnSize(aan), GetColumnRangeGroupHeight());
                }
                state = aam.Save();
                aam.SetClip(rc);
                // With no group levels, only the background and gray areas are painted.
                int groupLevelCount = ((IRangeGroupSupport)sheetView).GetRangeGroupLevels(aao);
                if (0 < groupLevelCount)
                {
                    // The bitmap comes from the row axis or the column axis according to aao,
                    // despite its name. Its Get result decides which indexes get lines and dots
                    // below.
                    GrapeCity.Spreadsheet.IndexBitmap rowAxisVisible = aao ? ((GrapeCity.Spreadsheet.LayoutManager)sheetView.Worksheet.Layout).GetRowAxisVisibility() : ((GrapeCity.Spreadsheet.LayoutManager)sheetView.Worksheet.Layout).GetColumnAxisVisibility();
                    Color rangeGroupBackgroundColor = sheetView.RangeGroupBackgroundColor;
                    StyleInfo info = null;
                    // A back color set directly on the header style overrides
                    // RangeGroupBackgroundColor for the button fill. In Enhanced button style the
                    // header's fore color also replaces the black used for the plus/minus sign.
                    if (aao)
                    {
                        info = sheetView.RowHeaderStyleModel.GetDirectInfo(-1, -1, info);
                    }
                    else
                    {
                        info = sheetView.ColumnHeaderStyleModel.GetDirectInfo(-1, -1, info);
                    }
                    // The variable named white holds the sign pen color and starts as black.
                    Color white = Color.Black;
                    if ((info != null) && (Color.Empty != info.BackColor))
                    {
                        rangeGroupBackgroundColor = info.BackColor;
                        if (sheetView.RangeGroupButtonStyle == RangeGroupButtonStyle.Enhanced)
                        {
                            white = info.ForeColor;
                        }
                    }
                    using (SolidBrush brush3 = new SolidBrush(rangeGroupBackgroundColor))
                    {
                        using (Pen pen = new Pen(Color.Black, 2f))
                        {
                            using (Pen pen2 = new Pen(white, 2f))
                            {
                                using (Pen pen3 = new Pen(Color.Gray))
                                {
                                    // list begins with the level-1 groups. At the end of each
                                    // level iteration it is replaced by the children of every
                                    // non-collapsed group, so descendants of a collapsed group are
                                    // never drawn.
                                    RangeGroupInfo[] infoArray = ((IRangeGroupSupport)sheetView).GetRangeGroupInfo(1, aao);
                                    ArrayList list = new ArrayList();
                                    list.AddRange(infoArray);
                                    // isSummaryDefault is true when the model does not implement
                                    // ISummaryRowModel or reports the default for this axis. It
                                    // decides whether a group's button sits after the group (End +
                                    // 1) or before it (Start - 1).
                                    bool isSummaryDefault = !(sheetView.RangeGroupModel is ISummaryRowModel) || ((ISummaryRowModel)sheetView.RangeGroupModel).IsSummaryDefault(aao);
                                    for (groupLevel = 1; groupLevel <= groupLevelCount; groupLevel++)
                                    {
                                        int num9;
                                        for (int entry = 0; entry < list.Count; entry++)
                                        {
                                            RangeGroupInfo info2 = (RangeGroupInfo)list[entry];
                                            if (info2 != null)
                                            {
                                                int x = -1;
                                                int y = -1;
                                                // Example: a group spanning rows 3..7 puts its
                                                // button at row 8 when isSummaryDefault is true and
                                                // at row 2 otherwise. When that position is not in
                                                // the pane, TryGet...Center fails and no button is
                                                // drawn.
                                                int rangeGroupPositionEntry = isSummaryDefault ? (info2.End + 1) : (info2.Start - 1);
                                                bool flag6 = aao ? TryGetRowGroupCenter(rangeGroupPositionEntry, aan, out y) : TryGetColumnGroupCenter(rangeGroupPositionEntry, aan, out x);
                                                if (flag6)
                                                {
                                                    // No button is drawn for a group whose summary edge
                                                    // coincides with its parent's, because the parent's
                                                    // button already occupies that position. This
                                                    // dereferences Parent for every group in the list,
                                                    // including level-1 groups.
                                                    bool flag7 = (isSummaryDefault && (info2.End == info2.Parent.End)) || (!isSummaryDefault && (info2.Start == info2.Parent.Start));
                                                    if (!flag7)
                                                    {
                                                        RangeGroupButton button = new RangeGroupButton(0, 0, info2.State, sheetView.RangeGroupButtonStyle);
                                                        // Row buttons take X from GetGroupBoundary and Y
                                                        // from the center of the summary row. Column buttons
                                                        // take X from the center of the summary column and Y
                                                        // from GetOutermostGroupPosition.
                                                        button.ButtonSize = (int)(BorderWidth * this.OwnerScaleDimension);
                                                        button.Size = GetGroupLevelWidth() - 1;
                                                        button.X = aao ? GetGroupBoundary(info2, isSummaryDefault) : x;
                                                        button.Y = aao ? y : GetOutermostGroupPosition(info2, isSummaryDefault);
                                                        bool isCollapsed = info2.State == GroupState.Collapsed;
                                                        if (isCollapsed)
                                                        {
                                                            button.State = GroupState.Collapsed;
                                                        }
                                                        Rectangle rectangle8;
                                                        // The current clip is saved, narrowed to the summary
                                                        // cell's rectangle for drawing the button, and then
                                                        // restored. This way each button is clipped to its
                                                        // own cell without losing the pane clip set earlier.
                                                        RectangleF currentClipBound = aam.ClipBounds;
                                                        bool flag10 = TryGetGroupRectangle(isSummaryDefault ? info2.End + 1 : info2.Start - 1, aao, aan, out rectangle8);
                                                        if (flag10)
                                                        {
                                                            aam.IntersectClip(rectangle8);
                                                        }
                                                        if (InterfaceRenderer == null)
                                                        {
                                                            button.PaintFrame(aam, pen3, brush3);
                                                            button.PaintSign(aam, pen2);
                                                        }
                                                        else
                                                        {
                                                            InterfaceRenderer.PaintRangeGroupButton(aam, button.X, button.Y, button.Size, button.Size, button.State, aao, IsRightToLeftLayout());
                                                        }
                                                        if (flag10)
                                                        {
                                                            aam.SetClip(currentClipBound);
                                                        }
                                                    }
                                                }
                                                // Connector lines and member dots are drawn only for
                                                // expanded groups.
                                                bool isExpanded = info2.State == GroupState.Expanded;
                                                if (isExpanded)
                                                {
                                                    bool atGroupStart = (isSummaryDefault && (info2.End == info2.Parent.End)) || (!isSummaryDefault && (info2.Start == info2.Parent.Start));
                                                    // atDefaultStart is true when the group touches the
                                                    // sheet edge on its summary side: End is the last
                                                    // row/column, or Start is 0. In that case there is
                                                    // no summary cell after or before it to connect to.
                                                    bool atDefaultStart = isSummaryDefault ? (info2.End == (aao ? (sheetView.RowCount - 1) : (sheetView.ColumnCount - 1))) : (info2.Start == 0);
                                                    bool drawGroupLines = !atGroupStart && !atDefaultStart;
                                                    if (drawGroupLines)
                                                    {
                                                        // Scans the group from Start upward (summary after)
                                                        // or from End downward (summary before), stopping at
                                                        // the first index the bitmap reports as not set.
                                                        // Example: Start 3, End 7, summary after: indexes
                                                        // 3..7 are checked and the loop ends at 8. groupEnd
                                                        // stays -1 when every index is set.
                                                        int groupEnd = -1;
                                                        num9 = isSummaryDefault ? info2.Start : info2.End;
                                                        int checkLimit = isSummaryDefault ? (info2.End + 1) : (info2.Start - 1);
                                                        int incr = isSummaryDefault ? 1 : -1;
                                                        if (info2.Start <= info2.End)
                                                        {
                                                            for (int index = num9; index != checkLimit; index += incr)
                                                            {
                                                                if (!rowAxisVisible.Get(index))
                                                                {
                                                                    groupEnd = index;
                                                                    break;
                                                                }
                                                            }
                                                        }
                                                        int num13 = -1;
                                                        int num14 = -1;
                                                        // Finds the pixel edge of the group near its
                                                        // summary. On success a 5-pixel stub is drawn one
                                                        // pixel past that edge. For rows it runs
                                                        // horizontally from the level center; for columns it
                                                        // runs vertically from GetGroupLinePosition.
                                                        bool flag9 = aao ? TryFindRowGroupEdge(info2, groupEnd, aan, out num14, isSummaryDefault) : TryFindColumnGroupEdge(info2, groupEnd, aan, out num13, isSummaryDefault);
                                                        if (flag9)
                                                        {
                                                            int num16 = isSummaryDefault ? 1 : -1;
                                                            int num17;
                                                            int position = aao ? (num14 + num16) : (GetGroupLinePosition(info2));
                                                            int num18;
                                                            int num19 = aao ? (num14 + num16) : (GetGroupLinePosition(info2) + 5);
                                                            // In right-to-left layout the stub runs leftward
                                                            // from the level center, and the column x offset
                                                            // flips sign.
                                                            if (IsLeftToRight())
                                                            {
                                                                num17 = aao ? GetLevelCenter(info2) : (num13 + num16);
                                                                num18 = aao ? (GetLevelCenter(info2) + 5) : (num13 + num16);
                                                            }
                                                            else
                                                            {
                                                                num17 = aao ? GetLevelCenter(info2) : (num13 - num16);
                                                                num18 = aao ? (GetLevelCenter(info2) - 5) : (num13 - num16);
                                                            }
                                                            Rectangle rectangle9;
                                                            RectangleF ef4 = aam.ClipBounds;
                                                            // The stub is clipped to the rectangle of groupEnd's
                                                            // cell, with the clip restored afterwards.
                                                            bool flag11 = TryGetGroupRectangle(groupEnd, aao, aan, out rectangle9);
                                                            if (flag11)
                                                            {
                                                                aam.IntersectClip(rectangle9);
                                                            }
                                                            if (InterfaceRenderer == null)
                                                            {
                                                                aam.DrawLine(pen, new Point(num17, position), new Point(num18, num19));
                                                            }
                                                            else
                                                            {
                                                                InterfaceRenderer.PaintRangeGroupLine(aam, new Point(num17, position), new Point(num18, num19));
                                                            }
                                                            if (flag11)
                                                            {
                                                                aam.SetClip(ef4);
                                                            }
                                                        }
                                                        int num20 = -1;
                                                        int num21 = -1;
                                                        bool flag12 = false;
                                                        bool flag13 = false;
                                                        if (aao)
                                                        {
                                                            // Gets the far edge of the group in pixels. The out
                                                            // flag reports whether that edge was found in this
                                                            // pane.
                                                            num21 = GetRowGroupEdge(info2, aan, out flag13, isSummaryDefault);
                                                        }
                                                        else
                                                        {
                                                            num20 = GetColumnGroupEdge(info2, aan, out flag12, isSummaryDefault);
                                                        }
                                                        // The long connector is drawn only when a scan index
                                                        // was found, the near edge was found (not -1), and
                                                        // the far edge flag is set. For rows it is a
                                                        // vertical line at the level center; for columns a
                                                        // horizontal line at GetGroupLinePosition.
                                                        bool flag14 = (groupEnd != -1) && (aao ? (!(num14 == -1) && flag13) : (!(num13 == -1) && flag12));
                                                        if (flag14)
                                                        {
                                                            int num22;
                                                            if (aao)
                                                            {
                                                                num22 = GetLevelCenter(info2);
                                                                if (InterfaceRenderer == null)
                                                                {
                                                                    aam.DrawLine(pen, new Point(num22, num14), new Point(num22, num21));
                                                                }
                                                                else
                                                                {
                                                                    InterfaceRenderer.PaintRangeGroupLine(aam, new Point(num22, num14), new Point(num22, num21));
                                                                }
                                                            }
                                                            else
                                                            {
                                                                num22 = GetGroupLinePosition(info2);
                                                                if (InterfaceRenderer == null)
                                                                {
                                                                    aam.DrawLine(pen, new Point(num13, num22), new Point(num20, num22));
                                                                }
                                                                else
                                                                {
                                                                    InterfaceRenderer.PaintRangeGroupLine(aam, new Point(num13, num22), new Point(num20, num22));
                                                                }
                                                            }
                                                        }
                                                    }
                                                    // For each index returned by CollectIndices, a dot
                                                    // is placed in the next level's slot (Level rather
                                                    // than Level - 1 widths). It sits at the middle of
                                                    // the cell's segment, so members line up under any
                                                    // nested group's line.
                                                    int[] numArray = info2.CollectIndices(true, isSummaryDefault);
                                                    for (int n = 0; n < numArray.Length; n++)
                                                    {
                                                        Point zero = new Point();
                                                        bool flag15 = false;
                                                        if (aao)
                                                        {
                                                            // The pane is fetched again for each index. Indexes
                                                            // outside the pane have no segment and get no dot.
                                                            global::RowSegmentList rowViewport = GetRowPane(aan, true);
                                                            global::BandRange rowViewportEntry = rowViewport.GetSegment(numArray[n]);
                                                            if (rowViewportEntry != null)
                                                            {
                                                                if (IsLeftToRight())
                                                                {
                                                                    zero = new Point((cellRect.ColumnBandLeft + 1) + (info2.Level * GetGroupLevelWidth()) + ((GetGroupLevelWidth() - 5) / 2), rowViewportEntry.Start + (rowViewportEntry.Count / 2));
                                                                }
                                                                else
                                                                {
                                                                    zero = new Point(((cellRect.ColumnBandLeft + cellRect.ColumnBandWidth) - 1) - (info2.Level * GetGroupLevelWidth()) - ((GetGroupLevelWidth() - 5) / 2), rowViewportEntry.Start + (rowViewportEntry.Count / 2));
                                                                }
                                                                flag15 = true;
                                                            }
                                                        }
                                                        else
                                                        {
                                                            global::ColumnSegmentList columnViewport = GetColumnPane(aan, true);
                                                            global::ColumnSegment columnViewportEntry = columnViewport.GetSegment(numArray[n]);
                                                            if (columnViewportEntry != null)
                                                            {
                                                                zero = new Point(columnViewportEntry.Start + (columnViewportEntry.Width / 2), (cellRect.RowBandTop + 1) + (info2.Level * GetGroupLevelWidth()) + ((GetGroupLevelWidth() - 5) / 2));
                                                                flag15 = true;
                                                            }
                                                        }
                                                        // A dot is drawn only when the index has a segment
                                                        // and the axis bitmap reports it as not set.
                                                        flag15 = flag15 && !rowAxisVisible.Get(numArray[n]);
                                                        if (flag15)
                                                        {
                                                            Rectangle rectangle10;
                                                            RectangleF ef5 = aam.ClipBounds;
                                                            bool flag16 = TryGetGroupRectangle(numArray[n], aao, aan, out rectangle10);
                                                            if (flag16)
                                                            {
                                                                aam.IntersectClip(rectangle10);
                                                            }
                                                            using (Brush brush4 = new SolidBrush(Color.Black))
                                                            {
                                                                if (InterfaceRenderer == null)
                                                                {
                                                                    // The built-in dot is a square of 2 *
                                                                    // OwnerScaleDimension pixels whose top-left corner
                                                                    // is the computed point.
                                                                    int width = (int)(2f * OwnerScaleDimension);
                                                                    aam.FillRectangle(brush4, new Rectangle(zero, new Size(width, width)));
                                                                }
                                                                else
                                                                {
                                                                    InterfaceRenderer.PaintRangeGroupPoint(aam, zero);
                                                                }
                                                            }
                                                            if (flag16)
                                                            {
                                                                aam.SetClip(ef5);
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        // Builds the next level's list from the children of the
                                        // groups just processed. Collapsed groups and null entries
                                        // contribute nothing.
                                        ArrayList list2 = new ArrayList();
                                        for (int entry = 0; entry < list.Count; entry++)
                                        {
                                            RangeGroupInfo info3 = (RangeGroupInfo)list[entry];
                                            if ((info3 != null) && (info3.State != GroupState.Collapsed))
                                            {
                                                list2.AddRange(info3.ChildGroups);
                                            }
                                        }
                                        list = list2;
                                    }
                                }
                            }
                        }
                    }
                }
                aam.Restore(state);
            }
        }

        /// <summary>
        /// Fills the corner rectangle where the row group band and the column group band meet. The
        /// renderer is used when present, otherwise a solid RangeGroupBackgroundColor fill.
        /// </summary>
        private void PaintRangeGroupCorner(Graphics a)
        {
            global::GridLayout2 b = GetViewportLayout(true);
            SheetView c = GetSheetView();
            if (c == null)
            {
                return;
            }
            Color d = c == null ? Control.DefaultBackColor : c.RangeGroupBackgroundColor;
            Rectangle rectangle = new Rectangle(b.ColumnBandLeft, b.RowBandTop, b.ColumnBandWidth, b.RowBandHeight);
            if (InterfaceRenderer != null)
            {
                InterfaceRenderer.PaintRangeGroupArea(a, rectangle.Left, rectangle.Top, rectangle.Width, rectangle.Height);
                return;
            }
            using (SolidBrush sb = new SolidBrush(d))
            {
                a.FillRectangle(sb, rectangle);
            }
        }

        /// <summary>
        /// Draws the numbered level boxes for rows (b true) or columns. Nothing is drawn when
        /// HasRangeGroupArea reports no content area for that axis.
        /// </summary>
        private void PaintRangeGroupLevelBoxes(Graphics a, bool b)
        {
            SheetView c = GetSheetView();
            if (c == null)
            {
                return;
            }
            global::GridLayout2 d = GetViewportLayout(true);
            IRangeGroupModel e = c.RangeGroupModel;
            bool f = HasRangeGroupArea(b);
            if (f)
            {
                Rectangle rectangle;
                // Row boxes sit in the row band below the column group band. Column boxes sit in
                // the column band, right of the row group band in left-to-right layout and
                // starting at LeftEdge in right-to-left layout.
                if (b)
                {
                    rectangle = new Rectangle(d.ColumnBandLeft, d.RowBandTop + GetColumnRangeGroupHeight(), GetRowRangeGroupWidth(), d.ContentHeight);
                }
                else if (IsLeftToRight())
                {
                    rectangle = new Rectangle(d.ColumnBandLeft + GetRowRangeGroupWidth(), d.RowBandTop, d.ContentWidth, GetColumnRangeGroupHeight());
                }
                else
                {
                    rectangle = new Rectangle(d.LeftEdge, d.RowBandTop, d.ContentWidth, GetColumnRangeGroupHeight());
                }
                if (InterfaceRenderer != null)
                {
                    InterfaceRenderer.PaintRangeGroupArea(a, rectangle.Left, rectangle.Top, rectangle.Width, rectangle.Height);
                }
                else
                {
                    using (SolidBrush sb = new SolidBrush(c.RangeGroupBackgroundColor))
                    {
                        a.FillRectangle(sb, rectangle);
                    }
                }
                // Boxes are drawn only when one level slot is smaller than the content extent
                // along the axis.
                bool flag3 = b ? (GetGroupLevelWidth() < d.ContentHeight) : (GetGroupLevelWidth() < d.ContentWidth);
                if (flag3)
                {
                    int groupLevelCount = c.GetRangeGroupLevels(b);
                    if (0 < groupLevelCount)
                    {
                        // Row boxes share one fixed Y (GetColumnGroupBarY) and change X per level.
                        // Column boxes share one fixed X (GetRowGroupBarX) and change Y per level.
                        RangeGroupLevelBox button = b ? new RangeGroupLevelBox(0, GetColumnGroupBarY(), 0, c.RangeGroupButtonStyle) : new RangeGroupLevelBox(GetRowGroupBarX(), 0, 0, c.RangeGroupButtonStyle);
                        button.Size = GetGroupLevelWidth() - 1;
                        Color backColor = c.RangeGroupBackgroundColor;
                        // The sheet corner's direct back color overrides the box fill when set. In
                        // Enhanced style its fore color also replaces Control.DefaultForeColor for
                        // the numbers.
                        StyleInfo directInfo = c.SheetCornerStyleModel.GetDirectInfo(-1, -1, null);
                        Color foreColor = Control.DefaultForeColor;
                        if ((directInfo != null) && (Color.Empty != directInfo.BackColor))
                        {
                            backColor = directInfo.BackColor;
                            if (c.RangeGroupButtonStyle == RangeGroupButtonStyle.Enhanced)
                            {
                                foreColor = directInfo.ForeColor;
                            }
                        }
                        using (SolidBrush brush3 = new SolidBrush(foreColor))
                        {
                            using (SolidBrush brush2 = new SolidBrush(backColor))
                            {
                                using (Pen pen = new Pen(Color.Gray))
                                {
                                    // The font keeps the default size at scale 1 or above and
                                    // shrinks proportionally below 1. At ScaleDimensionX 0.5 a
                                    // 9-point default becomes 4.5 points.
                                    float num5 = (ScaleDimensionX >= 1f) ? ((float)Control.DefaultFont.Size) : (((float)Control.DefaultFont.Size) * ScaleDimensionX);
                                    using (Font font = new Font(Control.DefaultFont.FontFamily, num5))
                                    {
                                        // One box more than the level count is drawn. With 2
                                        // levels, boxes 1, 2 and 3 appear.
                                        for (int groupLevel = 1; groupLevel <= (groupLevelCount + 1); groupLevel++)
                                        {
                                            if (b)
                                            {
                                                button.X = GetLevelOffset(groupLevel);
                                            }
                                            else
                                            {
                                                button.Y = GetGroupLevelPosition(groupLevel);
                                            }
                                            button.Level = groupLevel;
                                            if (InterfaceRenderer == null)
                                            {
                                                button.PaintFrame(a, pen, brush2);
                                                button.PaintLevelText(a, brush3, font);
                                            }
                                            else
                                            {
                                                InterfaceRenderer.PaintRangeGroupLevelBox(a, button.X, button.Y, button.Size, button.Size, button.Level, b, IsRightToLeftLayout());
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
        /// Scrolls the active viewport so group a is brought into view after a state change. b
        /// selects rows, and c changes only the column behavior. For an expanded group, rows with c
        /// set return at once.
        /// </summary>
        private void ScrollToRangeGroup(RangeGroupInfo a, bool b, bool c)
        {
            if (GroupState.Expanded == a.State)
            {
                if (b && c)
                {
                    return;
                }
                SheetView sheetView = GetSheetView();
                int Width = 0;
                // Sums axis sizes from Start through End + 2 inclusive. This span covers the
                // group, its summary line and one more line, and is compared with the viewport
                // size below.
                for (int NewTopRow = a.Start; NewTopRow <= (a.End + 2); NewTopRow++)
                {
                    Width += b ? sheetView.RowAxisModel.GetSize(NewTopRow) : sheetView.ColumnAxisModel.GetSize(NewTopRow);
                }
                int activeViewportIndex = b ? GetActiveRowViewportIndex() : GetActiveColumnViewportIndex();
                if (b)
                {
                    // RowOrColumn gets the bottommost visible row and LastRowOrCol the topmost.
                    // Nothing scrolls unless both exist.
                    global::RowSegmentList rowViewport = GetRowPane(activeViewportIndex, true);
                    global::BandRange rowVpf = rowViewport.GetBottommost(true);
                    int RowOrColumn = -1;
                    if (rowVpf != null)
                    {
                        RowOrColumn = rowVpf.Origin;
                    }
                    rowVpf = rowViewport.GetTopmost(true);
                    int LastRowOrCol = -1;
                    if (rowVpf != null)
                    {
                        LastRowOrCol = rowVpf.Origin;
                    }
                    if ((-1 != LastRowOrCol) && (-1 != RowOrColumn))
                    {
                        // Scrolling happens only when the group's start or its summary row (End +
                        // 1) is already in view.
                        bool atRange = ((LastRowOrCol <= a.Start) && (a.Start <= RowOrColumn)) || ((LastRowOrCol <= (a.End + 1)) && ((a.End + 1) <= RowOrColumn));
                        if (atRange)
                        {
                            // End is clamped to the last row. If End is in view but Start is not,
                            // the viewport shows Start at the top, unless the span is at least the
                            // viewport height; then End goes at the bottom via
                            // GetTopRowForViewport. If End is not in view, End is placed at the
                            // bottom.
                            int End = Math.Min((a.End + 2), (sheetView.RowCount - 1));
                            if ((LastRowOrCol <= End) && (End <= RowOrColumn))
                            {
                                if ((a.Start < LastRowOrCol) || (a.Start > RowOrColumn))
                                {
                                    if (Width >= GetViewportHeight(activeViewportIndex, true))
                                    {
                                        SetViewportTopRow(activeViewportIndex, GetTopRowForViewport(activeViewportIndex, End), false);
                                        return;
                                    }
                                    SetViewportTopRow(activeViewportIndex, a.Start, false);
                                }
                            }
                            else
                            {
                                SetViewportTopRow(activeViewportIndex, GetTopRowForViewport(activeViewportIndex, End), false);
                            }
                        }
                    }
                }
                else
                {
                    // Column counterpart: RowOrColumn gets the far column (rightmost in
                    // left-to-right, leftmost in right-to-left) and LastRowOrCol the near one.
                    global::ColumnSegmentList columnViewport = GetColumnPane(activeViewportIndex, true);
                    global::ColumnSegment rowVpf = IsLeftToRight() ? columnViewport.GetRightmost(true) : columnViewport.GetLeftmost(true);
                    int RowOrColumn = -1;
                    if (rowVpf != null)
                    {
                        RowOrColumn = rowVpf.Index;
                    }
                    rowVpf = IsLeftToRight() ? columnViewport.GetLeftmost(true) : columnViewport.GetRightmost(true);
                    int LastRowOrCol = -1;
                    if (rowVpf != null)
                    {
                        LastRowOrCol = rowVpf.Index;
                    }
                    if ((-1 != LastRowOrCol) && (-1 != RowOrColumn))
                    {
                        bool atRange = ((LastRowOrCol <= a.Start) && (a.Start <= RowOrColumn)) || ((LastRowOrCol <= (a.End + 1)) && ((a.End + 1) <= RowOrColumn));
                        if (atRange)
                        {
                            // With c set, only Start is made visible, by making it the left column
                            // when it lies outside the view. The End + 2 logic below is skipped.
                            if (c)
                            {
                                bool flag12 = (a.Start < LastRowOrCol) || (a.Start > RowOrColumn);
                                if (flag12)
                                {
                                    SetViewportLeftColumn(activeViewportIndex, a.Start, false);
                                }
                            }
                            else
                            {
                                // Without c, columns follow the row rules: End is clamped to the
                                // last column. If End is out of view it becomes the last visible
                                // column; otherwise Start becomes the left column when it is out
                                // of view and the span fits the viewport.
                                int End = Math.Min((a.End + 2), (sheetView.ColumnCount - 1));
                                if ((LastRowOrCol > End) || (End > RowOrColumn))
                                {
                                    SetViewportLeftColumn(activeViewportIndex, GetLeftColumnForViewport(activeViewportIndex, End), false);
                                }
                                else if ((a.Start < LastRowOrCol) || (a.Start > RowOrColumn))
                                {
                                    if (Width >= GetViewportWidth(activeViewportIndex, true))
                                    {
                                        SetViewportLeftColumn(activeViewportIndex, GetLeftColumnForViewport(activeViewportIndex, End), false);
                                        return;
                                    }
                                    SetViewportLeftColumn(activeViewportIndex, a.Start, false);
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // Any non-expanded state lands here, but only a Collapsed group acts. When the
                // current top row (or left column) lies between Start and End + 1, the view jumps
                // back to Start so the collapsed group stays in view.
                int activeViewportIndex = b ? GetActiveRowViewportIndex() : GetActiveColumnViewportIndex();
                int LastRowOrCol;
                if (b)
                {
                    LastRowOrCol = GetViewportTopRow(activeViewportIndex);
                }
                else
                {
                    LastRowOrCol = GetViewportLeftColumn(activeViewportIndex);
                }
                if (((GroupState.Collapsed == a.State) && (a.Start <= LastRowOrCol)) && (LastRowOrCol <= (a.End + 1)))
                {
                    if (b)
                    {
                        SetViewportTopRow(activeViewportIndex, a.Start, false);
                    }
                    else
                    {
                        SetViewportLeftColumn(activeViewportIndex, a.Start, false);
                    }
                }
            }
        }

        internal void InvalidateRangeGroupArea()
        {
            // if we have a reference to the ralraNo then...
            if (spreadControl != null)
            {
                global::GridLayout2 rectangle = this.GetViewportLayout(true);
                int height = rectangle.RowBandHeight;
                if (height > 0)
                {
                    // Invalidates the horizontal band (column group area) across the viewport
                    // width. A zero height skips it.
                    this.spreadControl.Invalidate(new Rectangle(rectangle.ViewportX, rectangle.RowBandTop, rectangle.ViewportWidth, height));
                }
                int width = rectangle.ColumnBandWidth;
                if (width > 0)
                {
                    // Invalidates the vertical band (row group area) across the viewport height. A
                    // zero width skips it.
                    this.spreadControl.Invalidate(new Rectangle(rectangle.ColumnBandLeft, rectangle.ViewportY, rectangle.ColumnBandWidth, rectangle.ViewportHeight));
                }
            }
        }

        /// <summary>
        /// Maps point a to a level number in the level boxes: b true reads X for the row boxes,
        /// false reads Y for the column boxes. The number of boxes is the level count plus one, or
        /// 0 when there are no levels.
        /// </summary>
        private int GetRangeGroupLevelAt(Point a, bool b)
        {
            SheetView sheetView = GetSheetView();
            global::GridLayout2 rectangle = GetViewportLayout(true);
            IRangeGroupModel rangeGroupModel = sheetView.RangeGroupModel;
            int itemPosition = b ? a.X : a.Y;
            int groupLevelCount = ((IRangeGroupSupport)sheetView).GetRangeGroupLevels(b);
            groupLevelCount = ((groupLevelCount == 0) ? 0 : (groupLevelCount + 1));
            int num3 = b ? ((1 + rectangle.ColumnBandLeft)) : ((1 + rectangle.RowBandTop));
            if (!b || IsLeftToRight())
            {
                // Thresholds start one pixel inside the band and grow by one slot per level; the
                // first threshold at or past the point gives the level. Example: ColumnBandLeft 0,
                // w 15, X 20: threshold 1 fails (level 0), 16 fails (level 1), 31 succeeds, so 2
                // is returned. A point before the band's first pixel returns 0.
                for (int groupLevel = 0; groupLevel <= groupLevelCount; groupLevel++)
                {
                    if (itemPosition <= num3)
                    {
                        return groupLevel;
                    }
                    num3 += GetGroupLevelWidth();
                }
            }
            else
            {
                // For right-to-left rows the thresholds start at the band's right edge and move
                // left. Column boxes are never mirrored.
                num3 = (rectangle.ColumnBandLeft + rectangle.ColumnBandWidth) - 1;
                for (int groupLevel = 0; groupLevel <= groupLevelCount; groupLevel++)
                {
                    if (itemPosition >= num3)
                    {
                        return groupLevel;
                    }
                    num3 -= GetGroupLevelWidth();
                }
            }
            // Points past every slot also give 0, which HandleRangeGroupClick ignores.
            return 0;
        }

        private bool IsInRangeGroupArea(int a, int b)
        {
            global::GridLayout2 cellRect = GetViewportLayout(true);
            // flag: x lies within the row group band and y lies between TopEdge and the bottom of
            // the pane at index RowCount.
            bool flag = ((((cellRect.ColumnBandLeft <= a) && (a <= (cellRect.ColumnBandLeft + cellRect.ColumnBandWidth))) && (b <= (cellRect.GetRowStart(cellRect.RowCount) + cellRect.GetRowSize(cellRect.RowCount)))) && !(b < cellRect.TopEdge));
            // flag2: y lies within the column group band and x does not pass the far pane at index
            // ColumnCount. In left-to-right layout that means not beyond its right end; in
            // right-to-left layout not before its start.
            bool flag2 = IsLeftToRight() ? ((((cellRect.RowBandTop <= b) && (b <= (cellRect.RowBandTop + cellRect.RowBandHeight))) && !(a > (cellRect.GetColumnStart(cellRect.ColumnCount) + cellRect.GetColumnSize(cellRect.ColumnCount))))) : ((((cellRect.RowBandTop <= b) && (b <= (cellRect.RowBandTop + cellRect.RowBandHeight))) && !(a < cellRect.GetColumnStart(cellRect.ColumnCount))));
            return (flag | flag2);
        }

        private void HandleRangeGroupClick(RangeGroupHitTestInformation a, bool b, bool c)
        {
            SheetView sheetView = GetSheetView();
            int level = a.LevelValue;
            // Levels outside 1 to the level count plus one are ignored. This range matches the
            // boxes drawn by PaintRangeGroupLevelBoxes.
            bool flag10 = (level <= 0) || (level > (((IRangeGroupSupport)sheetView).GetRangeGroupLevels(b) + 1));
            if (flag10)
            {
                return;
            }
            if (c)
            {
                // If we are in editMode, we need to end the edit mode in order to expand or collapse
                if (this.spreadControl.AnnotationHandler.IsEditing)
                {
                    this.spreadControl.AnnotationHandler.EndTextEdit(this, false);
                }
                else
                {
                    // this will cancel any of the selection range if mouse released.
                    if (this.spreadControl.AnnotationHandler.AllowsTextEdit)
                    {
                        this.spreadControl.AnnotationHandler.EndRectangleSelection(true);
                    }
                }
                // With undo enabled, the level change goes through a
                // RangeGroupButtonClickUndoAction; otherwise ShowRangeGroupLevels is called
                // directly.
                if (AllowUndoInternal)
                {
                    UndoManager.PerformUndoAction(new RangeGroupButtonClickUndoAction(sheetView, level, b));
                }
                else
                {
                    ShowRangeGroupLevels(level, b);
                }
            }
            else
            {
                // When c is false nothing changes state. Only the clicked box's position is stored
                // in cachedLeft and cachedBottom, using the same coordinates
                // PaintRangeGroupLevelBoxes gives that box.
                this.cachedLeft = b ? this.GetLevelOffset(level) : this.GetRowGroupBarX();
                this.cachedBottom = b ? this.GetColumnGroupBarY() : this.GetGroupLevelPosition(level);
            }
        }

        /// <summary>
        /// Shows outline levels up to a for rows (b true) or columns. Models other than
        /// WorkSheetRangeGroupModel are updated through SyncRangeGroups. Worksheet models go
        /// through the worksheet's outline, followed by ResetLayout so the next layout reflects the
        /// new visibility.
        /// </summary>
        internal void ShowRangeGroupLevels(int a, bool b)
        {
            SheetView sheetView = GetSheetView();
            WorkSheetRangeGroupModel model = sheetView.Models.RangeGroupModel as WorkSheetRangeGroupModel;
            if (model == null)
            {
                SyncRangeGroups(sheetView, a, b);
            }
            else
            {
                global::SpreadWorksheet2 worksheet = sheetView.Worksheet;
                GrapeCity.Spreadsheet.Outline outline = b ? ((GrapeCity.Spreadsheet.LayoutManager)worksheet.Layout).RowOutline : ((GrapeCity.Spreadsheet.LayoutManager)worksheet.Layout).ColumnOutline;
                // The second argument is true only when a spread control exists and has range
                // group state listeners.
                outline.ShowLevels(a, (this.spreadControl != null) && this.spreadControl.HasRangeGroupStateListeners());
                this.ResetLayout();
            }
        }
    }
}
