/*
 * Adapts a GDI+ Graphics surface to the spreadsheet drawing interface, so that cells and shapes
 * can be painted, printed or measured through one context. The constructor reads DPI, zoom,
 * anti-aliasing and whether caching is allowed from the native graphics wrapper, and falls back to
 * 96 DPI and zoom 1 without one. Static helpers build ImageAttributes color matrices for the
 * picture color modes: grayscale, black and white, and contrast, brightness and saturation. Shapes
 * are rendered to a bitmap and then copied onto the surface; a cacheable context keeps that bitmap
 * on the shape visual for reuse, while any other context renders the shape at a local origin and
 * disposes the bitmap. Children of a group take their fill and outline from GroupBrush and from
 * the nearest ancestor with its own pen. Each draw restores the surface's transform, clip and
 * interpolation settings.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Drawing;
using FarPoint.Win.Spread;
using GrapeCity.Spreadsheet.Win;
using GrapeCity.Native;

internal sealed partial class SpreadDrawingContext : GrapeCity.Drawing.IDrawingContext
{
	private const int DefaultDpi = 1;

	internal const int MaxImageDimension = 7680;

	private const double PercentBase = 100.0;

	internal const float BaseBlurRadius = 16f;

	private static float[] ScratchBufferA = new float[2]
	{
		1f,
		3f
	};

	private static float[] ScratchBufferB = new float[2]
	{
		4f,
		3f
	};

	private static float[] DashDotPattern = new float[2]
	{
		8f,
		3f
	};

	private static float[] DashDotDotPattern = new float[4]
	{
		4f,
		3f,
		1f,
		3f
	};

	private static float[] LongDashDotPattern = new float[4]
	{
		8f,
		3f,
		1f,
		3f
	};

	private static float[] DashDotDotPattern2 = new float[6]
	{
		8f,
		3f,
		1f,
		4f,
		1f,
		3f
	};

	/// <summary>
	/// Sums to exactly 1.0 (0.3333 + 0.3334 + 0.3333), so the three parts cover the whole width
	/// with no gap.
	/// </summary>
	private static float[] EqualWeights = new float[3]
	{
		0.3333f,
		0.3334f,
		0.3333f
	};

	/// <summary>
	/// Also sums to 1.0, with the last part taking half.
	/// </summary>
	private static float[] LateWeights = new float[3]
	{
		0.25f,
		0.25f,
		0.5f
	};

	private static float[] DoubleCompoundPattern = new float[3]
	{
		0.5f,
		0.25f,
		0.25f
	};

	/// <summary>
	/// The five parts sum to 1.0: four of 0.1666 give 0.6664, and 0.3336 makes up the rest.
	/// </summary>
	private static float[] ScratchBufferC = new float[5]
	{
		0.1666f,
		0.1666f,
		0.3336f,
		0.1666f,
		0.1666f
	};

	/// <summary>
	/// Has no native graphics and no workbook, so the constructor gives it 96 DPI, zoom 1, caching
	/// on and a null surface.
	/// </summary>
	internal static readonly SpreadDrawingContext Default = new SpreadDrawingContext(null, null, 0.0, true);

	private System.Drawing.Graphics graphics;

	private bool showColor;

	private bool antiAlias;

	private WindowsGraphics windowsGraphics;

	private GrapeCity.Spreadsheet.Workbook workbook;

	internal CellPaintingContext renderCache;

	internal ShapeAnchorData renderState;

	private bool cacheable;

	private bool isPrinting;

	private double dpiYValue;

	private double dpiXValue;

	private GrapeCity.Spreadsheet.Font defaultFont;

	private GrapeCity.Drawing.Brush groupBrush;

	private bool isMeasuring;

	private readonly bool retainedMode;

	private bool stateless;

	private double zoomScale;

	private bool rightToLeft;

	private bool translucent;

	private bool IsEffectless;

	public GrapeCity.Spreadsheet.Font DefaultFont
	{
		get
		{
			return defaultFont;
		}
		set
		{
			defaultFont = value;
		}
	}

	public GrapeCity.Drawing.Brush GroupBrush
	{
		get
		{
			return groupBrush;
		}
		set
		{
			groupBrush = value;
		}
	}

	/// <summary>
	/// Turning printing on also turns caching off and makes the context stateless. Turning it off
	/// does not restore either setting.
	/// </summary>
	public bool IsPrinting
	{
		get
		{
			return isPrinting;
		}
		set
		{
			isPrinting = value;
			if (isPrinting)
			{
				cacheable = false;
				Stateless = true;
			}
		}
	}

	public bool IsMeasuring
	{
		get
		{
			return isMeasuring;
		}
		set
		{
			isMeasuring = value;
		}
	}

	/// <summary>
	/// Reports true only when caching was allowed and the context is neither drawing placeholder
	/// outlines nor stateless. DrawShapeImage uses this to choose between the cached bitmap and a
	/// local render.
	/// </summary>
	public bool Cacheable
	{
		get
		{
			return cacheable && !DrawPlaceholderOutlines && !Stateless;
		}
		set
		{
			cacheable = value;
		}
	}

	public bool ShowColor
	{
		get
		{
			return showColor;
		}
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
		get
		{
			return antiAlias;
		}
		// The setter writes to the Graphics surface, so it needs a context built with a device
		// context. A value equal to the current one returns before touching the surface.
		set
		{
			if (value == antiAlias)
			{
				return;
			}
			// Assigns the field and then tests the new value.
			if (antiAlias = value)
			{
				graphics.SmoothingMode = SmoothingMode.AntiAlias;
				graphics.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
			}
			else
			{
				graphics.SmoothingMode = SmoothingMode.None;
				graphics.TextRenderingHint = TextRenderingHint.SystemDefault;
			}
		}
	}

	public double DpiX
	{
		get
		{
			return dpiXValue;
		}
		set
		{
			dpiXValue = value;
		}
	}

	public double DpiY
	{
		get
		{
			return dpiYValue;
		}
		set
		{
			dpiYValue = value;
		}
	}

	public bool RetainedGraphicsMode
	{
		get
		{
			return retainedMode;
		}
	}

	public bool Stateless
	{
		get
		{
			return stateless;
		}
		set
		{
			stateless = value;
		}
	}

	public double ZoomScale
	{
		get
		{
			return zoomScale;
		}
		private set
		{
			zoomScale = value;
		}
	}

	public bool RightToLeft
	{
		get
		{
			return rightToLeft;
		}
		set
		{
			rightToLeft = value;
		}
	}

	public WindowsGraphics NativeGraphics
	{
		get
		{
			return windowsGraphics;
		}
	}

	/// <summary>
	/// True only when a workbook is present and its active sheet displays formulas.
	/// </summary>
	internal bool HasZoomScale
	{
		get
		{
			GrapeCity.Spreadsheet.Workbook current = workbook;
			return current != null && current.ActiveSheet.View.DisplayFormulas;
		}
	}

	public System.Drawing.Graphics DrawingSurface
	{
		get
		{
			return graphics;
		}
	}

	public IWorkbook Workbook
	{
		get
		{
			return workbook;
		}
	}

	/// <summary>
	/// Backed by the translucent field. When set, shapes are drawn faded, their bitmaps are not
	/// cached, and Cacheable reports false.
	/// </summary>
	internal bool DrawPlaceholderOutlines
	{
		get
		{
			return translucent;
		}
		set
		{
			translucent = value;
		}
	}

	/// <summary>
	/// A SpreadWindowGraphics supplies the device context and DPI, and its IsViewPainting flag
	/// makes the context stateless and therefore not cacheable. Any other native graphics leaves
	/// the surface null.
	/// </summary>
	public SpreadDrawingContext(WindowsGraphics nativeGraphics, IWorkbook owner, double zoom = 0.0, bool enabled = true)
	{
		windowsGraphics = nativeGraphics;
		SpreadWindowGraphics spreadGraphics = nativeGraphics as SpreadWindowGraphics;
		RalraNoWorkbook spreadWorkbook;
		if (spreadGraphics != null)
		{
			Stateless = spreadGraphics.IsViewPainting;
			cacheable = !Stateless;
			graphics = (System.Drawing.Graphics)spreadGraphics.DeviceContext;
			if (graphics != null)
			{
				antiAlias = graphics.SmoothingMode == SmoothingMode.AntiAlias;
			}
			dpiXValue = spreadGraphics.DeviceDpiX;
			dpiYValue = spreadGraphics.DeviceDpiY;
			// A zoom of 0 means the root view's ZoomFactor is used, or 1.0 when there is no view.
			// If the owner is not a RalraNoWorkbook, ZoomScale keeps the value passed in, 0
			// included.
			if (zoom == 0.0 && (spreadWorkbook = owner as RalraNoWorkbook) != null)
			{
				SpreadView rootView = spreadWorkbook.SpreadControl?.GetRootWorkbook();
				ZoomScale = ((rootView != null) ? rootView.ZoomFactor : 1.0);
			}
			else
			{
				ZoomScale = zoom;
			}
		}
		else
		{
			cacheable = true;
			ZoomScale = 1.0;
			dpiXValue = (dpiYValue = 96.0);
		}
		workbook = (GrapeCity.Spreadsheet.Workbook)owner;
		showColor = true;
		retainedMode = false;
		// Without a workbook, DefaultFont stays null.
		if (workbook != null)
		{
			DefaultFont = workbook.Styles.NormalStyle.Font;
		}
	}

	/// <summary>
	/// Returns true for every shape and flag.
	/// </summary>
	public bool IsCompatible(GrapeCity.Drawing.IVisualShape shape, bool value)
	{
		return true;
	}

	/// <summary>
	/// GDI+ multiplies a row color vector by this matrix, so every output channel becomes 0.299R +
	/// 0.587G + 0.114B, the Rec. 601 luma weights. Alpha is passed through unchanged.
	/// </summary>
	public static ImageAttributes CreateGrayscaleAttributes()
	{
		ImageAttributes attributes = new ImageAttributes();
		attributes.SetColorMatrix(new ColorMatrix(new float[5][]
		{
			new float[5] { 0.299f, 0.299f, 0.299f, 0f, 0f },
			new float[5] { 0.587f, 0.587f, 0.587f, 0f, 0f },
			new float[5] { 0.114f, 0.114f, 0.114f, 0f, 0f },
			new float[5] { 0f, 0f, 0f, 1f, 0f },
			new float[5] { 0f, 0f, 0f, 0f, 1f }
		}));
		return attributes;
	}

	/// <summary>
	/// Builds the standard saturation matrix scaled by contrast, with brightness added in the
	/// translation row. With saturation 1 the off-diagonal terms are zero and each channel is
	/// simply multiplied by contrast. With saturation 0, every channel becomes contrast times the
	/// luma.
	/// </summary>
	private static ImageAttributes CreateColorAdjustAttributes(float contrast = 0f, float brightness = 0f, float saturation = 1f, float gamma = 1f, bool grayscale = false)
	{
		float red = (1f - saturation) * 0.299f;
		float green = (1f - saturation) * 0.587f;
		float blue = (1f - saturation) * 0.114f;
		ImageAttributes attributes = new ImageAttributes();
		float[][] matrix = new float[5][]
		{
			new float[5]
			{
				contrast * (red + saturation),
				contrast * red,
				contrast * red,
				0f,
				0f
			},
			new float[5]
			{
				contrast * green,
				contrast * (green + saturation),
				contrast * green,
				0f,
				0f
			},
			new float[5]
			{
				contrast * blue,
				contrast * blue,
				contrast * (blue + saturation),
				0f,
				0f
			},
			new float[5] { 0f, 0f, 0f, 1f, 0f },
			new float[5] { brightness, brightness, brightness, 0f, 1f }
		};
		if (grayscale)
		{
			float[][] grayMatrix = new float[5][]
			{
				new float[5] { 0.299f, 0.299f, 0.299f, 0f, 0f },
				new float[5] { 0.587f, 0.587f, 0.587f, 0f, 0f },
				new float[5] { 0.114f, 0.114f, 0.114f, 0f, 0f },
				new float[5] { 0f, 0f, 0f, 1f, 0f },
				new float[5] { 0f, 0f, 0f, 0f, 1f }
			};
			// Computes grayMatrix times matrix. Since a color is a row vector, this converts it to
			// gray first and then applies contrast and brightness.
			matrix = MultiplyColorMatrices(matrix, grayMatrix);
		}
		attributes.SetColorMatrix(new ColorMatrix(matrix), ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
		attributes.SetGamma(gamma, ColorAdjustType.Bitmap);
		return attributes;
	}

	/// <summary>
	/// Computes result[row][j] as the sum over m of right[row][m] * left[m][j]. That is the product
	/// right × left, so applying the result applies right first and then left. Both inputs must be
	/// 5×5.
	/// </summary>
	private static float[][] MultiplyColorMatrices(float[][] left, float[][] right)
	{
		float[][] result = new float[5][];
		for (int i = 0; i < 5; i++)
		{
			result[i] = new float[5];
		}
		int size = 5;
		float[] column = new float[5];
		for (int j = 0; j < 5; j++)
		{
			for (int k = 0; k < 5; k++)
			{
				column[k] = left[k][j];
			}
			for (int row = 0; row < 5; row++)
			{
				float[] rowValues = right[row];
				float sum = 0f;
				for (int m = 0; m < size; m++)
				{
					sum += rowValues[m] * column[m];
				}
				result[row][j] = sum;
			}
		}
		return result;
	}

	/// <summary>
	/// Converts to gray and then lets GDI+ set each channel to full or zero, split at the
	/// threshold.
	/// </summary>
	private static ImageAttributes CreateThresholdAttributes(float threshold)
	{
		ImageAttributes attributes = CreateGrayscaleAttributes();
		attributes.SetThreshold(threshold);
		return attributes;
	}

	/// <summary>
	/// Returns null for color types not listed here unless grayscale is requested, in which case no
	/// adjustment is made. Greyscale and BlackAndWhite ignore contrast, brightness, saturation and
	/// gamma.
	/// </summary>
	public static ImageAttributes CreatePictureAttributes(PictureColorType colorType, float contrast, float brightness, float saturation = 1f, float gamma = 1f, float threshold = 0.5f, bool grayscale = false)
	{
		ImageAttributes result = null;
		switch (colorType)
		{
		case PictureColorType.LightingAndSaturation:
		{
			// Maps contrast c to (2c)² after recentring it. For example, 0.5 gives 1 (unchanged),
			// 1 gives 4 and 0 gives 0. Brightness is recentred to 2b − 1, and shift adds (1 −
			// contrast)/2 so that mid grey stays in place when contrast changes. With contrast 0.5
			// and brightness 0.5, contrast becomes 1, shift becomes 0 and brightness becomes 0,
			// which is the identity.
			contrast = contrast * 2f - 1f;
			contrast = (1f + contrast) * (1f + contrast);
			double shift = (1f - contrast) / 2f;
			brightness = brightness * 2f - 1f;
			brightness += (float)shift;
			// Brightness above 1 is passed through CalcHelper.Smoothstep over shift−1 to shift+1
			// and rescaled with *2 − 1, which bends large values instead of using them as they
			// are.
			if (brightness > 1f)
			{
				brightness = (float)CalcHelper.Smoothstep(shift - 1.0, shift + 1.0, brightness) * 2f - 1f;
			}
			result = CreateColorAdjustAttributes(contrast, brightness, saturation, gamma, grayscale);
			break;
		}
		case PictureColorType.Greyscale:
			result = CreateGrayscaleAttributes();
			break;
		case PictureColorType.BlackAndWhite:
			result = CreateThresholdAttributes(threshold);
			break;
		default:
			if (grayscale)
			{
				result = CreateGrayscaleAttributes();
			}
			break;
		}
		return result;
	}

	/// <summary>
	/// The copy is drawn through the grayscale attributes, so it comes back as a gray 32bpp ARGB
	/// bitmap with the source's DPI. The caller owns the returned bitmap.
	/// </summary>
	internal static System.Drawing.Image CopyImage(System.Drawing.Image source)
	{
		if (source == null)
		{
			return null;
		}
		Bitmap bitmap = new Bitmap(source.Width, source.Height, PixelFormat.Format32bppArgb);
		bitmap.SetResolution(source.HorizontalResolution, source.VerticalResolution);
		ImageAttributes attributes = CreateGrayscaleAttributes();
		using (System.Drawing.Graphics target = System.Drawing.Graphics.FromImage(bitmap))
		{
			GraphicsUnit unit = GraphicsUnit.Pixel;
			RectangleF sourceBounds = source.GetBounds(ref unit);
			System.Drawing.Rectangle rectangle = new System.Drawing.Rectangle(System.Drawing.Point.Empty, source.Size);
			target.DrawImage(source, rectangle, sourceBounds.X, sourceBounds.Y, sourceBounds.Width, sourceBounds.Height, unit, attributes);
		}
		attributes.Dispose();
		return bitmap;
	}

	internal static System.Drawing.Color ToGrayscaleColor(System.Drawing.Color color)
	{
		// Uses the same luma weights, rounded half away from zero. For example, pure red (255,0,0)
		// gives 76.245, which becomes 76. Alpha is kept.
		int gray = (int)Math.Round((double)color.R * 0.299 + (double)color.G * 0.587 + (double)color.B * 0.114, MidpointRounding.AwayFromZero);
		return System.Drawing.Color.FromArgb((int)color.A, gray, gray, gray);
	}

	/// <summary>
	/// Multiplies only the alpha channel by opacity. For example, 0.5 turns a fully opaque pixel
	/// about half transparent. The caller must dispose the returned bitmap.
	/// </summary>
	private static Bitmap CreateAlphaBitmap(System.Drawing.Image source, double opacity)
	{
		int width = source.Width;
		int height = source.Height;
		Bitmap bitmap = new Bitmap(width, height);
		using (System.Drawing.Graphics target = System.Drawing.Graphics.FromImage(bitmap))
		{
			ColorMatrix matrix = new ColorMatrix(new float[5][]
			{
				new float[5] { 1f, 0f, 0f, 0f, 0f },
				new float[5] { 0f, 1f, 0f, 0f, 0f },
				new float[5] { 0f, 0f, 1f, 0f, 0f },
				new float[5]
				{
					0f,
					0f,
					0f,
					(float)opacity,
					0f
				},
				new float[5] { 0f, 0f, 0f, 0f, 1f }
			});
			ImageAttributes attributes = new ImageAttributes();
			attributes.SetColorMatrix(matrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
			target.DrawImage(source, new System.Drawing.Rectangle(0, 0, width, height), 0, 0, width, height, GraphicsUnit.Pixel, attributes);
			attributes.Dispose();
		}
		return bitmap;
	}

	public void DrawEllipse(GrapeCity.Drawing.Brush brush, GrapeCity.Drawing.Pen pen, GrapeCity.Drawing.Point center, double radiusX, double radiusY)
	{
		// Turns the centre and radii into a bounding box. For example, centre (10,10) with radii 5
		// and 3 gives the box (5,7,10,6).
		double x = center.X - radiusX;
		double y = center.Y - radiusY;
		double width = radiusX * 2.0;
		double height = radiusY * 2.0;
		RectangleF rectangle = new RectangleF((float)x, (float)y, (float)width, (float)height);
		// The fill is drawn before the outline so the stroke stays on top. Each native brush and
		// pen is disposed straight after use, and a null conversion skips that part.
		if (brush != null)
		{
			System.Drawing.Brush nativeBrush = CreateBrush(brush, rectangle, null);
			if (nativeBrush != null)
			{
				graphics.FillEllipse(nativeBrush, rectangle);
				nativeBrush.Dispose();
			}
		}
		if (pen != null)
		{
			System.Drawing.Pen nativePen = CreatePen(pen, rectangle, null, false, ShowColor);
			if (nativePen != null)
			{
				graphics.DrawEllipse(nativePen, (float)x, (float)y, (float)width, (float)height);
				nativePen.Dispose();
			}
		}
	}

	/// <summary>
	/// With the Conditional attribute, calls to this method are removed from builds without DEBUG.
	/// </summary>
	[Conditional("DEBUG")]
	private void DrawShadow(GraphicsPath path, double distance, double angle)
	{
		if (distance != 0.0)
		{
			PathGradientBrush shadowBrush = new PathGradientBrush(path);
			shadowBrush.WrapMode = WrapMode.Clamp;
			ColorBlend blend = new ColorBlend(3);
			blend.Colors = new System.Drawing.Color[3]
			{
				System.Drawing.Color.Transparent,
				System.Drawing.Color.FromArgb(180, System.Drawing.Color.DimGray),
				System.Drawing.Color.FromArgb(180, System.Drawing.Color.DimGray)
			};
			blend.Positions = new float[3] { 0f, 0.1f, 1f };
			shadowBrush.InterpolationColors = blend;
			// Converts degrees to radians, then offsets along that direction. For example,
			// distance 10 at 90° moves about (0,10). The opposite translation afterwards undoes
			// the move.
			angle *= Math.PI / 180.0;
			float offsetX = (float)(distance * Math.Cos(angle));
			float offsetY = (float)(distance * Math.Sin(angle));
			graphics.TranslateTransform(offsetX, offsetY);
			graphics.FillPath(shadowBrush, path);
			graphics.TranslateTransform(0f - offsetX, 0f - offsetY);
			shadowBrush.Dispose();
		}
	}

	public void DrawEffects(GrapeCity.Drawing.IVisualShape shape, GrapeCity.Drawing.Rectangle bounds)
	{
		DrawShapeImage(shape, bounds, true);
	}

	/// <summary>
	/// Adds the X,Y of each ancestor in turn. For example, a child at (5,5) inside a group at
	/// (100,50) comes out at (105,55).
	/// </summary>
	private GrapeCity.Drawing.Rectangle ComputeAbsoluteBounds(GrapeCity.Drawing.IVisualShape shape, GrapeCity.Drawing.Rectangle bounds)
	{
		for (GrapeCity.Drawing.IVisualShape parent = shape.Parent; parent != null; parent = parent.Parent)
		{
			bounds.Offset(parent.Bounds.X, parent.Bounds.Y);
		}
		return bounds;
	}

	public void DrawVisualShape(GrapeCity.Drawing.IVisualShape shape, GrapeCity.Drawing.Rectangle bounds)
	{
		if (shape.ClipToBounds)
		{
			// The current clip is saved here and restored after drawing, so narrowing it only
			// affects this shape.
			Region clip = graphics.Clip;
			ShapeVisual visual = shape as ShapeVisual;
			RectangleF clipBounds = ToRectangleF(bounds);
			double scale = (visual.IsNotChartShape ? GrapeCity.Spreadsheet.Utils.ZoomScaleIncludeDpi(this) : 1.0);
			System.Drawing.Pen strokePen = CreateStrokePen(workbook, visual.Stroke, System.Drawing.Rectangle.Empty, visual, scale, true, System.Drawing.Color.Transparent, null, true);
			// A five-point star's outline can reach beyond its bounds, so the clip is widened by
			// the pen width to keep the stroke from being cut off.
			if (visual.Shape != null && visual.Shape.AutoShapeType == AutoShapeType.Star5 && strokePen != null)
			{
				clipBounds.Inflate(strokePen.Width, strokePen.Width);
			}
			// For a flipped or rotated shape, the clip rectangle is sent through the same flip and
			// rotate matrix, so the clip turns with the shape.
			if (visual.Transform != null)
			{
				System.Drawing.Drawing2D.Matrix matrix = ShapeVisual.CreateFlipRotateMatrix(visual.FlipHorizontal, visual.FlipVertical, visual.Rotation, bounds);
				GraphicsPath clipPath = new GraphicsPath();
				clipPath.AddRectangle(clipBounds);
				clipPath.Transform(matrix);
				graphics.SetClip(clipPath, CombineMode.Intersect);
				matrix.Dispose();
				clipPath.Dispose();
			}
			else
			{
				graphics.IntersectClip(clipBounds);
			}
			DrawShapeImage(shape, bounds, false);
			graphics.Clip = clip;
		}
		else
		{
			DrawShapeImage(shape, bounds, false);
		}
	}

	private void DrawShapeImage(GrapeCity.Drawing.IVisualShape shape, GrapeCity.Drawing.Rectangle bounds, bool effects)
	{
		// When the context cannot cache, the shape is rendered at the origin. To do that, the
		// surface is translated to bounds, and the visual's Bounds is moved to (0,0) until the end
		// of the method; the early return puts it back as well. A cacheable context reuses
		// HitBitmap unless placeholder outlines are being drawn.
		bool flag = !Cacheable;
		ShapeVisual visual = (ShapeVisual)shape;
		// The Transform getter returns a copy, which is restored to the surface and then disposed
		// on every exit.
		System.Drawing.Drawing2D.Matrix transform = graphics.Transform;
		GrapeCity.Drawing.Rectangle originalBounds = visual.Bounds;
		Bitmap image = null;
		GrapeCity.Drawing.Point offset = default(GrapeCity.Drawing.Point);
		bool fromCache = false;
		if (flag)
		{
			graphics.TranslateTransform((float)bounds.X, (float)bounds.Y);
			GrapeCity.Drawing.Rectangle localBounds = originalBounds;
			localBounds.Location = default(GrapeCity.Drawing.Point);
			visual.Bounds = localBounds;
			bounds.Location = default(GrapeCity.Drawing.Point);
		}
		else if (visual.HitBitmap != null && !DrawPlaceholderOutlines)
		{
			image = visual.HitBitmap;
			offset = new GrapeCity.Drawing.Point(visual.BitmapOffset.X, visual.BitmapOffset.Y);
			fromCache = true;
		}
		if (!fromCache)
		{
			System.Drawing.Brush brush = null;
			System.Drawing.Pen pen = null;
			Shape model = visual.Shape;
			if (model != null)
			{
				GroupShape group = ((DrawingObject)model).Parent as GroupShape;
				if (group != null)
				{
					brush = CreateGroupBrush(model, flag);
					// When rendering locally, the group brush is built in a rectangle the size of
					// the group at the origin. It is then moved by the child's offset within the
					// group so the child shows its own slice of the group's fill. For example, a
					// group at (100,100) and a child at (130,120) give a shift of (−30,−20).
					if (brush != null && flag)
					{
						GrapeCity.Drawing.InheritedBrush inheritedBrush = (GrapeCity.Drawing.InheritedBrush)GroupBrush;
						GrapeCity.Drawing.Rectangle groupBounds = inheritedBrush.Bounds;
						GrapeCity.Drawing.Rectangle relativeBounds = originalBounds;
						relativeBounds.Offset(-groupBounds.X, -groupBounds.Y);
						LinearGradientBrush linearBrush = brush as LinearGradientBrush;
						if (linearBrush != null)
						{
							linearBrush.TranslateTransform((float)(-relativeBounds.X), (float)(-relativeBounds.Y), MatrixOrder.Append);
						}
						else
						{
							PathGradientBrush pathBrush = brush as PathGradientBrush;
							if (pathBrush != null)
							{
								pathBrush.TranslateTransform((float)(-relativeBounds.X), (float)(-relativeBounds.Y), MatrixOrder.Append);
							}
							else
							{
								TextureBrush textureBrush = brush as TextureBrush;
								if (textureBrush != null)
								{
									textureBrush.TranslateTransform((float)(-relativeBounds.X), (float)(-relativeBounds.Y), MatrixOrder.Append);
								}
							}
						}
					}
				}
				// A pen marked GroupPen is replaced by the outline of the nearest ancestor that
				// has its own pen.
				if (model.Pen == GrapeCity.Drawing.Pen.GroupPen)
				{
					pen = CreateGroupPen((ShapeVisual)visual.Parent);
				}
			}
			image = RenderShape(shape, brush, pen, out offset, false, flag && !DrawPlaceholderOutlines, effects, 0.0);
			if (image == null)
			{
				if (flag)
				{
					graphics.Transform = transform;
					visual.Bounds = originalBounds;
				}
				transform.Dispose();
				return;
			}
			// Only a cacheable, non-placeholder render is stored on the visual. From then on the
			// visual owns the bitmap, so it is not disposed below.
			if (!flag && !DrawPlaceholderOutlines)
			{
				visual.HitBitmap = image;
				visual.BitmapOffset = offset;
			}
		}
		System.Drawing.Graphics target = graphics;
		target.TranslateTransform((float)(bounds.X + offset.X), (float)(bounds.Y + offset.Y));
		InterpolationMode interpolationMode = target.InterpolationMode;
		PixelOffsetMode pixelOffsetMode = target.PixelOffsetMode;
		target.InterpolationMode = InterpolationMode.High;
		// Placeholder outlines are drawn at 60% alpha with high-quality interpolation.
		if (DrawPlaceholderOutlines)
		{
			ColorMatrix fadeMatrix = new ColorMatrix();
			fadeMatrix.Matrix33 = 0.6f;
			ImageAttributes attributes = new ImageAttributes();
			attributes.SetColorMatrix(fadeMatrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
			target.DrawImage(image, new System.Drawing.Rectangle(0, 0, image.Width, image.Height), 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, attributes);
			target.InterpolationMode = interpolationMode;
		}
		else
		{
			// Nearest-neighbour sampling with no pixel offset copies the bitmap pixel for pixel at
			// the translated position.
			target.PixelOffsetMode = PixelOffsetMode.None;
			target.InterpolationMode = InterpolationMode.NearestNeighbor;
			target.DrawImageUnscaled(image, 0, 0);
		}
		target.InterpolationMode = interpolationMode;
		target.PixelOffsetMode = pixelOffsetMode;
		target.Transform = transform;
		transform.Dispose();
		// A bitmap that was not stored on the visual is disposed here.
		if (!fromCache && (flag || DrawPlaceholderOutlines))
		{
			image.Dispose();
		}
		if (flag)
		{
			visual.Bounds = originalBounds;
		}
	}

	/// <summary>
	/// Returns null unless GroupBrush is an InheritedBrush. With local set, the brush is laid out
	/// from (0,0) at the group's size; otherwise it uses the group's real bounds.
	/// </summary>
	private System.Drawing.Brush CreateGroupBrush(Shape shape, bool local)
	{
		GrapeCity.Drawing.InheritedBrush inheritedBrush = GroupBrush as GrapeCity.Drawing.InheritedBrush;
		if (inheritedBrush == null)
		{
			return null;
		}
		GrapeCity.Drawing.Rectangle rectangle = (local ? new GrapeCity.Drawing.Rectangle(default(GrapeCity.Drawing.Point), inheritedBrush.Bounds.Size) : inheritedBrush.Bounds);
		RectangleF brushBounds = ToRectangleF(rectangle);
		System.Drawing.Brush result = CreateBrush(inheritedBrush.Brush, brushBounds, null);
		// For a RotateWithShape brush, the loop climbs past every parent whose own brush is Group.
		// The first ancestor with a real brush supplies the flip and rotation, which are appended
		// to the gradient or texture transform.
		if (inheritedBrush.Brush != null && inheritedBrush.Brush.RotateWithShape)
		{
			Shape owner;
			for (owner = ((DrawingObject)shape).Parent as Shape; owner != null && owner.Brush == GrapeCity.Drawing.Brush.Group; owner = ((DrawingObject)owner).Parent as Shape)
			{
			}
			bool horizontalFlip = owner.HorizontalFlip;
			bool verticalFlip = owner.VerticalFlip;
			double rotation = owner.Rotation;
			System.Drawing.Drawing2D.Matrix matrix = ShapeVisual.CreateFlipRotateMatrix(horizontalFlip, verticalFlip, rotation, rectangle);
			if (matrix != null)
			{
				if (result is LinearGradientBrush linearBrush)
				{
					linearBrush.MultiplyTransform(matrix, MatrixOrder.Append);
				}
				else
				{
					if (result is PathGradientBrush pathBrush)
					{
						pathBrush.MultiplyTransform(matrix, MatrixOrder.Append);
					}
					else if (result is TextureBrush textureBrush)
					{
						textureBrush.MultiplyTransform(matrix, MatrixOrder.Append);
					}
				}
			}
		}
		return result;
	}

	private System.Drawing.Pen CreateGroupPen(ShapeVisual group)
	{
		// Climbs to the first ancestor whose pen is not GroupPen, then unions the bounds of all
		// its children, starting from child 0.
		while (group.Shape.Pen == GrapeCity.Drawing.Pen.GroupPen)
		{
			group = (ShapeVisual)group.Parent;
		}
		GrapeCity.Drawing.Rectangle bounds = group[0].Bounds;
		int childCount = group.ChildCount;
		for (int i = 1; i < childCount; i++)
		{
			bounds.Union(group[i].Bounds);
		}
		GrapeCity.Drawing.Pen pen = group.Shape.Pen;
		double inflate;
		// An Inset pen grows the box by its full width. Other alignments, apart from Center, leave
		// it unchanged.
		GrapeCity.Drawing.PenAlignment alignment = pen.Alignment;
		if (alignment == GrapeCity.Drawing.PenAlignment.Center)
		{
			inflate = pen.Width / 2.0;
			bounds.Inflate(inflate, inflate);
		}
		else if (alignment == GrapeCity.Drawing.PenAlignment.Inset)
		{
			inflate = pen.Width;
			bounds.Inflate(inflate, inflate);
		}
		if (pen.Alignment == GrapeCity.Drawing.PenAlignment.Center)
		{
			float halfWidth = (float)pen.Width / 2f;
			bounds.Inflate(halfWidth, halfWidth);
		}
		return CreatePen(group.Shape.Pen, ToRectangleF(bounds), null, false, true);
	}
}
