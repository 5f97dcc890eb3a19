/*
 * Paints the per-cell decorations of a spreadsheet view onto a System.Drawing surface:
 * group-outline indents, note and comment indicators, filter, sort and corner buttons, selection
 * and focus outlines, cell content, rotated borders, sheet background images and the child sheets
 * expanded under a hierarchical row. Each method gets pixel geometry from its caller, either as
 * x/y/width/height or as a ColumnSegment and BandRange pair, and draws directly with the Graphics
 * it is given. Several methods read view-wide state shared across the partial class, such as the
 * drag-drop flags, the active-selection block and the regions cache. PaintImageLayout and
 * GetImageRectangle are static and work together: the second computes the on-screen area and
 * anchoring origin that the first tiles or places the image into.
 */
using System;

using System.Windows.Forms;

using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Win;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;

using Color = System.Drawing.Color;
using Point = System.Drawing.Point;
using Rectangle = System.Drawing.Rectangle;
using Size = System.Drawing.Size;

namespace FarPoint.Win.Spread
{
    public partial class SpreadView : System.Runtime.Serialization.ISerializable, IDisposable, IPageLayoutMetrics
    {
        /// <summary>
        /// Shifts x right and narrows width by the indent of every ancestor group of the row's
        /// group, but only for the indent column (or column 0 when includeFirstColumn is set).
        /// level counts the row's own group plus its ancestors, while indent sums only the
        /// ancestors. For example, a group whose parent and grandparent each have Indent 10 gives
        /// level 3 and indent 20, so x grows by 20 and width shrinks by 20. A top-level group gives
        /// level 1 and leaves x and width unchanged.
        /// </summary>
        private void GetGroupIndentOffsets(ref int x, ref int width, bool reversed, FarPoint.Win.Spread.Model.IGroupSupport groupSupport, int column, int indentColumn, int row, bool includeFirstColumn, SheetView sheet)
        {
            if (groupSupport != null)
            {
                if (column == indentColumn || (includeFirstColumn && column == 0))
                {
                    //find Grouplevel
                    int level = 0;
                    int indent = 0;
                    FarPoint.Win.Spread.Model.Group group = groupSupport.GetGroup(row);
                    // Walks up the Parent chain. The group is counted before moving to its parent,
                    // and the indent is read only after the move, so the row's own group never
                    // adds indent.
                    while (group != null)
                    {
                        level++;
                        group = group.Parent;
                        if (group != null)
                        {
                            GroupInfo info = GetGroupInfoForGroup(group, sheet);
                            indent += info.Indent;
                        }
                    }
                    if (level > 1)
                    {
                        x = x + indent;
                        width = width - indent;
                    }
                }
            }
        }

        /// <summary>
        /// Draws the cell's grid lines inset by the summed Indent of every ancestor group of the
        /// row's group. The inset applies only in the indent column, or in column 0 when
        /// includeFirstColumn is set; with no groupSupport or no group, the grid lines cover the
        /// full cell.
        /// </summary>
        private void PaintCellWithGroupIndent(System.Drawing.Graphics g, int x, int y, int width, int height, int row, int column, int indentColumn, bool includeFirstColumn, SheetView sheet, GridLine horizontalGridLine, GridLine verticalGridLine, Appearance appearance, bool option, FarPoint.Win.Spread.Model.IGroupSupport groupSupport)
        {
            int left = x;
            int indentedWidth = width;
            if (groupSupport != null)
            {
                if (column == indentColumn || (includeFirstColumn && column == 0))
                {
                    //find Grouplevel
                    FarPoint.Win.Spread.Model.Group group = groupSupport.GetGroup(row);
                    if (group != null)
                    {
                        // Starts at the parent, so the row's own group contributes no indent,
                        // matching GetGroupIndentOffsets.
                        for (FarPoint.Win.Spread.Model.Group parent = group.Parent; parent != null; parent = parent.Parent)
                        {
                            GroupInfo info = GetGroupInfoForGroup(parent, sheet);
                            // Left-to-right moves the left edge and narrows the width.
                            // Right-to-left keeps the left edge and only narrows, so the indent
                            // comes off the right side of the cell.
                            if (IsLeftToRight())
                            {
                                left += info.Indent;
                            }
                            indentedWidth -= info.Indent;
                        }
                    }
                }
            }
            DrawGridLines(g, left, y, indentedWidth, height, horizontalGridLine, verticalGridLine, appearance.BackColor, option, appearance.IsGrayscale);
        }

        /// <summary>
        /// Draws the small corner marker that flags a note, legacy comment or threaded comment on a
        /// cell. It first settles which cell owns the note and which style applies, then picks a
        /// renderer and a size, and finally places the marker either against header bounds (span
        /// mode 0) or against the segment and band of a body cell, on the leading or trailing side.
        /// </summary>
        private void PaintNoteIndicator(System.Drawing.Graphics g, int x, int y, int width, int height, int row, int column, int headerX, int headerY, int headerWidth, int headerHeight, SheetView sheet, Color color, NoteIndicatorPosition position, Size size, CellSpanInfo span, ColumnSegment segment, BandRange band, string noteText, int leftInset, int rightInset, int topInset, int leftAdjust, int rightAdjust, int topAdjust, int minLeft, int minRight, int minTop, bool leading, float zoom, int noteRow, int noteColumn, bool merged, int offsetX, int offsetY)
        {
            // In header view the marker always belongs to the painted row and column, so any note
            // coordinates passed in are replaced.
            if (span != null && span.Mode == 0)
            {
                noteRow = row;
                noteColumn = column;
            }
            if (span != null && span.Mode != 0)
            {
                // For a span whose note anchor is another cell, that anchor's style supplies the
                // colour, size and position, so the marker looks the same as on the anchor cell.
                if (noteRow != row || noteColumn != column)
                {
                    StyleExtendData extendData = sheet.GetCellStyle(noteRow, noteColumn);
                    if (extendData != null)
                    {
                        color = extendData.NoteIndicatorColor;
                        size = extendData.NoteIndicatorSize;
                        position = extendData.NoteIndicatorPosition;
                    }
                }
            }
            if (showNoteIndicators)
            {
                if (noteRow > -1 && noteColumn > -1)
                {
                    // The worksheet comment objects are consulted only when the enhanced shape
                    // engine is on and the data model has no grouping; otherwise both comment
                    // lookups stay null and only the sheet note and note text decide whether a
                    // marker is drawn.
                    bool useShapeEngine = this.spreadControl.Features.EnhancedShapeEngine && !(sheet.DataModel is FarPoint.Win.Spread.Model.IGroupSupport);
                    GrapeCity.Spreadsheet.ICommentThreaded threadedComment = useShapeEngine ? sheet.AsWorksheet().Cells[sheet.GetModelRowFromViewRow(noteRow), sheet.GetModelColumnFromViewColumn(noteColumn)].CommentThreaded : null;
                    // True while this exact cell is the one currently being commented on in the
                    // same worksheet, so the marker shows even before a comment object exists.
                    bool isCommenting = !_commentingCell.IsEmpty && _commentingCell.Worksheet == sheet.Worksheet && _commentingCell.Range.Row == noteRow && _commentingCell.Range.Column == noteColumn;
                    bool isThreaded = isCommenting || (threadedComment != null && !((GrapeCity.Spreadsheet.CommentBase)threadedComment).IsLegacyComment());
                    GrapeCity.Spreadsheet.IComment comment = useShapeEngine ? sheet.AsWorksheet().Cells[sheet.GetModelRowFromViewRow(noteRow), sheet.GetModelColumnFromViewColumn(noteColumn)].Comment : null;
                    // A marker is drawn when any source has content: a threaded comment, an active
                    // commenting session, a sheet note, note text (unless suppressed) or a legacy
                    // comment.
                    if (threadedComment != null || isCommenting || (sheet.GetNote(noteRow, noteColumn) != null) || ((!suppressNoteText) && !(string.IsNullOrEmpty(noteText)) || comment != null))
                    {
                        if (isThreaded)
                        {
                            // Threaded comments and the active commenting cell override the styled
                            // colour with one fixed colour.
                            color = Color.FromArgb(255, 189, 103, 201);
                        }
                        // Unless legacy style behaviour is on, comment markers get fixed sizes
                        // regardless of the style: 10 while commenting, 8 for a threaded comment
                        // and 6 for a legacy comment. Plain notes keep the styled size.
                        if ((spreadControl.LegacyBehaviors & LegacyBehaviors.Style) == 0)
                        {
                            if (isCommenting || threadedComment != null)
                            {
                                size.Width = size.Height = isThreaded ? (isCommenting ? 10 : 8) : 6;
                            }
                        }
                        // The marker size is scaled by zoom through DoubleMath.CeilingRounded and
                        // then clamped to the header extent. For example, size 6 at zoom 2 gives
                        // 12, which a headerWidth of 10 cuts to 10.
                        int indicatorWidth = System.Math.Min(DoubleMath.CeilingRounded(((float)(size.Width)) * zoom), headerWidth);
                        int indicatorHeight = System.Math.Min(DoubleMath.CeilingRounded(((float)(size.Height)) * zoom), headerHeight);

                        // points holds an x,y adjustment (indexes 0 and 1) that is added to
                        // whichever anchor corner is chosen below.
                        int[] points = CalculateNoteIndicatorPoints(leading, band, segment, span, position, indicatorWidth, indicatorHeight, merged, offsetX, offsetY);

                        // Plain notes use the default note renderer. Active and threaded comments
                        // use the skin's comment renderers, and legacy comments use
                        // NoteIndicatorRenderer. The result is null when the chosen renderer lacks
                        // INoteIndicatorRenderer2, which sends painting to the fallback after this
                        // block.
                        INoteIndicatorRenderer2 renderer = (threadedComment == null && !isCommenting && comment == null ? defaultNoteRenderer : isThreaded ? (isCommenting ? spreadControl.ActiveSkin.ActiveCommentIndicatorRenderer : spreadControl.ActiveSkin.ThreadedCommentIndicatorRenderer) : NoteIndicatorRenderer) as INoteIndicatorRenderer2;
                        if (renderer != null)
                        {
                            // Renderers are tried from richest to plainest:
                            // INoteIndicatorRenderer4 also takes position, a leading flag and
                            // zoom; INoteIndicatorRenderer3 takes position and the leading flag;
                            // INoteIndicatorRenderer2 takes only the bounds and colour. The same
                            // order is repeated in each of the four placement branches.
                            INoteIndicatorRenderer4 renderer4 = renderer as INoteIndicatorRenderer4;
                            if ((span != null) && (span.Mode == 0) /*headerView*/)
                            {
                                // A leading marker sits at the header's left edge. A trailing
                                // marker is right-aligned by adding headerWidth and subtracting
                                // indicatorWidth.
                                if (leading)
                                {
                                    if (renderer4 != null)
                                    {
                                        renderer4.Paint(g, headerX + points[0], headerY + points[1], indicatorWidth, indicatorHeight, color, position, true, zoom);
                                    }
                                    else
                                    {
                                        var renderer3 = renderer as INoteIndicatorRenderer3;
                                        if (renderer3 != null)
                                        {
                                            renderer3.Paint(g, headerX + points[0], headerY + points[1], indicatorWidth, indicatorHeight, color, position, true);
                                        }
                                        else
                                        {
                                            renderer.Paint(g, headerX + points[0], headerY + points[1], indicatorWidth, indicatorHeight, color);
                                        }
                                    }
                                }
                                else
                                {
                                    if (renderer4 != null)
                                    {
                                        renderer4.Paint(g, headerX + headerWidth - indicatorWidth + points[0], headerY + points[1], indicatorWidth, indicatorHeight, color, position, false, zoom);
                                    }
                                    else
                                    {
                                        var renderer3 = renderer as INoteIndicatorRenderer3;
                                        if (renderer3 != null)
                                        {
                                            renderer3.Paint(g, headerX + headerWidth - indicatorWidth + points[0], headerY + points[1], indicatorWidth, indicatorHeight, color, position, false);
                                        }
                                        else
                                        {
                                            renderer.Paint(g, headerX + headerWidth - indicatorWidth + points[0], headerY + points[1], indicatorWidth, indicatorHeight, color);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // The content box starts after the larger of the minimum margin
                                // and the inset reduced by its adjustment. For example,
                                // segment.Start 100, Width 80, minLeft 1, leftInset 3, leftAdjust
                                // 0, minRight 1, rightInset 2 and rightAdjust 0 give indicatorX
                                // 103 and innerWidth 75. A trailing marker of width 6 then starts
                                // at 103 + 75 - 6 = 172, before points[0] is added.
                                int indicatorX = segment.Start + System.Math.Max(minLeft, leftInset - leftAdjust);
                                int indicatorY = band.Start + System.Math.Max(minTop, topInset - topAdjust);
                                int innerWidth = System.Math.Max(0, segment.Width - System.Math.Max(minLeft, leftInset - leftAdjust) - System.Math.Max(minRight, rightInset - rightAdjust));
                                // In virtual row mode the segment and band geometry is set aside
                                // and the marker is placed against the x, y and width passed in.
                                if (isVirtualRowMode)
                                {
                                    indicatorX = x;
                                    indicatorY = y;
                                    innerWidth = width;
                                }
                                if (leading)
                                {
                                    if (renderer4 != null)
                                    {
                                        renderer4.Paint(g, indicatorX + points[0], indicatorY + points[1], indicatorWidth, indicatorHeight, color, position, true, zoom);
                                    }
                                    else
                                    {
                                        var renderer3 = renderer as INoteIndicatorRenderer3;
                                        if (renderer3 != null)
                                        {
                                            renderer3.Paint(g, indicatorX + points[0], indicatorY + points[1], indicatorWidth, indicatorHeight, color, position, true);
                                        }
                                        else
                                        {
                                            renderer.Paint(g, indicatorX + points[0], indicatorY + points[1], indicatorWidth, indicatorHeight, color);
                                        }
                                    }
                                }
                                else
                                {
                                    if (renderer4 != null)
                                    {
                                        renderer4.Paint(g, indicatorX + innerWidth - indicatorWidth + points[0], indicatorY + points[1], indicatorWidth, indicatorHeight, color, position, false, zoom);
                                    }
                                    else
                                    {
                                        INoteIndicatorRenderer3 renderer3 = renderer as INoteIndicatorRenderer3;
                                        if (renderer3 != null)
                                        {
                                            renderer3.Paint(g, indicatorX + innerWidth - indicatorWidth + points[0], indicatorY + points[1], indicatorWidth, indicatorHeight, color, position, false);
                                        }
                                        else
                                        {
                                            renderer.Paint(g, indicatorX + innerWidth - indicatorWidth + points[0], indicatorY + points[1], indicatorWidth, indicatorHeight, color);
                                        }
                                    }
                                }
                            }

                            // Returning here keeps the fallback below from drawing a second
                            // marker.
                            return;
                        }

                        // Reached only when the chosen renderer is not an INoteIndicatorRenderer2.
                        // NoteIndicatorRenderer then paints without the colour argument and always
                        // on the trailing side, whatever leading says.
                        if ((span != null) && (span.Mode == 0) /*headerView*/)
                        {
                            NoteIndicatorRenderer.Paint(g, headerX + headerWidth - indicatorWidth + points[0], headerY + points[1], indicatorWidth, indicatorHeight);
                        }
                        else
                        {
                            int indicatorX = segment.Start + System.Math.Max(minLeft, leftInset - leftAdjust);
                            int indicatorY = band.Start + System.Math.Max(minTop, topInset - topAdjust);
                            int innerWidth = System.Math.Max(0, segment.Width - System.Math.Max(minLeft, leftInset - leftAdjust) - System.Math.Max(minRight, rightInset - rightAdjust));
                            NoteIndicatorRenderer.Paint(g, indicatorX + innerWidth - indicatorWidth + points[0], indicatorY + points[1], indicatorWidth, indicatorHeight);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Draws an L-shaped mark in the bottom-right corner of bounds (bottom-left when the
        /// control is right-to-left) and records the mark's rectangle in cachedRegions, keyed to
        /// this cell and its viewports. markSize scales with ScaleDimensionX but never drops below
        /// 2 pixels.
        /// </summary>
        private void PaintCornerButton(Rectangle bounds, System.Drawing.Graphics g, int row, int column, int rowViewportIndex, int columnViewportIndex)
        {
            int markSize = System.Math.Max(2, (int)(spreadControl.ActiveSkin.CornerMarkSize * ScaleDimensionX));
            Rectangle markBounds;
            int cornerSize = markSize;
            System.Drawing.Brush brush = spreadControl.ActiveSkin.CornerMarkBrush;
            int lineWidth = 2;
            // Without a skin brush the mark is black and keeps the unscaled 2-pixel stroke. With a
            // skin brush the stroke scales with ScaleDimensionX but stays at least 1 pixel.
            if (brush == null)
            {
                brush = System.Drawing.Brushes.Black;
            }
            else
            {
                lineWidth = (int)(Math.Max(1F, lineWidth * ScaleDimensionX));
            }
            if (spreadControl.RightToLeft == System.Windows.Forms.RightToLeft.Yes)
            {
                markBounds = new Rectangle(bounds.Left, bounds.Bottom - cornerSize, cornerSize, cornerSize);
                // Two fills make up the L: a horizontal bar along the bottom edge and a vertical
                // bar along the outer side edge, each cornerSize long and lineWidth thick.
                g.FillRectangle(brush, bounds.Left, bounds.Bottom - lineWidth, cornerSize, lineWidth);
                g.FillRectangle(brush, bounds.Left, bounds.Bottom - cornerSize, lineWidth, cornerSize);
            }
            else
            {
                markBounds = new Rectangle(bounds.Right - cornerSize, bounds.Bottom - cornerSize, cornerSize, cornerSize);
                g.FillRectangle(brush, bounds.Right - cornerSize, bounds.Bottom - lineWidth, cornerSize, lineWidth);
                g.FillRectangle(brush, bounds.Right - lineWidth, bounds.Bottom - cornerSize, lineWidth, cornerSize);
            }
            CellBounds cellBounds = new CellBounds(rowViewportIndex, columnViewportIndex, row, column);
            // Storing by rectangle means a later paint of the same cell at the same place replaces
            // the entry instead of adding a second one.
            cachedRegions[markBounds] = cellBounds;
        }

        /// <summary>
        /// Draws the dropdown button of a table header cell, or the corner resize mark of a table,
        /// or an auto-filter arrow with its filter and sort state. Table cells are handled first;
        /// the sheet auto-filter is consulted only when the cell belongs to no table. buttonX,
        /// buttonY, buttonWidth and buttonHeight give the button rectangle, and x, y, width and
        /// height give the cell used for hit testing.
        /// </summary>
        private void PaintFilterButton(System.Drawing.Graphics g, int x, int y, int width, int height, int row, int column, int rowViewportIndex, int columnViewportIndex, int buttonX, int buttonY, int buttonWidth, int buttonHeight, SheetView sheet, bool enabled, Appearance appearance)
        {
            TableView tv = sheet.GetTable(row, column);
            // This flag is read from the workbook's LegacyBehaviors.Protect bit and feeds the
            // editable check passed to DrawFilterSortButton below.
            bool isProtected = (sheet.Worksheet.WorkbookImpl.LegacyBehaviors & LegacyBehaviors.Protect) != 0;
            if (tv != null)
            {
                //draw buttons
                Point hitPoint = new Point(
                    this.spreadControl.RightToLeft == System.Windows.Forms.RightToLeft.Yes ? x + 1 : x + width - 1,
                    y + height - 1);
                // The hit point is the cell's bottom inner pixel on the trailing side
                // (bottom-right, or bottom-left in right-to-left), where the table's resize handle
                // would be. A null result means the table gives no button for this cell.
                CellHitResult hit = GetButtonHitInfo(tv, row, column, x, y, width, height, hitPoint);
                if (hit == null)
                {
                    return;
                }
                if (hit.IsHeaderRow)
                {
                    //draw ListBoxButton
                    if (tv.FilterButtonVisible)
                    {
                        Rectangle rect = new Rectangle(buttonX, buttonY, buttonWidth, buttonHeight);
                        // Any one of three conditions counts as editable: the legacy protect bit,
                        // an unlocked AutoFilter permission or an unlocked Sort permission. The
                        // final argument to DrawFilterSortButton is true only on a protected sheet
                        // where none of these holds and enabled is true.
                        bool isTableSheetEditable = isProtected || IsSheetUnlockedFor(sheet.Worksheet, GrapeCity.Spreadsheet.WorksheetLocks.AutoFilter) || IsSheetUnlockedFor(sheet.Worksheet, GrapeCity.Spreadsheet.WorksheetLocks.Sort);
                        DrawFilterSortButton(g, rowViewportIndex, columnViewportIndex, FilterState.None, SortState.None, tv, rect, row, column, sheet.Protect && !isTableSheetEditable && enabled);
                    }
                }
                else if (hit.InResizeHandle)
                {
                    Rectangle rect = new Rectangle(buttonX, buttonY, buttonWidth, buttonHeight);
                    PaintCornerButton(rect, g, row, column, rowViewportIndex, columnViewportIndex);
                }
            }
            else if (((GrapeCity.Spreadsheet.Worksheet)sheet.Worksheet).AutoFilter != null)
            {
                //drawing arrows in autofilter
                AutoFilterAdapter autoFilter = (AutoFilterAdapter)((GrapeCity.Spreadsheet.Worksheet)sheet.Worksheet).AutoFilter;
                // With column mapping on, sort keys are model columns and must be converted to
                // view columns before being compared with the painted column.
                bool isReversed = sheet.HasColumnMapping;
                if (autoFilter.IsSheetRangeHeaderRowFilter(row, column))
                {
                    Rectangle rect = new Rectangle(buttonX, buttonY, buttonWidth, buttonHeight);
                    FilterState fs = FilterState.None;
                    // The filter column is found by offsetting the painted column from the filter
                    // range's first column. Its ActiveFilter decides active or inactive, and the
                    // control's Enabled state picks the disabled variant.
                    if (autoFilter[column - autoFilter.Range.Column].ActiveFilter != null)
                    {
                        //active filter
                        if (spreadControl.Enabled)
                        {
                            fs = FilterState.FilterActive;
                        }
                        else
                        {
                            fs = FilterState.FilterActiveDisabled;
                        }
                    }
                    else
                    {
                        //inactive filter
                        if (spreadControl.Enabled)
                        {
                            fs = FilterState.FilterInactive;
                        }
                        else
                        {
                            fs = FilterState.FilterInactiveDisabled;
                        }
                    }

                    {
                        SortState ss = SortState.None;
                        GrapeCity.Spreadsheet.Sort sort = autoFilter.Sort;
                        if (sort.Count != 0)
                        {
                            // Every sort field is checked and a later match on the same column
                            // overwrites an earlier one, so the last matching field decides
                            // between ascending and descending.
                            for (int index = 0, count = sort.Count; index < count; index++)
                            {
                                GrapeCity.Spreadsheet.ISortField sortField = ((GrapeCity.Spreadsheet.ISort)sort).SortFields[index];
                                int sortColumn;
                                sortColumn = isReversed ? sheet.GetViewColumnFromModelColumn(sortField.Key.Column) : sortField.Key.Column;
                                if (sortColumn == column)
                                {
                                    ss = sortField.Order == GrapeCity.Spreadsheet.SortOrder.Ascending ? SortState.Ascending : SortState.Descending;
                                }
                            }
                        }
                        bool isTableSheetEditable = isProtected || IsSheetUnlockedFor(sheet.Worksheet, GrapeCity.Spreadsheet.WorksheetLocks.AutoFilter) || IsSheetUnlockedFor(sheet.Worksheet, GrapeCity.Spreadsheet.WorksheetLocks.Sort);

                        DrawFilterSortButton(g, rowViewportIndex, columnViewportIndex, fs, ss, null, rect, row, column, sheet.Protect && !isTableSheetEditable && enabled);
                    }
                }
            }
        }

        /// <summary>
        /// Paints the selection overlay through SelectionRenderer for a selected cell that is not
        /// the active cell, and only when the selection style includes the renderer
        /// (SelectionRenderer or Both). Both branches end in a PaintSelection call with the same
        /// bounds.
        /// </summary>
        private void PaintSelectionRenderer(System.Drawing.Graphics g, int x, int y, int width, int height, bool showSelection, bool isSelected, bool isActive, SelectionStyles style)
        {
            if (showSelection && isSelected && !isActive)
            {
                if (style == SelectionStyles.SelectionRenderer || style == SelectionStyles.Both)
                {
                    if (SelectionRenderer != null)
                    {
                        if (SelectionRenderer is ISelectionPainter)
                        {
                            ((ISelectionPainter)SelectionRenderer).PaintSelection(g, x, y, width, height);
                        }
                        else
                        {
                            SelectionRenderer.PaintSelection(g, x, y, width, height);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Draws focus, drag-drop and selection outlines for one cell through the skin's focus
        /// renderer, or the fallback renderer when the skin has none. Nothing is drawn when
        /// HasSheetView() is true, without focus, while an editor control exists or in permanent
        /// edit mode. The renderer's four boolean arguments choose which sides of the cell get an
        /// edge, so drawing each cell with only its outer-edge flags set builds one outline around
        /// a whole block. An EdgeFocusIndicatorRenderer's Style is set before each paint and reset
        /// to Box before the block, lock and selection outlines.
        /// </summary>
        private void PaintFocusIndicator(System.Drawing.Graphics g, int x, int y, int width, int height, bool rightToLeft, int row, int column, bool hasFocus, int rowViewportIndex, int columnViewportIndex, CellSpanInfo span, ColumnSegment segment, BandRange band, int blockColumn, int blockRow, int blockColumnCount, int blockRowCount)
        {
            if (HasSheetView())
            {
                return;
            }
            if ((hasFocus & (editorControl == null)) && !EditModePermanentInternal)
            {
                // For a spanned body cell the outline uses the span's full segment and band and
                // their origin row and column, instead of the single cell passed in.
                if (span != null && span.Mode != 0)
                {
                    row = band.Origin;
                    column = segment.Index;
                    x = segment.Start;
                    y = band.Start;
                    width = segment.Width;
                    height = band.Count;
                }
                IFocusIndicatorRenderer renderer = this.spreadControl.ActiveSkin.FocusIndicatorRenderer != null ? this.spreadControl.ActiveSkin.FocusIndicatorRenderer : fallbackFocusIndicatorRenderer;

                bool dropIndicatorHandled = false;
                // During a move (copy key not held), lastFocusIndex2 is the drop target row or
                // column, and -1 means there is no target yet. Once a target exists,
                // dropIndicatorHandled keeps the block box below from being drawn.
                if (isDragDropActive && !isCopyKeyDown)
                {
                    if (isMovingTableRows || isColumnSelectionActive)
                    {
                        if (lastFocusIndex2 != -1)
                        {
                            dropIndicatorHandled = true;
                            bool rowIndicatorPainted = false;
                            if (isMovingTableRows)
                            {
                                // The row line is drawn on the target row. It is also drawn on the
                                // viewport's top row when a downward move targets the row just
                                // above it, and on the row above the viewport's bottom row when an
                                // upward move targets the row just below that. This keeps the line
                                // visible when the target is scrolled just out of view.
                                if (lastFocusIndex2 == band.Origin || (dragSourceRow < lastFocusIndex2 && lastFocusIndex2 == band.Origin - 1 && band.Origin == this.GetViewportTopRow(rowViewportIndex)) || (dragSourceRow > lastFocusIndex2 && lastFocusIndex2 == band.Origin + 1 && band.Origin + 1 == this.GetViewportBottomRow(rowViewportIndex)))
                                {
                                    // Only cells inside the dragged block's columns, starting at
                                    // dragSourceColumn and spanning blockColumnCount, get the
                                    // line, and nothing is drawn when the target is the source
                                    // row.
                                    if (lastFocusIndex2 != dragSourceRow && segment.Index >= dragSourceColumn && segment.Index < (dragSourceColumn + blockColumnCount))
                                    {
                                        bool bottomSide;
                                        // The line goes on the top edge when the target is the row
                                        // above, on the bottom edge when it is the row below, and
                                        // otherwise on the bottom when moving down and on the top
                                        // when moving up.
                                        if (lastFocusIndex2 == band.Origin - 1)
                                            bottomSide = false;
                                        else if (lastFocusIndex2 == band.Origin + 1)
                                            bottomSide = true;
                                        else
                                            bottomSide = dragSourceRow < lastFocusIndex2;
                                        bool leftEdge = false;
                                        bool rightEdge = false;
                                        var rowEdgeRenderer = renderer as EdgeFocusIndicatorRenderer;
                                        if (rowEdgeRenderer != null)
                                        {
                                            rowEdgeRenderer.Style = EdgeFocusIndicatorRenderer.FocusStyle.Horizontal;
                                            // With an edge renderer, the first and last visible
                                            // columns of the block also get side edges, closing
                                            // the line's ends. Right-to-left swaps those two
                                            // sides.
                                            leftEdge = column == this.GetVisibleColumn(blockColumn, false, false);
                                            rightEdge = column == this.FindPreviousVisibleColumn((blockColumn + blockColumnCount) - 1, false, false);
                                        }
                                        if (rightToLeft)
                                        {
                                            bool swap = leftEdge;
                                            leftEdge = rightEdge;
                                            rightEdge = swap;
                                        }
                                        renderer.Paint(g, segment.Start, band.Start, segment.Width, band.Count, leftEdge, !bottomSide, rightEdge, bottomSide ? true : false);
                                        rowIndicatorPainted = true;
                                    }
                                }
                            }
                            // Column moves mirror the row case: the target column, or the
                            // viewport's edge column when the target lies just outside it, within
                            // the dragged block's rows. This is skipped when a row line was
                            // already drawn for this cell.
                            if (!rowIndicatorPainted && isColumnSelectionActive && (lastFocusIndex2 == segment.Index || (dragSourceColumn < lastFocusIndex2 && lastFocusIndex2 == segment.Index - 1 && segment.Index == this.GetViewportLeftColumn(columnViewportIndex)) || (dragSourceColumn > lastFocusIndex2 && lastFocusIndex2 == segment.Index + 1 && segment.Index + 1 == this.GetViewportRightColumn(columnViewportIndex))) && (lastFocusIndex2 != dragSourceColumn) && ((band.Origin >= dragSourceRow) && (band.Origin < (dragSourceRow + blockRowCount))))
                            {
                                bool movingRight = dragSourceColumn < lastFocusIndex2;
                                bool leftSide;
                                // The line goes on the left when the target is the column to the
                                // left, on the right when it is the column to the right, and
                                // otherwise on the right when moving right. Right-to-left swaps
                                // the left and right arguments.
                                if (lastFocusIndex2 == segment.Index - 1)
                                    leftSide = true;
                                else if (lastFocusIndex2 == segment.Index + 1)
                                    leftSide = false;
                                else
                                    leftSide = !movingRight;
                                bool topEdge = false;
                                bool bottomEdge = false;
                                var columnEdgeRenderer = renderer as EdgeFocusIndicatorRenderer;
                                if (columnEdgeRenderer != null)
                                {
                                    columnEdgeRenderer.Style = EdgeFocusIndicatorRenderer.FocusStyle.Vertical;
                                    topEdge = row == this.FindVisibleRow(blockRow, false);
                                    bottomEdge = row == this.FindPreviousVisibleRow((blockRow + blockRowCount) - 1, false);
                                }
                                renderer.Paint(g, segment.Start, band.Start, segment.Width, band.Count, rightToLeft ? !leftSide : leftSide, topEdge, rightToLeft ? leftSide : !leftSide, bottomEdge);
                            }
                        }
                    }
                }
                // Without a drop line, a drag draws a box around the block. Each cell sets only
                // the flags for the block edges it lies on; in right-to-left the first and last
                // block columns trade the left and right flags.
                if (!dropIndicatorHandled && isDragDropActive && (blockRow <= band.Origin) && (band.Origin < (blockRow + blockRowCount)))
                {
                    if (blockColumn <= segment.Index)
                    {
                        if (segment.Index < (blockColumn + blockColumnCount))
                        {
                            var blockRenderer = renderer as EdgeFocusIndicatorRenderer;
                            if (blockRenderer != null)
                            {
                                blockRenderer.Style = EdgeFocusIndicatorRenderer.FocusStyle.Box;
                            }
                            renderer.Paint(g, segment.Start, band.Start, segment.Width, band.Count, rightToLeft ? (segment.Index == ((blockColumn + blockColumnCount) - 1)) : (segment.Index == blockColumn), band.Origin == blockRow, rightToLeft ? (segment.Index == blockColumn) : (segment.Index == ((blockColumn + blockColumnCount) - 1)), (band.Origin == ((blockRow + blockRowCount) - 1)));
                        }
                    }
                }
                {
                    // Resets an edge renderer to Box so the lock and selection outlines below, and
                    // later calls, do not inherit the Horizontal or Vertical style set for a drop
                    // line.
                    var boxRenderer = renderer as EdgeFocusIndicatorRenderer;
                    if (boxRenderer != null)
                    {
                        boxRenderer.Style = EdgeFocusIndicatorRenderer.FocusStyle.Box;
                    }
                }
                // While cell editing is locked, cells inside the block get the block's outer
                // edges. Unlike the drag box, this uses the possibly span-adjusted row, column and
                // x/y bounds.
                if (isCellEditLocked && blockRow <= row && row < blockRow + blockRowCount && blockColumn <= column && column < blockColumn + blockColumnCount)
                {
                    renderer.Paint(g, x, y, width, height, rightToLeft ? column == blockColumn + blockColumnCount - 1
                        : column == blockColumn, row == blockRow, rightToLeft ? column == blockColumn
                        : column == blockColumn + blockColumnCount - 1, row == blockRow + blockRowCount - 1);
                }

                // Cells inside the active selection rectangle (start row and column plus row and
                // column spans) get edges from their position in it. In right-to-left the first
                // and third flags are exchanged.
                if (hasActiveSelection && selectionStartRow2 <= row && row < selectionStartRow2 + selectionRowSpan && selectionStartColumn2 <= column && column < selectionStartColumn2 + selectionColumnSpan)
                {
                    bool top = column == selectionStartColumn2;
                    bool left = row == selectionStartRow2;
                    bool bottom = column == selectionStartColumn2 + selectionColumnSpan - 1;
                    bool right = row == selectionStartRow2 + selectionRowSpan - 1;
                    if (rightToLeft)
                        renderer.Paint(g, x, y, width, height, bottom, left, top, right);
                    else
                        renderer.Paint(g, x, y, width, height, top, left, bottom, right);
                }
            }
        }

        /// <summary>
        /// Widens rect by the absolute value of the horizontal or the vertical offset, chosen by
        /// vertical, and moves it left when that offset is negative, so the rectangle grows toward
        /// the side the offset points to. For example, X 50 and Width 40 become X 40 and Width 50
        /// for an offset of -10, and X 50 and Width 50 for +10. Only X and Width change in both
        /// directions.
        /// </summary>
        private void InflateRectForDirection(ref Rectangle rect, bool vertical, int horizontalOffset, int verticalOffset)
        {
            int offset = vertical ? verticalOffset : horizontalOffset;
            if (offset < 0)
                rect.X += offset;
            rect.Width += System.Math.Abs(offset);
        }

        /// <summary>
        /// Paints a cell's value through its renderer, using universal cell types' PaintContent
        /// when the renderer has it and ITextOrientationSupport2.PaintText otherwise. renderer must
        /// implement ITextOrientationSupport2, since the direct cast throws InvalidCastException
        /// for any other renderer.
        /// </summary>
        private void PaintCellContent(SpreadCellPainter painter, FarPoint.Win.Spread.CellType.IRenderer renderer, bool showSelection, SelectionStyles selectionStyle, RalraNo spread, bool paintDisabled, int horizontalOffset, int verticalOffset, Rectangle rect, bool vertical, bool isPrinting, CellPaintContext context)
        {
            System.Drawing.Graphics graphics = ((GrapeCity.Spreadsheet.Win.SpreadWindowGraphics)(painter.WindowGraphics)).DeviceContext as System.Drawing.Graphics;
            object value = context.Context;
            bool isReadOnly = context.IsReadOnly;
            bool isMerged = context.IsMerged;
            bool isLocked = context.IsLocked;
            Appearance appearance = context.CellAppearance;
            FarPoint.Win.Spread.CellType.ITextOrientationSupport2 textRenderer = (FarPoint.Win.Spread.CellType.ITextOrientationSupport2)renderer;
            ExtraRendererSettings settings = context.ExtraSettings;
            // When the view's dimension scale differs from its zoom on screen, the appearance's
            // fonts are backed up here and restored after painting, so scaling applied while
            // painting does not remain on the shared appearance.
            bool scaled = (this.ScaleDimensionX != this.ZoomFactor && !isPrinting);
            appearance.ScaleDimensionX = spreadControl.EffectiveZoomFactor;
            if (scaled)
                appearance.BackupFonts();
            // An offset counts only when both are nonzero: they are the leans of this rotated cell
            // and the next (ColumnSpanLayout.Offsets), as isViewMerged in 044 SpreadView.PaintCellContent.
            bool hasOffset = horizontalOffset != 0 && verticalOffset != 0;

            FarPoint.Win.Spread.CellType.IUniversalCellType universalCellType = textRenderer as FarPoint.Win.Spread.CellType.IUniversalCellType;
            bool painted = false;
            // A selected, merged, unlocked cell whose selection style is SelectionRenderer or None
            // is painted with the selected flag false. The renderer overlay, or nothing at all,
            // shows the selection instead of the text renderer.
            if (showSelection && isMerged && !isLocked)
            {
                if (selectionStyle == SelectionStyles.SelectionRenderer || selectionStyle == SelectionStyles.None)
                {
                    if (universalCellType != null)
                    {
                        // Universal cell types get the widening as a larger rectangle, while text
                        // renderers get hasOffset and the offset as arguments instead.
                        if (hasOffset)
                        {
                            this.InflateRectForDirection(ref rect, vertical, horizontalOffset, verticalOffset);
                        }
                        universalCellType.PaintContent(painter, rect, value, ref context.ConditionalResult);
                    }
                    else
                    {
                        // Text is drawn as disabled when the spread control is disabled, or when
                        // paintDisabled is set and the cell is read-only.
                        textRenderer.PaintText(graphics, rect, appearance, value, false, ((spread != null && !spread.Enabled) || (paintDisabled && isReadOnly)), painter.ZoomFactorIncludeDpi, settings, hasOffset, vertical ? verticalOffset : horizontalOffset);
                    }
                    painted = true;
                }
            }
            // Every other case comes here. Text renderers are told the cell is selected only when
            // selection is shown and the cell is merged and unlocked.
            if (!painted)
            {
                if (universalCellType != null)
                {
                    if (hasOffset)
                    {
                        this.InflateRectForDirection(ref rect, vertical, horizontalOffset, verticalOffset);
                    }
                    universalCellType.PaintContent(painter, rect, value, ref context.ConditionalResult);
                }
                else
                    textRenderer.PaintText(graphics, rect, appearance, value, showSelection ? isMerged && !isLocked : false, ((spread != null && !spread.Enabled) || (paintDisabled && isReadOnly)), painter.ZoomFactorIncludeDpi, settings, hasOffset, vertical ? verticalOffset : horizontalOffset);
            }
            if (scaled)
                appearance.RestoreFonts();
        }

        /// <summary>
        /// Paints a border as a quadrilateral so rotated cells can slant their top edge. The cell
        /// box is extended by leftExtent, topExtent and rightExtent, and the two top corners are
        /// moved sideways by topLeftOffset and topRightOffset. Only borders that implement
        /// IBorderRotationSupport are painted; others are left untouched. For example, x 10, width
        /// 50, leftExtent 2 and rightExtent 3 give a box from x 8 with width 55.
        /// </summary>
        private void PaintBorder(System.Drawing.Graphics g, int x, int y, int width, int height, IBorder border, int leftExtent, int topExtent, int rightExtent, int topLeftOffset, int topRightOffset, bool paintLeft, bool paintTop, bool paintRight, bool paintBottom, bool isStart, bool isEnd, int startOffset, int endOffset, bool grayscale)
        {
            bool previousGrayscale = false;
            // GetBorderGrayscale switches the border's grayscale mode and returns the previous
            // mode, which the matching call after painting puts back.
            if (grayscale)
                previousGrayscale = GetBorderGrayscale(border, grayscale);
            if (border as IBorderRotationSupport != null)
            {
                Rectangle rectangle = new Rectangle(x - leftExtent, y - topExtent, (width + leftExtent) + rightExtent, height + topExtent);
                int rectLeft = rectangle.X;
                int rectWidth = rectangle.Width;
                Point topLeft = new Point(rectangle.Left + topLeftOffset, rectangle.Top);
                Point topRight = new Point(rectangle.Right + topRightOffset, rectangle.Top);
                Point bottomRight = new Point(rectangle.Right, rectangle.Bottom);
                Point bottomLeft = new Point(rectangle.Left, rectangle.Bottom);
                ((IBorderRotationSupport)border).Paint(g, topLeft, bottomLeft, bottomRight, topRight, paintLeft, paintTop && topLeft.X <= topRight.X, paintRight, paintBottom, isStart, isEnd, rectLeft, startOffset, rectWidth, endOffset);
            }
            if (grayscale)
                GetBorderGrayscale(border, previousGrayscale);
        }

        internal static void PaintImageLayout(System.Drawing.Graphics g, System.Drawing.Image image, SheetView.ImageLayout layout, Color backColor, Rectangle bounds, Rectangle clipBounds, Point origin, bool rightToLeft, bool option)
        {
            // Passes bounds as the tile area as well, so tiling covers the same rectangle the
            // image is placed in.
            PaintImageLayoutCore(g, image, layout, backColor, bounds, clipBounds, origin, rightToLeft, bounds, option);
        }

        /// <summary>
        /// Paints a background image into bounds (tiled across tileBounds for the Tile layout),
        /// clipped to clipBounds and offset by origin; without colour (option false) it is drawn
        /// in grey. WinForms' own background painter is used when the framework has it, otherwise
        /// the layouts are drawn here.
        /// </summary>
        internal static void PaintImageLayoutCore(System.Drawing.Graphics g, System.Drawing.Image image, SheetView.ImageLayout layout, Color backColor, Rectangle bounds, Rectangle clipBounds, Point origin, bool rightToLeft, Rectangle tileBounds, bool option)
        {
            if (g == null || image == null)
                return;
            // Layouts are matched by enum name, so they pass to the WinForms ImageLayout enum by
            // name and are told apart by string in the switch below.
            string layoutName = layout.ToString();
            System.Drawing.Image source = option ? image : ToGrayImage(image);
            try
            {
                // Only the Tile layout uses tileBounds, and only when it is not empty; every other
                // layout and an empty tileBounds fall back to bounds.
                Rectangle area = layoutName == "Tile" && !tileBounds.IsEmpty ? tileBounds : bounds;
                ImageLayout formsLayout;
                // When drawBackgroundImageMethod is set and the layout name also exists in
                // WinForms' ImageLayout, the method is invoked statically with the parsed layout,
                // the area, the clip, the origin and the right-to-left flag, and nothing below
                // runs.
                if (drawBackgroundImageMethod != null && Enum.IsDefined(typeof(ImageLayout), layoutName))
                {
                    formsLayout = (ImageLayout)Enum.Parse(typeof(ImageLayout), layoutName);
                    drawBackgroundImageMethod.Invoke(null, new object[] { g, source, backColor, formsLayout, area, clipBounds, origin, rightToLeft ? RightToLeft.Yes : RightToLeft.No });
                    return;
                }
                // The graphics state is saved so the clip changes below are undone by the Restore
                // after the switch.
                System.Drawing.Drawing2D.GraphicsState state = g.Save();
                g.IntersectClip(clipBounds);
                // The back colour is filled only when it is not fully transparent.
                if (backColor.A > 0)
                {
                    using (System.Drawing.SolidBrush brush = new System.Drawing.SolidBrush(backColor))
                        g.FillRectangle(brush, area);
                }
                Size size = source.Size;
                switch (layoutName)
                {
                    case "Tile":
                        g.IntersectClip(area);
                        if (size.Width > 0 && size.Height > 0)
                        {
                            // Tiles start at the origin, stepped back to the first one that reaches the area.
                            int startX = area.X + origin.X;
                            // Steps the start back by whole tiles to at or before the area's left
                            // edge while keeping the origin's phase. For example, area X 0, origin
                            // X 25 and a tile width of 10 give 25 - (25 / 10 + 1) * 10 = -5, so
                            // tiles sit at -5, 5, 15 and so on. An origin at or left of the area
                            // is used as it is.
                            if (startX > area.X)
                                startX -= ((startX - area.X) / size.Width + 1) * size.Width;
                            int startY = area.Y + origin.Y;
                            if (startY > area.Y)
                                startY -= ((startY - area.Y) / size.Height + 1) * size.Height;
                            for (int y = startY; y < area.Bottom; y += size.Height)
                                for (int x = startX; x < area.Right; x += size.Width)
                                    g.DrawImage(source, x, y, size.Width, size.Height);
                        }
                        break;
                    case "Center":
                        // Center shifts the centred image by origin. Zoom below ignores origin and
                        // fits the whole image inside the area with its aspect ratio kept.
                        g.DrawImage(source, area.X + origin.X + (area.Width - size.Width) / 2, area.Y + origin.Y + (area.Height - size.Height) / 2, size.Width, size.Height);
                        break;
                    case "Stretch":
                        g.DrawImage(source, area);
                        break;
                    case "Zoom":
                        if (size.Width > 0 && size.Height > 0)
                        {
                            // The smaller of the two ratios fits the image. For example, a 200x100
                            // image in a 100x100 area scales by 0.5 to 100x50 and is drawn 25
                            // pixels down.
                            float scale = Math.Min((float)area.Width / size.Width, (float)area.Height / size.Height);
                            int width = (int)(size.Width * scale);
                            int height = (int)(size.Height * scale);
                            g.DrawImage(source, area.X + (area.Width - width) / 2, area.Y + (area.Height - height) / 2, width, height);
                        }
                        break;
                    default:
                        // Any other layout name draws the image at natural size at the origin. In
                        // right-to-left it is measured from the area's right edge, so the image's
                        // right side sits origin.X in from the right.
                        g.DrawImage(source, rightToLeft ? area.Right - origin.X - size.Width : area.X + origin.X, area.Y + origin.Y, size.Width, size.Height);
                        break;
                }
                g.Restore(state);
            }
            finally
            {
                // Only the grey copy made by ToGrayImage is disposed; the caller's image is never
                // disposed here.
                if (!ReferenceEquals(source, image))
                    source.Dispose();
            }
        }

        /// <summary>A grey copy of an image, for printing without colour.</summary>
        private static System.Drawing.Image ToGrayImage(System.Drawing.Image image)
        {
            // The copy is a new bitmap of the same pixel size. Every output colour channel gets
            // the same weighted sum of the source's red, green and blue, so the result is grey,
            // and the alpha row passes through. The caller owns the returned bitmap and must
            // dispose it.
            System.Drawing.Bitmap gray = new System.Drawing.Bitmap(image.Width, image.Height);
            using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(gray))
            using (System.Drawing.Imaging.ImageAttributes attributes = new System.Drawing.Imaging.ImageAttributes())
            {
                attributes.SetColorMatrix(new System.Drawing.Imaging.ColorMatrix(new float[][]
                {
                    new float[] { 0.299f, 0.299f, 0.299f, 0, 0 },
                    new float[] { 0.587f, 0.587f, 0.587f, 0, 0 },
                    new float[] { 0.114f, 0.114f, 0.114f, 0, 0 },
                    new float[] { 0, 0, 0, 1, 0 },
                    new float[] { 0, 0, 0, 0, 1 }
                }));
                g.DrawImage(image, new Rectangle(0, 0, image.Width, image.Height), 0, 0, image.Width, image.Height, System.Drawing.GraphicsUnit.Pixel, attributes);
            }
            return gray;
        }

        /// <summary>
        /// Computes the screen rectangle that the visible row and column segments cover, and an
        /// origin that anchors a sheet background image to the sheet's first cell rather than to
        /// the first visible cell, so the image scrolls with the sheet. rows and columns must each
        /// hold at least one segment, since the first and last are read without a count check. The
        /// origin is negative by the extent of the rows and columns scrolled off before the first
        /// visible ones.
        /// </summary>
        internal static Rectangle GetImageRectangle(SheetView sheet, RowSegmentList rows, ColumnSegmentList columns, float scale, float zoom, bool rightToLeft, out Rectangle bounds, out Point origin, int rowIndex, int columnIndex)
        {
            origin = Point.Empty;
            var topLeft = new Point(0, 0);
            Point bottomRight = Point.Empty;
            BandRange band = rows[0];
            ColumnSegment segment = columns[0];
            // In right-to-left the first column segment is the rightmost, so it gives the right
            // edge; the left edge comes from the last segment further down.
            if (rightToLeft)
            {
                bottomRight.X = segment.Start + segment.Width;
            }
            else
            {
                topLeft.X = segment.Start;
            }
            topLeft.Y = band.Start;
            // Right-to-left without tiling skips this, keeping origin.X at 0 so the image is
            // anchored to the visible area.
            if (!rightToLeft || sheet.BackgroundImageLayout == SheetView.ImageLayout.Tile)
            {
                var leadingWidth = 0;
                if (sheet.IsOptimizedAxisEnabled(sheet.ColumnAxisModel))
                {
                    leadingWidth = sheet.ComputeAxisExtent(0, segment.Index, zoom, sheet.ColumnAxisModel, -1, -1, 0);
                }
                else
                {
                    // Without an optimized axis, the widths of every column before the first
                    // visible one are summed at the zoom, each truncated to an int. For example,
                    // three columns of 64 at zoom 1 give a leadingWidth of 192.
                    for (int col = segment.Index - 1; col >= 0; col--)
                    {
                        leadingWidth += (int)(sheet.GetColumnWidth(col) * zoom);
                    }
                }
                if (!rightToLeft)
                {
                    origin.X -= leadingWidth;
                }
                else if (sheet.BackgroundImageLayout == SheetView.ImageLayout.Tile)
                {
                    origin.X += leadingWidth;
                }
            }
            if (sheet.CanOptimizeAxis(sheet.RowAxisModel))
            {
                origin.Y -= sheet.ComputeAxisExtent(0, band.Origin, zoom, sheet.RowAxisModel, -1, -1, 0);
            }
            else
            {
                // Rows are summed one by one, adding band.Trailing to each; Trailing is the same
                // first band's extra height below a row. For example, five scrolled-off rows of 20
                // pixels with no trailing height give origin.Y -100, which becomes -70 once the
                // first band's Start of 30 is added below.
                for (int r = band.Origin - 1; r >= 0; r--)
                {
                    origin.Y -= (((int)(sheet.GetRowHeight(r) * zoom)) + band.Trailing);
                }
            }
            band = rows[rows.Count - 1];
            segment = columns[columns.Count - 1];
            if (rightToLeft)
            {
                topLeft.X = segment.Start;
                // A right-to-left tiled image is anchored to the sheet's far end: the widths of
                // the columns from the last visible segment to the last column are subtracted
                // after the leading width was added.
                if (sheet.BackgroundImageLayout == SheetView.ImageLayout.Tile)
                {
                    int columnCount = sheet.ColumnCount;
                    if (sheet.IsOptimizedAxisEnabled(sheet.ColumnAxisModel))
                    {
                        origin.X -= sheet.ComputeAxisExtent(segment.Index, columnCount, zoom, sheet.ColumnAxisModel, -1, -1, 0);
                    }
                    else
                    {
                        for (int col = segment.Index; col < columnCount; col++)
                        {
                            origin.X -= (int)(sheet.GetColumnWidth(col) * zoom);
                        }
                    }
                }
            }
            else
            {
                bottomRight.X = segment.Start + segment.Width;
            }
            bottomRight.Y = band.Start + band.Count;
            // Moves the origin from sheet-relative to screen coordinates by adding the top-left
            // corner of the visible area.
            origin.X += topLeft.X;
            origin.Y += topLeft.Y;
            // When scale differs from zoom, the out bounds gets each row height and column width
            // divided by scale/zoom and rounded up. For example, scale 2 and zoom 1 turn a column
            // width of 45 into 23. The returned rectangle keeps the unscaled corner-to-corner
            // size.
            if (scale != zoom)
            {
                bounds = new Rectangle(topLeft.X, topLeft.Y, 0, 0);
                float ratio = scale / zoom;
                for (int index = 0; index < rows.Count; index++)
                {
                    bounds.Height += (int)Math.Ceiling((double)(rows[index].Count / ratio));
                }
                for (int index = 0; index < columns.Count; index++)
                {
                    bounds.Width += (int)Math.Ceiling((double)(columns[index].Width / ratio));
                }
                return new Rectangle(topLeft.X, topLeft.Y, bottomRight.X - topLeft.X, bottomRight.Y - topLeft.Y);
            }
            bounds = new Rectangle(topLeft.X, topLeft.Y, bottomRight.X - topLeft.X, bottomRight.Y - topLeft.Y);
            return bounds;
        }

        /// <summary>
        /// Returns the custom icon for a conditional-format icon set, looked up by name when the
        /// index carries a name and by numeric index otherwise. Without a spread control it returns
        /// null.
        /// </summary>
        private System.Drawing.Icon GetCustomIcon(object sender, GetCustomIconEventArgs e)
        {
            System.Drawing.Icon icon = null;
            if (this.spreadControl != null)
            {
                ConditionalFormattingIconSetIndex iconSetIndex = e.IconSetIndex;
                if (iconSetIndex.Name != null)
                {
                    return this.spreadControl.CustomIconContainer[iconSetIndex.Name];
                }
                else
                {
                    return this.spreadControl.CustomIconContainer[iconSetIndex.Index];
                }
            }

            return icon;
        }

        /// <summary>
        /// Paints the preview row under a data row (or at top when useTop is set), with the band's
        /// trailing height, and greys out the strips of bounds left uncovered beyond the first and
        /// last column segments. Nothing is drawn when the preview row is hidden or there are no
        /// columns.
        /// </summary>
        private void PaintPreviewRow(SheetView sheet, System.Drawing.Graphics g, bool useTop, BandRange band, ColumnSegmentList columns, Rectangle bounds, int columnViewportIndex, bool rightToLeft, int top, int width)
        {
            if (sheet.PreviewRowInfo.Visible && columns.Count > 0)
            {
                int previewHeight = band.Trailing;
                int previewY;
                if (useTop)
                {
                    previewY = top;
                }
                else
                {
                    previewY = band.Start + band.Count;
                }
                int previewX;
                // In right-to-left the preview row is aligned to the right edge of the first
                // column segment, which is the rightmost one, so a narrower width leaves the gap
                // on the left.
                if (rightToLeft)
                {
                    previewX = columns[0].Start + columns[0].Width - width;
                }
                else
                {
                    previewX = columns[0].Start;
                }
                this.PaintPreviewRow(g, sheet, new Rectangle(previewX, previewY, width, previewHeight), band.Origin, columnViewportIndex, false, false, false);
                ColumnSegment last = columns[columns.Count - 1];
                ColumnSegment first;
                // In right-to-left the last segment is the leftmost, so the strip left of it is
                // greyed; in left-to-right the strip right of it is greyed.
                if (rightToLeft)
                {
                    if (bounds.X < last.Start)
                    {
                        this.PaintGrayArea(g, bounds.X, previewY, last.Start - bounds.X, previewHeight);
                    }
                }
                else
                {
                    int lastRight = last.Start + last.Width;
                    if (lastRight < bounds.Right)
                    {
                        this.PaintGrayArea(g, lastRight, previewY, bounds.Right - lastRight, previewHeight);
                    }
                }
                first = columns[0];
                // The first segment gets the opposite side: the strip right of it in
                // right-to-left, and the strip left of it in left-to-right.
                if (rightToLeft)
                {
                    int firstRight = first.Start + first.Width;
                    if (firstRight < bounds.Right)
                    {
                        this.PaintGrayArea(g, firstRight, previewY, bounds.Right - firstRight, previewHeight);
                    }
                }
                else
                {
                    if (bounds.X < first.Start)
                    {
                        this.PaintGrayArea(g, bounds.X, previewY, first.Start - bounds.X, previewHeight);
                    }
                }
            }
        }

        /// <summary>
        /// Paints the child sheets of an expanded hierarchical row, stacking them top to bottom
        /// inside the row's segment, and returns true once the row qualifies for child painting.
        /// childX and childY return the origin of the last child drawn, or its start when none was
        /// drawn. spreadControl.IsPaintingChildViews is set for the whole call and put back to its
        /// earlier value at the end, so nested calls restore correctly.
        /// </summary>
        private bool PaintChildViews(SheetView sheet, System.Drawing.Graphics g, RowSegmentList rows, GridLayout2 layout, ColumnSegmentList columns, Rectangle bounds, bool rightToLeft, int rowViewportIndex, int columnViewportIndex, Rectangle clip, BandRange band, int rowSegmentIndex, ref int childX, ref int childY)
        {
            bool painted = false;
            bool wasPaintingChildViews = spreadControl.IsPaintingChildViews;
            spreadControl.IsPaintingChildViews = true;
            int frozenColumnCount = sheet.FrozenColumnCount;
            // Runs for a normal body viewport (both indexes non-negative). It also runs when
            // frozen columns cover every painted column and the column viewport index is
            // non-negative.
            if (0 <= rowViewportIndex && 0 <= columnViewportIndex || (frozenColumnCount > 0 && frozenColumnCount >= columns.Count && columnViewportIndex >= 0))
            {
                if (0 < sheet.ChildRelationCount)
                {
                    int row = band.Origin;
                    BandRange rowRange = null;
                    if (rows != null && rows[rowSegmentIndex] != null)
                    {
                        // The row range includes band.Trailing, so a preview row below the data
                        // row counts when tested against the clip.
                        rowRange = new BandRange(row, rows[rowSegmentIndex].Start, rows[rowSegmentIndex].Count + band.Trailing);
                    }
                    if (rowRange != null && sheet.IsRowExpanded(row) && rowSegmentIndex < rows.Count && rowRange.OverlapsCoreBands(clip))
                    {
                        painted = true;
                        if (!rightToLeft)
                        {
                            // In the first column viewport the child starts left of bounds by the
                            // layout's size for column -1, and the width gets the same amount
                            // added below, so the child spans that extra width too.
                            if (columnViewportIndex == 0)
                            {
                                childX = bounds.X - layout.GetColumnSize(-1);
                            }
                            else
                            {
                                childX = bounds.X;
                            }
                        }
                        else
                        {
                            childX = bounds.X;
                        }
                        childY = rows[rowSegmentIndex].Start;
                        int rowHeight = rows[rowSegmentIndex].Count;
                        for (int relationCount = sheet.ChildRelationCount, relation = 0; relation < relationCount; relation++)
                        {
                            SheetView child = sheet.GetChildView(row, relation);
                            if (null != child && sheet.GetChildVisible(child))
                            {
                                int childHeight = GetChildViewWidth(child);
                                // Each child's height is cut to whatever is left of the row
                                // segment, so children never draw below the row.
                                if (childY + childHeight > rows[rowSegmentIndex].Start + rowHeight)
                                {
                                    childHeight = rows[rowSegmentIndex].Start + rowHeight - childY;
                                }
                                int childWidth = bounds.Width;
                                if (columnViewportIndex == 0)
                                {
                                    childWidth += layout.GetColumnSize(-1);
                                }
                                SpreadView childView = this.CreateChildView(sheet, rowViewportIndex, columnViewportIndex, band.Origin, relation, childX, childY, childWidth, childHeight);
                                System.Drawing.Drawing2D.GraphicsState state = g.Save();

                                // While the workbook is initializing and the current clip has
                                // height, the child's clip is narrowed vertically to that clip;
                                // otherwise it is clipped to the child's own bounds. The saved
                                // state is restored after each child so one child's clip never
                                // reaches the next.
                                if (GetRootWorkbook().isInitializing)
                                {
                                    Rectangle clipBounds = Rectangle.Round(g.ClipBounds);
                                    // Clipping
                                    if (clipBounds.Height == 0)
                                    {
                                        g.SetClip(childView.Bounds);
                                    }
                                    else
                                    {
                                        int clipTop = Math.Max(childView.Bounds.Top, clipBounds.Top);
                                        int clipBottom = Math.Min(childView.Bounds.Bottom, clipBounds.Bottom);
                                        Rectangle childClip = new Rectangle(childView.Bounds.Left, clipTop, childView.Bounds.Width, clipBottom - clipTop);
                                        g.SetClip(childClip);
                                    }
                                }
                                else
                                {
                                    g.SetClip(childView.Bounds);
                                }

                                childView.PaintSpread(g);

                                g.Restore(state);
                                childY = childY + childHeight;
                            }
                            // The loop stops once the stacked children fill the row segment, even
                            // if more relations remain.
                            if (childY >= rows[rowSegmentIndex].Start + rowHeight)
                            {
                                break;
                            }
                        }
                    }
                }
            }
            // Restored here without a try/finally, so an exception from a child paint leaves the
            // flag set.
            spreadControl.IsPaintingChildViews = wasPaintingChildViews;
            return painted;
        }
    }
}
