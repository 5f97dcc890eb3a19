/*
 * Handles touch gestures on the sheet view and works out where the AutoFill touch handle is drawn
 * and hit-tested. HandleManipulationDelta, HandleInertiaStarting, HandleManipulationCompleted and
 * HandleTouchReset share the frozenEdgeMode field as gesture state. Bottom scrolls the sheet tab
 * strip using the offsets in paintDelay and paintTickCount. Top pans through a
 * ManipulationController, Right zooms through a ScaleManipulator, and Left is the state that
 * completion sets and HandleTouchReset waits for. ShowAutoFillIndicator and
 * RefreshAutoFillIndicator set and clear the control's isPrintPreviewOpen flag and repaint the
 * handle area, and TryHitAutoFillIndicator hit-tests only while that flag is set.
 * CalculateAutoFillIndicatorBounds places the handle at the bottom-right of the last selection by
 * scanning row and column panes.
 */
namespace FarPoint.Win.Spread
{
	using FarPoint.Win.Spread.CellType;
	using System;
	using System.Drawing;
	using FarPoint.Win.Spread.Model;
	using System.Windows.Forms;
	using FarPoint.Win.Touch;
	using System.Runtime.Serialization;

    /// <summary>
    /// Represents a view on a sheet of a FarPoint Spread component.
    /// </summary>
	public partial class SpreadView : ISerializable, IDisposable, IFormulaContext
	{
		/// <summary>
		/// Processes one manipulation step by dispatching on frozenEdgeMode. When no mode is
		/// running yet, the first delta picks zooming (Right) if touch zoom is allowed and the
		/// cumulative scale is not 1, and panning (Top) otherwise. Bottom mode scrolls the tab
		/// strip.
		/// </summary>
		internal void HandleManipulationDelta(ManipulationDeltaEventArgs args)
		{
			// Without forceOverflowClip no delta is processed at all; HandleManipulationCompleted
			// sets isTouchLocked in that case instead.
			if (!forceOverflowClip)
				return;

			if (frozenEdgeMode == DragEdge.Bottom)
			{
				// paintDelay collects the opposite of horizontal finger movement, so a drag to the
				// left (negative X) makes it grow positive.
				paintDelay -= args.Delta.Translation.X;
				TabStripLayout layout = GetColumnHeaderPane();
				// A dirty layout has no item bounds to walk. The whole offset goes to
				// paintTickCount instead: ZoomMath.ComputeAdjustedValue is applied to its
				// magnitude, the sign is restored, and the strip is repainted.
				if (layout.IsDirty)
				{
					if (paintDelay < 0)
					{
						paintTickCount = -(int)ZoomMath.ComputeAdjustedValue(-paintDelay, 100d);
					}
					else
					{
						paintTickCount = (int)ZoomMath.ComputeAdjustedValue(paintDelay, 100d);
					}
					RefreshTabStrip();
					return;
				}
				// In right-to-left layout a positive offset walks back to earlier sheets, and tab
				// distances are measured between right edges (Left + Width).
				if (IsRightToLeft())
				{
					if (paintDelay > 0)
					{
						// Walks back from the tab before ScrollOffset, skipping hidden sheets and
						// indexes past sheetViews.Count. Each visible sheet becomes the first tab,
						// and the right-edge distance between the first two tabs is taken off
						// paintDelay. Once it reaches zero or below, the remainder is stored
						// unadjusted and no repaint is requested here.
						for (int i = ScrollOffset - 1; i >= 0; i--)
						{
							if (i < sheetViews.Count && IsSheetVisible(sheetViews[i]))
							{
								ScrollOffset = i;
								NotifyLeftTabChanged();
								layout = GetColumnHeaderPane();
								paintDelay -= layout.GetItemBounds(0).Left + layout.GetItemBounds(0).Width - layout.GetItemBounds(1).Left - layout.GetItemBounds(1).Width;
								if (paintDelay <= 0)
								{
									paintTickCount = paintDelay;
									return;
								}
							}
						}
						// No earlier visible sheet absorbed the offset, so the strip is pinned at
						// the first tab and the rest of the offset is kept as paintTickCount.
						ScrollOffset = 0;
						paintTickCount = (int)ZoomMath.ComputeAdjustedValue(paintDelay, 100d);
						RefreshTabStrip();
						return;
					}
					// Advances while a second tab exists whose Index is not sheetViews.Count. step
					// is the right-edge distance from the first tab to the second. Once paintDelay
					// is at least step it is kept as the partial offset; otherwise step is
					// consumed and the second tab becomes the first.
					while (layout.ItemBoundsCount > 1 && layout.GetItemBounds(1).Index != sheetViews.Count)
					{
						int step = layout.GetItemBounds(1).Left + layout.GetItemBounds(1).Width - layout.GetItemBounds(0).Left - layout.GetItemBounds(0).Width;
						if (paintDelay >= step)
						{
							paintTickCount = paintDelay;
							RefreshTabStrip();
							return;
						}
						paintDelay -= step;
						ScrollOffset = layout.GetItemBounds(1).Index;
						NotifyLeftTabChanged();
						layout = GetColumnHeaderPane();
					}
					paintTickCount = -(int)ZoomMath.ComputeAdjustedValue(-paintDelay, 100d);
					RefreshTabStrip();
					return;
				}
				// Left-to-right: a negative offset scrolls back through earlier visible sheets,
				// adding the left-edge distance between the first two tabs each time, until the
				// offset turns positive.
				if (paintDelay < 0)
				{
					for (int i = ScrollOffset - 1; i >= 0; i--)
					{
						if (i < sheetViews.Count && IsSheetVisible(sheetViews[i]))
						{
							ScrollOffset = i;
							NotifyLeftTabChanged();
							layout = GetColumnHeaderPane();
							paintDelay += layout.GetItemBounds(1).Left - layout.GetItemBounds(0).Left;
							if (paintDelay > 0)
							{
								paintTickCount = paintDelay;
								return;
							}
						}
					}
					ScrollOffset = 0;
					paintTickCount = -(int)ZoomMath.ComputeAdjustedValue(-paintDelay, 100d);
					RefreshTabStrip();
					return;
				}
				// A positive offset scrolls forward one tab at a time. Example: the first two tabs
				// have Left 0 and 80, giving a step of 80. A paintDelay of 130 exceeds it, so 80
				// is subtracted, ScrollOffset moves to the second tab's Index and the layout is
				// re-read. The remaining 50 fits within the next step and becomes paintTickCount.
				while (layout.ItemBoundsCount > 1 && layout.GetItemBounds(1).Index != sheetViews.Count)
				{
					int step = layout.GetItemBounds(1).Left - layout.GetItemBounds(0).Left;
					if (paintDelay <= step)
					{
						paintTickCount = paintDelay;
						RefreshTabStrip();
						return;
					}
					paintDelay -= step;
					ScrollOffset = layout.GetItemBounds(1).Index;
					NotifyLeftTabChanged();
					layout = GetColumnHeaderPane();
				}
				// No tab left to scroll past, so the leftover offset, adjusted, is kept as
				// paintTickCount.
				paintTickCount = (int)ZoomMath.ComputeAdjustedValue(paintDelay, 100d);
				RefreshTabStrip();
				return;
			}

			if (frozenEdgeMode == DragEdge.Top)
			{
				// The controller that started the pan is used again: touchChildView's when one is
				// set, otherwise this view's own.
				ManipulationController controller = touchChildView != null ? touchChildView.gripperRenderer : gripperRenderer;
				// A pinch during a pan switches to zooming. An open editor in this view, or in a
				// different active view, must accept StopCellEditing, otherwise the gesture is
				// completed with nothing changed.
				if (AllowUserToTouchZoom && !DoubleMath.IsOne(args.Cumulative.Scale))
				{
					if (editorControl != null && !StopCellEditing())
					{
						args.Complete();
						return;
					}
					if (activeSpreadView != this && activeSpreadView.editorControl != null && !activeSpreadView.StopCellEditing())
					{
						args.Complete();
						return;
					}
					// Ends the pan with false before the scale manipulator takes over.
					controller.FinishZoom(false);
					// The ScaleManipulator is created once per view and kept; its Changed event is
					// routed to HandleTouchReset.
					if (manipulationTracker == null)
					{
						manipulationTracker = new ScaleManipulator(this, dragFillController);
						manipulationTracker.Changed += new EventHandler(HandleTouchReset);
					}
					// Position plus cumulative translation is the current touch point, which
					// becomes the zoom's starting point.
					manipulationTracker.BeginManipulation(new DoublePoint(args.Position.X + args.Cumulative.Translation.X, args.Position.Y + args.Cumulative.Translation.Y));
					// From here on, Right mode sends every delta straight to the scale
					// manipulator; child views hide their scroll bars during the zoom.
					frozenEdgeMode = DragEdge.Right;
					double scale;
					manipulationTracker.ProcessDelta(ManipulationMapper.MapDelta(args), out scale);
					for (int i = 0; i < childViews.Count; i++)
					{
						GetChildSpreadView(i).HideScrollBars();
					}
					return;
				}
				AxisMode boundary;
				// Manipulate returns an ExportScope and fills boundary with any overshoot; a
				// Workbook or Range result ends the gesture.
				ExportScope result = controller.Manipulate(ManipulationMapper.MapDelta(args), out boundary);
				if (result == ExportScope.Workbook || result == ExportScope.Range)
				{
					args.Complete();
					return;
				}
				// When CalcMode's numeric value is 0 and the pan reports a nonzero overshoot, that
				// overshoot is passed to ReportBoundaryFeedback.
				if ((int)((IFormulaContext)this).CalcMode == 0 && (!DoubleMath.IsZero(boundary.X) || !DoubleMath.IsZero(boundary.Y)))
				{
					args.ReportBoundaryFeedback(new Point((int)boundary.X, (int)boundary.Y));
					return;
				}
			}
			else
			{
				// Zoom already running: the delta only updates the scale.
				if (frozenEdgeMode == DragEdge.Right)
				{
					double currentScale;
					manipulationTracker.ProcessDelta(ManipulationMapper.MapDelta(args), out currentScale);
					return;
				}
				if (AllowUserToTouchZoom && !DoubleMath.IsOne(args.Cumulative.Scale))
				{
					if (editorControl != null && !StopCellEditing())
					{
						args.Complete();
						return;
					}
					if (activeSpreadView != this && activeSpreadView.editorControl != null && !activeSpreadView.StopCellEditing())
					{
						args.Complete();
						return;
					}
					if (manipulationTracker == null)
					{
						manipulationTracker = new ScaleManipulator(this, dragFillController);
						manipulationTracker.Changed += new EventHandler(HandleTouchReset);
					}
					manipulationTracker.BeginManipulation(new DoublePoint(args.Position.X + args.Cumulative.Translation.X, args.Position.Y + args.Cumulative.Translation.Y));
					frozenEdgeMode = DragEdge.Right;
					double scale;
					manipulationTracker.ProcessDelta(ManipulationMapper.MapDelta(args), out scale);
					for (int i = 0; i < childViews.Count; i++)
					{
						GetChildSpreadView(i).HideScrollBars();
					}
					return;
				}
				// Start of a pan. The controller belongs to touchChildView when one is set, else
				// to this view. It is created on first use with that view's dragFillController,
				// and its Completed event goes to HandleTouchReset.
				ManipulationController controller;
				if (touchChildView == null)
				{
					if (gripperRenderer == null)
					{
						gripperRenderer = new ManipulationController(this, dragFillController);
						gripperRenderer.Completed += new EventHandler(HandleTouchReset);
					}
					controller = gripperRenderer;
				}
				else
				{
					if (touchChildView.gripperRenderer == null)
					{
						touchChildView.gripperRenderer = new ManipulationController(touchChildView, touchChildView.dragFillController);
						touchChildView.gripperRenderer.Completed += new EventHandler(HandleTouchReset);
					}
					controller = touchChildView.gripperRenderer;
				}
				// Top is set before the first Manipulate so that later deltas take the pan branch;
				// CaptureAnchor runs before that first Manipulate.
				frozenEdgeMode = DragEdge.Top;
				controller.CaptureAnchor();
				AxisMode boundary = default(AxisMode);
				ExportScope result = controller.Manipulate(ManipulationMapper.MapDelta(args), out boundary);
				if (result == ExportScope.Workbook || result == ExportScope.Range)
				{
					args.Complete();
				}
			}
		}

		/// <summary>
		/// Ends a gesture. Each running mode goes back to Left and its manipulator is finished with
		/// true, while a tab-strip scroll with a leftover offset continues on a timer.
		/// </summary>
		internal void HandleManipulationCompleted(ManipulationCompletedEventArgs args)
        {
			if (!forceOverflowClip)
			{
				isTouchLocked = true;
				return;
			}
			switch (frozenEdgeMode)
			{
				case DragEdge.Right:
					frozenEdgeMode = DragEdge.Left;
					manipulationTracker.EndManipulation(true);
					break;
				case DragEdge.Top:
					ManipulationController controller = touchChildView != null ? touchChildView.gripperRenderer : gripperRenderer;
					frozenEdgeMode = DragEdge.Left;
					controller.FinishZoom(true);
					break;
				case DragEdge.Bottom:
					frozenEdgeMode = DragEdge.Left;
					// A nonzero leftover tab offset is run down by a WinForms timer with interval
					// RowSelectorImageDisabled; touch state is reset only when that timer stops.
					if (paintTickCount != 0)
					{
						paintTimer2 = new System.Windows.Forms.Timer();
						paintTimer2.Interval = RowSelectorImageDisabled;
						paintTimer2.Tick += new EventHandler(HandleInertiaTimerTick);
						paintTimer2.Start();
						break;
					}
					// No leftover offset, so touch state is reset at once for this view and any
					// touchChildView.
					ResetTouchState();
					if (touchChildView != null)
					{
						touchChildView.ResetTouchState();
					}
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Each tick moves paintTickCount 10 toward zero and calls NotifyLeftTabChanged. Within ±10
		/// the timer is unhooked and disposed, both offsets are zeroed, the mode goes to Left and
		/// touch state is reset. Example: 35 becomes 25, then 15, then 5, and the fourth tick stops
		/// the timer.
		/// </summary>
		private void HandleInertiaTimerTick(object sender, EventArgs e)
        {
			if (paintTickCount <= 10 && paintTickCount >= -10)
			{
				paintTimer2.Tick -= new EventHandler(HandleInertiaTimerTick);
				paintTimer2.Dispose();
				paintTimer2 = null;
				paintTickCount = 0;
				paintDelay = 0;
				NotifyLeftTabChanged();
				frozenEdgeMode = DragEdge.Left;
				ResetTouchState();
				if (touchChildView != null)
				{
					touchChildView.ResetTouchState();
				}
			}
			else
			{
				if (paintTickCount > 0)
				{
					paintTickCount -= 10;
					NotifyLeftTabChanged();
				}
				else if (paintTickCount < 0)
				{
					paintTickCount += 10;
					NotifyLeftTabChanged();
				}
			}
		}

		/// <summary>
		/// For a pan, the inertia settings are mapped, given to the controller and written back to
		/// the event args. For tab scrolling, deceleration 0.01 is set only when LeftTab is neither
		/// 0 nor the last sheet index.
		/// </summary>
		internal void HandleInertiaStarting(ManipulationInertiaStartingEventArgs args)
		{
			if (!forceOverflowClip)
				return;
			switch (frozenEdgeMode)
			{
				case DragEdge.Top:
					ManipulationController controller = touchChildView != null ? touchChildView.gripperRenderer : gripperRenderer;
					InertiaStartingArgs inertia = ManipulationMapper.MapInertiaStarting(args);
					controller.ApplyInertia(inertia);
					ManipulationMapper.ApplyInertia(inertia, args);
					break;
				case DragEdge.Bottom:
					if (LeftTab != 0 && LeftTab != Sheets.Count - 1)
					{
						args.TranslationBehavior.DesiredDeceleration = 0.01f;
					}
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Receives the scale manipulator's Changed and the controllers' Completed events. It
		/// resets only once frozenEdgeMode is Left, so events that fire during a running gesture
		/// leave touch state alone.
		/// </summary>
		private void HandleTouchReset(object sender, EventArgs e)
		{
			if (frozenEdgeMode == DragEdge.Left)
			{
				ResetTouchState();
				if (touchChildView != null)
					touchChildView.ResetTouchState();
			}
		}

		/// <summary>Show AutoFill indicator on the last selected cell.</summary>
		public void ShowAutoFillIndicator()
		{
			// The handle is offered only when editing is allowed and no windowless object or child
			// control is active in the control.
			if (AllowEdits && (spreadControl.ActiveWindowlessObject == null) && (spreadControl.ActiveChildControl == null))
			{
				SheetView sheetView = GetSheetView();
				IGroupSupport groupSupport = sheetView.Models.Data as IGroupSupport;
				// No handle when the data model implements IGroupSupport, when the whole sheet is
				// selected, or when the operation mode is read-only.
				if (groupSupport != null || HasFullSheetSelection() || sheetView.EffectiveOperationMode == OperationMode.ReadOnly)
					return;

				ISheetSelectionModel model = sheetView.SelectionModel;
				if (model.Count > 0)
				{
					CellRange lastRange = model[model.Count - 1];
					// Row -1 with RowCount -1 means whole columns are selected; in that case any
					// applied HideRowFilter suppresses the handle.
					if (lastRange.Row == -1 && lastRange.RowCount == -1)
					{
						HideRowFilter rowFilter = sheetView.RowFilter as HideRowFilter;
						if (rowFilter != null && rowFilter.IsAnyFilterApplied())
							return;
					}
				}

				// isPrintPreviewOpen is the handle's shown flag. RefreshAutoFillIndicator clears
				// it, and TryHitAutoFillIndicator hits nothing without it.
				spreadControl.isPrintPreviewOpen = true;
				activeSpreadView.InvalidateAutoFillIndicator();
				activeSpreadView.UpdateSelectionBorders();
			}
		}

		internal void RefreshAutoFillIndicator()
		{
			// Acts only while the shown flag is set: it clears the flag and then invalidates and
			// updates the handle area and selection borders of the active view.
			if (spreadControl != null && spreadControl.isPrintPreviewOpen)
			{
				spreadControl.isPrintPreviewOpen = false;
				activeSpreadView.InvalidateAutoFillIndicator();
				activeSpreadView.UpdateSelectionBorders();
			}
		}

		internal void InvalidateAutoFillIndicator()
		{
			FillDirection direction;
			Rectangle rect = GetAutoFillIndicatorBounds(false, out direction);
			if (!rect.IsEmpty)
			{
				// Grows the rectangle by 2 pixels on every side before invalidating, so a 10×10
				// handle at (100, 50) repaints 14×14 from (98, 48).
				rect.Inflate(2, 2);
				spreadControl.Invalidate(rect);
			}
		}

		/// <summary>
		/// Reduces the active view's last selection to its bottom-right cell. Whole columns use row
		/// 0 and whole rows use column 0; with no active view or no selection the result is (0, 0).
		/// Example: Row 3, RowCount 4, Column 2, ColumnCount 5 gives the cell (6, 6).
		/// </summary>
		CellRange GetActiveCornerCell()
		{
            SpreadView spread = activeSpreadView;
            if (spread != null)
            {
                SheetView sheet = spread.GetSheetView();
                ISheetSelectionModel selection = sheet.SelectionModel;
                if (selection.Count > 0)
                {
                    CellRange range = selection[selection.Count - 1];
                    if (range.Row == -1)
                        range = new CellRange(0, range.Column + range.ColumnCount - 1, 1, 1);
                    else if (range.Column == -1)
                        range = new CellRange(range.Row + range.RowCount - 1, 0, 1, 1);
                    else
                        range = new CellRange(range.Row + range.RowCount - 1, range.Column + range.ColumnCount - 1, 1, 1);
                    return range;
                }
            }
            return new CellRange(0, 0, 1, 1);
		}

		bool IsAutoFillIndicatorHit(Point hitPoint)
		{
			int width, height;
			return TryHitAutoFillIndicator(hitPoint, out width, out height);
		}

		/// <summary>
		/// A hit needs IsTouchStatus and the shown flag. The out values receive the row-pane and
		/// column-pane indexes where the handle was found, or Int32.MinValue when the test stops
		/// early or nothing is found.
		/// </summary>
		bool TryHitAutoFillIndicator(Point hitPoint, out int width, out int height)
		{
            if (!IsTouchStatus)
            {
                width = Int32.MinValue;
                height = Int32.MinValue;
                return false;
            }

            if (!spreadControl.isPrintPreviewOpen)
			{
				width = Int32.MinValue;
				height = Int32.MinValue;
				return false;
			}
			FillDirection fillDirection;
			Rectangle rect = CalculateAutoFillIndicatorBounds(true, out fillDirection, out width, out height);
			if (!rect.IsEmpty && rect.Contains(hitPoint))
			{
				return true;
			}
			return false;
		}

		Rectangle GetAutoFillIndicatorBounds(bool touch, out FillDirection autoFillDirection)
		{
			int width, height;
			return CalculateAutoFillIndicatorBounds(touch, out autoFillDirection, out width, out height);
		}

		/// <summary>
		/// Targets the active view's last selection, or the active cell when nothing is selected,
		/// and picks a target cell by the selection's shape. It then scans row panes and column
		/// panes and returns on the first pair where both segments exist. The out values get that
		/// pane pair, or Int32.MinValue together with Rectangle.Empty. The handle is
		/// EditingRowSelector pixels on each side.
		/// </summary>
		Rectangle CalculateAutoFillIndicatorBounds(bool touch, out FillDirection autoFillDirection, out int touchWidth, out int touchHeight)
		{
			autoFillDirection = FillDirection.Down;
			int touchOffsetMinSize = EditingRowSelector;
			int touchOffsetMinSize_2 = EditingRowSelector;

			SpreadView spreadView = activeSpreadView;
			if (spreadView == null)
			{
				touchWidth = Int32.MinValue;
				touchHeight = Int32.MinValue;
				return Rectangle.Empty;
			}
			SheetView sheetView = spreadView.GetSheetView();
			if (sheetView == null)
			{
				touchWidth = Int32.MinValue;
				touchHeight = Int32.MinValue;
				return Rectangle.Empty;
			}
			var selection = sheetView.SelectionModel;
			CellRange range;
			if (selection.Count > 0)
			{
				range = selection[selection.Count - 1];
			}
			else
			{
				range = new CellRange(sheetView.ActiveRowIndex, sheetView.ActiveColumnIndex, 1, 1);
			}
            
			if (range != null)
			{
				// Each loop runs from min(active pane, count - 1) up to max(active pane, 0), which
				// is normally one pane. Row panes are counted by info.ColumnCount and column panes
				// by info.RowCount. Example: active row pane 0 with info.ColumnCount 2 scans 0..0;
				// crossing trailing frozen rows raises the end to 2.
				GridLayout info = spreadView.GetRowHeaderPane(true);
				int lastVisibleColumn = GetActiveColumnPane();
				int bottomVisibleRow = GetActiveRowPane();
				int visibleRowEnd = Math.Min(bottomVisibleRow, info.ColumnCount - 1);
				int visibleRowStart = Math.Max(bottomVisibleRow, 0);
				int visibleColEnd = Math.Min(lastVisibleColumn, info.RowCount - 1);
				int visibleColStart = Math.Max(lastVisibleColumn, 0);

				// Whole columns: the target is the sheet's last row in the last selected column.
				// The handle points Right and sits just past the column's right edge,
				// bottom-aligned with the row; in RTL it points Left and sits before the column
				// start.
				if (range.Row == -1)
				{
					// whole columns selected
					if (sheetView.FrozenTrailingColumnCount > 0 &&
						(range.Column < sheetView.FirstFrozenTrailingColumnIndex && range.Column + range.ColumnCount - 1 >= sheetView.FirstFrozenTrailingColumnIndex)
						)
					{
						// if this column range crosses the trailing frozen columns
						visibleColStart = info.RowCount;
					}
					// The target is the sheet's last row, so any trailing frozen rows extend the
					// row-pane scan up to info.ColumnCount.
					if (sheetView.FrozenTrailingRowCount > 0)
					{
						visibleRowStart = info.ColumnCount;
					}

					range = new CellRange(sheetView.RowCount - 1, range.Column + range.ColumnCount - 1, 1, 1);

					for (int row = visibleRowEnd; row <= visibleRowStart; row++)
					{
						for (int col = visibleColEnd; col <= visibleColStart; col++)
						{
							SheetSegment re = spreadView.GetRowSegmentInPane(row, range.Row);
							AxisBand ce = spreadView.GetColumnSegmentInPane(col, range.Column);
							autoFillDirection = FillDirection.Right;
							int viewportRight = info.FrozenRows + info.ViewportRows - info.FrameY;
							Rectangle indicatorRect = Rectangle.Empty;
							if (re != null && ce != null)
							{
								if (IsRightToLeft())
								{
									autoFillDirection = FillDirection.Left;
									indicatorRect = new Rectangle(ce.Start - touchOffsetMinSize, re.Origin + re.Size - touchOffsetMinSize_2, touchOffsetMinSize, touchOffsetMinSize_2);
								}
								else
								{
									indicatorRect = new Rectangle(ce.Start + ce.Size, re.Origin + re.Size - touchOffsetMinSize_2, touchOffsetMinSize, touchOffsetMinSize_2);
								}

								// In the last column pane, whose right column equals
								// GetRightmostColumnIndex, a handle past viewportRight (or before
								// the frozen start in RTL) is moved one width inward and kept. In
								// other panes a handle beyond the pane's extent returns Empty.
								if (spreadView.GetViewportRightColumn(col) == GetRightmostColumnIndex(col))
								{
									if (!IsRightToLeft())
									{
										if (indicatorRect.Right > viewportRight)
										{
											indicatorRect.X -= indicatorRect.Width;
											touchWidth = row;
											touchHeight = col;
											return indicatorRect;
										}
									}
									else if (indicatorRect.X < info.FrozenRows + info.FrameY)
									{
										indicatorRect.X += indicatorRect.Width;
										touchWidth = row;
										touchHeight = col;
										return indicatorRect;
									}
								}
								else
								{
									if (!IsRightToLeft())
									{
										if (indicatorRect.X > info.GetRowStart(col) + info.GetRowSize(col))
										{
											touchWidth = row;
											touchHeight = col;
											return Rectangle.Empty;
										}
									}
									else if (indicatorRect.Right < info.GetRowStart(col))
									{
										touchHeight = col;
										touchWidth = row;
										return Rectangle.Empty;
									}
								}
								touchWidth = row;
								touchHeight = col;
								return indicatorRect;
							}
						}
					}
				}
				else if (range.Column == -1)
				{
					// whole rows selected
					if (sheetView.FrozenTrailingRowCount > 0 &&
						(range.Row < sheetView.FirstFrozenTrailingRowIndex && range.Row + range.RowCount - 1 >= sheetView.FirstFrozenTrailingRowIndex)
						)
					{
						// if this row range crosses the trailing frozen rows
						visibleRowStart = info.ColumnCount;
					}

					// The target is the sheet's last column, so any trailing frozen columns extend
					// the column-pane scan up to info.RowCount.
					if (sheetView.FrozenTrailingColumnCount > 0)
					{
						visibleColStart = info.RowCount;
					}

					range = new CellRange(range.Row + range.RowCount - 1, sheetView.ColumnCount - 1, 1, 1);

					for (int row = visibleRowEnd; row <= visibleRowStart; row++)
					{
						for (int col = visibleColEnd; col <= visibleColStart; col++)
						{
							SheetSegment re = spreadView.GetRowSegmentInPane(row, range.Row);
							AxisBand ce = spreadView.GetColumnSegmentInPane(col, range.Column);
							autoFillDirection = FillDirection.Down;
							int viewportBottom = info.FrozenColumns + info.ViewportColumns - info.FrameWidth;
							Rectangle indicatorRect = Rectangle.Empty;
							if (re != null && ce != null)
							{
								if (!IsRightToLeft())
								{
									// The handle points Down and sits below the row, flush with
									// the column's right edge, or its left edge in RTL.
									indicatorRect = new Rectangle(ce.Start + ce.Size - touchOffsetMinSize, re.Origin + re.Size, touchOffsetMinSize, touchOffsetMinSize_2);
								}
								else
								{
									indicatorRect = new Rectangle(ce.Start, re.Origin + re.Size, touchOffsetMinSize, touchOffsetMinSize_2);
								}

								// In the bottommost row pane a handle past viewportBottom is moved
								// up one height and kept; in other panes a handle below the pane's
								// extent returns Empty.
								if (spreadView.GetViewportBottomRow(row) == spreadView.GetBottommostRowIndex(row))
								{
									if (indicatorRect.Bottom > viewportBottom)
									{
										indicatorRect.Y -= indicatorRect.Height;
										touchWidth = row;
										touchHeight = col;
										return indicatorRect;
									}
								}
								else
								{
									if (indicatorRect.Y > info.GetColumnStart(row) + info.GetColumnSize(row))
									{
										touchWidth = row;
										touchHeight = col;
										return Rectangle.Empty;
									}
								}
								touchWidth = row;
								touchHeight = col;
								return indicatorRect;
							}
						}
					}
				}
				else
				{
					if (sheetView.FrozenTrailingRowCount > 0 &&
						(range.Row < sheetView.FirstFrozenTrailingRowIndex && range.Row + range.RowCount - 1 >= sheetView.FirstFrozenTrailingRowIndex)
						)
					{
						// if this range crosses the trailing frozen rows
						visibleRowStart = info.ColumnCount;
					}

					if (sheetView.FrozenTrailingColumnCount > 0 &&
						(range.Column < sheetView.FirstFrozenTrailingColumnIndex && range.Column + range.ColumnCount - 1 >= sheetView.FirstFrozenTrailingColumnIndex)
						)
					{
						// if this range crosses the trailing frozen columns
						visibleColStart = info.RowCount;
					}

					range = new CellRange(range.Row + range.RowCount - 1, range.Column + range.ColumnCount - 1, 1, 1);

					// When the models report any row or column view index set, spans are ignored
					// and plain segments place the handle.
					bool isProtected = sheetView.Models.IsAnyRowViewIndexSet() || sheetView.Models.IsAnyColumnViewIndexSet();

					if (!isProtected)
					{
						// When the target cell lies in a span and the preview row is hidden, the
						// target moves to the span's bottom-right, clamped to the sheet. Example:
						// a span at row 5, column 2, 3×4 on a 6-column sheet gives (7, 5). With
						// the preview row visible, only the column is extended, and only when the
						// target is on the span's first row.
						CellRange spanRange = sheetView.SpanModel.Find(range.Row, range.Column);
						if (spanRange != null)
						{
							if (!sheetView.PreviewRowInfo.Visible)
							{
								if (sheetView.FrozenTrailingRowCount > 0 &&
										(spanRange.Row < sheetView.FirstFrozenTrailingRowIndex && spanRange.Row + spanRange.RowCount - 1 >= sheetView.FirstFrozenTrailingRowIndex)
									)
								{
									// if this span range crosses the trailing frozen rows
									visibleRowStart = info.ColumnCount;
								}
								if (sheetView.FrozenTrailingColumnCount > 0 &&
										(spanRange.Column < sheetView.FirstFrozenTrailingColumnIndex && spanRange.Column + spanRange.ColumnCount - 1 >= sheetView.FirstFrozenTrailingColumnIndex)
									)
								{
									// if this span range crosses the trailing frozen columns
									visibleColStart = info.RowCount;
								}

								int rowMax = Math.Min(spanRange.Row + spanRange.RowCount - 1, sheetView.RowCount - 1);
								int colMax = Math.Min(spanRange.Column + spanRange.ColumnCount - 1, sheetView.ColumnCount - 1);
								range = new CellRange(rowMax, colMax, 1, 1);
							}
							else
							{
								if (range.Row == spanRange.Row)
								{
									if (sheetView.FrozenTrailingColumnCount > 0 &&
										(spanRange.Column < sheetView.FirstFrozenTrailingColumnIndex && spanRange.Column + spanRange.ColumnCount - 1 >= sheetView.FirstFrozenTrailingColumnIndex)
									   )
									{
										// if this span range crosses the trailing frozen columns
										visibleColStart = info.RowCount;
									}
									int colMax = Math.Min(spanRange.Column + spanRange.ColumnCount - 1, sheetView.ColumnCount - 1);
									range = new CellRange(range.Row, colMax, 1, 1);
								}
							}
						}
					}

					for (int row = visibleRowEnd; row <= visibleRowStart; row++)
					{
						for (int col = visibleColEnd; col <= visibleColStart; col++)
						{
							SheetSegment re = spreadView.GetRowSegmentInPane(row, range.Row);
							AxisBand ce = spreadView.GetColumnSegmentInPane(col, range.Column);
							// GetCellStart gives the span-aware cell rectangle; it is used only
							// when RelativeIndex is 0, and the plain segments are used otherwise.
							CellSpan reRel = spreadView.GetCellStart(row, col, range.Row, range.Column);
							autoFillDirection = FillDirection.Down;
							if (re != null && ce != null)
							{
								int viewportBottom = info.FrozenColumns + info.ViewportColumns - info.FrameWidth;
								Rectangle indicatorRect = Rectangle.Empty;
								if (!isProtected && reRel != null && reRel.RelativeIndex == 0)
								{
									indicatorRect = new Rectangle(reRel.X + reRel.Width - touchOffsetMinSize, reRel.Y + reRel.Height, touchOffsetMinSize, touchOffsetMinSize_2);

									if (IsRightToLeft())
										indicatorRect = new Rectangle(reRel.X, reRel.Y + reRel.Height, touchOffsetMinSize, touchOffsetMinSize_2);

								}
								else
								{
									indicatorRect = new Rectangle(ce.Start + ce.Size - touchOffsetMinSize, re.Origin + re.Size, touchOffsetMinSize, touchOffsetMinSize_2);

									if (IsRightToLeft())
										indicatorRect = new Rectangle(ce.Start, re.Origin + re.Size, touchOffsetMinSize, touchOffsetMinSize_2);
								}

								// A handle past the column pane's end (before its start in RTL) is
								// hidden before the vertical check runs.
								if (!IsRightToLeft())
								{
									if (indicatorRect.Right > info.GetRowStart(col) + info.GetRowSize(col))
									{
										touchWidth = row;
										touchHeight = col;
										return Rectangle.Empty;
									}
								}
								else if (indicatorRect.X < info.GetRowStart(col))
								{
									touchWidth = row;
									touchHeight = col;
									return Rectangle.Empty;
								}

								if (spreadView.GetViewportBottomRow(row) == spreadView.GetBottommostRowIndex(row))
								{
									if (indicatorRect.Bottom > viewportBottom)
									{
										indicatorRect.Y -= indicatorRect.Height;
										touchWidth = row;
										touchHeight = col;
										return indicatorRect;
									}
								}
								else
								{
									if (indicatorRect.Y > info.GetColumnStart(row) + info.GetColumnSize(row))
									{
										touchWidth = row;
										touchHeight = col;
										return Rectangle.Empty;
									}
								}
								touchWidth = row;
								touchHeight = col;
								return indicatorRect;
							}
						}
					}
				}
			}
			touchWidth = Int32.MinValue;
			touchHeight = Int32.MinValue;
			return Rectangle.Empty;
		}

		/// <summary>
		/// The argument is a column-pane index. The result is the bound that GetViewportRightColumn
		/// must reach for that pane to be the last one. Example: ColumnCount 20 with 2 trailing
		/// frozen columns gives FrozenColumnCount for pane -1 (when frozen columns exist), 20 for
		/// pane info.RowCount, and 18 otherwise.
		/// </summary>
		int GetRightmostColumnIndex(int bottomVisibleRow)
		{
			SpreadView spreadView = activeSpreadView;
			SheetView sheetView = spreadView.GetSheetView();
			GridLayout info = this.GetRowHeaderPane(true);

			int frozenHeaderIndex = 0;
			int trailingFrozenHeaderIndex = 0;

			int frozenColumnCount = sheetView.FrozenColumnCount;
			if (frozenColumnCount > 0)
			{
				frozenHeaderIndex = -1;
			}
			trailingFrozenHeaderIndex = info.RowCount - 1;
			if (sheetView.FrozenTrailingColumnCount > 0)
			{
				trailingFrozenHeaderIndex++;
			}

			if (frozenColumnCount > 0 && bottomVisibleRow == frozenHeaderIndex)
			{
				return frozenColumnCount;
			}
			if (sheetView.FrozenTrailingColumnCount > 0 && bottomVisibleRow == trailingFrozenHeaderIndex)
			{
				return sheetView.ColumnCount;
			}

			return sheetView.ColumnCount - sheetView.FrozenTrailingColumnCount;
		}
		/// <summary>
		/// Row counterpart of GetRightmostColumnIndex, keyed on info.ColumnCount and frozen rows.
		/// Example: RowCount 50 with 3 trailing frozen rows gives 47 for ordinary panes.
		/// </summary>
		int GetBottommostRowIndex(int bottomVisibleRow)
		{
			SpreadView spreadView = activeSpreadView;
			SheetView sheetView = spreadView.GetSheetView();
			GridLayout info = this.GetRowHeaderPane(true);

			int frozenHeaderIndex = 0;
			int trailingFrozenHeaderIndex = 0;

			int frozenRowCount = sheetView.FrozenRowCount;
			if (frozenRowCount > 0)
			{
				frozenHeaderIndex = -1;
			}
			trailingFrozenHeaderIndex = info.ColumnCount - 1;
			if (sheetView.FrozenTrailingRowCount > 0)
			{
				trailingFrozenHeaderIndex++;
			}

			if (frozenRowCount > 0 && bottomVisibleRow == frozenHeaderIndex)
			{
				return frozenRowCount;
			}
			if (sheetView.FrozenTrailingRowCount > 0 && bottomVisibleRow == trailingFrozenHeaderIndex)
			{
				return sheetView.RowCount;
			}
			return sheetView.RowCount - sheetView.FrozenTrailingRowCount;
		}
		/// <summary>
		/// Loads the embedded PNG for the direction at the control's DisplayScaleFactor; any other
		/// direction falls back to the Down image.
		/// </summary>
		Image GetAutoFillIndicatorImage(FillDirection fillDirection)
		{
			float dpi = spreadControl.DisplayScaleFactor;
			switch (fillDirection)
			{
				case FillDirection.Left:
					return DPISupporting.DPIUtils.GetBitmap(typeof(SpreadView).Assembly, "FarPoint.Win.Spread.SpreadResources.AutoFillIndicator_Left.png", dpi);
				case FillDirection.Right:
					return DPISupporting.DPIUtils.GetBitmap(typeof(SpreadView).Assembly, "FarPoint.Win.Spread.SpreadResources.AutoFillIndicator_Right.png", dpi);
				case FillDirection.Down:
					return DPISupporting.DPIUtils.GetBitmap(typeof(SpreadView).Assembly, "FarPoint.Win.Spread.SpreadResources.AutoFillIndicator_Down.png", dpi);
				case FillDirection.Up:
					return DPISupporting.DPIUtils.GetBitmap(typeof(SpreadView).Assembly, "FarPoint.Win.Spread.SpreadResources.AutoFillIndicator_Up.png", dpi);
				default:
					return DPISupporting.DPIUtils.GetBitmap(typeof(SpreadView).Assembly, "FarPoint.Win.Spread.SpreadResources.AutoFillIndicator_Down.png", dpi);
			}
		}

		internal float TouchDropDownScale
		{
			get
			{
				// Without a control, RalraNo.dpiScale is returned.
				return spreadControl == null ? RalraNo.dpiScale : spreadControl.TouchDropDownScale;
			}
		}


		/// <summary>
		/// Each touch strip is created on first access with the spreadControl current at that
		/// moment, then cached in its field for this view.
		/// </summary>
		internal CellTouchStrip CellTouchStrip
		{
			get
			{
				return cellTouchStrip ?? (cellTouchStrip = new CellTouchStrip(spreadControl));
			}
		}

		internal RowTouchStrip RowTouchStrip
		{
			get
			{
				return rowTouchStrip ?? (rowTouchStrip = new RowTouchStrip(spreadControl));
			}
		}

		internal ColumnTouchStrip ColumnTouchStrip
		{
			get
			{
				return columnTouchStrip ?? (columnTouchStrip = new ColumnTouchStrip(spreadControl));
			}
		}

		internal ShapeTouchStrip ShapeTouchStrip
		{
			get
			{
				return shapeTouchStrip ?? (shapeTouchStrip = new ShapeTouchStrip(spreadControl));
			}
		}
		internal ChartTouchStrip ChartTouchStrip
		{
			get
			{
				return chartTouchStrip ?? (chartTouchStrip = new ChartTouchStrip(spreadControl));
			}
		}

		#region AutoFill Touch
		internal int HeaderIndicatorPositionAdjusting
		{
			get
			{
				// Without a control, RalraNo.wheelScrollLines is returned.
				return spreadControl == null ? RalraNo.wheelScrollLines : spreadControl.HeaderIndicatorPositionAdjusting;
			}
		}

		internal void OnUniversalCellTypeAdded(UniversalCellType cellType)
		{
		}

		internal void OnUniversalCellTypeRemoved(UniversalCellType cellType)
		{
		}
		#endregion

		#region Header Touch Copy/Fill(move) support
		/// <summary>
		/// Returns the part of the selection's columns that overlaps the table, placed on the last
		/// column-header row. It returns null for a missing table, a hidden header row, a null,
		/// whole-row, whole-column or empty selection, or a selection off the header row while the
		/// header is not visible. Example: table columns 2–6 and selection 4–9 give column 4, count
		/// 3; table 2–3 and selection 5–6 give null.
		/// </summary>
		CellRange GetHeaderRowRange(TableView tableView, CellRange selection, SheetView sView)
		{
			if (tableView == null || !tableView.HeaderRowVisible || selection == null
				|| selection.Column == -1 || selection.Row == -1 || selection.RowCount <= 0 || selection.ColumnCount <= 0
				|| (tableView.HeaderRowIndex != selection.Row && !IsTableHeaderVisible(sView, tableView))
				)
				return null;

			int tableViewFirstColumnIdx = tableView.FirstColumnIndex;
			int tableViewLastColumnIdx = tableView.LastColumnIndex;

			if (Math.Max(tableViewFirstColumnIdx, selection.Column) <= Math.Min(tableViewLastColumnIdx, selection.Column + selection.ColumnCount - 1))
			{
				int max = Math.Max(tableViewFirstColumnIdx, selection.Column);
				int min = Math.Min(tableViewLastColumnIdx, selection.Column + selection.ColumnCount - 1);

				return new CellRange(sView.ColumnHeader.RowCount - 1, max, 1, min - max + 1);
			}
			return null;
		}

		internal bool IsTableHeaderVisible(SheetView sView, TableView tableView)
		{
			int row = -1;
			if (tableView != null && tableView.HeaderRowVisible)
			{
				// FrozenTopRow is read only when frozen rows exist, because of short-circuit
				// evaluation; otherwise row stays -1 and the first row of row pane 0 is used
				// instead.
				if (sView.FrozenRowCount == 0
					|| (row = GetActiveViewportInfo().FrozenTopRow) > 0)
				{
					if (row > 0)
					{
						if (!sView.GetRowVisible(row))
						{
							row = FindVisibleRowForward(row, false);
						}
						// True when the top visible row lies strictly inside the data range.
						// Example: DataRange row 10 with 20 rows gives true for top row 15 and
						// false for top row 10.
						return tableView.DataRange.Row < row && tableView.DataRange.Row + tableView.DataRange.RowCount > row;
					}
					else
					{
						SegmentList coll = GetRowPane(0, true);
						if (coll.Count > 0)
						{
							int r = coll[0].Index;
							if (!sView.GetRowVisible(r))
							{
								r = FindVisibleRowForward(r, false);
							}
							return tableView.DataRange.Row < r && tableView.DataRange.Row + tableView.DataRange.RowCount > r;
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Only without frozen rows: true when the first row of row pane 0 lies in (viewportTopRow,
		/// viewportBottomRow]. Example: top 3, bottom 8 and first row 5 give true.
		/// </summary>
		internal bool IsRowBeforeDataStart(SheetView sView, int viewportTopRow, int viewportBottomRow)
		{
			if (sView.FrozenRowCount <= 0)
			{
				SegmentList coll = GetRowPane(0, true);
				if (coll.Count > 0)
				{
					int r = coll[0].Index;
					return viewportTopRow < r && !(viewportBottomRow < r);
				}
			}
			return false;
		}

		/// <summary>
		/// Sort counts as set unless it is None, Unsorted or UnsortedDisabled. Filter counts as set
		/// unless it is None, FilterInactive or FilterInactiveDisabled. With neither set, a
		/// non-None state gets an inactive icon (the disabled variant if either state is disabled),
		/// and two None states give null. Otherwise the icon is chosen by the sort state if it is
		/// set, else by the filter state; unmatched states give null.
		/// </summary>
		internal Image GetSortFilterIcon(SortState sortState, FilterState filterState, float displayScaleFactor)
		{
			bool hasSortState = sortState != SortState.None && sortState != SortState.Unsorted && sortState != SortState.UnsortedDisabled;
			bool hasFilterState = filterState != FilterState.None && filterState != FilterState.FilterInactive && filterState != FilterState.FilterInactiveDisabled;

			if (!hasSortState && !hasFilterState)
			{
				if (filterState != FilterState.None || sortState != SortState.None)
				{
					if (filterState == FilterState.FilterInactiveDisabled || sortState == SortState.UnsortedDisabled)
					{
						return GetScaledImage(EnhancedFilterInactiveDisabled, displayScaleFactor);
					}
					else
					{
						return GetScaledImage(30, displayScaleFactor);
					}
				}
				else
				{
					return null;
				}
			}
			else if (hasSortState && hasFilterState)
			{
				switch (sortState)
				{
					case SortState.Ascending:
						return GetScaledImage(20, displayScaleFactor);
					case SortState.AscendingDisabled:
						return GetScaledImage(EnhancedFilterSortAscendingDisabled, displayScaleFactor);
					case SortState.Descending:
						return GetScaledImage(24, displayScaleFactor);
					case SortState.DescendingDisabled:
						return GetScaledImage(EnhancedFilterSortDescendingDisabled, displayScaleFactor);
					default:
						break;
				}
			}
			else if (hasSortState)
			{
				switch (sortState)
				{
					case SortState.Ascending:
						return GetScaledImage(EnhancedSortAscending, displayScaleFactor);
					case SortState.AscendingDisabled:
						return GetScaledImage(23, displayScaleFactor);
					case SortState.Descending:
						return GetScaledImage(EnhancedSortDescending, displayScaleFactor);
					case SortState.DescendingDisabled:
						return GetScaledImage(EnhancedSortDescendingDisabled, displayScaleFactor);
					default:
						break;
				}
			}
			else
			{
				switch (filterState)
				{
					case FilterState.FilterActive:
						return GetScaledImage(EnhancedFilterActive, displayScaleFactor);
					case FilterState.FilterActiveDisabled:
						return GetScaledImage(EnhancedFilterActiveDisabled, displayScaleFactor);
					default:
						break;
				}
			}
			return null;
		}

		/// <summary>
		/// Hands all arguments to ShowFilterPopup, passing null for its last parameter.
		/// </summary>
		void RenderAutoFillIndicator(SheetView sheetView, Rectangle clipRect, Rectangle detailsRect, SheetSegment rowSegment, AxisBand columnSegment, TableView tableView)
		{
			ShowFilterPopup(sheetView, clipRect, detailsRect, rowSegment, columnSegment, tableView, null);
		}
		#endregion
	}
}
