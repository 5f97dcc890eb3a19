/*
 * Handles a mouse press inside the cell area of one sheet pane. The press passes through a chain
 * of handlers in a fixed order, and the first one that takes it ends processing. The order is: the
 * data-validation note, the annotation handler, notes, drawings, child controls, the suggestion
 * drop-down button, and then the cell itself. At the cell it can raise click events, check locks,
 * start a drag fill, a table resize or a drag-drop, or open filter, totals and suggestion menus.
 * It can also pick formula references, give the press to a reserved in-cell object, and finally
 * move the selection or start editing. Containers report that they consumed the press through the
 * owner's MouseProcessingSkipped flag. State such as isFocusable, pressedChartHit and
 * ActiveResizeDirection is shared with the drag and selection code that follows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Text;
using System.Linq;
using System.Windows.Forms;
using System.Runtime.Serialization;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.UndoRedo;

namespace FarPoint.Win.Spread
{
	#region SpreadView
	
	public partial class SpreadView : ISerializable, IDisposable, global::IPageLayoutMetrics
	{
		#region MouseDown

		/// <summary>
		/// rowPane and columnPane name the viewport that was pressed, and e is in control
		/// coordinates. Many branches return early, so when a special area handles a press, the
		/// selection and editing code below never runs for that press.
		/// </summary>
		private void HandleCellMouseDown(int rowPane, int columnPane, MouseEventArgs e)
		{
			// The owning control and the active sheet view are both required; without either, the
			// press is ignored.
			RalraNo owner = spreadControl;
			// Set only when RaiseLeaveCell accepts a move to the clicked cell, so that EnterCell
			// is raised after the active cell has really changed; the formula-selection path
			// clears it again.
			bool enterCellPending = false;
			SheetView activeSheetView = GetSheetView();
			if (activeSheetView == null || owner == null)
			{
				return;
			}
			// When the workbook has the legacy Protect behavior, filter buttons (and, further
			// down, table resizing) are allowed without consulting the worksheet lock flags.
			bool protect = (activeSheetView.Worksheet.WorkbookImpl.LegacyBehaviors & LegacyBehaviors.Protect) != 0;
			bool allowFilterButton = protect || IsSheetUnlockedFor(activeSheetView.Worksheet, GrapeCity.Spreadsheet.WorksheetLocks.AutoFilter);
			// When any row or column has a view index set, span lookups are bypassed below and
			// plain pane segments are used for the hit cell.
			bool hasCustomLayout = activeSheetView.Models.IsAnyColumnViewIndexSet() || activeSheetView.Models.IsAnyRowViewIndexSet();

			// Row and column segments under the pointer are null when the sheet cannot report
			// visibility; the span hit needs both, so it is null if either is missing.
			global::BandRange viewportRowInfo = !activeSheetView.IsRowVisibleAvailable ? null : FindRowPaneSegment(rowPane, e.Y);
			global::ColumnSegment viewportColumnInfo = activeSheetView.IsColumnVisibleAvailable ? FindColumnPaneSegment(columnPane, e.X) : null; 
			global::CellSpanInfo cellInViewport = !(activeSheetView.IsRowVisibleAvailable) || !(activeSheetView.IsColumnVisibleAvailable) ? null : GetSpanRange(rowPane, columnPane, e.X, e.Y);
			int rowInfoRow, columnInfoColumn, columnInfoLeft, columnInfoWidth, rowInfoTop, rowInfoHeight;
			bool handled = false;
			bool editHit = false;
			bool done = false;
			// On touch, with a focus restore pending, a press on the auto-fill indicator sets
			// done, which keeps the annotation handler and all containers from seeing the press.
			if (IsTouchStatus && spreadControl.restoreFocusPending)
			{
				FillDirection direction;
				Rectangle myRect = GetAutoFillIndicatorBounds(true, out direction);
				if (myRect.Contains(e.Location))
				{
					done = true;
				}
			}

			// An open data-validation note gets the press first. If it consumes the press, an undo
			// action for the active windowless object is enabled, focus goes back to the control,
			// and processing stops.
			if (activeSheetView.dataValidationNote != null && activeSheetView.dataValidationNote.Visible)
			{
				activeSheetView.dataValidationNote.DoMouseDown(owner, e);
				if (owner.MouseProcessingSkipped)
				{
					if (AllowUndoInternal)
					{
						// The undo action is enabled and subscribed to OnChildChangeUndoComplete,
						// which handles it once UIChangeComplete fires.
						ChildChangeUndoAction undoAction2 = new ChildChangeUndoAction(activeSheetView, owner.ActiveWindowlessObject, true);
						undoAction2.Enabled = true;
						undoAction2.UIChangeComplete += new EventHandler(OnChildChangeUndoComplete);
					}
					owner.Focus();
					return;
				}
			}

			// A hit on the suggestion drop-down button is computed up front so the annotation
			// handler is skipped for it; the popup itself is opened after the containers have run.
			bool dropDownButtonHit = IsDropDownAvailable(activeSheetView) && IsPointInSuggestionButton(e.Location, rowPane, columnPane);
			bool enhancedShapeEngine = owner.Features.EnhancedShapeEngine;
			// Captured before the annotation handler runs so that a drawing selection newly
			// created by this press can be told apart from one that already existed.
			bool hadSelectedDrawings = enhancedShapeEngine && ((GrapeCity.Spreadsheet.Worksheet)activeSheetView.Worksheet).Drawing.ContainsSelectedDrawingObjects;

			// If the annotation handler takes the press, any cell edit is committed and focus
			// returns to the spread.
			if (!done && !dropDownButtonHit && owner.AnnotationHandler.HandleMouseAction(this, rowPane, columnPane, activeSheetView.Worksheet, e))
			{
				StopCellEditing();
				RestoreFocusToSpread();
				// A press that newly selected drawing objects needs a full repaint: layout, the
				// sparkline and focus cell at the active cell, the formula box, and the selection
				// border on touch or when it is painted.
				if (!hadSelectedDrawings && enhancedShapeEngine && ((GrapeCity.Spreadsheet.Worksheet)activeSheetView.Worksheet).Drawing.ContainsSelectedDrawingObjects)
				{
					RefreshLayout(true, false);
					InvalidateSparklineRange(activeSheetView.ActiveRowIndex, activeSheetView.ActiveColumnIndex, false);
					InvalidateFocusCellRange(owner.FocusCellMode);
					UpdateFormulaTextBox(false);
					if (IsTouchStatus || PaintSelectionBorder)
						RefreshSelectionPaint();
					SetActiveViewport(rowPane, columnPane);
					return;
				}
				// Chart sheets still make the pressed pane the active viewport even when no
				// drawing became selected.
				if (activeSheetView.IsChartsheet)
					SetActiveViewport(rowPane, columnPane);
				return;
			}
			// Notes, drawings and controls are tried in that order, and only when both the drawing
			// and notes containers exist and the touch auto-fill case did not already claim the
			// press.
			if (activeSheetView.DrawingContainer != null && activeSheetView.NotesContainer != null && !done)
			{
				#region Notes
				if (activeSheetView.NotesContainer.ContainedObjects.Count > 0)
				{
					// Each container is given this pane's origin, pane indexes, visible row and
					// column bounds and scroll offsets right before DoMouseDown, because rowPane
					// and columnPane differ from one press to the next.
					activeSheetView.NotesContainer.XOffset = GetViewportX(columnPane);
					activeSheetView.NotesContainer.YOffset = GetViewportY(rowPane);
					activeSheetView.NotesContainer.RowPane = rowPane;
					activeSheetView.NotesContainer.ColumnPane = columnPane;
					activeSheetView.NotesContainer.LeftColumn = GetViewportLeftColumn(columnPane);
					activeSheetView.NotesContainer.TopRow = GetViewportTopRow(rowPane);
					activeSheetView.NotesContainer.RightColumn = GetViewportRightColumn(columnPane);
					activeSheetView.NotesContainer.BottomRow = GetViewportBottomRow(rowPane);
					activeSheetView.NotesContainer.LeftOffset = GetViewportLeftOffset(columnPane);
					activeSheetView.NotesContainer.TopOffset = GetViewportTopOffset(rowPane);
					activeSheetView.NotesContainer.DoMouseDown(owner, e);
					// A multi-click is delivered as a mouse down followed by a double click.
					if (e.Clicks > 1)
					{
						activeSheetView.NotesContainer.DoDoubleClick(owner, e);
					}
					if (owner.MouseProcessingSkipped)
					{
						if (AllowUndoInternal)
						{
							ChildChangeUndoAction undoAction4 = new ChildChangeUndoAction(activeSheetView, owner.ActiveWindowlessObject, true);
							undoAction4.Enabled = true;
							undoAction4.UIChangeComplete += new EventHandler(OnChildChangeUndoComplete);
						}
						// Focus is pulled back to the control only when no note editor is visible,
						// so an open note editor keeps the keyboard.
						if (!activeSheetView.NotesContainer.IsEditorVisible())
							owner.Focus();
						return;
					}
				}
				#endregion
				#region Drawings
				if (activeSheetView.DrawingContainer.Count > 0)
				{
					activeSheetView.DrawingContainer.XOffset = GetViewportX(columnPane);
					activeSheetView.DrawingContainer.YOffset = GetViewportY(rowPane);
					activeSheetView.DrawingContainer.RowPane = rowPane;
					activeSheetView.DrawingContainer.ColumnPane = columnPane;
					activeSheetView.DrawingContainer.SetViewport(GetViewportLeftColumn(columnPane), GetViewportTopRow(rowPane), GetViewportRightColumn(columnPane), GetViewportBottomRow(rowPane), GetViewportTopOffset(rowPane), GetViewportLeftOffset(columnPane));
					activeSheetView.DrawingContainer.DoMouseDown(owner, e);
					if (owner.MouseProcessingSkipped)
					{
						// When the drawing container consumes the press, any annotation in
						// progress is ended and, in child-control design mode, active child
						// controls are deactivated.
						if (owner.AnnotationHandler.IsAnnotating)
							owner.AnnotationHandler.EndAnnotation(this, false);
						if (owner.ActiveWindowlessObject != null && owner.AllowChildControlDesign)
						{
							activeSheetView.ControlContainer.DeactivateChildren();
						}
						// Undo is recorded only for drawing objects that are not locked.
						if (AllowUndoInternal && owner.ActiveWindowlessObject is DrawingSpace.PSObject && (!((DrawingSpace.PSObject)owner.ActiveWindowlessObject).IsLockObject))
						{
							ChildChangeUndoAction undoAction5 = new ChildChangeUndoAction(activeSheetView, owner.ActiveWindowlessObject, true);
							undoAction5.Enabled = true;
							undoAction5.UIChangeComplete += new EventHandler(OnChildChangeUndoComplete);
						}
						// With a modeless form open, that form is activated instead of giving
						// focus back to the spread.
						if (IsModelessFormShowing)
						{
							Form modelessForm = FindModelessForm(null);
							if (modelessForm != null)
							{
								modelessForm.Activate();
								return;
							}
						}
						RestoreFocusToSpread();
						return;
					}
				}
				#endregion
				#region Controls
				if (activeSheetView.ControlContainer != null && activeSheetView.ControlContainer.Count > 0)
				{
					activeSheetView.ControlContainer.XOffset = GetViewportX(columnPane);
					activeSheetView.ControlContainer.YOffset = GetViewportY(rowPane);
					activeSheetView.ControlContainer.RowPane = rowPane;
					activeSheetView.ControlContainer.ColumnPane = columnPane;
					activeSheetView.ControlContainer.LeftColumn = GetViewportLeftColumn(columnPane);
					activeSheetView.ControlContainer.TopRow = GetViewportTopRow(rowPane);
					activeSheetView.ControlContainer.RightColumn = GetViewportRightColumn(columnPane);
					activeSheetView.ControlContainer.BottomRow = GetViewportBottomRow(rowPane);
					activeSheetView.ControlContainer.TopOffset = GetViewportTopOffset(rowPane);
					activeSheetView.ControlContainer.LeftOffset = GetViewportLeftOffset(columnPane);
					activeSheetView.ControlContainer.DoMouseDown(owner, e);
					if (e.Clicks > 1)
					{
						activeSheetView.ControlContainer.DoDoubleClick(owner, e);
					}
					if (owner.MouseProcessingSkipped)
					{
						// In design mode the active windowless object is cleared. Focus then stays
						// with the child control if it asks for that; otherwise the spread takes
						// focus only when its form already holds focus, so another window is not
						// activated by the press.
						if (owner.AllowChildControlDesign)
							owner.ActiveWindowlessObject = null;
						if (owner.ChildControlKeepsFocus)
							return;
						Form form = owner.FindForm();
						if (form != null && form.ContainsFocus)
						{
							owner.Focus();
						}
						return;
					}
					// The controls did not consume the press, so the active child control is
					// detached before cell handling continues.
					DetachActiveChildControl(activeSheetView);
				}
				#endregion
				#region Graphics

				// Only for the root workbook's active view with no modeless form. The active
				// windowless object is cleared unless a chart handled the mouse, or drawings are
				// selected while annotating or while the formula editor is picking references.
				if (!IsModelessFormShowing && owner.GetRootWorkbook().GetActiveWorkbook() == this)
				{
					if (owner.GetRootWorkbook().EditModePermanentInternal && (owner.ActiveWindowlessObject is DrawingSpace.Internal.CellNote))
						owner.ActiveWindowlessObject.Update();
					if (ChartDataIndicatorType == ChartDataIndicatorHoveringType.None)
					{
						bool flag = true;
						if (owner != null && owner.windowlessElement != null && TryHandleChartMouse(owner.windowlessElement, e))
							flag = false;
						if (owner != null && ((GrapeCity.Spreadsheet.Worksheet)owner.ActiveSheet.Worksheet).Drawing.ContainsSelectedDrawingObjects)
						{
							if (owner.AnnotationHandler.IsAnnotating || (FormulaEditor != null && FormulaEditor.CanCopy))
								flag = false;
						}

						if (flag)
							owner.ActiveWindowlessObject = null;
					}
				}
				#endregion
			}
			// A suggestion-button press opens the rich-value insert popup; in read-only mode it
			// falls through to ordinary cell handling.
			if (dropDownButtonHit && (activeSheetView.OperationModeInternal != OperationMode.ReadOnly))
			{
				ShowRichValueInsertPopup(activeSheetView, Screen.GetWorkingArea(owner));
				return;
			}

			// The pointer lies on both a row segment and a column segment, so a cell was hit.
			if (viewportRowInfo != null && viewportColumnInfo != null)
			{
				// When the hit lies inside a span known to SpanModel, Level and Depth serve as the
				// row and column and the span's view bounds replace the single segment. A press
				// anywhere in a merged area therefore addresses the whole area.
				if (!hasCustomLayout && cellInViewport != null && activeSheetView.SpanModel.Find(cellInViewport.Level, cellInViewport.Depth) != null)
				{
					rowInfoRow = cellInViewport.Level;
					columnInfoColumn = cellInViewport.Depth;
					columnInfoLeft = cellInViewport.ViewColumn;
					rowInfoTop = cellInViewport.ViewRow;
					columnInfoWidth = cellInViewport.ViewColumnCount;
					rowInfoHeight = cellInViewport.ViewRowCount;
				}
				else
				{
					rowInfoRow = viewportRowInfo.Origin;
					columnInfoColumn = viewportColumnInfo.Index;
					columnInfoLeft = viewportColumnInfo.Start;
					rowInfoTop = viewportRowInfo.Start;
					columnInfoWidth = viewportColumnInfo.Width;
					rowInfoHeight = viewportRowInfo.Count;
				}

				// A cell covered by a span whose anchor is on another row is redirected to the
				// anchor cell, except while the preview row is visible.
				if (!hasCustomLayout && cellInViewport != null)
				{
					FarPoint.Win.Spread.Model.CellRange cellRange = activeSheetView.SpanModel.Find(rowInfoRow, columnInfoColumn);
					if (cellRange != null && cellRange.Row != rowInfoRow && !activeSheetView.PreviewRowInfo.Visible)
					{
						rowInfoRow = cellRange.Row;
						columnInfoColumn = cellRange.Column;
					}
				}

				// A press on the drag-fill indicator suppresses the single CellClick event; a
				// double click still raises CellDoubleClick.
				bool startDragFill = CanDragFill() && !owner.AnnotationHandler.IsAnnotating && CanSelectRange(activeSheetView, rowInfoRow, columnInfoColumn, rowInfoRow, columnInfoColumn) && IsDragFillIndicatorHit(rowPane, columnPane, e.X, e.Y);
				if (e.Clicks > 1)
				{
					// The possibly span-adjusted cell and the raw viewport row and column are both
					// passed to the event.
					handled = owner.RaiseCellDoubleClick(this, rowInfoRow, columnInfoColumn, e.X, e.Y, e.Button, false, false, false, viewportRowInfo.Origin, viewportColumnInfo.Index);
				}
				else if (e.Clicks == 1 && !startDragFill)
				{
					handled = owner.RaiseCellClick(this, rowInfoRow, columnInfoColumn, e.X, e.Y, e.Button, false, false, false, viewportRowInfo.Origin, viewportColumnInfo.Index);
				}
				// A handler that marks the click handled ends all further processing.
				if (handled)
				{
					return;
				}
				// Right-click touch menus are allowed only on touch when permanent edit mode is
				// off; a locked cell may revoke this below.
				bool allowRightClick = false;
				if (e.Button == MouseButtons.Right)
				{
					if (IsTouchStatus && !owner.GetRootWorkbook().EditModePermanentInternal)
					{
						allowRightClick = true;
					}
				}
				// Presses beyond the last row or column, such as on blank area past the sheet end,
				// do nothing further.
				if (rowInfoRow >= activeSheetView.RowCount || columnInfoColumn >= activeSheetView.ColumnCount)
				{
					return;
				}
				GrapeCity.Spreadsheet.StyleFormat currentStyleFormat = activeSheetView.GetStyleFormat(rowInfoRow, columnInfoColumn);
				bool supportGeneralRow = (owner.LegacyBehaviors & LegacyBehaviors.Style) == 0;
				StyleInfo styleInfo;
				// With the newer style behavior on a worksheet data model, the style is rebuilt
				// from the cell's StyleFormat. A missing editor gets the painter's default cell
				// type, falling back to UniversalCellType.
				if (supportGeneralRow && activeSheetView.IsWorksheetDataModel)
				{
					styleInfo = new StyleInfo();
					activeSheetView.Worksheet.WorkbookImpl.ConvertToStyleInfo(ref currentStyleFormat, styleInfo);
					if (styleInfo.Editor == null)
					{
						ICellType defaultCellType = global::CellPainter.GetCellType(ref currentStyleFormat);
						if (defaultCellType == null)
							defaultCellType = UniversalCellType.Instance;
						styleInfo.CellType = defaultCellType;
					}
				}
				else
					styleInfo = GetSheetCellStyle(activeSheetView, rowInfoRow, columnInfoColumn);
				// A cell that cannot take focus, or is locked on a protected sheet in permanent
				// edit mode, or lacks an editor in permanent edit mode, cannot be edited by
				// clicking. A left press raises CellIsLocked; RaiseEditError fires only when
				// RaiseErrorWithDefaults returns false. The edit is then stopped and, on touch, a
				// touch strip may be prepared.
				if (!styleInfo.CanFocus || (styleInfo.Locked && activeSheetView.Protect && EditModePermanentInternal) || (styleInfo.Editor == null && EditModePermanentInternal))
				{
					if (e.Button == MouseButtons.Left)
					{
						EditError errorCode = EditError.CellIsLocked;
						if (!owner.RaiseErrorWithDefaults(this, true, errorCode, rowInfoRow, columnInfoColumn, global::SpreadResources.ResourceStrings2.GetString("EditError.CellIsLocked"), null, false))
							owner.RaiseEditError(this, errorCode, rowInfoRow, columnInfoColumn);
						StopCellEditing();
						if (IsTouchStatus && e.Button == MouseButtons.Left && e.Clicks == 1)
						{
							if (CanStartTouchDrag(e.X, e.Y))
							{
								PrepareTouchStrip(false);
							}
						}
						return;
					}
					// For a right press on such a cell on touch, the touch menu stays allowed only
					// where a touch drag could start.
					if (e.Button == MouseButtons.Right)
					{
						if (IsTouchStatus && e.Clicks == 1)
						{
							if (!CanStartTouchDrag(e.X, e.Y))
							{
								allowRightClick = false;
							}
						}
					}
				}
				// Every button except left stops here. A right press on touch consumes a
				// suppressed touch strip and fires it only if allowRightClick survived.
				if (e.Button != MouseButtons.Left)
				{
					if (e.Button == MouseButtons.Right && IsTouchStatus && !owner.GetRootWorkbook().EditModePermanentInternal)
					{
						ConsumeSuppressedTouchStrip();
						if (allowRightClick)
						{
							UpdateTouchStripFiring(false, true);
						}
					}
					return;
				}
				
				bool redrawPane = false;
				// hasActiveForm first means no modeless form, which is also the condition for
				// looking up the table under the cell. It is then narrowed to exclude the formula
				// editor picking references.
				bool hasActiveForm = !IsModelessFormShowing;
				TableView sheetTable = (hasActiveForm ? activeSheetView.GetTable(rowInfoRow, columnInfoColumn) : null);
				hasActiveForm = hasActiveForm && (FormulaEditor == null || !FormulaEditor.CanCopy);
				TableView currentTable = null;

				// Assigning currentTable inside the condition fills it with the table at the
				// active cell; it stays null when the clicked cell is in no table, and the totals
				// menu uses it.
				bool isCurrentCell = (sheetTable != null && (currentTable = activeSheetView.GetTable(activeSheetView.ActiveRowIndex, activeSheetView.ActiveColumnIndex)) == sheetTable);

				// Hit information for the table's resize handle and its table, row and column
				// select areas; null outside tables.
				global::CellHitResult resizingInfo = (sheetTable == null ? null : GetButtonHitInfo(sheetTable, rowInfoRow, columnInfoColumn, columnInfoLeft, rowInfoTop, columnInfoWidth, rowInfoHeight, e.Location));

				// Set by any special-area handler below so that the generic selection and editing
				// code is skipped.
				bool isDone = false;
				// Each branch first commits the current edit and aborts the press if that fails. A
				// double click on the fill handle auto-fills downward; a single click starts an
				// interactive drag fill.
				if (startDragFill)
				{
					if (!StopCellEditing())
					{
						return;
					}
					SetActiveViewportInternal(rowPane, columnPane, true);
					if (e.Clicks > 1)
					{
						// The source is the last selection, or the clicked cell when nothing is
						// selected.
						GrapeCity.Spreadsheet.Reference originalRange = ((activeSheetView.SelectionModel.Count == 0) ? new GrapeCity.Spreadsheet.Reference(rowInfoRow, columnInfoColumn) : activeSheetView.GetSelection(activeSheetView.SelectionCount - 1).ToReference());
						GrapeCity.Spreadsheet.Reference toRange = activeSheetView.GetAutoFillRange(originalRange);
						if (!toRange.IsEmpty())
						{
							// Example: a source of rows 2–4 (RowCount 3) and a target of RowCount
							// 10 give moveRows 7, from1 5 and to1 12; the columns span from the
							// source Column to Column plus ColumnCount.
							int moveRows = toRange.RowCount - originalRange.RowCount;
							DragFillMode dragFillMode = GetRootWorkbook().RangeDragFillMode;
							bool useUndo = (owner.LegacyBehaviors & LegacyBehaviors.Style) == 0;
							// In non-copy modes FillRange is run first with the fill parameters,
							// and dragFillKind becomes Action1 when it reports fillSeriesAllowed;
							// Copy mode always uses Action0.
							if (dragFillMode != DragFillMode.Copy)
							{
								int from1 = originalRange.Row + originalRange.RowCount;
								int to1 = from1 + moveRows;
								int from2 = originalRange.Column;
								int to2 = originalRange.Column + originalRange.ColumnCount;

								to1 = to1 < 0 ? 0 : to1;
								to2 = to2 < 0 ? 0 : to2;

								if (dragFillMode != DragFillMode.Copy)
								{
									string text = "";
									FillRange(new GeneralFormatter(), activeSheetView, new FarPoint.Win.Spread.Model.CellRange(originalRange), from2, to2, from1, to1, useUndo, true, dragFillIsReverse, false, FillDirection.Down, moveRows, ref fillSeriesAllowed, ref text, true);
									if (fillSeriesAllowed)
									{
										dragFillKind = global::Action2.Action1;
									}
								}
							}
							else
							{
								dragFillKind = global::Action2.Action0;
							}
							// With the newer style behavior and no parent view, the auto-fill runs
							// directly; otherwise it goes through UndoManager as a
							// CellDragFillUndoAction carrying dragFillKind.
							if (useUndo && parentView2 == null)
							{
								PerformAutoFill(activeSheetView, originalRange.Row, originalRange.Column, originalRange.RowCount, originalRange.ColumnCount, toRange.RowCount, FillDirection.Down);
							}
							else
							{
								UndoManager.PerformUndoAction(new CellDragFillUndoAction(activeSheetView, originalRange.Row, originalRange.Column, originalRange.RowCount, originalRange.ColumnCount, toRange.RowCount, FillDirection.Down, false, dragFillKind));
							}
						}
					}
					else
					{
						StartDragFilling(rowPane, columnPane, rowInfoRow, columnInfoColumn);
					}
					isDone = true;
				}
				else if (hasActiveForm && resizingInfo != null && resizingInfo.InResizeHandle && !EditModePermanentInternal && (activeSheetView.OperationModeInternal != OperationMode.ReadOnly))
				{
					// Table resizing needs an active form, no permanent edit mode, a writable
					// sheet, and either the legacy Protect flag or an unlocked FormatCells
					// permission. If the sheet locks formatting, isDone stays false and the press
					// is handled as a normal cell press.
					if (protect || IsSheetUnlockedFor(activeSheetView.Worksheet, GrapeCity.Spreadsheet.WorksheetLocks.FormatCells))
					{
						if (!StopCellEditing())
						{
							return;
						}
						SetActiveViewportInternal(rowPane, columnPane, true);
						if (owner.AnnotationHandler.IsAnnotating)
							owner.AnnotationHandler.EndAnnotation(this, false);
						StartTableResizing(rowPane, columnPane, rowInfoRow, columnInfoColumn);
						isDone = true;
					}
				}
				else if (!IsModelessFormShowing && AllowDragDropInternal && !owner.AnnotationHandler.IsAnnotating && CanSelectRange(activeSheetView, rowInfoRow, columnInfoColumn, rowInfoRow, columnInfoColumn) && (activeSheetView.OperationModeInternal != OperationMode.ReadOnly) && IsSelectionEdgeHit(e.X, e.Y, rowInfoRow, columnInfoColumn, columnInfoLeft, rowInfoTop, columnInfoWidth, rowInfoHeight))
				{
					if (!StopCellEditing())
					{
						return;
					}
					SetActiveViewportInternal(rowPane, columnPane, true);
					StartDragDropping(rowPane, columnPane, viewportRowInfo.Origin, viewportColumnInfo.Index);
					isDone = true;
				}
				else
				{
					if (hasActiveForm && activeSheetView.OperationModeInternal != OperationMode.ReadOnly)
					{
						// publicStateByCellKey is keyed by pane and viewport cell. An entry whose
						// Enabled2 is false and whose Area2 contains the pointer shows the filter
						// drop-down and sets the cursor to an arrow.
						Dictionary<CellBounds, BoundsInfo> dictionary = publicStateByCellKey;
						CellBounds item = new CellBounds(rowPane, columnPane, viewportRowInfo.Origin, viewportColumnInfo.Index);
						if (dictionary.ContainsKey(item) && !publicStateByCellKey[item].Enabled2)
						{
							Rectangle rect;
							rect = publicStateByCellKey[item].Area2;
							if (rect.Contains(e.Location))
							{
								// If editing cannot stop, or filter buttons are locked, the press
								// is swallowed rather than treated as a cell press.
								if (!StopCellEditing() || !allowFilterButton)
								{
									return;
								}
								if (owner.AnnotationHandler.IsAnnotating)
									owner.AnnotationHandler.EndAnnotation(this, false);
								DrawAutoFillIndicator(activeSheetView, rect, Screen.FromPoint(e.Location).WorkingArea, viewportRowInfo, viewportColumnInfo, sheetTable);
								owner.Invalidate(rect);
								owner.Cursor = System.Windows.Forms.Cursors.Arrow;
								isDone = true;
							}
						}
					}
					
					if (!isDone)
					{
						// The totals button opens the function menu for the table at the active
						// cell.
						if (hasActiveForm && (activeSheetView.OperationModeInternal != OperationMode.ReadOnly) && IsPointInTotalsButton(e.Location))
						{
							if (owner.AnnotationHandler.IsAnnotating)
								owner.AnnotationHandler.EndAnnotation(this, false);
							ShowTotalsFunctionMenu(activeSheetView, currentTable, Screen.FromPoint(e.Location).WorkingArea);
							isDone = true;
						}
						else if (!IsModelessFormShowing && (activeSheetView.OperationModeInternal != OperationMode.ReadOnly) && IsPointInSuggestionArea(e.Location))
						{
							// The suggestion area validates the active cell, not the clicked one.
							// A list-type rule shows its suggestion list and ends processing; any
							// other rule just marks the press as done.
							SheetView sheet = GetSheetView();
							int columnIndex = (sheet.HasColumnMapping ? sheet.GetModelColumnFromViewColumn(sheet.ActiveColumnIndex) : sheet.ActiveColumnIndex);
							int rowIndex = (sheet.HasHorizontalGridLines ? sheet.GetModelRowFromViewRow(sheet.ActiveRowIndex) : sheet.ActiveRowIndex);
							ValidateActionContext context = new ValidateActionContext
							{
								sheetView = sheet,
								column = columnIndex,
								row = rowIndex
							};
							GrapeCity.Spreadsheet.DataValidationExecutedResult result = sheet.Validations.Execute(rowIndex, columnIndex, context);
							GrapeCity.Spreadsheet.BuiltInDataValidation bdv = result.DataValidation as GrapeCity.Spreadsheet.BuiltInDataValidation;
							if (bdv != null && bdv.Type == GrapeCity.Spreadsheet.DataValidationType.List)
							{
								if (owner.AnnotationHandler.IsAnnotating)
									owner.AnnotationHandler.EndAnnotation(this, false);
								GrapeCity.Spreadsheet.DataValidationSuggestionList list = bdv.GetSuggestionList(rowIndex, columnIndex);
								ShowSuggestionList(sheet, Screen.FromPoint(e.Location).WorkingArea, list);
								return;
							}
							isDone = true;
						}
					}
				}

				// Whether the single clicked cell is selectable; a reserved mouse handler can
				// narrow this further down.
				bool canSelect = CanSelectRange(activeSheetView, rowInfoRow, columnInfoColumn, rowInfoRow, columnInfoColumn);
				if (!isDone)
				{
					global::IFormulaEditor2 formulaEditor = FormulaEditor;

					// A press on a table's select area while the formula editor is picking
					// references inserts an absolute reference to the table's data rows. If the
					// last reference already equals that block, the reference widens to DataRange,
					// so repeated clicks toggle between the two.
					if (!IsTouchStatus && resizingInfo != null && resizingInfo.InTableSelectArea)
					{
						if (!EditModePermanentInternal && (formulaEditor != null && formulaEditor.CanCopy))
						{
							FarPoint.Win.Spread.Model.CellRange range = new FarPoint.Win.Spread.Model.CellRange(sheetTable.FirstDataRowIndex, sheetTable.FirstColumnIndex, sheetTable.DataRowCount, sheetTable.ColumnCount);
							List<GrapeCity.CalcEngine.RangeReference> list = formulaEditor.References;
							if (list != null && list.Count > 0)
							{
								GrapeCity.CalcEngine.RangeReference referencedRange = list[list.Count - 1];
								if (referencedRange.Row == range.Row && referencedRange.Column == range.Column && referencedRange.Row2 == range.Row2 && referencedRange.Column2 == range.Column2)
								{
									range = sheetTable.DataRange;
								}
							}
							GrapeCity.CalcEngine.RangeReference rangeReference = new GrapeCity.CalcEngine.RangeReference(range.Row, range.Column, GrapeCity.CalcEngine.CellRelation.Absolute, range.Row2, range.Column2, GrapeCity.CalcEngine.CellRelation.Absolute);
							IsSelectionFinalized = true;
							BeginFormulaReference(rowPane, columnPane, rangeReference, null);
							FinishFormulaSelection();
							return;
						}
						if (!StopCellEditing())
						{
							return;
						}
						SetActiveViewportInternal(rowPane, columnPane, true);
						// Outside formula picking the same toggle applies to the selection: the
						// first click selects the data block, and a second click while it is the
						// last selection selects DataRange.
						FarPoint.Win.Spread.Model.CellRange spannedRange = new FarPoint.Win.Spread.Model.CellRange(sheetTable.FirstDataRowIndex, sheetTable.FirstColumnIndex, sheetTable.DataRowCount, sheetTable.ColumnCount);
						FarPoint.Win.Spread.Model.CellRange selectionRange = null;
						if (activeSheetView.SelectionModel.Count > 0)
						{
							selectionRange = activeSheetView.SelectionModel[activeSheetView.SelectionModel.Count - 1];
							if (selectionRange.Equals(spannedRange))
							{
								spannedRange = sheetTable.DataRange;
							}
						}
						IsSelectionFinalized = true;
						SetSelectionRange(rowPane, columnPane, spannedRange.Row, spannedRange.Column, spannedRange.RowCount, spannedRange.ColumnCount);
						StopCellSelecting();
						return;
					}
					// The row select area covers the table's columns from the clicked column
					// onward. Example: column 3 in a table whose DataRange has 4 columns gives
					// columns 3 to 6. The selection passes -1 as the row count.
					if (!IsTouchStatus && resizingInfo != null && resizingInfo.InRowSelectArea)
					{
						if (!EditModePermanentInternal && (formulaEditor != null && formulaEditor.CanCopy))
						{
							IsSelectionChanged = true;
							GrapeCity.CalcEngine.RangeReference rangeReference2 = new GrapeCity.CalcEngine.RangeReference(rowInfoRow, columnInfoColumn, GrapeCity.CalcEngine.CellRelation.Absolute, rowInfoRow, columnInfoColumn + sheetTable.DataRange.ColumnCount - 1, GrapeCity.CalcEngine.CellRelation.Absolute);
							BeginFormulaReference(rowPane, columnPane, rangeReference2, true);
							return;
						}
						if (!StopCellEditing())
						{
							return;
						}
						SetActiveViewportInternal(rowPane, columnPane, true);
						IsSelectionChanged = true;
						SetSelectionRange(rowPane, columnPane, rowInfoRow, columnInfoColumn, -1, sheetTable.DataRange.ColumnCount);
						return;
					}
					// The column select area covers the data rows of the clicked column; repeating
					// on an identical reference or selection widens it to DataRange rows.
					if (!IsTouchStatus && resizingInfo != null && resizingInfo.InColumnSelectArea)
					{
						if (!EditModePermanentInternal && (formulaEditor != null && formulaEditor.CanCopy))
						{
							int firstDataRowIndex5 = sheetTable.FirstDataRowIndex;
							int dataRowCount7 = sheetTable.DataRowCount;
							List<GrapeCity.CalcEngine.RangeReference> list5 = formulaEditor.References;
							if (list5 != null && list5.Count > 0)
							{
								GrapeCity.CalcEngine.RangeReference referencedRange2 = list5[list5.Count - 1];
								if (referencedRange2.Row == firstDataRowIndex5 && referencedRange2.Column == columnInfoColumn && referencedRange2.Row2 == firstDataRowIndex5 + dataRowCount7 - 1 && referencedRange2.Column2 == columnInfoColumn)
								{
									firstDataRowIndex5 = sheetTable.DataRange.Row;
									dataRowCount7 = sheetTable.DataRange.RowCount;
								}
							}
							IsSelectionStarted = true;
							GrapeCity.CalcEngine.RangeReference rangeReference3 = new GrapeCity.CalcEngine.RangeReference(firstDataRowIndex5, columnInfoColumn, GrapeCity.CalcEngine.CellRelation.Absolute, firstDataRowIndex5 + dataRowCount7 - 1, columnInfoColumn, GrapeCity.CalcEngine.CellRelation.Absolute);
							BeginFormulaReference(rowPane, columnPane, rangeReference3, false);
							return;
						}
						if (!StopCellEditing())
						{
							return;
						}
						SetActiveViewportInternal(rowPane, columnPane, true);
						int spanRow = sheetTable.FirstDataRowIndex;
						int spanRowCount = sheetTable.DataRowCount;
						if (activeSheetView.SelectionModel.Count > 0)
						{
							// Every selection is scanned, not only the last, and the loop stops at
							// the first exact match or a null entry.
							System.Collections.IEnumerator enumerator = activeSheetView.SelectionModel.GetEnumerator();
							bool foundRange = false;
							while (enumerator.MoveNext() && (enumerator.Current != null && !foundRange))
							{
								foundRange = ((FarPoint.Win.Spread.Model.CellRange)enumerator.Current).Equals(spanRow, columnInfoColumn, spanRowCount, 1);
							}
							if (foundRange)
							{
								spanRow = sheetTable.DataRange.Row;
								spanRowCount = sheetTable.DataRange.RowCount;
							}
						}
						IsSelectionStarted = true;
						SetSelectionRange(rowPane, columnPane, spanRow, columnInfoColumn, spanRowCount, -1);
						return;
					}

					bool hitFormulaRange = false;
					bool formulaMode = false;
					global::FormulaReference hitReference = null;
					// While formulas can be typed, the pending reference ranges on the edited
					// sheet are hit-tested. The first whose drag zone is not Header is remembered
					// in ActiveResizeDirection and hitReference for a later move or resize;
					// annotating skips the test.
					if (formulaEditor != null && !IsFormulaHolding && AllowInputingFormulas)
					{
						formulaMode = true;
						if (PendingFormulaRanges != null && PendingFormulaRanges.Length != 0)
						{
							if (EditingSheetViewIndex == -1 || EditingSheetViewIndex == ActiveSheetIndex)
							{
								if (!owner.AnnotationHandler.IsAnnotating)
								{
									foreach (global::FormulaReference reference in PendingFormulaRanges)
									{
										if (!reference.IsInvalid)
										{
											FarPoint.Win.Spread.Model.CellRange referenceRange = reference.ToCellRange(Owner);
											if (referenceRange != null && !global::FormulaReference.IsRangeOffset(Owner, referenceRange))
											{
												Rectangle referenceBounds = GetRangeRectangle(rowPane, columnPane, referenceRange);
												ActiveResizeDirection = GetSheetDragZone(e.X, e.Y, rowPane, columnPane, rowInfoRow, columnInfoColumn, referenceBounds.Left, referenceBounds.Top, referenceBounds.Width, referenceBounds.Height, true, true, true, true);
												if (ActiveResizeDirection != ChartHitKind.Header)
												{
													hitFormulaRange = true;
													hitReference = reference;
													break;
												}
											}
										}
									}
								}
							}
						}
					}
					// The current edit is committed unless the press targets a formula reference
					// or the editor is picking references. DoEvents first lets queued messages run
					// while in edit mode, and a failed stop aborts the press.
					if (formulaEditor == null || (!hitFormulaRange && !formulaEditor.CanCopy))
					{
						if (EditMode)
						{
							Application.DoEvents();
						}
						if (!StopCellEditing())
						{
							return;
						}
					}
					OperationMode operationMode = activeSheetView.OperationModeInternal;
					// A touch drag is considered only for a single left press on touch with no
					// touch strip present or pending.
					bool touchCandidate = !redrawPane && IsTouchStatus && e.Button == MouseButtons.Left && e.Clicks == 1 && spreadControl.touchStrip == null && !spreadControl.touchStripPending;
					StyleInfo compositeStyle = null;
					if (rowInfoRow >= 0 && columnInfoColumn >= 0)
					{
						if (activeSheetView.StyleModel is WorksheetStyleModel)
						{
							compositeStyle = styleInfo;
						}
						else
						{
							compositeStyle = activeSheetView.StyleModel.GetCompositeInfo(activeSheetView.GetModelRowFromViewRow(rowInfoRow), activeSheetView.GetModelColumnFromViewColumn(columnInfoColumn), -1, null);
						}
					}
					// It survives if the press falls outside the cell bounds, the cell has no
					// editor, permanent edit mode is off, row mode is off or a modeless form is
					// open. A press inside an editable cell in permanent edit mode therefore never
					// starts a touch drag.
					touchCandidate &= columnInfoLeft > e.X || e.X >= columnInfoLeft + columnInfoWidth || rowInfoTop > e.Y || e.Y >= rowInfoTop + rowInfoHeight || (compositeStyle != null && compositeStyle.Editor == null) || !EditModePermanentInternal || !IsRowMode() || IsModelessFormShowing;
					bool touchDrag = touchCandidate && CanStartTouchDrag(e.X, e.Y);
					// The indices are clamped to the last row and column; on a sheet with no rows
					// or columns they become -1 and the press ends.
					if (rowInfoRow >= activeSheetView.RowCount)
					{
						rowInfoRow = activeSheetView.RowCount - 1;
					}
					if (columnInfoColumn >= activeSheetView.ColumnCount)
					{
						columnInfoColumn = activeSheetView.ColumnCount - 1;
					}
					if (rowInfoRow < 0 || columnInfoColumn < 0)
					{
						return;
					}
					object reservedObject = null;
					// Non-worksheet style models recompute the composite style with the
					// alternating-row slot. Example: AltRowCount 2 and row 5 give slot 1.
					if (!(activeSheetView.StyleModel is WorksheetStyleModel))
					{
						styleInfo = activeSheetView.StyleModel.GetCompositeInfo(activeSheetView.GetModelRowFromViewRow(rowInfoRow), activeSheetView.GetModelColumnFromViewColumn(columnInfoColumn), rowInfoRow % activeSheetView.StyleModel.AltRowCount, null);
					}
					IReservedMouseSupport reservedSupport;
					// Under the newer style behavior a cell with no editor uses UniversalCellType
					// both as its cell type and as its reserved mouse support.
					if (styleInfo.Editor == null && (owner.LegacyBehaviors & LegacyBehaviors.Style) == 0)
					{
						styleInfo.CellType = UniversalCellType.Instance;
						reservedSupport = UniversalCellType.Instance;
					}
					else
					{
						reservedSupport = styleInfo.CellType as IReservedMouseSupport;
					}
					Appearance appearance;
					// Appearance comes from the StyleFormat on worksheet models and is null when
					// reserved support exists. Otherwise it is built from the style, defaults to
					// the control's font and follows right-to-left layout.
					if (activeSheetView.IsWorksheetDataModel)
					{
						appearance = CreateCellAppearance(ref currentStyleFormat);
					}
					else if (reservedSupport != null)
					{
						appearance = null;
					}
					else
					{
						appearance = styleInfo.GetAppearance(null);
						appearance.OwnerView = this;
						if (appearance.Font == null)
						{
							appearance.Font = owner.Font;
						}
						if (!IsLeftToRight())
						{
							appearance.RightToLeft = true;
						}
					}
					GridLine horizontalGridLine = activeSheetView.HorizontalGridLine;
					GridLine verticalGridLine = activeSheetView.VerticalGridLine;
					// The cell rectangle is adjusted for the cell border and grid lines and is the
					// area used for reserved-location tests.
					Rectangle cellRect = GetCellRectangle2(activeSheetView, styleInfo.Border, verticalGridLine, horizontalGridLine, columnInfoLeft, rowInfoTop, columnInfoWidth, rowInfoHeight);
					int cellX = cellRect.X;
					int cellY = cellRect.Y;
					int cellWidth = cellRect.Width;
					int cellHeight = cellRect.Height;
					// The value is read at the span's column when span info exists, otherwise at
					// the clicked column.
					object cellValue = activeSheetView.GetValue(rowInfoRow, cellInViewport == null ? columnInfoColumn : cellInViewport.Depth);
					bool singleClick = e.Clicks == 1;
					// In-cell reserved objects such as buttons or links are looked up on single
					// clicks, or whenever the cell type offers reserved support, but never during
					// a touch drag. editHit starts as row mode combined with an editable location.
					if (singleClick || reservedSupport != null)
					{
						if (!touchDrag)
						{
							editHit = IsRowMode();
							editHit &= CanEditLocation(activeSheetView, rowInfoRow, columnInfoColumn);
							IEditor editor = styleInfo.Editor;
							if (editHit && editor != null || reservedSupport != null)
							{
								int x = cellX;
								int y = cellY;
								int width = cellWidth;
								int height = cellHeight;
								// In virtual row mode the test area is the cell clipped to the
								// visible viewport, not the full cell rectangle.
								if (isVirtualRowMode)
								{
									Rectangle viewportRect = new Rectangle();
									viewportRect.X = GetViewportX(columnPane);
									viewportRect.Width = GetViewportWidth(columnPane, true);
									viewportRect.Y = GetViewportY(rowPane);
									viewportRect.Height = GetViewportHeight(rowPane, true);
									Rectangle visibleCell = new Rectangle(columnInfoLeft, rowInfoTop, columnInfoWidth, rowInfoHeight);
									visibleCell.Intersect(viewportRect);
									x = visibleCell.X;
									y = visibleCell.Y;
									width = visibleCell.Width;
									height = visibleCell.Height;
								}
								bool reservedFound = false;
								// Reserved support is asked first, with span bounds when
								// available. A returned object forces editHit on and, if it offers
								// its own reserved support, replaces the handler.
								if (reservedSupport != null && cellValue != null)
								{
									if (cellInViewport == null)
									{
										reservedObject = reservedSupport.GetReservedObject(e, Control.ModifierKeys, new Rectangle(x, y, width, height), activeSheetView, rowInfoRow, columnInfoColumn, cellValue);
									}
									else
									{
										reservedObject = reservedSupport.GetReservedObject(e, Control.ModifierKeys, new Rectangle(cellInViewport.ViewColumn, cellInViewport.ViewRow, cellInViewport.ViewColumnCount, cellInViewport.ViewRowCount), activeSheetView, cellInViewport.Level, cellInViewport.Depth, cellValue);
									}
									if (reservedObject != null)
									{
										editHit = true;
										IReservedMouseSupport nestedSupport = reservedObject as IReservedMouseSupport;
										if (nestedSupport != null)
										{
											reservedSupport = nestedSupport;
										}
										reservedFound = true;
									}
								}
								// Otherwise the editor tests the location with a temporary
								// Graphics that is disposed afterwards, and editHit is kept only
								// when it returns an object.
								if (!reservedFound && editor != null)
								{
									Graphics graphics = owner.CreateGraphics();
									reservedObject = editor.IsReservedLocation(graphics, e.X, e.Y, new Rectangle(x, y, width, height), appearance, cellValue, ScaleDimensionX);
									IReservedMouseSupport locationSupport = reservedObject as IReservedMouseSupport;
									if (locationSupport != null)
									{
										reservedSupport = locationSupport;
									}
									graphics.Dispose();
									editHit &= reservedObject != null;
								}
							}
							// Group header rows are never treated as an edit hit.
							if (editHit)
							{
								IGroupSupport groupSupport = activeSheetView.Models.Data as IGroupSupport;
								if (groupSupport != null && groupSupport.IsGroup(rowInfoRow))
								{
									editHit = false;
								}
							}
						}
					}
					// When the reserved support is also a mouse handler, selection stays allowed
					// only if it reports the mouse as reserved.
					global::IReservedMouseHandler mouseHandler = reservedSupport as global::IReservedMouseHandler;
					if (mouseHandler != null)
					{
						canSelect &= mouseHandler.IsMouseReserved;
					}
					bool chartHit = false;
					// While chart data indicators are shown, each chart range is hit-tested;
					// pressedChartHit keeps the first zone other than Header, and Header means no
					// hit.
					if (ChartDataIndicatorType != ChartDataIndicatorHoveringType.None)
					{
						IEnumerable<Chart.SheetCellRange> chartRanges = EnumerateChartDataRanges(ChartDataIndicatorType);
						pressedChartHit = ChartHitKind.Header;
						foreach (Chart.SheetCellRange chartRange in chartRanges)
						{
							Rectangle chartBounds = GetRangeRectangle(rowPane, columnPane, chartRange);
							pressedChartHit = GetSheetDragZone(e.X, e.Y, rowPane, columnPane, rowInfoRow, columnInfoColumn, chartBounds.Left, chartBounds.Top, chartBounds.Width, chartBounds.Height, true, true, true, true);
							if (pressedChartHit != ChartHitKind.Header)
							{
								break;
							}
						}
						if (pressedChartHit != ChartHitKind.Header)
						{
							chartHit = true;
						}
					}
					if (canSelect)
					{
						// Leaving the active cell is negotiated only when the clicked cell differs
						// and no modeless form is open. An edit start always leaves unless the
						// cell is beyond the restricted range. A plain click leaves only without
						// chart, formula or touch-drag activity, and only when selection is
						// allowed or Shift is held while cell blocks are not selectable.
						if (activeSheetView.ActiveColumnIndex != columnInfoColumn || activeSheetView.ActiveRowIndex != rowInfoRow)
						{
							if (!IsModelessFormShowing)
							{
								bool startsEdit = columnInfoLeft <= e.X && e.X < columnInfoLeft + columnInfoWidth && rowInfoTop <= e.Y && e.Y < rowInfoTop + rowInfoHeight && styleInfo.Editor != null && (EditModePermanentInternal || (e.Clicks == 2 && EditingSheetViewIndex == -1 && !owner.AnnotationHandler.IsAnnotating) || (e.Clicks == 1 && editHit)) && IsRowMode();
								bool leaveCell;
								if (startsEdit && IsBeyondRestrictedRange(activeSheetView, rowInfoRow, columnInfoColumn))
								{
									leaveCell = false;
								}
								else if (startsEdit)
								{
									leaveCell = true;
								}
								else if (!chartHit && !hitFormulaRange && (formulaEditor == null || !formulaEditor.CanCopy) && !touchDrag)
								{
									if (IsSelectionModeAllowed())
									{
										leaveCell = true;
									}
									else if ((SelectionBlockOptionsInternal & SelectionBlockOptions.Cells) != SelectionBlockOptions.Cells)
									{
										leaveCell = Control.ModifierKeys == Keys.Shift;
									}
									else
									{
										leaveCell = false;
									}
								}
								else
								{
									leaveCell = false;
								}
								if (leaveCell && canSelect)
								{
									int oldRow = rowInfoRow;
									int oldColumn = columnInfoColumn;
									// RaiseLeaveCell can cancel the press or redirect the target
									// through the ref indices. A redirected target drops editHit,
									// because the reserved hit was computed for the original cell.
									if (owner.RaiseLeaveCell(this, activeSheetView.ActiveRowIndex, activeSheetView.ActiveColumnIndex, ref rowInfoRow, ref columnInfoColumn))
									{
										return;
									}
									enterCellPending = true;
									editHit = editHit && (oldRow == rowInfoRow && oldColumn == columnInfoColumn);
								}
							}
						}
					}
					// A touch multi-click on a new cell in a different pane moves the active cell
					// directly before that pane becomes active.
					if (rowInfoRow >= 0 && columnInfoColumn >= 0 && IsTouchStatus && !singleClick)
					{
						if (cachedActiveRow != rowInfoRow || cachedActiveColumn != columnInfoColumn)
						{
							SpreadViewportInfo viewportInfo = GetCurrentViewportInfo();
							if (viewportInfo.ActiveRowPane != rowPane || viewportInfo.ActiveColumnPane != columnPane)
							{
								activeSheetView.SetActiveCellCore(rowInfoRow, columnInfoColumn, false, true);
							}
						}
					}
					SetActiveViewportInternal(rowPane, columnPane, true);
					if (!redrawPane)
					{
						bool cellHandled = false;
						// The editing path requires the pointer inside the cell, an editor, and
						// one of: permanent edit mode, an unannotated double click with no other
						// sheet editing, or a single click on an edit hit.
						if (!redrawPane && columnInfoLeft <= e.X && e.X < columnInfoLeft + columnInfoWidth && rowInfoTop <= e.Y && e.Y < rowInfoTop + rowInfoHeight && styleInfo.Editor != null)
						{
							if (EditModePermanentInternal || (!singleClick && EditingSheetViewIndex == -1 && !owner.AnnotationHandler.IsAnnotating) || (singleClick && editHit))
							{
								if (IsRowMode() && !IsModelessFormShowing)
								{
									// With restricted rows or columns, the limits are the
									// non-empty counts when the model provides them. The test is
									// strict: with NonEmptyRowCount 10, row 10 is accepted and row
									// 12 raises RowRestricted.
									if (activeSheetView.RestrictColumnsInternal || activeSheetView.RestrictRowsInternal)
									{
										int nonEmptyColumnCount = activeSheetView.DataModel.ColumnCount;
										int nonEmptyRowCount = activeSheetView.DataModel.RowCount;
										if (activeSheetView.DataModel is INonEmptyCells)
										{
											nonEmptyColumnCount = ((INonEmptyCells)activeSheetView.DataModel).NonEmptyColumnCount;
											nonEmptyRowCount = ((INonEmptyCells)activeSheetView.DataModel).NonEmptyRowCount;
										}
										if (activeSheetView.RestrictRowsInternal && activeSheetView.RestrictColumnsInternal && nonEmptyRowCount < rowInfoRow && nonEmptyColumnCount < columnInfoColumn)
										{
											if (!owner.RaiseErrorWithDefaults(this, true, EditError.ColumnAndRowRestricted, rowInfoRow, columnInfoColumn, global::SpreadResources.ResourceStrings2.GetString("EditError.ColumnAndRowRestricted"), null, false))
												owner.RaiseEditError(this, EditError.ColumnAndRowRestricted, rowInfoRow, columnInfoColumn);
											return;
										}
										if (activeSheetView.RestrictRowsInternal && nonEmptyRowCount < rowInfoRow)
										{
											if (!owner.RaiseErrorWithDefaults(this, true, EditError.RowRestricted, rowInfoRow, columnInfoColumn, global::SpreadResources.ResourceStrings2.GetString("EditError.RowRestricted"), null, false))
												owner.RaiseEditError(this, EditError.RowRestricted, rowInfoRow, columnInfoColumn);
											return;
										}
										if (activeSheetView.RestrictColumnsInternal && nonEmptyColumnCount < columnInfoColumn)
										{
											if (!owner.RaiseErrorWithDefaults(this, true, EditError.ColumnRestricted, rowInfoRow, columnInfoColumn, global::SpreadResources.ResourceStrings2.GetString("EditError.ColumnRestricted"), null, false))
												owner.RaiseEditError(this, EditError.ColumnRestricted, rowInfoRow, columnInfoColumn);
											return;
										}
									}
									// The old active cell and selections are captured before the
									// selection changes so their headers and footers can be
									// repainted afterwards.
									int previousActiveRow = activeSheetView.ActiveRowIndex;
									int previousActiveColumn = activeSheetView.ActiveColumnIndex;
									FarPoint.Win.Spread.Model.CellRange[] previousSelections = activeSheetView.GetSelections();
									// An edit hit while another sheet view is editing cancels that
									// edit first.
									if (editHit && EditingSheetViewIndex != -1)
									{
										EditingSheetViewIndex = -1;
										CancelCellEditing();
									}
									if (canSelect)
									{
										if (singleClick)
										{
											ISheetSelectionModel selectionModel = activeSheetView.SelectionModel;
											switch (this.OperationMode)
											{
												case OperationMode.Normal:
												case OperationMode.ReadOnly:
													// In cell modes with selectable cell blocks, the new
													// selection is the clicked cell expanded by spans
													// (on touch) or by the preview range.
													// SelectionChanging may cancel it; otherwise the
													// selection, anchor and active cell are set and
													// SelectionChanged is raised.
													if ((blockOptions & SelectionBlockOptions.Cells) == SelectionBlockOptions.Cells)
													{
														FarPoint.Win.Spread.Model.CellRange spannedRange;
														if (IsTouchStatus && (this.OperationMode == OperationMode.Normal || this.OperationMode == OperationMode.ReadOnly))
														{
															spannedRange = new FarPoint.Win.Spread.Model.CellRange(rowInfoRow, columnInfoColumn, 1, 1);
															spannedRange = activeSheetView.GetSpanAwareRange(spannedRange);
														}
														else
														{
															spannedRange = activeSheetView.GetPreviewRange(new FarPoint.Win.Spread.Model.CellRange(rowInfoRow, columnInfoColumn, 1, 1));
														}
														if (Owner.RaiseSelectionChanging(this, spannedRange, activeSheetView.ActiveRowIndex, activeSheetView.ActiveColumnIndex))
														{
															return;
														}
														activeSheetView.SelectionModel.ClearSelection();
														selectionModel.SetSelection(spannedRange.Row, spannedRange.Column, spannedRange.RowCount, spannedRange.ColumnCount);
														selectionModel.SetAnchor(spannedRange.Row, spannedRange.Column);
														activeSheetView.SetActiveCellCore(spannedRange.Row, spannedRange.Column, false, true);
														if (selectionModel.Count > 0)
														{
															Owner.RaiseSelectionChanged(this, selectionModel[activeSheetView.SelectionModel.Count - 1]);
														}
													}
													else
													{
														// Without selectable cell blocks only the anchor and
														// active cell move and nothing is selected.
														activeSheetView.SelectionModel.ClearSelection();
														activeSheetView.SelectionModel.SetAnchor(rowInfoRow, columnInfoColumn);
														activeSheetView.SetActiveCellCore(rowInfoRow, columnInfoColumn, false, true);
														selectionModel.SetAnchor(rowInfoRow, columnInfoColumn);
													}
													break;
												case OperationMode.RowMode:
												case OperationMode.SingleSelect:
												case OperationMode.MultiSelect:
												case OperationMode.ExtendedSelect:
													// Row-oriented modes select the whole clicked row,
													// with -1 for both the column and the column count.
													if (Owner.RaiseSelectionChanging(this, new FarPoint.Win.Spread.Model.CellRange(rowInfoRow, -1, 1, -1), activeSheetView.ActiveRowIndex, -1))
													{
														return;
													}
													selectionModel.ClearSelection();
													selectionModel.AddSelection(rowInfoRow, -1, 1, -1);
													selectionModel.SetAnchor(rowInfoRow, columnInfoColumn);
													activeSheetView.SetActiveCellCore(rowInfoRow, columnInfoColumn, false, true);
													if (selectionModel.Count > 0)
													{
														Owner.RaiseSelectionChanged(this, selectionModel[activeSheetView.SelectionModel.Count - 1]);
													}
													break;
											}
										}
										// Re-anchoring here also covers double clicks, which skip
										// the switch above.
										activeSheetView.SelectionModel.SetAnchor(rowInfoRow, columnInfoColumn);
									}
									ResetMouseState();
									if (enterCellPending)
									{
										owner.RaiseEnterCell(this, activeSheetView.ActiveRowIndex, activeSheetView.ActiveColumnIndex);
									}
									if (canSelect)
									{
										// Headers and footers of every previous selection are
										// repainted; with no selections, the old active cell and
										// its headers are repainted instead, then the new cell's
										// row and column headers.
										if (previousSelections != null && previousSelections.Length != 0)
										{
											foreach (FarPoint.Win.Spread.Model.CellRange previousSelection in previousSelections)
											{
												InvalidateRowHeaderCells(previousSelection.Row, -1, previousSelection.RowCount, -1);
												InvalidateColumnHeaderCells(-1, previousSelection.Column, -1, previousSelection.ColumnCount);
												InvalidateColumnFooterCells(-1, previousSelection.Column, -1, previousSelection.ColumnCount);
											}
										}
										else
										{
											InvalidateRowHeaderCells(previousActiveRow, -1, 1, -1);
											InvalidateColumnHeaderCells(-1, previousActiveColumn, -1, 1);
											InvalidateColumnFooterCells(-1, previousActiveColumn, -1, 1);
											InvalidateCellRange(previousActiveRow, previousActiveColumn, 1, 1, false, false, 2, 2);
										}
										InvalidateRowHeaderCells(rowInfoRow, -1, 1, -1);
										InvalidateColumnHeaderCells(-1, columnInfoColumn, -1, 1);
										InvalidateColumnFooterCells(-1, columnInfoColumn, -1, 1);
									}
									if (reservedSupport != null && reservedObject != null)
									{
										// A reserved object other than the control itself takes
										// the press. A rich-value object whose drop-down is open
										// for this same sheet cell (the Tag holds sheet, row and
										// column) closes it and stops there.
										if (reservedObject != owner)
										{
											owner.IsPrintingPending = false;
											bool dropDownClosed = false;
											if (reservedObject is GrapeCity.CalcEngine.IRichValue && RichValueDropDown != null)
											{
												Tuple<SheetView, int, int> dropDownTag = (Tuple<SheetView, int, int>)RichValueDropDown.Tag;
												if (dropDownTag.Item1 == activeSheetView && dropDownTag.Item2 == rowInfoRow && dropDownTag.Item3 == columnInfoColumn)
												{
													RichValueDropDown.Close();
													dropDownClosed = true;
												}
											}
											else if (reservedObject is Tuple<GrapeCity.Spreadsheet.WorksheetReference, GrapeCity.Spreadsheet.Hyperlink, object, Rectangle, Point> && singleClick && editHit)
											{
												// A hyperlink tuple on a single-click edit hit
												// starts cell selecting. While isFocusable is false
												// that start is skipped once and the flag is set
												// back to true.
												if (isFocusable)
													StartCellSelecting(rowPane, columnPane, rowInfoRow, columnInfoColumn);
												else
													isFocusable = true;
											}
											if (!dropDownClosed)
											{
												// The reserved support becomes the control's mouse
												// handler; when it asks to hold the action, the
												// pressed pane and cell are stored and a 1000 ms
												// timer drives OnSelectionTimerTick.
												owner.ReservedMouseSupport = reservedSupport;
												if (reservedSupport.IsHoldToSkipAction(reservedObject))
												{
													owner.CurrentRowIndex = rowPane;
													owner.printPageIndex = columnPane;
													owner.CurrentColumnIndex = rowInfoRow;
													owner.RowCount = columnInfoColumn;
													owner.StartRefreshTimer(new EventHandler(OnSelectionTimerTick), 1000);
												}
											}
										}
										// A reserved-object press must leave at least one
										// selection: the cell in cell modes, or the whole row in
										// row-oriented modes.
										if (activeSheetView.SelectionModel.Count == 0)
										{
											switch (activeSheetView.OperationModeInternal)
											{
												case OperationMode.Normal:
												case OperationMode.ReadOnly:
													activeSheetView.SelectionModel.AddSelection(rowInfoRow, columnInfoColumn, 1, 1);
													break;
												case OperationMode.RowMode:
												case OperationMode.SingleSelect:
												case OperationMode.MultiSelect:
												case OperationMode.ExtendedSelect:
													activeSheetView.SelectionModel.AddSelection(rowInfoRow, -1, 1, -1);
													break;
											}
										}
									}
									else
									{
										// The press is resent to the editor on a single click in
										// permanent edit mode when already editing or the mouse is
										// not captured. RichTextEditor never receives it, and an
										// IEditorSupport editor decides from the point in its own
										// client coordinates.
										bool resendMouse = singleClick && EditModePermanentInternal && (EditMode || !Owner.Capture);
										if (canSelect)
										{
											StartCellEditing(e, CanEditFormulaAtActiveCell());
										}
										// For combo editors the cell type's drop-down options
										// apply while the press is forwarded and are reset to
										// Button afterwards. A double click without capture is
										// always resent to a combo.
										if (editorControl is FpCombo && activeEditor is ComboBoxCellType)
										{
											ComboBoxCellType comboCellType = (ComboBoxCellType)activeEditor;
											if (comboCellType.DropDownOptions != DropDownOptions.Text || !comboCellType.DoubleClickTextToDropDown || comboCellType.Editable)
											{
												((FpCombo)editorControl).DropDownOptions = comboCellType.DropDownOptions;
											}
										}
										resendMouse &= !(editorControl is RichTextEditor) && EditModePermanentInternal;
										if (resendMouse && editorControl is IEditorSupport)
										{
											Point editorPoint = editorControl.PointToClient(owner.PointToScreen(new Point(e.X, e.Y)));
											resendMouse = ((IEditorSupport)editorControl).ShouldResentMouseEvent(editorPoint);
										}
										resendMouse |= !Owner.Capture && !singleClick && editorControl is FpCombo;
										if (resendMouse && editorControl != null)
										{
											ForwardMouseEvent(editorControl, e);
										}
										if (editorControl is FpCombo)
										{
											((FpCombo)editorControl).DropDownOptions = DropDownOptions.Button;
										}
									}
									cellHandled = true;
								}
							}
						}
						if (!cellHandled)
						{
							// When nothing edited the cell, focus returns to the control unless a
							// cancel was requested.
							if (!owner.Focused && !cancelRequested)
							{
								owner.Focus();
							}
							if (formulaMode)
							{
								if (hitFormulaRange)
								{
									// A hit on a formula reference starts moving it for the
									// Scrollbar zone and resizing it for any other zone except
									// Header.
									ChartHitKind direction = ActiveResizeDirection;
									if (direction == ChartHitKind.Scrollbar)
									{
										BeginFormulaCellRangeMove(rowPane, columnPane, rowInfoRow, columnInfoColumn, hitReference);
									}
									else if (direction != ChartHitKind.Header)
									{
										BeginFormulaCellRangeResize(rowPane, columnPane, hitReference);
									}
								}
								// While picking references, a new formula selection starts; the
								// row or column index becomes -1 to match the editor's selection
								// unit, and EnterCell is suppressed.
								if (!hitFormulaRange && formulaEditor.CanCopy)
								{
									if (formulaEditor.SelectionUnit == FarPoint.Win.Spread.Model.SelectionUnit.Row)
									{
										columnInfoColumn = -1;
									}
									else if (formulaEditor.SelectionUnit == FarPoint.Win.Spread.Model.SelectionUnit.Column)
									{
										rowInfoRow = -1;
									}
									StartFormulaSelection(rowPane, columnPane, rowInfoRow, columnInfoColumn);
									enterCellPending = false;
								}
								// While a formula selection is held, only the pending EnterCell is
								// raised and cell selecting does not start.
								if (IsFormulaHolding)
								{
									if (enterCellPending)
									{
										owner.RaiseEnterCell(this, activeSheetView.ActiveRowIndex, activeSheetView.ActiveColumnIndex);
									}
									return;
								}
								if (IsModelessFormShowing)
								{
									if (activeSheetView.Models.IsAnyColumnViewIndexSet() || activeSheetView.Models.IsAnyRowViewIndexSet())
									{
										return;
									}
								}
							}
							// A chart-indicator hit starts a chart drag for the Scrollbar zone or
							// an indicator drag for other zones, bypassing normal selection.
							if (chartHit)
							{
								ChartHitKind hitKind = pressedChartHit;
								if (hitKind == ChartHitKind.Scrollbar)
								{
									BeginChartDrag(rowPane, columnPane, rowInfoRow, columnInfoColumn, e.X, e.Y);
									return;
								}
								if (hitKind != ChartHitKind.Header)
								{
									BeginChartIndicatorDrag(rowPane, columnPane, rowInfoRow, columnInfoColumn, e.X, e.Y);
									return;
								}
							}

							StopCellEditing();
							// On touch, a single left press that can drag prepares a touch strip
							// when editing was not active at press time. Row-oriented modes also
							// reset the mouse state, and the press ends without cell selecting.
							if (IsTouchStatus && e.Button == MouseButtons.Left && e.Clicks == 1)
							{
								if (CanStartTouchDrag(e.X, e.Y))
								{
									if (!wasEditModeOnPress && PrepareTouchStrip(false))
									{
										switch (operationMode)
										{
											case OperationMode.RowMode:
											case OperationMode.ExtendedSelect:
											case OperationMode.MultiSelect:
											case OperationMode.SingleSelect:
												{
													ResetMouseState();
												}
												break;
										}
										return;
									}
								}
							}
							// The indices are clamped again, since RaiseLeaveCell may have
							// redirected them past the sheet's end; an empty sheet ends the press.
							if (rowInfoRow >= activeSheetView.RowCount)
							{
								rowInfoRow = activeSheetView.RowCount - 1;
								if (rowInfoRow < 0)
									return;
							}
							if (columnInfoColumn >= activeSheetView.ColumnCount)
							{
								columnInfoColumn = activeSheetView.ColumnCount - 1;
								if (columnInfoColumn < 0)
									return;
							}
							// Cell selecting starts from the target cell unless isFocusable is
							// false, in which case it is skipped once and the flag is restored.
							if (isFocusable)
								StartCellSelecting(rowPane, columnPane, rowInfoRow, columnInfoColumn);
							else
								isFocusable = true;
							if (enterCellPending)
							{
								owner.RaiseEnterCell(this, activeSheetView.ActiveRowIndex, activeSheetView.ActiveColumnIndex);
							}
						}
					}
					// This runs whether or not the cell was handled: with no reserved object, the
					// press may toggle group expansion at the pressed row.
					if (reservedObject == null)
					{
						ToggleGroupExpansionAt(e, rowPane, columnPane, rowInfoRow);
						return;
					}
				}
			}
			else if (0 <= rowPane && rowPane < GetActiveSheetRowPaneCount())
			{
				viewportRowInfo = !activeSheetView.IsRowVisibleAvailable ? null : GetCachedRowPane(rowPane).HitTest(e.Y);
				if (viewportRowInfo != null)
				{
					rowInfoRow = viewportRowInfo.Origin;

					if (activeSheetView.IsRowExpanded(rowInfoRow))
					{
						SpreadView linkedSpread = FindSpreadViewAt(e.X, e.Y);
						if (linkedSpread != null && linkedSpread != this && activeSheetView.GetChildVisible(linkedSpread.GetSheetView()))
						{
							if (linkedSpread.Bounds.Contains(e.X, e.Y))
							{
								GetRootWorkbook().activeSpreadView = linkedSpread;
								linkedSpread.ProcessMouseDown(e);
								linkedSpread.UpdateFormulaTextBox(false);
								return;
							}
						}
					}
				}
				else if (activeSheetView.IsWorksheet && IsTouchStatus && e.Clicks == 1)
				{
					if (CanStartTouchDrag(e.X, e.Y))
					{
						if (e.Button == MouseButtons.Left)
						{
							PrepareTouchStrip(false);
							return;
						}
						if (e.Button == MouseButtons.Right)
						{
							UpdateTouchStripFiring(false, true);
						}
					}
				}
			}
		}
		#endregion
	}

	#endregion
}
