/*
 * Maps between pixels and sheet cells for a spread view, and turns mouse-wheel input into
 * scrolling or zooming. The wheel handler first dismisses open strips and menus and moves
 * activation to the view under the pointer. Then, depending on the Ctrl and Shift keys, it scrolls
 * columns, changes the zoom or scrolls rows, and finally marks the event handled. The hit-test
 * methods resolve a viewport index from a coordinate, look up row and column segments in that
 * viewport, and return a (-1, -1, 0, 0) range on a miss. The rectangle methods build bounds from
 * the same segments and the header layout, and ComputeRangeBounds clips a reference to the visible
 * part of a viewport pair, handling collapsed, frozen and right-to-left cases.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Runtime.Serialization;
using FarPoint.Win;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.CellType;
using PSShape = FarPoint.Win.Spread.DrawingSpace.PSShape;
using FarPoint.CalcEngine;
using System.Security.Cryptography;
using FarPoint.Win.Spread.UndoRedo;
using System.Linq;
namespace FarPoint.Win.Spread
{
	public partial class SpreadView : ISerializable, IDisposable, IFormulaContext
	{
		/// <summary>
		/// Handles one wheel event in a fixed order: early exits for split boxes and shape
		/// dragging, then dismissal of strips and menus, then reactivation of the view under the
		/// pointer, then Ctrl+Shift horizontal scrolling, Ctrl zooming or plain vertical scrolling.
		/// The event is marked handled at the end even when the IsChartBusy check skips all
		/// scrolling. It is not marked when an early return fires, including one after a refused
		/// StopCellEditing.
		/// </summary>
		internal void HandleMouseWheel(MouseEventArgs e)
		{
			// While an edit state with fields is active, a wheel over a split box is ignored. The
			// viewport indexes are resolved from the pointer first because IsPointOverSplitBox
			// needs them.
			if (ActiveEditStateValue != null && ActiveEditStateValue.HasFields)
			{
				System.Drawing.Point location = e.Location;
				int rowViewportIndex = GetRowViewportIndexAt(location.Y);
				int columnViewportIndex = GetColumnViewportIndexAt(location.X);
				if (IsPointOverSplitBox(e.Location, rowViewportIndex, columnViewportIndex))
					return;
			}

			RalraNo spreadParent = spreadControl;
			// Any nonzero DragState on the shape renderer stops the wheel before anything else
			// changes.
			if ((int)spreadParent._shapeRenderer.DragState != 0)
				return;
			// Wheel input hides the touch strip and closes the touch strip and tool-strip
			// drop-down, and further down the drag-fill menu, before any scrolling.
			if (spreadParent.isTouchStripVisible)
			{
				spreadParent.isTouchStripVisible = false;
			}
			if (spreadParent.touchStrip != null)
			{
				spreadParent.touchStrip.Close();
			}
			if (spreadParent.toolStripDropDown != null)
			{
				spreadParent.toolStripDropDown.Close();
			}
			// Three views take part: the one under the pointer, which may be null, the active one,
			// and the root. Activation is tracked on the root's activeSpreadView.
			SpreadView view = FindViewAtPoint(e.X, e.Y);
			SpreadView activeWorkbook = GetActiveWorkbook();
			SpreadView rootWorkbook = GetRootWorkbook();

			if (EnableDragFillMenu && DragFillContextMenu != null)
			{
				DragFillContextMenu.Close();
				dragFillMenuOpen = false;
			}

			// When the root control has a windowless element and IsChartBusy reports true for it,
			// all scrolling and zooming below is skipped, though the event is still marked
			// handled.
			bool isEscapingFilterMenu = false;
			object fcmsinstance = null;
			if (rootWorkbook.spreadControl.windowlessElement != null)
			{
				fcmsinstance = rootWorkbook.spreadControl.windowlessElement;
				isEscapingFilterMenu = IsChartBusy(fcmsinstance);
			}
			if (!isEscapingFilterMenu)
			{
				// Turning the wheel over a view other than the root's active one clears and
				// repaints the old view's selection and active cell and ends its editing. If
				// StopCellEditing refuses, the method returns and the wheel does nothing.
				if ((view != null) && (view != rootWorkbook.activeSpreadView))
				{
					if (rootWorkbook.activeSpreadView != null)
					{
						var activesheetView = rootWorkbook.activeSpreadView.GetSheetView();
						if (activesheetView != null)
						{
							// The selection is kept while a modeless form is showing, and the
							// invalidated model is then this view's SelectionModel instead of the
							// sheet's.
							if (!rootWorkbook.IsModelessFormShowing)
								activesheetView.SelectionModel.ClearSelection();
							rootWorkbook.activeSpreadView.InvalidateSelectionModel(IsModelessFormShowing ? SelectionModel : activesheetView.Models.Selection);
							rootWorkbook.activeSpreadView.UpdateActiveSelection(false);
							rootWorkbook.activeSpreadView.InvalidateRange(activesheetView.ActiveRowIndex, activesheetView.ActiveColumnIndex, 1, 1, true);
						}
					}
					if (rootWorkbook.activeSpreadView != null && rootWorkbook.activeSpreadView.EditMode)
					{
						if (!rootWorkbook.activeSpreadView.StopCellEditing())
							return;
					}
				}
				// Computed before view falls back to activeWorkbook, so a pointer outside any view
				// (null) also counts as a change and refreshes the active selection.
				bool canChangeSpreadView = view != activeWorkbook;
				if (view == null)
					view = activeWorkbook;
				if (view == null)
					return;
				int activeRowPane = view.GetActiveRowPane();
				int activeColumnPane = view.GetActiveColumnPane();
				if (canChangeSpreadView)
				{
					view.UpdateActiveSelection(false);
				}
				bool handled = false;
				// Modifiers come from Control.ModifierKeys, the keyboard state at the time of
				// handling, not from the event args.
				var isCtrlKeyPressed = (Control.ModifierKeys & Keys.Control) == Keys.Control;
				var isShiftKeyPressed = (Control.ModifierKeys & Keys.Shift) == Keys.Shift;
				if (isCtrlKeyPressed)
				{
					if (isShiftKeyPressed)
					{
						if (view.GetSheetView() != null)
						{
							// Negative active pane indexes are raised to 0 so the viewport lookups
							// receive a valid pane.
							int columnPane = Math.Max(0, activeColumnPane);
							int rowPane = Math.Max(0, activeRowPane);
							int leftColumn = view.GetViewportLeftColumn(columnPane);
							int topRow = view.GetViewportTopRow(rowPane);
							double wheelLines = SystemInformation.MouseWheelScrollLines;
							// SystemInformation.MouseWheelScrollLines is -1 when the system is set
							// to scroll one screen per notch. That case scrolls a whole viewport
							// width instead of a line count.
							if (wheelLines != -1d)
							{
								// One notch is 120 delta units, and the sign is flipped so that
								// wheeling down scrolls forward. Delta -120 with 3 lines gives +3,
								// and Delta 240 gives -6. A result of 0 does nothing.
								int scrollLines = Convert.ToInt32(Math.Round(-e.Delta / 120d * SystemInformation.MouseWheelScrollLines));
								if (scrollLines != 0)
								{
									switch (horizontalScrollMode)
									{
										case HorizontalScrollMode.Pixel:
										case HorizontalScrollMode.SmallChange:
											// Pixel mode adds scrollLines pixels to the current
											// absolute left edge, which is the left column's bound
											// plus the viewport's offset. SmallChange mode adds
											// scrollLines times ViewportHeight instead. The target
											// is floored at 0.
											int offset = view.contentHorizonLayoutEngine.GetItemBounds(leftColumn).Left + view.GetViewportLeftOffset(columnPane) + (horizontalScrollMode == HorizontalScrollMode.Pixel ? scrollLines : scrollLines * ViewportHeight);
											view.ScrollTouchSelectionIntoView(rowPane, columnPane, Math.Max(offset, 0), false, true);
											break;
										case HorizontalScrollMode.Normal:
										case HorizontalScrollMode.Smooth:
											SheetView sheet = GetSheetView();
											// Normal and Smooth modes step through visible columns
											// one at a time. A positive scrollLines walks forward
											// until the count runs out or no next visible column
											// is found.
											int column = leftColumn;
											int lastColumn = sheet.ColumnCount - 1;
											if (column < lastColumn)
											{
												for (; scrollLines > 0; scrollLines--)
												{
													int nextColumn = GetVisibleColumnIndex(column + 1, true, false);
													if (nextColumn == -1)
														break;
													column = nextColumn;
												}
											}
											// The backward walk runs only when the forward walk
											// left the column unchanged and the column is above 0.
											// For a negative scrollLines the forward loop never
											// runs, so this is the usual path for scrolling left.
											if (column == leftColumn && column > 0)
											{
												for (; scrollLines < 0; scrollLines++)
												{
													int previousColumn = FindVisibleColumnBackward(column - 1, true, false);
													if (previousColumn == -1)
														break;
													column = previousColumn;
												}
											}
											// Smooth mode scrolls to the chosen column's pixel
											// left edge, while Normal mode makes that column the
											// viewport's left column and keeps topRow.
											if (horizontalScrollMode == HorizontalScrollMode.Smooth)
											{
												view.ScrollTouchSelectionIntoView(rowPane, columnPane, contentHorizonLayoutEngine.GetItemBounds(column).Left, false, false);
											}
											else
											{
												view.ScrollViewportTo(rowPane, columnPane, topRow, column);
											}
											break;
									}
								}
							}
							else if (e.Delta < 0)
							{
								view.ScrollViewportRightByWidth();
							}
							else
							{
								view.ScrollViewportLeftByWidth();
							}
						}
					}
					else if (IsHandlingEvent)
					{
						// Plain Ctrl+wheel zooms only while IsHandlingEvent is true, and any note
						// being edited is ended first.
						SheetView sheetView = view.GetSheetView();
						if (sheetView != null)
						{
							sheetView.NotesContainer.EndEditing();
							IFormulaEditor2 formulaEditor = EditingControl as IFormulaEditor2;
							// A formula editor with no selection absorbs the wheel, so zooming is
							// skipped. Otherwise focus moves to the spread control; in edit mode a
							// fresh AutoScrollState in focusGuard is read after Focus, and a
							// locked or invisible guard also skips zooming.
							if (formulaEditor != null && !formulaEditor.HasSelection)
							{
								handled = true;
							}
							else
							{
								try
								{
									if (EditMode)
									{
										focusGuard = new AutoScrollState();
									}
									spreadParent.Focus();
									if (focusGuard != null)
									{
										handled = focusGuard.isLocked || !focusGuard.isVisible;
									}
								}
								finally
								{
									// focusGuard is reset in the finally block, so the guard never
									// outlives this call, even when Focus throws.
									focusGuard = null;
								}
							}
							if (!handled)
							{
								GrapeCity.Spreadsheet.Worksheet worksheet = sheetView.Worksheet;
								float currentZoom;
								// For a worksheet whose Type is 4 with ZoomToFit on, the starting
								// zoom is the scale that ShapePrinter.GetZoomScale computes for
								// the active viewport size, not the stored ZoomFactor.
								if (((GrapeCity.Spreadsheet.ISheet)worksheet).Type == (GrapeCity.Spreadsheet.WorksheetType)4 && worksheet.View.ZoomToFit)
								{
									currentZoom = (float)ShapePrinter.GetZoomScale(worksheet, GetViewportWidth(GetActiveColumnPane(), true), GetViewportHeight(GetActiveRowPane(), true));
								}
								else
								{
									currentZoom = sheetView.ZoomFactor;
								}
								float newZoom = currentZoom;
								// The step grows with the system scroll-line setting. When that
								// setting is not positive, as with -1 for page scrolling, a factor
								// of 3 is used instead.
								if (SystemInformation.MouseWheelScrollLines > 0)
								{
									newZoom += e.Delta / FillTipDuration * Math.Abs(SystemInformation.MouseWheelScrollLines) * 0.05f;
								}
								else
								{
									newZoom += e.Delta / FillTipDuration * 3 * 0.05f;
								}
								// After rounding to one decimal, a step too small to change the
								// zoom is forced to ±0.1. For example, a current zoom of 1.0 and a
								// raw result of 1.04 rounds back to 1.0, so the new zoom becomes
								// 1.1 for a positive delta.
								newZoom = (float)Math.Round(newZoom, 1);
								if (newZoom == currentZoom)
								{
									newZoom = (float)Math.Round(currentZoom, 1) + (e.Delta > 0 ? 0.1f : -0.1f);
								}
								// A zoom outside MinZoomFactor..4 is dropped rather than clamped,
								// so the wheel has no effect at the limits.
								if (MinZoomFactor <= newZoom && newZoom <= 4f)
								{
									// With undo enabled, the change goes through a ZoomUndoAction.
									// Otherwise RaiseUserZooming receives the old and new zoom,
									// and its return value is what gets applied.
									if (UndoEnabled)
									{
										UndoManager.PerformUndoAction(new ZoomUndoAction(sheetView, newZoom));
									}
									else
									{
										sheetView.ZoomFactor = spreadParent.RaiseUserZooming(currentZoom, newZoom);
									}
								}
							}
						}
					}
				}
				else if (view.GetSheetView() != null)
				{
					// Pane indexes are clamped into [0, pane count - 1] before the viewport's top
					// row and left column are read.
					int rowPane = Math.Max(0, Math.Min(activeRowPane, view.GetRowPaneCount() - 1));
					int columnPane = Math.Max(0, Math.Min(activeColumnPane, view.GetColumnPaneCount() - 1));
					int topRow = view.GetViewportTopRow(rowPane);
					int leftColumn = view.GetViewportLeftColumn(columnPane);
					double wheelLines = SystemInformation.MouseWheelScrollLines;
					if (wheelLines != -1d)
					{
						// When the worksheet Type equals 4, scrolling works on the vertical
						// scroll-bar offset regardless of verticalScrollMode. scrollLines times
						// SmallChange is added to the current top offset, and the scroll bar
						// coerces the result.
						bool scrollsByPixel = ((GrapeCity.Spreadsheet.ISheet)view.GetSheetView().Worksheet).Type == (GrapeCity.Spreadsheet.WorksheetType)4;
						// Views with vertical child relations always scroll by whole rows through
						// ScrollViewportTo, ignoring verticalScrollMode.
						bool hasChildRelations = HasVerticalChildRelations();
						int scrollLines = Convert.ToInt32(Math.Round(-e.Delta / 120d * SystemInformation.MouseWheelScrollLines));
						if (scrollsByPixel)
						{
							SetViewportColumnCore(activeRowPane, activeColumnPane, VerticalScrollBar.CoerceValue(GetViewportTopOffset(activeRowPane) + scrollLines * VerticalScrollBar.SmallChange), true);
						}
						else if (!hasChildRelations)
						{
							if (verticalScrollMode == VerticalScrollMode.Pixel)
							{
								// In Pixel mode the absolute top is the top row's bound plus the
								// viewport offset plus scrollLines, floored at 0. For example, a
								// bound of 200, an offset of 5 and scrollLines of 3 give 208.
								int offset = view.contentVerticalLayoutEngine.GetItemBounds(topRow).Top + view.GetViewportTopOffset(rowPane) + scrollLines;
								view.ScrollTouchSelectionIntoView(rowPane, columnPane, Math.Max(offset, 0), true, true);
							}
							else if (verticalScrollMode == VerticalScrollMode.SmallChange)
							{
								// SmallChange mode multiplies scrollLines by ViewportWidth before
								// adding it to the same absolute top.
								int offset = view.contentVerticalLayoutEngine.GetItemBounds(topRow).Top + view.GetViewportTopOffset(rowPane) + scrollLines * ViewportWidth;
								view.ScrollTouchSelectionIntoView(rowPane, columnPane, Math.Max(offset, 0), true, true);
							}
							else if (verticalScrollMode == VerticalScrollMode.Smooth)
							{
								// Smooth mode searches for a visible row starting scrollLines rows
								// away, forward or backward by sign. It clamps that row into [0,
								// RowCount - 1] and scrolls to the row's pixel top.
								int row = 0;
								if (scrollLines > 0)
								{
									row = FindVisibleRowForward(topRow + scrollLines, true);
								}
								else
								{
									row = FindVisibleRowBackward(topRow + scrollLines, true);
								}
								row = Math.Min(Math.Max(0, row), GetSheetView().RowCount - 1);
								view.ScrollTouchSelectionIntoView(rowPane, columnPane, contentVerticalLayoutEngine.GetItemBounds(row).Top, true, false);
							}
						}
						else
						{
							// The row is chosen as in Smooth mode but without clamping; it becomes
							// the viewport's top row, and the left column is kept.
							int row = 0;
							if (scrollLines > 0)
							{
								row = FindVisibleRowForward(topRow + scrollLines, true);
							}
							else
							{
								row = FindVisibleRowBackward(topRow + scrollLines, true);
							}
							view.ScrollViewportTo(rowPane, columnPane, row, leftColumn);
						}
					}
					else if (e.Delta < 0)
					{
						// With the page-scroll setting (-1), each event scrolls a whole viewport
						// height, downward for a negative delta.
						view.ScrollViewportDownByHeight();
					}
					else
					{
						view.ScrollViewportUpByHeight();
					}
				}

				// After scrolling, the windowless element, if one was found, gets
				// NotifyChartDeactivated; otherwise ResendMouseMove is called.
				if (fcmsinstance != null)
				{
					NotifyChartDeactivated(fcmsinstance);
				}
				else
				{
					ResendMouseMove();
				}
			}
			// Only HandledMouseEventArgs carries a Handled flag. Setting it tells Windows Forms
			// the wheel was consumed, so default wheel processing is not applied.
			HandledMouseEventArgs handledMouseEventArgs = e as HandledMouseEventArgs;
			if (handledMouseEventArgs != null)
			{
				handledMouseEventArgs.Handled = true;
			}
		}

		/// <summary>
		/// Invalidates each viewport, in row viewports A and column viewports B, that shows at
		/// least one shape of the sheet's drawing container. A value below -1 for A or B means all
		/// viewports on that axis. With C true, the method does nothing when ScaleDimensionX is a
		/// whole number.
		/// </summary>
		private void InvalidateShapesInView(int A, int B, bool C)
		{
			double scaleFactorZoomedIn = ScaleDimensionX;
			if (C)
			{
				// This tests the fractional part, so a scale of 1.0 or 2.0 returns at once while
				// 1.25 continues.
				if (scaleFactorZoomedIn - Math.Truncate(scaleFactorZoomedIn) < double.Epsilon)
				{
					return;
				}
			}
			SheetView activeSheetView = GetSheetView();
			// When all viewports are requested, rows start at -1 if frozen rows exist, else 0.
			// They end at the viewport count if trailing frozen rows exist, else at count - 1, and
			// columns follow the same rule. For example, 2 row viewports with no frozen rows give
			// 0..1, while frozen leading and trailing rows give -1..2.
			int spreadTopRow = (A < -1) ? ((activeSheetView.FrozenRowCount == 0) ? 0 : -1) : A;
			int spreadBottomRow = (A < -1) ? ((activeSheetView.FrozenTrailingRowCount == 0) ? GetRowViewportCount() - 1 : this.GetRowViewportCount()) : A;
			int spreadLeftCol = (B < -1) ? ((activeSheetView.FrozenColumnCount == 0) ? 0 : -1) : B;
			int spreadRightCol = (B < -1) ? ((activeSheetView.FrozenTrailingColumnCount == 0) ? GetColumnViewportCount() - 1 : this.GetColumnViewportCount()) : B;
			FarPoint.Win.Spread.DrawingSpace.SpreadShapesContainer shapeContainer = activeSheetView.DrawingContainer;
			for (int spreadView_Row = spreadTopRow; spreadView_Row <= spreadBottomRow; spreadView_Row++)
			{
				int rowBottomOfViewport = GetViewportBottomRow(spreadView_Row);
				int rowTopOfViewport = GetViewportTopRow(spreadView_Row);
				for (int columnIndex = spreadLeftCol; columnIndex <= spreadRightCol; columnIndex++)
				{
					int columnLeftOfViewport = GetViewportLeftColumn(columnIndex);
					int columnRightOfViewport = GetViewportRightColumn(columnIndex);
					// One shape within a viewport's row and column range is enough: the whole
					// viewport rectangle is invalidated, and the shape scan breaks to the next
					// viewport.
					foreach (PSShape shape in shapeContainer.ContainedObjects)
					{
						if (shapeContainer.IsShapeInView(shape, rowTopOfViewport, columnLeftOfViewport, rowBottomOfViewport, columnRightOfViewport))
						{
							int viewRectangleX = this.GetViewportX(columnIndex);
							int viewRectangleY = this.GetViewportY(spreadView_Row);
							int viewRectangleWidth = this.GetViewportWidth(columnIndex, true);
							int viewRectangleHeight = this.GetViewportHeight(spreadView_Row, true);
							this.Invalidate(new Rectangle(viewRectangleX, viewRectangleY, viewRectangleWidth, viewRectangleHeight));
							break;
						}
					}
				}
			}
		}

		/// <summary>
		/// Gets the cell from the pixel x, y coordinate. 
		/// </summary>
		/// <param name="x">x-coordinate</param>
		/// <param name="y">y-coordinate</param>
		/// <returns>Returns the cell</returns>
		public CellRange GetCellFromPixel(int x, int y)
		{
			// The viewport indexes are taken from the pixel first, so the overload searches only
			// that viewport's segments.
			int rowViewportIndex = this.GetRowViewportIndexAt(y);
			int columnViewportIndex = this.GetColumnViewportIndexAt(x);
			return this.GetCellFromPixel(rowViewportIndex, columnViewportIndex, x, y);
		}
		/// <summary>
		/// Returns the cell range that represents the cell at the specified x and y coordinates.
		/// </summary>
		/// <param name="rowViewportIndex">The row index of the viewport.</param>
		/// <param name="columnViewportIndex">The column index of the viewport.</param>
		/// <param name="x">The x-coordinate.</param>
		/// <param name="y">The y-coordinate.</param>
		public CellRange GetCellFromPixel(int rowViewportIndex, int columnViewportIndex, int x, int y)
		{
			// Both the row and the column segment must be found at the pixel. A miss on either
			// axis yields the (-1, -1, 0, 0) range rather than null.
			SheetSegment pecdataRow = this.GetRowSegmentByViewport(rowViewportIndex, y);
			AxisBand pecdataColumn = this.GetColumnSegmentByViewport(columnViewportIndex, x);
			if (pecdataRow != null && pecdataColumn != null)
			{
				return new CellRange(pecdataRow.Index, pecdataColumn.Index, 1, 1);
			}
			return new CellRange(-1, -1, 0, 0);
		}

		/// <summary>
		/// Returns the cell that contains the specified point of the printed sheet, with its row and column indexes shifted by one.
		/// </summary>
		/// <param name="g">Graphics used for measuring.</param>
		/// <param name="sheet">The sheet being printed.</param>
		/// <param name="x">The horizontal position on the printed sheet.</param>
		/// <param name="y">The vertical position on the printed sheet.</param>
		/// <returns>A cell range indicating the cell at the specified point.</returns>
		internal CellRange GetPrintableCellRange(Graphics g, SheetView sheet, int x, int y)
		{
			// DisplayFormulas doubles the stored column widths, but only on the path where columns
			// are not sized by best fit.
			int scale = (sheet.Worksheet.View.DisplayFormulas) ? 2 : 1;
			float printerStretchFactor = sheet.PrintInfo.PrintScale;
			SheetSegment row = new SheetSegment(-1, -1, -1);
			AxisBand col = new AxisBand(-1, -1, -1);

			// Rows are walked from 0 while their printed heights are summed, with hidden rows
			// counting as 0. Filtered-out rows are never matched, yet their height is still added
			// to the running position. If no row contains y, row keeps the last unfiltered row
			// seen, or -1 when there was none.
			int i = 0;
			int PrintedPageBottom = 0;
			while (i <= sheet.RowCount - 1)
			{
				int height;
				if (sheet.PrintInfo.BestFitRows)
				{
					height = (int)(sheet.GetRowVisible(i) ? sheet.GetPreferredPrintRowHeight(g, i) * printerStretchFactor : 0);
				}
				else
				{
					height = (int)(sheet.GetRowVisible(i) ? sheet.GetRowHeight(i) * printerStretchFactor : 0);
				}
				if (sheet.RowFilter == null || !sheet.RowFilter.IsRowFilteredOut(i))
				{
					row = new SheetSegment(i, PrintedPageBottom, height);
					if (row.ContainsIndex(y))
					{
						break;
					}
				}
				i++;
				PrintedPageBottom += height;
			}

			// Columns are walked the same way but without a filter check. BestFitCols or
			// PrintRowHeadersMore switch to the preferred print width.
			int j = 0;
			int width2 = 0;
			while (j <= sheet.ColumnCount - 1)
			{
				int width;
				if (sheet.PrintInfo.BestFitCols || sheet.PrintInfo.PrintRowHeadersMore)
				{
					width = (int)(sheet.GetColumnVisible(j) ? sheet.GetPreferredPrintColumnWidth(g, j) * printerStretchFactor : 0);
				}
				else
				{
					width = (int)(sheet.GetColumnVisible(j) ? sheet.GetColumnWidth(j) * printerStretchFactor * scale : 0);
				}
				col = new AxisBand(j, width2, width);
				if (col.Contains(x))
				{
					break;
				}
				j++;
				width2 += width;
			}
			// Both indexes are shifted up by one, so a -1 from an empty axis becomes 0, and a
			// point in row index 2 and column index 1 returns (3, 2).
			return new CellRange(row.Index + 1, col.Index + 1, 1, 1);
		}


		/// <summary>
		/// Retrieves a CellRange object that represents the boundaries of the column header cell that is closest to the specified pixel point.
		/// </summary>
		/// <param name="x">The x-coordinate.</param>
		/// <param name="y">The y-coordinate.</param>
		public CellRange GetColumnHeaderCellFromPixel(int x, int y)
		{
			// Despite the local name, this is a column viewport index, taken from x.
			int rowViewportIndex = this.GetColumnViewportIndexAt(x);
			return this.GetColumnHeaderCellFromPixel(rowViewportIndex, x, y);
		}
		/// <summary>
		/// Retrieves a CellRange object that represents the boundaries of the column header cell of the specified viewport column.
		/// </summary>
		/// <param name="columnViewportIndex">The column index of the viewport.</param>
		/// <param name="x">The x-coordinate.</param>
		/// <param name="y">The y-coordinate.</param>
		public CellRange GetColumnHeaderCellFromPixel(int columnViewportIndex, int x, int y)
		{
			// The row comes from GetRowSegmentEnd(y) rather than from a viewport lookup, while the
			// column is found in the given column viewport.
			SheetSegment pecdataRow = this.GetRowSegmentEnd(y);
			AxisBand pecdataColumn = this.GetColumnSegmentByViewport(columnViewportIndex, x);
			if (pecdataRow != null && pecdataColumn != null)
			{
				return new CellRange(pecdataRow.Index, pecdataColumn.Index, 1, 1);
			}
			return new CellRange(-1, -1, 0, 0);
		}
		/// <summary>
		/// Retrieves a CellRange object that represents the boundaries of the row header cell that is closest to the specified pixel point.
		/// </summary>
		/// <param name="x">The x-coordinate.</param>
		/// <param name="y">The y-coordinate.</param>
		public CellRange GetRowHeaderCellFromPixel(int x, int y)
		{
			int rowViewportIndex = this.GetRowViewportIndexAt(y);
			return this.GetRowHeaderCellFromPixel(rowViewportIndex, x, y);
		}
		/// <summary>
		/// Retrieves a CellRange object that represents the boundaries of the row header cell of the specified viewport row.
		/// </summary>
		/// <param name="rowViewportIndex">The row index of the viewport.</param>
		/// <param name="x">The x-coordinate.</param>
		/// <param name="y">The y-coordinate.</param>
		public CellRange GetRowHeaderCellFromPixel(int rowViewportIndex, int x, int y)
		{
			// Mirrors the column-header case: the row comes from the row viewport, and the column
			// from GetColumnSegmentEnd(x).
			SheetSegment pecdataRow = this.GetRowSegmentByViewport(rowViewportIndex, y);
			AxisBand pecdataColumn = this.GetColumnSegmentEnd(x);
			if (pecdataRow != null && pecdataColumn != null)
			{
				return new CellRange(pecdataRow.Index, pecdataColumn.Index, 1, 1);
			}
			return new CellRange(-1, -1, 0, 0);
		}
		/// <summary>
		/// Retrieves a Rectangle structure that represents the pixel boundaries of the specified cell.
		/// </summary>
		/// <param name="rowViewportIndex">The row index of the row viewport containing the cell.</param>
		/// <param name="columnViewportIndex">The column index of the column viewport containing the cell.</param>
		/// <param name="row">The row number of the cell.</param>
		/// <param name="column">The column number of the cell.</param>
		public Rectangle GetCellRectangle(int rowViewportIndex, int columnViewportIndex, int row, int column)
		{
			// Passing -1 for both limits means spans are not clipped, and forPrinting false
			// returns a span's full rectangle for any cell it covers.
			return this.ComputeCellRectangle(rowViewportIndex, columnViewportIndex, row, column, false, -1, -1);
		}

		/// <summary>
		/// Retrieves a Rectangle structure that represents the pixel boundaries of the specified row.
		/// </summary>
		/// <param name="rowViewportIndex">The row index of the row viewport containing the row.</param>
		/// <param name="columnViewportIndex">The column index of the column viewport containing the row.</param>
		/// <param name="row">The row number.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public Rectangle GetRowRectangle(int rowViewportIndex, int columnViewportIndex, int row)
		{
			// A row outside the viewport gives Rectangle.Empty. Otherwise x and width come from
			// the header layout's GetRowStart and GetRowSize for the column viewport, and y and
			// height come from the row segment.
			SheetSegment pecdataRow = this.GetRowSegmentInPane(rowViewportIndex, row);
			if (pecdataRow == null)
			{
				return System.Drawing.Rectangle.Empty;
			}
			GridLayout pecpageData = this.GetRowHeaderPane(true);
			return new Rectangle(pecpageData.GetRowStart(columnViewportIndex), pecdataRow.Origin, pecpageData.GetRowSize(columnViewportIndex), pecdataRow.Size);
		}

		/// <summary>
		/// Retrieves a Rectangle structure that represents the pixel boundaries of the specified column.
		/// </summary>
		/// <param name="rowViewportIndex">The row index of the row viewport containing the column.</param>
		/// <param name="columnViewportIndex">The column index of the column viewport containing the column.</param>
		/// <param name="column">The column number.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public Rectangle GetColumnRectangle(int rowViewportIndex, int columnViewportIndex, int column)
		{
			// Same as the row case with the axes swapped: x and width come from the column
			// segment, and y and height from GetColumnStart and GetColumnSize of the row viewport.
			AxisBand pecdataColumn = this.GetColumnSegmentInPane(columnViewportIndex, column);
			if (pecdataColumn == null)
			{
				return System.Drawing.Rectangle.Empty;
			}
			GridLayout pecpageData = this.GetRowHeaderPane(true);
			return new Rectangle(pecdataColumn.Start, pecpageData.GetColumnStart(rowViewportIndex), pecdataColumn.Size, pecpageData.GetColumnSize(rowViewportIndex));
		}

		/// <summary>
		/// A viewport index of -10 on both axes, on the row axis or on the column axis, or -11 on
		/// the row axis, routes to GetCellBounds or the header and footer rectangle helpers. Any
		/// other cell outside a span, or in a span whose Kind is 2, gets its own segment rectangle,
		/// or Empty if either segment is off the viewport.
		/// </summary>
		private Rectangle ComputeCellRectangle(int sheetRowViewportIndex, int sheetColumnViewportIndex, int row, int column, bool forPrinting, int oViewportBottomRow, int oViewportRightColumn)
		{
			if (sheetRowViewportIndex == -10 && sheetColumnViewportIndex == -10)
			{
				return this.GetCellBounds(row, column);
			}
			if (sheetRowViewportIndex == -10)
			{
				return this.GetColumnHeaderCellRectangle(sheetColumnViewportIndex, row, column);
			}
			if (sheetColumnViewportIndex == -10)
			{
				return this.GetRowHeaderCellRectangle(sheetRowViewportIndex, row, column);
			}
			if (sheetRowViewportIndex == -11)
			{
				return this.GetColumnFooterCellRectangle(sheetColumnViewportIndex, row, column);
			}
			CellSpan span = this.GetCellStart(sheetRowViewportIndex, sheetColumnViewportIndex, row, column);
			if (span != null && span.Kind != 2)
			{
				if (!forPrinting)
				{
					return new Rectangle(span.X, span.Y, span.Width, span.Height);
				}
				// For printing, only the anchor cell of a multi-cell span whose Kind is 0 gets the
				// span rectangle, clipped at the given last column and row. For example, with a
				// span at X 100 over columns 3 to 6 and oViewportRightColumn 5, 3 + 4 > 5, so the
				// width runs from 100 to the right edge of column 5. Other covered cells fall
				// through to their own segment.
				if (span.Kind == 0 && (span.RowCount > 1 || span.ColumnCount > 1) && (span.Row == row && span.Column == column))
				{
					int width;
					if (oViewportRightColumn >= 0 && span.Column + span.ColumnCount > oViewportRightColumn)
					{
						AxisBand pecdataColumn = this.GetColumnSegmentInPane(sheetColumnViewportIndex, oViewportRightColumn);
						width = pecdataColumn.Start + pecdataColumn.Size - span.X;
					}
					else
					{
						width = span.Width;
					}
					int num3 = span.Y;
					int height;
					if (oViewportBottomRow >= 0 && span.Row + span.RowCount > oViewportBottomRow)
					{
						SheetSegment pecdataRow = this.GetRowSegmentInPane(sheetRowViewportIndex, oViewportBottomRow);
						height = pecdataRow.Origin + pecdataRow.Size - num3;
					}
					else
					{
						height = span.Height;
					}
					return new Rectangle(span.X, num3, width, height);
				}
			}
			else if (forPrinting)
			{
				SheetSegment pecdataRow2 = this.GetRowSegmentInPane(sheetRowViewportIndex, row);
				AxisBand pecdataColumn2 = this.GetColumnSegmentInPane(sheetColumnViewportIndex, column);
				if (pecdataRow2 == null || pecdataColumn2 == null)
				{
					return System.Drawing.Rectangle.Empty;
				}
				return new Rectangle(pecdataColumn2.Start, pecdataRow2.Origin, pecdataColumn2.Size, pecdataRow2.Size);
			}
			SheetSegment pecdataRow4 = this.GetRowSegmentInPane(sheetRowViewportIndex, row);
			AxisBand pecdataColumn4 = this.GetColumnSegmentInPane(sheetColumnViewportIndex, column);
			if (pecdataRow4 == null || pecdataColumn4 == null)
			{
				return System.Drawing.Rectangle.Empty;
			}
			return new Rectangle(pecdataColumn4.Start, pecdataRow4.Origin, pecdataColumn4.Size, pecdataRow4.Size);
		}
		/// <summary>
		/// The out values of ComputeRangeBounds are discarded. Both wrappers ask for the clipped,
		/// on-screen bounds without the extra row height.
		/// </summary>
		internal Rectangle GetRangeRectangle(int rowViewportIndex, int columnViewportIndex, Model.CellRange range)
		{
			int num;
			int i;
			bool flag;
			bool j;
			return this.ComputeRangeBounds(rowViewportIndex, columnViewportIndex, new GrapeCity.Spreadsheet.Reference(range.Row, range.Column, range.Row2, range.Column2), false, out num, out i, out flag, out j, false);
		}
		internal Rectangle GetReferenceRectangle(int rowViewportIndex, int columnViewportIndex, GrapeCity.Spreadsheet.Reference reference)
		{
			int num;
			int i;
			bool flag;
			bool j;
			return this.ComputeRangeBounds(rowViewportIndex, columnViewportIndex, reference, false, out num, out i, out flag, out j, false);
		}

		/// <summary>
		/// Returns the pixel bounds of a reference inside one viewport pair, with the outputs
		/// starting at zero and false. A single cell with nonzero height and width reuses
		/// ComputeCellRectangle in printing mode, so a span anchor gets its whole span. With
		/// includeOffscreen the bounds may extend past the viewport; otherwise the reference is
		/// clipped to the visible rows and columns.
		/// </summary>
		internal Rectangle ComputeRangeBounds(int rowViewportIndex, int columnViewportIndex, GrapeCity.Spreadsheet.Reference reference, bool includeOffscreen, out int indicatorWidth, out int indicatorOffset, out bool isRowCollapsed, out bool isColumnCollapsed, bool includeExtra)
		{
			indicatorWidth = 0;
			indicatorOffset = 0;
			isRowCollapsed = isColumnCollapsed = false;
			if (reference.IsEmpty())
			{
				return Rectangle.Empty;
			}
			SheetView designSheet = this.GetSheetView();
			// The sheet expands the reference in place before any index is read, so every later
			// step sees the expanded form.
			designSheet.ExpandReferenceToSheet(ref reference);
			int left = 0;
			int top = 0;
			int width = 0;
			int height = 0;
			if (reference.IsOneCell() && designSheet.GetRowHeight(reference.Row) > 0 && designSheet.GetColumnWidth(reference.Column) > 0)
			{
				Rectangle cellRectangle = this.ComputeCellRectangle(rowViewportIndex, columnViewportIndex, reference.Row, reference.Column, true, -1, -1);
				left = cellRectangle.X;
				top = cellRectangle.Y;
				width = cellRectangle.Width;
				height = cellRectangle.Height;
			}
			else
			{
				AxisBandList columnBands = this.GetColumnPane(columnViewportIndex, true);
				SegmentList rowSegments = this.GetRowPane(rowViewportIndex, true);
				GridLayout pecpageData = this.GetRowHeaderPane(true);
				if (includeOffscreen)
				{
					// A range that starts above the top row gets a top above the column header:
					// the header height minus the heights of the skipped rows. For example, a
					// header of 20 and rows 5 to 7 of 20 each above top row 8 give 20 - 60 = -40.
					int viewportTopRow = this.GetViewportTopRow(rowViewportIndex);
					if (viewportTopRow > reference.Row)
					{
						for (int rowIndex = reference.Row; rowIndex < viewportTopRow; rowIndex++)
						{
							top += designSheet.GetRowHeight(rowIndex);
						}
						top = this.GetColumnHeaderHeight() - top;
					}
					else
					{
						SheetSegment pecdataRow = this.GetRowSegmentInPane(rowViewportIndex, reference.Row);
						if (pecdataRow == null)
						{
							indicatorWidth = 0;
							indicatorOffset = 0;
							return Rectangle.Empty;
						}
						top = pecdataRow.Origin;
					}
					// indicatorOffset is half the first row's height (a shift right by 1), and
					// indicatorWidth is the first column's width capped at 17.
					indicatorOffset = designSheet.GetRowHeight(reference.Row) >> 1;
					int viewportLeftColumn = this.GetViewportLeftColumn(columnViewportIndex);
					if (viewportLeftColumn > reference.Column)
					{
						for (int columnIndex = reference.Column; columnIndex < viewportLeftColumn; columnIndex++)
						{
							left += designSheet.GetColumnWidth(columnIndex);
						}
						left = this.GetRowHeaderWidth() - left;
					}
					else
					{
						AxisBand pecdataColumn = this.GetColumnSegmentInPane(columnViewportIndex, reference.Column);
						if (pecdataColumn == null)
						{
							indicatorWidth = 0;
							indicatorOffset = 0;
							return Rectangle.Empty;
						}
						left = pecdataColumn.Start;
					}
					indicatorWidth = designSheet.GetColumnWidth(reference.Column);
					if (indicatorWidth > 17)
					{
						indicatorWidth = 17;
					}
					// Height and width add every row and column of the reference, including those
					// scrolled out. This branch returns at once, skipping the right-to-left shift
					// and the zero-size check at the end.
					for (int rowIndex = reference.Row; rowIndex <= reference.Row2; rowIndex++)
					{
						height += designSheet.GetRowHeight(rowIndex);
					}
					for (int columnIndex = reference.Column; columnIndex <= reference.Column2; columnIndex++)
					{
						width += designSheet.GetColumnWidth(columnIndex);
					}
					return new Rectangle(left, top, width, height);
				}

				// Unless frozen columns stick to the edge, or the column viewport is -1 with
				// pinned columns available, the last index in the pane's band list becomes the
				// right limit instead of the viewport's right column. Rows follow the same rule.
				int lastPaneColumn = -1;
				int lastPaneRow = -1;
				if (!designSheet.StickFrozenColumnsToEdge() || columnViewportIndex == -1 && this.IsPinnedColumnAvailable())
				{
					if (columnBands != null && columnBands.Count > 0)
					{
						lastPaneColumn = columnBands[columnBands.Count - 1].Index;
					}
				}
				if (!designSheet.StickFrozenRowsToEdge() || rowViewportIndex == -1 && this.IsPinnedRowAvailable())
				{
					if (rowSegments != null && rowSegments.Count > 0)
					{
						lastPaneRow = rowSegments[rowSegments.Count - 1].Index;
					}
				}
				int rightColumn = lastPaneColumn != -1 ? lastPaneColumn : this.GetViewportRightColumn(columnViewportIndex);
				int bottomRow = lastPaneRow != -1 ? lastPaneRow : this.GetViewportBottomRow(rowViewportIndex);

				// The reference is clipped to the viewport's rows and columns, then trimmed at
				// each end until that end has a segment in the pane, giving Empty if nothing
				// remains. For example, rows 2 to 30 with top row 10 and bottom row 25 become rows
				// 10 to 25.
				if (!reference.IsEmpty())
				{
					int firstRow = Math.Max(reference.Row, this.GetViewportTopRow(rowViewportIndex));
					int lastRow = Math.Min(reference.Row2, bottomRow);
					int firstColumn = Math.Max(reference.Column, this.GetViewportLeftColumn(columnViewportIndex));
					int lastColumn = Math.Min(reference.Column2, rightColumn);
					if (lastColumn >= designSheet.ColumnCount)
					{
						lastColumn = designSheet.ColumnCount - 1;
					}
					while (firstRow <= lastRow && this.GetRowSegmentInPane(rowViewportIndex, firstRow) == null)
					{
						firstRow++;
					}
					while (lastRow >= firstRow && this.GetRowSegmentInPane(rowViewportIndex, lastRow) == null)
					{
						lastRow--;
					}
					while (firstColumn <= lastColumn && this.GetColumnSegmentInPane(columnViewportIndex, firstColumn) == null)
					{
						firstColumn++;
					}
					while (lastColumn >= firstColumn && this.GetColumnSegmentInPane(columnViewportIndex, lastColumn) == null)
					{
						lastColumn--;
					}
					reference = new GrapeCity.Spreadsheet.Reference(firstRow, firstColumn, lastRow, lastColumn);
					if (firstRow > lastRow || firstColumn > lastColumn)
					{
						return Rectangle.Empty;
					}
				}
				indicatorOffset = 0;
				indicatorWidth = 0;
				int topRow = this.GetViewportTopRow(rowViewportIndex);
				// Hidden rows and columns at the edges are skipped when finding the visible ends.
				// The result is Empty if the range lies wholly above or left of the viewport,
				// starts beyond its bottom or right limit, or starts exactly at a limit that has
				// no segment. A Row or Column of -1 skips the above and left tests.
				int firstVisibleRow = this.FindVisibleRowForward(reference.Row, false);
				int lastVisibleRow = this.FindVisibleRowBackward(reference.Row2, false);
				int firstVisibleColumn = this.GetVisibleColumnIndex(reference.Column, false, false);
				int lastVisibleColumn = this.FindVisibleColumnBackward(reference.Column2, false, false);
				if (lastVisibleRow < topRow && reference.Row != -1)
				{
					return Rectangle.Empty;
				}
				int leftColumn = this.GetViewportLeftColumn(columnViewportIndex);
				if (lastVisibleColumn < leftColumn && reference.Column != -1)
				{
					return Rectangle.Empty;
				}
				if (firstVisibleRow > bottomRow)
				{
					return Rectangle.Empty;
				}
				if (firstVisibleRow == bottomRow && this.GetRowSegmentInPane(rowViewportIndex, bottomRow) == null)
				{
					return Rectangle.Empty;
				}
				if (firstVisibleColumn > rightColumn)
				{
					return Rectangle.Empty;
				}
				if (firstVisibleColumn == rightColumn && this.GetColumnSegmentInPane(columnViewportIndex, rightColumn) == null)
				{
					return Rectangle.Empty;
				}

				AxisBand startColumn = null;
				// In right-to-left layout, the left edge comes from the last visible column of the
				// reference and the end from its first column. When no start segment exists, the
				// header layout's start for the viewport is used instead.
				if (this.IsRightToLeft())
				{
					startColumn = this.GetColumnSegmentInPane(columnViewportIndex, this.FindVisibleColumnBackward(reference.Column2, false, false));
				}
				else
				{
					startColumn = this.GetColumnSegmentInPane(columnViewportIndex, this.GetVisibleColumnIndex(reference.Column, false, false));
				}
				SheetSegment startRow = this.GetRowSegmentInPane(rowViewportIndex, this.FindVisibleRowForward(reference.Row, false));
				if (startColumn != null)
				{
					left = startColumn.Start;
				}
				else
				{
					left = pecpageData.GetRowStart(columnViewportIndex);
				}
				if (startRow != null)
				{
					top = startRow.Origin;
				}
				else
				{
					top = pecpageData.GetColumnStart(rowViewportIndex);
				}

				// End indexes are capped at the last row and column, and a Row or Column of -1
				// selects the whole axis. The width is the end column's start minus left plus its
				// size; for example, left 100 with an end column at 160 of size 40 gives 100.
				int rowCount = designSheet.RowCount;
				int endRowIndex = reference.Row != -1 ? reference.Row2 : rowCount - 1;
				if (endRowIndex >= rowCount)
				{
					endRowIndex = rowCount - 1;
				}
				SheetSegment endRow = this.GetRowSegmentInPane(rowViewportIndex, endRowIndex);
				int columnCount = designSheet.ColumnCount;
				int endColumnIndex = reference.Column != -1 ? reference.Column2 : columnCount - 1;
				if (endColumnIndex >= columnCount)
				{
					endColumnIndex = columnCount - 1;
				}
				AxisBand endColumn = null;
				if (this.IsRightToLeft())
				{
					endColumn = this.GetColumnSegmentInPane(columnViewportIndex, reference.Column);
				}
				else
				{
					endColumn = this.GetColumnSegmentInPane(columnViewportIndex, endColumnIndex);
				}
				if (endColumn != null)
				{
					width = endColumn.Start - left + endColumn.Size;
				}
				else
				{
					// With no end segment, the width is the whole viewport size when the reference
					// reaches the right limit, and 0 otherwise.
					width = reference.Column2 >= rightColumn ? pecpageData.GetRowSize(columnViewportIndex) : 0;
				}
				// A zero width marks the column collapsed when the column is frozen, or when its
				// pinned state matches whether this is column viewport -1. A visible neighbour
				// column, searched forward from the end and then backward from the start, turns
				// the width into 1 pixel, so the range is not Empty.
				if (width == 0)
				{
					if (endColumnIndex < designSheet.FrozenColumnCount || this.IsIndexPinned(endColumnIndex, pecpageData.rowOrder) == (columnViewportIndex == -1))
					{
						isColumnCollapsed = true;
						AxisBand neighborColumn = null;
						int neighborColumnIndex = this.GetVisibleColumnIndex(endColumnIndex, false, false);
						if (designSheet.GetColumnWidth(neighborColumnIndex) > 0)
						{
							neighborColumn = this.GetColumnSegmentInPane(columnViewportIndex, neighborColumnIndex);
						}
						if (neighborColumn != null && neighborColumn.Size > 0)
						{
							width = 1;
						}
						else
						{
							neighborColumnIndex = this.FindVisibleColumnBackward(reference.Column, false, false);
							if (designSheet.GetColumnWidth(neighborColumnIndex) > 0)
							{
								neighborColumn = this.GetColumnSegmentInPane(columnViewportIndex, neighborColumnIndex);
							}
							if (neighborColumn != null && neighborColumn.Size > 0)
							{
								width = 1;
							}
						}
					}
				}
				if (endRow != null)
				{
					// includeExtra adds the end row segment's Extra to the height.
					height = endRow.Origin - top + endRow.Size + (includeExtra ? endRow.Extra : 0);
				}
				else
				{
					height = reference.Row2 >= bottomRow ? pecpageData.GetColumnSize(rowViewportIndex) : 0;
				}
				// Rows repeat the column collapse rule, using FindVisibleRowForward from the end
				// row and FindVisibleRowBackward from the start row.
				if (height == 0)
				{
					if (endRowIndex < designSheet.FrozenRowCount || this.IsIndexPinned(endRowIndex, pecpageData.columnOrder) == (rowViewportIndex == -1))
					{
						isRowCollapsed = true;
						SheetSegment neighborRow = null;
						int neighborRowIndex = this.FindVisibleRowForward(endRowIndex, false);
						if (designSheet.GetRowHeight(neighborRowIndex) > 0)
						{
							neighborRow = this.GetRowSegmentInPane(rowViewportIndex, neighborRowIndex);
						}
						if (neighborRow != null && neighborRow.Size > 0)
						{
							height = 1;
						}
						else
						{
							neighborRowIndex = this.FindVisibleRowBackward(reference.Row, false);
							if (designSheet.GetRowHeight(neighborRowIndex) > 0)
							{
								neighborRow = this.GetRowSegmentInPane(rowViewportIndex, neighborRowIndex);
							}
							if (neighborRow != null && neighborRow.Size > 0)
							{
								height = 1;
							}
						}
					}
				}
			}
			// Right-to-left bounds are shifted one pixel right before the zero-size check.
			if (this.IsRightToLeft())
			{
				left++;
			}
			if (width == 0 || height == 0)
			{
				return Rectangle.Empty;
			}
			return new Rectangle(left, top, width, height);
		}

		/// <summary>
		/// Returns the y of row B inside span A: the span's Y plus the heights of the rows from the
		/// span's first row up to B - 1. For example, a span at Row 2 and Y 100 with rows 20 high
		/// and B of 4 gives 140. A B at or before the span's row returns Y.
		/// </summary>
		private int GetSpanTopEdge(CellSpan A, int B)
		{
			SheetView designSheet = this.GetSheetView();
			int num = A.Row;
			int num2 = A.Y;
			while (num < B)
			{
				num2 += designSheet.GetRowHeight(num++);
			}
			return num2;
		}
		/// <summary>
		/// The same walk done horizontally: the span's X plus the widths of the columns from its
		/// first column up to B - 1.
		/// </summary>
		private int GetSpanLeftEdge(CellSpan A, int B)
		{
			SheetView designSheet = this.GetSheetView();
			int num = A.Column;
			int num2 = A.X;
			while (num < B)
			{
				num2 += designSheet.GetColumnWidth(num++);
			}
			return num2;
		}
		/// <summary>
		/// Returns a width, not a coordinate: the span's Width minus the widths of the columns
		/// after B. For example, a span over columns 3 to 6 of 25 pixels each (Width 100) with B of
		/// 4 subtracts columns 6 and 5, giving 50.
		/// </summary>
		private int GetSpanRightEdge(CellSpan A, int B)
		{
			SheetView designSheet = this.GetSheetView();
			int num = A.Column + A.ColumnCount - 1;
			int num2 = A.Width;
			while (num > B)
			{
				num2 -= designSheet.GetColumnWidth(num--);
			}
			return num2;
		}
		/// <summary>
		/// The same for rows: the span's Height minus the heights of the rows below B, which is the
		/// distance from the span's top to the bottom of row B.
		/// </summary>
		private int GetSpanBottomEdge(CellSpan A, int B)
		{
			SheetView designSheet = this.GetSheetView();
			int num = A.Row + A.RowCount - 1;
			int num2 = A.Height;
			while (num > B)
			{
				num2 -= designSheet.GetRowHeight(num--);
			}
			return num2;
		}
		/// <summary>
		/// Steps back once when A &gt; 0, then skips hidden rows, but never goes below 0. Row 0 is
		/// returned even if hidden, and an A of 0 returns 0.
		/// </summary>
		internal int GetPreviousVisibleRow(int A)
		{
			SheetView designSheet = this.GetSheetView();
			if (A > 0)
			{
				A--;
			}
			while (A > 0 && !designSheet.GetRowVisible(A))
			{
				A--;
			}
			return A;
		}
		/// <summary>
		/// Steps forward and skips hidden rows, stopping at RowCount. With 10 rows and rows 8 and 9
		/// hidden, an A of 7 returns 10, one past the last row, so callers must check the result
		/// against RowCount.
		/// </summary>
		internal int GetNextVisibleRow(int A)
		{
			SheetView designSheet = this.GetSheetView();
			int rowCount = designSheet.RowCount;
			if (A < rowCount)
			{
				A++;
			}
			while (A < rowCount && !designSheet.GetRowVisible(A))
			{
				A++;
			}
			return A;
		}
		/// <summary>
		/// Column counterpart of GetPreviousVisibleRow, with the same floor at 0.
		/// </summary>
		internal int GetPreviousVisibleColumn(int A)
		{
			SheetView designSheet = this.GetSheetView();
			if (A > 0)
			{
				A--;
			}
			while (A > 0 && !designSheet.GetColumnVisible(A))
			{
				A--;
			}
			return A;
		}
		/// <summary>
		/// Column counterpart of GetNextVisibleRow; it can return ColumnCount.
		/// </summary>
		internal int GetNextVisibleColumn(int A)
		{
			SheetView designSheet = this.GetSheetView();
			int columnCount = designSheet.ColumnCount;
			if (A < columnCount)
			{
				A++;
			}
			while (A < columnCount && !designSheet.GetColumnVisible(A))
			{
				A++;
			}
			return A;
		}
		/// <summary>
		/// Retrieves a Rectangle structure that represents the boundaries of the specified row header.
		/// </summary>
		/// <param name="rowViewportIndex">The viewport row index of the row header.</param>
		/// <returns>A Rectangle that represents the boundaries of the specified row header.</returns>
		public Rectangle GetRowHeaderRectangle(int rowViewportIndex)
		{
			// x comes from OriginX and width from RowsScrolled, while y and height come from the
			// layout's column start and size for the row viewport.
			GridLayout pecdataRow = this.GetRowHeaderPane(true);
			return new Rectangle(pecdataRow.OriginX, pecdataRow.GetColumnStart(rowViewportIndex), pecdataRow.RowsScrolled, pecdataRow.GetColumnSize(rowViewportIndex));
		}
		/// <summary>
		/// Retrieves a Rectangle structure that represents the boundaries of the specified column header.
		/// </summary>
		/// <returns>A Rectangle that represents the boundaries of the specified column header.</returns>
		public Rectangle GetColumnHeaderRectangle(int columnViewportIndex)
		{
			// x and width come from the layout's row start and size for the column viewport, the
			// same calls GetRowRectangle uses. y comes from RowCountPerPage and height from
			// ColumnsScrolled.
			GridLayout pecdataRow = this.GetRowHeaderPane(true);
			return new Rectangle(pecdataRow.GetRowStart(columnViewportIndex), pecdataRow.RowCountPerPage, pecdataRow.GetRowSize(columnViewportIndex), pecdataRow.ColumnsScrolled);
		}
	}
}
