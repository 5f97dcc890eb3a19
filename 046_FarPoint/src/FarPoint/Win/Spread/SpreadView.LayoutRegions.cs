/*
 * Computes pixel layout for a sheet view: it places the sheet tab strip, measures tab widths, and
 * builds the row and column band lists for headers, footers, data rows and row-header columns. It
 * also totals the heights of nested child sheets and works out auto-sized row-header widths. Sizes
 * are mostly scaled by ScaleDimensionX and rounded up one item at a time, so a sum of rounded
 * parts can exceed the rounded whole. GetRowRegions hands each row to AddRowRegion, which records
 * child-sheet bands in this.bands. Child-sheet bands take their height from GetChildViewWidth,
 * which returns GetSheetHeight. When the row-header auto width changes, GetRowHeaderRegions and
 * UpdateRowHeaderWidth shift the shared viewport layout before any positions are read from it.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Runtime.Serialization;
using System.Windows.Forms;
using FarPoint.Win;

namespace FarPoint.Win.Spread
{
    public partial class SpreadView : ISerializable, IDisposable, IPageLayoutMetrics
    {
        /// <summary>
        /// Builds the hit map for the tab strip. Navigation buttons go at the leading edge, then an
        /// optional leading ellipsis, then tab bars from leftTab onward up to a computed limit. A
        /// trailing ellipsis and an optional insert tab come last, and the Previous, Next, Home and
        /// End buttons are flagged by whether shown sheets lie beyond each side. Returns null when
        /// there is no owning control.
        /// </summary>
        private TabLayoutMap ArrangeSheetTabs()
        {
            if (this.spreadControl == null)
            {
                return null;
            }
            GridLayout2 layout = GetViewportLayout(true);
            TabLayoutMap map = new TabLayoutMap();
            // && binds tighter than ||, so buttons show under Always, or under AsNeeded only when
            // there is more than one sheet.
            bool showButtons = this.spreadControl.TabStrip.ButtonPolicy == TabStripButtonPolicy.Always ||
                this.spreadControl.TabStrip.ButtonPolicy == TabStripButtonPolicy.AsNeeded && sheetViews.Count > 1;
            // Each button takes the system scroll bar height as its width; the skin rescales this
            // further down.
            int buttonWidth = showButtons ? SystemInformation.HorizontalScrollBarHeight : 0;
            int tabTop = layout.BodyY;
            int tabHeight = layout.BodyHeight;
            // The ellipsis slot is 28 units scaled by the owner and rounded up; for example, a
            // scale of 1.5 gives 42 pixels.
            int ellipsisWidth = DoubleMath.CeilingRounded(28f * OwnerScaleDimension);
            // Adjacent tabs share this many pixels: each bar rectangle is widened by overlap, and
            // the cursor then advances by the width minus overlap.
            int overlap = GetRowHeaderBaseWidth();
            int totalWidth = 0;
            // The strip's tab list is synced before any widths are measured, so tabWidths has one
            // entry for each sheet view.
            this.spreadControl.TabStrip.SyncSheetTabs();
            int[] tabWidths = new int[sheetViews.Count];
            // The total includes every sheet, hidden ones as well; it is only used for the
            // AsNeeded fits check below.
            for (int i = 0; i < sheetViews.Count; i++)
            {
                tabWidths[i] = GetSheetTabWidth(i);
                totalWidth += tabWidths[i];
            }
            // -1 marks that no insert tab is reserved; it becomes a real width only when column
            // drag is allowed.
            int insertTabWidth = -1;
            if (this.allowColumnDrag)
            {
                insertTabWidth = ComputeLastRowHeaderWidth();
                totalWidth += insertTabWidth;
            }
            int availableWidth = layout.BodyWidth;
            // The flat renderer reserves three ellipsis widths of the space before deciding
            // whether everything fits.
            if (InterfaceRenderer is FlatInterfaceRenderer)
            {
                availableWidth -= 3 * ellipsisWidth;
            }
            // Under AsNeeded, when all tabs fit, the buttons collapse to zero width and scrolling
            // resets to the first tab, so the whole strip is drawn from the start.
            if (this.spreadControl.TabStrip.ButtonPolicy == TabStripButtonPolicy.AsNeeded && totalWidth < availableWidth)
            {
                buttonWidth = 0;
                this.spreadControl.TabStrip.SyncSheetTabs();
                leftTab = 0;
                map.IsItemSizeValid = true;
            }
            bool leftToRight = IsLeftToRight();
            TabButtonHitArea[] buttons = this.spreadControl.ActiveSkin.GetTabStripButtons();
            buttonWidth = this.spreadControl.ActiveSkin.ScaleButtonWidth(buttonWidth);
            int buttonX;
            // Left to right, buttons run rightward from BodyX; right to left, they run leftward
            // from the right edge. In both cases buttonX ends where the tabs begin.
            if (leftToRight)
            {
                buttonX = layout.BodyX;
                foreach (TabButtonHitArea button in buttons)
                {
                    button.SetRect(buttonX, layout.BodyY, buttonWidth, tabHeight);
                    map.AddButtonRect(button);
                    buttonX += buttonWidth;
                }
            }
            else
            {
                buttonX = layout.BodyX + layout.BodyWidth;
                foreach (TabButtonHitArea button in buttons)
                {
                    buttonX -= buttonWidth;
                    button.SetRect(buttonX, layout.BodyY, buttonWidth, tabHeight);
                    map.AddButtonRect(button);
                }
            }
            int tabX = buttonX;
            // Left to right, the ellipsis starts at the tab start; right to left, it occupies the
            // ellipsisWidth pixels just left of it.
            int ellipsisX = leftToRight ? tabX : tabX - ellipsisWidth;
            TabButtonHitArea leadingEllipsis = this.spreadControl.ActiveSkin.GetLeadingEllipsisButton();
            // The leading ellipsis is drawn only when some shown sheet is scrolled off before
            // leftTab. The tab start still shifts by its width whenever the skin supplies it, so
            // tab positions stay put as scrolling turns it on and off.
            if (leadingEllipsis != null)
            {
                for (int i = 0; i < leftTab; i++)
                {
                    if (IsSheetShown(sheetViews[i]))
                    {
                        leadingEllipsis.SetRect(ellipsisX, layout.BodyY, ellipsisWidth, tabHeight);
                        map.AddButtonRect(leadingEllipsis);
                        break;
                    }
                }
                tabX += leftToRight ? ellipsisWidth : -ellipsisWidth;
            }
            else
            {
                // With no ellipsis button in the skin, the width is zeroed, which also removes
                // every later reservation made for a trailing ellipsis.
                ellipsisWidth = 0;
            }
            bool nextEnabled = false;
            bool endEnabled = false;
            bool previousEnabled = false;
            bool homeEnabled = false;
            bool hasHiddenAfter = false;
            // The limit is the farthest edge a tab may reach, leaving room for the insert tab and
            // two ellipsis slots, with overlap added back on both ends. Example, left to right:
            // BodyX 0, width 500, insert 40, ellipsis 28, overlap 2 gives 500 - 40 - 56 + 4 = 408.
            int limit = leftToRight
                ? layout.BodyX + layout.BodyWidth - insertTabWidth - 2 * ellipsisWidth + 2 * overlap
                : layout.BodyX + insertTabWidth + 2 * ellipsisWidth - 2 * overlap;
            // Clamping keeps the limit from falling behind the tab start, which would otherwise
            // leave a negative span in a narrow strip.
            limit = leftToRight ? Math.Max(limit, tabX) : Math.Min(limit, tabX);
            bool clipped = false;
            for (int i = leftTab; i < sheetViews.Count; i++)
            {
                if (!IsSheetShown(sheetViews[i]))
                {
                    continue;
                }
                // The rectangle width includes the shared overlap; for example, a 60-pixel tab at
                // tabX 100 with overlap 2 spans 100..162, and the next tab starts at 160.
                int width = overlap + tabWidths[i];
                if (leftToRight)
                {
                    // The loop stops as soon as not even the overlap fits before the limit.
                    if (tabX + overlap >= limit)
                    {
                        break;
                    }
                    // A tab that only partly fits is cut off at the limit and marked as clipped,
                    // and no further tabs are placed.
                    if (tabX + width > limit)
                    {
                        clipped = true;
                        width = limit - tabX;
                        map.AddBarRect(i, tabX, tabTop, width, tabHeight);
                        tabX += width - overlap;
                        break;
                    }
                    map.AddBarRect(i, tabX, tabTop, width, tabHeight);
                    tabX += width - overlap;
                }
                else
                {
                    // This mirrors the left-to-right case: rectangles are placed to the left of
                    // tabX, and the limit is a lower bound.
                    if (tabX - overlap <= limit)
                    {
                        break;
                    }
                    if (tabX - width < limit)
                    {
                        clipped = true;
                        width = tabX - limit;
                        map.AddBarRect(i, tabX - width, tabTop, width, tabHeight);
                        tabX -= width - overlap;
                        break;
                    }
                    map.AddBarRect(i, tabX - width, tabTop, width, tabHeight);
                    tabX -= width - overlap;
                }
            }
            int lastIndex = map.CountOfBars - 1;
            if (lastIndex >= 0)
            {
                TabLayoutBounds lastTab = map.GetBarRing(lastIndex);
                // A clipped last tab is hidden only when another bar exists. A single clipped tab
                // stays visible so the strip is never empty, and hiding it enables Next and End.
                if (clipped && map.CountOfBars > 1)
                {
                    lastTab.Visible = false;
                    hasHiddenAfter = true;
                    nextEnabled = true;
                    endEnabled = true;
                }
                // Any shown sheet after the last placed tab also hides that tab and enables
                // forward navigation, even if the tab fitted fully.
                for (int i = lastTab.SheetIndex + 1; i < sheetViews.Count; i++)
                {
                    if (IsSheetShown(sheetViews[i]))
                    {
                        lastTab.Visible = false;
                        hasHiddenAfter = true;
                        nextEnabled = true;
                        endEnabled = true;
                        break;
                    }
                }
            }
            else
            {
                // When no bar was placed at all, the check for later shown sheets starts after
                // leftTab, so leftTab itself does not count.
                for (int i = leftTab + 1; i < sheetViews.Count; i++)
                {
                    if (IsSheetShown(sheetViews[i]))
                    {
                        hasHiddenAfter = true;
                        nextEnabled = true;
                        endEnabled = true;
                        break;
                    }
                }
            }
            int endX = tabX;
            if (leftToRight)
            {
                int right = layout.BodyX + layout.BodyWidth;
                // Left to right, this checks whether the trailing ellipsis and the insert tab both
                // fit after the tab run. If not, the insert tab is pinned to the right edge, but
                // never before endX plus one ellipsis width. When column drag is off in this
                // overflow case, nothing more is added.
                if (endX + ellipsisWidth + (this.allowColumnDrag ? insertTabWidth : 0) > right)
                {
                    if (this.allowColumnDrag)
                    {
                        endX = Math.Min(endX, limit);
                        tabX = right - insertTabWidth;
                        if (tabX < endX + ellipsisWidth)
                        {
                            tabX = endX + ellipsisWidth;
                        }
                        // The insert tab is recorded as a bar with index sheetViews.Count, one
                        // past the last real sheet.
                        map.AddBarRect(sheetViews.Count, tabX, tabTop, insertTabWidth, tabHeight);
                        if (hasHiddenAfter)
                        {
                            TabButtonHitArea trailingEllipsis = this.spreadControl.ActiveSkin.GetTrailingEllipsisButton();
                            if (trailingEllipsis != null)
                            {
                                trailingEllipsis.SetRect(endX, layout.BodyY, ellipsisWidth, tabHeight);
                                map.AddButtonRect(trailingEllipsis);
                            }
                        }
                    }
                }
                else
                {
                    // When everything fits, the ellipsis slot follows the tabs directly and the
                    // insert tab follows that slot. The insert tab moves by ellipsisWidth even
                    // when no trailing ellipsis is drawn.
                    ellipsisX = tabX;
                    tabX += ellipsisWidth;
                    if (this.allowColumnDrag)
                    {
                        map.AddBarRect(sheetViews.Count, tabX, tabTop, insertTabWidth, tabHeight);
                    }
                    if (hasHiddenAfter)
                    {
                        TabButtonHitArea trailingEllipsis = this.spreadControl.ActiveSkin.GetTrailingEllipsisButton();
                        if (trailingEllipsis != null)
                        {
                            trailingEllipsis.SetRect(ellipsisX, layout.BodyY, ellipsisWidth, tabHeight);
                            map.AddButtonRect(trailingEllipsis);
                        }
                    }
                }
            }
            else if (clipped)
            {
                if (hasHiddenAfter)
                {
                    TabButtonHitArea trailingEllipsis = this.spreadControl.ActiveSkin.GetTrailingEllipsisButton();
                    if (trailingEllipsis != null)
                    {
                        // Right to left and clipped, the trailing ellipsis sits just inside the
                        // limit, and the insert tab sits to the left of it.
                        trailingEllipsis.SetRect(limit - ellipsisWidth, layout.BodyY, ellipsisWidth, tabHeight);
                        map.AddButtonRect(trailingEllipsis);
                    }
                }
                if (this.allowColumnDrag)
                {
                    map.AddBarRect(sheetViews.Count, limit - ellipsisWidth - insertTabWidth, tabTop, insertTabWidth, tabHeight);
                }
            }
            else
            {
                if (hasHiddenAfter)
                {
                    TabButtonHitArea trailingEllipsis = this.spreadControl.ActiveSkin.GetTrailingEllipsisButton();
                    if (trailingEllipsis != null)
                    {
                        // Right to left and unclipped, both are placed leftward from where the tab
                        // run ended.
                        trailingEllipsis.SetRect(endX - ellipsisWidth, layout.BodyY, ellipsisWidth, tabHeight);
                        map.AddButtonRect(trailingEllipsis);
                    }
                }
                if (this.allowColumnDrag)
                {
                    map.AddBarRect(sheetViews.Count, endX - ellipsisWidth - insertTabWidth, tabTop, insertTabWidth, tabHeight);
                }
            }
            // Each lookup can yield null, for example when the skin supplies no such button; every
            // use below checks for that.
            TabButtonHitArea previousButton = map.FindButtonRingOfTheSameButton(TabStripButton.Previous);
            TabButtonHitArea nextButton = map.FindButtonRingOfTheSameButton(TabStripButton.Next);
            TabButtonHitArea homeButton = map.FindButtonRingOfTheSameButton(TabStripButton.Home);
            TabButtonHitArea endButton = map.FindButtonRingOfTheSameButton(TabStripButton.End);
            // Previous and Home are enabled only when a shown sheet lies before leftTab.
            for (int i = 0; i < leftTab; i++)
            {
                if (IsSheetShown(sheetViews[i]))
                {
                    previousEnabled = true;
                    homeEnabled = true;
                    break;
                }
            }
            if (previousButton != null)
            {
                // The enabled state of each navigation button is stored in its MouseOver flag.
                previousButton.MouseOver = previousEnabled;
            }
            if (homeButton != null)
            {
                homeButton.MouseOver = homeEnabled;
            }
            if (nextButton != null)
            {
                nextButton.MouseOver = nextEnabled;
            }
            if (endButton != null)
            {
                endButton.MouseOver = endEnabled;
            }
            return map;
        }

        /// <summary>
        /// A sheet counts as shown when it is visible, or always when hidden sheets are being shown
        /// in design mode.
        /// </summary>
        internal bool IsSheetShown(FarPoint.Win.Spread.SheetView sheet) { return ShowHiddenSheets || sheet.Visible; }

        internal bool ShowHiddenSheets
        {
            get
            {
                // All three conditions must hold: an owning control, designer behavior enabled,
                // and the ShowHiddenSheets flag set.
                return this.spreadControl != null && spreadControl.IsDesignerBehaviorEnabled && (this.DesignerBehaviors & DesignerBehaviors.ShowHiddenSheets) != 0;
            }
        }

        private bool UsesDefaultRenderer()
        {
            // True for a null renderer or one that implements ITabStripLayout. Only then is a tab
            // image counted in the measured tab width.
            return InterfaceRenderer == null || InterfaceRenderer is ITabStripLayout;
        }

        /// <summary>
        /// Returns a tab's pixel width. An explicit size from the strip is used as it is. For the
        /// active sheet, a set ActiveSheetTab.Size takes priority and is raised to at least 1. A
        /// size of -1 means the label is measured with the tab font plus any image allowance.
        /// </summary>
        private int MeasureSheetTabWidth(int index)
        {
            int tabHeight = GetViewportLayout(true).BodyHeight;
            TabStrip tabStrip = this.spreadControl.TabStrip;
            bool isHot = false;
            // The flag passed as enabled to the font and image lookups is true whenever the
            // worksheet protection mode is anything other than None.
            bool enabled = ((GrapeCity.Spreadsheet.Worksheet)sheetViews[index].Worksheet).ProtectionMode != GrapeCity.Spreadsheet.ProtectionMode.None;
            int width = tabStrip.GetTabSize(index);
            if (index == activeSheet && tabStrip.ActiveSheetTab != null)
            {
                width = tabStrip.ActiveSheetTab.Size;
                if (width != -1)
                {
                    // The early return happens before the Graphics object is created, so nothing
                    // needs disposing on this path.
                    return Math.Max(width, 1);
                }
            }
            Graphics graphics = this.spreadControl.CreateGraphics();
            bool customFont = false;
            // The active tab's font comes from ResolveTabFont and other tabs' fonts from
            // GetTabFont. customFont reports whether the font was set explicitly, and the control
            // font is the fallback.
            Font font = index == activeSheet
                ? tabStrip.ResolveTabFont(index, isHot, enabled, out customFont)
                : tabStrip.GetTabFont(index, isHot, enabled, out customFont);
            if (font == null)
            {
                font = this.spreadControl.Font;
            }
            string text = sheetViews[index].SheetName;
            if (string.IsNullOrEmpty(text))
            {
                // An unnamed sheet is measured under a 1-based default label; for example, index 0
                // gives "Sheet1", with digits formatted in the invariant culture.
                text = "Sheet" + (index + 1).ToString(CultureInfo.InvariantCulture);
            }
            if (width == -1)
            {
                Image image = UsesDefaultRenderer() ? this.spreadControl.TabStrip.GetTabImage(index, index == activeSheet, false, enabled) : null;
                // The image allowance is the indicator width plus a margin on each side, and it
                // applies only when the tab has an image.
                int imageWidth = image != null ? TabLayoutBounds.IndicatorSize.Width + TabLayoutBounds.IndicatorMargin * 2 : 0;
                FlatInterfaceRenderer flatRenderer = InterfaceRenderer as FlatInterfaceRenderer;
                if (flatRenderer != null)
                {
                    bool disposeFont = false;
                    // Unless a custom font is set, the flat renderer measures the active tab in
                    // its active font style and other tabs in bold. Temporary fonts made here are
                    // disposed right after measuring.
                    if (!customFont)
                    {
                        if (index == activeSheet)
                        {
                            font = new Font(font, flatRenderer.ActiveFontStyle);
                            disposeFont = true;
                        }
                        else if (!font.Bold)
                        {
                            font = new Font(font, font.Style | FontStyle.Bold);
                            disposeFont = true;
                        }
                    }
                    // GDI text measurement on a single line; NoPrefix stops an ampersand in a
                    // sheet name from being read as a mnemonic marker.
                    width = TextRenderer.MeasureText(graphics, text, font, new Size(this.spreadControl.Width - imageWidth, tabHeight),
                        TextFormatFlags.SingleLine | TextFormatFlags.NoPrefix).Width + imageWidth;
                    if (disposeFont)
                    {
                        font.Dispose();
                    }
                }
                else
                {
                    StringFormat format = new StringFormat(StringFormatFlags.MeasureTrailingSpaces);
                    // The GDI+ path counts trailing spaces and truncates the measured float width
                    // to an int before adding the image allowance.
                    width = (int)graphics.MeasureString(text, font, this.spreadControl.Width - imageWidth, format).Width + imageWidth;
                    format.Dispose();
                }
            }
            graphics.Dispose();
            return width;
        }

        /// <summary>
        /// Returns one band per column-header row, stacked from the GetRowHeaderTotalWidth offset,
        /// with each height scaled and rounded up. The list is empty when there is no sheet or the
        /// header is hidden.
        /// </summary>
        private RowSegmentList GetColumnHeaderRegions()
        {
            FarPoint.Win.Spread.SheetView sheetView = GetSheetView();
            if (sheetView == null)
            {
                return new RowSegmentList();
            }
            RowSegmentList regions = new RowSegmentList();
            int y = GetRowHeaderTotalWidth();
            int rowCount = sheetView.ColumnHeaderRowCount;
            if (sheetView.ColumnHeaderVisibleInternal)
            {
                for (int row = 0; row < rowCount; row++)
                {
                    int height = DoubleMath.CeilingRounded(sheetView.GetColumnHeaderRowHeightOrDefault(row, this.spreadControl.ActiveSkin.DefaultColumnHeaderRowHeight) * ScaleDimensionX);
                    regions.Add(new BandRange(row, y, height));
                    y += height;
                }
            }
            return regions;
        }

        /// <summary>
        /// This mirrors the header bands for footer rows, stacked from the GetColumnHeaderBandWidth
        /// offset; the list is empty when the footer is hidden.
        /// </summary>
        private RowSegmentList GetColumnFooterRegions()
        {
            FarPoint.Win.Spread.SheetView sheetView = GetSheetView();
            if (sheetView == null)
            {
                return new RowSegmentList();
            }
            RowSegmentList regions = new RowSegmentList();
            int y = GetColumnHeaderBandWidth();
            int rowCount = sheetView.ColumnFooterRowCount;
            if (sheetView.ColumnFooterVisible)
            {
                for (int row = 0; row < rowCount; row++)
                {
                    int height = DoubleMath.CeilingRounded(sheetView.GetColumnFooterRowHeightOrDefault(row, this.spreadControl.ActiveSkin.DefaultColumnFooterRowHeight) * ScaleDimensionX);
                    regions.Add(new BandRange(row, y, height));
                    y += height;
                }
            }
            return regions;
        }

        /// <summary>
        /// Builds the row bands for one row pane. Pane -1 covers the leading frozen rows, paneIndex
        /// equal to the pane count covers the trailing rows, and the panes in between are
        /// scrollable. LayoutSuspended is set for the whole build and cleared on each non-trivial
        /// return.
        /// </summary>
        private RowSegmentList GetRowRegions(int paneIndex)
        {
            FarPoint.Win.Spread.SheetView sheetView = GetSheetView();
            // Chart sheets have no rows, so they yield an empty list.
            if (sheetView == null || ((GrapeCity.Spreadsheet.ISheet)sheetView.Worksheet).Type == GrapeCity.Spreadsheet.WorksheetType.ChartSheet)
            {
                return new RowSegmentList();
            }
            LayoutSuspended = true;
            RowSegmentList regions = new RowSegmentList();
            bool hasChildRelations = HasVerticalChildRelations();
            GridLayout2 layout = GetViewportLayout(true);
            int rowPaneCount = layout.RowCount;
            // A scrollable pane's child-band list is reset here, because AddRowRegion appends to
            // it once for each row.
            if (0 <= paneIndex && paneIndex < rowPaneCount)
            {
                this.bands[paneIndex] = new RowSegmentList();
            }
            bool isChildView = HasSheetView();
            // In a child view, rows run up to lastRowIndex and nothing is frozen.
            int rowCount = isChildView ? lastRowIndex + 1 : sheetView.RowCount;
            int frozenRowCount = isChildView ? 0 : sheetView.FrozenRowCount;
            int frozenTrailingRowCount = isChildView ? 0 : sheetView.FrozenTrailingRowCount;
            int rowHeight = 0;
            float scale = ScaleDimensionX;
            if (rowCount == 0)
            {
                LayoutSuspended = false;
                return regions;
            }
            bool stretchToFooter = false;
            // When trailing frozen rows do not stick to the bottom edge, the last scrollable pane
            // stretches to meet the footer. Building the trailing pane first requests that last
            // scrollable pane before this pane's viewport position is read.
            if (frozenTrailingRowCount > 0 && !sheetView.IsTrailingRowStickToEdge())
            {
                if (paneIndex == rowPaneCount - 1)
                {
                    stretchToFooter = true;
                }
                else if (paneIndex == rowPaneCount)
                {
                    GetRowPane(rowPaneCount - 1, true);
                }
            }
            int viewportY = GetViewportY(paneIndex);
            int viewportHeight = GetViewportHeight(paneIndex, true);
            // The leading pane's height is reduced by layout.ActiveRow. The trailing pane is
            // shifted down by layout.FocusRow and shortened by the same amount.
            if (paneIndex == -1)
            {
                viewportHeight -= layout.ActiveRow;
            }
            else if (paneIndex == rowPaneCount)
            {
                viewportHeight -= layout.FocusRow;
                viewportY += layout.FocusRow;
            }
            int previewHeight = 0;
            bool hasPreview = false;
            int y;
            // Rows start above the viewport by the top offset of a partly scrolled row. Scrollable
            // panes of a sheet with child relations start flush with the viewport instead.
            if (paneIndex == frozenRowPane || !hasChildRelations)
            {
                y = viewportY - (sheetView.IsRowVisibleAvailable ? GetViewportTopOffset(paneIndex) : 0);
            }
            else
            {
                y = viewportY;
            }
            // Enhanced zero-size indicators apply only with the Enhanced setting, when not
            // printing, and with flattened styles.
            bool enhancedZeroResize = this.spreadControl.ResizeZeroIndicator == ResizeZeroIndicator.Enhanced &&
                !this.spreadControl.IsPrinting && ((GrapeCity.Spreadsheet.Styles)this.spreadControl.AsWorkbook().Styles).IsFlattenStyles;
            int row = GetViewportTopRow(paneIndex);
            // When there is no top row, the pane starts at the last row before the trailing frozen
            // rows, or at the very last row.
            if (row == -1 && rowCount > 0)
            {
                if (frozenTrailingRowCount > 0 && paneIndex < rowPaneCount)
                {
                    row = rowCount - frozenTrailingRowCount - 1;
                }
                else
                {
                    row = rowCount - 1;
                }
            }
            // Non-leading panes never start inside the leading frozen rows.
            if (frozenRowCount != 0 && paneIndex > -1)
            {
                row = Math.Max(frozenRowCount, row);
            }
            int scrollableEnd = isChildView ? rowCount : rowCount - frozenTrailingRowCount;
            int[] pinnedRows = layout.ColumnBands;
            bool pinnedRowAvailable = IsPinnedRowAvailable();
            int endRow;
            if (paneIndex == -1)
            {
                endRow = Math.Min(rowCount, frozenRowCount);
            }
            else
            {
                endRow = paneIndex == rowPaneCount ? rowCount : scrollableEnd;
            }
            // The loop stops once the viewport has no height or y passes its bottom. A row
            // starting exactly on the bottom edge is still added.
            for (; row < endRow && (viewportHeight > 0 && y <= viewportY + viewportHeight); row++)
            {
                // Rows filtered out by a hiding filter and pinned rows are skipped. The leading
                // pane adds the pinned rows after its frozen rows, below.
                if ((sheetView.RowFilter is HideRowFilter) && sheetView.RowFilter.IsRowFilteredOut(row))
                {
                    continue;
                }
                int modelRow = sheetView.GetModelRowFromViewRow(row);
                if (pinnedRowAvailable && ContainsPinnedIndex(modelRow, pinnedRows))
                {
                    continue;
                }
                // AddRowRegion can advance row past a run of hidden rows and always advances y
                // past what it added.
                AddRowRegion(paneIndex, sheetView, regions, ref row, ref y, ref rowHeight, modelRow, scale, viewportY, viewportHeight,
                    ref previewHeight, ref hasPreview, enhancedZeroResize, endRow, pinnedRows);
            }
            if (pinnedRowAvailable && paneIndex == -1)
            {
                // Pinned rows are passed without a pinned list, so its hidden-run scan does not
                // treat them as pinned.
                for (int i = 0; i < pinnedRows.Length && (viewportHeight > 0 && y <= viewportY + viewportHeight); i++)
                {
                    row = pinnedRows[i];
                    AddRowRegion(paneIndex, sheetView, regions, ref row, ref y, ref rowHeight, sheetView.GetModelRowFromViewRow(row), scale, viewportY, viewportHeight,
                        ref previewHeight, ref hasPreview, enhancedZeroResize, endRow, null);
                }
            }
            // The stretch step shrinks the pane to the rows it used and gives the rest to the
            // footer. Example: viewportY 100, height 300, rows ending at 250 gives a pane size of
            // 150, a footer 150 taller, and FooterY 250 (but not above the header's bottom). The
            // cached band list after the panes is then cleared.
            if (y <= viewportY + viewportHeight && stretchToFooter)
            {
                layout.SetRowSize(paneIndex, y - viewportY);
                layout.FooterHeight += viewportY + viewportHeight - y;
                layout.FooterY = Math.Max(y, layout.HeaderY + layout.HeaderHeight);
                this.rowBandLists[rowPaneCount + 1] = null;
            }
            LayoutSuspended = false;
            return regions;
        }

        /// <summary>
        /// Adds one band for a row, plus a preview band when previews show, the row has height and
        /// it is not grouped. For scrollable panes, it also appends one child-band entry (or null)
        /// per call. It then moves y to where the next row starts.
        /// </summary>
        private void AddRowRegion(int paneIndex, FarPoint.Win.Spread.SheetView sheetView, RowSegmentList regions, ref int row, ref int y, ref int rowHeight,
            int modelRow, float scale, int viewportY, int viewportHeight, ref int previewHeight, ref bool hasPreview, bool enhancedZeroResize, int endRow, int[] pinnedRows)
        {
            bool visible = sheetView.GetRowVisible(row);
            // Rows that cannot be sized are skipped. Otherwise, a hidden row gets a zero-height
            // band: either one band for a whole hidden run in enhanced mode, or only when its
            // model size is 0.
            if (!visible)
            {
                if (!sheetView.GetRowSizeable(row))
                {
                    return;
                }
                if (enhancedZeroResize)
                {
                    // Enhanced mode scans to the end of the hidden run and backs up to its last
                    // sizeable row. Example: rows 5 to 7 hidden and row 8 visible gives nextRow 8,
                    // then 7, so row becomes 7 and the caller continues at 8.
                    int nextRow = row + 1;
                    while ((!sheetView.GetRowVisible(nextRow) || ContainsPinnedIndex(modelRow, pinnedRows)) && nextRow < endRow)
                    {
                        nextRow++;
                    }
                    nextRow--;
                    while (nextRow > row && (!sheetView.GetRowSizeable(nextRow) || ContainsPinnedIndex(modelRow, pinnedRows)))
                    {
                        nextRow--;
                    }
                    row = nextRow;
                }
                else if (sheetView.RowAxisModel.GetSize(modelRow) != 0)
                {
                    return;
                }
            }
            // Hidden rows always get zero height, so a hidden row and its children add nothing to
            // y.
            rowHeight = visible ? DoubleMath.CeilingRounded(sheetView.GetRowHeight(row) * scale) : 0;
            hasPreview = false;
            if (sheetView.PreviewRowInfo.Visible && rowHeight != 0 && !IsRowGrouped(sheetView, row))
            {
                previewHeight = DoubleMath.CeilingRounded(sheetView.PreviewRowInfo.Height * scale);
                regions.Add(new BandRange(row, y, rowHeight, previewHeight));
                hasPreview = true;
            }
            else
            {
                regions.Add(new BandRange(row, y, rowHeight));
            }

            if (0 <= paneIndex && paneIndex < GetViewportLayout(true).RowCount)
            {
                if (row >= 0 && sheetView.ChildRelationCount > 0 && sheetView.IsRowExpanded(row))
                {
                    // y first moves below the row so the child band starts under it; it is
                    // rebalanced below.
                    y = y + rowHeight;
                    int childHeight = 0;
                    int relationCount = sheetView.ChildRelationCount;
                    bool isChildView = HasSheetView();
                    for (int i = 0; i < relationCount; i++)
                    {
                        FarPoint.Win.Spread.SheetView childView = sheetView.FindChildView(row, i);
                        if (childView == null)
                        {
                            // Missing child views are created in a child view, or fetched
                            // otherwise. A newly obtained view copies the parent's default,
                            // header, corner and footer-corner styles.
                            if (isChildView)
                            {
                                childView = sheetView.GetOrCreateChildView(row, i, this);
                            }
                            else
                            {
                                childView = sheetView.GetChildView(row, i);
                            }
                            if (childView != null)
                            {
                                childView.DefaultStyleInternal.CopyFrom(sheetView.DefaultStyleInternal);
                                childView.ColumnHeader.DefaultStyle.CopyFrom(sheetView.ColumnHeader.DefaultStyle);
                                childView.RowHeader.DefaultStyle.CopyFrom(sheetView.RowHeader.DefaultStyle);
                                childView.SheetCornerStyle.CopyFrom(sheetView.SheetCornerStyle);
                                childView.ColumnFooterSheetCornerStyleInternal.CopyFrom(sheetView.ColumnFooterSheetCornerStyleInternal);
                            }
                        }
                        if (visible && childView != null && sheetView.GetChildVisible(childView))
                        {
                            // The child band height is the sum of GetChildViewWidth, which returns
                            // the laid-out height of each visible child sheet.
                            childHeight += GetChildViewWidth(childView);
                        }
                    }
                    // The child height is cut off at the viewport bottom so the band never extends
                    // past the pane.
                    if (y + childHeight > viewportY + viewportHeight)
                    {
                        childHeight = (viewportY + viewportHeight) - y;
                    }

                    bool expanded = !sheetView.RangeGroupModel.IsCollapsed(row, true);
                    this.bands[paneIndex].Add(expanded ?
                        new BandRange(row, y, childHeight) :
                        new BandRange(row, y, 0));

                    // Together with the final step, y ends at start + rowHeight + childHeight.
                    // Example: start 100, row 20, child 200 gives a child band at 120 and the next
                    // row at 320. A collapsed group adds no child height.
                    y = y + ((expanded ? childHeight : 0) - rowHeight);
                }
                else if (this.bands != null)
                {
                    // Rows without expanded children append null to keep the child-band entries
                    // one per row for this pane.
                    this.bands[paneIndex].Add(null);
                }
            }
            if (hasPreview)
            {
                y = y + previewHeight;
            }
            y = y + rowHeight;
        }

        /// <summary>
        /// Sums the column widths after scaling and rounding each one up; for example, three
        /// columns of 10 at a scale of 1.25 give 13 each, 39 in total.
        /// </summary>
        private int GetTotalColumnWidth(FarPoint.Win.Spread.SheetView sheetView)
        {
            if (sheetView == null)
            {
                return 0;
            }
            int width = 0;
            for (int column = 0; column < sheetView.ColumnCount; column++)
            {
                width += DoubleMath.CeilingRounded(sheetView.GetColumnWidth(column) * ScaleDimensionX);
            }
            return width;
        }

        /// <summary>
        /// Sums the row-header column widths, using the skin default for unset widths, each scaled
        /// and rounded up.
        /// </summary>
        private int MeasureRowHeaderColumns(FarPoint.Win.Spread.SheetView sheetView)
        {
            if (sheetView == null)
            {
                return 0;
            }
            int width = 0;
            int defaultWidth = this.spreadControl.ActiveSkin.DefaultRowHeaderColumnWidth;
            int columnCount = sheetView.RowHeader.ColumnCount;
            for (int column = 0; column < columnCount; column++)
            {
                width += DoubleMath.CeilingRounded(sheetView.GetRowHeaderColumnWidthOrDefault(column, defaultWidth) * ScaleDimensionX);
            }
            return width;
        }

        /// <summary>
        /// Adds the visible row-header widths of this view and every ancestor reached through
        /// Parent, giving the indent of a nested sheet.
        /// </summary>
        private int GetNestedRowHeaderWidth(FarPoint.Win.Spread.SheetView sheetView)
        {
            if (sheetView == null)
            {
                return 0;
            }
            int width = 0;
            for (FarPoint.Win.Spread.SheetView view = sheetView; view != null; view = view.Parent)
            {
                if (view.RowHeaderVisibleInternal)
                {
                    width += MeasureRowHeaderColumns(view);
                }
            }
            return width;
        }

        /// <summary>
        /// Returns the full height a child sheet needs. Available width comes from the root's clip
        /// bounds minus gutters between column panes; for example, 800 with 3 panes and a 5-pixel
        /// gutter gives 790. The widest pane, including the root's nested row headers, sets the
        /// width passed to GetSheetHeight.
        /// </summary>
        internal int GetChildViewWidth(FarPoint.Win.Spread.SheetView sheetView)
        {
            int gutterWidth = GetScaledGutterWidth();
            int width = 0;
            SpreadView root = GetRootWorkbook();
            FarPoint.Win.Spread.SheetView rootSheet = root.GetSheetView();
            int availableWidth = root.clipBounds.Width;
            int columnPaneCount = root.GetActiveSheetColumnPaneCount();
            availableWidth -= gutterWidth * (columnPaneCount - 1);
            availableWidth = Math.Max(0, availableWidth);
            // Live viewport widths are used when a layout exists, and preferred widths otherwise.
            // Pane 0 also adds the leading (-1) pane's width.
            if (columnPaneCount > 1 || columnPaneCount == 1 && viewportLayout != null)
            {
                for (int pane = 0; pane < columnPaneCount; pane++)
                {
                    int paneWidth = GetNestedRowHeaderWidth(rootSheet);
                    if (viewportLayout != null)
                    {
                        paneWidth += Math.Max(0, Math.Min(root.GetViewportWidth(pane, true), availableWidth));
                        if (pane == 0)
                        {
                            paneWidth += root.GetViewportWidth(-1, true);
                        }
                    }
                    else
                    {
                        paneWidth += Math.Max(0, Math.Min(root.GetViewportPreferredWidth(pane), availableWidth));
                        if (pane == 0)
                        {
                            paneWidth += Math.Max(root.GetViewportPreferredWidth(-1), 0);
                        }
                    }
                    if (paneWidth > width)
                    {
                        width = paneWidth;
                    }
                }
            }
            else
            {
                // A single pane with no layout yet simply takes the whole available width.
                width = Math.Max(0, availableWidth);
            }
            // The horizontal scroll bar height is scaled by the skin, so it can be added to a
            // child's height when its columns overflow.
            int scrollBarHeight = this.spreadControl.ActiveSkin.ScaleScrollBarHeight(GetHorizontalScrollBarHeight(), OwnerScaleDimension, false);
            int rowHeaderWidth = GetNestedRowHeaderWidth(sheetView);
            return GetSheetHeight(sheetView, width, scrollBarHeight, rowHeaderWidth);
        }

        /// <summary>
        /// Totals a sheet's height: header and footer rows, titles, column group bar, every row
        /// with its preview, and each expanded visible child's height by recursion. A scroll bar,
        /// the root's range-group height and the filter bar are added on top where they apply.
        /// </summary>
        private int GetSheetHeight(FarPoint.Win.Spread.SheetView sheetView, int availableWidth, int scrollBarHeight, int rowHeaderWidth)
        {
            if (sheetView == null)
            {
                return 0;
            }
            int defaultHeaderRowHeight = this.spreadControl.ActiveSkin.DefaultColumnHeaderRowHeight;
            int defaultFooterRowHeight = this.spreadControl.ActiveSkin.DefaultColumnFooterRowHeight;
            int columnsWidth = GetTotalColumnWidth(sheetView);
            int height = 0;
            if (sheetView.ColumnHeaderVisibleInternal)
            {
                for (int row = 0; row < sheetView.ColumnHeaderRowCount; row++)
                {
                    height += DoubleMath.CeilingRounded(sheetView.GetColumnHeaderRowHeightOrDefault(row, defaultHeaderRowHeight) * ScaleDimensionX);
                }
            }
            if (sheetView.ColumnFooterVisible)
            {
                for (int row = 0; row < sheetView.ColumnFooterRowCount; row++)
                {
                    height += DoubleMath.CeilingRounded(sheetView.GetColumnFooterRowHeightOrDefault(row, defaultFooterRowHeight) * ScaleDimensionX);
                }
            }
            height += (int)GetTotalTitleHeight(sheetView);
            if (IsHeaderRangeGroupVisible(false, sheetView))
            {
                height += CalcColumnRangeGroupHeight(sheetView);
            }
            for (int row = 0; row < sheetView.RowCount; row++)
            {
                height += DoubleMath.CeilingRounded(sheetView.GetRowHeightWithPreview(row) * ScaleDimensionX);
                if (sheetView.IsRowExpanded(row))
                {
                    int relationCount = sheetView.ChildRelationCount;
                    for (int i = 0; i < relationCount; i++)
                    {
                        FarPoint.Win.Spread.SheetView childView = sheetView.GetChildView(row, i);
                        if (childView != null && sheetView.GetChildVisible(childView))
                        {
                            int childRowHeaderWidth = GetNestedRowHeaderWidth(childView);
                            height += GetSheetHeight(childView, availableWidth, scrollBarHeight, childRowHeaderWidth);
                        }
                    }
                }
            }
            SpreadView descendant = FindDescendantSpreadView(sheetView);
            // A scroll bar is counted when the sheet has no views, or its descendant view allows
            // one, and either the columns plus row headers overflow a non-empty sheet or the
            // descendant's policy is Always.
            if (sheetView.SpreadViews == null || sheetView.SpreadViews.Count == 0 ||
                descendant != null && descendant.HorizontalScrollBarPolicyInternal != ScrollBarPolicy.Never)
            {
                if (availableWidth < columnsWidth + rowHeaderWidth && height > 0 ||
                    descendant != null && descendant.HorizontalScrollBarPolicyInternal == ScrollBarPolicy.Always)
                {
                    height += scrollBarHeight;
                }
            }
            else if (descendant != null && descendant.HorizontalScrollBarPolicyInternal != ScrollBarPolicy.Never &&
                availableWidth < columnsWidth + rowHeaderWidth && height > 0)
            {
                height += scrollBarHeight;
            }
            // The column range-group height is added only once, at the root sheet.
            if (sheetView.Parent == null)
            {
                height += GetColumnRangeGroupHeight();
            }
            if (sheetView.AutoFilterMode == AutoFilterMode.FilterBar)
            {
                height += DoubleMath.CeilingRounded(sheetView.FilterBar.Height * ScaleDimensionX);
            }
            return height;
        }

        /// <summary>
        /// Returns the first view of the sheet whose Parent is this view, or null when there is
        /// none.
        /// </summary>
        private SpreadView FindChildSpreadView(FarPoint.Win.Spread.SheetView sheetView)
        {
            if (sheetView == null || sheetView.SpreadViews == null || sheetView.SpreadViews.Count == 0)
            {
                return null;
            }
            foreach (SpreadView view in sheetView.SpreadViews)
            {
                if (view.Parent == this)
                {
                    return view;
                }
            }
            return null;
        }

        /// <summary>
        /// Like FindChildSpreadView, but it accepts a view at any depth below this one.
        /// </summary>
        private SpreadView FindDescendantSpreadView(FarPoint.Win.Spread.SheetView sheetView)
        {
            if (sheetView == null || sheetView.SpreadViews == null || sheetView.SpreadViews.Count == 0)
            {
                return null;
            }
            foreach (SpreadView view in sheetView.SpreadViews)
            {
                if (IsDescendantOf(view))
                {
                    return view;
                }
            }
            return null;
        }

        /// <summary>
        /// Walks up the Parent chain recursively. It is true on reaching this view and false at the
        /// root, so a view is not its own descendant.
        /// </summary>
        private bool IsDescendantOf(SpreadView view)
        {
            SpreadView parent = view.Parent;
            if (parent == this)
            {
                return true;
            }
            if (parent == null)
            {
                return false;
            }
            return IsDescendantOf(parent);
        }

        /// <summary>
        /// Returns one segment per row-header column. The auto-sized width is applied to the layout
        /// first, so x and the total width are re-read after the shift. Right to left, the segments
        /// are mirrored within the total width; for example, x 0, total 60 and widths 20 and 40
        /// place column 0 at 40..60 and column 1 at 0..40.
        /// </summary>
        private ColumnSegmentList GetRowHeaderRegions()
        {
            FarPoint.Win.Spread.SheetView sheetView = GetSheetView();
            if (sheetView == null || !sheetView.RowHeaderVisibleInternal)
            {
                return new ColumnSegmentList();
            }
            int autoTextWidth = 0;
            int x = GetRowHeaderAreaHeight();
            int totalWidth = GetRowHeaderWidth();
            GridLayout2 layout = viewportLayout;
            int requiredWidth;
            // TryAutoSizeRowHeader sets autoTextWidth even when it reports no change; its delta is
            // stored in Revision and shifts the viewport layout.
            if (sheetView.RowHeaderAutoText != HeaderAutoText.Blank && TryAutoSizeRowHeader(sheetView, totalWidth, out requiredWidth, out autoTextWidth))
            {
                int delta = requiredWidth - totalWidth;
                layout.Revision = delta;
                layout.ApplyShift(delta, IsRightToLeftLayout());
                x = GetRowHeaderAreaHeight();
                totalWidth = GetRowHeaderWidth();
            }
            ColumnSegmentList regions = new ColumnSegmentList();
            int columnCount = sheetView.RowHeaderColumnCount;
            int autoTextIndex = sheetView.RowHeaderAutoTextIndex;
            // An auto-text index of -1 means the last row-header column.
            if (autoTextIndex == -1)
            {
                autoTextIndex = sheetView.RowHeaderColumnCount - 1;
            }
            int offset = 0;
            for (int column = 0; column < columnCount; column++)
            {
                int width;
                if (sheetView.RowHeaderAutoText != HeaderAutoText.Blank && column == autoTextIndex)
                {
                    // The auto-text column uses the unscaled measured width, which is scaled with
                    // the others below.
                    width = autoTextWidth;
                }
                else
                {
                    width = sheetView.GetRowHeaderColumnWidthOrDefault(column, this.spreadControl.ActiveSkin.DefaultRowHeaderColumnWidth);
                }
                int scaledWidth = DoubleMath.CeilingRounded(width * ScaleDimensionX);
                if (IsLeftToRight())
                {
                    regions.Add(new ColumnSegment(column, x + offset, scaledWidth));
                }
                else
                {
                    regions.Add(new ColumnSegment(column, x + totalWidth - offset - scaledWidth, scaledWidth));
                }
                offset += scaledWidth;
            }
            return regions;
        }

        /// <summary>
        /// Sums each row-header column's width from GetRowHeaderColumnWidth, scaled and rounded up.
        /// It reports the auto-text column's unscaled width and returns true when the sum differs
        /// from currentWidth.
        /// </summary>
        private bool TryAutoSizeRowHeader(FarPoint.Win.Spread.SheetView sheetView, int currentWidth, out int requiredWidth, out int autoTextWidth)
        {
            int autoTextIndex = sheetView.RowHeaderAutoTextIndex;
            if (autoTextIndex == -1)
            {
                autoTextIndex = sheetView.RowHeaderColumnCount - 1;
            }
            int columnCount = sheetView.RowHeaderColumnCount;
            requiredWidth = 0;
            autoTextWidth = 0;
            for (int column = 0; column < columnCount; column++)
            {
                int width = GetRowHeaderColumnWidth(column, sheetView);
                if (column == autoTextIndex)
                {
                    autoTextWidth = width;
                }
                requiredWidth += DoubleMath.CeilingRounded(width * ScaleDimensionX);
            }
            return requiredWidth != currentWidth;
        }

        /// <summary>
        /// Compares the auto-sized row-header width with the layout's ContentWidth and shifts the
        /// layout by the difference. An open cell editor is then activated again through
        /// ActivateCellEditor.
        /// </summary>
        private void UpdateRowHeaderWidth(FarPoint.Win.Spread.SheetView sheetView, GridLayout2 layout)
        {
            int requiredWidth, autoTextWidth;
            int currentWidth = layout.ContentWidth;
            if (TryAutoSizeRowHeader(sheetView, currentWidth, out requiredWidth, out autoTextWidth))
            {
                int delta = requiredWidth - currentWidth;
                layout.Revision = delta;
                layout.ApplyShift(delta, IsRightToLeftLayout());
                if (activeEditorControl != null)
                {
                    ActivateCellEditor(null, FilterBarActiveRow, GetActiveColumnPaneIndex(), true);
                }
            }
        }

        /// <summary>
        /// Returns the unscaled width of one row-header column. Only the auto-text column with no
        /// explicit width is measured, over the visible rows of every row pane and the pinned rows.
        /// The result is at least the skin default and capped by RowHeaderAutoWidthMax; for
        /// example, default 40 and cap 60 give 52 when 52 is measured, and 60 when 75 is measured.
        /// </summary>
        private int GetRowHeaderColumnWidth(int column, FarPoint.Win.Spread.SheetView sheetView)
        {
            int autoTextIndex = sheetView.RowHeaderAutoTextIndex;
            if (autoTextIndex == -1)
            {
                autoTextIndex = sheetView.RowHeaderColumnCount - 1;
            }
            if (column == autoTextIndex && sheetView.RowHeaderAutoText != HeaderAutoText.Blank)
            {
                int width = sheetView.GetRowHeaderColumnWidthOrDefault(column, -1);
                if (width < 0)
                {
                    SpreadSkin skin = this.spreadControl.ActiveSkin;
                    int maxWidth = this.spreadControl.RowHeaderAutoWidthMax;
                    // A cap of 0 disables measuring, a negative cap means no cap at all, and a cap
                    // at or below the default is returned directly.
                    if (maxWidth == 0)
                    {
                        return skin.DefaultRowHeaderColumnWidth;
                    }
                    int result = skin.DefaultRowHeaderColumnWidth;
                    if (maxWidth < 0)
                    {
                        maxWidth = int.MaxValue;
                    }
                    else if (maxWidth <= result)
                    {
                        return maxWidth;
                    }
                    int rowPaneCount = GetCurrentViewportInfo().RowPaneCount;
                    int frozenRowCount = sheetView.FrozenRowCount;
                    int[] pinnedRows = sheetView.GetPinnedIndexesAfterFrozen(true);
                    bool hasPinnedRows = pinnedRows.Length != 0;
                    for (int pane = -1; pane <= rowPaneCount; pane++)
                    {
                        // The leading pane is skipped when nothing is frozen, because a top row of
                        // int.MaxValue fails the range check below.
                        int topRow = pane == -1 && frozenRowCount == 0 ? int.MaxValue : GetViewportTopRow(pane);
                        // The bottom row is clamped to the last row, so the measured range never
                        // runs past the sheet.
                        int bottomRow = Math.Min(sheetView.RowCount - 1, GetViewportBottomRow(pane));
                        if (topRow <= bottomRow && topRow > -1 && bottomRow > -1)
                        {
                            width = sheetView.GetRowHeaderAutoWidth(column, topRow, bottomRow, maxWidth, false);
                            if (result < width)
                            {
                                // Measuring stops early once any pane reaches the cap, since no
                                // wider result can be returned.
                                if (width >= maxWidth)
                                {
                                    return maxWidth;
                                }
                                result = width;
                            }
                        }
                        if (pane == -1 && hasPinnedRows)
                        {
                            foreach (int pinnedRow in pinnedRows)
                            {
                                width = sheetView.GetRowHeaderAutoWidth(column, pinnedRow, pinnedRow, maxWidth, true);
                                if (result < width)
                                {
                                    if (width >= maxWidth)
                                    {
                                        return maxWidth;
                                    }
                                    result = width;
                                }
                            }
                        }
                    }
                    // A non-positive result falls back to the skin default.
                    if (result <= 0)
                    {
                        return skin.DefaultRowHeaderColumnWidth;
                    }
                    return result;
                }
                return width;
            }
            return sheetView.GetRowHeaderColumnWidthOrDefault(column, this.spreadControl.ActiveSkin.DefaultRowHeaderColumnWidth);
        }
    }
}
