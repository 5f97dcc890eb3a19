/*
 * Tracks the mouse over a spread view: a press on a sheet tab becomes a drag that picks a drop
 * position and asks the owner whether the sheet may move there. It also finds the nested child
 * view under a point, clears hover highlights and tips when the pointer leaves, and scans group
 * rows for boundaries, footers and group rows. UpdateTabDragCursor keeps drag state across calls
 * in IsMouseTracking, dropTabIndex, cachedTop and isDropBlocked. It scrolls the tab strip by
 * changing leftTab and then fetches the tab layout again. A drag can only start once dragStartX,
 * dragStartY and dragSourceTab hold the press position and the source sheet.
 */
namespace FarPoint.Win.Spread
{
    public partial class SpreadView : System.Runtime.Serialization.ISerializable, System.IDisposable, IPageLayoutMetrics
    {
        /// <summary>
        /// Sets the cursor for each mouse move. A row resize handle inside the content area takes
        /// priority. Otherwise it may start or continue a sheet tab drag, and while the drag is
        /// tracked it returns early. With no drag it falls through to the default cursor, tab text
        /// tips and hiding any active cell note.
        /// </summary>
        internal void UpdateTabDragCursor(System.Windows.Forms.MouseEventArgs e)
        {
            // Cleared first so the flag is true only when this move actually lands on a resize
            // handle.
            isOverSplitter = false;
            GridLayout2 viewLayout = GetViewportLayout(true);

            // The handle search runs only when X lies strictly right of LeftEdge and at most
            // LeftEdge + ContentWidth; elsewhere splitter stays null.
            BandRange splitter = e.X > viewLayout.LeftEdge && e.X <= viewLayout.LeftEdge + viewLayout.ContentWidth ? FindRowResizeHandleInRange(e.Y, true) : null;
            if (splitter != null)
            {
                this.spreadControl.Cursor = horizontalSplitCursor != null ? horizontalSplitCursor : System.Windows.Forms.Cursors.HSplit;
                if (toolTip.Visible)
                {
                    HideTextTip();
                }
                isOverSplitter = true;
                return;
            }

            try
            {
                // The system drag threshold keeps small jitter after a press from starting a drag.
                int x = System.Windows.Forms.SystemInformation.DragSize.Width;
                // Equality means Ctrl must be the only modifier held; Ctrl+Shift does not count.
                bool ctrlPressed = (System.Windows.Forms.Control.ModifierKeys == System.Windows.Forms.Keys.Control);

                if (!canAddSheet && !columnGroupBar && !columnIndicatorActive && AllowSheetMoveInternal)
                {
                    // With a single sheet view, a drag can start only while Ctrl is held.
                    if (ctrlPressed || (sheetViews.Count > 1))
                    {
                        if (!IsMouseTracking && ((e.Button & System.Windows.Forms.MouseButtons.Left) == System.Windows.Forms.MouseButtons.Left))
                        {
                            // Uses the larger of the X and Y offsets from the press point. For
                            // example, press (100,50), move (103,55) and threshold 4 give max(3,5)
                            // = 5 > 4, so the drag starts.
                            if (System.Math.Max(System.Math.Abs(e.X - dragStartX), System.Math.Abs(e.Y - dragStartY)) > x)
                            {
                                if (!isChartLocked && !IsMouseSimulating)
                                {
                                    TabLayoutMap tab = GetDrawingLayer();
                                    TabLayoutBounds lay = tab.FindBarRing(dragSourceTab);
                                    if (lay != null)
                                    {
                                        UpdateTabCursor(ctrlPressed);

                                        // Capture keeps move events arriving even when the pointer
                                        // leaves the control during the drag.
                                        this.spreadControl.Capture = true;
                                        // Tracking begins only if a pending cell edit can be
                                        // ended. Setting cachedTop to -1 makes the first tracked
                                        // move raise the owner's drag event.
                                        if (isEditingTab && (!EditMode || StopCellEditing()))
                                        {
                                            IsMouseTracking = true;
                                            cachedTop = -1;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                if (IsMouseTracking)
                {
                    TabLayoutMap tab = GetDrawingLayer();
                    TabLayoutBounds button = tab.GetBarRing(0);
                    // The insert-sheet tab is not a drop target, so it is removed from the count
                    // of tabs searched.
                    int num = tab.CountOfBars;
                    if (TabStripInsertTab)
                    {
                        num--;
                    }
                    // Starts from the last accepted drop index, which stays in use when no branch
                    // below assigns one.
                    int num2 = dropTabIndex;

                    GridLayout2 size = GetViewportLayout(true);
                    // Outside the viewport the cursor shows No and the drag stays tracked, but no
                    // drop position or event is computed for this move.
                    if (e.X < 0 || e.X > size.ViewportWidth || e.Y < 0 || e.Y > size.ViewportHeight)
                    {
                        this.spreadControl.Cursor = System.Windows.Forms.Cursors.No;
                        InvalidateAndEnsureTabVisible();
                    }
                    else
                    {
                        TabLayoutBounds button3 = tab.GetBarRing(num - 1);
                        if (IsLeftToRight())
                        {
                            if (e.X < button.X)
                            {

                                // Scrolls back to the nearest earlier sheet that is shown,
                                // skipping hidden ones. If none is shown, leftTab stays put but
                                // the layout is still rebuilt.
                                if (leftTab > 0)
                                {
                                    for (int tabIndex = leftTab - 1; tabIndex >= 0; tabIndex--)
                                    {
                                        if (this.IsSheetShown(this.Sheets[tabIndex]))
                                        {
                                            leftTab = tabIndex;
                                            break;
                                        }
                                    }
                                    InvalidateSheetLayout();
                                    InvalidateAndEnsureTabVisible();
                                    // leftTab changed, so the cached tab layout and count are
                                    // stale and must be fetched again before indexing tabs.
                                    tab = GetDrawingLayer();
                                    num = TabStripInsertTab ? tab.CountOfBars - 1 : tab.CountOfBars;
                                }
                                num2 = 0;
                            }
                            else if (e.X > button3.X + button3.Width)
                            {
                                // Scrolls forward one sheet only when the last tab is visible and
                                // leftTab is not already the last sheet. The drop index then
                                // points past the last tab.
                                if (button3.Visible && leftTab < this.Sheets.Count - 1)
                                {
                                    leftTab++;
                                    InvalidateSheetLayout();
                                    InvalidateAndEnsureTabVisible();

                                    tab = GetDrawingLayer();
                                    num = TabStripInsertTab ? tab.CountOfBars - 1 : tab.CountOfBars;
                                }
                                num2 = num;
                            }
                            else
                            {
                                // Linear scan for the tab whose [X, X+Width) span holds the
                                // pointer. If none matches, num2 ends equal to num, which means
                                // after the last tab.
                                num2 = 0;
                                while (num2 < num)
                                {
                                    button = tab.GetBarRing(num2);
                                    if (button.X <= e.X && e.X < button.X + button.Width)
                                    {
                                        break;
                                    }
                                    num2++;
                                }
                            }
                        }
                        else if (e.X > button.X + button.Width)
                        {
                            // In right-to-left layout the first tab sits rightmost, so moving past
                            // its right edge scrolls back one sheet and targets position 0.
                            if (leftTab > 0)
                            {
                                leftTab--;
                                InvalidateSheetLayout();
                                InvalidateAndEnsureTabVisible();
                                tab = GetDrawingLayer();
                                num = TabStripInsertTab ? tab.CountOfBars - 1 : tab.CountOfBars;
                            }
                            num2 = 0;
                        }
                        else if (e.X < size.BodyX)
                        {
                            // Left of the body area in right-to-left layout scrolls forward one
                            // sheet. The drop index keeps its earlier value here.
                            if (button3.Visible && leftTab < this.Sheets.Count - 1)
                            {
                                leftTab++;
                                InvalidateSheetLayout();
                                InvalidateAndEnsureTabVisible();
                                tab = GetDrawingLayer();
                                num = TabStripInsertTab ? tab.CountOfBars - 1 : tab.CountOfBars;
                            }
                        }
                        else
                        {
                            num2 = 0;
                            while (num2 < num)
                            {
                                button = tab.GetBarRing(num2);
                                if (button.X <= e.X && e.X < button.X + button.Width)
                                {
                                    break;
                                }
                                num2++;
                            }
                        }

                        // Maps the drop position to a sheet index. For example, tabs for sheets 3,
                        // 4 and 5 (num = 3) with the pointer past the end give num2 = 3 and a
                        // target of 5 + 1 = 6.
                        int num4 = (num2 < num) ? (tab.GetBarRing(num2).SheetIndex) : (tab.GetBarRing(num - 1).SheetIndex + 1);

                        // Work is done only on the first tracked move or when the target sheet or
                        // drop index changed; otherwise only the cursor is refreshed.
                        if (cachedTop == -1 || (num4 != cachedTop || this.dropTabIndex != num2))
                        {
                            if (cachedTop == -1 || num4 != cachedTop)
                            {
                                bool isBlocked = false;
                                int targetTabIndex = num4;
                                // Taking the source sheet out shifts later sheets down by one. For
                                // example, moving sheet 1 to before sheet 4 reports target 3.
                                if (targetTabIndex > this.dragSourceTab)
                                {
                                    targetTabIndex = targetTabIndex - 1;
                                }

                                // A true result from the owner ends the drag. A blocked result
                                // keeps the drag but shows No and does not update dropTabIndex.
                                if (Owner.RaiseSheetDragMoving(this.dragSourceTab, targetTabIndex, out isBlocked))
                                {
                                    isEditingTab = false;
                                    IsMouseTracking = false;
                                }
                                else if (isBlocked)
                                {
                                    this.spreadControl.Cursor = System.Windows.Forms.Cursors.No;
                                }
                                else
                                {
                                    if (this.spreadControl.Cursor != CurrentCursor) this.spreadControl.Cursor = CurrentCursor;
                                    this.dropTabIndex = num2;
                                }

                                // Caches the target and its blocked state so later moves over the
                                // same sheet don't raise the event again.
                                cachedTop = num4;
                                isDropBlocked = isBlocked;
                            }
                            else
                            {
                                // The target sheet is unchanged, so the cached blocked state from
                                // the last event decides the cursor.
                                if (isDropBlocked)
                                {
                                    this.spreadControl.Cursor = System.Windows.Forms.Cursors.No;
                                }
                                else
                                {
                                    if (this.spreadControl.Cursor != CurrentCursor) this.spreadControl.Cursor = CurrentCursor;
                                }
                            }

                            InvalidateAndEnsureTabVisible();
                        }
                        else
                        {
                            // Nothing changed; the strip is repainted only when the cursor had to
                            // be restored.
                            if (isDropBlocked)
                            {
                                this.spreadControl.Cursor = System.Windows.Forms.Cursors.No;
                            }
                            else if (this.spreadControl.Cursor != CurrentCursor)
                            {
                                this.spreadControl.Cursor = CurrentCursor;
                                InvalidateAndEnsureTabVisible();
                            }
                        }
                    }

                    // A drag still in progress skips the default cursor, tip and note handling
                    // below; a drag cancelled by the owner falls through.
                    if (IsMouseTracking)
                    {
                        return;
                    }
                }
            }
            catch (System.Exception)
            {
                throw;
            }

            if (!IsMouseTracking)
            {
                this.spreadControl.Cursor = defaultCursor != null ? defaultCursor : System.Windows.Forms.Cursors.Arrow;
            }

            // The tip timer restarts on every move over a tab. The tip is hidden first only when
            // the pointer reaches a different sheet's tab.
            if (TextTipPolicy != TextTipPolicy.Off)
            {
                TabLayoutBounds info = GetDrawingLayer().FindBarRing(e.X, e.Y);
                if (info != null)
                {
                    if (this.LastTipFooterIndex != info.SheetIndex)
                    {
                        HideTextTip();
                        this.LastTipFooterIndex = info.SheetIndex;
                    }
                    StartTipTimer();
                }
                else
                {
                    HideTextTip();
                }
            }

            // Any move outside a drag dismisses the open cell note and repaints the other views
            // showing the same sheet.
            if (activeCellNote != null)
            {
                SheetView sheet = this.GetSheetView();
                activeCellNote.Visible = false;
                activeCellNote = null;

                if (sheet != null && sheet.SpreadViews.Count > 1)
                {
                    // Stops at Count - 1, so the last view in SpreadViews is not invalidated.
                    for (int i = 0; i < sheet.SpreadViews.Count - 1; i++)
                    {
                        ((SpreadView)(sheet.SpreadViews[i])).spreadControl.Invalidate();
                    }
                }
            }
        }

        /// <summary>
        /// Returns null when the point is outside this view. Otherwise it returns the deepest
        /// matching child view, or this view when no child matches.
        /// </summary>
        internal SpreadView FindSpreadViewAt(int x, int y)
        {
            System.Drawing.Rectangle fRect1 = Bounds;
            if (!fRect1.Contains(x, y))
            {
                return null;
            }
            int cr = 0;
            BandRange f13 = null;
            // Finds the row pane and the row segment under y. GetRowPane is called before reading
            // the cached pane for the same index.
            for (cr = 0; cr < GetViewportLayout(true).RowCount; cr++)
            {
                GetRowPane(cr, true);
                RowSegmentList s13 = GetCachedRowPane(cr);
                if (s13 != null)
                {
                    f13 = s13.FindSegment(y);
                    if (f13 != null)
                    {
                        break;
                    }
                }
            }
            // The loop index is below RowCount only when a segment was found and the loop broke
            // early.
            if (cr < GetViewportLayout(true).RowCount && f13 != null)
            {
                for (int i = 0; i < childViews.Count; i++)
                {
                    SpreadView sv2 = GetParentViewAt(i);
                    if (!sv2.hasChildViews)
                    {
                        SheetView band2 = sv2.GetSheetView();
                        // Only leaf child views whose sheet has the same root as this workbook's
                        // sheet view are considered.
                        if (band2 != null && band2.GetRootSheet() == GetRootWorkbook().GetSheetView())
                        {
                            fRect1 = sv2.Bounds;
                            // The child must contain the point and belong to the model row of the
                            // segment under the pointer. The search then continues from that
                            // child.
                            if (fRect1.Contains(x, y) && band2.ParentRowIndex == GetSheetView().GetModelRowFromViewRow(f13.Origin))
                            {
                                return sv2.FindSpreadViewAt(x, y);
                            }

                        }
                    }
                }
            }

            return this;
        }

        /// <summary>
        /// Runs only when a windowless element is present and turns on chart tooltips for it. The
        /// event argument is not used.
        /// </summary>
        internal void RefreshEditor(System.EventArgs e)
        {
            if (this.spreadControl.windowlessElement != null)
            {
                this.spreadControl.EnableChartTooltipFor(this.spreadControl.windowlessElement);
            }
        }

        /// <summary>
        /// Clears hover state unless the pointer is over the editor control. Whether or not the
        /// pointer is over the editor, it then ends any chart action on the active chart.
        /// </summary>
        internal void ResetHoverState(System.EventArgs e)
        {
            System.Drawing.Point mousePosition = System.Windows.Forms.Control.MousePosition;
            // MousePosition is in screen coordinates, so it is converted to editor client
            // coordinates before the bounds test.
            bool overEditor = editorControl != null && editorControl.ClientRectangle.Contains(editorControl.PointToClient(mousePosition));

            if (!overEditor)
            {
                LeaveDismissWindow popup = activeTipPopup;
                System.Windows.Forms.Timer timer = this.hoverTimer;
                // Hides the mouse tooltip only while the hover timer is running, then stops the
                // timer.
                if (timer != null && timer.Enabled)
                {
                    System.Windows.Forms.ToolTip mouseToolTip = this.spreadControl.GetMouseToolTip(false);
                    if (mouseToolTip != null)
                    {
                        mouseToolTip.Hide(this.spreadControl);
                    }
                    timer.Stop();
                }

                // The popup stays open while the pointer is inside its bounds.
                if (popup != null && popup.Visible && !popup.Bounds.Contains(mousePosition))
                {
                    popup.HideWindow();
                }

                if (this.spreadControl.Features.EnhancedShapeEngine)
                {
                    this.spreadControl.AnnotationHandler.EndEditing();
                }

                activeTabButton = TabStripButton.None;
                InvalidateAndEnsureTabVisible();

                // Repaints happen before the indices are reset to -1 below, because they need the
                // old hovered rows and columns.
                if (hoverRowHeaderRow != -1)
                {
                    InvalidateRowHeaderCells(hoverRowHeaderRow, -1, 1, -1);
                }
                if (ActiveHeaderIndex != -1)
                {
                    InvalidateColumnHeaderCells(-1, ActiveHeaderIndex, -1, 1);
                }
                if (LastFooterColumn != -1)
                {
                    InvalidateColumnFooterCells(-1, LastFooterColumn, -1, 1);
                }
                if (hoverFilterBarRow != -1)
                {
                    InvalidateFilterBar(hoverFilterBarRow, 1);
                }
                // Any active comment, header, footer or filter bar hover also repaints the cell at
                // activeCommentRow and activeCommentColumn.
                if (activeCommentRow != -1 || ActiveHeaderIndex != -1 || LastFooterColumn != -1 || hoverFilterBarRow != -1)
                {
                    InvalidateCells(activeCommentRow, activeCommentColumn, 1, 1);
                }

                // Resets every hover and drag marker; -1 means no row, column or step is active.
                isInitialized = false;
                isFilterBarActive = false;
                this.isDragPending = false;
                invalidateVertical = false;
                IsRowResizing = false;
                isFilterHovered = false;
                hoverRowHeaderRow = -1;
                ActiveHeaderIndex = -1;
                hoverFilterBarRow = -1;
                LastFooterColumn = -1;
                activeCommentRow = -1;
                activeCommentColumn = -1;
                this.LastFooterRow = -1;
                anchorRow2 = -1;
                dragStartRow = -1;
                ScrollStepCount = -1;
                InvalidateCorner();
            }

            // With the enhanced shape engine the chart comes from the active drawing object. This
            // works only when that object is a GraphicFrame wrapping a ChartObject. Without the
            // engine the windowless element is used directly.
            if (this.spreadControl != null)
            {
                object chart = null;
                if (this.spreadControl.Features.EnhancedShapeEngine)
                {
                    GrapeCity.Spreadsheet.Drawing.GraphicFrame chartFrame = this.spreadControl.AnnotationHandler.ActiveDrawingObject as GrapeCity.Spreadsheet.Drawing.GraphicFrame;
                    GrapeCity.Spreadsheet.Charts.ChartObject chartObject = chartFrame == null ? null : chartFrame.GraphicObject as GrapeCity.Spreadsheet.Charts.ChartObject;
                    if (chartObject != null)
                    {
                        chart = (FarPoint.Win.Spread.Chart.SpreadChart)chartObject.AssociatedObject;
                    }
                }
                else
                {
                    chart = this.spreadControl.windowlessElement;
                }

                if (chart != null)
                {
                    FinishChartAction(chart);
                }
            }
        }

        /// <summary>
        /// Scans forward from row, inclusive, for the first row whose group is a different object
        /// than row's group. For example, rows 0–2 in group A and row 3 in group B give 3 for row
        /// 1. It returns -1 when groups is null or no such row exists.
        /// </summary>
        private int FindNextGroupBoundary(int row, FarPoint.Win.Spread.Model.IGroupFooterSupport groups)
        {
            int result = -1;
            FarPoint.Win.Spread.Model.Group group = groups != null ? groups.GetGroup(row) : null;
            if (groups != null)
            {
                for (int i = row; i < groups.RowCount; i++)
                {
                    if (groups.GetGroup(i) != group)
                    {
                        result = i;
                        break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the first footer row at or after row, checking row itself first, or -1 when
        /// groups is null or none is found.
        /// </summary>
        private int FindNextGroupFooter(int row, FarPoint.Win.Spread.Model.IGroupFooterSupport groups)
        {
            int result = -1;
            if (groups != null)
            {
                for (int i = row; i < groups.RowCount; i++)
                {
                    if (groups.IsGroupFooter(i))
                    {
                        result = i;
                        break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Scans backward from row, inclusive, to index 0 for the nearest row that IsGroup reports,
        /// or returns -1 when groups is null or none is found.
        /// </summary>
        private int FindPreviousGroupRow(int row, FarPoint.Win.Spread.Model.IGroupFooterSupport groups)
        {
            int result = -1;
            if (groups != null)
            {
                for (int i = row; i >= 0; i--)
                {
                    if (groups.IsGroup(i))
                    {
                        result = i;
                        break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Ignores moves entirely while layout is suspended, so no hover or hyperlink state changes
        /// then.
        /// </summary>
        internal void ProcessMouseMove(System.Windows.Forms.MouseEventArgs e)
        {
            if (LayoutSuspended)
                return;
            HandleMouseMove(e);
            // Leaving hyperlink mode hides its tooltip, except while the pointer is over a filter.
            if (hyperlinkMode && !isFilterHovered)
            {
                HideToolTip(null, 200);
                hyperlinkMode = false;
            }
        }
    }
}
