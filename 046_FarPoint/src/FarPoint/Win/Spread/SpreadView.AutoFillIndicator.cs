/*
 * Drives touch gestures and the auto-fill indicator for a spread view, and adds a few helpers for
 * table headers and sort/filter icons. Touch handling is a state machine held in overflowMode: a
 * gesture starting in the default state becomes either a pan (Middle, run by a
 * ManipulationController) or a zoom (End, run by a ZoomController); the sheet-tab strip scroll
 * (Stretch) is tracked in timerStep and paintTimerTicks. OnManipulationDelta, OnInertiaStarting
 * and OnManipulationCompleted act on whichever state the first delta chose, and completion always
 * returns the state to Start. The auto-fill indicator is shown and cleared by toggling
 * spreadControl.restoreFocusPending and repainting its square. CalculateAutoFillIndicatorBounds
 * positions the square for painting, invalidation and touch hit tests.
 */
using System;
using System.Drawing;
using System.Runtime.Serialization;
using System.Windows.Forms;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Touch;

namespace FarPoint.Win.Spread
{
    public partial class SpreadView : ISerializable, IDisposable, IPageLayoutMetrics
    {
        /// <summary>
        /// Handles each touch delta according to the current overflowMode. The Stretch case scrolls
        /// the sheet tabs. Middle continues a pan or turns it into a zoom. End feeds the zoom
        /// controller. Any other state starts a new pan or zoom. Nothing happens unless
        /// isInitializing is set.
        /// </summary>
        internal void OnManipulationDelta(ManipulationDeltaEventArgs e)
        {
            if (!isInitializing)
            {
                return;
            }

            switch (overflowMode)
            {
                case Alignment2.Stretch:
                    {
                        // timerStep accumulates the opposite of the horizontal finger movement, so
                        // dragging left by 30 pixels adds 30 to it.
                        timerStep -= e.Delta.Translation.X;
                        TabLayoutMap layout = GetDrawingLayer();
                        // When the layout reports valid item sizes, the tabs are not re-anchored.
                        // The accumulated step is only passed through ComputeOffset to get a
                        // damped draw offset, and its sign is kept by negating around the call for
                        // negative steps.
                        if (layout.IsItemSizeValid)
                        {
                            if (timerStep < 0)
                            {
                                paintTimerTicks = -(int)InterpolationMath.ComputeOffset(-timerStep, 100d);
                            }
                            else
                            {
                                paintTimerTicks = (int)InterpolationMath.ComputeOffset(timerStep, 100d);
                            }
                            InvalidateAndEnsureTabVisible();
                            return;
                        }
                        // Without valid item sizes, the step is spent by moving leftTab one shown
                        // sheet at a time. Right-to-left and left-to-right layouts measure tab
                        // distances from opposite edges.
                        bool flag = IsRightToLeftLayout();
                        if (flag)
                        {
                            // Right-to-left with a positive step: walk leftTab back to earlier
                            // shown sheets. Each move subtracts the gap between the right edges of
                            // bars 0 and 1 in the rebuilt layout. The walk stops once the
                            // remainder reaches zero or below, and that remainder becomes the draw
                            // offset.
                            if (timerStep > 0)
                            {
                                for (int i = leftTab - 1; i >= 0; i--)
                                {
                                    // The bound check skips indices beyond sheetViews.Count, and
                                    // hidden sheets are passed over without using up any step.
                                    if (i < sheetViews.Count && IsSheetShown(sheetViews[i]))
                                    {
                                        leftTab = i;
                                        InvalidateSheetLayout();
                                        // The layout must be fetched again after
                                        // InvalidateSheetLayout so the next distance is measured
                                        // with the new leftTab.
                                        layout = GetDrawingLayer();
                                        timerStep -= layout.GetBarRing(0).X + layout.GetBarRing(0).Width - layout.GetBarRing(1).X - layout.GetBarRing(1).Width;
                                        if (timerStep <= 0)
                                        {
                                            paintTimerTicks = timerStep;
                                            return;
                                        }
                                    }
                                }
                                // No earlier shown sheet could absorb the step, so the strip is
                                // pinned at the first tab and the leftover is damped.
                                leftTab = 0;
                                paintTimerTicks = (int)InterpolationMath.ComputeOffset(timerStep, 100d);
                                InvalidateAndEnsureTabVisible();
                                return;
                            }
                            // With no second bar, or when the second bar's SheetIndex equals
                            // sheetViews.Count, there is no further tab to advance to. The
                            // negative step is then only damped.
                            if (layout.CountOfBars <= 1 || layout.GetBarRing(1).SheetIndex == sheetViews.Count)
                            {
                                paintTimerTicks = -(int)InterpolationMath.ComputeOffset(-timerStep, 100d);
                                InvalidateAndEnsureTabVisible();
                                return;
                            }
                            // Right-to-left with a negative step: advance leftTab to the second
                            // bar's sheet while the step is below the right-edge distance between
                            // bars 1 and 0. That distance is recomputed from each rebuilt layout.
                            while (timerStep < layout.GetBarRing(1).X + layout.GetBarRing(1).Width - layout.GetBarRing(0).X - layout.GetBarRing(0).Width)
                            {
                                timerStep -= layout.GetBarRing(1).X + layout.GetBarRing(1).Width - layout.GetBarRing(0).X - layout.GetBarRing(0).Width;
                                leftTab = layout.GetBarRing(1).SheetIndex;
                                InvalidateSheetLayout();
                                layout = GetDrawingLayer();
                                // After each advance the end-of-tabs test is repeated. Reaching
                                // the last tab in the middle of the loop turns the rest of the
                                // step into a damped offset.
                                if (layout.CountOfBars <= 1 || layout.GetBarRing(1).SheetIndex == sheetViews.Count)
                                {
                                    paintTimerTicks = -(int)InterpolationMath.ComputeOffset(-timerStep, 100d);
                                    InvalidateAndEnsureTabVisible();
                                    return;
                                }
                            }
                            // The loop left a remainder smaller than one tab distance. It is used
                            // as the undamped offset from the new leftTab.
                            paintTimerTicks = timerStep;
                            InvalidateAndEnsureTabVisible();
                            return;
                        }
                        // Left-to-right with a negative step: walk leftTab back to earlier shown
                        // sheets, adding bar1.X − bar0.X from each rebuilt layout. The first time
                        // the remainder becomes positive, it becomes the offset.
                        if (timerStep < 0)
                        {
                            for (int j = leftTab - 1; j >= 0; j--)
                            {
                                if (j < sheetViews.Count && IsSheetShown(sheetViews[j]))
                                {
                                    leftTab = j;
                                    InvalidateSheetLayout();
                                    layout = GetDrawingLayer();
                                    timerStep += layout.GetBarRing(1).X - layout.GetBarRing(0).X;
                                    if (timerStep > 0)
                                    {
                                        paintTimerTicks = timerStep;
                                        return;
                                    }
                                }
                            }
                            // No earlier shown sheet could absorb the step, so the strip is pinned
                            // at the first tab and the leftover is damped.
                            leftTab = 0;
                            paintTimerTicks = -(int)InterpolationMath.ComputeOffset(-timerStep, 100d);
                            InvalidateAndEnsureTabVisible();
                            return;
                        }
                        // Same end-of-tabs check as the right-to-left branch. Without a second
                        // bar, or with the second bar's SheetIndex at sheetViews.Count, the
                        // positive step is only damped.
                        if (layout.CountOfBars <= 1 || layout.GetBarRing(1).SheetIndex == sheetViews.Count)
                        {
                            paintTimerTicks = (int)InterpolationMath.ComputeOffset(timerStep, 100d);
                            InvalidateAndEnsureTabVisible();
                            return;
                        }
                        // Left-to-right with a positive step: consume whole tab widths. For
                        // example, a step of 130 with bar1.X − bar0.X = 80 advances one tab and
                        // leaves 50. If the next gap is also 80, the loop stops and the offset is
                        // 50.
                        while (timerStep > layout.GetBarRing(1).X - layout.GetBarRing(0).X)
                        {
                            timerStep -= layout.GetBarRing(1).X - layout.GetBarRing(0).X;
                            leftTab = layout.GetBarRing(1).SheetIndex;
                            InvalidateSheetLayout();
                            layout = GetDrawingLayer();
                            if (layout.CountOfBars <= 1 || layout.GetBarRing(1).SheetIndex == sheetViews.Count)
                            {
                                paintTimerTicks = (int)InterpolationMath.ComputeOffset(timerStep, 100d);
                                InvalidateAndEnsureTabVisible();
                                return;
                            }
                        }
                        // The remainder is smaller than one tab gap, so it becomes the undamped
                        // offset from the new leftTab.
                        paintTimerTicks = timerStep;
                        InvalidateAndEnsureTabVisible();
                        return;
                    }
                case Alignment2.Middle:
                    {
                        // The pan controller belongs to touchTargetView when one is set, otherwise
                        // to this view. This matches the choice made when the pan started in the
                        // default case.
                        ManipulationController controller;
                        if (touchTargetView != null)
                        {
                            controller = touchTargetView.autoScroller;
                        }
                        else
                        {
                            controller = autoScroller;
                        }
                        // A cumulative scale other than one turns the running pan into a zoom, but
                        // only when touch zoom is allowed.
                        if (AllowUserToTouchZoom && !DoubleMath.IsOne(e.Cumulative.Scale))
                        {
                            // Editing in this view and in the active view must end first. If
                            // either StopCellEditing call returns false, the whole gesture is
                            // completed and no zoom starts.
                            if (editorControl != null && !StopCellEditing())
                            {
                                e.Complete();
                                return;
                            }
                            if (activeSpreadView != this && activeSpreadView.editorControl != null && !activeSpreadView.StopCellEditing())
                            {
                                e.Complete();
                                return;
                            }
                            // The pan is completed without its end animation before the zoom
                            // controller takes over the same gesture.
                            controller.CompleteManipulation(false);
                            if (dragAutoScroller == null)
                            {
                                // The zoom controller is created once and reused. Its
                                // RefreshRequested event is routed to OnTouchStateChanged so the
                                // end of its work can finish the manipulation.
                                dragAutoScroller = new ZoomController(this, clipboardHandler);
                                dragAutoScroller.RefreshRequested += new EventHandler(OnTouchStateChanged);
                            }
                            // The zoom origin is the gesture position moved by the cumulative
                            // translation, so it follows where the fingers actually are.
                            dragAutoScroller.BeginManipulation(new DoublePoint(e.Position.X + e.Cumulative.Translation.X, e.Position.Y + e.Cumulative.Translation.Y));
                            overflowMode = Alignment2.End;
                            double scale;
                            dragAutoScroller.ProcessDelta(TouchEventMapper.ToDelta(e), out scale);
                            // Every child view has its own manipulation reset, so none of them
                            // keeps pan state while this view zooms.
                            for (int i = 0; i < childViews.Count; i++)
                            {
                                SpreadView spreadView = GetParentViewAt(i);
                                spreadView.ResetManipulation();
                            }
                            return;
                        }
                        ManipulationBounds bounds;
                        // A Rank2 or Rank3 result from the pan controller ends the gesture at
                        // once.
                        Rank rank = controller.ProcessDelta(TouchEventMapper.ToDelta(e), out bounds);
                        if (rank == Rank.Rank2 || rank == Rank.Rank3)
                        {
                            e.Complete();
                            return;
                        }
                        // Boundary feedback is reported only when the Margins metric is zero and
                        // the controller returned a non-zero overshoot. The overshoot is truncated
                        // to whole pixels for the Point.
                        if (((IPageLayoutMetrics)this).Margins == 0 && (!DoubleMath.IsZero(bounds.X) || !DoubleMath.IsZero(bounds.Y)))
                        {
                            e.ReportBoundaryFeedback(new Point((int)bounds.X, (int)bounds.Y));
                            return;
                        }
                        break;
                    }
                // In zoom state each delta goes straight to the zoom controller. The returned
                // scale is not used here.
                case Alignment2.End:
                    double scale2;
                    dragAutoScroller.ProcessDelta(TouchEventMapper.ToDelta(e), out scale2);
                    break;
                // No gesture is in progress, so this first delta decides between zoom and pan. The
                // zoom entry repeats the Middle case's steps, except that no pan controller is
                // completed because none is running.
                default:
                    {
                        if (AllowUserToTouchZoom && !DoubleMath.IsOne(e.Cumulative.Scale))
                        {
                            if (editorControl != null && !StopCellEditing())
                            {
                                e.Complete();
                                return;
                            }
                            if (activeSpreadView != this && activeSpreadView.editorControl != null && !activeSpreadView.StopCellEditing())
                            {
                                e.Complete();
                                return;
                            }
                            if (dragAutoScroller == null)
                            {
                                dragAutoScroller = new ZoomController(this, clipboardHandler);
                                dragAutoScroller.RefreshRequested += new EventHandler(OnTouchStateChanged);
                            }
                            dragAutoScroller.BeginManipulation(new DoublePoint(e.Position.X + e.Cumulative.Translation.X, e.Position.Y + e.Cumulative.Translation.Y));
                            overflowMode = Alignment2.End;
                            double scale3;
                            dragAutoScroller.ProcessDelta(TouchEventMapper.ToDelta(e), out scale3);
                            for (int i = 0; i < childViews.Count; i++)
                            {
                                SpreadView spreadView2 = GetParentViewAt(i);
                                spreadView2.ResetManipulation();
                            }
                            return;
                        }
                        ManipulationController controller2;
                        // The pan controller is created lazily on the target view, or on this view
                        // when no target is set. Its AnimationCompleted event is always wired to
                        // this view's OnTouchStateChanged.
                        if (touchTargetView == null)
                        {
                            if (autoScroller == null)
                            {
                                autoScroller = new ManipulationController(this, clipboardHandler);
                                autoScroller.AnimationCompleted += new EventHandler(OnTouchStateChanged);
                            }
                            controller2 = autoScroller;
                        }
                        else
                        {
                            if (touchTargetView.autoScroller == null)
                            {
                                touchTargetView.autoScroller = new ManipulationController(touchTargetView, touchTargetView.clipboardHandler);
                                touchTargetView.autoScroller.AnimationCompleted += new EventHandler(OnTouchStateChanged);
                            }
                            controller2 = touchTargetView.autoScroller;
                        }
                        // The mode is set to Middle before processing, so later deltas, inertia
                        // and completion all go through the pan path.
                        overflowMode = Alignment2.Middle;
                        // CaptureOffset is called before the first ProcessDelta so the controller
                        // has a starting scroll offset to apply deltas against.
                        controller2.CaptureOffset();
                        ManipulationBounds bounds2 = default(ManipulationBounds);
                        Rank rank2 = controller2.ProcessDelta(TouchEventMapper.ToDelta(e), out bounds2);
                        if (rank2 == Rank.Rank2 || rank2 == Rank.Rank3)
                        {
                            e.Complete();
                            return;
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// Ends a gesture according to overflowMode and returns the mode to Start. If
        /// isInitializing is not set, it only raises isPendingGesture and keeps the current mode.
        /// </summary>
        internal void OnManipulationCompleted(ManipulationCompletedEventArgs e)
        {
            if (!isInitializing)
            {
                isPendingGesture = true;
                return;
            }
            switch (overflowMode)
            {
                case Alignment2.End:
                    overflowMode = Alignment2.Start;
                    // The zoom is completed with true, the same argument the pan path passes on
                    // completion. The Middle path's mid-gesture hand-off passes false instead.
                    dragAutoScroller.CompleteManipulation(true);
                    return;
                case Alignment2.Middle:
                    {
                        ManipulationController controller;
                        if (touchTargetView != null)
                        {
                            controller = touchTargetView.autoScroller;
                        }
                        else
                        {
                            controller = autoScroller;
                        }
                        overflowMode = Alignment2.Start;
                        controller.CompleteManipulation(true);
                        return;
                    }
                case Alignment2.Stretch:
                    overflowMode = Alignment2.Start;
                    // A non-zero tab offset is decayed by a WinForms timer, with interval
                    // RowSelectorImageDisabled, that calls OnDecelerationTick. The mode has
                    // already gone back to Start by the time the timer runs.
                    if (paintTimerTicks != 0)
                    {
                        autoScrollTimer = new Timer();
                        autoScrollTimer.Interval = RowSelectorImageDisabled;
                        autoScrollTimer.Tick += new EventHandler(OnDecelerationTick);
                        autoScrollTimer.Start();
                        return;
                    }
                    // With no offset left, the manipulation is finished at once on this view and
                    // on the touch target view, if there is one.
                    FinishManipulation();
                    if (touchTargetView != null)
                    {
                        touchTargetView.FinishManipulation();
                        return;
                    }
                    return;
                default:
                    return;
            }
        }

        /// <summary>
        /// Moves the tab-strip offset 10 pixels toward zero on each tick and repaints. For example,
        /// 35 becomes 25, then 15, then 5. Once the value is within ±10, the tick unhooks and
        /// disposes the timer, zeroes both offsets, repaints, and finishes the manipulation on this
        /// view and on the target view.
        /// </summary>
        private void OnDecelerationTick(object sender, EventArgs e)
        {
            if (paintTimerTicks <= 10 && paintTimerTicks >= -10)
            {
                autoScrollTimer.Tick -= new EventHandler(OnDecelerationTick);
                autoScrollTimer.Dispose();
                autoScrollTimer = null;
                paintTimerTicks = 0;
                timerStep = 0;
                InvalidateSheetLayout();
                overflowMode = Alignment2.Start;
                FinishManipulation();
                if (touchTargetView != null)
                {
                    touchTargetView.FinishManipulation();
                    return;
                }
                return;
            }
            else
            {
                if (paintTimerTicks > 0)
                {
                    paintTimerTicks -= 10;
                    InvalidateSheetLayout();
                    return;
                }
                if (paintTimerTicks < 0)
                {
                    paintTimerTicks += 10;
                    InvalidateSheetLayout();
                    return;
                }
            }

        }

        /// <summary>
        /// Configures inertia for the running gesture. Inertia is skipped entirely unless
        /// isInitializing is set.
        /// </summary>
        internal void OnInertiaStarting(ManipulationInertiaStartingEventArgs e)
        {
            if (!isInitializing)
            {
                return;
            }
            switch (overflowMode)
            {
                case Alignment2.Middle:
                    {
                        ManipulationController controller;
                        if (touchTargetView != null)
                        {
                            controller = touchTargetView.autoScroller;
                        }
                        else
                        {
                            controller = autoScroller;
                        }
                        // The event's inertia settings are turned into a state object and handed
                        // to the pan controller. The state is then written back onto the event
                        // args, so anything the controller changes reaches the platform.
                        InertiaStartingState state = TouchEventMapper.ToInertiaStarting(e);
                        controller.ConfigureInertia(state);
                        TouchEventMapper.ApplyInertiaSettings(state, e);
                        break;
                    }
                case Alignment2.Stretch:
                    // When the tab strip is scrolling and LeftTab is neither the first nor the
                    // last sheet index, deceleration is set very low so the strip keeps gliding.
                    if (LeftTab != 0 && LeftTab != Sheets.Count - 1)
                    {
                        e.TranslationBehavior.DesiredDeceleration = 0.01f;
                        return;
                    }
                    break;
            }
        }
        /// <summary>
        /// Receives the pan controller's AnimationCompleted and the zoom controller's
        /// RefreshRequested events. It finishes the manipulation only in Start state, so these
        /// events have no effect while a gesture is still running.
        /// </summary>
        private void OnTouchStateChanged(object sender, EventArgs e)
        {
            Alignment2 mode = overflowMode;
            switch (mode)
            {
                case Alignment2.Start:
                    {
                        FinishManipulation();
                        if (touchTargetView != null)
                        {
                            touchTargetView.FinishManipulation();
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// Turns the auto-fill indicator on. It sets spreadControl.restoreFocusPending and repaints
        /// the indicator square and the selection of the active view. It does nothing when drag
        /// fill is off, when a windowless object or child control is active, when the data model
        /// implements IGroupSupport, when the selection covers everything, or when the sheet is in
        /// ReadOnly operation mode.
        /// </summary>
        public void ShowAutoFillIndicator()
        {
            if (!allowDragFillInternal || spreadControl.ActiveWindowlessObject != null || spreadControl.ActiveChildControl != null)
            {
                return;
            }
            var sheetView = GetSheetView();
            var groupSupport = sheetView.Models.Data as FarPoint.Win.Spread.Model.IGroupSupport;
            if (groupSupport != null || IsSelectionCoveringAll() || sheetView.OperationModeInternal == FarPoint.Win.Spread.OperationMode.ReadOnly)
            {
                return;
            }
            var selModel = sheetView.SelectionModel;
            if (selModel.Count > 0)
            {
                var selRange = selModel[selModel.Count - 1];
                // Only the last selection range is checked. When its Row and RowCount are both −1
                // and the sheet's HideRowFilter has any filter applied, the indicator is not
                // shown.
                if (selRange.Row == -1 && selRange.RowCount == -1)
                {
                    var hideRowFilter = sheetView.RowFilter as HideRowFilter;
                    if (hideRowFilter != null)
                    {
                        if (hideRowFilter.IsAnyFilterApplied())
                        {
                            return;
                        }
                    }
                }
            }
            // restoreFocusPending is the shared flag that ClearAutoFillIndicator and
            // TryHitAutoFillIndicator read to know whether the indicator is on.
            spreadControl.restoreFocusPending = true;
            activeSpreadView.InvalidateAutoFillIndicator();
            activeSpreadView.RefreshSelectionPaint();
        }

        /// <summary>
        /// Turns the indicator off only if it is on, then repaints the same area
        /// ShowAutoFillIndicator painted. A null spreadControl is treated as off.
        /// </summary>
        internal void ClearAutoFillIndicator()
        {
            if (spreadControl != null && spreadControl.restoreFocusPending)
            {
                spreadControl.restoreFocusPending = false;
                activeSpreadView.InvalidateAutoFillIndicator();
                activeSpreadView.RefreshSelectionPaint();
            }
        }

        internal void InvalidateAutoFillIndicator()
        {
            FillDirection direction;
            // The indicator bounds are recomputed here, so they cover whatever square the current
            // selection and scroll position produce. An empty result means nothing is visible and
            // nothing is invalidated.
            Rectangle bounds = GetAutoFillIndicatorBounds(false, out direction);
            if (!bounds.IsEmpty)
            {
                // Inflate(2, 2) adds two pixels on each side, so an 8×8 square invalidates a 12×12
                // area.
                bounds.Inflate(2, 2);
                this.spreadControl.Invalidate(bounds);
            }
        }

        /// <summary>
        /// Returns a 1×1 range at the bottom-right corner of the active view's last selection. For
        /// example, Row 2, RowCount 3, Column 1, ColumnCount 4 gives cell (4, 4). A Row of −1 uses
        /// row 0 with the last selected column. A Column of −1 uses the last selected row with
        /// column 0. With no active view or an empty selection, the result is (0, 0).
        /// </summary>
        private Model.CellRange GetSelectionEndCell()
        {
            var activeSpread = activeSpreadView;
            if (activeSpread != null)
            {
                var sheet = activeSpread.GetSheetView();
                var selectionModel = sheet.SelectionModel;
                if (selectionModel.Count > 0)
                {
                    var selectionRange = selectionModel[selectionModel.Count - 1];
                    if (selectionRange.Row == -1)
                    {
                        selectionRange = new Model.CellRange(0, selectionRange.Column + selectionRange.ColumnCount - 1, 1, 1);
                    }
                    else if (selectionRange.Column == -1)
                    {
                        selectionRange = new Model.CellRange(selectionRange.Row + selectionRange.RowCount - 1, 0, 1, 1);
                    }
                    else
                    {
                        selectionRange = new Model.CellRange(selectionRange.Row + selectionRange.RowCount - 1, selectionRange.Column + selectionRange.ColumnCount - 1, 1, 1);
                    }
                    return selectionRange;
                }
            }
            return new Model.CellRange(0, 0, 1, 1);
        }

        private bool IsAutoFillIndicatorHit(Point point)
        {
            int num;
            int num2;
            return TryHitAutoFillIndicator(point, out num, out num2);
        }

        /// <summary>
        /// Hit-tests the indicator only while the view is in touch status and the indicator flag is
        /// set. In both rejected cases the pane indices are set to int.MinValue. Otherwise it
        /// reports the panes whose square was computed, even when the point misses.
        /// </summary>
        private bool TryHitAutoFillIndicator(Point point, out int rowPaneIndex, out int columnPaneIndex)
        {
            if (!IsTouchStatus)
            {
                rowPaneIndex = int.MinValue;
                columnPaneIndex = int.MinValue;
                return false;
            }
            if (spreadControl.restoreFocusPending == false)
            {
                rowPaneIndex = int.MinValue;
                columnPaneIndex = int.MinValue;
                return false;
            }
            FillDirection direction;
            Rectangle bounds = CalculateAutoFillIndicatorBounds(true, out direction, out rowPaneIndex, out columnPaneIndex);
            if (!bounds.IsEmpty && bounds.Contains(point))
            {
                return true;
            }
            return false;
        }

        private Rectangle GetAutoFillIndicatorBounds(bool hitTest, out FillDirection direction)
        {
            int num;
            int num2;
            return CalculateAutoFillIndicatorBounds(hitTest, out direction, out num, out num2);
        }

        /// <summary>
        /// Computes the indicator square, the fill direction it shows, and the row and column panes
        /// it belongs to. The square is EditingRowSelector pixels on each side. It is anchored at
        /// the end of the active view's last selection, or at the active cell when nothing is
        /// selected. Panes are searched from the active pane toward the trailing frozen pane. The
        /// first pane pair where the anchor row and column both have segments decides the result.
        /// If the square falls outside that pane, the result is Rectangle.Empty but the pane
        /// indices are still set.
        /// </summary>
        private Rectangle CalculateAutoFillIndicatorBounds(bool hitTest, out FillDirection direction, out int rowPaneIndex, out int columnPaneIndex)
        {
            direction = FillDirection.Down;
            int width = EditingRowSelector;
            int height = EditingRowSelector;
            var activeSpread = activeSpreadView;
            if (activeSpread == null)
            {
                rowPaneIndex = int.MinValue;
                columnPaneIndex = int.MinValue;
                return Rectangle.Empty;
            }
            var sheet = activeSpread.GetSheetView();
            if (sheet == null)
            {
                rowPaneIndex = int.MinValue;
                columnPaneIndex = int.MinValue;
                return Rectangle.Empty;
            }

            var selectionModel = sheet.SelectionModel;
            Model.CellRange selectionRange;
            if (selectionModel.Count > 0)
            {
                selectionRange = selectionModel[selectionModel.Count - 1];
            }
            else
            {
                selectionRange = new FarPoint.Win.Spread.Model.CellRange(sheet.ActiveRowIndex, sheet.ActiveColumnIndex, 1, 1);
            }
            if (selectionRange != (Model.CellRange)null)
            {
                var painingBounds = activeSpread.GetViewportLayout(true);
                int width2 = GetActiveColumnPaneIndex();
                int height2 = GetActiveRowPaneIndex();
                // The pane search starts at the active pane index, capped at the last layout pane.
                // It ends at that index or at 0, whichever is larger. Pane −1 is therefore
                // searched together with pane 0, and a later step can widen the end to the
                // trailing pane index.
                int num = Math.Min(height2, painingBounds.RowCount - 1);
                int num2 = Math.Max(height2, 0);
                var num3 = Math.Min(width2, painingBounds.ColumnCount - 1);
                var num4 = Math.Max(width2, 0);
                // Whole-column selection. The anchor is the sheet's last row in the last selected
                // column, and the arrow points sideways.
                if (selectionRange.Row == -1)
                {
                    // If the selected columns run from the scrolling area into the trailing frozen
                    // columns, the column search is widened to the trailing pane index, which
                    // equals the layout's ColumnCount.
                    if (sheet.FrozenTrailingColumnCount > 0 && selectionRange.Column < sheet.FirstFrozenTrailingColumnIndex && selectionRange.Column + selectionRange.ColumnCount - 1 >= sheet.FirstFrozenTrailingColumnIndex)
                    {
                        num4 = painingBounds.ColumnCount;
                    }
                    if (sheet.FrozenTrailingRowCount > 0)
                    {
                        num2 = painingBounds.RowCount;
                    }
                    selectionRange = new FarPoint.Win.Spread.Model.CellRange(sheet.RowCount - 1, selectionRange.Column + selectionRange.ColumnCount - 1, 1, 1);
                    for (int i = num; i <= num2; i++)
                    {
                        for (var j = num3; j <= num4; j++)
                        {
                            var rowRange = activeSpread.GetRowPaneSegment(i, selectionRange.Row);
                            var columnRange = activeSpread.GetColumnPaneSegment(j, selectionRange.Column);
                            direction = FillDirection.Right;
                            // num5 is the right limit used for clamping: the viewport's right edge
                            // less the row header width.
                            var num5 = painingBounds.ViewportX + painingBounds.ViewportWidth - painingBounds.RowHeaderWidth;
                            Rectangle result = Rectangle.Empty;
                            if (rowRange != null && columnRange != null)
                            {
                                if (IsRightToLeftLayout())
                                {
                                    direction = FillDirection.Left;
                                    // The square sits beside the anchor column, at the bottom of
                                    // the anchor row segment. In right-to-left layout it sits left
                                    // of the column's start; otherwise it sits right of the
                                    // column's end.
                                    result = new Rectangle(columnRange.Start - width, rowRange.Start + rowRange.Count - height, width, height);
                                }
                                else
                                {
                                    result = new Rectangle(columnRange.Start + columnRange.Width, rowRange.Start + rowRange.Count - height, width, height);
                                }
                                // When the pane's rightmost viewport column matches the end column
                                // from GetAutoFillColumnEnd, the square is kept inside the
                                // viewport. It is moved back by one width instead of being hidden.
                                if (activeSpread.GetViewportRightColumn(j) == GetAutoFillColumnEnd(j))
                                {
                                    if (!IsRightToLeftLayout())
                                    {
                                        if (result.Right > num5)
                                        {
                                            result.X = result.X - result.Width;
                                            rowPaneIndex = i;
                                            columnPaneIndex = j;
                                            return result;
                                        }
                                    }
                                    else if (result.X < painingBounds.ViewportX + painingBounds.RowHeaderWidth)
                                    {
                                        result.X = result.X + result.Width;
                                        rowPaneIndex = i;
                                        columnPaneIndex = j;
                                        return result;
                                    }
                                }
                                else if (!IsRightToLeftLayout())
                                {
                                    // When the pane is not at its end, a square starting past the
                                    // pane's right edge, or in right-to-left layout ending before
                                    // its left edge, has scrolled out of view and yields
                                    // Rectangle.Empty.
                                    if (result.X > painingBounds.GetColumnStart(j) + painingBounds.GetColumnSize(j))
                                    {
                                        rowPaneIndex = i;
                                        columnPaneIndex = j;
                                        return Rectangle.Empty;
                                    }
                                }
                                else if (result.Right < painingBounds.GetColumnStart(j))
                                {
                                    columnPaneIndex = j;
                                    rowPaneIndex = i;
                                    return Rectangle.Empty;
                                }
                                rowPaneIndex = i;
                                columnPaneIndex = j;
                                return result;
                            }
                        }
                    }
                }
                else if (selectionRange.Column == -1)
                {
                    // A row selection that crosses into the trailing frozen rows widens the row
                    // search to the trailing pane. Any trailing frozen columns always widen the
                    // column search, because the anchor is the sheet's last column.
                    if (sheet.FrozenTrailingRowCount > 0 && selectionRange.Row < sheet.FirstFrozenTrailingRowIndex && selectionRange.Row + selectionRange.RowCount - 1 >= sheet.FirstFrozenTrailingRowIndex)
                    {
                        num2 = painingBounds.RowCount;
                    }
                    if (sheet.FrozenTrailingColumnCount > 0)
                    {
                        num4 = painingBounds.ColumnCount;
                    }
                    selectionRange = new FarPoint.Win.Spread.Model.CellRange(selectionRange.Row + selectionRange.RowCount - 1, sheet.ColumnCount - 1, 1, 1);
                    for (int k = num; k <= num2; k++)
                    {
                        for (int l = num3; l <= num4; l++)
                        {
                            var rowRange2 = activeSpread.GetRowPaneSegment(k, selectionRange.Row);
                            var columnRange2 = activeSpread.GetColumnPaneSegment(l, selectionRange.Column);
                            direction = FillDirection.Down;
                            // num6 is the lower clamping limit: the viewport's bottom edge less
                            // the column header height.
                            var num6 = painingBounds.ViewportY + painingBounds.ViewportHeight - painingBounds.RowHeaderHeight;
                            Rectangle result2 = Rectangle.Empty;
                            if (rowRange2 != null && columnRange2 != null)
                            {
                                if (!IsRightToLeftLayout())
                                {
                                    // The square hangs just below the anchor row. It is aligned to
                                    // the column's right edge, or to its left edge in
                                    // right-to-left layout.
                                    result2 = new Rectangle(columnRange2.Start + columnRange2.Width - width, rowRange2.Start + rowRange2.Count, width, height);
                                }
                                else
                                {
                                    result2 = new Rectangle(columnRange2.Start, rowRange2.Start + rowRange2.Count, width, height);
                                }
                                // When the pane's bottom viewport row matches the end row from
                                // GetAutoFillRowEnd, a square crossing num6 is lifted by one
                                // height so it stays visible. Otherwise a square starting below
                                // the pane is hidden.
                                if (activeSpread.GetViewportBottomRow(k) == activeSpread.GetAutoFillRowEnd(k))
                                {
                                    if (result2.Bottom > num6)
                                    {
                                        result2.Y = result2.Y - result2.Height;
                                        rowPaneIndex = k;
                                        columnPaneIndex = l;
                                        return result2;
                                    }
                                }
                                else if (result2.Y > painingBounds.GetRowStart(k) + painingBounds.GetRowSize(k))
                                {
                                    rowPaneIndex = k;
                                    columnPaneIndex = l;
                                    return Rectangle.Empty;
                                }
                                rowPaneIndex = k;
                                columnPaneIndex = l;
                                return result2;
                            }
                        }
                    }
                }
                else
                {
                    // Cell-range selection. Each frozen-trailing check widens the pane search only
                    // when the selection actually crosses the first trailing frozen row or column.
                    if (sheet.FrozenTrailingRowCount > 0 && selectionRange.Row < sheet.FirstFrozenTrailingRowIndex && selectionRange.Row + selectionRange.RowCount - 1 >= sheet.FirstFrozenTrailingRowIndex)
                    {
                        num2 = painingBounds.RowCount;
                    }
                    if (sheet.FrozenTrailingColumnCount > 0 && selectionRange.Column < sheet.FirstFrozenTrailingColumnIndex && selectionRange.Column + selectionRange.ColumnCount - 1 >= sheet.FirstFrozenTrailingColumnIndex)
                    {
                        num4 = painingBounds.ColumnCount;
                    }
                    selectionRange = new FarPoint.Win.Spread.Model.CellRange(selectionRange.Row + selectionRange.RowCount - 1, selectionRange.Column + selectionRange.ColumnCount - 1, 1, 1);

                    // Span adjustments are skipped when any row or column view index is set,
                    // because the model's row and column positions then differ from those on
                    // screen.
                    var isHideRowSetView = sheet.Models.IsAnyRowViewIndexSet() || sheet.Models.IsAnyColumnViewIndexSet();
                    if (!isHideRowSetView)
                    {
                        var spanRange = sheet.SpanModel.Find(selectionRange.Row, selectionRange.Column);
                        if (spanRange != (Model.CellRange)null)
                        {
                            // With preview rows hidden, a span at the anchor moves the anchor to
                            // the span's bottom-right cell, clamped to the sheet's last row and
                            // column. A span reaching into trailing frozen rows or columns widens
                            // the search in the same way as a selection does.
                            if (!sheet.PreviewRowInfo.Visible)
                            {
                                if (sheet.FrozenTrailingRowCount > 0 && spanRange.Row < sheet.FirstFrozenTrailingRowIndex && spanRange.Row + spanRange.RowCount - 1 >= sheet.FirstFrozenTrailingRowIndex)
                                {
                                    num2 = painingBounds.RowCount;
                                }
                                if (sheet.FrozenTrailingColumnCount > 0 && spanRange.Column < sheet.FirstFrozenTrailingColumnIndex && spanRange.Column + spanRange.ColumnCount - 1 >= sheet.FirstFrozenTrailingColumnIndex)
                                {
                                    num4 = painingBounds.ColumnCount;
                                }
                                var endRow = Math.Min(spanRange.Row + spanRange.RowCount - 1, sheet.RowCount - 1);
                                var endColumn = Math.Min(spanRange.Column + spanRange.ColumnCount - 1, sheet.ColumnCount - 1);
                                selectionRange = new FarPoint.Win.Spread.Model.CellRange(endRow, endColumn, 1, 1);
                            }
                            else if (selectionRange.Row == spanRange.Row)
                            {
                                if (sheet.FrozenTrailingColumnCount > 0 && spanRange.Column < sheet.FirstFrozenTrailingColumnIndex && spanRange.Column + spanRange.ColumnCount - 1 >= sheet.FirstFrozenTrailingColumnIndex)
                                {
                                    num4 = painingBounds.ColumnCount;
                                }
                                var endColumn = Math.Min(spanRange.Column + spanRange.ColumnCount - 1, sheet.ColumnCount - 1);
                                selectionRange = new FarPoint.Win.Spread.Model.CellRange(selectionRange.Row, endColumn, 1, 1);
                            }
                        }
                    }

                    for (int m = num; m <= num2; m++)
                    {
                        for (int n = num3; n <= num4; n++)
                        {
                            var rowRange3 = activeSpread.GetRowPaneSegment(m, selectionRange.Row);
                            var columnRange3 = activeSpread.GetColumnPaneSegment(n, selectionRange.Column);
                            // The span segment gives the span's on-screen rectangle inside this
                            // pane pair. When present with Mode 0, and view indices are not
                            // remapped, it replaces the plain row and column segments as the place
                            // to put the square.
                            var spanRange2 = activeSpread.GetSpanSegment(m, n, selectionRange.Row, selectionRange.Column);
                            direction = FillDirection.Down;
                            if (rowRange3 != null && columnRange3 != null)
                            {
                                var num7 = painingBounds.ViewportY + painingBounds.ViewportHeight - painingBounds.RowHeaderHeight;
                                var result3 = Rectangle.Empty;
                                if (isHideRowSetView == false && spanRange2 != null && spanRange2.Mode == 0)
                                {
                                    result3 = new Rectangle(spanRange2.ViewColumn + spanRange2.ViewColumnCount - width, spanRange2.ViewRow + spanRange2.ViewRowCount, width, height);
                                    if (IsRightToLeftLayout())
                                    {
                                        result3 = new Rectangle(spanRange2.ViewColumn, spanRange2.ViewRow + spanRange2.ViewRowCount, width, height);
                                    }
                                }
                                else
                                {
                                    result3 = new Rectangle(columnRange3.Start + columnRange3.Width - width, rowRange3.Start + rowRange3.Count, width, height);
                                    if (IsRightToLeftLayout())
                                    {
                                        result3 = new Rectangle(columnRange3.Start, rowRange3.Start + rowRange3.Count, width, height);
                                    }
                                }
                                // The horizontal test comes first. A square sticking out of the
                                // pane on the arrow's side is hidden, not clamped.
                                if (!IsRightToLeftLayout())
                                {
                                    if (result3.Right > painingBounds.GetColumnStart(n) + painingBounds.GetColumnSize(n))
                                    {
                                        rowPaneIndex = m;
                                        columnPaneIndex = n;
                                        return Rectangle.Empty;
                                    }
                                }
                                else if (result3.X < painingBounds.GetColumnStart(n))
                                {
                                    rowPaneIndex = m;
                                    columnPaneIndex = n;
                                    return Rectangle.Empty;
                                }
                                // Vertical handling is the same as for whole-row selections: lift
                                // the square by one height at the last row, otherwise hide it when
                                // it lies below the pane.
                                if (activeSpread.GetViewportBottomRow(m) == activeSpread.GetAutoFillRowEnd(m))
                                {
                                    if (result3.Bottom > num7)
                                    {
                                        result3.Y = result3.Y - result3.Height;
                                        rowPaneIndex = m;
                                        columnPaneIndex = n;
                                        return result3;
                                    }
                                }
                                else if (result3.Y > painingBounds.GetRowStart(m) + painingBounds.GetRowSize(m))
                                {
                                    rowPaneIndex = m;
                                    columnPaneIndex = n;
                                    return Rectangle.Empty;
                                }
                                rowPaneIndex = m;
                                columnPaneIndex = n;
                                return result3;
                            }
                        }
                    }
                }
            }
            // Reached when there is no selection range, or when no searched pane pair shows both
            // the anchor row and the anchor column.
            rowPaneIndex = int.MinValue;
            columnPaneIndex = int.MinValue;
            return Rectangle.Empty;
        }

        /// <summary>
        /// Gives the end column used to decide whether a column pane is at its edge. Pane −1 with
        /// leading frozen columns gives FrozenColumnCount. The trailing pane, whose index equals
        /// the layout's ColumnCount when trailing frozen columns exist, gives the sheet's
        /// ColumnCount. Any other pane gives ColumnCount minus the trailing frozen count. For
        /// example, with 20 columns, 2 leading and 3 trailing frozen, and a layout ColumnCount of
        /// 1: pane −1 gives 2, pane 1 gives 20, and pane 0 gives 17.
        /// </summary>
        private int GetAutoFillColumnEnd(int columnPaneIndex)
        {
            var sheetView = activeSpreadView.GetSheetView();
            var bounds = GetViewportLayout(true);
            int num = 0;
            int num2 = 0;
            int frozenColumnCount = sheetView.FrozenColumnCount;
            if (frozenColumnCount > 0)
            {
                num = -1;
            }
            num2 = bounds.ColumnCount - 1;
            if (sheetView.FrozenTrailingColumnCount > 0)
            {
                num2++;
            }
            if (frozenColumnCount > 0 && columnPaneIndex == num)
            {
                return frozenColumnCount;
            }
            if (sheetView.FrozenTrailingColumnCount > 0 && columnPaneIndex == num2)
            {
                return sheetView.ColumnCount;
            }
            return sheetView.ColumnCount - sheetView.FrozenTrailingColumnCount;
        }

        /// <summary>
        /// Row counterpart of GetAutoFillColumnEnd. Pane −1 with frozen rows gives FrozenRowCount.
        /// The trailing pane gives RowCount. Any other pane gives RowCount minus the trailing
        /// frozen row count.
        /// </summary>
        private int GetAutoFillRowEnd(int rowPaneIndex)
        {
            var sheetView = activeSpreadView.GetSheetView();
            var bounds = GetViewportLayout(true);
            int num = 0;
            int num2 = 0;
            int frozenRowCount = sheetView.FrozenRowCount;
            if (frozenRowCount > 0)
            {
                num = -1;
            }
            num2 = bounds.RowCount - 1;
            if (sheetView.FrozenTrailingRowCount > 0)
            {
                num2++;
            }
            if (frozenRowCount > 0 && rowPaneIndex == num)
            {
                return frozenRowCount;
            }
            if (sheetView.FrozenTrailingRowCount > 0 && rowPaneIndex == num2)
            {
                return sheetView.RowCount;
            }
            return sheetView.RowCount - sheetView.FrozenTrailingRowCount;
        }

        /// <summary>
        /// Loads the embedded arrow bitmap for the fill direction, scaled by the control's
        /// BaseZoomFactor. Any direction without its own case gets the Down arrow.
        /// </summary>
        private Image GetAutoFillIndicatorImage(FillDirection direction)
        {
            var scaleFactor = spreadControl.BaseZoomFactor;
            switch (direction)
            {
                case FillDirection.Left:
                    return global::FarPoint.Win.DPISupporting.DPIUtils.GetBitmap(typeof(SpreadView).Assembly, "FarPoint.Win.Spread.SpreadResources.AutoFillIndicator_Left.png", scaleFactor);
                case FillDirection.Right:
                    return global::FarPoint.Win.DPISupporting.DPIUtils.GetBitmap(typeof(SpreadView).Assembly, "FarPoint.Win.Spread.SpreadResources.AutoFillIndicator_Right.png", scaleFactor);
                case FillDirection.Down:
                    return global::FarPoint.Win.DPISupporting.DPIUtils.GetBitmap(typeof(SpreadView).Assembly, "FarPoint.Win.Spread.SpreadResources.AutoFillIndicator_Down.png", scaleFactor);
                case FillDirection.Up:
                    return global::FarPoint.Win.DPISupporting.DPIUtils.GetBitmap(typeof(SpreadView).Assembly, "FarPoint.Win.Spread.SpreadResources.AutoFillIndicator_Up.png", scaleFactor);
            }
            return global::FarPoint.Win.DPISupporting.DPIUtils.GetBitmap(typeof(SpreadView).Assembly, "FarPoint.Win.Spread.SpreadResources.AutoFillIndicator_Down.png", scaleFactor);
        }

        /// <summary>
        /// Falls back to RalraNo.DefaultScaleFactor while the view has no spreadControl.
        /// </summary>
        internal float TouchDropDownScale
        {
            get
            {
                if (spreadControl == null)
                {
                    return RalraNo.DefaultScaleFactor;
                }
                return spreadControl.TouchDropDownScale;
            }
        }

        /// <summary>
        /// Each touch strip is created on first access for the current spreadControl and then
        /// reused for the view's lifetime.
        /// </summary>
        internal CellTouchStrip CellTouchStrip
        {
            get
            {
                if (cellTouchStrip == null)
                {
                    cellTouchStrip = new CellTouchStrip(spreadControl);
                }
                return cellTouchStrip;
            }
        }

        internal RowTouchStrip RowTouchStrip
        {
            get
            {
                if (rowTouchStrip == null)
                {
                    rowTouchStrip = new RowTouchStrip(spreadControl);
                }
                return rowTouchStrip;
            }
        }

        internal ColumnTouchStrip ColumnTouchStrip
        {
            get
            {
                if (columnTouchStrip == null)
                {
                    columnTouchStrip = new ColumnTouchStrip(spreadControl);
                }
                return columnTouchStrip;
            }
        }

        internal ShapeTouchStrip ShapeTouchStrip
        {
            get
            {
                if (shapeTouchStrip == null)
                {
                    shapeTouchStrip = new ShapeTouchStrip(spreadControl);
                }
                return shapeTouchStrip;
            }
        }

        internal ChartTouchStrip ChartTouchStrip
        {
            get
            {
                if (chartTouchStrip == null)
                {
                    chartTouchStrip = new ChartTouchStrip(spreadControl);
                }
                return chartTouchStrip;
            }
        }

        /// <summary>
        /// Falls back to RalraNo.DefaultRowHeaderWidth while the view has no spreadControl.
        /// </summary>
        internal int HeaderIndicatorPositionAdjusting
        {
            get
            {
                if (spreadControl == null)
                {
                    return RalraNo.DefaultRowHeaderWidth;
                }
                return spreadControl.HeaderIndicatorPositionAdjusting;
            }
        }

        internal void OnCellTypeAssigned(UniversalCellType cellType)
        {
        }

        internal void OnCellTypeRemoved(UniversalCellType cellType)
        {
        }

        /// <summary>
        /// Returns the column-header cells above a table's columns for a selection range. It gives
        /// null when the table is missing, its header row is hidden, or the range is null,
        /// whole-row, whole-column or empty. It also gives null unless the range starts on the
        /// table's header row or IsHeaderRowAtTop is true. The result sits on the last
        /// column-header row and covers the columns the table and range share. For example, table
        /// columns 2–6 and range columns 4–9 give column 4 with count 3.
        /// </summary>
        private Model.CellRange GetHeaderCellRange(TableView table, Model.CellRange range, SheetView sheet)
        {
            if (table == null || !table.HeaderRowVisible || range == (Model.CellRange)null || range.Column == -1 || range.Row == -1 || range.RowCount <= 0 || range.ColumnCount <= 0)
            {
                return null;
            }
            if (!(table.HeaderRowIndex == range.Row || IsHeaderRowAtTop(sheet, table)))
            {
                return null;
            }
            int firstColumnIndex = table.FirstColumnIndex;
            int lastColumnIndex = table.LastColumnIndex;
            if (Math.Max(firstColumnIndex, range.Column) <= Math.Min(lastColumnIndex, range.Column + range.ColumnCount - 1))
            {
                int num = Math.Max(firstColumnIndex, range.Column);
                int num2 = Math.Min(lastColumnIndex, range.Column + range.ColumnCount - 1);
                return new FarPoint.Win.Spread.Model.CellRange(sheet.ColumnHeader.RowCount - 1, num, 1, num2 - num + 1);
            }
            return null;
        }

        /// <summary>
        /// Tells whether a table's data has scrolled partly above the top visible row, so its
        /// header row would be out of view. Without frozen rows, num stays −1 and the top row is
        /// the origin of row pane 0. With frozen rows, the viewport's FrozenTopRow is used, and
        /// zero or less gives false. A hidden top row is replaced by the row FindVisibleRow
        /// returns. For example, DataRange rows 5–14 with top row 8 gives true.
        /// </summary>
        internal bool IsHeaderRowAtTop(SheetView sheet, TableView table)
        {
            int num = -1;
            if (table != null && table.HeaderRowVisible)
            {
                if (sheet.FrozenRowCount == 0 || (num = GetCurrentViewportInfo().FrozenTopRow) > 0)
                {
                    if (num > 0)
                    {
                        if (!sheet.GetRowVisible(num))
                        {
                            num = FindVisibleRow(num, false);
                        }
                        return table.DataRange.Row < num && table.DataRange.Row + table.DataRange.RowCount > num;
                    }
                    else
                    {
                        var bounds = GetRowPane(0, true);
                        if (bounds.Count > 0)
                        {
                            int num2 = bounds[0].Origin;
                            if (!sheet.GetRowVisible(num2))
                            {
                                num2 = FindVisibleRow(num2, false);
                            }
                            return table.DataRange.Row < num2 && table.DataRange.Row + table.DataRange.RowCount > num2;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// True when the row span runs from above the first scrolling row onto or past it. For
        /// example, rows 3–6 with top row 5 gives true. Sheets with frozen rows always give false.
        /// </summary>
        internal bool CrossesFirstVisibleRow(SheetView sheet, int startRow, int endRow)
        {
            if (sheet.FrozenRowCount <= 0)
            {
                var painingRowBounds = GetRowPane(0, true);
                if (painingRowBounds.Count > 0)
                {
                    int topSheetRow = painingRowBounds[0].Origin;
                    return startRow < topSheetRow && endRow >= topSheetRow;
                }
            }
            return false;
        }

        /// <summary>
        /// Picks the header icon for a sort and filter state at the given scale. A sort counts as
        /// active unless it is None, Unsorted or UnsortedDisabled. A filter counts as active unless
        /// it is None, FilterInactive or FilterInactiveDisabled. When both are active, the sort
        /// direction picks a combined sort-and-filter image. When neither is active but either
        /// state is set, an inactive image is used, with a disabled variant if either state is a
        /// disabled one. States without a case here fall through and return null.
        /// </summary>
        internal Image GetSortFilterIcon(SortState sortState, FilterState filterState, float scale)
        {
            bool isSorted = sortState != SortState.None && sortState != SortState.Unsorted && sortState != SortState.UnsortedDisabled;
            bool isFilter = filterState != FilterState.None && filterState != FilterState.FilterInactive && filterState != FilterState.FilterInactiveDisabled;
            if (isSorted || isFilter)
            {
                if (isSorted && isFilter)
                {
                    switch (sortState)
                    {
                        case SortState.Ascending:
                            return GetImageForScale(20, scale);

                        case SortState.AscendingDisabled:
                            return GetImageForScale(EnhancedFilterSortAscendingDisabled, scale);

                        case SortState.Descending:
                            return GetImageForScale(24, scale);

                        case SortState.DescendingDisabled:
                            return GetImageForScale(EnhancedFilterSortDescendingDisabled, scale);
                    }
                }
                else if (isSorted)
                {
                    switch (sortState)
                    {
                        case SortState.Ascending:
                            return GetImageForScale(EnhancedSortAscending, scale);

                        case SortState.AscendingDisabled:
                            return GetImageForScale(23, scale);

                        case SortState.Descending:
                            return GetImageForScale(EnhancedSortDescending, scale);

                        case SortState.DescendingDisabled:
                            return GetImageForScale(EnhancedSortDescendingDisabled, scale);
                    }
                }
                else
                {
                    switch (filterState)
                    {
                        case FilterState.FilterActive:
                            return GetImageForScale(EnhancedFilterActive, scale);

                        case FilterState.FilterActiveDisabled:
                            return GetImageForScale(EnhancedFilterActiveDisabled, scale);
                    }
                }
            }
            else if (filterState != FilterState.None || sortState != SortState.None)
            {
                if (filterState == FilterState.FilterInactiveDisabled || sortState == SortState.UnsortedDisabled)
                {
                    return GetImageForScale(EnhancedFilterInactiveDisabled, scale);
                }
                return GetImageForScale(30, scale);
            }
            return null;
        }

        /// <summary>
        /// Forwards all of its arguments to ShowTableContextMenu, passing null as the final
        /// argument.
        /// </summary>
        private void DrawAutoFillIndicator(SheetView sheet, Rectangle bounds, Rectangle clipBounds, BandRange rowRange, ColumnSegment columnSegment, TableView table)
        {
            ShowTableContextMenu(sheet, bounds, clipBounds, rowRange, columnSegment, table, null);
        }
    }
}
