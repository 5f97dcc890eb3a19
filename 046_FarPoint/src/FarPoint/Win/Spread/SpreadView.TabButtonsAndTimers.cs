/*
 * Drives the sheet tab strip's scroll buttons and two Windows Forms timers that tick every 100
 * milliseconds, plus two mouse-down handlers that start row or column resizing, raise click
 * events, or move the active cell to the first visible cell. A tab button press sets
 * pressedButton, buttonArmed and buttonPressed, acts once and starts the scroll timer. While the
 * button stays down and no drag is active, each timer tick calls RepeatTabButtonAction, and hover
 * updates disarm or re-arm the button. EndTabButtonPress then does the release-only Home and End
 * moves, clears that state and stops the timer. The paint timer keeps invalidating the screen
 * areas of the focus cell, the active cell, copy ranges and formula-editor ranges. The scroll
 * timer also auto-scrolls viewports while a drag's pointer is past a viewport edge, then passes
 * the pointer position back to whichever drag is active.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Resources;
using System.Runtime.Serialization;
using System.Drawing.Printing;
using Microsoft.Win32;
using FarPoint.Win.Spread.Design;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread
{
    public partial class SpreadView : ISerializable, IDisposable, IPageLayoutMetrics
    {
        /// <summary>
        /// Handles a press on a tab strip button. Previous, Next and the two hidden-sheet buttons
        /// act at once, and the press state is kept so the scroll timer can repeat the action. Home
        /// and End do nothing here, because CanNavigateTabButton with onPress true rejects them;
        /// they wait for EndTabButtonPress on release. The pressed button is invalidated at the end
        /// whether or not any navigation happened, so its pressed look gets painted.
        /// </summary>
        private void HandleTabStripButton(TabStripButton button)
        {
            buttonPressed = true;
            buttonArmed = true;
            pressedButton = button;
            // RepeatTabButtonAction decrements fj and returns while it is above zero. Setting 2
            // here therefore makes the first two scroll-timer ticks after the press do nothing, so
            // with the 100 ms interval the repeat starts on roughly the third tick.
            fj = 2;

            if (CanNavigateTabButton(button, true))
            {
                // When RaiseButtonClick returns true, a handler has taken over the click and the
                // built-in navigation below is skipped. The scroll timer is still started either
                // way.
                if (spreadControl.TabStrip.RaiseButtonClick(button) == false)
                {
                    switch (button)
                    {
                        case TabStripButton.Previous:
                            // With Control held and the default interface renderer, Previous jumps
                            // straight to the first shown sheet instead of moving one step. Under
                            // other renderers the modifier is ignored.
                            if ((Control.ModifierKeys & Keys.Control) == Keys.Control && spreadControl.ActiveSkin.InterfaceRenderer is DefaultInterfaceRenderer)
                            {
                                MoveToFirstVisibleSheet();
                            }
                            else
                            {
                                MoveToPreviousSheet();
                            }
                            break;
                        case TabStripButton.Next:
                            // Control plus Next moves to the last shown tab. Passing false makes
                            // MoveToLastVisibleSheet call ScrollTabsToIndex instead of assigning
                            // LeftTab directly.
                            if ((Control.ModifierKeys & Keys.Control) == Keys.Control && spreadControl.ActiveSkin.InterfaceRenderer is DefaultInterfaceRenderer)
                            {
                                MoveToLastVisibleSheet(false);
                            }
                            else
                            {
                                MoveToNextSheet();
                            }
                            break;
                        case TabStripButton.PrevHiddenSheet:
                            {
                                // Holding either Control or Shift makes the button scroll one tab
                                // and then pass the leftmost tab's sheet to
                                // SelectSheetWithModifiers with the current keys. The third
                                // argument is true only when that sheet is not already active.
                                // Without these keys the button goes through
                                // ScrollToPreviousSheet, which activates the sheet directly.
                                bool bReverse = ((Control.ModifierKeys & Keys.Control) == Keys.Control ||
                                                 (Control.ModifierKeys & Keys.Shift) == Keys.Shift);
                                if (bReverse)
                                {
                                    MoveToPreviousSheet();
                                    int nLeftIndex = LeftTab;
                                    SelectSheetWithModifiers(Control.ModifierKeys, nLeftIndex, ActiveSheetIndex != nLeftIndex);
                                }
                                else
                                {
                                    // The target sheet is looked up in the workbook's Sheets at
                                    // the same index that FindPreviousVisibleSheet found in
                                    // sheetViews. ScrollToPreviousSheet runs only if
                                    // CanActivateSheet allows that sheet.
                                    int nVisibleIndex = FindPreviousVisibleSheet();
                                    var sheet = ((GrapeCity.Spreadsheet.Workbook)spreadControl.Workbook).Sheets[nVisibleIndex];
                                    if (CanActivateSheet(sheet))
                                    {
                                        ScrollToPreviousSheet();
                                    }
                                }
                            }
                            break;
                        case TabStripButton.NextHiddenSheet:
                            {
                                bool bReverse = ((Control.ModifierKeys & Keys.Control) == Keys.Control ||
                                                 (Control.ModifierKeys & Keys.Shift) == Keys.Shift);
                                if (bReverse)
                                {
                                    MoveToNextSheet();
                                    // In the next direction, the sheet handed to
                                    // SelectSheetWithModifiers is the one on the tab bar chosen by
                                    // FindLastVisibleSheetIndex, not the sheet at LeftTab.
                                    int nLeftIndex = FindLastVisibleSheetIndex();
                                    SelectSheetWithModifiers(Control.ModifierKeys, nLeftIndex, ActiveSheetIndex != nLeftIndex);
                                }
                                else
                                {
                                    // Mirrors the previous-direction case, using
                                    // FindNextVisibleSheet to find the sheet checked by
                                    // CanActivateSheet and ScrollToNextSheet to make the move.
                                    int nVisibleIndex = FindNextVisibleSheet();
                                    var sheet = ((GrapeCity.Spreadsheet.Workbook)spreadControl.Workbook).Sheets[nVisibleIndex];
                                    if (CanActivateSheet(sheet))
                                    {
                                        ScrollToNextSheet();
                                    }
                                }
                            }
                            break;
                    }
                }
                // The timer starts after any press that passed CanNavigateTabButton, even when a
                // handler cancelled the navigation. Its ticks reach RepeatTabButtonAction through
                // the buttonPressed branch of OnScrollTimerTick.
                StartScrollTimer();
            }
            InvalidateTabButton(pressedButton);
        }

        /// <summary>
        /// Decides whether a button acts at this moment; onPress is true on the press and repeat
        /// paths and false on release. The four scrolling buttons act only on press, Home and End
        /// only on release, and any other value, such as None, never acts. Example:
        /// CanNavigateTabButton(Home, true) is false, so HandleTabStripButton skips Home, and
        /// EndTabButtonPress later moves to the first shown sheet.
        /// </summary>
        private bool CanNavigateTabButton(TabStripButton button, bool onPress)
        {
            switch (button)
            {
                case TabStripButton.Previous:
                case TabStripButton.Next:
                case TabStripButton.PrevHiddenSheet:
                case TabStripButton.NextHiddenSheet:
                    return onPress;
                case TabStripButton.Home:
                case TabStripButton.End:
                    return !onPress;
            }
            return false;
        }

        /// <summary>
        /// Tracks whether the pointer is still over the held button. Leaving the button disarms it
        /// and coming back re-arms it. The button is invalidated only when that state changes, so
        /// steady movement causes no repaint. RepeatTabButtonAction does not repeat a disarmed
        /// button, and EndTabButtonPress does not act on one.
        /// </summary>
        private void UpdateTabButtonHover(int x, int y)
        {
            TabButtonHitArea hit = GetDrawingLayer().FindButtonRing(x, y);
            if (hit != null && hit.FarPointButton == pressedButton)
            {
                if (buttonArmed == false)
                {
                    buttonArmed = true;
                    InvalidateTabButton(pressedButton);
                }
            }
            else if (buttonArmed)
            {
                buttonArmed = false;
                InvalidateTabButton(pressedButton);
            }
        }

        /// <summary>
        /// Called by the scroll timer while a tab button is held; after the initial delay, it
        /// repeats the press action one step per tick.
        /// </summary>
        private void RepeatTabButtonAction()
        {
            // The delay set by the press is used up one tick at a time before any repeat happens.
            if (fj > 0)
            {
                fj--;
                return;
            }

            if (buttonArmed)
            {
                Point cursor = spreadControl.PointToClient(Cursor.Position);
                TabButtonHitArea hit = GetDrawingLayer().FindButtonRing(cursor.X, cursor.Y);

                // If the hit-test finds a button ring under the cursor that reports no mouse-over,
                // the press ends right away, which also stops the timer. A null hit lets the
                // repeat go on.
                if (hit != null && !hit.MouseOver)
                {
                    EndTabButtonPress();
                    return;
                }

                // CanNavigateTabButton with onPress true lets only the four scrolling buttons
                // through. RaiseButtonClick is raised again on every repeated step, so a handler
                // can cancel each one. Hidden-sheet repeats use the plain scroll-and-activate
                // helpers and skip the Control/Shift handling of the first press.
                if (CanNavigateTabButton(pressedButton, true) && !spreadControl.TabStrip.RaiseButtonClick(pressedButton))
                {
                    switch (pressedButton)
                    {
                        case TabStripButton.End:
                            break;
                        case TabStripButton.Previous:
                            MoveToPreviousSheet();
                            break;
                        case TabStripButton.Next:
                            MoveToNextSheet();
                            break;
                        case TabStripButton.PrevHiddenSheet:
                            ScrollToPreviousSheet();
                            break;
                        case TabStripButton.NextHiddenSheet:
                            ScrollToNextSheet();
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Finishes a tab button press, either on mouse release or when the pointer leaves the
        /// button during a repeat. Home and End act here, but only if the button is still armed and
        /// no ButtonClick handler claims the click.
        /// </summary>
        private void EndTabButtonPress()
        {
            // The button is copied before pressedButton is reset to None, so the right button can
            // still be invalidated at the end to clear its pressed look.
            TabStripButton button = this.pressedButton;

            // A button disarmed by UpdateTabButtonHover is released without acting, so dragging
            // off Home or End before letting go cancels the move.
            if (buttonArmed && CanNavigateTabButton(this.pressedButton, false) && !spreadControl.TabStrip.RaiseButtonClick(this.pressedButton))
            {
                switch (this.pressedButton)
                {
                    case TabStripButton.Home:
                        MoveToFirstVisibleSheet();
                        break;
                    case TabStripButton.End:
                        MoveToLastVisibleSheet();
                        break;
                }
            }

            // The press flags are cleared as well as the timer stopped, so OnScrollTimerTick
            // cannot reach RepeatTabButtonAction again through buttonPressed.
            buttonPressed = false;
            buttonArmed = false;
            this.pressedButton = TabStripButton.None;
            StopScrollTimer();
            InvalidateTabButton(button);
        }

        /// <summary>
        /// Returns the nearest shown sheet to the left of LeftTab, or -1 when none is shown. The
        /// start index is clamped to the last sheet, so with five sheets and LeftTab 9 the search
        /// starts at 4. With LeftTab 3, sheet 2 hidden and sheet 1 shown, the result is 1.
        /// </summary>
        private int FindPreviousVisibleSheet()
        {
            int nLeftIndex = LeftTab - 1;
            nLeftIndex = Math.Min(sheetViews.Count - 1, nLeftIndex);

            for (; nLeftIndex >= 0; nLeftIndex--)
            {
                if (IsSheetShown(sheetViews[nLeftIndex]))
                {
                    break;
                }
            }

            return nLeftIndex;
        }

        /// <summary>
        /// A result of -1 leaves LeftTab unchanged, so Previous does nothing at the first shown
        /// tab.
        /// </summary>
        private void MoveToPreviousSheet()
        {
            int nLeftIndex = FindPreviousVisibleSheet();
            if (nLeftIndex >= 0)
            {
                LeftTab = nLeftIndex;
            }
        }

        /// <summary>
        /// Returns the nearest shown sheet after LeftTab, or sheetViews.Count when every later
        /// sheet is hidden; MoveToNextSheet treats that value as no move. Example: four sheets,
        /// LeftTab 1, sheet 2 hidden and sheet 3 shown give 3.
        /// </summary>
        private int FindNextVisibleSheet()
        {
            int nLeftIndex = LeftTab + 1;
            for (; nLeftIndex < sheetViews.Count; nLeftIndex++)
            {
                if (IsSheetShown(sheetViews[nLeftIndex]))
                {
                    break;
                }
            }

            return nLeftIndex;
        }

        private void MoveToNextSheet()
        {
            int nLeftIndex = FindNextVisibleSheet();
            if (nLeftIndex < sheetViews.Count)
            {
                LeftTab = nLeftIndex;
            }
        }

        /// <summary>
        /// Shifts the tab strip one shown sheet to the left, then activates the sheet now at
        /// LeftTab. If no earlier sheet is shown, LeftTab stays put and its current sheet is
        /// activated.
        /// </summary>
        private void ScrollToPreviousSheet()
        {
            MoveToPreviousSheet();
            ActivateSheet(LeftTab);
        }

        /// <summary>
        /// Keeps the active sheet's tab within the bars the layout can show. If the active sheet is
        /// left of LeftTab, LeftTab jumps to it. If it is CountOfBars or more tabs to the right,
        /// the loop walks back from the active sheet, counting shown sheets until it has
        /// CountOfBars of them.
        /// </summary>
        internal void AdjustLeftTabForActiveSheet()
        {
            TabLayoutMap layout = GetDrawingLayer();
            // Each hidden-sheet button present in the layout adds one to the offset used for the
            // new LeftTab, so the offset is 0, 1 or 2.
            int nHiddenButtonCount = (layout.FindButtonRingOfTheSameButton(TabStripButton.PrevHiddenSheet) != null ? 1 : 0) +
                                     (layout.FindButtonRingOfTheSameButton(TabStripButton.NextHiddenSheet) != null ? 1 : 0);
            if (LeftTab > ActiveSheetIndex)
            {
                LeftTab = ActiveSheetIndex;
            }
            else if (ActiveSheetIndex - LeftTab >= layout.CountOfBars)
            {
                int nVisibleCount = 0;
                for (int i = ActiveSheetIndex; i >= LeftTab; i--)
                {
                    if (IsSheetShown(sheetViews[i]))
                    {
                        nVisibleCount++;
                    }

                    if (nVisibleCount == layout.CountOfBars)
                    {
                        // Example: CountOfBars 3, LeftTab 0, active sheet 5, every sheet shown and
                        // no hidden-sheet buttons. i runs 5, 4, 3, the count reaches 3 at i equal
                        // to 3, and LeftTab becomes 4. If fewer than CountOfBars shown sheets lie
                        // between LeftTab and the active sheet, the loop ends with LeftTab
                        // unchanged.
                        LeftTab = i + 1 + nHiddenButtonCount;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Shifts one shown sheet to the right, activates the sheet on the bar chosen by
        /// FindLastVisibleSheetIndex, then scrolls the tabs to the active sheet's index. The sheet
        /// to activate comes from the bar layout, not from LeftTab.
        /// </summary>
        private void ScrollToNextSheet()
        {
            MoveToNextSheet();
            ActivateSheet(FindLastVisibleSheetIndex());
            ScrollTabsToIndex(ActiveSheetIndex);
        }

        /// <summary>
        /// Picks a sheet index from the tab bars: the last bar, or the second to last when
        /// allowColumnDrag is set. With no such bar, it falls back to the sheet after the active
        /// one, or 0 when the active sheet is already the last. Example: five bars with
        /// allowColumnDrag set give bar 3's SheetIndex, while one bar with it set gives -1, so the
        /// fallback runs.
        /// </summary>
        private int FindLastVisibleSheetIndex()
        {
            int nLeftIndex = 0;
            TabLayoutMap layout = GetDrawingLayer();
            int nIndex = allowColumnDrag ? layout.CountOfBars - 2 : layout.CountOfBars - 1;
            if (nIndex >= 0)
            {
                nLeftIndex = layout.GetBarRing(nIndex).SheetIndex;
            }
            else if (ActiveSheetIndex < sheetViews.Count - 1)
            {
                nLeftIndex = ActiveSheetIndex + 1;
            }
            return nLeftIndex;
        }

        /// <summary>
        /// Sets LeftTab to the first shown sheet. When every sheet is hidden the loop ends at Count
        /// and LeftTab is left alone; the assignment is also skipped when LeftTab already has that
        /// value.
        /// </summary>
        private void MoveToFirstVisibleSheet()
        {
            int nLeftIndex = 0;
            for (; nLeftIndex < sheetViews.Count; nLeftIndex++)
            {
                if (IsSheetShown(sheetViews[nLeftIndex]))
                {
                    break;
                }
            }

            if (nLeftIndex < sheetViews.Count && nLeftIndex != LeftTab)
            {
                LeftTab = nLeftIndex;
            }
        }

        /// <summary>
        /// Moves to the last shown sheet's tab, and does nothing when no sheet is shown or LeftTab
        /// already equals it. With a true, the default that End uses, LeftTab is set directly. The
        /// Control plus Next path passes false, so ScrollTabsToIndex makes the move instead.
        /// </summary>
        private void MoveToLastVisibleSheet(bool a = true)
        {
            int nLeftIndex = FindLastVisibleTabIndex();
            if (nLeftIndex >= 0 && nLeftIndex != LeftTab)
            {
                if (a)
                {
                    LeftTab = nLeftIndex;
                }
                else
                {
                    ScrollTabsToIndex(nLeftIndex);
                }
            }
        }

        /// <summary>
        /// Scans down from the end and returns the highest index whose sheet is shown, or -1 when
        /// no sheet is shown.
        /// </summary>
        private int FindLastVisibleTabIndex()
        {
            int nLeftIndex = sheetViews.Count - 1;
            for (; nLeftIndex >= 0; nLeftIndex--)
            {
                if (IsSheetShown(sheetViews[nLeftIndex]))
                {
                    break;
                }
            }
            return nLeftIndex;
        }

        /// <summary>
        /// Enables the timer that animates the focus indicator and the copy ranges.
        /// </summary>
        protected void StartPaintTimer()
        {
            // l1 is incremented on every call, even when no timer is created, for example while
            // suspendAnimations is set. StopPaintTimer decrements it only while a timer exists,
            // and stops the timer only once it is no longer above zero, so every start needs a
            // matching stop before the timer ends.
            l1++;
            // At most one paint timer exists at a time; a start while it is already running only
            // adds to l1.
            if (verticalScrollTimer == null && suspendAnimations == false)
            {
                verticalScrollTimer = new Timer();
                verticalScrollTimer.Interval = 100;
                verticalScrollTimer.Tick += OnPaintTimerTick;
                verticalScrollTimer.Start();
            }
        }

        /// <summary>
        /// Disables the timer that animates the focus indicator and the copy ranges.
        /// </summary>
        protected void StopPaintTimer()
        {
            if (verticalScrollTimer != null)
            {
                l1--;
                // While earlier StartPaintTimer calls are still unmatched, l1 stays above zero and
                // the timer keeps running.
                if (l1 > 0)
                {
                    return;
                }
                
                verticalScrollTimer.Stop();
                verticalScrollTimer.Tick -= OnPaintTimerTick;
                verticalScrollTimer = null;
                // dpiScaleCache is advanced on each painting tick and handed to an animated focus
                // renderer as its Position. Resetting it here means the next timer run starts that
                // count from zero again.
                dpiScaleCache = 0;
            }
        }

        /// <summary>
        /// Ticks at each timer interval.
        /// </summary>
        /// <param name="sender">Sender of this event.</param>
        /// <param name="e">An EvetnArgs that contains the event data.</param>
        private void OnPaintTimerTick(object sender, EventArgs e)
        {
            if (spreadControl == null)
            {
                return;
            }

            // Painting is skipped while resizing, dragging the viewport or cells, resizing rows,
            // while animations are suspended, once the control is disposed, and while ha is still
            // set from a pass in progress. A skipped tick does not advance dpiScaleCache.
            if (suspendAnimations == false && IsResizing == false && SkipFooterInvalidation == false && isDraggingViewport == false && isDragging == false && isResizingRow == false && spreadControl.IsDisposed == false && ha == false)
            {
                // ha is set for the length of the invalidate-and-update pass, so a tick that
                // arrives while spreadControl.Update is painting fails the check above and does
                // not start a second pass.
                ha = true;
                dpiScaleCache++;
                InvalidateChangedCellRanges();
                spreadControl.Update();
                ha = false;
            }
        }

        /// <summary>
        /// Collects the screen area of every range that an animated indicator may cover and
        /// invalidates it all at once. For each pair of row and column panes it builds paneRange
        /// from the pane's first and last row and column. It then passes the focus range, the
        /// active cell and the copy ranges to AccumulateDirtyRectangle, which grows dirtyBounds.
        /// When no copy ranges exist and a modeless form is showing, it passes the formula-editor
        /// ranges or the default selection instead.
        /// </summary>
        internal void InvalidateChangedCellRanges()
        {
            try
            {
                BoundsHolder dirtyBounds;
                GridLayout2 layout = GetViewportLayout(true);
                SheetView sheetView = GetSheetView();
                dirtyBounds.Bounds3 = Rectangle.Empty;
                IFormulaEditor2 fe;
                int viewportCount = sheetView.FrozenRowCount;
                int viewportCount2 = sheetView.FrozenColumnCount;
                IFocusIndicatorRenderer focusRenderer;
                IndexHolder rowPane;
                // Both pane loops run from -1 up to and including the layout's count. With
                // RowCount 2, for example, the row panes tried are -1, 0, 1 and 2.
                rowPane.Index = -1;

                while (rowPane.Index <= layout.RowCount)
                {
                    OffsetHolder columnPane;
                    columnPane.Offset = -1;

                    while (columnPane.Offset <= layout.ColumnCount)
                    {
                        RowSegmentList rows;
                        ColumnSegmentList columns;
                        rows = GetRowPane(rowPane.Index, true);
                        columns = GetColumnPane(columnPane.Offset, true);
                        // Panes that yield no rows or no columns are skipped, but both pane
                        // counters still advance.
                        if (rows != null && rows.Count != 0 && columns != null && columns.Count != 0)
                        {
                            int nColumn = (columns != null && columns.Count > 0) ? columns[0].Index : 0;
                            int nColumn2 = (columns != null && columns.Count > 0) ? columns[columns.Count - 1].Index : 0;
                            int nRow = (rows != null && rows.Count > 0) ? rows[0].Origin : 0;
                            int nRow2 = (rows != null && rows.Count > 0) ? rows[rows.Count - 1].Origin : 0;
                            // Pane 0 is widened back to the nearest visible column before its
                            // first column, but only when that first column is not index 0. The
                            // row check below does the same for rows.
                            if ((columnPane.Offset == 0) && (nColumn > 0))
                            {
                                nColumn = FindPreviousVisibleColumn(nColumn - 1, false, false);
                            }
                            if ((rowPane.Index == 0) && (nRow > 0))
                            {
                                nRow = FindPreviousVisibleRow(nRow - 1, false);
                            }
                            // Pane -1 is widened forward to the next visible row when the sheet
                            // has frozen rows and the pane does not already end at the last row.
                            // The column check below does the same using frozen columns.
                            if ((rowPane.Index == -1) && (viewportCount > 0) && (nRow2 < (sheetView.RowCount - 1)))
                            {
                                nRow2 = FindVisibleRow(nRow2 + 1, false);
                            }
                            if ((columnPane.Offset == -1) && (viewportCount2 > 0) && (nColumn2 < (sheetView.ColumnCount - 1)))
                            {
                                nColumn2 = GetVisibleColumn(nColumn2 + 1, false, false);
                            }
                            RangeHolder paneRange;
                            // Example: a pane showing rows 10 to 30 and columns 2 to 8, with no
                            // widening, gives CellRange(10, 2, 21, 7).
                            paneRange.Range = new CellRange(nRow, nColumn, (nRow2 - nRow) + 1, (nColumn2 - nColumn) + 1);
                            // The focus range and the active cell are passed with false; copy and
                            // selection ranges are passed with true.
                            CellRange range = GetFocusCellRange(false);
                            AccumulateDirtyRectangle(range, false, ref dirtyBounds, ref rowPane, ref columnPane, ref paneRange);
                            // The active cell is passed separately from the focus range. When it
                            // overlaps a merged cell, the merged area is used instead, so the
                            // whole merged block is covered.
                            range = new CellRange(sheetView.ActiveRowIndex, sheetView.ActiveColumnIndex, 1, 1);
                            GrapeCity.Spreadsheet.Reference merged = ((GrapeCity.Spreadsheet.LayoutManager)sheetView.Worksheet.Layout).FindOverlapMergedCell(range.Row,
                                range.Column, range.Row2, range.Column2);
                            if (merged.IsEmpty() == false)
                            {
                                range = new CellRange(merged);
                            }
                            AccumulateDirtyRectangle(range, false, ref dirtyBounds, ref rowPane, ref columnPane, ref paneRange);
                            // Copy ranges take precedence: when CopyCellRanges is non-null, the
                            // formula-editor and selection ranges are not added for this pane.
                            if (sheetView.CopyCellRanges != null)
                            {
                                for (int i = 0; i < sheetView.CopyCellRanges.Length; i++)
                                {
                                    range = sheetView.CopyCellRanges[i];
                                    AccumulateDirtyRectangle(range, true, ref dirtyBounds, ref rowPane, ref columnPane, ref paneRange);
                                }
                            }
                            else if (IsModelessFormShowing)
                            {
                                // A formula-editor range is added only if it belongs to this sheet
                                // view and the editor reports it as in the selection. Each
                                // reference can convert to several cell ranges, and each one is
                                // added.
                                IFormulaEditor2 formulaEditor = fe = FormulaEditor;
                                if ((fe != null) && (fe.SelectedRanges != null) && (fe.SelectedRanges.Length != 0))
                                {
                                    FormulaReference[] references = fe.SelectedRanges;
                                    for (int j = 0, n = references.Length; j < n; j++)
                                    {
                                        FormulaReference reference = references[j];
                                        if (reference.BelongsTo(sheetView) && fe.IsInSelection(reference))
                                        {
                                            CellRange[] ranges = reference.ToCellRanges(Owner);
                                            if ((ranges != null) && (ranges.Length != 0))
                                            {
                                                foreach (CellRange referenceRange in ranges)
                                                {
                                                    AccumulateDirtyRectangle(referenceRange, true, ref dirtyBounds, ref rowPane, ref columnPane, ref paneRange);
                                                }
                                            }
                                        }
                                    }
                                    // The editor's References are added as well, skipping any that
                                    // convert to an empty range.
                                    List<GrapeCity.CalcEngine.RangeReference> rangeReferences = fe.References;
                                    if ((rangeReferences != null) && (rangeReferences.Count > 0))
                                    {
                                        foreach (GrapeCity.CalcEngine.RangeReference rangeReference in rangeReferences)
                                        {
                                            range = new CellRange(rangeReference);
                                            if (range.IsEmpty() == false)
                                            {
                                                AccumulateDirtyRectangle(range, true, ref dirtyBounds, ref rowPane, ref columnPane, ref paneRange);
                                            }
                                        }
                                    }
                                }
                                else if ((DefaultSelectionModel != null) && (DefaultSelectionModel.Count != 0))
                                {
                                    // When the formula editor has no selected ranges, the default
                                    // selection model's ranges are added instead.
                                    foreach (CellRange selectionRange in DefaultSelectionModel)
                                    {
                                        AccumulateDirtyRectangle(selectionRange, true, ref dirtyBounds, ref rowPane, ref columnPane, ref paneRange);
                                    }
                                }
                            }
                        }
                        columnPane.Offset++;
                    }
                    rowPane.Index++;
                }
                focusRenderer = FocusRenderer;
                // The renderer gets the painting tick count from dpiScaleCache, so its Position
                // changes with every painting tick.
                if (focusRenderer is IAnimatedFocusIndicatorRenderer)
                {
                    ((IAnimatedFocusIndicatorRenderer)focusRenderer).Position = dpiScaleCache;
                }
                // The combined rectangle is invalidated in a single call, and nothing is
                // invalidated when no area was collected.
                if (!dirtyBounds.Bounds3.IsEmpty)
                {
                    Owner.Invalidate(dirtyBounds.Bounds3);
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Enables timer that fires tick event for determining scrolling state.
        /// </summary>
        protected void StartScrollTimer()
        {
            // The four frozen-edge flags are cleared only when a new timer is created, so calling
            // start again during an active scroll keeps the pane choice made by earlier ticks.
            if (horizontalScrollTimer == null)
            {
                leadingRowsFrozen = false;
                leadingColumnsFrozen = false;
                trailingRowsFrozen = false;
                trailingColumnsFrozen = false;

                horizontalScrollTimer = new Timer();
                horizontalScrollTimer.Interval = 100;
                horizontalScrollTimer.Tick += OnScrollTimerTick;
                horizontalScrollTimer.Start();
            }
        }

        /// <summary>
        /// Disables Scrlling timer to determine scrolling state.
        /// </summary>
        protected internal void StopScrollTimer()
        {
            // Stopping the timer also clears the frozen-edge flags, so the next auto-scroll picks
            // its panes from the drag state again.
            if (horizontalScrollTimer != null)
            {
                horizontalScrollTimer.Stop();
                horizontalScrollTimer.Tick -= OnScrollTimerTick;
                horizontalScrollTimer = null;
                leadingRowsFrozen = false;
                leadingColumnsFrozen = false;
                trailingRowsFrozen = false;
                trailingColumnsFrozen = false;
            }
        }

        /// <summary>
        /// Occurs when the appears elapsed at scroll timer.
        /// </summary>
        /// <param name="sender">Sender of this event.</param>
        /// <param name="e">An EvetnArgs that contains the event data.</param>
        private void OnScrollTimerTick(object sender, EventArgs e)
        {
            // While the active windowless object is a chart, the tick does nothing at all, not
            // even tab button repeats.
            if (spreadControl != null && spreadControl.ActiveWindowlessObject != null)
            {
                if (IsChartActive(spreadControl.ActiveWindowlessObject))
                {
                    return;
                }
            }
            // These record the row and column panes the auto-scroll used, so the chart-lock branch
            // can pass them to HandleMouseMove. Each stays -1 for an axis that no active drag
            // state covers.
            int nActiveRowPane = -1;
            int nActiveColumnPane = -1;
            try
            {
                SheetView sheetView = GetSheetView();
                if (sheetView == null || spreadControl == null || spreadControl.Disposing)
                {
                    return;
                }
                Point mousePos = spreadControl.PointToClient(Control.MousePosition);
                int num1;
                // The horizontal scroll bar's height divides the vertical overshoot and the
                // vertical bar's width divides the horizontal overshoot; the result sets how far
                // each tick scrolls.
                int max = GetHorizontalScrollBarHeight();
                int scrollAmount = GetVerticalScrollBarWidth();

                // Vertical auto-scroll runs only for the drag states listed here. columnSelecting
                // and columnGroupBar are not in this test, and isMouseRangeSelecting and
                // columnIndicatorActive are not in the horizontal test below.
                if ((isMouseRangeSelecting || cellSelecting || isDragDropActive || isCellEditLocked || isClipboardBusy || columnIndicatorActive || isInitialized2 || IsMovingRange || IsFormulaInputActive || IsChartUpdating || IsChartDragging || this.isChartLocked))
                {
                    // The row pane is chosen by priority. A frozen-edge flag set by an earlier
                    // tick wins first; next comes the pane stored by the first active drag state
                    // in the order written; -1 is used if none matches. Example: with only
                    // isDragDropActive set and no flag raised, dragRowPane is used.
                    int nViewportIndex = leadingRowsFrozen ? 0 :
                        trailingRowsFrozen ? GetRowViewportCount() - 1 : 
                        isMouseRangeSelecting ? rowSelectionStart : 
                        cellSelecting ? lastColumnSelectionFlags :
                        isDragDropActive ? dragRowPane : 
                        isCellEditLocked ? dragFillAnchorRow : 
                        columnIndicatorActive ? anchorViewIndex :
                        isInitialized2 || IsMovingRange || IsFormulaInputActive || IsChartUpdating || IsChartDragging ? MoveStartRow :
                        isChartLocked ? GetCurrentViewportInfo().ActiveRowPane : 
                        isClipboardBusy ? tableResizeStartRow : -1;
                    nActiveRowPane = nViewportIndex;

                    // The pointer's Y is compared against the chosen pane's top edge and height.
                    int viewportY = GetViewportY(nViewportIndex);
                    int viewportHeight = GetViewportHeight(nViewportIndex, true);

                    // If the chosen pane is -1 and the pointer is at or below its bottom,
                    // leadingRowsFrozen is set, so later ticks scroll pane 0 instead. Likewise, if
                    // the pane equals the viewport count and the pointer is above its top,
                    // trailingRowsFrozen is set, so later ticks use the last pane.
                    if (nViewportIndex == -1 && viewportY + viewportHeight <= mousePos.Y)
                    {
                        leadingRowsFrozen = true;
                    }
                    else if (nViewportIndex == GetRowViewportCount() && mousePos.Y < viewportY)
                    {
                        trailingRowsFrozen = true;
                    }
                    // No scrolling happens while IsSelectionStarted or IsSelectionFinalized is
                    // set, although the pane flags above are still updated.
                    if (IsSelectionStarted == false && IsSelectionFinalized == false)
                    {
                        int viewportTopRow = GetViewportTopRow(nViewportIndex);
                        if (mousePos.Y < viewportY)
                        {
                            // The step doubles for each full scroll-bar height the pointer is past
                            // the edge, up to 256 rows per tick. Example: with a bar height of 17
                            // and the pointer 40 pixels above the viewport, 40 / 17 = 2, so the
                            // top row moves 4 rows up, clamped at row 0 and adjusted to a visible
                            // row.
                            num1 = 1 << Math.Min(8, (viewportY - mousePos.Y) / max);
                            int nTopRowInView = FindPreviousVisibleRow(Math.Max(viewportTopRow - num1, 0), false);
                            // If a SheetAutoScrolling handler returns true, the scroll is
                            // cancelled and the timer stopped, which ends further ticks for this
                            // drag and any tab button repeat.
                            if (spreadControl.RaiseSheetAutoScrolling(viewportTopRow, -1, nTopRowInView, -1, nViewportIndex, -2))
                            {
                                StopScrollTimer();
                                return;
                            }
                            // The new top row is clamped to at least 0 before it is applied.
                            SetViewportTopRow(nViewportIndex, Math.Max(0, nTopRowInView), false);
                        }
                        else if ((viewportY + viewportHeight) <= mousePos.Y)
                        {
                            // Scrolling down mirrors this, using the distance below the viewport's
                            // bottom and clamping to the sheet's last row.
                            num1 = 1 << Math.Min(8, (mousePos.Y - (viewportY + viewportHeight)) / max);
                            int nTopRowInView = FindVisibleRow(Math.Min(viewportTopRow + num1, sheetView.RowCount - 1), false);
                            if (spreadControl.RaiseSheetAutoScrolling(viewportTopRow, -1, nTopRowInView, -1, nViewportIndex, -2))
                            {
                                StopScrollTimer();
                                return;
                            }
                            SetViewportTopRow(nViewportIndex, Math.Min(nTopRowInView, sheetView.RowCount - 1), false);
                        }
                    }
                }
                if ((columnSelecting || cellSelecting || isDragDropActive || isCellEditLocked || isClipboardBusy || columnGroupBar || isInitialized2 || IsMovingRange || IsFormulaInputActive || IsChartUpdating || IsChartDragging || this.isChartLocked))
                {
                    // The column pane is chosen by the same priority as the row pane, using the
                    // column-side field of each drag state.
                    int nViewportIndex =
                        leadingColumnsFrozen ? 0 :
                        trailingColumnsFrozen ? GetColumnViewportCount() - 1 : 
                        columnSelecting ? columnSelectionStart : 
                        cellSelecting ? lastMouseRow : 
                        isDragDropActive ? dragColumnPane : 
                        isCellEditLocked ? dragFillAnchorColumn :
                        columnGroupBar ? columnGroupAnchor :
                        isInitialized2 || IsMovingRange || IsFormulaInputActive || IsChartUpdating || IsChartDragging ? MoveStartColumn :
                        isChartLocked ? GetCurrentViewportInfo().ActiveColumnPane :
                        isClipboardBusy ? tableResizeStartColumn : -1;
                    nActiveColumnPane = nViewportIndex;

                    int viewportX = GetViewportX(nViewportIndex);
                    int viewportWidth = GetViewportWidth(nViewportIndex, true);
                    // In right-to-left layout the screen sides swap roles: a pointer left of the
                    // viewport scrolls forward to higher columns, a pointer right of it scrolls
                    // back, and the frozen-edge tests swap sides in the same way.
                    bool rightOrDown = IsRightToLeftLayout();

                    if (nViewportIndex == -1 &&
                        ((rightOrDown && mousePos.X < viewportX) ||
                         (!rightOrDown && (viewportX + viewportWidth) <= mousePos.X)))
                    {
                        leadingColumnsFrozen = true;
                    }
                    else if ((nViewportIndex == GetColumnViewportCount()) &&
                        ((rightOrDown && (viewportX + viewportWidth) <= mousePos.X) ||
                         (!rightOrDown && mousePos.X < viewportX)))
                    {
                        trailingColumnsFrozen = true;
                    }

                    if (IsSelectionChanged == false && IsSelectionFinalized == false)
                    {
                        int nLeftColumnInView = GetViewportLeftColumn(nViewportIndex);
                        if (mousePos.X < viewportX)
                        {
                            // Uses the same doubling as rows, divided by the vertical bar width.
                            // Example: with a width of 17 and the pointer 60 pixels past the edge,
                            // 60 / 17 = 3 gives a step of 8 columns.
                            num1 = 1 << Math.Min(8, (viewportX - mousePos.X) / scrollAmount);
                            int num3 = Math.Max(0, GetViewportLeftColumn(nViewportIndex) - num1);
                            int num4 = Math.Min(GetViewportLeftColumn(nViewportIndex) + num1, sheetView.ColumnCount - 1);
                            // Left-to-right scrolls back to a visible column found from num3.
                            // Right-to-left moves forward to a visible column found from num4,
                            // clamped to the last column.
                            int newLeftColumn = rightOrDown ?
                                Math.Min(GetVisibleColumn(num4, false, false), sheetView.ColumnCount - 1) :
                                Math.Max(0, FindPreviousVisibleColumn(num3, false, false));
                            if (spreadControl.RaiseSheetAutoScrolling(-1, nLeftColumnInView, -1, newLeftColumn, -2, nViewportIndex))
                            {
                                StopScrollTimer();
                                return;
                            }
                            SetViewportLeftColumn(nViewportIndex, newLeftColumn, false);
                        }
                        else if ((viewportX + viewportWidth) <= mousePos.X)
                        {
                            // Going past the far edge mirrors this, with the direction reversed
                            // again for right-to-left layout.
                            num1 = 1 << Math.Min(8, (mousePos.X - (viewportX + viewportWidth)) / scrollAmount);
                            int num3 = Math.Max(0, GetViewportLeftColumn(nViewportIndex) - num1);
                            int num4 = Math.Min(GetViewportLeftColumn(nViewportIndex) + num1, sheetView.ColumnCount - 1);
                            int newLeftColumn = rightOrDown ?
                                Math.Max(0, FindPreviousVisibleColumn(num3, false, false)) :
                                Math.Min(GetVisibleColumn(num4, false, false), sheetView.ColumnCount - 1);
                            if (spreadControl.RaiseSheetAutoScrolling(-1, nLeftColumnInView, -1, newLeftColumn, -2, nViewportIndex))
                            {
                                StopScrollTimer();
                                return;
                            }
                            SetViewportLeftColumn(nViewportIndex, newLeftColumn, false);
                        }
                    }
                }

                // After any scrolling, at most one continuation receives the current pointer
                // position, chosen in the order written. The active drag is thus updated against
                // the scrolled viewport without any real mouse move.
                if (isInitialized2)
                {
                    ContinueFormulaCellRangeResizing(mousePos.X, mousePos.Y);
                }
                else if (IsMovingRange)
                {
                    ContinueFormulaCellRangeMoving(mousePos.X, mousePos.Y);
                }
                else if (IsFormulaInputActive)
                {
                    SelectFormulaCell(mousePos.X, mousePos.Y);
                }
                else if (IsChartUpdating)
                {
                    UpdateChartIndicatorDrag(mousePos.X, mousePos.Y);
                }
                else if (IsChartDragging)
                {
                    MoveChartIndicator(mousePos.X, mousePos.Y);
                }
                else if (isMouseRangeSelecting)
                {
                    UpdateDragSelection(mousePos.X, mousePos.Y);
                }
                else if (columnSelecting)
                {
                    ContinueColumnSelecting(mousePos.X, mousePos.Y);
                }
                else if (cellSelecting)
                {
                    ContinueCellSelecting(mousePos.X, mousePos.Y);
                }
                else if (isDragDropActive)
                {
                    ContinueDragDropping(mousePos.X, mousePos.Y);
                }
                else if (isCellEditLocked)
                {
                    ContinueDragFilling(mousePos.X, mousePos.Y);
                }
                else if (isClipboardBusy)
                {
                    ContinueTableResizing(mousePos.X, mousePos.Y);
                }
                else if (this.isChartLocked)
                {
                    // MouseProcessingSkipped is saved and restored around the synthetic mouse move so this
                    // timer-driven call does not change it.
                    bool bFirstFoucs = spreadControl.MouseProcessingSkipped;
                    int nRow = FindRowViewportAt(mousePos.Y);
                    int nColumn = FindColumnViewportAt(mousePos.X);
                    // The panes chosen by the auto-scroll are passed along with a synthetic move
                    // built from the current mouse buttons and pointer position.
                    HandleMouseMove(nActiveRowPane, nActiveColumnPane, new MouseEventArgs(Control.MouseButtons, 0, mousePos.X, mousePos.Y, 0));
                    spreadControl.MouseProcessingSkipped = bFirstFoucs;
                }
                else if (buttonPressed)
                {
                    // Tab button repeats run only when none of the drag states above is active.
                    RepeatTabButtonAction();
                }
            }
            catch (ObjectDisposedException)
            {
                // If the control is disposed during a tick, the timer is stopped so it does not
                // keep firing.
                StopScrollTimer();
            }
        }

        /// <summary>
        /// HitTestWidth and HitTestHeight simply forward to RESIZE_WIDTH and RESIZE_HEIGHT.
        /// </summary>
        private int HitTestWidth
        {
            get { return RESIZE_WIDTH; }
        }

        private int HitTestHeight
        {
            get { return RESIZE_HEIGHT; }
        }

        private int RESIZE_HEIGHT
        {
            get
            {
                // Resize hit-test sizes come from the active skin, with 3 pixels used when no
                // control is attached.
                if (spreadControl == null)
                {
                    return 3;
                }
                return spreadControl.ActiveSkin.ResizeHeight;
            }
        }

        private int RESIZE_WIDTH
        {
            get
            {
                if (spreadControl == null)
                {
                    return 3;
                }
                return spreadControl.ActiveSkin.ResizeWidth;
            }
        }
        /// <summary>
        /// Both accessors read and write CellTypeRegistry, and setting the current value again does
        /// nothing. A change raises the changing event, resets the mouse state of the outgoing view
        /// and invalidates its focus range, then switches the field and raises the changed event.
        /// It then sets the IME mode, invalidates the new view's focus range and applies the IME
        /// mode. Invalidating both views lets the focus indicator be erased from the old view and
        /// drawn in the new one.
        /// </summary>
        internal SpreadView activeSpreadView
        {
            get { return CellTypeRegistry; }
            set
            {
                if (CellTypeRegistry != value)
                {
                    if (this.spreadControl != null)
                    {
                        this.spreadControl.RaiseActiveSpreadViewChanging();
                    }
                    if (activeSpreadView != null)
                    {
                        activeSpreadView.ResetMouseState();
                    }
                    // A view whose ActiveSheetIndex is -1 has no focus range invalidated.
                    if (CellTypeRegistry != null && CellTypeRegistry.ActiveSheetIndex != -1)
                    {
                        CellTypeRegistry.InvalidateFocusCellRange(spreadControl.FocusCellMode);
                    }
                    CellTypeRegistry = value;
                    if (this.spreadControl != null)
                    {
                        this.spreadControl.RaiseActiveSpreadViewChanged();
                    }
                    SetAutoImeMode();
                    if (CellTypeRegistry.ActiveSheetIndex != -1)
                    {
                        CellTypeRegistry.InvalidateFocusCellRange(spreadControl.FocusCellMode);
                    }

                    ApplyImeMode();
                }
            }
        }

        /// <summary>
        /// Handles a mouse press in this view. Chart sheets and missing views return at once.
        /// Otherwise it offers a collapsed first row for resizing, then row or column resize
        /// handles, and failing those raises click events and moves the active cell to the first
        /// visible cell, choosing the selection by modifier keys.
        /// </summary>
        private void HandleMouseDown(MouseEventArgs e)
        {
            bool bCheckVisible = false;
            SheetView sheetView = GetSheetView();
            if (sheetView == null || (spreadControl == null) || sheetView.IsChartsheet)
            {
                return;
            }
            CancelShapeEditing();
            // keepAnchor is true whenever edit mode is not permanent, so anchorIndex and the hit
            // caches survive; in permanent edit mode they are cleared as well.
            ResetSelectionState(!EditModePermanentInternal);
            // The Protect legacy behaviour enables resizing regardless of locks. Otherwise, row
            // and column resizing need design behaviour or the matching format lock to be open.
            bool bProtect = (sheetView.Worksheet.WorkbookImpl.LegacyBehaviors & LegacyBehaviors.Protect) != 0;
            bool bRowResize = bProtect || spreadControl.IsDesignBehaviorEnabled || IsSheetUnlockedFor(sheetView.Worksheet, GrapeCity.Spreadsheet.WorksheetLocks.FormatRows);
            bool bColumnResize = bProtect || spreadControl.IsDesignBehaviorEnabled || IsSheetUnlockedFor(sheetView.Worksheet, GrapeCity.Spreadsheet.WorksheetLocks.FormatColumns);
            // Because && binds tighter than ||, this is true when Protect is set or when both the
            // Objects and the SelectUnlockedCells checks pass; design behaviour plays no part.
            bool bTableResize = bProtect || IsSheetUnlockedFor(sheetView.Worksheet, GrapeCity.Spreadsheet.WorksheetLocks.Objects)
                && IsSheetUnlockedFor(sheetView.Worksheet, GrapeCity.Spreadsheet.WorksheetLocks.SelectUnlockedCells);

            if ((Parent != null) && (e.Button == System.Windows.Forms.MouseButtons.Left))
            {
                // Finds the first row that is visible and either has height or is sizeable. If
                // that row has zero height, a resize hit-test in pane 0 lets the user drag it
                // open; any other first row ends the search. Example: row 0 hidden and row 1
                // visible, sizeable and of height 0 lead to a resize test at e.Y.
                for (int i = 0; i < sheetView.RowCount; i++)
                {
                    if (sheetView.GetRowVisible(i) == false || ((sheetView.GetRowHeight(i) == 0) && (sheetView.GetRowSizeable(i) == false)))
                    {
                        continue;
                    }
                    else if (sheetView.GetRowHeight(i) == 0)
                    {
                        // Without a hit, or without row-resize permission, the loop stops and
                        // normal handling continues.
                        BandRange hitBand = HitTestRowResize(0, e.Y);
                        if ((hitBand == null) || (bRowResize == false))
                        {
                            break;
                        }
                        StartRowResize(0, hitBand.Origin, e.Y);
                        return;
                    }
                    else
                    {
                        break;
                    }
                }
            }

            // Row resize handles are checked before column handles, and a handle is used only when
            // the matching permission holds. A press on a handle with any button other than left
            // returns without doing anything.
            BandRange rowHandle = FindRowResizeHandle(e.Y);
            ColumnSegment columnHandle = FindColumnResizeHandle(e.X);
            if (rowHandle != null && bRowResize)
            {
                if (e.Button != System.Windows.Forms.MouseButtons.Left)
                {
                    return;
                }
                StartRowResize(-2, rowHandle.Origin, e.Y);
            }
            else if (columnHandle != null && bColumnResize)
            {
                if (e.Button != System.Windows.Forms.MouseButtons.Left)
                {
                    return;
                }
                StartColumnResizing(-2, columnHandle.Index, e.X);
            }
            else if (bTableResize)
            {
                bool bRet = false;
                int nR, nC;
                // With table corners allowed, the click event carries the Origin and Index found
                // under the pointer, or -1 where none is found; otherwise it reports 0, 0.
                if (sheetView.AllowTableCorner)
                {
                    BandRange cornerRow = FindRowPane(e.Y);
                    ColumnSegment cornerColumn = FindColumnPane(e.X);
                    int nTableCornerRow = cornerRow != null ? cornerRow.Origin : -1;
                    int nTableCornerColumn = cornerColumn != null ? cornerColumn.Index : -1;
                    // More than one click raises the double-click event, exactly one click raises
                    // the click event, and zero clicks raise neither.
                    if (e.Clicks > 1)
                    {
                        bRet = spreadControl.RaiseCellDoubleClick(this, nTableCornerRow, nTableCornerColumn,
                            e.X, e.Y, e.Button,
                            true, true, false, nTableCornerRow, nTableCornerColumn);
                    }
                    else if (e.Clicks == 1)
                    {
                        bRet = spreadControl.RaiseCellClick(this, nTableCornerRow, nTableCornerColumn,
                            e.X, e.Y, e.Button,
                            true, true, false, nTableCornerRow, nTableCornerColumn);
                    }
                }
                else
                {
                    if (e.Clicks > 1)
                    {
                        bRet = spreadControl.RaiseCellDoubleClick(this, 0, 0, e.X, e.Y, e.Button, true, true, false, 0, 0);
                    }
                    else if (e.Clicks == 1)
                    {
                        bRet = spreadControl.RaiseCellClick(this, 0, 0, e.X, e.Y, e.Button, true, true, false, 0, 0);
                    }
                }
                // If a handler returns true, or the button is not the left one, the press ends
                // here with no change to the selection.
                if (bRet || e.Button != System.Windows.Forms.MouseButtons.Left)
                {
                    return;
                }
                // In permanent edit mode, the press only gives focus to the control.
                if (EditModePermanentInternal)
                {
                    if (spreadControl.ContainsFocus == false)
                    {
                        spreadControl.Focus();
                    }
                    return;
                }
                // Cell editing and filter bar editing must both end successfully first; if either
                // refuses, nothing else changes.
                if (StopCellEditing() == false)
                {
                    return;
                }
                if (StopFilterBarEditing() == false)
                {
                    return;
                }
                // The target cell is the first visible row and column of the sheet.
                nR = FindVisibleRow(0, false);
                nC = GetVisibleColumn(0, false, false);
                if (sheetView.RowCount > 0 && sheetView.ColumnCount > 0)
                {
                    if (sheetView.ActiveColumnIndex != nC || sheetView.ActiveRowIndex != nR)
                    {
                        // LeaveCell is raised only when all of these hold: the active cell will
                        // move, no modeless form is showing, Shift alone is not held, sheet-level
                        // selection is allowed, the mode is Normal or ReadOnly, and row and column
                        // visibility data are available.
                        if (!IsModelessFormShowing && Control.ModifierKeys != Keys.Shift)
                        {
                            if ((SelectionBlockOptionsInternal & SelectionBlockOptions.Sheet) == SelectionBlockOptions.Sheet)
                            {
                                if (OperationMode == OperationMode.Normal || OperationMode == OperationMode.ReadOnly)
                                {
                                    if (sheetView.IsColumnVisibleAvailable && sheetView.IsRowVisibleAvailable)
                                    {
                                        int toRow = nR, toColumn = nC;
                                        bCheckVisible = true;
                                        // A handler can cancel the move by returning true, or
                                        // redirect it by changing toRow or toColumn. A redirect
                                        // starts cell selection at the new cell and raises
                                        // EnterCell at once, skipping the sheet selection below.
                                        // bCheckVisible records that EnterCell is still owed on
                                        // the normal path.
                                        bRet = spreadControl.RaiseLeaveCell(this, sheetView.ActiveRowIndex, sheetView.ActiveColumnIndex, ref toRow, ref toColumn);
                                        if (bRet)
                                        {
                                            return;
                                        }
                                        else if (toColumn != nC || toRow != nR)
                                        {
                                            StartCellSelecting(GetActiveRowPaneIndex(), GetActiveColumnPaneIndex(), toRow, toColumn);
                                            spreadControl.RaiseEnterCell(this, sheetView.ActiveRowIndex, sheetView.ActiveColumnIndex);
                                            return;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // The top-left viewport is made active before any selection is applied.
                SetActiveViewportInternal(0, 0, true);

                IFormulaEditor2 formulaEditor = FormulaEditor;
                if (formulaEditor != null && formulaEditor.CanCopy == true)
                {
                    // When AllowInputingFormulas is set, a modeless form is showing and the
                    // editor's selection unit is Row or Column, the formula range is left alone
                    // and the pending EnterCell is dropped. Otherwise, a formula selection starts
                    // at 0, 0.
                    if (AllowInputingFormulas && IsModelessFormShowing && (formulaEditor.SelectionUnit == Model.SelectionUnit.Row || formulaEditor.SelectionUnit == Model.SelectionUnit.Column))
                    {
                        // Should not change formula range.
                        bCheckVisible = false;
                    }
                    else
                    {
                        StartFormulaSelection(0, 0, -1, -1);
                    }
                }
                else if (OperationMode == OperationMode.Normal || OperationMode == OperationMode.ReadOnly)
                {
                    if ((SelectionBlockOptionsInternal & SelectionBlockOptions.Sheet) == SelectionBlockOptions.Sheet)
                    {
                        // The selection changes only when the modifier is exactly Control or none
                        // at all. Control adds the range (-1, -1, -1, -1) and no modifier replaces
                        // the selection with it; both then make the first visible cell active. Any
                        // other key combination, including Shift, leaves the selection and the
                        // active cell unchanged.
                        switch (Control.ModifierKeys)
                        {
                            case Keys.Control:
                                {
                                    // The selection model is changed only when no modeless form is
                                    // showing, or when the data model supports names and
                                    // parentView2 is null. The active cell moves in either case.
                                    if (!IsModelessFormShowing || (sheetView.DataModel is Model.INameSupport && parentView2 == null))
                                    {
                                        bool bAddNew = true;
                                        if (sheetView.SelectionModel is Model.INotifySelectionChanged)
                                        {
                                            // A model implementing INotifySelectionChanged reports
                                            // whether a range was really added, and
                                            // SelectionChanged is raised only in that case, with
                                            // the model's last range. Any other model is always
                                            // treated as changed.
                                            bAddNew = ((Model.INotifySelectionChanged)sheetView.SelectionModel).AddSelection(-1, -1, -1, -1);
                                        }
                                        else
                                        {
                                            sheetView.SelectionModel.AddSelection(-1, -1, -1, -1);
                                        }
                                        if (bAddNew)
                                        {
                                            Owner.RaiseSelectionChanged(this, sheetView.SelectionModel[sheetView.SelectionModel.Count - 1]);
                                        }
                                    }
                                    sheetView.SetActiveCell(nR, nC, false);
                                    break;
                                }
                            case Keys.None:
                                {
                                    if (!IsModelessFormShowing || (sheetView.DataModel is Model.INameSupport && parentView2 == null))
                                    {
                                        bool bNewSet = true;
                                        if (sheetView.SelectionModel is Model.INotifySelectionChanged)
                                        {
                                            bNewSet = ((Model.INotifySelectionChanged)sheetView.SelectionModel).SetSelection(-1, -1, -1, -1);
                                        }
                                        else
                                        {
                                            sheetView.SelectionModel.SetSelection(-1, -1, -1, -1);
                                        }
                                        if (bNewSet)
                                        {
                                            Owner.RaiseSelectionChanged(this, sheetView.SelectionModel[sheetView.SelectionModel.Count - 1]);
                                        }
                                    }
                                    sheetView.SetActiveCell(nR, nC, false);
                                    break;
                                }

                        }
                    }
                }
                // Raises the owed EnterCell for the normal path, after the active cell has moved.
                if (bCheckVisible)
                {
                    spreadControl.RaiseEnterCell(this, sheetView.ActiveRowIndex, sheetView.ActiveColumnIndex);
                }
            }


            // In permanent edit mode, the paths that get this far end by giving focus to the
            // control.
            if (EditModePermanentInternal && spreadControl.ContainsFocus == false)
            {
                spreadControl.Focus();
            }
        }

        /// <summary>
        /// Works like HandleMouseDown but never changes the selection. Only a right press cancels
        /// shape editing, a collapsed first row can be resized, resize handles are honoured, and
        /// otherwise the click or double-click event is raised with 0, 0.
        /// </summary>
        private void HandleHeaderMouseDown(MouseEventArgs e)
        {
            SheetView sheetView = GetSheetView();
            if (sheetView == null || spreadControl == null)
            {
                return;
            }
            if (e.Button == System.Windows.Forms.MouseButtons.Right)
            {
                CancelShapeEditing();
            }
            bool bProtect = (sheetView.Worksheet.WorkbookImpl.LegacyBehaviors & LegacyBehaviors.Protect) != 0;
            // A single permission, based on the FormatColumns lock, gates both row and column
            // resizing in this handler.
            bool bTableResize = bProtect || spreadControl.IsDesignBehaviorEnabled || IsSheetUnlockedFor(sheetView.Worksheet, GrapeCity.Spreadsheet.WorksheetLocks.FormatColumns);
            ResetSelectionState(!EditModePermanentInternal);

            if ((Parent != null) && (e.Button == System.Windows.Forms.MouseButtons.Left))
            {
                for (int i = 0; i < sheetView.RowCount; i++)
                {
                    if (sheetView.GetRowVisible(i) == false || ((sheetView.GetRowHeight(i) == 0) && (sheetView.GetRowSizeable(i) == false)))
                    {
                        continue;
                    }
                    else if (sheetView.GetRowHeight(i) == 0)
                    {
                        BandRange hitBand = HitTestRowResize(0, e.Y);
                        if ((hitBand == null) || (bTableResize == false))
                        {
                            break;
                        }
                        StartRowResize(0, hitBand.Origin, e.Y);
                        return;
                    }
                    else
                    {
                        break;
                    }
                }
            }
            // Row handles are found with FindRowResizeHandleAt and resized with -3 as the first
            // argument, where HandleMouseDown uses FindRowResizeHandle and -2.
            BandRange rowHandle = FindRowResizeHandleAt(e.Y);
            ColumnSegment columnHandle = FindColumnResizeHandle(e.X);
            if (rowHandle != null && bTableResize)
            {
                if (e.Button != System.Windows.Forms.MouseButtons.Left)
                {
                    return;
                }
                StartRowResize(-3, rowHandle.Origin, e.Y);

            }
            else if (columnHandle != null && bTableResize)
            {
                if (e.Button != System.Windows.Forms.MouseButtons.Left)
                {
                    return;
                }
                StartColumnResizing(-2, columnHandle.Index, e.X);
            }
            else
            {
                // Only the click events remain here; this handler never moves the active cell.
                bool bret = false;
                if (e.Clicks > 1)
                {
                    bret = spreadControl.RaiseCellDoubleClick(this, 0, 0, e.X, e.Y, e.Button, false, true, true, 0, 0);
                }
                else if (e.Clicks == 1)
                {
                    bret = spreadControl.RaiseCellClick(this, 0, 0, e.X, e.Y, e.Button, false, true, true, 0, 0);
                }
                if (bret || e.Button != System.Windows.Forms.MouseButtons.Left)
                {
                    return;
                }

            }
            if (EditModePermanentInternal && spreadControl.ContainsFocus == false)
            {
                spreadControl.Focus();
            }
        }

        /// <summary>
        /// Does the full reset: the hover and boundary caches, plus the anchor and the cached hit
        /// cell.
        /// </summary>
        private void ResetMouseState()
        {
            ResetSelectionState(false);
        }

        /// <summary>
        /// Calls InvalidateHoveredHeader, then sets the cached row and column indices to -1 and the
        /// boundaries to -2. With keepAnchor false, it also sets anchorIndex and the cached hit
        /// cell to -1 and cachedValid to true.
        /// </summary>
        internal void ResetSelectionState(bool keepAnchor)
        {
            InvalidateHoveredHeader();
            cachedRowIndex = -1;
            cachedColumnIndex = -1;
            cachedRowBoundary = -2;
            cachedColumnBoundary = -2;
            if (!keepAnchor)
            {
                anchorIndex = -1;
                cachedValid = true;
                cachedHitRow = -1;
                cachedHitColumn = -1;
            }
        }

        /// <summary>
        /// Stores row and anchor as the cached row and anchor; a row of 0 or more also resets the
        /// other hit caches. When the last selected range has Column -1, a Row of -1 there forces
        /// the cached row to -1, and a row inside that range is moved to the range's last row.
        /// </summary>
        private void UpdateLeftTabState(SheetView sheet, int row, int anchor)
        {
            InvalidateHoveredHeader();
            if (row > -1)
            {
                cachedValid = true;
                cachedHitRow = -1;
                cachedHitColumn = -1;
                cachedColumnIndex = -1;
                cachedRowBoundary = -2;
            }
            cachedRowIndex = -1;
            cachedRowIndex = row;
            if (sheet != null && sheet.SelectionModel.Count > 0)
            {
                CellRange lastRange = sheet.SelectionModel[sheet.SelectionModel.Count - 1];
                if (lastRange != null && lastRange.Column == -1)
                {
                    if (lastRange.Row == -1)
                    {
                        cachedRowIndex = -1;
                    }
                    else if (cachedRowIndex >= lastRange.Row && cachedRowIndex <= (lastRange.Row + lastRange.RowCount - 1))
                    {
                        // Example: the last range has Row 4, RowCount 3 and Column -1, and row is
                        // 5. Since 5 lies within rows 4 to 6, the cached row becomes 6.
                        cachedRowIndex = (lastRange.Row + lastRange.RowCount - 1);
                    }
                }
            }
            // anchorIndex is set in every case, after the row adjustment.
            anchorIndex = anchor;
        }
    }
}
