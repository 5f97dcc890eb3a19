using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using FarPoint.PDF;
using FarPoint.Win.Spread;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.Win;
using Shape = GrapeCity.Spreadsheet.Drawing.Shape;
using Worksheet = GrapeCity.Spreadsheet.Worksheet;
using Reference = GrapeCity.Spreadsheet.Reference;
using Workbook = GrapeCity.Spreadsheet.Workbook;
using Rectangle = GrapeCity.Drawing.Rectangle;
using Color = System.Drawing.Color;

/// <summary>
/// Holds the renderers and painting routines for drawing objects; one instance keeps its renderers
/// across paints, so per-paint state lives only in locals and ref parameters.
/// </summary>
internal sealed class ShapePrinter
{
	/// <summary>
	/// Carries the owning printer and the worksheet into PaintSelectedGroup by ref, so a recursive
	/// call sees the same values as PaintShapeList.
	/// </summary>
	private struct SheetPaintContext
	{
		public ShapePrinter owner;

		public Worksheet worksheet;
	}

	/// <summary>
	/// Paint state that PaintShapeList shares by ref with PaintSelectedGroup; lastX and lastY hold
	/// the translation now applied to graphics, so a nested call can continue from the caller's
	/// position instead of from zero.
	/// </summary>
	private struct ShapePaintState
	{
		public SpreadDrawingContext painter;

		public bool rightToLeft;

		public Graphics graphics;

		public float lastX;

		public float lastY;

		public Workbook workbook;
	}

	/// <summary>
	/// Bounds of the shape being painted; offsetX and offsetY keep its position after
	/// bounds.Location is reset to zero for painting in local coordinates.
	/// </summary>
	private struct ShapeBoundsState
	{
		public Rectangle bounds;

		public float offsetX;

		public float offsetY;
	}

	/// <summary>
	/// Padding of 25 left, 25 top, 50 right and 50 bottom; GetFitRectangle scales only Left and Top
	/// by ScaleFactor, and GetPaddedSize adds Left twice plus Top and Bottom.
	/// </summary>
	internal static readonly System.Windows.Forms.Padding ContentPadding = new System.Windows.Forms.Padding(25, 25, 50, 50);

	/// <summary>
	/// Default anchor used as the sheet origin when QueryPaintShapes and PaintShapeList measure the
	/// distance to the first visible anchor; it is passed by ref to the distance routines.
	/// </summary>
	private static AnchorPoint originAnchor = default(AnchorPoint);

	/// <summary>
	/// Selection renderer for ordinary shapes, for the source image during image editing, and the
	/// fallback in GetRenderer.
	/// </summary>
	private SelectionRenderer2 defaultRenderer;
	/// <summary>
	/// Returned by GetRenderer for CellNote objects; because it is returned as a SelectionRenderer2
	/// it must derive from that type.
	/// </summary>
	private ResizeHandlePainter noteRenderer;
	/// <summary>
	/// Draws the selection for the target picture during image editing in PaintShapeList.
	/// </summary>
	private CornerBracketPainter pictures;

	/// <summary>
	/// Draws the freeform node editing overlay and the selected segment while shape nodes are being
	/// edited.
	/// </summary>
	internal FreeFormEditorRenderer siteLayer;

	public SelectionRenderer2 DefaultRenderer
	{
		get
		{
			return defaultRenderer;
		}
	}

	public CornerBracketPainter Pictures
	{
		get
		{
			return pictures;
		}
	}

	internal const int DefaultGap = 16;

	internal const int DefaultOffset = -10;

	/// <summary>
	/// Creates the four renderers once; every later paint reuses them.
	/// </summary>
	internal ShapePrinter()
		: base()
	{
		defaultRenderer = new SelectionRenderer2();
		noteRenderer = new ResizeHandlePainter();
		siteLayer = new FreeFormEditorRenderer();
		pictures = new CornerBracketPainter();
	}

	/// <summary>
	/// Chooses the selection renderer for an object: CellNote gets noteRenderer, and every other
	/// object, including null, gets defaultRenderer.
	/// </summary>
	internal SelectionRenderer2 GetRenderer(GrapeCity.Spreadsheet.Drawing.DrawingObject drawingObject)
	{
		if (drawingObject is CellNote)
		{
			return noteRenderer;
		}
		return defaultRenderer;
	}

	/// <summary>
	/// Renders each printable drawing object inside the anchor range to its own bitmap and draws
	/// that bitmap onto the PDF graphics, hiding non-printing objects for the duration and showing
	/// them again at the end.
	/// </summary>
	public void PrintToPdf(PdfGraphics pdfGraphics, ref ShapeAnchorData anchorData, bool showColor)
	{
		SpreadWorksheetAdapter obj = (SpreadWorksheetAdapter)anchorData.Owner;
		Workbook workbook = obj.SpreadBook;
		SheetView sheetView = obj.ActiveView;
		RalraNo ralraNo = sheetView.RalraNo;
		// Pixel origin of the print area, from PrintInfo.ae plus bg and bh passed through
		// SpreadView.ToPixels; it becomes the page rectangle origin used to place every image.
		int num = SpreadView.ToPixels((float)sheetView.PrintInfo.ae.X + sheetView.PrintInfo.bg);
		int num2 = SpreadView.ToPixels((float)sheetView.PrintInfo.ae.Y + sheetView.PrintInfo.bh);
		// Width and height come from the anchor data's RightOffset and BottomOffset, so the page
		// rectangle is origin plus those extents.
		System.Drawing.Rectangle rectangle = new System.Drawing.Rectangle(num, num2, anchorData.RightOffset, anchorData.BottomOffset);
		bool rightToLeft = false;
		// A null RalraNo leaves rendering left-to-right.
		if (ralraNo != null && ralraNo.RightToLeft == RightToLeft.Yes)
		{
			rightToLeft = true;
		}
		Graphics measureGraphics = DrawingHelper.MeasureGraphics;
		AnchorPoint startAnchor = anchorData.StartAnchor;
		AnchorPoint endAnchor = anchorData.EndAnchor;
		// The horizontal page offset is taken from anchorData.RowIndex and the vertical one from
		// ColumnIndex; both are subtracted when each image is positioned.
		int pageOffsetX = anchorData.RowIndex;
		int pageOffsetY = anchorData.ColumnIndex;
		GrapeCity.Spreadsheet.Drawing.DrawingObject[] array;
		IWorksheet sheet = obj;
		// A chart sheet prints only its first shape, the chart itself, with no spatial query.
		if (((ISheet)sheet).Type == WorksheetType.Chart)
		{
			array = new GrapeCity.Spreadsheet.Drawing.DrawingObject[1] { (Shape)(object)sheet.Shapes[0] };
		}
		else
		{
			int row = startAnchor.Row;
			int column = startAnchor.Column;
			int row2 = endAnchor.Row;
			int column2 = endAnchor.Column;
			// Queries the print spatial index for objects overlapping the anchor cells; the
			// extents are inclusive, so start column 2 and end column 5 search 4 columns.
			List<GrapeCity.Spreadsheet.Drawing.DrawingObject> list = sheetView.PrintInfo.ce?.SearchItems(column, row, column2 - column + 1, row2 - row + 1);
			// Returning here is safe because no object has been hidden yet.
			if (list == null || list.Count == 0)
			{
				return;
			}
			array = list.ToArray();
		}
		List<IShape> list2 = new List<IShape>();
		// Sorting uses the objects' own comparison, so images are drawn in that order and later
		// ones cover earlier ones.
		if (array.Length > 1)
		{
			Array.Sort(array, 0, array.Length);
		}
		// Hides every non-printing object, including non-printing visible children of groups, so
		// they are left out when a group paints itself; each hidden one is recorded in list2 to be
		// made visible again after drawing.
		int count = sheet.Shapes.Count;
		for (int i = 0; i < count; i++)
		{
			IShape iShape = sheet.Shapes[i];
			if (iShape is ICompositeShape compositeShape)
			{
				Shape[] visibleChildren = WorksheetDrawing.GetVisibleChildren(compositeShape);
				foreach (Shape shape in visibleChildren)
				{
					if (!((GrapeCity.Spreadsheet.Drawing.DrawingObject)shape).PrintObject)
					{
						((GrapeCity.Spreadsheet.Drawing.DrawingObject)shape).Visible = false;
						list2.Add(shape);
					}
				}
			}
			else if (((IDrawingObject)iShape).Visible && !((IDrawingObject)iShape).PrintObject)
			{
				((IDrawingObject)iShape).Visible = false;
				list2.Add(iShape);
			}
		}
		for (int j = 0; j < array.Length; j++)
		{
			GrapeCity.Spreadsheet.Drawing.DrawingObject obj2 = array[j];
			// Objects hidden just above, and objects already hidden, are skipped here.
			if (!obj2.Visible || !obj2.PrintObject)
			{
				continue;
			}
			// Page-sized rectangle at the origin, passed by ref to the layout helpers for each
			// object.
			Rectangle rectangle2 = new Rectangle(0.0, 0.0, (double)rectangle.Width, (double)rectangle.Height);
			System.Drawing.Image image = null;
			// A screen Graphics provides the device context from which NativeMethods.m_k returns
			// the handle memHdc0 that the bitmap is drawn on.
			Graphics dc = Graphics.FromHwndInternal(IntPtr.Zero);

			IntPtr hdc = dc.GetHdc();
			IntPtr memHdc0 = NativeMethods.m_k(hdc);
			dc.ReleaseHdc(hdc);
			var backgroundColor = DrawingHelper.TransparentColor;
			GrapeCity.Drawing.Point offset;
			offset = default(GrapeCity.Drawing.Point);

			// When m_k returns a zero handle, no bitmap is made and image stays null, so nothing
			// is drawn for this object.
			if (memHdc0 != IntPtr.Zero)
			{
				// Measures how big the bitmap must be and where its top-left lies relative to the
				// shape rectangle; offset is negative where a border, indicator or child sticks
				// out past the shape.
				GrapeCity.Drawing.Size size2 = MeasureShapeImage(measureGraphics, anchorData.Extra, obj2, anchorData, rectangle2, rightToLeft, showColor, out offset);
				// The bitmap header asks for a 32-bit image with exactly the measured width and
				// height.
				NativeMethods.BitmapInfoHeader lpBitsInfo = new NativeMethods.BitmapInfoHeader((int)size2.Width, (int)size2.Height, 32, NativeMethods.BitmapCompression.a);
				IntPtr ppvBits = IntPtr.Zero;
				IntPtr ptr = NativeMethods.m_m(memHdc0, lpBitsInfo, 0u, out ppvBits, IntPtr.Zero, 0u);
				if (ptr != IntPtr.Zero)
				{
					IntPtr h = NativeMethods.m_an(memHdc0, ptr);
					Graphics graphics = Graphics.FromHdc(memHdc0);
					// Fills the whole bitmap with DrawingHelper.TransparentColor, so pixels the
					// shape does not cover keep that color.
					using (System.Drawing.Brush brush = new System.Drawing.SolidBrush(backgroundColor))
					{
						graphics.FillRectangle(brush, 0, 0, (int)size2.Width, (int)size2.Height);
						using (System.Drawing.Pen pen = new System.Drawing.Pen(brush))
						{
							graphics.DrawRectangle(pen, 0, 0, (int)size2.Width, (int)size2.Height);
						}
					}
					graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
					// A new drawing context over the bitmap graphics, set up with the same
					// right-to-left, color and render cache settings as the measuring pass so both
					// give the same layout.
					SpreadWindowGraphics context = new SpreadWindowGraphics(graphics, 0);
					SpreadDrawingContext obj3 = new SpreadDrawingContext(context, obj.SpreadBook, anchorData.Rotation, true);
					// The zoom scale includes DPI and is read from this bitmap context.
					double scale = Utils.ZoomScaleIncludeDpi(obj3);
					Rectangle obj4 = GetDrawingRectangle(measureGraphics, sheetView, obj2, ref rectangle2, scale);
					obj3.RightToLeft = rightToLeft;
					obj3.ShowColor = showColor;
					obj3.renderCache = anchorData.Extra;
					obj3.Stateless = true;

					// Shifting by minus the measured offset moves any overhang into the bitmap; an
					// offset of (-5, -5) shifts painting by (5, 5) so a 5-pixel border on the left
					// and top is not clipped.
					float dx = -(float)offset.X;
					float dy = -(float)offset.Y;
					graphics.TranslateTransform(dx, dy);
					// The shape paints at the local origin, and the translation above supplies its
					// place in the bitmap.
					obj4.Location = default(GrapeCity.Drawing.Point);
					obj2.Paint(workbook, obj3, obj4);
					// The translation is undone and graphics disposed before Image.FromHbitmap
					// copies the bitmap into a managed image.
					graphics.TranslateTransform(0f - dx, 0f - dy);
					graphics.Dispose();
					image = System.Drawing.Image.FromHbitmap(ptr);
					NativeMethods.m_an(memHdc0, h);
				}
				// The handles from m_m and m_k and the screen Graphics are handed back through
				// m_o, m_n and Dispose once the image has been taken.
				NativeMethods.m_o(ptr);
			}
			NativeMethods.m_n(memHdc0);
			dc.Dispose();
			if (image != null)
			{
				// The bitmap is saved as GIF and passed through DrawingHelper.MakeTransparentGif
				// before being placed on the PDF page.
				MemoryStream stream = new MemoryStream();
				image.Save(stream, System.Drawing.Imaging.ImageFormat.Gif);
				System.Drawing.Image img = System.Drawing.Image.FromStream(DrawingHelper.MakeTransparentGif(stream));

				// The placement rectangle is computed again on the measuring graphics, since the
				// bitmap context was disposed above.
				SpreadWindowGraphics spreadWindowGraphics = new SpreadWindowGraphics(measureGraphics, 0);
				SpreadDrawingContext obj3 = new SpreadDrawingContext(spreadWindowGraphics, obj.SpreadBook, anchorData.Rotation, true);
				double scale = Utils.ZoomScaleIncludeDpi(obj3);
				Rectangle obj4 = GetDrawingRectangle(measureGraphics, sheetView, obj2, ref rectangle2, scale);

				// While calculation is suspended, the shape is shifted back by PrintInfo.am or
				// PrintInfo.an when the matching offset in the render cache is not -1, that value
				// is positive, and the page origin lies at or beyond it.
				if (sheetView.IsCalculationSuspended)
				{
					int frozenRowCount = anchorData.Extra.firstRowOffset;
					int frozenColumnCount = anchorData.Extra.firstColumnOffset;
					if (frozenColumnCount > -1 && sheetView.PrintInfo.am > 0 && rectangle.X >= sheetView.PrintInfo.am)
					{
						obj4.X -= (float)sheetView.PrintInfo.am;
					}
					if (frozenRowCount > -1 && sheetView.PrintInfo.an > 0 && rectangle.Y >= sheetView.PrintInfo.an)
					{
						obj4.Y -= (float)sheetView.PrintInfo.an;
					}
				}

				// Vertical placement is the page origin Y minus the vertical page offset, added to
				// the shape's own Y.
				obj4.Offset(0.0, rectangle.Y - pageOffsetY);
				// In right-to-left mode X is mirrored inside the page rectangle: with the page
				// from 100 to 600 and a shape right edge of 150, X becomes 600 - 150 +
				// pageOffsetX, so 450 plus the offset; chart sheets are never mirrored.
				if (rightToLeft && ((ISheet)sheet).Type != WorksheetType.Chart)
				{
					obj4.X = rectangle.Right - obj4.Right + pageOffsetX;
				}
				else
				{
					obj4.Offset(rectangle.X - pageOffsetX, 0.0);
				}

				// Adding the measured offset back puts the bitmap's overhang in its true place
				// around the shape rectangle.
				pdfGraphics.DrawImage(img, (float)(obj4.X + offset.X), (float)(obj4.Y + offset.Y));
				stream.Dispose();
				image.Dispose();
			}
		}
		// Shows every object hidden before the loop again; this runs only when the method gets
		// past the early return.
		foreach (Shape item in list2)
		{
			((GrapeCity.Spreadsheet.Drawing.DrawingObject)item).Visible = true;
		}
	}

	/// <summary>
	/// Works out the bitmap size needed to paint one object and returns through imageOffset where
	/// the bitmap's top-left lies relative to the object's rectangle, recursing into group
	/// children; objects that are neither CellNote nor Shape give Size.Empty.
	/// </summary>
	private GrapeCity.Drawing.Size MeasureShapeImage(Graphics measureGraphics, CellPaintingContext paintingContext, GrapeCity.Spreadsheet.Drawing.DrawingObject shape, ShapeAnchorData anchorData, Rectangle rect, bool rtl, bool showColor, out GrapeCity.Drawing.Point imageOffset)
	{
		WorksheetDrawing worksheetDrawing = shape.WorksheetDrawing;
		SpreadWorksheetAdapter obj = (object)worksheetDrawing.Worksheet as SpreadWorksheetAdapter;
		Workbook workbook = obj.SpreadBook;
		SheetView sheetView = obj.ActiveView;
		SpreadWindowGraphics context = new SpreadWindowGraphics(measureGraphics, 0);
		SpreadDrawingContext obj2 = new SpreadDrawingContext(context, obj.SpreadBook, anchorData.Rotation, true);
		Rectangle rectangle;
		double scale = Utils.ZoomScaleIncludeDpi(obj2);
		// A child shape's rectangle is found from its root's rectangle through CalculateRect, so
		// children line up with their group.
		if (shape.Root != shape)
		{
			Rectangle rectangle2 = GetDrawingRectangle(measureGraphics, obj.ActiveView, shape.Root, ref rect, scale);
			rectangle = shape.Root.CalculateRect(obj2, shape, rectangle2, scale);
		}
		else
		{
			rectangle = GetDrawingRectangle(measureGraphics, obj.ActiveView, shape, ref rect, scale);
		}
		obj2.RightToLeft = rtl;
		obj2.ShowColor = showColor;
		obj2.renderCache = paintingContext;
		// Zero offset means the bitmap starts exactly at the shape rectangle; the branches below
		// change it when something sticks out.
		imageOffset = default(GrapeCity.Drawing.Point);

		// A cell note's bitmap must also hold the comment indicator, so its box is the bounding
		// box of the note corners and the indicator point.
		if (shape is CellNote cellNote)
		{
			// When frozen columns or rows exist and the note lies past PrintInfo.am or
			// PrintInfo.an, those values are subtracted before the indicator is placed.
			if (sheetView.FrozenColumnCount > 0 && rectangle.X > (float)sheetView.PrintInfo.am)
			{
				rectangle.X -= (float)sheetView.PrintInfo.am;
			}
			if (sheetView.FrozenRowCount > 0 && rectangle.Y > (float)sheetView.PrintInfo.an)
			{
				rectangle.Y -= (float)sheetView.PrintInfo.an;
			}
			// The note rectangle is made local here; its size is kept and only its location is
			// reset.
			rectangle.Location = default(GrapeCity.Drawing.Point);
			GrapeCity.Drawing.Point commentIndicatorLocation = worksheetDrawing.GetCommentIndicatorLocation(obj2, cellNote, anchorData.Rotation, ((Worksheet)obj).View.DisplayFormulas);
			if (((Shape)cellNote).Pen != null)
			{
				GrapeCity.Drawing.Pen pen = ((Shape)cellNote).Pen;
				// Half the pen width, at least 1 and rounded away from zero, is added on every
				// side so the outline is not clipped; width 0.5 gives 1/2 = 0.5 and width 3 gives
				// 3/2 = 1.5.
				double num = Math.Round(Math.Max(1.0, pen.Width), MidpointRounding.AwayFromZero) / 2.0;
				rectangle.Inflate(num, num);
			}
			// In right-to-left mode the indicator is mirrored about the note's vertical center
			// line: with X 10 and width 100 the center is 60, so an indicator at X 120 moves to
			// 2*60 - 120 = 0.
			if (rtl)
			{
				double num2 = rectangle.X + rectangle.Width / 2.0;
				commentIndicatorLocation.X = 2.0 * num2 - commentIndicatorLocation.X;
			}
			GrapeCity.Drawing.Point point = new GrapeCity.Drawing.Point(rectangle.X, rectangle.Y);
			GrapeCity.Drawing.Point point2 = new GrapeCity.Drawing.Point(rectangle.Right, rectangle.Y);
			GrapeCity.Drawing.Point point3 = new GrapeCity.Drawing.Point(rectangle.Right, rectangle.Bottom);
			GrapeCity.Drawing.Point point4 = new GrapeCity.Drawing.Point(rectangle.X, rectangle.Bottom);
			GrapeCity.Drawing.GeometryHelper.MinMax(new GrapeCity.Drawing.Point[5]
			{
				commentIndicatorLocation,
				point,
				point2,
				point3,
				point4
			}, out var left, out var right, out var top, out var bottom);
			// Width and height are rounded away from zero; the offset is the min corner relative
			// to the note, so an indicator left of the note gives a negative X offset.
			double width = Math.Round(right - left, MidpointRounding.AwayFromZero);
			double height = Math.Round(bottom - top, MidpointRounding.AwayFromZero);
			imageOffset = new GrapeCity.Drawing.Point(left - rectangle.X, top - rectangle.Y);
			GrapeCity.Drawing.Size result = new GrapeCity.Drawing.Size(width, height);
			return result;
		}
		if (shape is Shape s)
		{
			double width2;
			double height2;
			switch (s.Type)
			{
				// Charts, form controls and slicers are measured by their outer display rectangle,
				// and the offset is minus half the growth: outer width 110 around inner width 100
				// gives thickness 5 and offset (-5, -5).
				case ShapeType.Chart:
				case ShapeType.FormControl:
				case ShapeType.Slicer:
					{
						Rectangle outerRect = worksheetDrawing.GetDisplayRectangle(s, rectangle, true, false);
						int thickness = (int)Math.Round((outerRect.Width - rectangle.Width) / 2.0, MidpointRounding.AwayFromZero);
						width2 = outerRect.Width;
						height2 = outerRect.Height;
						imageOffset = new GrapeCity.Drawing.Point(-thickness, -thickness);
						break;
					}
				// A group's bitmap is the union of its own local rectangle and every child's
				// measured image placed at the child's rectangle plus the child's offset.
				case ShapeType.Group:
					{
						IShapeRange shapeRange = s as IShapeRange;
						int count = shapeRange.Count;
						rectangle.Location = default(GrapeCity.Drawing.Point);
						Rectangle r = rectangle;
						for (int i = 0; i < count; i++)
						{
							Shape shape3 = shapeRange[i] as Shape;
							Rectangle rectangle2 = s.CalculateRect(obj2, shape3, rectangle, anchorData.Rotation);
							// Each child is measured by the same method, so nested groups and
							// child borders add into the union.
							GrapeCity.Drawing.Size size = MeasureShapeImage(measureGraphics, paintingContext, shape3, anchorData, rect, rtl, showColor, out var childOffset);
							rectangle2.Width = size.Width;
							rectangle2.Height = size.Height;
							rectangle2.Offset(childOffset);
							r.Union(rectangle2);
						}
						width2 = r.Width;
						height2 = r.Height;
						// The union's location becomes the offset and is negative when a child
						// sticks out above or left of the group.
						imageOffset = r.Location;
						break;
					}
				// Other shapes are measured by drawing their visual at the origin and asking the
				// context for the shape bounds, which can reach past the rectangle, for example
				// for a thick outline.
				default:
					{
						rectangle.Location = default(GrapeCity.Drawing.Point);
						ShapeVisual visual = (ShapeVisual)(object)s.DrawShape(workbook, obj2, rectangle.Size);
						visual.Bounds = rectangle;
						Rectangle displayRectangle = obj2.GetShapeBounds(visual, false, true);
						width2 = displayRectangle.Width;
						height2 = displayRectangle.Height;
						imageOffset = new GrapeCity.Drawing.Point(displayRectangle.X, displayRectangle.Y);
						break;
					}
			}
			GrapeCity.Drawing.Size result = new GrapeCity.Drawing.Size(width2, height2);
			return result;
		}

		return GrapeCity.Drawing.Size.Empty;
	}

	/// <summary>
	/// Paints the printable drawing objects for one printed page directly onto the page graphics:
	/// it finds the objects in the anchor range, clips to the page rectangle, draws non-comment
	/// objects before comments, then restores the graphics.
	/// </summary>
	public void PrintToWindow(SpreadWindowGraphics dc, ref ShapeAnchorData drawObjectData, bool showColor)
	{
		SpreadWorksheetAdapter worksheet = (SpreadWorksheetAdapter)drawObjectData.Owner;
		SheetView sheetView = worksheet.ActiveView;
		Workbook workbook = worksheet.SpreadBook;
		RalraNo ralraNo = worksheet.ActiveView.RalraNo;
		// Comments are painted only when PrintNotes is AsDisplayed; PaintPrintObjects skips
		// comment shapes otherwise.
		bool isPagePrinting = sheetView.PrintInfo.PrintNotes == PrintNotes.AsDisplayed;
		bool isRightToLeft = ralraNo.RightToLeft == RightToLeft.Yes;
		int num = drawObjectData.RowIndex;
		int num2 = drawObjectData.ColumnIndex;
		AnchorPoint anchorPoint = drawObjectData.StartAnchor;
		AnchorPoint anchorPoint2 = drawObjectData.EndAnchor;
		int row = anchorPoint.Row;
		int column = anchorPoint.Column;
		int row2 = anchorPoint2.Row;
		int column2 = anchorPoint2.Column;
		GrapeCity.Spreadsheet.Drawing.DrawingObject[] array;
		IWorksheet sheet = worksheet;
		// Page origin in pixels, built the same way as in PrintToPdf; pageRight is the pixel form
		// of PrintInfo.ae.X plus the anchor data's RightOffset and is used to mirror right-to-left
		// layouts.
		int pageColumn = SpreadView.ToPixels((float)sheetView.PrintInfo.ae.X + sheetView.PrintInfo.bg);
		int pageRow = SpreadView.ToPixels((float)sheetView.PrintInfo.ae.Y + sheetView.PrintInfo.bh);
		int pageRight = SpreadView.ToPixels(sheetView.PrintInfo.ae.X) + drawObjectData.RightOffset;
		// A chart sheet prints only its first shape; otherwise the print spatial index is searched
		// and the method returns when the index or the result is empty.
		if (((ISheet)sheet).Type == WorksheetType.Chart)
		{
			array = new GrapeCity.Spreadsheet.Drawing.DrawingObject[1] { (Shape)(object)sheet.Shapes[0] };
		}
		else
		{
			RTree<GrapeCity.Spreadsheet.Drawing.DrawingObject> tree = sheetView.PrintInfo.ce;
			if (tree == null)
			{
				return;
			}
			List<GrapeCity.Spreadsheet.Drawing.DrawingObject> list = tree.SearchItems(column, row, column2 - column + 1, row2 - row + 1);
			if (list == null || list.Count == 0)
			{
				return;
			}
			array = list.ToArray();
		}
		// One context serves every object on the page; it carries the anchor data as renderState
		// and the render cache, and is marked as printing.
		SpreadDrawingContext firstPageContext = new SpreadDrawingContext(dc, workbook, drawObjectData.Rotation, false);
		firstPageContext.RightToLeft = isRightToLeft;
		firstPageContext.ShowColor = showColor;
		firstPageContext.IsPrinting = true;
		firstPageContext.renderCache = drawObjectData.Extra;
		firstPageContext.renderState = drawObjectData;
		// The graphics state and transform are saved and the transform reset, so the page
		// rectangle and clip below are in untransformed page coordinates; both are restored at the
		// end.
		Graphics graphics = firstPageContext.DrawingSurface;
		System.Drawing.Drawing2D.GraphicsState gstate = graphics.Save();
		System.Drawing.Drawing2D.Matrix transform = graphics.Transform;
		graphics.ResetTransform();
		Rectangle rectangle;
		// For a chart sheet the page rectangle comes straight from PrintInfo.ae.
		if (((ISheet)sheetView.Worksheet).Type == WorksheetType.Chart)
		{
			rectangle = new Rectangle((float)sheetView.PrintInfo.ae.X, (float)sheetView.PrintInfo.ae.Y, (float)sheetView.PrintInfo.ae.Right, (float)sheetView.PrintInfo.ae.Bottom);
		}
		else
		{
			// Each anchor offset is divided by its row height or column width to give a fraction
			// of that cell; an offset of 10 in a 20-pixel row becomes 0.5, and a zero size leaves
			// the offset unchanged.
			int rowHeight = sheetView.GetRowHeight(anchorPoint.Row);
			if (rowHeight != 0)
			{
				anchorPoint.RowOffset /= rowHeight;
			}
			rowHeight = sheetView.GetColumnWidth(anchorPoint.Column);
			if (rowHeight != 0)
			{
				anchorPoint.ColumnOffset /= rowHeight;
			}
			rowHeight = sheetView.GetRowHeight(anchorPoint2.Row);
			if (rowHeight != 0)
			{
				anchorPoint2.RowOffset /= rowHeight;
			}
			rowHeight = sheetView.GetColumnWidth(anchorPoint2.Column);
			if (rowHeight != 0)
			{
				anchorPoint2.ColumnOffset /= rowHeight;
			}
			// The fractional anchors are turned into a pixel rectangle using the same best-fit row
			// and column rules as the objects themselves.
			rectangle = GetRectangleFromAnchors(graphics, sheetView, anchorPoint, anchorPoint2, drawObjectData.Rotation);
			// The clip rectangle is shifted down by the page origin minus PrintInfo.an, the same
			// vertical offset PaintPrintObjects applies to each object.
			rectangle.Offset(0.0, pageRow - sheetView.PrintInfo.an);
			// In right-to-left mode the rectangle is offset by the anchor data's indexes, then
			// mirrored so its right edge sits against pageRight, which here is first reduced by
			// PrintInfo.bg in pixels.
			if (isRightToLeft)
			{
				rectangle.Offset(-num, -num2);
				pageRight -= SpreadView.ToPixels(sheetView.PrintInfo.bg);
				rectangle.X = (double)pageRight + (double)sheetView.PrintInfo.am - rectangle.Right;
			}
			else
			{
				rectangle.Offset(-num + pageColumn - sheetView.PrintInfo.am, -num2);
			}
		}
		// Intersecting with the existing clip keeps objects both inside the page rectangle and
		// inside any clip the caller set.
		RectangleF clip = new RectangleF((float)rectangle.X, (float)rectangle.Y, (float)rectangle.Width, (float)rectangle.Height);
		graphics.SetClip(clip, System.Drawing.Drawing2D.CombineMode.Intersect);
		List<GrapeCity.Spreadsheet.Drawing.DrawingObject> list2 = new List<GrapeCity.Spreadsheet.Drawing.DrawingObject>();
		List<GrapeCity.Spreadsheet.Drawing.DrawingObject> list3 = new List<GrapeCity.Spreadsheet.Drawing.DrawingObject>();
		// Comment shapes are split from everything else so they can be painted in a second pass on
		// top.
		for (int i = 0; i < array.Length; i++)
		{
			Shape shape = array[i] as Shape;
			if (shape != null && shape.Type == ShapeType.Comment)
			{
				list3.Add(array[i]);
			}
			else
			{
				list2.Add(array[i]);
			}
		}
		// Each group is sorted on its own before painting, so sorting never moves a comment below
		// a non-comment object.
		array = list2.ToArray();
		if (array.Length > 1)
		{
			Array.Sort(array, 0, array.Length);
		}
		PaintPrintObjects(array, graphics, isPagePrinting, dc, rectangle, worksheet, sheetView, workbook, firstPageContext, pageColumn, pageRow, pageRight, num, num2, isRightToLeft);
		array = list3.ToArray();
		if (array.Length > 1)
		{
			Array.Sort(array, 0, array.Length);
		}
		PaintPrintObjects(array, graphics, isPagePrinting, dc, rectangle, worksheet, sheetView, workbook, firstPageContext, pageColumn, pageRow, pageRight, num, num2, isRightToLeft);
		// The saved transform is set again before Restore, which returns the clip and other state
		// saved before the reset.
		graphics.Transform = transform;
		graphics.Restore(gstate);
	}

	/// <summary>
	/// Paints a sorted set of drawing objects onto the print graphics, placing each in page
	/// coordinates by the same shifts and right-to-left mirroring PrintToWindow uses for its clip
	/// rectangle.
	/// </summary>
	private void PaintPrintObjects(GrapeCity.Spreadsheet.Drawing.DrawingObject[] drawingObjects, Graphics g2DC, bool isPagePrinting, SpreadWindowGraphics dc, Rectangle printArea, SpreadWorksheetAdapter worksheet, SheetView sheetView, Workbook workbook, SpreadDrawingContext nextPageContext, int pageColumn, int pageRow, int pageRight, int offsetX, int offsetY, bool isRightToLeft)
	{
		for (int i = 0; i < drawingObjects.Length; i++)
		{
			GrapeCity.Spreadsheet.Drawing.DrawingObject drawingObject = drawingObjects[i];
			if (!drawingObject.Visible || !drawingObject.PrintObject)
			{
				continue;
			}
			Shape shape = drawingObject as Shape;
			// Comment shapes are dropped unless notes print as displayed.
			if (shape != null && !isPagePrinting && shape.Type == ShapeType.Comment)
			{
				continue;
			}
			// Each object is laid out against a rectangle the size of the print area at the
			// origin.
			Rectangle obj = new Rectangle(0.0, 0.0, printArea.Width, printArea.Height);
			double scale = Utils.ZoomScaleIncludeDpi(nextPageContext);
			Rectangle obj2 = GetDrawingRectangle(g2DC, worksheet.ActiveView, drawingObject, ref obj, scale);
			// Moving down by the page origin minus PrintInfo.an puts the object in page
			// coordinates.
			obj2.Offset(0.0, (double)(pageRow - sheetView.PrintInfo.an));
			// In right-to-left mode the object is offset by the anchor data's indexes and mirrored
			// so X equals pageRight plus PrintInfo.am minus its right edge.
			if (isRightToLeft)
			{
				obj2.Offset(-offsetX, -offsetY);
				obj2.X = (double)pageRight + (double)sheetView.PrintInfo.am - obj2.Right;
			}
			else
			{
				// Left-to-right, the object moves right by the page origin minus PrintInfo.am and
				// the horizontal index.
				obj2.Offset(-offsetX + pageColumn - sheetView.PrintInfo.am, -offsetY);
			}
			drawingObject.Paint(workbook, nextPageContext, obj2);
		}
	}

	/// <summary>
	/// Measures the horizontal and vertical distance between two anchors: whole cells are measured
	/// by WorksheetDrawing.GetDistance with both offsets zeroed, then the offset difference is
	/// added back scaled.
	/// </summary>
	internal static void ComputeAnchorDistance(WorksheetDrawing worksheetDrawing, ref AnchorPoint startAnchorPoint, ref AnchorPoint endAnchorPoint, out double distanceX, out double distanceY, double scale, bool skipContents = true)
	{
		Worksheet worksheet = worksheetDrawing.Worksheet;
		AnchorPoint p = startAnchorPoint;
		AnchorPoint p2 = endAnchorPoint;
		// Offsets are cleared on copies so GetDistance counts whole cells only; the caller's
		// anchors are read again afterwards for their real offsets.
		p.ColumnOffset = 0.0;
		p2.ColumnOffset = 0.0;
		p.RowOffset = 0.0;
		p2.RowOffset = 0.0;
		// When skipContents is set and formulas are displayed, horizontal scale is doubled,
		// matching the wider columns formula display uses.
		double p4 = ((skipContents && worksheet.View.DisplayFormulas) ? (scale * 2.0) : scale);
		worksheetDrawing.GetDistance(ref p, ref p2, out var p5, out var p6, p4, scale);
		// The offset difference is scaled by the horizontal or vertical scale; with scale 1 in
		// formula mode, a column offset difference of 0.5 adds 0.5 * 2 = 1 to distanceX.
		p5 = p5 + (endAnchorPoint.ColumnOffset - startAnchorPoint.ColumnOffset) * p4;
		p6 = p6 + (endAnchorPoint.RowOffset - startAnchorPoint.RowOffset) * scale;
		distanceX = p5;
		distanceY = p6;
	}

	/// <summary>
	/// Finds the drawing objects to paint in the visible cell area and adds objects that must be
	/// drawn on top: a selected comment for Normal queries, and for other query types the
	/// selection, the image editing pair and the selection rectangle shape; returns null when the
	/// area is empty.
	/// </summary>
	internal GrapeCity.Spreadsheet.Drawing.DrawingObject[] QueryPaintShapes(CellBounds cellBounds, bool sort, QueryShapeType queryType)
	{
		Worksheet worksheet = cellBounds._c;
		WorksheetDrawing drawing = worksheet.Drawing;
		float scale = ((SpreadWorksheetAdapter)(object)worksheet).ActiveView.ScaleDimensionX;
		float paintScale = cellBounds._o;
		// Horizontal scale is doubled when formulas are displayed, matching the column widths used
		// by GetDistance.
		float num = (drawing.Worksheet.View.DisplayFormulas ? (scale * 2f) : scale);
		// Document position of cellBounds._a: the whole-cell distance from the origin anchor, plus
		// the anchor's own offsets added back afterwards.
		AnchorPoint p = cellBounds._a;
		p.ColumnOffset = 0.0;
		p.RowOffset = 0.0;
		drawing.GetDistance(ref originAnchor, ref p, out var param, out var param2, num, scale);
		param = param + cellBounds._a.ColumnOffset;
		param2 = param2 + cellBounds._a.RowOffset;
		System.Drawing.Rectangle rectangle = new System.Drawing.Rectangle(cellBounds._f, cellBounds._g, cellBounds._i, cellBounds._j);
		// In right-to-left mode cellBounds._ac is mirrored: with _i 500, _h 0, _f 0 and _ac at X
		// 50 and width 100, X becomes 500 + 0 - 50 - 100 + 0 = 350.
		if (cellBounds._ad)
		{
			cellBounds._ac.X = cellBounds._i + cellBounds._h - cellBounds._ac.X - cellBounds._ac.Width + cellBounds._f;
		}
		// An empty intersection means nothing is visible, so null is returned before any query.
		rectangle.Intersect(cellBounds._ac);
		if (rectangle.IsEmpty)
		{
			return null;
		}
		GrapeCity.Spreadsheet.Drawing.DrawingObject[] array;
		// When the sheet scale differs from the paint scale, the area is rebuilt by moving anchors
		// in sheet scale and measuring back, rounding width and height up so no partly covered
		// pixel is lost.
		if (scale != paintScale)
		{
			AnchorPoint p2 = drawing.MoveBy(originAnchor, (double)cellBounds._f, (double)cellBounds._g, scale);
			AnchorPoint p3 = drawing.MoveBy(p2, (double)(rectangle.X - cellBounds._f), (double)(rectangle.Y - cellBounds._g), scale);
			AnchorPoint anchor3 = drawing.MoveBy(p3, (double)rectangle.Width, (double)rectangle.Height, scale);
			drawing.GetDistance(ref p2, ref p3, out var param3, out var param4, num, scale);
			drawing.GetDistance(ref p3, ref anchor3, out var param5, out var param6, num, scale);
			rectangle = new System.Drawing.Rectangle((int)param3, (int)param4, (int)Math.Ceiling(param5), (int)Math.Ceiling(param6));
		}
		else
		{
			// At equal scales the area only needs to be made relative to cellBounds._f and
			// cellBounds._g.
			rectangle.Offset(-cellBounds._f, -cellBounds._g);
		}
		// The query rectangle is the area shifted by the anchor's document position.
		array = drawing.QueryPaintObjects(param + (double)rectangle.Left, param2 + (double)rectangle.Top, param + (double)rectangle.Right, param2 + (double)rectangle.Bottom, sort, queryType);
		// A Normal query adds a selected, visible comment when it is outside the area, so a
		// selected comment is always painted; one already found is not added twice.
		if (queryType == QueryShapeType.Normal)
		{
			if (drawing.SelectedDrawingObjects != null && drawing.SelectedDrawingObjects[0].Type == ShapeType.Comment && ((GrapeCity.Spreadsheet.Drawing.DrawingObject)drawing.SelectedDrawingObjects[0]).Visible)
			{
				if (array == null)
				{
					array = new GrapeCity.Spreadsheet.Drawing.DrawingObject[1] { drawing.SelectedDrawingObjects[0] };
					return array;
				}
				int num2 = array.Length;
				if (Array.IndexOf(array, (GrapeCity.Spreadsheet.Drawing.DrawingObject)drawing.SelectedDrawingObjects[0]) >= 0)
				{
					return array;
				}
				Array.Resize(ref array, num2 + 1);
				array[num2] = drawing.SelectedDrawingObjects[0];
			}
			return array;
		}
		// For the other query types the count of kept objects is taken first and used as the list
		// capacity.
		int num3 = 0;
		ShapeEditingData shapeEditingData = drawing.ShapeEditingData;
		// During image editing, selected shapes are not treated specially; only the shape being
		// edited is removed from the query result.
		bool flag = shapeEditingData != null && shapeEditingData.EditingType == ShapeEditingData.ShapeEditingType.Image;
		if (array != null)
		{
			if (cellBounds._d)
			{
				num3 = array.Length;
			}
			else
			{
				GrapeCity.Spreadsheet.Drawing.DrawingObject[] array2 = array;
				foreach (GrapeCity.Spreadsheet.Drawing.DrawingObject drawingObject in array2)
				{
					// An object is skipped when image editing is on and it is the edited shape, or
					// when image editing is off and it is a selected Shape; such objects come back
					// from array4, so they paint last.
					if ((flag || (drawingObject is Shape shape && shape.Selected)) && (!flag || drawingObject == shapeEditingData.Shape))
					{
						continue;
					}
					num3++;
				}
			}
		}
		SheetDrawingController owner = cellBounds._e.Owner._shapeRenderer;
		// When cellBounds._d is set, neither the selection nor the image editing pair is appended.
		GrapeCity.Spreadsheet.Drawing.DrawingObject[] array3 = ((!cellBounds._d) ? drawing.SelectedDrawingObjects : null);
		GrapeCity.Spreadsheet.Drawing.DrawingObject[] array4 = array3;
		// During image editing the source image and target picture take the place of the
		// selection.
		if (flag && !cellBounds._d)
		{
			array4 = new GrapeCity.Spreadsheet.Drawing.DrawingObject[2] { drawing.ShapeEditingData.SourceImage, drawing.ShapeEditingData.TargetPicture };
		}
		if (array4 != null)
		{
			num3 += array4.Length;
		}
		if (num3 > 0)
		{
			List<GrapeCity.Spreadsheet.Drawing.DrawingObject> list = new List<GrapeCity.Spreadsheet.Drawing.DrawingObject>(num3);
			if (array != null)
			{
				if (cellBounds._d)
				{
					list.AddRange(array);
				}
				else
				{
					for (int j = 0; j < array.Length; j++)
					{
						GrapeCity.Spreadsheet.Drawing.DrawingObject drawingObject2 = array[j];
						if ((flag || (drawingObject2 is Shape shape2 && shape2.Selected)) && (!flag || drawingObject2 == shapeEditingData.Shape))
						{
							continue;
						}
						list.Add(drawingObject2);
					}
				}
			}
			if (array4 != null)
			{
				for (int k = 0; k < array4.Length; k++)
				{
					GrapeCity.Spreadsheet.Drawing.DrawingObject drawingObject3 = array4[k];
					// Appended objects must be visible, and CellNote objects are kept only when
					// queryType has bit 2 set.
					if (drawingObject3.Visible && (((int)queryType & 2) != 0 || !(drawingObject3 is CellNote)))
					{
						list.Add(drawingObject3);
					}
				}
			}
			array = list.ToArray();
			// Sorting after appending can move appended objects back among the others according to
			// their comparison order.
			if (sort)
			{
				Array.Sort(array, 0, list.Count);
			}
		}
		// While hit testing with a resize anchor set on the active sheet, the controller's
		// selection rectangle shape is appended last.
		if (owner.CanHitTest && cellBounds._k != ResizeAnchor.None && (object)worksheet.Workbook.ActiveSheet == (object)worksheet)
		{
			Shape selectRect = owner.rectangleSelectAction._ig;
			if (array == null)
			{
				array = new GrapeCity.Spreadsheet.Drawing.DrawingObject[1] { selectRect };
			}
			else
			{
				num3 = array.Length;
				Array.Resize(ref array, num3 + 1);
				array[num3] = selectRect;
			}
		}
		return array;
	}

	/// <summary>
	/// Paints the Invalidated objects first and the Normal objects second, so the second set draws
	/// over the first.
	/// </summary>
	public void PaintShapes(CellPaintingContext paintingContext, ref CellBounds cellBounds)
	{
		Worksheet worksheet = cellBounds._c;
		WorksheetDrawing worksheetDrawing = worksheet.Drawing;
		GrapeCity.Spreadsheet.Drawing.DrawingObject[] array = QueryPaintShapes(cellBounds, true, QueryShapeType.Invalidated);
		if (array != null)
		{
			PaintShapeList(paintingContext, ref cellBounds, array, worksheet, worksheetDrawing);
		}
		GrapeCity.Spreadsheet.Drawing.DrawingObject[] array2 = QueryPaintShapes(cellBounds, true, QueryShapeType.Normal);
		if (array2 != null)
		{
			PaintShapeList(paintingContext, ref cellBounds, array2, worksheet, worksheetDrawing);
		}
	}

	/// <summary>
	/// Paints one cell area's drawing objects on the view: it sets clip and origin, paints each
	/// object by its tracking mode, then draws selection handles, editing overlays and connection
	/// sites, and puts the transform and clip back.
	/// </summary>
	private void PaintShapeList(CellPaintingContext paintingContext, ref CellBounds cellBounds, GrapeCity.Spreadsheet.Drawing.DrawingObject[] selectedShapes, Worksheet sheet, WorksheetDrawing drawing)
	{
		ShapePaintState b2 = default(ShapePaintState);
		ShapeBoundsState c = default(ShapeBoundsState);
		SheetPaintContext a2 = default(SheetPaintContext);
		a2.owner = this;
		a2.worksheet = sheet;
		// The structs above are prepared first, but nothing has touched graphics yet, so a null
		// list returns without any restoring.
		if (selectedShapes == null)
		{
			return;
		}
		// Selection feedback, resizing and editing overlays are drawn only when flag is true, that
		// is when cellBounds._d is false.
		bool flag = !cellBounds._d;
		AnchorPoint p = cellBounds._a;
		double p2 = cellBounds._o;
		// Anchor offsets are divided by the paint scale before the distance is measured; at scale
		// 2 an offset of 10 becomes 5.
		if (p2 != 1.0)
		{
			p.ColumnOffset /= p2;
			p.RowOffset /= p2;
		}
		ComputeAnchorDistance(drawing, ref originAnchor, ref p, out var param, out var param2, p2);
		// After measuring, p2 becomes the paint scale divided by cellBounds._p and is used as the
		// context scale and grid alignment distance below.
		p2 /= cellBounds._p;
		b2.workbook = a2.worksheet.Workbook;
		ResizeAnchor resizeAnchor = (flag ? cellBounds._k : ResizeAnchor.None);
		int p3 = cellBounds._h;
		int p4 = cellBounds._g;
		// One context over the native graphics serves every object in this paint.
		b2.painter = new SpreadDrawingContext(paintingContext.nativeGraphics, b2.workbook, p2, true);
		b2.painter.RightToLeft = cellBounds._ad;
		b2.graphics = b2.painter.DrawingSurface;
		// The transform getter returns a copy, which is written back and disposed at the end; the
		// clip is replaced with the cell area.
		System.Drawing.Drawing2D.Matrix transform = b2.graphics.Transform;
		Region clip = b2.graphics.Clip;
		b2.graphics.SetClip(new RectangleF(cellBounds._h, cellBounds._g, cellBounds._i, cellBounds._j), System.Drawing.Drawing2D.CombineMode.Replace);
		// The origin moves to cellBounds._h and _g minus the anchor distance; in right-to-left
		// mode the horizontal distance is added instead, except on chart sheets.
		if (cellBounds._ad && ((ISheet)a2.worksheet).Type != WorksheetType.Chart)
		{
			b2.graphics.TranslateTransform((float)((double)p3 + param), (float)((double)p4 - param2));
		}
		else
		{
			b2.graphics.TranslateTransform((float)((double)p3 - param), (float)((double)p4 - param2));
		}
		RectangleF visibleClipBounds = b2.graphics.VisibleClipBounds;
		// An empty visible clip ends painting early, with transform and clip put back first.
		if (visibleClipBounds.Width <= 0f || visibleClipBounds.Height <= 0f)
		{
			b2.graphics.Transform = transform;
			b2.graphics.SetClip(clip, System.Drawing.Drawing2D.CombineMode.Replace);
			transform.Dispose();
			return;
		}
		// lastX and lastY start at zero because the origin translation above is the base that
		// every later relative translation builds on.
		b2.lastX = 0f;
		b2.lastY = 0f;
		b2.rightToLeft = cellBounds._ad;
		bool pa = cellBounds._e.Owner._shapeRenderer.CanHitTest;
		for (int i = 0; i < selectedShapes.Length; i++)
		{
			GrapeCity.Spreadsheet.Drawing.DrawingObject drawingObject = selectedShapes[i];
			if (!drawingObject.Visible)
			{
				continue;
			}
			Shape s = drawingObject as Shape;
			bool flag2;
			// flag2 marks an object as the one being acted on: in image editing or hit testing it
			// is cellBounds._aa or a group with a selected child; otherwise, when flag is set, it
			// is a selected shape or a group with a selected child.
			if ((drawing.ShapeEditingData != null && drawing.ShapeEditingData.EditingType == ShapeEditingData.ShapeEditingType.Image) || cellBounds._e.Owner._shapeRenderer.CanHitTest)
			{
				if (drawingObject != (GrapeCity.Spreadsheet.Drawing.DrawingObject)(object)cellBounds._aa)
				{
					ICompositeShape compositeShape = s as ICompositeShape;
					flag2 = compositeShape != null && compositeShape.ContainsSelectedChild();
				}
				else
				{
					flag2 = true;
				}
			}
			else if (flag)
			{
				if (s == null || !s.Selected)
				{
					ICompositeShape compositeShape2 = s as ICompositeShape;
					flag2 = compositeShape2 != null && compositeShape2.ContainsSelectedChild();
				}
				else
				{
					flag2 = true;
				}
			}
			else
			{
				// With cellBounds._d set, no object is treated as acted on.
				flag2 = false;
			}
			// Bounds are taken before the mode branches; offsetX and offsetY hold the position,
			// and flag3 means the object is painted plainly at the end of the loop body.
			c.bounds = GetShapeBounds(a2.worksheet, s, b2.painter, b2.rightToLeft, cellBounds._i, cellBounds._j, drawing);
			c.offsetX = (float)c.bounds.X;
			c.offsetY = (float)c.bounds.Y;
			bool flag3 = false;
			b2.painter.DrawPlaceholderOutlines = false;
			// While resizing, objects not being resized are painted plainly, and connectors
			// attached to a selected shape get placeholder outlines outside tracking mode 0.
			if (resizeAnchor != ResizeAnchor.None)
			{
				ShapeEditingData shapeEditingData = drawing.ShapeEditingData;
				if (!flag2 || (shapeEditingData != null && shapeEditingData.EditingType == ShapeEditingData.ShapeEditingType.Image && drawingObject != shapeEditingData.SourceImage && drawingObject != shapeEditingData.TargetPicture))
				{
					if (cellBounds._w != TrackingMode.Mode0)
					{
						if (drawingObject is IShapeBase shapeBase && shapeBase.Connector && ((shapeBase.ConnectorFormat.BeginConnected && shapeBase.ConnectorFormat.BeginConnectedShape.Selected) || (shapeBase.ConnectorFormat.EndConnected && shapeBase.ConnectorFormat.EndConnectedShape.Selected)))
						{
							b2.painter.DrawPlaceholderOutlines = true;
						}
					}
					flag3 = true;
				}
				else if (pa && (GrapeCity.Spreadsheet.Drawing.DrawingObject)(object)cellBounds._aa != drawingObject)
				{
					// In hit-test mode every object except cellBounds._aa is painted plainly.
					flag3 = true;
				}
				else
				{
					// Unless cellBounds._ab is set, a connector attached to a selected shape is
					// left out entirely, since resizing that shape moves the connector.
					if (!cellBounds._ab)
					{
						IShape iShape = drawingObject as IShape;
						if (iShape != null && ((IShapeBase)iShape).Connector)
						{
							IConnectorFormat connectorFormat = ((IShapeBase)iShape).ConnectorFormat;
							if ((connectorFormat.BeginConnected && connectorFormat.BeginConnectedShape.Selected) || (connectorFormat.EndConnected && connectorFormat.EndConnectedShape.Selected))
							{
								continue;
							}
						}
					}
					bool paintResize = true;
					// When _ab is set and not hit testing, objects other than cellBounds._aa and
					// connected connection shapes are painted plainly instead of with resize
					// feedback.
					if (cellBounds._ab && !pa)
					{
						ConnectionShape connectionShape = drawingObject as ConnectionShape;
						if (drawingObject != (GrapeCity.Spreadsheet.Drawing.DrawingObject)(object)cellBounds._aa || (connectionShape != null && (connectionShape.IsBeginConnected() || connectionShape.IsEndConnected())))
						{
							flag3 = true;
							paintResize = false;
						}
					}
					if (paintResize)
					{
						// When cellBounds._s is set the object is painted as a resizing group,
						// which must implement ICompositeShape for the cast to work.
						if (!cellBounds._s)
						{
							PaintResizingShape(drawingObject, cellBounds, c.bounds, drawing, b2.painter, b2.workbook, b2.graphics, ref b2.lastX, ref b2.lastY, b2.rightToLeft);
						}
						else
						{
							flag3 = false;
							PaintResizingGroup((ICompositeShape)(object)drawingObject, cellBounds, c.bounds, drawing, b2.painter, b2.workbook, b2.graphics, ref b2.lastX, ref b2.lastY, b2.rightToLeft, p2);
						}
					}
				}
			}
			else if (flag2 && cellBounds._w == TrackingMode.Mode3)
			{
				// In tracking mode 3 the object is painted rotated by cellBounds._u, through the
				// group painter when cellBounds._s is set.
				if (cellBounds._s)
				{
					double rotation = cellBounds._u;
					PaintRotatingGroup((ICompositeShape)(object)drawingObject, rotation, c.bounds, b2.painter, b2.workbook, b2.graphics, ref b2.lastX, ref b2.lastY, p2);
				}
				else
				{
					PaintRotatingShape(s, c.bounds, cellBounds._u, true, b2.painter, b2.workbook, b2.graphics, ref b2.lastX, ref b2.lastY);
				}
			}
			else if (flag2 && cellBounds._w == TrackingMode.Mode5)
			{
				flag3 = false;
				// The drag delta comes from cellBounds._t; flag4 turns on page-arrangement drawing
				// only when cellBounds._q is set and there is no editing data or grid alignment
				// editing is active.
				float num = (float)cellBounds._t.Width;
				float num2 = (float)cellBounds._t.Height;
				int viewWidth = cellBounds._i;
				bool flag4 = cellBounds._q && (drawing.ShapeEditingData == null || drawing.ShapeEditingData.EditingType == ShapeEditingData.ShapeEditingType.GridAllignment);
				// A group with a selected child is first painted in place as a whole, and then
				// PaintMovingGroup paints its children again with the drag applied.
				if (drawingObject is ICompositeShape compositeShape3 && compositeShape3.ContainsSelectedChild())
				{
					Rectangle rect = c.bounds;
					c.offsetX = (float)rect.X;
					c.offsetY = (float)rect.Y;
					b2.graphics.TranslateTransform(c.offsetX - b2.lastX, c.offsetY - b2.lastY);
					rect.Location = default(GrapeCity.Drawing.Point);
					compositeShape3.Paint(b2.workbook, b2.painter, rect);
					b2.lastX = c.offsetX;
					b2.lastY = c.offsetY;
					PaintMovingGroup(compositeShape3, num, num2, flag4, b2.painter, b2.rightToLeft, viewWidth, b2.graphics, ref b2.lastX, ref b2.lastY, b2.workbook, cellBounds._j, ref cellBounds);
				}
				else
				{
					PaintMovingShape(drawingObject, num, num2, flag4, b2.painter, b2.rightToLeft, viewWidth, b2.graphics, ref b2.lastX, ref b2.lastY, b2.workbook, cellBounds._j, ref cellBounds);
				}
			}
			else if (flag2 && cellBounds._w == TrackingMode.Mode2)
			{
				// Tracking mode 2 paints the group and its selected descendants through
				// PaintSelectedGroup, sharing the paint state by ref.
				PaintSelectedGroup(s, cellBounds, ref a2, ref b2, ref c);
			}
			else
			{
				// Plain painting still adds placeholder outlines for connectors attached to a
				// selected shape, and for the controller's current shape in tracking mode
				// Reserved7.
				if (flag && cellBounds._w != TrackingMode.Mode0 && drawingObject is IShapeBase shapeBase2 && shapeBase2.Connector && ((shapeBase2.ConnectorFormat.BeginConnected && shapeBase2.ConnectorFormat.BeginConnectedShape.Selected) || (shapeBase2.ConnectorFormat.EndConnected && shapeBase2.ConnectorFormat.EndConnectedShape.Selected)))
				{
					b2.painter.DrawPlaceholderOutlines = true;
				}
				if (cellBounds._w == TrackingMode.Reserved7 && drawingObject == (GrapeCity.Spreadsheet.Drawing.DrawingObject)(object)((SpreadWorksheetAdapter)(object)a2.worksheet).SpreadBook.ts._shapeRenderer.CurrentShape)
				{
					b2.painter.DrawPlaceholderOutlines = true;
				}
				flag3 = true;
			}
			if (flag3)
			{
				// On a chart sheet only the first object, the chart, is painted plainly, unless
				// image editing is being processed.
				if (((ISheet)a2.worksheet).Type != WorksheetType.Chart || i == 0 || (drawing.ShapeEditingData != null && drawing.ShapeEditingData.EditingType == ShapeEditingData.ShapeEditingType.Image && drawing.ShapeEditingData.ProcessingState != 0))
				{
					b2.graphics.TranslateTransform(c.offsetX - b2.lastX, c.offsetY - b2.lastY);
					c.bounds.Location = default(GrapeCity.Drawing.Point);
					drawingObject.Paint(b2.workbook, b2.painter, c.bounds);
					b2.lastX = c.offsetX;
					b2.lastY = c.offsetY;
				}
			}
			// Moving back by -last returns to the base origin, so every object starts from zero
			// whatever its painter did.
			b2.graphics.TranslateTransform(0f - b2.lastX, 0f - b2.lastY);
			b2.lastX = 0f;
			b2.lastY = 0f;
		}
		SheetDrawingController controller = cellBounds._e.Owner._shapeRenderer;
		// Selection handles are drawn when flag is set and one of these holds: there is no
		// cellBounds._aa, it asks to show selection while processing, it is a child during
		// tracking mode Reserved6, or hit testing is on in tracking mode Mode1.
		if (flag && (cellBounds._aa == null || cellBounds._aa.ShowSelectionOnProcessing || ((object)cellBounds._aa != (object)cellBounds._aa.Root && cellBounds._w == TrackingMode.Reserved6) || (controller.CanHitTest && cellBounds._w == TrackingMode.Mode1)))
		{
			int resultCount = selectedShapes.Length;
			bool flag5 = drawing.ShapeEditingData != null && drawing.ShapeEditingData.EditingType == ShapeEditingData.ShapeEditingType.Image;
			// During image editing only the root of the target picture gets handles, and only when
			// the picture has a parent; otherwise none.
			if (flag5)
			{
				Shape targetPicture = drawing.ShapeEditingData.TargetPicture;
				if (((GrapeCity.Spreadsheet.Drawing.DrawingObject)targetPicture).Parent != null)
				{
					selectedShapes = new GrapeCity.Spreadsheet.Drawing.DrawingObject[1] { targetPicture.Root };
					resultCount = 1;
				}
				else
				{
					resultCount = 0;
				}
			}
			else if (drawing.ShapeEditingData != null && drawing.ShapeEditingData.IsEditingShapeNodes && ((GrapeCity.Spreadsheet.Drawing.DrawingObject)drawing.ShapeEditingData.Shape).Parent == null)
			{
				// While editing the nodes of a top-level shape, no selection handles are drawn.
				resultCount = 0;
			}
			else if (((ISheet)a2.worksheet).Type == WorksheetType.Chart && drawing.ContainsSelectedDrawingObjects)
			{
				// On a chart sheet the drawing's own selection list replaces the painted list, so
				// selected parts of the chart get handles.
				selectedShapes = drawing.SelectedDrawingObjects;
				resultCount = drawing.SelectedDrawingObjectCount;
			}
			// Only selected Shapes get handles, and only when CanShowSelection allows it and
			// CanProcessShape accepts the shape for action 0x34.
			for (int j = 0; j < resultCount; j++)
			{
				GrapeCity.Spreadsheet.Drawing.DrawingObject drawingObject2 = selectedShapes[j];
				if (drawingObject2 is Shape shape && shape.Selected && CanShowSelection(paintingContext))
				{
					GrapeCity.Spreadsheet.Drawing.DrawingObject[] array = new Shape[1] { shape };
					if (drawing.CanProcessShape(array, false, (GrapeCity.Spreadsheet.Commands.ShapeActionsCommand.Actions)0x34))
					{
						// The shape being edited gets no selection handles, since its editing
						// overlay is drawn below.
						if (drawing.ShapeEditingData == null || shape != drawing.ShapeEditingData.Shape)
						{
							Rectangle rectangle2 = GetShapeBounds(a2.worksheet, (Shape)drawingObject2, b2.painter, b2.rightToLeft, cellBounds._i, cellBounds._j);
							float num3 = (float)rectangle2.X;
							float num4 = (float)rectangle2.Y;
							b2.graphics.TranslateTransform(num3 - b2.lastX, num4 - b2.lastY);
							rectangle2.Location = default(GrapeCity.Drawing.Point);
							// Handles are skipped when cellBounds._d is set, but lastX and lastY
							// still follow the translation made above.
							if (!cellBounds._d)
							{
								SelectionRenderer2 renderer = GetRenderer(drawingObject2);
								// Rotation handles are shown when the object allows it, except for
								// the source image during image editing.
								bool isUseRotation = drawingObject2.ShowRotation && (!flag5 || drawingObject2 != drawing.ShapeEditingData.SourceImage);
								renderer.DrawSelection(b2.painter, drawingObject2, rectangle2, drawing.IsDisplayAdjustHandles(), p2, isUseRotation, paintingContext.RightToLeft);
							}
							b2.lastX = num3;
							b2.lastY = num4;
						}
					}
				}
			}
		}
		// During image or shape editing, Mode1 and Mode5 tracking skip both the editing overlays
		// and the connection sites.
		bool skipConnectionSites = false;
		if (flag && drawing.ShapeEditingData != null)
		{
			if (drawing.ShapeEditingData.EditingType == ShapeEditingData.ShapeEditingType.Image || drawing.ShapeEditingData.EditingType == ShapeEditingData.ShapeEditingType.Shape)
			{
				if (cellBounds._w == TrackingMode.Mode1 || cellBounds._w == TrackingMode.Mode5)
				{
					skipConnectionSites = true;
				}
				else if (drawing.ShapeEditingData.EditingType == ShapeEditingData.ShapeEditingType.Image)
				{
					// Image editing draws plain selection on the source image with defaultRenderer
					// and the picture-specific selection on the target with pictures, each at its
					// own bounds.
					Shape targetPicture2 = drawing.ShapeEditingData.TargetPicture;
					GrapeCity.Spreadsheet.Drawing.Picture sourceImage = drawing.ShapeEditingData.SourceImage;
					Rectangle rectangle3 = GetShapeBounds(a2.worksheet, sourceImage, b2.painter, b2.rightToLeft, cellBounds._i, cellBounds._j, ((GrapeCity.Spreadsheet.Drawing.DrawingObject)sourceImage).WorksheetDrawing);
					float num5 = (float)rectangle3.X;
					float num6 = (float)rectangle3.Y;
					b2.graphics.TranslateTransform(num5 - b2.lastX, num6 - b2.lastY);
					rectangle3.Location = default(GrapeCity.Drawing.Point);
					defaultRenderer.DrawSelection(b2.painter, sourceImage, rectangle3, false, p2, false, false);
					b2.lastX = num5;
					b2.lastY = num6;
					rectangle3 = GetShapeBounds(a2.worksheet, targetPicture2, b2.painter, b2.rightToLeft, cellBounds._i, cellBounds._j);
					num5 = (float)rectangle3.X;
					num6 = (float)rectangle3.Y;
					b2.graphics.TranslateTransform(num5 - b2.lastX, num6 - b2.lastY);
					rectangle3.Location = default(GrapeCity.Drawing.Point);
					pictures.DrawSelection(b2.painter, targetPicture2, rectangle3, false, p2, false, false);
					b2.lastX = num5;
					b2.lastY = num6;
				}
				else if (drawing.ShapeEditingData.IsEditingShapeNodes)
				{
					// Node editing draws the editing overlay on the shape being edited, and in
					// tracking mode Reserved6 also the selected segment described by cellBounds
					// fields.
					Shape targetSegment = drawing.ShapeEditingData.Shape;
					if (((GrapeCity.Spreadsheet.Drawing.DrawingObject)targetSegment).Visible)
					{
						Rectangle rectangle4 = GetShapeBounds(a2.worksheet, targetSegment, b2.painter, b2.rightToLeft, cellBounds._i, cellBounds._j);
						float num7 = (float)rectangle4.X;
						float num8 = (float)rectangle4.Y;
						b2.graphics.TranslateTransform(num7 - b2.lastX, num8 - b2.lastY);
						siteLayer.DrawEditingShape(b2.graphics, targetSegment, rectangle4, (FreeFormEditingData)(object)drawing.ShapeEditingData, 1.0, Utils.DeviceScaleFactor(b2.painter));
						if (cellBounds._w == TrackingMode.Reserved6)
						{
							GrapeCity.Drawing.Size segmentSize = cellBounds._t;
							siteLayer.DrawSelectedSegment(b2.graphics, targetSegment, rectangle4, cellBounds._ae, cellBounds._af, cellBounds._ag, cellBounds._ah, cellBounds._ai, segmentSize, cellBounds._aj);
						}
						b2.lastX = num7;
						b2.lastY = num8;
					}
				}
			}
		}
		if (flag && !skipConnectionSites)
		{
			// Connection sites of cellBounds._n are drawn as small circles at each site location
			// in the shape's local coordinates.
			IShapeConnectionSites connectionSites = cellBounds._n;
			if (connectionSites != null)
			{
				Shape targetSegment2 = cellBounds._n;
				Rectangle rectangle5 = GetShapeBounds(a2.worksheet, cellBounds._n, b2.painter, b2.rightToLeft, cellBounds._i, cellBounds._j);
				b2.graphics.TranslateTransform((float)rectangle5.X - b2.lastX, (float)rectangle5.Y - b2.lastY);
				rectangle5.Location = default(GrapeCity.Drawing.Point);
				b2.lastX = (float)rectangle5.X;
				b2.lastY = (float)rectangle5.Y;
				for (int k = 0; k < connectionSites.Count; k++)
				{
					GrapeCity.Drawing.Point connectionSiteLocation = targetSegment2.GetConnectionSiteLocation(k, rectangle5, true);
					DrawConnectionSite(b2.graphics, connectionSiteLocation.X, connectionSiteLocation.Y);
				}
			}
		}
		// Transform and clip saved at the start are put back, and the copied matrix is disposed.
		b2.graphics.Transform = transform;
		b2.graphics.SetClip(clip, System.Drawing.Drawing2D.CombineMode.Replace);
		transform.Dispose();
	}

	/// <summary>
	/// Returns false only when a modeless form is showing and its flag (cnm on ModelessForm, vyh on
	/// ModelessFormBase) is set; any other form, or no form, allows selection.
	/// </summary>
	private bool CanShowSelection(CellPaintingContext paintingContext)
	{
		SpreadView spreadView = paintingContext.SpreadViewHost;
		if (spreadView.IsModelessFormShowing)
		{
			Form form = spreadView.FindModelessForm(null);
			ModelessForm modelessForm = form as ModelessForm;
			if (modelessForm == null)
			{
				ModelessFormBase modelessFormBase = form as ModelessFormBase;
				if (modelessFormBase != null)
				{
					return !modelessFormBase.vyh;
				}
				return true;
			}
			return !modelessForm.cnm;
		}
		return true;
	}

	/// <summary>
	/// Paints a group's children while a drag is in progress: children containing selected shapes
	/// are painted in place and recursed into, the grid-aligned selected or image-edited child is
	/// drawn moved, and the rest stay where they are.
	/// </summary>
	private void PaintMovingGroup(ICompositeShape compositeShape, float deltaX, float deltaY, bool fromPageArrangement, SpreadDrawingContext context, bool rightToLeft, int viewWidth, Graphics g2DC, ref float lastX, ref float lastY, Workbook workbook, int viewHeight, ref CellBounds cellBounds)
	{
		int count = compositeShape.Count;
		WorksheetDrawing drawing = workbook.ActiveSheet.Drawing;
		for (int i = 0; i < count; i++)
		{
			Shape shape = (Shape)(object)compositeShape[i];
			// flag marks a child that moves with the drag: a selected child during grid alignment
			// editing, or the edited shape during image editing once processing has started.
			bool flag = (drawing.ShapeEditingData != null && drawing.ShapeEditingData.EditingType == ShapeEditingData.ShapeEditingType.GridAllignment && shape.Selected) || (drawing.ShapeEditingData != null && drawing.ShapeEditingData.EditingType == ShapeEditingData.ShapeEditingType.Image && shape == drawing.ShapeEditingData.Shape && drawing.ShapeEditingData.ProcessingState != 0);
			context.DrawPlaceholderOutlines = false;
			// A nested group with a selected child is painted whole at its bounds and then
			// recursed, continuing the shared lastX and lastY.
			if (shape is ICompositeShape childComposite && childComposite.ContainsSelectedChild())
			{
				Rectangle rectangle = GetShapeBounds(((GrapeCity.Spreadsheet.Drawing.DrawingObject)shape).WorksheetDrawing.Worksheet, shape, context, rightToLeft, viewWidth, viewHeight);
				float num2 = (float)rectangle.X;
				float num3 = (float)rectangle.Y;
				g2DC.TranslateTransform(num2 - lastX, num3 - lastY);
				rectangle.Location = default(GrapeCity.Drawing.Point);
				childComposite.Paint(workbook, context, rectangle);
				lastX = num2;
				lastY = num3;
				PaintMovingGroup(childComposite, deltaX, deltaY, fromPageArrangement, context, rightToLeft, viewWidth, g2DC, ref lastX, ref lastY, workbook, viewHeight, ref cellBounds);
				continue;
			}
			if (flag)
			{
				if (drawing.ShapeEditingData.EditingType == ShapeEditingData.ShapeEditingType.Image)
				{
					Shape sourceImage = drawing.ShapeEditingData.SourceImage;
					// In processing state 1 the source image is drawn moved and the edited shape
					// stays in place; in other states the source stays and the edited shape moves.
					if (drawing.ShapeEditingData.ProcessingState == 1)
					{
						PaintMovingShape(sourceImage, deltaX, deltaY, fromPageArrangement, context, rightToLeft, viewWidth, g2DC, ref lastX, ref lastY, workbook, viewHeight, ref cellBounds);
						Rectangle rectangle2 = GetShapeBounds(((GrapeCity.Spreadsheet.Drawing.DrawingObject)shape).WorksheetDrawing.Worksheet, shape, context, rightToLeft, viewWidth, viewHeight);
						float num4 = (float)rectangle2.X;
						float num5 = (float)rectangle2.Y;
						g2DC.TranslateTransform(num4 - lastX, num5 - lastY);
						rectangle2.Location = default(GrapeCity.Drawing.Point);
						((GrapeCity.Spreadsheet.Drawing.DrawingObject)shape).Paint(workbook, context, rectangle2);
						lastX = num4;
						lastY = num5;
					}
					else
					{
						Rectangle rectangle4 = GetShapeBounds(((GrapeCity.Spreadsheet.Drawing.DrawingObject)shape).WorksheetDrawing.Worksheet, sourceImage, context, rightToLeft, viewWidth, viewHeight);
						float num6 = (float)rectangle4.X;
						float num7 = (float)rectangle4.Y;
						g2DC.TranslateTransform(num6 - lastX, num7 - lastY);
						rectangle4.Location = default(GrapeCity.Drawing.Point);
						((GrapeCity.Spreadsheet.Drawing.DrawingObject)sourceImage).Paint(workbook, context, rectangle4);
						lastX = num6;
						lastY = num7;
						PaintMovingShape(shape, deltaX, deltaY, fromPageArrangement, context, rightToLeft, viewWidth, g2DC, ref lastX, ref lastY, workbook, viewHeight, ref cellBounds);
					}
				}
				else
				{
					PaintMovingShape(shape, deltaX, deltaY, fromPageArrangement, context, rightToLeft, viewWidth, g2DC, ref lastX, ref lastY, workbook, viewHeight, ref cellBounds);
				}
				continue;
			}
			// Children not taking part in the drag are painted at their current bounds.
			Rectangle rectangle5 = GetShapeBounds(((GrapeCity.Spreadsheet.Drawing.DrawingObject)shape).WorksheetDrawing.Worksheet, shape, context, rightToLeft, viewWidth, viewHeight);
			float num8 = (float)rectangle5.X;
			float num9 = (float)rectangle5.Y;
			g2DC.TranslateTransform(num8 - lastX, num9 - lastY);
			rectangle5.Location = default(GrapeCity.Drawing.Point);
			((GrapeCity.Spreadsheet.Drawing.DrawingObject)shape).Paint(workbook, context, rectangle5);
			lastX = num8;
			lastY = num9;
		}
	}

	/// <summary>
	/// Paints one shape displaced by a drag delta, keeping the delta within the shape's movement
	/// limits; page arrangement and cell notes show the shape in place plus a ghost rectangle
	/// instead.
	/// </summary>
	private void PaintMovingShape(GrapeCity.Spreadsheet.Drawing.DrawingObject shape, float deltaX, float deltaY, bool fromPageArrangement, SpreadDrawingContext context, bool rightToLeft, int viewWidth, Graphics g2DC, ref float lastX, ref float lastY, Workbook workbook, int viewHeight, ref CellBounds cellBounds)
	{
		Shape shape2 = shape as Shape;
		// CanMove clears the blocked delta components: None clears both, HorizontalOnly clears
		// deltaY, VerticalOnly clears deltaX.
		switch (shape2.CanMove)
		{
			case Moving.None:
				deltaX = 0f;
				deltaY = 0f;
				break;
			case Moving.HorizontalOnly:
				deltaY = 0f;
				break;
			case Moving.VerticalOnly:
				deltaX = 0f;
				break;
		}
		context.DrawPlaceholderOutlines = false;
		Worksheet worksheet = shape.WorksheetDrawing.Worksheet;
		Rectangle rectangle = GetShapeBounds(worksheet, (Shape)(object)shape, context, rightToLeft, viewWidth, viewHeight);
		// In right-to-left mode screen X runs the other way, so deltaX is negated, except on chart
		// sheets.
		if (rightToLeft && ((ISheet)worksheet).Type != WorksheetType.Chart)
		{
			deltaX = 0f - deltaX;
		}
		if (fromPageArrangement)
		{
			// For page arrangement, a non-GraphicFrame is first painted in place by a call with
			// zero delta, then painted again below at the moved position with placeholder
			// outlines.
			if (!(shape is GraphicFrame))
			{
				PaintMovingShape(shape, 0f, 0f, false, context, rightToLeft, viewWidth, g2DC, ref lastX, ref lastY, workbook, viewHeight, ref cellBounds);
				context.DrawPlaceholderOutlines = true;
			}
			else
			{
				// A GraphicFrame is painted in place, then a ghost rectangle is drawn at the moved
				// position.
				context.DrawPlaceholderOutlines = false;
				float num = (float)rectangle.X;
				float num2 = (float)rectangle.Y;
				g2DC.TranslateTransform(num - lastX, num2 - lastY);
				rectangle.Location = default(GrapeCity.Drawing.Point);
				shape.Paint(workbook, context, rectangle);
				lastX = num;
				lastY = num2;
				rectangle.Offset(deltaX, deltaY);
				num = (float)rectangle.X;
				num2 = (float)rectangle.Y;
				// This translation is relative to the shape's local origin, which is why lastX and
				// lastY are increased by it rather than replaced.
				g2DC.TranslateTransform(num, num2);
				rectangle.Location = default(GrapeCity.Drawing.Point);
				DrawGhostRectangle(g2DC, rectangle);
				lastX += num;
				lastY += num2;
				return;
			}
		}
		// A selected shape with neither visible fill nor visible line gets placeholder outlines so
		// its position still shows while moving; frames and pictures are left out.
		if (shape2.Selected)
		{
			IShapeBase shapeBase = shape as IShapeBase;
			if (shapeBase != null && (shapeBase.Fill == null || !shapeBase.Fill.Visible) && (shapeBase.Line == null || !shapeBase.Line.Visible) && !(shape is GraphicFrame) && !(shape is GrapeCity.Spreadsheet.Drawing.Picture))
			{
				context.DrawPlaceholderOutlines = true;
			}
		}
		// A selected shape with connectors, or a connector attached to a selected shape, is also
		// drawn with placeholder outlines.
		if (shape2 is Shape shape3 && shape3.Selected && shape3.Connectors.Length > 0)
		{
			context.DrawPlaceholderOutlines = true;
		}
		if (shape2 is IShapeBase shapeBase2 && shapeBase2.Connector && ((shapeBase2.ConnectorFormat.BeginConnected && shapeBase2.ConnectorFormat.BeginConnectedShape.Selected) || (shapeBase2.ConnectorFormat.EndConnected && shapeBase2.ConnectorFormat.EndConnectedShape.Selected)))
		{
			context.DrawPlaceholderOutlines = true;
		}
		// A cell note is painted in place and a ghost rectangle shows where it will go.
		if (shape is CellNote)
		{
			float num3 = (float)rectangle.X;
			float num4 = (float)rectangle.Y;
			g2DC.TranslateTransform(num3 - lastX, num4 - lastY);
			rectangle.Location = default(GrapeCity.Drawing.Point);
			shape.Paint(workbook, context, rectangle);
			rectangle.Offset(deltaX, deltaY);
			DrawGhostRectangle(g2DC, rectangle);
			lastX = num3;
			lastY = num4;
			return;
		}
		// Ordinary shapes are painted at bounds plus the delta; with bounds at (40, 30) and delta
		// (10, -5) the shape paints at (50, 25).
		float num5 = (float)rectangle.X + deltaX;
		float num6 = (float)rectangle.Y + deltaY;
		g2DC.TranslateTransform(num5 - lastX, num6 - lastY);
		rectangle.Location = default(GrapeCity.Drawing.Point);
		shape.Paint(workbook, context, rectangle);
		lastX = num5;
		lastY = num6;
		// Outlines are turned off so the next object does not inherit them.
		context.DrawPlaceholderOutlines = false;
	}

	/// <summary>
	/// Paints a group at parentRect and then its selected descendants rotated, finding each child's
	/// rectangle from the group rectangle through CalculateRect.
	/// </summary>
	private void PaintRotatingGroup(ICompositeShape compositeShape, double rotation, Rectangle parentRect, SpreadDrawingContext context, Workbook workbook, Graphics g2DC, ref float lastX, ref float lastY, double gridAlignDist)
	{
		Rectangle rectangle = parentRect;
		float num = (float)rectangle.X;
		float num2 = (float)rectangle.Y;
		g2DC.TranslateTransform(num - lastX, num2 - lastY);
		rectangle.Location = default(GrapeCity.Drawing.Point);
		((GrapeCity.Spreadsheet.Drawing.DrawingObject)(object)compositeShape).Paint(workbook, context, rectangle);
		lastX = num;
		lastY = num2;
		int count = compositeShape.Count;
		for (int i = 0; i < count; i++)
		{
			Shape shape = (Shape)(object)compositeShape[i];
			// Children that are neither selected nor groups with a selected child are not painted
			// again, since the group paint above already drew them.
			Rectangle rectangle2 = compositeShape.CalculateRect(null, shape, parentRect, gridAlignDist);
			if (shape is ICompositeShape childComposite && childComposite.ContainsSelectedChild())
			{
				PaintRotatingGroup(childComposite, rotation, rectangle2, context, workbook, g2DC, ref lastX, ref lastY, gridAlignDist);
			}
			else if (shape.Selected)
			{
				PaintRotatingShape(shape, rectangle2, rotation, true, context, workbook, g2DC, ref lastX, ref lastY);
			}
		}
	}

	/// <summary>
	/// Paints one shape in local coordinates, rotated by rotation degrees about its center when
	/// applyRotation is set and the angle is not zero, and draws placeholder outlines only if it is
	/// selected.
	/// </summary>
	private void PaintRotatingShape(Shape shape, Rectangle shapeRect, double rotation, bool applyRotation, SpreadDrawingContext context, Workbook workbook, Graphics g2DC, ref float lastX, ref float lastY)
	{
		float num = (float)shapeRect.X;
		float num2 = (float)shapeRect.Y;
		context.DrawPlaceholderOutlines = shape.Selected;
		g2DC.TranslateTransform(num - lastX, num2 - lastY);
		shapeRect.Location = default(GrapeCity.Drawing.Point);
		System.Drawing.Drawing2D.Matrix matrix = null;
		// The current transform is saved, and a clone rotated about the local center is applied;
		// the saved matrix is put back and disposed after painting.
		if (rotation != 0.0 & applyRotation)
		{
			matrix = g2DC.Transform;
			System.Drawing.Drawing2D.Matrix matrix2 = matrix.Clone();
			float centerX = (float)(shapeRect.X + shapeRect.Width / 2.0);
			float centerY = (float)(shapeRect.Y + shapeRect.Height / 2.0);
			matrix2.RotateAt((float)rotation, new PointF(centerX, centerY));
			g2DC.Transform = matrix2;
			matrix2.Dispose();
		}
		((GrapeCity.Spreadsheet.Drawing.DrawingObject)shape).Paint(workbook, context, shapeRect);
		lastX = num;
		lastY = num2;
		if (matrix != null)
		{
			g2DC.Transform = matrix;
			matrix.Dispose();
		}
	}

	/// <summary>
	/// Paints a group at parentRect and then repaints its selected descendants with resize
	/// feedback, recursing into nested groups that contain a selection.
	/// </summary>
	private void PaintResizingGroup(ICompositeShape compositeShape, CellBounds cellBounds, Rectangle parentRect, WorksheetDrawing worksheetDrawing, SpreadDrawingContext context, Workbook workbook, Graphics g2DC, ref float lastX, ref float lastY, bool rightToLeft, double gridAlignDist)
	{
		Rectangle rectangle = parentRect;
		float num = (float)rectangle.X;
		float num2 = (float)rectangle.Y;
		g2DC.TranslateTransform(num - lastX, num2 - lastY);
		rectangle.Location = default(GrapeCity.Drawing.Point);
		((GrapeCity.Spreadsheet.Drawing.DrawingObject)(object)compositeShape).Paint(workbook, context, rectangle);
		lastX = num;
		lastY = num2;
		int count = compositeShape.Count;
		for (int i = 0; i < count; i++)
		{
			Shape shape = compositeShape[i] as Shape;
			// flag marks a child that is resized: a selected child for editing type 2, or the
			// edited shape once image processing has started.
			bool flag = (worksheetDrawing.ShapeEditingData != null && worksheetDrawing.ShapeEditingData.EditingType == (ShapeEditingData.ShapeEditingType)2 && shape.Selected) || (worksheetDrawing.ShapeEditingData != null && worksheetDrawing.ShapeEditingData.EditingType == ShapeEditingData.ShapeEditingType.Image && shape == worksheetDrawing.ShapeEditingData.Shape && worksheetDrawing.ShapeEditingData.ProcessingState != 0);
			Rectangle rectangle2 = compositeShape.CalculateRect(null, shape, parentRect, gridAlignDist);
			if (shape is ICompositeShape childComposite && childComposite.ContainsSelectedChild())
			{
				PaintResizingGroup(childComposite, cellBounds, rectangle2, worksheetDrawing, context, workbook, g2DC, ref lastX, ref lastY, rightToLeft, gridAlignDist);
			}
			else if (flag)
			{
				if (worksheetDrawing.ShapeEditingData.EditingType == ShapeEditingData.ShapeEditingType.Image)
				{
					Shape sourceImage = worksheetDrawing.ShapeEditingData.SourceImage;
					Rectangle rectangle4 = GetShapeRectangle(worksheetDrawing.Worksheet, sourceImage, context, cellBounds._i, cellBounds._j, ((GrapeCity.Spreadsheet.Drawing.DrawingObject)sourceImage).WorksheetDrawing);
					// In processing state 1 the source image is shown resized while the edited
					// shape stays in place; otherwise the source stays and the shape is resized.
					if (worksheetDrawing.ShapeEditingData.ProcessingState == 1)
					{
						PaintResizingShape(sourceImage, cellBounds, rectangle4, worksheetDrawing, context, workbook, g2DC, ref lastX, ref lastY, rightToLeft);
						num = (float)rectangle2.X;
						num2 = (float)rectangle2.Y;
						g2DC.TranslateTransform(num - lastX, num2 - lastY);
						rectangle2.Location = default(GrapeCity.Drawing.Point);
						((GrapeCity.Spreadsheet.Drawing.DrawingObject)shape).Paint(workbook, context, rectangle2);
						lastX = num;
						lastY = num2;
					}
					else
					{
						num = (float)rectangle4.X;
						num2 = (float)rectangle4.Y;
						g2DC.TranslateTransform(num - lastX, num2 - lastY);
						rectangle4.Location = default(GrapeCity.Drawing.Point);
						((GrapeCity.Spreadsheet.Drawing.DrawingObject)sourceImage).Paint(workbook, context, rectangle4);
						lastX = num;
						lastY = num2;
						PaintResizingShape(shape, cellBounds, rectangle2, worksheetDrawing, context, workbook, g2DC, ref lastX, ref lastY, rightToLeft);
					}
				}
				else
				{
					PaintResizingShape(shape, cellBounds, rectangle2, worksheetDrawing, context, workbook, g2DC, ref lastX, ref lastY, rightToLeft);
				}
			}
		}
	}

	/// <summary>
	/// Paints resize feedback for one object: it works out the new rectangle from the ratio in
	/// cellBounds._m and the handle in cellBounds._k, then paints the shape there, flipped if the
	/// drag crossed the fixed edge, or draws a ghost rectangle for frames, notes and form controls.
	/// </summary>
	private void PaintResizingShape(GrapeCity.Spreadsheet.Drawing.DrawingObject drawObj, CellBounds cellBounds, Rectangle targetRect, WorksheetDrawing worksheetDrawing, SpreadDrawingContext context, Workbook workbook, Graphics g2DC, ref float lastX, ref float lastY, bool rightToLeft)
	{
		float num = (float)targetRect.X;
		float num2 = (float)targetRect.Y;
		GrapeCity.Drawing.Size ratio = cellBounds._m;
		double rotation = cellBounds._v;
		bool flag = cellBounds._q && (worksheetDrawing.ShapeEditingData == null || worksheetDrawing.ShapeEditingData.EditingType == (ShapeEditingData.ShapeEditingType)2);
		bool pa = cellBounds._e.Owner._shapeRenderer.CanHitTest;
		IShapeBase shapeBase = drawObj as IShapeBase;
		if (shapeBase != null)
		{
			// For a shape, the rotation used to normalize the anchor is its own rotation minus
			// cellBounds._v.
			rotation = shapeBase.Rotation - rotation;
		}
		bool lockAspectRatio = shapeBase != null && shapeBase.LockAspectRatio;
		// During image processing state 2 the aspect ratio is never locked.
		if (worksheetDrawing.ShapeEditingData != null && worksheetDrawing.ShapeEditingData.EditingType == ShapeEditingData.ShapeEditingType.Image && worksheetDrawing.ShapeEditingData.ProcessingState == 2)
		{
			lockAspectRatio = false;
		}
		// The ratio is adjusted for the shape and aspect lock, then the anchor and ratio are
		// normalized for rotation.
		worksheetDrawing.GetReSizeRatio(drawObj, cellBounds._k, ref ratio, lockAspectRatio);
		worksheetDrawing.NormalizeResizeAnchor(cellBounds._k, ratio, rotation, out ResizeAnchor anchor, out ratio);
		Shape shape = drawObj as Shape;
		// An unrotated shape inside a chart has its ratio limited by FitShapeInsideChart, except
		// while hit testing.
		if (shape != null && shape.Rotation == 0.0 && !pa)
		{
			Shape shape2 = ((GrapeCity.Spreadsheet.Drawing.DrawingObject)shape).FindChartShape(false);
			if (shape2 != null)
			{
				worksheetDrawing.FitShapeInsideChart(shape2, shape, shape, cellBounds._r, anchor, ref ratio);
			}
		}
		// The new size is the ratio times the current size, or cellBounds._l when the current size
		// is zero; width 100 with ratio 0.2 gives 20.
		double num3 = ((targetRect.Width == 0.0) ? cellBounds._l.Width : ratio.Width * targetRect.Width);
		double num4 = ((targetRect.Height == 0.0) ? cellBounds._l.Height : ratio.Height * targetRect.Height);
		// Flips are decided from the old and new extents, unless hit testing.
		bool num5 = !pa && worksheetDrawing.ShouldFlipH(anchor, targetRect.Width, num3, cellBounds._r);
		bool flag2 = !pa && worksheetDrawing.ShouldFlipV(anchor, targetRect.Height, num4, cellBounds._r);
		// With flag set, the unchanged shape is painted first at its current place, and the
		// rectangle's location is then put back for the steps below.
		if (flag)
		{
			context.DrawPlaceholderOutlines = false;
			g2DC.TranslateTransform(num - lastX, num2 - lastY);
			targetRect.Location = default(GrapeCity.Drawing.Point);
			drawObj.Paint(workbook, context, targetRect);
			targetRect.Location = new GrapeCity.Drawing.Point(num, num2);
			lastX = num;
			lastY = num2;
		}
		// The fixed point is the edge or corner opposite the dragged handle, and the handle point
		// is the dragged edge moved by the new size; the new rectangle is the box that spans both
		// points.
		GrapeCity.Drawing.Point anchorPoint = GetResizeAnchorPoint(targetRect, anchor);
		GrapeCity.Drawing.Point point = GetResizeHandlePoint(targetRect, anchor, (targetRect.Width == 0.0) ? cellBounds._l.Width : ratio.Width * targetRect.Width, (targetRect.Height == 0.0) ? cellBounds._l.Height : ratio.Height * targetRect.Height);
		GrapeCity.Drawing.GeometryHelper.MinMax(new GrapeCity.Drawing.Point[2] { anchorPoint, point }, out var x, out var right, out var y, out var bottom);
		Rectangle rectangle = new Rectangle(x, y, right, bottom);
		// When both points share X, a Top or Bottom drag keeps the old left and width; other
		// anchors get a width of 1.
		if (anchorPoint.X == point.X)
		{
			rectangle.X = anchorPoint.X;
			if (anchor == ResizeAnchor.Top || anchor == ResizeAnchor.Bottom)
			{
				rectangle.X = targetRect.X;
				rectangle.Width = targetRect.Width;
			}
			else
			{
				rectangle.Width = 1.0;
			}
		}
		// Likewise, when both share Y, a Left or Right drag keeps the old top and height; others
		// get a height of 1.
		if (anchorPoint.Y == point.Y)
		{
			rectangle.Y = anchorPoint.Y;
			if (anchor == ResizeAnchor.Left || anchor == ResizeAnchor.Right)
			{
				rectangle.Y = targetRect.Y;
				rectangle.Height = targetRect.Height;
			}
			else
			{
				rectangle.Height = 1.0;
			}
		}
		// When cellBounds._r is set the rectangle grows from the center: a 1x1 box at the center
		// inflated by the handle's distance, so a handle 30 right of center gives a width of about
		// 61; edge drags keep the other dimension.
		if (cellBounds._r)
		{
			double x2 = targetRect.X + targetRect.Width / 2.0;
			double y2 = targetRect.Y + targetRect.Height / 2.0;
			rectangle = new Rectangle(new GrapeCity.Drawing.Point(x2, y2), new GrapeCity.Drawing.Size(1.0, 1.0));
			rectangle.Inflate(Math.Abs(point.X - x2), Math.Abs(point.Y - y2));
			if (anchor == ResizeAnchor.Top || anchor == ResizeAnchor.Bottom)
			{
				rectangle.Width = targetRect.Width;
				rectangle.X = targetRect.X;
			}
			if (anchor == ResizeAnchor.Left || anchor == ResizeAnchor.Right)
			{
				rectangle.Y = targetRect.Y;
				rectangle.Height = targetRect.Height;
			}
		}
		// Frames, notes and form controls are not resized live; a ghost rectangle marks the new
		// size, with the object itself painted in place only if it was not already painted above
		// and is not a form control.
		bool flag3 = drawObj is GrapeCity.Spreadsheet.FormControls.ControlShape;
		if (drawObj is GraphicFrame || drawObj is CellNote || flag3)
		{
			if (!flag && !flag3)
			{
				context.DrawPlaceholderOutlines = false;
				g2DC.TranslateTransform(num - lastX, num2 - lastY);
				targetRect.Location = default(GrapeCity.Drawing.Point);
				drawObj.Paint(workbook, context, targetRect);
				targetRect.Location = new GrapeCity.Drawing.Point(num, num2);
				lastX = num;
				lastY = num2;
			}
			Rectangle rectangle2 = rectangle;
			num = (float)rectangle2.X;
			num2 = (float)rectangle2.Y;
			g2DC.TranslateTransform(num - lastX, num2 - lastY);
			rectangle2.Location = default(GrapeCity.Drawing.Point);
			DrawGhostRectangle(g2DC, rectangle2);
			lastX = num;
			lastY = num2;
			return;
		}
		// The new rectangle is moved so rotating it about its own center matches rotating the old
		// rectangle about the old center; connectors instead keep their current bounds and are not
		// flipped.
		double num8 = 0.0;
		if (drawObj is IShape iShape)
		{
			num8 = Math.Round(((IShapeBase)iShape).Rotation, MidpointRounding.AwayFromZero);
			if (!((IShapeBase)iShape).Connector)
			{
				AdjustForRotation(ref targetRect, ref rectangle, num8 * Math.PI / 180.0);
			}
			else
			{
				rectangle = GetShapeBounds(worksheetDrawing.Worksheet, (Shape)(object)drawObj, context, rightToLeft, cellBounds._i, cellBounds._j, worksheetDrawing);
				num5 = false;
				flag2 = false;
			}
		}
		g2DC.TranslateTransform((float)rectangle.X - lastX, (float)rectangle.Y - lastY);
		lastX = (float)rectangle.X;
		lastY = (float)rectangle.Y;
		rectangle.Location = default(GrapeCity.Drawing.Point);
		// Placeholder outlines are shown unless image editing is active.
		context.DrawPlaceholderOutlines = worksheetDrawing.ShapeEditingData == null || worksheetDrawing.ShapeEditingData.EditingType != ShapeEditingData.ShapeEditingType.Image;
		// Flips are applied only for painting and undone straight after, so the shape keeps its
		// state; connection shapes are never flipped.
		if (!(drawObj is ConnectionShape))
		{
			if (num5)
			{
				worksheetDrawing.FlipShape((Shape)(object)drawObj, true);
			}
			if (flag2)
			{
				worksheetDrawing.FlipShape((Shape)(object)drawObj, false);
			}
			// Painting is skipped when the rectangle reaches infinity, for example after a
			// division by a zero size.
			if (!double.IsInfinity(rectangle.Bottom) && !double.IsInfinity(rectangle.Right))
			{
				drawObj.Paint(workbook, context, rectangle);
			}
			if (num5)
			{
				worksheetDrawing.FlipShape((Shape)(object)drawObj, true);
			}
			if (flag2)
			{
				worksheetDrawing.FlipShape((Shape)(object)drawObj, false);
			}
		}
		else
		{
			drawObj.Paint(workbook, context, rectangle);
		}
	}

	/// <summary>
	/// Paints a shape for tracking mode 2: a group is painted whole and then its selected, visible
	/// children are painted again through the same method; a single shape is painted with outlines
	/// only if it is selected.
	/// </summary>
	private void PaintSelectedGroup(Shape shape, CellBounds cellBounds, ref SheetPaintContext paintContext, ref ShapePaintState state, ref ShapeBoundsState boundsState)
	{
		// The shared paint state moves by ref through the recursion, so every level continues from
		// the same lastX and lastY.
		if (shape is ICompositeShape compositeShape)
		{
			Rectangle p = GetShapeBounds(paintContext.worksheet, shape, state.painter, state.rightToLeft, cellBounds._i, cellBounds._j);
			float num = (float)p.X;
			float num2 = (float)p.Y;
			state.graphics.TranslateTransform(num - state.lastX, num2 - state.lastY);
			p.Location = default(GrapeCity.Drawing.Point);
			((GrapeCity.Spreadsheet.Drawing.DrawingObject)shape).Paint(state.workbook, state.painter, p);
			state.lastX = num;
			state.lastY = num2;
			int count = compositeShape.Count;
			for (int i = 0; i < count; i++)
			{
				Shape shape2 = (Shape)(object)compositeShape[i];
				if (shape2.Selected && ((GrapeCity.Spreadsheet.Drawing.DrawingObject)shape2).Visible)
				{
					PaintSelectedGroup(shape2, cellBounds, ref paintContext, ref state, ref boundsState);
				}
			}
			return;
		}
		if (shape.Selected)
		{
			state.painter.DrawPlaceholderOutlines = true;
		}
		else
		{
			state.painter.DrawPlaceholderOutlines = false;
		}
		boundsState.bounds = GetShapeBounds(paintContext.worksheet, shape, state.painter, state.rightToLeft, cellBounds._i, cellBounds._j);
		boundsState.offsetX = (float)boundsState.bounds.X;
		boundsState.offsetY = (float)boundsState.bounds.Y;
		// The location is reset after offsetX and offsetY are saved, so the shape paints at the
		// local origin after the translation.
		boundsState.bounds.Location = default(GrapeCity.Drawing.Point);
		state.graphics.TranslateTransform(boundsState.offsetX - state.lastX, boundsState.offsetY - state.lastY);
		((GrapeCity.Spreadsheet.Drawing.DrawingObject)shape).Paint(state.workbook, state.painter, boundsState.bounds);
		state.lastX = boundsState.offsetX;
		state.lastY = boundsState.offsetY;
	}

	/// <summary>
	/// Returns the drawing area centered on the page: the content size is measured, fitted to the
	/// page when ZoomToFit is set, and placed with at least the scaled left and top padding on each
	/// side.
	/// </summary>
	internal static Rectangle GetFitRectangle(Worksheet worksheet, int pageWidth, int pageHeight)
	{
		double num;
		double num2;
		if (worksheet.View.ZoomToFit)
		{
			((DrawingLayoutEngine)(object)worksheet.Drawing).m_e(1f, out num, out num2);
			FitSize(num, num2, pageWidth, pageHeight, out num, out num2);
		}
		else
		{
			((DrawingLayoutEngine)(object)worksheet.Drawing).m_e(((SpreadWorksheetAdapter)(object)worksheet).ActiveView.ScaleDimensionX, out num, out num2);
		}

		float scaleDimensionX = ((SpreadWorksheetAdapter)(object)worksheet).ActiveView.RalraNo.ScaleFactor;
		// Padding is the larger of the scaled padding and half the spare space; page width 800
		// with content 400 gives max(25, 200) = 200 at scale 1.
		int paddingX = Math.Max((int)(ContentPadding.Left * scaleDimensionX), (int)((pageWidth - num) / 2.0));
		int paddingY = Math.Max((int)(ContentPadding.Top * scaleDimensionX), (int)((pageHeight - num2) / 2.0));
		// The last two arguments are padding plus content size, so the right and bottom edges are
		// 200 + 400 = 600 in the example.
		return new Rectangle(paddingX, paddingY, paddingX + (int)num, paddingY + (int)num2);
	}

	/// <summary>
	/// Returns the zoom that fits the content measured at the workbook scale onto the page; content
	/// 400x200 on a 300x300 page fits to 300 wide, giving 300 / 400 = 0.75.
	/// </summary>
	internal static double GetZoomScale(Worksheet worksheet, int pageWidth, int pageHeight)
	{
		float scale = ((SpreadWorksheetAdapter)(object)worksheet).SpreadBook.ts.ScaleFactor;
		((DrawingLayoutEngine)(object)worksheet.Drawing).m_e(scale, out double width, out double height);
		FitSize(width, height, pageWidth, pageHeight, out double fitWidth, out double fitHeight);
		return fitWidth / width;
	}

	/// <summary>
	/// Scales a size to fit inside the page with aspect ratio kept, truncating the derived side to
	/// an integer; 400x200 on 300x300 has ratio 2, 300/2 = 150 fits, giving 300x150, while on
	/// 300x100 the height limits it to 200x100.
	/// </summary>
	private static void FitSize(double width, double height, int pageWidth, int pageHeight, out double fitWidth, out double fitHeight)
	{
		double ratio = width / height;
		if (pageWidth / ratio <= pageHeight)
		{
			width = pageWidth;
			height = (int)(pageWidth / ratio);
		}
		else
		{
			height = pageHeight;
			width = (int)(pageHeight * ratio);
		}
		fitWidth = width;
		fitHeight = height;
	}

	/// <summary>
	/// Works out a shape's unmirrored paint rectangle: a hovering comment uses its hover rectangle,
	/// a chart sheet uses the layout engine, and others use the anchor points;
	/// RefinePaintingRectangle then adjusts the result.
	/// </summary>
	public static Rectangle GetShapeRectangle(Worksheet worksheet, Shape shape, SpreadDrawingContext context, int viewWidth, int viewHeight, WorksheetDrawing drawing = null)
	{
		double scale = Utils.ZoomScaleIncludeDpi(context);
		bool displayFormulas = worksheet.View.DisplayFormulas;
		Rectangle rectangle;
		CellNote hoveringNote = null;
		if (shape.Type == ShapeType.Comment)
		{
			CellNote cellNote = (CellNote)(object)shape;
			// Only a hovering comment that is not permanently visible, not being edited and not
			// shown as a hidden comment takes the hover rectangle.
			if (cellNote.IsHovering && !((Shape)cellNote).PermanentVisible && !((Shape)cellNote).IsEditingText && !cellNote.IsHiddenCommentDisplayed)
			{
				hoveringNote = cellNote;
			}
		}
		if (hoveringNote != null)
		{
			rectangle = ((GrapeCity.Spreadsheet.Drawing.DrawingObject)shape).WorksheetDrawing.GetHoveringCommentRectangle(context, hoveringNote);
		}
		else if (((ISheet)worksheet).Type == WorksheetType.Chart)
		{
			DrawingLayoutEngine layoutEngine = (object)worksheet.Drawing as DrawingLayoutEngine;
			rectangle = layoutEngine.GetPaintRect(shape, viewWidth, viewHeight, out double _);
		}
		else
		{
			// The shape's own drawing is preferred, and the drawing argument is used only when the
			// shape has none.
			rectangle = (((GrapeCity.Spreadsheet.Drawing.DrawingObject)shape).WorksheetDrawing ?? drawing).GetRectangleFromAnchorPoints(context, shape, displayFormulas, true, scale);
		}
		worksheet.Drawing.RefinePaintingRectangle(shape, ref rectangle);
		return rectangle;
	}

	/// <summary>
	/// Returns a shape's bounds in view coordinates, mirrored for right-to-left: X becomes
	/// viewWidth minus the right edge, so viewWidth 500 and a rectangle from 50 to 150 give X 350.
	/// </summary>
	public Rectangle GetShapeBounds(Worksheet worksheet, Shape shape, SpreadDrawingContext context, bool rightToLeft, int viewWidth, int viewHeight, WorksheetDrawing drawing = null)
	{
		if (rightToLeft)
		{
			// On a chart sheet the part's rectangle comes from the chart's rectangle through
			// CalculateRect, without mirroring.
			if (((ISheet)worksheet).Type == WorksheetType.Chart)
			{
				Shape chartShape = worksheet.Drawing.GetShape(0);
				Rectangle chartRect = GetShapeRectangle(worksheet, chartShape, context, viewWidth, viewHeight, drawing);
				return ((GrapeCity.Spreadsheet.Drawing.DrawingObject)chartShape).CalculateRect(context, shape, chartRect, Utils.ZoomScaleIncludeDpi(context));
			}
			// A child shape mirrors its root's rectangle first and then takes its place from the
			// mirrored root, so the group's layout is not mirrored inside itself.
			if (((GrapeCity.Spreadsheet.Drawing.DrawingObject)shape).Parent != null)
			{
				ICompositeShape root = (object)shape.Root as ICompositeShape;
				Rectangle rootRect = GetShapeRectangle(worksheet, shape.Root, context, viewWidth, viewHeight, drawing);
				rootRect.X = viewWidth - rootRect.Right;
				return root.CalculateRect(context, shape, rootRect, Utils.ZoomScaleIncludeDpi(context));
			}
		}
		Rectangle rectangle = GetShapeRectangle(worksheet, shape, context, viewWidth, viewHeight, drawing);
		if (rightToLeft)
		{
			rectangle.X = viewWidth - rectangle.Right;
		}
		return rectangle;
	}

	/// <summary>
	/// Moves targetRect so that rotating it by angle radians about its own center lines up with
	/// sourceRect rotated about its center; only the location changes, and zero angle leaves it as
	/// it is.
	/// </summary>
	private void AdjustForRotation(ref Rectangle sourceRect, ref Rectangle targetRect, double angle)
	{
		if (angle != 0.0)
		{
			GrapeCity.Drawing.Point center = new GrapeCity.Drawing.Point(sourceRect.X + sourceRect.Width / 2.0, sourceRect.Y + sourceRect.Height / 2.0);
			GrapeCity.Drawing.Point targetCenter = new GrapeCity.Drawing.Point(targetRect.X + targetRect.Width / 2.0, targetRect.Y + targetRect.Height / 2.0);
			GrapeCity.Drawing.Point location = targetRect.Location;
			// The target's center and top-left are rotated about the source center, then the
			// top-left is rotated back about the new target center, which gives where the
			// unrotated rectangle must start.
			targetCenter = GrapeCity.Drawing.GeometryHelper.Rotate(center, targetCenter, angle);
			location = GrapeCity.Drawing.GeometryHelper.Rotate(center, location, angle);
			location = GrapeCity.Drawing.GeometryHelper.Rotate(targetCenter, location, -angle);
			double dx = location.X - targetRect.X;
			double dy = location.Y - targetRect.Y;
			targetRect.X += dx;
			targetRect.Y += dy;
		}
	}

	/// <summary>
	/// Draws a 10x10 circle centered on (x, y), filled with Silver at alpha 191 and outlined 2
	/// pixels wide in White at alpha 127.
	/// </summary>
	public void DrawConnectionSite(Graphics graphics, double x, double y)
	{
		Color fillColor = Color.FromArgb(191, Color.Silver);
		Color outlineColor = Color.FromArgb(127, Color.White);
		System.Drawing.Pen pen = new System.Drawing.Pen(outlineColor, 2f);
		System.Drawing.Brush brush = new System.Drawing.SolidBrush(fillColor);
		// Anti-aliasing is turned on only for the circle and then set back to the caller's mode.
		System.Drawing.Drawing2D.SmoothingMode smoothingMode = graphics.SmoothingMode;
		graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
		graphics.FillEllipse(brush, (float)x - 5f, (float)y - 5f, 10f, 10f);
		graphics.DrawEllipse(pen, (float)x - 5f, (float)y - 5f, 10f, 10f);
		graphics.SmoothingMode = smoothingMode;
		pen.Dispose();
		brush.Dispose();
	}

	/// <summary>
	/// Draws the drag preview as a half-transparent white fill (alpha 127) with an opaque silver
	/// outline.
	/// </summary>
	private void DrawGhostRectangle(Graphics graphics, Rectangle rectangle)
	{
		Color fillColor = Color.FromArgb(127, Color.White);
		Color outlineColor = Color.FromArgb(255, Color.Silver);
		System.Drawing.Pen pen = new System.Drawing.Pen(outlineColor);
		System.Drawing.Brush brush = new System.Drawing.SolidBrush(fillColor);
		graphics.FillRectangle(brush, (float)rectangle.X, (float)rectangle.Y, (float)rectangle.Width, (float)rectangle.Height);
		graphics.DrawRectangle(pen, (float)rectangle.X, (float)rectangle.Y, (float)rectangle.Width, (float)rectangle.Height);
		pen.Dispose();
		brush.Dispose();
	}

	/// <summary>
	/// Counts how many visible columns fit in width and rows fit in height, adding print sizes in
	/// order; the last index returned is the one that crosses the limit.
	/// </summary>
	internal void GetPrintPageCounts(SheetView sheetView, Graphics graphics, double width, double height, out int lastRow, out int lastColumn)
	{
		Worksheet worksheet = sheetView.Worksheet;
		float num = sheetView.PrintInfo.p_i;
		lastRow = 0;
		lastColumn = 0;
		int index = sheetView.RalraNo.Sheets.IndexOf(sheetView);
		// A zero width leaves lastColumn at 0, and a zero height returns with lastRow at 0.
		if (width != 0.0)
		{
			// Formula display doubles the column scale used when best fit is off.
			float num2 = (worksheet.View.DisplayFormulas ? (num * 2f) : num);
			// With best fit, a column's cached width is used when present, and its preferred print
			// width times the scale otherwise.
			bool flag = sheetView.PrintInfo.aw || sheetView.PrintInfo.BestFitCols;
			HybridDictionary hybridDictionary = null;
			if (flag)
			{
				hybridDictionary = sheetView.RalraNo.LayoutCache._b[index];
			}
			float num3 = 0f;
			int n = 0;
			// The loop stops once the total passes width: 40-pixel columns with width 100 give 40,
			// 80, 120, ending with n = 3 and lastColumn 2.
			while (num3 <= width && n <= worksheet.ColumnCount - 1)
			{
				if (!sheetView.GetColumnVisible(n))
				{
					n++;
					continue;
				}
				float num4;
				int columnWidth = sheetView.GetColumnWidthInternal(n, false);
				if (flag)
				{
					num4 = ((hybridDictionary[n] != null) ? SpreadView.ToPixels((float)hybridDictionary[n]) : (sheetView.GetPreferredPrintColumnWidth(graphics, n) * num));
				}
				else
				{
					num4 = SpreadView.ToPixels(columnWidth * num2);
				}
				num3 += num4;
				n++;
			}
			lastColumn = Math.Max(0, n - 1);
		}
		if (height == 0.0)
		{
			return;
		}
		bool bestFitRows = sheetView.PrintInfo.BestFitRows;
		HybridDictionary hybridDictionary2 = null;
		if (bestFitRows)
		{
			hybridDictionary2 = sheetView.RalraNo.LayoutCache._a[index];
		}
		float num5 = 0f;
		int num6 = 0;
		// Hidden rows are skipped without adding to the total; heights come from the best-fit
		// cache, a preview measurement or the row height times the scale.
		while (num5 <= height && num6 <= worksheet.RowCount - 1)
		{
			if (!sheetView.GetRowVisible(num6))
			{
				num6++;
				continue;
			}
			float num7;
			int rowHeight = sheetView.GetRowHeightInternal(num6, false);
			if (bestFitRows)
			{
				num7 = ((hybridDictionary2[num6] != null) ? SpreadView.ToPixels((float)hybridDictionary2[num6]) : (sheetView.MeasurePreviewRowHeight(graphics, num6) * num));
			}
			else
			{
				num7 = SpreadView.ToPixels(rowHeight * num);
			}
			num5 += num7;
			num6++;
		}
		lastRow = Math.Max(0, num6 - 1);
	}

	/// <summary>
	/// Returns an object's print rectangle: on a chart sheet the page rectangle, at scale 1 without
	/// formulas or best fit the drawing's own rectangle, and otherwise a rectangle rebuilt from
	/// percentage anchors.
	/// </summary>
	internal Rectangle GetDrawingRectangle(Graphics dc, SheetView sheetView, GrapeCity.Spreadsheet.Drawing.DrawingObject shape, ref Rectangle pageRect, double scale)
	{
		Worksheet worksheet = sheetView.Worksheet;
		WorksheetDrawing drawing = worksheet.Drawing;
		if (((ISheet)sheetView.Worksheet).Type == WorksheetType.Chart)
		{
			return pageRect;
		}
		Rectangle rectangle = drawing.GetRectangle(null, shape, false);
		bool bestFitRows = sheetView.PrintInfo.BestFitRows;
		double zoom = scale;
		double num = (worksheet.View.DisplayFormulas ? (zoom * 2.0) : zoom);
		bool flag = sheetView.PrintInfo.aw || sheetView.PrintInfo.BestFitCols;
		// num equals 1 only when formulas are hidden, so the shortcut applies at scale 1 with no
		// doubling and no best-fit sizes.
		if (num == 1.0 && zoom == 1.0 && !bestFitRows && !flag)
		{
			return rectangle;
		}
		// Percentage anchors are turned into pixels with the print row and column sizes, and the
		// drawing then corrects the result for the object.
		drawing.GetPercentageAnchorPoints(shape, out var startAnchorPoint, out var endAnchorPoint);
		rectangle = GetRectangleFromAnchors(dc, sheetView, startAnchorPoint, endAnchorPoint, scale);
		drawing.CorrectDrawingObjectRectangle(shape, ref rectangle);
		return rectangle;
	}

	/// <summary>
	/// Turns two anchors with offsets as fractions of a cell into a pixel rectangle, summing
	/// visible row heights and column widths from the best-fit caches, preferred print sizes or the
	/// scaled sizes.
	/// </summary>
	internal static Rectangle GetRectangleFromAnchors(Graphics dc, SheetView sheetView, AnchorPoint startAnchor, AnchorPoint endAnchor, double scale)
	{
		Worksheet worksheet = sheetView.Worksheet;
		bool bestFitRows = sheetView.PrintInfo.BestFitRows;
		float num = (float)scale;
		// Columns use num2, which is doubled when formulas are displayed; rows always use num.
		float num2 = (worksheet.View.DisplayFormulas ? (num * 2f) : num);
		bool flag = sheetView.PrintInfo.aw || sheetView.PrintInfo.BestFitCols;
		double left = 0.0;
		double top = 0.0;
		double right = 0.0;
		double bottom = 0.0;
		HybridDictionary rowHeights = null;
		int index = sheetView.RalraNo.Sheets.IndexOf(sheetView);
		if (bestFitRows)
		{
			rowHeights = sheetView.RalraNo.LayoutCache._a[index];
		}
		float span;
		float rowSize;
		float lastPart;
		int size;
		// Top is the sum of the visible rows above the start anchor.
		for (int i = 0; i < startAnchor.Row; i++)
		{
			if (!sheetView.GetRowVisible(i))
			{
				continue;
			}
			size = sheetView.GetRowHeightInternal(i, false);
			if (bestFitRows)
			{
				rowSize = SpreadView.ToPixels((rowHeights[i] != null) ? ((float)rowHeights[i]) : (sheetView.GetPreferredPrintRowHeight(dc, i) * num));
			}
			else
			{
				rowSize = SpreadView.ToPixels(size * num);
			}
			top += rowSize;
		}
		size = sheetView.GetRowHeightInternal(startAnchor.Row, true);
		// Across several rows: top adds the start row's fraction, the span starts with the rest of
		// that row, adds full middle rows and ends with the end row's fraction; rows of 20 with
		// start offset 0.5 on row 1 and end 0.25 on row 3 give top 30 and span 10 + 20 + 5 = 35.
		if (endAnchor.Row > startAnchor.Row)
		{
			if (size > 0)
			{
				if (bestFitRows)
				{
					rowSize = SpreadView.ToPixels((rowHeights[startAnchor.Row] != null) ? ((float)rowHeights[startAnchor.Row]) : (sheetView.GetPreferredPrintRowHeight(dc, startAnchor.Row) * num));
				}
				else
				{
					rowSize = SpreadView.ToPixels(size * num);
				}
				top += rowSize * startAnchor.RowOffset;
				span = (float)(1.0 - startAnchor.RowOffset) * rowSize;
			}
			else
			{
				span = 0f;
			}
			for (int j = startAnchor.Row + 1; j < endAnchor.Row; j++)
			{
				if (!sheetView.GetRowVisible(j))
				{
					continue;
				}
				if (bestFitRows)
				{
					rowSize = SpreadView.ToPixels((rowHeights[j] != null) ? ((float)rowHeights[j]) : (sheetView.GetPreferredPrintRowHeight(dc, j) * num));
				}
				else
				{
					size = sheetView.GetRowHeightInternal(j, false);
					rowSize = SpreadView.ToPixels(size * num);
				}
				span += rowSize;
			}
			size = sheetView.GetRowHeightInternal(endAnchor.Row, true);
			if (size > 0)
			{
				if (bestFitRows)
				{
					rowSize = SpreadView.ToPixels((rowHeights[endAnchor.Row] != null) ? ((float)rowHeights[endAnchor.Row]) : (sheetView.GetPreferredPrintRowHeight(dc, endAnchor.Row) * num));
				}
				else
				{
					rowSize = SpreadView.ToPixels(size * num);
				}
				lastPart = (float)(rowSize * endAnchor.RowOffset);
			}
			else
			{
				// When the end row has zero height, the raw offset is added to the span.
				lastPart = (float)endAnchor.RowOffset;
			}
			span += lastPart;
		}
		else if (size > 0)
		{
			if (bestFitRows)
			{
				rowSize = SpreadView.ToPixels((rowHeights[startAnchor.Row] != null) ? ((float)rowHeights[startAnchor.Row]) : (sheetView.GetPreferredPrintRowHeight(dc, startAnchor.Row) * num));
			}
			else
			{
				rowSize = SpreadView.ToPixels(size * num);
			}
			// Within a single row, top adds the start fraction and the span is the offset
			// difference times the row height; a zero-height row gives span 0.
			top += rowSize * startAnchor.RowOffset;
			span = (float)(rowSize * (endAnchor.RowOffset - startAnchor.RowOffset));
		}
		else
		{
			span = 0f;
		}
		// Bottom is top plus the vertical span; the horizontal pass below follows the same steps
		// with columns.
		bottom = top + span;
		HybridDictionary columnWidths = null;
		if (flag)
		{
			columnWidths = sheetView.RalraNo.LayoutCache._b[index];
		}
		float columnSpan = 0f;
		float columnSize;
		for (int k = 0; k < startAnchor.Column; k++)
		{
			if (!sheetView.GetColumnVisible(k))
			{
				continue;
			}
			size = sheetView.GetColumnWidthInternal(k, false);
			if (flag)
			{
				columnSize = ((columnWidths[k] != null) ? SpreadView.ToPixels((float)columnWidths[k]) : (sheetView.GetPreferredPrintColumnWidth(dc, k) * num));
			}
			else
			{
				columnSize = SpreadView.ToPixels(size * num2);
			}
			left += columnSize;
		}
		// The start column's width is read with the second argument true, as is the end column's;
		// the full columns between use false.
		size = sheetView.GetColumnWidthInternal(startAnchor.Column, true);
		if (endAnchor.Column > startAnchor.Column)
		{
			if (size > 0)
			{
				if (flag)
				{
					columnSize = ((columnWidths[startAnchor.Column] != null) ? SpreadView.ToPixels((float)columnWidths[startAnchor.Column]) : (sheetView.GetPreferredPrintColumnWidth(dc, startAnchor.Column) * num));
				}
				else
				{
					columnSize = SpreadView.ToPixels(size * num2);
				}
				left += columnSize * startAnchor.ColumnOffset;
				columnSpan = (float)(1.0 - startAnchor.ColumnOffset) * columnSize;
			}
			else
			{
				columnSpan = 0f;
			}
			if (endAnchor.Column > startAnchor.Column)
			{
				for (int l = startAnchor.Column + 1; l < endAnchor.Column; l++)
				{
					if (!sheetView.GetColumnVisible(l))
					{
						continue;
					}
					if (flag)
					{
						columnSize = ((columnWidths[l] != null) ? SpreadView.ToPixels((float)columnWidths[l]) : (sheetView.GetPreferredPrintColumnWidth(dc, l) * num));
					}
					else
					{
						size = sheetView.GetColumnWidthInternal(l, false);
						columnSize = SpreadView.ToPixels(size * num2);
					}
					columnSpan += columnSize;
				}
				size = sheetView.GetColumnWidthInternal(endAnchor.Column, true);
				if (size > 0)
				{
					if (flag)
					{
						columnSize = ((columnWidths[endAnchor.Column] != null) ? SpreadView.ToPixels((float)columnWidths[endAnchor.Column]) : (sheetView.GetPreferredPrintColumnWidth(dc, endAnchor.Column) * num));
					}
					else
					{
						columnSize = SpreadView.ToPixels(size * num2);
					}
					lastPart = (float)(columnSize * endAnchor.ColumnOffset);
				}
				else
				{
					lastPart = (float)endAnchor.ColumnOffset;
				}
				columnSpan += lastPart;
			}
		}
		else if (size > 0)
		{
			if (flag)
			{
				columnSize = ((columnWidths[startAnchor.Column] != null) ? SpreadView.ToPixels((float)columnWidths[startAnchor.Column]) : (sheetView.GetPreferredPrintColumnWidth(dc, startAnchor.Column) * num));
			}
			else
			{
				columnSize = SpreadView.ToPixels(size * num2);
			}
			left += columnSize * startAnchor.ColumnOffset;
			columnSpan = (float)((endAnchor.ColumnOffset - startAnchor.ColumnOffset) * columnSize);
		}
		else
		{
			columnSpan = 0f;
		}
		// The last two arguments are right and bottom, the far edges, not a width and height.
		right = left + columnSpan;
		return new Rectangle(left, top, right, bottom);
	}

	/// <summary>
	/// Builds a new spatial index holding only the visible, printable objects found in the cell
	/// range, and returns a reference from cell (0, 0) to the last row and column any of them
	/// covers, capped at the range end.
	/// </summary>
	public Reference GetPrintReference(Graphics dc, SheetView sheetView, RTree<GrapeCity.Spreadsheet.Drawing.DrawingObject> tree, int startRow, int startColumn, int endRow, int endColumn, out RTree<GrapeCity.Spreadsheet.Drawing.DrawingObject> printTree)
	{
		printTree = null;
		GrapeCity.Spreadsheet.Drawing.DrawingObject drawingObject;
		// Both maxima start at int.MinValue, so with no printable objects Math.Min keeps
		// int.MinValue in the returned reference.
		int val = int.MinValue;
		int val2 = int.MinValue;
		printTree = new RTree<GrapeCity.Spreadsheet.Drawing.DrawingObject>();
		int num = endColumn - startColumn + 1;
		int yCellCount = endRow - startRow + 1;
		List<RTree<GrapeCity.Spreadsheet.Drawing.DrawingObject>.DataEntry> list = tree.SearchEntries(startColumn, startRow, num, yCellCount);
		if (list != null)
		{
			for (int j = 0; j < list.Count; j++)
			{
				RTree<GrapeCity.Spreadsheet.Drawing.DrawingObject>.DataEntry entry = list[j];
				drawingObject = entry.Item;
				if (!drawingObject.Visible || !drawingObject.PrintObject)
				{
					continue;
				}
				RTree<GrapeCity.Spreadsheet.Drawing.DrawingObject>.Rect2 bounds = ((RTree<GrapeCity.Spreadsheet.Drawing.DrawingObject>.Entry2)entry).Bounds;
				// Each object goes into printTree with the same bounds it had in the source index.
				printTree.Insert(bounds.Left, bounds.Top, bounds.Right - bounds.Left, bounds.Bottom - bounds.Top, entry.Item);
				// Bounds are exclusive at the bottom and right, so Bottom 10 means the last
				// covered row is 9.
				int num2 = bounds.Bottom - 1;
				int num3 = bounds.Right - 1;
				if (val < num2)
				{
					val = num2;
				}
				if (val2 < num3)
				{
					val2 = num3;
				}
			}
		}
		return new Reference(0, 0, Math.Min(val, endRow), Math.Min(val2, endColumn));
	}

	/// <summary>
	/// Returns the fixed point for a resize: the corner or edge midpoint opposite the dragged
	/// handle, so TopLeft gives (Right, Bottom) and Top gives the bottom-edge midpoint; any other
	/// anchor gives the default point.
	/// </summary>
	internal GrapeCity.Drawing.Point GetResizeAnchorPoint(Rectangle rect, ResizeAnchor anchor)
	{
		switch (anchor)
		{
			case ResizeAnchor.TopLeft:
				return new GrapeCity.Drawing.Point(rect.Right, rect.Bottom);
			case ResizeAnchor.Top:
				return new GrapeCity.Drawing.Point((rect.Right + rect.Left) / 2.0, rect.Bottom);
			case ResizeAnchor.TopRight:
				return new GrapeCity.Drawing.Point(rect.Left, rect.Bottom);
			case ResizeAnchor.Right:
				return new GrapeCity.Drawing.Point(rect.Left, (rect.Bottom + rect.Top) / 2.0);
			case ResizeAnchor.BottomRight:
				return new GrapeCity.Drawing.Point(rect.Left, rect.Top);
			case ResizeAnchor.Bottom:
				return new GrapeCity.Drawing.Point((rect.Right + rect.Left) / 2.0, rect.Top);
			case ResizeAnchor.BottomLeft:
				return new GrapeCity.Drawing.Point(rect.Right, rect.Top);
			case ResizeAnchor.Left:
				return new GrapeCity.Drawing.Point(rect.Right, (rect.Bottom + rect.Top) / 2.0);
			default:
				return default(GrapeCity.Drawing.Point);
		}
	}

	/// <summary>
	/// Returns the dragged handle's new position: the handle's corner or edge midpoint moved by
	/// deltaX and deltaY, with edge handles moving only along their axis; TopRight on a rectangle
	/// from 0 to 100 with deltas 20 and -10 gives (120, -10).
	/// </summary>
	internal GrapeCity.Drawing.Point GetResizeHandlePoint(Rectangle rect, ResizeAnchor anchor, double deltaX, double deltaY)
	{
		switch (anchor)
		{
			case ResizeAnchor.TopLeft:
				return new GrapeCity.Drawing.Point(rect.Left + deltaX, rect.Top + deltaY);
			case ResizeAnchor.Top:
				return new GrapeCity.Drawing.Point((rect.Right + rect.Left) / 2.0, rect.Top + deltaY);
			case ResizeAnchor.TopRight:
				return new GrapeCity.Drawing.Point(rect.Right + deltaX, rect.Top + deltaY);
			case ResizeAnchor.Right:
				return new GrapeCity.Drawing.Point(rect.Right + deltaX, (rect.Bottom + rect.Top) / 2.0);
			case ResizeAnchor.BottomRight:
				return new GrapeCity.Drawing.Point(rect.Right + deltaX, rect.Bottom + deltaY);
			case ResizeAnchor.Bottom:
				return new GrapeCity.Drawing.Point((rect.Right + rect.Left) / 2.0, rect.Bottom + deltaY);
			case ResizeAnchor.BottomLeft:
				return new GrapeCity.Drawing.Point(rect.Left + deltaX, rect.Bottom + deltaY);
			case ResizeAnchor.Left:
				return new GrapeCity.Drawing.Point(rect.Left + deltaX, (rect.Bottom + rect.Top) / 2.0);
			default:
				return default(GrapeCity.Drawing.Point);
		}
	}

	/// <summary>
	/// Returns the fit rectangle's size plus padding on both sides at the view's ScaleFactor: width
	/// adds twice ContentPadding.Left, 50 at scale 1, and height adds Top plus Bottom, 75 at scale
	/// 1.
	/// </summary>
	internal static GrapeCity.Drawing.Size GetPaddedSize(Worksheet selectWorksheet, int pageWidth, int pageHeight)
	{
		Rectangle rect = GetFitRectangle(selectWorksheet, pageWidth, pageHeight);
		float scale = ((object)selectWorksheet as SpreadWorksheetAdapter).View.RalraNo.ScaleFactor;
		return new GrapeCity.Drawing.Size(rect.Width + (ContentPadding.Left + ContentPadding.Left) * scale, rect.Height + (ContentPadding.Top + ContentPadding.Bottom) * scale);
	}
}
