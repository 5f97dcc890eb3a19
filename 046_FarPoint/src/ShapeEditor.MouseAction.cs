/*
 * Handles the mouse release for drawing objects on a worksheet and the exits from shape editing.
 * HandleMouseAction reads editor fields that earlier mouse phases set (CurrentInteraction,
 * dragTarget, hasMoved, isDragging, resizeAnchor2, isResizing, pendingSize and the node indexes).
 * Depending on the gesture it finishes a rotation, adjustment, point edit, resize or move, or it
 * applies click selection rules. It resets those fields before it runs the resulting command
 * through the view's UndoManager. UpdateShapeEditing and DeselectAllDrawings end point editing,
 * cropping or formula editing and then clear the drawing selection. SelectChartHitTest picks which
 * chart element a click selects, and FindParentShape finds the nearest enclosing shape.
 */
#pragma warning disable 1591

using System;
using System.Windows.Forms;

internal sealed partial class ShapeEditor
{
	/// <summary>
	/// Picks the chart element to select from the hit on shape, compared with the chart's current
	/// selection. A first click on a series or data label selects the level built by
	/// CreateSeriesHitTest or CreateDataLabelHitTest. A click on the same kind, on the same chart
	/// and the same series, selects the exact hit instead. When shape yields no hit, the selection
	/// is cleared.
	/// </summary>
	private void SelectChartHitTest(GrapeCity.Spreadsheet.Charts.ChartObject chart, GrapeCity.Spreadsheet.Drawing.Shape shape) {
		GrapeCity.Spreadsheet.Charts.ChartHitTestResult hit = GrapeCity.Spreadsheet.Charts.ChartHitTestResult.FromElement(shape);
		if (null != hit) {
			GrapeCity.Spreadsheet.Charts.ChartHitTestResult current = GrapeCity.Spreadsheet.Charts.ChartHitTestResult.FromElement(chart);
			switch (hit.Type) {
				case GrapeCity.Spreadsheet.Charts.ChartHitTestType.Series:
					// Example: with nothing selected, current is null, so selectSeries is true and
					// the series-level result is selected. If a Series result of this chart with
					// an equal Series is already current, the raw hit is selected instead.
					bool selectSeries = (null == current) || (GrapeCity.Spreadsheet.Charts.ChartHitTestType.Series != current.Type) || (hit.Chart != current.Chart) || (!hit.Series.Equals(current.Series));
					chart.Select(selectSeries ? hit.CreateSeriesHitTest() : hit, true);
					break;

				case GrapeCity.Spreadsheet.Charts.ChartHitTestType.DataLabel:
					bool selectLabels = (null == current) || (GrapeCity.Spreadsheet.Charts.ChartHitTestType.DataLabel != current.Type) || (hit.Chart != current.Chart) || (!hit.Series.Equals(current.Series));
					chart.Select(selectLabels ? hit.CreateDataLabelHitTest() : hit, true);
					break;

				// Series lines ignore the current selection and always select the result from
				// CreateSeriesLinesHitTest.
				case GrapeCity.Spreadsheet.Charts.ChartHitTestType.SeriesLines:
					chart.Select(hit.CreateSeriesLinesHitTest(), true);
					break;

				case GrapeCity.Spreadsheet.Charts.ChartHitTestType.Legend:
					// Unlike the series and label cases, only the selection type is compared here;
					// the chart and series are not checked.
					bool selectLegend = (null == current) || (GrapeCity.Spreadsheet.Charts.ChartHitTestType.Legend != current.Type);
					chart.Select(selectLegend ? hit.CreateLegendHitTest() : hit, true);
					break;

				default:
					chart.Select(hit, true);
					break;

			}
			return;
		}//if

		// The cast chooses the ChartHitTestResult overload of Select for the null argument.
		chart.Select((GrapeCity.Spreadsheet.Charts.ChartHitTestResult)null, true);
	}//SelectChartHitTest

	/// <summary>
	/// Leaves any in-progress point editing, cropping or formula editing on ws0, then deselects
	/// every drawing object. Nothing happens when the worksheet has no selected drawing objects.
	/// </summary>
	internal void UpdateShapeEditing(FarPoint.Win.Spread.SpreadView spreadView, GrapeCity.Spreadsheet.Worksheet ws0) {
		GrapeCity.Spreadsheet.Drawing.WorksheetDrawing wd0 = ws0.Drawing;
		bool b0 = wd0.ContainsSelectedDrawingObjects;
		if (b0) {
			if (IsFormulaEditing) {
				EndFormulaEdit(spreadView, true);
			}
			GrapeCity.Spreadsheet.Drawing.ShapeEditingData sed0 = wd0.ShapeEditingData;
			if (null != sed0) {
				switch (sed0.EditingType) {
					case GrapeCity.Spreadsheet.Drawing.ShapeEditingData.ShapeEditingType.EditPoints:
						// The shape area is invalidated while the editing data still names the
						// shape, and only then is editing stopped.
						InvalidateShape(spreadView, ws0, sed0.Shape);
						wd0.StopEditingShape();
						break;
					case GrapeCity.Spreadsheet.Drawing.ShapeEditingData.ShapeEditingType.Crop:
						StopCropping(false);
						// Stopping the crop can change the selection, so b0 is read again; the
						// final deselect then matches the state after cropping.
						b0 = wd0.ContainsSelectedDrawingObjects;
						break;
				}
			}
			else {
				if (IsFormulaEditing) {
					EndFormulaEdit(spreadView, true);
					// Ending the formula edit can also change the selection, so the flag is
					// refreshed before it gates the deselect.
					b0 = wd0.ContainsSelectedDrawingObjects;
				}
			}
			if (HasPendingUpdate) {
				ClearEditingShape();
			}
			if (b0) {
				DeselectAllDrawings(spreadView.Owner, wd0);
			}
		}
	}//method

	/// <summary>
	/// Passing null to Deselect with these flags is the call used here to clear every selected
	/// drawing. The owner's worksheet state is refreshed only when it has a UI manager.
	/// </summary>
	internal void DeselectAllDrawings(FarPoint.Win.Spread.RalraNo owner, GrapeCity.Spreadsheet.Drawing.WorksheetDrawing wd0) {
		wd0.Deselect(null, false, true, true);
		if (owner.HasUIManager()) {
			owner.RefreshState(GrapeCity.Spreadsheet.UI.StateType.Worksheet);
		}
	}//method

	internal System.Windows.Forms.RichTextBox TextEditor {
		get {
			return textEditor;
		}
	}

	/// <summary>
	/// Returns dio0 itself when it is a Shape, otherwise the nearest ancestor in its Parent chain
	/// that is a Shape. Returns null for null input or when no ancestor is a shape.
	/// </summary>
	private GrapeCity.Spreadsheet.Drawing.Shape FindParentShape(GrapeCity.Spreadsheet.Drawing.DrawingObject dio0) {
		if (null != dio0) {
			GrapeCity.Spreadsheet.Drawing.Shape shp0 = dio0 as GrapeCity.Spreadsheet.Drawing.Shape;
			if (null != shp0) {
				return shp0;
			}
			else {
				for (GrapeCity.Spreadsheet.Drawing.DrawingObject dio1 = dio0.Parent; null != dio1; dio1 = dio1.Parent) {
					GrapeCity.Spreadsheet.Drawing.Shape shp1 = dio1 as GrapeCity.Spreadsheet.Drawing.Shape;
					if (null != shp1) {
						return shp1;
					}
				}
			}
		}
		return null;
	}//method

	/// <summary>
	/// Processes a mouse release over a viewport. Returns true when shape handling consumed the
	/// event. Returns false when the caller should treat it as an ordinary release.
	/// </summary>
	public bool HandleMouseAction(FarPoint.Win.Spread.SpreadView spreadView, int viewportIndex, int columnViewportIndex, SpreadWorksheet2 sheet, System.Windows.Forms.MouseEventArgs e0) {
		// Releases are ignored while the view is pinned, has a pending interaction, shows a
		// modeless form or works on another sheet view. They are also ignored while the shape
		// context menu is visible or interaction is disabled.
		if ((!spreadView.IsNotPinned()) || (spreadView.HasPendingInteraction(false)) || spreadView.IsModelessFormShowing || ((null != spreadView.CurrentWorkingSheetView) && (spreadView.CurrentWorkingSheetView != spreadView.GetSheetView())) || (null != contextMenu && contextMenu.Visible) || (ShapeInteraction.Disabled == CurrentInteraction)) {
			return false;
		}

		FarPoint.Win.Spread.RalraNo spread0 = spread;
		// isFullEdit and isDirty are saved before one of them is cleared below. Later checks use
		// the saved values: b1 gates context menus and b0 gates BuildShapeMenu.
		bool b0 = isFullEdit;
		bool b1 = isDirty;
		if (ShapeInteraction.Creating != CurrentInteraction) {
			// Outside shape creation, a release without the right button clears isFullEdit; a
			// right-button release clears isDirty instead.
			if (0 == (e0.Button & System.Windows.Forms.MouseButtons.Right)) {
				isFullEdit = false;
			}
			else {
				isDirty = false;
			}
		}
		if (false == AllowsTextEdit) {
			ValidateReferences(spreadView, sheet);
		}
		if (GrapeCity.Spreadsheet.Drawing.ResizeAnchor.None != resizeAnchor) {
			resizeAnchor = GrapeCity.Spreadsheet.Drawing.ResizeAnchor.None;
			EndResize();
		}
		// Shape creation is finished entirely by HandleMouseUp.
		if (ShapeInteraction.Creating == CurrentInteraction) {
			return HandleMouseUp(spreadView, viewportIndex, columnViewportIndex, sheet, e0);
		}

		GrapeCity.Spreadsheet.Worksheet ws0 = sheet;
		GrapeCity.Spreadsheet.Drawing.WorksheetDrawing wd0 = ws0.Drawing;
		GrapeCity.Spreadsheet.Drawing.DrawingObject dio0 = hoverObject;
		GrapeCity.Spreadsheet.Drawing.Shape shp0 = dragTarget as GrapeCity.Spreadsheet.Drawing.Shape;
		int x = GetViewportLeft(spreadView, columnViewportIndex);
		int y = GetViewportTop(spreadView, viewportIndex);
		// The click is made relative to the viewport. In right-to-left layout x is mirrored from
		// the viewport's right edge. Example: left 100, right 600 and e0.X 150 give dbl0 = 50,
		// which becomes 600 - 50 = 550.
		double dbl0 = e0.X - x;
		double dbl1 = e0.Y - y;
		if (spreadView.IsRightToLeftLayout()) {
			int x0 = GetViewportRight(spreadView, columnViewportIndex);
			dbl0 = x0 - dbl0;
		}
		float m0 = GetZoomScale(sheet, spreadView, spreadView.GetViewportWidth(columnViewportIndex, true), spreadView.GetViewportHeight(viewportIndex, true));
		// With no hovered object, the interaction started on mouse down is completed here.
		if (null == dio0) {
			Keys key1 = Control.ModifierKeys;
			// Ctrl or Shift released during an adjust, rotate or move that never moved cancels the
			// drag. It deselects the drag shape and clears all drag state without creating a
			// command.
			if (Keys.None != (key1 & (Keys.Control | Keys.Shift))) {
				if (ShapeInteraction.Adjusting == CurrentInteraction || isAdjusting || ShapeInteraction.Rotating == CurrentInteraction || ShapeInteraction.Moving == CurrentInteraction) {
					if (!hasMoved && isDragging) {
						if (null != shp0) {
							wd0.Deselect(shp0, false, true, true);
						}
						resizeAnchor2 = GrapeCity.Spreadsheet.Drawing.ResizeAnchor.None;
						CurrentInteraction = ShapeInteraction.None;
						dragTarget = null;
						spread0.Capture = false;
						hasMoved = false;
						isDragging = false;
						adjustHandle = null;
						isAdjusting = false;
						isResizing = false;
						return true;
					}
				}
			}
			switch (CurrentInteraction) {
				case ShapeInteraction.Rotating:
					// A right-button release without movement on a rotating shape opens its
					// context menu instead of committing.
					if (!hasMoved && null != shp0 && 0 != (e0.Button & System.Windows.Forms.MouseButtons.Right)) {
						ShowShapeContextMenu(shp0, e0);
					}
					else {
						GrapeCity.Spreadsheet.Drawing.Shape[] shps0 = GetSelectedShapes(wd0.SelectedDrawingObjects, true);
						GrapeCity.Spreadsheet.Commands.Command cmd0 = null;
						if (null != shps0) {
							int int0 = shps0.Length;
							GrapeCity.Spreadsheet.Drawing.Shape shp1 = (GrapeCity.Spreadsheet.Drawing.Shape)dragTarget;
							// dbl2 is the rotation the drag added to the drag target. Example:
							// initialRotation 30 and current Rotation 75 give dbl2 = 45.
							double dbl2 = shp1.Rotation - initialRotation;
							if (0 != dbl2) {
								for (int i = 0; i < int0; ++i) {
									GrapeCity.Spreadsheet.Drawing.ConnectionShape cs0 = shps0[i] as GrapeCity.Spreadsheet.Drawing.ConnectionShape;
									// Connectors attached at either end are skipped. Each other
									// rotatable selected shape is set back by dbl2 before the
									// command carrying the same delta runs at the end.
									if (null == cs0 || !(cs0.IsBeginConnected() || (cs0.IsEndConnected()))) {
										shp1 = shps0[i];
										if (shp1.CanRotate) {
											shp1.SetRotation(shp1.Rotation - dbl2, true, ws0.View.DisplayFormulas, spreadView.IsRightToLeftLayout(), false);
										}
									}
								}
								cmd0 = new GrapeCity.Spreadsheet.Commands.ShapeActionsCommand(shps0, dbl2, spreadView.IsRightToLeftLayout());
							}
							RefreshOverlay(spreadView, sheet, true, true);
						}
						CurrentInteraction = ShapeInteraction.None;
						dragTarget = null;
						spread0.Capture = false;
						hasMoved = false;
						isResizing = false;
						// The command runs only after the drag state is reset, and only when the
						// rotation changed.
						if (null != cmd0) {
							spreadView.UndoManager.Execute(cmd0);
						}
					}
					wd0.StopMouseAction();
					return true;
				case ShapeInteraction.Adjusting:
					if (!hasMoved && 0 != (e0.Button & System.Windows.Forms.MouseButtons.Right)) {
						ShowShapeContextMenu(shp0, e0);
					}
					else {
						double dbl3;
						double pd0;
						// The handle's current values are read and the handle is restored to the
						// values stored at the start. The command then carries the new values for
						// the shape and handle index.
						adjustHandle.GetValues(out dbl3, out pd0);
						adjustHandle.SetFirstValue(adjustFirstValue);
						adjustHandle.SetSecondValue(adjustSecondValue);
						spreadView.UndoManager.Execute(new GrapeCity.Spreadsheet.Commands.ShapeActionsCommand((GrapeCity.Spreadsheet.Drawing.Shape)dragTarget, activeHandleIndex, dbl3, pd0));
						spread0.Capture = false;
						CurrentInteraction = ShapeInteraction.None;
						adjustHandle = null;
						hasMoved = false;
						dragTarget = null;
						// The drag start is moved to the release point so a later drag measures
						// from here.
						DragStartY = e0.Y;
						DragStartX = e0.X;
						isResizing = false;
						if (GrapeCity.Spreadsheet.Drawing.ResizeAnchor.None != resizeAnchor) {
							resizeAnchor = GrapeCity.Spreadsheet.Drawing.ResizeAnchor.None;
							EndResize();
						}
					}
					wd0.StopMouseAction();
					return true;
				case ShapeInteraction.EditingPoints:
					// Point editing: after a move, a fresh builder is made at the current zoom.
					// builder1 is a clone that is used only to compute the right-to-left size in
					// gds0; otherwise gds0 stays an empty Size.
					GrapeCity.Spreadsheet.Drawing.Shape shp2 = wd0.ShapeEditingData.Shape;
					bool b2 = ws0.View.DisplayFormulas;
					GrapeCity.Spreadsheet.Commands.Command cmd1 = null;
					if (hasMoved) {
						GrapeCity.Spreadsheet.API.Drawing.FreeFormBuilder builder0 = CreateFreeFormBuilder(wd0.Worksheet, shp2, spreadView, viewportIndex, columnViewportIndex, m0);
						GrapeCity.Spreadsheet.API.Drawing.FreeFormBuilder builder1 = builder0.Clone();
						wd0.ShapeEditingData.Builder = builder0;
						InvalidateShape(spreadView, sheet, shp2);
						// A node column index of 0 or more selects the node by row and column;
						// otherwise the stored SelectedNode is used.
						GrapeCity.Spreadsheet.API.Drawing.FreeFormNode node0 = (NodeColumnIndex >= 0) ? builder0.GetNode(NodeRowIndex, NodeColumnIndex) : SelectedNode.Value;
						GrapeCity.Drawing.Size gds0 = new GrapeCity.Drawing.Size();
						// MoveToEnd adds a new node at the dragged node's location plus
						// pendingSize, placed between the previous and bend nodes. Example: a node
						// at (10,20) with pendingSize (5,-3) adds a node at (15,17).
						if (0 != (AdjustModifiers & GrapeCity.Spreadsheet.Commands.AdjustEditingShapeTypes.MoveToEnd)) {
							double dbl5 = node0.Location.X + pendingSize.Width;
							double dbl6 = node0.Location.Y + pendingSize.Height;
							GrapeCity.Spreadsheet.API.Drawing.FreeFormNode node1 = builder0.GetNode(NodeRowIndex, freeFormPrevIndex);
							GrapeCity.Spreadsheet.API.Drawing.FreeFormNode node2 = builder0.GetNode(NodeRowIndex, bendIndex);
							GrapeCity.Spreadsheet.API.Drawing.FreeFormNode node3 = builder0.CreateAddingNode(dbl5, dbl6, node1, node2, true);
							if (spreadView.IsRightToLeftLayout()) {
								builder1.AddNode(ref shp2, node3, node1, node2, false, false);
								gds0 = ComputeFreeFormSize(shp2, wd0, builder1, b2);
							}
							cmd1 = new GrapeCity.Spreadsheet.Commands.ShapeActionsCommand(shp2, node3, NodeRowIndex, freeFormPrevIndex, bendIndex, gds0);
						}
						else {
							GrapeCity.Spreadsheet.Commands.AdjustEditingShapeTypes ast0 = AdjustModifiers;
							// Unless the mode is exactly MoveSegment, Alt, Ctrl and Shift, as read
							// at the start of the release, add forced horizontal, vertical or
							// orthogonal constraints.
							if (GrapeCity.Spreadsheet.Commands.AdjustEditingShapeTypes.MoveSegment != ast0) {
								if (0 != (key1 & Keys.Alt)) {
									ast0 |= GrapeCity.Spreadsheet.Commands.AdjustEditingShapeTypes.ForcedHorizontal;
								}
								if (0 != (key1 & Keys.Control)) {
									ast0 |= GrapeCity.Spreadsheet.Commands.AdjustEditingShapeTypes.ForcedVertical;
								}
								if (0 != (key1 & Keys.Shift)) {
									ast0 |= GrapeCity.Spreadsheet.Commands.AdjustEditingShapeTypes.ForcedOrthogonal;
								}
							}
							int int1;
							int int2;
							builder0.GetIndexes(node0, out int1, out int2);
							if (spreadView.IsRightToLeftLayout()) {
								builder1.AdjustNode(ref shp2, int1, int2, pendingSize, ast0, false, false);
								gds0 = ComputeFreeFormSize(shp2, wd0, builder1, b2);
							}
							cmd1 = new GrapeCity.Spreadsheet.Commands.ShapeActionsCommand(shp2, int1, int2, pendingSize, gds0, ast0, 1);
						}
						hasMoved = false;
					}
					InvalidateShape(spreadView, sheet, wd0.ShapeEditingData.Shape);
					// The node menu opens only on a right release when isDirty was clear before
					// this release and a node is selected or indexed.
					if (!b1) {
						if (SelectedNode.HasValue || NodeColumnIndex >= 0) {
							if (0 != (e0.Button & System.Windows.Forms.MouseButtons.Right)) {
								GrapeCity.Spreadsheet.API.Drawing.FreeFormBuilder builder2 = CreateFreeFormBuilder(wd0.Worksheet, shp2, spreadView, viewportIndex, columnViewportIndex, m0);
								bool b3 = SelectedNode.HasValue && 0 != (AdjustModifiers & GrapeCity.Spreadsheet.Commands.AdjustEditingShapeTypes.MoveToEnd);
								GrapeCity.Spreadsheet.API.Drawing.FreeFormNode node4 = (NodeColumnIndex >= 0) ? builder2.GetNode(NodeRowIndex, NodeColumnIndex) : SelectedNode.Value;
								ShowFreeFormNodeMenu(sheet, shp2, spreadView, viewportIndex, columnViewportIndex, m0, node4, NodeRowIndex, freeFormPrevIndex, bendIndex, e0, b3);
							}
						}
					}
					CurrentInteraction = ShapeInteraction.None;
					// All node indexes return to -1 and the node selection is cleared, so the next
					// press starts without a target.
					NodeRowIndex = -1;
					NodeColumnIndex = -1;
					SelectedNode = null;
					freeFormPrevIndex = -1;
					bendIndex = -1;
					pendingSize = new GrapeCity.Drawing.Size();
					dragTarget = null;
					if (null != cmd1) {
						spreadView.UndoManager.Execute(cmd1);
					}
					return true;
				case ShapeInteraction.Cropping:
					// A right-button release while cropping is consumed; a left release continues
					// to the normal hit handling.
					if (0 != (e0.Button & System.Windows.Forms.MouseButtons.Right)) {
						return true;
					}
					break;
			}
		}
		double dbl7;
		double dbl8;
		// ne0 carries the click in the viewport's virtual coordinate space (the relative position
		// plus the scroll offsets) for the interaction handlers.
		spreadView.GetViewportVirtualOffsets(viewportIndex, columnViewportIndex, out dbl7, out dbl8);
		System.Windows.Forms.MouseEventArgs ne0 = new System.Windows.Forms.MouseEventArgs(e0.Button, e0.Clicks, (int)(dbl0 + dbl7), (int)(dbl1 + dbl8), e0.Delta);
		GrapeCity.Spreadsheet.Drawing.HitTestInfo hti0;
		// While a resize anchor is active, the release is treated as a hit inside the active
		// object instead of a new hit test.
		if (GrapeCity.Spreadsheet.Drawing.ResizeAnchor.None != resizeAnchor2) {
			hti0 = new GrapeCity.Spreadsheet.Drawing.HitTestInfo((int)GrapeCity.Native.HitTestNative.Inside, ActiveDrawingObject);
		}
		else {
			hti0 = HitTestAt(spreadView, viewportIndex, columnViewportIndex, sheet, e0.X, e0.Y);
		}
		// A hovered object whose data is an enabled IToggleSetting gets the release through its
		// interaction handler. Any hovered object ends editing and consumes the event.
		if (null != dio0) {
			IToggleSetting ts0 = dio0.Data as IToggleSetting;
			if (null != ts0 && ts0.IsEnabled) {
				ViewInteractionBase vib0 = ResolveTargetKind(dio0);
				GrapeCity.Drawing.Rectangle rc1 = GetShapeBounds(dio0, wd0, spreadView, viewportIndex, columnViewportIndex, m0);
				if (spreadView.IsRightToLeftLayout()) {
					// The bounds are mirrored like the click point. Example: viewport right 600
					// and rc1.Right 200 give X = 400.
					rc1.X = GetViewportRight(spreadView, columnViewportIndex) - rc1.Right;
				}
				rc1.X += dbl7;
				rc1.Y += dbl8;
				// The hit info keeps the real hit-test kind and value but is retargeted at the
				// hovered object.
				GrapeCity.Spreadsheet.Drawing.HitTestInfo hti1 = new GrapeCity.Spreadsheet.Drawing.HitTestInfo(hti0.HitTest, dio0, hti0.Value, default(System.Nullable<GrapeCity.Spreadsheet.API.Drawing.FreeFormNode>));
				vib0.HandleMouseUp(spreadView, dio0, rc1, ref hti1, ne0);
				CurrentInteraction = ShapeInteraction.None;
			}
			EndEditing();
			isResizing = false;
			return true;
		}
		dio0 = hti0.Target;
		// b4 means a target was hit and its text is not locked. b5 allows finishing a resize when
		// the sheet is unprotected, or when b4 holds.
		bool b4 = (null != dio0) && !dio0.LockedText;
		bool b5 = ((isResizing) && (GrapeCity.Spreadsheet.ProtectionMode.None == ws0.ProtectionMode || (b4)));
		if (null == shp0 && b5) {
			// When b5 holds, isResizing is already true, so this returns early only for a missing
			// or text-locked target. Otherwise control goes straight to the b5 handling below.
			if (!b4 || !isResizing) {
				isResizing = false;
				return true;
			}
		}
		else {
			// Non-shape parts, such as a child element, are replaced by their nearest enclosing
			// shape when one exists.
			if (null != dio0 && !(dio0 is GrapeCity.Spreadsheet.Drawing.Shape)) {
				GrapeCity.Spreadsheet.Drawing.DrawingObject dio1 = dio0.Parent;
				while (null != dio1 && !(dio1 is GrapeCity.Spreadsheet.Drawing.Shape)) {
					dio1 = dio1.Parent;
				}
				if (null != dio1) {
					dio0 = dio1;
				}
			}
			// A right click is offered a shape context menu only if nothing was dragged. The hit
			// shape is used when its root is selected; a hit outside any shape falls back to the
			// drag shape.
			if (System.Windows.Forms.MouseButtons.Right == e0.Button && (ShapeInteraction.None == CurrentInteraction || !hasMoved)) {
				GrapeCity.Spreadsheet.Drawing.Shape shp3 = dio0 as GrapeCity.Spreadsheet.Drawing.Shape;
				if (null == shp3) {
					shp3 = shp0;
				}
				else if (!shp3.Root.Selected) {
					shp3 = null;
				}
				if (null != shp3) {
					GrapeCity.Spreadsheet.Drawing.Shape shp4 = (GrapeCity.Spreadsheet.Drawing.Shape)shp3.Root;
					if (!b1 && sheet.SheetView.CanShowContextMenu(shp4) && (shp4.Selected)) {
						// The root was checked as selected above. The loop climbs to the nearest
						// selected shape so the menu targets that shape.
						while (!(shp3.Selected)) {
							shp3 = wd0.GetParentShape(shp3);
						}
						if (ShowShapeContextMenu(shp3, e0)) {
							return true;
						}
					}
				}
			}
			// A resize or move in progress also leads to the commit path below.
			b5 = b5 || (ShapeInteraction.Resizing == CurrentInteraction || ShapeInteraction.Moving == CurrentInteraction);
			if (null != dio0) {
				bool b6 = false;
				// The processing flag is saved and restored in the finally block, so nested calls
				// see their own value.
				bool b7 = spread0.isProcessingShapeMouse;
				try {
					GrapeCity.Drawing.Rectangle rc2;
					ViewInteractionBase vib1;
					// A press and release without movement is a click, so the selection is updated
					// here.
					if (!hasMoved && isDragging) {
						spread0.isProcessingShapeMouse = true;
						RefreshOverlay(spreadView, sheet, true, false);
						GrapeCity.Spreadsheet.Drawing.Shape shp5 = dio0 as GrapeCity.Spreadsheet.Drawing.Shape;
						if (null != shp5) {
							GrapeCity.Spreadsheet.Drawing.Shape shp6 = wd0.FindTargetSelectedShape(shp5);
							Keys modifiers = Control.ModifierKeys;
							if (0 != (modifiers & Keys.Control) || 0 != (modifiers & Keys.Shift)) {
								// The hit shape is a descendant of the shape that
								// FindTargetSelectedShape reports.
								if (dio0 != shp6) {
									if (shp6.Selected) {
										GrapeCity.Spreadsheet.Drawing.Shape chart = shp6.FindChartShape(false);
										GrapeCity.Spreadsheet.Drawing.DrawingObject[] dos0 = wd0.SelectedDrawingObjects;
										// For non-legacy charts, the selection is read from the
										// chart's selected children.
										if (null != chart && !shp6.IsLegacy) {
											dos0 = ((GrapeCity.Spreadsheet.Drawing.ICompositeShape)chart).GetSelectedChilds();
										}
										bool b8 = false;
										// If more than one object is selected and any of them maps
										// to a different target shape, only the target is
										// deselected. Otherwise the hit shape itself is toggled.
										if (1 < dos0.Length) {
											for (int i = 0; i < dos0.Length; ++i) {
												GrapeCity.Spreadsheet.Drawing.Shape target = wd0.FindTargetSelectedShape((GrapeCity.Spreadsheet.Drawing.Shape)dos0[i]);
												if (target != shp6) {
													b8 = true;
													break;
												}
											}
										}
										if (b8) {
											wd0.Deselect(shp6, false, true, true);
											b6 = true;
										}
										else {
											if (shp5.Selected) {
												wd0.Deselect(shp5, false, true, true);
											}
											else {
												wd0.Select(shp5, false, true, false, true, true);
											}
											b6 = true;
										}
									}
									else {
										wd0.Select(shp6, false, true, false, true, true);
										b6 = true;
									}
								}
								else {
									if (shp5.Selected) {
										wd0.Deselect(shp5, false, true, true);
										// Deselecting the last shape triggers a full cell update.
										// A lone remaining picture makes the view run
										// SelectChartOnSheet.
										if (!wd0.ContainsSelectedDrawingObjects) {
											spread0.NotifyCellFullUpdate();
										}
										else {
											if (1 == wd0.SelectedDrawingObjectCount && GrapeCity.Spreadsheet.Drawing.ShapeType.Picture == wd0.SelectedDrawingObjects[0].Type) {
												spreadView.SelectChartOnSheet(shp5.Root.WorksheetDrawing.Worksheet);
											}
										}
									}
									else {
										wd0.Select(shp5, false, true, false, true, true);
									}
									b6 = true;
								}
							}
							else {
								// A plain click selects an unselected shape only when no action is
								// assigned to it. The true second argument differs from the
								// Ctrl/Shift calls.
								if (!shp5.Selected && !shp5.IsAssignedAction()) {
									wd0.Select(shp5, true, true, false, true, true);
									b6 = true;
								}
							}
						}
						resizeAnchor2 = GrapeCity.Spreadsheet.Drawing.ResizeAnchor.None;
						adjustHandle = null;
						dragTarget = null;
					}
					isDragging = false;
					// The bounds are shifted into the same virtual space as ne0.
					rc2 = GetShapeBounds(dio0, wd0, spreadView, viewportIndex, columnViewportIndex, m0);
					rc2.X += dbl7;
					rc2.Y += dbl8;
					vib1 = ResolveTargetKind(dio0);
					if (null != vib1) {
						// Handlers that accept text edits deactivate charts before they handle the
						// release.
						if (vib1.AcceptsTextEdit) {
							FarPoint.Win.Spread.Chart.ChartShape.DeactivateCharts(sheet.SheetView.DrawingContainer, spreadView, viewportIndex, columnViewportIndex);
						}
						if (vib1.HandleMouseUp(spreadView, dio0, rc2, ref hti0, ne0)) {
							// A release consumed by the handler ends here, unless a resize or move
							// still needs to be committed.
							if (!b5) {
								isResizing = false;
								CurrentInteraction = ShapeInteraction.None;
								return true;
							}
						}
					}
				}
				finally {
					spread0.isProcessingShapeMouse = b7;
					// The formula text box is refreshed only when the selection changed and the
					// view is not in edit mode.
					if (b6 && !spreadView.EditMode) {
						spreadView.UpdateFormulaTextBox(false);
					}
				}
			}
		}
		if (b5) {
			// A resize or move that never moved is a click. The state is reset, and a click on a
			// single selected shape starts text editing in its enclosing shape with no initial
			// character.
			if (!hasMoved) {
				CurrentInteraction = ShapeInteraction.None;
				dragTarget = null;
				resizeAnchor2 = GrapeCity.Spreadsheet.Drawing.ResizeAnchor.None;
				adjustHandle = null;
				spread0.Capture = false;
				UpdateCursor(GrapeCity.Spreadsheet.Drawing.ResizeAnchor.None, true);
				if (isResizing) {
					isResizing = false;
					if (wd0.SelectedDrawingObjectCount == 1 || (wd0.SelectedDrawingObjectCount == 0 && !dio0.LockedText)) {
						GrapeCity.Spreadsheet.Drawing.Shape shp9 = FindParentShape(dio0);
						if (null != shp9 && shp9.IsSupportedText()) {
							BeginTextEdit(spreadView, viewportIndex, columnViewportIndex, sheet, shp9, '\x00');
						}
					}
				}
				wd0.StopMouseAction();
				return true;
			}
			bool b9 = spread0.isProcessingShapeMouse;
			GrapeCity.Spreadsheet.Drawing.ResizeAnchor anc0 = resizeAnchor2;
			try {
				spread0.isProcessingShapeMouse = true;
				// Committing a resize: UndoLastCommand runs first. Then the selected shapes are
				// resized with the final ratio before the command is built.
				if (GrapeCity.Spreadsheet.Drawing.ResizeAnchor.None != resizeAnchor2) {
					UndoLastCommand();
					spread0.Capture = false;
					spread0.Cursor = null;
					ResizeSelectedShapes(spreadView, sheet, ResizeRatio, true);
					GrapeCity.Spreadsheet.Drawing.Shape[] shps1 = GetSelectedShapes(wd0.SelectedDrawingObjects, true);
					GrapeCity.Spreadsheet.Drawing.IShape irk0 = dragTarget as GrapeCity.Spreadsheet.Drawing.IShape;
					if (null != irk0 && ((GrapeCity.Spreadsheet.Drawing.IShapeBase)irk0).Connector) {
						// Connector offsets are clamped so the start point cannot go negative.
						// Example: StartPoint.X 10 and offset -25 become -10.
						if (StartPoint.X + PendingOffset.Width < 0) {
							PendingOffset.Width = -StartPoint.X;
						}
						if (StartPoint.Y + PendingOffset.Height < 0) {
							PendingOffset.Height = -StartPoint.Y;
						}
						beginConnectTarget = null;
						endConnectTarget = null;
						if (null != ConnectionTarget) {
							InvalidateShape(spreadView, sheet, ConnectionTarget);
						}
					}
					Keys key0 = Control.ModifierKeys;
					if (0 != (key0 & Keys.Shift)) {
						// Shift on an edge anchor recomputes the ratio through GetReSizeRatio.
						if (GrapeCity.Spreadsheet.Drawing.ResizeAnchor.Top == resizeAnchor2 || GrapeCity.Spreadsheet.Drawing.ResizeAnchor.Right == resizeAnchor2 || GrapeCity.Spreadsheet.Drawing.ResizeAnchor.Bottom == resizeAnchor2 || GrapeCity.Spreadsheet.Drawing.ResizeAnchor.Left == resizeAnchor2) {
							ResizeRatio = wd0.GetReSizeRatio(dragTarget, resizeAnchor2, ref ResizeRatio, true);
						}
					}
					GrapeCity.Drawing.Rectangle pd1 = GetObjectRectangle(spreadView, spreadView.GetViewportWidth(columnViewportIndex, true), spreadView.GetViewportHeight(viewportIndex, true), null, dragTarget, sheet, ws0.View.DisplayFormulas, true, 1);
					// A zero size is replaced by 1/m0 so the offset is not zero. Example: at zoom
					// 2 this is 0.5. A ratio of 0.2 on width 150 gives an offset of 30.
					double dbl9 = (pd1.Width == 0) ? 1f / m0 : pd1.Width;
					double dbl10 = (pd1.Height == 0) ? 1f / m0 : pd1.Height;
					if (!(dragTarget is GrapeCity.Spreadsheet.Drawing.ConnectionShape)) {
						PendingOffset.Width = ResizeRatio.Width * dbl9;
						PendingOffset.Height = ResizeRatio.Height * dbl10;
					}
					GrapeCity.Spreadsheet.Commands.Command cmd2 = null;
					bool b11 = false;
					GrapeCity.Spreadsheet.Drawing.Picture pc0 = null;
					// b12 is right-to-left layout on any sheet that is not a chart sheet.
					bool b12 = (spreadView.IsRightToLeftLayout()) && (GrapeCity.Spreadsheet.WorksheetType.ChartSheet != ((GrapeCity.Spreadsheet.ISheet)ws0).Type);
					// A lone selected drag target gets a connection command when a connection site
					// is set, a crop command in crop mode, or a single-shape resize. With several
					// shapes, AllowsTextEdit ends rectangle selection without a command.
					if (null != shps1 && 1 == shps1.Length && shp0 == shps1[0]) {
						GrapeCity.Spreadsheet.Drawing.ConnectionShape cs1 = dragTarget as GrapeCity.Spreadsheet.Drawing.ConnectionShape;
						if (null != cs1 && 0 <= ConnectionSite) {
							cmd2 = new GrapeCity.Spreadsheet.Commands.ShapeActionsCommand(cs1, ConnectionTarget, ConnectionSite, connectorDirection);
						}
						else {
							if (null != wd0.ShapeEditingData && GrapeCity.Spreadsheet.Drawing.ShapeEditingData.ShapeEditingType.Crop == wd0.ShapeEditingData.EditingType) {
								b11 = true;
								pc0 = wd0.ShapeEditingData.TargetPicture;
								cmd2 = BuildCropCommand(wd0, b12, anc0, key0, spreadView, viewportIndex, columnViewportIndex);
							}
							else {
								cmd2 = new GrapeCity.Spreadsheet.Commands.ShapeActionsCommand((GrapeCity.Spreadsheet.Drawing.Shape)dragTarget, null, anc0, PendingOffset.Width, PendingOffset.Height, PreserveAspect, true, b12, 1);
							}
						}
					}
					else {
						if (null != wd0.ShapeEditingData && GrapeCity.Spreadsheet.Drawing.ShapeEditingData.ShapeEditingType.Crop == wd0.ShapeEditingData.EditingType) {
							b11 = true;
							pc0 = wd0.ShapeEditingData.TargetPicture;
							cmd2 = BuildCropCommand(wd0, b12, anc0, key0, spreadView, viewportIndex, columnViewportIndex);
						}
						else {
							if (AllowsTextEdit) {
								EndRectangleSelection(false);
							}
							else {
								double dbl11 = PendingOffset.Width;
								cmd2 = new GrapeCity.Spreadsheet.Commands.ShapeActionsCommand((GrapeCity.Spreadsheet.Drawing.Shape)dragTarget, shps1, anc0, dbl11, PendingOffset.Height, PreserveAspect, true, b12, 1);
							}
						}
					}
					// The drag state is cleared before the command runs. Cropping restarts
					// afterwards on the picture captured above.
					ConnectionSite = -1;
					ConnectionTarget = null;
					ResizeRatio = GrapeCity.Drawing.Size.Empty;
					resizeAnchor2 = GrapeCity.Spreadsheet.Drawing.ResizeAnchor.None;
					RefreshOverlay(spreadView, sheet, true, true);
					// A dragged child also invalidates its root shape so the whole group repaints.
					if (null != dragTarget && dragTarget != dragTarget.Root) {
						InvalidateShape(spreadView, viewportIndex, columnViewportIndex, sheet, dragTarget.Root, false, false);
					}
					CurrentInteraction = ShapeInteraction.None;
					hasMoved = false;
					dragTarget = null;
					isAdjusting = false;
					hasPendingDrag = false;
					PreserveAspect = false;
					if (null != cmd2) {
						spreadView.UndoManager.Execute(cmd2);
					}
					if (b11) {
						StartCropping(pc0, b12);
					}
				}
				else {
					if (null != dragTarget && true == hasMoved) {
						// A move during full edit opens the shape menu instead of committing.
						// Otherwise CommitShapeAction receives whether Ctrl is held at release.
						if (b0) {
							BuildShapeMenu(e0);
							return true;
						}
						CommitShapeAction(spreadView, viewportIndex, columnViewportIndex, sheet, (Keys.None != (Control.ModifierKeys & Keys.Control)));
					}
				}
				wd0.StopMouseAction();
			}
			finally {
				spread0.isProcessingShapeMouse = b9;
				if (!spreadView.EditMode) {
					spreadView.UpdateFormulaTextBox(false);
				}
			}
			return true;
		}
		// Nothing here consumed the release, so the caller handles it.
		return false;
	}
}
