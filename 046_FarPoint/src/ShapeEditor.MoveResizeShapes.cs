/*
 * Works out the on-screen rectangles that selected drawing objects cover in each viewport of a
 * spreadsheet view, and uses them to repaint shapes while they are moved or resized and to
 * hit-test handles, freeform nodes and path segments. GetShapeBounds is the shared step: it turns
 * a shape's sheet position into viewport-local coordinates, pads it for selection frames and
 * handles, then shifts it by the viewport's left and top edges. The paint, move and resize methods
 * walk every viewport, frozen ones included, and invalidate the padded rectangles. HitTestShapes
 * checks freeform node editing first, then adjust handles, resize anchors, plain objects, and
 * finally the grid.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Drawing;
using FarPoint.Win.Spread;
using FreeFormBuilder = GrapeCity.Spreadsheet.API.Drawing.FreeFormBuilder;
using FreeFormNode = GrapeCity.Spreadsheet.API.Drawing.FreeFormNode;

internal sealed partial class ShapeEditor
{
	#region private method
	/// <summary>
	/// Returns the shape's padded rectangle in the coordinates of the view control for one
	/// viewport. The sheet rectangle is shifted by the viewport's virtual scroll offsets, mirrored
	/// for right-to-left, mapped through the logical root for child shapes, and padded for group
	/// selection, frame or crop handles, and a final 10-unit margin. Only then is it moved by the
	/// viewport's left and top edges, so callers can invalidate it directly.
	/// </summary>
	internal Rectangle GetShapeBounds(SpreadView view, int upper_left_viewport_row, int upper_left_viewport_column, DrawingObject shape, float scaleFactor, bool isRightToLeft)
	{
		Worksheet sheet = view.GetSheetView().Worksheet;
		DrawingLayoutEngine drawingCore = sheet.Drawing as DrawingLayoutEngine;

		double cur_row_viewport_upper_y_coordinate;
		double cur_column_viewport_left_x_coordinate;
		// The out parameters here come back x first and then y, the reverse of the order the names
		// are declared in.
		view.GetViewportVirtualOffsets(upper_left_viewport_row, upper_left_viewport_column, out cur_column_viewport_left_x_coordinate, out cur_row_viewport_upper_y_coordinate);

		var leftRelativeToSheet = GetLeftEdge(view, upper_left_viewport_column);
		var topRelativeToSheet = GetTopEdge(view, upper_left_viewport_row);

		var currentColumn = GetVisibleWidth(view, upper_left_viewport_column);
		var currentRow = GetVisibleHeight(view, upper_left_viewport_row);

		Rectangle rect;

		bool isPDFSheet = ((ISheet)sheet).Type == WorksheetType.ChartSheet;
		if(isPDFSheet)
		{
			double freeRectHeight;
			rect = drawingCore.GetPaintRect(shape.LogicalRoot, currentColumn, currentRow, out freeRectHeight);
		}
		else
		{
			rect = drawingCore.GetRectangleFromAnchorPoints(null, shape.Root, sheet.View.DisplayFormulas, true, scaleFactor);
		}
		// The unshifted rectangle is kept because InflateBounds below takes it as a separate
		// argument alongside the shifted one.
		var orgRect = rect;

		rect.Offset(-cur_column_viewport_left_x_coordinate, -cur_row_viewport_upper_y_coordinate);

		// Mirrors the shape inside the visible width. For example, with 500 visible units and a
		// shape spanning 100 to 180, X becomes 500 - 180 = 320.
		if(isRightToLeft && !isPDFSheet)
		{
			rect.X = (currentColumn - rect.Right);
		}

		// 子形状坐标转换。
		if(shape.LogicalParent != null)
		{
			rect = ((Shape)shape.LogicalRoot).CalculateRect(null, shape, rect, scaleFactor);
		}

		// workRect starts from the display rectangle, and the handle-padded rect is unioned into
		// it below, so the result covers both the shape and its frame.
		var workRect = drawingCore.GetDisplayRectangle(shape, rect, false, false);
		var groupShape = shape as GroupShape;
		if(groupShape != null && groupShape.Selected)
		{
			// A selected group gets an extra 8 units on every side before the frame padding is
			// applied.
			workRect.Inflate(8, 8);
		}

		if(!AllowsTextEdit)
		{
			// 2009.06 应该尽量使用既有对象编辑状态的相关计算结果。
			if(drawingCore.ShapeEditingData != null &&
				drawingCore.ShapeEditingData.EditingType == ShapeEditingData.ShapeEditingType.Drawing &&
				drawingCore.ShapeEditingData.Shape == shape)
			{
				anchorManager.CropPainter.InflateBounds(shape, ref rect, orgRect, false, view.OwnerScaleDimension);
			}
			else
			{
				anchorManager.FramePainter.InflateBounds(shape, ref rect, orgRect, false, view.OwnerScaleDimension);
			}
			workRect.Union(rect);
		}

		// The last 10-unit margin is applied before the offset, so the whole padded area lands in
		// control coordinates.
		workRect.Inflate(10, 10);
		workRect.Offset(leftRelativeToSheet, topRelativeToSheet);

		return workRect;
	}

	/// <summary>
	/// Repaints the shapes that fall in each viewport. When AllowsRotate is set, the query switches
	/// to actual groups, the list is narrowed by GetSelectedShapes, and includeParent is forced on
	/// so unselected items are skipped. Each selected shape whose FindTargetSelectedShape result is
	/// a different object is painted together with that object.
	/// </summary>
	private void PaintShapesInViewports(SpreadView view, Worksheet sheet, bool includeParent, bool isRightToLeft)
	{
		int rowVieworts = view.GetRowViewportCount();
		int columnViewports = view.GetColumnViewportCount();

		SheetView sheetView = ((SpreadWorksheet2)sheet).SheetView;
		// Frozen leading rows and columns live in viewport index -1, and trailing frozen ones live
		// in index count. For example, two row viewports plus both kinds of frozen rows give the
		// indices -1 through 2.
		int rowStart = sheetView.FrozenRowCount == 0 ? 0 : -1;
		int rowEnd = sheetView.FrozenTrailingRowCount == 0 ? rowVieworts - 1 : rowVieworts;
		int columnStart = sheetView.FrozenColumnCount == 0 ? 0 : -1;
		int columnEnd = sheetView.FrozenTrailingColumnCount == 0 ? columnViewports - 1 : columnViewports;

		for(int i = rowStart; i <= rowEnd; i++)
		{
			for(int j = columnStart; j <= columnEnd; j++)
			{
				ShapeEditState currentVPInfo = GetShapeInfoAt(view, i, j, sheetView, false, false);
				// Viewports with no layer or no height are skipped before any offsets are read or
				// any query is run.
				if(currentVPInfo.Layer <= 0 || currentVPInfo.Height <= 0)
				{
					continue;
				}

				double upper_left_viewport_x_coordinate;
				double upper_left_viewport_y_coordinate;
				view.GetViewportVirtualOffsets(i, j, out upper_left_viewport_x_coordinate, out upper_left_viewport_y_coordinate);

				bool isGroupMember = AllowsRotate;
				WorksheetDrawing worksheetDrawing = sheet.Drawing;
				QueryShapeType types = (isGroupMember) ? QueryShapeType.ActualGroup : QueryShapeType.GroupAny;
				// The query window starts at the viewport's scroll offset, clamped at 0, and spans
				// its visible width and height.
				DrawingObject[] shapes = worksheetDrawing.QueryPaintObjects(Math.Max(0, upper_left_viewport_x_coordinate),
					Math.Max(0, upper_left_viewport_y_coordinate),
					upper_left_viewport_x_coordinate + GetVisibleWidth(view, j),
					upper_left_viewport_y_coordinate + GetVisibleHeight(view, i),
					false, types);

				if(isGroupMember && shapes != null)
				{
					// This assignment is not reset between viewports, so once it happens, the
					// later viewports of the same call also skip unselected shapes.
					includeParent = true;
					List<Shape> allShapes = new List<Shape>(shapes.Length);
					for(int shapeIndex = 0; shapeIndex < shapes.Length; shapeIndex++)
					{
						allShapes.Add((Shape)shapes[shapeIndex]);
					}
					shapes = GetSelectedShapes(allShapes.ToArray(), true);
				}

				if(shapes != null)
				{
					for (int shapeIndex = 0; shapeIndex < shapes.Length; shapeIndex++)
					{
						bool shapeIsSelected = shapes[shapeIndex] is Shape && ((Shape)shapes[shapeIndex]).Selected;
						if(!shapeIsSelected && includeParent)
						{
							continue;
						}

						if(shapeIsSelected)
						{
							var originShape = worksheetDrawing.FindTargetSelectedShape((Shape)shapes[shapeIndex]);
							if(originShape != shapes[shapeIndex])
							{
								PaintObjectInViewports(view, i, j, sheet, originShape, shapeIsSelected && isRightToLeft, true);
							}
						}

						PaintObjectInViewports(view, i, j, sheet, shapes[shapeIndex], shapeIsSelected && isRightToLeft, true);
					}
				}
			}
		}
	}

	/// <summary>
	/// Invalidates the area that each selected shape would cover after scaling by reSizeRate, in
	/// every viewport. The target list is the drag target alone when it is being edited as a
	/// drawing or through the text selection rectangle. Otherwise it is the selected objects when
	/// haveContainer is true, or a query of the viewport's area otherwise.
	/// </summary>
	private void ResizeSelectedShapes(SpreadView view, Worksheet sheet, Size reSizeRate, bool haveContainer = true)
	{
		bool formulasIsVisible = sheet.View.DisplayFormulas;
		// When formulas are displayed, x positions in the query below are doubled.
		double dis_scale = formulasIsVisible ? 2 : 1;

		int rowVieworts = view.GetRowViewportCount();
		int columnViewports = view.GetColumnViewportCount();

		SheetView sheetView = ((SpreadWorksheet2)sheet).SheetView;
		int rowStart = sheetView.FrozenRowCount == 0 ? 0 : -1;
		int rowEnd = sheetView.FrozenTrailingRowCount == 0 ? rowVieworts - 1 : rowVieworts;
		int columnStart = sheetView.FrozenColumnCount == 0 ? 0 : -1;
		int columnEnd = sheetView.FrozenTrailingColumnCount == 0 ? columnViewports - 1 : columnViewports;

		for(int j = rowStart; j <= rowEnd; j++)
		{
			for(int i = columnStart; i <= columnEnd; i++)
			{
				ShapeEditState currentVPInfo = GetShapeInfoAt(view, j, i, sheetView, false, false);
				if(currentVPInfo.Height <= 0 || currentVPInfo.Layer <= 0)
				{
					continue;
				}

				WorksheetDrawing drawingCore = sheet.Drawing;
				double upper_left_viewport_x_coordinate;
				double upper_left_viewport_y_coordinate;
				view.GetViewportVirtualOffsets(j, i, out upper_left_viewport_x_coordinate, out upper_left_viewport_y_coordinate);

				DrawingObject[] shapes;
				ShapeEditingData currentEditingContext = drawingCore.ShapeEditingData;
				if((currentEditingContext != null
					&& currentEditingContext.EditingType == ShapeEditingData.ShapeEditingType.Drawing
					&& currentEditingContext.SourceImage == this.dragTarget)
					|| (AllowsTextEdit && SelectionRectangleAction.shape == this.dragTarget))
				{
					shapes = new DrawingObject[] { this.dragTarget };
				}
				else if(haveContainer)
				{
					shapes = GetSelectedShapes(drawingCore.SelectedDrawingObjects, true);
				}
				else
				{
					// Positive x offsets are doubled by dis_scale at both ends of the window,
					// while a negative offset is left as it is.
					shapes = drawingCore.QueryPaintObjects(Math.Max(0, upper_left_viewport_x_coordinate) * dis_scale,
						Math.Max(0, upper_left_viewport_y_coordinate),
						(upper_left_viewport_x_coordinate > 0 ? upper_left_viewport_x_coordinate * dis_scale : upper_left_viewport_x_coordinate) + GetVisibleWidth(view, i),
						upper_left_viewport_y_coordinate + GetVisibleHeight(view, j),
						false, QueryShapeType.GroupAny);
				}

				if(shapes != null)
				{
					ShapeResolver shapeMarker = this.anchorManager;
					DrawingObject thisShape = this.dragTarget;

					for (int k = 0; k < shapes.Length; k++)
					{
						var col = currentVPInfo.ResizeAnchor;
						var cScaleFactor = currentVPInfo.Extent;
						var pScaleFactor = reSizeRate;
						var p = shapes[k];
						var temp = p as Shape;
						if(temp != null)
						{
							// Unselected shapes are skipped unless they are the drag target
							// itself.
							if(!temp.Selected && p != thisShape)
							{
								continue;
							}

							float shapeScaleFactor = currentVPInfo.ScaleX;
							Rectangle currentRect = GetShapeBounds(p, drawingCore, view, j, i, shapeScaleFactor);

							// The ratio can be adjusted for aspect lock, then the anchor and ratio
							// are normalized by this shape's rotation relative to the drag target.
							drawingCore.GetReSizeRatio(p, col, ref pScaleFactor, (p as IShapeBase)?.LockAspectRatio == true);
							{
								var thisDrawingItem = thisShape as IShapeBase;
								if(thisDrawingItem != null)
								{
									double rt = temp.Rotation - thisDrawingItem.Rotation;
									drawingCore.NormalizeResizeAnchor(col, pScaleFactor, rt, out col, out pScaleFactor);
								}
							}

							bool flipX, flipY;
							// The flags are derived from the proposed width and height against the
							// current ones; they decide whether the shape is flipped for the
							// measurement below.
							GetResizeEdgeFlags(col, pScaleFactor.Width * currentRect.Width, pScaleFactor.Height * currentRect.Height, currentRect.Width, currentRect.Height, out flipX, out flipY);

							// A zero-size side falls back to the viewport's Extent instead of
							// multiplying zero by the ratio.
							double width = currentRect.Width == 0 ? cScaleFactor.Width : currentRect.Width * pScaleFactor.Width;
							double height = currentRect.Height == 0 ? cScaleFactor.Height : currentRect.Height * pScaleFactor.Height;

							var rect = drawingCore.GetResizeRectangle(p, currentRect, ref col, ref width, ref height, PreserveAspect, true, true, false, false, shapeScaleFactor, false);


							// The flips are applied before the display rectangle is measured and
							// are issued again, in the same order, after the frame union.
							if (flipX)
							{
								drawingCore.FlipShape(temp, false);
							}
							if(flipY)
							{
								drawingCore.FlipShape(temp, true);
							}


							rect = drawingCore.GetDisplayRectangle(p, rect, false, false);


							if(!AllowsTextEdit)
							{
								// The root's bounds are the original rectangle for frame padding,
								// so a child shape's frame is measured against its whole group.
								Rectangle orgRect = GetShapeBounds(p.Root, drawingCore, view, j, i, shapeScaleFactor);
								shapeMarker.FramePainter.InflateBounds(p, ref currentRect, orgRect, false, view.OwnerScaleDimension);
								rect.Union(currentRect);
							}

							if(flipX)
							{
								drawingCore.FlipShape(temp, false);
							}
							if(flipY)
							{
								drawingCore.FlipShape(temp, true);
							}

							rect.Inflate(10, 10);
							// The area is shifted by the viewport's Width and OffsetY from the
							// state, not by GetLeftEdge or GetTopEdge.
							rect.Offset(currentVPInfo.Width, currentVPInfo.OffsetY);

							spread.InvalidateRectangle(rect, false);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Invalidates the old area of each movable selected shape shifted by the viewport's drag
	/// offset, optionally widened by its connectors. It also invalidates the shape being edited as
	/// a drawing, if there is one.
	/// </summary>
	private void MoveSelectedShapes(SpreadView view, Worksheet sheet, bool ignoreOffset, bool includeConnectors)
	{
		int rowVieworts = view.GetRowViewportCount();
		int columnViewports = view.GetColumnViewportCount();

		SheetView sheetView = ((SpreadWorksheet2)sheet).SheetView;
		int rowStart = sheetView.FrozenRowCount == 0 ? 0 : -1;
		int rowEnd = sheetView.FrozenTrailingRowCount == 0 ? rowVieworts - 1 : rowVieworts;
		int columnStart = sheetView.FrozenColumnCount == 0 ? 0 : -1;
		int columnEnd = sheetView.FrozenTrailingColumnCount == 0 ? columnViewports - 1 : columnViewports;

		WorksheetDrawing drawingCore = sheet.Drawing;
		for (int i = rowStart; i <= rowEnd; i++)
		{
			for (int j = columnStart; j <= columnEnd; j++)
			{
				ShapeEditState cVPInfo = GetShapeInfoAt(view, i, j, sheetView, false, false);
				double vp_left_up_x;
				double vp_left_up_y;
				view.GetViewportVirtualOffsets(i, j, out vp_left_up_x, out vp_left_up_y);
				// These edge values are not used below; GetShapeBounds applies the edges itself.
				int leftCumulative = GetLeftEdge(view, j);
				int topCumulative = GetTopEdge(view, i);

				float scaleFactor = cVPInfo.ScaleX;

				// The offsets and edges above are read before this check, so they are still
				// computed for viewports that are then skipped.
				if(cVPInfo.Layer <= 0 || cVPInfo.Height <= 0)
				{
					continue;
				}

				DrawingObject[] shapes = GetSelectedShapes(drawingCore.SelectedDrawingObjects, false);
				if(shapes != null)
				{
					for(int k = 0; k < shapes.Length; k++)
					{
						// The drag offset comes from the state's Bounds unless ignoreOffset asks
						// for the current position only.
						Size curPos = ignoreOffset ? Size.Empty : cVPInfo.Bounds;
						DrawingObject item = shapes[k];

						var temp = item as Shape;
						if(temp != null)
						{
							// CanMove limits the offset: Not skips the shape, Horizontal zeroes
							// the vertical part, and Vertical zeroes the horizontal part.
							switch(temp.CanMove)
							{
								case Moving.Not:
									continue;
								case Moving.Horizontal:
									curPos.Height = 0;
									break;
								case Moving.Vertical:
									curPos.Width = 0;
									break;
							}
						}

						var workRectangle = GetShapeBounds(view, i, j, item, scaleFactor, cVPInfo.IsFreeForm);

						// IsFreeForm is passed as the right-to-left flag above, and on non-chart
						// sheets it also reverses the horizontal offset. For example, a drag of
						// +30 becomes -30.
						if(cVPInfo.IsFreeForm && ((ISheet)sheet).Type != WorksheetType.ChartSheet)
						{
							curPos.Width = -curPos.Width;
						}
						workRectangle.Offset(curPos.Width , curPos.Height);

						if(includeConnectors)
						{
							var pShape = item as GroupShape;
							if(pShape != null)
							{
								// For a group, the connectors of each direct child are collected,
								// and each is shifted by the same offset before the union.
								for(int p = pShape.GroupItems.Count, k1 = 0; k1 != p; ++k1)
								{
									var real = pShape.GroupItems[k1] as Shape;
									var connectors = real.Connectors;
									for(int connectorCount = connectors.Length, p2 = 0; p2 != connectorCount; ++p2)
									{
										var rect2 = GetShapeBounds(view, i, j, connectors[p2], scaleFactor, cVPInfo.IsFreeForm);
										rect2.Offset(curPos.Width, curPos.Height);
										workRectangle.Union(rect2);
									}
								}
							}
							else if(temp != null)
							{
								var connectors = temp.Connectors;
								for(int p = connectors.Length, t = 0; t != p; ++t)
								{
									var rect = GetShapeBounds(view, i, j, connectors[t], scaleFactor, cVPInfo.IsFreeForm);
									rect.Offset(curPos.Width, curPos.Height);
									workRectangle.Union(rect);
								}
							}
						}

						view.InvalidateRectangle(workRectangle);
						view.InvalidateSelectionBorder(workRectangle);
					}
				}

				var currentEditingContext = drawingCore.ShapeEditingData;
				if (currentEditingContext != null && currentEditingContext.EditingType == ShapeEditingData.ShapeEditingType.Drawing)
				{
					// The editing data's shape is cast to Picture, so this branch expects a
					// drawing edit to hold a picture.
					var currentDrawing = (Picture)currentEditingContext.Shape;
					var shapeRect = GetShapeBounds(view, i, j, currentDrawing, scaleFactor, cVPInfo.IsFreeForm);

					Size curPos = ignoreOffset ? Size.Empty : cVPInfo.Bounds;
					shapeRect.Offset(curPos.Width, curPos.Height);

					view.InvalidateRectangle(shapeRect);
				}
			}
		}
	}

	/// <summary>
	/// True as soon as any direct child of the group is selected. Nested groups are not searched,
	/// and a group with no items gives false.
	/// </summary>
	internal bool HasSelectedGroupItem(GroupShape pShape)
	{
		IShapes groupShapes = pShape.GroupItems;
		for(int i = 0; i < groupShapes.Count; i++)
		{
			if(groupShapes[i].Selected)
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Moves the dragged edge of dRect by width or height and keeps each side at least 5 units. If
	/// an edge is dragged past the opposite one, the rectangle flips over that edge. With
	/// lockAspect, the delta is applied twice and the origin moves by one delta, so the rectangle
	/// grows or shrinks evenly about its center.
	/// </summary>
	private void ApplyResizeDelta(ref Rectangle dRect, ResizeAnchor dStretchAnchor, double width, double height, bool lockAspect = false)
	{
		double x = dRect.X;
		double y = dRect.Y;
		double dWidth = dRect.Width;
		double dHeight = dRect.Height;

		bool moveLeft = dStretchAnchor == ResizeAnchor.TopLeft || dStretchAnchor == ResizeAnchor.BottomLeft || dStretchAnchor == ResizeAnchor.Left;
		bool moveRight = dStretchAnchor == ResizeAnchor.TopRight || dStretchAnchor == ResizeAnchor.Right || dStretchAnchor == ResizeAnchor.BottomRight;
		bool moveTop = dStretchAnchor == ResizeAnchor.TopLeft || dStretchAnchor == ResizeAnchor.Top || dStretchAnchor == ResizeAnchor.TopRight;
		bool moveBottom = dStretchAnchor == ResizeAnchor.BottomRight || dStretchAnchor == ResizeAnchor.Bottom || dStretchAnchor == ResizeAnchor.BottomLeft;

		// Right-edge example: X 10, width 100, delta -130 gives dWidth -30, so x becomes 10 - 30 =
		// -20 and the width becomes 30.
		if(moveRight)
		{
			dWidth += width;
			// Symmetric growth, for example: X 10, width 100, delta 20 gives width 140 and x -10,
			// so the center stays at 60.
			if(lockAspect)
			{
				dWidth += width;
				x -= width;
			}
			if(dWidth <= 0)
			{
				if(lockAspect)
				{
					x = dRect.X + (dRect.Width - width);
				}
				else
				{
					x = dRect.X + dWidth;
				}
				dWidth = Math.Max(-dWidth, 5);
			}
			else if(dWidth < 5)
			{
				dWidth = 5;
			}
		}
		else if(moveLeft)
		{
			// Left-edge example: X 10, width 100, delta 130 gives dWidth -30, so x becomes Right
			// (110) and the width becomes 30.
			dWidth -= width;
			if(lockAspect)
			{
				dWidth -= width;
			}
			if(dWidth <= 0)
			{
				if(lockAspect)
				{
					x = dRect.X + (dRect.Width - width);
				}
				else
				{
					x = dRect.Right;
				}
				dWidth = Math.Max(-dWidth, 5);
			}
			else
			{
				// The left edge moves with the pointer while the right edge stays where it was;
				// with lockAspect, both edges move by one delta.
				x += width;
				dWidth = Math.Max(dWidth, 5);
			}
		}

		// Vertical handling mirrors the horizontal rules: the top follows the left-edge logic and
		// the bottom follows the right-edge logic.
		if(moveTop)
		{
			dHeight -= height;
			if(lockAspect)
			{
				dHeight -= height;
			}
			if(dHeight <= 0)
			{
				if(lockAspect)
				{
					y = dRect.Y + (dRect.Height - height);
				}
				else
				{
					y = dRect.Bottom;
				}
				dHeight = Math.Max(-dHeight, 5);
			}
			else
			{
				y += height;
				dHeight = Math.Max(dHeight, 5);
			}
		}
		else if(moveBottom)
		{
			dHeight += height;
			if(lockAspect)
			{
				dHeight += height;
				y -= height;
			}
			if(dHeight <= 0)
			{
				if(lockAspect)
				{
					y = dRect.Y + (dRect.Height - height);
				}
				else
				{
					y = dRect.Y + dHeight;
				}
				dHeight = Math.Max(-dHeight, 5);
			}
			else if(dHeight < 5)
			{
				dHeight = 5;
			}
		}

		dRect = new Rectangle(x, y, x + dWidth, y + dHeight);
	}

	/// <summary>
	/// Turns control coordinates into sheet coordinates for one viewport by removing the viewport's
	/// edges and adding its scroll offset. In the data area, a point left of or above the viewport,
	/// or one where GetChartAnchor returns row -1, sets tx to NaN and returns early. In that case
	/// ty keeps its edge-relative value, so callers have to test tx.
	/// </summary>
	private void ConvertToSheetOffset(SpreadView view, int row, int column, Worksheet sheet, double x, double y, bool isInDataArea, out double tx, out double ty)
	{
		int leftCumulative = GetLeftEdge(view, column);
		int topCumulative = GetTopEdge(view, row);

		tx = x - leftCumulative;
		ty = y - topCumulative;

		if(isInDataArea)
		{
			if (tx < 0 || ty < 0 || view.GetChartAnchor((int)x, (int)y, 1, 1, false).Row == -1)
			{
				tx = double.NaN;
				return;
			}
		}

		double x0;
		double y0;
		view.GetViewportVirtualOffsets(row, column, out x0, out y0);
		// Right-to-left mirrors within the visible width before the scroll offset is added. For
		// example, visible 400, tx 50 and x0 1000 give 400 - 50 + 1000 = 1350, and x0 is zeroed so
		// it is not added twice.
		if(view.IsRightToLeftLayout() && ((ISheet)sheet).Type != WorksheetType.ChartSheet)
		{
			int rightCumulative = GetVisibleWidth(view, column);
			tx = rightCumulative - tx + x0;
			x0 = 0;
		}
		tx += x0;
		ty += y0;
	}

	/// <summary>
	/// Results are tried in a fixed order, and the first hit wins: freeform node editing (codes 7,
	/// 5 and 6), adjust handles (3), resize anchors (4), any drawing object under the point (2),
	/// and then HitTestAt on the grid.
	/// </summary>
	internal HitTestInfo HitTestShapes(SpreadView view, int row, int column, Worksheet sheet, int x, int y)
	{
		WorksheetDrawing drawingCore = sheet.Drawing;

		// 当前工作簿对象的节点编辑
		if (drawingCore.ShapeEditingData != null && drawingCore.ShapeEditingData.EditingType == ShapeEditingData.ShapeEditingType.Shape)
		{
			int leftCumulative = GetLeftEdge(view, column);
			// Hit tests work in viewport-local coordinates, so the viewport's left and top edges
			// are removed first.
			int x2 = x - leftCumulative;

			int topCumulative = GetTopEdge(view, row);
			int y2 = y - topCumulative;
			var viewportWidth = view.GetViewportWidth(column, true);
			var viewportHeight = view.GetViewportHeight(row, true);
			float scale = GetZoomScale(sheet, view, viewportWidth, viewportHeight);

			Shape shape = drawingCore.ShapeEditingData.Shape;
			int nodeIndex;
			FreeFormNode? hitNode = HitTestFreeFormNode(spread.GetRootWorkbook(), drawingCore, row, column, shape, drawingCore.Worksheet.View.DisplayFormulas, scale, x2, y2, out Point? p, out Point? n, out nodeIndex);
			if (hitNode != null)
			{
				// A hit on a node returns code 7 with 1 when the p point is set, code 7 with 2
				// when the n point is set, and otherwise code 5 with the node index.
				if (p != null)
				{
					return new HitTestInfo(7, shape, 1, hitNode);
				}
				else if (n != null)
				{
					return new HitTestInfo(7, shape, 2, hitNode);
				}
				else
				{
					return new HitTestInfo(5, shape, nodeIndex, hitNode);
				}
			}

			Point? m;
			int n2;
			int o;
			// A miss on every node falls back to the path: the segment's path index and end node
			// are turned into a node through a fresh builder, and code 6 is returned.
			m = FindFreeFormPoint(spread.GetRootWorkbook(), drawingCore, row, column, drawingCore.ShapeEditingData.Shape, drawingCore.Worksheet.View.DisplayFormulas, scale, x2, y2, out n2, out o, out nodeIndex);
			if (m != null)
			{
				FreeFormBuilder builder = CreateFreeFormBuilder(sheet, shape, view, row, column, scale);
				FreeFormNode k = builder.GetNode(n2, nodeIndex);
				return new HitTestInfo(6, drawingCore.ShapeEditingData.Shape, n2, k);
			}
		}

		Shape[] shapes = drawingCore.SelectedDrawingObjects;
		if(shapes != null)
		{
			int leftCumulative = GetLeftEdge(view, column);
			int x2 = x - leftCumulative;

			int topCumulative = GetTopEdge(view, row);
			int y2 = y - topCumulative;
			var viewportWidth = view.GetViewportWidth(column, true);
			var viewportHeight = view.GetViewportHeight(row, true);
			float scale = GetZoomScale(sheet, view, viewportWidth, viewportHeight);

			// Adjust handles on all selected shapes are checked before any resize anchor, so a
			// handle wins even when it sits over another shape's anchor.
			foreach(var shape in GetSelectedShapes(shapes, true))
			{
				Rectangle rect = GetShapeBounds(shape, drawingCore, view, row, column, scale);
				double d5 = x2 - rect.Left;
				double d6 = y2 - rect.Top;

				// The handle test takes the point relative to the shape, so the rectangle is moved
				// to the origin and the pointer is given as d5 and d6.
				rect.Location = new Point();

				int num = -1;
				ShapeAdjustHandle shapeAdjustHandle = anchorManager.FramePainter.HitTestAdjustHandle((Shape)shape, ref rect, (int)d5, (int)d6, ref num, scale, view.OwnerScaleDimension);
				if(shapeAdjustHandle != null)
				{
					return new HitTestInfo(3, shape, num, default(FreeFormNode?));
				}
			}

			for(int j = 0; j < shapes.Length; j++)
			{
				DrawingObject drawingObject = shapes[j];
				Rectangle rect = GetShapeBounds(drawingObject, drawingCore, view, row, column, scale);
				ResizeAnchor resizeAnchor = FindResizeAnchor(drawingObject, rect, drawingCore, x2, y2, view.OwnerScaleDimension, scale, out DrawingObject drawingObject2);
				if(resizeAnchor != ResizeAnchor.None)
				{
					// The reported object is the one FindResizeAnchor sends out, which can differ
					// from the selected entry being tested.
					return new HitTestInfo(4, drawingObject2, (int)resizeAnchor, default(FreeFormNode?));
				}
			}
		}

		DrawingObject querySheetObject = HitTestDrawingObject(sheet, view, row, column, x, y, false);
		if(querySheetObject != null)
		{
			return new HitTestInfo(2, querySheetObject);
		}

		return HitTestAt(view, row, column, sheet, x, y);
	}

	/// <summary>
	/// Maps the point into the shape's own unflipped coordinates and asks the freeform editor for a
	/// node under it. The point is made relative to the shape by removing the shape's offset within
	/// the viewport. On non-chart sheets in right-to-left layout, it is also mirrored, against the
	/// root's width for a child shape or against the shape's own width otherwise.
	/// </summary>
	private FreeFormNode? HitTestFreeFormNode(SpreadView view, WorksheetDrawing drawingCore, int row, int column, Shape shapeObj, bool displayFormulas, float scale, double argX, double argY, out Point? p, out Point? n, out int nodeIndex)
	{
		double x2;
		double y2;
		view.GetViewportVirtualOffsets(row, column, out x2, out y2);

		var vpRect = GetObjectRectangle(view, view.GetViewportWidth(column, true), view.GetViewportHeight(row, true), null, shapeObj, drawingCore.Worksheet, displayFormulas, true, scale);
		var relativePosition = new Point(argX - (vpRect.X - x2), argY - (vpRect.Y - y2));
		if(view.IsRightToLeftLayout() && ((ISheet)drawingCore.Worksheet).Type != WorksheetType.ChartSheet)
		{
			if(shapeObj.Parent != null)
			{
				var rootNodeRect = GetObjectRectangle(view, view.GetViewportWidth(column, true), view.GetViewportHeight(row, true), null, shapeObj.Root, drawingCore.Worksheet, displayFormulas, true, scale);
				// Child example: offset from root 50, root width 300, relative X 20 gives 70, then
				// 230, then 180.
				relativePosition.X += vpRect.X - rootNodeRect.X;
				relativePosition.X = rootNodeRect.Width - relativePosition.X;
				var res = vpRect.X - rootNodeRect.X;
				relativePosition.X -= res;
			}
			else
			{
				// Top-level example: shape width 200 and relative X 30 give 170.
				relativePosition.X = vpRect.Width - relativePosition.X;
			}
		}

		UnflipPoint(ref relativePosition, shapeObj, vpRect);

		FreeFormBuilder freeFormBuilder = CreateFreeFormBuilder(drawingCore.Worksheet, shapeObj, view, row, column, scale);
		FreeFormNode? firstFreeFormNode_v2 = anchorManager.FreeFormEditor.HitTestNode(relativePosition.X, relativePosition.Y, (FreeFormEditingData)drawingCore.ShapeEditingData, freeFormBuilder, view.OwnerScaleDimension, out p, out n, out nodeIndex);

		return firstFreeFormNode_v2;
	}

	/// <summary>
	/// Reuses the editing data's builder only while its ShapeBounds size matches the shape's
	/// current rectangle at this scale. When the zoom or the shape size has changed, a new builder
	/// is built from the shape, so node positions match what is on screen.
	/// </summary>
	internal FreeFormBuilder CreateFreeFormBuilder(Worksheet sheet, Shape shape, SpreadView view, int row, int column, double scale)
	{
		FreeFormBuilder fixedFormBuilder = sheet.Drawing.ShapeEditingData.Builder;
		int leftCumulative = GetVisibleWidth(view, column);
		int topCumulative = GetVisibleHeight(view, row);
		var vpRect = GetObjectRectangle(view, leftCumulative, topCumulative, null, shape, sheet, sheet.View.DisplayFormulas, true, scale);
		if(vpRect.Width != fixedFormBuilder.ShapeBounds.Width || vpRect.Height != fixedFormBuilder.ShapeBounds.Height)
		{
			fixedFormBuilder = FreeFormBuilder.FromShape(shape, vpRect, false, true);
		}

		var fixedBuilder = fixedFormBuilder as FreeFormBuilderAdapter;
		// Only the grid's builder (FreeFormBuilderAdapter) records the viewport.
		if(fixedBuilder != null)
		{
			fixedBuilder.RowViewportIndex = row;
			fixedBuilder.ColumnViewportIndex = column;
		}

		return fixedFormBuilder;
	}

	/// <summary>
	/// Returns the shape-local point only when the hit tester finds a segment of the path under it,
	/// otherwise null. The segment is reported as its path and its two end nodes.
	/// </summary>
	private Point? FindFreeFormPoint(SpreadView view, WorksheetDrawing drawingCore, int row, int column, Shape shapeObj, bool displayFormulas, float scale, double argX, double argY, out int pathIndex, out int startNodeIndex, out int endNodeIndex)
	{
		double viewportLeft;
		double viewportTop;
		view.GetViewportVirtualOffsets(row, column, out viewportLeft, out viewportTop);
		var viewportRectangle = GetObjectRectangle(view, view.GetViewportWidth(column, true), view.GetViewportHeight(row, true), null, shapeObj, drawingCore.Worksheet, displayFormulas, true, scale);
		var relativePosition = new Point(argX - (viewportRectangle.X - viewportLeft), argY - (viewportRectangle.Y - viewportTop));
		// This mirror runs for chart sheets as well, unlike the matching check in
		// HitTestFreeFormNode.
		if(view.IsRightToLeftLayout())
		{
			if(shapeObj.Parent != null)
			{
				var rootNodeRect = GetObjectRectangle(view, view.GetViewportWidth(column, true), view.GetViewportHeight(row, true), null, shapeObj.Root, drawingCore.Worksheet, displayFormulas, true, scale);
				relativePosition.X += viewportRectangle.X - rootNodeRect.X;
				relativePosition.X = rootNodeRect.Width - relativePosition.X;
				var x = viewportRectangle.X - rootNodeRect.X;
				relativePosition.X -= x;
			}
			else
			{
				relativePosition.X = viewportRectangle.Width - relativePosition.X;
			}
		}

		UnflipPoint(ref relativePosition, shapeObj, viewportRectangle);

		FreeFormBuilder freeFormBuilder = CreateFreeFormBuilder(drawingCore.Worksheet, shapeObj, view, row, column, scale);

		// The builder comes from CreateFreeFormBuilder, so its node positions are at the same
		// scale as the relative point computed above.
		if(anchorManager.FreeFormEditor.HitTestPath(relativePosition.X, relativePosition.Y, (FreeFormEditingData)drawingCore.ShapeEditingData, freeFormBuilder, true, out pathIndex, out startNodeIndex, out endNodeIndex))
		{
			return new Point(relativePosition.X, relativePosition.Y);
		}

		return null;
	}
	#endregion
}
