internal sealed partial class SheetDrawingController
{
		/// <summary>
		/// Tracks which shape the pointer is over while a connector end is dragged, keeps that
		/// shape's outline repainted as the current connection target, and snaps the ref point onto
		/// a nearby connection site. snapX/snapY come in as the pointer position and leave either
		/// unchanged or moved onto a site; chartTargetIndex is left at the matched site index, or
		/// -1 when no site is close enough.
		/// </summary>
		private void UpdateConnectionHover(FarPoint.Win.Spread.SpreadView spreadView, int rowViewport, int columnViewport, GrapeCity.Spreadsheet.Worksheet worksheet, int hitX, int hitY, float zoom, ref int snapX, ref int snapY)
		{
			// The hit test may land on a nested part, so FindShapeAncestor walks up to the
			// enclosing shape that owns connection sites.
			GrapeCity.Spreadsheet.Drawing.HitTestInfo hitTestInfo = this.HitTestWorksheet(spreadView, rowViewport, columnViewport, worksheet, hitX, hitY);
			GrapeCity.Spreadsheet.Drawing.Shape target = this.FindShapeAncestor(hitTestInfo.Target);
			if (target != null)
			{
				// Connectors can't be connection targets, and a selected shape is only considered
				// when CanHitTest is set. Every case rejected here or by the legacy check below
				// falls through to the block at the end that clears any earlier highlight.
				if (!(target is GrapeCity.Spreadsheet.Drawing.ConnectionShape) && (!target.Selected || this.CanHitTest))
				{
					if (!((GrapeCity.Spreadsheet.Drawing.DrawingObject)target).IsLegacy)
					{
						// The chart container decides which chart, if any, limits the search. By
						// default the scope is the chart holding the object being edited (null
						// outside chart editing).
						GrapeCity.Spreadsheet.Drawing.Shape chartContainer = worksheet.Drawing.GetChartContainer();
						GrapeCity.Spreadsheet.Drawing.Shape shape = (this.editingObject != null) ? this.editingObject.FindChartShape(false) : null;
						// With CanHitTest, the scope widens to the sheet's chart container when
						// adding to a chart, when the hovered shape is that container or sits
						// inside it while nothing is being edited, or on a chart sheet.
						if (this.CanHitTest && chartContainer != null && (this.rectangleSelectAction.addToChart || (this.editingObject == null && (chartContainer == target || chartContainer == ((GrapeCity.Spreadsheet.Drawing.DrawingObject)target).FindChartShape(false))) || ((GrapeCity.Spreadsheet.ISheet)worksheet).Type == GrapeCity.Spreadsheet.WorksheetType.ChartSheet))
						{
							shape = chartContainer;
						}
						GrapeCity.Spreadsheet.Drawing.Shape targetChart = ((GrapeCity.Spreadsheet.Drawing.DrawingObject)target).FindChartShape(false);
						// A shape outside the current chart scope can't be a target. On a chart
						// sheet with CanHitTest, a plain Shape is also refused even when the
						// scopes match.
						if (shape != targetChart || (this.CanHitTest && ((GrapeCity.Spreadsheet.ISheet)worksheet).Type == GrapeCity.Spreadsheet.WorksheetType.ChartSheet && target.Type == GrapeCity.Spreadsheet.Drawing.ShapeType.Shape))
						{
							// Repainting the old target's root without highlight removes its hover
							// outline before the reference is dropped.
							if (this.chartTarget != null)
							{
								this.PaintObjectInCells(spreadView, rowViewport, columnViewport, worksheet, this.chartTarget.Root, false, false);
								this.chartTarget = null;
								this.chartTargetIndex = -1;
							}
						}
						else
						{
							// The bounds are computed in the same zoomed view coordinates as
							// snapX/snapY, so site locations can be compared with the pointer
							// directly.
							GrapeCity.Drawing.Rectangle rectangle = this.GetShapeBounds(target, worksheet.Drawing, spreadView, rowViewport, columnViewport, zoom);
							// Only a change of target repaints: the old root without highlight,
							// then the new one. Hovering over the same shape doesn't repaint on
							// every move.
							if (target != this.chartTarget)
							{
								if (this.chartTarget != null)
								{
									this.PaintObjectInCells(spreadView, rowViewport, columnViewport, worksheet, this.chartTarget.Root, false, false);
								}
								this.chartTarget = target;
								this.PaintObjectInCells(spreadView, rowViewport, columnViewport, worksheet, this.chartTarget.Root, false, false);
							}
							// The index is reset on each move, so a site only stays matched while
							// the pointer stays within range of it.
							this.chartTargetIndex = -1;
							GrapeCity.Spreadsheet.Drawing.IShapeConnectionSites shapeConnectionSites = target;
							// Sites are scanned from the last index down and the first match
							// returns. Where two sites' capture areas overlap, the higher index
							// wins.
							for (int index = shapeConnectionSites.Count - 1; index >= 0; index--)
							{
								GrapeCity.Drawing.Point connectionSiteLocation = target.GetConnectionSiteLocation(index, rectangle, true);
								double siteX = connectionSiteLocation.X;
								double siteY = connectionSiteLocation.Y;
								// The capture area is an open 10 by 10 pixel square centred on the
								// site. Example: a site at (100, 40) with the pointer at (104, 37)
								// passes (95<104<105, 35<37<45), and the pointer snaps to (100,
								// 40). A pointer at (105, 40) fails because the bound is
								// exclusive.
								if (((double)snapX > siteX - 5.0) && ((double)snapX < siteX + 5.0) && (snapY > siteY - 5.0) && (snapY < siteY + 5.0))
								{
									snapX = (int)siteX;
									snapY = (int)siteY;
									// The matched index records which site the connector end will
									// attach to; the (int) cast truncates fractional site
									// coordinates.
									this.chartTargetIndex = index;
									return;
								}
							}
						}
						// A valid target with no nearby site keeps its highlight and returns here
						// without snapping.
						return;
					}
				}
			}
			// No usable target under the pointer: any earlier highlight is removed so no stale
			// outline stays painted.
			if (this.chartTarget != null)
			{
				this.PaintObjectInCells(spreadView, rowViewport, columnViewport, worksheet, this.chartTarget.Root, false, false);
				this.chartTarget = null;
				this.chartTargetIndex = -1;
			}
		}

		/// <summary>
		/// Picks the chart shape that a drawing object's editing applies to. With CanHitTest, the
		/// choice depends on the selection rather than on drawingObject.
		/// </summary>
		private GrapeCity.Spreadsheet.Drawing.Shape ResolveChartShape(GrapeCity.Spreadsheet.Worksheet worksheet, GrapeCity.Spreadsheet.Drawing.DrawingObject drawingObject)
		{
			GrapeCity.Spreadsheet.Drawing.Shape result;
			if (this.CanHitTest)
			{
				// Only a single selected object of type Shape qualifies. Zero or several selected
				// objects, or one object of another type, give null.
				if (worksheet.Drawing.SelectedDrawingObjectCount == 1 && worksheet.Drawing.SelectedDrawingObjects[0].Type == GrapeCity.Spreadsheet.Drawing.ShapeType.Shape)
				{
					result = worksheet.Drawing.SelectedDrawingObjects[0];
				}
				else
				{
					result = null;
				}
			}
			else
			{
				// Without CanHitTest, the result is the chart shape that contains the given
				// object, found by walking its ancestors.
				result = drawingObject.FindChartShape(false);
			}
			return result;
		}

		/// <summary>
		/// Sets a viewport-edge resize anchor when the pointer lies within 10 pixels inside an edge
		/// of the given viewport. When the pointer is near no edge, any pending anchor ends
		/// editing.
		/// </summary>
		private void UpdateResizeAnchor(FarPoint.Win.Spread.SpreadView spreadView, int rowViewport, int columnViewport, System.Windows.Forms.MouseEventArgs mouseEventArgs)
		{
			// left/top/right/bottom are the visible pixel edges of the viewport. Example: left 0
			// with visible width 200 gives right 200, so the right band is x in [190, 200).
			int left = this.GetColumnLeft(spreadView, columnViewport);
			int top = this.GetRowTop(spreadView, rowViewport);
			GrapeCity.Spreadsheet.Drawing.ResizeAnchor resizeAnchor = GrapeCity.Spreadsheet.Drawing.ResizeAnchor.None;
			int right = left + this.GetVisibleColumnWidth(spreadView, columnViewport);
			int bottom = top + this.GetVisibleRowHeight(spreadView, rowViewport);
			int x = mouseEventArgs.X;
			int y = mouseEventArgs.Y;
			// Horizontal edges are tested first and only for a valid column viewport index. In a
			// corner where both bands match, the left/right anchor wins.
			if (columnViewport >= 0 && columnViewport < spreadView.GetColumnViewportCount())
			{
				// In right-to-left layout the screen's left edge is the logical right side, so the
				// anchors are mirrored.
				if (x >= left && x < left + 10)
				{
					if (spreadView.IsRightToLeft())
					{
						resizeAnchor = GrapeCity.Spreadsheet.Drawing.ResizeAnchor.MiddleRight;
					}
					else
					{
						resizeAnchor = GrapeCity.Spreadsheet.Drawing.ResizeAnchor.MiddleLeft;
					}
				}
				else if (x >= right - 10 && x < right)
				{
					if (spreadView.IsRightToLeft())
					{
						resizeAnchor = GrapeCity.Spreadsheet.Drawing.ResizeAnchor.MiddleLeft;
					}
					else
					{
						resizeAnchor = GrapeCity.Spreadsheet.Drawing.ResizeAnchor.MiddleRight;
					}
				}
			}
			// Top and bottom bands are only tested when no horizontal anchor was found; the result
			// doesn't depend on reading direction.
			if (resizeAnchor == GrapeCity.Spreadsheet.Drawing.ResizeAnchor.None && rowViewport >= 0 && rowViewport < spreadView.GetRowViewportCount())
			{
				if (y >= top && y < top + 10)
				{
					resizeAnchor = GrapeCity.Spreadsheet.Drawing.ResizeAnchor.TopCenter;
				}
				else if (y >= bottom - 10 && y < bottom)
				{
					resizeAnchor = GrapeCity.Spreadsheet.Drawing.ResizeAnchor.BottomCenter;
				}
			}
			// The viewport indices are stored with the anchor; RotateSelectedShapes and
			// GetEditedShapeBounds later read them as AnchorRow/AnchorColumn.
			if (resizeAnchor != GrapeCity.Spreadsheet.Drawing.ResizeAnchor.None)
			{
				this.AnchorRow = rowViewport;
				this.AnchorColumn = columnViewport;
				this.SetResizeAnchor(resizeAnchor);
				return;
			}
			// A pending anchor with the pointer away from every edge band ends the edit instead of
			// leaving a stale anchor set.
			if (this.pendingResizeAnchor != GrapeCity.Spreadsheet.Drawing.ResizeAnchor.None)
			{
				this.EndEditing();
			}
		}

		/// <summary>
		/// Moves a shape's adjust handle during a drag and writes the new adjust values. Returns
		/// true once the drag is past its 3-unit start threshold and values were set, and false
		/// while the movement is still too small to count.
		/// </summary>
		private bool DragAdjustHandle(FarPoint.Win.Spread.SpreadView spreadView, int rowViewport, int columnViewport, GrapeCity.Spreadsheet.Worksheet worksheet, System.Windows.Forms.MouseEventArgs mouseEventArgs)
		{
			bool displayFormulas = worksheet.View.DisplayFormulas;
			int mouseX = mouseEventArgs.X;
			int mouseY = mouseEventArgs.Y;
			// These screen-pixel deltas are replaced below when the handle has a shape, so they
			// are only used as they are when it doesn't.
			double deltaX = (double)mouseX - this._dragStartX;
			double deltaY = (double)mouseY - this._dragStartY;
			// The returned float is used as the zoom factor that converts screen pixels into
			// drawing units.
			float zoom = this.GetDisplayWidth(worksheet, spreadView, spreadView.GetViewportWidth(columnViewport, true), spreadView.GetViewportHeight(rowViewport, true));
			GrapeCity.Spreadsheet.Drawing.WorksheetDrawing drawing = worksheet.Drawing;
			// BeginEditAction returns at once if an action is already open, so only the first call
			// of a drag records the undoable Adjust action. It runs even before the movement
			// threshold is reached.
			this.BeginEditAction(drawing, new GrapeCity.Spreadsheet.Drawing.Shape[]
			{
				this.adjustHandle.Shape
			});
			GrapeCity.Spreadsheet.Drawing.IShapeBase shape;
			if ((shape = this.adjustHandle.Shape) != null)
			{
				// The drawing rectangle gives the shape's centre in view coordinates, which serves
				// as the pivot for removing its rotation.
				GrapeCity.Drawing.Rectangle rectangle = this.GetDrawingRectangle(spreadView, spreadView.GetViewportWidth(columnViewport, true), spreadView.GetViewportHeight(rowViewport, true), null, this.adjustHandle.Shape, worksheet, displayFormulas, true, zoom);
				GrapeCity.Drawing.Point center = new GrapeCity.Drawing.Point(rectangle.X + rectangle.Width / 2.0, rectangle.Y + rectangle.Height / 2.0);
				GrapeCity.Drawing.Point startPoint = new GrapeCity.Drawing.Point((double)this._dragStartX, (double)this._dragStartY);
				// Both drag points are rotated by the negative shape rotation around the centre,
				// so the delta is measured along the shape's own unrotated axes. Dividing by zoom
				// then turns pixels into drawing units.
				this.RotatePointInPlace(-shape.Rotation, ref startPoint, ref center);
				GrapeCity.Drawing.Point currentPoint = new GrapeCity.Drawing.Point((double)mouseX, (double)mouseY);
				this.RotatePointInPlace(-shape.Rotation, ref currentPoint, ref center);
				deltaX = (currentPoint.X - startPoint.X) / (double)zoom;
				deltaY = (currentPoint.Y - startPoint.Y) / (double)zoom;
			}
			// The 3-unit dead zone keeps a plain click from changing the shape. Once _hasMoved is
			// set, every later move is applied, however small.
			if (this._hasMoved || System.Math.Abs(deltaX) >= 3.0 || System.Math.Abs(deltaY) >= 3.0)
			{
				double handleX = this.handleStartX + deltaX;
				double handleY = this.handleStartY + deltaY;
				GrapeCity.Spreadsheet.Drawing.IShapeBase flippedShape;
				if ((flippedShape = this.adjustHandle.Shape) != null)
				{
					// On a flipped shape, the handle's axis runs opposite to the pointer, so the
					// delta is subtracted on each flipped axis.
					if (flippedShape.HorizontalFlip)
					{
						handleX = this.handleStartX - deltaX;
					}
					if (flippedShape.VerticalFlip)
					{
						handleY = this.handleStartY - deltaY;
					}
				}
				this.spreadControl.Cursor = SpreadResources.CursorFactory.m_u(this.spreadControl);
				GrapeCity.Spreadsheet.Drawing.Shape targetShape = drawing.FindTargetSelectedShape(this.adjustHandle.Shape);
				// The selection target and the root are invalidated only on the first real move.
				// This repaints their selection chrome once rather than on every move.
				if (!this._hasMoved)
				{
					if (targetShape != this.adjustHandle.Shape)
					{
						this.InvalidateObject(spreadView, worksheet, targetShape);
					}
					if (targetShape != this.adjustHandle.Shape.Root)
					{
						this.InvalidateObject(spreadView, worksheet, this.adjustHandle.Shape.Root);
					}
				}
				this.InvalidateObject(spreadView, worksheet, this.adjustHandle.Shape);
				double firstMin;
				double firstMax;
				// The first and second ranges bound the two adjust values. For XY handles they are
				// the x and y ranges; for polar handles the first is the radius and the second the
				// angle.
				this.adjustHandle.GetFirstRange(out firstMin, out firstMax);
				double secondMin;
				double secondMax;
				this.adjustHandle.GetSecondRange(out secondMin, out secondMax);
				// XY handles map the handle position linearly from the span between dragStartPoint
				// and dragCurrentPoint onto each value range.
				if (this.adjustHandle.Type == GrapeCity.Spreadsheet.Drawing.ShapeAdjustHandleType.XYPosition)
				{
					double startX = System.Math.Round(this.dragStartPoint.X, System.MidpointRounding.AwayFromZero);
					double startY = System.Math.Round(this.dragStartPoint.Y, System.MidpointRounding.AwayFromZero);
					double endX = System.Math.Round(this.dragCurrentPoint.X, System.MidpointRounding.AwayFromZero);
					double endY = System.Math.Round(this.dragCurrentPoint.Y, System.MidpointRounding.AwayFromZero);
					double firstValue;
					// Example: startX 10, endX 110, range 0..100000, handleX 60 gives
					// (60-10)*100000/100 = 50000, then plus the minimum. A zero-width span gives
					// 0, so the value becomes the minimum.
					if (endX - startX != 0.0)
					{
						firstValue = (handleX - startX) * (firstMax - firstMin) / (endX - startX);
					}
					else
					{
						firstValue = 0.0;
					}
					double secondValue;
					if (endY - startY != 0.0)
					{
						secondValue = (handleY - startY) * (secondMax - secondMin) / (endY - startY);
					}
					else
					{
						secondValue = 0.0;
					}
					firstValue += firstMin;
					secondValue += secondMin;
					// Each value is clamped into its range before being stored, so a drag past the
					// shape's edge pins the handle at the limit.
					if (firstValue < firstMin)
					{
						firstValue = firstMin;
					}
					else if (firstValue > firstMax)
					{
						firstValue = firstMax;
					}
					this.adjustHandle.SetFirstValue(firstValue);
					if (secondValue < secondMin)
					{
						secondValue = secondMin;
					}
					else if (secondValue > secondMax)
					{
						secondValue = secondMax;
					}
					this.adjustHandle.SetSecondValue(secondValue);
				}
				else
				{
					// Polar handles: the first range limits the radius and the second range limits
					// the angle in degrees.
					double minAngle = secondMin;
					double maxAngle = secondMax;
					double minRadius = firstMin;
					double maxRadius = firstMax;
					// The rectangle is moved by the viewport offsets and its half sizes are
					// divided by zoom. This gives the shape centre in the same unscaled units as
					// handleX/handleY.
					GrapeCity.Drawing.Rectangle rect = this.GetDrawingRectangle(spreadView, spreadView.GetViewportWidth(columnViewport, true), spreadView.GetViewportHeight(rowViewport, true), null, this.adjustHandle.Shape, worksheet, displayFormulas, true, zoom);
					double offsetX;
					double offsetY;
					spreadView.GetViewportOffsets(rowViewport, columnViewport, out offsetX, out offsetY);
					rect.Offset(-offsetX, -offsetY);
					double halfWidth = rect.Width / 2.0;
					halfWidth *= 1f / zoom;
					double halfHeight = rect.Height / 2.0;
					halfHeight *= 1f / zoom;
					GrapeCity.Drawing.Point point = this.dragStartPoint;
					GrapeCity.Drawing.Point point2 = this.dragCurrentPoint;
					// handleDistance is the length of the span from dragStartPoint to
					// dragCurrentPoint. It serves as the full-scale distance that maps onto the
					// radius range.
					double handleDistance = System.Math.Sqrt(System.Math.Pow(point2.X - point.X, 2.0) + System.Math.Pow(point2.Y - point.Y, 2.0));
					double startRadius = System.Math.Sqrt(System.Math.Pow(point.X - halfWidth, 2.0) + System.Math.Pow(point.Y - halfHeight, 2.0));
					double endRadius = System.Math.Sqrt(System.Math.Pow(point2.X - halfWidth, 2.0) + System.Math.Pow(point2.Y - halfHeight, 2.0));
					double currentRadius = System.Math.Sqrt(System.Math.Pow(handleX - halfWidth, 2.0) + System.Math.Pow(handleY - halfHeight, 2.0));
					// The radius value is the handle's change in distance from the centre,
					// relative to that span. If the span's start lies farther out than its end,
					// the sign flips so that moving toward the span's end always raises the value.
					double radiusValue = (currentRadius - startRadius) / handleDistance * (maxRadius - minRadius);
					if (startRadius > endRadius)
					{
						radiusValue = (startRadius - currentRadius) / handleDistance * (maxRadius - minRadius);
					}
					if (radiusValue < minRadius)
					{
						radiusValue = minRadius;
					}
					if (radiusValue > maxRadius)
					{
						radiusValue = maxRadius;
					}
					this.adjustHandle.SetFirstValue(radiusValue);
					double currentOffsetX = handleX - halfWidth;
					double currentOffsetY = handleY - halfHeight;
					double startOffsetX = this.handleStartX - halfWidth;
					double startOffsetY = this.handleStartY - halfHeight;
					// The angle change is taken from the handle's start and current offsets around
					// the centre, then added to the stored second value, adjustSecondValue. Atan2
					// is given (x, y) rather than (y, x), and the angle is measured on that basis.
					double angle = (System.Math.Atan2(startOffsetX, startOffsetY) - System.Math.Atan2(currentOffsetX, currentOffsetY)) * (180.0 / System.Math.PI) + this.adjustSecondValue;
					// This brings the angle into [0, 360): for example, -30 becomes 330 and 400
					// becomes 40. Only values between -360 and 0 are lifted by the single +360
					// step.
					if (angle < 0.0)
					{
						angle += 360.0;
					}
					if (angle > 0.0)
					{
						angle %= 360.0;
					}
					// The normalized angle is then clamped to the handle's allowed angle range.
					if (angle < minAngle)
					{
						angle = minAngle;
					}
					if (angle > maxAngle)
					{
						angle = maxAngle;
					}
					this.adjustHandle.SetSecondValue(angle);
				}
				// The resize anchor is refreshed with the same mouse event, so an anchor is set
				// when the drag reaches a viewport edge.
				this.UpdateResizeAnchor(spreadView, rowViewport, columnViewport, mouseEventArgs);
				this.InvalidateObject(spreadView, worksheet, targetShape);
				// _hasMoved turns off the dead zone for the rest of the drag and prevents the
				// first-move invalidation from repeating.
				this._hasMoved = true;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Rotates every selected shape by the angle swept around the edited object's centre since
		/// the drag began. Returns false only when no object is being edited.
		/// </summary>
		private bool RotateSelectedShapes(FarPoint.Win.Spread.SpreadView spreadView, int rowViewport, int columnViewport, GrapeCity.Spreadsheet.Worksheet worksheet, System.Windows.Forms.MouseEventArgs mouseEventArgs)
		{
			if (this.editingObject == null)
			{
				return false;
			}
			GrapeCity.Spreadsheet.Drawing.WorksheetDrawing drawing = worksheet.Drawing;
			FarPoint.Win.Spread.SheetView sheetView = spreadView.GetSheetView();
			FarPoint.Win.Spread.SpreadViewportInfo viewportInfo = spreadView.GetViewportInfo(sheetView);
			// A pointer outside the panes gives a viewport index past the pane count. The anchored
			// viewport recorded earlier is used instead, so the geometry stays in one pane.
			if (columnViewport >= viewportInfo.ColumnPaneCount)
			{
				columnViewport = this.AnchorColumn;
			}
			if (rowViewport >= viewportInfo.RowPaneCount)
			{
				rowViewport = this.AnchorRow;
			}
			GrapeCity.Drawing.Rectangle rectangle = this.GetShapeBounds(this.editingObject, drawing, spreadView, rowViewport, columnViewport, this.GetDisplayWidth(worksheet, spreadView, spreadView.GetViewportWidth(columnViewport, true), spreadView.GetViewportHeight(rowViewport, true)));
			double centerX = rectangle.X + rectangle.Width / 2.0;
			double centerY = rectangle.Y + rectangle.Height / 2.0;
			int left = this.GetColumnLeft(spreadView, columnViewport);
			int top = this.GetRowTop(spreadView, rowViewport);
			// Both pointer positions are made relative to the viewport origin and then to the
			// object's centre, so the two vectors start at the pivot.
			double currentX = (double)(mouseEventArgs.X - left) - centerX;
			double currentY = (double)(mouseEventArgs.Y - top) - centerY;
			double startX = (double)(this._dragStartX - left) - centerX;
			double startY = (double)(this._dragStartY - top) - centerY;
			// AnchorScale holds this drag's angle only for the moment and is reset to 0 before
			// returning. Example: start vector (10,0) and current vector (0,10) give atan2(10,0) -
			// atan2(0,10) = 90 degrees.
			this.AnchorScale = (System.Math.Atan2(currentY, currentX) - System.Math.Atan2(startY, startX)) * (180.0 / System.Math.PI);
			this.AnchorScale = GrapeCity.Drawing.GeometryHelper.ToPositiveDegree(this.AnchorScale);
			// Rotation starts only after more than 1 degree of sweep, or at once when the drag has
			// already moved.
			if (System.Math.Abs(this.AnchorScale) > 1.0 || this._hasMoved)
			{
				GrapeCity.Spreadsheet.Drawing.Shape[] shapes = this.GetSelectedShapes(drawing.SelectedDrawingObjects, true);
				for (int i = 0; i < shapes.Length; i++)
				{
					GrapeCity.Spreadsheet.Drawing.Shape shape = shapes[i];
					this.InvalidateObject(spreadView, worksheet, shape);
				}
				// On the first real move, each selected shape's selection target is also
				// invalidated where it differs from the shape.
				if (!this._hasMoved)
				{
					for (int j = 0; j < shapes.Length; j++)
					{
						GrapeCity.Spreadsheet.Drawing.Shape selectedShape = shapes[j];
						GrapeCity.Spreadsheet.Drawing.Shape targetShape = drawing.FindTargetSelectedShape(selectedShape);
						if (targetShape != selectedShape)
						{
							this.InvalidateObject(spreadView, worksheet, targetShape);
						}
					}
					this._hasMoved = true;
				}
				// The first call of the drag opens the undoable edit action; later calls return
				// without effect.
				this.BeginEditAction(drawing, shapes);
				// The total angle since the drag began is turned into a delta from the edited
				// object's current rotation. Adding the same delta to every shape keeps them in
				// step without the angle building up across moves.
				double rotationDelta = this.AnchorScale + this.initialRotation - ((GrapeCity.Spreadsheet.Drawing.IShapeBase)this.editingObject).Rotation;
				System.Windows.Forms.Keys modifierKeys = System.Windows.Forms.Control.ModifierKeys;
				// Holding Shift snaps each result down to a 15-degree step. The int cast truncates
				// toward zero, so 44.9 becomes 30 and -20 becomes -15.
				bool snapToStep = (modifierKeys & System.Windows.Forms.Keys.Shift) != System.Windows.Forms.Keys.None;
				for (int k = 0; k < shapes.Length; k++)
				{
					// Shapes that don't show rotation are skipped. The exception is a connector
					// with neither end connected, which rotates like a free line.
					if (!((GrapeCity.Spreadsheet.Drawing.DrawingObject)shapes[k]).ShowRotation)
					{
						GrapeCity.Spreadsheet.Drawing.ConnectionShape connectionShape = shapes[k] as GrapeCity.Spreadsheet.Drawing.ConnectionShape;
						if (connectionShape == null || connectionShape.IsBeginConnected() || connectionShape.IsEndConnected())
						{
							continue;
						}
					}
					GrapeCity.Spreadsheet.Drawing.Shape rotatedShape = shapes[k];
					double value = rotatedShape.Rotation + rotationDelta;
					if (snapToStep)
					{
						value = (double)((int)(value / 15.0) * 15);
					}
					rotatedShape.SetRotation(value, true, worksheet.View.DisplayFormulas, spreadView.IsRightToLeft(), false);
				}
				// Invalidating before and after the rotation repaints both the old and the new
				// footprint of each shape.
				for (int l = 0; l < shapes.Length; l++)
				{
					GrapeCity.Spreadsheet.Drawing.Shape shape = shapes[l];
					this.InvalidateObject(spreadView, worksheet, shape);
				}
				// Mode3 is the tracking mode that BeginEditAction maps to a Rotate action.
				this.editMode = TrackingMode.Mode3;
			}
			this.AnchorScale = 0.0;
			return true;
		}

		/// <summary>
		/// Opens an undoable drawing action whose type follows editMode: Mode1 is Move, Mode2 is
		/// Adjust, Mode3 is Rotate and Mode5 is Resize. Any other mode starts nothing.
		/// </summary>
		private void BeginEditAction(GrapeCity.Spreadsheet.Drawing.WorksheetDrawing worksheetDrawing, GrapeCity.Spreadsheet.Drawing.Shape[] shapes)
		{
			// An open action means this drag already started one, so repeated calls during mouse
			// moves are harmless.
			if (worksheetDrawing.ShapeEditingData != null)
			{
				return;
			}
			switch (this.editMode)
			{
				case TrackingMode.Mode1:
					// Moves made while Ctrl is held, or with a connector as the edited object,
					// start the action with a null shape list instead of the given shapes.
					if (this.ctrlActive || this.editingObject is GrapeCity.Spreadsheet.Drawing.ConnectionShape)
					{
						worksheetDrawing.StartAction(null, GrapeCity.Spreadsheet.Drawing.ShapeEditingData.ShapeEditingType.Move);
						return;
					}
					worksheetDrawing.StartAction(shapes, GrapeCity.Spreadsheet.Drawing.ShapeEditingData.ShapeEditingType.Move);
					return;
				case TrackingMode.Mode2:
					worksheetDrawing.StartAction(shapes, GrapeCity.Spreadsheet.Drawing.ShapeEditingData.ShapeEditingType.Adjust);
					return;
				case TrackingMode.Mode3:
					worksheetDrawing.StartAction(shapes, GrapeCity.Spreadsheet.Drawing.ShapeEditingData.ShapeEditingType.Rotate);
					return;
				case TrackingMode.Mode5:
					break;
				default:
					return;
			}
			// A copying resize, or one with Ctrl held, likewise starts with a null shape list.
			if (this.copyOnDrag || (System.Windows.Forms.Control.ModifierKeys & System.Windows.Forms.Keys.Control) != System.Windows.Forms.Keys.None)
			{
				worksheetDrawing.StartAction(null, GrapeCity.Spreadsheet.Drawing.ShapeEditingData.ShapeEditingType.Resize);
				return;
			}
			// Array.Resize builds new arrays, so the caller's shapes array is left unchanged.
			// Because count grows with each append, the outer loop also visits the connectors it
			// appends.
			GrapeCity.Spreadsheet.Drawing.Shape[] array = shapes;
			int count = array.Length;
			for (int i = 0; i < count; i++)
			{
				GrapeCity.Spreadsheet.Drawing.Shape shape = array[i];
				GrapeCity.Spreadsheet.IReadonlyArray<GrapeCity.Spreadsheet.Drawing.ConnectionShape> connectors = shape.Connectors;
				int connectorCount = connectors.Length;
				// A resize moves attached connectors too, so any connector that won't move on its
				// own is added to the action's shape list.
				if (connectorCount > 0)
				{
					for (int j = 0; j != connectorCount; j++)
					{
						GrapeCity.Spreadsheet.Drawing.IShape connector = connectors[j];
						GrapeCity.Spreadsheet.Drawing.IConnectorFormat connectorFormat = ((GrapeCity.Spreadsheet.Drawing.IShapeBase)connector).ConnectorFormat;
						GrapeCity.Spreadsheet.Drawing.Shape connectorTarget = worksheetDrawing.FindTargetSelectedShape(connectors[j]);
						// A connector fixed at both ends is added only when the shapes at both
						// ends, and their selection targets, are selected while the connector's
						// own target is not.
						if (connectorFormat.BeginConnected && connectorFormat.EndConnected)
						{
							GrapeCity.Spreadsheet.Drawing.Shape beginShape = (GrapeCity.Spreadsheet.Drawing.Shape)connectorFormat.BeginConnectedShape;
							GrapeCity.Spreadsheet.Drawing.Shape endShape = (GrapeCity.Spreadsheet.Drawing.Shape)connectorFormat.EndConnectedShape;
							GrapeCity.Spreadsheet.Drawing.Shape beginTarget = worksheetDrawing.FindTargetSelectedShape(beginShape);
							GrapeCity.Spreadsheet.Drawing.Shape endTarget = worksheetDrawing.FindTargetSelectedShape(endShape);
							if (beginTarget.Selected && endTarget.Selected && beginShape.Selected && endShape.Selected && !connectorTarget.Selected)
							{
								System.Array.Resize<GrapeCity.Spreadsheet.Drawing.Shape>(ref array, count + 1);
								array[count++] = (GrapeCity.Spreadsheet.Drawing.Shape)connector;
							}
						}
						else if (!connectorTarget.Selected)
						{
							// A connector with at most one end connected is added whenever its
							// selection target is not selected.
							System.Array.Resize<GrapeCity.Spreadsheet.Drawing.Shape>(ref array, count + 1);
							array[count++] = (GrapeCity.Spreadsheet.Drawing.Shape)connector;
						}
					}
				}
			}
			worksheetDrawing.StartAction(array, GrapeCity.Spreadsheet.Drawing.ShapeEditingData.ShapeEditingType.Resize);
		}

		/// <summary>
		/// Returns the drawing rectangle of the free-form shape being edited, and shifts the ref
		/// point so it is relative to that rectangle's origin. The anchored viewport is used for
		/// sizes and zoom.
		/// </summary>
		private GrapeCity.Drawing.Rectangle GetEditedShapeBounds(FarPoint.Win.Spread.SpreadView spreadView, GrapeCity.Spreadsheet.Worksheet worksheet, ref double x, ref double y)
		{
			GrapeCity.Drawing.Rectangle result;
			GrapeCity.Spreadsheet.Drawing.Shape editingShape = this._editingShape;
			if (editingShape != null)
			{
				float zoom = this.GetDisplayWidth(worksheet, spreadView, spreadView.GetViewportWidth(this.AnchorColumn, true), spreadView.GetViewportHeight(this.AnchorRow, true));
				bool displayFormulas = worksheet.View.DisplayFormulas;
				GrapeCity.Drawing.Rectangle rectangle = this.GetDrawingRectangle(spreadView, spreadView.GetViewportWidth(this.AnchorColumn, true), spreadView.GetViewportHeight(this.AnchorRow, true), null, editingShape, worksheet, displayFormulas, true, zoom);
				x -= rectangle.X;
				y -= rectangle.Y;
				result = rectangle;
			}
			else
			{
				// With no shape yet, a chart sheet still makes the point relative to its first
				// shape, the chart at index 0, but the result is Empty. On other sheets the point
				// is left unchanged.
				if (((GrapeCity.Spreadsheet.ISheet)worksheet).Type == GrapeCity.Spreadsheet.WorksheetType.ChartSheet)
				{
					float zoom2 = this.GetDisplayWidth(worksheet, spreadView, spreadView.GetViewportWidth(this.AnchorColumn, true), spreadView.GetViewportHeight(this.AnchorRow, true));
					bool displayFormulas2 = worksheet.View.DisplayFormulas;
					GrapeCity.Drawing.Rectangle rectangle2 = this.GetDrawingRectangle(spreadView, spreadView.GetViewportWidth(this.AnchorColumn, true), spreadView.GetViewportHeight(this.AnchorRow, true), null, worksheet.Drawing.GetShape(0), worksheet, displayFormulas2, true, zoom2);
					x -= rectangle2.X;
					y -= rectangle2.Y;
				}
				result = GrapeCity.Drawing.Rectangle.Empty;
			}
			return result;
		}

		/// <summary>
		/// Handles mouse moves while a free-form or curve annotation is drawn, updating the cursor
		/// and extending or reshaping the path in freeFormBuilder. The edited shape is rebuilt from
		/// the builder on each accepted move, and the method returns true on every path.
		/// </summary>
		private bool HandleFreeFormMove(FarPoint.Win.Spread.SpreadView spreadView, int rowViewport, int columnViewport, GrapeCity.Spreadsheet.Worksheet worksheet, System.Windows.Forms.MouseEventArgs mouseEventArgs)
		{
			FarPoint.Win.Spread.RalraNo ralraNo = this.spreadControl;
			// For synthesized mouse events only the cursor is updated; the path is not touched.
			if (spreadView.IsMouseSynthesized)
			{
				if (this.ActiveSheet)
				{
					if (this._editingShape != null)
					{
						ralraNo.Cursor = SpreadResources.CursorFactory.m_o(ralraNo);
					}
				}
				else
				{
					ralraNo.Cursor = SpreadResources.CursorFactory.m_f(ralraNo);
				}
			}
			else
			{
				GrapeCity.Spreadsheet.API.Drawing.FreeFormBuilder builder = this.freeFormBuilder;
				bool isNewBuilder = builder == null;
				double x;
				double y;
				// The pointer is converted into sheet drawing coordinates of the anchored
				// viewport. A NaN result means the point couldn't be mapped.
				this.ConvertToSheetOffset(spreadView, this.AnchorRow, this.AnchorColumn, worksheet, mouseEventArgs.X, mouseEventArgs.Y, isNewBuilder, out x, out y);
				// Before the first node exists, the only work is to show the edit cursor over a
				// valid cell.
				if (builder == null)
				{
					if (double.IsNaN(x))
					{
						return true;
					}
					GrapeCity.Spreadsheet.Drawing.AnchorPoint anchorPoint = spreadView.GetAnchorPoint(mouseEventArgs.X, mouseEventArgs.Y, 1.0, 1.0, false);
					if (anchorPoint.Row >= 0 && anchorPoint.Column >= 0)
					{
						ralraNo.Cursor = this.GetEditCursor();
					}
				}
				else if (!double.IsNaN(x) && !double.IsNaN(y))
				{
					float zoom = this.GetDisplayWidth(worksheet, spreadView, spreadView.GetViewportWidth(columnViewport, true), spreadView.GetViewportHeight(rowViewport, true));
					bool displayFormulas = worksheet.View.DisplayFormulas;
					GrapeCity.Spreadsheet.Drawing.Shape shape = this._editingShape;
					// The old shape is invalidated before the rebuild so its previous footprint is
					// repainted.
					if (shape != null)
					{
						ralraNo.Cursor = (this.ActiveSheet ? SpreadResources.CursorFactory.m_o(ralraNo) : SpreadResources.CursorFactory.m_f(ralraNo));
						this.InvalidateObject(spreadView, worksheet, shape);
					}
					// After this call x/y are relative to the current shape's origin, matching the
					// builder's node coordinates. The returned rectangle is later used to undo
					// that shift.
					GrapeCity.Drawing.Rectangle rectangle = this.GetEditedShapeBounds(spreadView, worksheet, ref x, ref y);
					// Only the last path is extended; its last node is the one the pointer
					// currently drives.
					int pathIndex = builder.PathCount - 1;
					int nodeCount;
					GrapeCity.Spreadsheet.API.Drawing.FreeFormNode[] nodes = builder.GetNodes(pathIndex, out nodeCount, true);
					int lastIndex = nodeCount - 1;
					GrapeCity.Drawing.Point location = nodes[lastIndex].Location;
					GrapeCity.Drawing.Rectangle geometryBounds = GrapeCity.Drawing.Rectangle.Empty;
					// Scribble mode, or any non-curve drag with a button held, records raw pointer
					// samples as cubic curve segments.
					if (this.annotationMode == FarPoint.Win.Spread.AnnotationMode.Scribble || (mouseEventArgs.Button != System.Windows.Forms.MouseButtons.None && this.annotationMode != FarPoint.Win.Spread.AnnotationMode.Curve))
					{
						GrapeCity.Drawing.Point[] points = this._freeFormPoints;
						int pendingCount = this._pendingNodeCount;
						// A sample equal to the previous one, whether the last node or the last
						// buffered point, is dropped, so still moves add nothing.
						if (pendingCount == 0)
						{
							if (x == location.X && y == location.Y)
							{
								return true;
							}
						}
						else if (x == points[pendingCount - 1].X && y == points[pendingCount - 1].Y)
						{
							return true;
						}
						double nodeX = x;
						double nodeY = y;
						// Once the path has more than 3 nodes, a pointer within 3 units of the
						// first node snaps onto it, so the stroke can close on its start.
						if (nodeCount > 3)
						{
							GrapeCity.Drawing.Point firstPoint = nodes[0].Location;
							if (System.Math.Abs(x - firstPoint.X) < 3.0 && System.Math.Abs(y - firstPoint.Y) < 3.0)
							{
								nodeX = firstPoint.X;
								nodeY = firstPoint.Y;
							}
						}
						// Samples are grouped in threes: 0 starts a segment, 1 sets its first
						// control point, and 2 sets the second and commits. Example: samples A, B,
						// C give a curve node ending at C with controls A and B.
						switch (pendingCount)
						{
							case 0:
							{
								if (points == null)
								{
									this._freeFormPoints = (points = new GrapeCity.Drawing.Point[2]);
								}
								points[0] = new GrapeCity.Drawing.Point(x, y);
								this._pendingNodeCount = 1;
								// A path already closed is reopened so the new segment continues
								// it.
								if (nodes[nodeCount - 1].IsClosedNode)
								{
									builder.OpenPath();
								}
								// The new node begins with both controls on the previous node's
								// location, so the segment is first a straight run to the pointer.
								builder.AddNodes(GrapeCity.Spreadsheet.Drawing.SegmentType.Curve, GrapeCity.Spreadsheet.Drawing.EditingType.None, location.X, location.Y, location.X, location.Y, nodeX, nodeY);
								break;
							}
							case 1:
							{
								points[1] = new GrapeCity.Drawing.Point(x, y);
								this._pendingNodeCount = 2;
								builder.ReplaceLastNode(GrapeCity.Spreadsheet.Drawing.SegmentType.Curve, GrapeCity.Spreadsheet.Drawing.EditingType.None, points[0].X, points[0].Y, points[0].X, points[0].Y, nodeX, nodeY);
								break;
							}
							case 2:
							{
								builder.ReplaceLastNode(GrapeCity.Spreadsheet.Drawing.SegmentType.Curve, GrapeCity.Spreadsheet.Drawing.EditingType.None, points[0].X, points[0].Y, points[1].X, points[1].Y, nodeX, nodeY);
								this._pendingNodeCount = 0;
								break;
							}
						}
					}
					else
					{
						// Click-to-click drawing: the last node is a rubber-band point that
						// follows the pointer until the next click. Any buffered scribble samples
						// are discarded.
						this._pendingNodeCount = 0;
						System.Windows.Forms.Keys modifierKeys = System.Windows.Forms.Control.ModifierKeys;
						bool constrainAngle = (modifierKeys & System.Windows.Forms.Keys.Shift) != System.Windows.Forms.Keys.None;
						GrapeCity.Drawing.Point point;
						// In Freeform mode, Shift constrains the segment from the node before the
						// rubber-band node to a multiple of 45 degrees.
						if (constrainAngle && this.annotationMode == FarPoint.Win.Spread.AnnotationMode.Freeform)
						{
							point = nodes[nodeCount - 2].Location;
							// A pointer already level with or plumb to the previous node is left
							// as is.
							if (x != point.X && y != point.Y)
							{
								double angle = GrapeCity.Drawing.GeometryHelper.CalculateAngle(point, new GrapeCity.Drawing.Point(x, y));
								// Angles are sorted into 45-degree sectors centred on the eight
								// directions. Example for the sector below 67.5: previous node
								// (0,0) and pointer (10,8) give step min(8,10) = 8, so the point
								// becomes (8,8).
								if (angle != 0.0 && angle != 45.0 && angle != 90.0 && angle != 135.0 && angle != 180.0 && angle != 225.0 && angle != 270.0 && angle != 315.0)
								{
									if (angle > 337.5 || angle < 22.5)
									{
										y = point.Y;
									}
									else if (angle < 67.5)
									{
										double step = System.Math.Min(y - point.Y, x - point.X);
										y = point.Y + step;
										x = point.X + step;
									}
									else if (angle < 112.5)
									{
										x = point.X;
									}
									else if (angle < 157.5)
									{
										double step2 = System.Math.Min(y - point.Y, point.X - x);
										y = point.Y + step2;
										x = point.X - step2;
									}
									else if (angle < 202.5)
									{
										y = point.Y;
									}
									else if (angle < 247.5)
									{
										double step3 = System.Math.Min(point.Y - y, point.X - x);
										y = point.Y - step3;
										x = point.X - step3;
									}
									else if (angle < 292.5)
									{
										x = point.X;
									}
									else
									{
										double step4 = System.Math.Min(point.Y - y, x - point.X);
										y = point.Y - step4;
										x = point.X + step4;
									}
								}
							}
						}
						// If the constrained point equals the last node, there is nothing to
						// update.
						if (x == location.X && y == location.Y)
						{
							return true;
						}
						bool closedOnStart = false;
						// As with scribbling, a point within 3 units of the first node closes onto
						// it once there are more than 3 nodes.
						if (nodeCount > 3)
						{
							point = nodes[0].Location;
							if (System.Math.Abs(x - point.X) < 3.0 && System.Math.Abs(y - point.Y) < 3.0)
							{
								if (this.annotationMode == FarPoint.Win.Spread.AnnotationMode.Freeform)
								{
									// Freeform closes with a straight line. Curve mode uses a
									// symmetric curve node with NaN controls.
									builder.ReplaceLastNode(GrapeCity.Spreadsheet.Drawing.SegmentType.Line, GrapeCity.Spreadsheet.Drawing.EditingType.None, point.X, point.Y, 0.0, 0.0, 0.0, 0.0);
								}
								else
								{
									builder.ReplaceLastNode(GrapeCity.Spreadsheet.Drawing.SegmentType.Curve, GrapeCity.Spreadsheet.Drawing.EditingType.Symmetry, point.X, point.Y, double.NaN, double.NaN, double.NaN, double.NaN);
								}
								closedOnStart = true;
							}
						}
						if (!closedOnStart)
						{
							if (this.annotationMode == FarPoint.Win.Spread.AnnotationMode.Freeform)
							{
								builder.ReplaceLastNode(GrapeCity.Spreadsheet.Drawing.SegmentType.Line, GrapeCity.Spreadsheet.Drawing.EditingType.None, x, y, 0.0, 0.0, 0.0, 0.0);
							}
							else
							{
								builder.ReplaceLastNode(GrapeCity.Spreadsheet.Drawing.SegmentType.Curve, GrapeCity.Spreadsheet.Drawing.EditingType.Symmetry, x, y, double.NaN, double.NaN, double.NaN, double.NaN);
							}
							// In Curve mode with at least 3 nodes, the previous node's control is
							// recomputed so the curve passes smoothly through it. This uses the
							// node before it, the node itself and the new end point.
							if (this.annotationMode == FarPoint.Win.Spread.AnnotationMode.Curve && nodeCount >= 3)
							{
								GrapeCity.Spreadsheet.Drawing.WorksheetDrawing drawing = worksheet.Drawing;
								GrapeCity.Drawing.Rectangle shapeBounds = builder.ShapeBounds;
								GrapeCity.Spreadsheet.API.Drawing.FreeFormNode freeFormNode = builder.GetNode(pathIndex, lastIndex - 1);
								GrapeCity.Drawing.Point? beforePoint;
								if (lastIndex - 2 < 0)
								{
									beforePoint = null;
								}
								else
								{
									beforePoint = new GrapeCity.Drawing.Point?(builder.GetNode(pathIndex, lastIndex - 2).Location);
								}
								GrapeCity.Drawing.Point?[] controlPoints = GrapeCity.Spreadsheet.API.Drawing.FreeFormBuilder.FindSmoothCurveControlPoint(beforePoint, freeFormNode.Location, new GrapeCity.Drawing.Point?(builder.GetNode(pathIndex, lastIndex).Location));
								// The offset is the gap between the computed first control point
								// and the node's current one. AdjustNode applies it and can
								// replace the shape reference.
								GrapeCity.Drawing.Size offset = new GrapeCity.Drawing.Size(controlPoints[0].Value.X - freeFormNode.Control1.Value.X, controlPoints[0].Value.Y - freeFormNode.Control1.Value.Y);
								builder.AdjustNode(ref shape, pathIndex, lastIndex - 1, offset, GrapeCity.Spreadsheet.Commands.AdjustEditingShapeTypes.Frame | GrapeCity.Spreadsheet.Commands.AdjustEditingShapeTypes.Style, false, false);
								// The geometry bounds are in builder-relative coordinates and are
								// shifted by the builder's shape origin into sheet coordinates.
								geometryBounds = drawing.GetGeometryBounds(builder);
								geometryBounds.Offset(shapeBounds.X, shapeBounds.Y);
							}
						}
					}
					bool rightToLeft = spreadView.IsRightToLeft();
					bool isChartSheet = ((GrapeCity.Spreadsheet.ISheet)worksheet).Type == GrapeCity.Spreadsheet.WorksheetType.ChartSheet;
					// In right-to-left view a horizontally flipped shape is unflipped before
					// conversion and flipped back afterwards, except on chart sheets. This way the
					// builder's coordinates meet an unmirrored shape.
					if (rightToLeft && shape != null && shape.HorizontalFlip && !isChartSheet)
					{
						worksheet.Drawing.FlipShape(shape, true);
					}
					// ConvertToShape updates or creates the shape from the builder's nodes. A null
					// result means the path doesn't form a shape yet.
					shape = builder.ConvertToShape(shape, displayFormulas, true, true);
					if (shape != null)
					{
						this.InvalidateObject(spreadView, worksheet, shape);
					}
					if (rightToLeft && shape != null && !isChartSheet)
					{
						worksheet.Drawing.FlipShape(shape, true);
					}
					// When no shape can be formed, the old shape is deleted and a new builder
					// starts at the first node. Adding the rectangle origin back turns its
					// relative location into sheet coordinates.
					if (shape == null)
					{
						if (this._editingShape != null)
						{
							GrapeCity.Drawing.Point firstLocation = nodes[0].Location;
							((GrapeCity.Spreadsheet.Drawing.IShapeBase)this._editingShape).Delete();
							this._editingShape = null;
							this.freeFormBuilder = this.BeginFreeForm(worksheet, firstLocation.X + rectangle.X, firstLocation.Y + rectangle.Y);
						}
					}
					else
					{
						// Bounds not already computed for a curve come from the rebuilt shape's
						// drawing rectangle.
						if (geometryBounds.IsEmpty)
						{
							geometryBounds = this.GetDrawingRectangle(spreadView, spreadView.GetViewportWidth(columnViewport, true), spreadView.GetViewportHeight(rowViewport, true), null, shape, worksheet, displayFormulas, true, zoom);
						}
						// If the shape's origin moved, the builder is rebuilt from the shape so
						// its node coordinates stay relative to the new origin on the next move.
						if (geometryBounds.Left != rectangle.Left || geometryBounds.Top != rectangle.Top)
						{
							this.freeFormBuilder = GrapeCity.Spreadsheet.API.Drawing.FreeFormBuilder.FromShape(shape, geometryBounds, false, true);
						}
						this._editingShape = shape;
					}
				}
			}
			return true;
		}
}
