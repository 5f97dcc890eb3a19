internal sealed partial class SpreadDrawingContext : GrapeCity.Drawing.IDrawingContext
{
	/// <summary>
	/// Builds a closed outline of the rectangle clockwise from the top-left corner. Each corner is
	/// either a quarter arc with a 90 degree sweep, fitted in a box of 2*radiusX by 2*radiusY, or a
	/// square point. Radii are not checked against the size, so callers keep 2*radiusX within the
	/// width and 2*radiusY within the height. For example, with left=0, top=0, right=100, radius 10
	/// and all corners rounded, the first arc ends at (10,0) and the top-right arc starts at
	/// (90,0).
	/// </summary>
	private System.Drawing.Drawing2D.GraphicsPath CreateRoundedRectPath(float left, float top, float right, float bottom, float radiusX, float radiusY, bool roundTopLeft, bool roundTopRight, bool roundBottomRight, bool roundBottomLeft)
	{
		// start and end carry the current pen position from one corner section to the next.
		System.Drawing.PointF start;
		System.Drawing.PointF end;
		System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
		if (roundTopLeft)
		{
			System.Drawing.RectangleF arcRect = new System.Drawing.RectangleF(left, top, 2f * radiusX, 2f * radiusY);
			path.AddArc(arcRect, 180f, 90f);
			start = new System.Drawing.PointF(left + radiusX, top);
		}
		else
		{
			start = new System.Drawing.PointF(left, top);
		}
		// A straight edge is added only when at least one of its two corners is square. Between
		// two arcs, GraphicsPath joins the previous arc's end to the next arc's start within the
		// same figure, which draws that edge.
		if (!roundTopLeft || !roundTopRight)
		{
			if (roundTopRight)
			{
				end = new System.Drawing.PointF(right - radiusX, top);
			}
			else
			{
				end = new System.Drawing.PointF(right, top);
			}
			path.AddLine(start, end);
		}
		// Each arc box is anchored on its own corner, so only the box's position changes between
		// the four corners.
		if (roundTopRight)
		{
			System.Drawing.RectangleF arcRect = new System.Drawing.RectangleF(right - 2f * radiusX, top, 2f * radiusX, 2f * radiusY);
			path.AddArc(arcRect, 270f, 90f);
			start = new System.Drawing.PointF(right, top + radiusY);
		}
		else
		{
			start = new System.Drawing.PointF(right, top);
		}
		if (!roundTopRight || !roundBottomRight)
		{
			if (roundBottomRight)
			{
				end = new System.Drawing.PointF(right, bottom - radiusY);
			}
			else
			{
				end = new System.Drawing.PointF(right, bottom);
			}
			path.AddLine(start, end);
		}
		if (roundBottomRight)
		{
			System.Drawing.RectangleF arcRect = new System.Drawing.RectangleF(right - 2f * radiusX, bottom - 2f * radiusY, 2f * radiusX, 2f * radiusY);
			path.AddArc(arcRect, 0f, 90f);
			start = new System.Drawing.PointF(right - radiusX, bottom);
		}
		else
		{
			start = new System.Drawing.PointF(right, bottom);
		}
		if (!roundBottomRight || !roundBottomLeft)
		{
			if (roundBottomLeft)
			{
				end = new System.Drawing.PointF(left + radiusX, bottom);
			}
			else
			{
				end = new System.Drawing.PointF(left, bottom);
			}
			path.AddLine(start, end);
		}
		// No start point is needed after the last arc because no further edge follows it.
		if (roundBottomLeft)
		{
			System.Drawing.RectangleF arcRect = new System.Drawing.RectangleF(left, bottom - 2f * radiusY, 2f * radiusX, 2f * radiusY);
			path.AddArc(arcRect, 90f, 90f);
		}
		// Closing the figure adds the left edge, from the bottom-left corner back to the first
		// point at the top.
		path.CloseFigure();
		return path;
	}

	/// <summary>
	/// Converts a flip mode for tiled picture fills. None and any unlisted value repeat the tile
	/// without flipping, whereas ToClampedWrapMode sends them to Clamp.
	/// </summary>
	private static System.Drawing.Drawing2D.WrapMode ToTiledWrapMode(GrapeCity.Drawing.TileFlipMode a)
	{
		return a switch
		{
			GrapeCity.Drawing.TileFlipMode.FlipX => System.Drawing.Drawing2D.WrapMode.TileFlipX, 
			GrapeCity.Drawing.TileFlipMode.FlipXY => System.Drawing.Drawing2D.WrapMode.TileFlipXY, 
			GrapeCity.Drawing.TileFlipMode.None => System.Drawing.Drawing2D.WrapMode.Tile, 
			GrapeCity.Drawing.TileFlipMode.FlipY => System.Drawing.Drawing2D.WrapMode.TileFlipY, 
			_ => System.Drawing.Drawing2D.WrapMode.Tile, 
		};
	}

	/// <summary>
	/// Returns null for an empty or negative-sized area. When no path is chosen below, it returns a
	/// LinearGradientBrush driven by the angle. Otherwise it returns a PathGradientBrush built over
	/// the rectangle, a circle around the tile rectangle, or the shape outline. The caller's path
	/// is only read and never disposed here.
	/// </summary>
	private static System.Drawing.Brush CreateGradientBrush(GrapeCity.Spreadsheet.IWorkbook workbook, GrapeCity.Drawing.GradientBrush gradient, System.Drawing.RectangleF bounds, System.Drawing.Drawing2D.GraphicsPath path, bool showColor)
	{
		if (bounds.Width <= 0f || bounds.Height <= 0f)
		{
			return null;
		}
		System.Drawing.Drawing2D.GraphicsPath outline;
		// Without a caller path, the bounds rectangle serves as the outline.
		if (path != null)
		{
			outline = path;
		}
		else
		{
			outline = new System.Drawing.Drawing2D.GraphicsPath();
			outline.AddRectangle(bounds);
		}
		// An angle is used only when it is a number and the shade type is not Radial, since radial
		// fills take their shape from the tile rectangle instead.
		bool useAngle = !double.IsNaN(gradient.Angle) && !(gradient.PathShadeType == GrapeCity.Drawing.PathShadeType.Radial);
		System.Drawing.Drawing2D.ColorBlend blend = CreateGradientBlend(workbook, gradient.GradientStops, useAngle, showColor);
		System.Drawing.PointF center;
		float focusX;
		float focusY;
		// The fill rectangle gives the gradient centre as fractions of the bounds and the focus
		// scale.
		ComputeFillCenter(gradient.FillToRect, out center, out focusX, out focusY);
		// Maps the fractional centre into the bounds. With bounds at (10,20) sized 200x100 and
		// centre (0.5,0.5), the point is (110,70).
		System.Drawing.PointF centerPoint = new System.Drawing.PointF(bounds.X + bounds.Width * center.X, bounds.Y + bounds.Height * center.Y);
		System.Drawing.Drawing2D.GraphicsPath gradientPath = null;
		switch (gradient.PathShadeType)
		{
		case GrapeCity.Drawing.PathShadeType.Linear:
			// A linear shade without a usable angle falls back to a path gradient over the
			// bounding rectangle. The outline is reused only when it is the rectangle made above,
			// so a caller's non-rectangular path is not used here.
			if (!useAngle)
			{
				if (path == null)
				{
					gradientPath = outline;
				}
				else
				{
					gradientPath = new System.Drawing.Drawing2D.GraphicsPath();
					gradientPath.AddRectangle(bounds);
				}
			}
			break;
		case GrapeCity.Drawing.PathShadeType.Radial:
		{
			System.Drawing.RectangleF tileRect;
			ComputeTileRect(gradient.TileRect, bounds, out tileRect);
			var circleCenter = new System.Drawing.PointF(tileRect.X + tileRect.Width / 2f, tileRect.Y + tileRect.Height / 2f);
			// The radius is half the tile rectangle's diagonal, so the circle passes through its
			// corners. A 60x80 tile has a diagonal of 100 and a radius of 50.
			var radius = (float)System.Math.Sqrt(tileRect.Width * tileRect.Width + tileRect.Height * tileRect.Height) / 2f;
			gradientPath = new System.Drawing.Drawing2D.GraphicsPath();
			gradientPath.AddEllipse(circleCenter.X - radius, circleCenter.Y - radius, radius * 2f, radius * 2f);
			break;
		}
		// Shape shading follows the outline itself, whether it is the caller's path or the bounds
		// rectangle.
		case GrapeCity.Drawing.PathShadeType.Shape:
			gradientPath = outline;
			break;
		}
		// Only Linear with a usable angle, or a shade type no case matches, reaches the linear
		// brush.
		if (gradientPath == null)
		{
			// The end colours given here do not show, because the blend assigned next sets every
			// colour along the gradient.
			var linearBrush = new System.Drawing.Drawing2D.LinearGradientBrush(bounds, System.Drawing.Color.Black, System.Drawing.Color.Black, (float)gradient.Angle, gradient.Scaled);
			linearBrush.InterpolationColors = blend;
			return linearBrush;
		}
		var pathBrush = new System.Drawing.Drawing2D.PathGradientBrush(gradientPath);
		pathBrush.CenterPoint = centerPoint;
		pathBrush.InterpolationColors = blend;
		// Focus scales shrink the central region that holds the start colour to the size of the
		// fill rectangle.
		pathBrush.FocusScales = new System.Drawing.PointF(focusX, focusY);
		pathBrush.WrapMode = ToClampedWrapMode(gradient.TileFlipMode);
		// The temporary circle or rectangle path is disposed once the brush is built. The outline
		// is disposed only when this method created it.
		if (gradientPath != outline)
		{
			gradientPath.Dispose();
		}
		if (outline != path)
		{
			outline.Dispose();
		}
		return pathBrush;
	}

	/// <summary>
	/// Instance shortcut that passes this context's workbook and ShowColor setting, with no base
	/// colour and no picture format.
	/// </summary>
	private System.Drawing.Brush CreateBrush(GrapeCity.Drawing.Brush brush, System.Drawing.RectangleF bounds, System.Drawing.Drawing2D.GraphicsPath path = null)
	{
		return CreateDrawingBrush(this.workbook, brush, bounds, path, ShowColor, default(System.Drawing.Color), null);
	}

	/// <summary>
	/// Returns null for a null or invisible brush, for an unsupported brush type, and in the image
	/// and gradient cases listed below. Any brush returned is new and belongs to the caller to
	/// dispose.
	/// </summary>
	internal static System.Drawing.Brush CreateDrawingBrush(
		GrapeCity.Spreadsheet.IWorkbook workbook, 
		GrapeCity.Drawing.Brush brush, 
		System.Drawing.RectangleF bounds, 
		System.Drawing.Drawing2D.GraphicsPath path = null, 
		bool showColor = true, 
		System.Drawing.Color baseColor = default(System.Drawing.Color), 
		GrapeCity.Spreadsheet.Drawing.IPictureFormat pictureFormat = null)
	{
		if (brush == null || !brush.Visible)
		{
			return null;
		}
		switch (brush)
		{
		case GrapeCity.Drawing.SolidColorBrush solidColorBrush:
		{
			// The theme resolves the colour against baseColor before it is turned into ARGB and
			// then into a GDI colour for this workbook.
			GrapeCity.Spreadsheet.Color renderColor = workbook.Theme.GetRenderColor(workbook, solidColorBrush.Color, GrapeCity.Spreadsheet.Win.SCStyleExtensions.ToColorData(baseColor));
			System.Drawing.Color color = GrapeCity.Spreadsheet.Extensions.Gdi.GdiExtensions.ToGdiColor(workbook.WorkbookSet.ColorManager.ToArgbColor(workbook, renderColor), workbook);
			if (!showColor)
			{
				color = ToGrayscaleColor(color);
			}
			return new System.Drawing.SolidBrush(color);
		}
		case GrapeCity.Drawing.GradientBrush gradientBrush:
			return CreateGradientBrush(workbook, gradientBrush, bounds, path, showColor);
		case GrapeCity.Drawing.PatternBrush patternBrush:
		{
			// Maps the preset to a GDI+ hatch. DownwardDiagonal and UpwardDiagonal share the dark
			// hatches with their Dark presets, LargeGrid becomes Cross, and any unlisted preset
			// becomes Horizontal.
			System.Drawing.Drawing2D.HatchStyle hatchStyle = patternBrush.Preset switch
			{
				GrapeCity.Drawing.PatternType.Percent5 => System.Drawing.Drawing2D.HatchStyle.Percent05, 
				GrapeCity.Drawing.PatternType.Percent10 => System.Drawing.Drawing2D.HatchStyle.Percent10, 
				GrapeCity.Drawing.PatternType.Percent20 => System.Drawing.Drawing2D.HatchStyle.Percent20, 
				GrapeCity.Drawing.PatternType.Percent25 => System.Drawing.Drawing2D.HatchStyle.Percent25, 
				GrapeCity.Drawing.PatternType.Percent30 => System.Drawing.Drawing2D.HatchStyle.Percent30, 
				GrapeCity.Drawing.PatternType.Percent40 => System.Drawing.Drawing2D.HatchStyle.Percent40, 
				GrapeCity.Drawing.PatternType.Percent50 => System.Drawing.Drawing2D.HatchStyle.Percent50, 
				GrapeCity.Drawing.PatternType.Percent60 => System.Drawing.Drawing2D.HatchStyle.Percent60, 
				GrapeCity.Drawing.PatternType.Percent70 => System.Drawing.Drawing2D.HatchStyle.Percent70, 
				GrapeCity.Drawing.PatternType.Percent75 => System.Drawing.Drawing2D.HatchStyle.Percent75, 
				GrapeCity.Drawing.PatternType.Percent80 => System.Drawing.Drawing2D.HatchStyle.Percent80, 
				GrapeCity.Drawing.PatternType.Percent90 => System.Drawing.Drawing2D.HatchStyle.Percent90, 
				GrapeCity.Drawing.PatternType.Horizontal => System.Drawing.Drawing2D.HatchStyle.Horizontal, 
				GrapeCity.Drawing.PatternType.Vertical => System.Drawing.Drawing2D.HatchStyle.Vertical, 
				GrapeCity.Drawing.PatternType.LightHorizontal => System.Drawing.Drawing2D.HatchStyle.LightHorizontal, 
				GrapeCity.Drawing.PatternType.LightVertical => System.Drawing.Drawing2D.HatchStyle.LightVertical, 
				GrapeCity.Drawing.PatternType.DarkHorizontal => System.Drawing.Drawing2D.HatchStyle.DarkHorizontal, 
				GrapeCity.Drawing.PatternType.DarkVertical => System.Drawing.Drawing2D.HatchStyle.DarkVertical, 
				GrapeCity.Drawing.PatternType.NarrowHorizontal => System.Drawing.Drawing2D.HatchStyle.NarrowHorizontal, 
				GrapeCity.Drawing.PatternType.NarrowVertical => System.Drawing.Drawing2D.HatchStyle.NarrowVertical, 
				GrapeCity.Drawing.PatternType.Cross => System.Drawing.Drawing2D.HatchStyle.Cross, 
				GrapeCity.Drawing.PatternType.DownwardDiagonal => System.Drawing.Drawing2D.HatchStyle.DarkDownwardDiagonal, 
				GrapeCity.Drawing.PatternType.UpwardDiagonal => System.Drawing.Drawing2D.HatchStyle.DarkUpwardDiagonal, 
				GrapeCity.Drawing.PatternType.LightDownwardDiagonal => System.Drawing.Drawing2D.HatchStyle.LightDownwardDiagonal, 
				GrapeCity.Drawing.PatternType.LightUpwardDiagonal => System.Drawing.Drawing2D.HatchStyle.LightUpwardDiagonal, 
				GrapeCity.Drawing.PatternType.DarkDownwardDiagonal => System.Drawing.Drawing2D.HatchStyle.DarkDownwardDiagonal, 
				GrapeCity.Drawing.PatternType.DarkUpwardDiagonal => System.Drawing.Drawing2D.HatchStyle.DarkUpwardDiagonal, 
				GrapeCity.Drawing.PatternType.WideDownwardDiagonal => System.Drawing.Drawing2D.HatchStyle.WideDownwardDiagonal, 
				GrapeCity.Drawing.PatternType.WideUpwardDiagonal => System.Drawing.Drawing2D.HatchStyle.WideUpwardDiagonal, 
				GrapeCity.Drawing.PatternType.DashedHorizontal => System.Drawing.Drawing2D.HatchStyle.DashedHorizontal, 
				GrapeCity.Drawing.PatternType.DashedVertical => System.Drawing.Drawing2D.HatchStyle.DashedVertical, 
				GrapeCity.Drawing.PatternType.DashedDownwardDiagonal => System.Drawing.Drawing2D.HatchStyle.DashedDownwardDiagonal, 
				GrapeCity.Drawing.PatternType.DashedUpwardDiagonal => System.Drawing.Drawing2D.HatchStyle.DashedUpwardDiagonal, 
				GrapeCity.Drawing.PatternType.DiagonalCross => System.Drawing.Drawing2D.HatchStyle.DiagonalCross, 
				GrapeCity.Drawing.PatternType.SmallCheckerBoard => System.Drawing.Drawing2D.HatchStyle.SmallCheckerBoard, 
				GrapeCity.Drawing.PatternType.LargeCheckerBoard => System.Drawing.Drawing2D.HatchStyle.LargeCheckerBoard, 
				GrapeCity.Drawing.PatternType.SmallGrid => System.Drawing.Drawing2D.HatchStyle.SmallGrid, 
				GrapeCity.Drawing.PatternType.LargeGrid => System.Drawing.Drawing2D.HatchStyle.Cross, 
				GrapeCity.Drawing.PatternType.DottedGrid => System.Drawing.Drawing2D.HatchStyle.DottedGrid, 
				GrapeCity.Drawing.PatternType.SmallConfetti => System.Drawing.Drawing2D.HatchStyle.SmallConfetti, 
				GrapeCity.Drawing.PatternType.LargeConfetti => System.Drawing.Drawing2D.HatchStyle.LargeConfetti, 
				GrapeCity.Drawing.PatternType.HorizontalBrick => System.Drawing.Drawing2D.HatchStyle.HorizontalBrick, 
				GrapeCity.Drawing.PatternType.DiagonalBrick => System.Drawing.Drawing2D.HatchStyle.DiagonalBrick, 
				GrapeCity.Drawing.PatternType.SolidDiamond => System.Drawing.Drawing2D.HatchStyle.SolidDiamond, 
				GrapeCity.Drawing.PatternType.OutlinedDiamond => System.Drawing.Drawing2D.HatchStyle.OutlinedDiamond, 
				GrapeCity.Drawing.PatternType.DottedDiamond => System.Drawing.Drawing2D.HatchStyle.DottedDiamond, 
				GrapeCity.Drawing.PatternType.Plaid => System.Drawing.Drawing2D.HatchStyle.Plaid, 
				GrapeCity.Drawing.PatternType.Sphere => System.Drawing.Drawing2D.HatchStyle.Sphere, 
				GrapeCity.Drawing.PatternType.Weave => System.Drawing.Drawing2D.HatchStyle.Weave, 
				GrapeCity.Drawing.PatternType.Divot => System.Drawing.Drawing2D.HatchStyle.Divot, 
				GrapeCity.Drawing.PatternType.Shingle => System.Drawing.Drawing2D.HatchStyle.Shingle, 
				GrapeCity.Drawing.PatternType.Wave => System.Drawing.Drawing2D.HatchStyle.Wave, 
				GrapeCity.Drawing.PatternType.Trellis => System.Drawing.Drawing2D.HatchStyle.Trellis, 
				GrapeCity.Drawing.PatternType.ZigZag => System.Drawing.Drawing2D.HatchStyle.ZigZag, 
				_ => System.Drawing.Drawing2D.HatchStyle.Horizontal, 
			};
			// Default theme colours fall back to the system window text and window background
			// colours.
			System.Drawing.Color foreColor = patternBrush.ForegroundThemeColor.IsDefault() ? System.Drawing.SystemColors.WindowText : GrapeCity.Spreadsheet.Extensions.Gdi.GdiExtensions.ToGdiColor(patternBrush.ForegroundThemeColor, workbook);
			System.Drawing.Color backColor = patternBrush.BackgroundThemeColor.IsDefault() ? System.Drawing.SystemColors.Window : GrapeCity.Spreadsheet.Extensions.Gdi.GdiExtensions.ToGdiColor(patternBrush.BackgroundThemeColor, workbook);
			if (!showColor)
			{
				foreColor = ToGrayscaleColor(foreColor);
				backColor = ToGrayscaleColor(backColor);
			}
			return new System.Drawing.Drawing2D.HatchBrush(hatchStyle, foreColor, backColor);
		}
		case GrapeCity.Drawing.ImageBrush imageBrush:
		{
			// Transparency is turned into opacity, so a transparency of 0.25 gives 0.75.
			double opacity = 1.0 - ((GrapeCity.Drawing.Brush)imageBrush).Transparency;
			// An empty area or a fully transparent image draws nothing, so no image is loaded.
			if (bounds.Width <= 0f || bounds.Height <= 0f || opacity == 0.0)
			{
				return null;
			}
			System.Drawing.Image image;
			// Embedded data is preferred over the linked file path. With neither, there is no
			// texture.
			if (imageBrush.Data != null)
			{
				image = System.Drawing.Image.FromStream(imageBrush.Data);
			}
			else if (imageBrush.Link != null)
			{
				image = System.Drawing.Image.FromFile(imageBrush.Link);
			}
			else
			{
				return null;
			}
			// Each replacement image takes the place of the previous one, and the previous one is
			// disposed so only one image stays alive.
			if (opacity != 1.0)
			{
				System.Drawing.Bitmap fadedImage = CreateAlphaBitmap(image, opacity);
				image.Dispose();
				image = fadedImage;
			}
			if (!showColor)
			{
				image = CopyImage(image);
			}
			// The pixel size is captured here and used by the alignment and scale arithmetic
			// below.
			int imageWidth = image.Width;
			int imageHeight = image.Height;
			// A metafile is rasterised into a 32-bit ARGB bitmap of the same pixel size and
			// resolution, so the texture works on pixels and the resolution-based scaling below
			// still holds.
			if (image is System.Drawing.Imaging.Metafile)
			{
				System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(imageWidth, imageHeight, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
				bitmap.SetResolution(image.HorizontalResolution, image.VerticalResolution);
				using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(bitmap))
				{
					graphics.DrawImageUnscaled(image, 0, 0);
				}
				image.Dispose();
				image = bitmap;
			}
			// A null result from CreatePictureAttributes means the picture format asks for no
			// colour change. Otherwise the image is redrawn through the attributes into a new
			// bitmap of the same size.
			if (pictureFormat != null)
			{
				System.Drawing.Imaging.ImageAttributes attributes = CreatePictureAttributes(pictureFormat.ColorType, (float)pictureFormat.Contrast, (float)pictureFormat.Brightness, 1f, 1f, (float)pictureFormat.BlackWhiteThreshold, false);
				if (attributes != null)
				{
					int width = image.Width;
					int height = image.Height;
					System.Drawing.Bitmap adjustedImage = new System.Drawing.Bitmap(width, height);
					using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(adjustedImage))
					{
						graphics.DrawImage(image, new System.Drawing.Rectangle(0, 0, width, height), 0, 0, width, height, System.Drawing.GraphicsUnit.Pixel, attributes);
					}
					attributes.Dispose();
					image.Dispose();
					image = adjustedImage;
				}
			}
			System.Drawing.TextureBrush textureBrush = new System.Drawing.TextureBrush(image);
			System.Drawing.PointF offset = System.Drawing.PointF.Empty;
			System.Drawing.SizeF scale;
			// Tiled mode. The scale adjusts for the image resolution against 96 DPI, so ScaleX 1
			// on a 192 DPI image gives 0.5.
			if (imageBrush.TitlePictureAsTexture)
			{
				textureBrush.WrapMode = ToTiledWrapMode(imageBrush.TileFlipMode);
				float scaleX = (float)imageBrush.ScaleX * 96f / image.HorizontalResolution;
				float scaleY = (float)imageBrush.ScaleY * 96f / image.VerticalResolution;
				// Left-aligned cases use HorizontalOffset, right-aligned cases use RightOffset,
				// and bottom-aligned cases use BottomOffset. Centred axes add half the spare
				// space. For Center with a bounds width of 200, a 100-pixel image, scale 1 and no
				// offset, x = left + 50. An unlisted alignment leaves the offset empty.
				switch (imageBrush.Alignment)
				{
				case GrapeCity.Drawing.RectAlignment.TopLeft:
					offset = new System.Drawing.PointF(bounds.Left + (float)imageBrush.HorizontalOffset, bounds.Top + (float)imageBrush.VerticalOffset);
					break;
				case GrapeCity.Drawing.RectAlignment.Top:
					offset = new System.Drawing.PointF(bounds.Left + (float)imageBrush.HorizontalOffset + (bounds.Width - imageWidth * scaleX) / 2f, bounds.Top + (float)imageBrush.VerticalOffset);
					break;
				case GrapeCity.Drawing.RectAlignment.TopRight:
					offset = new System.Drawing.PointF(bounds.Right - (float)imageBrush.RightOffset - imageWidth * scaleX, bounds.Top + (float)imageBrush.VerticalOffset);
					break;
				case GrapeCity.Drawing.RectAlignment.Left:
					offset = new System.Drawing.PointF(bounds.Left + (float)imageBrush.HorizontalOffset, bounds.Top + (float)imageBrush.VerticalOffset + (bounds.Height - imageHeight * scaleY) / 2f);
					break;
				case GrapeCity.Drawing.RectAlignment.Center:
					offset = new System.Drawing.PointF(bounds.Left + (float)imageBrush.HorizontalOffset + (bounds.Width - imageWidth * scaleX) / 2f, bounds.Top + (float)imageBrush.VerticalOffset + (bounds.Height - imageHeight * scaleY) / 2f);
					break;
				case GrapeCity.Drawing.RectAlignment.Right:
					offset = new System.Drawing.PointF(bounds.Right - (float)imageBrush.RightOffset - imageWidth * scaleX, bounds.Top + (float)imageBrush.VerticalOffset + (bounds.Height - imageHeight * scaleY) / 2f);
					break;
				case GrapeCity.Drawing.RectAlignment.BottomLeft:
					offset = new System.Drawing.PointF(bounds.Left + (float)imageBrush.HorizontalOffset, bounds.Bottom - (float)imageBrush.BottomOffset - imageHeight * scaleY);
					break;
				case GrapeCity.Drawing.RectAlignment.Bottom:
					offset = new System.Drawing.PointF(bounds.Left + (float)imageBrush.HorizontalOffset + (bounds.Width - imageWidth * scaleX) / 2f, bounds.Bottom - (float)imageBrush.BottomOffset - imageHeight * scaleY);
					break;
				case GrapeCity.Drawing.RectAlignment.BottomRight:
					offset = new System.Drawing.PointF(bounds.Right - (float)imageBrush.RightOffset - imageWidth * scaleX, bounds.Bottom - (float)imageBrush.BottomOffset - imageHeight * scaleY);
					break;
				}
				scale = new System.Drawing.SizeF(scaleX, scaleY);
			}
			else
			{
				// Stretch mode. bounds is a local copy, so resizing it here does not affect the
				// caller.
				switch (imageBrush.Aspect)
				{
				// Cover enlarges one side so the image fills the area. With bounds of 200x100 and
				// a 100x100 image, ratioX 2 beats ratioY 1, so the height becomes 200.
				case GrapeCity.Drawing.AspectRatio.Cover:
				{
					float ratioX = bounds.Width / imageWidth;
					float ratioY = bounds.Height / imageHeight;
					if (ratioX > ratioY)
					{
						bounds.Height = ratioX * imageHeight;
					}
					else
					{
						bounds.Width = ratioY * imageWidth;
					}
					break;
				}
				// Contain shrinks one side so the whole image fits. The same 200x100 case sets the
				// width to 100.
				case GrapeCity.Drawing.AspectRatio.Contain:
				{
					float ratioX = bounds.Width / imageWidth;
					float ratioY = bounds.Height / imageHeight;
					if (ratioX > ratioY)
					{
						bounds.Width = ratioY * imageWidth;
					}
					else
					{
						bounds.Height = ratioX * imageHeight;
					}
					break;
				}
				// Original keeps the image's pixel size. Any other Aspect value stretches the
				// image to the bounds unchanged.
				case GrapeCity.Drawing.AspectRatio.Original:
					bounds.Width = image.Width;
					bounds.Height = image.Height;
					break;
				}
				// Clamp draws the picture once instead of repeating it across the shape.
				textureBrush.WrapMode = System.Drawing.Drawing2D.WrapMode.Clamp;
				float pictureWidth = bounds.Width;
				float pictureHeight = bounds.Height;
				// Offsets are fractions of the picture size. With a picture format, the cropped
				// picture size replaces the bounds size.
				if (pictureFormat != null)
				{
					pictureWidth = (float)pictureFormat.Crop.PictureWidth;
					pictureHeight = (float)pictureFormat.Crop.PictureHeight;
				}
				// With a width of 200 and left and right offsets of 0.1, the image spans from
				// left+20 to right-20, so its x scale is 160 divided by the image width.
				float left = bounds.Left + (float)(pictureWidth * imageBrush.LeftOffset);
				float right = bounds.Right - (float)(pictureWidth * imageBrush.RightOffset);
				float top = bounds.Top + (float)(pictureHeight * imageBrush.TopOffset);
				float bottom = bounds.Bottom - (float)(pictureHeight * imageBrush.BottomOffset);
				offset = new System.Drawing.PointF(left, top);
				scale = new System.Drawing.SizeF((right - left) / imageWidth, (bottom - top) / imageHeight);
			}
			// Both transforms use the default prepend order, so the scale applies to texture
			// coordinates before the translation and the offset stays in bounds units.
			if (!offset.IsEmpty)
			{
				textureBrush.TranslateTransform(offset.X, offset.Y);
			}
			if (scale.Width != 1f || scale.Height != 1f)
			{
				textureBrush.ScaleTransform(scale.Width, scale.Height);
			}
			return textureBrush;
		}
		default:
			return null;
		}
	}

	/// <summary>
	/// Produces the GDI brushes for a fill. A combined brush is flattened: each child adds only the
	/// first brush of its own result, and empty children are dropped before the array is shrunk.
	/// Returns null for a null, invisible or empty brush, or when nothing could be created.
	/// </summary>
	private static System.Drawing.Brush[] CreateBrushArray(GrapeCity.Spreadsheet.IWorkbook workbook, GrapeCity.Drawing.Brush brush, bool adjustBounds, ShapeVisual shapeVisual, System.Drawing.Brush groupBrush, bool showColor, System.Drawing.Color baseColor)
	{
		if (brush is GrapeCity.Drawing.CombinedBrush combinedBrush)
		{
			var count = combinedBrush.Count;
			var brushes = new System.Drawing.Brush[count];
			var created = 0;
			for (var index = 0; index < count; index++)
			{
				var childBrushes = CreateBrushArray(workbook, combinedBrush[index], adjustBounds, shapeVisual, groupBrush, showColor, baseColor);
				if (childBrushes != null && childBrushes.Length > 0)
				{
					brushes[created++] = childBrushes[0];
				}
			}
			if (count > created)
			{
				System.Array.Resize(ref brushes, created);
			}
			return brushes;
		}
		if (brush != null && brush.Visible && brush != GrapeCity.Drawing.Brush.Empty)
		{
			System.Drawing.RectangleF fillBounds;
			// Solid and pattern brushes do not depend on bounds, so they get an empty rectangle.
			// Gradient and image brushes need the geometry's bounds.
			if (!(brush is GrapeCity.Drawing.GradientBrush) && !(brush is GrapeCity.Drawing.ImageBrush))
			{
				// A Group fill reuses the parent group's brush. Gradient and texture brushes are
				// cloned and shifted back by the shape's position so the group fill lines up
				// across its members. Any other brush is returned as the same instance the caller
				// passed in.
				if (brush == GrapeCity.Drawing.Brush.Group)
				{
					if (groupBrush is System.Drawing.Drawing2D.LinearGradientBrush groupLinearBrush)
					{
						GrapeCity.Drawing.Rectangle shapeBounds = shapeVisual.Bounds;
						groupLinearBrush = (System.Drawing.Drawing2D.LinearGradientBrush)groupLinearBrush.Clone();
						groupLinearBrush.TranslateTransform((float)(-shapeBounds.X), (float)(-shapeBounds.Y), System.Drawing.Drawing2D.MatrixOrder.Append);
						return new System.Drawing.Brush[1] { groupLinearBrush };
					}
					if (groupBrush is System.Drawing.Drawing2D.PathGradientBrush groupPathBrush)
					{
						GrapeCity.Drawing.Rectangle shapeBounds = shapeVisual.Bounds;
						groupPathBrush = (System.Drawing.Drawing2D.PathGradientBrush)groupPathBrush.Clone();
						groupPathBrush.TranslateTransform((float)(-shapeBounds.X), (float)(-shapeBounds.Y), System.Drawing.Drawing2D.MatrixOrder.Append);
						return new System.Drawing.Brush[1] { groupPathBrush };
					}
					if (groupBrush is System.Drawing.TextureBrush groupTextureBrush)
					{
						GrapeCity.Drawing.Rectangle shapeBounds = shapeVisual.Bounds;
						groupTextureBrush = (System.Drawing.TextureBrush)groupTextureBrush.Clone();
						groupTextureBrush.TranslateTransform((float)(-shapeBounds.X), (float)(-shapeBounds.Y), System.Drawing.Drawing2D.MatrixOrder.Append);
						return new System.Drawing.Brush[1] { groupTextureBrush };
					}
					if (groupBrush != null)
					{
						return new System.Drawing.Brush[1] { groupBrush };
					}
					return null;
				}
				fillBounds = default(System.Drawing.RectangleF);
			}
			else
			{
				fillBounds = GetGeometryBounds(shapeVisual, adjustBounds);
			}
			// A fill that does not turn with the shape uses the min/max extent of the bounds
			// rotated by the shape's angle, converted from degrees to radians, so an unrotated
			// fill still covers the shape.
			if (!brush.RotateWithShape)
			{
				GrapeCity.Drawing.GeometryHelper.MinMax(
					GrapeCity.Drawing.GeometryHelper.Rotate(
						new GrapeCity.Drawing.Rectangle(fillBounds.X, fillBounds.Y, fillBounds.Right, fillBounds.Bottom), 
						shapeVisual.Rotation * 3.1415926535897931 / 180.0), 
					out double minX, 
					out double maxX, 
					out double minY, 
					out double maxY);
				fillBounds = new System.Drawing.RectangleF((float)minX, (float)minY, (float)(maxX - minX), (float)(maxY - minY));
			}
			GrapeCity.Spreadsheet.Drawing.ShapeEditingData editingData = ((GrapeCity.Spreadsheet.Drawing.DrawingObject)shapeVisual.Shape)?.WorksheetDrawing?.ShapeEditingData;
			// While this shape or its source image is being cropped, the picture format is left
			// out so the image is drawn without it.
			var isCropping = editingData != null && editingData.EditingType == GrapeCity.Spreadsheet.Drawing.ShapeEditingData.ShapeEditingType.Crop && editingData.ProcessingState != GrapeCity.Spreadsheet.Drawing.ShapeEditingData.ShapeEditingProcessingState.None && (shapeVisual.Shape == editingData.Shape || shapeVisual.Shape == editingData.SourceImage);
			GrapeCity.Spreadsheet.Drawing.IPictureFormat pictureFormat = (shapeVisual.Shape == null || isCropping) ? null : ((GrapeCity.Spreadsheet.Drawing.IShapeBase)shapeVisual.Shape).PictureFormat;
			System.Drawing.Brush result = CreateDrawingBrush(workbook, brush, fillBounds, null, showColor, baseColor, pictureFormat);
			// A fill that turns with the shape appends the shape's transform to gradient and
			// texture brushes. Solid and hatch brushes are not transformed.
			if (brush.RotateWithShape)
			{
				if (result is System.Drawing.Drawing2D.LinearGradientBrush linearGradientBrush)
				{
					if (shapeVisual.Transform != null)
					{
						linearGradientBrush.MultiplyTransform(shapeVisual.Transform, System.Drawing.Drawing2D.MatrixOrder.Append);
					}
				}
				else if (result is System.Drawing.Drawing2D.PathGradientBrush pathGradientBrush)
				{
					if (shapeVisual.Transform != null)
					{
						pathGradientBrush.MultiplyTransform(shapeVisual.Transform, System.Drawing.Drawing2D.MatrixOrder.Append);
					}
				}
				else if (result is System.Drawing.TextureBrush textureBrush)
				{
					if (shapeVisual.Transform != null)
					{
						textureBrush.MultiplyTransform(shapeVisual.Transform, System.Drawing.Drawing2D.MatrixOrder.Append);
					}
					// A 3D rotation is flattened to the upper-left 2x2 block of its rotation
					// matrix. It is applied around the centre of the fill bounds by shifting by
					// half the size before it and shifting back after it.
					if (!shapeVisual.ThreeDRotation.IsEmpty())
					{
						System.Numerics.Quaternion rotation = CreateRotationQuaternion(shapeVisual.ThreeDRotation);
						System.Numerics.Matrix4x4 rotationMatrix = System.Numerics.Matrix4x4.CreateFromQuaternion(rotation);
						var transform = new System.Drawing.Drawing2D.Matrix(rotationMatrix.M11, rotationMatrix.M12, rotationMatrix.M21, rotationMatrix.M22, 0f, 0f);
						var shift = new System.Drawing.Drawing2D.Matrix();
						shift.Translate(-fillBounds.Width / 2f, -fillBounds.Height / 2f);
						transform.Multiply(shift, System.Drawing.Drawing2D.MatrixOrder.Prepend);
						shift = new System.Drawing.Drawing2D.Matrix();
						shift.Translate(fillBounds.Width / 2f, fillBounds.Height / 2f);
						transform.Multiply(shift, System.Drawing.Drawing2D.MatrixOrder.Append);
						textureBrush.MultiplyTransform(transform, System.Drawing.Drawing2D.MatrixOrder.Append);
						shift.Dispose();
						transform.Dispose();
					}
				}
			}
			// A brush that could not be created yields null rather than an array containing null.
			if (result != null)
			{
				return new System.Drawing.Brush[1] { result };
			}
			return null;
		}
		return null;
	}

	/// <summary>
	/// Fill rectangle edges are scaled by 1E-05 into fractions. Right and Bottom are insets from
	/// the far edge and are clamped so the far edge never falls before the near one, which keeps
	/// the focus at zero or above. The focus is the fill rectangle's width and height fraction.
	/// </summary>
	private static void ComputeFillCenter(GrapeCity.Drawing.Rectangle fillRect, out System.Drawing.PointF center, out float focusX, out float focusY)
	{
		center = default(System.Drawing.PointF);
		var left = (float)(fillRect.Left * 1E-05);
		var right = System.Math.Max((float)(1.0 - fillRect.Right * 1E-05), left);
		var top = (float)(fillRect.Top * 1E-05);
		var bottom = System.Math.Max((float)(1.0 - fillRect.Bottom * 1E-05), top);
		focusX = right - left;
		focusY = bottom - top;
		// With no insets the focus is 1 and the formula would divide by zero, so the centre is set
		// to the middle.
		if (fillRect.Left == 0.0 && fillRect.Right == 0.0)
		{
			center.X = 0.5f;
		}
		else
		{
			// With Left 20000 and Right 40000, left is 0.2, right is 0.6 and focus is 0.4, so
			// centre.X is 0.2/0.6, about 0.333. With Left and Right both 50000, focus is 0 and the
			// centre is 0.5.
			center.X = left / (1f - focusX);
		}
		if (fillRect.Top == 0.0 && fillRect.Bottom == 0.0)
		{
			center.Y = 0.5f;
		}
		else
		{
			center.Y = top / (1f - focusY);
		}
	}

	/// <summary>
	/// Flip modes repeat the path gradient with mirroring. None and any other value clamp it, so
	/// the gradient is not repeated outside its path.
	/// </summary>
	private static System.Drawing.Drawing2D.WrapMode ToClampedWrapMode(GrapeCity.Drawing.TileFlipMode a)
	{
		return a switch
		{
			GrapeCity.Drawing.TileFlipMode.FlipX => System.Drawing.Drawing2D.WrapMode.TileFlipX, 
			GrapeCity.Drawing.TileFlipMode.FlipY => System.Drawing.Drawing2D.WrapMode.TileFlipY, 
			GrapeCity.Drawing.TileFlipMode.FlipXY => System.Drawing.Drawing2D.WrapMode.TileFlipXY, 
			_ => System.Drawing.Drawing2D.WrapMode.Clamp, 
		};
	}

	/// <summary>
	/// Insets are scaled by 1E-05 and applied as fractions of the bounds. Negative insets grow the
	/// rectangle, so bounds of 200x100 with Left and Right at -50000 span from -100 to 300. Min and
	/// Abs keep the size positive when the insets cross.
	/// </summary>
	private static void ComputeTileRect(GrapeCity.Drawing.Rect tileRect, System.Drawing.RectangleF bounds, out System.Drawing.RectangleF result)
	{
		result = bounds;
		float left = bounds.Left + tileRect.Left * 1E-05f * bounds.Width;
		float right = bounds.Right - tileRect.Right * 1E-05f * bounds.Width;
		float top = bounds.Top + tileRect.Top * 1E-05f * bounds.Height;
		float bottom = bounds.Bottom - tileRect.Bottom * 1E-05f * bounds.Height;
		result = new System.Drawing.RectangleF(
			System.Math.Min(left, right), 
			System.Math.Min(top, bottom), 
			System.Math.Abs(right - left), 
			System.Math.Abs(bottom - top));
	}
}
