/*
 * Handles mouse movement over worksheet drawings in a Spread view, choosing the cursor, tracking
 * the hovered "active" drawing object and showing or hiding tooltips. HandleShapeMouseMove first
 * converts the pointer to viewport-relative coordinates. Drags already in progress are sent to
 * their own handlers. Otherwise it tests, in order, for free-form nodes, adjust handles, crop
 * anchors, resize anchors and object bodies. The event is then forwarded to the hovered object's
 * interaction, and a fresh hit test updates the active object and tooltip. SetActiveObject and
 * ClearActiveObject share the ActiveDrawingObject field, and setting a new one always clears the
 * old one's hover state first.
 */
using System;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Actions;
using FarPoint.Win.Spread.Chart;
using FarPoint.Win.Spread.Controls;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.API.Drawing;
using GrapeCity.Spreadsheet.Charts;
using GrapeCity.Spreadsheet.Commands;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.Slicers;
using System.Windows.Forms;

internal sealed partial class ShapeEditor {
	/// <summary>
	/// Returns true when a drawing, handle or interaction claimed the move, and false when nothing
	/// here did. Cursor changes happen only on paths that return true, or on the clear-anchor path.
	/// </summary>
	public bool HandleShapeMouseMove(SpreadView view, int rowViewportIndex, int columnViewportIndex, Worksheet worksheet, MouseEventArgs e) {
		// PointerState bundles the per-call context. TryBeginResize receives it by ref.
		ShapeEditor.PointerState pointer = default(ShapeEditor.PointerState);
		pointer.Owner = this;
		pointer.View = view;
		pointer.Sheet = worksheet;
		pointer.Row = rowViewportIndex;
		pointer.Column = columnViewportIndex;
		// Revalidates references before hit testing, but only when text edit is not allowed.
		if (!this.AllowsTextEdit)
			this.ValidateReferences(pointer.View, pointer.Sheet);
		// Bails out without touching the cursor in several cases: the view check fails, an
		// interaction is pending, a modeless form is open, or another sheet view is the current
		// working one.
		if (!pointer.View.IsNotPinned() || pointer.View.HasPendingInteraction(false) || pointer.View.IsModelessFormShowing || pointer.View.CurrentWorkingSheetView != null && pointer.View.CurrentWorkingSheetView != pointer.View.GetSheetView())
			return false;
		// One zoom scale, taken from the viewport size, is reused for every bounds and hit-test
		// computation below.
		pointer.Zoom = this.GetZoomScale(pointer.Sheet, pointer.View, pointer.View.GetViewportWidth(pointer.Column, true), pointer.View.GetViewportHeight(pointer.Row, true));
		// The DisplayFormulas setting is passed to the hit tests, because anchor rectangles are
		// computed with it.
		bool flag = pointer.Sheet.View.DisplayFormulas;
		WorksheetDrawing drawing = pointer.Sheet.Drawing;
		// This snapshot of the hovered object decides between the pre-hover dispatch below and
		// forwarding to the hovered object's interaction.
		DrawingObject drawingObject = this.hoverObject;
		pointer.CurrentX = this.GetViewportLeft(pointer.View, pointer.Column);
		pointer.CurrentY = this.GetViewportTop(pointer.View, pointer.Row);
		pointer.StartX = e.X;
		pointer.StartY = e.Y;
		// num and num2 are the pointer position relative to the viewport origin. For example, e.X
		// = 250 with viewport left 50 gives num = 200.
		int num = pointer.StartX - pointer.CurrentX;
		int num2 = pointer.StartY - pointer.CurrentY;
		bool flag2 = ((ISheet)pointer.Sheet).Type == WorksheetType.ChartSheet;
		// In right-to-left layout, x is mirrored within the viewport. With width 800, num 200
		// becomes 600. Chart sheets are not mirrored.
		if (pointer.View.IsRightToLeftLayout() && !flag2) {
			int num3 = this.GetViewportWidth(pointer.View, pointer.Column);
			num = num3 - num;
		}
		ShapeEditingData shapeEditingData = drawing.ShapeEditingData;
		// With no hovered object, an active drag goes wholly to the handler for its interaction
		// kind.
		if (drawingObject == null)
			switch (this.CurrentInteraction) {
			case ShapeInteraction.Moving:
			case ShapeInteraction.Copying:
				return this.ProcessMouseMove(pointer.View, pointer.Row, pointer.Column, pointer.Sheet, e);
			case ShapeInteraction.Adjusting:
				return this.MoveAdjustHandle(pointer.View, pointer.Row, pointer.Column, pointer.Sheet, e);
			case ShapeInteraction.Rotating:
				return this.RotateSelectedShapes(pointer.View, pointer.Row, pointer.Column, pointer.Sheet, e);
			case ShapeInteraction.Resizing:
				return this.HandleMouseMove(pointer.View, pointer.Row, pointer.Column, pointer.Sheet, e);
			case ShapeInteraction.Drawing:
				return this.UpdateFreeFormDrawing(pointer.View, pointer.Row, pointer.Column, pointer.Sheet, e);
			default:
				// In node-editing mode, a node hit is checked before a segment hit. Holding Ctrl
				// over a node for which the hit test returned neither out point shows the
				// delete-node cursor.
				if (shapeEditingData != null && shapeEditingData.IsEditingShapeNodes) {
					Shape shape = shapeEditingData.Shape;
					if (((DrawingObject)shape).Visible) {
						FreeFormNode? focusedNode = this.HitTestFreeFormNode(pointer.View, drawing, pointer.Row, pointer.Column, shape, flag, pointer.Zoom, num, num2, out Point? pointF, out Point? pointF2, out int num4);
						if (focusedNode != null) {
							pointer.View.HideToolTip(null, 200);
							this.spread.Cursor = (Control.ModifierKeys & Keys.Control) != Keys.None && pointF == null && pointF2 == null ? CursorProvider.Instance.GetDeleteNodeCursor(this.spread) : CursorProvider.Instance.GetNodeCursor(this.spread);
							return true;
						}
						int num5 = 0;
						int num6 = 0;
						// The pointer is not on a node but lies on a segment of the free-form
						// path, so the segment cursor is shown.
						if (this.FindFreeFormPoint(pointer.View, drawing, pointer.Row, pointer.Column, shape, flag, pointer.Zoom, num, num2, out num5, out num6, out int num7) != null) {
							pointer.View.HideToolTip(null, 200);
							this.spread.Cursor = CursorProvider.Instance.GetSegmentCursor(this.spread);
							return true;
						}
					}
				}
				// Adjust handles are tested on the selected shapes in selection order. The first
				// shape whose TryBeginResize succeeds claims the move.
				Shape[] array = drawing.SelectedDrawingObjects;
				DrawingObject[] array2 = GetSelectedShapes(array, true);
				if (array2 != null) {
					ShapeEditor.ResizeContext @struct = default(ShapeEditor.ResizeContext);
					@struct.Resolver = this.anchorManager;
					for (int i = 0; i < array2.Length; i++) {
						DrawingObject drawingObject2 = array2[i];
						Shape shape2 = drawingObject2 as Shape;
						if (shape2 != null && drawing.IsDisplayAdjustHandles()) {
							Rectangle rectangle = this.GetShapeBounds(drawingObject2, drawing, pointer.View, pointer.Row, pointer.Column, pointer.Zoom);
							if (this.TryBeginResize(shape2, rectangle, ref pointer, ref @struct))
								return true;
						}
					}
				}
				// In Move editing, the crop painter's anchors on the edited shape are tested
				// first. If none is hit, the resize anchors of the source image are tested next.
				if (shapeEditingData != null) {
					ShapeEditingData.ShapeEditingType editingType = shapeEditingData.EditingType;
					if (editingType == ShapeEditingData.ShapeEditingType.Move) {
						DrawingObject shape3 = drawing.ShapeEditingData.Shape;
						Rectangle rectangle2 = this.GetShapeBounds(shape3, drawing, pointer.View, pointer.Row, pointer.Column, pointer.Zoom);
						int num8 = pointer.StartX - pointer.CurrentX;
						SelectionFramePainter painter = this.anchorManager.CropPainter;
						this.resizeAnchor2 = painter.HitTestAnchor(shape3, rectangle2, num8, num2, pointer.View.OwnerScaleDimension);
						if (this.resizeAnchor2 != ResizeAnchor.None) {
							// The anchor is rotated by the shape's rotation so the resize arrow
							// matches the edge as drawn on screen.
							switch (RotateAnchor(this.resizeAnchor2, ((Shape)shape3).Rotation)) {
							case ResizeAnchor.Top:
								this.spread.Cursor = CursorProvider.Instance.GetResizeTopCursor(this.spread);
								break;
							case ResizeAnchor.TopRight:
								this.spread.Cursor = CursorProvider.Instance.GetResizeTopRightCursor(this.spread);
								break;
							case ResizeAnchor.Right:
								this.spread.Cursor = CursorProvider.Instance.GetResizeRightCursor(this.spread);
								break;
							case ResizeAnchor.BottomRight:
								this.spread.Cursor = CursorProvider.Instance.GetResizeBottomRightCursor(this.spread);
								break;
							case ResizeAnchor.Bottom:
								this.spread.Cursor = CursorProvider.Instance.GetResizeBottomCursor(this.spread);
								break;
							case ResizeAnchor.BottomLeft:
								this.spread.Cursor = CursorProvider.Instance.GetResizeBottomLeftCursor(this.spread);
								break;
							case ResizeAnchor.Left:
								this.spread.Cursor = CursorProvider.Instance.GetResizeLeftCursor(this.spread);
								break;
							case ResizeAnchor.TopLeft:
								this.spread.Cursor = CursorProvider.Instance.GetResizeTopLeftCursor(this.spread);
								break;
							}
							this.SetActiveObject(pointer.View, pointer.Sheet, shape3, pointer.Row, pointer.Column);
							return true;
						} else {
							shape3 = drawing.ShapeEditingData.SourceImage;
							rectangle2 = this.GetShapeBounds(shape3, shape3.WorksheetDrawing, pointer.View, pointer.Row, pointer.Column, pointer.Zoom);
							DrawingObject drawingObject3;
							ResizeAnchor resizeAnchor = this.FindResizeAnchor(shape3, rectangle2, shape3.WorksheetDrawing, num8, num2, pointer.View.OwnerScaleDimension, pointer.Zoom, out drawingObject3);
							if (resizeAnchor != ResizeAnchor.None) {
								this.resizeAnchor2 = resizeAnchor;
								this.SetActiveObject(pointer.View, pointer.Sheet, drawingObject3, pointer.Row, pointer.Column);
								return true;
							}
						}
					}
				} else if (this.AllowsTextEdit && this.IsPointInSheetDrawing(pointer.View, pointer.Row, pointer.Column, pointer.StartX, pointer.StartY)) {
					this.spread.Cursor = this.GetEditCursor();
					if (((IShapeBase)this.SelectionRectangleAction.Shape).Connector)
						this.HitTestConnectionSite(pointer.View, pointer.Row, pointer.Column, pointer.Sheet, pointer.StartX, pointer.StartY, pointer.Zoom, ref num, ref num2);
					return true;
				}
				// If the selected shapes cannot be moved, the move is consumed without changing
				// the cursor. Otherwise the first shape whose resize anchor is under the pointer
				// becomes active.
				if (array != null) {
					if (!drawing.CanProcessShape(array, true, ShapeActionsCommand.Actions.Move))
						return true;
					int num9 = pointer.StartX - pointer.CurrentX;
					for (int j = 0; j < array.Length; j++) {
						DrawingObject drawingObject4 = array[j];
						Rectangle rectangle3 = this.GetShapeBounds(drawingObject4, drawing, pointer.View, pointer.Row, pointer.Column, pointer.Zoom);
						DrawingObject drawingObject5;
						ResizeAnchor resizeAnchor;
						if ((resizeAnchor = this.FindResizeAnchor(drawingObject4, rectangle3, drawing, num9, num2, pointer.View.OwnerScaleDimension, pointer.Zoom, out drawingObject5)) != ResizeAnchor.None) {
							this.SetActiveObject(pointer.View, pointer.Sheet, drawingObject5, pointer.Row, pointer.Column);
							return true;
						}
					}
					// No anchor is hit now, but one was remembered from an earlier move. The
					// active object and the cursor are reset.
					if (this.resizeAnchor2 != ResizeAnchor.None) {
						if (this.ActiveDrawingObject != null)
							this.ClearActiveObject(pointer.View, pointer.Sheet, pointer.Row, pointer.Column);
						this.UpdateCursor(ResizeAnchor.None, false);
					}
				}
				DrawingObject drawingObject6;
				// Two hit-test passes with different flags choose between the normal and the
				// alternate handle cursor.
				if ((drawingObject6 = this.HitTestDrawingObject(pointer.Sheet, pointer.View, pointer.Row, pointer.Column, pointer.StartX, pointer.StartY, false)) != null) {
					this.spread.Cursor = CursorProvider.Instance.GetHandleCursor(this.spread);
					return true;
				}
				DrawingObject drawingObject7;
				if ((drawingObject7 = this.HitTestDrawingObject(pointer.Sheet, pointer.View, pointer.Row, pointer.Column, pointer.StartX, pointer.StartY, true)) != null) {
					this.spread.Cursor = CursorProvider.Instance.GetAlternateHandleCursor(this.spread);
					return true;
				}
				// Nothing matched, so execution falls through to the shared forwarding code.
				break;
			}
		// e2 re-expresses the pointer in the viewport's virtual space by adding the scroll
		// offsets, so every interaction handler gets one coordinate system.
		pointer.View.GetViewportVirtualOffsets(pointer.Row, pointer.Column, out var left, out var top);
		MouseEventArgs e2 = new MouseEventArgs(e.Button, e.Clicks, pointer.StartX - pointer.CurrentX + (int)left, pointer.StartY - pointer.CurrentY + (int)top, e.Delta);
		ViewInteractionBase interaction;
		// The hovered object gets the first chance to consume the move. Its bounds are shifted by
		// the same offsets as e2.
		if (drawingObject != null) {
			interaction = this.ResolveTargetKind(drawingObject);
			Rectangle rectangle4 = this.GetShapeBounds(drawingObject, drawing, pointer.View, pointer.Row, pointer.Column, pointer.Zoom);
			rectangle4.X += left;
			rectangle4.Y += top;
			HitTestInfo pOrigContext;
			// During text editing, the hit context keeps the object and its value only while the
			// pointer stays on that same object. Otherwise the context is emptied to (-1, null).
			if (this.CurrentInteraction == ShapeInteraction.TextEditing) {
				pOrigContext = this.HitTestAt(pointer.View, pointer.Row, pointer.Column, pointer.Sheet, pointer.StartX, pointer.StartY);
				pOrigContext = ((drawingObject != pOrigContext.Target) ? new HitTestInfo(-1, (DrawingObject)null, -1, (FreeFormNode?)null) : new HitTestInfo(-1, drawingObject, pOrigContext.Value, (FreeFormNode?)null));
			} else
				pOrigContext = HitTestInfo.Transparent;
			// Interactions that accept text edit have the sheet's drawing container activated
			// before the event is forwarded.
			if (interaction.AcceptsTextEdit)
				ChartShape.ActivateContainer(((SpreadWorksheet2)pointer.Sheet).SheetView.DrawingContainer, pointer.View, pointer.Row, pointer.Column);
			if (interaction.HandleMouseMove(pointer.View, drawingObject, rectangle4, ref pOrigContext, e2))
				return true;
		}
		// When rotation is allowed, hover tracking stops here and the move is left unclaimed.
		if (this.AllowsRotate)
			return false;
		// An active object that is no longer alive is cleared before it is compared with the new
		// hit target.
		DrawingObject drawingObject8 = this.ActiveDrawingObject;
		if (drawingObject8 != null && !drawingObject8.IsAlive) {
			this.ClearActiveObject(pointer.View, pointer.Sheet, pointer.Row, pointer.Column);
			drawingObject8 = null;
		}
		HitTestInfo hitTestInfo = this.HitTestAt(pointer.View, pointer.Row, pointer.Column, pointer.Sheet, pointer.StartX, pointer.StartY);
		drawingObject = hitTestInfo.Target;
		if (drawingObject != null) {
			// Editability is judged on the chart that contains the parent shape, if there is one,
			// and otherwise on the parent shape. A non-editable target gets the arrow cursor.
			Shape shape4 = this.FindParentShape(drawingObject);
			Shape shape5 = ((DrawingObject)shape4).FindChartShape(false);
			if (!((SpreadWorksheet2)pointer.Sheet).SheetView.IsObjectEditable(shape5 ?? shape4)) {
				this.spread.Cursor = Cursors.Arrow;
				return true;
			}
			// flag3 drives the tooltip at the end. True tries to show one. Both false and null
			// hide it. builtInIcons records which slicer icon was hit.
			bool? flag3 = null;
			BuiltInIcons? builtInIcons = null;
			// Entering a different object makes it active, applies its hover state and marks the
			// tooltip to be shown.
			if (drawingObject8 != drawingObject) {
				flag3 = true;
				this.SetActiveObject(pointer.View, pointer.Sheet, drawingObject, pointer.Row, pointer.Column);
				interaction = this.ResolveTargetKind(drawingObject);
				interaction.SetHoverState(pointer.View, drawingObject, drawing.GetRectangleFromAnchorPoints((IDrawingContext)null, drawingObject, flag, true, pointer.Zoom), ref hitTestInfo);
			}
			Shape shape6 = drawingObject?.FindChartShape(false);
			bool useSelectionCursor = false;
			bool skipHandler = false;
			// On the hit-test code, -1 leaves the move unclaimed and 0 clears the cursor. Codes 1
			// and 8 may use the selection cursor. 131074 and 131075 mark the slicer icons, and
			// every other code shares their branch.
			switch (hitTestInfo.HitTest) {
			case -1:
				return false;
			case 0:
				this.spread.Cursor = null;
				return true;
			case 1:
				useSelectionCursor = true;
				break;
			case 8:
				// Code 8 uses the selection cursor for selected shapes, and for control shapes
				// without an assigned action. Otherwise the tooltip is suppressed and a hand shows
				// only on unselected shapes with an action.
				if (shape4 != null && (shape4.Selected || shape4 is GrapeCity.Spreadsheet.FormControls.ControlShape controlShape && !((Shape)controlShape).IsAssignedAction()))
					useSelectionCursor = true;
				else {
					flag3 = false;
					this.spread.Cursor = shape4 != null && !shape4.Selected && shape4.IsAssignedAction() ? Cursors.Hand : null;
				}
				break;
			case 131074:
			case 131075:
			default:
				if (hitTestInfo.HitTest == 131074) {
					flag3 = true;
					builtInIcons = BuiltInIcons.MultiSelectButton;
				} else if (hitTestInfo.HitTest == 131075) {
					flag3 = true;
					builtInIcons = BuiltInIcons.ClearFilterButton;
				}
				// Selected shapes that don't support selected interaction use the selection
				// cursor. Other shapes get a hand only when an action is assigned.
				if (shape4 != null && shape4.Selected && !shape4.IsSelectedInteractionSupported)
					useSelectionCursor = true;
				else if (shape4 != null)
					this.spread.Cursor = (shape4.IsAssignedAction() ? Cursors.Hand : null);
				else
					this.spread.Cursor = null;
				break;
			}
			// With Ctrl held, the copy cursor is shown. The rest runs only without Ctrl, or when
			// the tooltip has been marked to show.
			if (useSelectionCursor) {
				bool flag5 = false;
				bool flag6 = (Control.ModifierKeys & Keys.Control) != Keys.None;
				bool flag7 = false;
				if (flag6)
					this.spread.Cursor = CursorProvider.Instance.GetCopyCursor(this.spread);
				if (!flag6 || flag3.HasValue && flag3.Value) {
					Shape shape7 = drawingObject as Shape;
					// A shape over a chart that was just entered skips the interaction handler.
					if (shape7 != null && shape6 != null && flag3.HasValue && flag3.Value)
						skipHandler = true;
					else {
						// flag5 means a click would run an assigned action, because the object is
						// unselected and has one. flag7 means the object can be moved. Chart
						// shapes set neither.
						if (shape7 == null) {
							GraphicFrame graphicFrame = drawingObject as GraphicFrame;
							if (graphicFrame != null) {
								Shape shape8 = graphicFrame;
								if (shape8 != null) {
									flag5 = !shape8.Selected && shape8.IsAssignedAction();
									flag7 = (int)shape8.CanMove != 0;
								}
							}
						} else if (shape6 == null) {
							flag5 = !shape7.Selected && shape7.IsAssignedAction();
							flag7 = (int)shape7.CanMove != 0;
						}
						// A tooltip survives only when there is an action. For example, a newly
						// entered shape with no action turns true into false, and an action shape
						// turns null into true.
						if (flag3.HasValue)
							flag3 = flag5 ? flag3 : false;
						else if (flag5)
							flag3 = true;
						// Without Ctrl, a hand is shown for action objects and the move cursor for
						// movable ones. Otherwise the cursor is left unchanged.
						if (!flag6) {
							if (flag5)
								this.spread.Cursor = Cursors.Hand;
							else if (flag7)
								this.spread.Cursor = CursorProvider.Instance.GetMoveCursor(this.spread);
						}
					}
				}
			}
			// The target's interaction receives the move with bounds in e2's coordinates. If it
			// declines and the target belongs to a chart, the chart shows a name tooltip at the
			// pointer.
			if (!skipHandler) {
				interaction = this.ResolveTargetKind(drawingObject);
				Rectangle r = this.GetShapeBounds(drawingObject, drawing, pointer.View, pointer.Row, pointer.Column, pointer.Zoom);
				r.X += left;
				r.Y += top;
				if (interaction != null) {
					if (interaction.AcceptsTextEdit)
						ChartShape.ActivateContainer(((SpreadWorksheet2)pointer.Sheet).SheetView.DrawingContainer, pointer.View, pointer.Row, pointer.Column);
					if (!interaction.HandleMouseMove(pointer.View, drawingObject, r, ref hitTestInfo, e2) && shape6 != null) {
						SpreadChart spreadChart = (SpreadChart)((ChartObject)((GraphicFrame)shape6).GraphicObject).AssociatedObject;
						string text;
						// While the parent shape is being crop-edited, the target picture's name
						// is used instead of the shape's own name.
						if (drawing.ShapeEditingData is ShapeEditingData { EditingType: ShapeEditingData.ShapeEditingType.Move } shapeEditingData2 && (shapeEditingData2.Shape == shape4 || shapeEditingData2.SourceImage == shape4))
							text = ((Shape)shapeEditingData2.TargetPicture).Name;
						else
							text = shape4.Name;
						if (spreadChart != null)
							spreadChart.ShowTooltip(e2.Location, text, pointer.Row, pointer.Column);
					}
				}
			}
			// Tooltip text comes from one of three sources. Charts use the element hit result,
			// plain shapes use the hyperlink screen tip, and slicer icons use resource strings.
			if (flag3.HasValue) {
				string text2;
				if (flag3.Value) {
					if (drawingObject is Shape shape9) {
						if (shape6 != null) {
							ChartHitTestResult hitTestResult = ChartHitTestResult.FromElement(shape4);
							text2 = shape6.GetToolTip(hitTestResult);
						} else
							text2 = shape9.GetHyperlink()?.ScreenTip;
					} else if (builtInIcons.HasValue) {
						text2 = ((builtInIcons.Value == BuiltInIcons.MultiSelectButton) ? SpreadResources.ResourceStrings2.GetString("RalraNo.Slicer.Icons.MultiSelect.ToolTip") : SpreadResources.ResourceStrings2.GetString("RalraNo.Slicer.Icons.ClearFilter.ToolTip"));
					} else
						text2 = null;
				} else
					text2 = null;
				if (string.IsNullOrEmpty(text2))
					pointer.View.HideToolTip(null, 200);
				else {
					// A slicer icon tooltip is centred under the icon, 6 pixels below it and
					// offset by the viewport top.
					int num17 = this.GetViewportHeight(pointer.View, pointer.Row);
					if (builtInIcons.HasValue) {
						System.Drawing.Rectangle slicerIconRectangle = RalraNoTreeHelper.GetSlicerIconRectangle(this.spread, pointer.Row, pointer.Column, (drawingObject as GraphicFrame)?.GraphicObject as Slicer, builtInIcons.Value);
						Rectangle rectangle7 = new Rectangle((double)slicerIconRectangle.Left, (double)slicerIconRectangle.Top, (double)(slicerIconRectangle.Left + slicerIconRectangle.Width), (double)(slicerIconRectangle.Top + slicerIconRectangle.Height));
						System.Drawing.Point toolTipLocation = default(System.Drawing.Point);
						toolTipLocation.X = (int)(rectangle7.X + rectangle7.Width / 2.0);
						toolTipLocation.Y = (int)rectangle7.Bottom + pointer.CurrentY + 6;
						pointer.View.ShowToolTip(pointer.Row, pointer.Column, -1, -1, null, text2, toolTipLocation, -1, null);
					} else {
						// Other tooltips are centred under the shape, with its bottom clamped to
						// the viewport height. For example, a height of 400 with a bottom of 450
						// places the tip at 400 + CurrentY + 6. Charts use the pointer location.
						Rectangle rectangle8 = this.GetShapeBounds(drawingObject, drawing, pointer.View, pointer.Row, pointer.Column, this.GetZoomScale(pointer.Sheet, pointer.View, pointer.View.GetViewportWidth(pointer.Column, true), pointer.View.GetViewportHeight(pointer.Row, true)));
						int num19 = (int)Math.Min((double)num17, rectangle8.Bottom);
						System.Drawing.Point toolTipLocation2 = ((shape6 != null) ? e2.Location : new System.Drawing.Point((int)(rectangle8.X + rectangle8.Width / 2.0) + pointer.CurrentX, num19 + pointer.CurrentY + 6));
						pointer.View.ShowToolTip(pointer.Row, pointer.Column, -1, -1, null, text2, toolTipLocation2, -1, null);
					}
				}
			} else
				pointer.View.HideToolTip(null, 200);
			return true;
		}
		// Nothing is hit, so the previous active object is cleared. The tooltip is hidden only if
		// that object was an unselected shape with an assigned action.
		if (drawingObject8 != null) {
			this.ClearActiveObject(pointer.View, pointer.Sheet, pointer.Row, pointer.Column);
			if (drawingObject8 is Shape shape2 && !shape2.Selected && shape2.IsAssignedAction())
				pointer.View.HideToolTip(null, 200);
		}
		return false;
	}
	/// <summary>
	/// The previous object is always cleared first so its hover state is removed. Setting the same
	/// object again clears it and then re-sets it.
	/// </summary>
	private void SetActiveObject(SpreadView view, Worksheet worksheet, DrawingObject drawingObject, int row, int column) {
		if (this.ActiveDrawingObject != null)
			this.ClearActiveObject(view, worksheet, row, column);
		this.ActiveDrawingObject = drawingObject;
	}
	/// <summary>
	/// Requires ActiveDrawingObject to be non-null, which every caller checks. The rectangle passed
	/// to ClearHoverState is empty when the object is detached from a sheet view.
	/// </summary>
	private void ClearActiveObject(SpreadView view, Worksheet worksheet, int row, int column) {
		DrawingObject drawingObject = this.ActiveDrawingObject;
		Rectangle r;
		if (drawingObject.WorksheetDrawing == null || ((SpreadWorksheet2)drawingObject.WorksheetDrawing.Worksheet).SheetView == null || ((SpreadWorksheet2)drawingObject.WorksheetDrawing.Worksheet).SheetView.RalraNo == null) {
			r = Rectangle.Empty;
		} else {
			// Bounds are computed on the object's own worksheet, which overrides the argument.
			// Chart sheets use the object rectangle and other sheets use anchor points, both at
			// the current zoom.
			worksheet = drawingObject.WorksheetDrawing.Worksheet;
			bool displayFormulas = worksheet.View.DisplayFormulas;
			WorksheetDrawing drawing = worksheet.Drawing;
			float viewportWidth = this.GetZoomScale(worksheet, view, view.GetViewportWidth(column, true), view.GetViewportHeight(row, true));
			if (((ISheet)worksheet).Type == WorksheetType.ChartSheet) {
				r = this.GetObjectRectangle(view, view.GetViewportWidth(column, true), view.GetViewportHeight(row, true), null, drawingObject, worksheet, false, true, viewportWidth);
			} else {
				r = drawing.GetRectangleFromAnchorPoints((IDrawingContext)null, drawingObject, displayFormulas, true, (double)viewportWidth);
			}
		}
		ViewInteractionBase yx = this.ResolveTargetKind(drawingObject);
		yx.ClearHoverState(view, drawingObject, r);
		this.ActiveDrawingObject = null;
	}
	/// <summary>
	/// On a chart sheet, the first shape is treated as the chart frame, and the point is shifted
	/// into virtual coordinates before the containment test. On other sheets, the point counts as
	/// inside when a non-empty cell rectangle is found there.
	/// </summary>
	private bool IsPointInSheetDrawing(SpreadView view, int row, int column, int x, int y) {
		Worksheet sheetView = view.GetSheetView().Worksheet;
		if (((ISheet)sheetView).Type == WorksheetType.ChartSheet) {
			WorksheetDrawing drawing = sheetView.Drawing;
			GraphicFrame chart = (GraphicFrame)((IShapes)drawing)[0];
			int num = this.GetViewportLeft(view, column);
			int num2 = this.GetViewportTop(view, row);
			int num3 = this.GetViewportWidth(view, column);
			int num4 = this.GetViewportHeight(view, row);
			float num5 = this.GetZoomScale(sheetView, view, num3, num4);
			Rectangle rectangle = this.GetObjectRectangle(view, num3, num4, null, chart, sheetView, false, true, num5);
			view.GetViewportVirtualOffsets(row, column, out var left, out var top);
			return rectangle.Contains((double)x + (double)left - num, y + top - num2);
		}
		var hitBounds = view.GetCellRectangle3(row, column, x, y, out _, out _);
		return !hitBounds.IsEmpty;
	}
}
