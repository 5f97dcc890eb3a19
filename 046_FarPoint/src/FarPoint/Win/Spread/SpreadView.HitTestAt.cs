/*
 * Finds which part of the spread view lies under a point and returns it as a HitTestInformation.
 * The regions it can report are the scroll bars, title bar, range-group outline, sheet corner, tab
 * strip, row and column headers, filter bars, column footer, cell viewports, split bars and split
 * boxes. The single method HitTestAt probes these regions one after another, using the layout
 * returned by GetViewportLayout(true). It returns at the first region that claims the point, so
 * the probing order decides which region wins where areas overlap. Each matched region then fills
 * its own detail object with row and column indices, resize handles and indicator hits, using the
 * view's pane, span and sheet-model lookups.
 */
using FarPoint.Win;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;
using System;
using System.Drawing;
using System.Runtime.Serialization;
using System.Windows.Forms;

namespace FarPoint.Win.Spread {
    public partial class SpreadView : ISerializable, IDisposable, IPageLayoutMetrics
    {
        /// <summary>
        /// Returns hit information for (x, y) and never returns null. When
        /// findingSpecificTargetType is false every region is probed in order. When it is true only
        /// the blocks whose HitType equals targetType run, and a miss ends as HitTestType.Empty.
        /// Early exits taken when the sheet view or owning control is missing return the partly
        /// filled object. Depending on the block, HitType may already be set or may still be at its
        /// default.
        /// </summary>
        internal HitTestInformation HitTestAt(int x, int y, bool findingSpecificTargetType, HitTestType targetType) {
            // Starts with default values. Each block below sets HitType and its own detail object
            // only when the point falls inside its region.
            HitTestInformation info = new HitTestInformation();

            // Scroll bars are probed before anything else. A point over any horizontal scroll bar
            // returns at once with only HitType set, so which bar was hit is not recorded. A null
            // list skips the test.
            if (!findingSpecificTargetType || targetType == HitTestType.HorizontalScrollBar) {
                if (horizontalScrollBars != null) {
                    foreach (SpreadHScrollBar hScrollBar in horizontalScrollBars) {
                        if (hScrollBar.Bounds.Contains(x, y)) {
                            info.HitType = HitTestType.HorizontalScrollBar;
                            return info;
                        }
                    }
                }
            }
            // The same test for vertical scroll bars. Because it runs after the horizontal test, a
            // point inside the bounds of both a horizontal and a vertical bar reports the
            // horizontal bar.
            if (!findingSpecificTargetType || targetType == HitTestType.VerticalScrollBar) {
                if (verticalScrollBars != null) {
                    foreach (SpreadVScrollBar vScrollBar in verticalScrollBars) {
                        if (vScrollBar.Bounds.Contains(x, y)) {
                            info.HitType = HitTestType.VerticalScrollBar;
                            return info;
                        }
                    }
                }
            }

            // Every remaining region is measured against this layout. When it is null, the method
            // drops to the final else and reports Empty for any point that is not over a scroll
            // bar.
            GridLayout2 verticalFreezeInfoDS = GetViewportLayout(true);

            if (verticalFreezeInfoDS != null) {
                // This title block records whether the point is in the subtitle part
                // (IsWithinSplitBottom) or the title part, but it does not return. Later blocks
                // may still claim the point. If none does, the TitleBar check near the end uses
                // the same IsWithinSplitTop test and returns this already filled TitleBarHitInfo.
                if (!findingSpecificTargetType || targetType == HitTestType.TitleBar) {
                    if (verticalFreezeInfoDS.IsWithinSplitTop(x, y)) {
                        SheetView sheetView = this.GetSheetView();
                        // Without a sheet view or owning control the details cannot be resolved,
                        // so the object is returned with HitType still at its default value.
                        if (sheetView == null || spreadControl == null) {
                            return info;
                        }
                        info.HitType = HitTestType.TitleBar;
                        info.TitleBarHitInfo = new TitlebarHitTestInformation();
                        if (verticalFreezeInfoDS.IsWithinSplitBottom(x, y)) {
                            info.TitleBarHitInfo.InSubtitleArea = true;
                        } else {
                            info.TitleBarHitInfo.InTitleArea = true;
                        }
                    }
                }
                if (!findingSpecificTargetType || targetType == HitTestType.RangeGroup) {
                    // The range-group area holds the outline levels for rows and columns. A point
                    // in the layout's split column is reported as CornerHit, and no level or index
                    // is resolved for it.
                    if (IsInRangeGroupArea(x, y)) {
                        SheetView sheetView = GetSheetView();
                        if (sheetView == null || spreadControl == null) {
                            return info;
                        }
                        info.HitType = HitTestType.RangeGroup;
                        info.RangeGroupHitInfo = new RangeGroupHitTestInformation();
                        if (verticalFreezeInfoDS.IsInSplitColumn(x, y))
                        {
                            info.RangeGroupHitInfo.CornerHit = true;
                            return info;
                        } 

                        // Chooses between the row outline and the column outline. In left-to-right
                        // layout the row side covers x up to ColumnBandLeft plus the row outline
                        // width. In right-to-left layout it covers x from ColumnBandLeft onward.
                        // For example, with ColumnBandLeft at 0 and a row outline 40 wide in
                        // left-to-right layout, x = 30 takes the row branch and x = 60 takes the
                        // column branch.
                        if (IsLeftToRight() ? x <= verticalFreezeInfoDS.ColumnBandLeft + GetRowRangeGroupWidth() : x >= verticalFreezeInfoDS.ColumnBandLeft)
                        {
                            int l = GetRangeGroupLevelAt(new Point(x, y), true);
                            // The level under the point must lie between 1 and the row outline
                            // level count plus one. With two levels, 1 to 3 are accepted. A result
                            // of 0, a negative value or 4 returns a RangeGroup hit with no level
                            // set.
                            if (l <= 0 || l > ((IRangeGroupSupport)sheetView).GetRangeGroupLevels(true) + 1)
                            {
                                return info;
                            }
                            info.RangeGroupHitInfo.LevelValue = l;
                            // fixedHeader holds when one level band is narrower than the layout's
                            // content height. In that case a y between GetColumnGroupBarY and that
                            // value plus one level band counts as a bar hit. It is reported as
                            // RowBarHit without resolving any row.
                            bool fixedHeader = GetGroupLevelWidth() < verticalFreezeInfoDS.ContentHeight;
                            bool fixedShrinkButton = HasRangeGroupArea(true) && fixedHeader
                                                               && GetColumnGroupBarY() <= y
                                                               && y <= (GetColumnGroupBarY() + GetGroupLevelWidth());

                            if (fixedShrinkButton)
                            {
                                info.RangeGroupHitInfo.RowBarHit = true;
                                return info;
                            }

                            info.RangeGroupHitInfo.RowPanelHit = true;
                            // Otherwise the point is in the row outline panel. The row viewport
                            // under y selects the row pane, and the segment at y in that pane
                            // supplies the row, whose Origin becomes IndexValue. When there is no
                            // segment at y, the panel hit is returned without an index.
                            int viewportIndex = FindRowViewportAt(y);
                            RowSegmentList horizontalFreezeInfoDS = this.GetRowPane(viewportIndex, true);
                            BandRange row = horizontalFreezeInfoDS.FindSegment(y);
                            if (row == null)
                            {
                                return info;
                            }
                            info.RangeGroupHitInfo.IndexValue = row.Origin;
                            // The group button test runs only for general probes. A targeted
                            // RangeGroup probe gets the level and index but no button detail.
                            if (!findingSpecificTargetType)
                            {
                                SetGroupButtonHitTest(x, y, info);
                            }

                        }
                        else
                        {
                            // Mirrors the row branch for the column outline. Levels are checked
                            // against the column outline count, and the bar band is measured along
                            // x from GetRowGroupBarX against the content width. A bar hit is
                            // reported as ColumnBarHit. No panel flag is set in this branch.
                            int k = GetRangeGroupLevelAt(new Point(x, y), false);
                            if (k <= 0 || k > ((IRangeGroupSupport)sheetView).GetRangeGroupLevels(false) + 1)
                            {
                                return info;
                            }
                            info.RangeGroupHitInfo.LevelValue = k;
                            bool fixedHeader = GetGroupLevelWidth() < verticalFreezeInfoDS.ContentWidth;
                            bool fixedShrinkButton = HasRangeGroupArea(false) && fixedHeader
                                                                && GetRowGroupBarX() <= x
                                                                && x <= (GetRowGroupBarX() + GetGroupLevelWidth());

                            if (fixedShrinkButton)
                            {
                                info.RangeGroupHitInfo.ColumnBarHit = true;
                                return info;
                            }

                            int i = FindColumnViewportAt(x);
                            ColumnSegmentList columnViewportFreezeInfoDS = this.GetColumnPane(i, true);
                            // The column segment under x in the column viewport's pane supplies
                            // IndexValue. When there is no segment, the hit keeps only its level.
                            ColumnSegment column = columnViewportFreezeInfoDS.FindSegment(x);
                            if (column == null)
                                return info;
                            info.RangeGroupHitInfo.IndexValue = column.Index;
                            if (!findingSpecificTargetType)
                            {
                                SetGroupButtonHitTest(x, y, info);
                            }
                        }
                        // Any point inside the range-group area ends here, whether or not a level
                        // or index was resolved, so none of the regions below ever sees it.
                        return info;
                    }
                }

                if (!findingSpecificTargetType || targetType == HitTestType.Corner) {
                    // The sheet corner is the layout's body-point area. The block first looks for
                    // resize handles on collapsed leading rows, then on the corner's own edges,
                    // and then for the corner cell and its note indicator.
                    if (verticalFreezeInfoDS.ContainsBodyPoint(x, y)) {
                        SheetView sheetView = GetSheetView();
                        if (sheetView == null || spreadControl == null) {
                            return info;
                        }

                        info.HitType = HitTestType.Corner;
                        info.HeaderHitInfo = new HeaderHitTestInformation();
                        if (Parent != null) {
                            // Walks the leading rows of the sheet, and only when Parent is set.
                            // Hidden rows and visible zero-height rows that cannot be sized are
                            // skipped. A visible zero-height sizeable row is tested with
                            // HitTestRowResize in row pane 0. A handle found there returns at once
                            // with that row's Origin as ResizingRowIndex. The walk ends at the
                            // first visible row with a nonzero height, or when a sizeable
                            // zero-height row has no handle at y.
                            int i = 0;
                            for (; i < sheetView.RowCount; i++) {
                                if (!sheetView.GetRowVisible(i)) {
                                    continue;
                                }
                                if (sheetView.GetRowHeight(i) == 0) {
                                    if (sheetView.GetRowSizeable(i)) {
                                        BandRange rowHeaderDS = HitTestRowResize(0, y);
                                        if (rowHeaderDS == null) {
                                            break;
                                        }
                                        info.HeaderInfo.RowResizeHit = true;
                                        info.HeaderInfo.ResizingRowIndex = rowHeaderDS.Origin;
                                        return info;
                                    }
                                    continue;
                                }
                                break;
                            }
                        }

                        // Every lookup is done up front. A row resize handle takes priority over a
                        // column resize handle, and both report -1 rather than a sheet row or
                        // column index.
                        BandRange rowHeaderDS_1 = this.FindRowResizeHandle(y);
                        ColumnSegment columnHeaderDS = this.FindColumnResizeHandle(x);
                        BandRange rowHeaderFreezeInfoDS = GetRowItems().FindSegment(y);
                        ColumnSegment columnHeaderFreezeInfoDS = GetColumnItems().FindSegment(x);
                        CellSpanInfo cornerFreezeInfoDS = this.GetCornerCell(x, y);

                        if (rowHeaderDS_1 != null) {
                            info.HeaderInfo.RowResizeHit = true;
                            info.HeaderInfo.ResizingRowIndex = -1;
                        } else if (columnHeaderDS != null) {
                            info.HeaderInfo.ColumnResizeHit = true;
                            info.HeaderInfo.ResizingColumnIndex = -1;
                        }

                        // Without both a row segment and a column segment under the point, the
                        // result keeps only the resize flags.
                        if (rowHeaderFreezeInfoDS == null || columnHeaderFreezeInfoDS == null) {
                            return info;
                        }

                        int cellX;
                        int cellY;
                        int cellWidth;
                        int cellHeight;
                        // A spanned corner cell replaces the single segments. Its Level and Depth
                        // become the row and column index. Its ViewColumn, ViewRow,
                        // ViewColumnCount and ViewRowCount give the cell's x, y, width and height
                        // in the same coordinates as the point. Without a span, the column segment
                        // supplies x and width and the row segment supplies y and height.
                        if (cornerFreezeInfoDS != null) {
                            info.HeaderInfo.RowIndex = cornerFreezeInfoDS.Level;
                            info.HeaderInfo.ColumnIndex = cornerFreezeInfoDS.Depth;
                            cellX = cornerFreezeInfoDS.ViewColumn;
                            cellY = cornerFreezeInfoDS.ViewRow;
                            cellWidth = cornerFreezeInfoDS.ViewColumnCount;
                            cellHeight = cornerFreezeInfoDS.ViewRowCount;
                        }
                        else {
                            info.HeaderInfo.RowIndex = rowHeaderFreezeInfoDS.Origin;
                            info.HeaderInfo.ColumnIndex = columnHeaderFreezeInfoDS.Index;
                            cellX = columnHeaderFreezeInfoDS.Start;
                            cellY = rowHeaderFreezeInfoDS.Start;
                            cellWidth = columnHeaderFreezeInfoDS.Width;
                            cellHeight = rowHeaderFreezeInfoDS.Count;
                        }

                        // The note indicator is tested only when indicators are shown, the corner
                        // cell has a non-empty note and its NoteStyle is not Hidden. The indicator
                        // takes the cell's NoteIndicatorSize grown by one pixel in each direction.
                        // It is clamped to the cell size, scaled by ScaleDimensionX and placed at
                        // the cell's top-right corner, or at the top-left in right-to-left layout.
                        string cornerDataModelNote = sheetView.SheetCornerDataModel.GetNote(info.HeaderInfo.Row, info.HeaderInfo.Column);
                        if (CellNoteIndicatorVisible && cornerDataModelNote != null
                            && cornerDataModelNote.Length > 0 && sheetView.SheetCorner.Cells[info.HeaderInfo.Row, info.HeaderInfo.Column].NoteStyle != NoteStyle.Hidden) {
                            Cell cornerValue = sheetView.SheetCorner.Cells[info.HeaderInfo.Row, info.HeaderInfo.Column];
                            Size noteIndicatorSize = Size.Empty;
                            // A null cell leaves the size at Size.Empty. That gives a zero-sized
                            // rectangle, which Rectangle.Contains never matches.
                            if (cornerValue != null) {
                                noteIndicatorSize = cornerValue.NoteIndicatorSize;
                                noteIndicatorSize.Width++;
                                noteIndicatorSize.Height++;
                            }

                            // Clamping keeps the indicator within small cells. For example, an
                            // 8-pixel-wide indicator in a cell 5 pixels wide is cut to 5 before
                            // scaling.
                            int noteWidth = Math.Min(noteIndicatorSize.Width, cellWidth);
                            int noteHeight = Math.Min(noteIndicatorSize.Height, cellHeight);

                            noteWidth = DoubleMath.CeilingRounded(noteWidth * this.ScaleDimensionX);
                            noteHeight = DoubleMath.CeilingRounded(noteHeight * this.ScaleDimensionX);

                            // For a cell at x 100 that is 50 wide, with a scaled indicator width
                            // of 7, the indicator spans x 143 to 149 in left-to-right layout,
                            // because Contains excludes the right edge at 150. In right-to-left
                            // layout it spans x 100 to 106. In both cases it starts at the cell's
                            // top y.
                            Rectangle noteIndicatorRect = new Rectangle(cellX + cellWidth - noteWidth, cellY, noteWidth, noteHeight);

                            if (!this.IsLeftToRight())
                            {
                                noteIndicatorRect = new Rectangle(cellX, cellY, noteWidth, noteHeight);
                            }
                            // A note hit only adds a flag, and the result remains a Corner hit.
                            if (noteIndicatorRect.Contains(x, y))
                            {
                                info.HeaderInfo.NoteIndicatorHit = true;
                            }
                        }
                        return info;
                    }
                }

                //tab strip
                if (!findingSpecificTargetType || targetType == HitTestType.TabStrip) {
                    // The tab strip is the layout's body-cell area. A navigation button under the
                    // point takes priority and sets SheetIndex to -1. Otherwise a sheet tab
                    // supplies its SheetIndex, with TabButton set to None. When neither is found,
                    // the TabStrip hit is still returned with default detail values.
                    if (verticalFreezeInfoDS.ContainsBodyCell(x, y)) {
                        info.HitType = HitTestType.TabStrip;
                        info.TabStripHitInfo = new TabStripHitTestInformation();
                        TabLayoutBounds tabDS = GetDrawingLayer().FindBarRing(x, y);
                        TabButtonHitArea tabStripButtonDS = GetDrawingLayer().FindButtonRing(x, y);
                        if (tabStripButtonDS != null) {
                            info.TabStripHitInfo.TabButton = tabStripButtonDS.FarPointButton;
                            info.TabStripHitInfo.SheetIndex = -1;
                        }
                        else if (tabDS != null) {
                            info.TabStripHitInfo.TabButton = FarPoint.Win.Spread.TabStripButton.None;
                            info.TabStripHitInfo.SheetIndex = tabDS.SheetIndex;
                        }
                        return info;
                    }
                }

                if (!findingSpecificTargetType || targetType == HitTestType.RowHeader) {
                    // FindColumnInBody gives the row viewport index under the point, or -2 for a
                    // miss. The index is stored before the check, so a miss still leaves -2 in
                    // RowViewportIndex until a later block overwrites it.
                    int sheetRow = verticalFreezeInfoDS.FindColumnInBody(x, y);
                    info.RowViewportIndex = sheetRow;
                    if (sheetRow != -2) {
                        info.HitType = HitTestType.RowHeader;
                        info.HeaderHitInfo = new HeaderHitTestInformation();
                        SheetView sheetView = GetSheetView();
                        if (sheetView == null || spreadControl == null) {
                            return info;
                        }
                        // These are per-pane lookups. The resize handle is searched within the
                        // point's own row viewport. The split-bar handle in pane -1 is searched
                        // only for viewport 0, and the frozen-header handle only for viewport -1
                        // or 0.
                        BandRange horizontalFreezeInfoDS = FindRowPaneSegment(info.RowViewport, y);
                        ColumnSegment columnFreezeInfoDS = FindColumnPane(x);
                        // When GetRowSpanRange finds a spanned header cell, that span supplies the
                        // indices and rectangle below; otherwise the plain segments do.
                        CellSpanInfo viewportFreezeInfoDS = GetRowSpanRange(info.RowViewport, x, y);
                        BandRange rowSplitBoxDS = HitTestRowResize(info.RowViewport, y);
                        BandRange rowSplitBarDS = info.RowViewport == 0 ? HitTestRowResize(-1, y) : null;
                        BandRange frozenRowHeaderDS = info.RowViewport == -1 || info.RowViewport == 0 ? FindRowResizeHandle(y) : null;
                        GridLine hGridLine = sheetView.RowHeaderHorizontalGridLine;
                        GridLine vGridLine = sheetView.RowHeaderVerticalGridLine;
                        bool flag = IsRightToLeftLayout();
                        int newHOffset_1 = 0;
                        int newHOffset = 0;
                        int rowHeaderBoxWidth = 0;
                        int rowHeaderModelWidth = 0;
                        this.GetGridLineSizes(sheetView, vGridLine, hGridLine, out rowHeaderModelWidth, out newHOffset_1, out newHOffset, out rowHeaderBoxWidth);
                        int rowHeaderIndicatorSize = 0;
                        int rowHeaderIndicatorSizeEx = 0;
                        int num6 = 0;
                        this.ComputeBorderSizes(newHOffset_1, newHOffset, rowHeaderBoxWidth, out rowHeaderIndicatorSize, out rowHeaderIndicatorSizeEx, out num6);
                        // Resize priority is fixed: the handle in the point's own viewport, then
                        // the split bar, then the frozen handle, which reports -1 instead of a row
                        // index. Only the first match sets ResizingRowIndex.
                        if (rowSplitBoxDS != null) {
                            info.HeaderInfo.ResizingRowIndex = rowSplitBoxDS.Origin;
                            info.HeaderInfo.RowResizeHit = true;
                        }
                        else if (rowSplitBarDS != null) {
                            info.HeaderInfo.ResizingRowIndex = rowSplitBarDS.Origin;
                            info.HeaderInfo.RowResizeHit = true;
                        }
                        else if (frozenRowHeaderDS != null) {
                            info.HeaderInfo.ResizingRowIndex = -1;
                            info.HeaderInfo.RowResizeHit = true;
                        }
                        // Missing segments end the test with only the resize result. The choice
                        // between span and segments that follows works the same way as in the
                        // corner block.
                        if (horizontalFreezeInfoDS == null || columnFreezeInfoDS == null) {
                            return info;
                        }
                        int sheetCol;
                        int sheetRow_1;
                        int cellWidth;
                        int cellHeight;
                        if (viewportFreezeInfoDS != null) {
                            info.HeaderInfo.RowIndex = viewportFreezeInfoDS.Level;
                            info.HeaderInfo.ColumnIndex = viewportFreezeInfoDS.Depth;
                            sheetCol = viewportFreezeInfoDS.ViewColumn;
                            sheetRow_1 = viewportFreezeInfoDS.ViewRow;
                            cellWidth = viewportFreezeInfoDS.ViewColumnCount;
                            cellHeight = viewportFreezeInfoDS.ViewRowCount;
                        }
                        else {
                            info.HeaderInfo.RowIndex = horizontalFreezeInfoDS.Origin;
                            info.HeaderInfo.ColumnIndex = columnFreezeInfoDS.Index;
                            sheetCol = columnFreezeInfoDS.Start;
                            sheetRow_1 = horizontalFreezeInfoDS.Start;
                            cellWidth = columnFreezeInfoDS.Width;
                            cellHeight = horizontalFreezeInfoDS.Count;
                        }

                        // The header data model is indexed by model row, so the view row is
                        // converted before the note lookup. The Cells lookup on the following
                        // lines uses the view row directly.
                        string rowHeaderDataModelNote = sheetView.RowHeaderDataModel.GetNote(
                            sheetView.GetModelRowFromViewRow(info.HeaderInfo.Row),
                            info.HeaderInfo.Column);

                        if (CellNoteIndicatorVisible && rowHeaderDataModelNote != null
                            && rowHeaderDataModelNote.Length > 0 && sheetView.RowHeader.Cells[info.HeaderInfo.Row, info.HeaderInfo.Column].NoteStyle != NoteStyle.Hidden) {
                            Cell rowHeaderCell = sheetView.RowHeader.Cells[info.HeaderInfo.Row, info.HeaderInfo.Column];
                            Size noteIndicatorSize = Size.Empty;
                            if (rowHeaderCell != null) {
                                // The indicator size comes from the composite header style when
                                // one is returned, and falls back to the cell's own
                                // NoteIndicatorSize otherwise. The one-pixel growth, clamping,
                                // scaling and placement match the corner block.
                                StyleInfo rowheaderStyle = sheetView.RowHeaderStyleModel.GetCompositeInfo(
                                    info.HeaderInfo.Row, info.HeaderInfo.Column, -1, null);
                                if (rowheaderStyle != null) {
                                    noteIndicatorSize = rowheaderStyle.NoteIndicatorSize;
                                }
                                else {
                                    noteIndicatorSize = rowHeaderCell.NoteIndicatorSize;
                                }

                                noteIndicatorSize.Width++;
                                noteIndicatorSize.Height++;
                            }

                            int noteWidth = Math.Min(noteIndicatorSize.Width, cellWidth);
                            int noteHeight = Math.Min(noteIndicatorSize.Height, cellHeight);

                            noteWidth = DoubleMath.CeilingRounded(noteWidth * this.ScaleDimensionX);
                            noteHeight = DoubleMath.CeilingRounded(noteHeight * this.ScaleDimensionX);

                            Rectangle noteIndicatorRect = new Rectangle(sheetCol + cellWidth - noteWidth, sheetRow_1, noteWidth, noteHeight);

                            if (!this.IsLeftToRight())
                            {
                                noteIndicatorRect = new Rectangle(sheetCol, sheetRow_1, noteWidth, noteHeight);
                            }
                            if (noteIndicatorRect.Contains(x, y)) {
                                info.HeaderInfo.NoteIndicatorHit = true;
                            }

                        }

                        // Row expansion applies only to sheets with child relations, and only on
                        // rows that can be expanded. If the header renderer is a
                        // ColumnHeaderRenderer, only its image box counts as the expand target.
                        // Any other renderer leaves the flag true, so the whole header cell
                        // reports RowExpansionHit.
                        bool shouldExpandRowHeader = sheetView.ChildRelationCount > 0 && sheetView.GetRowExpandable(info.HeaderInfo.RowIndex);
                        if (shouldExpandRowHeader) {
                            int viewRowIndex = sheetView.GetModelRowFromViewRow(info.HeaderInfo.RowIndex);
                            StyleInfo info1 = new StyleInfo();
                            // The style is resolved for the model row, with the alternating-row
                            // slot taken from the view row modulo AltRowCount. For example, view
                            // row 5 with AltRowCount 2 uses slot 1. When the style has no
                            // renderer, the owner's active skin row header renderer is used.
                            sheetView.RowHeaderStyleModel.GetCompositeInfo(viewRowIndex, info.HeaderInfo.ColumnIndex, (info.HeaderInfo.RowIndex % sheetView.RowHeaderStyleModel.AltRowCount), info1);
                            if (info1.Renderer == null) {
                                info1.Renderer = Owner.ActiveSkin.RowHeaderRenderer;
                            }
                            if (info1.Renderer != null && info1.Renderer is FarPoint.Win.Spread.CellType.ColumnHeaderRenderer) {
                                int tempWidth;
                                int tempHeight;
                                if (viewportFreezeInfoDS != null) {
                                    tempWidth = viewportFreezeInfoDS.ViewColumnCount;
                                    tempHeight = viewportFreezeInfoDS.ViewRowCount;
                                }
                                else {
                                    tempWidth = columnFreezeInfoDS.Width;
                                    tempHeight = horizontalFreezeInfoDS.Count;
                                }
                                // The image box depends on the text it is laid out with, so the
                                // header text is rebuilt here. AutoTextIndex picks the header
                                // column that shows automatic row text. A value of -1, or one at
                                // or beyond the header column count, falls back to the last
                                // data-model column. That column shows GetRowAutoText when its
                                // stored value is null, and other columns keep their stored value.
                                int autoTextColumn = sheetView.RowHeader.AutoTextIndex;
                                if (autoTextColumn == -1 || autoTextColumn >= sheetView.RowHeaderColumnCount) {
                                    autoTextColumn = sheetView.RowHeaderDataModel.ColumnCount - 1;
                                }
                                
                                object value = sheetView.RowHeaderDataModel.GetValue(
                                    viewRowIndex, info.HeaderInfo.ColumnIndex);
                                bool shouldUpdateValueFromRow = value == null && info.HeaderInfo.ColumnIndex == autoTextColumn;
                                if (shouldUpdateValueFromRow) {
                                    value = sheetView.GetRowAutoText(info.HeaderInfo.RowIndex);
                                }
                                IBorder border = info1.Border;
                                // GetCellRectangle2 shrinks the cell by its border and grid lines,
                                // giving the area in which the renderer lays out its content.
                                Rectangle rectangle4 = this.GetCellRectangle2(sheetView, border, vGridLine, hGridLine, sheetCol, sheetRow_1, tempWidth, tempHeight);
                                int headerCellXByBorder = rectangle4.X;
                                int headerCellYByBorder = rectangle4.Y;
                                int headerCellWidthByBorder = rectangle4.Width;
                                int headerCellHeightByBorder = rectangle4.Height;
                                string hotspotTestTipText = "";
                                if (value != null) {
                                    hotspotTestTipText = value.ToString();
                                }
                                // A screen graphics context, obtained from Graphics.FromHwnd with
                                // a zero handle, is used only to measure the layout. It is
                                // disposed once the box has been found.
                                Graphics graphics6 = Graphics.FromHwnd((IntPtr)0);
                                ColumnHeaderRenderer renderer = (ColumnHeaderRenderer)(info1.Renderer);
                                Font font7 = info1.Font;
                                // The style font falls back to the control font. At any zoom
                                // factor other than 1, a scaled copy is made and disposed after
                                // measuring. The unscaled font is not disposed here.
                                if (font7 == null) {
                                    font7 = spreadControl.Font;
                                }
                                if (spreadControl.ZoomFactor != 1.0f) {
                                    font7 = FontScaler.Scale(font7, spreadControl.ZoomFactor);
                                }
                                // In right-to-left layout the text-left/picture-right and
                                // text-right/picture-left alignments swap, so the image box lands
                                // on the mirrored side. Every other alignment passes through
                                // unchanged.
                                ButtonTextAlign textAlign = renderer.TextAlign;
                                if (IsRightToLeftLayout() && textAlign == ButtonTextAlign.TextLeftPictRight) {
                                    textAlign = ButtonTextAlign.TextRightPictLeft;
                                } else if (IsRightToLeftLayout() && textAlign == ButtonTextAlign.TextRightPictLeft) {
                                    textAlign = ButtonTextAlign.TextLeftPictRight;
                                }
                                // GetImageBox lays out the text and the picture inside the
                                // bordered cell, using the style's alignments, text indent and
                                // backgroundImage2. The expansion hit then depends only on whether
                                // the point lies in the returned box.
                                Rectangle rectangle10 = renderer.GetImageBox(graphics6, new Rectangle(headerCellXByBorder, headerCellYByBorder, headerCellWidthByBorder, headerCellHeightByBorder), font7, ToHorizontalAlignment(info1.HorizontalAlignment), ToVerticalAlignment(info1.VerticalAlignment), hotspotTestTipText, textAlign, backgroundImage2, info1.TextIndent);
                                if (spreadControl.ZoomFactor != 1.0f) {
                                    font7.Dispose();
                                }
                                shouldExpandRowHeader = rectangle10.Contains(x, y);
                                graphics6.Dispose();
                            }
                        }
                        if (!shouldExpandRowHeader) {
                            return info;
                        }
                        info.HeaderInfo.RowExpansionHit = true;
                        return info;
                    }
                }

                if (!findingSpecificTargetType || targetType == HitTestType.ColumnHeader) {
                    // FindColumnInHeader gives the column viewport under the point, or -2 for a
                    // miss. The value is stored in ColumnViewportIndex before the check.
                    int viewportIndex = verticalFreezeInfoDS.FindColumnInHeader(x, y);
                    info.ColumnViewportIndex = viewportIndex;
                    if (viewportIndex != -2) {
                        info.HitType = HitTestType.ColumnHeader;
                        info.HeaderHitInfo = new HeaderHitTestInformation();
                        SheetView sheetView = GetSheetView();
                        
                        if (sheetView == null || spreadControl == null) {
                            return info;
                        }
                        
                        // These are the same resize lookups as in the row header, but along x. The
                        // split-bar handle counts only if its column can be sized, and the frozen
                        // handle reports -1. The priority order is the same.
                        BandRange newTopRowDS = this.FindRowPane(y);
                        ColumnSegment columnHeaderColumnDS = this.FindColumnPaneSegment(info.ColumnViewport, x);
                        CellSpanInfo freezeInfoDS = this.GetColumnSpanRangeForRow(info.ColumnViewport, x, y);
                        ColumnSegment columnHeaderRowDS = this.HitTestColumnResize(info.ColumnViewport, x);
                        ColumnSegment splitBarColumnDS = info.ColumnViewport == 0 ? HitTestColumnResize(-1, x) : null;
                        ColumnSegment frozenColHeaderColDS = info.ColumnViewport == -1 || info.ColumnViewport == 0 ? FindColumnResizeHandle(x) : null;
                        int columnHeaderFilterIndex = -1;
                        if (columnHeaderRowDS != null) {
                            info.HeaderInfo.ColumnResizeHit = true;
                            info.HeaderInfo.ResizingColumnIndex = columnHeaderRowDS.Index;
                        }
                        else if (splitBarColumnDS != null && sheetView.GetColumnSizeable(splitBarColumnDS.Index)) {
                            info.HeaderInfo.ColumnResizeHit = true;
                            info.HeaderInfo.ResizingColumnIndex = splitBarColumnDS.Index;
                        }
                        else if (frozenColHeaderColDS != null) {
                            info.HeaderInfo.ColumnResizeHit = true;
                            info.HeaderInfo.ResizingColumnIndex = -1;
                        }
                        if (newTopRowDS == null || columnHeaderColumnDS == null) {
                            return info;
                        }
                        // 16 is the side length of the square filter and sort glyph areas tested
                        // below. noteIndicatorRectangle starts empty and is reused for both
                        // glyphs.
                        int defaultWidthAndHeight = 16;
                        Rectangle noteIndicatorRectangle = Rectangle.Empty;
                        int cellX;
                        int cellY;
                        int cellWidth;
                        int cellHeight;
                        if (freezeInfoDS != null) {
                            info.HeaderInfo.RowIndex = freezeInfoDS.Level;
                            info.HeaderInfo.ColumnIndex = freezeInfoDS.Depth;
                            cellX = freezeInfoDS.ViewColumn;
                            cellY = freezeInfoDS.ViewRow;
                            cellWidth = freezeInfoDS.ViewColumnCount;
                            cellHeight = freezeInfoDS.ViewRowCount;
                        }
                        else {
                            info.HeaderInfo.RowIndex = newTopRowDS.Origin;
                            info.HeaderInfo.ColumnIndex = columnHeaderColumnDS.Index;
                            cellX = columnHeaderColumnDS.Start;
                            cellY = newTopRowDS.Start;
                            cellWidth = columnHeaderColumnDS.Width;
                            cellHeight = newTopRowDS.Count;
                        }

                        // Column header notes use the model column for the data-model lookup and
                        // the view column for the Cells lookup. Sizing, clamping and placement
                        // follow the corner block.
                        string columnHeaderDataModelNote = sheetView.ColumnHeaderDataModel.GetNote(
                            info.HeaderInfo.Row,
                            sheetView.GetModelColumnFromViewColumn(info.HeaderInfo.Column));

                        if (CellNoteIndicatorVisible && columnHeaderDataModelNote != null
                            && columnHeaderDataModelNote.Length > 0 && sheetView.ColumnHeader.Cells[info.HeaderInfo.Row, info.HeaderInfo.Column].NoteStyle != NoteStyle.Hidden) {
                            Cell colHeaderCell = sheetView.ColumnHeader.Cells[info.HeaderInfo.Row, info.HeaderInfo.Column];
                            Size noteIndicatorSize = Size.Empty;
                            if (colHeaderCell != null) {
                                StyleInfo colheaderStyle = sheetView.ColumnHeaderStyleModel.GetCompositeInfo(
                                    info.HeaderInfo.Row, info.HeaderInfo.Column, -1, null);
                                if (colheaderStyle != null) {
                                    noteIndicatorSize = colheaderStyle.NoteIndicatorSize;
                                } else {
                                    noteIndicatorSize = colHeaderCell.NoteIndicatorSize;
                                }

                                noteIndicatorSize.Width++;
                                noteIndicatorSize.Height++;
                            }

                            int noteWidth = Math.Min(noteIndicatorSize.Width, cellWidth);
                            int noteHeight = Math.Min(noteIndicatorSize.Height, cellHeight);

                            noteWidth = DoubleMath.CeilingRounded(noteWidth * this.ScaleDimensionX);
                            noteHeight = DoubleMath.CeilingRounded(noteHeight * this.ScaleDimensionX);

                            Rectangle noteIndicatorRect = new Rectangle(cellX + cellWidth - noteWidth, cellY, noteWidth, noteHeight);

                            if (!this.IsLeftToRight())
                            {
                                noteIndicatorRect = new Rectangle(cellX, cellY, noteWidth, noteHeight);
                            }

                            if (noteIndicatorRect.Contains(x, y)) {
                                info.HeaderInfo.NoteIndicatorHit = true;
                            }
                        }

                        bool isSelected = sheetView.SelectionModel.IsSelected(-1, info.HeaderInfo.Column);
                        // If the cell belongs to a header span anchored on a different row, the
                        // hit is re-anchored to the span's top-left row and column, and the glyph
                        // tests below work with those indices. A span anchored on the same row
                        // leaves the indices unchanged.
                        CellRange spanCell = sheetView.ColumnHeaderSpanModel.Find(info.HeaderInfo.RowIndex, info.HeaderInfo.Column);
                        if (spanCell != null && spanCell.Row != info.HeaderInfo.Row) {
                            info.HeaderInfo.RowIndex = spanCell.Row;
                            info.HeaderInfo.ColumnIndex = spanCell.Column;
                        }

                        // This flag holds when the sheet uses the enhanced auto-sort context menu,
                        // the column allows both filtering and auto-sort, and the filter mode is
                        // EnhancedContextMenu. In that case the sort glyph row is forced to equal
                        // the filter row.
                        bool isAutoSortContextMenuEnhanced = sheetView.AutoSortEnhancedContextMenu
                            && (sheetView.GetColumnAllowFilter(info.HeaderInfo.ColumnIndex)
                                && sheetView.GetColumnAllowAutoSort(info.HeaderInfo.ColumnIndex)
                                && sheetView.AutoFilterMode == AutoFilterMode.EnhancedContextMenu);

                        // The header row that carries the filter glyph is the column's
                        // AutoFilterIndex. A value of -1, or one at or beyond the header row
                        // count, falls back to the last header row, so with three header rows an
                        // AutoFilterIndex of 5 becomes 2. AutoSortIndex is clamped the same way to
                        // give the sort glyph row.
                        int autofilterColumnHeaderModelRowIndex = sheetView.Columns[info.HeaderInfo.ColumnIndex].AutoFilterIndex;
                        if (autofilterColumnHeaderModelRowIndex == -1 || autofilterColumnHeaderModelRowIndex >= sheetView.ColumnHeaderDataModel.RowCount) {
                            autofilterColumnHeaderModelRowIndex = sheetView.ColumnHeaderDataModel.RowCount - 1;
                        }
                        if (this.InputState != null && this.InputState.IsVisible) {
                            columnHeaderFilterIndex = this.InputState.FilterColumnIndex;
                        }
                        int columnHeaderSortRowModelRowIndex = sheetView.Columns[info.HeaderInfo.ColumnIndex].AutoSortIndex;
                        if (columnHeaderSortRowModelRowIndex == -1 || columnHeaderSortRowModelRowIndex >= sheetView.ColumnHeaderDataModel.RowCount) {
                            columnHeaderSortRowModelRowIndex = sheetView.ColumnHeaderDataModel.RowCount - 1;
                        }

                        if (columnHeaderSortRowModelRowIndex != autofilterColumnHeaderModelRowIndex) {
                            if (isAutoSortContextMenuEnhanced)
                                columnHeaderSortRowModelRowIndex = autofilterColumnHeaderModelRowIndex;
                        }

                        //If the column header belongs to a span cell, an autosort indicator is displayed on the top cell of the span cell.
                        //Therefore the clicked position should be considered as the top cell position, but not the original column header cell position.
                        if (spanCell != null) {
                            // Only a row strictly inside the span, below its top row, is moved.
                            // For example, with a span starting at row 0 and RowCount 3, a glyph
                            // row of 1 or 2 becomes 0, while row 3 lies outside the span and
                            // stays. Together with the re-anchoring above, a point anywhere in the
                            // span is compared against the span's top row.
                            if (spanCell.Row < autofilterColumnHeaderModelRowIndex && autofilterColumnHeaderModelRowIndex < (spanCell.Row + spanCell.RowCount)) {
                                autofilterColumnHeaderModelRowIndex = spanCell.Row;
                            }

                            if (spanCell.Row < columnHeaderSortRowModelRowIndex && columnHeaderSortRowModelRowIndex < (spanCell.Row + spanCell.RowCount)) {
                                columnHeaderSortRowModelRowIndex = spanCell.Row;
                            }
                        }

                        // The header cell rectangle is taken for the column viewport under x, with
                        // -10 as the first argument. The glyph positions are derived from this
                        // rectangle.
                        int columnViewportIndex = GetColumnViewportIndexFromX(x);
                        Rectangle columnHeaderCell = GetCellRectangle(-10, columnViewportIndex, info.HeaderInfo.RowIndex, info.HeaderInfo.ColumnIndex);
                        // Glyphs are tested only for columns present in rowSpanTable or
                        // autoSortColumns. In the filter row of a column that allows filtering,
                        // the filter glyph is checked first and the sort glyph sits one glyph
                        // further inward. In any other row, a sort glyph alone takes the outermost
                        // slot.
                        if (this.rowSpanTable.ContainsKey(info.HeaderInfo.ColumnIndex) || this.autoSortColumns.ContainsKey(info.HeaderInfo.ColumnIndex)) {
                            if (info.HeaderInfo.RowIndex == autofilterColumnHeaderModelRowIndex
                                && sheetView.GetColumnAllowFilter(info.HeaderInfo.ColumnIndex)
                                || (sheetView.AutoSortEnhancedContextMenu 
                                    && info.HeaderInfo.RowIndex == autofilterColumnHeaderModelRowIndex
                                    && sheetView.GetColumnAllowFilter(info.HeaderInfo.ColumnIndex)
                                    && sheetView.GetColumnAllowAutoSort(info.HeaderInfo.ColumnIndex)
                                    && sheetView.AutoFilterMode == AutoFilterMode.EnhancedContextMenu))
                            {
                                // The filter rectangle is built only for columns in rowSpanTable.
                                // Otherwise it stays Rectangle.Empty, never matches, and the sort
                                // glyph test runs next.
                                if (rowSpanTable.ContainsKey(info.HeaderInfo.ColumnIndex)) {
                                    if (IsLeftToRight()) {
                                        // The glyph sits at the cell's end edge, inset by
                                        // HeaderIndicatorPositionAdjusting, and is centred
                                        // vertically. Example: X 200, Width 100, Y 0, Height 24,
                                        // and an adjustment of 2 for illustration. Then x = 200 +
                                        // 100 - 16 - 2 = 282 and y = 0 + (24 - 16) / 2 = 4. A
                                        // header shorter than 16 pixels places the glyph at the
                                        // top, because Math.Max clamps the offset to 0.
                                        noteIndicatorRectangle = new Rectangle(
                                            columnHeaderCell.X + columnHeaderCell.Width - defaultWidthAndHeight - HeaderIndicatorPositionAdjusting,
                                            (columnHeaderCell.Y + ((Math.Max(0, columnHeaderCell.Height - defaultWidthAndHeight) / 2))),
                                            defaultWidthAndHeight,
                                            defaultWidthAndHeight);
                                    }
                                    else
                                    {
                                        // In right-to-left layout the glyph is mirrored to the
                                        // cell's start edge, at X plus the adjustment.
                                        noteIndicatorRectangle = new Rectangle(
                                            columnHeaderCell.X + HeaderIndicatorPositionAdjusting,
                                            (columnHeaderCell.Y + ((Math.Max(0, columnHeaderCell.Height - defaultWidthAndHeight) / 2))),
                                            defaultWidthAndHeight,
                                            defaultWidthAndHeight);
                                    }

                                }
                                if (noteIndicatorRectangle.Contains(x, y)) {
                                    info.HeaderInfo.FilterHit = true;
                                    return info;
                                }
                                // The sort glyph is tested only when this row is also the sort
                                // row, the column allows auto-sort and the column is in
                                // autoSortColumns. It lies one glyph width inward from the filter
                                // glyph. In the example above it would start at x 266, or at X +
                                // 16 + adjustment in right-to-left layout.
                                if (info.HeaderInfo.RowIndex == columnHeaderSortRowModelRowIndex
                                    && sheetView.GetColumnAllowAutoSort(info.HeaderInfo.ColumnIndex) 
                                    && this.autoSortColumns.ContainsKey(info.HeaderInfo.ColumnIndex))
                                {
                                    if (IsLeftToRight())
                                    {
                                        noteIndicatorRectangle = new Rectangle(
                                            columnHeaderCell.X + columnHeaderCell.Width - defaultWidthAndHeight * 2 - HeaderIndicatorPositionAdjusting,
                                            (columnHeaderCell.Y + ((Math.Max(0, columnHeaderCell.Height - defaultWidthAndHeight) / 2))),
                                            defaultWidthAndHeight,
                                            defaultWidthAndHeight);
                                    }
                                    else
                                    {
                                        noteIndicatorRectangle = new Rectangle(
                                            columnHeaderCell.X + defaultWidthAndHeight + HeaderIndicatorPositionAdjusting,
                                            (columnHeaderCell.Y + ((Math.Max(0, columnHeaderCell.Height - defaultWidthAndHeight) / 2))),
                                            defaultWidthAndHeight,
                                            defaultWidthAndHeight);
                                    }

                                    if (noteIndicatorRectangle.Contains(x, y))
                                    {
                                        info.HeaderInfo.SortHit = true;
                                        return info;
                                    }
                                }
                            }
                            else if (info.HeaderInfo.RowIndex == columnHeaderSortRowModelRowIndex
                                     && sheetView.GetColumnAllowAutoSort(info.HeaderInfo.ColumnIndex)
                                     && this.autoSortColumns.ContainsKey(info.HeaderInfo.ColumnIndex))
                            {
                                if (IsLeftToRight()) {
                                    noteIndicatorRectangle = new Rectangle(
                                       columnHeaderCell.X + columnHeaderCell.Width - defaultWidthAndHeight - HeaderIndicatorPositionAdjusting,
                                       (columnHeaderCell.Y + ((Math.Max(0, columnHeaderCell.Height - defaultWidthAndHeight) / 2))),
                                       defaultWidthAndHeight,
                                       defaultWidthAndHeight);
                                }
                                else
                                {
                                    noteIndicatorRectangle = new Rectangle(
                                        columnHeaderCell.X + HeaderIndicatorPositionAdjusting,
                                        (columnHeaderCell.Y + ((Math.Max(0, columnHeaderCell.Height - defaultWidthAndHeight) / 2))),
                                        defaultWidthAndHeight,
                                        defaultWidthAndHeight);
                                }

                                if (noteIndicatorRectangle.Contains(x, y)) {
                                    info.HeaderInfo.SortHit = true;
                                    return info;
                                }
                            }
                        }
                        // A header hit that touches no glyph still returns ColumnHeader, together
                        // with the cell indices and any resize or note flags.
                        return info;
                    }
                }
                if (!findingSpecificTargetType || targetType == HitTestType.FilterCellBar) {
                    // The filter cell bar is located with FindRowInBody, and the result is stored
                    // in ColumnViewportIndex. The column segment under x in that viewport supplies
                    // FilterBarHitInfo.ColumnIndex. When there is no segment, the bar hit is
                    // returned without a column.
                    int viewportIndex = verticalFreezeInfoDS.FindRowInBody(x, y);
                    info.ColumnViewportIndex = viewportIndex;
                    if (viewportIndex != -2) {
                        info.HitType = HitTestType.FilterCellBar;
                        info.FilterBarHitInfo = new FilterBarHitTestInformation();
                        SheetView sheetView = GetSheetView();
                        if (sheetView == null || spreadControl == null) {
                            return info;
                        }
                        ColumnSegment newColumnDS = FindColumnPaneSegment(info.ColumnViewport, x);
                        if (newColumnDS == null) {
                            return info;
                        }
                        info.FilterBarHitInfo.ColumnIndex = newColumnDS.Index;
                        return info;
                    }
                }
                if (!findingSpecificTargetType || targetType == HitTestType.FilterHeaderBar) {
                    // A point in the filter header bar area reports only its hit type.
                    if (verticalFreezeInfoDS.ContainsCellPoint(x, y)) {
                        info.HitType = HitTestType.FilterHeaderBar;
                        return info;
                    }
                }
                if (!findingSpecificTargetType || targetType == HitTestType.ColumnFooter) {
                    // Column footers follow the column header path. The viewport comes from
                    // FindColumnInFooter, the row from FindRowResizePane and the span from
                    // GetColumnSpanRange. The resize priority is the same, including the sizeable
                    // check on the split bar, and the note test runs against the footer models.
                    // Footers have no filter or sort glyphs.
                    int viewportIndex = verticalFreezeInfoDS.FindColumnInFooter(x, y);
                    info.ColumnViewportIndex = viewportIndex;
                    if (viewportIndex != -2) {
                        info.HitType = HitTestType.ColumnFooter;
                        info.HeaderHitInfo = new HeaderHitTestInformation();
                        SheetView sheetView = GetSheetView();

                        if (sheetView == null || spreadControl == null) {
                            return info;
                        }

                        BandRange newTopRowDS = this.FindRowResizePane(y);
                        ColumnSegment columnFooterColumnDS = FindColumnPaneSegment(info.ColumnViewport, x);
                        CellSpanInfo columnFooterFreezeInfoDS = this.GetColumnSpanRange(info.ColumnViewport, x, y);
                        ColumnSegment columnFooterRowDS = HitTestColumnResize(info.ColumnViewport, x);
                        ColumnSegment splitBarColumnDS = info.ColumnViewport == 0 ? HitTestColumnResize(-1, x) : null;
                        ColumnSegment frozenColFooterColDS = info.ColumnViewport == -1 || info.ColumnViewport == 0 ? FindColumnResizeHandle(x) : null;
                        if (columnFooterRowDS != null) {
                            info.HeaderInfo.ColumnResizeHit = true;
                            info.HeaderInfo.ResizingColumnIndex = columnFooterRowDS.Index;
                        } else if (splitBarColumnDS != null && sheetView.GetColumnSizeable(splitBarColumnDS.Index)) {
                            info.HeaderInfo.ColumnResizeHit = true;
                            info.HeaderInfo.ResizingColumnIndex = splitBarColumnDS.Index;
                        } else if (frozenColFooterColDS != null) {
                            info.HeaderInfo.ColumnResizeHit = true;
                            info.HeaderInfo.ResizingColumnIndex = -1;
                        }
                        if (newTopRowDS == null || columnFooterColumnDS == null) {
                            return info;
                        }

                        int cellX;
                        int cellY;
                        int cellWidth;
                        int cellHeight;
                        
                        if (columnFooterFreezeInfoDS != null) {
                            info.HeaderInfo.RowIndex = columnFooterFreezeInfoDS.Level;
                            info.HeaderInfo.ColumnIndex = columnFooterFreezeInfoDS.Depth;
                            cellX = columnFooterFreezeInfoDS.ViewColumn;
                            cellY = columnFooterFreezeInfoDS.ViewRow;
                            cellWidth = columnFooterFreezeInfoDS.ViewColumnCount;
                            cellHeight = columnFooterFreezeInfoDS.ViewRowCount;
                        } else {
                            info.HeaderInfo.RowIndex = newTopRowDS.Origin;
                            info.HeaderInfo.ColumnIndex = columnFooterColumnDS.Index;
                            cellX = columnFooterColumnDS.Start;
                            cellY = newTopRowDS.Start;
                            cellWidth = columnFooterColumnDS.Width;
                            cellHeight = newTopRowDS.Count;
                        }
                        string columnFooterDataModelNote = sheetView.ColumnFooterDataModel.GetNote(
                            info.HeaderInfo.Row,
                            sheetView.GetModelColumnFromViewColumn(info.HeaderInfo.Column));

                        if (CellNoteIndicatorVisible && columnFooterDataModelNote != null
                            && columnFooterDataModelNote.Length > 0 && sheetView.ColumnFooter.Cells[info.HeaderInfo.Row, info.HeaderInfo.Column].NoteStyle != NoteStyle.Hidden) {
                            Cell footerCell = sheetView.ColumnFooter.Cells[info.HeaderInfo.Row, info.HeaderInfo.Column];
                            Size noteIndicatorSize = Size.Empty;
                            if (footerCell != null) {
                                StyleInfo footerStyle = sheetView.ColumnFooterStyleModel.GetCompositeInfo(
                                    info.HeaderInfo.Row, info.HeaderInfo.Column, -1, null);
                                if (footerStyle != null) {
                                    noteIndicatorSize = footerStyle.NoteIndicatorSize;
                                } else {
                                    noteIndicatorSize = footerCell.NoteIndicatorSize;
                                }

                                noteIndicatorSize.Width++;
                                noteIndicatorSize.Height++;
                            }

                            int noteWidth = Math.Min(noteIndicatorSize.Width, cellWidth);
                            int noteHeight = Math.Min(noteIndicatorSize.Height, cellHeight);

                            noteWidth = DoubleMath.CeilingRounded(noteWidth * this.ScaleDimensionX);
                            noteHeight = DoubleMath.CeilingRounded(noteHeight * this.ScaleDimensionX);

                            Rectangle noteIndicatorRect = new Rectangle(cellX + cellWidth - noteWidth, cellY, noteWidth, noteHeight);

                            if (!this.IsLeftToRight())
                            {
                                noteIndicatorRect = new Rectangle(cellX, cellY, noteWidth, noteHeight);
                            }

                            if (noteIndicatorRect.Contains(x, y)) {
                                info.HeaderInfo.NoteIndicatorHit = true;
                            }
                        }

                        bool isSelected = sheetView.SelectionModel.IsSelected(-1, info.HeaderInfo.Column);
                        // A footer span anchored on a different row re-anchors the indices to the
                        // span's top-left cell, as for headers.
                        CellRange spanCell = sheetView.ColumnFooterSpanModel.Find(info.HeaderInfo.RowIndex, info.HeaderInfo.Column);
                        if (spanCell != null && spanCell.Row != info.HeaderInfo.Row) {
                            info.HeaderInfo.RowIndex = spanCell.Row;
                            info.HeaderInfo.ColumnIndex = spanCell.Column;
                        }

                        int rowViewportIndex = GetRowViewportIndexFromY(y);
                        if (rowViewportIndex == -1) {
                            rowViewportIndex = 0;
                        }

                        int columnViewportIndex = GetColumnViewportIndexFromX(x);
                        if (columnViewportIndex == -1) {
                            columnViewportIndex = 0;
                        }
                        return info;
                    }
                }
                if (!findingSpecificTargetType || targetType == HitTestType.Viewport) {
                    // A viewport hit needs both a row viewport (FindRowOfCell) and a column
                    // viewport (FindColumnOfCell). Each index is stored even when it is -2. A miss
                    // on either leaves the point for the split-bar and split-box tests below.
                    int columnDS = verticalFreezeInfoDS.FindRowOfCell(x, y);
                    info.RowViewportIndex = columnDS;
                    if (columnDS != -2) {
                        int rowDS = verticalFreezeInfoDS.FindColumnOfCell(x, y);
                        info.ColumnViewportIndex = rowDS;
                        if (rowDS != -2) {
                            info.HitType = HitTestType.Viewport;
                            info.ViewportHitInfo = new ViewportHitTestInformation();
                            SheetView sheetView = this.GetSheetView();
                            if (sheetView == null || spreadControl == null)
                            {
                                return info;
                            }

                            // HitKind is assigned in stages, and a later assignment overwrites an
                            // earlier one. The stages are: notes container child (Item4), then
                            // shapes (Item6), then drag-fill indicator, selection edge or fill
                            // handle (Item2, Item3, Item1), then the note indicator (Item5), and
                            // finally reserved objects (Item7). For example, a reserved object in
                            // a cell whose note indicator is under the point still reports Item7.
                            if (sheetView.NotesContainer != null)
                            {
                                var psPbject = sheetView.NotesContainer.ChildContains(new Point(x, y), true);
                                if (psPbject != null)
                                {
                                    info.ViewportInfo.HitKind = Sequence2.Item4;
                                }
                            }

                            bool enhancedShapeHit = false;
                            // With the enhanced shape engine, the annotation handler tests shapes
                            // for this pair of viewports. A result whose HitTest is not -1 marks a
                            // shape hit and stores its details in EnhancedShapeInfo. The drawing
                            // container is asked only when no enhanced shape was hit, using the
                            // point after adjusting it for the viewport.
                            if (spreadControl.Features.EnhancedShapeEngine)
                            {
                                var viewportIndex = info.RowViewportIndex;
                                var viewportIndex2 = info.ColumnViewportIndex;
                                var drawHelper = spreadControl.AnnotationHandler;
                                var hitInfo = drawHelper.HitTestShapes(this, viewportIndex, viewportIndex2, sheetView.Worksheet, x, y);
                                if ((int)hitInfo.HitTest != -1)
                                {
                                    info.ViewportInfo.HitKind = Sequence2.Item6;
                                    info.ViewportInfo.EnhancedShapeInfo = hitInfo;
                                    enhancedShapeHit = true;
                                }
                            }

                            if (!enhancedShapeHit && sheetView.DrawingContainer != null)
                            {
                                var pointAdjusted = sheetView.DrawingContainer.AdjustPointForViewport(new Point(x, y));
                                var psObject = sheetView.DrawingContainer.ChildContains(pointAdjusted, true);
                                if (psObject != null)
                                {
                                    info.ViewportInfo.HitKind = Sequence2.Item6;
                                }
                            }

                            BandRange horizontalFreezeInfoDS = this.FindRowPaneSegment(info.RowViewport, y);
                            ColumnSegment columnFreezeInfoDS = this.FindColumnPaneSegment(info.ColumnViewport, x);
                            // GetSpanRange looks up a span for the cell under the point in this
                            // pair of viewports.
                            CellSpanInfo viewportFreezeInfoDS = this.GetSpanRange(info.RowViewport, info.ColumnViewport, x, y);
                            int rowViewportIndex = sheetView.ActiveRowIndex;
                            int columnViewportIndex = sheetView.ActiveColumnIndex;

                            // Cells are resolved only from real segments. A missing segment, a
                            // negative row Origin or a negative column Index returns the Viewport
                            // hit without cell indices. Any container or shape HitKind already set
                            // is kept.
                            if (horizontalFreezeInfoDS == null || columnFreezeInfoDS == null || horizontalFreezeInfoDS.Origin <= -1 || columnFreezeInfoDS.Index <= -1) {
                                return info;
                            }

                            int cellX;
                            int cellY;
                            int cellWidth;
                            int cellHeight;
                            // A span is used only when its Mode is 0. Any other span falls back to
                            // the single row and column segments for both the indices and the cell
                            // rectangle.
                            if (viewportFreezeInfoDS != null && viewportFreezeInfoDS.Mode == 0) {
                                info.ViewportInfo.RowIndex = viewportFreezeInfoDS.Level;
                                info.ViewportInfo.ColumnIndex = viewportFreezeInfoDS.Depth;
                                cellX = viewportFreezeInfoDS.ViewColumn;
                                cellY = viewportFreezeInfoDS.ViewRow;
                                cellWidth = viewportFreezeInfoDS.ViewColumnCount;
                                cellHeight = viewportFreezeInfoDS.ViewRowCount;
                            } else {
                                info.ViewportInfo.RowIndex = horizontalFreezeInfoDS.Origin;
                                info.ViewportInfo.ColumnIndex = columnFreezeInfoDS.Index;
                                cellX = columnFreezeInfoDS.Start;
                                cellY = horizontalFreezeInfoDS.Start;
                                cellWidth = columnFreezeInfoDS.Width;
                                cellHeight = horizontalFreezeInfoDS.Count;
                            }

                            // The composite style is looked up by model row and model column, with
                            // the alternating-row slot taken from the view row modulo AltRowCount.
                            // The appearance font falls back to the control font, and this
                            // appearance is later passed to the editor's reserved-location test.
                            int viewRowIndex = sheetView.GetModelRowFromViewRow(info.ViewportInfo.RowIndex);
                            StyleInfo info12 = sheetView.StyleModel.GetCompositeInfo(
                                viewRowIndex, sheetView.GetModelColumnFromViewColumn(info.ViewportInfo.Column),
                                info.ViewportInfo.RowIndex % sheetView.StyleModel.AltRowCount, null);
                            Appearance appearance = info12.GetAppearance(null);
                            if (appearance.Font == null) {
                                appearance.Font = spreadControl.Font;
                            }

                            object cellValue = sheetView.GetValue(info.ViewportInfo.RowIndex, info.ViewportInfo.Column);
                            // The control's Graphics is passed to the editor test below and is
                            // disposed just before the return. No return lies between its creation
                            // and its disposal.
                            Graphics g = spreadControl.CreateGraphics();

                            // Drag handles are tested in a fixed order. First comes the drag-fill
                            // indicator, then the selection edge for drag-and-drop, each only
                            // outside read-only mode. Failing both, the active fill range's handle
                            // is tested, and that bounds check includes the right and bottom
                            // edges, unlike Rectangle.Contains.
                            if (allowDragFillInternal && IsDragFillIndicatorHit(info.RowViewport, info.ColumnViewport, x, y) && sheetView.OperationModeInternal != OperationMode.ReadOnly) {
                                info.ViewportInfo.HitKind = Sequence2.Item2;
                            } else if (AllowDragDropInternal && IsSelectionEdgeHit(x, y, info.ViewportInfo.RowIndex, info.ViewportInfo.Column, cellX, cellY, cellWidth, cellHeight) && sheetView.OperationModeInternal != OperationMode.ReadOnly) {
                                info.ViewportInfo.HitKind = Sequence2.Item3;
                            } else if (allowDragFillInternal && CanShowFillHandle() && !dragFillSuppressed) {
                                FillRange dragFill = GetActiveDragFill();
                                if (dragFill != null) {
                                    Rectangle dragFillBounds = GetDragFillBounds(dragFill, dragFill.IsActive);
                                    if (dragFillBounds.X <= x && x <= dragFillBounds.Right && dragFillBounds.Y <= y && y <= dragFillBounds.Bottom) {
                                        info.ViewportInfo.HitKind = Sequence2.Item1;
                                    }
                                }
                            }

                            string cellNote = sheetView.GetNote(info.ViewportInfo.RowIndex, info.ViewportInfo.Column);
                            // The note indicator is skipped for the cell being edited in the
                            // active panes, which is identified by matching pane indices and
                            // editRow/editColumn. Otherwise it is tested only for non-empty notes
                            // shown as PopupNote. Sizing and placement are the same as for
                            // headers, except that the size is taken from the composite style
                            // first.
                            if (!EditMode || GetActiveRowPaneIndex() != info.RowViewport || GetActiveColumnPaneIndex() != info.ColumnViewport
                                || editRow != info.ViewportInfo.RowIndex || editColumn != info.ViewportInfo.ColumnIndex) {
                                if (CellNoteIndicatorVisible && cellNote != null && cellNote.Length > 0
                                    && sheetView.GetNoteStyle(info.ViewportInfo.RowIndex, info.ViewportInfo.ColumnIndex) == NoteStyle.PopupNote) {
                                    Cell noteCell = sheetView.Cells[info.ViewportInfo.RowIndex, info.ViewportInfo.ColumnIndex];
                                    Size noteIndicatorSize = Size.Empty;
                                    if (noteCell != null) {
                                        if (info12 != null) {
                                            noteIndicatorSize = info12.NoteIndicatorSize;
                                        } else {
                                            noteIndicatorSize = noteCell.NoteIndicatorSize;
                                        }

                                        noteIndicatorSize.Width++;
                                        noteIndicatorSize.Height++;
                                    }

                                    int noteWidth = Math.Min(noteIndicatorSize.Width, cellWidth);
                                    int noteHeight = Math.Min(noteIndicatorSize.Height, cellHeight);

                                    noteWidth = DoubleMath.CeilingRounded(noteWidth * this.ScaleDimensionX);
                                    noteHeight = DoubleMath.CeilingRounded(noteHeight * this.ScaleDimensionX);

                                    Rectangle noteIndicatorRect = new Rectangle(cellX + cellWidth - noteWidth, cellY, noteWidth, noteHeight);

                                    if (!this.IsLeftToRight())
                                    {
                                        noteIndicatorRect = new Rectangle(cellX, cellY, noteWidth, noteHeight);
                                    }

                                    if (noteIndicatorRect.Contains(x, y)) {
                                        info.ViewportInfo.HitKind = Sequence2.Item5;
                                    }
                                }
                            }

                            // Holds a reserved object from the renderer or, failing that, a
                            // reserved location from the editor. Whichever one marks the hit
                            // becomes the Payload.
                            object reservedObject_1 = null;

                            // When the layout is mirrored, the appearance passed to the editor
                            // below carries the right-to-left flag.
                            if (!IsLeftToRight()) {
                                appearance.RightToLeft = true;
                            }

                            GridLine hGridLine = sheetView.HorizontalGridLine;
                            GridLine vGridLine = sheetView.VerticalGridLine;
                            bool flag = IsRightToLeftLayout();
                            int newHOffset = 0;
                            int newHOffset_1 = 0;
                            int num5 = 0;
                            int num6 = 0;
                            // The reserved-object tests use the cell area inside its border and
                            // grid lines, computed here from the cell rectangle.
                            Rectangle rectangle2 = GetCellRectangle2(sheetView, info12.Border, vGridLine, hGridLine, cellX, cellY, cellWidth, cellHeight);
                            newHOffset = rectangle2.X;
                            newHOffset_1 = rectangle2.Y;
                            num5 = rectangle2.Width;
                            num6 = rectangle2.Height;
                            IRenderer iRenderer = info12.Renderer;
                            // When the style has no renderer, the active skin renderer is used.
                            // Only renderers that implement IReservedMouseSupport are asked for a
                            // reserved object, through a synthetic MouseEventArgs at the point
                            // with no buttons pressed.
                            if (iRenderer == null) {
                                iRenderer = spreadControl.ActiveSkin.Renderer;
                            }
                            IReservedMouseSupport mouseReservedObjectRoot = iRenderer as IReservedMouseSupport;

                            if (mouseReservedObjectRoot != null) {
                                MouseEventArgs e = new MouseEventArgs(MouseButtons.None, 0, x, y, 0);
                                reservedObject_1 = mouseReservedObjectRoot.GetReservedObject(e, Keys.None, new Rectangle(newHOffset, newHOffset_1, num5, num6), sheetView, info.ViewportInfo.RowIndex, info.ViewportInfo.ColumnIndex, cellValue);
                                if (reservedObject_1 != null) {
                                    info.ViewportInfo.HitKind = Sequence2.Item7;
                                    info.ViewportInfo.Payload = reservedObject_1;
                                }
                            }

                            // The editor is consulted only when the renderer returned nothing, the
                            // location can be edited and the style has an editor. Its answer marks
                            // Item7 only in row mode and only for an unlocked cell. In every other
                            // case the returned object is not recorded.
                            if (reservedObject_1 == null) {
                                if (this.CanEditLocation(sheetView, info.ViewportInfo.RowIndex, info.ViewportInfo.ColumnIndex) && (info12.Editor != null)) {
                                    reservedObject_1 = info12.Editor.IsReservedLocation(g, x, y, new Rectangle(newHOffset, newHOffset_1, num5, num6), appearance, cellValue, ScaleDimensionX);
                                }
                                if (IsRowMode() && !info12.Locked && reservedObject_1 != null) {
                                    info.ViewportInfo.HitKind = Sequence2.Item7;
                                    info.ViewportInfo.Payload = reservedObject_1;
                                }
                            }
                            g.Dispose();
                            return info;
                        }
                    }
                }
                // The remaining areas report only a hit type and a viewport index. They are
                // checked in this order: row split bar, column split bar, row split box, column
                // split box, tab split box, then title bar. A result of -2 is a miss and falls
                // through to the next check.
                if (!findingSpecificTargetType || targetType == HitTestType.RowSplitBar) {
                    int num7 = verticalFreezeInfoDS.FindRowSpan(x, y);
                    info.RowViewportIndex = num7;
                    if (num7 != -2) {
                        info.HitType = HitTestType.RowSplitBar;
                        return info;
                    }
                }
                if (!findingSpecificTargetType || targetType == HitTestType.ColumnSplitBar) {
                    int num8 = verticalFreezeInfoDS.FindColumnSpan(x, y);
                    info.ColumnViewportIndex = num8;
                    if (num8 != -2) {
                        info.HitType = HitTestType.ColumnSplitBar;
                        return info;
                    }
                }
                if (!findingSpecificTargetType || targetType == HitTestType.RowSplitBox) {
                    int num9 = verticalFreezeInfoDS.FindRowGroup(x, y);
                    info.RowViewportIndex = num9;
                    if (num9 != -2) {
                        info.HitType = HitTestType.RowSplitBox;
                        return info;
                    }
                }
                if (!findingSpecificTargetType || targetType == HitTestType.ColumnSplitBox) {
                    int num10 = verticalFreezeInfoDS.FindColumnGroup(x, y);
                    info.ColumnViewportIndex = num10;
                    if (num10 != -2) {
                        info.HitType = HitTestType.ColumnSplitBox;
                        return info;
                    }
                }
                if (!findingSpecificTargetType || targetType == HitTestType.TabSplitBox) {
                    if (verticalFreezeInfoDS.ContainsFrozenCell(x, y)) {
                        info.HitType = HitTestType.TabSplitBox;
                        return info;
                    }
                }
                // Returns the title details filled in by the title block at the top, once no other
                // region has claimed the point.
                if (!findingSpecificTargetType || targetType == HitTestType.TitleBar) {
                    if (verticalFreezeInfoDS.IsWithinSplitTop(x, y)) {
                        info.HitType = HitTestType.TitleBar;
                        return info;
                    }
                }
                // Nothing matched. Any viewport indices stored by the failed tests remain in the
                // result.
                info.HitType = HitTestType.Empty;

            } else {
                // No layout is available, so any point that is not over a scroll bar is reported
                // as Empty.
                info.HitType = HitTestType.Empty;
            }

            return info;
        }
    }
}
