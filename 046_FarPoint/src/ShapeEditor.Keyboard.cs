/// <summary>
/// Handles keyboard input for the drawing objects and shapes of the FarPoint.Win.Spread.RalraNo control.
/// </summary>
internal sealed partial class ShapeEditor
{
	/// <summary>
	/// Gets the drawing object that receives keyboard input, or null if there is none.
	/// </summary>
	/// <returns></returns>
	private GrapeCity.Spreadsheet.Drawing.DrawingObject FindTargetObject()
	{
		// The target is looked up in a fixed order: the object in hoverObject, then a single
		// selected shape returned as a graphic frame, then the one selected child of a lone
		// selected composite frame. If none of these is found, the result is null.
		if (this.hoverObject != null)
		{
			return this.hoverObject;
		}
		GrapeCity.Spreadsheet.Drawing.Shape shape = FarPoint.Win.Spread.SpreadWinUIManager.GetSingleSelectedShape(this.spread.ActiveSheet.Worksheet, true);
		if (shape != null)
		{
			// The frame of the selected chart takes the keys (the chart target hands them to its chart).
			return (GrapeCity.Spreadsheet.Drawing.GraphicFrame)shape;
		}
		// This runs only when the single-shape lookup found nothing. It succeeds only for exactly
		// one selected graphic frame whose graphic object is composite and which has exactly one
		// selected child. Zero or several children fall through to null.
		GrapeCity.Spreadsheet.Drawing.Shape[] selectedDrawingObjects = ((GrapeCity.Spreadsheet.Worksheet)this.spread.ActiveSheet.Worksheet).Drawing.SelectedDrawingObjects;
		if (selectedDrawingObjects != null && selectedDrawingObjects.Length == 1)
		{
			GrapeCity.Spreadsheet.Drawing.GraphicFrame graphicFrame = selectedDrawingObjects[0] as GrapeCity.Spreadsheet.Drawing.GraphicFrame;
			if (graphicFrame != null)
			{
				GrapeCity.Spreadsheet.Drawing.ICompositeShape compositeShape = graphicFrame.GraphicObject as GrapeCity.Spreadsheet.Drawing.ICompositeShape;
				if (compositeShape != null)
				{
					GrapeCity.Spreadsheet.Drawing.Shape[] selectedChilds = compositeShape.GetSelectedChilds();
					if (selectedChilds != null && selectedChilds.Length == 1)
					{
						return selectedChilds[0];
					}
				}
			}
		}
		// Null tells the key handlers to skip the per-object dispatch and use the editor's own key
		// handling.
		return null;
	}

	/// <summary>
	/// Handles a key pressed while drawing objects are selected or edited.
	/// </summary>
	/// <param name="keyData">The key data of the pressed key.</param>
	/// <returns>true if the key was handled; otherwise, false.</returns>
	public bool HandleKeyDown(System.Windows.Forms.Keys keyData)
	{
		FarPoint.Win.Spread.RalraNo ralraNo = this.spread;
		GrapeCity.Spreadsheet.Drawing.WorksheetDrawing drawing = ((GrapeCity.Spreadsheet.Workbook)this.spread.Workbook).ActiveSheet.Drawing;
		ViewInteractionBase interaction;
		// Per-object dispatch runs only when hoverObject is null, or when it is a chart object
		// while a chart is being edited. Otherwise the key goes straight to the editor's own
		// handling below.
		GrapeCity.Spreadsheet.Drawing.DrawingObject currentObject = this.hoverObject;
		if (currentObject == null || (currentObject is GrapeCity.Spreadsheet.Charts.ChartObject && this.CurrentInteraction == ShapeInteraction.ChartEditing))
		{
			GrapeCity.Spreadsheet.Drawing.DrawingObject drawingObject;
			// With no hovered object, FindTargetObject supplies the target. A hovered chart in
			// chart editing is used as it is.
			if ((drawingObject = currentObject) == null)
			{
				drawingObject = this.FindTargetObject();
			}
			if (drawingObject != null)
			{
				interaction = this.ResolveTargetKind(drawingObject);
				// ProcessCharKey takes keyData by ref, so the Escape test below sees the key as
				// the target left it.
				if (interaction != null && interaction.ProcessCharKey(this.spread.GetRootWorkbook(), drawingObject, ref keyData))
				{
					// An Escape taken by the chart while chart editing also ends the shape edit,
					// so the editor leaves the ChartEditing state.
					if (keyData == System.Windows.Forms.Keys.Escape && this.CurrentInteraction == ShapeInteraction.ChartEditing)
					{
						this.FinishShapeEdit(true);
					}
					return true;
				}
			}
		}
		// While points are being edited, every key is consumed here and the key switch below is
		// never reached.
		if (this.CurrentInteraction == ShapeInteraction.EditingPoints)
		{
			if (keyData == System.Windows.Forms.Keys.Escape)
			{
				this.FinishShapeEdit(true);
			}
			else if ((this.AdjustModifiers & GrapeCity.Spreadsheet.Commands.AdjustEditingShapeTypes.CornerShapeByEndpoint) != 0 || (this.AdjustModifiers & GrapeCity.Spreadsheet.Commands.AdjustEditingShapeTypes.AdjustShapeEditingPoints) != 0)
			{
				// The shape is invalidated before and after the flags change, so both the old and
				// the new preview are repainted. HandleKeyUp clears these same flags when the keys
				// are released.
				FarPoint.Win.Spread.SpreadView spreadView2 = this.spread.ActiveView;
				this.InvalidateShape(spreadView2, ((GrapeCity.Spreadsheet.Workbook)this.spread.Workbook).ActiveSheet, drawing.ShapeEditingData.Shape);
				// Shift adds RestrictShapeAngle, Control adds KeepCenterPointOfShape and Alt adds
				// RestrictShapeDisplay. Flags are only added here, never removed.
				if ((keyData & System.Windows.Forms.Keys.Shift) == System.Windows.Forms.Keys.Shift)
				{
					this.AdjustModifiers |= GrapeCity.Spreadsheet.Commands.AdjustEditingShapeTypes.RestrictShapeAngle;
				}
				if ((keyData & System.Windows.Forms.Keys.Control) == System.Windows.Forms.Keys.Control)
				{
					this.AdjustModifiers |= GrapeCity.Spreadsheet.Commands.AdjustEditingShapeTypes.KeepCenterPointOfShape;
				}
				if ((keyData & System.Windows.Forms.Keys.Alt) == System.Windows.Forms.Keys.Alt)
				{
					this.AdjustModifiers |= GrapeCity.Spreadsheet.Commands.AdjustEditingShapeTypes.RestrictShapeDisplay;
				}
				this.InvalidateShape(spreadView2, ((GrapeCity.Spreadsheet.Workbook)this.spread.Workbook).ActiveSheet, drawing.ShapeEditingData.Shape);
			}
			return true;
		}
		// Cases match the whole key value with its modifiers. For example, Control+Shift+Tab
		// matches none of them and goes straight to the modifier handling after the switch.
		switch (keyData)
		{
			case System.Windows.Forms.Keys.Tab:
			case System.Windows.Forms.Keys.Shift | System.Windows.Forms.Keys.Tab:
				// Tab is handled only while drawing objects are selected. Otherwise it breaks out
				// and the method returns true only when annotating.
				if (drawing.ContainsSelectedDrawingObjects)
				{
					// Shape editing and cropping are stopped before the selection moves, so no
					// edit stays attached to a shape that is no longer selected.
					if (drawing.ShapeEditingData != null)
					{
						drawing.StopEditingShape();
						this.StopCropping(true);
					}
					// While IsPendingUpdate is set, the selection is not cycled, but the key is
					// still consumed.
					if (!this.IsPendingUpdate)
					{
						// The selection is cycled when the drawing holds more than one object, or
						// when the first selected entry is null or a composite shape. A single
						// plain shape keeps its selection.
						if (((GrapeCity.Spreadsheet.Drawing.IShapes)drawing).Count > 1 || drawing.SelectedDrawingObjects[0] == null || drawing.SelectedDrawingObjects[0] is GrapeCity.Spreadsheet.Drawing.ICompositeShape)
						{
							// The earlier suppression value is saved and restored instead of being
							// reset to false. This keeps any suppression set by a caller in effect
							// after the cycle.
							bool flag = this.spread.suppressDrawingSelectionChange;
							this.spread.suppressDrawingSelectionChange = true;
							// The first argument is true without Shift, so Tab moves forward and
							// Shift+Tab moves backward.
							drawing.SelectNextDrawingObject((keyData & System.Windows.Forms.Keys.Shift) == 0, true, true);
							this.spread.suppressDrawingSelectionChange = flag;
							// The formula text box is refreshed to match the newly selected
							// object.
							this.spread.ActiveView.UpdateFormulaTextBox(false);
						}
					}
					return true;
				}
				break;
			case System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.A:
				if (drawing.ContainsSelectedDrawingObjects)
				{
					// Control+A is swallowed while a picture is being cropped. Any other shape
					// edit is stopped before every drawing object is selected. After selecting,
					// control goes on to the modifier handling below, where the Control bit is
					// seen.
					GrapeCity.Spreadsheet.Drawing.ShapeEditingData shapeEditingData3 = drawing.ShapeEditingData;
					if (shapeEditingData3 != null)
					{
						if (shapeEditingData3.EditingType == GrapeCity.Spreadsheet.Drawing.ShapeEditingData.ShapeEditingType.Crop)
						{
							return true;
						}
						drawing.StopEditingShape();
					}
					drawing.SelectAll(true, true);
				}
				break;
			case System.Windows.Forms.Keys.Escape:
				{
					// Cases that set clearSelection continue to the shared selection-clearing code
					// after the inner switch. Interactions not listed there leave it false and
					// break.
					bool clearSelection = false;
					switch (this.CurrentInteraction)
					{
						case ShapeInteraction.Resizing:
						case ShapeInteraction.Moving:
						case ShapeInteraction.EditingPoints:
						case ShapeInteraction.Rotating:
						case ShapeInteraction.Adjusting:
							// Escape during a resize with text editing allowed ends the edit. It
							// goes on to clear the selection only when
							// SelectionRectangleAction.isAutoShapeDefault is set.
							if (this.CurrentInteraction == ShapeInteraction.Resizing && this.AllowsTextEdit)
							{
								this.FinishShapeEdit(true);
								if (!this.SelectionRectangleAction.isAutoShapeDefault)
								{
									return true;
								}
								clearSelection = true;
								break;
							}
							// For the other pointer interactions, the edit is finished only when
							// something is selected. Escape is consumed either way.
							if (drawing.ContainsSelectedDrawingObjects)
							{
								this.FinishShapeEdit(true);
							}
							return true;
						case ShapeInteraction.Annotating:
							// Escape in annotation mode commits the annotation, passing whether it
							// was changed.
							this.CommitEdit(this.isDirty);
							return true;
						case ShapeInteraction.None:
							// With no interaction but an active crop, Escape only ends the crop.
							// Any other state goes on to clearing the selection.
							if (drawing.ShapeEditingData != null)
							{
								GrapeCity.Spreadsheet.Drawing.ShapeEditingData.ShapeEditingType editingType = drawing.ShapeEditingData.EditingType;
								if (editingType == GrapeCity.Spreadsheet.Drawing.ShapeEditingData.ShapeEditingType.Crop)
								{
									this.StopCropping(true);
									return true;
								}
							}
							clearSelection = true;
							break;
						case ShapeInteraction.Connecting:
							this.FinishShapeEdit(true);
							return true;
					}
					// Each press of Escape undoes one layer. The first matching state is ended:
					// rectangle selection, text edit, formula edit, shape editing, pending update,
					// and only then the selection itself.
					if (clearSelection)
					{
						if (this.AllowsTextEdit)
						{
							// Replaying the mouse move recomputes hover feedback for the current
							// cursor position now that the rectangle selection has ended.
							this.EndRectangleSelection(true);
							this.spread.ActiveView.ReplayMouseMove();
							return true;
						}
						if (drawing.ContainsSelectedDrawingObjects)
						{
							if (this.IsPendingUpdate)
							{
								this.EndTextEdit(this.spread.ActiveView, true);
							}
							else if (this.IsFormulaEditing)
							{
								this.EndFormulaEdit(this.spread.ActiveView, true);
							}
							else if (drawing.ShapeEditingData != null)
							{
								drawing.StopEditingShape();
							}
							else if (this.HasPendingUpdate)
							{
								this.ClearEditingShape();
							}
							else
							{
								bool deselectAll = true;
								GrapeCity.Spreadsheet.Drawing.Shape[] shapes = GetSelectedShapes(drawing.SelectedDrawingObjects, true);
								// With the enhanced chart engine and a single selected chart,
								// Escape first deselects a chart element. All drawings are
								// deselected only when DeselectChartElement returns false.
								if (shapes.Length == 1 && shapes[0].Type == GrapeCity.Spreadsheet.Drawing.ShapeType.Chart && ralraNo.Features.EnhancedChartEngine)
								{
									this.InvalidateShape(ralraNo.ActiveView2, drawing.Worksheet, shapes[0]);
									GrapeCity.Spreadsheet.Charts.ChartObject chartObject = ((GrapeCity.Spreadsheet.Drawing.GraphicFrame)shapes[0]).GraphicObject as GrapeCity.Spreadsheet.Charts.ChartObject;
									if (chartObject != null)
									{
										deselectAll = !chartObject.DeselectChartElement();
									}
								}
								if (deselectAll)
								{
									this.DeselectAllDrawings(ralraNo, drawing);
								}
							}
							return true;
						}
					}
					break;
				}
			case System.Windows.Forms.Keys.Enter:
			case System.Windows.Forms.Keys.Shift | System.Windows.Forms.Keys.Enter:
			// Shift+Escape is grouped with the Enter variants, so it is consumed only in
			// annotation mode, where it commits the annotation.
			case System.Windows.Forms.Keys.Shift | System.Windows.Forms.Keys.Escape:
			case System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Enter:
			case System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Shift | System.Windows.Forms.Keys.Enter:
			case System.Windows.Forms.Keys.Alt | System.Windows.Forms.Keys.Enter:
			case System.Windows.Forms.Keys.Alt | System.Windows.Forms.Keys.Shift | System.Windows.Forms.Keys.Enter:
			case System.Windows.Forms.Keys.Alt | System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Enter:
			case System.Windows.Forms.Keys.Alt | System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Shift | System.Windows.Forms.Keys.Enter:
				if (this.CurrentInteraction == ShapeInteraction.Annotating)
				{
					this.CommitEdit(this.isDirty);
					return true;
				}
				break;
			// Control+1 opens a format dialog only when exactly one object is selected and it is a
			// cell note or a control shape. Other types fall through unhandled.
			case System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.D1:
				GrapeCity.Spreadsheet.Drawing.Shape[] selectedDrawingObjects = ((GrapeCity.Spreadsheet.Workbook)this.spread.Workbook).ActiveSheet.Drawing.SelectedDrawingObjects;
				if (selectedDrawingObjects != null && selectedDrawingObjects.Length == 1)
				{
					GrapeCity.Spreadsheet.Drawing.Shape shape2 = selectedDrawingObjects[0];
					switch (shape2.Type)
					{
						case GrapeCity.Spreadsheet.Drawing.ShapeType.CellNote:
							{
								// The last tab used is passed in and written back after the modal
								// dialog closes, so the next opening starts on the same tab.
								FarPoint.Win.Spread.FormatCells formatCells = new FarPoint.Win.Spread.FormatCells(((GrapeCity.Spreadsheet.Workbook)this.spread.Workbook).ActiveSheet, (GrapeCity.Spreadsheet.Drawing.CellNote)shape2, false, this.spread.LastFormatCellsTab);
								formatCells.ShowDialog();
								this.spread.LastFormatCellsTab = formatCells.SelectedTab;
								return true;
							}
						case GrapeCity.Spreadsheet.Drawing.ShapeType.ControlShape:
							FarPoint.Win.Spread.Dialogs.BuiltInDialogs.FormatControl(this.spread, shape2);
							return true;
					}
				}
				break;
			// For a lone selected slicer, Alt+S toggles multi-select and repaints it, and Alt+C
			// clears all filters of its cache. The key is not consumed and goes on to the modifier
			// handling.
			case System.Windows.Forms.Keys.Alt | System.Windows.Forms.Keys.C:
			case System.Windows.Forms.Keys.Alt | System.Windows.Forms.Keys.S:
				{
					if (drawing.SelectedDrawingObjectCount == 1)
					{
						GrapeCity.Spreadsheet.Drawing.Shape shape3 = drawing.SelectedDrawingObjects[0];
						GrapeCity.Spreadsheet.Drawing.GraphicFrame graphicFrame = shape3 as GrapeCity.Spreadsheet.Drawing.GraphicFrame;
						if (graphicFrame != null)
						{
							GrapeCity.Spreadsheet.Slicers.Slicer slicer = graphicFrame.GraphicObject as GrapeCity.Spreadsheet.Slicers.Slicer;
							if (slicer != null)
							{
								if (keyData == (System.Windows.Forms.Keys.Alt | System.Windows.Forms.Keys.S))
								{
									slicer.MultiSelect = !slicer.MultiSelect;
									this.InvalidateShape(this.spread.ActiveView, drawing.Worksheet, shape3);
								}
								else
								{
									slicer.SlicerCache.ClearAllFilters();
								}
							}
						}
					}
					break;
				}
		}
		// The modifier bits are read from keyData, so a plain letter key sets none of them. This
		// second stage reacts to modifiers in the current interaction.
		bool flag2 = (keyData & System.Windows.Forms.Keys.Alt) == System.Windows.Forms.Keys.Alt;
		bool flag3 = (keyData & System.Windows.Forms.Keys.Control) == System.Windows.Forms.Keys.Control;
		bool flag4 = (keyData & System.Windows.Forms.Keys.Shift) == System.Windows.Forms.Keys.Shift;
		switch (this.CurrentInteraction)
		{
			case ShapeInteraction.Annotating:
				// Shift during freeform annotation redraws the stroke at the cursor, but only when
				// no mouse button is down.
				if (flag4)
				{
					if (this.annotationMode == FarPoint.Win.Spread.AnnotationMode.Freeform && System.Windows.Forms.Control.MouseButtons == System.Windows.Forms.MouseButtons.None)
					{
						this.RedrawAtCursor();
					}
				}
				break;
			case ShapeInteraction.Resizing:
				{
					// While resizing, Control turns on PreserveAspect. Shift or Alt replays a
					// mouse move so the preview is recomputed with the new modifiers. Every resize
					// key is consumed, but with none of the three modifiers the case breaks out
					// early.
					bool flag5 = flag4 || flag2;
					if (!flag3 && !flag5)
					{
						break;
					}
					if (flag3)
					{
						this.PreserveAspect = true;
						if (drawing.ShapeEditingData != null)
						{
							GrapeCity.Spreadsheet.Drawing.ShapeEditingData.ShapeEditingType shapeEditingData2 = drawing.ShapeEditingData.EditingType;
							// During a crop, the crop preview is rebuilt at once using the zoom
							// scale of the root view at the active cell.
							if (shapeEditingData2 == GrapeCity.Spreadsheet.Drawing.ShapeEditingData.ShapeEditingType.Crop)
							{
								FarPoint.Win.Spread.SpreadView rootSpreadView = ralraNo.GetRootWorkbook();
								this.ApplyResizePreview(this.PreserveAspect, this.GetZoomScale(drawing.Worksheet, rootSpreadView, this.GetViewportWidth(rootSpreadView, this.ActiveColumn), this.GetViewportHeight(rootSpreadView, this.ActiveRow)));
							}
						}
						// RestoreSizeOnCancel is called with true and then false only when there
						// is no resize anchor and neither Shift nor Alt is held.
						if (this.resizeAnchor == GrapeCity.Spreadsheet.Drawing.ResizeAnchor.None && !flag5)
						{
							this.RestoreSizeOnCancel(true);
							this.RestoreSizeOnCancel(false);
						}
					}
					if (flag5)
					{
						FarPoint.Win.Spread.SpreadView spreadView3 = ralraNo.ActiveView;
						// The cursor position is converted from screen to client coordinates. It
						// is sent as a synthetic event carrying the current buttons, a click count
						// of 1 and a delta of 0.
						System.Drawing.Point point = ralraNo.PointToClient(System.Windows.Forms.Cursor.Position);
						this.ProcessMouseMove(spreadView3, spreadView3.GetActiveRowPaneIndex(), spreadView3.GetActiveColumnPaneIndex(), drawing.Worksheet, new System.Windows.Forms.MouseEventArgs(System.Windows.Forms.Control.MouseButtons, 1, point.X, point.Y, 0));
					}
					return true;
				}
			case ShapeInteraction.Moving:
				// Control while moving marks a pending drag and consumes the key.
				if (flag3)
				{
					if (this.resizeAnchor == GrapeCity.Spreadsheet.Drawing.ResizeAnchor.None)
					{
						this.RestoreSizeOnCancel(true);
						this.RestoreSizeOnCancel(false);
					}
					this.hasPendingDrag = true;
					return true;
				}
				break;
			case ShapeInteraction.None:
				// Control with no interaction refreshes the view through the UI manager when no
				// mouse button is down. The pending drag is marked whether or not a button is
				// held.
				if (flag3)
				{
					if (System.Windows.Forms.Control.MouseButtons == System.Windows.Forms.MouseButtons.None)
					{
						FarPoint.Win.Spread.SpreadWinUIManager uiManager = (FarPoint.Win.Spread.SpreadWinUIManager)((GrapeCity.Spreadsheet.WorkbookBase)this.spread.Workbook).WorkbookSet.UIManager;
						if (uiManager != null)
						{
							uiManager.RefreshSpreadView(this.spread);
						}
					}
					this.hasPendingDrag = true;
				}
				break;
			default:
				if (flag3)
				{
					this.hasPendingDrag = true;
				}
				break;
		}
		// Keys that reach here count as handled only in annotation mode.
		return this.CurrentInteraction == ShapeInteraction.Annotating;
	}

	/// <summary>
	/// Lets the drawing object that receives keyboard input handle a key before the control does.
	/// </summary>
	/// <param name="e">A System.Windows.Forms.KeyEventArgs that contains the event data.</param>
	/// <returns>true if the key was handled; otherwise, false.</returns>
	public bool PreProcessKey(System.Windows.Forms.KeyEventArgs e)
	{
		// The drawing object gets the key first only when hoverObject is null. Any change
		// ProcessKeyDown makes to the local key copy is not written back to the event.
		if (this.hoverObject == null)
		{
			GrapeCity.Spreadsheet.Drawing.DrawingObject drawingObject = this.FindTargetObject();
			if (drawingObject != null)
			{
				ViewInteractionBase interaction = this.ResolveTargetKind(drawingObject);
				System.Windows.Forms.Keys keys = e.KeyData;
				if (interaction != null && interaction.ProcessKeyDown(this.spread.GetRootWorkbook(), drawingObject, ref keys))
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Handles the KeyUp event.
	/// </summary>
	/// <param name="e">A System.Windows.Forms.KeyEventArgs that contains the event data.</param>
	public bool HandleKeyUp(System.Windows.Forms.KeyEventArgs e)
	{
		// ProcessKeyUp takes this value by ref, so the modifier checks below use the key as the
		// target left it.
		System.Windows.Forms.Keys keys = e.KeyData;
		if (this.hoverObject == null)
		{
			GrapeCity.Spreadsheet.Drawing.DrawingObject drawingObject = this.FindTargetObject();
			if (drawingObject != null)
			{
				ViewInteractionBase interaction = this.ResolveTargetKind(drawingObject);
				if (interaction != null && interaction.ProcessKeyUp(this.spread.GetRootWorkbook(), drawingObject, ref keys))
				{
					return true;
				}
			}
		}
		// Releasing Control clears the pending drag, then undoes the Control effects of the
		// current interaction.
		if ((keys & System.Windows.Forms.Keys.ControlKey) == System.Windows.Forms.Keys.ControlKey)
		{
			this.hasPendingDrag = false;
			switch (this.CurrentInteraction)
			{
				case ShapeInteraction.Resizing:
					// PreserveAspect is turned off and any crop preview is rebuilt without it,
					// reversing the Control handling in HandleKeyDown.
					this.RestoreSizeOnCancel(false);
					this.PreserveAspect = false;
					GrapeCity.Spreadsheet.Worksheet activeSheet = ((GrapeCity.Spreadsheet.Workbook)this.spread.Workbook).ActiveSheet;
					GrapeCity.Spreadsheet.Drawing.WorksheetDrawing drawing = activeSheet.Drawing;
					if (drawing.ShapeEditingData != null && drawing.ShapeEditingData.EditingType == GrapeCity.Spreadsheet.Drawing.ShapeEditingData.ShapeEditingType.Crop)
					{
						FarPoint.Win.Spread.SpreadView rootSpreadView = this.spread.GetRootWorkbook();
						this.ApplyResizePreview(this.PreserveAspect, this.GetZoomScale(activeSheet, rootSpreadView, this.GetViewportWidth(rootSpreadView, this.ActiveColumn), this.GetViewportHeight(rootSpreadView, this.ActiveRow)));
					}
					if (this.hasPendingDrag)
					{
						this.RestoreSizeOnCancel(true);
						this.RestoreSizeOnCancel(false);
						return true;
					}
					break;
				case ShapeInteraction.Moving:
					// Releasing Control while moving consumes the key.
					this.RestoreSizeOnCancel(true);
					this.hasPendingDrag = false;
					this.RestoreSizeOnCancel(false);
					return true;
				case ShapeInteraction.None:
					// With no interaction, isDirty is cleared unless the right mouse button is
					// held.
					if (this.isDirty && (System.Windows.Forms.Control.MouseButtons & System.Windows.Forms.MouseButtons.Right) == 0)
					{
						this.isDirty = false;
					}
					break;
			}
		}
		// Releasing Shift replays a mouse move while resizing, or redraws a freeform annotation at
		// the cursor when no button is down. This mirrors the Shift handling on key down.
		if ((keys & System.Windows.Forms.Keys.ShiftKey) == System.Windows.Forms.Keys.ShiftKey)
		{
			if (this.CurrentInteraction == ShapeInteraction.Resizing)
			{
				FarPoint.Win.Spread.RalraNo ralraNo = this.spread;
				FarPoint.Win.Spread.SpreadView spreadView = ralraNo.ActiveView;
				System.Drawing.Point point = ralraNo.PointToClient(System.Windows.Forms.Cursor.Position);
				this.ProcessMouseMove(spreadView, spreadView.GetActiveRowPaneIndex(), spreadView.GetActiveColumnPaneIndex(), this.spread.ActiveSheet.Worksheet, new System.Windows.Forms.MouseEventArgs(System.Windows.Forms.Control.MouseButtons, 1, point.X, point.Y, 0));
			}
			else if (this.CurrentInteraction == ShapeInteraction.Annotating && this.annotationMode == FarPoint.Win.Spread.AnnotationMode.Freeform && System.Windows.Forms.Control.MouseButtons == System.Windows.Forms.MouseButtons.None)
			{
				this.RedrawAtCursor();
			}
		}
		// These branches clear the flags HandleKeyDown set. ShiftKey clears RestrictShapeAngle,
		// ControlKey clears KeepCenterPointOfShape and Menu, the Alt key, clears
		// RestrictShapeDisplay. The shape is invalidated on both sides of the change.
		if (this.CurrentInteraction == ShapeInteraction.EditingPoints && ((this.AdjustModifiers & GrapeCity.Spreadsheet.Commands.AdjustEditingShapeTypes.CornerShapeByEndpoint) != 0 || (this.AdjustModifiers & GrapeCity.Spreadsheet.Commands.AdjustEditingShapeTypes.AdjustShapeEditingPoints) != 0))
		{
			FarPoint.Win.Spread.SpreadView spreadView2 = this.spread.ActiveView;
			GrapeCity.Spreadsheet.Worksheet activeSheet2 = ((GrapeCity.Spreadsheet.Workbook)this.spread.Workbook).ActiveSheet;
			GrapeCity.Spreadsheet.Drawing.WorksheetDrawing drawing2 = activeSheet2.Drawing;
			this.InvalidateShape(spreadView2, activeSheet2, drawing2.ShapeEditingData.Shape);
			if ((keys & System.Windows.Forms.Keys.ShiftKey) == System.Windows.Forms.Keys.ShiftKey)
			{
				this.AdjustModifiers &= ~GrapeCity.Spreadsheet.Commands.AdjustEditingShapeTypes.RestrictShapeAngle;
			}
			if ((keys & System.Windows.Forms.Keys.ControlKey) == System.Windows.Forms.Keys.ControlKey)
			{
				this.AdjustModifiers &= ~GrapeCity.Spreadsheet.Commands.AdjustEditingShapeTypes.KeepCenterPointOfShape;
			}
			if ((keys & System.Windows.Forms.Keys.Menu) == System.Windows.Forms.Keys.Menu)
			{
				this.AdjustModifiers &= ~GrapeCity.Spreadsheet.Commands.AdjustEditingShapeTypes.RestrictShapeDisplay;
			}
			this.InvalidateShape(spreadView2, activeSheet2, drawing2.ShapeEditingData.Shape);
		}
		// A key release counts as handled whenever any interaction is in progress.
		return this.CurrentInteraction != ShapeInteraction.None;
	}

	/// <summary>
	/// Updates the source image rectangle of the picture being cropped while it is resized or moved.
	/// </summary>
	/// <param name="preserveAspect">Indicates if the aspect ratio is kept while resizing.</param>
	/// <param name="zoomFactor">The factor used to measure the move offset.</param>
	private void ApplyResizePreview(bool preserveAspect, double zoomFactor)
	{
		GrapeCity.Spreadsheet.Worksheet activeSheet = ((GrapeCity.Spreadsheet.Workbook)this.spread.Workbook).ActiveSheet;
		GrapeCity.Spreadsheet.Drawing.WorksheetDrawing drawing = activeSheet.Drawing;
		// ShapeEditingData must exist and hold a picture, otherwise this cast fails.
		GrapeCity.Spreadsheet.Drawing.Picture picture = (GrapeCity.Spreadsheet.Drawing.Picture)(object)drawing.ShapeEditingData.Shape;
		// In the mouse-down editing state, the bounds rectangle (CropStart) is the one changed.
		// Otherwise the source image rectangle (CropEnd) is changed.
		bool flag = drawing.ShapeEditingData.ProcessingState == (int)GrapeCity.Spreadsheet.Drawing.ShapeEditingData.EditingProcessingState.EditingMouseDown;
		GrapeCity.Drawing.Rectangle rectangle = this.CropStart;
		GrapeCity.Drawing.Rectangle rectangle2 = this.CropEnd;
		// Right-to-left layout reverses horizontal movement, except on chart sheets.
		bool flag2 = this.spread.GetRootWorkbook().IsRightToLeftLayout() && ((GrapeCity.Spreadsheet.ISheet)activeSheet).Type != GrapeCity.Spreadsheet.WorksheetType.ChartSheet;
		if (this.CurrentInteraction == ShapeInteraction.Resizing)
		{
			// Both rectangles are unmirrored before resizing and mirrored again afterwards. This
			// works because mirroring twice restores the rectangle, so the resize runs in
			// unflipped space.
			this.MirrorRectangle(((GrapeCity.Spreadsheet.Drawing.Shape)picture).HorizontalFlip, ((GrapeCity.Spreadsheet.Drawing.Shape)picture).VerticalFlip, ref rectangle, ref rectangle2);
			GrapeCity.Drawing.Size size = this.ResizeRatio;
			GrapeCity.Drawing.Rectangle currentRect = (flag ? rectangle : rectangle2);
			GrapeCity.Spreadsheet.Drawing.DrawingObject drawingObject = (flag ? drawing.ShapeEditingData.Shape : drawing.ShapeEditingData.SourceImage);
			// The lock-aspect-ratio setting applies only when the source image is resized, not
			// when the bounds are.
			size = drawing.GetReSizeRatio(drawingObject, this.resizeAnchor2, ref size, !flag && ((GrapeCity.Spreadsheet.Drawing.Shape)(object)drawingObject).LockAspectRatio);
			currentRect = drawing.GetPreviewResizeRectangle(drawingObject, drawingObject, currentRect, this.resizeAnchor2, size, preserveAspect, false);
			if (flag)
			{
				rectangle = currentRect;
			}
			else
			{
				rectangle2 = currentRect;
			}
			this.MirrorRectangle(((GrapeCity.Spreadsheet.Drawing.Shape)picture).HorizontalFlip, ((GrapeCity.Spreadsheet.Drawing.Shape)picture).VerticalFlip, ref rectangle, ref rectangle2);
		}
		else if (this.CurrentInteraction == ShapeInteraction.Moving)
		{
			// The offset is adjusted in this order: right-to-left negation, rotation back by the
			// negative of the shape's rotation, then the flips. For example, a horizontally
			// flipped, unrotated picture turns an offset of (5, 0) into (-5, 0).
			GrapeCity.Drawing.Size size2 = this.MeasureMoveOffset(drawing, picture, this.pendingSize, zoomFactor, false);
			double num = size2.Width;
			double num2 = size2.Height;
			double rotation = ((GrapeCity.Spreadsheet.Drawing.Shape)picture).Rotation;
			if (flag2)
			{
				num = 0.0 - num;
			}
			if (rotation != 0.0)
			{
				GrapeCity.Drawing.Point origin = new GrapeCity.Drawing.Point();
				GrapeCity.Drawing.Point offset = new GrapeCity.Drawing.Point(num, num2);
				this.RotatePoint(0.0 - rotation, ref offset, ref origin);
				num = offset.X;
				num2 = offset.Y;
			}
			if (((GrapeCity.Spreadsheet.Drawing.Shape)picture).HorizontalFlip)
			{
				num = 0.0 - num;
			}
			if (((GrapeCity.Spreadsheet.Drawing.Shape)picture).VerticalFlip)
			{
				num2 = 0.0 - num2;
			}
			// In the mouse-down state, the source rectangle moves by the negated offset. Otherwise
			// it moves by the offset.
			if (flag)
			{
				rectangle2.Offset(0.0 - num, 0.0 - num2);
			}
			else
			{
				rectangle2.Offset(num, num2);
			}
		}
		// The source rectangle is stored relative to the top-left of the bounds. For example,
		// bounds at (100, 50) and a source at (120, 60) give (20, 10).
		rectangle2.Offset(0.0 - rectangle.X, 0.0 - rectangle.Y);
		drawing.ShapeEditingData.SourceImageRect = rectangle2;
		// The cached painting layout is cleared so the next paint uses the new source rectangle.
		drawing.ClearCachePaintingLayout(picture, true, false, false);
	}

	/// <summary>
	/// Mirrors the source rectangle around the center of the bounds for a flipped picture.
	/// </summary>
	/// <param name="flipHorizontal">Indicates if the picture is flipped horizontally.</param>
	/// <param name="flipVertical">Indicates if the picture is flipped vertically.</param>
	/// <param name="bounds">The bounds whose center is used.</param>
	/// <param name="sourceRect">The rectangle that is mirrored.</param>
	/// <param name="reserved">Not used.</param>
	private void MirrorRectangle(bool flipHorizontal, bool flipVertical, ref GrapeCity.Drawing.Rectangle bounds, ref GrapeCity.Drawing.Rectangle sourceRect, bool reserved = false)
	{
		// Each flag reflects sourceRect about the center of bounds; width and height stay the
		// same. For example, bounds at X 0 with width 100 give a center of 50. A source spanning
		// 10 to 30 then gives Min(10 + 80, 30 + 40) = 70, so it becomes 70 to 90.
		if (flipHorizontal)
		{
			double num = bounds.X + bounds.Width / 2.0;
			sourceRect.X = System.Math.Min(sourceRect.X + (num - sourceRect.X) * 2.0, sourceRect.Right + (num - sourceRect.Right) * 2.0);
		}
		if (flipVertical)
		{
			double num2 = bounds.Y + bounds.Height / 2.0;
			sourceRect.Y = System.Math.Min(sourceRect.Y + (num2 - sourceRect.Y) * 2.0, sourceRect.Bottom + (num2 - sourceRect.Bottom) * 2.0);
		}
	}

	/// <summary>
	/// Updates the free-form drawing at the current mouse position.
	/// </summary>
	private void RedrawAtCursor()
	{
		// The mouse position is converted to client coordinates and sent with no buttons and a
		// click count of 0, at the active row and column.
		System.Drawing.Point point = this.spread.PointToClient(System.Windows.Forms.Control.MousePosition);
		this.UpdateFreeFormDrawing(this.spread.ActiveView, this.ActiveRow, this.ActiveColumn, ((GrapeCity.Spreadsheet.Workbook)this.spread.Workbook).ActiveSheet, new System.Windows.Forms.MouseEventArgs(System.Windows.Forms.MouseButtons.None, 0, point.X, point.Y, 0));
	}
}
