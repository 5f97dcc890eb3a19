/*
 * Draws spreadsheet shapes onto a System.Drawing Graphics and builds the GDI+ image attributes
 * used for picture colour effects. The constructor takes the device context, DPI, zoom and caching
 * mode from a SpreadWindowGraphics when one is given, and otherwise falls back to no canvas, 96
 * DPI and zoom 1. DrawVisualShape and DrawEffects both go through DrawShapeCore. DrawShapeCore
 * either blits a cached per-shape snapshot bitmap or renders a fresh one, then composites it at
 * the target rectangle. Group fills and outlines are rebuilt in the child's local coordinates by
 * CreateGroupBrush and CreateGroupPen. The static helpers turn saturation, brightness, contrast,
 * gamma and threshold settings into colour matrices.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Text;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using GrapeCity.Drawing;
using GrapeCity.CalcEngine;
using GrapeCity.Native;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.Win;
using Bitmap = System.Drawing.Bitmap;
using Brush = GrapeCity.Drawing.Brush;
using Color = System.Drawing.Color;
using Font = GrapeCity.Spreadsheet.Font;
using Graphics = System.Drawing.Graphics;
using GraphicsPath = System.Drawing.Drawing2D.GraphicsPath;
using Image = System.Drawing.Image;
using LinearGradientBrush = System.Drawing.Drawing2D.LinearGradientBrush;
using MatrixOrder = System.Drawing.Drawing2D.MatrixOrder;
using PathGradientBrush = System.Drawing.Drawing2D.PathGradientBrush;
using Pen = GrapeCity.Drawing.Pen;
using PenAlignment = GrapeCity.Drawing.PenAlignment;
using Point = GrapeCity.Drawing.Point;
using Rectangle = GrapeCity.Drawing.Rectangle;
using RectangleF = System.Drawing.RectangleF;
using TextureBrush = System.Drawing.TextureBrush;
using WrapMode = System.Drawing.Drawing2D.WrapMode;

#nullable enable

internal sealed partial class GraphicsDrawingContext : IDrawingContext
{
	private const int DefaultLevel = 1;
	internal const int DefaultFlags = 7680;

	private const double BaseScale = 100.0;
	internal const float DefaultFontSize = 16;

	#region 静态字段

	static float[] BlurWeights;
	private static float[] EdgeWeights;
	private static float[] dashPatternDashDot;
	private static float[] dashDotPattern;
	private static float[] dashPatternLongDash;
	private static float[] dashPatternLongDashDot;
	/// <summary>
	/// Each compound array sums to 1, e.g. 0.25 + 0.25 + 0.5 for the thin-thick variant.
	/// </summary>
	static float[] compoundDouble;
	private static float[] compoundThinThick;
	private static float[] compoundThickThin;
	/// <summary>
	/// The weights sum to 1: four times 0.1666 is 0.6664, plus 0.3336.
	/// </summary>
	private static float[] GlowWeights;
	/// <summary>
	/// Built by the static constructor with no graphics and no workbook, so it takes the non-window
	/// branch: zoom 1, 96 DPI and caching allowed.
	/// </summary>
	internal static readonly GraphicsDrawingContext Default;
	#endregion

	#region 实例字段

	private Graphics? graphics;
	private bool showColor;
	private bool antiAlias;
	private WindowsGraphics? windowsGraphics;
	private Workbook? workbook;
	internal SpreadCellPainter? renderState;
	internal ShapeLayoutInfo? layoutState;
	private bool cacheable;
	private bool isPrinting;
	private double dpiY;
	private double dpiX;
	private Font? defaultFont;
	private Brush? groupBrush;
	private bool isMeasuring;

	private readonly bool retainedGraphicsMode;
	private bool stateless;
	private double zoomScale;
	private bool rightToLeft;
	private bool isGhosted;
	private bool effectless = false;
	#endregion

	#region 公共属性

	public Font? DefaultFont
	{
		get { return defaultFont; }
		set { defaultFont = value; }
	}

	public Brush? GroupBrush
	{
		get { return groupBrush; }
		set { groupBrush = value; }
	}

	public bool IsPrinting
	{
		get { return isPrinting; }
		set
		{
			// Turning printing on also disables caching and forces stateless drawing. Turning it
			// off restores neither flag.
			if ((isPrinting = value))
			{
				cacheable = false;
				Stateless = true;
			}
		}
	}

	public bool IsMeasuring
	{
		get { return isMeasuring; }
		set { isMeasuring = value; }
	}

	public bool Cacheable
	{
		// The stored flag is only a request: ghosted or stateless drawing always reports false
		// here, which makes DrawShapeCore skip the snapshot path.
		get { return cacheable && !IsGhosted && !Stateless; }
		set { cacheable = value; }
	}

	public bool ShowColor
	{
		get { return showColor; }
		set
		{
			if (value != showColor)
			{
				showColor = value;
			}
		}
	}

	public bool AntiAlias
	{
		get { return antiAlias; }
		set
		{
			// Comparing first avoids touching the Graphics when nothing changes. Both branches
			// need a non-null canvas, so this setter cannot be used on a context built without a
			// SpreadWindowGraphics.
			if (value != antiAlias)
			{
				if ((antiAlias = value))
				{
					graphics!.SmoothingMode = SmoothingMode.AntiAlias;
					// Smoothing and text hinting are switched together, so shapes and text stay
					// consistent.
					graphics.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
				}
				else
				{
					graphics!.SmoothingMode = SmoothingMode.None;
					graphics.TextRenderingHint = TextRenderingHint.SystemDefault;
				}
			}
		}
	}

	public double DpiX
	{
		get { return dpiX; }
		set { dpiX = value; }
	}

	public double DpiY
	{
		get { return dpiY; }
		set { dpiY = value; }
	}
	#endregion

	#region 构造函数

	static GraphicsDrawingContext()
	{
		BlurWeights = new float[] { 1.0f, 3.0f };
		EdgeWeights = new float[] { 4.0f, 3.0f };
		dashPatternDashDot = new float[] { 8.0f, 3.0f };

		dashDotPattern = new float[] { 4.0f, 3.0f, 1.0f, 3.0f };
		dashPatternLongDash = new float[] { 8.0f, 3.0f, 1.0f, 3.0f };

		dashPatternLongDashDot = new float[] { 8.0f, 3.0f, 1.0f, 4.0f, 1.0f, 3.0f };

		compoundDouble = new float[] { 0.3333f, 0.3334f, 0.3333f };
		compoundThinThick = new float[] { 0.25f, 0.25f, 0.5f };
		compoundThickThin = new float[] { 0.5f, 0.25f, 0.25f };
		GlowWeights = new float[] { 0.1666f, 0.1666f, 0.3336f, 0.1666f, 0.1666f };

		Default = new GraphicsDrawingContext(null, null);
	}

	public GraphicsDrawingContext(WindowsGraphics? windowsGraphics, IWorkbook? workbook, double zoomScale = 0, bool includeDpi = true)
	{
		this.windowsGraphics = windowsGraphics;

		if (windowsGraphics is SpreadWindowGraphics swg)
		{
			// View painting makes the context stateless, and caching is enabled only for the
			// opposite case.
			Stateless = swg.IsViewPainting;
			cacheable = !Stateless;

			if ((graphics = (Graphics?)swg.DeviceContext) != null)
			{
				// Mirrors the device's current smoothing mode so that the AntiAlias setter's
				// change check starts from the real state.
				antiAlias = graphics.SmoothingMode == SmoothingMode.AntiAlias;
			}

			dpiX = swg.DeviceDpiX;
			dpiY = swg.DeviceDpiY;

			// A zero zoom means "not given". It is then taken from the root workbook's ZoomFactor
			// when that is reachable, and is 1.0 otherwise.
			if (zoomScale == 0 && workbook is SpreadWorkbookImpl xfactor)
			{
				var sv = xfactor.spreadControl?.GetRootWorkbook();
				ZoomScale = sv?.ZoomFactor ?? 1.0;
			}
			else
			{
				ZoomScale = zoomScale == 0 ? 1.0 : zoomScale;
			}
		}
		else
		{
			cacheable = true;
			ZoomScale = 1.0;
			dpiX = dpiY = 96;
		}

		// The cast requires any non-null workbook to be a Workbook instance.
		this.workbook = (Workbook?)workbook;

		showColor = true;
		retainedGraphicsMode = false;

		if (this.workbook != null)
		{
			DefaultFont = this.workbook.Styles.NormalStyle.Font;
		}
	}
	#endregion

	#region IDrawingContext 属性

	public bool RetainedGraphicsMode
	{
		get { return retainedGraphicsMode; }
	}

	public bool Stateless
	{
		get { return stateless; }
		set { stateless = value; }
	}

	public double ZoomScale
	{
		get { return zoomScale; }
		private set { zoomScale = value; }
	}

	public bool RightToLeft
	{
		get { return rightToLeft; }
		set { rightToLeft = value; }
	}

	public WindowsGraphics NativeGraphics
	{
		get { return windowsGraphics!; }
	}
	#endregion

	#region 内部属性
	internal bool IsNativeRendering
	{
		get
		{
			var wb = workbook;

			// True only when a workbook exists and its active sheet's view is set to display
			// formulas.
			return wb != null && wb.ActiveSheet.View.DisplayFormulas;
		}
	}
	#endregion

	#region IDrawingContext 方法：IsCompatible

	public bool IsCompatible(IVisualShape shape, bool forDrawing)
	{
		return true;
	}
	#endregion

	#region 内部方法：Draw

	#region 内部方法：Draw:CreateImageAttributes

	/// <summary>
	/// The rows are the red, green and blue inputs, each spread equally over the three outputs with
	/// luma weights 0.299, 0.587 and 0.114. Alpha passes through unchanged.
	/// </summary>
	public static ImageAttributes CreateGrayscaleAttributes()
	{
		var attributes = new ImageAttributes();

		var colorMatrix = new ColorMatrix(
			new[]
			{
				new[] { 0.299f, 0.299f, 0.299f, 0f, 0f },
				new[] { 0.587f, 0.587f, 0.587f, 0f, 0f },
				new[] { 0.114f, 0.114f, 0.114f, 0f, 0f },
				new[] { 0f, 0f, 0f, 1f, 0f },
				new[] { 0f, 0f, 0f, 0f, 1f }
			});

		attributes.SetColorMatrix(colorMatrix);

		return attributes;
	}

	/// <summary>
	/// The off-diagonal entries are each channel's luma share scaled by (1 - contrast), the
	/// diagonal adds contrast, and every colour entry is multiplied by saturateness. The last row
	/// adds index to R, G and B as a brightness offset. With saturateness 1, contrast 1 and index 0
	/// the matrix is the identity.
	/// </summary>
	private static ImageAttributes CreateColorAdjustAttributes(float saturateness = 0, float index = 0, float contrast = 1, float gamma = 1, bool grayScale = false)
	{
		var gb = (1 - contrast) * 0.299f;
		var gg = (1 - contrast) * 0.587f;
		var gr = (1 - contrast) * 0.114f;

		var attributes = new ImageAttributes();

		var cm = new[] {
			new[] { saturateness * (gb + contrast), saturateness * gb, saturateness * gb, 0f, 0f },
			new[] { saturateness * gg, saturateness * (gg + contrast), saturateness * gg, 0f, 0f },
			new[] { saturateness * gr, saturateness * gr, saturateness * (gr + contrast), 0f, 0f },
			new[] { 0f, 0f, 0f, 1f, 0f },
			new[] { index, index, index, 0f, 1f }};

		if (grayScale)
		{
			var fm = new[] {
				new[] { 0.299f, 0.299f, 0.299f, 0f, 0f },
				new[] { 0.587f, 0.587f, 0.587f, 0f, 0f },
				new[] { 0.114f, 0.114f, 0.114f, 0f, 0f },
				new[] { 0f, 0f, 0f, 1f, 0f },
				new[] { 0f, 0f, 0f, 0f, 1f }};

			// Multiplies the adjust matrix by the grayscale matrix, so the result also collapses
			// colour to gray.
			cm = MultiplyColorMatrices(cm, fm);
		}

		attributes.SetColorMatrix(new ColorMatrix(cm), ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
		// Gamma is applied to bitmaps only, after the colour matrix.
		attributes.SetGamma(gamma, ColorAdjustType.Bitmap);

		return attributes;
	}

	#region 内部方法：Draw:MultiplyMatrix

	/// <summary>
	/// Each entry [row][col] is the dot product of row 'row' of b with column 'col' of a, so the
	/// result is the 5x5 product b × a. Column 'col' of a is copied into heapA first so the inner
	/// loop reads one contiguous array.
	/// </summary>
	static float[][] MultiplyColorMatrices(float[][] a, float[][] b)
	{
		var c = new float[5][];

		for (var i = 0; i < 5; ++i)
		{
			c[i] = new float[5];
		}

		var len = 5;
		var heapA = new float[5];

		for (var col = 0; col < 5; ++col)
		{
			for (var row = 0; row < 5; ++row)
			{
				heapA[row] = a[row][col];
			}
			
			for (var row = 0; row < 5; ++row)
			{
				var heapB = b[row];
				var sum = 0f;

				for (var i = 0; i < len; ++i)
				{
					sum += heapB[i] * heapA[i];
				}

				c[row][col] = sum;
			}
		}

		return c;
	}
	#endregion
	#region 内部方法：Draw:CreateImageAttributes3

	/// <summary>
	/// GDI+ sets each channel to full when it is above the threshold and to zero when below.
	/// Grayscale runs first, so all three channels agree and the result is black or white.
	/// </summary>
	private static ImageAttributes CreateThresholdAttributes(float threshold)
	{
		var attributes = CreateGrayscaleAttributes();

		attributes.SetThreshold(threshold);

		return attributes;
	}
	#endregion
	#endregion

	#region 内部方法：Draw:CreateImageAttributes2

	public static ImageAttributes? CreatePictureAttributes(PictureColorType colorType, float saturateness, float brightness,
		 float contrast = 1, float gamma = 1, float threshold = 0.5f, bool grayscale = false)
	{
		ImageAttributes? attributes = null;

		switch (colorType)
		{
			case PictureColorType.Automatic:
				// Maps a 0..1 input s to (2s)^2, so 0.5 gives 1 (unchanged) and 1 gives 4.
				saturateness = (saturateness * 2 - 1);
				saturateness = (1 + saturateness) * (1 + saturateness);

				// The brightness offset compensates for saturation: at s = 0.5 the offset is 0, so
				// a brightness of 0.5 maps to an index of 0 and the picture stays as is.
				double off = (1 - saturateness) / 2f;

				brightness = brightness * 2 - 1;
				brightness += (float)off;

				// Results above 1 are remapped through CalcHelper.Smoothstep over the window off-1
				// to off+1, then rescaled with *2-1.
				if (brightness > 1)
				{
					brightness = (float)(CalcHelper.Smoothstep(off - 1, off + 1, brightness) * 2 - 1);
				}

				attributes = CreateColorAdjustAttributes(saturateness, brightness, contrast, gamma, grayscale);
				break;

			case PictureColorType.Grayscale:
				attributes = CreateGrayscaleAttributes();
				break;

			case PictureColorType.BlackWhite:
				attributes = CreateThresholdAttributes(threshold);
				break;

			// Any other colour type returns null, meaning no adjustment, unless grayscale is
			// requested.
			default:

				if (grayscale)
				{
					attributes = CreateGrayscaleAttributes();
				}

				break;
		}

		return attributes;
	}
	#endregion

	#region 内部方法：Draw:ApplyGrayscaleMatrix

	internal static Image? ToGrayscaleImage(Image? image)
	{
		if (image == null) return null;

		// The result is a new 32-bit ARGB bitmap that the caller owns. The source image is not
		// changed.
		var canvas = new Bitmap(image.Width, image.Height, PixelFormat.Format32bppArgb);

		//MUST SET
		canvas.SetResolution(image.HorizontalResolution, image.VerticalResolution);

		var attributes = CreateGrayscaleAttributes();

		using (var g = Graphics.FromImage(canvas))
		{
			var unit = GraphicsUnit.Pixel;
			var sourceRectangle = image.GetBounds(ref unit);
			var destinationRectangle = new System.Drawing.Rectangle(System.Drawing.Point.Empty, image.Size);

			g.DrawImage(image, destinationRectangle, sourceRectangle.X, sourceRectangle.Y,
				sourceRectangle.Width, sourceRectangle.Height, GraphicsUnit.Pixel, attributes);
		}

		attributes.Dispose();

		return canvas;
	}
	#endregion

	#region 内部方法：Draw:Color2Gray

	internal static Color ToGrayscaleColor(Color c)
	{
		// Uses the same luma weights as the grayscale matrix and keeps alpha. For example, pure
		// red (255, 0, 0) gives 76.245, which rounds to 76.
		var gray = (int)Math.Round(0.299 * c.R + 0.587 * c.G + 0.114 * c.B, MidpointRounding.AwayFromZero);

		return Color.FromArgb(c.A, gray, gray, gray);
	}
	#endregion

	#region 内部方法：Draw:ChangeOpacity

	/// <summary>
	/// Scales only alpha by opacity through Matrix33. At 0.5, alpha 255 becomes about 128. The
	/// caller owns the returned bitmap.
	/// </summary>
	private static Bitmap CreateTransparentBitmap(Image image, double opacity)
	{
		var width = image.Width;
		var height = image.Height;

		// create a Bitmap the size of the image provided  
		var bmp = new Bitmap(width, height);

		// create a graphics object from the bitmap

		using (var gfx = Graphics.FromImage(bmp))
		{
			// create a color matrix object  
			var colormatrix = new ColorMatrix(
				new[] {
				new float[]{1, 0, 0, 0, 0},
				new float[]{0, 1, 0, 0, 0},
				new float[]{0, 0, 1, 0, 0},
				new float[]{0, 0, 0, (float)opacity, 0},
				new float[]{0, 0, 0, 0, 1}
				});

			// create image attributes  
			var imgAttribute = new ImageAttributes();

			// set the color matrix attribute  
			imgAttribute.SetColorMatrix(colormatrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);

			// draw the original image on the new image  
			// using the image attributes  

			gfx.DrawImage(image, new System.Drawing.Rectangle(0, 0, width, height), 0, 0, width, height, GraphicsUnit.Pixel, imgAttribute);

			imgAttribute.Dispose();
		}

		return bmp;
	}
	#endregion
	#endregion

	#region IDrawingContext 属性：Canvas

	public Graphics? Canvas
	{
		get { return graphics; }
	}
	#endregion

	#region IDrawingContext 属性：Workbook

	public IWorkbook? Workbook
	{
		get { return workbook; }
	}
	#endregion

	#region 内部属性：IsGhosted

	internal bool IsGhosted
	{
		get { return isGhosted; }
		set { isGhosted = value; }
	}
	#endregion

	#region IDrawingContext 方法：DrawEllipse

	public void DrawEllipse(Brush brush, Pen pen, Point center, double radiusX, double radiusY)
	{
		// Converts centre and radii to a bounding box: centre (10, 20) with radii 5 and 3 gives
		// (5, 17, 10, 6).
		var x = center.X - radiusX;
		var y = center.Y - radiusY;
		var width = radiusX * 2;
		var height = radiusY * 2;
		var bounds = new RectangleF((float)x, (float)y, (float)width, (float)height);

		// The fill is drawn before the outline so the stroke sits on top. Each GDI+ brush or pen
		// is disposed right after use, and a null result skips that part.
		if (brush != null)
		{
			var d2db = CreateBrushWithDefaults(brush, bounds, null);

			if (d2db != null)
			{
				graphics!.FillEllipse(d2db, bounds);
				d2db.Dispose();
			}
		}

		if (pen != null)
		{
			var d2dp = CreatePen(pen, bounds, null, false, ShowColor);

			if (d2dp != null)
			{
				graphics!.DrawEllipse(d2dp, (float)x, (float)y, (float)width, (float)height);
				d2dp.Dispose();
			}
		}
	}
	#endregion

	#region 内部方法：DrawEffects

	/// <summary>
	/// The Conditional attribute removes every call to this method from builds without the DEBUG
	/// symbol.
	/// </summary>
	[Conditional("DEBUG")]
	private void DrawPathShadow(System.Drawing.Drawing2D.GraphicsPath path, double radius, double angle)
	{
		if (radius != 0)
		{
			PathGradientBrush pgb = new PathGradientBrush(path);
			pgb.WrapMode = WrapMode.Clamp;
			ColorBlend cb = new ColorBlend(3);
			cb.Colors = new Color[] { Color.Transparent, Color.FromArgb(180, Color.DimGray), Color.FromArgb(180, Color.DimGray) };
			cb.Positions = new float[] { 0f, 0.1f, 1f };
			// In a PathGradientBrush position 0 is the path boundary, so the edge is transparent
			// and reaches dim gray 10% of the way inward.
			pgb.InterpolationColors = cb;

			angle *= (Math.PI / 180);
			// With radius 4 and angle 90 degrees, dx is about 0 and dy is 4. The shadow is painted
			// at that offset and the inverse translation then restores the transform.
			float dx = (float)(radius * Math.Cos(angle));
			float dy = (float)(radius * Math.Sin(angle));

			graphics!.TranslateTransform(dx, dy);
			graphics.FillPath(pgb, path);
			graphics.TranslateTransform(-dx, -dy);
			pgb.Dispose();
		}
	}
	#endregion

	#region IDrawingContext 方法：DrawEffects

	public void DrawEffects(IVisualShape? shape, Rectangle rect)
	{
		// Same pipeline as DrawVisualShape, but with no clipping and with the effect flag set.
		DrawShapeCore(shape!, rect, true);
	}

	/// <summary>
	/// Walks every ancestor and adds its origin. A parent at (10, 5) under a grandparent at (100,
	/// 50) shifts the bounds by (110, 55).
	/// </summary>
	private Rectangle GetAbsoluteBounds(IVisualShape shape, Rectangle bounds)
	{
		for (var s = shape.Parent; s != null; s = s.Parent)
		{
			bounds.Offset(s.Bounds.X, s.Bounds.Y);
		}

		return bounds;
	}
	#endregion

	#region IDrawingContext 方法：DrawVisualShape

	public void DrawVisualShape(IVisualShape? shape, Rectangle rect)
	{
		if (shape!.ClipToBounds)
		{
			// Graphics.Clip yields a region copy, which is put back after drawing so the
			// intersection does not leak to later shapes.
			var oldState = graphics!.Clip;
			var dos = (ShapeVisual)shape;
			var r = ToRectangleF(rect);
			var zoom = dos.IsNotChartShape ? Utils.ZoomScaleIncludeDpi(this) : 1;
			// The pen is built only to read its width. Rounded rectangles grow their clip by that
			// width on each side so the outline is not cut off.
			var pen = CreatePen(workbook, dos.Stroke, RectangleF.Empty, dos, zoom, true, Color.Transparent, null, true);

			if (dos.SourceShape != null && dos.SourceShape.AutoShapeType == AutoShapeType.RoundedRectangle && pen != null)
			{
				r.Inflate(pen.Width, pen.Width);
			}

			if (dos.Transform != null)
			{
				// The clip rectangle gets the shape's flip and rotation matrix, so it matches the
				// transformed shape before it is intersected.
				using var m = ShapeVisual.BuildFlipMatrix(dos.FlipHorizontal, dos.FlipVertical, dos.RotationAngle, rect);
				using var gp = new GraphicsPath();

				gp.AddRectangle(r);
				gp.Transform(m);

				graphics.SetClip(gp, CombineMode.Intersect);
			}
			else
			{
				graphics.IntersectClip(r);
			}

			DrawShapeCore(shape, rect, false);

			graphics.Clip = oldState;
		}
		else
		{
			DrawShapeCore(shape!, rect, false);
		}
	}

	private void DrawShapeCore(IVisualShape shape, Rectangle rect, Boolean anffect)
	{
		// Without caching, rendering happens in shape-local space. The canvas is moved to the
		// target origin and the shape's bounds are temporarily rebased to (0, 0). The rect's
		// location is zeroed so the later translation does not add it twice.
		bool saveState = !Cacheable;

		var dos = (ShapeVisual)shape;

		Bitmap? d2d;

		Point offset;

		var oldMatrix = graphics!.Transform;

		var oldDocBounds = dos.Bounds;

		var targetLocation = rect.Location;

		if (saveState)
		{
			graphics.TranslateTransform((float)rect.X, (float)rect.Y);

			dos.Bounds = new Rectangle(Point.Empty, oldDocBounds.Size);

			rect.Location = default;
		}

		// A stored snapshot is reused with its stored origin only when caching is allowed and the
		// pass is not ghosted.
		if (!saveState && dos.Snapshot != null && !IsGhosted)
		{
			d2d = dos.Snapshot;
			offset = new Point(dos.Origin.X, dos.Origin.Y);
		}
		else
		{
			System.Drawing.Brush? overrideBrush = null;
			System.Drawing.Pen? overridePen = null;
			var shape2 = dos.SourceShape;
			// Moves group brush bounds from sheet coordinates into the shape's local space.
			var delta = new Point(-targetLocation.X, -targetLocation.Y);

			if (shape2 != null)
			{
				if (shape2.Parent is GroupShape)
				{
					overrideBrush = CreateGroupBrush(shape2, delta);
				}

				// A child whose pen is the group sentinel is outlined with a pen built from the
				// nearest ancestor that owns a real pen.
				if (shape2.Pen == Pen.GroupPen)
				{
					overridePen = CreateGroupPen((ShapeVisual)dos.Parent!);
				}
			}

			d2d = RenderShape(shape, overrideBrush, overridePen, out offset, false, (saveState && !IsGhosted), anffect, 0, delta);

			// On a failed render the temporary transform and bounds are undone, and the saved
			// matrix copy is freed before returning.
			if (d2d == null)
			{
				if (saveState)
				{
					graphics.Transform = oldMatrix;
					dos.Bounds = oldDocBounds;
				}

				oldMatrix.Dispose();
				return;
			}

			// The new bitmap becomes the snapshot only on cacheable, non-ghosted passes. Those are
			// exactly the cases where it is not disposed below.
			if (!saveState && !IsGhosted)
			{
				dos.Snapshot = d2d;
				dos.Origin = offset;
			}
		}

		var gg = graphics;

		// The bitmap's offset is relative to the shape, so it is added to the target location.
		gg.TranslateTransform((float)(rect.X + offset.X), (float)(rect.Y + offset.Y));

		var figureOldMode = gg.InterpolationMode;
		var figureOldOffsetMode = gg.PixelOffsetMode;

		gg.InterpolationMode = InterpolationMode.High;

		if (IsGhosted)
		{
			var m = new System.Drawing.Imaging.ColorMatrix();
			// Matrix33 scales alpha, so a ghosted shape is drawn at 60% opacity.
			m.Matrix33 = 0.6f;
			var ia = new System.Drawing.Imaging.ImageAttributes();
			ia.SetColorMatrix(m, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
			gg.DrawImage(d2d!, new System.Drawing.Rectangle(0, 0, d2d!.Width, d2d.Height),
				0, 0, d2d.Width, d2d.Height, GraphicsUnit.Pixel, ia);
			gg.InterpolationMode = figureOldMode;
			// A ghosted pass never reads or fills the snapshot, so its bitmap is owned here.
			d2d.Dispose();
		}
		else
		{
			// Nearest-neighbour sampling with no pixel offset copies the bitmap one to one without
			// blurring its edges.
			gg.PixelOffsetMode = PixelOffsetMode.None;
			gg.InterpolationMode = InterpolationMode.NearestNeighbor;
			
			gg.DrawImage(d2d!, new System.Drawing.Rectangle(0, 0, d2d!.Width, d2d.Height),
				0, 0, d2d.Width, d2d.Height, GraphicsUnit.Pixel);
			// Without caching the bitmap is freshly rendered and not kept as the snapshot, so it
			// is owned here.
			if (saveState)
				d2d.Dispose();
		}

		gg.InterpolationMode = figureOldMode;
		gg.PixelOffsetMode = figureOldOffsetMode;

		// Restores the transform from before both translations. The saved copy is disposed after
		// it is assigned back.
		gg.Transform = oldMatrix;

		oldMatrix.Dispose();

		if (saveState)
		{
			// Puts back the bounds that were rebased to the origin at the start.
			dos.Bounds = oldDocBounds;
		}
	}
	#endregion

	#region 内部方法：DrawShape

	private System.Drawing.Brush? CreateGroupBrush(Shape shape, Point delta)
	{
		// Only an inherited group brush is handled. Anything else gives null, so the shape keeps
		// its own fill.
		if (GroupBrush is not InheritedBrush groupBrush)
		{
			return null;
		}

		var bounds = groupBrush.Bounds;

		bounds.Offset(delta);

		var rect = ToRectangleF(bounds);
		var brush = CreateBrushWithDefaults(groupBrush.Brush, rect, null);

		// Rotating fills take the transform of the first ancestor whose brush is not itself the
		// group sentinel. The code expects such an ancestor to exist.
		if (groupBrush.Brush != null && groupBrush.Brush.RotateWithShape)
		{
			var o = shape.Parent as Shape;

			while (o != null && o.Brush == Brush.Group)
			{
				o = o.Parent as Shape;
			}

			bool flipH = o!.HorizontalFlip, flipV = o.VerticalFlip;
			double angle = o.Rotation;
			var patternMatrix = ShapeVisual.BuildFlipMatrix(flipH, flipV, angle, bounds);

			if (patternMatrix != null)
			{
				// Only gradient and texture brushes carry a transform. Any other brush is returned
				// untransformed.
				if (brush is LinearGradientBrush lgb)
				{
					lgb.MultiplyTransform(patternMatrix, MatrixOrder.Append);
				}
				else if (brush is PathGradientBrush pgb)
				{
					pgb.MultiplyTransform(patternMatrix, MatrixOrder.Append);
				}
				else if (brush is TextureBrush tb)
				{
					tb.MultiplyTransform(patternMatrix, MatrixOrder.Append);
				}
			}
		}

		return brush;
	}

	private System.Drawing.Pen? CreateGroupPen(ShapeVisual groupObj)
	{
		// Climbs past nested groups that also inherit their pen until it reaches the group that
		// defines one.
		while (groupObj.SourceShape.Pen == Pen.GroupPen)
		{
			groupObj = (ShapeVisual)groupObj.Parent!;
		}

		// The outline box is the union of all child bounds, so the group needs at least one child.
		var rect = groupObj[0].Bounds;
		var count = groupObj.ChildCount;

		for (var i = 1; i < count; ++i)
		{
			rect.Union(groupObj[i].Bounds);
		}

		var gp = groupObj.SourceShape.Pen!;

		switch (gp.Alignment)
		{
			// Center alignment grows the box by half the width here and by another half in the if
			// below. A Center pen of width 4 therefore grows it by 4 on each side. Inset grows it
			// by the full width, and other alignments leave it unchanged.
			case PenAlignment.Center:
				{
					var offset = gp.Width / 2;

					rect.Inflate(offset, offset);
				}
				break;

			case PenAlignment.Inset:
				{
					var offset = gp.Width;

					rect.Inflate(offset, offset);
				}
				break;
		}

		if (gp.Alignment == PenAlignment.Center)
		{
			var offset = (float)gp.Width / 2;

			rect.Inflate(offset, offset);
		}

		var grect = ToRectangleF(rect);

		// Colour display is passed as true here rather than read from ShowColor.
		return CreatePen(groupObj.SourceShape.Pen!, grect, null, false, true);
	}
	#endregion
}
