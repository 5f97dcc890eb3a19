/*
 * Computes vertical and horizontal scroll ranges and clears cached layout state for a spreadsheet
 * view. UpdateScrollBars builds one vertical scroll bar per row pane, copying the bar type,
 * buttons, renderer and handlers from the current bar or the parent's bar. It then sets each bar's
 * range, steps, value and bounds from the viewport layout, taking the row maximum from
 * ComputeRowScrollMaximum; ComputeColumnScrollMaximum is the column counterpart. The reset and
 * clear methods null out caches held in fields shared across this partial class, and most of them
 * return early while layout is suspended or the view is disposing. The getters at the end each
 * read one measurement from the layout that GetViewportLayout(true) or CalculateLayout returns.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.Serialization;
namespace FarPoint.Win.Spread
{
    public partial class SpreadView : ISerializable, IDisposable, IPageLayoutMetrics
    {
        #region Layout
        /// <summary>
        /// Rebuilds and lays out the vertical scroll bars. recreate discards the existing bars and
        /// the vertical layout engine. notify is passed on to SetViewportTopRow. updateLayout set
        /// to false skips the range and bounds step, but bars are still created and visual styles
        /// are still applied. Nothing happens without a spread control, or when HasSheetView()
        /// returns true.
        /// </summary>
        internal void UpdateScrollBars(bool recreate, bool notify, bool updateLayout = true)
        {
            if (spreadControl == null || HasSheetView())
            {
                return;
            }

            // isTouch selects between the inline range computation further down and the call to
            // LayoutVerticalScrollBar.
            bool isTouch = HasVerticalChildRelations();
            if (recreate)
            {
                // On recreate the cached vertical layout engine is dropped, so it is not reused
                // with the rebuilt bars.
                contentVerticalLayoutEngine = null;
            }

            // These locals act as a template taken from the current bar before
            // DetachVerticalScrollBars runs. The new bars inherit its type, cloned buttons, a
            // cloned renderer and the same button-click, scroll and value-changed handlers.
            Type type = null;
            FpScrollBarButtonCollection buttons = null;
            IScrollBarRenderer renderer = null;
            FpScrollBarButtonClickEventHandler clickHandler = null;
            ScrollEventHandler scrollHandler = null;
            EventHandler changedHandler = null;

            if (VerticalScrollBar != null)
            {
                type = VerticalScrollBar.GetType();
                buttons = (FpScrollBarButtonCollection)VerticalScrollBar.Buttons.Clone();
                // For the plain SpreadVScrollBar type the renderer is read through GetRenderer().
                // Any other type uses its Renderer property. A null renderer stays null rather
                // than being cloned.
                IScrollBarRenderer sbrend = type == typeof(SpreadVScrollBar) ? VerticalScrollBar.GetRenderer() : VerticalScrollBar.Renderer;
                renderer = sbrend == null ? null : sbrend.Clone() as IScrollBarRenderer;
                clickHandler = VerticalScrollBar.GetButtonClickHandler();
                scrollHandler = VerticalScrollBar.GetScrollHandler();
                changedHandler = VerticalScrollBar.GetValueChangedHandler();
            }

            var sheetView = GetSheetView();
            var viewportInfo = GetViewportInfo(sheetView);

            // The bars are detached when their count no longer matches the row-pane count, when
            // there is no sheet view, or on recreate. For example, two bars with three row panes
            // are detached so that three can be built.
            if ((verticalScrollBars != null &&
                    (sheetView == null || verticalScrollBars.Length != viewportInfo.RowPaneCount)) ||
                recreate)
            {
                DetachVerticalScrollBars();
            }

            // When the array is absent, one bar is created per row pane.
            if (verticalScrollBars == null)
            {
                verticalScrollBars = new SpreadVScrollBar[viewportInfo.RowPaneCount];
                for (int i = 0; i < verticalScrollBars.Length; i++)
                {
                    // With no template bar, a plain SpreadVScrollBar is created. If the parent
                    // view has a bar, that bar's buttons, renderer, visual styles and handlers are
                    // copied onto it.
                    if (type == null)
                    {
                        verticalScrollBars[i] = new SpreadVScrollBar();
                        if(Parent != null)
                        {
                            if (Parent != null && Parent.VerticalScrollBar != null)
                            {
                                verticalScrollBars[i].Buttons = (FpScrollBarButtonCollection)Parent.VerticalScrollBar.Buttons.Clone();
                                verticalScrollBars[i].Renderer = Parent.VerticalScrollBar.Renderer != null ? Parent.VerticalScrollBar.Renderer.Clone() as IScrollBarRenderer : null;
                                if (sheetView != null)
                                {
                                    sheetView.VisualStyles = Parent.VerticalScrollBar.VisualStyles;
                                }
                                if (Parent.VerticalScrollBar.GetButtonClickHandler() != null)
                                {
                                    verticalScrollBars[i].AddButtonClickHandler(Parent.VerticalScrollBar.GetButtonClickHandler());
                                }

                                ScrollEventHandler scrollbarScroll = Parent.VerticalScrollBar.GetScrollHandler();
                                if (scrollbarScroll != null)
                                {
                                    // The parent's own HandleVerticalScroll is subtracted from the
                                    // copied scroll delegate before attaching it. Delegate
                                    // equality compares both the target and the method, so only a
                                    // handler bound to that same parent instance is removed.
                                    // Subtracting builds a new delegate, and the inList array
                                    // being iterated is not affected.
                                    Delegate[] inList = scrollbarScroll.GetInvocationList();
                                    ScrollEventHandler handler = new ScrollEventHandler(Parent.HandleVerticalScroll);
                                    if (inList != null)
                                    {
                                        for (int ii = 0; ii < inList.Length; ii++)
                                        {
                                            if (inList[ii].Equals(handler))
                                            {
                                                scrollbarScroll -= handler;
                                            }
                                        }
                                    }
                                    verticalScrollBars[i].Scroll += scrollbarScroll;
                                }

                                if (Parent.VerticalScrollBar.GetValueChangedHandler() != null)
                                {
                                    verticalScrollBars[i].ValueChanged += Parent.VerticalScrollBar.GetValueChangedHandler();
                                }
                            }
                        }
                    }
                    else
                    {
                        // The captured runtime type is re-instantiated, so a subclass of
                        // SpreadVScrollBar survives recreation. This needs the type to have a
                        // public parameterless constructor. Buttons and renderer are cloned per
                        // bar so the bars share neither.
                        verticalScrollBars[i] = Activator.CreateInstance(type) as SpreadVScrollBar;
                        verticalScrollBars[i].Buttons = (FpScrollBarButtonCollection)buttons.Clone();
                        verticalScrollBars[i].Renderer = renderer != null ? renderer.Clone() as IScrollBarRenderer : null;

                        if (clickHandler != null)
                        {
                            verticalScrollBars[i].AddButtonClickHandler(clickHandler);
                        }

                        if (scrollHandler != null)
                        {
                            // This view's HandleVerticalScroll is removed from the copied scroll
                            // delegate because it is attached again to every bar just below.
                            // Without this step the copied handler would fire twice for each
                            // scroll.
                            Delegate[] inList = scrollHandler.GetInvocationList();
                            ScrollEventHandler handler = new ScrollEventHandler(HandleVerticalScroll);
                            if (inList != null)
                            {
                                for (int ii = 0; ii < inList.Length; ii++)
                                {
                                    if (inList[ii].Equals(handler))
                                    {
                                        scrollHandler -= handler;
                                    }
                                }
                            }
                            verticalScrollBars[i].Scroll += scrollHandler;
                        }

                        if (changedHandler != null)
                        {
                            verticalScrollBars[i].ValueChanged += changedHandler;
                        }
                    }

                    // Every new bar gets this view's scroll handler. Zero bounds keep the bar
                    // invisible until the layout step gives it a size, and TabStop false keeps it
                    // out of keyboard tab order.
                    verticalScrollBars[i].Scroll += new ScrollEventHandler(HandleVerticalScroll);
                    verticalScrollBars[i].SetBounds(0, 0, 0, 0);
                    verticalScrollBars[i].TabStop = false;

                    if (sheetView != null)
                    {
                        // WinForms controls may only be changed on the thread that created them,
                        // so the add is marshalled through Invoke when it is called from another
                        // thread.
                        if (spreadControl.InvokeRequired)
                        {
                            spreadControl.Invoke((System.Action)(() => spreadControl.Controls.Add(verticalScrollBars[i])));
                        }
                        else
                            spreadControl.Controls.Add(verticalScrollBars[i]);
                    }
                }
            }

            // Second phase: sets ranges, steps, values and bounds on the bars that now exist.
            if (updateLayout && verticalScrollBars != null && sheetView != null)
            {
                var sheetLayout = GetViewportLayout(false);
                // The bar is centred in the row-header strip. For example, with RowHeaderWidth 30
                // and AnchorColumn 17, left = 13 / 2 = 6 under integer division.
                int width = sheetLayout.AnchorColumn;
                int left = (sheetLayout.RowHeaderWidth - width) / 2;
                // Chart sheets scroll in pixels over the measured preset rows, not by row index.
                if (sheetView.Worksheet.Type == GrapeCity.Spreadsheet.WorksheetType.ChartSheet)
                {
                    if (verticalScrollBars == null)
                    {
                        return;
                    }

                    var cellCount = sheetLayout.ColumnCount;

                    for (int i = 0; i < verticalScrollBars.Length; i++)
                    {
                        // presetRowIndex holds the pixel size of row pane i. A zero size, like a
                        // zero widest column below, returns from the whole method, so the
                        // visual-style pass at the end is skipped.
                        var presetRowIndex = sheetLayout.GetRowSize(i);
                        if (presetRowIndex == 0)
                        {
                            return;
                        }
                        // The widest column over all columns is the width at which the sheet
                        // content is measured for its fitted height.
                        int maxColumnWidth = 0;

                        for (int colIndex = 0; colIndex < cellCount; colIndex++)
                        {
                            maxColumnWidth = Math.Max(maxColumnWidth, sheetLayout.GetColumnSize(colIndex));
                        }

                        if (maxColumnWidth == 0)
                        {
                            return;
                        }

                        float zoomFactor = sheetView.RalraNo.EffectiveZoomFactor;
                        var presetRowBounds = CellSizeCalculator.MeasureFittedContent(sheetView.Worksheet, maxColumnWidth, presetRowIndex);
                        var presetHeight = (int)presetRowBounds.Height;

                        // A stored top offset beyond the measured content height is replaced with
                        // the control's ChartsheetOffsetY.
                        if (viewportInfo.TopOffset[i] > presetHeight)
                        {
                            viewportInfo.TopOffset[i] = spreadControl.ChartsheetOffsetY;
                        }

                        // Range in pixels: Maximum is the measured content height and LargeChange
                        // is the pane height. For example, content 900 and pane 300 give Maximum
                        // 900 and LargeChange 300.
                        verticalScrollBars[i].Minimum = 0;
                        verticalScrollBars[i].Maximum = presetHeight;
                        verticalScrollBars[i].LargeChange = presetRowIndex;
                        if (sheetView.Worksheet.View.ZoomToFit)
                        {
                            // Under ZoomToFit, SmallChange is one sixth of the hidden overflow:
                            // (900 - 300) / 6 = 100. It is 0 when the content is shorter than the
                            // pane. Without ZoomToFit, SmallChange is left unchanged.
                            bool isSpecialRetio = presetHeight < presetRowIndex;
                            verticalScrollBars[i].SmallChange = isSpecialRetio ? 0 : (presetHeight - presetRowIndex) / 6;
                        }
                        // The value is capped at the content height, so a large offset cannot move
                        // past Maximum.
                        verticalScrollBars[i].Value = Math.Min(presetHeight, viewportInfo.TopOffset[i]);
                        verticalScrollBars[i].SetBounds(sheetLayout.RowHeaderX + left, sheetLayout.GetRowMinimum(i), width, sheetLayout.GetRowMaximum(i));
                        // The bar is added to the control only if it is not already there, so
                        // repeated updates do not add it twice.
                        if (!spreadControl.Controls.Contains(verticalScrollBars[i]))
                        {
                            if (spreadControl.InvokeRequired)
                            {
                                spreadControl.Invoke((System.Action)(() => spreadControl.Controls.Add(verticalScrollBars[i])));
                            }
                            else
                                spreadControl.Controls.Add(verticalScrollBars[i]);
                        }
                    }
                }
                else
                {
                    // Row-indexed layout for ordinary sheets, repeated for each row pane.
                    int frozenRowCnt = sheetView.FrozenRowCount;
                    for (int i = 0; i < verticalScrollBars.Length; i++)
                    {
                        // min is the visible row that FindVisibleRow returns for the first row
                        // after the frozen rows. The frozen count is capped at RowCount and the
                        // result is floored at 0.
                        int min = Math.Max(0, FindVisibleRow(Math.Min(frozenRowCnt, sheetView.RowCount), true));
                        int dummyCount;
                        // dummyCount receives the number of visible rows counted by the aligned
                        // maximum loop. It stays 0 on the other paths.
                        int rowCount = this.ComputeRowScrollMaximum(i, false, out dummyCount);

                        if (isTouch)
                        {
                            // rowCount is raised to min so that Maximum never falls below Minimum.
                            if (min > rowCount)
                            {
                                rowCount = min;
                            }
                            // The current top row is capped at RowCount and used below to clamp
                            // the bar's value.
                            int viewportMaxRow = this.GetViewportTopRow(i);
                            if (viewportMaxRow > sheetView.RowCount)
                            {
                                viewportMaxRow = sheetView.RowCount;
                            }
                            verticalScrollBars[i].Minimum = min;
                            if (ScrollBarShowMax)
                            {
                                // With ShowMax, the bar extends past rowCount by the counted rows.
                                // For example, rowCount 40 and dummyCount 10 give Maximum 49,
                                // floored at min.
                                verticalScrollBars[i].Maximum = Math.Max(min, dummyCount == 0 ? rowCount : rowCount + dummyCount - 1);
                            }
                            else
                            {
                                verticalScrollBars[i].Maximum = rowCount;
                            }
                            verticalScrollBars[i].SmallChange = verticalScrollSteps;
                            if (ScrollBarShowMax)
                            {
                                // LargeChange equals the visible-row count when aligned. Otherwise
                                // it is Maximum - rowCount + 1, which in the example above is 49 -
                                // 40 + 1 = 10. When dummyCount is 0 and rowCount is not below min,
                                // the second form gives 1.
                                if (ScrollBarMaxAlign)
                                {
                                    verticalScrollBars[i].LargeChange = dummyCount;
                                }
                                else
                                {
                                    verticalScrollBars[i].LargeChange = verticalScrollBars[i].Maximum - rowCount + 1;
                                }
                            }
                            else
                            {
                                // Without ShowMax, the page size comes from CountRowsBeforeRow for
                                // this pane and rowCount.
                                verticalScrollBars[i].LargeChange = CountRowsBeforeRow(i, rowCount);
                            }
                            int viewportTopRowTemp = GetViewportTopRow(i);
                            int viewportTopRow = viewportTopRowTemp;
                            // The value is the top row capped at rowCount and at least min.
                            verticalScrollBars[i].Value = Math.Max(min, Math.Min(viewportMaxRow, rowCount));
                            // The bar gets real bounds only when there is no parentView2 or the
                            // sheet has rows, and only when the row-header strip of this pane
                            // intersects the viewport. In every other case it is collapsed to zero
                            // size.
                            if (parentView2 == null || sheetView.RowCount > 0)
                            {
                                if (sheetLayout.IntersectsViewport(new Rectangle(sheetLayout.RowHeaderX, sheetLayout.GetRowMinimum(i), sheetLayout.RowHeaderWidth, sheetLayout.GetRowMaximum(i))))
                                {
                                    verticalScrollBars[i].SetBounds(sheetLayout.RowHeaderX + left, sheetLayout.GetRowMinimum(i), width, sheetLayout.GetRowMaximum(i));
                                }
                                else
                                {
                                    verticalScrollBars[i].SetBounds(0, 0, 0, 0);
                                }
                            }
                            else
                            {
                                verticalScrollBars[i].SetBounds(0, 0, 0, 0);
                            }
                            // The view scrolls back to rowCount when its top row lies past
                            // rowCount by both readings and ShowMax is on. This also requires that
                            // the same sheet was laid out on the previous call and that scrolling
                            // is not suppressed. Because of the sheet check, the first update
                            // after a sheet switch never pulls the top row back.
                            if (viewportTopRow > rowCount && (viewportInfo.TopRow[i] > rowCount && ScrollBarShowMax) && lastVerticalSheet == sheetView && !isScrollingSuppressed)
                            {
                                SetViewportTopRow(i, rowCount, notify);
                            }

                            // In a child view without a row header, the bar and the top row are
                            // pinned to min. The top-row reset is skipped only while in touch
                            // status during root workbook initialization, and only when the top
                            // row already equals min.
                            if (Parent != null && sheetLayout.RowHeaderWidth == 0)
                            {
                                if (verticalScrollBars[i].Minimum <= min && min <= verticalScrollBars[i].Maximum)
                                {
                                    verticalScrollBars[i].Value = min;
                                }
                                if ((!(IsTouchStatus && GetRootWorkbook().isInitializing)) || GetViewportTopRow(i) != min)
                                {
                                    SetViewportTopRow(i, min, notify);
                                }
                            }
                        }
                        else
                        {
                            // In the other case, computing and applying the range and bounds for
                            // this pane is left to LayoutVerticalScrollBar.
                            LayoutVerticalScrollBar(verticalScrollBars[i], min, rowCount, sheetView, i, notify, sheetLayout);
                        }

                        // If the array field has been cleared during this iteration, the loop
                        // stops instead of indexing it.
                        if (verticalScrollBars == null)
                        {
                            break;
                        }

                        if (!spreadControl.Controls.Contains(verticalScrollBars[i]))
                        {
                            if (spreadControl.InvokeRequired)
                            {
                                spreadControl.Invoke((System.Action)(() => spreadControl.Controls.Add(verticalScrollBars[i])));
                            }
                            else
                                spreadControl.Controls.Add(verticalScrollBars[i]);
                        }
                    }
                }

                // Remembered so that the next call can tell whether the sheet changed, which gates
                // the scroll-back above.
                lastVerticalSheet = sheetView;
            }

            // Applied whether or not updateLayout ran. Auto, or a missing sheet view, maps to
            // defaultVisualStyles.
            if (verticalScrollBars != null)
            {
                for (int i = 0; i < verticalScrollBars.Length; i++)
                {
                    if (verticalScrollBars[i] != null)
                    {
                        if (sheetView != null)
                        {
                            if (sheetView.VisualStyles == VisualStyles.Auto)
                            {
                                verticalScrollBars[i].VisualStyles = defaultVisualStyles;
                            }
                            else
                            {
                                verticalScrollBars[i].VisualStyles = sheetView.VisualStyles;
                            }
                        }
                        else
                        {
                            verticalScrollBars[i].VisualStyles = defaultVisualStyles;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Column scroll maximum without forcing the ShowMax computation.
        /// </summary>
        private int GetColumnScrollMaximum(int viewportIndex)
        {
            return this.GetColumnScrollMaximumFor(viewportIndex, false);
        }

        private int GetColumnScrollMaximumFor(int viewportIndex, bool forceMax)
        {
            int c;
            return this.ComputeColumnScrollMaximum(viewportIndex, forceMax, out c);
        }

        /// <summary>
        /// Returns the column scroll maximum in one of two units. In Column or PixelAndColumn mode
        /// without horizontal child relations the result is a pixel position. Otherwise it is a
        /// column index when there are child relations, or the Left pixel of the chosen column when
        /// there are none. visibleCount is counted only by the aligned backward walk.
        /// </summary>
        private int ComputeColumnScrollMaximum(int viewportIndex, bool forceMax, out int visibleCount)
        {
            visibleCount = 0;

            SheetView sheetView = GetSheetView();

            int trailingCount = sheetView.FrozenTrailingColumnCount;

            bool noTouch = !HasHorizontalChildRelations();

            int col = 0;

            if(noTouch && (horizontalScrollMode == HorizontalScrollMode.Column || horizontalScrollMode == HorizontalScrollMode.PixelAndColumn))
            { 
                if (ScrollBarShowMax || forceMax)
                {
                    // Aligned pixel maximum: the right edge of the last non-trailing column minus
                    // the viewport width, floored at 0. For example, a right edge of 2000 with a
                    // viewport of 600 gives 1400.
                    if (scrollBarMaxAlign)
                    {
                        col = sheetView.ColumnCount- trailingCount - 1;
                        int viewportRight = this.contentHorizonLayoutEngine.GetItemBounds(col).Right;
                        return Math.Max(0, viewportRight - this.GetViewportWidth(viewportIndex));
                    }
                    else
                    {
                        // Unaligned: the last pixel of the last non-trailing column, with the
                        // column index floored at 0.
                        col = sheetView.ColumnCount - trailingCount - 1;
                        col = Math.Max(0, col);
                        return this.contentHorizonLayoutEngine.GetItemBounds(col).Right - 1;
                    }
                }
                else
                {
                    // Without ShowMax, the range ends at the right edge of the last column holding
                    // data, or 0 when no column has data. lastRowIndex here holds the column index
                    // from GetLastNonEmptyColumn.
                    int lastRowIndex = sheetView.GetLastNonEmptyColumn(NonEmptyItemFlag.Data);
                    if (lastRowIndex < 0)
                    {
                        return 0;
                    }

                    lastRowIndex = Math.Max(Math.Min(sheetView.ColumnCount, 0), lastRowIndex);
                    return this.contentHorizonLayoutEngine.GetItemBounds(lastRowIndex).Right;
                }
            }

            if (ScrollBarShowMax || forceMax)
            {
                if (ScrollBarMaxAlign)
                {
                    bool visualStyle = HasSheetView();
                    // Column widths are doubled while formulas are displayed.
                    int zoom = sheetView.Worksheet.View.DisplayFormulas ? 2 : 1;
                    int viewportWidth = GetViewportWidth(viewportIndex);
                    int colWidth = 0;
                    bool endCheck = true;
                    // The backward walk stops at frozenIndex, the visible column that
                    // GetVisibleColumn gives for the frozen count capped at ColumnCount, floored
                    // at 0.
                    int frozenIndex = Math.Min(sheetView.FrozenColumnCount, sheetView.ColumnCount);
                    frozenIndex = Math.Max(0, GetVisibleColumn(frozenIndex, false, false));
                    bool pinned = IsPinnedColumnAvailable();

                    // When pinned columns are available, columns in the pinned index list are
                    // skipped and do not count toward the width.
                    int[] viewportCols = pinned ? sheetView.GetPinnedIndexesAfterFrozen(false) : null;
                    col = sheetView.ColumnCount - trailingCount - 1;

                    // Walks back from the last non-trailing column, adding ceiling-rounded scaled
                    // widths of visible columns. It stops when the sum exceeds the viewport width
                    // or, when HasSheetView is true, when the column index is at or past
                    // currentColumnIndex.
                    for (; col >= frozenIndex; col--)
                    {
                        if (sheetView.GetColumnVisible(col))
                        {
                            if (!pinned || !ContainsPinnedIndex(col, viewportCols))
                            {
                                visibleCount = visibleCount + 1;
                                colWidth = colWidth + DoubleMath.CeilingRounded(
                                    sheetView.GetColumnWidth(col) * zoom * ScaleDimensionX);
                                if ((colWidth > viewportWidth) || ((visualStyle) && (col >= currentColumnIndex)))
                                {
                                    break;
                                }
                                else
                                {
                                    endCheck = false;
                                }
                            }
                        }
                    }
                    // After a column that fitted has been accepted, the index steps forward past
                    // the column that overflowed. For example, with a viewport of 250 and columns
                    // 9, 8 and 7 of width 100, the sums are 100, 200 and 300, which breaks at 7,
                    // so the result is 8. If the last column alone overflows, endCheck stays true
                    // and that column is kept.
                    if (!endCheck)
                    {
                        ++col;
                    }
                }
                else
                {
                    col = sheetView.ColumnCount - trailingCount - 1;
                }
            }
            else
            {
                // Without ShowMax, the last data column is used. Without child relations the
                // result is its last pixel.
                int lastRowIndex = sheetView.GetLastNonEmptyColumn(NonEmptyItemFlag.Data);
                col = Math.Max(Math.Min(sheetView.ColumnCount, 0), lastRowIndex);
                if (noTouch)
                {
                    return this.contentHorizonLayoutEngine.GetItemBounds(col).Right - 1;
                }
            }
            // With child relations the column index is returned. Otherwise the result is the Left
            // pixel of that column.
            if (!noTouch)
            {
                return col;
            }
            return this.contentHorizonLayoutEngine.GetItemBounds(col).Left;
        }

        private int GetRowScrollMaximum(int viewportIndex)
        {
            return this.GetRowScrollMaximumFor(viewportIndex, false);
        }

        /// <summary>
        /// Sums GetRowHeight for indices 0 up to the sheet's RowPaneCount - 1. It returns as soon
        /// as the sum exceeds maxHeight, including the row that crossed it, and otherwise returns
        /// the full sum.
        /// </summary>
        private int GetRowsHeightUpTo(SheetView sheetView, int maxHeight)
        {
            int viewHeight = 0;
            int viewRowCount = sheetView.ViewportInfo.RowPaneCount;
            for (int viewportIndex = 0; viewportIndex < viewRowCount; viewportIndex++)
            {
                viewHeight += sheetView.GetRowHeight(viewportIndex);
                if (viewHeight > maxHeight)
                {
                    return viewHeight;
                }
            }

            return viewHeight;
        }

        /// <summary>
        /// With ShowMax and child relations, returns the first row of the trailing block that fits
        /// the viewport, walking up from the last non-trailing row. For example, with a viewport of
        /// 60 and rows 9, 8, 7 and 6 each 20 high, the sums are 20, 40, 60 and 80, which breaks at
        /// 6, so the result is 7. If every row fits, the loop ends at -1 and 0 is returned.
        /// </summary>
        private int GetRowScrollPosition(int viewportIndex)
        {
            SheetView sv = GetSheetView();
            int indirectChildCount = sv.ChildRelationCount;
            if (ScrollBarShowMax && indirectChildCount > 0)
            {
                int i = 0;
                int h = 0;
                int viewportHeight = GetViewportHeight(viewportIndex);
                i = sv.RowCount - sv.FrozenTrailingRowCount - 1;
                for (; i >= 0; i--)
                {
                    h += DoubleMath.CeilingRounded(sv.GetRowHeightWithPreview(i) * ScaleDimensionX);
                    if (h > viewportHeight)
                    {
                        break;
                    }
                }
                ++i;
                return i;
            }
            else
            {
                // forceMax is the inverse of ScrollBarShowMax, so this call always takes the
                // ShowMax-or-forced branch of ComputeRowScrollMaximum.
                return GetRowScrollMaximumFor(viewportIndex, !ScrollBarShowMax);
            }
        }

        private int GetRowScrollMaximumFor(int viewportIndex, bool forceMax)
        {
            int c;
            return this.ComputeRowScrollMaximum(viewportIndex, forceMax, out c);
        }

        /// <summary>
        /// Row counterpart of the column computation. In Row or PixelAndRow mode without vertical
        /// child relations it returns a pixel value read from contentVerticalLayoutEngine.
        /// Otherwise it returns a row index with child relations, or that row's Top pixel without
        /// them. visibleCount is set only by the aligned backward walk.
        /// </summary>
        private int ComputeRowScrollMaximum(int viewportIndex, bool forceMax, out int visibleCount)
        {
            visibleCount = 0;

            SheetView sheetView = GetSheetView();
            int indirectChildCount = sheetView.ChildRelationCount;
            int trailingCount = sheetView.FrozenTrailingRowCount;
            bool isTouch = HasVerticalChildRelations();
            int rcount = 0;

            if(verticalScrollMode == VerticalScrollMode.Row || verticalScrollMode == VerticalScrollMode.PixelAndRow)
            {
                if (!isTouch)
                {
                    if (ScrollBarShowMax || forceMax)
                    {
                        if (ScrollBarMaxAlign)
                        {
                            // Aligned pixel maximum: the bottom of the last non-trailing row minus
                            // the viewport height, or 0 when everything fits. For example, a
                            // bottom of 5000 with a viewport of 400 gives 4600.
                            int viewportHeight = GetViewportHeight(viewportIndex);
                            rcount = sheetView.RowCount - trailingCount - 1;
                            int totalHeight = contentVerticalLayoutEngine.GetItemBounds(rcount).Bottom;
                            if (totalHeight > viewportHeight)
                            {
                                return (totalHeight - viewportHeight);
                            }
                            else
                            {
                                return 0;
                            }
                        }
                        else
                        {
                            rcount = sheetView.RowCount - trailingCount - 1;
                            rcount = Math.Max(rcount, 0);
                            return (contentVerticalLayoutEngine.GetItemBounds(rcount).Bottom - 1);
                        }
                    }
                    else
                    {
                        // Without ShowMax, the range ends at the last pixel of the last row
                        // holding data, or 0 when no row has data.
                        int lastRowIndex = sheetView.GetLastNonEmptyRow(NonEmptyItemFlag.Data);
                        if (lastRowIndex < 0)
                        {
                            return 0;
                        }

                        lastRowIndex = Math.Max(Math.Min(sheetView.RowCount, 0), lastRowIndex);
                        return contentVerticalLayoutEngine.GetItemBounds(lastRowIndex).Bottom - 1;
                    }
                }
            }

            if (ScrollBarShowMax || forceMax)
            {
                if (ScrollBarMaxAlign)
                {
                    // visualStyle comes from HasSheetView() and, when true, lets the walk stop at
                    // the lastRowIndex field. That field is distinct from the local of the same
                    // name used in other branches.
                    bool visualStyle = HasSheetView();
                    int maximum = 0;
                    int viewportHeight = GetViewportHeight(viewportIndex);
                    bool endCheck = true;
                    int frozenIndex = Math.Min(sheetView.FrozenRowCount, sheetView.RowCount);
                    frozenIndex = Math.Max(0, FindVisibleRow(frozenIndex, false));
                    bool pinned = IsPinnedColumnAvailable();

                    int[] viewportRows = pinned ? sheetView.GetPinnedIndexesAfterFrozen(true) : null;
                    rcount = sheetView.RowCount - trailingCount - 1;

                    // Walks up from the last non-trailing row, adding each visible, unpinned row's
                    // ceiling-rounded scaled height. For expanded rows it also adds
                    // GetChildViewWidth for each visible child view. It stops once the sum exceeds
                    // the viewport height.
                    for (; rcount >= frozenIndex; rcount--)
                    {
                        if (sheetView.GetRowVisible(rcount))
                        {
                            if (!pinned || !ContainsPinnedIndex(rcount, viewportRows))
                            {
                                visibleCount = visibleCount + 1;
                                maximum = maximum + DoubleMath.CeilingRounded(
                                    sheetView.GetRowHeightWithPreview(rcount) * ScaleDimensionX);
                                if (indirectChildCount > 0 && sheetView.IsRowExpanded(rcount))
                                {
                                    for (int i = 0; i < indirectChildCount; i++)
                                    {
                                        SheetView childView = sheetView.FindChildView(rcount, i);
                                        if (childView != null && sheetView.GetChildVisible(childView))
                                        {
                                            maximum = maximum + GetChildViewWidth(childView);
                                        }
                                    }
                                }
                                if ((maximum > viewportHeight) ||
                                    ((visualStyle) && (rcount >= this.lastRowIndex)))
                                {
                                    break;
                                }
                                else
                                {
                                    endCheck = false;
                                }
                            }
                        }
                    }
                    // Same step-forward rule as for columns. After at least one row has fitted,
                    // rcount moves past the row that overflowed. If the walk ran out, rcount ends
                    // at frozenIndex.
                    if (!endCheck)
                    {
                        ++rcount;
                    }
                }
                else
                {
                    rcount = sheetView.RowCount - trailingCount - 1;
                }
            }
            else
            {
                // Without ShowMax, the last data row is used. When GetLastNonEmptyRow gives -1 on
                // a sheet with rows, Math.Max(0, -1) turns it into 0.
                int lastRowIndex = sheetView.GetLastNonEmptyRow(NonEmptyItemFlag.Data);
                rcount = Math.Max(Math.Min(sheetView.RowCount, 0), lastRowIndex);
                if (!isTouch)
                {
                    return contentVerticalLayoutEngine.GetItemBounds(rcount).Bottom - 1;
                }
            }
            // Without child relations the Top pixel of rcount is returned. With them the row index
            // itself is returned.
            if (!isTouch)
            {
                return contentVerticalLayoutEngine.GetItemBounds(rcount).Top;
            }

            return rcount;
        }

        /// <summary>
        /// Full cache reset that also updates the editor bounds.
        /// </summary>
        internal void ResetLayout()
        {
            this.ResetLayoutCaches(false);
        }

        /// <summary>
        /// dragFillOrigin is cleared even when layout is suspended, because it is reset before the
        /// guard. When viewportLayout is null, only a repaint is requested and no other cache is
        /// touched.
        /// </summary>
        internal void ResetLayoutCaches(bool force, bool updateEditor = true)
        {
            dragFillOrigin = Point.Empty;
            if (LayoutSuspended || isDisposing)
            {
                return;
            }

            if (viewportLayout == null)
            {
                this.Invalidate();
                return;
            }
            // Every derived layout cache is nulled, including both content layout engines, so the
            // next query or paint rebuilds them. Both active scroll-bar indexes are reset to -1.
            activeColumn = -1;
            RenderCells = null;
            ColumnPrintInfos = null;
            RowPrintInfos = null;
            rowLayoutCache = null;
            columnLayoutCache = null;
            viewportLayout = null;
            rowPanes = null;
            diagonalRowLines = null;
            diagonalLines = null;
            rowResizePanes = null;
            rowBandLists = null;
            activeScrollBarIndex2 = -1;
            activeScrollBarIndex = -1;
            bands = null;
            columnBands = null;
            bandRanges = null;
            headerPanes = null;
            cellLayoutGrids = null;
            columnSpanCachesByRow = null;
            cachedSpanMap = null;
            pendingSelections = null;
            spanCacheGrid = null;
            activeWindowless = null;
            contentHorizonLayoutEngine = null;
            contentVerticalLayoutEngine = null;
            // Per-cell state and hover and active button bounds are discarded, and any cell edit
            // in progress is ended, because all of them refer to the old layout.
            publicStateByCellKey.Clear();
            ActiveButton = new BoundsInfo();
            HoverButton = new BoundsInfo();
            EndCellEdit();
            rangeInfoByTableRange.Clear();
            stateByCellKey.Clear();
            ClearAutoSortState();
            // Disposes the scroll bars of each view returned by GetParentViewAt for indices below
            // childViews.Count, skipping nulls.
            for (int i = 0; i < childViews.Count; i++)
            {
                var viewport = GetParentViewAt(i);
                if (viewport != null)
                {
                    viewport.DisposeScrollBars();
                }
            }

            // The active view recalculates its editor bounds unless the caller opts out.
            if (updateEditor)
            {
                activeSpreadView?.UpdateEditorBounds2(false, false);
            }

            InvalidateDragFillMenu();
            this.Invalidate();
            // The shared viewport info's border engines are dropped last, after the repaint
            // request.
            ClearViewportInfoCache();
        }

        /// <summary>
        /// Drops the BorderLayoutEngines held in the viewport info that sharedState stores for the
        /// current sheet view. It does nothing without a control, while layout is deferred, or when
        /// no entry exists.
        /// </summary>
        internal void ClearViewportInfoCache()
        {
            if (spreadControl == null || spreadControl.LayoutDeferred)
            {
                return;
            }

            SheetView sheetView = GetSheetView();
            if (sheetView != null)
            {
                SpreadViewportInfo viewportInfo = (SpreadViewportInfo)sharedState[sheetView];
                if (viewportInfo != null)
                {
                    viewportInfo.BorderLayoutEngines = null;
                }
            }
        }

        /// <summary>
        /// Asks the sheet's drawing container to refresh every shape, unless layout is suspended or
        /// the view is disposing.
        /// </summary>
        internal void RefreshDrawingContainer()
        {
            if (LayoutSuspended || isDisposing)
            {
                return;
            }

            var view = GetSheetView();
            if (view != null && view.DrawingContainer != null)
            {
                view.DrawingContainer.RefreshAllShapes();
            }
        }

        /// <summary>
        /// Partial reset of the row-pane, row-resize, cell-grid and per-row span caches, followed
        /// by a repaint.
        /// </summary>
        private void ClearCaches()
        {
            if (LayoutSuspended || isDisposing)
            {
                return;
            }
            rowPanes = null;
            rowResizePanes = null;
            cellLayoutGrids = null;
            columnSpanCachesByRow = null;
            this.Invalidate();
        }

        /// <summary>
        /// Resets the row layout and then refreshes the vertical bars and repaints.
        /// </summary>
        internal void InvalidateRowLayout()
        {
            if (LayoutSuspended || isDisposing)
            {
                return;
            }

            ResetRowLayout(true);
        }

        private void ResetRowLayout(bool invalidate)
        {
            ResetRowLayoutCore(invalidate, false);
        }

        /// <summary>
        /// Clears the row-side caches. When fromSupressFlagOff is true, RenderCells, RowPrintInfos
        /// and diagonalRowLines take their values from spanCacheGrid, rowBandLists and
        /// diagonalLines. That copy must happen before those source fields are nulled further down,
        /// or the restored values would be null.
        /// </summary>
        private void ResetRowLayoutCore(bool invalidate, bool fromSupressFlagOff)
        {
            if (LayoutSuspended || isDisposing)
            {
                return;
            }

            rowLayoutCache = null;
            columnLayoutCache = null;
            RenderCells = null;
            ColumnPrintInfos = null;
            RowPrintInfos = null;
            diagonalRowLines = null;

            if (fromSupressFlagOff)
            {
                RenderCells = spanCacheGrid;
                RowPrintInfos = rowBandLists;
                diagonalRowLines = diagonalLines;
            }

            publicStateByCellKey.Clear();
            ActiveButton = new BoundsInfo();
            HoverButton = new BoundsInfo();
            EndCellEdit();
            rangeInfoByTableRange.Clear();
            diagonalLines = null;
            // The row pane at index viewportLayout.RowCount is read while the band caches still
            // exist, and only when trailing rows do not stick to the edge.
            SheetView sheetView = GetSheetView();
            RowSegmentList presentedRows = null;
            if (viewportLayout != null && sheetView != null && !sheetView.IsTrailingRowStickToEdge())
            {
                presentedRows = GetRowPane(viewportLayout.RowCount, false);
            }

            rowBandLists = null;
            bands = null;
            spanCacheGrid = null;
            headerPanes = null;
            // Realigns the footer with the last presented row. For example, FooterY 400 and
            // FooterHeight 60 give footerEnd 460. With a last row ending at 450, FooterHeight
            // becomes 50 and FooterY becomes 410, so the footer still ends at 460, and the last
            // row pane is resized to reach 410, floored at 0.
            if (viewportLayout != null && presentedRows != null && presentedRows.Count > 0 && sheetView != null &&
                sheetView.FrozenTrailingRowCount > 0 && !sheetView.IsTrailingRowStickToEdge())
            {
                BandRange viewport = presentedRows[presentedRows.Count - 1];
                int footerEnd = viewportLayout.FooterY + viewportLayout.FooterHeight;
                if (viewport.StartPlusCount != footerEnd)
                {
                    viewportLayout.FooterHeight = viewport.StartPlusCount - viewportLayout.FooterY;
                    viewportLayout.FooterY = footerEnd - viewportLayout.FooterHeight;
                    viewportLayout.SetRowSize(viewportLayout.RowCount - 1, Math.Max(0, viewportLayout.FooterY - viewportLayout.GetRowStart(viewportLayout.RowCount - 1)));
                }
            }
            // Only an invalidating reset refreshes the vertical bars. ResetAllLayouts passes false
            // and repaints once itself.
            if (invalidate)
            {
                RefreshVerticalScrollBars();
                Invalidate();
            }
        }

        /// <summary>
        /// Drops the column bands and header panes and requests a repaint.
        /// </summary>
        private void ClearColumnCache()
        {
            if (LayoutSuspended || isDisposing)
            {
                return;
            }
            columnBands = null;
            headerPanes = null;
            this.Invalidate();
        }

        internal void InvalidateColumnLayout()
        {
            if (LayoutSuspended || isDisposing)
            {
                return;
            }
            ResetColumnLayout(true);
        }

        private void ResetColumnLayout(bool invalidate)
        {
            ResetColumnLayoutCore(invalidate, false);
        }

        /// <summary>
        /// Column counterpart of ResetRowLayoutCore. When fromSupressFlagOff is true, RenderCells
        /// and ColumnPrintInfos come from spanCacheGrid and bandRanges before those are nulled.
        /// Otherwise diagonalLines is cleared. Unlike the row version, it also clears
        /// stateByCellKey.
        /// </summary>
        private void ResetColumnLayoutCore(bool invalidate, bool fromSupressFlagOff)
        {
            if (LayoutSuspended || isDisposing)
            {
                return;
            }
            rowLayoutCache = null;
            columnLayoutCache = null;
            RenderCells = null;
            ColumnPrintInfos = null;
            RowPrintInfos = null;
            diagonalRowLines = null;
            if (fromSupressFlagOff)
            {
                RenderCells = spanCacheGrid;
                ColumnPrintInfos = bandRanges;
            }
            else
            {
                diagonalLines = null;
            }

            stateByCellKey.Clear();
            publicStateByCellKey.Clear();
            ActiveButton = new BoundsInfo();
            HoverButton = new BoundsInfo();
            EndCellEdit();
            rangeInfoByTableRange.Clear();
            SheetView sheetView = GetSheetView();
            ColumnSegmentList presentColumns = null;
            if (viewportLayout != null && sheetView != null && !sheetView.IsTrailingColumnStickToEdge())
            {
                // The last column pane is captured before bandRanges and the span caches are
                // cleared below.
                presentColumns = GetColumnPane(viewportLayout.ColumnCount, false);
            }
            bandRanges = null;
            columnSpanCachesByRow = null;
            bands = null;
            spanCacheGrid = null;
            cellLayoutGrids = null;
            // Realigns the footer with the last presented column. In left-to-right layout, dsWidth
            // is the footer's right edge minus the column's End. For example, FooterX 500,
            // FooterWidth 80 and End 570 give dsWidth 10, so FooterWidth becomes 70 and FooterX
            // becomes 510, keeping the right edge at 580, and the last pane grows by 10. In
            // right-to-left layout, the last pane's start is moved to the footer's new right edge.
            if (viewportLayout != null && presentColumns != null && presentColumns.Count > 0 && sheetView != null &&
                sheetView.FrozenTrailingColumnCount > 0 && !sheetView.IsTrailingColumnStickToEdge())
            {
                ColumnSegment viewport = presentColumns[presentColumns.Count - 1];
                bool invertedDirection = IsRightToLeftLayout();
                int dsWidth = invertedDirection
                    ? viewport.Start - viewportLayout.FooterX
                    : viewportLayout.FooterX + viewportLayout.FooterWidth - viewport.End;
                if (dsWidth != 0)
                {
                    viewportLayout.FooterWidth -= dsWidth;
                    if (invertedDirection)
                    {
                        viewportLayout.SetColumnStart(viewportLayout.ColumnCount - 1, viewportLayout.FooterX + viewportLayout.FooterWidth);
                    }
                    else
                    {
                        viewportLayout.FooterX += dsWidth;
                    }
                    viewportLayout.SetColumnSize(viewportLayout.ColumnCount - 1, Math.Max(0, viewportLayout.GetColumnSize(viewportLayout.ColumnCount - 1) + dsWidth));
                }
            }

            // Only an invalidating reset refreshes the horizontal bars and repaints.
            if (invalidate)
            {
                RefreshHorizontalScrollBars();
                Invalidate();
            }
        }

        /// <summary>
        /// Drops only the header panes and repaints.
        /// </summary>
        internal void ClearColumnBoundsCache()
        {
            if (LayoutSuspended || isDisposing)
            {
                return;
            }
            headerPanes = null;
            this.Invalidate();
        }

        /// <summary>
        /// Drops only the cell layout grids and repaints.
        /// </summary>
        internal void ClearRowBoundsCache()
        {
            if (LayoutSuspended || isDisposing)
            {
                return;
            }
            cellLayoutGrids = null;
            this.Invalidate();
        }

        /// <summary>
        /// Drops only the per-row column span caches and repaints.
        /// </summary>
        internal void ClearPaneBoundsCache()
        {
            if (LayoutSuspended || isDisposing)
            {
                return;
            }
            columnSpanCachesByRow = null;
            this.Invalidate();
        }

        /// <summary>
        /// Nulls each entry and then the array. It has no suspension guard, so it also runs while
        /// layout is suspended.
        /// </summary>
        internal void ClearDiagonalLines()
        {
            if (diagonalLines != null)
            {
                int num1 = diagonalLines.Length;
                for (int i = 0; i < num1; i++)
                {
                    diagonalLines[i] = null;
                }
            }
            diagonalLines = null;
        }

        /// <summary>
        /// Diagonal lines count only when they are enabled, the data model does not implement
        /// IGroupSupport, the axes are not being updated, and the array is non-empty.
        /// </summary>
        internal bool HasDiagonalLines()
        {
            var _sheetView = GetSheetView();
            if (_sheetView != null && _sheetView.EnableDiagonalLine && _sheetView.DataModel as Model.IGroupSupport == null &&
                !_sheetView.isUpdatingAxes && diagonalLines != null && diagonalLines.Length != 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Entry i is drawn against row pane i - 1 within the given clip rectangle. The loop stops
        /// if the array is cleared during drawing.
        /// </summary>
        internal void PaintDiagonalLines(int left, int top, int right, int bottom)
        {
            var _sheetView = GetSheetView();
            if (_sheetView != null && _sheetView.EnableDiagonalLine && _sheetView.DataModel as Model.IGroupSupport == null &&
                !_sheetView.isUpdatingAxes && diagonalLines != null)
            {
                int num1 = diagonalLines.Length;
                for (int i = 0; i < num1; i++)
                {
                    if (diagonalLines[i] != null)
                    {
                        CellRenderContext.DrawDiagonalLines(diagonalLines[i], _sheetView, GetRowPane(i - 1, true), left, top, right, bottom, ScaleDimensionX, GetSheetMetrics(), IsRightToLeftLayout());
                        if (diagonalLines == null)
                        {
                            break;
                        }
                    }
                }
            }
        }

        internal void ClearLayoutState()
        {
            if (LayoutSuspended || isDisposing)
            {
                return;
            }

            RenderCells = null;
            ColumnPrintInfos = null;
            RowPrintInfos = null;
            // Scans the span grid only until it finds a cell with a non-zero Count, clears the
            // viewport info cache once, and then drops the grid. The found flag ends the outer
            // loop as well as the inner one.
            if (spanCacheGrid != null)
            {
                int num1 = spanCacheGrid.GetLength(0);
                int num2 = spanCacheGrid.GetLength(1);
                bool found = false;
                for (int i = 0; i < num1 && !found; i++)
                {
                    for (int j = 0; j < num2; j++)
                    {
                        CellLayout cell = spanCacheGrid[i, j];
                        if (cell != null && cell.Count != 0)
                        {
                            ClearViewportInfoCache();
                            found = true;
                            break;
                        }
                    }
                }
                spanCacheGrid = null;
            }
            diagonalRowLines = null;
            diagonalLines = null;
            // The control rebuilds its sheet caches after the local span and diagonal state is
            // gone.
            if (spreadControl != null)
            {
                spreadControl.RebuildSheetCaches();
            }

            this.Invalidate();
        }

        /// <summary>
        /// Runs every clearing step in sequence. The row and column resets are called with false,
        /// so the bars are not refreshed there, and a single repaint follows. Pending notes are
        /// updated over the whole range (-1 arguments) once, and the flag is cleared afterwards.
        /// refreshChildView additionally calls BeginDragFill(false, true).
        /// </summary>
        internal void ResetAllLayouts(bool refreshChildView = false)
        {
            if (LayoutSuspended || isDisposing)
            {
                return;
            }

            DisposeScrollBars();
            ClearRowBoundsCache();
            ClearCaches();
            ClearColumnBoundsCache();
            ClearColumnCache();
            InvalidateLayout();
            ResetLayout();
            InvalidateAndEnsureTabVisible();
            ClearLayoutState();

            ResetColumnLayout(false);
            ResetRowLayout(false);
            if (pendingLayout)
            {
                UpdateNotesInRange(-1, -1, -1, -1);
                pendingLayout = false;
            }

            this.Invalidate();

            spreadControl.FindDrawingSurface()?.RefreshLayout(false);

            if (refreshChildView)
            {
                BeginDragFill(false, true);
            }
        }

        /// <summary>
        /// Returns the layout's ScrollX value. This group of getters reads a single field or pane
        /// measurement from GetViewportLayout(true), whatever the getter's name suggests.
        /// </summary>
        private int GetCornerWidth()
        {
            var _sheetLayout = GetViewportLayout(true);
            return _sheetLayout.ScrollX;
        }

        private int GetColumnHeaderAreaWidth()
        {
            var _sheetLayout = GetViewportLayout(true);
            return _sheetLayout.ScrollWidth;
        }

        /// <summary>
        /// Returns the layout's LeftEdge value.
        /// </summary>
        private int GetRowHeaderAreaHeight()
        {
            var _sheetLayout = GetViewportLayout(true);
            return _sheetLayout.LeftEdge;
        }

        private int GetRowPaneYOffset(int rowViewportIndex)
        {
            var _sheetLayout = GetViewportLayout(true);
            return _sheetLayout.GetRowStart(rowViewportIndex);
        }
        /// <summary>
        /// Hidden from designers and IntelliSense; returns the layout's ContentWidth.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public int GetRowHeaderWidth()
        {
            var _sheetLayout = GetViewportLayout(true);
            return _sheetLayout.ContentWidth;
        }

        private int GetRowPaneHeight(int rowViewportIndex)
        {
            var _sheetLayout = GetViewportLayout(true);
            return _sheetLayout.GetRowSize(rowViewportIndex);
        }

        private int GetColumnPaneXOffset(int columnViewportIndex)
        {
            var _sheetLayout = GetViewportLayout(true);
            return _sheetLayout.GetColumnStart(columnViewportIndex);
        }

        /// <summary>
        /// Returns the layout's TopEdge value.
        /// </summary>
        private int GetRowHeaderTotalWidth()
        {
            var _sheetLayout = GetViewportLayout(true);
            return _sheetLayout.TopEdge;
        }

        private int GetColumnPaneWidth(int columnViewportIndex)
        {
            var _sheetLayout = GetViewportLayout(true);
            return _sheetLayout.GetColumnSize(columnViewportIndex);
        }

        /// <summary>
        /// Hidden from designers and IntelliSense; returns the layout's ContentHeight.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public int GetColumnHeaderHeight()
        {
            var _sheetLayout = GetViewportLayout(true);
            return _sheetLayout.ContentHeight;
        }

        private int GetColumnPaneX(int columnViewportIndex)
        {
            var _sheetLayout = GetViewportLayout(true);
            return _sheetLayout.GetColumnStart(columnViewportIndex);
        }

        /// <summary>
        /// Returns the layout's ScrollY value.
        /// </summary>
        private int GetColumnHeaderBandWidth()
        {
            var _sheetLayout = GetViewportLayout(true);
            return _sheetLayout.ScrollY;
        }

        private int GetColumnPaneWidthAt(int columnViewportIndex)
        {
            var _sheetLayout = GetViewportLayout(true);
            return _sheetLayout.GetColumnSize(columnViewportIndex);
        }

        /// <summary>
        /// Returns the layout's ScrollHeight value.
        /// </summary>
        internal int GetColumnHeaderTotalHeight()
        {
            var _sheetLayout = GetViewportLayout(true);
            return _sheetLayout.ScrollHeight;
        }

        /// <summary>
        /// Public wrappers around the pane hit tests for a y or x coordinate.
        /// </summary>
        public int GetRowViewportIndexFromY(int y)
        {
            return FindRowViewportAt(y);
        }

        public int GetColumnViewportIndexFromX(int x)
        {
            return FindColumnViewportAt(x);
        }

        public int GetViewportX(int columnViewportIndex)
        {
            var _sheetLayout = GetViewportLayout(true);
            return _sheetLayout.GetColumnStart(columnViewportIndex);
        }

        public int GetViewportY(int rowViewportIndex)
        {
            var _sheetLayout = GetViewportLayout(true);
            return _sheetLayout.GetRowStart(rowViewportIndex);
        }

        /// <summary>
        /// With includeGrayArea true, on chart sheets, or for an index of -1 or one that is out of
        /// range, the full pane size is returned. Otherwise the width is trimmed to the presented
        /// columns. For example, a pane starting at 100 with size 500, whose last column starts at
        /// 450 with width 80, gives min(600, 530) - 100 = 430. A pane with no rightmost column
        /// returns 0.
        /// </summary>
        public int GetViewportWidth(int columnViewportIndex, bool includeGrayArea = true)
        {
            var sheetLayout = GetViewportLayout(true);
            var view = GetSheetView();
            bool sheetTable = view != null && view.Worksheet.Type == GrapeCity.Spreadsheet.WorksheetType.ChartSheet;

            if (!includeGrayArea && !sheetTable)
            {
                var viewportInfo = GetViewportInfo(view);
                if (columnViewportIndex < viewportInfo.ColumnPaneCount && columnViewportIndex != -1)
                {
                    var presentedColumns = GetColumnPane(columnViewportIndex, true);
                    ColumnSegment lastColumn = IsRightToLeftLayout() && presentedColumns.Count > 0
                        ? presentedColumns[0]
                        : presentedColumns.GetRightmost(true);

                    if (lastColumn == null)
                    {
                        return 0;
                    }

                    int viewportEnd = lastColumn.Start + lastColumn.Width;
                    int viewportStart;

                    // In right-to-left layout the end comes from the first presented column minus
                    // the viewport's left offset, and the start is the larger of the rightmost
                    // column's start and the pane start.
                    if (IsRightToLeftLayout())
                    {
                        viewportEnd -= GetViewportLeftOffset(columnViewportIndex);
                        viewportStart = GetViewportX(columnViewportIndex);

                        var firstColumn = presentedColumns.GetRightmost(true);
                        if (firstColumn != null)
                        {
                            return viewportEnd - Math.Max(firstColumn.Start, viewportStart);
                        }
                    }
                    else
                    {
                        viewportStart = GetViewportX(columnViewportIndex);
                        viewportEnd = Math.Min(viewportStart + sheetLayout.GetColumnSize(columnViewportIndex), viewportEnd);
                    }

                    return viewportEnd - viewportStart;
                }

            }

            return sheetLayout.GetColumnSize(columnViewportIndex);
        }

        /// <summary>
        /// A call with two int arguments binds here rather than to the (int, bool) overload. The
        /// sheet index is checked against Sheets.Count, and that sheet's layout is computed through
        /// CalculateLayout instead of the current view's layout.
        /// </summary>
        public int GetViewportWidth(int sheetIndex, int columnViewportIndex)
        {
            if (sheetIndex < 0 || sheetIndex >= Sheets.Count)
            {
                throw new System.ArgumentOutOfRangeException("sheetIndex", sheetIndex, SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidIndex8") + (Sheets.Count - 1).ToString());
            }

            SheetView s = sheetViews[sheetIndex];
            var _sheetLayout = CalculateLayout(s);
            return _sheetLayout.GetColumnSize(columnViewportIndex);
        }

        /// <summary>
        /// Pane width from a layout freshly calculated for the given sheet.
        /// </summary>
        private int GetSheetViewportWidth(SheetView s, int viewportIndex)
        {
            var _sheetLayout = CalculateLayout(s);
            return _sheetLayout.GetColumnSize(viewportIndex);
        }

        /// <summary>
        /// Height counterpart of GetViewportWidth. When trimmed, the result ends at the bottom of
        /// the last presented row, capped at the pane's end. For example, a pane at 50 with size
        /// 400 and rows ending at 300 gives 250. A pane with no bottom row returns 0.
        /// </summary>
        public int GetViewportHeight(int rowViewportIndex, bool includeGrayArea = true)
        {
            var _sheetLayout = GetViewportLayout(true);
            SheetView sheetView = GetSheetView();
            bool isTableSheet = sheetView != null && sheetView.Worksheet.Type == GrapeCity.Spreadsheet.WorksheetType.ChartSheet;
            if (!includeGrayArea && !isTableSheet)
            {
                SpreadViewportInfo viewportInfo = GetViewportInfo(sheetView);
                if (rowViewportIndex < viewportInfo.RowPaneCount && rowViewportIndex != -1)
                {
                    var presented = GetRowPane(rowViewportIndex, true);
                    BandRange viewport = presented.GetBottommost(true);
                    if (viewport == null)
                    {
                        return 0;
                    }
                    int viewportStart = this.GetViewportY(rowViewportIndex);
                    int viewportEnd = Math.Min(viewportStart + _sheetLayout.GetRowSize(rowViewportIndex), viewport.Start + viewport.Count);
                    return viewportEnd - viewportStart;
                }

            }

            return _sheetLayout.GetRowSize(rowViewportIndex);
        }

        /// <summary>
        /// Checks the sheet index the same way as the width overload and reads the row pane size
        /// from that sheet's calculated layout.
        /// </summary>
        public int GetViewportHeight(int sheetIndex, int rowViewportIndex)
        {
            if (sheetIndex < 0 || sheetIndex >= Sheets.Count)
            {
                throw new System.ArgumentOutOfRangeException("sheetIndex", sheetIndex, SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidIndex8") + (Sheets.Count - 1).ToString());
            }

            SheetView s = sheetViews[sheetIndex];
            var k = CalculateLayout(s);
            return k.GetRowSize(rowViewportIndex);
        }

        private int GetSheetViewportHeight(SheetView s, int viewportIndex)
        {
            var k = CalculateLayout(s);
            return k.GetRowSize(viewportIndex);
        }

        /// <summary>
        /// Viewport info for the sheet view currently shown.
        /// </summary>
        private SpreadViewportInfo GetCurrentViewportInfo()
        {
            return GetViewportInfo(GetSheetView());
        }
        #endregion
    }
}
