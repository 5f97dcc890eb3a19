/*
 * Keeps the spread view's scroll bars, one for each pane, in step with its sheet and viewports,
 * and turns vertical scroll-bar input into viewport moves. Horizontal bars are built one per
 * column pane. Each copies its type, buttons, renderer and handlers from the HorizontalScrollBar
 * template or from the Parent view's bars. Each is then ranged either in column indexes or,
 * through LayoutHorizontalScrollBar, in content pixels, and LayoutVerticalScrollBar does the same
 * pixel layout for a vertical bar. The detach methods unhook, remove, dispose and null the bar
 * arrays, so the next apply pass builds fresh bars. HandleVerticalScroll matches the sender to its
 * pane, moves that pane's top row by event type, writes the clamped position back into the event
 * and shows a row tip while the thumb is dragged.
 */
using System;
using System.Drawing;
using System.Runtime.Serialization;
using System.Windows.Forms;

namespace FarPoint.Win.Spread
{
    public partial class SpreadView : ISerializable, IDisposable, IPageLayoutMetrics
    {
        /// <summary>
        /// Runs for every vertical bar's Scroll event, and the bar's array index becomes the pane
        /// index for all viewport calls. Chart sheets scroll by pixel offset directly. When
        /// HasVerticalChildRelations is true, each ScrollEventType is handled here by visible-row
        /// steps; otherwise the whole event goes to OnVerticalScroll. In the handled cases
        /// e.NewValue is overwritten with what ClampVerticalViewport returns for the bar's Maximum
        /// and Minimum, so the bar shows the position the viewport actually took.
        /// </summary>
        private void HandleVerticalScroll(object sender, ScrollEventArgs e)
        {
            SheetView sheet = this.GetSheetView();
            // A null sheet counts as not a chart sheet, so the worksheet is only read when a sheet
            // exists.
            bool isChartSheet = sheet != null && sheet.Worksheet.Type == GrapeCity.Spreadsheet.WorksheetType.ChartSheet;
            // Read once here; true selects the row-stepping branch below.
            bool showMax = this.HasVerticalChildRelations();

            // Reset before the sender is matched; nothing later in this method sets it again.
            this.activeScrollBarIndex2 = -1;
            for (int i = 0; i < this.verticalScrollBars.Length; ++i)
            {
                // Matched by reference, and the loop breaks after the first match, so a sender
                // that is not in the array is ignored.
                if (sender == this.verticalScrollBars[i])
                {
                    if (isChartSheet)
                    {
                        // On a chart sheet e.NewValue is passed as the offset with row 0, so the
                        // thumb position maps straight to a pixel offset; no clamping or
                        // write-back follows.
                        this.ScrollViewportRows(i, 0, e.NewValue, true);
                    }
                    else
                    {
                        if (showMax)
                        {
                            int newValue = 0;
                            // Starting top row for the relative cases, moved onto a shown row by a
                            // forward search so that steps begin from a displayed row.
                            int topRow = this.GetViewportTopRow(i);
                            topRow = this.FindVisibleRow(topRow, true);
                            int previousTopRow, nextTopRow;
                            switch (e.Type)
                            {
                                case ScrollEventType.First:
                                    // First jumps to row 0 without raising events; the clamp then
                                    // derives the bar value from the new viewport.
                                    this.SetViewportTopRow(i, 0, false);
                                    newValue = this.ClampVerticalViewport(i, ((FpScrollBar)sender).Maximum, ((FpScrollBar)sender).Minimum);
                                    e.NewValue = newValue;
                                    break;
                                case ScrollEventType.Last:
                                    // Last needs a sheet; with none, the event is left unchanged
                                    // and nothing is clamped.
                                    if (sheet == null) return;
                                    // Here e.NewValue is taken as a row index and moved forward
                                    // onto a shown row.
                                    this.SetViewportTopRow(i, this.FindVisibleRow(e.NewValue, true), false);
                                    newValue = this.ClampVerticalViewport(i, ((FpScrollBar)sender).Maximum, ((FpScrollBar)sender).Minimum);
                                    e.NewValue = newValue;
                                    break;
                                case ScrollEventType.LargeDecrement:
                                    // Page up steps back by the count CountRowsFromBottom gives
                                    // for this pane, then searches backward so the result lands on
                                    // a shown row.
                                    this.SetViewportTopRow(i, this.FindPreviousVisibleRow(topRow - this.CountRowsFromBottom(i, topRow), true), false);
                                    newValue = this.ClampVerticalViewport(i, ((FpScrollBar)sender).Maximum, ((FpScrollBar)sender).Minimum);
                                    e.NewValue = newValue;
                                    break;
                                case ScrollEventType.LargeIncrement:
                                    // Page down puts the top at the row just after the rows
                                    // CountVisibleRows counts from topRow, e.g. topRow 20 with 15
                                    // counted rows gives row 35, then moves forward onto a shown
                                    // row.
                                    this.SetViewportTopRow(i, this.FindVisibleRow(topRow + this.CountVisibleRows(i, topRow), true), false);
                                    newValue = this.ClampVerticalViewport(i, ((FpScrollBar)sender).Maximum, ((FpScrollBar)sender).Minimum);
                                    e.NewValue = newValue;
                                    break;
                                case ScrollEventType.SmallDecrement:
                                    sheet = this.GetSheetView();
                                    previousTopRow = topRow;
                                    // Steps back verticalScrollSteps times, and each backward
                                    // search starts one row above the previous result, e.g. with
                                    // topRow 10 the first search starts at row 9. With
                                    // verticalScrollSteps 0 or less the loop does not run and
                                    // topRow is restored unchanged.
                                    for (int m = verticalScrollSteps; m > 0; --m) previousTopRow = FindPreviousVisibleRow(previousTopRow - 1, true);
                                    RestoreViewportTopRow(sheet, i, previousTopRow, true);
                                    newValue = this.ClampVerticalViewport(i, ((FpScrollBar)sender).Maximum, ((FpScrollBar)sender).Minimum);
                                    e.NewValue = newValue;
                                    break;
                                case ScrollEventType.SmallIncrement:
                                    sheet = this.GetSheetView();
                                    nextTopRow = topRow;
                                    // Only steps while topRow is above the last row index, e.g.
                                    // with 50 rows a topRow of 49 stays; the value is still
                                    // clamped and written back either way.
                                    if (nextTopRow < sheet.RowCount - 1)
                                    {
                                        // Mirror of the decrement loop, searching forward from one
                                        // row below each result.
                                        for (int m = 0; m < verticalScrollSteps; ++m) nextTopRow = FindVisibleRow(nextTopRow + 1, true);
                                        this.RestoreViewportTopRow(sheet, i, nextTopRow, true);
                                    }
                                    newValue = this.ClampVerticalViewport(i, ((FpScrollBar)sender).Maximum, ((FpScrollBar)sender).Minimum);
                                    e.NewValue = newValue;
                                    break;
                                case ScrollEventType.ThumbPosition:
                                    sheet = this.GetSheetView();
                                    // Moving down from the current top row searches forward from
                                    // e.NewValue, and moving up searches backward, so the chosen
                                    // row comes from the side the thumb moved to.
                                    if (e.NewValue >= this.GetViewportTopRow(i))
                                    {
                                        this.RestoreViewportTopRow(sheet, i, this.FindVisibleRow(e.NewValue, true), true);
                                    }
                                    else
                                    {
                                        this.RestoreViewportTopRow(sheet, i, this.FindPreviousVisibleRow(e.NewValue, true), true);
                                    }
                                    newValue = this.ClampVerticalViewport(i, ((FpScrollBar)sender).Maximum, ((FpScrollBar)sender).Minimum);
                                    e.NewValue = newValue;
                                    // The thumb has been released, so any tip shown while tracking
                                    // is removed.
                                    this.HideTextTip();
                                    break;
                                case ScrollEventType.ThumbTrack:
                                    {
                                        // Live scrolling during a drag happens only when the track
                                        // policy includes vertical; otherwise only the tip below
                                        // is updated.
                                        if (this.ScrollBarTrackPolicy == ScrollBarTrackPolicy.Both || this.ScrollBarTrackPolicy == ScrollBarTrackPolicy.Vertical)
                                        {
                                            sheet = this.GetSheetView();
                                            if (e.NewValue >= this.GetViewportTopRow(i))
                                            {
                                                topRow = this.FindVisibleRow(e.NewValue, true);
                                                this.RestoreViewportTopRow(sheet, i, topRow, true);
                                            }
                                            else
                                            {
                                                topRow = this.FindPreviousVisibleRow(e.NewValue, true);
                                                // When the backward target is at the frozen-row
                                                // boundary, the top row becomes FrozenRowCount, the
                                                // first row after the frozen ones.
                                                if (this.IsFrozenRowBoundary(sheet, topRow))
                                                {
                                                    this.SetViewportTopRow(i, sheet.FrozenRowCount, false);
                                                }
                                                else
                                                {
                                                    // Otherwise the viewport moves only when the
                                                    // backward search returned exactly e.NewValue; any
                                                    // other result leaves the top row as it was.
                                                    if (topRow == e.NewValue) this.SetViewportTopRow(i, topRow, false);
                                                }
                                            }
                                            newValue = this.ClampVerticalViewport(i, ((FpScrollBar)sender).Maximum, ((FpScrollBar)sender).Minimum);
                                            e.NewValue = newValue;
                                            // Repaints at once so the grid follows the thumb
                                            // during the drag.
                                            this.spreadControl.Update();
                                        }

                                        // The rest builds the row tip and runs only when the tip
                                        // policy includes vertical.
                                        if (this.ScrollTipPolicy != ScrollTipPolicy.Both && this.ScrollTipPolicy != ScrollTipPolicy.Vertical) break;

                                        FpScrollBar fsb = sender as FpScrollBar;

                                        Point p = fsb.thumbMouseMoveOldPoint;
                                        // The tip is anchored at the bar's left edge, 20 pixels
                                        // above the last thumb mouse point, then converted to
                                        // screen coordinates.
                                        Point point = new Point(fsb.Left, fsb.Top + p.Y - 20);
                                        point = this.spreadControl.PointToScreen(point);

                                        SheetView sheetView = this.GetSheetView();
                                        // From here on viewTopRow is one-based: e.NewValue 9 gives
                                        // 10, capped at RowCount.
                                        int viewTopRow = Math.Min((e.NewValue + 1), sheetView.RowCount);

                                        if (sheetView.ChildRelationCount > 0 && this.ScrollBarShowMax)
                                        {
                                            // With child relations and ScrollBarShowMax, the tip
                                            // row cannot pass the pane's scroll position plus one.
                                            viewTopRow = Math.Min(viewTopRow, this.GetRowScrollPosition(i) + 1);
                                        }

                                        string str = global::SpreadResources.ResourceStrings2.GetString("Row");
                                        bool rowTracked = false;
                                        if (this.ScrollBarTrackPolicy == ScrollBarTrackPolicy.Both || this.ScrollBarTrackPolicy == ScrollBarTrackPolicy.Vertical)
                                        {
                                            // When tracking moved the viewport, the tip shows the
                                            // row actually reached, topRow plus one, and the
                                            // hidden-row search below is skipped.
                                            if (viewTopRow != topRow + 1)
                                            {
                                                viewTopRow = topRow + 1;
                                                rowTracked = true;
                                            }
                                        }
                                        // If the tip row is hidden, a shown row is searched for in
                                        // the drag direction, given by NewValue against OldValue.
                                        // When the first search still lands on a hidden row, the
                                        // opposite direction is tried. The minus one and plus one
                                        // convert between the one-based tip row and zero-based
                                        // indexes.
                                        if (!rowTracked && !sheetView.GetRowVisible(viewTopRow - 1))
                                        {
                                            int tempViewTopRow = viewTopRow;
                                            if (e.NewValue >= e.OldValue)
                                            {
                                                viewTopRow = FindVisibleRow(tempViewTopRow - 1, true) + 1;
                                                if (!sheetView.GetRowVisible(viewTopRow - 1))
                                                {
                                                    viewTopRow = FindPreviousVisibleRow(tempViewTopRow - 1, false) + 1;
                                                }
                                            }
                                            else
                                            {
                                                viewTopRow = FindPreviousVisibleRow(tempViewTopRow - 1, true) + 1;
                                                if (!sheetView.GetRowVisible(viewTopRow - 1))
                                                {
                                                    viewTopRow = FindVisibleRow(tempViewTopRow - 1, true) + 1;
                                                }
                                            }
                                        }

                                        ScrollTipFetchEventArgs args = null;
                                        // The last constructor argument records whether the row is
                                        // shown. In both branches the number becomes the
                                        // zero-based index plus StartingRowNumber, e.g. index 9
                                        // with StartingRowNumber 1 gives 10, and is appended to
                                        // the localized Row text.
                                        if (viewTopRow - 1 >= 0 && sheetView.GetRowVisible(viewTopRow - 1))
                                        {
                                            viewTopRow = (viewTopRow - 1) + sheetView.StartingRowNumber;
                                            args = new ScrollTipFetchEventArgs(this, str + viewTopRow.ToString(), viewTopRow, -1, true);
                                        }
                                        else
                                        {
                                            viewTopRow = (viewTopRow - 1) + sheetView.StartingRowNumber;
                                            args = new ScrollTipFetchEventArgs(this, str + viewTopRow.ToString(), viewTopRow, -1, false);
                                        }
                                        // Handlers of the scroll-tip request can change the text
                                        // or turn the tip off through ShowTip.
                                        this.spreadControl.RequestScrollTip(args);
                                        if (!args.ShowTip)
                                        {
                                            break;
                                        }
                                        if (sheetView != null)
                                        {
                                            // Scales the tip by the sheet's horizontal zoom
                                            // factor.
                                            this.toolTip.ScaleFactor = sheetView.ScaleDimensionX;
                                        }
                                        this.toolTip.Text = args.TipText;
                                        // StartingRowNumber is subtracted back out so the renderer
                                        // gets the zero-based row index.
                                        this.toolTip.BackgroundImage = this.fillRenderer.Generate(viewTopRow - sheetView.StartingRowNumber);
                                        if (this.toolTip.BackgroundImage != null)
                                        {
                                            // A generated image sets the tip's width and height.
                                            this.toolTip.TipWidth = this.toolTip.BackgroundImage.Width;
                                            this.toolTip.Height = this.toolTip.BackgroundImage.Height;
                                        }
                                        // With no image and row numbers set to Never there is
                                        // nothing to show, so the tip is skipped.
                                        if (this.toolTip.BackgroundImage == null && (sheetView == null || sheetView.ScrollingContentInfo.RowNumberPolicy == ScrollingContentRowNumberPolicy.Never))
                                        {
                                            break;
                                        }
                                        ShowTextTip(point, false, args.TipText, true, 80, false, true);
                                        break;
                                    }
                                case ScrollEventType.EndScroll:
                                    // Any tip left from tracking is removed when scrolling ends.
                                    this.HideTextTip();
                                    break;
                            }
                        }
                        else
                        {
                            // Outside the row-stepping mode, the whole event and the pane index go
                            // to OnVerticalScroll.
                            this.OnVerticalScroll(sender, i, e);
                        }
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Tears down every horizontal bar. Each bar first loses OnScrollBarScroll and any click,
        /// scroll and value-changed handlers it reports, then is taken out of the control's
        /// Controls. After the loop the bars are disposed and the array is set to null, which makes
        /// ApplyHorizontalScrollBars build a new set.
        /// </summary>
        private void DetachHorizontalScrollBars()
        {
            if (this.horizontalScrollBars != null)
            {
                for (int i = 0; i < this.horizontalScrollBars.Length; i++)
                {
                    if (this.horizontalScrollBars[i] != null)
                    {
                        // Removing with a new delegate instance works because delegates compare
                        // equal by target and method.
                        this.horizontalScrollBars[i].Scroll -= new ScrollEventHandler(this.OnScrollBarScroll);
                        FpScrollBarButtonClickEventHandler clickHandler = this.horizontalScrollBars[i].GetButtonClickHandler();
                        if (clickHandler != null)
                        {
                            this.horizontalScrollBars[i].RemoveButtonClickHandler(clickHandler);
                        }
                        ScrollEventHandler scrollHandler = this.horizontalScrollBars[i].GetScrollHandler();
                        if (scrollHandler != null)
                        {
                            this.horizontalScrollBars[i].Scroll -= scrollHandler;
                        }
                        EventHandler valueChangedHandler = this.horizontalScrollBars[i].GetValueChangedHandler();
                        if (valueChangedHandler != null)
                        {
                            this.horizontalScrollBars[i].ValueChanged -= valueChangedHandler;
                        }
                        // Taken out of the hosting control's Controls before the bars are
                        // disposed.
                        this.spreadControl.Controls.Remove(this.horizontalScrollBars[i]);
                    }
                }
                this.DisposeHorizontalScrollBars();
                this.horizontalScrollBars = null;
            }
        }

        /// <summary>
        /// Same teardown for vertical bars, unhooking HandleVerticalScroll instead of
        /// OnScrollBarScroll and leaving verticalScrollBars null.
        /// </summary>
        private void DetachVerticalScrollBars()
        {
            if (this.verticalScrollBars != null)
            {
                for (int i = 0; i < this.verticalScrollBars.Length; i++)
                {
                    if (this.verticalScrollBars[i] != null)
                    {
                        this.verticalScrollBars[i].Scroll -= new ScrollEventHandler(this.HandleVerticalScroll);
                        FpScrollBarButtonClickEventHandler clickHandler = this.verticalScrollBars[i].GetButtonClickHandler();
                        if (clickHandler != null)
                        {
                            this.verticalScrollBars[i].RemoveButtonClickHandler(clickHandler);
                        }
                        ScrollEventHandler scrollHandler = this.verticalScrollBars[i].GetScrollHandler();
                        if (scrollHandler != null)
                        {
                            this.verticalScrollBars[i].Scroll -= scrollHandler;
                        }
                        EventHandler valueChangedHandler = this.verticalScrollBars[i].GetValueChangedHandler();
                        if (valueChangedHandler != null)
                        {
                            this.verticalScrollBars[i].ValueChanged -= valueChangedHandler;
                        }
                        this.spreadControl.Controls.Remove(this.verticalScrollBars[i]);
                    }
                }
                this.DisposeVerticalScrollBars();
                this.verticalScrollBars = null;
            }
        }

        /// <summary>
        /// Relays the bars out without recreating them.
        /// </summary>
        private void RefreshHorizontalScrollBars()
        {
            this.UpdateHorizontalScrollBars(false);
        }

        /// <summary>
        /// Rebuilds only when recreate is true; it never raises viewport events and always updates
        /// the layout.
        /// </summary>
        internal void UpdateHorizontalScrollBars(bool recreate)
        {
            this.ApplyHorizontalScrollBars(recreate, false, true);
        }


        /// <summary>
        /// Lays out one horizontal bar in content pixels rather than column indexes, using
        /// contentHorizonLayoutEngine bounds. Minimum is the left edge of firstColumn, and maxValue
        /// is raised to it when smaller so the range is never inverted, e.g. a left edge of 120
        /// with maxValue 100 gives a range of 120 to 120. It also sets the bar's value and bounds
        /// and may scroll the pane so its position fits the range.
        /// </summary>
        private void LayoutHorizontalScrollBar(SpreadHScrollBar scrollBar, int firstColumn, int maxValue, SheetView sheet, int paneIndex, bool raiseEvents, global::GridLayout2 layout)
        {
            int minimum = this.contentHorizonLayoutEngine.GetItemBounds(firstColumn).Left;
            if (minimum > maxValue)
            {
                maxValue = minimum;
            }
            scrollBar.Minimum = minimum;
            // With ScrollBarShowMax, the bar runs to the right edge of all content, and
            // LargeChange below is sized so that Maximum minus LargeChange plus one equals
            // maxValue: right edge 2000 and maxValue 1400 give LargeChange 601. Otherwise Maximum
            // is maxValue and LargeChange is the viewport width.
            if (this.ScrollBarShowMax)
            {
                scrollBar.Maximum = this.contentHorizonLayoutEngine.GetContentBounds().Right;
            }
            else
            {
                scrollBar.Maximum = maxValue;
            }
            scrollBar.SmallChange = this.horizontalScrollSteps;
            if (this.ScrollBarShowMax)
            {
                int right = this.contentHorizonLayoutEngine.GetContentBounds().Right;
                scrollBar.LargeChange = (right - maxValue) + 1;
            }
            else
            {
                int width = this.GetViewportWidth(paneIndex, true);
                scrollBar.LargeChange = width;
            }
            int viewportLeftColumn = this.GetViewportLeftColumn(paneIndex);
            // Capped at the last column so the bounds lookup stays in range.
            viewportLeftColumn = Math.Min(sheet.ColumnCount - 1, viewportLeftColumn);
            Rectangle columnBounds = this.contentHorizonLayoutEngine.GetItemBounds(viewportLeftColumn);
            int offset = this.GetViewportLeftOffset(paneIndex);
            int value = columnBounds.Left + offset;
            // Outside Middle overflow, an offset wider than the column is dropped: a column width
            // of 60 with offset 75 snaps to the column's left edge and resets the stored offset to
            // 0.
            if (((this.overflowMode != Alignment2.Middle) && (columnBounds.Width < offset)))
            {
                value = columnBounds.Left;
                this.SetViewportLeftOffsetInternal(paneIndex, 0);
            }
            // Clamped into minimum..maxValue even when Maximum is larger.
            scrollBar.Value = Math.Max(minimum, Math.Min(value, maxValue));
            // The bar is AnchorRow tall and centered in the header strip: RowHeaderHeight 24 and
            // AnchorRow 16 give an offset of 4.
            int barHeight = layout.AnchorRow;
            int barOffset = (layout.RowHeaderHeight - barHeight) / 2;
            // The pane's strip above the header line is tested against the viewport, and a pane
            // outside it gets empty bounds. The width grows by RowHeaderWidth when parentView2 is
            // set and the sheet has no rows.
            if (layout.IntersectsViewport(new Rectangle(layout.GetColumnMinimum(paneIndex), layout.RowHeaderY - layout.RowHeaderHeight, layout.GetColumnMaximum(paneIndex), layout.RowHeaderHeight)))
                scrollBar.SetBounds(layout.GetColumnMinimum(paneIndex), layout.RowHeaderY + barOffset, layout.GetColumnMaximum(paneIndex) + ((this.parentView2 != null && sheet.RowCount == 0) ? layout.RowHeaderWidth : 0), barHeight);
            else
                scrollBar.SetBounds(0, 0, 0, 0);

            // When the range has collapsed to one point and clampToColumnCount is set, the pane is
            // scrolled to the column and offset at minimum and the method stops. In touch status
            // this is skipped when the left column already equals minimum.
            if ((maxValue == minimum) && this.clampToColumnCount)
            {
                if (!this.IsTouchStatus || this.GetViewportLeftColumn(paneIndex) != minimum)
                {
                    int columnOffset;
                    int column = this.contentHorizonLayoutEngine.FindIndexWithSize(minimum, out columnOffset);
                    this.ScrollViewportRaw(paneIndex, column, columnOffset, raiseEvents, raiseEvents, false);
                    return;
                }
            }
            // A position beyond maxValue is pulled back to the column and offset at maxValue. This
            // happens only with ScrollBarShowMax and when the same sheet was laid out last time,
            // so the first layout after a sheet change does not move the viewport.
            if ((value > maxValue) && this.ScrollBarShowMax && (this.lastHorizontalSheet == sheet))
            {
                int lastOffset;
                int lastColumn = this.contentHorizonLayoutEngine.FindIndexWithSize(maxValue, out lastOffset);
                this.ScrollViewportRaw(paneIndex, lastColumn, lastOffset, raiseEvents, raiseEvents, false);
            }
        }

        /// <summary>
        /// Creates, configures and lays out one horizontal bar per column pane. When
        /// HorizontalScrollBar is present it serves as a template: its type is reused, its buttons
        /// and renderer are cloned for each new bar, and its handlers are shared. raiseEvents is
        /// passed on to viewport moves. updateLayout false skips ranges and bounds, leaving only
        /// creation and visual styles.
        /// </summary>
        internal void ApplyHorizontalScrollBars(bool recreate, bool raiseEvents, bool updateLayout = true)
        {
            if (this.spreadControl == null || this.HasSheetView()) return;
            if (recreate)
            {
                // With recreate, the horizontal content layout engine is discarded along with the
                // bars.
                contentHorizonLayoutEngine = null;
            }

            Type type = null;
            FpScrollBarButtonCollection buttons = null;
            IScrollBarRenderer renderer = null;
            FpScrollBarButtonClickEventHandler clickHandler = null;
            ScrollEventHandler scrollHandler = null;
            EventHandler valueChangedHandler = null;
            if (this.HorizontalScrollBar != null)
            {
                type = this.HorizontalScrollBar.GetType();
                buttons = (FpScrollBarButtonCollection)this.HorizontalScrollBar.Buttons.Clone();
                IScrollBarRenderer sourceRenderer;
                // A subclass exposes its renderer through Renderer and the base SpreadHScrollBar
                // through GetRenderer; either way a clone is kept so new bars get their own copy.
                if (type != typeof(SpreadHScrollBar))
                    renderer = ((sourceRenderer = this.HorizontalScrollBar.Renderer) == null ? null : (sourceRenderer.Clone() as IScrollBarRenderer));
                else
                    renderer = ((sourceRenderer = this.HorizontalScrollBar.GetRenderer()) == null ? null : (sourceRenderer.Clone() as IScrollBarRenderer));
                clickHandler = this.HorizontalScrollBar.GetButtonClickHandler();
                scrollHandler = this.HorizontalScrollBar.GetScrollHandler();
                valueChangedHandler = this.HorizontalScrollBar.GetValueChangedHandler();
            }

            SheetView sheetView = this.GetSheetView();
            SpreadViewportInfo info = this.GetViewportInfo(sheetView);
            // Existing bars are dropped when there is no sheet, when their count differs from the
            // sheet's column pane count, or when recreate is set; e.g. splitting into two column
            // panes while one bar exists rebuilds both.
            if (((this.horizontalScrollBars != null) && ((sheetView == null) || (this.horizontalScrollBars.Length != info.ColumnPaneCount))) | recreate)
            {
                this.DetachHorizontalScrollBars();
            }
            if (this.horizontalScrollBars == null)
            {
                this.horizontalScrollBars = new SpreadHScrollBar[info.ColumnPaneCount];
                for (int i = 0; i < this.horizontalScrollBars.Length; i++)
                {
                    // With no template type a plain bar is made, and when the Parent view has
                    // bars, their buttons, renderer, visual styles and handlers are copied so
                    // child bars match the parent's.
                    if (type == null)
                    {
                        this.horizontalScrollBars[i] = new SpreadHScrollBar();
                        if ((this.Parent != null) && (this.Parent.horizontalScrollBars != null))
                        {
                            this.horizontalScrollBars[i].Buttons = (FpScrollBarButtonCollection)this.Parent.HorizontalScrollBar.Buttons.Clone();
                            this.horizontalScrollBars[i].Renderer = (this.Parent.HorizontalScrollBar.Renderer == null) ? null : (this.Parent.HorizontalScrollBar.Renderer.Clone() as IScrollBarRenderer);
                            if (sheetView != null)
                            {
                                // Writes the parent bar's visual styles onto the sheet, which the
                                // styling loop at the end then reads back for these bars.
                                sheetView.VisualStyles = this.Parent.HorizontalScrollBar.VisualStyles;
                            }
                            if (this.Parent.HorizontalScrollBar.GetButtonClickHandler() != null)
                            {
                                this.horizontalScrollBars[i].AddButtonClickHandler(this.Parent.HorizontalScrollBar.GetButtonClickHandler());
                            }
                            ScrollEventHandler parentScrollHandler = this.Parent.HorizontalScrollBar.GetScrollHandler();
                            if (parentScrollHandler != null)
                            {
                                // The parent's own OnScrollBarScroll is subtracted once per
                                // occurrence so only the other handlers are copied; the child bar
                                // gets this view's OnScrollBarScroll below instead.
                                Delegate[] invocationList = parentScrollHandler.GetInvocationList();
                                if (invocationList != null)
                                {
                                    ScrollEventHandler parentOwnHandler = new ScrollEventHandler(this.Parent.OnScrollBarScroll);
                                    for (int j = 0; j < invocationList.Length; j++)
                                    {
                                        if (invocationList[j].Equals(parentOwnHandler))
                                        {
                                            parentScrollHandler -= parentOwnHandler;
                                        }
                                    }
                                }
                                this.horizontalScrollBars[i].Scroll += parentScrollHandler;
                            }
                            if (this.Parent.HorizontalScrollBar.GetValueChangedHandler() != null)
                            {
                                this.horizontalScrollBars[i].ValueChanged += this.Parent.HorizontalScrollBar.GetValueChangedHandler();
                            }
                        }
                    }
                    else
                    {
                        // The template type is created through its parameterless constructor and
                        // given fresh clones, so bars do not share button collections or
                        // renderers.
                        this.horizontalScrollBars[i] = Activator.CreateInstance(type) as SpreadHScrollBar;
                        this.horizontalScrollBars[i].Buttons = (FpScrollBarButtonCollection)buttons.Clone();
                        this.horizontalScrollBars[i].Renderer = (renderer == null) ? null : (renderer.Clone() as IScrollBarRenderer);
                        if (clickHandler != null)
                        {
                            this.horizontalScrollBars[i].AddButtonClickHandler(clickHandler);
                        }
                        if (scrollHandler != null)
                        {
                            // As with the parent, this view's OnScrollBarScroll is stripped from
                            // the captured handlers so it is not attached twice when it is added
                            // below.
                            Delegate[] handlers = scrollHandler.GetInvocationList();
                            if (handlers != null)
                            {
                                ScrollEventHandler ownHandler = new ScrollEventHandler(this.OnScrollBarScroll);
                                for (int k = 0; k < handlers.Length; k++)
                                {
                                    if (handlers[k].Equals(ownHandler))
                                    {
                                        scrollHandler -= ownHandler;
                                    }
                                }
                            }
                            this.horizontalScrollBars[i].Scroll += scrollHandler;
                        }
                        if (valueChangedHandler != null)
                        {
                            this.horizontalScrollBars[i].ValueChanged += valueChangedHandler;
                        }
                    }
                    // Every new bar is hooked to this view's handler, starts with empty bounds and
                    // is kept out of the tab order; the layout below gives it real bounds.
                    this.horizontalScrollBars[i].Scroll += new ScrollEventHandler(this.OnScrollBarScroll);
                    this.horizontalScrollBars[i].SetBounds(0, 0, 0, 0);
                    this.horizontalScrollBars[i].TabStop = false;
                    // Bars are added to the control only when a sheet exists; Invoke runs the add
                    // on the control's thread and waits for it.
                    if (sheetView != null)
                    {
                        if (this.spreadControl.InvokeRequired)
                            this.spreadControl.Invoke(new System.Action(() => this.spreadControl.Controls.Add(this.horizontalScrollBars[i])));
                        else
                            this.spreadControl.Controls.Add(this.horizontalScrollBars[i]);
                    }
                }
            }
            // True selects the index-based ranges below; false selects the pixel layout in
            // LayoutHorizontalScrollBar.
            bool showMax = this.HasHorizontalChildRelations();
            if (updateLayout && (this.horizontalScrollBars != null) && (sheetView != null))
            {
                global::GridLayout2 bounds = this.GetViewportLayout(true);
                int barHeight = bounds.AnchorRow;
                int barOffset = (bounds.RowHeaderHeight - barHeight) / 2;
                // Chart sheets scroll in pixels over the measured chart content.
                if (sheetView.Worksheet.Type == GrapeCity.Spreadsheet.WorksheetType.ChartSheet)
                {
                    if (this.horizontalScrollBars == null) return;
                    int rowCount = bounds.RowCount;
                    for (int i = 0; i < this.horizontalScrollBars.Length; ++i)
                    {
                        // The content is measured against the pane width and the tallest row, and
                        // the measured width becomes the bar's range from 0.
                        int width = bounds.GetColumnSize(i);
                        int maxHeight = 0;
                        for (int l = 0; l < rowCount; ++l)
                        {
                            maxHeight = Math.Max(maxHeight, bounds.GetRowSize(l));
                        }
                        GrapeCity.Drawing.Size size = global::CellSizeCalculator.MeasureFittedContent(sheetView.Worksheet, width, maxHeight);
                        int contentWidth = (int)size.Width;
                        // A stored offset past the content is replaced by the control's
                        // ChartsheetOffsetX before it becomes the bar's value; LargeChange is the
                        // pane width, capped at the content width.
                        if (info.LeftOffset[i] > contentWidth) info.LeftOffset[i] = this.spreadControl.ChartsheetOffsetX;
                        this.horizontalScrollBars[i].Minimum = 0;
                        this.horizontalScrollBars[i].Maximum = contentWidth;
                        this.horizontalScrollBars[i].Value = info.LeftOffset[i];
                        this.horizontalScrollBars[i].LargeChange = Math.Min(width, contentWidth);
                        this.horizontalScrollBars[i].SetBounds(bounds.GetColumnMinimum(i), bounds.RowHeaderY + barOffset, bounds.GetColumnMaximum(i), barHeight);
                        if (!this.spreadControl.Controls.Contains(this.horizontalScrollBars[i]))
                        {
                            if (this.spreadControl.InvokeRequired)
                                this.spreadControl.Invoke(new System.Action(() => this.spreadControl.Controls.Add(this.horizontalScrollBars[i])));
                            else
                                this.spreadControl.Controls.Add(this.horizontalScrollBars[i]);
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < this.horizontalScrollBars.Length; ++i)
                    {
                        // min is the first column found from the frozen-column count, with the
                        // count capped at ColumnCount and the result kept at 0 or above; max and
                        // outMax come from ComputeColumnScrollMaximum for this pane.
                        int min = Math.Max(0, this.GetVisibleColumn(Math.Min(sheetView.FrozenColumnCount, sheetView.ColumnCount), false, true));
                        int max = this.ComputeColumnScrollMaximum(i, false, out int outMax);
                        if (showMax)
                        {
                            if (min > max) max = min;
                            this.horizontalScrollBars[i].Minimum = min;
                            if (ScrollBarShowMax)
                            {
                                // With ScrollBarShowMax, the range is stretched by outMax: max 40
                                // and outMax 10 give Maximum 49, never below min. When outMax is
                                // 0, Maximum stays at max.
                                this.horizontalScrollBars[i].Maximum = Math.Max(min, outMax == 0 ? max : (max + outMax - 1));
                            }
                            else
                            {
                                this.horizontalScrollBars[i].Maximum = max;
                            }
                            this.horizontalScrollBars[i].SmallChange = horizontalScrollSteps;
                            if (ScrollBarShowMax)
                            {
                                // ScrollBarMaxAlign uses outMax as the page size; otherwise the
                                // page is Maximum minus max plus one, which is also 10 in the
                                // example above. Without ScrollBarShowMax, the page is the number
                                // of visible columns counted backward from max.
                                if (ScrollBarMaxAlign)
                                {
                                    this.horizontalScrollBars[i].LargeChange = outMax;
                                }
                                else
                                {
                                    this.horizontalScrollBars[i].LargeChange = this.horizontalScrollBars[i].Maximum - max + 1;
                                }
                            }
                            else
                            {
                                this.horizontalScrollBars[i].LargeChange = this.CountVisibleColumnsBackward(i, max);
                            }
                            int column = this.GetViewportLeftColumn(i);
                            // value keeps the uncapped left column for the pull-back check at the
                            // end.
                            int value = column;
                            column = Math.Min(sheetView.ColumnCount - 1, column);
                            // With clampToColumnCount, the capped left column is clamped into
                            // min..max. Otherwise the value is clamped so the page end stays
                            // within max, e.g. max 40 and LargeChange 5 allow at most 36, and a
                            // left column beyond that is applied again through
                            // SetViewportLeftColumn.
                            if (this.clampToColumnCount)
                            {
                                this.horizontalScrollBars[i].Value = Math.Max(min, Math.Min(column, max));
                            }
                            else
                            {
                                int leftColumn = this.GetViewportLeftColumn(i);
                                this.horizontalScrollBars[i].Value = Math.Max(min, Math.Min(leftColumn, max - this.horizontalScrollBars[i].LargeChange + 1));
                                if (leftColumn > this.horizontalScrollBars[i].Value) SetViewportLeftColumn(i, leftColumn, raiseEvents);
                            }
                            // Same visibility test and sizing as in LayoutHorizontalScrollBar.
                            if (bounds.IntersectsViewport(new Rectangle(bounds.GetColumnMinimum(i), bounds.RowHeaderY - bounds.RowHeaderHeight, bounds.GetColumnMaximum(i), bounds.RowHeaderHeight)))
                                this.horizontalScrollBars[i].SetBounds(bounds.GetColumnMinimum(i), bounds.RowHeaderY + barOffset, bounds.GetColumnMaximum(i) + ((this.parentView2 != null && sheetView.RowCount == 0) ? bounds.RowHeaderWidth : 0), barHeight);
                            else
                                this.horizontalScrollBars[i].SetBounds(0, 0, 0, 0);
                            // A left column past max is moved to max only with ScrollBarShowMax
                            // and when the sheet is the same as at the last layout.
                            if (value > max && ScrollBarShowMax && this.lastHorizontalSheet == sheetView) SetViewportLeftColumn(i, max, raiseEvents);
                        }
                        else
                        {
                            this.LayoutHorizontalScrollBar(this.horizontalScrollBars[i], min, max, sheetView, i, raiseEvents, bounds);
                        }
                        // Stops if the bar array was set to null during this pass.
                        if (this.horizontalScrollBars == null) break;
                        // Bars that are not yet hosted are added now, through Invoke when called
                        // off the control's thread.
                        if (!this.Owner.Controls.Contains(this.horizontalScrollBars[i]))
                        {
                            if (this.spreadControl.InvokeRequired)
                                this.spreadControl.Invoke(new System.Action(() => this.spreadControl.Controls.Add(this.horizontalScrollBars[i])));
                            else
                                this.spreadControl.Controls.Add(this.horizontalScrollBars[i]);
                        }
                    }
                }
                // Recorded only when layout ran; it gates the pull-back checks on the next pass.
                this.lastHorizontalSheet = sheetView;
            }
            // Auto visual styles and a missing sheet both fall back to defaultVisualStyles;
            // otherwise each bar takes the sheet's setting.
            if (this.horizontalScrollBars != null)
            {
                for (int i = 0; i < this.horizontalScrollBars.Length; i++)
                {
                    if (this.horizontalScrollBars[i] != null)
                    {
                        if (sheetView != null)
                        {
                            if (sheetView.VisualStyles == VisualStyles.Auto)
                            {
                                this.horizontalScrollBars[i].VisualStyles = this.defaultVisualStyles;
                            }
                            else
                            {
                                this.horizontalScrollBars[i].VisualStyles = sheetView.VisualStyles;
                            }
                        }
                        else
                        {
                            this.horizontalScrollBars[i].VisualStyles = this.defaultVisualStyles;
                        }
                    }
                }
            }
        }

        private void RefreshVerticalScrollBars()
        {
            this.UpdateVerticalScrollBars(false);
        }

        /// <summary>
        /// Forwards to UpdateScrollBars without raising events and with layout.
        /// </summary>
        internal void UpdateVerticalScrollBars(bool recreate)
        {
            this.UpdateScrollBars(recreate, false, true);
        }

        /// <summary>
        /// Returns true when verticalScrollMode is Row or there is no sheet; in other modes it
        /// returns whether the sheet has child relations. HandleVerticalScroll takes true as the
        /// cue to step by rows itself.
        /// </summary>
        private bool HasVerticalChildRelations()
        {
            if (this.verticalScrollMode != VerticalScrollMode.Row)
            {
                SheetView sheetView = this.GetSheetView();
                if (sheetView != null)
                {
                    int relationCount = sheetView.ChildRelationCount;
                    return (relationCount > 0);
                }
            }
            return true;
        }

        /// <summary>
        /// Same test for horizontalScrollMode and Column; ApplyHorizontalScrollBars takes true as
        /// the cue for index-based ranges.
        /// </summary>
        private bool HasHorizontalChildRelations()
        {
            if (this.horizontalScrollMode != HorizontalScrollMode.Column)
            {
                SheetView sheetView = this.GetSheetView();
                if (sheetView != null)
                {
                    int relationCount = sheetView.ChildRelationCount;
                    return (relationCount > 0);
                }
            }
            return true;
        }


        /// <summary>
        /// Vertical counterpart of LayoutHorizontalScrollBar, using contentVerticalLayoutEngine:
        /// the range starts at the top of firstRow, and maxValue is raised to it when smaller. With
        /// ScrollBarShowMax, the bar ends at the content bottom and LargeChange is the bottom minus
        /// maxValue plus one, e.g. 3000 and 2200 give 801; otherwise LargeChange is the viewport
        /// height.
        /// </summary>
        private void LayoutVerticalScrollBar(SpreadVScrollBar scrollBar, int firstRow, int maxValue, SheetView sheet, int paneIndex, bool raiseEvents, global::GridLayout2 layout)
        {
            int minimum = this.contentVerticalLayoutEngine.GetItemBounds(firstRow).Top;
            if (minimum > maxValue)
            {
                maxValue = minimum;
            }
            scrollBar.Minimum = minimum;
            if (this.ScrollBarShowMax)
            {
                scrollBar.Maximum = this.contentVerticalLayoutEngine.GetContentBounds().Bottom;
            }
            else
            {
                scrollBar.Maximum = maxValue;
            }
            scrollBar.SmallChange = this.verticalScrollSteps;
            int height = this.GetViewportHeight(paneIndex, true);
            if (this.ScrollBarShowMax)
            {
                int nMax = this.contentVerticalLayoutEngine.GetContentBounds().Bottom;
                scrollBar.LargeChange = (nMax - maxValue) + 1;
            }
            else
            {
                scrollBar.LargeChange = height;
            }
            int topRow = this.GetViewportTopRow(paneIndex);
            // Pixel position of the pane's top, taken before any offset reset below, for the
            // pull-back test at the end.
            int topPosition = this.contentVerticalLayoutEngine.GetItemBounds(topRow).Top + this.GetViewportTopOffset(paneIndex);
            Rectangle rowBounds = this.contentVerticalLayoutEngine.GetItemBounds(topRow);
            int offset = this.GetViewportTopOffset(paneIndex);
            // Outside Middle overflow, an offset taller than the row snaps the value to the row
            // top and clears the stored offset. In Middle mode the bar's value is not set here at
            // all.
            if (((this.overflowMode != Alignment2.Middle) && (rowBounds.Height < offset)))
            {
                scrollBar.Value = Math.Max(minimum, Math.Min(rowBounds.Top, maxValue));
                this.SetViewportTopOffsetInternal(paneIndex, 0);
            }
            else
            {
                if (this.overflowMode != Alignment2.Middle)
                {
                    scrollBar.Value = Math.Max(minimum, Math.Min(rowBounds.Top + offset, maxValue));
                }
            }
            // The bar is AnchorColumn wide and centered in the row header width, e.g. 40 and 16
            // give an offset of 12.
            int barWidth = layout.AnchorColumn;
            int barOffset = (layout.RowHeaderWidth - barWidth) / 2;
            // With parentView2 set and no rows, the bar is hidden by empty bounds; otherwise it is
            // hidden only when the pane's header strip misses the viewport.
            if ((this.parentView2 == null) || (sheet.RowCount > 0))
            {
                if (layout.IntersectsViewport(new Rectangle(layout.RowHeaderX, layout.GetRowMinimum(paneIndex), layout.RowHeaderWidth, layout.GetRowMaximum(paneIndex))))
                {
                    scrollBar.SetBounds(layout.RowHeaderX + barOffset, layout.GetRowMinimum(paneIndex), barWidth, layout.GetRowMaximum(paneIndex));
                }
                else
                {
                    scrollBar.SetBounds(0, 0, 0, 0);
                }
            }
            else
            {
                scrollBar.SetBounds(0, 0, 0, 0);
            }

            // A collapsed range with clampToColumnCount scrolls to the row and offset at minimum
            // and stops. In touch status this is skipped when the current pixel top, the row top
            // plus TopOffset, already equals minimum.
            if ((maxValue == minimum) && this.clampToColumnCount)
            {
                if (!this.IsTouchStatus ||
                    contentVerticalLayoutEngine.GetItemBounds(GetCurrentViewportInfo().TopRow[paneIndex]).Top + GetCurrentViewportInfo().TopOffset[paneIndex] != minimum)
                {
                    int rowOffset = 0;
                    int row = this.contentVerticalLayoutEngine.FindIndexWithSize(minimum, out rowOffset);
                    // Row mode discards the pixel offset so the pane snaps to whole rows.
                    if (VerticalScrollMode.Row == this.verticalScrollMode)
                    {
                        rowOffset = 0;
                    }
                    ScrollViewportRows(paneIndex, row, rowOffset, raiseEvents);
                    return;
                }
            }
            // The pull-back runs only outside Middle overflow and only when both the position
            // measured earlier and the current viewport info exceed maxValue. It also needs
            // ScrollBarShowMax, the same sheet as last time and scrolling not suppressed.
            if (this.overflowMode != Alignment2.Middle)
            {
                if (topPosition > maxValue)
                {
                    if (this.contentVerticalLayoutEngine.GetItemBounds(GetCurrentViewportInfo().TopRow[paneIndex]).Top + GetCurrentViewportInfo().TopOffset[paneIndex] > maxValue && this.ScrollBarShowMax &&
                        this.lastVerticalSheet == sheet && !this.isScrollingSuppressed)
                    {
                        int lastOffset;
                        int lastRow = this.contentVerticalLayoutEngine.FindIndexWithSize(maxValue, out lastOffset);
                        // As above, Row mode lands on a whole row.
                        if (VerticalScrollMode.Row == this.verticalScrollMode)
                        {
                            lastOffset = 0;
                        }
                        this.ScrollViewportRows(paneIndex, lastRow, lastOffset, raiseEvents);
                    }
                }
            }
        }
    }
}
