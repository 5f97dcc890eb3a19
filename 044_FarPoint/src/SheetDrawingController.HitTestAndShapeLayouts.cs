/*
 * Hit-tests drawing objects in a worksheet viewport, builds the CellBounds layouts that place
 * shapes in that viewport, and runs a hover timer and hover flags. HitTestWorksheet converts a
 * control point to sheet offsets. It then tries targets in priority order: the chart-image editing
 * picture and source image, then selected shape outlines, then the objects under the point (on a
 * LiveData sheet, its first shape). Outline tests go through HitTestShape and GetShapeBounds,
 * which read viewport geometry from GetShapeLayout; body tests go through HitTestDrawingObject.
 * The viewport edge helpers feed both BuildShapeLayouts and GetShapeLayout, and CreateShapeLayout
 * records the controller's current editing fields in each layout.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using GrapeCity.Native;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Drawing;
using FarPoint.Win.Spread;
using Drawing = GrapeCity.Drawing;

internal sealed partial class SheetDrawingController
{
	//
	// Methods
	//
	public HitTestInfo HitTestWorksheet(SpreadView view, int rowViewport, int columnViewport, Worksheet worksheet, int x, int y)
	{
		// Returns the first hit found for control point (x, y) in the given viewport, or
		// HitTestInfo.Transparent when nothing is hit; a HitTest value of -1 is treated as a miss
		// throughout. The point is first converted to sheet offsets, which the body tests use,
		// while outline tests through HitTestShape take control coordinates.
		double sheetX;
		double sheetY;
		this.ConvertToSheetOffset(view, rowViewport, columnViewport, worksheet, x, y, true, out sheetX, out sheetY);
		// Negative sheet offsets are clamped to zero only for the containment test and the object
		// query; local offsets below still use the unclamped values, so a sheetX of -3 queries at
		// 0 but gives a local X 3 units left of the rectangle's left edge.
		double queryX = Math.Max(sheetX, 0.0);
		double queryY = Math.Max(sheetY, 0.0);
		WorksheetDrawing drawing = worksheet.Drawing;
		ShapeEditingData shapeEditingData = drawing.ShapeEditingData;
		// A LiveData sheet is tested against a single shape, the first in its Shapes collection,
		// laid out for the viewport at the zoom computed below.
		if (worksheet.Type == WorksheetType.LiveData)
		{
			Shape shape = worksheet.Shapes[0] as Shape;
			int viewportWidth = view.GetViewportWidth(columnViewport, true);
			int viewportHeight = view.GetViewportHeight(rowViewport, true);
			// GetDisplayWidth's result is used as the zoom factor for both the layout rectangle
			// and the shape's own hit test.
			float zoom = this.GetDisplayWidth(worksheet, view, viewportWidth, viewportHeight);
			Drawing.Rectangle paintingRectangle = this.GetDrawingRectangle(view, view.GetViewportWidth(columnViewport, true), view.GetViewportHeight(rowViewport, true), null, shape, worksheet, worksheet.View.DisplayFormulas, true, zoom);
			// Points outside the shape's painting rectangle miss everything on this sheet type.
			if (paintingRectangle.Contains(queryX, queryY))
			{
				double localX = sheetX - paintingRectangle.Left;
				double localY = sheetY - paintingRectangle.Top;
				// In chart image edit mode the editing picture's outline and then the source image
				// take priority over the shape; HitTestShape receives the point minus the viewport
				// offsets, while HitTestDrawingObject receives the rectangle-local point.
				if (shapeEditingData != null && shapeEditingData.EditingType == ShapeEditingData.ShapeEditingType.ChartImageEditMode)
				{
					double offsetX;
					double offsetY;
					view.GetViewportOffsets(rowViewport, columnViewport, out offsetX, out offsetY);
					HitTestInfo result = this.HitTestShape(shapeEditingData.TargetPicture, drawing, view, rowViewport, columnViewport, x - offsetX, y - offsetY);
					if (result.HitTest != -1)
					{
						return result;
					}
					result = this.HitTestDrawingObject(worksheet, shapeEditingData.SourceImage, view, rowViewport, columnViewport, localX, localY);
					if (result.HitTest != -1)
					{
						return result;
					}
				}
				// Legacy selected shapes are tested by outline before the body, from the last
				// selected entry back, so the first hit among later entries wins; this runs only
				// when the first selected object is legacy and child querying is off.
				if (drawing.ContainsSelectedDrawingObjects && !CanQueryChildren && drawing.SelectedDrawingObjects[0].IsLegacy)
				{
					double offsetX;
					double offsetY;
					view.GetViewportOffsets(rowViewport, columnViewport, out offsetX, out offsetY);
					DrawingObject[] selectedDrawingObjects = drawing.SelectedDrawingObjects;
					for (int i = selectedDrawingObjects.Length - 1; i >= 0; i--)
					{
						DrawingObject drawingObject = selectedDrawingObjects[i];
						Shape selectedShape = drawingObject as Shape;
						if (selectedShape != null && selectedShape.Selected)
						{
							HitTestInfo selectedHit = this.HitTestShape(selectedShape, drawing, view, rowViewport, columnViewport, x - offsetX, y - offsetY);
							if (selectedHit.HitTest != -1)
							{
								return selectedHit;
							}
						}
					}
				}
				// The rectangle is moved to the origin so the shape tests the point in its own
				// local coordinates, which localX and localY already are.
				paintingRectangle.Location = default(Drawing.Point);
				// A measuring-only drawing context is created for this test, with caching turned
				// off, and disposed once the test returns.
				Drawing.IDrawingContext context = new SpreadDrawingContext(WindowsGraphics.GetMeasuringGraphics(worksheet.Workbook), worksheet.Workbook, 0.0, true);
				context.Cacheable = false;
				drawing.RefinePaintingRectangle(shape, ref paintingRectangle);
				HitTestInfo hitTestInfo = ((DrawingObject)shape).HitTest(context, localX, localY, paintingRectangle, (double)zoom);
				context.Dispose();
				// A hit on the shape being edited as a chart image is redirected to the source
				// image with hit code 1, so callers act on the image rather than the shape.
				if (hitTestInfo.HitTest != -1 && shapeEditingData != null && shapeEditingData.EditingType == ShapeEditingData.ShapeEditingType.ChartImageEditMode && hitTestInfo.Target == shapeEditingData.Shape)
				{
					hitTestInfo = new HitTestInfo(1, shapeEditingData.SourceImage);
				}
				return hitTestInfo;
			}
			else
			{
				HitTestInfo transparent = HitTestInfo.Transparent;
				return transparent;
			}
		}
		else
		{
			// On other sheets selected shapes are checked first; the chart-image branch matches
			// the LiveData one except that the raw control point goes to HitTestShape and sheet
			// offsets to HitTestDrawingObject.
			if (drawing.ContainsSelectedDrawingObjects)
			{
				if (shapeEditingData != null && shapeEditingData.EditingType == ShapeEditingData.ShapeEditingType.ChartImageEditMode)
				{
					HitTestInfo hitTestInfo = this.HitTestShape(shapeEditingData.TargetPicture, drawing, view, rowViewport, columnViewport, x, y);
					if (hitTestInfo.HitTest != -1)
					{
						return hitTestInfo;
					}
					hitTestInfo = this.HitTestDrawingObject(worksheet, shapeEditingData.SourceImage, view, rowViewport, columnViewport, sheetX, sheetY);
					if (hitTestInfo.HitTest != -1)
					{
						return hitTestInfo;
					}
				}
				DrawingObject[] selectedDrawingObjects = drawing.SelectedDrawingObjects;
				// With child querying off, each selected Shape's outline is tested from the last
				// selected entry back; entries that are not a Shape or are not Selected are
				// skipped.
				if (!CanQueryChildren)
				{
					for (int i = selectedDrawingObjects.Length - 1; i >= 0; i--)
					{
						DrawingObject drawingObject = selectedDrawingObjects[i];
						Shape shape = drawingObject as Shape;
						if (shape != null && shape.Selected)
						{
							HitTestInfo hitTestInfo = this.HitTestShape(shape, drawing, view, rowViewport, columnViewport, x, y);
							if (hitTestInfo.HitTest != -1)
							{
								return hitTestInfo;
							}
						}
					}
				}
			}
			// A zero-size query rectangle at the clamped point returns the candidate objects,
			// which are tested from the last returned back to the first; a null result falls
			// through to Transparent.
			DrawingObject[] paintObjects = drawing.QueryPaintObjects(queryX, queryY, queryX, queryY, true, QueryShapeType.IgnoreCellNote);
			if (paintObjects != null)
			{
				for (int i = paintObjects.Length - 1; i >= 0; i--)
				{
					DrawingObject drawingObject = paintObjects[i];
					Shape shape = drawingObject as Shape;
					// An object is skipped only while a ConnectionShape is being edited in Mode1;
					// even then it is tested if it is a composite shape, or if it is not the
					// editing object, not legacy, and either not a selected Shape or CanHitTest is
					// set.
					if (this.editMode != TrackingMode.Mode1 || !(this.editingObject is ConnectionShape) || (drawingObject != this.editingObject && (shape == null || !shape.Selected || CanHitTest) && !drawingObject.IsLegacy) || drawingObject is ICompositeShape)
					{
						CellNote cellNote = shape as CellNote;
						// A cell note is skipped when IsHovering is set and PermanentVisible is
						// not.
						if (cellNote == null || !cellNote.IsHovering || cellNote.PermanentVisible)
						{
							HitTestInfo hitTestInfo = this.HitTestDrawingObject(worksheet, drawingObject, view, rowViewport, columnViewport, sheetX, sheetY);
							if (hitTestInfo.HitTest != -1)
							{
								// In chart image edit mode a hit on the edited shape first tries
								// that shape's outline; if the outline misses, the hit becomes the
								// source image with code 1.
								if (shapeEditingData != null && shapeEditingData.EditingType == ShapeEditingData.ShapeEditingType.ChartImageEditMode && hitTestInfo.Target == shapeEditingData.Shape)
								{
									HitTestInfo shapeHit = this.HitTestShape(shapeEditingData.Shape, drawing, view, rowViewport, columnViewport, x, y);
									if (shapeHit.HitTest != -1)
									{
										return shapeHit;
									}
									hitTestInfo = new HitTestInfo(1, shapeEditingData.SourceImage);
								}
								return hitTestInfo;
							}
						}
					}
				}
			}
			// Reached when no selected outline or queried object reports a hit.
			HitTestInfo transparent = HitTestInfo.Transparent;
			return transparent;
		}
	}

	/// <summary>
	/// Hit-tests one drawing object's body at sheet offsets (x, y): it gets the object's rectangle
	/// at the current zoom, turns the point into offsets from that rectangle's top-left, and lets
	/// the object test itself against the rectangle moved to the origin.
	/// </summary>
	private HitTestInfo HitTestDrawingObject(Worksheet worksheet, DrawingObject drawingObject, SpreadView view, int rowViewport, int columnViewport, double x, double y)
	{
		float zoom = this.GetDisplayWidth(worksheet, view, view.GetViewportWidth(columnViewport, true), view.GetViewportHeight(rowViewport, true));
		bool displayFormulas = worksheet.View.DisplayFormulas;
		// The first scale argument is doubled when formulas are displayed, so a zoom of 1.25
		// passes 2.5 and 1.25; otherwise both arguments are the zoom.
		Drawing.Rectangle rectangle = drawingObject.WorksheetDrawing.GetRectangle(null, drawingObject, (double)((!displayFormulas) ? zoom : (2f * zoom)), (double)zoom, true);
		double localX = x - rectangle.Left;
		double localY = y - rectangle.Top;
		// In right-to-left views the local X is mirrored across the object's on-screen bounds
		// width; with a width of 200, a local X of 30 becomes 170.
		if (view.IsRightToLeft())
		{
			Drawing.Rectangle bounds = this.GetShapeBounds(drawingObject, drawingObject.WorksheetDrawing, view, rowViewport, columnViewport, zoom);
			localX = bounds.Width - localX;
		}
		rectangle.Location = default(Drawing.Point);
		Drawing.IDrawingContext context = new SpreadDrawingContext(WindowsGraphics.GetMeasuringGraphics(worksheet.Workbook), worksheet.Workbook, 0.0, true);
		context.Cacheable = false;
		HitTestInfo result;
		Shape shape = drawingObject as Shape;
		// Shapes have their rectangle refined by the worksheet drawing before the test, as the
		// LiveData path in HitTestWorksheet does; other drawing objects use the plain rectangle.
		if (shape != null)
		{
			worksheet.Drawing.RefinePaintingRectangle(shape, ref rectangle);
			result = ((DrawingObject)shape).HitTest(context, localX, localY, rectangle, (double)zoom);
		}
		else
		{
			result = drawingObject.HitTest(context, localX, localY, rectangle, (double)zoom);
		}
		context.Dispose();
		return result;
	}

	/// <summary>
	/// Tests whether the point lies on the outline of the shape's rotated bounds, returning hit
	/// code 1 with the shape, or Transparent. Connectors return Transparent at once. Selected
	/// children of a composite shape are tested first, recursively, and the first child hit is
	/// returned.
	/// </summary>
	private HitTestInfo HitTestShape(Shape shape, WorksheetDrawing drawing, SpreadView view, int rowViewport, int columnViewport, double x, double y)
	{
		HitTestInfo result = HitTestInfo.Transparent;
		if (shape.Connector)
		{
			return result;
		}
		// The point is made relative to the layout's _h and _g, which CreateShapeLayout fills from
		// the viewport bounds' X and Y; when the enhanced shape engine is off GetShapeLayout
		// returns a default layout instead.
		CellBounds sheetViewportInfo = this.GetShapeLayout(view, rowViewport, columnViewport, view.GetSheetView(), false, false);
		double localX = x - sheetViewportInfo._h;
		double localY = y - sheetViewportInfo._g;
		ICompositeShape compositeShape = shape as ICompositeShape;
		if (compositeShape != null && compositeShape.ContainsSelectedChild())
		{
			Shape[] selectedChilds = compositeShape.GetSelectedChilds();
			for (int i = 0; i < selectedChilds.Length; i++)
			{
				// Children receive the original x and y rather than the localized point, since
				// each recursive call localizes on its own.
				result = this.HitTestShape(selectedChilds[i], drawing, view, rowViewport, columnViewport, x, y);
				if (result.HitTest != -1)
				{
					return result;
				}
			}
		}
		bool isGroup = shape is GroupShape;
		float scale = this.GetDisplayWidth(drawing.Worksheet, view, view.GetViewportWidth(columnViewport, true), view.GetViewportHeight(rowViewport, true));
		Drawing.Rectangle rectangle = this.GetShapeBounds(shape, drawing, view, rowViewport, columnViewport, scale);
		// Group shapes get 8 extra units on every side, so a 100 by 50 group is tested as 116 by
		// 66.
		if (isGroup)
		{
			rectangle.Inflate(8.0, 8.0);
		}
		PointF center = new PointF((float)(rectangle.X + rectangle.Width / 2.0), (float)(rectangle.Y + rectangle.Height / 2.0));
		PointF topLeft = new PointF((float)rectangle.Left, (float)rectangle.Top);
		PointF topRight = new PointF((float)rectangle.Right, (float)rectangle.Top);
		PointF bottomLeft = new PointF((float)rectangle.Left, (float)rectangle.Bottom);
		PointF bottomRight = new PointF((float)rectangle.Right, (float)rectangle.Bottom);
		// Rotation is in degrees and converted to radians; a shape with zero rotation keeps its
		// axis-aligned corners even when flipped.
		double angle = (double)shape.Rotation * 3.1415926535897931 / 180.0;
		if (angle != 0.0)
		{
			// When exactly one of the two flips is set, a half turn is added before the corners
			// are rotated about the center.
			if (shape.HorizontalFlip != shape.VerticalFlip)
			{
				angle += 3.1415926535897931;
			}
			topLeft = this.RotatePoint(center, topLeft, angle);
			topRight = this.RotatePoint(center, topRight, angle);
			bottomLeft = this.RotatePoint(center, bottomLeft, angle);
			bottomRight = this.RotatePoint(center, bottomRight, angle);
		}
		// The closed corner path is tested with an 8-unit pen, so only points within about 4 units
		// of the outline hit; for a rectangle from 0 to 100, (102, 50) hits and the center (50,
		// 50) misses.
		GraphicsPath graphicsPath = new GraphicsPath();
		graphicsPath.AddLines(new PointF[]
		{
			topLeft,
			topRight,
			bottomRight,
			bottomLeft,
			topLeft
		});
		Pen pen = new Pen(Color.Empty, 8f);
		if (graphicsPath.IsOutlineVisible((float)localX, (float)localY, pen))
		{
			result = new HitTestInfo(1, shape);
		}
		graphicsPath.Dispose();
		pen.Dispose();
		return result;
	}

	/// <summary>
	/// Returns the object's on-screen bounds relative to the viewport at the given zoom by removing
	/// the viewport offsets from its drawing rectangle.
	/// </summary>
	internal Drawing.Rectangle GetShapeBounds(DrawingObject drawingObject, WorksheetDrawing drawing, SpreadView view, int rowViewport, int columnViewport, float zoom)
	{
		CellBounds sheetViewportInfo = this.GetShapeLayout(view, rowViewport, columnViewport, view.GetSheetView(), false, false);
		double offsetX;
		double offsetY;
		view.GetViewportOffsets(rowViewport, columnViewport, out offsetX, out offsetY);
		Worksheet worksheet = drawing.Worksheet;
		bool displayFormulas = worksheet.View.DisplayFormulas;
		// For right-to-left layouts on non-LiveData sheets the X is mirrored within the visible
		// column width: with width 500, a rectangle spanning 100 to 150 and offsetX 20, X becomes
		// 500 - 150 + 20 = 370; Y still has offsetY removed.
		if (sheetViewportInfo._ad && worksheet.Type != WorksheetType.LiveData)
		{
			int visibleWidth = this.GetVisibleColumnWidth(view, columnViewport);
			// A child object is located by laying out its root the same way and asking the root
			// for the child's rectangle inside it at scale 1.0.
			if (drawingObject.Parent != null)
			{
				Drawing.Rectangle paintingRectangle = this.GetDrawingRectangle(view, view.GetViewportWidth(columnViewport, true), view.GetViewportHeight(rowViewport, true), null, drawingObject.Root, worksheet, displayFormulas, true, zoom);
				paintingRectangle.Y -= offsetY;
				paintingRectangle.X = (double)visibleWidth - paintingRectangle.Right + offsetX;
				return drawingObject.Root.CalculateRect(null, drawingObject, paintingRectangle, 1.0);
			}
			else
			{
				Drawing.Rectangle paintingRectangle = this.GetDrawingRectangle(view, view.GetViewportWidth(columnViewport, true), view.GetViewportHeight(rowViewport, true), null, drawingObject, worksheet, displayFormulas, true, zoom);
				paintingRectangle.Y -= offsetY;
				paintingRectangle.X = (double)visibleWidth - paintingRectangle.Right + offsetX;
				return paintingRectangle;
			}
		}
		Drawing.Rectangle result = this.GetDrawingRectangle(view, view.GetViewportWidth(columnViewport, true), view.GetViewportHeight(rowViewport, true), null, drawingObject, worksheet, displayFormulas, true, zoom);
		result.Offset(-offsetX, -offsetY);
		return result;
	}

	/// <summary>
	/// Rotates point about center by an angle in degrees and writes the result back into point; a
	/// zero angle leaves it untouched. For 90 degrees about (0, 0), (10, 0) becomes about (0, 10).
	/// </summary>
	private void RotatePointInPlace(double angle, ref Drawing.Point point, ref Drawing.Point center)
	{
		if (angle != 0.0)
		{
			double radians = angle * 0.017453292519943295;
			double sin = Math.Sin(radians);
			double cos = Math.Cos(radians);
			double x = point.X;
			double y = point.Y;
			double centerX = center.X;
			double centerY = center.Y;
			double rotatedX = cos * (x - centerX) - sin * (y - centerY) + centerX;
			double rotatedY = sin * (x - centerX) + cos * (y - centerY) + centerY;
			point.X = rotatedX;
			point.Y = rotatedY;
		}
	}

	/// <summary>
	/// Applies the same rotation as RotatePointInPlace, but the angle is in radians, the math is
	/// done in float, and a new point is returned.
	/// </summary>
	private PointF RotatePoint(PointF center, PointF point, double angle)
	{
		float dx = point.X - center.X;
		float dy = point.Y - center.Y;
		float sin = (float)Math.Sin(angle);
		float cos = (float)Math.Cos(angle);
		return new PointF(cos * dx - sin * dy + center.X, sin * dx + cos * dy + center.Y);
	}

	/// <summary>
	/// Returns true when (x, y) maps to this row and column viewport and lies no further right or
	/// down than the viewport's visible edge; the comparison is strict, so with left 0 and width
	/// 100, an x of 100 counts as visible and 101 does not.
	/// </summary>
	private bool IsCellVisible(SpreadView view, int rowViewport, int columnViewport, int x, int y)
	{
		GridLayout layout = view.GetRowHeaderPane(true);
		if (rowViewport == layout.FindRowForCell(x, y) && columnViewport == layout.FindColumnForCell(x, y))
		{
			int left = this.GetColumnLeft(view, columnViewport);
			int top = this.GetRowTop(view, rowViewport);
			int width = this.GetVisibleColumnWidth(view, columnViewport);
			int height = this.GetVisibleRowHeight(view, rowViewport);
			if (x > width + left || y > height + top)
			{
				return false;
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Computes the left edge of a column viewport's visible area; GetVisibleColumnWidth applies
	/// the matching width changes, so callers pair the two.
	/// </summary>
	internal int GetColumnLeft(SpreadView view, int columnViewport)
	{
		bool rightToLeft = view.IsRightToLeft();
		GridLayout layout = view.GetRowHeaderPane(true);
		int left = layout.GetRowStart(columnViewport);
		int offset = view.GetViewportLeftOffset(columnViewport);
		// A negative offset moves the edge left in right-to-left views and right otherwise; with
		// left 40 and offset -12 the result is 28 right-to-left and 52 left-to-right.
		if (rightToLeft)
		{
			if (offset < 0)
			{
				left += offset;
			}
			// Viewport -1 is shifted by BottomHit; other viewports below RowCount are kept no
			// further left than the start of their last column band.
			if (columnViewport == -1)
			{
				left += layout.BottomHit;
			}
			else if (columnViewport < layout.RowCount)
			{
				AxisBandList columns = view.GetColumnPane(columnViewport, true);
				if (columns.Count > 0)
				{
					AxisBand lastColumn = columns.GetLastBand();
					left = Math.Max(left, lastColumn.Start);
				}
			}
		}
		else
		{
			if (offset < 0)
			{
				left -= offset;
			}
			// The viewport equal to RowCount is shifted by HitOriginY, which GetVisibleColumnWidth
			// subtracts from its width, so left plus width is unchanged.
			if (columnViewport == layout.RowCount)
			{
				left += layout.HitOriginY;
			}
		}
		return left;
	}

	/// <summary>
	/// Computes the top edge of a row viewport's visible area: a negative top offset moves it down,
	/// and the viewport equal to ColumnCount is shifted down by HitOriginX.
	/// </summary>
	internal int GetRowTop(SpreadView view, int rowViewport)
	{
		GridLayout layout = view.GetRowHeaderPane(true);
		int top = layout.GetColumnStart(rowViewport);
		int offset = view.GetViewportTopOffset(rowViewport);
		if (offset < 0)
		{
			top -= offset;
		}
		if (rowViewport == layout.ColumnCount)
		{
			top += layout.HitOriginX;
		}
		return top;
	}

	/// <summary>
	/// Returns the width of a column viewport's visible part. A negative left offset shrinks it by
	/// that amount, so a width of 300 with offset -12 gives 288. Viewport -1 then loses BottomHit,
	/// and the viewport equal to RowCount loses HitOriginY.
	/// </summary>
	internal int GetVisibleColumnWidth(SpreadView view, int columnViewport)
	{
		int width = view.GetViewportWidth(columnViewport, false);
		int offset = view.GetViewportLeftOffset(columnViewport);
		if (offset < 0)
		{
			width += offset;
		}
		GridLayout layout = view.GetRowHeaderPane(true);
		if (columnViewport == -1)
		{
			width -= layout.BottomHit;
		}
		else if (columnViewport == layout.RowCount)
		{
			width -= layout.HitOriginY;
		}
		return width;
	}

	/// <summary>
	/// Returns the height of a row viewport's visible part, in the same way as
	/// GetVisibleColumnWidth: viewport -1 loses RightHit, the viewport equal to ColumnCount loses
	/// HitOriginX, and a negative top offset shrinks it further.
	/// </summary>
	internal int GetVisibleRowHeight(SpreadView view, int rowViewport)
	{
		int height = view.GetViewportHeight(rowViewport, false);
		GridLayout layout = view.GetRowHeaderPane(true);
		if (rowViewport == -1)
		{
			height -= layout.RightHit;
		}
		else if (rowViewport == layout.ColumnCount)
		{
			height -= layout.HitOriginX;
		}
		int offset = view.GetViewportTopOffset(rowViewport);
		if (offset < 0)
		{
			height += offset;
		}
		return height;
	}

	/// <summary>
	/// Left-to-right views use the viewport's X; right-to-left views use the gap between the
	/// viewport's right edge and the control's client right edge, so a client right of 800 and a
	/// viewport right of 650 give 150.
	/// </summary>
	internal int GetHorizontalOrigin(SpreadView view, int rowViewport, int columnViewport)
	{
		Rectangle clientRectangle = this.spreadControl.ClientRectangle;
		int viewportX = view.GetViewportX(columnViewport);
		int result;
		if (view.IsRightToLeft())
		{
			Rectangle viewportRectangle = view.GetViewportRectangle(rowViewport, columnViewport, true);
			result = clientRectangle.Right - viewportRectangle.Right;
		}
		else
		{
			result = viewportX;
		}
		return result;
	}

	/// <summary>
	/// Builds one CellBounds per band region of the viewport, or returns null when the enhanced
	/// shape engine is off. With no pinned rows or columns, or an empty visible area, it returns a
	/// single layout spanning the whole viewport.
	/// </summary>
	internal CellBounds[] BuildShapeLayouts(SpreadView view, int rowViewport, int columnViewport, SheetView sheetView)
	{
		List<CellBounds> list = new List<CellBounds>();
		if (view.Owner.Features.EnhancedShapeEngine)
		{
			GridLayout layout = view.GetRowHeaderPane(true);
			int left = this.GetColumnLeft(view, columnViewport);
			int top = this.GetRowTop(view, rowViewport);
			int width = this.GetVisibleColumnWidth(view, columnViewport);
			int height = this.GetVisibleRowHeight(view, rowViewport);
			AnchorPoint anchorPoint = this.CreateViewportAnchor(view, rowViewport, columnViewport);
			SpreadWorksheetAdapter worksheet = sheetView.Worksheet;
			float zoom = this.GetDisplayWidth(worksheet, view, width, height);
			int[] pinnedRows = layout.columnOrder;
			int[] pinnedColumns = layout.rowOrder;
			int pinnedRowsHeight = 0;
			int pinnedColumnsWidth = 0;
			bool hasPinnedRows = view.IsPinnedRowAvailable();
			bool hasPinnedColumns = view.IsPinnedColumnAvailable();
			int frozenRowCount = sheetView.FrozenRowCount;
			int frozenColumnCount = sheetView.FrozenColumnCount;
			if (width > 0 && height > 0 && (hasPinnedRows || hasPinnedColumns))
			{
				// Each band is a tuple of first sheet index, start pixel and size in pixels; every
				// row band is later paired with every column band.
				List<Tuple<int, int, int>> rowBands = new List<Tuple<int, int, int>>();
				List<Tuple<int, int, int>> columnBands = new List<Tuple<int, int, int>>();
				SegmentList rows = view.GetRowPane(rowViewport, true);
				AxisBandList columns = view.GetColumnPane(columnViewport, true);
				int firstScrollRow = -1;
				int firstScrollColumn = -1;
				int next = 0;
				if (hasPinnedRows)
				{
					// In the first row viewport, the rows before the first index at or past
					// FrozenRowCount form one band from the first row's origin to the body end of
					// the last such row, and the remaining rows are grouped into runs of
					// consecutive indices.
					if (rowViewport == -1)
					{
						int count = rows.Count;
						for (int i = 0; i < count; i++)
						{
							SheetSegment row = rows[i];
							if (row.Index >= frozenRowCount)
							{
								firstScrollRow = i;
								break;
							}
						}
						if (firstScrollRow != -1)
						{
							if (firstScrollRow > 0)
							{
								SheetSegment firstRow = rows[0];
								rowBands.Insert(0, Tuple.Create<int, int, int>(firstRow.Index, firstRow.Origin, rows[firstScrollRow - 1].BodyEnd - firstRow.Origin));
							}
							int bandSize = 0;
							int bandStart = 0;
							int bandIndex = -1;
							int previousIndex = -1;
							// A gap in indices closes the current band: indices 5, 6, 7, 10 and 11
							// at 20 pixels each give bands (5, origin of 5, 60) and (10, origin of
							// 10, 40).
							for (int j = firstScrollRow; j < rows.Count; j++)
							{
								SheetSegment row = rows[j];
								if (bandIndex == -1)
								{
									bandIndex = row.Index;
									bandStart = row.Origin;
									previousIndex = bandIndex;
									bandSize = row.Size;
								}
								else
								{
									int index = row.Index;
									if (previousIndex != index - 1)
									{
										rowBands.Add(Tuple.Create<int, int, int>(bandIndex, bandStart, bandSize));
										bandSize = row.Size;
										bandStart = row.Origin;
										bandIndex = row.Index;
									}
									else
									{
										bandSize += row.Size;
									}
									previousIndex = index;
								}
							}
							if (bandSize != 0)
							{
								rowBands.Add(Tuple.Create<int, int, int>(bandIndex, bandStart, bandSize));
							}
						}
						// Setting next to the row count suppresses the remainder band below, since
						// every row is already in a band.
						next = rows.Count;
					}
					else
					{
						// In other row viewports, each visible pinned row strictly between the
						// first and last visible index closes a band running from rows[next]
						// through that row; the loop stops at the first pinned entry beyond the
						// last visible index, so it relies on the list being ascending.
						int firstIndex = rows[0].Index;
						int lastIndex = rows[rows.Count - 1].Index;
						for (int k = 0; k < pinnedRows.Length; k++)
						{
							int pinnedRow = pinnedRows[k];
							if (pinnedRow >= firstIndex)
							{
								if (pinnedRow > lastIndex)
								{
									break;
								}
								if (pinnedRow > firstIndex && pinnedRow < lastIndex && sheetView.GetRowVisible(pinnedRow))
								{
									SheetSegment row = rows[next];
									int bandIndex = row.Index;
									int bandStart = row.Origin;
									int bandSize = row.Size;
									// With visible rows 10 to 30 at 20 pixels and row 15 pinned,
									// this adds (10, origin of 10, 120) and moves next and
									// firstIndex to row 16.
									for (int l = next + 1; l < rows.Count; l++)
									{
										row = rows[l];
										if (row.Index > pinnedRow)
										{
											next = l;
											firstIndex = row.Index;
											break;
										}
										bandSize += row.Size;
									}
									pinnedRowsHeight += bandSize;
									rowBands.Add(Tuple.Create<int, int, int>(bandIndex, bandStart, bandSize));
								}
							}
						}
					}
				}
				// The remaining rows form one band whose size is the viewport height minus the
				// pinned bands; with no pinned rows this is a single full-height band starting at
				// the first row.
				if (next < rows.Count)
				{
					SheetSegment row = rows[next];
					rowBands.Add(Tuple.Create<int, int, int>(row.Index, row.Origin, height - pinnedRowsHeight));
				}
				next = 0;
				bool rightToLeft = view.IsRightToLeft();
				if (hasPinnedColumns)
				{
					if (columnViewport == -1)
					{
						int count = columns.Count;
						for (int m = 0; m < count; m++)
						{
							AxisBand column = columns[m];
							if (column.Index >= frozenColumnCount)
							{
								firstScrollColumn = m;
								break;
							}
						}
						if (firstScrollColumn != -1)
						{
							int bandStart = 0;
							if (firstScrollColumn > 0)
							{
								AxisBand column = columns[0];
								int frozenWidth;
								// Right-to-left, the frozen band takes the index of the first
								// scrolling column, starts at that column's End and has a width of
								// that End minus left; left-to-right it starts at the first column
								// and runs to the end of the last frozen column.
								if (rightToLeft)
								{
									column = columns[firstScrollColumn];
									bandStart = columns[firstScrollColumn].End;
									frozenWidth = columns[firstScrollColumn].End - left;
								}
								else
								{
									bandStart = column.Start;
									frozenWidth = columns[firstScrollColumn - 1].End - column.Start;
								}
								columnBands.Insert(0, Tuple.Create<int, int, int>(column.Index, bandStart, frozenWidth));
							}
							int bandSize = 0;
							int bandIndex = -1;
							int previousIndex = -1;
							for (int n = firstScrollColumn; n < columns.Count; n++)
							{
								AxisBand column = columns[n];
								if (bandIndex == -1)
								{
									bandIndex = column.Index;
									bandStart = column.Start;
									previousIndex = bandIndex;
									bandSize = column.Size;
								}
								else
								{
									int index = column.Index;
									if (previousIndex != index - 1)
									{
										columnBands.Add(Tuple.Create<int, int, int>(bandIndex, bandStart, bandSize));
										bandSize = column.Size;
										bandStart = column.Start;
										bandIndex = column.Index;
									}
									else
									{
										bandSize += column.Size;
									}
									previousIndex = index;
								}
							}
							if (bandSize != 0)
							{
								columnBands.Add(Tuple.Create<int, int, int>(bandIndex, bandStart, bandSize));
							}
						}
						next = columns.Count;
					}
					else
					{
						int firstIndex = columns[0].Index;
						int lastIndex = columns[columns.Count - 1].Index;
						for (int k = 0; k < pinnedColumns.Length; k++)
						{
							int pinnedColumn = pinnedColumns[k];
							if (pinnedColumn >= firstIndex)
							{
								if (pinnedColumn > lastIndex)
								{
									break;
								}
								if (pinnedColumn > firstIndex && pinnedColumn < lastIndex && sheetView.GetColumnVisible(pinnedColumn))
								{
									AxisBand column = columns[next];
									int bandIndex = column.Index;
									int bandStart = column.Start;
									int bandSize = column.Size;
									for (int l = next + 1; l < columns.Count; l++)
									{
										column = columns[l];
										if (column.Index > pinnedColumn)
										{
											next = l;
											firstIndex = column.Index;
											break;
										}
										bandSize += column.Size;
									}
									pinnedColumnsWidth += bandSize;
									// Right-to-left, a pinned band starts at the End of the column
									// where the scan stopped, but no lower than left.
									if (rightToLeft)
									{
										bandStart = Math.Max(column.End, left);
									}
									columnBands.Add(Tuple.Create<int, int, int>(bandIndex, bandStart, bandSize));
								}
							}
						}
					}
					// Unlike rows, the column remainder band is added only when pinned columns
					// exist; right-to-left it starts at left.
					if (next < columns.Count)
					{
						AxisBand column = columns[next];
						int bandStart = column.Start;
						if (rightToLeft)
						{
							bandStart = left;
						}
						columnBands.Add(Tuple.Create<int, int, int>(column.Index, bandStart, width - pinnedColumnsWidth));
					}
				}
				else
				{
					// Without pinned columns, one band covers the whole visible width from left.
					AxisBand column = columns[0];
					columnBands.Add(Tuple.Create<int, int, int>(column.Index, left, width));
				}
				// Each pair of row band and column band yields one layout, anchored at the band's
				// row and column with the viewport anchor's offsets and with AnchorPoint.Origin as
				// lower right; 2 row bands and 3 column bands give 6 layouts.
				if (rowBands.Count > 0 && columnBands.Count > 0)
				{
					foreach (Tuple<int, int, int> rowBand in rowBands)
					{
						int rowIndex = rowBand.Item1;
						int rowStart = rowBand.Item2;
						int rowSize = rowBand.Item3;
						foreach (Tuple<int, int, int> columnBand in columnBands)
						{
							int columnIndex = columnBand.Item1;
							int columnStart = columnBand.Item2;
							int columnSize = columnBand.Item3;
							AnchorPoint bandAnchor = new AnchorPoint(rowIndex, anchorPoint.RowOffset, columnIndex, anchorPoint.ColumnOffset);
							System.Drawing.Rectangle bandBounds = new System.Drawing.Rectangle(columnStart, rowStart, columnSize, rowSize);
							list.Add(this.CreateShapeLayout(view, sheetView, bandBounds, bandAnchor, AnchorPoint.Origin, zoom, rowViewport, columnViewport));
						}
					}
					return list.ToArray();
				}
			}
			// The single-layout lower-right anchor sits at the viewport's bottom row and right
			// column, with the largest float value as both offsets.
			AnchorPoint lowerRight = new AnchorPoint(view.GetViewportBottomRow(rowViewport), 3.4028234663852886E+38, view.GetViewportRightColumn(columnViewport), 3.4028234663852886E+38);
			CellBounds item = this.CreateShapeLayout(view, sheetView, new System.Drawing.Rectangle(left, top, width, height), anchorPoint, lowerRight, zoom, rowViewport, columnViewport);
			return new CellBounds[]
			{
				item
			};
		}
		return null;
	}

	/// <summary>
	/// Fills a new CellBounds with the viewport bounds, the given anchors and zoom, and the
	/// controller's editing fields as they are at this call.
	/// </summary>
	internal CellBounds CreateShapeLayout(SpreadView view, SheetView sheetView, System.Drawing.Rectangle bounds, AnchorPoint upperLeft, AnchorPoint lowerRight, float zoom, int rowViewport, int columnViewport)
	{
		Worksheet worksheet = sheetView.Worksheet;
		CellBounds layout = new CellBounds
		{
			_e = view,
			_c = sheetView.Worksheet,
			_d = view.HasSheetView(),
			_l = this.originalSize,
			_m = this.baseSize,
			_f = this.GetHorizontalOrigin(view, rowViewport, columnViewport),
			_h = bounds.X,
			_g = bounds.Y,
			_i = bounds.Width,
			_j = bounds.Height,
			_a = upperLeft,
			_b = lowerRight,
			_k = (this._hasMoved && this.editMode == TrackingMode.Mode1) ? this.resizeAnchor : ResizeAnchor.None,
			_n = this.chartTarget,
			_o = zoom,
			_p = view.OwnerScaleDimension,
			_q = (this.isMoving || this.copyOnDrag),
			_r = this.ctrlActive,
			_t = this.shapeSize,
			_u = this.AnchorScale,
			_w = this.editMode,
			_x = this.connectorDirection,
			_y = this.beginPoint,
			_z = this.endPoint,
			_aa = this.editingObject,
			_ab = this.editingObject is ConnectionShape,
			_ac = System.Drawing.Rectangle.Empty,
			_ad = view.IsRightToLeft(),
			_ah = this.PendingRowEnd,
			_ai = this.PendingColumnEnd,
			_aj = this.adjustEditingType,
			_af = this.PendingRow,
			_ag = this.PendingColumn
		};
		if (this.PendingFreeFormNode.HasValue)
		{
			layout._ae = this.PendingFreeFormNode.Value;
		}
		// Once a non-Mode0 edit has moved a shape on a zoom-to-fit LiveData sheet, layouts for
		// viewports other than the anchor viewport rescale the shape and original sizes by zoom
		// over the anchor viewport's zoom; a zoom of 1.5 over 1.0 turns a width of 100 into 150.
		if (this.editMode != TrackingMode.Mode0 && this._hasMoved && worksheet.Type == WorksheetType.LiveData && worksheet.View.ZoomToFit)
		{
			if (this.AnchorRow != rowViewport || this.AnchorColumn != columnViewport)
			{
				float anchorZoom = this.GetDisplayWidth(worksheet, view, this.GetVisibleColumnWidth(view, this.AnchorColumn), this.GetVisibleRowHeight(view, this.AnchorRow));
				layout._t.Width = layout._t.Width * zoom / anchorZoom;
				layout._t.Height = layout._t.Height * zoom / anchorZoom;
				layout._l.Width = layout._l.Width * zoom / anchorZoom;
				layout._l.Height = layout._l.Height * zoom / anchorZoom;
			}
		}
		// Before any movement, layouts for the listed tracking modes report Mode0 and no editing
		// object; only the layout changes, not the controller's fields.
		if (!this._hasMoved)
		{
			TrackingMode mode = this.editMode;
			if (mode == TrackingMode.Mode1 || mode == TrackingMode.Mode2 || mode == TrackingMode.Mode3 || mode == TrackingMode.Mode5 || mode == TrackingMode.Reserved6)
			{
				layout._w = TrackingMode.Mode0;
				layout._aa = null;
			}
		}
		IShape shape = this.editingObject as IShape;
		if (shape != null)
		{
			layout._v = shape.Rotation;
		}
		ShapeEditingData shapeEditingData = worksheet.Drawing.ShapeEditingData;
		// _s is set when the editing object is not its own root, unless chart image edit mode is
		// active.
		if (this.editingObject != null && this.editingObject != this.editingObject.Root)
		{
			if (shapeEditingData == null || shapeEditingData.EditingType != ShapeEditingData.ShapeEditingType.ChartImageEditMode)
			{
				layout._s = true;
			}
		}
		return layout;
	}

	/// <summary>
	/// Builds a single layout for the whole visible viewport, like the fallback in
	/// BuildShapeLayouts, or returns a default CellBounds when the enhanced shape engine is off.
	/// </summary>
	internal CellBounds GetShapeLayout(SpreadView view, int rowViewport, int columnViewport, SheetView sheetView, bool unused1 = false, bool unused2 = false)
	{
		if (!view.Owner.Features.EnhancedShapeEngine)
		{
			return default(CellBounds);
		}
		int left = this.GetColumnLeft(view, columnViewport);
		int top = this.GetRowTop(view, rowViewport);
		int width = this.GetVisibleColumnWidth(view, columnViewport);
		int height = this.GetVisibleRowHeight(view, rowViewport);
		AnchorPoint anchorPoint = this.CreateViewportAnchor(view, rowViewport, columnViewport);
		AnchorPoint lowerRight = new AnchorPoint(view.GetViewportBottomRow(rowViewport), 3.4028234663852886E+38, view.GetViewportRightColumn(columnViewport), 3.4028234663852886E+38);
		Worksheet worksheet = sheetView.Worksheet;
		float zoom = this.GetDisplayWidth(worksheet, view, width, height);
		return this.CreateShapeLayout(view, sheetView, new System.Drawing.Rectangle(left, top, width, height), anchorPoint, lowerRight, zoom, rowViewport, columnViewport);
	}

	/// <summary>
	/// Each timer tick passes the state and finish action stored by StartTick to the callback;
	/// after StopTick has cleared the callback, a tick does nothing.
	/// </summary>
	private void OnTimerTick(object sender, EventArgs e)
	{
		if (this.editCallback != null)
		{
			this.editCallback(this.cachedState, this.finishAction);
		}
	}

	/// <summary>
	/// A running timer is stopped first, which also detaches the handler, so the handler is
	/// attached once per start; the new callback, state and finish action replace any earlier ones.
	/// </summary>
	internal void StartTick(Action<object, Action> callback, object state = null, Action finish = null)
	{
		if (HoverTimer.Enabled)
		{
			this.StopTick();
		}
		this.editCallback = callback;
		HoverTimer.Tick += new EventHandler(this.OnTimerTick);
		this.cachedState = state;
		this.finishAction = finish;
		HoverTimer.Start();
	}

	/// <summary>
	/// Stops the shared HoverTimer, detaches the tick handler and clears the stored callback, state
	/// and finish action.
	/// </summary>
	internal void StopTick()
	{
		HoverTimer.Stop();
		HoverTimer.Tick -= new EventHandler(this.OnTimerTick);
		this.cachedState = null;
		this.finishAction = null;
		this.editCallback = null;
	}

	/// <summary>
	/// Records the object as the hovered one and sets Flag on its Data when that is an IFlagHolder;
	/// EndHover clears the flag only on the most recently recorded object, so each BeginHover
	/// should be paired with an EndHover.
	/// </summary>
	internal void BeginHover(DrawingObject drawingObject)
	{
		IFlagHolder flagHolder = (this.editingObject2 = drawingObject).Data as IFlagHolder;
		if (flagHolder != null)
		{
			flagHolder.Flag = true;
		}
	}

	/// <summary>
	/// Clears the recorded object's flag, if it has one, and forgets the object; with nothing
	/// recorded it only resets the field.
	/// </summary>
	internal void EndHover()
	{
		if (this.editingObject2 != null)
		{
			IFlagHolder flagHolder = this.editingObject2.Data as IFlagHolder;
			if (flagHolder != null)
			{
				flagHolder.Flag = false;
			}
		}
		this.editingObject2 = null;
	}
}
