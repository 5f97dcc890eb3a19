/*
 * Renders spreadsheet shapes and simple primitives through GDI+ and works out the pixel bounds
 * they cover. RenderShapeBitmap is the core: it picks a target (the live graphics or a new
 * offscreen bitmap), clips it, builds brushes and a pen from the shape's fill and stroke, then
 * fills and strokes each transformed geometry. The bounds helpers recurse through child shapes to
 * union stroke, glow and effect extents, and RotateBitmap plus ApplyGlowBlur post-process
 * offscreen bitmaps. The 3D helpers turn a longitude/latitude/revolution rotation into a
 * quaternion applied to path points, and the public Draw methods wrap pen and brush creation
 * around single Graphics calls.
 */
using GrapeCity.Spreadsheet.Drawing;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Security;
using Pen = System.Drawing.Pen;
using Brush = System.Drawing.Brush;
using Color = System.Drawing.Color;

internal sealed partial class SpreadDrawingContext : GrapeCity.Drawing.IDrawingContext {
	/// <summary>
	/// Rotates bitmap a by b degrees into a new 32bpp bitmap just large enough for the turned
	/// image, and updates the ref offset e to the new top-left relative to c.X/c.Y. The rotated
	/// size is |cos|·w+|sin|·h by |sin|·w+|cos|·h, rounded up; e.g. 100×50 at 30° gives
	/// ceil(86.6+25)=112 by ceil(50+43.3)=94.
	/// </summary>
	private Bitmap RotateBitmap(Bitmap a, double b, GrapeCity.Drawing.Rectangle c, GrapeCity.Drawing.Point d, ref GrapeCity.Drawing.Point e)
	{
		int width = a.Width;
		int height = a.Height;
		float num = (float)(b / 180.0 * Math.PI);
		double num2 = Math.Abs(Math.Cos((double)num) * (double)width) + Math.Abs(Math.Sin((double)num) * (double)height);
		double num3 = Math.Abs(Math.Sin((double)num) * (double)width) + Math.Abs(Math.Cos((double)num) * (double)height);
		int width2 = (int)Math.Ceiling(num2);
		int height2 = (int)Math.Ceiling(num3);
		Bitmap bitmap = this.CreateBitmap(width2, height2, PixelFormat.Format32bppArgb);
		using (Graphics graphics = Graphics.FromImage(bitmap))
		{
			System.Drawing.Drawing2D.Matrix matrix = new System.Drawing.Drawing2D.Matrix();
			// Rotating about the centre of the enlarged bitmap, with the source drawn centred in
			// it, keeps every corner of the source inside the new canvas.
			matrix.RotateAt((float)b, new PointF((float)(width2 / 2), (float)(height2 / 2)));
			graphics.Transform = matrix;
			graphics.DrawImageUnscaled(a, (width2 - width) / 2, (height2 - height) / 2);
		}
		// The Rectangle constructor here takes left, top, right and bottom edges, so this is the
		// unrotated placement of the source at c, shifted by the incoming e.
		GrapeCity.Drawing.Rectangle bounds = new GrapeCity.Drawing.Rectangle(c.X, c.Y, c.X + width, c.Y + height);
		bounds.Offset(e.X, e.Y);
		// The four corners are rotated about d in radians, and MinMax returns min X, max X, min Y
		// and max Y of them, giving the axis-aligned box of the rotated image.
		GrapeCity.Drawing.Point[] points = GrapeCity.Drawing.GeometryHelper.Rotate(bounds, num, d.X, d.Y);
		double num4;
		double num5;
		double num6;
		double num7;
		GrapeCity.Drawing.GeometryHelper.MinMax(points, out num4, out num5, out num6, out num7);
		GrapeCity.Drawing.Rectangle rectangle = new GrapeCity.Drawing.Rectangle(num4, num6, num5, num7);
		e = new GrapeCity.Drawing.Point(rectangle.X - c.X, rectangle.Y - c.Y);
		return bitmap;
	}
	/// <summary>
	/// Answers only whether the shape is a text element; the cast to ShapeVisual throws for any
	/// other IVisualShape implementation.
	/// </summary>
	private bool IsGroupMember(GrapeCity.Drawing.IVisualShape a)
	{
		return ((ShapeVisual)a).IsTextElement();
	}
	/// <summary>
	/// Returns the extent of shape a in its own coordinates. A group unions its text element and
	/// each child's bounds, each child widened by its first glow radius and moved by its position;
	/// a leaf uses its stroke bounds. b is an extra rotation passed down, c marks a recursive call
	/// and d is forwarded to GetStrokeBounds.
	/// </summary>
	private GrapeCity.Drawing.Rectangle ComputeVisualBounds(GrapeCity.Drawing.IVisualShape a, double b = 0.0, bool c = false, bool d = true)
	{
		if (a.ChildCount > 0)
		{
			GrapeCity.Drawing.Point point = new GrapeCity.Drawing.Point((double)a.Bounds.Width / 2.0, (double)a.Bounds.Height / 2.0);
			GrapeCity.Drawing.IVisualShape textVisualElement = a.TextVisualElement;
			// Invalid marks "nothing collected yet", so the first child below replaces it instead
			// of being unioned with a meaningless rectangle.
			GrapeCity.Drawing.Rectangle rectangle = (textVisualElement == null) ? GrapeCity.Drawing.Rectangle.Invalid : this.ComputeVisualBounds(textVisualElement, b, true, true);
			int num = a.ChildCount;
			for (int i = 0; i < num; i++)
			{
				GrapeCity.Drawing.IVisualShape visualShape = a[i];
				GrapeCity.Drawing.Rectangle rectangle2 = this.ComputeVisualBounds(visualShape, b, true, true);
				int num2 = (visualShape.Effects != null) ? visualShape.Effects.Length : 0;
				for (int j = 0; j < num2; j++)
				{
					GrapeCity.Drawing.Effects.GlowEffect glowEffect = visualShape.Effects[j] as GrapeCity.Drawing.Effects.GlowEffect;
					if (glowEffect != null)
					{
						rectangle2.Inflate(glowEffect.Radius, glowEffect.Radius);
						// Only the first glow effect widens a child; later glows in the same list
						// are not added on top.
						break;
					}
				}
				rectangle2.Offset(visualShape.Bounds.X, visualShape.Bounds.Y);
				if (rectangle.IsInvalid)
				{
					rectangle = rectangle2;
				}
				else
				{
					rectangle.Union(rectangle2);
				}
			}
			return rectangle;
		}
		ShapeVisual shapeVisual = (ShapeVisual)a;
		// Inside a recursion a text element is measured by its parent shape's stroke bounds, so
		// its extent follows the box it sits in.
		RectangleF rectangleF = (c && shapeVisual.IsTextElement()) ? this.GetStrokeBounds((ShapeVisual)a.Parent, d, b, true, false, null) : this.GetStrokeBounds(shapeVisual, d, b, true, false, null);
		return new GrapeCity.Drawing.Rectangle((double)rectangleF.Left, (double)rectangleF.Top, (double)rectangleF.Right, (double)rectangleF.Bottom);
	}
	/// <summary>
	/// Unions shape a's own stroke bounds with the rotated bounds of every descendant. Each child's
	/// rectangle is turned by b degrees about the parent's local centre (half width, half height),
	/// and the child's own rotated bounds are then placed at that turned location.
	/// </summary>
	private GrapeCity.Drawing.Rectangle ComputeRotatedBounds(GrapeCity.Drawing.IVisualShape a, double b = 0.0)
	{
		RectangleF rectangleF = this.GetStrokeBounds((ShapeVisual)a, true, b, true, false, null);
		GrapeCity.Drawing.Rectangle rectangle = new GrapeCity.Drawing.Rectangle((double)rectangleF.Left, (double)rectangleF.Top, (double)rectangleF.Right, (double)rectangleF.Bottom);
		if (a.ChildCount > 0)
		{
			GrapeCity.Drawing.Point point = new GrapeCity.Drawing.Point((double)a.Bounds.Width / 2.0, (double)a.Bounds.Height / 2.0);
			int num = a.ChildCount;
			for (int i = 0; i < num; i++)
			{
				GrapeCity.Drawing.IVisualShape visualShape = a[i];
				GrapeCity.Drawing.Rectangle rectangle2 = visualShape.Bounds;
				// b is in degrees; GeometryHelper.Rotate takes radians, so it is scaled by π/180
				// here.
				rectangle2 = GrapeCity.Drawing.GeometryHelper.Rotate(point, rectangle2, b * 3.1415926535897931 / 180.0);
				GrapeCity.Drawing.Rectangle rectangle3 = this.ComputeRotatedBounds(visualShape, b);
				rectangle3.Offset(rectangle2.Location);
				rectangle.Union(rectangle3);
			}
		}
		return rectangle;
	}
	[SecuritySafeCritical]
	private unsafe void ApplyGlowBlur(Bitmap a, int b)
	{
		SpreadDrawingContext.BlurState2 state = default(SpreadDrawingContext.BlurState2);
		state.MaxRun = b;
		if (a == null)
		{
			return;
		}
		state.Threshold = state.MaxRun;
		state.Columns = a.Width;
		state.Rows = a.Height;
		BitmapData bitmapData = a.LockBits(new System.Drawing.Rectangle(0, 0, state.Columns, state.Rows), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
		// Pixels are read as 32-bit ARGB words; Stride is in bytes, so shifting right by 2 gives
		// the row pitch in pixels.
		uint* ptr = (uint*)((void*)bitmapData.Scan0);
		int num = bitmapData.Stride >> 2;
		state.Mask = new uint[state.Rows][];
		state.Weights = new double[state.Rows][];
		for (int i = 0; i < state.Rows; i++)
		{
			state.Mask[i] = new uint[state.Columns];
			state.Weights[i] = new double[state.Columns];
			for (int j = 0; j < state.Columns; j++)
			{
				// Mask holds each pixel's alpha (0–255) taken from the top byte of the ARGB word,
				// while Weights starts at zero for every pixel.
				state.Mask[i][j] = ptr[i * num + j] >> 24;
			}
		}
		// The step is π/16, and the four loops below cover 16 directions from 0 to 15π/16 in
		// groups of four, each group walking the image along lines of that slope.
		double num2 = 0.19634954084936207;
		for (int k = 0; k < 4; k++)
		{
			double num3 = num2 * (double)k;
			double a2 = Math.Abs(Math.Cos(num3));
			double num4 = Math.Tan(num3);
			int[] array = new int[state.Columns];
			for (int l = 0; l < state.Columns; l++)
			{
				// Per-column row shift for a line of slope tan(angle); for angle 0 every shift is
				// 0 and the loop below visits each row once.
				array[l] = (int)Math.Round((double)l * num4, MidpointRounding.AwayFromZero);
			}
			// Starting at the negated last shift lets lines that begin above the image still sweep
			// through its lower-right part.
			for (int m = -array[state.Columns - 1]; m < state.Rows; m++)
			{
				this.AccumulateWeightShiftedColumns(array, m, a2, ref state);
			}
		}
		for (int n = 0; n < 4; n++)
		{
			double num5 = num2 * (double)(n + 4);
			double a3 = Math.Abs(Math.Sin(num5));
			double num6 = Math.Tan(num5);
			int[] array2 = new int[state.Rows];
			for (int num7 = 0; num7 < state.Rows; num7++)
			{
				// For the steeper angles the shift is taken per row as row/tan(angle), walking the
				// image column-wise instead.
				array2[num7] = (int)Math.Round((double)num7 / num6, MidpointRounding.AwayFromZero);
			}
			for (int num8 = -array2[state.Rows - 1]; num8 < state.Columns; num8++)
			{
				this.AccumulateWeightShiftedRows(array2, num8, a3, ref state);
			}
		}
		for (int num9 = 0; num9 < 4; num9++)
		{
			double num10 = num2 * (double)(num9 + 8);
			double a4 = Math.Abs(Math.Sin(num10));
			double num11 = Math.Tan(num10);
			int[] array3 = new int[state.Rows];
			for (int num12 = 0; num12 < state.Rows; num12++)
			{
				array3[num12] = (int)Math.Round((double)num12 / num11, MidpointRounding.AwayFromZero);
			}
			// tan is negative past π/2, so these lines lean the other way and the start column is
			// moved right, counting down to 0.
			for (int num13 = state.Columns - array3[state.Rows - 1]; num13 >= 0; num13--)
			{
				this.AccumulateWeightShiftedRows(array3, num13, a4, ref state);
			}
		}
		for (int num14 = 0; num14 < 4; num14++)
		{
			double num15 = num2 * (double)(num14 + 12);
			double a5 = Math.Abs(Math.Cos(num15));
			double num16 = Math.Tan(num15);
			int[] array4 = new int[state.Columns];
			for (int num17 = 0; num17 < state.Columns; num17++)
			{
				array4[num17] = (int)Math.Round((double)num17 * num16, MidpointRounding.AwayFromZero);
			}
			for (int num18 = state.Rows - array4[state.Columns - 1]; num18 >= 0; num18--)
			{
				this.AccumulateWeightShiftedColumns(array4, num18, a5, ref state);
			}
		}
		// Averaged weights below 0.875·Threshold clear alpha, those at or above Threshold keep it,
		// and between them a logistic curve centred on 0.9375·Threshold with scale Threshold/15
		// blends; e.g. with Threshold 10, 8.75 is the cut-off and 9.375 gives a factor of 0.5.
		double num19 = (double)state.Threshold * 0.875;
		double num20 = (double)state.Threshold * 0.9375;
		double num21 = (double)state.Threshold / 15.0;
		for (int num22 = 0; num22 < state.Rows; num22++)
		{
			for (int num23 = 0; num23 < state.Columns; num23++)
			{
				int num24 = num22 * num + num23;
				uint num25 = ptr[num24];
				uint num26 = num25 >> 24;
				double num27 = state.Weights[num22][num23] / 32.0;
				double num28;
				if (num27 < num19)
				{
					num28 = 0.0;
				}
				else if (num27 >= (double)state.Threshold)
				{
					num28 = 1.0;
				}
				else
				{
					num28 = 1.0 / (1.0 + Math.Pow(2.718281828459045, -(num27 - num20) / num21));
				}
				// Only the alpha byte is replaced by the original alpha times the factor; the low
				// 24 colour bits are masked through unchanged.
				ptr[num24] = ((uint)(num28 * (double)num26) << 24 | (num25 & 16777215U));
			}
		}
		a.UnlockBits(bitmapData);
		// The box blur radius is derived from the glow size: up to 2 gives 1, 3 gives 2, 4 to 7
		// give 3, larger sizes are halved.
		if (state.MaxRun <= 2)
		{
			state.MaxRun = 1;
		}
		else if (state.MaxRun == 3)
		{
			state.MaxRun = 2;
		}
		else if (state.MaxRun <= 7)
		{
			state.MaxRun = 3;
		}
		else
		{
			state.MaxRun /= 2;
		}
		// The radius is capped so it never exceeds half the smaller bitmap side; e.g. b=10 on
		// 40×30 gives min(5, 14)=5, while a 1-pixel-high bitmap gives 0 and skips the blur.
		int num29 = Math.Min(state.MaxRun, (Math.Min(state.Columns, state.Rows) - 1) / 2);
		if (num29 > 0)
		{
			ImageEffects.ApplyBoxBlur(a, num29, 3, 3);
		}
	}
	private void SetSmoothingMode(Graphics a, bool b)
	{
		if (b)
		{
			a.SmoothingMode = SmoothingMode.AntiAlias;
			return;
		}
		a.SmoothingMode = SmoothingMode.None;
	}
	/// <summary>
	/// Grows a to whole pixels by flooring left/top and ceiling right/bottom; e.g. X 1.2, width 2.0
	/// becomes X 1, width 3.
	/// </summary>
	private void RoundOutRectangleF(ref RectangleF a)
	{
		float x = (float)Math.Floor((double)a.X);
		float y = (float)Math.Floor((double)a.Y);
		float num = (float)Math.Ceiling((double)a.Right);
		float num2 = (float)Math.Ceiling((double)a.Bottom);
		a = new RectangleF(x, y, num - x, num2 - y);
	}
	private void RoundOutRectangle(ref GrapeCity.Drawing.Rectangle a)
	{
		float x = (float)Math.Floor(a.X);
		float y = (float)Math.Floor(a.Y);
		float num = (float)Math.Ceiling(a.Right);
		float num2 = (float)Math.Ceiling(a.Bottom);
		// This Rectangle constructor takes edges, so the rounded right and bottom are passed
		// directly rather than a width and height.
		a = new GrapeCity.Drawing.Rectangle(x, y, num, num2);
	}
	/// <summary>
	/// Draws shape e's geometries with fill (a), stroke (b), effect bounds (c) and direct-drawing
	/// (d) flags; f is a caller brush and g a pen override. With d set and c clear it paints on
	/// this.graphics and returns null; otherwise it returns a new bitmap and h, the offset at which
	/// the caller should place it.
	/// </summary>
	private Bitmap RenderShapeBitmap(bool a, bool b, bool c, bool d, ShapeVisual e, Brush f, Pen g, out GrapeCity.Drawing.Point h, double i = 0.0)
	{
		h = default(GrapeCity.Drawing.Point);
		if (e.geometries == null)
		{
			return null;
		}
		// Nothing is drawn when fill is off or absent and stroke is off or absent as well.
		if (!a || e.FillMode == GeometryFillMode.NoFill)
		{
			if (!b || e.Stroke == null)
			{
				return null;
			}
		}
		GrapeCity.Drawing.Rectangle bounds = e.Bounds;
		RectangleF rectangleF = this.GetStrokeBounds(e, !b, i, true, d, g);
		if (rectangleF.Width == 0f || rectangleF.Height == 0f)
		{
			return null;
		}
		this.RoundOutRectangleF(ref rectangleF);
		SmoothingMode smoothingMode = SmoothingMode.AntiAlias;
		Region clip = this.graphics.Clip;
		PixelOffsetMode pixelOffsetMode = PixelOffsetMode.Default;
		Graphics graphics;
		Bitmap result = null;
		// Direct mode: the live graphics is used, so its smoothing mode and clip are saved here
		// and restored after drawing.
		if (d && !c)
		{
			graphics = this.graphics;
			smoothingMode = graphics.SmoothingMode;
			pixelOffsetMode = graphics.PixelOffsetMode;
			// A clipped text element is limited to its parent box on each clipped axis: bounds are
			// taken in the parent's unrotated frame, the axis is replaced by the parent's, and the
			// result is rotated back about the parent centre before it is intersected with the
			// clip.
			if ((e.ClipX || e.ClipY) && e.IsTextElement())
			{
				RectangleF a2 = this.GetStrokeBounds(e, !b, i, false, false, g);
				this.RoundOutRectangleF(ref a2);
				ShapeVisual parent = e.Parent as ShapeVisual;
				double num = parent.Rotation;
				a2 = this.GetStrokeBounds(e, !b, -num, false, false, g);
				GrapeCity.Drawing.Rectangle bounds2 = e.Parent.Bounds;
				if (e.ClipX)
				{
					a2.X = (float)bounds2.X;
					a2.Width = (float)bounds2.Width;
				}
				if (e.ClipY)
				{
					a2.Y = (float)bounds2.Y;
					a2.Height = (float)bounds2.Height;
				}
				if (num != 0.0)
				{
					double d2 = (double)a2.X;
					double num2 = (double)a2.Y;
					double num3 = (double)a2.Right;
					double num4 = (double)a2.Bottom;
					GrapeCity.Drawing.Point[] points = GrapeCity.Drawing.GeometryHelper.Rotate(new GrapeCity.Drawing.Rectangle(d2, num2, num3, num4), parent.Rotation * 3.1415926535897931 / 180.0, (double)bounds2.X + (double)bounds2.Width / 2.0, (double)bounds2.Y + (double)bounds2.Height / 2.0);
					double num5;
					double num6;
					double num7;
					double num8;
					GrapeCity.Drawing.GeometryHelper.MinMax(points, out num5, out num6, out num7, out num8);
					a2 = new RectangleF((float)num5, (float)num7, (float)(num6 - num5), (float)(num8 - num7));
				}
				graphics.SetClip(a2, CombineMode.Intersect);
			}
		}
		else
		{
			if (d)
			{
				RectangleF rectangleF2 = this.graphics.ClipBounds;
				RectangleF rectangleF3 = rectangleF;
				if (c)
				{
					// For effects the drawn area is widened by GetEffectsBounds to whatever part
					// of the effect output still lands inside the current clip bounds.
					GrapeCity.Drawing.Rectangle rectangle = this.GetEffectsBounds(e, new GrapeCity.Drawing.Rectangle((double)rectangleF.X, (double)rectangleF.Y, (double)rectangleF.Right, (double)rectangleF.Bottom), new GrapeCity.Drawing.Rectangle((double)rectangleF2.X, (double)rectangleF2.Y, (double)rectangleF2.Right, (double)rectangleF2.Bottom), this.ZoomScale);
					rectangleF = new RectangleF((float)rectangle.X, (float)rectangle.Y, (float)rectangle.Width, (float)rectangle.Height);
				}
				else
				{
					GrapeCity.Drawing.Rectangle rectangle2 = this.ComputeAbsoluteBounds(e, bounds);
					rectangleF3.Offset((float)rectangle2.X, (float)rectangle2.Y);
					rectangleF3 = RectangleF.Intersect(rectangleF3, rectangleF2);
					rectangleF = rectangleF3;
					rectangleF.Offset(-(float)rectangle2.X, -(float)rectangle2.Y);
				}
			}
			else
			{
				RectangleF rectangleF4 = rectangleF;
				// The stroke bounds are moved to absolute coordinates, cut down by every ancestor
				// that clips to its bounds, and moved back to shape-local coordinates.
				GrapeCity.Drawing.Rectangle rectangle3 = this.ComputeAbsoluteBounds(e, bounds);
				rectangleF4.Offset((float)rectangle3.X, (float)rectangle3.Y);
				for (ShapeVisual parent2 = e.Parent as ShapeVisual; parent2 != null; parent2 = (parent2.Parent as ShapeVisual))
				{
					GrapeCity.Drawing.Rectangle rectangle4 = this.ComputeAbsoluteBounds(parent2, parent2.Bounds);
					if (parent2.ClipToBounds)
					{
						rectangleF4 = RectangleF.Intersect(this.ToRectangleF(rectangle4), rectangleF4);
					}
				}
				rectangleF = rectangleF4;
				rectangleF.Offset(-(float)rectangle3.X, -(float)rectangle3.Y);
			}
			// The translation puts the content's left/top edge one pixel inside the bitmap, and
			// the size adds two pixels of margin; e.g. X 10, Right 50 gives translation −9 and
			// width ceil(50−10+2)=42.
			double num9 = 1f - rectangleF.X;
			double num10 = 1f - rectangleF.Y;
			int num11 = (int)Math.Ceiling((double)rectangleF.Right - Math.Floor((double)rectangleF.X) + 2.0);
			int num12 = (int)Math.Ceiling((double)rectangleF.Bottom - Math.Floor((double)rectangleF.Y) + 2.0);
			// Each side is capped at 7680 pixels; a translation larger than the capped size is
			// reset to 0.
			int num13 = Math.Min(7680, num11);
			int num14 = Math.Min(7680, num12);
			if (num9 > (double)num13)
			{
				num9 = 0.0;
			}
			if (num10 > (double)num14)
			{
				num10 = 0.0;
			}
			if (e.IsTextElement())
			{
				GrapeCity.Drawing.Rectangle bounds3 = e.Bounds;
				if (e.ClipX || e.ClipY)
				{
					GrapeCity.Drawing.Rectangle bounds4 = e.Parent.Bounds;
					if (e.ClipX)
					{
						// A clipped text element's bitmap spans from one pixel before its left
						// edge, but not below 0, to one pixel past its right edge, but not beyond
						// the parent width.
						double num15 = (double)Math.Max(rectangleF.X - 1f, 0f);
						double num16 = Math.Min((double)(rectangleF.Right + 1f), bounds4.Width);
						num9 = -num15;
						num13 = (int)(Math.Ceiling(num16) - Math.Floor(num15));
					}
					if (e.ClipY)
					{
						double num17 = (double)Math.Max(rectangleF.Y - 1f, 0f);
						double num18 = Math.Min((double)(rectangleF.Bottom + 1f), bounds4.Height);
						num10 = -num17;
						num14 = (int)(Math.Ceiling(num18) - Math.Floor(num17));
					}
				}
				// h is the negated translation, so the caller can draw the bitmap back at the
				// shape's origin; text elements also subtract their own position within the
				// parent.
				h = new GrapeCity.Drawing.Point(-num9 - (double)bounds3.X, -num10 - (double)bounds3.Y);
			}
			else
			{
				h = new GrapeCity.Drawing.Point(-num9, -num10);
			}
			result = this.CreateBitmap(num13, num14, PixelFormat.Format32bppArgb);
			graphics = Graphics.FromImage(result);
			graphics.TranslateTransform((float)num9, (float)num10);
		}
		GrapeCity.Drawing.Brush fill = e.Fill;
		GrapeCity.Drawing.Pen stroke = e.Stroke;
		Brush[] array = null;
		Pen pen = null;
		bool antiAlias = e.AntiAlias;
		if (a && fill != null)
		{
			array = this.CreateBrushArray(this.workbook, fill, false, e, f, ShowColor, SystemColors.Window);
		}
		if (b && stroke != null)
		{
			// Pen width follows zoom including DPI only when IsNotChartShape is true; for other
			// shapes the scale is 1.
			double num19 = GrapeCity.Spreadsheet.Utils.ZoomScaleIncludeDpi(this);
			if (!e.IsNotChartShape)
			{
				num19 = 1.0;
			}
			pen = this.CreateStrokePen(this.workbook, stroke, default(RectangleF), e, num19, ShowColor, Color.Black, g, antiAlias);
		}
		// With placeholder outlines on, a shape with nothing to draw or with both stroke and fill
		// hidden gets a translucent white fill and dark gray pen, or just a pen when it is a
		// picture.
		if (this.DrawPlaceholderOutlines && ((pen == null && array == null) || (stroke != null && !stroke.Visible && fill != null && !fill.Visible)))
		{
			if (!(e is PictureVisual))
			{
				array = new Brush[]
				{
					new SolidBrush(Color.FromArgb(153, Color.White))
				};
				pen = new Pen(Color.DarkGray);
			}
			else
			{
				pen = new Pen(Color.FromArgb(-2894893));
			}
		}
		// Clearing the flags here lets the geometry loop test a and b alone without null checks on
		// pen and brushes.
		if (pen == null)
		{
			b = false;
		}
		if (array == null)
		{
			a = false;
		}
		this.SetSmoothingMode(graphics, antiAlias);
		bool flipVertical = e.FlipVertical;
		bool flipHorizontal = e.FlipHorizontal;
		double angle = e.Rotation + i;
		Rotation threeDRotation = e.ThreeDRotation;
		GrapeCity.Drawing.Rectangle bounds5;
		if (e.IsTextElement())
		{
			bounds5 = e.Parent.Bounds;
		}
		else
		{
			bounds5 = e.Bounds;
		}
		int num20 = 0;
		int count = e.geometries.Count;
		while (num20 < count)
		{
			ShapeGeometry geometry = e.geometries[num20];
			GraphicsPath graphicsPath = geometry.p_b;
			bool flag2 = false;
			// An outset pen is drawn on a copy of the transformed path scaled about its centre by
			// pen width over size plus 1, so the line falls outside the shape; e.g. 100 wide with
			// pen 4 scales by 1.04, moving each side out by 2.
			if (b && ((pen.Alignment == PenAlignment.Outset) ? true : false))
			{
				graphicsPath = (GraphicsPath)graphicsPath.Clone();
				if (e.Shape.AutoShapeType == AutoShapeType.LineInverse)
				{
					System.Drawing.Drawing2D.Matrix matrix = new System.Drawing.Drawing2D.Matrix();
					matrix.Translate(-0.5f, -0.5f);
					graphicsPath.Transform(matrix);
					matrix.Dispose();
				}
				this.ApplyTransform(ref graphicsPath, flipVertical, flipHorizontal, angle, threeDRotation, e.Bounds, bounds5, d);
				GraphicsPath graphicsPath2 = graphicsPath.Clone() as GraphicsPath;
				System.Drawing.Drawing2D.Matrix matrix2 = new System.Drawing.Drawing2D.Matrix();
				RectangleF bounds6 = graphicsPath2.GetBounds();
				float num21 = bounds6.X + bounds6.Width / 2f;
				float num22 = bounds6.Y + bounds6.Height / 2f;
				matrix2.Translate(-num21, -num22, MatrixOrder.Append);
				float x2 = pen.Width / bounds6.Width + 1f;
				float y = pen.Width / bounds6.Height + 1f;
				matrix2.Scale(x2, y, MatrixOrder.Append);
				matrix2.Translate(num21, num22, MatrixOrder.Append);
				graphicsPath2.Transform(matrix2);
				graphics.DrawPath(pen, graphicsPath2);
				graphicsPath2.Dispose();
				matrix2.Dispose();
				flag2 = true;
			}
			else
			{
				graphicsPath = (GraphicsPath)graphicsPath.Clone();
				this.ApplyTransform(ref graphicsPath, flipVertical, flipHorizontal, angle, threeDRotation, e.Bounds, bounds5, d);
			}
			if (a && geometry.FillMode != GeometryFillMode.NoFill)
			{
				// An aliased shape whose stroke may not land on whole pixels gets its fill
				// anti-aliased for this call only, then the previous mode is put back.
				bool flag3 = !antiAlias && b && stroke != null && this.NeedsPixelAlignment(graphicsPath, stroke);
				SmoothingMode smoothingMode2 = graphics.SmoothingMode;
				if (flag3)
				{
					graphics.SmoothingMode = SmoothingMode.AntiAlias;
				}
				this.FillPathBrushes(graphics, array, graphicsPath, geometry.FillMode);
				if (flag3)
				{
					graphics.SmoothingMode = smoothingMode2;
				}
			}
			// flag2 stops an outset stroke, already drawn above, from being drawn a second time.
			if (b && !flag2 && geometry.Stroke)
			{
				SmoothingMode smoothingMode3 = graphics.SmoothingMode;
				if (e.AntiAlias)
				{
					graphics.SmoothingMode = SmoothingMode.AntiAlias;
				}
				else
				{
					graphics.SmoothingMode = SmoothingMode.None;
				}
				graphics.DrawPath(pen, graphicsPath);
				graphics.SmoothingMode = smoothingMode3;
			}
			// Both branches above work on a clone, so it is always disposed here.
			graphicsPath.Dispose();
			num20++;
		}
		if (array != null)
		{
			for (int j = 0; j < array.Length; j++)
			{
				// The caller's brush f may appear in the array and stays owned by the caller, so
				// only brushes created here are disposed.
				if (array[j] != f)
				{
					array[j].Dispose();
				}
			}
		}
		if (pen != null)
		{
			pen.Dispose();
		}
		// Direct mode gives back the borrowed graphics with its smoothing and clip restored; an
		// offscreen Graphics was created here and is disposed.
		if (d && !c)
		{
			graphics.SmoothingMode = smoothingMode;
			graphics.SetClip(clip, CombineMode.Replace);
		}
		else
		{
			graphics.Dispose();
		}
		return result;
	}
	/// <summary>
	/// Returns the union, over each effect of shape a, of the part of rectangle b needed to draw
	/// that effect inside clip c at zoom d; Empty when the shape has no effects.
	/// </summary>
	private GrapeCity.Drawing.Rectangle GetEffectsBounds(ShapeVisual a, GrapeCity.Drawing.Rectangle b, GrapeCity.Drawing.Rectangle c, double d)
	{
		GrapeCity.Drawing.Effects.Effect[] array = a.Effects;
		int num = (array == null) ? 0 : array.Length;
		GrapeCity.Drawing.Rectangle rectangle = GrapeCity.Drawing.Rectangle.Empty;
		if (num > 0)
		{
			for (int i = 0; i < num; i++)
			{
				GrapeCity.Drawing.Effects.Effect effect = array[i];
				GrapeCity.Drawing.Rectangle a2 = b;
				GrapeCity.Drawing.Rectangle rectangle2 = new GrapeCity.Drawing.Rectangle(default(GrapeCity.Drawing.Point), a.Bounds.Size);
				GrapeCity.Drawing.Rectangle rectangle3 = effect.Transform(rectangle2, b, a.ThreeDRotation, a.Rotation, a.FlipVertical, a.FlipHorizontal, d);
				// When the effect's output overflows the clip, the visible part is mapped back
				// through the inverse transform to find which source area feeds it, and that is
				// added to the part of b inside the clip.
				if (!c.Contains(rectangle3))
				{
					rectangle3 = GrapeCity.Drawing.Rectangle.Intersect(rectangle3, c);
					GrapeCity.Drawing.Rectangle a3 = effect.InverseTransform(rectangle2, b, rectangle3, a.ThreeDRotation, a.Rotation, a.FlipVertical, a.FlipHorizontal, d);
					a2 = GrapeCity.Drawing.Rectangle.Union(a3, GrapeCity.Drawing.Rectangle.Intersect(a2, c));
				}
				rectangle = (rectangle.IsEmpty ? a2 : GrapeCity.Drawing.Rectangle.Union(rectangle, a2));
			}
		}
		return rectangle;
	}
	/// <summary>
	/// True when stroke b on path a may not line up with whole pixels: width under 2, an odd
	/// rounded width, or any point whose X or Y plus or minus half the width is more than 0.001
	/// from an integer; e.g. width 2 at X 10.5 gives 11.5, so true.
	/// </summary>
	private bool NeedsPixelAlignment(GraphicsPath a, GrapeCity.Drawing.Pen b)
	{
		float num = (float)b.Width;
		float num2 = num / 2f;
		if (num < 2f)
		{
			return true;
		}
		if ((int)Math.Round((double)num) % 2 != 0)
		{
			return true;
		}
		for (int i = 0; i < a.PathPoints.Length; i++)
		{
			float x = (float)a.PathPoints[i].X;
			float y = (float)a.PathPoints[i].Y;
			if (this.IsNotWholePixel(x + num2, 0.001f) || this.IsNotWholePixel(y + num2, 0.001f) || this.IsNotWholePixel(x - num2, 0.001f) || this.IsNotWholePixel(y - num2, 0.001f))
			{
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// True when a differs from its nearest integer by more than tolerance b.
	/// </summary>
	private bool IsNotWholePixel(float a, float b = 0.001f)
	{
		return Math.Abs((double)(a - (float)Math.Round((double)a))) > (double)b;
	}
	/// <summary>
	/// Builds a new path from a's points turned in 3D about (c, d), keeping a's point types and
	/// fill mode.
	/// </summary>
	private static GraphicsPath RotateGraphicsPath(GraphicsPath a, Rotation b, float c, float d)
	{
		PathData pathData = a.PathData;
		PointF[] points = SpreadDrawingContext.RotatePoints(pathData.Points, b, c, d);
		return new GraphicsPath(points, pathData.Types, a.FillMode);
	}
	/// <summary>
	/// Rotates each point about pivot (c, d) with the quaternion for b, placing it at z=0 and
	/// dropping z after the turn. The array passed in is overwritten and also returned.
	/// </summary>
	internal static PointF[] RotatePoints(PointF[] a, Rotation b, float c, float d)
	{
		System.Numerics.Quaternion quaternion = SpreadDrawingContext.CreateRotationQuaternion(b);
		int num = a.Length;
		for (int i = 0; i < num; i++)
		{
			System.Numerics.Vector3 vector = new System.Numerics.Vector3(a[i].X - c, a[i].Y - d, 0f);
			System.Numerics.Vector3 vector2 = System.Numerics.Vector3.Transform(vector, quaternion);
			a[i] = new PointF(vector2.X + c, vector2.Y + d);
		}
		return a;
	}
	internal static System.Numerics.Quaternion CreateRotationQuaternion(Rotation a)
	{
		// Angles are converted to radians with π/180: yaw comes from 360 minus longitude, pitch
		// from latitude, and roll from the negated 360 minus revolution.
		double num = (360.0 - a.Longitude) * 0.017453292519943295;
		double num2 = a.Latitude * 0.017453292519943295;
		double num3 = -(360.0 - a.Revolution) * 0.017453292519943295;
		System.Numerics.Quaternion quaternion = System.Numerics.Quaternion.CreateFromYawPitchRoll((float)num, 0f, 0f);
		System.Numerics.Quaternion quaternion2 = System.Numerics.Quaternion.CreateFromYawPitchRoll(0f, (float)num2, 0f);
		System.Numerics.Quaternion quaternion3 = System.Numerics.Quaternion.CreateFromYawPitchRoll(0f, 0f, (float)num3);
		// System.Numerics Concatenate applies its first argument before its second, so yaw is
		// applied first, then pitch, then roll.
		return System.Numerics.Quaternion.Concatenate(System.Numerics.Quaternion.Concatenate(quaternion, quaternion2), quaternion3);
	}
	public void DrawLine(GrapeCity.Drawing.Pen a, GrapeCity.Drawing.Point b, GrapeCity.Drawing.Point c)
	{
		this.DrawLineCore(a, (float)b.X, (float)b.Y, (float)c.X, (float)c.Y);
	}
	public void DrawBorder(GrapeCity.Spreadsheet.BorderLine a, double b, double c, double d, double e)
	{
	}
	public void DrawLine(GrapeCity.Drawing.Pen a, double b, double c, double d, double e)
	{
		this.DrawLineCore(a, (float)b, (float)c, (float)d, (float)e);
	}
	/// <summary>
	/// A null GrapeCity pen, or one CreateStrokePen turns into null, draws nothing; the pen is
	/// built for the box spanning both end points at the zoom scale including DPI.
	/// </summary>
	private void DrawLineCore(GrapeCity.Drawing.Pen a, float b, float c, float d, float e)
	{
		if (a == null)
		{
			return;
		}
		RectangleF a2 = new RectangleF(Math.Min(b, d), Math.Min(c, e), Math.Abs(d - b), Math.Abs(e - c));
		Pen pen = this.CreateStrokePen(this.workbook, a, a2, null, GrapeCity.Spreadsheet.Utils.ZoomScaleIncludeDpi(this), ShowColor, Color.Black, null, true);
		if (pen == null)
		{
			return;
		}
		// Anti-aliasing is switched on only around this one DrawLine call and the previous
		// smoothing mode is put back.
		if (AntiAlias)
		{
			SmoothingMode smoothingMode = this.graphics.SmoothingMode;
			this.graphics.SmoothingMode = SmoothingMode.AntiAlias;
			this.graphics.DrawLine(pen, b, c, d, e);
			this.graphics.SmoothingMode = smoothingMode;
		}
		else
		{
			this.graphics.DrawLine(pen, b, c, d, e);
		}
		pen.Dispose();
	}
	public void DrawRectangle(GrapeCity.Drawing.Brush a, GrapeCity.Drawing.Pen b, GrapeCity.Drawing.Rectangle c)
	{
		this.DrawRectangleCore(this.graphics, a, b, c);
	}
	/// <summary>
	/// Fills d with brush b, then strokes it with pen c; either may be null and is then skipped.
	/// </summary>
	private void DrawRectangleCore(Graphics a, GrapeCity.Drawing.Brush b, GrapeCity.Drawing.Pen c, GrapeCity.Drawing.Rectangle d)
	{
		if (b != null)
		{
			Brush brush = this.CreateDrawingBrush(this.workbook, b, new RectangleF((float)d.X, (float)d.Y, (float)d.Width, (float)d.Height), null, ShowColor, Color.White, null);
			if (brush != null)
			{
				a.FillRectangle(brush, (float)d.X, (float)d.Y, (float)d.Width, (float)d.Height);
				brush.Dispose();
			}
		}
		if (c != null)
		{
			RectangleF a2 = new RectangleF((float)d.X, (float)d.Y, (float)d.Width, (float)d.Height);
			Pen pen = this.CreateStrokePen(this.workbook, c, a2, null, 1.0, ShowColor, Color.Black, null, true);
			if (pen != null)
			{
				// For an outset pen the rectangle grows by half the pen width on each side, so the
				// stroke lies outside the filled area.
				if (pen.Alignment == PenAlignment.Outset)
				{
					float num = pen.Width / 2f;
					d.Inflate((double)num, (double)num);
				}
				a.DrawRectangle(pen, (float)d.X, (float)d.Y, (float)d.Width, (float)d.Height);
				pen.Dispose();
			}
		}
	}
	/// <summary>
	/// Radii d and e below 0.5 in either direction fall back to a plain rectangle; otherwise c is
	/// rounded and a rounded path with all four corners is filled and stroked anti-aliased.
	/// </summary>
	public void DrawRoundedRectangle(GrapeCity.Drawing.Brush a, GrapeCity.Drawing.Pen b, GrapeCity.Drawing.Rectangle c, double d, double e)
	{
		if (!(d >= 0.5 && e >= 0.5))
		{
			this.DrawRectangle(a, b, c);
			return;
		}
		c.Round();
		GraphicsPath graphicsPath = this.CreateRoundedRectPath((float)c.Left, (float)c.Top, (float)c.Right, (float)c.Bottom, (float)d, (float)e, true, true, true, true);
		Graphics graphics = this.graphics;
		SmoothingMode smoothingMode = graphics.SmoothingMode;
		graphics.SmoothingMode = SmoothingMode.AntiAlias;
		RectangleF bounds = new RectangleF((float)c.X, (float)c.Y, (float)c.Width, (float)c.Height);
		if (a != null)
		{
			Brush brush = this.CreateBrush(a, bounds, null);
			if (brush != null)
			{
				graphics.FillPath(brush, graphicsPath);
				brush.Dispose();
			}
		}
		if (b != null)
		{
			Pen pen = this.CreatePen(b, bounds, null, false, ShowColor);
			if (pen != null)
			{
				graphics.DrawPath(pen, graphicsPath);
				pen.Dispose();
			}
		}
		graphicsPath.Dispose();
		// The earlier smoothing mode is restored only after fill and stroke have both used the
		// anti-aliased setting.
		graphics.SmoothingMode = smoothingMode;
	}
}
