/*
 * Decides what a mouse press on a worksheet's drawing layer does and reports whether the press was
 * consumed. The method works down a fixed order of cases: it refuses presses while the view is
 * busy or another sheet is being worked on, closes a pending text or formula edit, then tries node
 * editing on a shape whose points are being edited, an adjustment handle, drawing or resizing,
 * rotation, moving, and finally selection and per-object interaction found by a hit test. Each
 * case writes shared instance fields (interaction kind, drag start, drag target, anchors and
 * flags), and these keep their values after the call returns. A true result means the press was
 * handled here; false leaves it to the caller.
 */
using System.ComponentModel;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Chart;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.API.Drawing;
using GrapeCity.Spreadsheet.Charts;
using GrapeCity.Spreadsheet.Commands;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.UI;

internal sealed partial class ShapeEditor
{
	/// <summary>
	/// Returns true when the press was consumed by the drawing layer. The viewport indexes pick the
	/// pane, and e.X and e.Y are control coordinates that are later made relative to that pane. The
	/// first matching case returns, so the order of the blocks below sets which interaction wins
	/// when several could apply.
	/// </summary>
	public bool HandleShapeMouseDown(SpreadView view, int rowViewportIndex, int columnViewportIndex, Worksheet sheet, MouseEventArgs e)
	{
		// The press is not taken when IsNotPinned() is false, when an interaction is pending, when
		// a modeless form is open, or when another sheet view is the current working view.
		if (!view.IsNotPinned() || view.HasPendingInteraction(false) || view.IsModelessFormShowing || (view.CurrentWorkingSheetView != null && view.CurrentWorkingSheetView != view.GetSheetView()))
		{
			return false;
		}
		// In edit mode, a press on a sheet other than the one being edited is left to the caller.
		if (view.EditMode && view.CurrentWorkingSheetView != null && view.CurrentWorkingSheetView.Worksheet != sheet)
		{
			return false;
		}
		// Both sizes and the zoom include DPI. All shape geometry below is measured with this
		// zoom, except where a call passes 1.0 explicitly.
		int viewportWidth_IncludeDpi = view.GetViewportWidth(columnViewportIndex, true);
		int viewportHeight_IncludeDpi = view.GetViewportHeight(rowViewportIndex, true);
		float zoom_IncludeDpi = GetZoomScale(sheet, view, viewportWidth_IncludeDpi, viewportHeight_IncludeDpi);
		bool displayFormulas = sheet.View.DisplayFormulas;
		// dragHandler is read and reset to Idle in one step, so its state affects only this one
		// press. If it was not Idle, any press other than a right press is consumed with nothing
		// else done. A right press carries on with the state already cleared.
		CloseState closeState = this.dragHandler;
		this.dragHandler = CloseState.Idle;
		if (closeState != CloseState.Idle && e.Button != MouseButtons.Right)
		{
			return true;
		}
		HitTestInfo hitTestInfo_Drawing;
		// The hit test runs before the edit is closed. This keeps the target under the pointer as
		// it was at press time, and the selection stage at the end reuses that result.
		bool wasEditing = IsPendingUpdate || IsFormulaEditing;
		if (wasEditing)
		{
			hitTestInfo_Drawing = HitTestAt(view, rowViewportIndex, columnViewportIndex, sheet, e.X, e.Y);
			if (IsPendingUpdate)
			{
				// A pending text edit is always committed here, whatever was hit.
				EndTextEdit(view, false);
			}
			else if (!view.FormulaTextBox.IsCaretInFormulaReference || (hitTestInfo_Drawing.Target != null && (view.CurrentWorkingSheetView == null || view.CurrentWorkingSheetView.Worksheet == sheet)))
			{
				// The formula edit ends when the caret is not inside a formula reference, or when
				// a drawing target was hit on the sheet being edited.
				EndFormulaEdit(view, false);
			}
			else if ((view.CurrentWorkingSheetView == null || view.CurrentWorkingSheetView.Worksheet == sheet) && HitTestDrawingObject(sheet, view, rowViewportIndex, columnViewportIndex, e.X, e.Y, false) != null)
			{
				// The formula edit also ends when a drawing object lies under the point on that
				// same sheet.
				EndFormulaEdit(view, false);
			}
			else
			{
				// Otherwise the press is meant to pick a cell reference for the formula. It is
				// returned unhandled so the grid can insert the reference.
				return false;
			}
		}
		else
		{
			// The result stays empty for now. It is filled later only if the press reaches the
			// selection stage on a valid cell.
			hitTestInfo_Drawing = new HitTestInfo();
		}
		// With AllowsRotate set, the press is consumed unless an annotation is in progress.
		if (AllowsRotate && this.CurrentInteraction != ShapeInteraction.Annotating)
		{
			return true;
		}
		// ActiveRow and ActiveColumn hold the pane indexes, not cell coordinates.
		ValidateReferences(view, sheet);
		WorksheetDrawing drawing = sheet.Drawing;
		this.ActiveRow = rowViewportIndex;
		this.ActiveColumn = columnViewportIndex;
		ShapeEditingData shapeEditingData = drawing.ShapeEditingData;
		// Cropping is active only when the drawing's editing data is of the Crop type. Several
		// later branches end the crop or refuse right presses because of it.
		bool isCropping = shapeEditingData != null && shapeEditingData.EditingType == ShapeEditingData.ShapeEditingType.Crop;
		// inSheetDrawing can only be true when AllowsTextEdit is set. Only then does a press count
		// as starting a new shape through SelectionRectangleAction.
		bool inSheetDrawing = AllowsTextEdit && IsPointInSheetDrawing(view, rowViewportIndex, columnViewportIndex, e.X, e.Y);
		if (inSheetDrawing)
		{
			// addToChart is cleared so that only the checks in the resize branch can set it for
			// this press.
			this.SelectionRectangleAction.addToChart = false;
		}
		if (!inSheetDrawing)
		{
			// With AllowsTextEdit set, a press outside the area ends the rectangle selection and
			// is consumed. Without it, any remembered connection site is dropped.
			if (AllowsTextEdit)
			{
				EndRectangleSelection(true);
				return true;
			}
			ConnectionSite = -1;
		}
		if (this.CurrentInteraction == ShapeInteraction.Annotating)
		{
			// Annotation presses are handed to HandleMouseDown and its result is returned
			// unchanged.
			return HandleMouseDown(view, rowViewportIndex, columnViewportIndex, sheet, e);
		}
		if (this.isFullEdit)
		{
			// An existing isFullEdit survives only a press that includes the right button.
			if ((e.Button & MouseButtons.Right) == 0)
			{
				this.isFullEdit = false;
			}
		}
		else
		{
			// isFullEdit turns on only for a plain right press while no interaction or crop is
			// running and the left button is not physically held. For example, a right click alone
			// gives true, but a right click made while the left button is held down gives false.
			this.isFullEdit = this.CurrentInteraction == ShapeInteraction.None && !isCropping && (e.Button & MouseButtons.Right) != 0 && (Control.MouseButtons & MouseButtons.Left) == 0;
		}
		Keys modifierKeys = Control.ModifierKeys;
		// Either Shift or Ctrl extends the selection. Later branches use this to set isDragging
		// and to keep the aspect ratio.
		bool extendSelection = (modifierKeys & (Keys.Shift | Keys.Control)) != 0;
		int viewportLeft = GetViewportLeft(view, columnViewportIndex);
		int viewportTop = GetViewportTop(view, rowViewportIndex);
		// The offsets are relative to the pane's top-left corner and are used for the node hit
		// tests below.
		double offsetX = e.X - viewportLeft;
		double offsetY = e.Y - viewportTop;
		bool isChartSheet = ((ISheet)sheet).Type == WorksheetType.ChartSheet;
		// In right-to-left layout the X offset is mirrored inside the pane, except on chart
		// sheets. With a pane 800 wide, an offset of 100 becomes 700.
		if (view.IsRightToLeftLayout() && !isChartSheet)
		{
			offsetX = viewportWidth_IncludeDpi - offsetX;
		}
		Shape editingShape = null;
		// This branch runs only while a shape's points are being edited. It either edits a node or
		// inserts one, and otherwise falls through to the general cases with editingShape set, so
		// that later hit tests ignore that shape.
		if (shapeEditingData != null && shapeEditingData.IsEditingShapeNodes)
		{
			editingShape = drawing.ShapeEditingData.Shape;
			// If the edited shape belongs to a chart, that chart's tooltip is scheduled to hide.
			Shape chartShape = editingShape.FindChartShape(false);
			if (chartShape != null)
			{
				((SpreadChart)((ChartObject)((GraphicFrame)chartShape).GraphicObject).AssociatedObject)?.ScheduleTooltipHide();
			}
			// For connectors, the shape is read again from ShapeEditingData after each undoable
			// command. This way the invalidation below uses the instance held there.
			bool isConnector = editingShape is ConnectionShape;
			if (editingShape.Visible)
			{
				FreeFormBuilder freeFormBuilder = CreateFreeFormBuilder(drawing.Worksheet, editingShape, view, rowViewportIndex, columnViewportIndex, zoom_IncludeDpi);
				// A non-null approachingPointRTN or lineStartingPointRTN means the hit landed on
				// one of those handles rather than on a plain vertex. The choice of
				// AdjustModifiers below depends on which one is set.
				FreeFormNode? freeFormNode = HitTestFreeFormNode(view, drawing, rowViewportIndex, columnViewportIndex, editingShape, displayFormulas, zoom_IncludeDpi, offsetX, offsetY, out var approachingPointRTN, out var lineStartingPointRTN, out var segmentTypeRTN);
				if (freeFormNode.HasValue)
				{
					// The area around the currently selected node is repainted before the
					// selection changes.
					if (drawing.ShapeEditingData.SelectedNodeIndex >= 0)
					{
						InvalidateFreeFormArea(view, rowViewportIndex, columnViewportIndex, sheet, editingShape, null);
					}
					bool pointRemoved = false;
					int selectedPathIndex = drawing.ShapeEditingData.SelectedPathIndex;
					int selectedNodeIndex = drawing.ShapeEditingData.SelectedNodeIndex;
					// A Ctrl press on a vertex, not on a handle, tries to delete it. If the point
					// cannot be removed, pointRemoved stays false and the press selects the node
					// instead.
					if ((modifierKeys & Keys.Control) != 0 && !approachingPointRTN.HasValue && !lineStartingPointRTN.HasValue)
					{
						this.spread.Cursor = CursorProvider.Instance.GetDeletePointCursor(this.spread);
						InvalidateShape(view, sheet, editingShape);
						pointRemoved = UIHelper.IsShapePointsRemovable(editingShape, freeFormNode.Value);
						if (pointRemoved)
						{
							if (selectedNodeIndex >= 0)
							{
								FreeFormNode selectedNode = freeFormBuilder.GetNode(selectedPathIndex, selectedNodeIndex);
								InvalidateFreeFormArea(view, rowViewportIndex, columnViewportIndex, sheet, editingShape, selectedNode);
							}
							FreeFormNode removingNode = freeFormNode.Value;
							Size size_WorkingContent = default(Size);
							freeFormBuilder.GetIndexes(removingNode, out var removePathIndex, out var removeNodeIndex);
							// In right-to-left layout, the new size is measured on a clone after
							// the node is removed, and it is passed to the command. Otherwise the
							// command gets an empty Size.
							if (view.IsRightToLeftLayout())
							{
								FreeFormBuilder rtlBuilder = freeFormBuilder.Clone();
								rtlBuilder.RemoveNode(ref editingShape, removePathIndex, removeNodeIndex, false, false);
								size_WorkingContent = ComputeFreeFormSize(editingShape, drawing, rtlBuilder, displayFormulas);
							}
							ShapeActionsCommand shapeActionsCommand = new ShapeActionsCommand(editingShape, removePathIndex, removeNodeIndex, size_WorkingContent);
							// The removal goes through the undo manager, so it can be undone.
							view.UndoManager.Execute(shapeActionsCommand);
							if (isConnector)
							{
								editingShape = drawing.ShapeEditingData.Shape;
							}
						}
					}
					// The hit node becomes the selected node and the target of an EditingPoints
					// drag.
					if (!pointRemoved)
					{
						this.spread.Cursor = CursorProvider.Instance.GetPointCursor(this.spread);
						this.CurrentInteraction = ShapeInteraction.EditingPoints;
						// NodeRowIndex holds the path index and NodeColumnIndex holds the node
						// index within that path.
						freeFormBuilder.GetIndexes(freeFormNode.Value, out var hitPathIndex, out var hitNodeIndex);
						this.NodeRowIndex = hitPathIndex;
						this.NodeColumnIndex = hitNodeIndex;
						// When a different node is hit, the previously selected node's area is
						// repainted so its highlight goes away.
						if (hitPathIndex != drawing.ShapeEditingData.SelectedPathIndex || hitNodeIndex != drawing.ShapeEditingData.SelectedNodeIndex)
						{
							if (drawing.ShapeEditingData.SelectedNodeIndex >= 0)
							{
								FreeFormNode node = freeFormBuilder.GetNode(drawing.ShapeEditingData.SelectedPathIndex, drawing.ShapeEditingData.SelectedNodeIndex);
								InvalidateFreeFormArea(view, rowViewportIndex, columnViewportIndex, sheet, editingShape, node);
							}
						}
						// A negative path index means the node could not be located, so the stored
						// selection is left as it was.
						if (hitPathIndex >= 0)
						{
							drawing.ShapeEditingData.SelectedPathIndex = hitPathIndex;
							drawing.ShapeEditingData.SelectedNodeIndex = hitNodeIndex;
						}
						// The previous neighbor's index goes into freeFormPrevIndex and the next
						// neighbor's into bendIndex. Each is -1 when there is no neighbor, and the
						// neighbors' path indexes are discarded.
						FreeFormNode? neighborNode = freeFormBuilder.GetNeighborNode(freeFormNode.Value, true);
						FreeFormNode? neighborNode2 = freeFormBuilder.GetNeighborNode(freeFormNode.Value, false);
						if (neighborNode.HasValue)
						{
							freeFormBuilder.GetIndexes(neighborNode.Value, out var previousPathIndex, out this.freeFormPrevIndex);
						}
						else
						{
							this.freeFormPrevIndex = -1;
						}
						if (neighborNode2.HasValue)
						{
							freeFormBuilder.GetIndexes(neighborNode2.Value, out var nextPathIndex, out this.bendIndex);
						}
						else
						{
							this.bendIndex = -1;
						}
						// The handle kind decides what the drag moves. A hit on a plain vertex
						// falls to Vertex.
						if (approachingPointRTN.HasValue)
						{
							this.AdjustModifiers = AdjustEditingShapeTypes.ApproachingPoint;
						}
						else if (lineStartingPointRTN.HasValue)
						{
							this.AdjustModifiers = AdjustEditingShapeTypes.LineStartingPoint;
						}
						else
						{
							this.AdjustModifiers = AdjustEditingShapeTypes.Vertex;
						}
						// Modifier flags are added only for handle drags, and only one of them,
						// checked in the order Shift, Ctrl, Alt. Ctrl can reach this point because
						// the delete test above excludes handle hits.
						if (this.AdjustModifiers != AdjustEditingShapeTypes.Vertex)
						{
							if ((modifierKeys & Keys.Shift) != 0)
							{
								this.AdjustModifiers |= AdjustEditingShapeTypes.Shift;
							}
							else if ((modifierKeys & Keys.Control) != 0)
							{
								this.AdjustModifiers |= AdjustEditingShapeTypes.Control;
							}
							else if ((modifierKeys & Keys.Alt) != 0)
							{
								this.AdjustModifiers |= AdjustEditingShapeTypes.Alt;
							}
						}
						this.dragTarget = editingShape;
					}
					else
					{
						// After a removal all node-editing state is reset: indexes to -1,
						// references to null. This stops a following drag from working on a node
						// that no longer exists.
						this.CurrentInteraction = ShapeInteraction.None;
						this.NodeRowIndex = -1;
						this.NodeColumnIndex = -1;
						this.freeFormPrevIndex = -1;
						this.bendIndex = -1;
						this.SelectedNode = null;
						this.pendingSize = default(Size);
						this.dragTarget = null;
						drawing.ShapeEditingData.SelectedPathIndex = -1;
						drawing.ShapeEditingData.SelectedNodeIndex = -1;
					}
					InvalidateShape(view, this.spread.Workbook.ActiveSheet, editingShape);
					// The row and column copies only feed NormalizeRangeBounds and are then
					// discarded. The call is made for its effect on DragStartX and DragStartY.
					this.DragStartX = e.X;
					this.DragStartY = e.Y;
					int column = columnViewportIndex;
					int row = rowViewportIndex;
					view.NormalizeRangeBounds(ref column, ref this.DragStartX, ref row, ref this.DragStartY);
					// On a chart sheet the start anchor is built from virtual pixel offsets with
					// row and column set to 0. Elsewhere it is the cell anchor at zoom 1.0.
					if (((ISheet)sheet).Type == WorksheetType.ChartSheet)
					{
						view.GetViewportVirtualOffsets(rowViewportIndex, columnViewportIndex, out var nodeOffsetX, out var nodeOffsetY);
						this.startAnchor = new AnchorPoint(0, this.DragStartY + nodeOffsetY, 0, this.DragStartX + nodeOffsetX);
					}
					else
					{
						this.startAnchor = view.GetChartAnchor(this.DragStartX, this.DragStartY, 1.0, 1.0, false);
					}
					return true;
				}
				// No node was hit, so any node selection is cleared before looking for a segment.
				if (drawing.ShapeEditingData.SelectedNodeIndex >= 0)
				{
					InvalidateFreeFormArea(view, rowViewportIndex, columnViewportIndex, sheet, editingShape, null);
					drawing.ShapeEditingData.SelectedPathIndex = -1;
					drawing.ShapeEditingData.SelectedNodeIndex = -1;
				}
				// This looks for a point on the segment between nodeIndex and nodeIndex2 of path
				// pathIndex where a new node could go.
				Point? pointD = FindFreeFormPoint(view, drawing, rowViewportIndex, columnViewportIndex, editingShape, displayFormulas, zoom_IncludeDpi, offsetX, offsetY, out var pathIndex, out var nodeIndex, out var nodeIndex2);
				if (pointD.HasValue)
				{
					// Ctrl inserts the node at once as an undoable command. Without Ctrl, the node
					// is held in SelectedNode and placed by the drag, which is marked with the
					// AddVertex flag.
					bool addImmediately = (modifierKeys & Keys.Control) != 0;
					FreeFormNode startNode = freeFormBuilder.GetNode(pathIndex, nodeIndex);
					FreeFormNode endNode = freeFormBuilder.GetNode(pathIndex, nodeIndex2);
					FreeFormNode addingNode = freeFormBuilder.CreateAddingNode(pointD.Value.X, pointD.Value.Y, startNode, endNode, !addImmediately);
					this.spread.Cursor = CursorProvider.Instance.GetPointCursor(this.spread);
					this.NodeRowIndex = pathIndex;
					// NodeColumnIndex is -1 because the new node has no index yet. The surrounding
					// nodes are kept in freeFormPrevIndex and bendIndex.
					this.NodeColumnIndex = -1;
					this.freeFormPrevIndex = nodeIndex;
					this.bendIndex = nodeIndex2;
					if (addImmediately)
					{
						// In right-to-left layout the size after insertion is measured on a clone,
						// in the same way as for removal.
						this.isDirty = true;
						Size size_WorkingContent2 = default(Size);
						if (view.IsRightToLeftLayout())
						{
							FreeFormBuilder rtlBuilder = freeFormBuilder.Clone();
							rtlBuilder.AddNode(ref editingShape, addingNode, startNode, endNode, false, false);
							size_WorkingContent2 = ComputeFreeFormSize(editingShape, drawing, rtlBuilder, displayFormulas);
						}
						ShapeActionsCommand shapeActionsCommand2 = new ShapeActionsCommand(editingShape, addingNode, pathIndex, nodeIndex, nodeIndex2, size_WorkingContent2);
						view.UndoManager.Execute(shapeActionsCommand2);
						if (isConnector)
						{
							editingShape = drawing.ShapeEditingData.Shape;
						}
					}
					else
					{
						this.SelectedNode = addingNode;
						this.CurrentInteraction = ShapeInteraction.EditingPoints;
						this.AdjustModifiers = AdjustEditingShapeTypes.Vertex | AdjustEditingShapeTypes.AddVertex;
						this.dragTarget = editingShape;
						this.DragStartX = e.X;
						this.DragStartY = e.Y;
						int column = columnViewportIndex;
						int row = rowViewportIndex;
						view.NormalizeRangeBounds(ref column, ref this.DragStartX, ref row, ref this.DragStartY);
						this.startAnchor = view.GetChartAnchor(this.DragStartX, this.DragStartY, 1.0, 1.0, false);
					}
					InvalidateShape(view, this.spread.Workbook.ActiveSheet, editingShape);
					return true;
				}
			}
		}
		// A held adjustment handle starts an Adjusting drag. Mouse capture keeps move events
		// coming when the pointer leaves the control.
		if (this.adjustHandle != null)
		{
			this.spread.Capture = true;
			this.CurrentInteraction = ShapeInteraction.Adjusting;
			this.DragStartX = e.X;
			this.DragStartY = e.Y;
			this.dragTarget = this.adjustHandle.Shape;
			// dragDistance and originalHandleY record where the handle was at press time.
			this.dragDistance = this.adjustHandle.Location.X;
			this.originalHandleY = this.adjustHandle.Location.Y;
			// The start and end of the handle's two ranges give the points that bound the handle's
			// travel. The current values are saved as well.
			this.adjustHandle.GetFirstRange(out var firstStart, out var firstEnd);
			this.adjustHandle.GetSecondRange(out var secondStart, out var secondEnd);
			this.dragStartPoint = this.adjustHandle.GetLocation(firstStart, secondStart);
			this.dragCurrentPoint = this.adjustHandle.GetLocation(firstEnd, secondEnd);
			this.adjustHandle.GetValues(out this.adjustFirstValue, out this.adjustSecondValue);
			if (extendSelection)
			{
				this.isDragging = true;
			}
			return true;
		}
		// This branch either starts drawing a new shape (a left or right press inside the drawing
		// area) or resizes existing objects (a resize anchor is set and something is selected).
		if ((inSheetDrawing && (e.Button == MouseButtons.Left || e.Button == MouseButtons.Right)) || (this.resizeAnchor2 != 0 && drawing.SelectedDrawingObjectCount != 0))
		{
			// On a chart sheet a new shape must start inside the frame of the sheet's first shape,
			// compared in virtual coordinates. Otherwise the rectangle selection ends and the
			// press is returned unhandled.
			if (isChartSheet && inSheetDrawing)
			{
				GraphicFrame graphicFrame = (GraphicFrame)((IShapes)drawing)[0];
				Rectangle paintRect = drawing.GetPaintRect(graphicFrame, out var paintZoom);
				view.GetViewportVirtualOffsets(rowViewportIndex, columnViewportIndex, out var paintOffsetX, out var paintOffsetY);
				if (!paintRect.Contains(e.X + paintOffsetX, e.Y + paintOffsetY))
				{
					EndRectangleSelection(true);
					return false;
				}
			}
			// Resizing anything other than the cropped picture or its source image ends the crop
			// and clears the selection.
			if (isCropping && this.ActiveDrawingObject != shapeEditingData.Shape && this.ActiveDrawingObject != shapeEditingData.SourceImage)
			{
				StopCropping(false);
				drawing.Deselect((Shape)null, false, true, true);
				return false;
			}
			// A right press during cropping is consumed and starts no resize.
			if ((e.Button & MouseButtons.Right) != 0 && isCropping)
			{
				return true;
			}
			view.GetViewportVirtualOffsets(rowViewportIndex, columnViewportIndex, out var virtualOffsetX, out var virtualOffsetY);
			this.spread.Capture = true;
			this.spread.Cursor = Cursors.Cross;
			this.CurrentInteraction = ShapeInteraction.Resizing;
			this.hasMoved = false;
			this.DragStartX = e.X;
			this.DragStartY = e.Y;
			this.PendingOffset = Size.Empty;
			// Holding Alt passes preciseMove to GetChartAnchor.
			bool preciseMove = (modifierKeys & Keys.Alt) == Keys.Alt;
			double zoomFactor = zoom_IncludeDpi;
			// When formulas are displayed, the column zoom is doubled. At a zoom of 1.25 the
			// column factor becomes 2.5 and the row factor stays 1.25.
			double columnZoomFactor = (sheet.View.DisplayFormulas ? (2.0 * zoomFactor) : zoomFactor);
			if (inSheetDrawing)
			{
				// A new shape is dragged from its bottom-right corner. hasMoved is set at once, so
				// the shape counts as moved even if the mouse does not move.
				Shape newShape = this.SelectionRectangleAction.shape;
				this.dragTarget = newShape;
				this.resizeAnchor2 = ResizeAnchor.BottomRight;
				this.SelectionRectangleAction.isActive = true;
				this.hasMoved = true;
				Shape chartContainer = drawing.GetChartContainer();
				if (((ISheet)sheet).Type == WorksheetType.ChartSheet)
				{
					// The press point is moved into the chart container's space and divided by
					// zoom. At offsetX 200, with a virtual offset of 0, a container X of 50 and
					// zoom 1.5, X becomes (200 - 50) / 1.5 = 100.
					Rectangle rectangle_ActualSize = GetObjectRectangle(view, viewportWidth_IncludeDpi, viewportHeight_IncludeDpi, null, chartContainer, sheet, false, true, zoom_IncludeDpi);
					Rectangle point_MouseDown = new Rectangle(offsetX, offsetY, offsetX, offsetY);
					point_MouseDown.Offset(virtualOffsetX - rectangle_ActualSize.X, virtualOffsetY - rectangle_ActualSize.Y);
					point_MouseDown.Scale(1f / zoom_IncludeDpi, 1f / zoom_IncludeDpi);
					drawing.UpdateDrawingObjectAnchorPoints(newShape, ref point_MouseDown);
					this.SelectionRectangleAction.addToChart = chartContainer != null;
				}
				else
				{
					// Placement decides which anchors track cells. MoveAndSize sets both anchors
					// to the press cell, Move sets only the start, and any other placement leaves
					// both at the origin.
					switch (newShape.Placement)
					{
					case Placement.MoveAndSize:
						newShape.StartAnchorPoint = (newShape.EndAnchorPoint = view.GetChartAnchor(e.X, e.Y, columnZoomFactor, zoomFactor, preciseMove));
						break;
					case Placement.Move:
						newShape.StartAnchorPoint = view.GetChartAnchor(e.X, e.Y, columnZoomFactor, zoomFactor, preciseMove);
						newShape.EndAnchorPoint = AnchorPoint.Origin;
						break;
					default:
						newShape.StartAnchorPoint = (newShape.EndAnchorPoint = AnchorPoint.Origin);
						break;
					}
					// A new shape that starts inside the chart container's bounds is marked to be
					// added to the chart.
					if (chartContainer != null && GetShapeBounds(chartContainer, drawing, view, rowViewportIndex, columnViewportIndex, zoom_IncludeDpi).Contains(e.X - viewportLeft, e.Y - viewportTop))
					{
						this.SelectionRectangleAction.addToChart = true;
					}
				}
				// A new connector starts attached to the remembered target and site. Both are then
				// cleared so they are used only once.
				if (newShape.Connector && ConnectionSite >= 0 && this.ConnectionTarget != null)
				{
					((ConnectionShape)newShape).BeginConnect(this.ConnectionTarget, ConnectionSite, false);
					this.ConnectionTarget = null;
					ConnectionSite = -1;
				}
			}
			else
			{
				// When no new shape is being drawn, the active drawing object is resized.
				this.dragTarget = this.ActiveDrawingObject;
			}
			Rectangle rectangle_ActualSize2 = GetObjectRectangle(view, viewportWidth_IncludeDpi, viewportHeight_IncludeDpi, null, this.dragTarget, sheet, displayFormulas, true, zoom_IncludeDpi);
			ConnectionShape connectionShape = this.dragTarget as ConnectionShape;
			if (connectionShape != null)
			{
				// Connector end points are measured at zoom 1.0. On chart sheets they are measured
				// with the drawing's own rectangle instead.
				Rectangle rectangle_ActualSize3 = GetObjectRectangle(view, viewportWidth_IncludeDpi, viewportHeight_IncludeDpi, null, this.dragTarget, sheet, displayFormulas, true, 1.0);
				if (((ISheet)sheet).Type == WorksheetType.ChartSheet)
				{
					rectangle_ActualSize3 = drawing.GetRectangle((IDrawingContext)null, connectionShape, 1.0, 1.0, true);
				}
				this.initialRotation = connectionShape.Rotation;
				// The TopLeft anchor drags the begin end and any other anchor drags the end end.
				// Each branch saves that end's current connection target and site.
				this.connectorDirection = ((this.resizeAnchor2 == ResizeAnchor.TopLeft) ? ConnectorDirection.MidToBegin : ConnectorDirection.MidToEnd);
				drawing.GetConnectionLocation(connectionShape, rectangle_ActualSize3, out var pointFrom, out var pointTo);
				if (this.connectorDirection == ConnectorDirection.MidToBegin)
				{
					this.EndPoint = pointTo;
					this.StartPoint = pointFrom;
					this.beginConnectTarget = connectionShape.BeginConnectedShape;
					this.beginSiteIndex = connectionShape.BeginConnectionSite;
				}
				else
				{
					this.EndPoint = pointFrom;
					this.StartPoint = pointTo;
					this.endConnectTarget = connectionShape.EndConnectedShape;
					this.endSiteIndex = connectionShape.EndConnectionSite;
				}
				// In right-to-left layout, outside a chart, the X coordinates of the two end
				// points are swapped.
				if (view.IsRightToLeftLayout() && connectionShape.FindChartShape(false) == null)
				{
					double endX = this.EndPoint.X;
					this.EndPoint.X = this.StartPoint.X;
					this.StartPoint.X = endX;
				}
			}
			else
			{
				// A cell note that is being resized is selected and remembered in selectedShape.
				CellNote cellNote = this.dragTarget as CellNote;
				if (cellNote != null)
				{
					drawing.Select(cellNote, true, true, false, true, true);
					this.selectedShape = cellNote;
				}
			}
			// Shift or Ctrl makes this a drag with PreserveAspect turned on. It is not turned off
			// here.
			if (extendSelection)
			{
				this.isDragging = true;
				if (!this.PreserveAspect)
				{
					this.PreserveAspect = true;
				}
			}
			// If the target is a composite with a selected child, child editing ends and the
			// children are deselected. The drag then acts on the whole composite and isDragging is
			// cleared.
			if (this.dragTarget is ICompositeShape compositeShape && compositeShape.ContainsSelectedChild())
			{
				EndChildEditing(view, sheet, true, false);
				drawing.DeSelectChildren(this.dragTarget, true, true);
				this.isDragging = false;
			}
			this.startAnchor = view.GetChartAnchor(e.X, e.Y, 1.0, 1.0, preciseMove);
			// The resize anchor position comes from the unrotated rectangle. It is then rotated
			// about the rectangle's center by the shape's rotation so that it matches the drawn
			// corner.
			this.anchorPoint = GetAnchorLocation(rectangle_ActualSize2, this.resizeAnchor2);
			if (this.dragTarget is IShape rotatedShape && this.dragTarget.ShowRotation)
			{
				Point center = new Point(rectangle_ActualSize2.X + rectangle_ActualSize2.Width / 2.0, rectangle_ActualSize2.Y + rectangle_ActualSize2.Height / 2.0);
				RotatePoint(((IShapeBase)rotatedShape).Rotation, ref this.anchorPoint, ref center);
			}
			if (shapeEditingData != null)
			{
				// Resizing ends point editing. During a crop, the shape rectangle and the source
				// image rectangle are recorded as the crop start and end.
				switch (shapeEditingData.EditingType)
				{
				case ShapeEditingData.ShapeEditingType.EditPoints:
					drawing.StopEditingShape();
					break;
				case ShapeEditingData.ShapeEditingType.Crop:
					this.CropStart = drawing.GetRectangle((IDrawingContext)null, drawing.ShapeEditingData.Shape, 1.0, 1.0, true);
					this.CropEnd = drawing.GetPictureSourceImageRectangle((Picture)drawing.ShapeEditingData.Shape);
					break;
				}
			}
			return true;
		}
		// The hit test with false leads to the Rotating case. The one with true further down leads
		// to moving. The shape whose nodes are being edited is ignored in both.
		DrawingObject hitObject = HitTestDrawingObject(sheet, view, rowViewportIndex, columnViewportIndex, e.X, e.Y, false);
		if (hitObject != null && hitObject != editingShape)
		{
			// Any hit of this kind while cropping ends the crop and is returned unhandled.
			if (isCropping)
			{
				StopCropping(false);
				drawing.Deselect((Shape)null, false, true, true);
				return false;
			}
			this.dragTarget = hitObject;
			if (extendSelection)
			{
				this.isDragging = true;
			}
			if (this.dragTarget is ICompositeShape compositeShape2 && compositeShape2.ContainsSelectedChild())
			{
				EndChildEditing(view, sheet, true, false);
				drawing.DeSelectChildren(this.dragTarget, true, true);
				this.isDragging = false;
			}
			this.spread.Capture = true;
			this.spread.Cursor = CursorProvider.Instance.GetRotateCursor(this.spread);
			this.DragStartX = e.X;
			this.DragStartY = e.Y;
			this.CurrentInteraction = ShapeInteraction.Rotating;
			// Rotation is measured from the press. initialRotation keeps the angle the shape
			// started at.
			this.RotationAngle = 0.0;
			this.initialRotation = ((IShapeBase)(IShape)this.dragTarget).Rotation;
			if (drawing.ShapeEditingData != null && drawing.ShapeEditingData.IsEditingShapeNodes)
			{
				drawing.StopEditingShape();
			}
			return true;
		}
		hitObject = HitTestDrawingObject(sheet, view, rowViewportIndex, columnViewportIndex, e.X, e.Y, true);
		if (hitObject != null && hitObject != editingShape)
		{
			// During a crop, only the cropped picture or its source image can be moved. Any other
			// hit ends the crop.
			if (isCropping && hitObject != shapeEditingData.Shape && hitObject != shapeEditingData.SourceImage)
			{
				StopCropping(false);
				drawing.Deselect((Shape)null, false, true, true);
				return false;
			}
			if ((e.Button & MouseButtons.Right) != 0 && isCropping)
			{
				return true;
			}
			this.dragTarget = hitObject;
			if (extendSelection)
			{
				this.isDragging = true;
			}
			if (this.dragTarget is ICompositeShape compositeShape3 && compositeShape3.ContainsSelectedChild())
			{
				EndChildEditing(view, sheet, true, false);
				drawing.DeSelectChildren(this.dragTarget, true, true);
				this.isDragging = false;
			}
			this.spread.Capture = true;
			// BeginShapeDrag prepares the move, and isAdjusting marks that it is in progress.
			BeginShapeDrag(view, drawing, rowViewportIndex, columnViewportIndex, this.dragTarget, e.X, e.Y);
			this.isAdjusting = true;
			if (drawing.ShapeEditingData != null && drawing.ShapeEditingData.IsEditingShapeNodes)
			{
				drawing.StopEditingShape();
			}
			return true;
		}
		// From here on the press only selects or interacts, so no drag flag carries over from the
		// earlier branches.
		this.isDragging = false;
		if (!wasEditing)
		{
			// Without an earlier edit, the hit test runs now, but only when the press maps to a
			// real cell (row and column both 0 or more). Otherwise the target stays null.
			AnchorPoint anchorPoint_MouseUp = view.GetChartAnchor(e.X, e.Y, 1.0, 1.0, false);
			if (anchorPoint_MouseUp.Row >= 0 && anchorPoint_MouseUp.Column >= 0)
			{
				hitTestInfo_Drawing = HitTestAt(view, rowViewportIndex, columnViewportIndex, sheet, e.X, e.Y);
			}
		}
		if (drawing.ShapeEditingData != null && drawing.ShapeEditingData.IsEditingShapeNodes)
		{
			drawing.StopEditingShape();
		}
		DrawingObject target = hitTestInfo_Drawing.Target;
		// While cropping, only the cropped picture or its source image counts as a target. Outside
		// a crop every target qualifies.
		bool isCropTarget = drawing.ShapeEditingData == null || drawing.ShapeEditingData.EditingType != ShapeEditingData.ShapeEditingType.Crop || target == drawing.ShapeEditingData.Shape || target == drawing.ShapeEditingData.SourceImage;
		if (target != null && isCropTarget)
		{
			Shape targetShape = FindParentShape(target);
			// The spread's flag and the target's selection state are saved so that the finally
			// block can restore the flag and detect a new chart selection on every exit.
			bool wasHandlingMouseDown = this.spread.isHandlingShapeMouseDown;
			bool selected = targetShape.Selected;
			try
			{
				this.spread.isHandlingShapeMouseDown = true;
				ViewInteractionBase interaction = ResolveTargetKind(target);
				// Objects that accept text edit first end any active chart edit.
				if (interaction.AcceptsTextEdit)
				{
					ChartShape.EndActiveChartEdit(((SpreadWorksheet2)sheet).SheetView.DrawingContainer, view, rowViewportIndex, columnViewportIndex);
				}
				view.GetViewportVirtualOffsets(rowViewportIndex, columnViewportIndex, out var targetOffsetX, out var targetOffsetY);
				float zoomFactorInOut = GetZoomScale(sheet, view, view.GetViewportWidth(columnViewportIndex, true), view.GetViewportHeight(rowViewportIndex, true));
				// The forwarded coordinates are pane-relative plus the virtual offset. With e.X
				// 300, pane left 40 and offset 500, X becomes 760.
				MouseEventArgs targetArgs = new MouseEventArgs(e.Button, e.Clicks, (int)(e.X - viewportLeft + targetOffsetX), (int)(e.Y - viewportTop + targetOffsetY), e.Delta);
				Rectangle targetBounds = GetShapeBounds(target, drawing, view, rowViewportIndex, columnViewportIndex, zoomFactorInOut);
				targetBounds.X += targetOffsetX;
				targetBounds.Y += targetOffsetY;
				bool wasSelected = targetShape.Selected;
				RalraNo owner = view.Owner;
				// The painter uses DPI-aware scaling only when the owner's scale mode is
				// ZoomDpiSupport.
				SpreadCellPainter painter = new SpreadCellPainter(null, null, view.GetSheetView(), owner.SpreadScaleMode == ScaleMode.ZoomDpiSupport, null, false);
				painter.ZoomFactorIncludeDpi = zoomFactorInOut;
				// When the object's own interaction takes the press, a shape it has just selected
				// is not dragged. Disabled interaction or a locked object stops there. An enabled
				// target starts editing in Interacting mode.
				if (interaction != null && interaction.HandleMouseDown(view, painter, target, targetBounds, ref hitTestInfo_Drawing, targetArgs))
				{
					if (!wasSelected && targetShape.Selected)
					{
						this.isDragging = false;
					}
					if (this.CurrentInteraction == ShapeInteraction.Disabled || (!SpreadView.IsSheetUnlockedFor(sheet, WorksheetLocks.Objects) && target.Locked && (targetShape == null || targetShape.LockedText)))
					{
						return true;
					}
					if (target.Enabled)
					{
						BeginEditing(target);
						this.CurrentInteraction = ShapeInteraction.Interacting;
						if (drawing.ContainsSelectedDrawingObjects)
						{
							this.spread.ActiveWindowlessObject = null;
						}
					}
					return true;
				}
				// A locked object on a sheet whose objects are locked consumes the press without
				// selecting anything.
				if (!SpreadView.IsSheetUnlockedFor(sheet, WorksheetLocks.Objects) && target.Locked && (targetShape == null || targetShape.LockedText))
				{
					return true;
				}
				if (targetShape != null)
				{
					// If the only selection is a composite whose first child belongs to a
					// different chart than the target, the children of that chart are deselected.
					DrawingObject[] selectedDrawingObjects = drawing.SelectedDrawingObjects;
					if (selectedDrawingObjects != null && selectedDrawingObjects.Length == 1 && selectedDrawingObjects[0] is ICompositeShape selectedComposite)
					{
						Shape[] childrenShapes = WorksheetDrawing.GetChildrenShapes(selectedComposite, true);
						if (childrenShapes != null && childrenShapes.Length != 0)
						{
							Shape childChart = childrenShapes[0].FindChartShape(false);
							Shape targetChart = targetShape.FindChartShape(false);
							if (childChart != targetChart && childChart != null)
							{
								drawing.DeSelectChildren(childChart, true, true);
							}
						}
					}
					if (!isCropping)
					{
						// selectedTarget is the shape that selection acts on for the hit shape,
						// and it can differ from targetShape.
						Shape selectedTarget = drawing.FindTargetSelectedShape(targetShape);
						if (targetShape.Selected && (modifierKeys & (Keys.Control | Keys.Alt)) == 0 && targetShape is CellNote)
						{
							drawing.Select(targetShape, true, true, false, true, true);
							this.selectedShape = targetShape;
						}
						// A plain left click on an unselected shape with an assigned action
						// selects it through Select with the fourth argument true. A null result
						// ends the press. If selectedTarget is still not selected, targetShape is
						// cleared so nothing further is selected or dragged.
						if (!targetShape.Selected && targetShape.IsAssignedAction() && (modifierKeys & (Keys.Control | Keys.Alt)) == 0 && (e.Button & MouseButtons.Left) != 0)
						{
							targetShape = drawing.Select(targetShape, true, true, true, true, true);
							if (targetShape == null)
							{
								return true;
							}
							if (!selectedTarget.Selected)
							{
								targetShape = null;
							}
						}
						if (targetShape != null)
						{
							if (targetShape != selectedTarget && selectedTarget.Selected && selectedDrawingObjects != null && selectedDrawingObjects.Length == 1)
							{
								// Clicking an unselected non-media shape inside a selected group
								// with no selected child drags the whole group.
								this.isDragging = !targetShape.Selected && selectedTarget is GroupShape groupShape && !groupShape.ContainsSelectedChild() && targetShape.Type != ShapeType.MediaShape;
								if (!this.isDragging)
								{
									EndChildEditing(view, sheet, true, false);
									if (extendSelection)
									{
										if (targetShape.Selected)
										{
											this.isDragging = true;
										}
										else
										{
											// The selection is made single when the target cannot
											// join a multiple selection, or when the one current
											// selection cannot.
											bool singleSelect = !targetShape.CanMultipleSelect || (selectedDrawingObjects != null && selectedDrawingObjects.Length == 1 && !((Shape)selectedDrawingObjects[0]).CanMultipleSelect);
											targetShape = drawing.Select(targetShape, singleSelect, true, false, true, true);
										}
									}
									else if (!targetShape.Selected)
									{
										// Without Alt, a left press passes true as the fourth
										// argument to Select.
										bool multi = (modifierKeys & Keys.Alt) == 0 && (e.Button & MouseButtons.Left) != 0;
										targetShape = drawing.Select(targetShape, true, true, multi, true, true);
									}
								}
							}
							else
							{
								view.HideToolTip(null, 0);
								EndChildEditing(view, sheet, true, false);
								// With Ctrl or Shift, an already selected shape is dragged.
								// Otherwise the shape is added to the selection under the rules
								// below.
								if ((modifierKeys & Keys.Control) != 0 || (modifierKeys & Keys.Shift) != 0)
								{
									if (selectedTarget.Selected)
									{
										this.isDragging = true;
									}
									else
									{
										bool singleSelect = !selectedTarget.CanMultipleSelect || (selectedDrawingObjects != null && selectedDrawingObjects.Length == 1 && !((Shape)selectedDrawingObjects[0]).CanMultipleSelect);
										// Mixing legacy and non-legacy objects forces a single
										// selection.
										if (selectedDrawingObjects != null && selectedDrawingObjects.Length != 0 && selectedDrawingObjects[0].IsLegacy != selectedTarget.IsLegacy)
										{
											singleSelect = true;
										}
										// A target under a different root than the current
										// selection selects its root.
										if (selectedDrawingObjects != null && selectedDrawingObjects.Length != 0 && selectedTarget.Root != selectedDrawingObjects[0].Root)
										{
											targetShape = drawing.Select((Shape)selectedTarget.Root, singleSelect, true, false, true, true);
										}
										else
										{
											Shape targetChart = selectedTarget.FindChartShape(false);
											Shape chartContainer = drawing.GetChartContainer();
											// Inside the chart container the shape is selected
											// directly. In another non-legacy chart, the chart's
											// selection is toggled instead.
											if (chartContainer == targetChart)
											{
												targetShape = drawing.Select(selectedTarget, singleSelect, true, false, true, true);
											}
											else if (targetChart != null && !selectedTarget.IsLegacy)
											{
												if (targetChart.Selected)
												{
													drawing.Deselect(targetChart, false, false, true);
												}
												else
												{
													targetShape = drawing.Select(targetChart, singleSelect, true, false, true, true);
												}
											}
											else
											{
												targetShape = drawing.Select(selectedTarget, singleSelect, true, false, true, true);
											}
										}
									}
								}
								else if (!selectedTarget.Selected && (SpreadView.IsSheetUnlockedFor(sheet, WorksheetLocks.Objects) || !selectedTarget.Locked))
								{
									// A press on an unselected, editable shape that belongs to a
									// chart goes through the chart. Other shapes are selected
									// directly.
									Shape chartShape = targetShape.FindChartShape(true);
									if (chartShape != null)
									{
										ChartObject graphicObject = (ChartObject)((GraphicFrame)chartShape).GraphicObject;
										bool canceled = false;
										// A right press first raises OnBeforeRightClick, and a
										// handler can cancel the chart selection.
										if (e.Button == MouseButtons.Right)
										{
											CancelEventArgs cancelEventArgs = new CancelEventArgs();
											graphicObject.OnBeforeRightClick(this, cancelEventArgs);
											canceled = cancelEventArgs.Cancel;
										}
										if (!canceled)
										{
											// The chart frame is selected first. The third
											// argument is true only when the hit resolves to the
											// chart frame itself.
											if (!chartShape.Selected)
											{
												drawing.Select(chartShape, true, selectedTarget == chartShape, false, true, true);
											}
											// A chart element found from the shape is selected
											// through SelectChartHitTest. Otherwise a
											// selectedTarget that is not the frame itself is
											// selected.
											ChartHitTestResult chartHitTestResult = ChartHitTestResult.FromElement(targetShape);
											if (chartHitTestResult == null && selectedTarget != chartShape)
											{
												targetShape = drawing.Select(selectedTarget, true, true, false, true, true);
											}
											else if (chartHitTestResult != null)
											{
												SelectChartHitTest(graphicObject, targetShape);
											}
										}
									}
									else
									{
										targetShape = drawing.Select(selectedTarget, true, true, false, true, true);
									}
								}
								else
								{
									// For shapes that are already selected or locked, a chart
									// element press still selects the chart and the element.
									Shape chartShape = targetShape.FindChartShape(true);
									if (chartShape != null)
									{
										ChartObject graphicObject = (ChartObject)((GraphicFrame)chartShape).GraphicObject;
										bool canceled = false;
										if (e.Button == MouseButtons.Right)
										{
											CancelEventArgs cancelEventArgs = new CancelEventArgs();
											graphicObject.OnBeforeRightClick(this, cancelEventArgs);
											canceled = cancelEventArgs.Cancel;
										}
										if (!canceled)
										{
											if (!chartShape.Selected)
											{
												drawing.Select(chartShape, true, false, false, true, true);
											}
											SelectChartHitTest(graphicObject, targetShape);
										}
									}
								}
							}
						}
					}
					// Only hit-test codes 1 and 8 go on to start a drag of the target.
					if (targetShape != null && (hitTestInfo_Drawing.HitTest == 1 || hitTestInfo_Drawing.HitTest == 8))
					{
						if ((e.Button & MouseButtons.Right) != 0 && isCropping)
						{
							return true;
						}
						// A double click with editable text sets isResizing.
						if (!this.isResizing && (SpreadView.IsSheetUnlockedFor(sheet, WorksheetLocks.Objects) || !targetShape.LockedText) && e.Clicks == 2)
						{
							this.isResizing = true;
						}
						if (!SpreadView.IsSheetUnlockedFor(sheet, WorksheetLocks.Objects) && targetShape.Locked)
						{
							return true;
						}
						// If the target did not end up selected, the first selected shape is
						// dragged instead.
						if (!targetShape.Selected)
						{
							Shape[] selectedShapes = GetSelectedShapes(drawing.SelectedDrawingObjects, true);
							if (selectedShapes != null && selectedShapes.Length != 0)
							{
								targetShape = selectedShapes[0];
							}
						}
						BeginShapeDrag(view, drawing, rowViewportIndex, columnViewportIndex, targetShape, e.X, e.Y);
						if (this.dragTarget is ICompositeShape compositeShape5 && compositeShape5.ContainsSelectedChild())
						{
							EndChildEditing(view, sheet, true, false);
							drawing.DeSelectChildren(this.dragTarget, true, true);
							this.isDragging = false;
						}
					}
				}
				// While drawing objects are selected, the spread's active windowless object is
				// cleared.
				if (drawing.ContainsSelectedDrawingObjects)
				{
					this.spread.ActiveWindowlessObject = null;
				}
			}
			finally
			{
				// The finally block runs on every return above. It restores the flag, refreshes
				// the formula box outside edit mode, and reports a chart to the view when the
				// press newly selected it as the only object.
				this.spread.isHandlingShapeMouseDown = wasHandlingMouseDown;
				if (!view.EditMode)
				{
					view.UpdateFormulaTextBox(false);
				}
				if (targetShape != null && selected != targetShape.Selected && targetShape.Selected && targetShape.Type == ShapeType.Chart && drawing.SelectedDrawingObjectCount == 1)
				{
					view.SelectChartOnSheet(targetShape.WorksheetDrawing.Worksheet);
				}
			}
			// Any press that reached a qualifying target counts as handled, even if nothing was
			// selected.
			return true;
		}
		// With no target, shape editing is updated only when ChartDataIndicatorType is 0, and the
		// press is returned unhandled.
		if (view.ChartDataIndicatorType == 0)
		{
			UpdateShapeEditing(view, sheet);
		}
		return false;
	}
}
