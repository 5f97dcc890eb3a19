/*
 * Turns the spreadsheet's drawing brushes into GDI+ brushes for this drawing context.
 * CreateBrushes works at the shape level: it expands combined brushes, picks the rectangle a fill
 * is laid out over, calls CreateBrush, and then makes gradient and texture fills follow the
 * shape's transform. CreateBrush builds solid, hatch and texture brushes itself and hands
 * gradients to CreateGradientBrush, which uses ComputeFillCenter, ComputeTileRect and
 * CreateColorBlend for the geometry and the color ramp. A false color flag makes each kind of fill
 * turn its colors or image to grayscale. A rounded-rectangle path builder and a pen helper also
 * live here.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Extensions.Gdi;
using GrapeCity.Spreadsheet.Win;
using GrapeCity.Spreadsheet.Drawing;
using PatternType = GrapeCity.Drawing.PatternType;

internal sealed partial class GraphicsDrawingContext : IDrawingContext
{
	/// <summary>
	/// Builds a closed outline of the box with left a, top b, right c and bottom d, going clockwise
	/// from the top-left corner; g, h, i and j choose which corners (top-left, top-right,
	/// bottom-right, bottom-left) are rounded with an elliptical arc of radii e and f, each arc
	/// sitting in a 2e by 2f box tucked into its corner.
	/// </summary>
	private System.Drawing.Drawing2D.GraphicsPath CreateRoundedRectPath(float a, float b, float c, float d, float e, float f, bool g, bool h, bool i, bool j)
	{
		System.Drawing.PointF point;
		System.Drawing.PointF b2;
		System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
		if (g)
		{
			System.Drawing.RectangleF rect = new System.Drawing.RectangleF(a, b, 2f * e, 2f * f);
			graphicsPath.AddArc(rect, 180f, 90f);
			point = new System.Drawing.PointF(a + e, b);
		}
		else
		{
			point = new System.Drawing.PointF(a, b);
		}
		// When both adjoining corners are arcs the straight edge is left out, because GDI+ joins
		// consecutive segments of an open figure with a line anyway; otherwise the edge runs to
		// the next corner or to the point where its arc starts.
		if (!g || !h)
		{
			if (h)
			{
				b2 = new System.Drawing.PointF(c - e, b);
			}
			else
			{
				b2 = new System.Drawing.PointF(c, b);
			}
			graphicsPath.AddLine(point, b2);
		}
		if (h)
		{
			System.Drawing.RectangleF rect2 = new System.Drawing.RectangleF(c - 2f * e, b, 2f * e, 2f * f);
			graphicsPath.AddArc(rect2, 270f, 90f);
			point = new System.Drawing.PointF(c, b + f);
		}
		else
		{
			point = new System.Drawing.PointF(c, b);
		}
		if (!h || !i)
		{
			if (i)
			{
				b2 = new System.Drawing.PointF(c, d - f);
			}
			else
			{
				b2 = new System.Drawing.PointF(c, d);
			}
			graphicsPath.AddLine(point, b2);
		}
		if (i)
		{
			System.Drawing.RectangleF rect3 = new System.Drawing.RectangleF(c - 2f * e, d - 2f * f, 2f * e, 2f * f);
			graphicsPath.AddArc(rect3, 0f, 90f);
			point = new System.Drawing.PointF(c - e, d);
		}
		else
		{
			point = new System.Drawing.PointF(c, d);
		}
		if (!i || !j)
		{
			if (j)
			{
				b2 = new System.Drawing.PointF(a + e, d);
			}
			else
			{
				b2 = new System.Drawing.PointF(a, d);
			}
			graphicsPath.AddLine(point, b2);
		}
		if (j)
		{
			System.Drawing.RectangleF rect4 = new System.Drawing.RectangleF(a, d - 2f * f, 2f * e, 2f * f);
			graphicsPath.AddArc(rect4, 90f, 90f);
			point = new System.Drawing.PointF(a, d - f);
		}
		else
		{
			point = new System.Drawing.PointF(a, d);
		}
		// CloseFigure supplies the left edge, from the last corner back up to the start point.
		graphicsPath.CloseFigure();
		return graphicsPath;
	}

	/// <summary>
	/// Wrap mode for tiled picture fills; None and unrecognized values repeat the tile without
	/// mirroring, unlike GetWrapModeForTile, which clamps.
	/// </summary>
	private static System.Drawing.Drawing2D.WrapMode GetWrapModeForFlip(TileFlipMode a)
	{
		switch (a)
		{
		case TileFlipMode.X:
			return System.Drawing.Drawing2D.WrapMode.TileFlipX;
		case TileFlipMode.XY:
			return System.Drawing.Drawing2D.WrapMode.TileFlipXY;
		case TileFlipMode.None:
			return System.Drawing.Drawing2D.WrapMode.Tile;
		case TileFlipMode.Y:
			return System.Drawing.Drawing2D.WrapMode.TileFlipY;
		default:
			return System.Drawing.Drawing2D.WrapMode.Tile;
		}
	}

	/// <summary>
	/// Returns a LinearGradientBrush when the gradient has a usable angle and no path shading,
	/// otherwise a PathGradientBrush whose outline is the bounds rectangle, a circle or the shape
	/// path d. Returns null for an empty or negative-size c. A path passed in as d belongs to the
	/// caller and is not disposed here.
	/// </summary>
	private static System.Drawing.Brush CreateGradientBrush(IWorkbook a, GradientBrush b, System.Drawing.RectangleF c, System.Drawing.Drawing2D.GraphicsPath d, bool e)
	{
		if (c.Width <= 0f || c.Height <= 0f)
		{
			return null;
		}
		System.Drawing.Drawing2D.GraphicsPath graphicsPath;
		if (d != null)
		{
			graphicsPath = d;
		}
		else
		{
			graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
			graphicsPath.AddRectangle(c);
		}
		// An angle of NaN marks a path gradient; Circle shading is a path gradient whatever the
		// angle.
		bool isLinearGradient = !double.IsNaN(b.Angle) && b.PathShadeType != PathShadeType.Circle;
		System.Drawing.Drawing2D.ColorBlend colorBlend = GraphicsDrawingContext.CreateColorBlend(a, b.GradientStops.ToArray(), isLinearGradient, e);
		System.Drawing.Drawing2D.GraphicsPath graphicsPath2 = null;
		System.Drawing.PointF pointf;
		float scaleX;
		float scaleY;
		// FillToRect gives the focus center as fractions of c plus the focus scales; for example,
		// a center fraction of (0.5, 0.25) on a 200 by 80 box at (10, 20) puts the center at (110,
		// 40).
		GraphicsDrawingContext.ComputeFillCenter(b.FillToRect, out pointf, out scaleX, out scaleY);
		System.Drawing.PointF centerPoint = new System.Drawing.PointF(c.X + c.Width * pointf.X, c.Y + c.Height * pointf.Y);
		switch (b.PathShadeType)
		{
		case PathShadeType.None:
			// None without an angle radiates from the bounding rectangle, not from the shape
			// outline, so a separate rectangle path is made when d is the shape path.
			if (!isLinearGradient)
			{
				if (d != null)
				{
					graphicsPath2 = new System.Drawing.Drawing2D.GraphicsPath();
					graphicsPath2.AddRectangle(c);
				}
				else
				{
					graphicsPath2 = graphicsPath;
				}
			}
			break;
		case PathShadeType.Circle:
		{
			System.Drawing.RectangleF rectangleF;
			// TileRect values are truncated to integers first. The circle passes through the
			// corners of the tile rectangle: its radius is half the diagonal, so a 100 by 60 tile
			// gives a radius of about 58.3 around the tile center.
			GraphicsDrawingContext.ComputeTileRect(new GrapeCity.Drawing.Rect((int)b.TileRect.Left, (int)b.TileRect.Top, (int)b.TileRect.Right, (int)b.TileRect.Bottom), c, out rectangleF);
			System.Drawing.PointF point = new System.Drawing.PointF(rectangleF.X + rectangleF.Width / 2f, rectangleF.Y + rectangleF.Height / 2f);
			float num = (float)Math.Sqrt((double)(rectangleF.Width * rectangleF.Width + rectangleF.Height * rectangleF.Height)) / 2f;
			graphicsPath2 = new System.Drawing.Drawing2D.GraphicsPath();
			graphicsPath2.AddEllipse(point.X - num, point.Y - num, num * 2f, num * 2f);
			break;
		}
		case PathShadeType.Shape:
			graphicsPath2 = graphicsPath;
			break;
		}
		// A null outline here comes from the None case with an angle, giving a linear gradient;
		// the two black end colors are replaced when InterpolationColors is set.
		if (graphicsPath2 == null)
		{
			System.Drawing.Drawing2D.LinearGradientBrush linearGradientBrush = new System.Drawing.Drawing2D.LinearGradientBrush(c, System.Drawing.Color.Black, System.Drawing.Color.Black, (float)b.Angle, b.Scaled);
			linearGradientBrush.InterpolationColors = colorBlend;
			return linearGradientBrush;
		}
		System.Drawing.Drawing2D.PathGradientBrush pathGradientBrush = new System.Drawing.Drawing2D.PathGradientBrush(graphicsPath2);
		pathGradientBrush.CenterPoint = centerPoint;
		pathGradientBrush.InterpolationColors = colorBlend;
		pathGradientBrush.FocusScales = new System.Drawing.PointF(scaleX, scaleY);
		// Gradients that are not mirrored clamp rather than repeat beyond the path.
		pathGradientBrush.WrapMode = GraphicsDrawingContext.GetWrapModeForTile(b.TileFlipMode);
		// Paths created in this method are released once the brush is built from them; d stays
		// with the caller.
		if (graphicsPath2 != graphicsPath)
		{
			graphicsPath2.Dispose();
		}
		if (graphicsPath != d)
		{
			graphicsPath.Dispose();
		}
		return pathGradientBrush;
	}

	/// <summary>
	/// Instance shortcut that supplies this context's workbook and ShowColor flag, with no render
	/// color and no picture format.
	/// </summary>
	private System.Drawing.Brush CreateBrushWithDefaults(GrapeCity.Drawing.Brush a, System.Drawing.RectangleF b, System.Drawing.Drawing2D.GraphicsPath c = null)
	{
		return GraphicsDrawingContext.CreateBrush(this.workbook, a, b, c, this.ShowColor, default(System.Drawing.Color), null);
	}

	/// <summary>
	/// Converts one brush into a GDI+ brush, or returns null when b is null, hidden, of an
	/// unhandled type, or an image fill that can't be drawn. c is the area the fill is fitted to, d
	/// an optional outline for path gradients, e false asks for grayscale, f is handed to the theme
	/// when resolving solid colors, and g optionally adjusts and crops picture fills. The caller
	/// owns the returned brush.
	/// </summary>
	internal static System.Drawing.Brush CreateBrush(IWorkbook a, GrapeCity.Drawing.Brush b, System.Drawing.RectangleF c, System.Drawing.Drawing2D.GraphicsPath d = null, bool e = true, System.Drawing.Color f = default(System.Drawing.Color), GrapeCity.Spreadsheet.Drawing.IPictureFormat g = null)
	{
		if (b == null || !b.Visible)
		{
			return null;
		}
		System.Drawing.Brush result;
		if (b is SolidColorBrush)
		{
			SolidColorBrush solidColorBrush = (SolidColorBrush)b;
			SchemeColor color = solidColorBrush.Color;
			// The scheme color goes through the color manager and the theme, with f as the render
			// context, then to ARGB and finally to a GDI color.
			GrapeCity.Spreadsheet.Color color2 = a.Theme.GetRenderColor((GrapeCity.Spreadsheet.Workbook)a, a.WorkbookSet.ColorManager.ToColor(a, color), SCStyleExtensions.ToColorData(f));
			System.Drawing.Color color3 = a.WorkbookSet.ColorManager.ToArgbColor(a, color2).ToGdiColor(a);
			if (!e)
			{
				color3 = GraphicsDrawingContext.ToGrayscaleColor(color3);
			}
			result = new System.Drawing.SolidBrush(color3);
		}
		else if (b is GradientBrush)
		{
			result = GraphicsDrawingContext.CreateGradientBrush(a, (GradientBrush)b, c, d, e);
		}
		else if (b is PatternBrush)
		{
			System.Drawing.Drawing2D.HatchStyle hatchStyle;
			// Some presets share one style: DownwardDiagonal and DarkDownwardDiagonal,
			// UpwardDiagonal and DarkUpwardDiagonal, LargeGrid and Cross. Unknown presets draw
			// Horizontal lines.
			switch (((PatternBrush)b).Preset)
			{
			case PatternType.Percent5:
				hatchStyle = System.Drawing.Drawing2D.HatchStyle.Percent05;
				break;
			case PatternType.Percent10:
				hatchStyle = System.Drawing.Drawing2D.HatchStyle.Percent10;
				break;
			case PatternType.Percent20:
				hatchStyle = System.Drawing.Drawing2D.HatchStyle.Percent20;
				break;
			case PatternType.Percent25:
				hatchStyle = System.Drawing.Drawing2D.HatchStyle.Percent25;
				break;
			case PatternType.Percent30:
				hatchStyle = System.Drawing.Drawing2D.HatchStyle.Percent30;
				break;
			case PatternType.Percent40:
				hatchStyle = System.Drawing.Drawing2D.HatchStyle.Percent40;
				break;
			case PatternType.Percent50:
				hatchStyle = System.Drawing.Drawing2D.HatchStyle.Percent50;
				break;
			case PatternType.Percent60:
				hatchStyle = System.Drawing.Drawing2D.HatchStyle.Percent60;
				break;
			case PatternType.Percent70:
				hatchStyle = System.Drawing.Drawing2D.HatchStyle.Percent70;
				break;
			case PatternType.Percent75:
				hatchStyle = System.Drawing.Drawing2D.HatchStyle.Percent75;
				break;
			case PatternType.Percent80:
				hatchStyle = System.Drawing.Drawing2D.HatchStyle.Percent80;
				break;
			case PatternType.Percent90:
				hatchStyle = System.Drawing.Drawing2D.HatchStyle.Percent90;
				break;
			case PatternType.Horizontal:
				hatchStyle = System.Drawing.Drawing2D.HatchStyle.Horizontal;
				break;
			case PatternType.Vertical:
				hatchStyle = System.Drawing.Drawing2D.HatchStyle.Vertical;
				break;
			case PatternType.LightHorizontal:
				hatchStyle = System.Drawing.Drawing2D.HatchStyle.LightHorizontal;
				break;
			case PatternType.LightVertical:
				hatchStyle = System.Drawing.Drawing2D.HatchStyle.LightVertical;
				break;
			case PatternType.DarkHorizontal:
				hatchStyle = System.Drawing.Drawing2D.HatchStyle.DarkHorizontal;
				break;
			case PatternType.DarkVertical:
				hatchStyle = System.Drawing.Drawing2D.HatchStyle.DarkVertical;
				break;
			case PatternType.NarrowHorizontal:
				hatchStyle = System.Drawing.Drawing2D.HatchStyle.NarrowHorizontal;
				break;
			case PatternType.NarrowVertical:
				hatchStyle = System.Drawing.Drawing2D.HatchStyle.NarrowVertical;
				break;
			case PatternType.Cross:
				hatchStyle = System.Drawing.Drawing2D.HatchStyle.Cross;
				break;
			case PatternType.DownwardDiagonal:
				hatchStyle = System.Drawing.Drawing2D.HatchStyle.DarkDownwardDiagonal;
				break;
			case PatternType.UpwardDiagonal:
				hatchStyle = System.Drawing.Drawing2D.HatchStyle.DarkUpwardDiagonal;
				break;
			case PatternType.LightDownwardDiagonal:
				hatchStyle = System.Drawing.Drawing2D.HatchStyle.LightDownwardDiagonal;
				break;
			case PatternType.LightUpwardDiagonal:
				hatchStyle = System.Drawing.Drawing2D.HatchStyle.LightUpwardDiagonal;
				break;
			case PatternType.DarkDownwardDiagonal:
				hatchStyle = System.Drawing.Drawing2D.HatchStyle.DarkDownwardDiagonal;
				break;
			case PatternType.DarkUpwardDiagonal:
				hatchStyle = System.Drawing.Drawing2D.HatchStyle.DarkUpwardDiagonal;
				break;
			case PatternType.WideDownwardDiagonal:
				hatchStyle = System.Drawing.Drawing2D.HatchStyle.WideDownwardDiagonal;
				break;
			case PatternType.WideUpwardDiagonal:
				hatchStyle = System.Drawing.Drawing2D.HatchStyle.WideUpwardDiagonal;
				break;
			case PatternType.DashedHorizontal:
				hatchStyle = System.Drawing.Drawing2D.HatchStyle.DashedHorizontal;
				break;
			case PatternType.DashedVertical:
				hatchStyle = System.Drawing.Drawing2D.HatchStyle.DashedVertical;
				break;
			case PatternType.DashedDownwardDiagonal:
				hatchStyle = System.Drawing.Drawing2D.HatchStyle.DashedDownwardDiagonal;
				break;
			case PatternType.DashedUpwardDiagonal:
				hatchStyle = System.Drawing.Drawing2D.HatchStyle.DashedUpwardDiagonal;
				break;
			case PatternType.DiagonalCross:
				hatchStyle = System.Drawing.Drawing2D.HatchStyle.DiagonalCross;
				break;
			case PatternType.SmallCheck:
				hatchStyle = System.Drawing.Drawing2D.HatchStyle.SmallCheckerBoard;
				break;
			case PatternType.LargeCheck:
				hatchStyle = System.Drawing.Drawing2D.HatchStyle.LargeCheckerBoard;
				break;
			case PatternType.SmallGrid:
				hatchStyle = System.Drawing.Drawing2D.HatchStyle.SmallGrid;
				break;
			case PatternType.LargeGrid:
				hatchStyle = System.Drawing.Drawing2D.HatchStyle.Cross;
				break;
			case PatternType.DottedGrid:
				hatchStyle = System.Drawing.Drawing2D.HatchStyle.DottedGrid;
				break;
			case PatternType.SmallConfetti:
				hatchStyle = System.Drawing.Drawing2D.HatchStyle.SmallConfetti;
				break;
			case PatternType.LargeConfetti:
				hatchStyle = System.Drawing.Drawing2D.HatchStyle.LargeConfetti;
				break;
			case PatternType.HorizontalBrick:
				hatchStyle = System.Drawing.Drawing2D.HatchStyle.HorizontalBrick;
				break;
			case PatternType.DiagonalBrick:
				hatchStyle = System.Drawing.Drawing2D.HatchStyle.DiagonalBrick;
				break;
			case PatternType.SolidDiamond:
				hatchStyle = System.Drawing.Drawing2D.HatchStyle.SolidDiamond;
				break;
			case PatternType.OpenDiamond:
				hatchStyle = System.Drawing.Drawing2D.HatchStyle.OutlinedDiamond;
				break;
			case PatternType.DottedDiamond:
				hatchStyle = System.Drawing.Drawing2D.HatchStyle.DottedDiamond;
				break;
			case PatternType.Plaid:
				hatchStyle = System.Drawing.Drawing2D.HatchStyle.Plaid;
				break;
			case PatternType.Sphere:
				hatchStyle = System.Drawing.Drawing2D.HatchStyle.Sphere;
				break;
			case PatternType.Weave:
				hatchStyle = System.Drawing.Drawing2D.HatchStyle.Weave;
				break;
			case PatternType.Divot:
				hatchStyle = System.Drawing.Drawing2D.HatchStyle.Divot;
				break;
			case PatternType.Shingle:
				hatchStyle = System.Drawing.Drawing2D.HatchStyle.Shingle;
				break;
			case PatternType.Wave:
				hatchStyle = System.Drawing.Drawing2D.HatchStyle.Wave;
				break;
			case PatternType.Trellis:
				hatchStyle = System.Drawing.Drawing2D.HatchStyle.Trellis;
				break;
			case PatternType.ZigZag:
				hatchStyle = System.Drawing.Drawing2D.HatchStyle.ZigZag;
				break;
			default:
				hatchStyle = System.Drawing.Drawing2D.HatchStyle.Horizontal;
				break;
			}
			PatternBrush patternBrush = (PatternBrush)b;
			// Unset theme colors fall back to the system window-text and window colors.
			System.Drawing.Color color4 = (patternBrush.ForegroundThemeColor.IsDefault) ? System.Drawing.SystemColors.WindowText : patternBrush.ForegroundThemeColor.ToGdiColor(a);
			System.Drawing.Color color5 = (patternBrush.BackgroundThemeColor.IsDefault) ? System.Drawing.SystemColors.Window : patternBrush.BackgroundThemeColor.ToGdiColor(a);
			if (!e)
			{
				color4 = GraphicsDrawingContext.ToGrayscaleColor(color4);
				color5 = GraphicsDrawingContext.ToGrayscaleColor(color5);
			}
			result = new System.Drawing.Drawing2D.HatchBrush(hatchStyle, color4, color5);
		}
		else
		{
			if (!(b is ImageBrush))
			{
				return null;
			}
			// num is the opacity: Transparency 0.25 gives 0.75, and a fully transparent fill
			// (opacity 0) yields no brush.
			double num = 1.0 - b.Transparency;
			if (c.Width <= 0f || c.Height <= 0f || num == 0.0)
			{
				return null;
			}
			ImageBrush imageBrush = (ImageBrush)b;
			System.Drawing.Image image;
			// Embedded bytes take precedence over the linked file; with neither, no brush is made.
			if (imageBrush.Data != null)
			{
				image = System.Drawing.Image.FromStream(new System.IO.MemoryStream(imageBrush.Data));
			}
			else
			{
				if (imageBrush.Link == null)
				{
					return null;
				}
				image = System.Drawing.Image.FromFile(imageBrush.Link);
			}
			// Partial opacity is baked into a new bitmap and the source image is released.
			if (num != 1.0)
			{
				System.Drawing.Bitmap bitmap = GraphicsDrawingContext.CreateTransparentBitmap(image, num);
				image.Dispose();
				image = bitmap;
			}
			if (!e)
			{
				image = GraphicsDrawingContext.ToGrayscaleImage(image);
			}
			int width = image.Width;
			int height = image.Height;
			// Metafiles are rasterized at their own size and resolution into a 32-bit ARGB bitmap,
			// and the rest of the method works on that bitmap.
			if (image is System.Drawing.Imaging.Metafile)
			{
				System.Drawing.Bitmap bitmap2 = new System.Drawing.Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
				bitmap2.SetResolution(image.HorizontalResolution, image.VerticalResolution);
				using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(bitmap2))
				{
					graphics.DrawImageUnscaled(image, 0, 0);
				}
				image.Dispose();
				image = bitmap2;
			}
			// Picture-format adjustments (color type, contrast, brightness, black-and-white
			// threshold) are applied by redrawing the image through ImageAttributes; when
			// CreatePictureAttributes returns null the image is kept as is.
			if (g != null)
			{
				System.Drawing.Imaging.ImageAttributes imageAttributes = GraphicsDrawingContext.CreatePictureAttributes(g.ColorType, (float)g.Contrast, (float)g.Brightness, 1f, 1f, (float)g.BlackWhiteThreshold, false);
				if (imageAttributes != null)
				{
					int width2 = image.Width;
					int height2 = image.Height;
					System.Drawing.Bitmap bitmap3 = new System.Drawing.Bitmap(width2, height2);
					using (System.Drawing.Graphics graphics2 = System.Drawing.Graphics.FromImage(bitmap3))
					{
						graphics2.DrawImage(image, new System.Drawing.Rectangle(0, 0, width2, height2), 0, 0, width2, height2, System.Drawing.GraphicsUnit.Pixel, imageAttributes);
					}
					imageAttributes.Dispose();
					image.Dispose();
					image = bitmap3;
				}
			}

			System.Drawing.TextureBrush textureBrush = new System.Drawing.TextureBrush(image);
			System.Drawing.PointF point = System.Drawing.PointF.Empty;
			System.Drawing.SizeF sizeF;
			// Tiled mode: each tile keeps the picture's size at 96 DPI times ScaleX and ScaleY,
			// and Alignment with the offsets sets where the tile grid starts.
			if (imageBrush.TitlePictureAsTexture)
			{
				textureBrush.WrapMode = GraphicsDrawingContext.GetWrapModeForFlip(imageBrush.TileFlipMode);
				// A 192-DPI image with ScaleX 1 gets num2 = 1 * 96 / 192 = 0.5, so each pixel
				// covers half a unit.
				float num2 = (float)imageBrush.ScaleX * 96f / image.HorizontalResolution;
				float num3 = (float)imageBrush.ScaleY * 96f / image.VerticalResolution;
				// Horizontally, HorizontalOffset is added from the left edge except for right
				// alignments, which subtract RightOffset and one scaled tile width from the right
				// edge; vertically, VerticalOffset is added from the top except for bottom
				// alignments, which use BottomOffset and one tile height from the bottom. Other
				// values leave the origin at (0, 0).
				switch (imageBrush.Alignment)
				{
				case RectAlignment.TopLeft:
					point = new System.Drawing.PointF(c.Left + (float)imageBrush.HorizontalOffset, c.Top + (float)imageBrush.VerticalOffset);
					break;
				case RectAlignment.Top:
					point = new System.Drawing.PointF(c.Left + (float)imageBrush.HorizontalOffset + (c.Width - width * num2) / 2f, c.Top + (float)imageBrush.VerticalOffset);
					break;
				case RectAlignment.TopRight:
					point = new System.Drawing.PointF(c.Right - (float)imageBrush.RightOffset - width * num2, c.Top + (float)imageBrush.VerticalOffset);
					break;
				case RectAlignment.Left:
					point = new System.Drawing.PointF(c.Left + (float)imageBrush.HorizontalOffset, c.Top + (float)imageBrush.VerticalOffset + (c.Height - height * num3) / 2f);
					break;
				case RectAlignment.Center:
					point = new System.Drawing.PointF(c.Left + (float)imageBrush.HorizontalOffset + (c.Width - width * num2) / 2f, c.Top + (float)imageBrush.VerticalOffset + (c.Height - height * num3) / 2f);
					break;
				case RectAlignment.Right:
					point = new System.Drawing.PointF(c.Right - (float)imageBrush.RightOffset - width * num2, c.Top + (float)imageBrush.VerticalOffset + (c.Height - height * num3) / 2f);
					break;
				case RectAlignment.BottomLeft:
					point = new System.Drawing.PointF(c.Left + (float)imageBrush.HorizontalOffset, c.Bottom - (float)imageBrush.BottomOffset - height * num3);
					break;
				case RectAlignment.Bottom:
					point = new System.Drawing.PointF(c.Left + (float)imageBrush.HorizontalOffset + (c.Width - width * num2) / 2f, c.Bottom - (float)imageBrush.BottomOffset + -(float)height * num3);
					break;
				case RectAlignment.BottomRight:
					point = new System.Drawing.PointF(c.Right - (float)imageBrush.RightOffset - width * num2, c.Bottom - (float)imageBrush.BottomOffset - height * num3);
					break;
				}
				sizeF = new System.Drawing.SizeF(num2, num3);
			}
			else
			{
				// Stretched mode: c is first resized according to Aspect, keeping its top-left
				// corner in place.
				switch (imageBrush.Aspect)
				{
				// For a 200 by 100 area and a 100 by 100 image the ratios are 2 and 1, so the
				// height grows to 200 and the picture overflows vertically; Uniform would shrink
				// the width to 100 instead.
				case AspectRatio.UniformToFill:
				{
					float num4 = c.Width / width;
					float num5 = c.Height / height;
					if (num4 > num5)
					{
						c.Height = num4 * height;
					}
					else
					{
						c.Width = num5 * width;
					}
					break;
				}
				case AspectRatio.Uniform:
				{
					float num4 = c.Width / width;
					float num5 = c.Height / height;
					if (num4 > num5)
					{
						c.Width = num5 * width;
					}
					else
					{
						c.Height = num4 * height;
					}
					break;
				}
				case AspectRatio.OriginalSize:
					c.Width = image.Width;
					c.Height = image.Height;
					break;
				}
				// Clamp keeps the stretched picture from repeating outside its area.
				textureBrush.WrapMode = System.Drawing.Drawing2D.WrapMode.Clamp;
				float num6 = c.Width;
				float num7 = c.Height;
				// With a picture format the offsets are fractions of the crop's picture size
				// instead of the area size.
				if (g != null)
				{
					num6 = (float)g.Crop.PictureWidth;
					num7 = (float)g.Crop.PictureHeight;
				}
				// Offsets inset the picture from each edge as fractions; for example, a 200-wide
				// area with a 100-pixel image and LeftOffset and RightOffset of 0.1 spans 160
				// units, a horizontal scale of 1.6.
				float num8 = c.Left + (float)(num6 * imageBrush.LeftOffset);
				float num9 = c.Right - (float)(num6 * imageBrush.RightOffset);
				float num10 = c.Top + (float)(num7 * imageBrush.TopOffset);
				float num11 = c.Bottom - (float)(num7 * imageBrush.BottomOffset);
				point = new System.Drawing.PointF(num8, num10);
				sizeF = new System.Drawing.SizeF((num9 - num8) / width, (num11 - num10) / height);
			}
			// TextureBrush transforms are prepended by default, so the scale added after the
			// translation acts first: the image is scaled about the origin and then moved to
			// point. Identity steps are skipped.
			if (!point.IsEmpty)
			{
				textureBrush.TranslateTransform(point.X, point.Y);
			}
			if (sizeF.Width != 1f || sizeF.Height != 1f)
			{
				textureBrush.ScaleTransform(sizeF.Width, sizeF.Height);
			}
			// The local image is disposed once the brush has been built from it.
			image.Dispose();
			result = textureBrush;
		}
		return result;
	}

	/// <summary>
	/// Builds the GDI+ fills for shape d from brush b. A combined brush gives one entry per
	/// sub-brush that produced something; any other brush gives a one-element array or null. c is
	/// passed to GetShapeBounds, e is the enclosing group's brush used for Group fills, and f and g
	/// go to CreateBrush as the color flag and the render color.
	/// </summary>
	private static System.Drawing.Brush[] CreateBrushes(IWorkbook a, GrapeCity.Drawing.Brush b, bool c, ShapeVisual d, System.Drawing.Brush e, bool f, System.Drawing.Color g)
	{
		CombinedBrush combinedBrush = b as CombinedBrush;
		System.Drawing.Brush[] result;
		if (combinedBrush != null)
		{
			int count = combinedBrush.Count;
			System.Drawing.Brush[] array = new System.Drawing.Brush[count];
			int num = 0;
			for (int i = 0; i < count; i++)
			{
				// Only the first brush of each nested result is kept; sub-brushes that produce
				// nothing are dropped and the array is trimmed, so a combined brush whose parts
				// all fail returns an empty array, not null.
				System.Drawing.Brush[] array2 = GraphicsDrawingContext.CreateBrushes(a, combinedBrush.Brushes[i], c, d, e, f, g);
				if (array2 != null && array2.Length > 0)
				{
					array[num++] = array2[0];
				}
			}
			if (count > num)
			{
				Array.Resize<System.Drawing.Brush>(ref array, num);
			}
			result = array;
		}
		else
		{
			GrapeCity.Drawing.Rectangle bounds = d.Bounds;
			if (b == null || !b.Visible || b == GrapeCity.Drawing.Brush.Empty)
			{
				result = null;
			}
			else
			{
				System.Drawing.RectangleF c2;
				// Only gradients and pictures need geometry; solid and hatch fills get an empty
				// rectangle.
				if (b is GradientBrush || b is ImageBrush)
				{
					c2 = GraphicsDrawingContext.GetShapeBounds(d, c);
				}
				else
				{
					// A Group fill returns the parent group's brush instance e itself, not a new
					// brush.
					if (b == GrapeCity.Drawing.Brush.Group)
					{
						if (e != null)
						{
							return new System.Drawing.Brush[]
							{
								e
							};
						}
						return null;
					}
					else
					{
						c2 = default(System.Drawing.RectangleF);
					}
				}
				// A fill that doesn't turn with the shape is laid out over the axis-aligned box
				// around the rotated bounds; RotationAngle is in degrees and is converted to
				// radians. For a 90 degree turn a 100 by 50 box becomes 50 by 100.
				if (!b.RotateWithShape)
				{
					double num2;
					double num3;
					double num4;
					double num5;
					GrapeCity.Drawing.GeometryHelper.MinMax(GrapeCity.Drawing.GeometryHelper.Rotate(new GrapeCity.Drawing.Rectangle(c2.X, c2.Y, c2.Right, c2.Bottom), d.RotationAngle * 3.141592653589793 / 180.0), out num2, out num3, out num4, out num5);
					c2 = new System.Drawing.RectangleF((float)num2, (float)num4, (float)(num3 - num2), (float)(num5 - num4));
				}
				GrapeCity.Spreadsheet.Drawing.ShapeEditingData shapeEditingData = ((GrapeCity.Spreadsheet.Drawing.DrawingObject)d.SourceShape)?.WorksheetDrawing?.ShapeEditingData;
				// While effects are being applied to this shape or its source image, and not while
				// reverting, the shape's picture format is withheld, so its adjustments are not
				// applied to the fill.
				bool flag = shapeEditingData != null && shapeEditingData.EditingType == GrapeCity.Spreadsheet.Drawing.ShapeEditingData.ShapeEditingType.ApplyingEffects && shapeEditingData.ProcessingState != (int)GrapeCity.Spreadsheet.Drawing.ShapeEditingData.State.Reverting && ((d.SourceShape == shapeEditingData.Shape) || (d.SourceShape == shapeEditingData.SourceImage));
				GrapeCity.Spreadsheet.Drawing.IPictureFormat pictureFormat = (d.SourceShape == null || flag) ? null : ((GrapeCity.Spreadsheet.Drawing.IShapeBase)d.SourceShape).PictureFormat;
				System.Drawing.Brush brush = GraphicsDrawingContext.CreateBrush(a, b, c2, null, f, g, pictureFormat);
				// For fills that rotate with the shape, the shape's Transform is appended so the
				// fill moves with it; solid and hatch brushes are left untouched.
				if (b.RotateWithShape)
				{
					System.Drawing.Drawing2D.LinearGradientBrush linearGradientBrush = brush as System.Drawing.Drawing2D.LinearGradientBrush;
					if (linearGradientBrush != null)
					{
						if (d.Transform != null)
						{
							linearGradientBrush.MultiplyTransform(d.Transform, System.Drawing.Drawing2D.MatrixOrder.Append);
						}
					}
					else
					{
						System.Drawing.Drawing2D.PathGradientBrush pathGradientBrush = brush as System.Drawing.Drawing2D.PathGradientBrush;
						if (pathGradientBrush != null)
						{
							if (d.Transform != null)
							{
								pathGradientBrush.MultiplyTransform(d.Transform, System.Drawing.Drawing2D.MatrixOrder.Append);
							}
						}
						else
						{
							System.Drawing.TextureBrush textureBrush = brush as System.Drawing.TextureBrush;
							if (textureBrush != null)
							{
								if (d.Transform != null)
								{
									textureBrush.MultiplyTransform(d.Transform, System.Drawing.Drawing2D.MatrixOrder.Append);
								}
								// A 3D rotation is flattened: the upper-left 2 by 2 block of the
								// rotation matrix becomes an affine matrix, applied about the
								// point at half the bounds' width and height.
								if (!d.ThreeDRotation.IsEmpty())
								{
									System.Numerics.Quaternion quaternion = GraphicsDrawingContext.CreateRotationQuaternion(d.ThreeDRotation);
									System.Numerics.Matrix4x4 matrix4x = System.Numerics.Matrix4x4.CreateFromQuaternion(quaternion);
									float m = matrix4x.M11;
									float m2 = matrix4x.M12;
									float m3 = matrix4x.M21;
									float m4 = matrix4x.M22;
									System.Drawing.Drawing2D.Matrix matrix = new System.Drawing.Drawing2D.Matrix(m, m2, m3, m4, 0f, 0f);
									System.Drawing.Drawing2D.Matrix matrix2 = new System.Drawing.Drawing2D.Matrix();
									matrix2.Translate(-c2.Width / 2f, -c2.Height / 2f);
									// Prepend puts the first translation before the rotation and
									// Append puts the second after it, so the order is shift,
									// rotate, shift back.
									matrix.Multiply(matrix2, System.Drawing.Drawing2D.MatrixOrder.Prepend);
									matrix2 = new System.Drawing.Drawing2D.Matrix();
									matrix2.Translate(c2.Width / 2f, c2.Height / 2f);
									matrix.Multiply(matrix2, System.Drawing.Drawing2D.MatrixOrder.Append);
									textureBrush.MultiplyTransform(matrix, System.Drawing.Drawing2D.MatrixOrder.Append);
									matrix2.Dispose();
									matrix.Dispose();
								}
							}
						}
					}
				}
				if (brush != null)
				{
					result = new System.Drawing.Brush[]
					{
						brush
					};
				}
				else
				{
					result = null;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Reads FillToRect insets in units of 1/100000 of the box. c and d get the fill rectangle's
	/// width and height fractions, used as focus scales, and b gets the center as the share of
	/// leftover space on the left and top. Left = Right = 25000 gives c = 0.5 and b.X = 0.25 / 0.5
	/// = 0.5; Left = 100000 with Right = 0 gives c = 0 and b.X = 1.
	/// </summary>
	private static void ComputeFillCenter(GrapeCity.Drawing.Rectangle a, out System.Drawing.PointF b, out float c, out float d)
	{
		b = default(System.Drawing.PointF);
		float num = (float)(a.Left * 1E-05);
		// Clamping to num keeps the width from going negative when the insets overlap.
		float val = Math.Max((float)(1.0 - a.Right * 1E-05), num);
		float num2 = (float)(a.Top * 1E-05);
		float val2 = Math.Max((float)(1.0 - a.Bottom * 1E-05), num2);
		c = val - num;
		d = val2 - num2;
		// With no insets c is 1 and the division would be 0 / 0, so the center is taken as the
		// middle.
		if (a.Left == 0.0 && a.Right == 0.0)
		{
			b.X = 0.5f;
		}
		else
		{
			b.X = num / (1f - c);
		}
		if (a.Top == 0.0 && a.Bottom == 0.0)
		{
			b.Y = 0.5f;
			return;
		}
		b.Y = num2 / (1f - d);
	}

	/// <summary>
	/// Wrap mode for path gradients; unmirrored or unknown modes clamp instead of tiling.
	/// </summary>
	private static System.Drawing.Drawing2D.WrapMode GetWrapModeForTile(TileFlipMode a)
	{
		switch (a)
		{
		case TileFlipMode.X:
			return System.Drawing.Drawing2D.WrapMode.TileFlipX;
		case TileFlipMode.Y:
			return System.Drawing.Drawing2D.WrapMode.TileFlipY;
		case TileFlipMode.XY:
			return System.Drawing.Drawing2D.WrapMode.TileFlipXY;
		default:
			return System.Drawing.Drawing2D.WrapMode.Clamp;
		}
	}

	/// <summary>
	/// Insets b by a's edges, in 1/100000 of b's size, and stores the result in c, normalized to a
	/// non-negative size even if the insets cross. On a 200-wide box at x 0, Left 10000 and Right
	/// 20000 give x 20 and width 140.
	/// </summary>
	private static void ComputeTileRect(GrapeCity.Drawing.Rect a, System.Drawing.RectangleF b, out System.Drawing.RectangleF c)
	{
		c = b;
		float val = b.Left + a.Left * 1E-05f * b.Width;
		float val2 = b.Right - a.Right * 1E-05f * b.Width;
		float val3 = b.Top + a.Top * 1E-05f * b.Height;
		float val4 = b.Bottom - a.Bottom * 1E-05f * b.Height;
		c = new System.Drawing.RectangleF(Math.Min(val, val2), Math.Min(val3, val4), Math.Abs(val2 - val), Math.Abs(val4 - val3));
	}

	/// <summary>
	/// Turns gradient stops into a GDI+ ColorBlend. b must hold at least one stop, since list[0] is
	/// read. Stops are sorted and the ends padded so positions start at 0 and end at 1, which
	/// InterpolationColors requires. Positions are rounded to two decimals, and d false turns the
	/// colors gray.
	/// </summary>
	private static System.Drawing.Drawing2D.ColorBlend CreateColorBlend(IWorkbook a, SchemeGradientStop[] b, bool c, bool d)
	{
		System.Drawing.Drawing2D.ColorBlend colorBlend = new System.Drawing.Drawing2D.ColorBlend();
		List<SchemeGradientStop> list = new List<SchemeGradientStop>(b);
		list.Sort();
		// If the first stop lies past 0, its color is added again at 0; the same is done at 1 for
		// the last stop.
		if (list[0].Position > 0.0)
		{
			SchemeGradientStop item = list[0];
			item.Position = 0.0;
			list.Insert(0, item);
		}
		if (list[list.Count - 1].Position < 1.0)
		{
			SchemeGradientStop item2 = list[list.Count - 1];
			item2.Position = 1.0;
			list.Add(item2);
		}
		float[] array = new float[list.Count];
		System.Drawing.Color[] array2 = new System.Drawing.Color[list.Count];
		if (c)
		{
			for (int i = 0; i < list.Count; i++)
			{
				array[i] = (float)Math.Round(list[i].Position, 2);
				array2[i] = list[i].Color.ToGdiColor(a);
				if (!d)
				{
					array2[i] = GraphicsDrawingContext.ToGrayscaleColor(array2[i]);
				}
			}
		}
		else
		{
			// Path gradients get a mirrored ramp, since a PathGradientBrush blend runs from the
			// outline (0) to the center (1). Stops (0 red, 0.3 green, 1 blue) become positions 0,
			// 0.7, 1 with colors blue, green, red.
			for (int j = 0; j < list.Count; j++)
			{
				array[array.Length - 1 - j] = 1f - (float)Math.Round(list[j].Position, 2);
				array2[j] = list[array2.Length - 1 - j].Color.ToGdiColor(a);
				if (!d)
				{
					array2[j] = GraphicsDrawingContext.ToGrayscaleColor(array2[j]);
				}
			}
		}
		colorBlend.Positions = array;
		colorBlend.Colors = array2;
		return colorBlend;
	}

	/// <summary>
	/// Forwards to the static CreatePen with this context's workbook and a, b and c as given,
	/// passing 1.0, e, black, null and true for the remaining arguments.
	/// </summary>
	private System.Drawing.Pen CreatePen(GrapeCity.Drawing.Pen a, System.Drawing.RectangleF b, ShapeVisual c = null, bool d = false, bool e = true)
	{
		return GraphicsDrawingContext.CreatePen(this.workbook, a, b, c, 1.0, e, System.Drawing.Color.Black, null, true);
	}
}
