/*
 * Computes the pixel layout of a spread view for one sheet. It starts from the clip bounds and
 * subtracts, in a fixed order, the scroll bars, tab strip, range-group bands, titles, group bar,
 * filter bar, headers, footers and the frozen, pinned and trailing areas. It then shares what
 * remains among the row and column panes and places every region for left-to-right or
 * right-to-left reading. CalculateLayout runs a measuring loop, at most two passes for a root
 * view, that turns AsNeeded scroll bars on when content overflows, then a positioning pass that
 * turns sizes into coordinates. The smaller helpers supply scroll bar sizes, the row header width,
 * scaled padding and gutter, and the sheet tab widths.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.Serialization;
using System.Windows.Forms;

namespace FarPoint.Win.Spread
{
    public partial class SpreadView : ISerializable, IDisposable, IPageLayoutMetrics
    {
        /// <summary>
        /// Returns a new GridLayout2 for the sheet. A null sheet gets only the viewport rectangle.
        /// Along the way it empties VisibleRegion and may change the scroll state held in the
        /// viewport info (top row, left column, offsets), so calling it is not free of side
        /// effects. Every region takes Math.Min of its wanted size and the remaining budget, and
        /// then that amount is subtracted. This keeps the running width and height from going below
        /// zero.
        /// </summary>
        private GridLayout2 CalculateLayout(SheetView sheet)
        {
            // A root view (no owning sheet view) shows headers and footers by default for ordinary
            // worksheets. Any other view shows them only when the matching bit is set in
            // worksheetSubType.
            bool isRootView = this.IsSheetViewMissing();
            // A null sheet counts as a worksheet here, so the flags below are still computed
            // before the early return further down.
            bool isWorksheet = sheet == null || ((GrapeCity.Spreadsheet.ISheet)sheet.Worksheet).Type == GrapeCity.Spreadsheet.WorksheetType.Worksheet;
            // For example, a non-root view whose subtype has only the ColumnHeader bit shows a
            // column header but no row header or column footer.
            bool showColumnHeader = (isRootView && isWorksheet) || (this.worksheetSubType & GrapeCity.Spreadsheet.WorksheetSubType.ColumnHeader) != 0;
            bool showRowHeader = (isRootView && isWorksheet) || (this.worksheetSubType & GrapeCity.Spreadsheet.WorksheetSubType.RowHeader) != 0;
            bool showColumnFooter = (isRootView && isWorksheet) || (this.worksheetSubType & GrapeCity.Spreadsheet.WorksheetSubType.ColumnFooter) != 0;
            // The horizontal scale factor is applied to heights as well as widths throughout this
            // method.
            float scale = this.ScaleDimensionX;
            // Computed once. tabPadding is used only when tabs share the horizontal scroll bar
            // row, and gutterWidth sizes both the pane gutters and the split boxes.
            int tabPadding = this.GetScaledBasePadding();
            int gutterWidth = this.GetScaledGutterWidth();
            this.VisibleRegion.MakeEmpty();
            // The preferred pane sizes, FrozenLeftColumn and FrozenTopRow are read from this
            // object. Its TopRow, LeftColumn and offset arrays may be rewritten below.
            SpreadViewportInfo viewportInfo = this.GetViewportInfo(sheet);
            int rowPaneCount = viewportInfo.RowPaneCount;
            int columnPaneCount = viewportInfo.ColumnPaneCount;
            GridLayout2 layout = new GridLayout2(rowPaneCount, columnPaneCount);
            // The running budget. Each region carved out below lowers these two values, and the
            // panes share whatever is left at the end.
            int availableWidth = this.clipBounds.Width;
            int availableHeight = this.clipBounds.Height;
            int autoWidthCount = 0;
            int autoHeightCount = 0;
            // These are first guesses only. Always shows a bar, and AsNeeded shows one at once
            // when there is more than one pane in that direction. Otherwise the measuring loop may
            // still turn an AsNeeded bar on, and any other policy leaves it off.
            bool showHorizontalScrollBar = this.HorizontalScrollBarPolicyInternal == ScrollBarPolicy.Always || (this.HorizontalScrollBarPolicyInternal == ScrollBarPolicy.AsNeeded && columnPaneCount > 1);
            bool showVerticalScrollBar = this.VerticalScrollBarPolicyInternal == ScrollBarPolicy.Always || (this.VerticalScrollBarPolicyInternal == ScrollBarPolicy.AsNeeded && rowPaneCount > 1);
            // An AsNeeded split box appears only while there is a single pane in that direction,
            // and only a root view gets split boxes.
            bool showColumnSplitBox = isRootView && (this.columnSplitBoxPolicy == SplitBoxPolicy.Always || (this.columnSplitBoxPolicy == SplitBoxPolicy.AsNeeded && columnPaneCount == 1));
            bool showRowSplitBox = isRootView && (this.splitBoxPolicy == SplitBoxPolicy.Always || (this.splitBoxPolicy == SplitBoxPolicy.AsNeeded && rowPaneCount == 1));
            // An AsNeeded tab strip appears only when there is more than one sheet view. The three
            // placement flags are mutually exclusive because each one compares tabPlacement
            // against a different value.
            bool showTabStrip = isRootView && (this.TabStripPolicyInternal == TabStripPolicy.Always || (this.TabStripPolicyInternal == TabStripPolicy.AsNeeded && this.sheetViews.Count > 1));
            bool tabsWithScrollBar = showTabStrip && this.tabPlacement == TabStripPlacement.WithHorizontalScrollBar;
            bool tabsOnTop = showTabStrip && this.tabPlacement == TabStripPlacement.Top;
            bool tabsOnBottom = showTabStrip && this.tabPlacement == TabStripPlacement.Bottom;
            int scrollBarHeight = this.GetHorizontalScrollBarHeight();
            int scrollBarWidth = this.GetVerticalScrollBarWidth();
            // A view that has a parent never shows split boxes or tabs. The scroll bar decisions
            // are left as they are.
            if (this.Parent != null)
            {
                showColumnSplitBox = false;
                showRowSplitBox = false;
                showTabStrip = false;
                tabsWithScrollBar = false;
                tabsOnTop = false;
                tabsOnBottom = false;
            }
            // The viewport is stored before the null check, so even an empty layout reports where
            // it would draw.
            layout.ViewportX = this.clipBounds.X;
            layout.ViewportY = this.clipBounds.Y;
            layout.ViewportWidth = this.clipBounds.Width;
            layout.ViewportHeight = this.clipBounds.Height;
            if (sheet == null)
            {
                return layout;
            }
            // RowHeaderWidth receives the skin-scaled vertical scroll bar width and
            // RowHeaderHeight the skin-scaled horizontal scroll bar height. Both are zero while
            // the bar is hidden.
            layout.RowHeaderWidth = showVerticalScrollBar ? this.spreadControl.ActiveSkin.ScaleScrollBarWidth(scrollBarWidth, this.OwnerScaleDimension) : 0;
            layout.RowHeaderHeight = showHorizontalScrollBar ? this.spreadControl.ActiveSkin.ScaleScrollBarHeight(scrollBarHeight, this.OwnerScaleDimension, tabsWithScrollBar) : 0;
            layout.BodyWidth = clipBounds.Width;
            // BodyHeight receives the tab strip height, which is the same skin height as the
            // horizontal scroll bar. BodyWidth starts at the clip width and is replaced later only
            // when tabs share the scroll bar row.
            layout.BodyHeight = showTabStrip ? this.spreadControl.ActiveSkin.ScaleScrollBarHeight(scrollBarHeight, this.OwnerScaleDimension, tabsWithScrollBar) : 0;
            // AnchorRow and AnchorColumn keep the getters' values as they are, without the skin's
            // scaling used just above.
            layout.AnchorRow = showHorizontalScrollBar ? this.GetHorizontalScrollBarHeight() : 0;
            layout.AnchorColumn = showVerticalScrollBar ? this.GetVerticalScrollBarWidth() : 0;
            // The scroll bar sizes come out of the budget first, so every region measured later is
            // limited to the space inside the bars.
            availableHeight = Math.Max(availableHeight - layout.RowHeaderHeight, 0);
            availableWidth = Math.Max(0, availableWidth - layout.RowHeaderWidth);
            // Top or bottom tabs take a row of their own, so their height is subtracted here. Tabs
            // placed with the scroll bar share that bar's height and cost nothing extra at this
            // point.
            bool tabStripSeparate = tabsOnTop | tabsOnBottom;
            if (tabStripSeparate)
            {
                availableHeight = Math.Max(0, availableHeight - layout.BodyHeight);
            }
            // When formulas are displayed, every data column width used below is doubled: frozen,
            // pinned, trailing and the overflow test. For example, a 64-pixel column at scale 1.5
            // counts as 64 × 1.5 × 2 = 192.
            int widthFactor = 1;
            if (((GrapeCity.Spreadsheet.Worksheet)sheet.Worksheet).View.DisplayFormulas)
            {
                widthFactor = 2;
            }
            // RowBandHeight takes the column range-group height and ColumnBandWidth the row
            // range-group width, each clipped to the budget.
            layout.RowBandHeight = Math.Min(availableHeight, this.GetColumnRangeGroupHeight());
            layout.ColumnBandWidth = Math.Min(availableWidth, this.GetRowRangeGroupWidth());
            availableHeight = Math.Max(0, availableHeight - layout.RowBandHeight);
            availableWidth = Math.Max(0, availableWidth - layout.ColumnBandWidth);
            // The assignment inside the condition clips the total title height to the budget. A
            // zero result skips the subtraction, and SplitBottom then stays at the viewport top.
            layout.SplitTop = layout.ViewportY;
            if ((layout.SplitHeight = Math.Min(availableHeight, (int)Math.Round(this.GetTotalTitleHeight(sheet)))) != 0)
            {
                availableHeight = Math.Max(0, availableHeight - layout.SplitHeight);
                // When the title is visible, SplitBottom lies the scaled title height below
                // SplitTop. Otherwise it falls back to the viewport top even though some title
                // height was reserved.
                layout.SplitBottom = DoubleMath.CeilingRounded(this.TitleInfo.Visible ? layout.SplitTop + this.TitleInfo.Height * scale : layout.ViewportY);
            }
            else
            {
                layout.SplitBottom = layout.ViewportY;
            }
            // Only a root view with a visible group bar reserves space for it. The height is kept
            // in a local and used again when the band and tab positions are set.
            int groupBarHeight = Math.Min(availableHeight, isRootView && this.GroupBarVisible ? this.GroupBarHeight : 0);
            availableHeight = Math.Max(0, availableHeight - groupBarHeight);
            // A snapshot of the budget after all fixed regions. If the loop adds a scroll bar, it
            // restarts from these values minus the new bar.
            int initialHeight = availableHeight;
            int initialWidth = availableWidth;
            bool scrollBarsChecked = false;
            int leadingRowLine;
            int trailingRowLine;
            int leadingColumnLine;
            int trailingColumnLine;
            int[] pinnedRows;
            int[] pinnedColumns;
            List<int> extraRows;
            List<int> extraColumns;
            bool hasPinnedRows;
            bool hasPinnedColumns;
            int frozenRowCount;
            int frozenColumnCount;
            // A non-root view leaves after one pass. A root view may take a second pass after
            // turning on AsNeeded scroll bars, and scrollBarsChecked makes that second pass the
            // last. The out variables are declared outside the loop because the positioning code
            // reads them afterwards.
            while (true)
            {
                // Every accumulator is reset because the second pass measures everything again
                // with a smaller budget.
                layout.ContentWidth = 0;
                layout.ContentHeight = 0;
                layout.HeaderWidth = 0;
                layout.HeaderHeight = 0;
                layout.FooterWidth = 0;
                layout.FooterHeight = 0;
                layout.ScrollHeight = 0;
                layout.ScrollWidth = 0;
                // The filter bar shows only for a root view in FilterBar mode whose data model
                // does not implement IGroupSupport. Its scaled height is stored in layout.Flags.
                if (isRootView && !(sheet.DataModel is Model.IGroupSupport) && sheet.AutoFilterMode == AutoFilterMode.FilterBar)
                {
                    layout.Flags = Math.Min(availableHeight, DoubleMath.CeilingRounded(sheet.FilterBar.Height * scale));
                    availableHeight = Math.Max(0, availableHeight - layout.Flags);
                }
                else
                {
                    layout.Flags = 0;
                }
                // The row header width goes into ContentWidth. The column header height goes into
                // ContentHeight and the column footer height into ScrollHeight.
                if (showRowHeader && sheet.RowHeaderVisibleInternal)
                {
                    layout.ContentWidth = Math.Min(availableWidth, this.GetRowHeaderWidth(sheet));
                    availableWidth = Math.Max(0, availableWidth - layout.ContentWidth);
                }
                if (showColumnHeader && sheet.ColumnHeaderVisibleInternal)
                {
                    for (int headerRow = 0; headerRow < sheet.ColumnHeaderRowCount; headerRow++)
                    {
                        // Each header row is rounded on its own before summing. For example, two
                        // 20-pixel rows at scale 1.25 give 25 + 25 = 50. A row with no height of
                        // its own uses the skin's default header row height.
                        layout.ContentHeight += DoubleMath.CeilingRounded(sheet.GetColumnHeaderRowHeightOrDefault(headerRow, this.spreadControl.ActiveSkin.DefaultColumnHeaderRowHeight) * scale);
                    }
                    layout.ContentHeight = Math.Min(availableHeight, layout.ContentHeight);
                    availableHeight = Math.Max(0, availableHeight - layout.ContentHeight);
                }
                if (showColumnFooter && sheet.ColumnFooterVisible)
                {
                    for (int footerRow = 0; footerRow < sheet.ColumnFooterRowCount; footerRow++)
                    {
                        layout.ScrollHeight += DoubleMath.CeilingRounded(sheet.GetColumnFooterRowHeightOrDefault(footerRow, this.spreadControl.ActiveSkin.DefaultColumnFooterRowHeight) * scale);
                    }
                    layout.ScrollHeight = Math.Min(availableHeight, layout.ScrollHeight);
                    availableHeight = Math.Max(0, availableHeight - layout.ScrollHeight);
                }
                // ScrollWidth copies the row header width measured just above.
                layout.ScrollWidth = layout.ContentWidth;
                // Fetches the thickness of the leading and trailing divider lines, for rows (true)
                // and columns (false). They are clipped below when frozen areas exist and stored
                // into the layout after the sizing.
                this.GetFrozenLineOffsets(sheet, true, out leadingRowLine, out trailingRowLine);
                this.GetFrozenLineOffsets(sheet, false, out leadingColumnLine, out trailingColumnLine);
                // Pinned indexes at or beyond the frozen count are collected as extra rows or
                // columns and counted into the frozen area's size.
                pinnedRows = sheet.GetPinnedIndexesAfterFrozen(true);
                pinnedColumns = sheet.GetPinnedIndexesAfterFrozen(false);
                extraRows = new List<int>();
                extraColumns = new List<int>();
                hasPinnedRows = pinnedRows != null && pinnedRows.Length != 0;
                hasPinnedColumns = pinnedColumns != null && pinnedColumns.Length != 0;
                frozenRowCount = sheet.FrozenRowCount;
                frozenColumnCount = sheet.FrozenColumnCount;
                // Only a root view sizes frozen, pinned and trailing areas. A child view leaves
                // HeaderWidth, HeaderHeight, FooterWidth and FooterHeight at zero.
                if (isRootView)
                {
                    if (frozenColumnCount > 0 | hasPinnedColumns)
                    {
                        // Summing starts at the viewport's FrozenLeftColumn, not at zero. For
                        // example, with FrozenLeftColumn 1 and three frozen columns, only columns
                        // 1 and 2 are added.
                        for (int frozenColumn = viewportInfo.FrozenLeftColumn; frozenColumn < frozenColumnCount; frozenColumn++)
                        {
                            layout.HeaderWidth += DoubleMath.CeilingRounded(sheet.GetColumnWidth(frozenColumn) * scale * widthFactor);
                        }
                        if (hasPinnedColumns)
                        {
                            foreach (int pinnedColumn in pinnedColumns)
                            {
                                if (pinnedColumn >= sheet.FrozenColumnCount)
                                {
                                    extraColumns.Add(pinnedColumn);
                                    layout.HeaderWidth += DoubleMath.CeilingRounded(sheet.GetColumnWidth(pinnedColumn) * scale * widthFactor);
                                }
                            }
                        }
                        // The frozen width is clipped to the budget and subtracted. Because of the
                        // clip, the plain subtraction cannot go negative.
                        layout.HeaderWidth = Math.Min(availableWidth, layout.HeaderWidth);
                        availableWidth -= layout.HeaderWidth;
                        // The divider line gets only what space remains, and it becomes part of
                        // HeaderWidth so the frozen area includes its line. The clipped value is
                        // also what gets stored later.
                        leadingColumnLine = Math.Min(availableWidth, leadingColumnLine);
                        availableWidth -= leadingColumnLine;
                        layout.HeaderWidth += leadingColumnLine;
                    }
                    if (frozenRowCount > 0 | hasPinnedRows)
                    {
                        // Same as for columns, starting at FrozenTopRow. Row heights here include
                        // any preview row height.
                        for (int frozenRow = viewportInfo.FrozenTopRow; frozenRow < frozenRowCount; frozenRow++)
                        {
                            layout.HeaderHeight += DoubleMath.CeilingRounded(sheet.GetRowHeightWithPreview(frozenRow) * scale);
                        }
                        if (hasPinnedRows)
                        {
                            foreach (int pinnedRow in pinnedRows)
                            {
                                if (pinnedRow >= sheet.FrozenRowCount)
                                {
                                    extraRows.Add(pinnedRow);
                                    layout.HeaderHeight += DoubleMath.CeilingRounded(sheet.GetRowHeightWithPreview(pinnedRow) * scale);
                                }
                            }
                        }
                        layout.HeaderHeight = Math.Min(availableHeight, layout.HeaderHeight);
                        availableHeight -= layout.HeaderHeight;
                        leadingRowLine = Math.Min(availableHeight, leadingRowLine);
                        availableHeight -= leadingRowLine;
                        layout.HeaderHeight += leadingRowLine;
                    }
                    if (sheet.FrozenTrailingColumnCount > 0)
                    {
                        // Starting at the larger of the frozen count and the first trailing index
                        // keeps a column from being counted both as frozen and as trailing. For
                        // example, 5 columns with 3 frozen and 4 trailing start at max(3, 1) = 3,
                        // so only columns 3 and 4 are summed.
                        for (int trailingColumn = Math.Max(sheet.FrozenColumnCount, sheet.ColumnCount - sheet.FrozenTrailingColumnCount); trailingColumn < sheet.ColumnCount; trailingColumn++)
                        {
                            layout.FooterWidth += DoubleMath.CeilingRounded(sheet.GetColumnWidth(trailingColumn) * scale * widthFactor);
                        }
                        layout.FooterWidth = Math.Min(availableWidth, layout.FooterWidth);
                        availableWidth -= layout.FooterWidth;
                        // As for the leading line, the trailing line gets what space remains and
                        // is added into FooterWidth.
                        trailingColumnLine = Math.Min(availableWidth, trailingColumnLine);
                        availableWidth -= trailingColumnLine;
                        layout.FooterWidth += trailingColumnLine;
                    }
                    if (sheet.FrozenTrailingRowCount > 0)
                    {
                        // Trailing rows use the same overlap guard as trailing columns, against
                        // frozenRowCount.
                        for (int trailingRow = Math.Max(frozenRowCount, sheet.RowCount - sheet.FrozenTrailingRowCount); trailingRow < sheet.RowCount; trailingRow++)
                        {
                            layout.FooterHeight += DoubleMath.CeilingRounded(sheet.GetRowHeightWithPreview(trailingRow) * scale);
                        }
                        layout.FooterHeight = Math.Min(availableHeight, layout.FooterHeight);
                        availableHeight -= layout.FooterHeight;
                        trailingRowLine = Math.Min(availableHeight, trailingRowLine);
                        availableHeight -= trailingRowLine;
                        layout.FooterHeight += trailingRowLine;
                    }
                }
                // ColumnBands receives the extra pinned rows and RowBands the extra pinned
                // columns. Each is assigned only when the list is not empty.
                if (extraRows.Count > 0)
                {
                    layout.ColumnBands = extraRows.ToArray();
                }
                if (extraColumns.Count > 0)
                {
                    layout.RowBands = extraColumns.ToArray();
                }
                // The clipped line thicknesses are stored. ActiveRow gets the leading row line,
                // IsSelectionActive the leading column line, FocusRow the trailing row line and
                // FocusColumn the trailing column line.
                layout.ActiveRow = leadingRowLine;
                layout.IsSelectionActive = leadingColumnLine;
                layout.FocusRow = trailingRowLine;
                layout.FocusColumn = trailingColumnLine;
                if (!isRootView)
                {
                    break;
                }
                if (scrollBarsChecked)
                {
                    break;
                }
                scrollBarsChecked = true;
                // When each bar is already shown or its policy is not AsNeeded, nothing can change
                // on another pass, so the loop stops after the first pass.
                if ((showHorizontalScrollBar || this.HorizontalScrollBarPolicyInternal != ScrollBarPolicy.AsNeeded) && (showVerticalScrollBar || this.VerticalScrollBarPolicyInternal != ScrollBarPolicy.AsNeeded))
                {
                    break;
                }
                {
                    // Measures the scrollable content, but only until it exceeds the budget, so
                    // the cost depends on the visible size rather than the sheet size. A zero
                    // height skips the column measure, and a zero width skips the row measure.
                    int contentWidth = 0;
                    int contentHeight = 0;
                    int tabHeight = 0;
                    {
                        if (availableHeight > 0)
                        {
                            // Counts only the scrollable columns, from the end of the frozen
                            // columns up to the first trailing column.
                            for (int column = frozenColumnCount; contentWidth <= availableWidth && column < sheet.ColumnCount - sheet.FrozenTrailingColumnCount; column++)
                            {
                                contentWidth += DoubleMath.CeilingRounded(sheet.GetColumnWidth(column) * scale * widthFactor);
                            }
                        }
                        if (availableWidth > 0)
                        {
                            for (int row = frozenRowCount; contentHeight <= availableHeight && row < sheet.RowCount - sheet.FrozenTrailingRowCount; row++)
                            {
                                contentHeight += DoubleMath.CeilingRounded(sheet.GetRowHeightWithPreview(row) * scale);
                                // An expanded row adds its visible child views. A missing child
                                // view is created here and given copies of the parent's default,
                                // header, corner and footer-corner styles, and the workbook owner
                                // raises ChildViewCreated, so measuring can create views.
                                if (sheet.IsRowExpanded(row))
                                {
                                    int relationCount = sheet.ChildRelationCount;
                                    for (int relation = 0; relation < relationCount; relation++)
                                    {
                                        SheetView childView = sheet.FindChildView(row, relation);
                                        if (childView == null)
                                        {
                                            childView = sheet.GetChildView(row, relation);
                                            if (childView != null)
                                            {
                                                childView.DefaultStyleInternal.CopyFrom(sheet.DefaultStyleInternal);
                                                childView.ColumnHeader.DefaultStyle.CopyFrom(sheet.ColumnHeader.DefaultStyle);
                                                childView.RowHeader.DefaultStyle.CopyFrom(sheet.RowHeader.DefaultStyle);
                                                childView.SheetCornerStyle.CopyFrom(sheet.SheetCornerStyle);
                                                childView.ColumnFooterSheetCornerStyleInternal.CopyFrom(sheet.ColumnFooterSheetCornerStyleInternal);
                                                this.GetRootWorkbook().Owner.RaiseChildViewCreated(childView);
                                            }
                                        }
                                        if (childView != null && sheet.GetChildVisible(childView))
                                        {
                                            // The amount added for each visible child is whatever
                                            // GetChildViewWidth returns for that child view.
                                            contentHeight += this.GetChildViewWidth(childView);
                                        }
                                    }
                                }
                            }
                        }
                        // Tabs that share the scroll bar row still take that row when the
                        // horizontal bar is hidden. Their height therefore counts against the
                        // first vertical test.
                        if (!showHorizontalScrollBar && tabsWithScrollBar)
                        {
                            tabHeight += layout.BodyHeight;
                        }
                        bool horizontalAdded = false;
                        bool verticalAdded = false;
                        // The order of these tests matters. The vertical bar is tested first,
                        // including tab height, and then the horizontal bar against the narrowed
                        // width. For example, with a 400 × 300 budget, content of 390 × 310 and a
                        // 17-pixel bar, the vertical bar is added, the width drops to 383 < 390,
                        // and the horizontal bar follows.
                        if (availableWidth > 0 && availableHeight < contentHeight + tabHeight && !showVerticalScrollBar && this.VerticalScrollBarPolicyInternal == ScrollBarPolicy.AsNeeded)
                        {
                            showVerticalScrollBar = true;
                            layout.RowHeaderWidth = this.spreadControl.ActiveSkin.ScaleScrollBarWidth(scrollBarWidth, this.OwnerScaleDimension);
                            layout.AnchorColumn = this.GetVerticalScrollBarWidth();
                            verticalAdded = true;
                            availableWidth -= layout.RowHeaderWidth;
                            availableWidth = Math.Max(0, availableWidth);
                        }
                        if (availableHeight > 0 && availableWidth < contentWidth && !showHorizontalScrollBar && this.HorizontalScrollBarPolicyInternal == ScrollBarPolicy.AsNeeded)
                        {
                            showHorizontalScrollBar = true;
                            layout.RowHeaderHeight = this.spreadControl.ActiveSkin.ScaleScrollBarHeight(scrollBarHeight, this.OwnerScaleDimension, tabsWithScrollBar);
                            layout.AnchorRow = this.GetHorizontalScrollBarHeight();
                            horizontalAdded = true;
                            availableHeight -= layout.RowHeaderHeight;
                            availableHeight = Math.Max(0, availableHeight);
                        }
                        // A second vertical test catches the case where only the new horizontal
                        // bar made the rows overflow. The width is not reduced here, because the
                        // restore step below subtracts the bar.
                        if (availableWidth > 0 && availableHeight < contentHeight && !showVerticalScrollBar && this.VerticalScrollBarPolicyInternal == ScrollBarPolicy.AsNeeded)
                        {
                            showVerticalScrollBar = true;
                            layout.RowHeaderWidth = this.spreadControl.ActiveSkin.ScaleScrollBarWidth(scrollBarWidth, this.OwnerScaleDimension);
                            layout.AnchorColumn = this.GetVerticalScrollBarWidth();
                            verticalAdded = true;
                        }
                        // When an AsNeeded bar stays hidden, all scrollable content fits, so
                        // scrolling is reset to the first non-frozen row or column (clamped to the
                        // count) and the virtual position is recomputed.
                        if (!showVerticalScrollBar && this.VerticalScrollBarPolicyInternal == ScrollBarPolicy.AsNeeded)
                        {
                            int firstRow = Math.Min(sheet.FrozenRowCount, sheet.RowCount);
                            viewportInfo.TopRow[0] = firstRow;
                            viewportInfo.UpdatedViewportVirtualY(sheet);
                        }
                        if (!showHorizontalScrollBar && this.HorizontalScrollBarPolicyInternal == ScrollBarPolicy.AsNeeded)
                        {
                            int firstColumn = Math.Min(sheet.FrozenColumnCount, sheet.ColumnCount);
                            viewportInfo.LeftColumn[0] = firstColumn;
                            viewportInfo.UpdatedViewportVirtualX(sheet);
                        }
                        // When no bar was added, the measurement stands. Otherwise the budget is
                        // restored to the snapshot minus the new bars, and the loop measures
                        // again.
                        if (!(horizontalAdded | verticalAdded))
                        {
                            break;
                        }
                        availableWidth = initialWidth;
                        availableHeight = initialHeight;
                        if (verticalAdded)
                        {
                            availableWidth -= layout.RowHeaderWidth;
                            availableWidth = Math.Max(0, availableWidth);
                        }
                        if (horizontalAdded)
                        {
                            availableHeight -= layout.RowHeaderHeight;
                            availableHeight = Math.Max(0, availableHeight);
                        }
                    }
                }
            }
            // Tabs meant to share a scroll bar row that never appeared move to the bottom and now
            // need a row of their own. Their height is subtracted unless it was already reserved
            // as a separate strip.
            if (!showHorizontalScrollBar & tabsWithScrollBar)
            {
                tabsWithScrollBar = false;
                tabsOnBottom = true;
                if (!tabStripSeparate)
                {
                    availableHeight -= layout.BodyHeight;
                    availableHeight = Math.Max(0, availableHeight);
                }
            }
            if (isRootView)
            {
                // PendingRow is the point just below the title area, from which the bands, tabs
                // and group bar are stacked.
                layout.PendingRow = layout.SplitHeight + layout.SplitTop;
                layout.PendingColumn = 0;
            }
            // A root view reserves a gutter between neighbouring panes, or zero once no width
            // remains. A non-root view subtracts whatever span length the layout already holds.
            int columnSplit = 0;
            while (columnSplit < columnPaneCount - 1)
            {
                if (isRootView)
                {
                    layout.SetColumnSpanLength(columnSplit, (availableWidth > 0) ? gutterWidth : 0);
                }
                availableWidth = Math.Max(0, availableWidth - layout.GetColumnSpanLength(columnSplit));
                columnSplit++;
            }
            int rowSplit = 0;
            while (rowSplit < rowPaneCount - 1)
            {
                if (isRootView)
                {
                    layout.SetRowSpanLength(rowSplit, (availableHeight > 0) ? gutterWidth : 0);
                }
                availableHeight = Math.Max(0, availableHeight - layout.GetRowSpanLength(rowSplit));
                rowSplit++;
            }
            // Panes with a non-negative preferred width get that width, clipped to the budget. A
            // negative value marks an auto pane, which only gets counted here.
            for (int columnPane = 0; columnPane < columnPaneCount; columnPane++)
            {
                if (viewportInfo.PreferredWidth[columnPane] < 0)
                {
                    autoWidthCount++;
                }
                else
                {
                    layout.SetColumnSize(columnPane, Math.Min(viewportInfo.PreferredWidth[columnPane], availableWidth));
                    availableWidth -= layout.GetColumnSize(columnPane);
                    availableWidth = Math.Max(0, availableWidth);
                }
            }
            for (int rowPane = 0; rowPane < rowPaneCount; rowPane++)
            {
                if (viewportInfo.PreferredHeight[rowPane] < 0)
                {
                    autoHeightCount++;
                }
                else
                {
                    layout.SetRowSize(rowPane, Math.Min(viewportInfo.PreferredHeight[rowPane], availableHeight));
                    availableHeight -= layout.GetRowSize(rowPane);
                    availableHeight = Math.Max(0, availableHeight);
                }
            }
            // Each auto pane gets the remaining width divided by the number of auto panes still
            // unfilled. With 301 pixels and two auto panes, the first gets 150 and the second gets
            // 151/1 = 151. When no pane is auto, the body never runs, so there is no division by
            // zero.
            for (int autoColumnPane = 0; autoColumnPane < columnPaneCount; autoColumnPane++)
            {
                if (viewportInfo.PreferredWidth[autoColumnPane] < 0)
                {
                    layout.SetColumnSize(autoColumnPane, layout.GetColumnSize(autoColumnPane) + availableWidth / autoWidthCount--);
                    availableWidth -= layout.GetColumnSize(autoColumnPane);
                    availableWidth = Math.Max(0, availableWidth);
                }
            }
            // Column sizes are final at this point, so the horizontal virtual position is updated
            // before the rows are sized.
            viewportInfo.UpdatedViewportVirtualX(sheet);
            for (int autoRowPane = 0; autoRowPane < rowPaneCount; autoRowPane++)
            {
                if (viewportInfo.PreferredHeight[autoRowPane] < 0)
                {
                    layout.SetRowSize(autoRowPane, layout.GetRowSize(autoRowPane) + availableHeight / autoHeightCount--);
                    availableHeight -= layout.GetRowSize(autoRowPane);
                    availableHeight = Math.Max(0, availableHeight);
                }
            }
            viewportInfo.UpdatedViewportVirtualY(sheet);
            // Any width or height still unused goes to the last pane. For example, preferred
            // widths of 200 and 100 in a 350-pixel budget make the last pane 150.
            layout.SetColumnSize(columnPaneCount - 1, layout.GetColumnSize(columnPaneCount - 1) + availableWidth);
            layout.SetRowSize(rowPaneCount - 1, layout.GetRowSize(rowPaneCount - 1) + availableHeight);
            for (int columnGroup = 0; columnGroup < columnPaneCount; columnGroup++)
            {
                // ColumnGroupLength is the split box size, or zero without a split box.
                // ColumnMaximum is the length of the pane's scroll bar. The first pane's bar also
                // spans the row header, frozen area and band, the last pane's also spans the
                // trailing area, and the split box is subtracted. For example, 40 + 100 + 0 + 500
                // − 6 = 634.
                layout.SetColumnGroupLength(columnGroup, (showColumnSplitBox ? gutterWidth : 0));
                layout.SetColumnMaximum(columnGroup, Math.Max(0, (columnGroup == 0 ? layout.ContentWidth + layout.HeaderWidth + layout.ColumnBandWidth : 0) + (columnGroup == columnPaneCount - 1 ? layout.FooterWidth : 0) + layout.GetColumnSize(columnGroup) - layout.GetColumnGroupLength(columnGroup)));
            }
            for (int rowGroup = 0; rowGroup < rowPaneCount; rowGroup++)
            {
                // Rows follow the same rule. The first pane's bar also covers the column header,
                // frozen rows, band and filter bar, and the last pane's also covers the trailing
                // rows and column footer.
                layout.SetRowGroupLength(rowGroup, (showRowSplitBox ? gutterWidth : 0));
                layout.SetRowMaximum(rowGroup, Math.Max(0, (rowGroup == 0 ? layout.ContentHeight + layout.HeaderHeight + layout.RowBandHeight + layout.Flags : 0) + (rowGroup == rowPaneCount - 1 ? layout.FooterHeight + layout.ScrollHeight : 0) + layout.GetRowSize(rowGroup) - layout.GetRowGroupLength(rowGroup)));
            }
            // The horizontal scroll bar sits at the bottom of the viewport, or just above bottom
            // tabs.
            if (tabsOnBottom)
            {
                layout.RowHeaderY = layout.ViewportY + layout.ViewportHeight - layout.RowHeaderHeight - layout.BodyHeight;
            }
            else
            {
                layout.RowHeaderY = layout.ViewportY + layout.ViewportHeight - layout.RowHeaderHeight;
            }
            // In left-to-right order the stack runs from the left: range band, row header, frozen
            // area, then the panes with gutters between them, then the trailing area.
            if (this.IsLeftToRight())
            {
                layout.ColumnBandLeft = layout.ViewportX;
                // Bands start below the title, the group bar and any top tab strip. Vertical
                // placement is the same in both reading directions.
                layout.RowBandTop = layout.PendingRow + groupBarHeight + (tabsOnTop ? layout.BodyHeight : 0);
                layout.LeftEdge = layout.ColumnBandLeft + layout.ColumnBandWidth;
                layout.TopEdge = layout.RowBandTop + layout.RowBandHeight;
                layout.HeaderX = layout.LeftEdge + layout.ContentWidth;
                // HeaderY, the top of the frozen rows, lies below both the column header and the
                // filter bar.
                layout.HeaderY = layout.TopEdge + layout.ContentHeight + layout.Flags;
                // Each pane starts after the previous pane plus its gutter. For example, with
                // HeaderX 40, frozen width 100, pane 0 width 300 and a 6-pixel gutter, pane 0
                // starts at 140, the gutter at 440 and pane 1 at 446.
                layout.SetColumnStart(0, layout.HeaderX + layout.HeaderWidth);
                layout.SetRowStart(0, layout.HeaderY + layout.HeaderHeight);
                for (int nextColumnPane = 1; nextColumnPane < columnPaneCount; nextColumnPane++)
                {
                    layout.SetColumnSpanStart(nextColumnPane - 1, layout.GetColumnStart(nextColumnPane - 1) + layout.GetColumnSize(nextColumnPane - 1));
                    layout.SetColumnStart(nextColumnPane, layout.GetColumnSpanStart(nextColumnPane - 1) + layout.GetColumnSpanLength(nextColumnPane - 1));
                }
                for (int nextRowPane = 1; nextRowPane < rowPaneCount; nextRowPane++)
                {
                    layout.SetRowSpanStart(nextRowPane - 1, layout.GetRowStart(nextRowPane - 1) + layout.GetRowSize(nextRowPane - 1));
                    layout.SetRowStart(nextRowPane, layout.GetRowSpanStart(nextRowPane - 1) + layout.GetRowSpanLength(nextRowPane - 1));
                }
                layout.FooterX = layout.GetColumnStart(columnPaneCount - 1) + layout.GetColumnSize(columnPaneCount - 1);
                layout.FooterY = layout.GetRowStart(rowPaneCount - 1) + layout.GetRowSize(rowPaneCount - 1);
                layout.ScrollX = layout.LeftEdge;
                // The column footer, sized in ScrollHeight, is placed below the trailing rows.
                layout.ScrollY = layout.FooterY + layout.FooterHeight;
                // The vertical scroll bar hugs the right edge here and the left edge in
                // right-to-left order.
                layout.RowHeaderX = layout.ViewportX + layout.ViewportWidth - layout.RowHeaderWidth;
                if (isRootView)
                {
                    for (int columnBox = 0; columnBox < columnPaneCount; columnBox++)
                    {
                        // With alignment 0, the split box comes first and the scroll bar begins
                        // after it. Otherwise the bar starts at the pane and the box follows the
                        // bar's length. Pane 0 starts at LeftEdge minus ColumnBandWidth, which is
                        // the band's left edge.
                        if (this.columnSplitBoxAlignment == 0)
                        {
                            layout.SetColumnGroupStart(columnBox, (columnBox == 0) ? layout.LeftEdge - layout.ColumnBandWidth : layout.GetColumnStart(columnBox));
                            layout.SetColumnMinimum(columnBox, layout.GetColumnGroupStart(columnBox) + layout.GetColumnGroupLength(columnBox));
                        }
                        else
                        {
                            layout.SetColumnMinimum(columnBox, (columnBox == 0) ? layout.LeftEdge - layout.ColumnBandWidth : layout.GetColumnStart(columnBox));
                            layout.SetColumnGroupStart(columnBox, layout.GetColumnMinimum(columnBox) + layout.GetColumnMaximum(columnBox));
                        }
                    }
                    for (int rowBox = 0; rowBox < rowPaneCount; rowBox++)
                    {
                        if (this.splitBoxAlignment == 0)
                        {
                            // Row split boxes follow the same two arrangements vertically, with
                            // pane 0 starting at the top of the range band.
                            layout.SetRowGroupStart(rowBox, (rowBox == 0) ? layout.TopEdge - layout.RowBandHeight : layout.GetRowStart(rowBox));
                            layout.SetRowMinimum(rowBox, layout.GetRowGroupStart(rowBox) + layout.GetRowGroupLength(rowBox));
                        }
                        else
                        {
                            layout.SetRowMinimum(rowBox, (rowBox == 0) ? layout.TopEdge - layout.RowBandHeight : layout.GetRowStart(rowBox));
                            layout.SetRowGroupStart(rowBox, layout.GetRowMinimum(rowBox) + layout.GetRowMaximum(rowBox));
                        }
                    }
                    // The tabs take SheetTabRatio of the first bar's length minus the padding,
                    // truncated. The bar then shrinks by the tabs, padding and gap and starts
                    // after them. For example, with a length of 600, padding 6, ratio 0.5 and gap
                    // 4, the tabs take 297 and the bar keeps 293.
                    if (tabsWithScrollBar)
                    {
                        int tabGap = this.spreadControl.ActiveSkin.TabStripExtraWidth;
                        GrapeCity.Spreadsheet.Workbook workbook = (GrapeCity.Spreadsheet.Workbook)this.spreadControl.Workbook;
                        layout.BodyWidth = (int)(workbook.SheetTabRatio * (float)Math.Max(0, layout.GetColumnMaximum(0) - tabPadding));
                        layout.FrozenWidth = tabPadding;
                        layout.SetColumnMaximum(0, Math.Max(0, layout.GetColumnMaximum(0) - layout.BodyWidth - layout.FrozenWidth - tabGap));
                        layout.BodyX = layout.GetColumnMinimum(0);
                        layout.BodyY = layout.RowHeaderY;
                        layout.FrozenX = layout.BodyX + layout.BodyWidth;
                        layout.SetColumnMinimum(0, layout.FrozenX + layout.FrozenWidth + tabGap);
                    }
                    else if (tabsOnTop)
                    {
                        // Top tabs sit below the title and group bar, and bottom tabs against the
                        // viewport bottom, both starting at the viewport's left edge.
                        layout.BodyX = layout.ViewportX;
                        layout.BodyY = layout.PendingRow + groupBarHeight;
                    }
                    else if (tabsOnBottom)
                    {
                        layout.BodyX = layout.ViewportX;
                        layout.BodyY = layout.ViewportY + layout.ViewportHeight - layout.BodyHeight;
                    }
                }
            }
            else
            {
                // In right-to-left order the horizontal stack is mirrored from the right edge:
                // band, row header, frozen area, then panes leftwards. Rows are placed exactly as
                // in left-to-right order.
                layout.ColumnBandLeft = layout.ViewportX + layout.ViewportWidth - layout.ColumnBandWidth;
                layout.RowBandTop = layout.PendingRow + groupBarHeight + (tabsOnTop ? layout.BodyHeight : 0);
                layout.LeftEdge = layout.ColumnBandLeft - layout.ContentWidth;
                layout.TopEdge = layout.RowBandTop + layout.RowBandHeight;
                layout.HeaderX = layout.LeftEdge - layout.HeaderWidth;
                layout.HeaderY = layout.TopEdge + layout.ContentHeight + layout.Flags;
                // Pane 0 ends where the frozen area begins. Each next gutter lies left of the
                // previous pane, and each next pane lies left of that gutter.
                layout.SetColumnStart(0, layout.HeaderX - layout.GetColumnSize(0));
                layout.SetRowStart(0, layout.HeaderY + layout.HeaderHeight);
                for (int nextColumnPane = 1; nextColumnPane < columnPaneCount; nextColumnPane++)
                {
                    layout.SetColumnSpanStart(nextColumnPane - 1, layout.GetColumnStart(nextColumnPane - 1) - layout.GetColumnSpanLength(nextColumnPane - 1));
                    layout.SetColumnStart(nextColumnPane, layout.GetColumnSpanStart(nextColumnPane - 1) - layout.GetColumnSize(nextColumnPane));
                }
                for (int nextRowPane = 1; nextRowPane < rowPaneCount; nextRowPane++)
                {
                    layout.SetRowSpanStart(nextRowPane - 1, layout.GetRowStart(nextRowPane - 1) + layout.GetRowSize(nextRowPane - 1));
                    layout.SetRowStart(nextRowPane, layout.GetRowSpanStart(nextRowPane - 1) + layout.GetRowSpanLength(nextRowPane - 1));
                }
                // The trailing area lies left of the last pane.
                layout.FooterX = layout.GetColumnStart(columnPaneCount - 1) - layout.FooterWidth;
                layout.FooterY = layout.GetRowStart(rowPaneCount - 1) + layout.GetRowSize(rowPaneCount - 1);
                layout.ScrollX = layout.LeftEdge;
                layout.ScrollY = layout.FooterY + layout.FooterHeight;
                layout.RowHeaderX = layout.ViewportX;
                if (isRootView)
                {
                    for (int columnBox = 0; columnBox < columnPaneCount; columnBox++)
                    {
                        if (this.columnSplitBoxAlignment == 0)
                        {
                            // Measured from each pane's right edge (the viewport's right edge for
                            // pane 0), alignment 0 puts the split box at the far right with the
                            // bar to its left. The other alignment puts the bar at the right and
                            // the box to its left.
                            layout.SetColumnGroupStart(columnBox, ((columnBox == 0) ? (layout.ColumnBandLeft + layout.ColumnBandWidth) : (layout.GetColumnStart(columnBox) + layout.GetColumnSize(columnBox))) - layout.GetColumnGroupLength(columnBox));
                            layout.SetColumnMinimum(columnBox, layout.GetColumnGroupStart(columnBox) - layout.GetColumnMaximum(columnBox));
                        }
                        else
                        {
                            layout.SetColumnMinimum(columnBox, ((columnBox == 0) ? (layout.ColumnBandLeft + layout.ColumnBandWidth) : (layout.GetColumnStart(columnBox) + layout.GetColumnSize(columnBox))) - layout.GetColumnMaximum(columnBox));
                            layout.SetColumnGroupStart(columnBox, layout.GetColumnMinimum(columnBox) - layout.GetColumnGroupLength(columnBox));
                        }
                    }
                    for (int rowBox = 0; rowBox < rowPaneCount; rowBox++)
                    {
                        if (this.splitBoxAlignment == 0)
                        {
                            // Same vertical arrangement as left-to-right, because TopEdge minus
                            // RowBandHeight equals RowBandTop.
                            layout.SetRowGroupStart(rowBox, (rowBox == 0) ? layout.RowBandTop : layout.GetRowStart(rowBox));
                            layout.SetRowMinimum(rowBox, layout.GetRowGroupStart(rowBox) + layout.GetRowGroupLength(rowBox));
                        }
                        else
                        {
                            layout.SetRowMinimum(rowBox, (rowBox == 0) ? layout.RowBandTop : layout.GetRowStart(rowBox));
                            layout.SetRowGroupStart(rowBox, layout.GetRowMinimum(rowBox) + layout.GetRowMaximum(rowBox));
                        }
                    }
                    if (tabsWithScrollBar)
                    {
                        int tabGap = this.spreadControl.ActiveSkin.TabStripExtraWidth;
                        // right is the first bar's right end before it shrinks. The tabs sit flush
                        // against it, the padding lies left of the tabs, and the bar ends one gap
                        // further left. The tab width is rounded to the nearest pixel here.
                        int right = layout.GetColumnMinimum(0) + layout.GetColumnMaximum(0);
                        GrapeCity.Spreadsheet.Workbook workbook = (GrapeCity.Spreadsheet.Workbook)this.spreadControl.Workbook;
                        layout.BodyWidth = (int)Math.Round(workbook.SheetTabRatio * (float)Math.Max(0, layout.GetColumnMaximum(0) - tabPadding));
                        layout.FrozenWidth = tabPadding;
                        layout.SetColumnMaximum(0, Math.Max(0, layout.GetColumnMaximum(0) - layout.BodyWidth - layout.FrozenWidth - tabGap));
                        layout.BodyX = right - layout.BodyWidth;
                        layout.BodyY = layout.RowHeaderY;
                        layout.FrozenX = layout.BodyX - layout.FrozenWidth;
                        layout.SetColumnMinimum(0, layout.FrozenX - layout.GetColumnMaximum(0) - tabGap);
                    }
                    else if (tabsOnTop)
                    {
                        layout.BodyX = layout.ViewportX;
                        layout.BodyY = layout.PendingRow + groupBarHeight;
                    }
                    else if (tabsOnBottom)
                    {
                        layout.BodyX = layout.ViewportX;
                        layout.BodyY = layout.ViewportY + layout.ViewportHeight - layout.BodyHeight;
                    }
                }
            }
            // Ink notation bounds are refreshed from the finished layout only when custom layout
            // is enabled.
            if (this.isCustomLayoutEnabled)
            {
                this.UpdateInkNotationBounds(layout);
            }
            // For a chart sheet with zoom-to-fit, the fitted content is measured against the first
            // pane. In each direction where it fits, the scroll offset returns to zero and the
            // virtual position is recomputed.
            if (sheet.IsChartsheet && ((GrapeCity.Spreadsheet.Worksheet)sheet.Worksheet).View.ZoomToFit)
            {
                int paneWidth = layout.GetColumnSize(0);
                int paneHeight = layout.GetRowSize(0);
                GrapeCity.Drawing.Size fitSize = CellSizeCalculator.MeasureFittedContent(sheet.Worksheet, paneWidth, paneHeight);
                if (fitSize.Width <= paneWidth)
                {
                    viewportInfo.LeftOffset[0] = 0;
                    viewportInfo.UpdatedViewportVirtualX(sheet);
                }
                if (fitSize.Height <= paneHeight)
                {
                    viewportInfo.TopOffset[0] = 0;
                    viewportInfo.UpdatedViewportVirtualY(sheet);
                }
            }
            return layout;
        }
        

        private int GetHorizontalScrollBarHeight()
        {
            // -1 means no explicit setting. The skin's height for the owner scale is used unless
            // there is no control or the skin also returns -1, in which case the system metric
            // applies. An explicit setting is returned unscaled.
            if (this.horizontalScrollBarHeightSetting == -1)
            {
                int skinHeight = (this.spreadControl != null) ? this.spreadControl.ActiveSkin.GetHorizontalScrollBarHeight(this.OwnerScaleDimension) : -1;
                if (skinHeight != -1)
                {
                    return skinHeight;
                }
                return SystemInformation.HorizontalScrollBarHeight;
            }
            else
            {
                return this.horizontalScrollBarHeightSetting;
            }
        }
        
        private int GetVerticalScrollBarWidth()
        {
            // Uses the same fallback chain as the horizontal height: explicit setting, then skin
            // value, then system metric.
            if (this.verticalScrollBarWidthSetting == -1)
            {
                int skinWidth = (this.spreadControl != null) ? this.spreadControl.ActiveSkin.GetVerticalScrollBarWidth(this.OwnerScaleDimension) : -1;
                if (skinWidth != -1)
                {
                    return skinWidth;
                }
                return SystemInformation.VerticalScrollBarWidth;
            }
            else
            {
                return this.verticalScrollBarWidthSetting;
            }
        }
        
        private int GetRowHeaderWidth(SheetView sheet)
        {
            int width = 0;
            // Each row header column is scaled and rounded before summing. A column with no width
            // of its own uses the skin's default row header column width.
            for (int column = 0; column < sheet.RowHeaderColumnCount; column++)
            {
                width += DoubleMath.CeilingRounded(sheet.GetRowHeaderColumnWidthOrDefault(column, this.spreadControl.ActiveSkin.DefaultRowHeaderColumnWidth) * this.ScaleDimensionX);
            }
            return width;
        }
        
        private int GetScaledBasePadding()
        {
            // The fixed base is scaled and truncated. For example, at scale 1.25 this gives 6 ×
            // 1.25 = 7.5, truncated to 7.
            return (int)(6f * OwnerScaleDimension);
        }
        
        private int GetScaledGutterWidth()
        {
            // Uses the skin gutter, or 6 when there is no control or the skin reports -1, then
            // scales and truncates. For example, a gutter of 4 at scale 1.5 gives 6.
            int skinGutter = this.spreadControl != null ? this.spreadControl.ActiveSkin.GutterWidth : -1;
            return (int)(((skinGutter == -1) ? 6 : skinGutter) * OwnerScaleDimension);
        }
        
        /// Determines a tab's width based on its text.
        internal int GetSheetTabWidth(int index)
        {
            // The last bar index is sized as a special extra tab, but only while a windowless
            // object is active and column dragging is allowed.
            if (this.activeWindowless != null && this.allowColumnDrag && index == this.activeWindowless.CountOfBars - 1)
            {
                return this.ComputeLastRowHeaderWidth();
            }
            // Every tab width is half a flank, plus the measured label, plus a fixed 6.
            int halfFlankWidth = this.GetRowHeaderBaseWidth();
            int labelWidth = this.MeasureSheetTabWidth(index);
            return this.ComputeTabWidth(halfFlankWidth, labelWidth);
        }
        
        /// Determines the constant part of a tab's width.
        private int GetRowHeaderBaseWidth()
        {
            // BodyHeight carries the tab strip height in the layouts built above, so the flank is
            // half the strip height.
            return this.GetViewportLayout(true).BodyHeight / 2;
        }
        
        /// Computes a tab's width based on its halfFlankWidth and labelWidth.
        private int ComputeTabWidth(int halfFlankWidth, int labelWidth)
        {
            // For example, a half flank of 10 and a label of 40 give 56.
            return halfFlankWidth + labelWidth + 6;
        }
        
        /// Computes the width of the new widget.
        private int ComputeLastRowHeaderWidth()
        {
            int halfFlankWidth = this.GetRowHeaderBaseWidth();
            // With the flat renderer, the caption is empty and the width is 0 without measuring.
            // Otherwise the caption is measured.
            int labelWidth = this.InterfaceRenderer is FlatInterfaceRenderer ? 0 : -1;
            Font font = this.spreadControl.Font;
            string caption = (this.InterfaceRenderer is FlatInterfaceRenderer) ? "" : "New*";
            if (labelWidth == -1)
            {
                Graphics graphics = this.spreadControl.CreateGraphics();
                StringFormat format = new StringFormat(StringFormatFlags.MeasureTrailingSpaces);
                // Measurement uses the control's font, keeps trailing spaces, is limited to the
                // control's width and is truncated. The Graphics and StringFormat are disposed
                // right after.
                labelWidth = (int)graphics.MeasureString(caption, font, this.spreadControl.Width, format).Width;
                format.Dispose();
                graphics.Dispose();
            }
            // The half flank is counted twice, once here and once inside ComputeTabWidth. For
            // example, a flank of 10 and a label of 30 give 10 + 10 + 30 + 6 = 56.
            return halfFlankWidth + this.ComputeTabWidth(halfFlankWidth, labelWidth);
        }
    }
}
