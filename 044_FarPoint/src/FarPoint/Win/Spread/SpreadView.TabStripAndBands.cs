/*
 * Lays out the sheet tab strip and the row, row-header and column header/footer bands of a spread
 * view, and measures the sizes this layout depends on. ComputeTabStripLayout places the navigation
 * buttons, dividers, sheet tabs and split box into a TabStripLayout, using per-sheet widths and
 * hidden-sheet rules from the helpers below. BuildRowBands walks the rows of one pane and hands
 * each row to AddRowBand, which adds a SheetSegment and, for expanded rows, a matching entry in
 * childRowBands[viewIndex] sized by MeasureViewWidth. MeasureViewWidth and MeasureViewHeight
 * recurse through child views to size hierarchical sheets. The row-header helpers compute an
 * auto-fit width and shift the grid origins when that width changes.
 */
using System;
using System.Globalization;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.Serialization;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread
{
    public partial class SpreadView : ISerializable, IDisposable, IFormulaContext
    {
        /// <summary>
        /// Returns null when there is no owning control. Otherwise cbounds serves as the strip
        /// rectangle: LeftEdge + RightEdge is taken as the far x edge and BottomEdge as the item
        /// height. Buttons come first, then an optional leading divider, then tabs starting at
        /// ScrollOffset until tabBarStart is reached, then an optional trailing divider and the
        /// split box item. Split box bounds are stored under the index sheetViews.Count, one past
        /// the last sheet.
        /// </summary>
        private TabStripLayout ComputeTabStripLayout()
        {
            if (spreadControl == null)
            {
                return null;
            }

            GridLayout cbounds = GetRowHeaderPane(true);
            TabStripLayout result = new TabStripLayout();
            // Buttons show under the Always policy, or under AsNeeded when there is more than one
            // sheet; the AsNeeded case is checked again below against the available width.
            bool showToolbar = spreadControl.TabStrip.ButtonPolicy == TabStripButtonPolicy.Always || (spreadControl.TabStrip.ButtonPolicy == TabStripButtonPolicy.AsNeeded && sheetViews.Count > 1);
            int ox;
            int sbHeight = showToolbar ? SystemInformation.HorizontalScrollBarHeight : 0;
            int h = cbounds.BottomEdge;

            int width;

            int tx2 = cbounds.TopEdge;
            int tw2 = cbounds.BottomEdge;

            // The divider width is 28 units scaled by the owner scale and rounded up; for example,
            // a scale of 1.5 gives 42 pixels.
            int dividerWidth = DoubleMath.CeilToInt(28F * OwnerScaleDimension);
            int deltaX = GetHalfRowHeaderMargin();
            int toolbarWidth = 0;

            // calculate the required width for the tabbar and toolbar
            spreadControl.TabStrip.SyncSheetTabs();
            int[] tabWidths = new int[sheetViews.Count];
            for (int i = 0; i < sheetViews.Count; i++)
            {
                tabWidths[i] = width = this.GetRowHeaderWidthAt(i);
                toolbarWidth += width;
            }
            // Stays -1 when there is no scrolling, so the later tabBarStart arithmetic shifts by
            // one pixel instead of a split box width.
            int splitBoxWidth = -1;
            if (IsScrolling)
            {
                splitBoxWidth = this.MeasureRowHeaderWidth();
                toolbarWidth += splitBoxWidth;
            }

            // With the flat renderer, three divider widths are taken off the space before deciding
            // whether the buttons are needed.
            int availableWidth = cbounds.RightEdge;

            // see if it makes sense to hide the toolbar
            if ((object)InterfaceRenderer is FlatInterfaceRenderer)
                availableWidth -= dividerWidth * 3;

            // When every tab and the split box fit under AsNeeded, buttons get zero width,
            // scrolling resets to the first sheet, and the layout is marked dirty.
            if (spreadControl.TabStrip.ButtonPolicy == TabStripButtonPolicy.AsNeeded && toolbarWidth < availableWidth)
            {
                showToolbar = false;
                sbHeight = 0;
                spreadControl.TabStrip.SyncSheetTabs();
                ScrollOffset = 0;
                result.IsDirty = true;
            }

            // Everything guarded by rightToLeft below runs when IsLeftToRight() returns true; in
            // that case items grow rightward from LeftEdge, and otherwise they grow leftward from
            // the far edge.
            bool rightToLeft = IsLeftToRight();
            TabStripButtonLayout[] buttons = spreadControl.ActiveSkin.cpo();
            sbHeight = spreadControl.ActiveSkin.csk(sbHeight);

            // calculate the button coordinates
            if (rightToLeft)
            {
                ox = cbounds.LeftEdge;
                for (int i = 0; i < buttons.Length; i++)
                {
                    buttons[i].SetBounds(ox, cbounds.TopEdge, sbHeight, h);
                    result.AddButton(buttons[i]);
                    ox += sbHeight;
                }
            }
            else
            {
                ox = cbounds.LeftEdge + cbounds.RightEdge;
                for (int i = 0; i < buttons.Length; i++)
                {
                    ox -= sbHeight;
                    buttons[i].SetBounds(ox, cbounds.TopEdge, sbHeight, h);
                    result.AddButton(buttons[i]);
                }
            }

            // tempStart becomes the running tab cursor, starting just past the buttons. ox is
            // where the leading divider goes, which means it sits before the cursor in the
            // leftward layout.
            int tempStart = ox;
            ox = rightToLeft ? tempStart : tempStart - dividerWidth;

            TabStripButtonLayout previousDivider = spreadControl.ActiveSkin.ojv();
            // The leading divider is added only when some visible sheet lies before ScrollOffset.
            // The cursor still steps past its slot, so the tab position does not depend on whether
            // it is shown. If the skin supplies no divider, dividerWidth becomes 0, so all later
            // divider arithmetic falls away.
            if (previousDivider != null)
            {
                // create a divider before the tab buttons
                if (ScrollOffset > 0)
                {
                    for (int i = 0; i < ScrollOffset; i++)
                    {
                        if (IsSheetVisible(sheetViews[i]))
                        {
                            previousDivider.SetBounds(ox, cbounds.TopEdge, dividerWidth, h);
                            result.AddButton(previousDivider);
                            break;
                        }
                    }
                }

                tempStart += rightToLeft ? dividerWidth : -dividerWidth;
            }
            else
                dividerWidth = 0;

            // create tab segments
            bool enableNext = false;
            bool enableLast = false;
            bool enablePrevious = false;
            bool enableHome = false;
            bool append = rightToLeft;

            // calculate the tabbar start and end
            int tabBarStart = rightToLeft ? cbounds.LeftEdge + cbounds.RightEdge - splitBoxWidth - 2 * dividerWidth + 2 * deltaX :
                                            cbounds.LeftEdge + splitBoxWidth + 2 * dividerWidth - 2 * deltaX;

            // make sure tab bar is not empty
            int tabbarEnd = tempStart;
            // The limit is clamped to the cursor, so a strip too narrow for the reserved space
            // yields no tabs rather than a reversed range.
            if (rightToLeft)
                tabBarStart = Math.Max(tabBarStart, tabbarEnd);
            else
                tabBarStart = Math.Min(tabBarStart, tabbarEnd);

            bool shrink = false;

            // Each tab's bounds are deltaX wider than its width, but the cursor advances only by
            // the tab width, so neighbouring tabs overlap by deltaX. For example, with deltaX 4
            // and a width of 60, the bounds are 64 wide and the cursor moves 60.
            for (int i = ScrollOffset; i < sheetViews.Count; i++)
            {
                if (IsSheetVisible(sheetViews[i]))
                {
                    int tabWidth = tabWidths[i];
                    width = deltaX + tabWidth;
                    if (rightToLeft)
                    {
                        if (tempStart + deltaX >= tabBarStart)
                            break;

                        // The first tab that would cross the limit is clipped to end exactly at
                        // it, and the loop stops; shrink records this clipping.
                        if (tempStart + width > tabBarStart)
                        {
                            shrink = true;
                            width = tabBarStart - tempStart;
                            result.AddItemBounds(i, tempStart, tx2, width, tw2);
                            tempStart += width - deltaX;
                            break;
                        }

                        result.AddItemBounds(i, tempStart, tx2, width, tw2);
                        tempStart += width - deltaX;
                    }
                    else
                    {
                        // In the leftward layout the loop stops once the cursor, less the overlap,
                        // reaches the limit. So a cursor at 150 with limit 148 adds no more tabs.
                        if (tempStart - deltaX <= tabBarStart)
                            break;

                        // Example: cursor 300, limit 250 and full width 64 give 236 < 250, so the
                        // width becomes 50 and the tab is placed at x 250.
                        if (tempStart - width < tabBarStart)
                        {
                            shrink = true;
                            width = tempStart - tabBarStart;
                            result.AddItemBounds(i, tempStart - width, tx2, width, tw2);
                            tempStart -= width - deltaX;
                            break;
                        }

                        result.AddItemBounds(i, tempStart - width, tx2, width, tw2);
                        tempStart -= width - deltaX;
                    }
                }
            }

            // lastTabIndex is -1 when no tab fit, which selects the else branch below.
            int lastTabIndex = result.ItemBoundsCount - 1;

            // add new tab stuff
            if (lastTabIndex >= 0)
            {
                TabItemBounds lastTab = result.GetItemBounds(lastTabIndex);
                // A clipped last tab is marked invisible when at least one other tab is shown; a
                // single clipped tab stays visible. Independently, any visible sheet after the
                // last placed tab hides that tab and enables the Next and End buttons.
                if (shrink && result.ItemBoundsCount > 1)
                {
                    lastTab.isVisible = false;
                    enableNext = true;
                    enableLast = true;
                    append = true;
                }
                for (int i = lastTab.Index + 1; i < sheetViews.Count; i++)
                {
                    if (IsSheetVisible(sheetViews[i]))
                    {
                        lastTab.isVisible = false;
                        enableNext = true;
                        enableLast = true;
                        append = true;
                        break;
                    }
                }
            }
            else
            {
                // When no tab fit, Next and End are enabled only if a visible sheet exists after
                // ScrollOffset; the sheet at ScrollOffset itself is not counted.
                enableNext = false;
                enableLast = false;
                append = false;
                for (int i = ScrollOffset + 1; i < sheetViews.Count; i++)
                {
                    if (IsSheetVisible(sheetViews[i]))
                    {
                        enableNext = true;
                        enableLast = true;
                        append = true;
                        break;
                    }
                }
            }

            // nextTabX holds where the tabs ended. It positions the trailing divider and split
            // box, and in the first branch it is clamped to tabBarStart.
            int nextTabX = tempStart;

            if (rightToLeft)
            {
                int edgeX = cbounds.LeftEdge + cbounds.RightEdge;
                // If the trailing divider plus split box would pass the far edge, the split box is
                // pinned to the edge but never placed before nextTabX + dividerWidth. In this
                // overflow case the split box and divider are added only while scrolling.
                if (nextTabX + dividerWidth + (IsScrolling ? splitBoxWidth : 0) > edgeX)
                {
                    if (IsScrolling)
                    {
                        nextTabX = Math.Min(nextTabX, tabBarStart);
                        tempStart = edgeX - splitBoxWidth;
                        if (tempStart < nextTabX + dividerWidth)
                        {
                            tempStart = nextTabX + dividerWidth;
                        }
                        result.AddItemBounds(sheetViews.Count, tempStart, tx2, splitBoxWidth, tw2);
                        if (enableNext)
                        {
                            TabStripButtonLayout nextDivider = spreadControl.ActiveSkin.bnw();
                            if (nextDivider != null)
                            {
                                nextDivider.SetBounds(nextTabX, cbounds.TopEdge, dividerWidth, h);
                                result.AddButton(nextDivider);
                            }
                        }
                    }
                }
                else
                {
                    // Everything fits: the divider sits at the cursor and the split box follows
                    // it. Because this branch is reached only when rightToLeft is true, only the
                    // first arms of the conditionals here take effect.
                    ox = rightToLeft ? tempStart : tempStart - dividerWidth;
                    tempStart += rightToLeft ? dividerWidth : -dividerWidth;
                    if (IsScrolling)
                    {
                        if (rightToLeft)
                        {
                            result.AddItemBounds(sheetViews.Count, tempStart, tx2, splitBoxWidth, tw2);
                        }
                        else
                        {
                            result.AddItemBounds(sheetViews.Count, tempStart - splitBoxWidth, tx2, splitBoxWidth, tw2);
                        }
                    }
                    if (enableNext)
                    {
                        TabStripButtonLayout nextDivider = spreadControl.ActiveSkin.bnw();
                        if (nextDivider != null)
                        {
                            nextDivider.SetBounds(ox, cbounds.TopEdge, dividerWidth, h);
                            result.AddButton(nextDivider);
                        }
                    }
                }
            }
            else if (shrink)
            {
                if (enableNext)
                {
                    TabStripButtonLayout nextDivider = spreadControl.ActiveSkin.bnw();
                    if (nextDivider != null)
                    {
                        nextDivider.SetBounds(tabBarStart - dividerWidth, cbounds.TopEdge, dividerWidth, h);
                        result.AddButton(nextDivider);
                    }
                }
                if (IsScrolling)
                {
                    result.AddItemBounds(sheetViews.Count, tabBarStart - dividerWidth - splitBoxWidth, tx2, splitBoxWidth, tw2);
                }
            }
            else
            {
                if (enableNext)
                {
                    TabStripButtonLayout nextDivider = spreadControl.ActiveSkin.bnw();
                    if (nextDivider != null)
                    {
                        nextDivider.SetBounds(nextTabX - dividerWidth, cbounds.TopEdge, dividerWidth, h);
                        result.AddButton(nextDivider);
                    }
                }
                if (IsScrolling)
                {
                    result.AddItemBounds(sheetViews.Count, nextTabX - dividerWidth - splitBoxWidth, tx2, splitBoxWidth, tw2);
                }
            }

            // FindButton can return null when the skin supplies no button of that kind, hence the
            // null checks below.
            TabStripButtonLayout previousButton = result.FindButton(TabStripButton.Previous);
            TabStripButtonLayout nextButton = result.FindButton(TabStripButton.Next);
            TabStripButtonLayout homeButton = result.FindButton(TabStripButton.Home);
            TabStripButtonLayout endButton = result.FindButton(TabStripButton.End);

            // Previous and Home become visible only when some visible sheet lies before
            // ScrollOffset. End visibility follows append rather than enableNext, which matters
            // when rightToLeft is true and no tab was placed.
            if (ScrollOffset > 0)
            {
                for (int i = 0; i < ScrollOffset; i++)
                {
                    if (IsSheetVisible(sheetViews[i]))
                    {
                        enablePrevious = true;
                        enableHome = true;
                        break;
                    }
                }
            }

            if (previousButton != null)
                previousButton.Visible = enablePrevious;
            if (homeButton != null)
                homeButton.Visible = enableHome;
            if (nextButton != null)
                nextButton.Visible = enableNext;
            if (endButton != null)
                endButton.Visible = append;

            return result;
        }

        /// <summary>
        /// A hidden sheet counts as visible when hidden sheets are being shown in the designer.
        /// </summary>
        internal bool IsSheetVisible(SheetView a)
        {
            return this.AreHiddenSheetsShown || a.Visible;
        }

        internal bool AreHiddenSheetsShown
        {
            // True only with an owning control that has designer behavior and the ShowHiddenSheets
            // flag set in DesignBehavior.
            get { return spreadControl != null && spreadControl.HasDesignerBehavior && (DesignBehavior & DesignerBehaviors.ShowHiddenSheets) != 0; }
        }

        private bool IsSimpleRenderer()
        {
            // Tab images are measured only under this condition: a null renderer or one
            // implementing ITabStripLayout.
            return InterfaceRenderer == null || InterfaceRenderer is ITabStripLayout;
        }

        /// <summary>
        /// Starts from the tab strip's stored size for sheet a. For the active sheet, a size on
        /// ActiveSheetTab other than -1 wins and is returned as at least 1. The text is measured
        /// only when the size is still -1, and the Graphics is disposed on every path except the
        /// early active-tab return.
        /// </summary>
        private int MeasureSheetTabWidth(int a)
        {
            int height = GetRowHeaderPane(true).BottomEdge;
            int result = -1;
            TabStrip tabStrip = spreadControl.TabStrip;
            bool invalidate = false;
            bool isEnabled = ((GrapeCity.Spreadsheet.Worksheet)sheetViews[a].Worksheet).ProtectionMode != GrapeCity.Spreadsheet.ProtectionMode.Scenario;
            result = tabStrip.GetTabSize(a);
            if (a == activeSheet && tabStrip.ActiveSheetTab != null)
            {
                result = tabStrip.ActiveSheetTab.Size;
                if (result != -1)
                {
                    return Math.Max(result, 1);
                }
            }
            Graphics graphics = spreadControl.CreateGraphics();
            bool boldTitle = false;
            // The active sheet gets its font from ResolveTabFont and the others from GetTabFont;
            // boldTitle reports whether the returned font is already the bold title font. The
            // control font is the fallback.
            Font font = a == activeSheet ? tabStrip.ResolveTabFont(a, invalidate, isEnabled, out boldTitle) : tabStrip.GetTabFont(a, invalidate, isEnabled, out boldTitle);
            if (font == null)
            {
                font = spreadControl.Font;
            }
            string sheetName = sheetViews[a].SheetName;
            if (sheetName == null || sheetName.Length == 0)
            {
                // An empty or null name is measured as "Sheet" plus the one-based index, so sheet
                // 0 is measured as "Sheet1".
                sheetName = "Sheet" + (a + 1).ToString(CultureInfo.InvariantCulture);
            }
            if (result == -1)
            {
                Image image = this.IsSimpleRenderer() ? spreadControl.TabStrip.GetTabImage(a, a == activeSheet, false, isEnabled) : null;
                // An image adds the icon width plus an inset on each side to the measured width,
                // and the same amount is taken off the text's width limit.
                int imageWidth = image != null ? (TabItemBounds.iconSize.Width + (TabItemBounds.inset * 2)) : 0;
                FlatInterfaceRenderer renderer = (object)InterfaceRenderer as FlatInterfaceRenderer;
                if (renderer != null)
                {
                    // Unless the font is already the bold title font, the flat renderer measures
                    // the active sheet with its ActiveFontStyle and other sheets in bold. Fonts
                    // created here are disposed after measuring; fonts obtained from the tab strip
                    // are left alone.
                    bool createdFont = false;
                    if (!boldTitle)
                    {
                        if (a == activeSheet)
                        {
                            font = new Font(font, renderer.ActiveFontStyle);
                            createdFont = true;
                        }
                        else if (!font.Bold)
                        {
                            font = new Font(font, font.Style | FontStyle.Bold);
                            createdFont = true;
                        }
                    }
                    result = TextRenderer.MeasureText(graphics, sheetName, font, new Size(spreadControl.Width - imageWidth, height), TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine).Width + imageWidth;
                    if (createdFont)
                    {
                        font.Dispose();
                    }
                }
                else
                {
                    // Without the flat renderer, GDI+ MeasureString is used with trailing spaces
                    // included and the result truncated to an int.
                    StringFormat format = new StringFormat(StringFormatFlags.MeasureTrailingSpaces);
                    result = (int)graphics.MeasureString(sheetName, font, spreadControl.Width - imageWidth, format).Width + imageWidth;
                    format.Dispose();
                }
            }
            graphics.Dispose();
            return result;
        }

        /// <summary>
        /// Header rows stack downward from GetColumnHeaderBottom, each height taken from the row
        /// size or the skin default, scaled by ScaleDimensionX and rounded up. The result is empty
        /// when the header is hidden or there is no sheet.
        /// </summary>
        private SegmentList BuildColumnHeaderBands()
        {
            SheetView sheetView = GetSheetView();
            if (sheetView == null)
            {
                return new SegmentList();
            }
            SegmentList infos = new SegmentList();
            int y = GetColumnHeaderBottom();
            int height = GetColumnHeaderHeight();
            int i;
            int rowCount = sheetView.ColumnHeaderRowCount;
            if (sheetView.EffectiveColumnHeaderVisible)
            {
                i = 0;
                int rowStart = y;
                while (i < rowCount)
                {
                    int rowHeight = DoubleMath.CeilToInt(sheetView.GetRowSizeOrDefault(i, spreadControl.ActiveSkin.DefaultColumnHeaderRowHeight) * this.ScaleDimensionX);
                    infos.Add(new SheetSegment(i, rowStart, rowHeight));
                    i++;
                    rowStart += rowHeight;
                }
            }
            return infos;
        }

        /// <summary>
        /// Footer bands start at GetColumnHeaderRight. Each height comes from
        /// GetColumnSizeOrDefault with the skin footer default, scaled and rounded up, and the list
        /// is empty when the footer is hidden.
        /// </summary>
        private SegmentList BuildColumnFooterBands()
        {
            SheetView sheetView = GetSheetView();
            if (sheetView == null)
            {
                return new SegmentList();
            }
            SegmentList infos = new SegmentList();
            int y = GetColumnHeaderRight();
            int height = GetRowHeaderBottom();
            int i;
            int rowCount = sheetView.ColumnFooterRowCount;
            if (sheetView.ColumnFooterVisible)
            {
                i = 0;
                int rowStart = y;
                while (i < rowCount)
                {
                    int rowHeight = DoubleMath.CeilToInt(sheetView.GetColumnSizeOrDefault(i, spreadControl.ActiveSkin.DefaultColumnFooterRowHeight) * this.ScaleDimensionX);
                    infos.Add(new SheetSegment(i, rowStart, rowHeight));
                    i++;
                    rowStart += rowHeight;
                }
            }
            return infos;
        }

        /// <summary>
        /// Builds the row segments of one pane: -1 is the leading frozen pane, 0 to viewCount-1 are
        /// scrollable panes, and viewCount is the trailing frozen pane. LayoutSuspended is cleared
        /// on every return that follows setting it. Cell-type worksheets and missing sheets get an
        /// empty list.
        /// </summary>
        private SegmentList BuildRowBands(int viewIndex)
        {
            SheetView sheetView = GetSheetView();
            if (sheetView == null || ((GrapeCity.Spreadsheet.ISheet)sheetView.Worksheet).Type == GrapeCity.Spreadsheet.WorksheetType.Cell)
            {
                return new SegmentList();
            }
            this.LayoutSuspended = true;

            SegmentList infos = new SegmentList();

            bool hideRows = HasVerticalChildRelations();

            GridLayout cbounds = GetRowHeaderPane(true);
            int viewCount = cbounds.ColumnCount;

            // Only scrollable panes keep child bands, and their list is rebuilt on each call so
            // its entries line up with the row segments added by AddRowBand.
            if (0 <= viewIndex && viewIndex < viewCount)
                childRowBands[viewIndex] = new SegmentList();

            int viewTop;
            // With HasSheetView() the row count comes from AnchorRow2 + 1 and frozen rows are
            // ignored; otherwise the sheet's row count and frozen counts are used.
            int rowCount = HasSheetView() ? AnchorRow2 + 1 : sheetView.RowCount;
            int rowTop;
            int height = 0;
            int topFrozen = HasSheetView() ? 0 : sheetView.FrozenRowCount;
            int bottomFrozen = HasSheetView() ? 0 : sheetView.FrozenTrailingRowCount;
            float dpiScale = this.ScaleDimensionX;
            if (rowCount == 0)
            {
                this.LayoutSuspended = false;
                return infos;
            }
            bool validateGRV = false;
            // Trailing frozen rows that do not stick to the edge cause the last scrollable pane to
            // be shrunk to its rows after layout (validateGRV). When laying out the trailing pane
            // itself, GetRowPane is first called for that last scrollable pane.
            if (bottomFrozen > 0 && !sheetView.StickFrozenRowsToEdge())
            {
                if (viewIndex == viewCount - 1)
                {
                    validateGRV = true;
                }
                else if (viewIndex == viewCount)
                {
                    this.GetRowPane(viewCount - 1, true);
                }
            }
            int viewportHeight = GetViewportY(viewIndex);
            int sizeAvailable = GetViewportHeight(viewIndex, true);

            // Adjust for fixed rows
            if (viewIndex == -1)
            {
                sizeAvailable -= cbounds.RightHit;
            }
            else if (viewIndex == viewCount)
            {
                sizeAvailable -= cbounds.HitOriginX;
                viewportHeight += cbounds.HitOriginX;
            }

            // Adjust for scroll
            int previewHeight = 0;
            bool hasPreview = false;
            // The scroll offset is subtracted from the starting y only for the pane matching
            // anchorRow7, or for every pane when there are no vertical child relations.
            if (viewIndex == anchorRow7 || !hideRows)
            {
                rowTop = viewportHeight - (sheetView.IsRowVisibleAvailable ? GetViewportTopOffset(viewIndex) : 0);
            }
            else
            {
                rowTop = viewportHeight;
            }
            bool resizeZeroEnhanced = spreadControl.ResizeZeroIndicator == FarPoint.Win.Spread.ResizeZeroIndicator.Enhanced && !spreadControl.IsPrinting && ((GrapeCity.Spreadsheet.Styles)(object)spreadControl.AsWorkbook().Styles).IsFlattenStyles;

            // Get top displayed row
            viewTop = GetViewportTopRow(viewIndex);
            // With no top row reported, the fallback is the last row above the trailing frozen
            // rows for panes before the trailing one, or the very last row otherwise.
            if (viewTop == -1)
            {
                if (rowCount > 0)
                {
                    if (bottomFrozen > 0 && viewIndex < viewCount)
                    {
                        viewTop = rowCount - bottomFrozen - 1;
                    }
                    else
                    {
                        viewTop = rowCount - 1;
                    }
                }
            }

            //Prohibit the scrollable area from exceeding the frozen line.
            if (topFrozen != 0 && viewIndex > -1)
            {
                viewTop = Math.Max(topFrozen, viewTop);
            }

            int maxViewRow = HasSheetView() ? rowCount : rowCount - bottomFrozen;
            int bottomRow;
            int[] pinned = cbounds.columnOrder;
            bool pinning = IsPinnedRowAvailable();
            // Pane -1 stops at the frozen count, the trailing pane runs to the last row, and
            // scrollable panes stop before the trailing frozen rows.
            if (viewIndex == -1)
            {
                bottomRow = Math.Min(rowCount, topFrozen);
            }
            else
            {
                bottomRow = viewIndex == viewCount ? rowCount : maxViewRow;
            }
            bool processFrozen = viewIndex == -1;
            // Rows are added until the row limit is reached or the next top passes the viewport
            // bottom (viewportHeight + sizeAvailable). AddRowBand may advance viewTop past a run
            // of hidden rows through the ref argument.
            for (; viewTop < bottomRow && sizeAvailable > 0 && rowTop <= viewportHeight + sizeAvailable; viewTop++)
            {
                // Rows filtered out by a HideRowFilter are skipped; other filter types never skip
                // rows here. Pinned rows are left out here and appended after the frozen rows of
                // pane -1.
                if (sheetView.RowFilter is HideRowFilter ? !sheetView.RowFilter.IsRowFilteredOut(viewTop) : true)
                {
                    int rowViewIndex = sheetView.GetModelRowFromViewRow(viewTop);
                    if (!pinning || !IsIndexPinned(rowViewIndex, pinned))
                    {
                        this.AddRowBand(viewIndex, sheetView, infos, ref viewTop, ref rowTop, ref height, rowViewIndex, dpiScale, viewportHeight, sizeAvailable, ref previewHeight, ref hasPreview, resizeZeroEnhanced, bottomRow, pinned);
                    }
                }
            }

            if (pinning && processFrozen)
            {
                for (int i = 0; i < pinned.Length && sizeAvailable > 0 && rowTop <= viewportHeight + sizeAvailable; i++)
                {
                    viewTop = pinned[i];
                    this.AddRowBand(viewIndex, sheetView, infos, ref viewTop, ref rowTop, ref height, sheetView.GetModelRowFromViewRow(viewTop), dpiScale, viewportHeight, sizeAvailable, ref previewHeight, ref hasPreview, resizeZeroEnhanced, bottomRow, null);
                }
            }

            // Example: start 100, available 300, rows ending at 350. The pane size becomes 250,
            // ColumnAreaWidth grows by the unused 50, ColumnAreaX moves to at least 350, and the
            // cached pane block after the last pane is cleared.
            if (rowTop <= viewportHeight + sizeAvailable && validateGRV)
            {
                cbounds.SetColumnSize(viewIndex, rowTop - viewportHeight);
                cbounds.ColumnAreaWidth += (viewportHeight + sizeAvailable) - rowTop;
                cbounds.ColumnAreaX = Math.Max(rowTop, cbounds.TrailingX + cbounds.TrailingWidth);
                this.paneBlocks[viewCount + 1] = null;
            }

            this.LayoutSuspended = false;

            return infos;
        }


        /// <summary>
        /// Appends one segment for the row at viewTop and advances rowTop past the row, its preview
        /// and any child band. For example, a row at 100, 20 high, with expanded children measuring
        /// 150 gives a child segment at 120 of height 150, and rowTop ends at 270. If collapsed,
        /// the child segment has height 0 and rowTop ends at 120.
        /// </summary>
        private void AddRowBand(int viewIndex, SheetView sheetView, SegmentList infos, ref int viewTop, ref int rowTop, ref int height, int rowViewIndex, float dpiScale, int viewportHeight,
            int sizeAvailable, ref int previewHeight, ref bool hasPreview, bool resizeZeroEnhanced, int bottomRow, int[] pinned)
        {
            // A hidden row that cannot be resized adds nothing. Without the enhanced zero-size
            // indicator, a hidden row adds a zero-height segment only when its model size is 0.
            bool visible = sheetView.GetRowVisible(viewTop);
            if (!visible)
            {
                if (!sheetView.GetRowSizeable(viewTop))
                    return;

                // The enhanced indicator folds a run of hidden rows into one zero-height segment.
                // viewTop is moved to the last resizable row of the run (never before the first),
                // so the caller's loop continues after it.
                if (resizeZeroEnhanced)
                {
                    int x = viewTop + 1;
                    while ((!sheetView.GetRowVisible(x) || IsIndexPinned(rowViewIndex, pinned)) && x < bottomRow)
                        x++;
                    x--;
                    while (x > viewTop && (!sheetView.GetRowSizeable(x) || IsIndexPinned(rowViewIndex, pinned)))
                        x--;
                    viewTop = x;
                }
                else
                {
                    if (sheetView.RowAxisModel.GetSize(rowViewIndex) != 0)
                        return;
                }
            }

            height = visible ? DoubleMath.CeilToInt(sheetView.GetRowHeight(viewTop) * dpiScale) : 0;
            hasPreview = false;

            // Grouped rows and zero-height rows get no preview area; otherwise the preview height
            // is scaled and stored in the segment.
            if (sheetView.PreviewRowInfo.Visible && height != 0 && !this.IsRowGrouped(sheetView, viewTop))
            {
                previewHeight = DoubleMath.CeilToInt(sheetView.PreviewRowInfo.Height * dpiScale);
                infos.Add(new SheetSegment(viewTop, rowTop, height, previewHeight));
                hasPreview = true;
            }
            else
            {
                infos.Add(new SheetSegment(viewTop, rowTop, height));
            }

            // Child bands are tracked only for scrollable panes. An expanded row with child
            // relations gets one child segment; any other row gets a null entry, keeping the child
            // list aligned with the row segments.
            if (0 <= viewIndex && viewIndex < this.GetRowHeaderPane(true).ColumnCount)
            {
                if (viewTop >= 0 && sheetView.ChildRelationCount > 0 && sheetView.IsRowExpanded(viewTop))
                {
                    rowTop = rowTop + height;
                    int h = 0;
                    int count = sheetView.ChildRelationCount;
                    for (int i = 0; i < count; i++)
                    {
                        SheetView child = sheetView.FindChildView(viewTop, i);
                        // A child view not yet present is created when HasSheetView() is true and
                        // fetched otherwise. A view obtained here takes its default, header, row
                        // header and corner styles from this sheet.
                        if (child == null)
                        {
                            if (this.HasSheetView())
                                child = sheetView.CreateChildView(viewTop, i, this);
                            else
                                child = sheetView.GetChildView(viewTop, i);
                            if (child != null)
                            {
                                child.DefaultStyleInternal.CopyFrom(sheetView.DefaultStyleInternal);
                                child.ColumnHeader.p_a.CopyFrom(sheetView.ColumnHeader.p_a);
                                child.RowHeader.DefaultStyle.CopyFrom(sheetView.RowHeader.DefaultStyle);
                                child.SheetCornerStyle.CopyFrom(sheetView.SheetCornerStyle);
                                child.ColumnFooterSheetCornerStyleInternal.CopyFrom(sheetView.ColumnFooterSheetCornerStyleInternal);
                            }
                        }
                        // The child band height is the sum of MeasureViewWidth over visible
                        // children, counted only when the parent row is visible.
                        if (visible && child != null && sheetView.GetChildVisible(child))
                            h += this.MeasureViewWidth(child);
                    }

                    // The child band is cut off at the viewport bottom so it never extends past
                    // the pane.
                    if (rowTop + h > viewportHeight + sizeAvailable)
                        h = viewportHeight + sizeAvailable - rowTop;

                    bool expanded = !sheetView.RangeGroupModel.IsCollapsed(viewTop, true);
                    childRowBands[viewIndex].Add(expanded ? new SheetSegment(viewTop, rowTop, h) : new SheetSegment(viewTop, rowTop, 0));
                    rowTop = rowTop + ((expanded ? h : 0) - height);
                }
                else if (childRowBands != null)
                    childRowBands[viewIndex].Add(null);
            }

            if (hasPreview)
                rowTop = rowTop + previewHeight;

            rowTop = rowTop + height;
        }

        /// <summary>
        /// Each column width is scaled and rounded up on its own before summing, so the total can
        /// exceed a rounded total. For example, three 10-unit columns at 1.25 give 39, not 38.
        /// </summary>
        private int MeasureColumnsWidth(SheetView sheetView)
        {
            if (sheetView == null)
            {
                return 0;
            }
            int width = 0;
            for (int i = 0; i < sheetView.ColumnCount; i++)
            {
                width += DoubleMath.CeilToInt(sheetView.GetColumnWidth(i) * this.ScaleDimensionX);
            }
            return width;
        }

        /// <summary>
        /// Sums the row header column widths, using the skin default for unsized columns, each
        /// scaled and rounded up.
        /// </summary>
        private int MeasureRowHeaderWidth(SheetView sheetView)
        {
            if (sheetView == null)
            {
                return 0;
            }
            int rowHeaderWidth = 0;
            int sizeX = spreadControl.ActiveSkin.DefaultRowHeaderColumnWidth;
            for (int i = 0, count = sheetView.RowHeader.ColumnCount; i < count; i++)
            {
                rowHeaderWidth += DoubleMath.CeilToInt(sheetView.GetAxisSizeOrDefault(i, sizeX) * this.ScaleDimensionX);
            }
            return rowHeaderWidth;
        }

        /// <summary>
        /// Sums the row header widths of the sheet and of all its parent sheets.
        /// </summary>
        private int MeasureNestedRowHeaderWidth(SheetView sheetView)
        {
            if (sheetView == null)
            {
                return 0;
            }
            int rowHeaderWidth = 0;
            // Only ancestors whose row header is effectively visible contribute.
            for (var sv = sheetView; sv != null; sv = sv.Parent)
            {
                if (sv.EffectiveRowHeaderVisible)
                {
                    rowHeaderWidth += this.MeasureRowHeaderWidth(sv);
                }

                // accumulate the row headers widths for the whole chain of parents
            }

            return rowHeaderWidth;
        }

        /// <summary>
        /// Despite its name, returns a height. It first computes the widest root viewport (nested
        /// row headers plus the viewport width, capped to the client width minus splitters, with
        /// the frozen pane added to the first) and uses that as the width when deciding whether a
        /// horizontal scroll bar adds height.
        /// </summary>
        internal int MeasureViewWidth(SheetView sheetView)
        {
            int fontHeight = GetSplitBoxSize2();

            // Compute the available width of the viewport, already reduced to the rowheaderwidth so that in viewport with scrollbars they are
            // included, active or not.
            int width = 0;

            SpreadView rootWB = GetRootWorkbook();
            SheetView rootSheetView = rootWB.GetSheetView();
            int availableWidth = rootWB.clientBounds.Width;

            // Get the number of viewports / # of columns
            int numOfColumns = rootWB.GetColumnPaneCount();

            // compute the available space by subtracting the width of the column splitters
            availableWidth -= fontHeight * (numOfColumns - 1);
            availableWidth = Math.Max(0, availableWidth);

            // With a single viewport and no root container, the whole available width is used
            // instead of per-viewport widths.
            if (numOfColumns > 1 || ((numOfColumns == 1) && (this.RootContainer != null)))
            {
                for (int k = 0; k < numOfColumns; k++)
                {
                    var viewportWidth = this.MeasureNestedRowHeaderWidth(rootSheetView);
                    if (RootContainer != null)
                    {
                        viewportWidth += Math.Max(0, Math.Min(rootWB.GetViewportWidth(k, true), availableWidth));
                        if (k == 0)
                        {
                            viewportWidth += rootWB.GetViewportWidth(-1, true);
                        }
                    }
                    else
                    {
                        viewportWidth += Math.Max(0, Math.Min(rootWB.GetViewportPreferredWidth(k), availableWidth));
                        if (k == 0)
                        {
                            viewportWidth += Math.Max(rootWB.GetViewportPreferredWidth(-1), 0);
                        }
                    }
                    if (viewportWidth > width)
                    {
                        width = viewportWidth;
                    }
                }
            }
            else
            {
                width = Math.Max(0, availableWidth);
            }


            // The scroll bar height is passed through the skin with the owner scale, and the
            // sheet's own nested row header width is used for the overflow test.
            int sbh = spreadControl.ActiveSkin.otu(GetHorizontalScrollBarHeight(), this.OwnerScaleDimension, false);
            int rowHeaderWidth = this.MeasureNestedRowHeaderWidth(sheetView);
            return this.MeasureViewHeight(sheetView, width, sbh, rowHeaderWidth);
        }

        /// <summary>
        /// Adds header rows, footer rows, titles, the column range group when a header is visible,
        /// rows with previews, and, recursively, every visible child view of expanded rows. It then
        /// adds a scroll bar, the root-level range group and the filter bar when each applies. A
        /// null sheet measures 0.
        /// </summary>
        private int MeasureViewHeight(SheetView sheetView, int vwidth, int scrollBarHeight, int rowHeaderWidth)
        {
            if (sheetView == null)
            {
                return 0;
            }
            int defaultHeaderHeight = spreadControl.ActiveSkin.DefaultColumnHeaderRowHeight;
            int defaultFooterHeight = spreadControl.ActiveSkin.DefaultColumnFooterRowHeight;

            int columnHeaderWidth = this.MeasureColumnsWidth(sheetView);
            int height = 0;
            if (sheetView.EffectiveColumnHeaderVisible)
            {
                for (int i = 0; i < sheetView.ColumnHeaderRowCount; i++)
                {
                    height += DoubleMath.CeilToInt(sheetView.GetRowSizeOrDefault(i, defaultHeaderHeight) * this.ScaleDimensionX);
                }
            }
            if (sheetView.ColumnFooterVisible)
            {
                for (int i = 0; i < sheetView.ColumnFooterRowCount; i++)
                {
                    height += DoubleMath.CeilToInt(sheetView.GetColumnSizeOrDefault(i, defaultFooterHeight) * this.ScaleDimensionX);
                }
            }
            height += (int)this.GetTotalTitleHeight(sheetView);
            if (this.HasVisibleHeader(false, sheetView))
            {
                height += GetColumnRangeGroupHeightFor(sheetView);
            }

            for (int i = 0; i < sheetView.RowCount; i++)
            {
                height += DoubleMath.CeilToInt(sheetView.GetRowHeightWithPreview(i) * this.ScaleDimensionX);
                if (sheetView.IsRowExpanded(i))
                {
                    for (int j = sheetView.ChildRelationCount, k = 0; k < j; k++)
                    {
                        SheetView childView = sheetView.GetChildView(i, k);
                        if (childView != null && sheetView.GetChildVisible(childView))
                        {
                            var childRowHeaderWidth = this.MeasureNestedRowHeaderWidth(childView);
                            height += this.MeasureViewHeight(childView, vwidth, scrollBarHeight, childRowHeaderWidth);
                        }
                    }
                }
            }
            SpreadView vBarParent = FindDescendantSpreadView(sheetView);
            // With no views for the sheet, or a descendant view whose scroll bar policy is not
            // Never, the scroll bar height is added when the columns plus row headers are wider
            // than vwidth and the height is nonzero, or when that descendant's policy is Always.
            if (((sheetView.SpreadViews == null) || (sheetView.SpreadViews.Count == 0)) || ((vBarParent != null) && (vBarParent.ScrollBarVisibility != ScrollBarPolicy.Never)))
            {
                if (vwidth < (columnHeaderWidth + rowHeaderWidth) && (height != 0) || (vBarParent != null && vBarParent.ScrollBarVisibility == ScrollBarPolicy.Always))
                {
                    height += scrollBarHeight;
                }
            } else if (vBarParent != null && vBarParent.ScrollBarVisibility != ScrollBarPolicy.Never && vwidth < (columnHeaderWidth + rowHeaderWidth) && (height != 0))
            {
                height += scrollBarHeight;
            }
            // Only a top-level sheet adds the view's own column range group height.
            if (sheetView.Parent == null)
            {
                height += GetColumnRangeGroupHeight();
            }
            if (sheetView.AutoFilterMode == AutoFilterMode.FilterBar)
            {
                height += DoubleMath.CeilToInt(sheetView.FilterBar.Height * this.ScaleDimensionX);
            }
            return height;
        }

        /// <summary>
        /// Gets the view of the sheet whose parent is this view, returns null if none
        /// </summary>
        private SpreadView FindChildSpreadView(SheetView sheetView)
        {
            // Returns the first view of the sheet whose direct parent is this view, or null.
            if (sheetView == null || sheetView.SpreadViews == null || sheetView.SpreadViews.Count == 0)
                return null;

            foreach (var spreadView in sheetView.SpreadViews)
                if (ReferenceEquals(spreadView.Parent, this))
                {
                    return spreadView;
                }
            return null;
        }

        /// <summary>
        /// Like FindChildSpreadView, but accepts a view at any depth below this one.
        /// </summary>
        private SpreadView FindDescendantSpreadView(SheetView sheetView)
        {
            if (sheetView == null || sheetView.SpreadViews == null || sheetView.SpreadViews.Count == 0)
                return null;

            foreach (var childView in sheetView.SpreadViews)
                if (IsDescendantOf(childView))
                {
                    return childView;
                }
            return null;
        }

        /// <summary>
        /// Walks up the Parent chain and returns true once it reaches this view, or false at the
        /// top of the chain.
        /// </summary>
        private bool IsDescendantOf(SpreadView sv)
        {
            var p = sv.Parent;
            if (ReferenceEquals(p, this))
                return true;
            if (p == null)
                return false;
            return this.IsDescendantOf(p);
        }

        /// <summary>
        /// When auto text is on and the measured auto width differs from the current width, the
        /// grid origins shift by the difference before the bands are placed. The auto column then
        /// uses the measured width and the other columns use their sizes or the skin default.
        /// </summary>
        private AxisBandList BuildRowHeaderBands()
        {
            SheetView sheetView = GetSheetView();
            if (sheetView == null || !sheetView.EffectiveRowHeaderVisible)
            {
                return new AxisBandList();
            }
            int maxWidth = 0;
            int viewStart = this.GetRowHeaderRight();
            int width = GetRowHeaderWidth();

            GridLayout val = this.RootContainer;
            int oldWidth;
            if (sheetView.RowHeaderAutoText != AutoText.Disabled && this.TryGetRowHeaderAutoWidth(sheetView, width, out oldWidth, out maxWidth))
            {
                int adjust = oldWidth - width;
                val.frozenCount = adjust;
                val.ShiftOrigins(adjust, this.IsRightToLeft());
                viewStart = this.GetRowHeaderRight();
                width = GetRowHeaderWidth();
            }

            AxisBandList headers = new AxisBandList();
            int headerCount = sheetView.RowHeaderColumnCount;
            int autoIndex = sheetView.RowHeaderAutoTextIndex;
            // An auto text index of -1 means the last row header column.
            if (autoIndex == -1)
            {
                autoIndex = sheetView.RowHeaderColumnCount - 1;
            }
            int i = 0;
            int x = 0;
            while (i < headerCount)
            {
                int w;
                if (sheetView.RowHeaderAutoText != AutoText.Disabled && i == autoIndex)
                {
                    w = maxWidth;
                }
                else
                {
                    w = sheetView.GetAxisSizeOrDefault(i, spreadControl.ActiveSkin.DefaultRowHeaderColumnWidth);
                }
                int scaledWidth = DoubleMath.CeilToInt(w * this.ScaleDimensionX);

                // Bands run outward from viewStart, or are mirrored inside the header width. For
                // example, with width 100 and bands of 40 and 60, the mirrored bands start at
                // viewStart+60 and viewStart.
                if (this.IsLeftToRight())
                {
                    headers.Add(new AxisBand(i, viewStart + x, scaledWidth));
                }
                else
                {
                    headers.Add(new AxisBand(i, viewStart + width - x - scaledWidth, scaledWidth));
                }
                i++;
                x += scaledWidth;
            }
            return headers;
        }

        /// <summary>
        /// c receives the scaled and rounded total of all row header columns and d the unscaled
        /// width of the auto column. The result is true when c differs from b; for example, widths
        /// 40 and 60 at scale 1.25 give c 125 and d 60, which is true for b 100.
        /// </summary>
        private bool TryGetRowHeaderAutoWidth(SheetView a, int b, out int c, out int d)
        {
            int autoIndex = a.RowHeaderAutoTextIndex;
            if (autoIndex == -1)
            {
                autoIndex = a.RowHeaderColumnCount - 1;
            }
            int count = a.RowHeaderColumnCount;
            c = 0;
            d = 0;
            for (int i = 0; i < count; i++)
            {
                int width = this.MeasureRowHeaderColumnWidth(i, a);
                if (i == autoIndex)
                {
                    d = width;
                }
                width = DoubleMath.CeilToInt(width * ScaleDimensionX);
                c = c + width;
            }
            return c != b;
        }

        /// <summary>
        /// The layout's RowsScrolled value serves as the current header width. When the measured
        /// width differs, the origins shift by the difference and an open filter bar editor is
        /// reactivated on the same column.
        /// </summary>
        private void UpdateRowHeaderAutoWidth(SheetView a, GridLayout b)
        {
            int cwidth, maxWidth;
            int width = b.RowsScrolled;
            if (TryGetRowHeaderAutoWidth(a, width, out cwidth, out maxWidth))
            {
                int adjust = cwidth - width;
                b.frozenCount = adjust;
                b.ShiftOrigins(adjust, this.IsRightToLeft());
                if (this.filterBarControl != null)
                {
                    this.ActivateFilterBarEditor(null, this.FilterBarEditColumn, this.GetActiveColumnPane(), true);
                }
            }
        }

        /// <summary>
        /// Returns the auto-fit width for the auto text column when it has no explicit size; any
        /// other column returns its size or the skin default.
        /// </summary>
        private int MeasureRowHeaderColumnWidth(int a, SheetView b)
        {
            int autoIndex = b.RowHeaderAutoTextIndex;
            if (autoIndex == -1)
            {
                autoIndex = b.RowHeaderColumnCount - 1;
            }
            if (a == autoIndex && b.RowHeaderAutoText != AutoText.Disabled)
            {
                int val = b.GetAxisSizeOrDefault(a, -1);
                if (val < 0)
                {
                    var skin = this.spreadControl?.ActiveSkin;
                    int to = this.spreadControl.RowHeaderAutoWidthMax;
                    // A maximum of 0 returns the skin default, a negative maximum means unbounded,
                    // and a maximum no larger than the default is returned directly.
                    if (to == 0) // 0 = off; turn off autowidth
                    {
                        return skin.DefaultRowHeaderColumnWidth;
                    }
                    int from = skin.DefaultRowHeaderColumnWidth;
                    if (to < 0) // negative values imply no maximum
                    {
                        to = int.MaxValue;
                    }
                    else if (to <= from)
                    {
                        return to; // user supplied widths beyond this width won't get us extra width
                    }
                    int rowPaneCount = this.GetActiveViewportInfo().RowPaneCount;
                    int frozenRowCount = b.FrozenRowCount;
                    int[] pinned = b.GetPinnedAxisIndexes(true);
                    bool isPinned = pinned.Length != 0;
                    // Pane -1 is the leading frozen pane; it is skipped when there are no frozen
                    // rows because its start becomes int.MaxValue. Each pane's visible rows are
                    // measured, and the width grows to the widest fit, returning the maximum as
                    // soon as it is reached.
                    for (int i = -1; i <= rowPaneCount; i++)
                    {
                        int start = (i == -1 ? (frozenRowCount == 0 ? int.MaxValue : this.GetViewportTopRow(i)) : this.GetViewportTopRow(i));
                        int end = System.Math.Min((b.RowCount - 1), GetViewportBottomRow(i)); // for unbound column models we must limit to the RowCount
                        if (start <= end && start > -1 && end > -1)
                        {
                            val = b.GetAutoFitRowHeaderWidth(a, start, end, to, false);
                            if (from < val)
                            {
                                if (val >= to)
                                {
                                    return to;
                                }
                                from = val;
                            }
                        }
                        // Pinned rows are measured one at a time along with pane -1, with the
                        // final argument true.
                        if (i == -1 && isPinned)
                        {
                            foreach (int p in pinned)
                            {
                                val = b.GetAutoFitRowHeaderWidth(a, p, p, to, true);
                                if (from < val)
                                {
                                    if (val >= to)
                                    {
                                        return to;
                                    }
                                    from = val;
                                }
                            }
                        }
                    }
                    // If no measured width exceeded a nonpositive default, the skin default is
                    // returned.
                    if (from <= 0)// all rows were zero height
                    {
                        return skin.DefaultRowHeaderColumnWidth;
                    }
                    return from;
                }
                return val;
            }
            return b.GetAxisSizeOrDefault(a, spreadControl.ActiveSkin.DefaultRowHeaderColumnWidth);
        }
    }
}
