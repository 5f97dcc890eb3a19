/*
 * Lays out and edits drawing objects for a worksheet wrapper. Display rectangles follow one of
 * three paths. Graphic frames go to the base class. Cell notes join the note body to the connector
 * that runs to the cell's indicator. Other shapes are measured, rotated and mirrored for
 * right-to-left views. When printing, the paint rectangle is rebuilt from zoomed or best-fit row
 * heights and column widths, then shifted for rounding, the page and the frozen area. The class
 * also turns free-form nodes into GDI+ paths for geometry bounds, and passes selection and text
 * editing to the control's AnnotationHandler. Every member reads the control through the worksheet
 * field cast in the constructor.
 */
using System;
using System.Collections.Specialized;
using FarPoint.Win.Spread;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Drawing;
using ChartObject = GrapeCity.Spreadsheet.Charts.ChartObject;
using FreeFormBuilder = GrapeCity.Spreadsheet.API.Drawing.FreeFormBuilder;
using FreeFormNode = GrapeCity.Spreadsheet.API.Drawing.FreeFormNode;
using SpreadWindowGraphics = GrapeCity.Spreadsheet.Win.SpreadWindowGraphics;
using UIHelper = GrapeCity.Spreadsheet.UI.UIHelper;
using Utils = GrapeCity.Spreadsheet.Utils;
using Workbook = GrapeCity.Spreadsheet.Workbook;
using Worksheet = GrapeCity.Spreadsheet.Worksheet;

internal sealed class DrawingLayoutEngine : WorksheetDrawing
{
	public DrawingLayoutEngine(Worksheet worksheet) : base(worksheet)
	{
		// The explicit cast throws InvalidCastException for any other worksheet type, so every
		// later member can use WorkbookImpl and SheetView without checks.
		this.worksheet = (SpreadWorksheet2)worksheet;
	}

	public override Shape Select(Shape drawingObject, bool isSelected, bool clear, bool showGripper = false, bool isKeyboardAction = true, bool checkSheetDrawingManager = true)
	{
		// The base selection runs first; the control's chart indicator is updated only when it
		// returns a shape.
		Shape shape = base.Select(drawingObject, isSelected, clear, showGripper, isKeyboardAction, checkSheetDrawingManager);
		if (shape != null)
		{
			// With no control attached, the selection stands as the base left it and no indicator
			// changes.
			RalraNo ralraNo = this.worksheet.SheetView.RalraNo;
			if (ralraNo != null)
			{
				ralraNo.ActiveWindowlessObject = null;
				Shape chartShape = shape.FindChartShape(true);
				if (chartShape != null)
				{
					ChartObject chartObject = ((GraphicFrame)chartShape).GraphicObject as ChartObject;
					// The chart's associated object is deselected before its indicator is shown,
					// so the two are not selected at the same time.
					chartObject.AssociatedObject?.Deselect(true);
					ralraNo.ActiveView.ShowChartIndicator(chartObject.AssociatedObject as FarPoint.Win.Spread.Chart.SpreadChart);
				}
				else
				{
					// Selecting any shape that holds no chart hides an indicator left over from an
					// earlier chart selection.
					ralraNo.ActiveView.HideChartIndicator();
				}
			}
		}
		return shape;
	}

	public override Rectangle GetDisplayRectangle(DrawingObject drawingObject, Rectangle anchorPoints, bool applyZoom = true, bool applyGeoTransform = false)
	{
		SpreadWorkbookImpl workbook = this.worksheet.WorkbookImpl;
		// A one-off measuring context is built for each call rather than using a paint context, so
		// results come from the view's current scale.
		GraphicsDrawingContext measuringContext = new GraphicsDrawingContext(GrapeCity.Native.WindowsGraphics.GetMeasuringGraphics(workbook), workbook, 0.0, true);
		measuringContext.IsMeasuring = true;
		measuringContext.Cacheable = false;
		double scale = this.worksheet.SheetView.RalraNo.ActiveView.ScaleDimensionX;
		// DPI follows the view scale: a ScaleDimensionX of 1.5 gives 144 DPI in both directions.
		measuringContext.DpiX = measuringContext.DpiY = scale * 96.0;
		// Right-to-left is set only when zoom is applied, so unzoomed requests are measured
		// left-to-right.
		measuringContext.RightToLeft = applyZoom && this.worksheet.SheetView.RalraNo.RightToLeft == System.Windows.Forms.RightToLeft.Yes;
		// applyZoom is passed on as the mirror flag and applyGeoTransform as shapeOnly, so an
		// unzoomed request also skips mirroring.
		return this.GetExtendedDisplayRectangle(drawingObject, anchorPoints, measuringContext, applyZoom, applyGeoTransform);
	}

	public override Rectangle GetDisplayRectangle(IDrawingContext context, DrawingObject drawingObject, Rectangle itemRect)
	{
		return this.GetExtendedDisplayRectangle(drawingObject, itemRect, context, true, false);
	}

	public override Rectangle GetDisplayRectangle(IDrawingContext context, DrawingObject drawingObject)
	{
		// Anchor points become a rectangle using the Display Formulas setting and the context's
		// zoom with DPI, and the result is then extended.
		Rectangle rectangleFromAnchorPoints = base.GetRectangleFromAnchorPoints(context, drawingObject, ((Worksheet)this.worksheet).View.DisplayFormulas, true, Utils.ZoomScaleIncludeDpi(context));
		return this.GetExtendedDisplayRectangle(drawingObject, rectangleFromAnchorPoints, context, true, false);
	}

	internal Rectangle GetExtendedDisplayRectangle(DrawingObject drawingObject, Rectangle bounds, IDrawingContext context, bool mirrorRightToLeft = true, bool shapeOnly = false)
	{
		GraphicFrame graphicFrame = drawingObject as GraphicFrame;
		if (graphicFrame != null)
		{
			// Graphic frames skip the measuring below; only the given bounds reach the base class,
			// and the context is not used.
			return base.GetDisplayRectangle(graphicFrame, bounds, true, false);
		}
		CellNote cellNote = drawingObject as CellNote;
		if (cellNote != null)
		{
			Rectangle rectangle = bounds;
			// A zoom of -1 makes the indicator location take its zoom from the context.
			Point startLocation = base.GetCommentIndicatorLocation(context, cellNote, -1.0, true);
			// The hover popup rectangle replaces the anchored bounds only while the note is shown
			// by hovering, not pinned, not being edited and not shown as a hidden comment.
			if (cellNote.IsHovering && !cellNote.PermanentVisible && !cellNote.IsEditingText && !cellNote.IsHiddenCommentDisplayed)
			{
				rectangle = base.GetHoveringCommentRectangle(context, cellNote);
			}
			if (cellNote.Pen != null)
			{
				Pen pen = cellNote.Pen;
				double penWidth = Math.Max(1.0, pen.Width);
				ArrowheadWidth tailWidth = pen.LineEndTail.Width;
				ArrowheadStyle type = pen.LineEndTail.Type;
				// The outline grows by the larger of the pen width (at least 1) and the tail's
				// line cap size. Example: width 0.5, cap 3 and zoom 1.25 give Inflate(3.75, 3.75).
				double lineSize = Math.Max(penWidth, UIHelper.GetLineCapSize(tailWidth, type, 1.0));
				double inflation = lineSize * Utils.ZoomScaleIncludeDpi(context);
				rectangle.Inflate(inflation, inflation);
			}
			// The start point is worked out from the inflated body; the indicator location is
			// passed by ref and can change here.
			Point startPointLocation = cellNote.GetStartPointLocation(ref startLocation, rectangle, context.RightToLeft);
			// The connector box is built from the minimum and maximum of the two points, so it is
			// the same whichever end lies left or above.
			Rectangle connectorRectangle = new Rectangle(Math.Min(startPointLocation.X, startLocation.X), Math.Min(startPointLocation.Y, startLocation.Y), Math.Max(startPointLocation.X, startLocation.X), Math.Max(startPointLocation.Y, startLocation.Y));
			// The arrow's cap size is divided by the device scale factor and kept at 1 or more,
			// then added around the connector so the arrowhead stays inside the result.
			double arrowSize = Math.Max(1.0, UIHelper.GetLineCapSize(ArrowheadWidth.Medium, ArrowheadStyle.Arrow, 1.0 / Utils.DeviceScaleFactor(context)));
			connectorRectangle.Inflate(arrowSize, arrowSize);
			// The returned area covers the note body, its outline and the connector with its
			// arrow.
			rectangle.Union(connectorRectangle);
			return rectangle;
		}
		// Inverted bounds (X past Right or Y past Bottom) are returned unchanged, without
		// measuring.
		if (bounds.X > bounds.Right || bounds.Y > bounds.Bottom)
		{
			return bounds;
		}
		Shape shape = drawingObject as Shape;
		// The center comes from the unrotated bounds and is the pivot for the rotation below.
		Point centerPoint = new Point(bounds.X + bounds.Width / 2.0, bounds.Y + bounds.Height / 2.0);
		IVisualShape visualShape = ((GraphicsDrawingContext)context).CreateVisualShape(shape, bounds.Size);
		if (visualShape.Bounds.IsEmpty)
		{
			visualShape.Bounds = new Rectangle(default(Point), bounds.Size);
		}
		Rectangle shapeRectangle = context.MeasureVisualShape(visualShape);
		shapeRectangle.Offset(bounds.Location);
		double rotation = ((IShapeBase)shape).Rotation;
		if (rotation != 0.0)
		{
			// Only the bounds are rotated; the measured shape rectangle is not, and the union
			// below combines the two.
			this.RotateBounds(ref bounds, ref centerPoint, rotation);
		}
		// When shapeOnly is set, the result is the measured visual shape alone, without the
		// rotated bounds.
		if (!shapeOnly)
		{
			shapeRectangle.Union(bounds);
		}
		// Only top-level objects (Parent null) are mirrored, and only when the caller allows it
		// and the active view is right-to-left.
		if (drawingObject.Parent == null && mirrorRightToLeft)
		{
			SpreadView spreadView = ((SpreadWorksheet2)base.Worksheet).SheetView.RalraNo.ActiveView2;
			if (spreadView.IsRightToLeftLayout())
			{
				// Moves the rectangle so its new left edge is its old right edge reflected about
				// the bounds' center. Example: bounds X 100, width 50 give middle 125; a right
				// edge of 160 gives distance 35, so X becomes 90. Width is unchanged.
				double middle = bounds.X + bounds.Width / 2.0;
				double distance = shapeRectangle.Right - middle;
				shapeRectangle.X = middle - distance;
			}
		}
		return shapeRectangle;
	}

	/// <summary>
	/// Replaces the bounds with the axis-aligned box around their corners rotated about center.
	/// Example: a 100 by 50 box turned 90 degrees about its center becomes 50 by 100 around the
	/// same center.
	/// </summary>
	private void RotateBounds(ref Rectangle bounds, ref Point center, double angle)
	{
		if (angle != 0.0)
		{
			// Degrees become radians by multiplying by pi/180.
			double radians = angle * 0.017453292519943295;
			Point[] points = GeometryHelper.Rotate(bounds, radians, center.X, center.Y);
			double minX;
			double maxX;
			double minY;
			double maxY;
			GeometryHelper.MinMax(points, out minX, out maxX, out minY, out maxY);
			bounds = new Rectangle(minX, minY, maxX, maxY);
		}
	}

	public override Rectangle GetGeometryBounds(FreeFormBuilder builder)
	{
		System.Drawing.Drawing2D.GraphicsPath graphicsPath = DrawingLayoutEngine.CreateGeometryPath(builder);
		// A builder with no drawable segments gives Rectangle.Empty instead of GDI+ bounds of an
		// empty path.
		if (graphicsPath.PointCount <= 0)
		{
			return Rectangle.Empty;
		}
		// Flattening replaces the curves with line segments before measuring, so the bounds follow
		// the curve.
		graphicsPath.Flatten();
		System.Drawing.RectangleF bounds = graphicsPath.GetBounds();
		graphicsPath.Dispose();
		return new Rectangle((double)bounds.X, (double)bounds.Y, (double)bounds.Right, (double)bounds.Bottom);
	}

	/// <summary>
	/// Each builder path becomes one figure. A segment runs from each node to the next. The next
	/// node's SegmentType picks a line or a cubic Bezier. The Bezier uses the current node's
	/// Control2 and the next node's Control1. The caller owns the returned path and must dispose
	/// it.
	/// </summary>
	internal static System.Drawing.Drawing2D.GraphicsPath CreateGeometryPath(FreeFormBuilder builder)
	{
		System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
		int pathCount = builder.PathCount;
		for (int i = 0; i < pathCount; i++)
		{
			int nodeCount;
			// The loop runs on the returned nodeCount rather than the array length, so only the
			// first nodeCount entries are read.
			FreeFormNode[] nodes = builder.GetNodes(i, out nodeCount, true);
			graphicsPath.StartFigure();
			for (int j = 0; j < nodeCount - 1; j++)
			{
				FreeFormNode node = nodes[j];
				FreeFormNode nextNode = nodes[j + 1];
				if (node.IsClosedNode)
				{
					continue;
				}
				double x = node.Location.X;
				// Any NaN coordinate at either end drops just that segment; the loop goes on with
				// the next pair.
				if (double.IsNaN(x))
				{
					continue;
				}
				double y = node.Location.Y;
				if (double.IsNaN(y))
				{
					continue;
				}
				double x2 = nextNode.Location.X;
				if (double.IsNaN(x2))
				{
					continue;
				}
				double y2 = nextNode.Location.Y;
				if (double.IsNaN(y2))
				{
					continue;
				}
				if (nextNode.SegmentType == GrapeCity.Spreadsheet.Drawing.SegmentType.Line)
				{
					// A zero-length line gets an end point 0.01 further in both axes, so it still
					// adds a small span to the path. Example: (5,5) to (5,5) becomes (5,5) to
					// (5.01,5.01).
					if (x == x2 && y == y2)
					{
						x2 = x + 0.01;
						y2 = y + 0.01;
					}
					graphicsPath.AddLine((float)x, (float)y, (float)x2, (float)y2);
				}
				else
				{
					Point? control = node.Control2;
					// A curve segment with either control point missing is skipped rather than
					// drawn as a line.
					if (control == null)
					{
						continue;
					}
					control = nextNode.Control1;
					if (control == null)
					{
						continue;
					}
					control = node.Control2;
					double x3 = control.Value.X;
					if (double.IsNaN(x3))
					{
						continue;
					}
					control = node.Control2;
					double y3 = control.Value.Y;
					if (double.IsNaN(y3))
					{
						continue;
					}
					control = nextNode.Control1;
					double x4 = control.Value.X;
					if (double.IsNaN(x4))
					{
						continue;
					}
					control = nextNode.Control1;
					double y4 = control.Value.Y;
					if (double.IsNaN(y4))
					{
						continue;
					}
					// When both ends and both control points are the same point, they are spread
					// along the diagonal at steps of 1/30 up to 0.1, so the curve has a small
					// extent.
					if (x == x3 && x == x4 && x == x2 && y == y3 && y == y4 && y == y2)
					{
						x3 = x + 1.0 / 30.0;
						x4 = x + 0.06666666666666667;
						x2 = x + 0.1;
						y3 = y + 1.0 / 30.0;
						y4 = y + 0.06666666666666667;
						y2 = y + 0.1;
					}
					graphicsPath.AddBezier((float)x, (float)y, (float)x3, (float)y3, (float)x4, (float)y4, (float)x2, (float)y2);
				}
				if (nextNode.IsClosedNode)
				{
					graphicsPath.CloseFigure();
				}
			}
		}
		return graphicsPath;
	}

	protected override ShapeEditingData CreateShapeEditingData(ShapeEditingData.ShapeEditingType editingType = ShapeEditingData.ShapeEditingType.Shape)
	{
		// The base editing flow gets free-form editing data for every editing type.
		return new FreeFormEditingData(editingType);
	}

	protected override void OnStartEditingText(Shape drawingObject)
	{
		SpreadWorkbookImpl workbook = this.worksheet.WorkbookImpl;
		RalraNo spread = workbook.spreadControl;
		if (spread != null)
		{
			ShapeEditor drawingController = spread.AnnotationHandler;
			// Nothing happens while the editor is already editing text, so a running edit is not
			// restarted.
			if (!drawingController.IsEditing)
			{
				// The object is selected with clear set, so it should become the only selection.
				this.Select(drawingObject, true, true, false, true, true);
				// The edit starts only when the selection is exactly this one object; if the
				// select step failed, no edit begins.
				if (base.ContainsSelectedDrawingObjects && base.SelectedDrawingObjectCount == 1 && base.SelectedDrawingObjects[0] == drawingObject)
				{
					drawingController.BeginTextEdit(spread.ActiveView, spread.GetActiveRowViewportIndex(), spread.GetActiveColumnViewportIndex(), this.worksheet, drawingObject, '\0');
				}
			}
		}
	}

	protected override void OnStopEditingText(Shape drawingObject)
	{
		SpreadWorkbookImpl workbook = this.worksheet.WorkbookImpl;
		RalraNo spread = workbook.spreadControl;
		if (spread == null)
		{
			return;
		}
		ShapeEditor drawingController = spread.AnnotationHandler;
		if (!drawingController.IsEditing)
		{
			return;
		}
		// The edit is ended only when this object is the sole selection; otherwise the running
		// edit continues.
		if (base.ContainsSelectedDrawingObjects && base.SelectedDrawingObjectCount == 1 && base.SelectedDrawingObjects[0] == drawingObject)
		{
			drawingController.EndTextEdit(spread.ActiveView, false);
		}
	}

	protected override RectAlignment GetCommentIndicatorPosition(int row, int column)
	{
		SpreadWorkbookImpl workbook = this.worksheet.WorkbookImpl;
		RalraNo spread = workbook.spreadControl;
		if (spread != null)
		{
			SheetView sheetView = ((SpreadWorksheet2)base.Worksheet).SheetView;
			// The cell's own indicator position decides the corner for its comment indicator.
			NoteIndicatorPosition noteIndicatorPosition = sheetView.Cells[row, column].NoteIndicatorPosition;
			switch (noteIndicatorPosition)
			{
			case NoteIndicatorPosition.TopLeft:
				return RectAlignment.TopLeft;
			case NoteIndicatorPosition.TopRight:
				return RectAlignment.TopRight;
			case NoteIndicatorPosition.BottomLeft:
				return RectAlignment.BottomLeft;
			case NoteIndicatorPosition.BottomRight:
				return RectAlignment.BottomRight;
			}
		}
		// With no control, or a position other than the four corners, the base class chooses the
		// corner.
		return base.GetCommentIndicatorPosition(row, column);
	}

	public override Point GetCommentIndicatorLocation(IDrawingContext context, CellNote cellNote, double zoomFactor = -1.0, bool applyDisplayFormulas = true)
	{
		SpreadWorkbookImpl workbook = this.worksheet.WorkbookImpl;
		RalraNo spread = workbook.spreadControl;
		GraphicsDrawingContext drawingContext = context as GraphicsDrawingContext;
		int row = cellNote.Comment.Row;
		int column = cellNote.Comment.Column;
		// A zoomFactor of -1 means the zoom comes from the context, DPI included.
		double zoom = (zoomFactor == -1.0) ? Utils.ZoomScaleIncludeDpi(context) : zoomFactor;
		AnchorPoint commentIndicatorPoint = base.GetCommentIndicatorPoint(row, column, zoom, applyDisplayFormulas);
		AnchorPoint startAnchor;
		AnchorPoint endAnchor;
		Rectangle rectangle = base.GetRectangleFromAnchorPoints(context, cellNote, applyDisplayFormulas, true, zoom);
		// Anchor points come from the hover rectangle while hovering, from stored percentages when
		// printing, and otherwise from the note's anchors.
		if (cellNote.IsHovering && !cellNote.IsHiddenCommentDisplayed)
		{
			rectangle = base.GetHoveringCommentRectangle(context, cellNote);
			base.GetAnchorPoint(rectangle, out startAnchor, out endAnchor, false, 1.0);
		}
		else if (context.IsPrinting)
		{
			base.GetPercentageAnchorPoints(cellNote, out startAnchor, out endAnchor);
		}
		else
		{
			base.GetAnchorPoint(cellNote, out startAnchor, out endAnchor);
		}
		Point commentIndicatorLocation = base.GetCommentIndicatorLocation(context, cellNote, zoomFactor, applyDisplayFormulas);
		// The base location is made relative to the note rectangle's top-left corner.
		commentIndicatorLocation.Offset(-rectangle.X, -rectangle.Y);
		if (spread != null && spread.IsPrintingToPdf)
		{
			SheetView activeSheet = spread.ActiveSheet;
			if (context.IsPrinting)
			{
				// When printing to PDF, the indicator is placed again through ShapeResolver: the
				// indicator cell's position minus the start anchor's position.
				Rectangle indicatorRectangle = ShapeResolver.GetRectangleFromAnchors(drawingContext.Canvas, activeSheet, commentIndicatorPoint, commentIndicatorPoint, zoom);
				commentIndicatorLocation = indicatorRectangle.Location;
				Rectangle anchorRectangle = ShapeResolver.GetRectangleFromAnchors(drawingContext.Canvas, activeSheet, startAnchor, startAnchor, zoom);
				Point location = anchorRectangle.Location;
				commentIndicatorLocation.Offset(-location.X, -location.Y);
			}
			// The offset is then reduced by the layout state's StartRow and StartColumn, or by 0
			// when there is no layout state.
			commentIndicatorLocation.Offset((double)(-(drawingContext.layoutState?.StartRow ?? 0)), (double)(-(drawingContext.layoutState?.StartColumn ?? 0)));
		}
		return commentIndicatorLocation;
	}

	protected override Rectangle GetPaintRectangle(Shape drawingObject, IDrawingContext context)
	{
		SpreadWorkbookImpl workbook = this.worksheet.WorkbookImpl;
		RalraNo spread = workbook.spreadControl;
		// Printing with a control attached rebuilds the rectangle from printed row and column
		// sizes; every other case uses the base class.
		if (spread != null && context.IsPrinting)
		{
			SheetView sheetView = ((SpreadWorksheet2)base.Worksheet).SheetView;
			System.Drawing.RectangleF printArea = sheetView.PrintInfo.PrintableBounds;
			printArea.Offset(sheetView.PrintInfo.HeaderOffset, sheetView.PrintInfo.FooterOffset);
			int left = SpreadView.RoundToInt(printArea.X);
			int top = SpreadView.RoundToInt(printArea.Y);
			int right = SpreadView.RoundToInt(printArea.Right);
			float zoom = (float)Utils.ZoomScaleIncludeDpi(context);
			// Column zoom doubles when formulas are shown; at zoom 1.25 columns scale by 2.5.
			float columnZoom = base.Worksheet.View.DisplayFormulas ? (2f * zoom) : zoom;
			float printScale = sheetView.PrintInfo.PrintingZoomFactor;
			SpreadWindowGraphics windowGraphics = ((GraphicsDrawingContext)context).NativeGraphics as SpreadWindowGraphics;
			System.Drawing.Graphics graphics = windowGraphics.DeviceContext as System.Drawing.Graphics;
			bool bestFitRows = sheetView.PrintInfo.BestFitRows;
			// Column best fit is on if either flag is set.
			bool bestFitColumns = sheetView.PrintInfo.useBestFitCols || sheetView.PrintInfo.BestFitCols;
			// The base rectangle is moved and resized by the differences below.
			Rectangle rectangle = base.GetRectangle(context, drawingObject, false);
			AnchorPoint startAnchor;
			AnchorPoint endAnchor;
			base.GetAnchorPoint(drawingObject, out startAnchor, out endAnchor);
			int sheetIndex = spread.Sheets.IndexOf(sheetView);
			// Rows are recalculated only with best fit or a zoom other than 1; otherwise the base
			// height and top stand.
			if (bestFitRows || zoom != 1f)
			{
				HybridDictionary rowHeights = null;
				if (bestFitRows)
				{
					// The best-fit row heights are read from the ColumnDictionaries entry for this
					// sheet's index.
					rowHeights = sheetView.RalraNo.PageState.ColumnDictionaries[sheetIndex];
				}
				float rowShift = 0f;
				// Adds up how much each row above the anchor grows when printed. Example: zoom 1.5
				// and two 20-pixel rows above give 30 each, so rowShift is 20.
				for (int i = 0; i < startAnchor.Row; i++)
				{
					int rowHeight = sheetView.GetRowHeight(i);
					float scaledHeight;
					if (bestFitRows)
					{
						// A best-fit row uses its stored height if there is one; otherwise its
						// preferred print height times the print zoom.
						scaledHeight = ((rowHeights[i] != null) ? ((float)rowHeights[i]) : ((float)sheetView.GetPreferredPrintRowHeight(graphics, i) * printScale));
					}
					else
					{
						scaledHeight = (float)SpreadView.RoundToInt((float)rowHeight * zoom);
					}
					rowShift += scaledHeight - (float)rowHeight;
				}
				int anchorRowHeight = sheetView.GetRowHeight(startAnchor.Row);
				float height;
				// The object spans more than one row: a scaled part of the start row, the inner
				// rows in full, and a scaled part of the end row.
				if (endAnchor.Row > startAnchor.Row)
				{
					float scaledHeight;
					float scaledOffset;
					if (anchorRowHeight > 0)
					{
						if (bestFitRows)
						{
							scaledHeight = ((rowHeights[startAnchor.Row] != null) ? ((float)rowHeights[startAnchor.Row]) : ((float)sheetView.GetPreferredPrintRowHeight(graphics, startAnchor.Row) * printScale));
						}
						else
						{
							scaledHeight = (float)SpreadView.RoundToInt((float)anchorRowHeight * zoom);
						}
						// The start offset scales with its row. Example: height 20, offset 10,
						// scaled height 30 give 15, so the top moves by rowShift plus 5, and the
						// start row adds (20-10)*30/20 = 15 to the height.
						scaledOffset = (float)((double)scaledHeight * startAnchor.RowOffset / (double)anchorRowHeight);
						rectangle.Offset(0.0, (double)rowShift + (scaledOffset - startAnchor.RowOffset));
						height = (float)((double)scaledHeight * ((double)anchorRowHeight - startAnchor.RowOffset) / (double)anchorRowHeight);
					}
					else
					{
						rectangle.Offset(0.0, (double)rowShift);
						height = 0f;
					}
					for (int j = startAnchor.Row + 1; j < endAnchor.Row; j++)
					{
						if (bestFitRows)
						{
							scaledHeight = ((rowHeights[j] != null) ? ((float)rowHeights[j]) : ((float)sheetView.GetPreferredPrintRowHeight(graphics, j) * printScale));
						}
						else
						{
							int innerRowHeight = sheetView.GetRowHeight(j);
							scaledHeight = (float)SpreadView.RoundToInt((float)innerRowHeight * zoom);
						}
						height += scaledHeight;
					}
					anchorRowHeight = sheetView.GetRowHeight(endAnchor.Row);
					if (anchorRowHeight > 0)
					{
						if (bestFitRows)
						{
							scaledHeight = ((rowHeights[endAnchor.Row] != null) ? ((float)rowHeights[endAnchor.Row]) : ((float)sheetView.GetPreferredPrintRowHeight(graphics, endAnchor.Row) * printScale));
						}
						else
						{
							scaledHeight = (float)SpreadView.RoundToInt((float)anchorRowHeight * zoom);
						}
						scaledOffset = (float)((double)scaledHeight * endAnchor.RowOffset / (double)anchorRowHeight);
					}
					else
					{
						scaledOffset = (float)endAnchor.RowOffset;
					}
					height += scaledOffset;
				}
				else if (anchorRowHeight > 0)
				{
					float scaledHeight;
					if (bestFitRows)
					{
						scaledHeight = ((rowHeights[startAnchor.Row] != null) ? ((float)rowHeights[startAnchor.Row]) : ((float)sheetView.GetPreferredPrintRowHeight(graphics, startAnchor.Row) * printScale));
					}
					else
					{
						scaledHeight = (float)SpreadView.RoundToInt((float)anchorRowHeight * zoom);
					}
					float scaledOffset = (float)((double)scaledHeight * startAnchor.RowOffset / (double)anchorRowHeight);
					rectangle.Offset(0.0, (double)rowShift + (scaledOffset - startAnchor.RowOffset));
					// Within one row the height is the offset span scaled by that row. Example:
					// offsets 4 to 14 in a 20-pixel row printed at 30 give 15.
					height = (float)((double)scaledHeight * (endAnchor.RowOffset - startAnchor.RowOffset) / (double)anchorRowHeight);
				}
				else
				{
					rectangle.Offset(0.0, (double)rowShift);
					height = 0f;
				}
				rectangle.Height = (double)height;
			}
			if (bestFitColumns || columnZoom != 1f)
			{
				HybridDictionary columnWidths = null;
				if (bestFitColumns)
				{
					// Best-fit column widths are read from the RowDictionaries entry for this
					// sheet's index.
					columnWidths = sheetView.RalraNo.PageState.RowDictionaries[sheetIndex];
				}
				float columnShift = 0f;
				// Same shift sum as for rows, using columnZoom, so Display Formulas doubles the
				// widths.
				for (int k = 0; k < startAnchor.Column; k++)
				{
					int columnWidth = sheetView.GetColumnWidth(k);
					float scaledWidth;
					if (bestFitColumns)
					{
						scaledWidth = ((columnWidths[k] != null) ? ((float)columnWidths[k]) : ((float)sheetView.GetPreferredPrintColumnWidth(graphics, k) * printScale));
					}
					else
					{
						scaledWidth = (float)SpreadView.RoundToInt((float)columnWidth * columnZoom);
					}
					columnShift += scaledWidth - (float)columnWidth;
				}
				int anchorColumnWidth = sheetView.GetColumnWidth(startAnchor.Column);
				float width;
				if (endAnchor.Column > startAnchor.Column)
				{
					float scaledWidth;
					if (anchorColumnWidth > 0)
					{
						if (bestFitColumns)
						{
							scaledWidth = ((columnWidths[startAnchor.Column] != null) ? ((float)columnWidths[startAnchor.Column]) : ((float)sheetView.GetPreferredPrintColumnWidth(graphics, startAnchor.Column) * printScale));
						}
						else
						{
							scaledWidth = (float)SpreadView.RoundToInt((float)anchorColumnWidth * columnZoom);
						}
						// Example: width 64, offset 32, scaled width 96 give a scaled offset of
						// 48, so the left edge moves by columnShift plus 16, and the start column
						// adds (64-32)*96/64 = 48 to the width.
						float scaledColumnOffset = (float)((double)scaledWidth * startAnchor.ColumnOffset / (double)anchorColumnWidth);
						rectangle.Offset((double)columnShift + (scaledColumnOffset - startAnchor.ColumnOffset), 0.0);
						width = (float)(((double)anchorColumnWidth - startAnchor.ColumnOffset) * (double)scaledWidth / (double)anchorColumnWidth);
					}
					else
					{
						rectangle.Offset((double)columnShift, 0.0);
						width = 0f;
					}
					if (endAnchor.Column > startAnchor.Column)
					{
						for (int l = startAnchor.Column + 1; l < endAnchor.Column; l++)
						{
							if (bestFitColumns)
							{
								scaledWidth = ((columnWidths[l] != null) ? ((float)columnWidths[l]) : ((float)sheetView.GetPreferredPrintColumnWidth(graphics, l) * printScale));
							}
							else
							{
								int innerColumnWidth = sheetView.GetColumnWidth(l);
								scaledWidth = (float)SpreadView.RoundToInt((float)innerColumnWidth * columnZoom);
							}
							width += scaledWidth;
						}
						anchorColumnWidth = sheetView.GetColumnWidth(endAnchor.Column);
						float scaledColumnOffset;
						if (anchorColumnWidth > 0)
						{
							if (bestFitColumns)
							{
								scaledWidth = ((columnWidths[endAnchor.Column] != null) ? ((float)columnWidths[endAnchor.Column]) : ((float)sheetView.GetPreferredPrintColumnWidth(graphics, endAnchor.Column) * printScale));
							}
							else
							{
								scaledWidth = (float)SpreadView.RoundToInt((float)anchorColumnWidth * columnZoom);
							}
							scaledColumnOffset = (float)((double)scaledWidth * endAnchor.ColumnOffset / (double)anchorColumnWidth);
						}
						else
						{
							scaledColumnOffset = (float)endAnchor.ColumnOffset;
						}
						width += scaledColumnOffset;
					}
				}
				else if (anchorColumnWidth > 0)
				{
					float scaledWidth;
					if (bestFitColumns)
					{
						scaledWidth = ((columnWidths[startAnchor.Column] != null) ? ((float)columnWidths[startAnchor.Column]) : ((float)sheetView.GetPreferredPrintColumnWidth(graphics, startAnchor.Column) * printScale));
					}
					else
					{
						scaledWidth = (float)SpreadView.RoundToInt((float)anchorColumnWidth * columnZoom);
					}
					float scaledColumnOffset = (float)((double)scaledWidth * startAnchor.ColumnOffset / (double)anchorColumnWidth);
					rectangle.Offset((double)columnShift + (scaledColumnOffset - startAnchor.ColumnOffset), 0.0);
					// Within one column the width is the offset span scaled by that column.
					width = (float)((endAnchor.ColumnOffset - startAnchor.ColumnOffset) * (double)scaledWidth / (double)anchorColumnWidth);
				}
				else
				{
					rectangle.Offset((double)columnShift, 0.0);
					width = 0f;
				}
				rectangle.Width = (double)width;
			}
			// top is the rounded form of PrintableBounds.Y plus FooterOffset, so this moves the
			// rectangle only by the rounding difference. Example: 72.4 rounded to 72 moves it up
			// 0.4.
			rectangle.Offset(0.0, (double)((double)top - (sheetView.PrintInfo.PrintableBounds.Y + sheetView.PrintInfo.FooterOffset)));
			// Pages after the first are moved back by the rows and columns that GetFrozenOffset
			// sums.
			if (sheetView.PrintInfo.currentPageIndex > 0)
			{
				double x;
				double y;
				this.GetFrozenOffset(sheetView, graphics, startAnchor, columnZoom, zoom, printScale, out x, out y);
				rectangle.Offset(-x, -y);
			}
			if (context.RightToLeft)
			{
				// Right-to-left mirrors the rectangle in the printable area. Example: a left of
				// 50, rounded right 650 and rectangle right 200 give X = 500.
				rectangle.X = right + (sheetView.PrintInfo.PrintableBounds.X + sheetView.PrintInfo.HeaderOffset) - rectangle.Right;
			}
			else
			{
				rectangle.X += (double)((float)left - (sheetView.PrintInfo.PrintableBounds.X + sheetView.PrintInfo.HeaderOffset));
			}
			return rectangle;
		}
		return base.GetPaintRectangle(drawingObject, context);
	}

	public override Rectangle GetPaintRect(DrawingObject drawingObject, out double zoomFactor)
	{
		SpreadWorkbookImpl workbook = this.worksheet.WorkbookImpl;
		RalraNo spread = workbook.spreadControl;
		// The viewport width and height both come from the root view, using the handler's active
		// column index.
		SpreadView rootView = spread.GetRootWorkbook();
		return this.GetPaintRect(drawingObject, rootView.GetViewportWidth(spread.AnnotationHandler.ActiveColumn, true), rootView.GetViewportHeight(spread.AnnotationHandler.ActiveColumn, true), out zoomFactor);
	}

	internal Rectangle GetPaintRect(DrawingObject drawingObject, int viewportWidth, int viewportHeight, out double zoomFactor)
	{
		SpreadWorkbookImpl ownerWorkbook = this.worksheet.WorkbookImpl;
		RalraNo spread = ownerWorkbook.spreadControl;
		// The zoom comes from the annotation handler for the given viewport size and is returned
		// to the caller together with the rectangle measured at that zoom.
		zoomFactor = spread.AnnotationHandler.GetZoomScale(this.worksheet, spread.GetRootWorkbook(), viewportWidth, viewportHeight);
		return spread.AnnotationHandler.GetObjectRectangle(spread.GetRootWorkbook(), viewportWidth, viewportHeight, null, drawingObject, this.worksheet, ((Worksheet)this.worksheet).View.DisplayFormulas, true, zoomFactor);
	}

	/// <summary>
	/// Sums the printed heights from firstRow up to the page's start row and the widths from
	/// firstColumn up to its start column. The results are the offsets GetPaintRectangle subtracts.
	/// When a start is at or past its page start, that offset stays 0.
	/// </summary>
	private void GetFrozenOffset(SheetView sheetView, System.Drawing.Graphics graphics, AnchorPoint anchor, double columnZoom, double rowZoom, float printScale, out double offsetX, out double offsetY)
	{
		offsetX = 0.0;
		offsetY = 0.0;
		int pageColumn = sheetView.PrintInfo.printSession[sheetView.PrintInfo.currentPageIndex].StartColumn;
		int pageRow = sheetView.PrintInfo.printSession[sheetView.PrintInfo.currentPageIndex].StartRow;
		HybridDictionary rowHeights = null;
		bool bestFitRows = sheetView.PrintInfo.BestFitRows;
		bool bestFitColumns = sheetView.PrintInfo.useBestFitCols || sheetView.PrintInfo.BestFitCols;
		RalraNo spread = sheetView.GetFirstOwnerSpread();
		int sheetIndex = spread.Sheets.IndexOf(sheetView);
		if (bestFitRows)
		{
			rowHeights = sheetView.RalraNo.PageState.ColumnDictionaries[sheetIndex];
		}
		HybridDictionary columnWidths = null;
		if (bestFitColumns)
		{
			columnWidths = sheetView.RalraNo.PageState.RowDictionaries[sheetIndex];
		}
		// The row start is read from ColumnWidths and the column start from FrozenColumnCount;
		// both can move forward below.
		int firstRow = spread.PageState.ColumnWidths[sheetIndex];
		// When ColumnStarts is positive and the anchor row lies from RowStarts to ColumnStarts
		// inclusive, the page row becomes RowStarts, so the sum stops before that range.
		if (spread.PageState.ColumnStarts[sheetIndex] > 0 && anchor.Row >= spread.PageState.RowStarts[sheetIndex] && anchor.Row <= spread.PageState.ColumnStarts[sheetIndex])
		{
			pageRow = spread.PageState.RowStarts[sheetIndex];
		}
		else if ((spread.PageState.RowStarts[sheetIndex] < pageRow && spread.PageState.ColumnStarts[sheetIndex] > pageRow) || (spread.PageState.RowStarts[sheetIndex] >= firstRow && spread.PageState.ColumnStarts[sheetIndex] >= firstRow && spread.PageState.ColumnBreaks[sheetIndex] < pageRow))
		{
			// Otherwise firstRow moves forward by the whole RowStarts to ColumnStarts span (end -
			// start + 1) when it ends before the page row, or else by the part before the page
			// row.
			if (spread.PageState.ColumnStarts[sheetIndex] < pageRow)
			{
				firstRow += spread.PageState.ColumnStarts[sheetIndex] - spread.PageState.RowStarts[sheetIndex] + 1;
			}
			else
			{
				firstRow += pageRow - spread.PageState.RowStarts[sheetIndex];
			}
		}
		int firstColumn = sheetView.FrozenColumnCount;
		// The same rules for columns, using RowBreaks and ColumnBreaks as the range.
		if (spread.PageState.ColumnBreaks[sheetIndex] > 0 && anchor.Column >= spread.PageState.RowBreaks[sheetIndex] && anchor.Column <= spread.PageState.ColumnBreaks[sheetIndex])
		{
			pageColumn = spread.PageState.RowBreaks[sheetIndex];
		}
		else if ((spread.PageState.RowBreaks[sheetIndex] < pageColumn && spread.PageState.ColumnBreaks[sheetIndex] > pageColumn) || (spread.PageState.RowBreaks[sheetIndex] >= firstColumn && spread.PageState.ColumnBreaks[sheetIndex] >= firstColumn && spread.PageState.ColumnBreaks[sheetIndex] < pageColumn))
		{
			if (spread.PageState.ColumnBreaks[sheetIndex] < pageColumn)
			{
				firstColumn += spread.PageState.ColumnBreaks[sheetIndex] - spread.PageState.RowBreaks[sheetIndex] + 1;
			}
			else
			{
				firstColumn += pageColumn - spread.PageState.RowBreaks[sheetIndex];
			}
		}
		for (int j = firstRow; j < pageRow; j++)
		{
			if (bestFitRows)
			{
				offsetY += (double)(Convert.ToInt32(rowHeights[j]) + sheetView.MeasurePreviewRowHeight(graphics, j) * printScale);
			}
			else
			{
				// Outside best fit, each row height includes preview sizing and is scaled by the
				// row zoom.
				offsetY += Utils.GetScaleSize((double)sheetView.GetRowHeightWithPreview(j), rowZoom);
			}
		}
		for (int k = firstColumn; k < pageColumn; k++)
		{
			if (bestFitColumns)
			{
				// Best-fit widths come only from the stored dictionary; Convert.ToInt32 turns a
				// missing entry into 0.
				offsetX += (double)Convert.ToInt32(columnWidths[k]);
			}
			else
			{
				offsetX += Utils.GetScaleSize((double)sheetView.GetColumnWidth(k), columnZoom);
			}
		}
	}

	protected override Size GetCameraAutoSize(WorksheetReference cameraTargetRange)
	{
		Size cameraAutoSize = base.GetCameraAutoSize(cameraTargetRange);
		// One pixel is added in each direction. Example: 200 by 100 becomes 201 by 101.
		return new Size(cameraAutoSize.Width + 1.0, cameraAutoSize.Height + 1.0);
	}

	protected override GrapeCity.Spreadsheet.RichText GetRichText(string rtf)
	{
		// A single editor is shared by every caller and created on first use; the RTF passes
		// through it to become rich text.
		if (FarPoint.Win.Spread.CellType.RichTextCellType.SharedEditor == null)
		{
			FarPoint.Win.Spread.CellType.RichTextCellType.SharedEditor = new FarPoint.Win.Spread.CellType.RichTextEditor(false);
		}
		FarPoint.Win.Spread.CellType.RichTextCellType.SharedEditor.Rtf = rtf;
		GrapeCity.Spreadsheet.RichText richText = FarPoint.Win.Spread.Controls.RichTextBoxEx.GetRichText(FarPoint.Win.Spread.CellType.RichTextCellType.SharedEditor, false);
		// The shared editor's text is cleared after conversion, so the next caller starts empty.
		FarPoint.Win.Spread.CellType.RichTextCellType.SharedEditor.ResetText();
		return richText;
	}

	internal void GetChartSheetBounds(float zoom, out double width, out double height)
	{
		base.GetBoundsForChartSheet((double)zoom, out width, out height);
	}

	protected override bool IsSelectingDrawingObjectRectangle()
	{
		SpreadWorkbookImpl ownerWorkbook = this.worksheet.WorkbookImpl;
		RalraNo spread = ownerWorkbook.spreadControl;
		ShapeEditor drawingController = spread.AnnotationHandler;
		// The answer comes only from the editor's AllowsTextEdit, not from any rectangle state.
		return drawingController.AllowsTextEdit;
	}

	/// <summary>The size of a new chart, in pixels at the zoom: 5 by 3 inches at 96 pixels an inch.</summary>
	internal void GetDefaultChartSize(float zoom, out double width, out double height)
	{
		// Example: zoom 1.5 gives 720 by 432.
		width = 480.0 * zoom;
		height = 288.0 * zoom;
	}

	/// <summary>
	/// Set once in the constructor to the same worksheet the base class holds, with its wrapper
	/// type.
	/// </summary>
	private SpreadWorksheet2 worksheet;
}
