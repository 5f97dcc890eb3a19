/*
 * Works out, for each mouse move over a cell of the sheet view, which cursor, tooltip and hover
 * state the drawing layer shows. It returns true when the drawing layer consumed the event and
 * false to leave it to the grid. ProcessMouseInput first returns early for blocked view states.
 * When no object is being edited, it sends the event to a tracking-mode handler or tests, in
 * priority order, free-form nodes, adjust handles, crop anchors, resize anchors and objects under
 * the pointer. After that, an edited object or the object under the pointer handles the move
 * through its interaction, and a tooltip is built. The field activeDrawingObject holds the hovered
 * object, and SetActiveObject and ClearActiveObject make sure the old object gets a leave call
 * before another one replaces it.
 */
#pragma warning disable 1591

using System;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Chart;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Commands;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.FormControls;

internal sealed partial class SheetDrawingController
{
	/// <summary>
	/// Mouse coordinates in e are control coordinates, while row and column name the viewport cell
	/// under the pointer; cell-relative positions below come from subtracting that cell's left and
	/// top.
	/// </summary>
	public bool ProcessMouseInput(SpreadView view, int row, int column, Worksheet worksheet, MouseEventArgs e)
	{
		// The context bundles the values of this call and is passed by ref to TryHitAdjustHandle,
		// so that helper sees the same coordinates and scale.
		MouseHitContext context = default(MouseHitContext);
		context.Owner = this;
		context.View = view;
		context.Sheet = worksheet;
		context.Row = row;
		context.Column = column;

		// This call runs before the view-state checks, so it happens even when the method returns
		// false just below.
		if (!CanHitTest)
			ClearStaleReferences(context.View, context.Sheet);

		// The event goes back to the grid when pinned regions exist, the view is in a working
		// state, a modeless form is open, or a different sheet view is being edited.
		if (!context.View.HasNoPinnedRegions() || context.View.IsWorkingState(false) || context.View.IsModelessFormShowing
			|| context.View.EditingSheetView != null && context.View.EditingSheetView != context.View.GetSheetView())
			return false;

		// The scale is computed once from the current cell's viewport size and is reused by every
		// bounds and hit test below, so all the geometry shares one zoom factor.
		context.Scale = GetDisplayWidth(context.Sheet, context.View, context.View.GetViewportWidth(context.Column, true), context.View.GetViewportHeight(context.Row, true));
		bool displayFormulas = context.Sheet.View.DisplayFormulas;
		WorksheetDrawing drawing = context.Sheet.Drawing;
		// The field is copied to a local because the local is later overwritten with the hit-test
		// target, and that must not change the field.
		DrawingObject editingObject = this.editingObject2;
		context.CellLeft = GetColumnLeft(context.View, context.Column);
		context.CellTop = GetRowTop(context.View, context.Row);
		context.X = e.X;
		context.Y = e.Y;
		// These are offsets inside the cell: a pointer at X 250 in a cell whose left edge is 200
		// gives localX 50.
		int localX = context.X - context.CellLeft;
		int localY = context.Y - context.CellTop;
		bool isSlicerSheet = context.Sheet.Type == WorksheetType.SlicerSheet;

		// In right-to-left views the horizontal offset is mirrored against the visible column
		// width, so width 120 and localX 50 give 70. Slicer sheets keep the unmirrored offset.
		if (context.View.IsRightToLeft() && !isSlicerSheet)
		{
			int columnWidth = GetVisibleColumnWidth(context.View, context.Column);
			localX = columnWidth - localX;
		}

		ShapeEditingData editingData = drawing.ShapeEditingData;

		// With nothing in edit, the hover tests run in priority order, and the first hit sets the
		// cursor and returns true.
		if (editingObject == null)
		{
			// A tracking mode that is already active takes over the whole event, and its handler's
			// result is returned. Any other mode falls through to the hover tests.
			switch (this.editMode)
			{
				case TrackingMode.Mode1:
				case TrackingMode.Mode5:
					return HandleMouseMove(context.View, context.Row, context.Column, context.Sheet, e);
				case TrackingMode.Mode2:
					return DragAdjustHandle(context.View, context.Row, context.Column, context.Sheet, e);
				case TrackingMode.Mode3:
					return RotateSelectedShapes(context.View, context.Row, context.Column, context.Sheet, e);
				case TrackingMode.Reserved6:
					return HandleMouseMove2(context.View, context.Row, context.Column, context.Sheet, e);
				case TrackingMode.Reserved7:
					return HandleFreeFormMove(context.View, context.Row, context.Column, context.Sheet, e);
			}

			// Node editing comes first: hitting an existing node shows a node cursor, and hitting
			// a point on the path shows the add-node cursor.
			if (editingData != null && editingData.IsEditingShapeNodes)
			{
				Shape nodeShape = editingData.Shape;
				if (nodeShape.Visible)
				{
					Point? previousPoint;
					Point? nextPoint;
					int nodeIndex;
					GrapeCity.Spreadsheet.API.Drawing.FreeFormNode? node = HitTestFreeFormNode(context.View, drawing, context.Row, context.Column, nodeShape, displayFormulas, context.Scale, localX, localY, out previousPoint, out nextPoint, out nodeIndex);
					if (node.HasValue)
					{
						context.View.HideTooltipForMouse(null, 200);
						// With Ctrl held over a node that has neither a previous nor a next point,
						// the delete-node cursor is shown; otherwise the move-node cursor is
						// shown.
						this.spreadControl.Cursor = (Control.ModifierKeys & Keys.Control) != 0 && !previousPoint.HasValue && !nextPoint.HasValue
							? SpreadResources.CursorFactory.GetDeleteNodeCursor(this.spreadControl)
							: SpreadResources.CursorFactory.GetMoveNodeCursor(this.spreadControl);
						return true;
					}

					int pointIndex;
					int segmentIndex;
					int pathIndex;
					if (HitTestFreeFormPoint(context.View, drawing, context.Row, context.Column, nodeShape, displayFormulas, context.Scale, localX, localY, out pointIndex, out segmentIndex, out pathIndex).HasValue)
					{
						context.View.HideTooltipForMouse(null, 200);
						this.spreadControl.Cursor = SpreadResources.CursorFactory.GetAddNodeCursor(this.spreadControl);
						return true;
					}
				}
			}

			Shape[] selectedShapes = drawing.SelectedDrawingObjects;
			// Adjust handles are tested before resize anchors, so a handle lying on a selected
			// shape wins over the resize arrow there.
			DrawingObject[] candidates = GetSelectedShapes(selectedShapes, true);
			if (candidates != null)
			{
				ShapeDragContext dragContext = default(ShapeDragContext);
				dragContext.HitTester = this._hitTester;
				for (int candidateIndex = 0; candidateIndex < candidates.Length; candidateIndex++)
				{
					DrawingObject candidate = candidates[candidateIndex];
					Shape adjustShape = candidate as Shape;
					// Only Shape candidates are tested, and only while the drawing displays adjust
					// handles.
					if (adjustShape != null && drawing.IsDisplayAdjustHandles())
					{
						Rectangle adjustBounds = GetShapeBounds(candidate, drawing, context.View, context.Row, context.Column, context.Scale);
						if (TryHitAdjustHandle(adjustShape, adjustBounds, ref context, ref dragContext))
							return true;
					}
				}
			}

			if (editingData != null)
			{
				// Crop editing checks the cropped shape's own anchors first, then the source
				// image's anchors.
				if (editingData.EditingType == ShapeEditingData.ShapeEditingType.Crop)
				{
					Shape croppedShape = drawing.ShapeEditingData.Shape;
					Rectangle cropBounds = GetShapeBounds(croppedShape, drawing, context.View, context.Row, context.Column, context.Scale);
					int cropX = context.X - context.CellLeft;
					// The result is stored in the field rather than a local, so the anchor stays
					// recorded after this call returns.
					this.resizeAnchor = this._hitTester.Pictures.HitTestResizeAnchor(croppedShape, cropBounds, cropX, localY, context.View.OwnerScaleDimension);
					if (this.resizeAnchor != ResizeAnchor.None)
					{
						// The cursor uses the anchor after RotateResizeAnchor adjusts it for the
						// shape's rotation, so the arrow matches the edge as drawn, while the
						// field keeps the unrotated anchor.
						switch (RotateResizeAnchor(this.resizeAnchor, croppedShape.Rotation))
						{
							case ResizeAnchor.TopLeft:
								this.spreadControl.Cursor = SpreadResources.CursorFactory.GetTopLeftCursor(this.spreadControl);
								break;
							case ResizeAnchor.Top:
								this.spreadControl.Cursor = SpreadResources.CursorFactory.GetTopCursor(this.spreadControl);
								break;
							case ResizeAnchor.TopRight:
								this.spreadControl.Cursor = SpreadResources.CursorFactory.GetTopRightCursor(this.spreadControl);
								break;
							case ResizeAnchor.Right:
								this.spreadControl.Cursor = SpreadResources.CursorFactory.GetRightCursor(this.spreadControl);
								break;
							case ResizeAnchor.BottomRight:
								this.spreadControl.Cursor = SpreadResources.CursorFactory.GetBottomRightCursor(this.spreadControl);
								break;
							case ResizeAnchor.Bottom:
								this.spreadControl.Cursor = SpreadResources.CursorFactory.GetBottomCursor(this.spreadControl);
								break;
							case ResizeAnchor.BottomLeft:
								this.spreadControl.Cursor = SpreadResources.CursorFactory.GetBottomLeftCursor(this.spreadControl);
								break;
							case ResizeAnchor.Left:
								this.spreadControl.Cursor = SpreadResources.CursorFactory.GetLeftCursor(this.spreadControl);
								break;
						}
						SetActiveObject(context.View, context.Sheet, croppedShape, context.Row, context.Column);
						return true;
					}

					DrawingObject sourceImage = drawing.ShapeEditingData.SourceImage;
					// The source image's bounds come from its own drawing. FindResizeAnchor also
					// reports the owning object, which becomes the active object.
					Rectangle sourceBounds = GetShapeBounds(sourceImage, sourceImage.WorksheetDrawing, context.View, context.Row, context.Column, context.Scale);
					DrawingObject anchorOwner;
					ResizeAnchor sourceAnchor = FindResizeAnchor(sourceImage, sourceBounds, sourceImage.WorksheetDrawing, cropX, localY, context.View.OwnerScaleDimension, context.Scale, out anchorOwner);
					if (sourceAnchor != ResizeAnchor.None)
					{
						this.resizeAnchor = sourceAnchor;
						SetActiveObject(context.View, context.Sheet, anchorOwner, context.Row, context.Column);
						return true;
					}
				}
			}
			else if (CanHitTest && IsPointOnSelection(context.View, context.Row, context.Column, context.X, context.Y))
			{
				// This branch runs only when there is no shape editing data and hit testing is
				// available. For a connector selection, the connection hover is updated, and
				// localX and localY are passed by ref.
				this.spreadControl.Cursor = GetEditCursor();
				if (((IShapeBase)this.rectangleSelectAction.Shape).Connector)
					UpdateConnectionHover(context.View, context.Row, context.Column, context.Sheet, context.X, context.Y, context.Scale, ref localX, ref localY);
				return true;
			}

			if (selectedShapes != null)
			{
				// When the selection cannot be resized, the event is consumed without a cursor
				// change, so the object-hover tests below do not run.
				if (!drawing.CanProcessShape(selectedShapes, true, ShapeActionsCommand.Actions.Resize))
					return true;

				int hitX = context.X - context.CellLeft;
				// The first selected shape whose resize anchor is hit becomes the active object
				// and ends the search.
				for (int selectedIndex = 0; selectedIndex < selectedShapes.Length; selectedIndex++)
				{
					DrawingObject selected = selectedShapes[selectedIndex];
					Rectangle selectedBounds = GetShapeBounds(selected, drawing, context.View, context.Row, context.Column, context.Scale);
					DrawingObject selectedOwner;
					ResizeAnchor selectedAnchor = FindResizeAnchor(selected, selectedBounds, drawing, hitX, localY, context.View.OwnerScaleDimension, context.Scale, out selectedOwner);
					if (selectedAnchor != ResizeAnchor.None)
					{
						SetActiveObject(context.View, context.Sheet, selectedOwner, context.Row, context.Column);
						return true;
					}
				}

				// If no anchor was hit but one is still recorded from an earlier move, the active
				// object is cleared and the resize cursor is reset, so the arrow does not stay on
				// screen.
				if (this.resizeAnchor != ResizeAnchor.None)
				{
					if (this.activeDrawingObject != null)
						ClearActiveObject(context.View, context.Sheet, context.Row, context.Column);
					UpdateResizeCursor(ResizeAnchor.None, false);
				}
			}

			// An object found under the pointer gets the select cursor. The same search is then
			// repeated with the last argument true, and a hit there gets the cross cursor.
			DrawingObject hovered = FindObjectAt(context.Sheet, context.View, context.Row, context.Column, context.X, context.Y, false);
			if (hovered != null)
			{
				this.spreadControl.Cursor = SpreadResources.CursorFactory.GetSelectCursor(this.spreadControl);
				return true;
			}

			DrawingObject hoveredChild = FindObjectAt(context.Sheet, context.View, context.Row, context.Column, context.X, context.Y, true);
			if (hoveredChild != null)
			{
				this.spreadControl.Cursor = SpreadResources.CursorFactory.GetCrossCursor(this.spreadControl);
				return true;
			}
		}

		double offsetX;
		double offsetY;
		// Viewport offsets move the cell-relative point into the space that interactions use: X
		// 250, CellLeft 200 and offsetX 30 give 80.
		context.View.GetViewportOffsets(context.Row, context.Column, out offsetX, out offsetY);
		MouseEventArgs localArgs = new MouseEventArgs(e.Button, e.Clicks, context.X - context.CellLeft + (int)offsetX, context.Y - context.CellTop + (int)offsetY, e.Delta);
		ShapeInteraction interaction;

		// An object in edit gets the move through its own interaction before any worksheet hit
		// test.
		if (editingObject != null)
		{
			interaction = GetControlKind(editingObject);
			Rectangle editBounds = GetShapeBounds(editingObject, drawing, context.View, context.Row, context.Column, context.Scale);
			editBounds.X += offsetX;
			editBounds.Y += offsetY;
			HitTestInfo editHitInfo;
			// In Mode4 the worksheet hit is kept only when it lands on the edited object, and
			// otherwise its target is null. Other modes pass the transparent hit.
			if (this.editMode == TrackingMode.Mode4)
			{
				editHitInfo = HitTestWorksheet(context.View, context.Row, context.Column, context.Sheet, context.X, context.Y);
				if (editingObject == editHitInfo.Target)
					editHitInfo = new HitTestInfo(-1, editingObject, editHitInfo.Value, default(GrapeCity.Spreadsheet.API.Drawing.FreeFormNode?));
				else
					editHitInfo = new HitTestInfo(-1, (DrawingObject)null, -1, default(GrapeCity.Spreadsheet.API.Drawing.FreeFormNode?));
			}
			else
			{
				editHitInfo = HitTestInfo.Transparent;
			}

			// Chart interactions need the hit-test context set before HandleMouseMove is called.
			if (interaction.RequiresChartContext)
				ChartShape.SetHitTestContext(((SpreadWorksheetAdapter)context.Sheet).ActiveView.DrawingContainer, context.View, context.Row, context.Column);

			if (interaction.HandleMouseMove(context.View, editingObject, editBounds, ref editHitInfo, localArgs))
				return true;
		}

		if (!CanQueryChildren)
		{
			DrawingObject previous = this.activeDrawingObject;
			// A dead previous object is cleared so it still gets its leave call. It is then
			// treated as absent, so any new hit counts as an entry.
			if (previous != null && !previous.IsAlive)
			{
				ClearActiveObject(context.View, context.Sheet, context.Row, context.Column);
				previous = null;
			}

			HitTestInfo hitInfo = HitTestWorksheet(context.View, context.Row, context.Column, context.Sheet, context.X, context.Y);
			editingObject = hitInfo.Target;

			if (editingObject != null)
			{
				// Edit permission is checked on the enclosing chart shape if there is one,
				// otherwise on the top shape. When permission is refused, the arrow cursor is
				// shown and the event is consumed.
				Shape ancestor = FindShapeAncestor(editingObject);
				Shape chartAncestor = ancestor.FindChartShape(false);
				if (!((SpreadWorksheetAdapter)context.Sheet).ActiveView.CanEditDrawingObject(chartAncestor != null ? chartAncestor : ancestor))
				{
					this.spreadControl.Cursor = Cursors.Arrow;
					return true;
				}

				// showTip starts as true for a newly entered object and null for the same object.
				// Only true leads to a tooltip; false and null both end with it hidden, but only
				// null can later be raised to true by an assigned action.
				bool? showTip;
				BuiltInIcons? icon = null;
				if (previous != editingObject)
				{
					showTip = true;
					// Entering a new object gives the old one its leave call, then calls mouse
					// enter with bounds taken from the anchor points.
					SetActiveObject(context.View, context.Sheet, editingObject, context.Row, context.Column);
					interaction = GetControlKind(editingObject);
					interaction.HandleMouseEnter(context.View, editingObject, drawing.GetRectangleFromAnchorPoints((IDrawingContext)null, editingObject, displayFormulas, true, context.Scale), ref hitInfo);
				}
				else
				{
					showTip = null;
				}

				Shape chartShape = editingObject != null ? editingObject.FindChartShape(false) : null;

				int hitTest = hitInfo.HitTest;
				bool hitSelection = false;
				// Hit code -1 returns false, 0 clears the cursor and consumes the event, and 1
				// counts as a selection hit. The codes 131074 and 131075 request a tooltip with
				// the MultiSelect and ClearFilter slicer icons.
				switch (hitTest)
				{
					case -1:
						return false;
					case 0:
						this.spreadControl.Cursor = null;
						return true;
					case 1:
						hitSelection = true;
						break;
					case 8:
						// Code 8 counts as a selection hit only for a selected ancestor or an
						// unassigned ControlShape. Otherwise the tooltip is suppressed, and the
						// hand cursor appears for an unselected shape with an action.
						if (ancestor != null && (ancestor.Selected || (ancestor is ControlShape && !ancestor.IsAssignedAction())))
						{
							hitSelection = true;
						}
						else
						{
							showTip = false;
							this.spreadControl.Cursor = ancestor != null && !ancestor.Selected && ancestor.IsAssignedAction() ? Cursors.Hand : null;
						}
						break;
					default:
						if (hitTest == 131074)
						{
							showTip = true;
							icon = BuiltInIcons.MultiSelect;
						}
						else if (hitTest == 131075)
						{
							showTip = true;
							icon = BuiltInIcons.ClearFilter;
						}

						if (ancestor != null)
						{
							// A selected ancestor without support for selected interaction counts
							// as a selection hit. Otherwise the cursor depends only on whether an
							// action is assigned.
							if (ancestor.Selected && !ancestor.IsSelectedInteractionSupported)
								hitSelection = true;
							else
								this.spreadControl.Cursor = ancestor.IsAssignedAction() ? Cursors.Hand : null;
						}
						else
						{
							this.spreadControl.Cursor = null;
						}
						break;
				}

				bool skipInteraction = false;
				if (hitSelection)
				{
					bool hasAction = false;
					// Ctrl shows the copy cursor. The action and move checks below run only
					// without Ctrl or when a tooltip is requested.
					bool ctrlPressed = (Control.ModifierKeys & Keys.Control) != 0;
					bool canMove = false;
					if (ctrlPressed)
						this.spreadControl.Cursor = SpreadResources.CursorFactory.GetCopyCursor(this.spreadControl);

					if (!ctrlPressed || showTip == true)
					{
						// The action and move flags come from the hit shape, or from the parent
						// shape when the hit is a GraphicObject. A chart shape with a tooltip
						// request skips the interaction step.
						Shape hitShape = editingObject as Shape;
						if (hitShape == null)
						{
							GraphicObject graphic = editingObject as GraphicObject;
							if (graphic != null)
							{
								Shape parentShape = graphic.Parent as Shape;
								if (parentShape != null)
								{
									hasAction = !parentShape.Selected && parentShape.IsAssignedAction();
									canMove = parentShape.CanMove != 0;
								}
							}
						}
						else if (chartShape == null)
						{
							hasAction = !hitShape.Selected && hitShape.IsAssignedAction();
							canMove = hitShape.CanMove != 0;
						}
						else if (showTip == true)
						{
							skipInteraction = true;
						}

						if (!skipInteraction)
						{
							// A requested tooltip is dropped when there is no action, and a null
							// request becomes true when an action exists.
							if (showTip.HasValue)
								showTip = hasAction ? showTip : false;
							else if (hasAction)
								showTip = true;

							if (!ctrlPressed)
							{
								// The hand cursor for an action takes priority over the move
								// cursor. When neither applies, the earlier cursor stays.
								if (hasAction)
									this.spreadControl.Cursor = Cursors.Hand;
								else if (canMove)
									this.spreadControl.Cursor = SpreadResources.CursorFactory.GetMoveCursor(this.spreadControl);
							}
						}
					}
				}

				if (!skipInteraction)
				{
					// The interaction is fetched again, because the earlier value may belong to
					// the edited object or to a previous target.
					interaction = GetControlKind(editingObject);
					Rectangle objectBounds = GetShapeBounds(editingObject, drawing, context.View, context.Row, context.Column, context.Scale);
					objectBounds.X += offsetX;
					objectBounds.Y += offsetY;
					if (interaction != null)
					{
						if (interaction.RequiresChartContext)
							ChartShape.SetHitTestContext(((SpreadWorksheetAdapter)context.Sheet).ActiveView.DrawingContainer, context.View, context.Row, context.Column);

						// When the interaction leaves a chart hit unhandled, the chart shows its
						// own tooltip. During crop editing of the ancestor, the name comes from
						// the target picture.
						if (!interaction.HandleMouseMove(context.View, editingObject, objectBounds, ref hitInfo, localArgs) && chartShape != null)
						{
							SpreadChart chart = (SpreadChart)((GrapeCity.Spreadsheet.Charts.ChartObject)((GraphicFrame)chartShape).GraphicObject).AssociatedObject;
							string shapeName;
							ShapeEditingData currentEditing = drawing.ShapeEditingData;
							if (currentEditing != null && currentEditing.EditingType == ShapeEditingData.ShapeEditingType.Crop
								&& (currentEditing.Shape == ancestor || currentEditing.SourceImage == ancestor))
								shapeName = ((Shape)currentEditing.TargetPicture).Name;
							else
								shapeName = ancestor.Name;

							if (chart != null)
								chart.ShowTooltip(localArgs.Location, shapeName, context.Row, context.Column);
						}
					}
				}

				if (showTip.HasValue)
				{
					string toolTip;
					if (showTip.Value)
					{
						Shape tipShape = editingObject as Shape;
						if (tipShape != null)
						{
							if (chartShape != null)
							{
								// Chart tips come from a hit result for the ancestor, other shapes
								// use their hyperlink's screen tip, and slicer icons use resource
								// strings.
								GrapeCity.Spreadsheet.Charts.ChartHitTestResult chartHit = GrapeCity.Spreadsheet.Charts.ChartHitTestResult.FromElement((IDrawingObject)ancestor);
								toolTip = chartShape.GetToolTip((HitTestResult)chartHit);
							}
							else
							{
								var hyperlink = tipShape.GetHyperlink();
								toolTip = hyperlink == null ? null : hyperlink.ScreenTip;
							}
						}
						else if (icon.HasValue)
						{
							if (icon.Value != BuiltInIcons.MultiSelect)
								toolTip = SpreadResources.ResourceManager.GetString("RalraNo.Slicer.Icons.ClearFilter.ToolTip");
							else
								toolTip = SpreadResources.ResourceManager.GetString("RalraNo.Slicer.Icons.MultiSelect.ToolTip");
						}
						else
						{
							toolTip = null;
						}
					}
					else
					{
						toolTip = null;
					}

					// An empty or missing text hides any tooltip instead of showing a blank one.
					if (string.IsNullOrEmpty(toolTip))
					{
						context.View.HideTooltipForMouse(null, 200);
					}
					else
					{
						int rowHeight = GetVisibleRowHeight(context.View, context.Row);
						if (icon.HasValue)
						{
							System.Drawing.Rectangle iconBounds = RalraNoTreeHelper.GetSlicerIconRectangle(this.spreadControl, context.Row, context.Column, (GrapeCity.Spreadsheet.Slicers.Slicer)editingObject, icon.Value);
							Rectangle iconRect = new Rectangle((double)iconBounds.Left, (double)iconBounds.Top, (double)(iconBounds.Left + iconBounds.Width), (double)(iconBounds.Top + iconBounds.Height));
							// The icon tooltip is centred under the icon, 6 pixels below its
							// bottom edge, in control coordinates.
							System.Drawing.Point iconLocation = new System.Drawing.Point((int)(iconRect.X + iconRect.Width / 2d), (int)iconRect.Bottom + context.CellTop + 6);
							context.View.ShowTooltip(context.Row, context.Column, -1, -1, null, toolTip, iconLocation, -1, null);
						}
						else
						{
							Rectangle tipBounds = GetShapeBounds(editingObject, drawing, context.View, context.Row, context.Column, GetDisplayWidth(context.Sheet, context.View, context.View.GetViewportWidth(context.Column, true), context.View.GetViewportHeight(context.Row, true)));
							// The tip's bottom is clamped to the row height, so row height 20 and
							// shape bottom 35 give 20, and the tip appears at CellTop plus 26.
							// Chart tips follow the pointer instead.
							int tipBottom = (int)Math.Min((double)rowHeight, tipBounds.Bottom);
							System.Drawing.Point tipLocation;
							if (chartShape != null)
								tipLocation = localArgs.Location;
							else
								tipLocation = new System.Drawing.Point((int)(tipBounds.X + tipBounds.Width / 2d) + context.CellLeft, tipBottom + context.CellTop + 6);
							context.View.ShowTooltip(context.Row, context.Column, -1, -1, null, toolTip, tipLocation, -1, null);
						}
					}
				}
				else
				{
					context.View.HideTooltipForMouse(null, 200);
				}

				// Any object under the pointer consumes the event, whether or not a tooltip is
				// shown.
				return true;
			}

			// With nothing under the pointer, the previous object gets its leave call. The tooltip
			// is hidden only when that object was an unselected shape with an action.
			if (previous != null)
			{
				ClearActiveObject(context.View, context.Sheet, context.Row, context.Column);
				Shape previousShape = previous as Shape;
				if (previousShape != null && !previousShape.Selected && previousShape.IsAssignedAction())
					context.View.HideTooltipForMouse(null, 200);
			}
		}

		return false;
	}

	/// <summary>
	/// The current object always gets its leave call before it is replaced, even when the same
	/// object is passed again.
	/// </summary>
	private void SetActiveObject(SpreadView view, Worksheet worksheet, DrawingObject drawingObject, int row, int column)
	{
		if (this.activeDrawingObject != null)
			ClearActiveObject(view, worksheet, row, column);

		this.activeDrawingObject = drawingObject;
	}

	/// <summary>
	/// activeDrawingObject must be non-null here, because it is dereferenced without a check. The
	/// leave call gets bounds measured in the object's own worksheet, or Empty when the object is
	/// detached or its sheet lacks an active view or RalraNo.
	/// </summary>
	private void ClearActiveObject(SpreadView view, Worksheet worksheet, int row, int column)
	{
		var activeObject = this.activeDrawingObject;

		Rectangle bounds;
		SheetView sheetView;
		if (activeObject.WorksheetDrawing != null
			&& (sheetView = ((SpreadWorksheetAdapter)activeObject.WorksheetDrawing.Worksheet).ActiveView) != null
			&& sheetView.RalraNo != null)
		{
			// The worksheet argument is replaced by the object's own sheet, so the scale and
			// bounds match where the object lives.
			worksheet = activeObject.WorksheetDrawing.Worksheet;
			bool displayFormulas = worksheet.View.DisplayFormulas;
			WorksheetDrawing drawing = worksheet.Drawing;
			float scale = GetDisplayWidth(worksheet, view, view.GetViewportWidth(column, true), view.GetViewportHeight(row, true));
			// Slicer sheets measure the object with GetDrawingRectangle; other sheets use its
			// anchor points.
			if (worksheet.Type == WorksheetType.SlicerSheet)
				bounds = GetDrawingRectangle(view, view.GetViewportWidth(column, true), view.GetViewportHeight(row, true), null, activeObject, worksheet, false, true, scale);
			else
				bounds = drawing.GetRectangleFromAnchorPoints((IDrawingContext)null, activeObject, displayFormulas, true, scale);
		}
		else
		{
			bounds = Rectangle.Empty;
		}

		var interaction = GetControlKind(activeObject);

		interaction.HandleMouseLeave(view, activeObject, bounds);

		// The field is cleared only after the leave call, which receives the object explicitly.
		this.activeDrawingObject = null;
	}

	/// <summary>
	/// x and y are control coordinates. The result is true when the point falls on the drawing area
	/// of a slicer sheet, or on a non-empty cell bounds result on other sheets.
	/// </summary>
	private bool IsPointOnSelection(SpreadView view, int row, int column, int x, int y)
	{
		Worksheet worksheet = view.GetSheetView().Worksheet;

		if (worksheet.Type == WorksheetType.SlicerSheet)
		{
			var drawing = worksheet.Drawing;
			// On slicer sheets the first shape is cast to GraphicFrame and measured against the
			// visible size of the cell.
			var frame = (GraphicFrame)((IShapes)drawing)[0];

			int left = GetColumnLeft(view, column);
			int top = GetRowTop(view, row);

			int width = GetVisibleColumnWidth(view, column);
			int height = GetVisibleRowHeight(view, row);

			double scale = GetDisplayWidth(worksheet, view, width, height);
			Rectangle bounds = GetDrawingRectangle(view, width, height, null, frame, worksheet, false, true, scale);

			double offsetX;
			double offsetY;
			view.GetViewportOffsets(row, column, out offsetX, out offsetY);

			// The point is moved into drawing space: x 250, offsetX 30 and left 200 test 80.
			return bounds.Contains(x + offsetX - left, y + offsetY - top);
		}

		int cellRow;
		int cellColumn;

		return view.GetCellBounds(row, column, x, y, out cellRow, out cellColumn).IsEmpty == false;
	}
}
#pragma warning restore 1591
