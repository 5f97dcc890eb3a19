/*
 * Builds and positions one vertical scroll bar per row pane, computes the scroll extents for rows
 * and columns, clears cached layout state when rows, columns, spans or the whole layout change,
 * and reports viewport geometry. UpdateScrollBars2 first recreates the bars from the settings of
 * an existing bar, then sets each bar's range from CalculateVerticalScrollRow or from chart sizes.
 * The row and column extent calculators return pixel offsets from the content layout engines in
 * the plain scroll modes, and item indexes when the sheet has child relations along that axis.
 * Most cache-clearing methods do nothing while LayoutSuspended or invalidationDeferred is set, and
 * they end with Invalidate. The viewport getters read the pane returned by GetRowHeaderPane(true),
 * and GetViewportInfo creates per-sheet SpreadViewportInfo objects on first use and stores them in
 * ExtraProperties.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Runtime.Serialization;
using System.Text;
using System.Windows.Forms;
using System.Collections.Concurrent;
using FarPoint.PluginCalendar.WinForms;
using VisualStyle = FarPoint.Win.VisualStyles;
using VisualStyles = FarPoint.Win.VisualStyles;
using GrapeCity.Spreadsheet;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread
{
    public partial class SpreadView : ISerializable, IDisposable, IFormulaContext
    {
        /// <summary>
        /// Recreates the vertical scroll bars when their count no longer matches the row panes, or
        /// when the style changed. Each new bar copies the type, buttons, renderer and handlers of
        /// the current VerticalScrollBar, or of the parent view's bar when there is none. When
        /// llbounds is true it then sets each bar's range, value and bounds, and it always applies
        /// the visual style at the end. The style step is skipped only when a chart branch returns
        /// early.
        /// </summary>
        internal void UpdateScrollBars2(bool scrollBarStyleChanged, bool isDataModelChanged, bool llbounds = true)
        {
            // Nothing is done without a host control, or when HasSheetView() reports true.
            if (spreadControl == null || HasSheetView())
                return;

            // When true, the scroll values are computed inline below in the same units
            // CalculateVerticalScrollRow returns in that mode, which are row indexes. Otherwise
            // LayoutVerticalScrollBar does the work.
            var isContentInHeight = HasVerticalChildRelations();
            if (scrollBarStyleChanged)
            {
                // A style change discards the vertical content layout engine, so that it is not
                // reused with the old style.
                contentVerticalLayoutEngine = null;
            }
            // These locals capture the current bar's settings as a template before the bars are
            // detached, so that the new bars can be built with the same configuration.
            Type vsbType = null;
            FpScrollBarButtonCollection arrowButtons = null;
            IScrollBarRenderer vScrollRenderer = null;
            FpScrollBarButtonClickEventHandler buttonClick = null;
            ScrollEventHandler scroll = null;
            EventHandler valueChanged = null;
            if (VerticalScrollBar != null)
            {
                vsbType = VerticalScrollBar.GetType();
                arrowButtons = (FpScrollBarButtonCollection)VerticalScrollBar.Buttons.Clone();
                // For the exact SpreadVScrollBar type the default renderer is copied, while a
                // subclass keeps its own Renderer. The renderer is cloned so that the template
                // does not share the instance with the old bar.
                var renderer = vsbType == typeof(SpreadVScrollBar) ? VerticalScrollBar.GetDefaultRenderer() : VerticalScrollBar.Renderer;
                vScrollRenderer = renderer != null ? renderer.Clone() as IScrollBarRenderer : null;
                buttonClick = VerticalScrollBar.GetButtonClickHandler();
                scroll = VerticalScrollBar.GetScrollHandler();
                valueChanged = VerticalScrollBar.GetValueChangedHandler();
            }

            var activeSheetView = GetSheetView();
            var viewportInfo = GetViewportInfo(activeSheetView);

            // The bars are detached when there is no active sheet, when the number of bars differs
            // from RowPaneCount, or when the style changed. The rebuild below runs only when the
            // array is null.
            if ((VerticalScrollBars != null && (activeSheetView == null || VerticalScrollBars.Length != viewportInfo.RowPaneCount))
                || scrollBarStyleChanged)
            {
                DetachVerticalScrollBars();
            }

            if (VerticalScrollBars == null)
            {
                // One bar is created per row pane. For example, a sheet split into two row panes
                // gets two bars.
                VerticalScrollBars = new SpreadVScrollBar[viewportInfo.RowPaneCount];

                for (var i = 0; i < VerticalScrollBars.Length; i++)
                {
                    // A null vsbType means that no VerticalScrollBar existed. In that case a plain
                    // SpreadVScrollBar is created, and it copies its setup from the parent view's
                    // bar when there is one.
                    if (vsbType == null)
                    {
                        VerticalScrollBars[i] = new SpreadVScrollBar();
                        if (Parent != null && Parent != null && Parent.VerticalScrollBar != null)
                        {
                            VerticalScrollBars[i].Buttons = (FpScrollBarButtonCollection)Parent.VerticalScrollBar.Buttons.Clone();
                            VerticalScrollBars[i].Renderer = Parent.VerticalScrollBar.Renderer != null ? Parent.VerticalScrollBar.Renderer.Clone() as IScrollBarRenderer : null;
                            if (activeSheetView != null)
                            {
                                // The sheet also takes on the visual style of the parent view's
                                // bar.
                                activeSheetView.VisualStyles = Parent.VerticalScrollBar.VisualStyles;
                            }

                            if (Parent.VerticalScrollBar.GetButtonClickHandler() != null)
                            {
                                VerticalScrollBars[i].AddButtonClickHandler(Parent.VerticalScrollBar.GetButtonClickHandler());
                            }

                            var scrollHandler = Parent.VerticalScrollBar.GetScrollHandler();
                            if (scrollHandler != null)
                            {
                                // Delegate equality compares both the target and the method.
                                // Removing the parent's own HandleScrollBarScroll2 from the copied
                                // multicast delegate means that the parent does not receive scroll
                                // events from this view's bars. This view's handler is attached
                                // separately below.
                                var invocationList = scrollHandler.GetInvocationList();
                                ScrollEventHandler scrollHandlerHook = new ScrollEventHandler(Parent.HandleScrollBarScroll2);
                                if (invocationList != null)
                                {
                                    for (int index = 0; index < invocationList.Length; index++)
                                    {
                                        if (invocationList[index].Equals(scrollHandlerHook))
                                        {
                                            // Each removal takes one matching entry out of the
                                            // delegate, so duplicates are removed once per
                                            // occurrence found in the list.
                                            scrollHandler -= scrollHandlerHook;
                                        }
                                    }
                                }

                                VerticalScrollBars[i].Scroll += scrollHandler;
                            }

                            if (Parent.VerticalScrollBar.GetValueChangedHandler() != null)
                            {
                                VerticalScrollBars[i].ValueChanged += Parent.VerticalScrollBar.GetValueChangedHandler();
                            }
                        }
                    }
                    else
                    {
                        // The new bar is created with the same runtime type as the old bar.
                        // Because of this, subclass behaviour survives the rebuild.
                        VerticalScrollBars[i] = Activator.CreateInstance(vsbType) as SpreadVScrollBar;
                        // The template collection is cloned again for each bar, so that no two
                        // bars share one button collection.
                        VerticalScrollBars[i].Buttons = (FpScrollBarButtonCollection)arrowButtons.Clone();
                        VerticalScrollBars[i].Renderer = vScrollRenderer != null ? vScrollRenderer.Clone() as IScrollBarRenderer : null;
                        if (buttonClick != null)
                        {
                            VerticalScrollBars[i].AddButtonClickHandler(buttonClick);
                        }

                        if (scroll != null)
                        {
                            // This view's own HandleScrollBarScroll2 is stripped from the copied
                            // handlers because it is added once below. Without this step it would
                            // run twice per scroll.
                            var invocationList = scroll.GetInvocationList();
                            ScrollEventHandler scrollHandlerHook = new ScrollEventHandler(HandleScrollBarScroll2);
                            if (invocationList != null)
                            {
                                for (int index = 0; index < invocationList.Length; index++)
                                {
                                    if (invocationList[index].Equals(scrollHandlerHook))
                                    {
                                        scroll -= scrollHandlerHook;
                                    }
                                }
                            }

                            VerticalScrollBars[i].Scroll += scroll;
                        }

                        if (valueChanged != null)
                        {
                            VerticalScrollBars[i].ValueChanged += valueChanged;
                        }
                    }
                    // Every bar gets this view's scroll handler exactly once, whichever branch
                    // created it.
                    VerticalScrollBars[i].Scroll += new ScrollEventHandler(HandleScrollBarScroll2);
                    // New bars start with zero bounds and are not visible until the positioning
                    // step gives them a size.
                    VerticalScrollBars[i].SetBounds(0, 0, 0, 0);
                    VerticalScrollBars[i].TabStop = false;
                    if (activeSheetView != null)
                    {
                        // Control.Invoke runs the Add on the UI thread and waits for it to finish.
                        // The loop index is therefore still the intended one when the delegate
                        // reads it.
                        if (spreadControl.InvokeRequired)
                        {
                            spreadControl.Invoke((System.Action)delegate ()
                            {
                                spreadControl.Controls.Add(VerticalScrollBars[i]);
                            });
                        }
                        else
                        {
                            spreadControl.Controls.Add(VerticalScrollBars[i]);
                        }
                    }
                }
            }

            if (llbounds && VerticalScrollBars != null && activeSheetView != null)
            {
                // width is the bar thickness, and xOffset centres the bar inside the frame. For
                // example, a FrameY of 20 and a ScrollFrameY of 16 give an offset of 2.
                var loc = GetRowHeaderPane(false);

                var width = loc.ScrollFrameY;
                var xOffset = (loc.FrameY - width) / 2;

                // Chart sheets are scrolled in pixels over a padded shape size, instead of over
                // rows.
                if (((ISheet)activeSheetView.Worksheet).Type == WorksheetType.Chart)
                {
                    if (VerticalScrollBars == null) return;

                    int cellHeightAll = loc.RowCount;
                    for (int i = 0; i < VerticalScrollBars.Length; i++)
                    {
                        int viewportHeight = loc.GetColumnSize(i);
                        // A zero-height pane returns from the whole method. The later bars, the
                        // focusedElement update and the visual-style pass are then not reached.
                        if (viewportHeight == 0) return;

                        int totalHeight = 0;
                        // The content height is the largest single row size, not the sum of the
                        // rows. For example, rows of 30, 50 and 40 give 50.
                        for (int rowIndex = 0; rowIndex < cellHeightAll; rowIndex++)
                        {
                            totalHeight = Math.Max(totalHeight, loc.GetRowSize(rowIndex));
                        }
                        if (totalHeight == 0) return;

                        // The scroll maximum is the padded content height that ShapePrinter
                        // produces for this viewport.
                        var paddedSize = ShapePrinter.GetPaddedSize(activeSheetView.Worksheet, totalHeight, viewportHeight);
                        var effectiveTotal = (int)paddedSize.Height;
                        // A stored top offset beyond the content is reset to
                        // spreadControl.ScaledTop before it is used as the value.
                        if (viewportInfo.TopOffset[i] > effectiveTotal)
                            viewportInfo.TopOffset[i] = spreadControl.ScaledTop;
                        VerticalScrollBars[i].Minimum = 0;
                        VerticalScrollBars[i].Maximum = effectiveTotal;
                        VerticalScrollBars[i].LargeChange = viewportHeight;
                        if (((GrapeCity.Spreadsheet.Worksheet)activeSheetView.Worksheet).View.ZoomToFit)
                        {
                            var enableScrollSlide = effectiveTotal < viewportHeight;
                            // With ZoomToFit, one small step is a sixth of the overflow. For
                            // example, content of 1000 in a viewport of 400 gives 100. When the
                            // content is shorter than the viewport, the step is 0.
                            VerticalScrollBars[i].SmallChange = enableScrollSlide ? 0 : (effectiveTotal - viewportHeight) / 6;
                        }

                        // The value is capped at the padded total. For example, a stored offset of
                        // 1200 against a total of 1000 gives 1000.
                        VerticalScrollBars[i].Value = Math.Min(effectiveTotal, viewportInfo.TopOffset[i]);

                        VerticalScrollBars[i].SetBounds(loc.RowAreaHeight + xOffset, loc.GetColumnAltStart(i), width, loc.GetColumnAltSize(i));
                        // A bar that has been removed from the host's controls is added back. This
                        // uses the same UI-thread marshalling as above.
                        if (!spreadControl.Controls.Contains(VerticalScrollBars[i]))
                        {
                            if (spreadControl.InvokeRequired)
                            {
                                spreadControl.Invoke((System.Action)delegate ()
                                {
                                    spreadControl.Controls.Add(VerticalScrollBars[i]);
                                });
                            }
                            else
                            {
                                spreadControl.Controls.Add(VerticalScrollBars[i]);
                            }
                        }
                    }
                }
                else
                {
                    //deal with freeze scroll bar

                    int vfr = activeSheetView.FrozenRowCount;
                    for (int i = 0; i < VerticalScrollBars.Length; i++)
                    {
                        // The frozen position is found from the first visible row at or after the
                        // frozen row count, with the count clamped to RowCount. It is floored at
                        // 0, and it serves as the bar's minimum.
                        var frozedRowTotalHeight = Math.Max(0, FindVisibleRowForward(Math.Min(vfr, activeSheetView.RowCount), true));

                        int minHeight, totalHeight;
                        // minHeight receives the number of rows that CalculateVerticalScrollRow
                        // counted for the last page. It is 0 when that method did not walk the
                        // rows.
                        totalHeight = CalculateVerticalScrollRow(i, false, out minHeight);
                        if (isContentInHeight)
                        {
                            // The maximum is never allowed below the frozen position, so Minimum
                            // cannot exceed the total.
                            if (frozedRowTotalHeight > totalHeight)
                            {
                                totalHeight = frozedRowTotalHeight;
                            }

                            var viewportTopLoc = GetViewportTopRow(i);
                            // the max row may be out of range
                            if (viewportTopLoc > activeSheetView.RowCount)
                            {
                                viewportTopLoc = activeSheetView.RowCount;
                            }
                            VerticalScrollBars[i].Minimum = frozedRowTotalHeight;

                            if (ScrollBarShowMax)
                            {
                                // The maximum is extended by one page less one, so that Maximum -
                                // LargeChange + 1 lands on totalHeight when LargeChange equals
                                // minHeight. For example, a total of 90 and 10 rows per page give
                                // 99.
                                VerticalScrollBars[i].Maximum = Math.Max(frozedRowTotalHeight, minHeight == 0 ? totalHeight : totalHeight + minHeight - 1);
                            }
                            else
                            {
                                VerticalScrollBars[i].Maximum = totalHeight;
                            }

                            VerticalScrollBars[i].SmallChange = ViewportWidth;

                            if (ScrollBarShowMax)
                            {
                                if (ScrollBarMaxAlign)
                                {
                                    VerticalScrollBars[i].LargeChange = minHeight;
                                }
                                else
                                {
                                    // This gives LargeChange as Maximum - totalHeight + 1. That is
                                    // minHeight when minHeight is non-zero and the frozen floor
                                    // did not raise Maximum. Otherwise it is 1.
                                    VerticalScrollBars[i].LargeChange = VerticalScrollBars[i].Maximum - totalHeight + 1;
                                }
                            }
                            else
                            {
                                VerticalScrollBars[i].LargeChange = CountRowsAbove(i, totalHeight);
                            }
                            // The top row is read before Value is set, and the correction further
                            // below uses this earlier reading.
                            int topMax = GetViewportTopRow(i);
                            int topValue = topMax;

                            // The value is clamped into the range from the frozen position to
                            // totalHeight. For example, a frozen position of 2, a top row of 120
                            // and a total of 90 give 90.
                            VerticalScrollBars[i].Value = Math.Max(frozedRowTotalHeight, Math.Min(viewportTopLoc, totalHeight));

                            // A child view with no rows keeps its bar at zero size. Otherwise the
                            // bar is shown only where its column overlaps the viewport.
                            if (parentView == null || activeSheetView.RowCount > 0)
                            {
                                if (loc.IntersectsViewport(new System.Drawing.Rectangle(loc.RowAreaHeight, loc.GetColumnAltStart(i), loc.FrameY, loc.GetColumnAltSize(i))))
                                {
                                    VerticalScrollBars[i].SetBounds(loc.RowAreaHeight + xOffset, loc.GetColumnAltStart(i), width, loc.GetColumnAltSize(i));
                                }
                                else
                                {
                                    VerticalScrollBars[i].SetBounds(0, 0, 0, 0);
                                }
                            }
                            else
                            {
                                VerticalScrollBars[i].SetBounds(0, 0, 0, 0);
                            }

                            // The top row is pulled back to the last valid position only when
                            // scrolled past it, ShowMax is on, the sheet was already the focused
                            // element and no edit is being kept. focusedElement is assigned only
                            // after positioning, so on the first pass after the sheet changes this
                            // step is skipped.
                            if (topValue > totalHeight && viewportInfo.TopRow[i] > totalHeight && ScrollBarShowMax && focusedElement == activeSheetView && !keepEditingOnCancel)
                                SetViewportTopRow(i, totalHeight, isDataModelChanged);

                            // For a child view whose frame has zero size, the bar and the top row
                            // are pinned to the frozen position.
                            if (Parent != null && loc.FrameY == 0)
                            {
                                if (VerticalScrollBars[i].Minimum <= frozedRowTotalHeight && frozedRowTotalHeight <= VerticalScrollBars[i].Maximum)
                                {
                                    VerticalScrollBars[i].Value = frozedRowTotalHeight;
                                }
                                // The top row is left alone only in touch mode with the root's
                                // forceOverflowClip set, and when it is already at the frozen
                                // position.
                                if (!IsTouchStatus || !GetRootWorkbook().forceOverflowClip || GetViewportTopRow(i) != frozedRowTotalHeight)
                                {
                                    SetViewportTopRow(i, frozedRowTotalHeight, isDataModelChanged);
                                }
                            }

                        }
                        else
                        {
                            LayoutVerticalScrollBar(VerticalScrollBars[i], frozedRowTotalHeight, totalHeight, activeSheetView, i, isDataModelChanged, loc);
                        }

                        // The array is checked again after the layout calls, and the loop stops if
                        // it has become null.
                        if (VerticalScrollBars == null)
                            break;
                        if (!spreadControl.Controls.Contains(VerticalScrollBars[i]))
                        {
                            if (spreadControl.InvokeRequired)
                            {
                                spreadControl.Invoke((System.Action)delegate ()
                                {
                                    spreadControl.Controls.Add(VerticalScrollBars[i]);
                                });
                            }
                            else
                            {
                                spreadControl.Controls.Add(VerticalScrollBars[i]);
                            }
                        }
                    }
                }
                // Remembers which sheet the bars were last positioned for. The check for past-end
                // scrolling above depends on this.
                focusedElement = activeSheetView;
            }
            if (VerticalScrollBars != null)
            {
                for (int i = 0; i < VerticalScrollBars.Length; i++)
                {
                    if (VerticalScrollBars[i] != null)
                    {
                        if (activeSheetView != null)
                        {
                            // A sheet set to Auto hands its bars the control's default visual
                            // styles instead of its own value.
                            if (activeSheetView.VisualStyles == VisualStyle.Auto)
                            {
                                VerticalScrollBars[i].VisualStyles = defaultVisualStyles;
                            }
                            else
                            {
                                VerticalScrollBars[i].VisualStyles = activeSheetView.VisualStyles;
                            }
                        }
                        else
                        {
                            VerticalScrollBars[i].VisualStyles = defaultVisualStyles;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the column scroll extent with forceMax off, so ScrollBarShowMax alone decides
        /// which extent is used.
        /// </summary>
        private int GetHorizontalScrollStartColumn(int viewportIndex)
        {
            return GetHorizontalScrollColumn(viewportIndex, false);
        }

        private int GetHorizontalScrollColumn(int viewportIndex, bool forceMax)
        {
            int temp;
            return CalculateHorizontalScrollColumn(viewportIndex, forceMax, out temp);
        }

        /// <summary>
        /// In Clear and Item modes without horizontal child relations, the result is a pixel
        /// coordinate from contentHorizonLayoutEngine. With child relations it is a column index.
        /// In the other modes the result is also a pixel position. minWidth counts the visible,
        /// non-pinned columns walked in the max-align loop, including the one that overflowed.
        /// </summary>
        private int CalculateHorizontalScrollColumn(int viewportIndex, bool forceMax, out int minWidth)
        {
            minWidth = 0;
            var activeSheetView = GetSheetView();
            int fc = activeSheetView.FrozenTrailingColumnCount;
            bool showAll = HasHorizontalChildRelations();
            int maxColumn = 0;
            if (!showAll)
            {
                if (horizontalScrollMode == HorizontalScrollMode.Clear || horizontalScrollMode == HorizontalScrollMode.Item)
                {
                    int viewportWidth = GetViewportWidth(viewportIndex, true);
                    if (ScrollBarShowMax || forceMax)
                    {
                        // With a split, the result is the right edge of the last scrollable column
                        // minus the viewport width, floored at 0. For example, an edge of 2000 and
                        // a width of 500 give 1500.
                        if (IsHorizontalSplit)
                        {
                            maxColumn = (activeSheetView).ColumnCount - fc - 1;
                            int iX0 = contentHorizonLayoutEngine.GetItemBounds(maxColumn).Right;
                            return Math.Max(0, iX0 - viewportWidth);
                        }
                        else
                        {
                            maxColumn = (activeSheetView).ColumnCount - fc - 1;
                            maxColumn = Math.Max(0, maxColumn);
                            // Without a split, the result is the last pixel of the last scrollable
                            // column, and that column index is floored at 0.
                            return contentHorizonLayoutEngine.GetItemBounds(maxColumn).Right - 1;
                        }
                    }
                    else
                    {
                        // When ShowMax is off, the extent ends at the last column holding data.
                        // With no data the extent is 0.
                        var lastNonEmptyColumn = activeSheetView.GetLastNonEmptyColumn(NonEmptyItemFlag.Data);
                        if (lastNonEmptyColumn < 0)
                        {
                            return 0;
                        }
                        lastNonEmptyColumn = Math.Max(Math.Min(activeSheetView.ColumnCount, 0), lastNonEmptyColumn);
                        return contentHorizonLayoutEngine.GetItemBounds(lastNonEmptyColumn).Right;
                    }
                }
            }
            if (ScrollBarShowMax || forceMax)
            {
                if (ScrollBarMaxAlign)
                {
                    bool hasSheetView = HasSheetView();
                    // Columns count double width while formulas are displayed, matching their
                    // wider rendering.
                    int formulaFactor = ((GrapeCity.Spreadsheet.Worksheet)activeSheetView.Worksheet).View.DisplayFormulas ? 2 : 1;
                    int viewportWidth = GetViewportWidth(viewportIndex, true);
                    int totalWidth = 0;//total width
                    bool hasAvailableRow = true;
                    // The backward walk stops at the first unfrozen visible column, so frozen
                    // columns never count toward the last page.
                    int firstUnFreezeColumn = Math.Min(activeSheetView.FrozenColumnCount, activeSheetView.ColumnCount);
                    firstUnFreezeColumn = Math.Max(0, GetVisibleColumnIndex(firstUnFreezeColumn, false, false));
                    bool hasPinnedColumn = IsPinnedColumnAvailable();
                    int[] pinnedColumns = hasPinnedColumn ? activeSheetView.GetPinnedAxisIndexes(false) : null;
                    maxColumn = activeSheetView.ColumnCount - fc - 1;
                    // The walk goes back from the last column before the trailing frozen ones,
                    // adding each visible, unpinned column's scaled width. It stops once the total
                    // exceeds the viewport, or, with a sheet view, at AnchorColumn2 or beyond. For
                    // example, with widths of 100 and a viewport of 250, columns 9 and 8 fit and
                    // column 7 breaks the walk.
                    for (; maxColumn >= firstUnFreezeColumn; maxColumn--)
                    {
                        if (activeSheetView.GetColumnVisible(maxColumn))
                        {
                            if (hasPinnedColumn && IsIndexPinned(maxColumn, pinnedColumns))
                            {
                                continue;
                            }

                            minWidth += 1;
                            totalWidth += DoubleMath.CeilToInt(activeSheetView.GetColumnWidth(maxColumn) * formulaFactor * ScaleDimensionX);

                            if (totalWidth > viewportWidth || hasSheetView && maxColumn >= AnchorColumn2)
                                break;

                            hasAvailableRow = false;
                        }
                    }
                    // If at least one column fitted, the index steps forward past the column that
                    // broke the walk. In the example above this gives column 8, the first column
                    // of the last full page. If the first column walked already overflows, it is
                    // kept as it is.
                    if (!hasAvailableRow)
                        maxColumn++;
                }
                else
                {
                    maxColumn = (activeSheetView).ColumnCount - fc - 1;
                }
            }
            else
            {
                var lastNonEmptyColumn = activeSheetView.GetLastNonEmptyColumn(NonEmptyItemFlag.Data);
                // Math.Min(ColumnCount, 0) is 0 for any non-negative count, so a missing data
                // column (-1) becomes column 0.
                maxColumn = Math.Max(Math.Min(activeSheetView.ColumnCount, 0), lastNonEmptyColumn);
                if (!showAll)
                {
                    return contentHorizonLayoutEngine.GetItemBounds(maxColumn).Right - 1;
                }
            }
            if (!showAll)
            {
                // Outside the child-relation mode the index is turned into that column's left
                // pixel edge.
                return contentHorizonLayoutEngine.GetItemBounds(maxColumn).Left;
            }
            else
            {
                return maxColumn;
            }
        }

        private int GetVerticalScrollStartRow(int viewportIndex)
        {
            return GetVerticalScrollRow(viewportIndex, false);
        }

        /// <summary>
        /// Adds the heights of rows 0, 1, and so on, for as many rows as the sheet has row panes.
        /// It returns as soon as the sum exceeds limit, so the result can overshoot. For example,
        /// heights of 20 each with a limit of 30 return 40.
        /// </summary>
        private int MeasureRowsHeightUntil(SheetView sheetView, int limit)
        {
            int height = 0;
            for (int i = 0; i < sheetView.ViewportInfo.RowPaneCount; i++)
            {
                height += sheetView.GetRowHeight(i);

                if (height > limit)
                {
                    return height;
                }
            }
            return height;
        }

        /// <summary>
        /// With ShowMax on and child relations present, this finds the first row of the last page
        /// by walking back from the last non-trailing-frozen row until the scaled heights exceed
        /// the viewport, then stepping forward one row. For example, rows of 100 in a viewport of
        /// 250 break at the third row from the end, so the second from the end is returned. In all
        /// other cases it uses GetVerticalScrollRow, with forceMax set when ShowMax is off.
        /// </summary>
        private int CalculateVisibleRowStart(int viewportIndex)
        {
            var activeSheetView = GetSheetView();
            int childCount = activeSheetView.ChildRelationCount;

            if (ScrollBarShowMax && childCount > 0)
            {
                var total = 0;
                var viewportHeight = GetViewportHeight(viewportIndex, true);

                int row = activeSheetView.RowCount - activeSheetView.FrozenTrailingRowCount - 1;
                for (; row >= 0; row--)
                {
                    total += DoubleMath.CeilToInt(activeSheetView.GetRowHeightWithPreview(row) * ScaleDimensionX);
                    if (total > viewportHeight)
                    {
                        break;
                    }
                }

                // If the heights never exceed the viewport, the loop ends at -1 and this gives row
                // 0.
                row++;

                return row;
            }

            return GetVerticalScrollRow(viewportIndex, !ScrollBarShowMax);
        }

        private int GetVerticalScrollRow(int viewportIndex, bool forceMax)
        {
            int temp;
            return CalculateVerticalScrollRow(viewportIndex, forceMax, out temp);
        }

        /// <summary>
        /// This is the row counterpart of CalculateHorizontalScrollColumn. Without vertical child
        /// relations, in ClearRow and Item modes, it returns pixel positions from
        /// contentVerticalLayoutEngine. With child relations it returns a row index, which
        /// UpdateScrollBars2 uses directly as scroll values. availableRowCount counts the rows
        /// walked in the max-align loop, including the row that overflowed.
        /// </summary>
        private int CalculateVerticalScrollRow(int viewportIndex, bool forceMax, out int availableRowCount)
        {
            availableRowCount = 0;
            var activeSheetView = GetSheetView();
            int childCount = activeSheetView.ChildRelationCount;//children
            int fth = activeSheetView.FrozenTrailingRowCount;//bottom freezed rows count
            var isRowContentInHeight = HasVerticalChildRelations();
            int maxRow = 0;
            if (!isRowContentInHeight && (verticalScrollMode == VerticalScrollMode.ClearRow || verticalScrollMode == VerticalScrollMode.Item))
            {
                if (ScrollBarShowMax || forceMax)
                {
                    if (ScrollBarMaxAlign)
                    {
                        // The result is the bottom of the last scrollable row minus the viewport
                        // height, or 0 when everything fits. For example, a bottom of 3000 in a
                        // viewport of 800 gives 2200.
                        var currentViewportHeight = GetViewportHeight(viewportIndex);
                        maxRow = activeSheetView.RowCount - fth - 1;
                        var itemHeight = contentVerticalLayoutEngine.GetItemBounds(maxRow).Bottom;
                        if (itemHeight > currentViewportHeight)
                        {
                            return itemHeight - currentViewportHeight;
                        }
                        else
                        {
                            return 0;
                        }
                    }
                    else
                    {
                        maxRow = activeSheetView.RowCount - fth - 1;
                        maxRow = Math.Max(maxRow, 0);
                        // Without max-align, the result is the last pixel of the last scrollable
                        // row, and that row index is floored at 0.
                        return contentVerticalLayoutEngine.GetItemBounds(maxRow).Bottom - 1;
                    }
                }
                else
                {
                    // When ShowMax is off the extent ends at the last row holding data. With no
                    // data the result is 0.
                    var lastNonEmptyRow = activeSheetView.GetLastNonEmptyRow(NonEmptyItemFlag.Data);
                    if (lastNonEmptyRow < 0)
                    {
                        return 0;
                    }
                    lastNonEmptyRow = Math.Max(Math.Min(activeSheetView.RowCount, 0), lastNonEmptyRow);
                    return contentVerticalLayoutEngine.GetItemBounds(lastNonEmptyRow).Bottom - 1;
                }
            }
            if (ScrollBarShowMax || forceMax)
            {
                if (ScrollBarMaxAlign)
                {
                    bool hasSheetView = HasSheetView();
                    int totalRowHeight = 0;//total height
                    var currentViewportHeight = GetViewportHeight(viewportIndex, true);

                    var hasAvailableRow = true;
                    int firstUnFreezeRow = Math.Min(activeSheetView.FrozenRowCount, activeSheetView.RowCount);
                    firstUnFreezeRow = Math.Max(0, FindVisibleRowForward(firstUnFreezeRow, false));
                    bool pinnedColumnAvailable = IsPinnedColumnAvailable();
                    int[] pinnedColumns = pinnedColumnAvailable ? activeSheetView.GetPinnedAxisIndexes(true) : null;
                    maxRow = activeSheetView.RowCount - fth - 1;
                    // The walk goes back from the last row before the trailing frozen ones, adding
                    // the scaled preview height of each visible, unpinned row. An expanded row
                    // also adds the measured size of each visible child view. The walk stops once
                    // the total exceeds the viewport, or, with a sheet view, at AnchorRow2 or
                    // beyond.
                    for (; maxRow >= firstUnFreezeRow; maxRow--)
                    {
                        if (activeSheetView.GetRowVisible(maxRow))
                        {
                            if (pinnedColumnAvailable && IsIndexPinned(maxRow, pinnedColumns))
                            {
                                continue;
                            }

                            availableRowCount += 1;
                            totalRowHeight += DoubleMath.CeilToInt(activeSheetView.GetRowHeightWithPreview(maxRow) * ScaleDimensionX);

                            if (childCount > 0 && activeSheetView.IsRowExpanded(maxRow))
                            {
                                for (int childIndex = 0; childIndex < childCount; childIndex++)
                                {
                                    var child = activeSheetView.FindChildView(maxRow, childIndex);
                                    if (child != null && activeSheetView.GetChildVisible(child))
                                    {
                                        totalRowHeight += MeasureViewWidth(child);
                                    }
                                }
                            }
                            if (totalRowHeight > currentViewportHeight || hasSheetView && maxRow >= AnchorRow2)
                                break;

                            hasAvailableRow = false;
                        }
                    }
                    // As for columns, stepping past the overflowing row gives the first row of the
                    // last full page, provided at least one row fitted.
                    if (!hasAvailableRow)
                        maxRow++;
                }
                else
                {
                    maxRow = activeSheetView.RowCount - fth - 1;
                }
            }
            else
            {
                var lastNonEmptyRow = activeSheetView.GetLastNonEmptyRow(NonEmptyItemFlag.Data);
                // Math.Min(RowCount, 0) is 0 for any non-negative count, so a missing data row
                // (-1) becomes row 0.
                maxRow = Math.Max(Math.Min(activeSheetView.RowCount, 0), lastNonEmptyRow);
                if (!isRowContentInHeight)
                {
                    return contentVerticalLayoutEngine.GetItemBounds(maxRow).Bottom - 1;
                }
            }
            if (!isRowContentInHeight)
            {
                return contentVerticalLayoutEngine.GetItemBounds(maxRow).Top;
            }
            else
            {
                return maxRow;
            }
        }

        internal void ResetLayout()
        {
            // Clears the full layout caches and refreshes the editor bounds.
            ResetLayoutCaches(false, true);
        }

        internal void ResetLayoutCaches(bool unused, bool updateEditor = true)
        {
            // The split box location is reset even while layout is suspended, because this line
            // comes before the guard.
            SplitBoxLocation = System.Drawing.Point.Empty;
            if (LayoutSuspended || invalidationDeferred)
                return;
            // Without a root container there is nothing cached to drop, so the view is only
            // repainted. Because the container is cleared below, a second call in a row stops
            // here.
            if (RootContainer == null)
            {
                Invalidate();
                return;
            }
            MinColumnIndex = -1;
            CellBlockGrid = null;
            ColumnBands = null;
            RowBands = null;
            rowLayoutCache = null;
            columnLayoutCache = null;
            RootContainer = null;
            rowSegments = null;
            diagonalLineRows = null;
            DiagonalLines = null;
            columnSegments = null;
            paneBlocks = null;
            // The index and column markers go back to -1, and the caches are nulled so that the
            // next layout pass rebuilds them.
            activeScrollBarIndex = -1;
            cachedFirstColumn = -1;
            childRowBands = null;
            columnSegmentList = null;
            columnBandsByPane = null;
            rowCellCache = null;
            cellRenderers = null;
            rowHeaderCellCache = null;
            cachedLayout = null;
            cachedRanges = null;
            cellCache = null;
            rowHeaderLayout = null;
            contentHorizonLayoutEngine = null;
            contentVerticalLayoutEngine = null;
            buttonsByCell.Clear();
            focusOverlay = new DropDownButtonInfo();
            DropDownButton = new DropDownButtonInfo();
            ClearActiveEditState();
            tableRangeCache.Clear();
            dragFillStateByKey.Clear();
            ClearColumnFilterStates();
            // Child views lose their scroll bars as well, because their positions depend on the
            // layout just discarded.
            for (int i = 0; i < childViews.Count; i++)
            {
                var childView = GetChildSpreadView(i);
                if (childView != null)
                    childView.DetachScrollBars();
            }
            // The active view's editor is repositioned only when updateEditor is true.
            if (updateEditor)
                activeSpreadView?.UpdateEditorBounds2(false, false);
            InvalidateDragFillArea();
            Invalidate();
            // Runs last, so that the layout engines stored for the sheet are dropped together with
            // everything else.
            ClearActiveViewportInfo();
        }

        internal void ClearActiveViewportInfo()
        {
            // While the control has touch focus, the stored layout engines are kept.
            if (spreadControl == null || spreadControl.hasTouchFocus)
                return;

            SheetView sheetView = GetSheetView();
            if (sheetView != null)
            {
                SpreadViewportInfo spreadViewportInfo = (SpreadViewportInfo)ExtraProperties[sheetView];
                if (spreadViewportInfo != null)
                    spreadViewportInfo.LayoutEngines = null;
            }
        }

        internal void RefreshDrawingContainer()
        {
            // Skipped while layout is suspended or invalidation is deferred. Otherwise the drawing
            // container's layout is refreshed on demand.
            if (LayoutSuspended || invalidationDeferred)
                return;
            SheetView sheetView = GetSheetView();
            if (sheetView != null && sheetView.DrawingContainer != null)
            {
                sheetView.DrawingContainer.RefreshLayout();
            }
        }

        /// <summary>
        /// Drops only the row and column segment, cell renderer and row-header caches, and keeps
        /// the rest of the layout.
        /// </summary>
        private void ClearPartialLayoutCache()
        {
            if (LayoutSuspended || invalidationDeferred)
                return;
            rowSegments = null;
            columnSegments = null;
            cellRenderers = null;
            rowHeaderCellCache = null;
            Invalidate();
        }

        internal void InvalidateRows()
        {
            if (LayoutSuspended || invalidationDeferred)
                return;
            InvalidateRowsWithReset(true);
        }

        private void InvalidateRowsWithReset(bool resetScrollBars)
        {
            InvalidateRowsCore(resetScrollBars, false);
        }

        /// <summary>
        /// Clears the row-related layout caches. When keepCaches is true, the grid, row bands and
        /// diagonal rows are taken from the older caches before those caches are cleared further
        /// down, so this order must be kept. When trailing frozen rows are not stuck to the edge,
        /// the root container's column area is realigned to the last segment. resetScrollBars then
        /// rebuilds the vertical bars.
        /// </summary>
        private void InvalidateRowsCore(bool resetScrollBars, bool keepCaches)
        {
            if (LayoutSuspended || invalidationDeferred)
                return;
            rowLayoutCache = null;
            columnLayoutCache = null;
            CellBlockGrid = null;
            ColumnBands = null;
            RowBands = null;
            diagonalLineRows = null;
            if (keepCaches)
            {
                CellBlockGrid = cellCache;
                RowBands = paneBlocks;
                diagonalLineRows = DiagonalLines;
            }
            buttonsByCell.Clear();
            focusOverlay = new DropDownButtonInfo();
            DropDownButton = new DropDownButtonInfo();
            ClearActiveEditState();
            tableRangeCache.Clear();
            DiagonalLines = null;
            SheetView sheetView = GetSheetView();
            SegmentList rowPane = null;
            // The row pane is fetched before paneBlocks and the cell caches are cleared below.
            if (RootContainer != null && sheetView != null && !sheetView.StickFrozenRowsToEdge())
            {
                rowPane = GetRowPane(RootContainer.ColumnCount, false);
            }
            paneBlocks = null;
            childRowBands = null;
            cellCache = null;
            rowCellCache = null;
            // This realigns the area so that its width ends at the last segment's body end while
            // the area's end stays fixed. For example, X 100 with width 400 (end 500) and a body
            // end of 450 give a width of 350 and X 150. The last slot is then resized to reach the
            // new X.
            if (RootContainer != null && rowPane != null && rowPane.Count > 0 && sheetView != null && sheetView.FrozenTrailingRowCount > 0 && !sheetView.StickFrozenRowsToEdge())
            {
                SheetSegment last = rowPane[rowPane.Count - 1];
                int areaEnd = RootContainer.ColumnAreaX + RootContainer.ColumnAreaWidth;
                if (last.BodyEnd != areaEnd)
                {
                    RootContainer.ColumnAreaWidth = last.BodyEnd - RootContainer.ColumnAreaX;
                    RootContainer.ColumnAreaX = areaEnd - RootContainer.ColumnAreaWidth;
                    RootContainer.SetColumnSize(RootContainer.ColumnCount - 1, Math.Max(0, RootContainer.ColumnAreaX - RootContainer.GetColumnStart(RootContainer.ColumnCount - 1)));
                }
            }
            if (resetScrollBars)
            {
                ResetVerticalScrollBars();
                Invalidate();
            }
        }

        private void ClearRowHeaderCache()
        {
            if (LayoutSuspended || invalidationDeferred)
                return;
            columnSegmentList = null;
            rowCellCache = null;
            Invalidate();
        }

        internal void InvalidateColumns()
        {
            if (LayoutSuspended || invalidationDeferred)
                return;
            InvalidateColumnsWithReset(true);
        }

        private void InvalidateColumnsWithReset(bool resetScrollBars)
        {
            InvalidateColumnsCore(resetScrollBars, false);
        }

        /// <summary>
        /// This is the column counterpart of InvalidateRowsCore. keepCaches preserves the grid and
        /// column bands, and otherwise the diagonal lines are cleared. It also clears the drag-fill
        /// state, and it realigns the trailing frozen columns of the root container before the
        /// horizontal bars are optionally reset.
        /// </summary>
        private void InvalidateColumnsCore(bool resetScrollBars, bool keepCaches)
        {
            if (LayoutSuspended || invalidationDeferred)
                return;
            rowLayoutCache = null;
            columnLayoutCache = null;
            CellBlockGrid = null;
            ColumnBands = null;
            RowBands = null;
            diagonalLineRows = null;
            if (keepCaches)
            {
                CellBlockGrid = cellCache;
                ColumnBands = columnBandsByPane;
            }
            else
            {
                DiagonalLines = null;
            }
            dragFillStateByKey.Clear();
            buttonsByCell.Clear();
            focusOverlay = new DropDownButtonInfo();
            DropDownButton = new DropDownButtonInfo();
            ClearActiveEditState();
            tableRangeCache.Clear();
            SheetView sheetView = GetSheetView();
            AxisBandList columnPane = null;
            if (RootContainer != null && sheetView != null && !sheetView.StickFrozenColumnsToEdge())
            {
                columnPane = GetColumnPane(RootContainer.RowCount, false);
            }
            columnBandsByPane = null;
            rowHeaderCellCache = null;
            childRowBands = null;
            cellCache = null;
            cellRenderers = null;
            if (RootContainer != null && columnPane != null && columnPane.Count > 0 && sheetView != null && sheetView.FrozenTrailingColumnCount > 0 && !sheetView.StickFrozenColumnsToEdge())
            {
                AxisBand last = columnPane[columnPane.Count - 1];
                bool isRightToLeft = IsRightToLeft();
                // The gap between the last band and the area edge is measured from the left in
                // right-to-left layouts, and from the trailing edge otherwise.
                int delta = isRightToLeft
                    ? last.Start - RootContainer.TrailingHeight
                    : RootContainer.TrailingHeight + RootContainer.RowAreaY - last.End;
                if (delta != 0)
                {
                    if (isRightToLeft)
                    {
                        RootContainer.RowAreaY -= delta;
                        RootContainer.SetRowStart(RootContainer.RowCount - 1, RootContainer.TrailingHeight + RootContainer.RowAreaY);
                    }
                    else
                    {
                        // In left-to-right layouts, moving RowAreaY back by delta and growing
                        // TrailingHeight by delta keeps their sum fixed. For example, 600 and 50
                        // with a band ending at 620 give delta 30, so the values become 570 and
                        // 80. The last row size also grows by 30.
                        RootContainer.RowAreaY -= delta;
                        RootContainer.TrailingHeight += delta;
                    }
                    RootContainer.SetRowSize(RootContainer.RowCount - 1, Math.Max(0, RootContainer.GetRowSize(RootContainer.RowCount - 1) + delta));
                }
            }
            if (resetScrollBars)
            {
                ResetHorizontalScrollBars();
                Invalidate();
            }
        }

        /// <summary>
        /// Clears only rowCellCache and repaints, unless layout is suspended or invalidation is
        /// deferred.
        /// </summary>
        internal void ClearHorizontalOffsets()
        {
            if (LayoutSuspended || invalidationDeferred)
                return;
            rowCellCache = null;
            Invalidate();
        }

        /// <summary>
        /// Clears only cellRenderers and repaints, with the same suspension guard.
        /// </summary>
        internal void ClearVerticalOffsets()
        {
            if (LayoutSuspended || invalidationDeferred)
                return;
            cellRenderers = null;
            Invalidate();
        }

        /// <summary>
        /// Clears only rowHeaderCellCache and repaints, with the same suspension guard.
        /// </summary>
        internal void ClearPaneCache()
        {
            if (LayoutSuspended || invalidationDeferred)
                return;
            rowHeaderCellCache = null;
            Invalidate();
        }

        /// <summary>
        /// This clears each entry before dropping the array, so that holders of the array also see
        /// empty entries. Unlike the other reset methods, it runs even while layout is suspended.
        /// </summary>
        internal void ClearDiagonalLines()
        {
            if (DiagonalLines != null)
            {
                for (int i = 0; i < DiagonalLines.Length; i++)
                {
                    DiagonalLines[i] = null;
                }
            }
            DiagonalLines = null;
        }

        internal bool HasDiagonalLines()
        {
            SheetView sheetView = GetSheetView();
            // Diagonal lines count only when enabled, when the data model is not grouped, when no
            // table is being added, and when at least one entry exists.
            if (sheetView != null && sheetView.EnableDiagonalLine && !(sheetView.DataModel is IGroupSupport) && !sheetView.isAddingTable && DiagonalLines != null && DiagonalLines.Length != 0)
            {
                return true;
            }
            return false;
        }

        internal void PaintDiagonalLines(int row, int column, int rowCount, int columnCount)
        {
            SheetView sheetView = GetSheetView();
            if (sheetView != null && sheetView.EnableDiagonalLine && !(sheetView.DataModel is IGroupSupport) && !sheetView.isAddingTable && DiagonalLines != null)
            {
                for (int i = 0; i < DiagonalLines.Length; i++)
                {
                    // Entry i is laid out against GetRowPane(i - 1, true), so the array index is
                    // one ahead of the pane index passed.
                    if (DiagonalLines[i] != null)
                    {
                        TextRotationCache.LayoutRange(DiagonalLines[i], sheetView, GetRowPane(i - 1, true), row, column, rowCount, columnCount, ScaleDimensionX, GetSheetPainter(), IsRightToLeft());
                        // The array is checked again after each layout call, and the loop stops if
                        // it has become null.
                        if (DiagonalLines == null)
                        {
                            break;
                        }
                    }
                }
            }
        }

        internal void ResetSpanCache()
        {
            if (LayoutSuspended || invalidationDeferred)
                return;
            CellBlockGrid = null;
            ColumnBands = null;
            RowBands = null;
            // The cached grid is scanned for any non-empty span list. The outer loop stops as soon
            // as one is found, and only then are the viewport's stored layout engines dropped.
            if (cellCache != null)
            {
                int rowLength = cellCache.GetLength(0);
                int columnLength = cellCache.GetLength(1);
                bool hasSpans = false;
                for (int r = 0; r < rowLength && !hasSpans; r++)
                {
                    for (int c = 0; c < columnLength; c++)
                    {
                        SpanList2 spans = cellCache[r, c];
                        if (spans != null && spans.Count != 0)
                        {
                            hasSpans = true;
                            break;
                        }
                    }
                }
                if (hasSpans)
                {
                    ClearActiveViewportInfo();
                }
                cellCache = null;
            }
            diagonalLineRows = null;
            DiagonalLines = null;
            if (spreadControl != null)
            {
                // Sheet calculations are refreshed after the span data is cleared.
                spreadControl.RefreshSheetCalculations();
            }
            Invalidate();
        }

        /// <summary>
        /// Discards every layout cache in sequence. Because ResetLayout clears RootContainer, the
        /// trailing-frozen realignment in the later column and row invalidations only applies if
        /// the container has been rebuilt in between. Those two calls pass false, so the scroll
        /// bars are not rebuilt here but were detached at the start.
        /// </summary>
        internal void ResetAllLayouts(bool beginDragFill = false)
        {
            if (LayoutSuspended || invalidationDeferred)
                return;
            DetachScrollBars();
            ClearVerticalOffsets();
            ClearPartialLayoutCache();
            ClearHorizontalOffsets();
            ClearRowHeaderCache();
            InvalidateLayout();
            ResetLayout();
            ResetHeaderLayout();
            ResetSpanCache();
            InvalidateColumnsWithReset(false);
            InvalidateRowsWithReset(false);
            // Pending note updates are flushed once here, and then the flag is cleared.
            if (hasPendingNoteUpdate)
            {
                RefreshNotesInRange(-1, -1, -1, -1);
                hasPendingNoteUpdate = false;
            }
            Invalidate();
            spreadControl.GetLayoutOverlay()?.Refresh(false);
            // Drag fill starts only after the layout has been rebuilt from scratch.
            if (beginDragFill)
            {
                BeginDragFill(false, true);
            }
        }

        /// <summary>
        /// This accessor and the ones below each read one member of the pane from
        /// GetRowHeaderPane(true), so they share one layout result and do no calculation
        /// themselves.
        /// </summary>
        private int GetRowHeaderLeft()
        {
            return GetRowHeaderPane(true).ScrollRowOrigin;
        }

        private int GetRowHeaderTop()
        {
            return GetRowHeaderPane(true).ScrollY;
        }

        private int GetRowHeaderRight()
        {
            return GetRowHeaderPane(true).OriginX;
        }

        private int GetRowViewportTop(int rowViewportIndex)
        {
            return GetRowHeaderPane(true).GetColumnStart(rowViewportIndex);
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public int GetRowHeaderWidth()
        {
            return GetRowHeaderPane(true).RowsScrolled;
        }

        private int GetColumnViewportLeft(int rowViewportIndex)
        {
            return GetRowHeaderPane(true).GetColumnSize(rowViewportIndex);
        }

        /// <summary>
        /// Returns the same value as GetViewportX and GetRowViewportX, because all three read
        /// GetRowStart.
        /// </summary>
        private int GetColumnViewportX(int columnViewportIndex)
        {
            return GetRowHeaderPane(true).GetRowStart(columnViewportIndex);
        }

        private int GetColumnHeaderBottom()
        {
            return GetRowHeaderPane(true).RowCountPerPage;
        }

        /// <summary>
        /// Returns the same value as GetRowViewportHeight, because both read GetRowSize.
        /// </summary>
        private int GetColumnViewportWidth(int columnViewportIndex)
        {
            return GetRowHeaderPane(true).GetRowSize(columnViewportIndex);
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public int GetColumnHeaderHeight()
        {
            return GetRowHeaderPane(true).ColumnsScrolled;
        }

        private int GetRowViewportX(int columnViewportIndex)
        {
            return GetRowHeaderPane(true).GetRowStart(columnViewportIndex);
        }

        private int GetColumnHeaderRight()
        {
            return GetRowHeaderPane(true).ScrollX;
        }

        private int GetRowViewportHeight(int columnViewportIndex)
        {
            return GetRowHeaderPane(true).GetRowSize(columnViewportIndex);
        }

        internal int GetRowHeaderBottom()
        {
            return GetRowHeaderPane(true).ScrollViewportY;
        }

        public int GetRowViewportIndexFromY(int y)
        {
            return GetRowViewportIndexAt(y);
        }

        public int GetColumnViewportIndexFromX(int x)
        {
            return GetColumnViewportIndexAt(x);
        }

        public int GetViewportX(int columnViewportIndex)
        {
            return GetRowHeaderPane(true).GetRowStart(columnViewportIndex);
        }

        public int GetViewportY(int rowViewportIndex)
        {
            return GetRowHeaderPane(true).GetColumnStart(rowViewportIndex);
        }

        /// <summary>
        /// By default, and always for chart sheets, this returns the full pane width. With
        /// includeGrayArea false and a valid index, the width is cut off where the columns end. In
        /// left-to-right layouts that is the end of the largest band, limited to the viewport's
        /// right edge. For example, X 100, width 500 and a band from 400 of size 80 give 380. Index
        /// -1 or an out-of-range index falls back to the full width.
        /// </summary>
        public int GetViewportWidth(int columnViewportIndex, bool includeGrayArea = true)
        {
            var info = GetRowHeaderPane(true);
            var activeSheetView = GetSheetView();
            var useScrollWithFrozenStyle = activeSheetView != null && ((ISheet)activeSheetView.Worksheet).Type == WorksheetType.Chart;
            if (!includeGrayArea && !useScrollWithFrozenStyle)
            {
                SpreadViewportInfo viewportInfo = GetViewportInfo(activeSheetView);
                if (columnViewportIndex < viewportInfo.ColumnPaneCount && columnViewportIndex != -1)
                {
                    var pane = GetColumnPane(columnViewportIndex, true);
                    AxisBand right;
                    if (IsRightToLeft() && pane.Count > 0)
                        right = pane[0];
                    else
                        right = pane.GetLargestBand(true);

                    if (right == null)
                        return 0;

                    var right0 = right.Start + right.Size;
                    int x0;
                    // In right-to-left layouts the first band's end, less the left offset, is
                    // measured from the later of the smallest band's start and the viewport X.
                    if (IsRightToLeft())
                    {
                        right0 -= GetViewportLeftOffset(columnViewportIndex);
                        x0 = GetViewportX(columnViewportIndex);
                        var right1 = pane.GetSmallestBand(true);
                        if (right1 != null)
                        {
                            return right0 - Math.Max(right1.Start, x0);
                        }
                    }
                    else
                    {
                        x0 = GetViewportX(columnViewportIndex);
                        right0 = Math.Min(x0 + info.GetRowSize(columnViewportIndex), right0);
                    }

                    return right0 - x0;
                }
            }
            return info.GetRowSize(columnViewportIndex);
        }

        public int GetViewportWidth(int sheetIndex, int columnViewportIndex)
        {
            // Unlike the single-argument overload, this one measures the requested sheet through
            // ComputeViewportLayout rather than the active pane. It rejects indexes outside the
            // range from 0 to Sheets.Count - 1.
            if (sheetIndex < 0 || sheetIndex >= Sheets.Count)
            {
                throw new ArgumentOutOfRangeException("sheetIndex", sheetIndex, SpreadResources.Strings.GetString("RalraNo.InvalidIndex8") + (Sheets.Count - 1).ToString());
            }

            return ComputeViewportLayout(sheetViews[sheetIndex]).GetRowSize(columnViewportIndex);
        }

        private int GetColumnViewportWidthFor(SheetView sheetView, int columnViewportIndex)
        {
            return ComputeViewportLayout(sheetView).GetRowSize(columnViewportIndex);
        }

        /// <summary>
        /// With includeGrayArea false on a non-chart sheet and a valid index, the height ends at
        /// the bottom of the last band. For example, top 50, height 300 and a band from 200 of size
        /// 40 give 190. Otherwise the full pane height is returned.
        /// </summary>
        public int GetViewportHeight(int rowViewportIndex, bool includeGrayArea = true)
        {
            var info = GetRowHeaderPane(true);
            var activeSheetView = GetSheetView();
            var useScrollWithFrozenStyle = activeSheetView != null && ((ISheet)activeSheetView.Worksheet).Type == WorksheetType.Chart;
            if (!includeGrayArea && !useScrollWithFrozenStyle)
            {
                SpreadViewportInfo viewportInfo = GetViewportInfo(activeSheetView);
                if (rowViewportIndex < viewportInfo.RowPaneCount && rowViewportIndex != -1)
                {
                    var pane = GetRowPane(rowViewportIndex, true);
                    var last = pane.GetLastByOrigin(true);
                    if (last == null)
                    {
                        return 0;
                    }
                    var top = GetViewportY(rowViewportIndex);
                    var bottom = Math.Min(top + info.GetColumnSize(rowViewportIndex), last.Origin + last.Size);
                    return bottom - top;
                }
            }
            return info.GetColumnSize(rowViewportIndex);
        }

        /// <summary>
        /// Validates sheetIndex the same way as the width overload, and measures that sheet's
        /// layout instead of the active one.
        /// </summary>
        public int GetViewportHeight(int sheetIndex, int rowViewportIndex)
        {
            if (sheetIndex < 0 || sheetIndex >= Sheets.Count)
            {
                throw new ArgumentOutOfRangeException("sheetIndex", sheetIndex, SpreadResources.Strings.GetString("RalraNo.InvalidIndex8") + (Sheets.Count - 1).ToString());
            }

            return ComputeViewportLayout(sheetViews[sheetIndex]).GetColumnSize(rowViewportIndex);
        }

        private int GetRowViewportHeightFor(SheetView sheetView, int rowViewportIndex)
        {
            return ComputeViewportLayout(sheetView).GetColumnSize(rowViewportIndex);
        }

        private SpreadViewportInfo GetActiveViewportInfo()
        {
            return this.GetViewportInfo(this.GetSheetView());
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public SpreadViewportInfo GetViewportInfo(SheetView sheetView)
        {
            // A null sheet gets a new empty info that is not stored, so changes made to it are
            // lost.
            if (sheetView == null)
            {
                return new SpreadViewportInfo();
            }
            // The info is created once per sheet and cached in ExtraProperties. Later calls return
            // the same instance.
            SpreadViewportInfo spreadViewportInfo = (SpreadViewportInfo)ExtraProperties[sheetView];
            if (spreadViewportInfo == null)
            {
                spreadViewportInfo = new SpreadViewportInfo(sheetView);
                ExtraProperties.Add(sheetView, spreadViewportInfo);
                // When the info is first created for the workbook's active sheet, the view
                // snapshots the frozen counts and the active cell into its own fields. Later calls
                // do not refresh them.
                if (Sheets != null && sheetView.Worksheet == ((GrapeCity.Spreadsheet.Workbook)sheetView.Worksheet.Workbook).ActiveSheet)
                {
                    this.frozenRowCount = sheetView.FrozenRowCount;
                    this.frozenColumnCount = sheetView.FrozenColumnCount;
                    this.frozenTrailingRowCount = sheetView.FrozenTrailingRowCount;
                    this.frozenTrailingColumnCount = sheetView.FrozenTrailingColumnCount;
                    this.cachedActiveRow = sheetView.ActiveRowIndex;
                    this.cachedActiveColumn = sheetView.ActiveColumnIndex;
                }
            }
            return spreadViewportInfo;
        }
    }
}
