using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Collections;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using FarPoint.Win.Chart;

internal class LabelTextRenderer : TextRendererBase, IActivatable {
	private const uint TextTextureId = 555u;
	private const uint GL_TEXTURE_2D = 3553u;
	private const uint GL_TEXTURE_MAG_FILTER = 10240u;
	private const uint GL_TEXTURE_MIN_FILTER = 10241u;
	private const float GL_NEAREST = 9728f;
	private const uint GL_TEXTURE_ENV = 8960u;
	private const uint GL_TEXTURE_ENV_MODE = 8704u;
	private const float GL_MODULATE = 8448f;
	private const int GL_RGBA = 6408;
	private const uint GL_BGRA_EXT = 32993u;
	private const uint GL_UNSIGNED_BYTE = 5121u;
	private const uint GL_BLEND = 3042u;
	private const uint GL_SRC_ALPHA = 770u;
	private const uint GL_ONE_MINUS_SRC_ALPHA = 771u;
	private const uint GL_QUADS = 7u;
	private const uint GL_DEPTH_TEST = 2929u;
	private const uint GL_LIGHTING = 2896u;
	private const uint GL_PROJECTION = 5889u;
	private const uint GL_MODELVIEW = 5888u;

	private bool _useSolidFill;
	/// <summary>
	/// Color used to draw text of all labels if <see cref="_useSolidFill"/> is <see cref="true"/>.
	/// </summary>
	private Color _solidFillColor;
	/// <summary>
	/// Graphics Engine for current Render. 
	/// </summary>
	private Chart3DRenderer _renderer3D;
	private bool _isActive;

    public bool UseSolidFill
	{
        get => _useSolidFill;
        set => _useSolidFill = value;
    }

    public Color SolidFillColor
	{
        get => _solidFillColor;
        set => _solidFillColor = value;
    }

    public Chart3DRenderer Renderer3D
	{
        get => _renderer3D;
        set => _renderer3D = value;
    }

	/// <summary>
	/// Gets or sets text growth multiplier.
	/// </summary>
	internal float FontScale
	{
        get => _fontScale;
        set => _fontScale = value;
    }

    public bool IsActive
	{
        get => _isActive;
        set => _isActive = value;
    }

    private float _fontScale = 1;

    public LabelTextRenderer(bool useSolidFill) { UseSolidFill = useSolidFill; }

	/// <summary>
	/// Draws the string specified. 
	/// </summary>
	/// <param name="g">The <see cref="Graphics"/> context the string will be drawn on.</param>
	/// <param name="rect">The bounds rectangle within which the text will be displayed.</param>
	/// <param name="text">The string to display to the user.</param>
	/// <param name="font">The text font.</param>
	/// <param name="fill">The text color/hatch fill.</param>
	/// <param name="direction">The direction the text drawing.</param>
	/// <param name="degrees">The degrees the text rotation.</param>
	protected void DrawText(Graphics g, RectangleF rect, string text, Font font, Fill fill, TextDirection direction, int degrees){
		DrawTextScaled(g, rect, text, font, fill, direction, degrees, 1f);
	}

    /// <summary>
    /// Draws with the font grown by growth; a growth of 1 draws with the given font unchanged.
    /// </summary>
    protected virtual void DrawTextScaled(Graphics g, RectangleF rect, string text, Font font, Fill fill, TextDirection direction, int degrees, float growth) {
        DrawTextCore(g, rect, text, font, fill, direction, degrees, growth, false);
    }

	/// <summary>
    /// Draws the string specified. 
    /// </summary>
    /// <param name="g">The <see cref="Graphics"/> context the string will be drawn on.</param>
	/// <param name="rect">The bounds rectangle within which the text will be displayed.</param>
	/// <param name="text">The string to display to the user.</param>
	/// <param name="font">The text font.</param>
	/// <param name="fill">The text color/hatch fill.</param>
	/// <param name="direction">The direction the text drawing.</param>
	/// <param name="degrees">The degrees the text rotation.</param>
	protected virtual void DrawTextCore(Graphics g, RectangleF rect, string text, Font font, Fill fill, TextDirection direction, int degrees, float growth, bool wordWrap) {
		// A scaled copy is made only when growth differs from 1, and only that copy is disposed,
		// so the caller's font is never disposed here.
		Font f = font;
		bool dispose = false;
		if(growth != 1){
            // Increase the size of f.
            f = ChartDrawingHelpers.ScaleFont(font, growth);
			dispose = true;
		}
        Fill ft = fill;
		// An empty rect draws nothing, but the scaled font is still disposed below.
		if(rect.IsEmpty == false){
            GraphicsState state = g.Save();
            // The two-character sequence backslash-n in label text becomes a real line break, so
            // every layout path below sees CRLF pairs.
            text = text.Replace("\\n", "\r\n");
            if (direction == TextDirection.Stacked) {
                DrawStackedText(g, rect, text, f, ft, false);
            } else if (direction == TextDirection.StackedRTL) {
                DrawStackedText(g, rect, text, f, ft, true);
            } else if (direction == TextDirection.Vertical) {
                DrawVerticalText(g, rect, text, f, ft, false);
            } else if (direction == TextDirection.VerticalRTL) {
                DrawVerticalText(g, rect, text, f, ft, true);
            } else if (direction == TextDirection.Rotate90Degree) {
                DrawRotatedTextWrapped(g, rect, text, f, ft, 90, wordWrap);
            } else if (direction == TextDirection.Rotate270Degree) {
                DrawRotatedTextWrapped(g, rect, text, f, ft, -90, wordWrap);
            } else if (degrees != 0 | wordWrap) {
                DrawRotatedTextWrapped(g, rect, text, f, ft, degrees, wordWrap);
            } else {
				DrawTextInRect(g, text, f, ft, rect);
			}
            // Restores the transform that the rotated path changes, so later drawing on g is not
            // rotated.
            g.Restore(state);
		}
		if(dispose){
			f.Dispose();
		}
	}

	/// <summary>
	/// Measures the indicated text so it can be properly sized when drawn.
	/// </summary>
	/// <param name="rect">The text bounds.</param>
	/// <param name="text">The string to display to the user.</param>
	/// <param name="font">The text font.</param>
	/// <param name="fill">The text color/hatch fill.</param>
	/// <param name="direction">The direction the text drawing.</param>
	/// <param name="degrees">The degrees the text rotation.</param>
	protected virtual void DrawTextTiled(RectangleF rect, string text, Font font, Fill fill, TextDirection direction, int degrees) {
        // With NoFill the text would be invisible, so no tiles or textures are made.
        if (fill is NoFill)
            return;
        if (UseSolidFill) {
            fill = new SolidFill(SolidFillColor);
        }

        Fill fill2 = fill;
		ChartRenderer2.ApplyFillStyle(fill2);

		float x = rect.X;
		float y = rect.Y;

		Size size = ChartRenderer2.GetTextureTileSize();

		PointF[] poly;
		SizeF rs;
		SizeF measure = MeasureText(text, font, rect, direction, degrees, out rs, out poly);
		// Solid-fill mode draws the measured text area as one filled quad in SolidFillColor
		// instead of rasterizing glyph tiles.
		if(UseSolidFill){
			TextShape e = new TextShape(x, y, x + measure.Width, y + measure.Height, direction, degrees, rs, poly);
			ChartRenderer2.FillRotatedQuad(e, new SolidFill(SolidFillColor));
			return;
		}

		// The measured text is cut into tiles no larger than the texture tile size; e.g. 300x40
		// with 128x128 tiles gives three columns of 128, 128 and 44 wide, one row high.
		for(int i = 0; i < measure.Width; i += size.Width){
			for(int j = 0; j < measure.Height; j += size.Height){
				PointF pt = new PointF(i, j);
				SizeF sz = new SizeF(
                        Math.Min(measure.Width - i, size.Width),
                        Math.Min(measure.Height - j, size.Height));
				SizeF sa;
				Bitmap bmp = RenderTextTile(text, measure, font, fill2, pt, sz, direction, degrees, out sa);
				// A null tile means GDI+ failed to render it; that tile is skipped and the rest
				// still draw.
				if(bmp != null){
					Rectangle rect2 = new Rectangle(0, 0, bmp.Size.Width, bmp.Size.Height);
					BitmapData bmd = bmp.LockBits(rect2, ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
					float v1x = x + pt.X;
					// The quad uses the bitmap size, which is rounded up to a power of two, not
					// the clipped tile size, so edge tiles cover the padded area too.
					float v2x = v1x + bmp.Width;
					float v1y = y + pt.Y;
					float v2y = v1y + bmp.Height;

					OpenGlNative.glBindTexture(GL_TEXTURE_2D, TextTextureId);
					OpenGlNative.glTexParameterf(GL_TEXTURE_2D, GL_TEXTURE_MAG_FILTER, GL_NEAREST);
					OpenGlNative.glTexParameterf(GL_TEXTURE_2D, GL_TEXTURE_MIN_FILTER, GL_NEAREST);
					OpenGlNative.glTexEnvf(GL_TEXTURE_ENV, GL_TEXTURE_ENV_MODE, GL_MODULATE);
					// The bitmap is locked as 32bpp ARGB, whose byte order in memory is BGRA,
					// hence the BGRA source format.
					OpenGlNative.TexImage2DPointer(GL_TEXTURE_2D, 0, GL_RGBA, bmp.Width, bmp.Height, 0, GL_BGRA_EXT, GL_UNSIGNED_BYTE, bmd.Scan0);
					OpenGlNative.glEnable(GL_TEXTURE_2D);
					OpenGlNative.glEnable(GL_BLEND);
					// Standard alpha blending lets the transparent tile background show what is
					// behind the text.
					OpenGlNative.glBlendFunc(GL_SRC_ALPHA, GL_ONE_MINUS_SRC_ALPHA);

                    OpenGlNative.glBindTexture(GL_TEXTURE_2D, TextTextureId);

                    // White with MODULATE leaves the texture colors unchanged.
                    OpenGlNative.glColor4f(1f, 1f, 1f, 1f);
                    OpenGlNative.glBegin(GL_QUADS);
                    OpenGlNative.glTexCoord2f(0, 0);
                    OpenGlNative.glVertex3f(v1x, v1y, 0);
                    OpenGlNative.glTexCoord2f(1, 0);
                    OpenGlNative.glVertex3f(v2x, v1y, 0);
                    OpenGlNative.glTexCoord2f(1, 1);
                    OpenGlNative.glVertex3f(v2x, v2y, 0);
                    OpenGlNative.glTexCoord2f(0, 1);
                    OpenGlNative.glVertex3f(v1x, v2y, 0);
                    OpenGlNative.glEnd();

                    OpenGlNative.glDisable(GL_TEXTURE_2D);
					// The pixels must stay locked until the upload above has read Scan0.
					bmp.UnlockBits(bmd);

					bmp.Dispose();
				}
			}
		}
		// Resources are released only after every tile has been rendered with this fill.
		fill2.ReleaseResources(_isActive);
	}

	/// <summary>
	/// Corners run bottom-left, top-left, top-right, bottom-right.
	/// </summary>
	private PointF[] GetCornerPoints(RectangleF r){
		PointF[] points = new PointF[4] {
			new PointF(r.X, r.Bottom),
			new PointF(r.X, r.Y), 
			new PointF(r.Right, r.Y),
			new PointF(r.Right, r.Bottom)
		};
		return points;		
	}

	/// <summary>
    /// Draws the string specified. 
    /// </summary>
    /// <param name="text">The string to display to the user.</param>
    /// <param name="font">The text font.</param>
    /// <param name="fill">The text color/hatch fill.</param>
    /// <param name="direction">The direction the text drawing.</param>
    /// <param name="degrees">The degrees the text rotation.</param>
    private Bitmap RenderTextTile(string text, System.Drawing.SizeF boundMeasure, Font font, Fill fill, PointF measureLoc, System.Drawing.SizeF measure, TextDirection direction, int degrees, out System.Drawing.SizeF realMeasure) {
		realMeasure = SizeF.Empty;
		try{
            // Locating the text toward bottom in order to master "visual flip"
            SizeF size = ChartRenderer2.NextPowerOfTwoSize(measure);
			// Shifting by the tile's offset inside the whole text makes this bitmap hold only that
			// tile's part of the text.
			PointF pointLoc = new PointF(-measureLoc.X, size.Height - boundMeasure.Height + measureLoc.Y);
			Bitmap bmp = new Bitmap((int)(size.Width), (int)(size.Height));
			// A fully transparent fill, so only the drawn text gets alpha.
			Brush b = new SolidBrush(Color.FromArgb(0, 0, 0, 0));
			Graphics g = Graphics.FromImage(bmp);
			// A value of 2 matches ClearType smoothing in Windows; antialiasing is then used.
			if(SystemInformation.FontSmoothingType == 2){
				g.TextRenderingHint = TextRenderingHint.AntiAlias;
			}
			g.FillRectangle(b, 0, 0, size.Width, size.Height);
			// Drawing the fill and text
			DrawText(g, new RectangleF(pointLoc, boundMeasure), text, font, fill, direction, degrees);
			realMeasure = g.MeasureString(text, font);
			g.Dispose();
			b.Dispose();
		    // GDI+ rows run top-down while OpenGL textures run bottom-up, so the image is flipped
		    // before upload.
		    bmp.RotateFlip(RotateFlipType.RotateNoneFlipY);
			return bmp;
		}catch(ArgumentException){
			return null;
		}catch(ExternalException){
			return null;
		}
	}
	
	/// <summary>
	/// Pops the projection and modelview matrices pushed by EndTextOverlay, so calls must come in
	/// matched EndTextOverlay then BeginTextOverlay pairs.
	/// </summary>
	protected internal static void BeginTextOverlay()
	{
		// 設定。
		OpenGlNative.glEnable(GL_DEPTH_TEST);
		OpenGlNative.glEnable(GL_LIGHTING);

		// マトリックス設定。
		OpenGlNative.glMatrixMode(GL_PROJECTION);
		OpenGlNative.glPopMatrix();
		OpenGlNative.glMatrixMode(GL_MODELVIEW);
		OpenGlNative.glPopMatrix();
	}

	protected internal static void EndTextOverlay(RectangleF region)
	{
        // Sets up a 2D orthographic projection the size of region, with the origin at the bottom
        // left, for drawing text tiles in pixel units.
        OpenGlNative.glMatrixMode(GL_PROJECTION);
        OpenGlNative.glPushMatrix();
        OpenGlNative.glLoadIdentity();
        OpenGlNative.glOrtho(0, region.Width, 0, region.Height, -100, 100);
        OpenGlNative.glMatrixMode(GL_MODELVIEW);
        OpenGlNative.glPushMatrix();
        OpenGlNative.glLoadIdentity();

        // Depth testing and lighting are turned off so overlay text is never hidden by or shaded
        // like the 3D scene.
        OpenGlNative.glDisable(GL_DEPTH_TEST);
        OpenGlNative.glDisable(GL_LIGHTING);
    }

	protected virtual void DrawRotatedText(Graphics g, RectangleF r, string text, Font font, Fill fill, int degrees) {
        DrawRotatedTextWrapped(g, r, text, font, fill, degrees, false);
    }
	/// <summary>
	/// Draws the indicated text.
	/// </summary>
	/// <param name="g">The Graphics context the string will be drawn on.</param>
	/// <param name="r">The bounds rectangle within which the text will be displayed.</param>
	/// <param name="text">The string to display to the user.</param>
	/// <param name="font">The text font.</param>
	/// <param name="fill">The text color/hatch fill.</param>
	/// <param name="degrees">The degrees the text rotation.</param>
	protected virtual void DrawRotatedTextWrapped(Graphics g, RectangleF r, string text, Font font, Fill fill, int degrees, bool wordWrap){
        // Rotation is about the center of r, so the text turns in place.
        float hpos = r.X + r.Width / 2;
		float vpos = r.Y + r.Height / 2;
        g.TranslateTransform(hpos, vpos);
		g.RotateTransform(degrees);
		g.TranslateTransform(-hpos, -vpos);
		SizeF size = g.MeasureString(text, font);
        if (!wordWrap) {
            // Without wrapping the text keeps its natural size, centered in r, and may spill past
            // r.
            RectangleF rect = new RectangleF(r.X + (r.Width - size.Width) / 2, r.Y + (r.Height - size.Height) / 2, size.Width, size.Height);
            DrawTextInRect(g, text, font, fill, rect);
        } else {
            StringFormat format = new StringFormat();
            format.Trimming = StringTrimming.EllipsisCharacter;
            format.LineAlignment = StringAlignment.Center;
            format.Alignment = StringAlignment.Center;
            DrawStringSafe(g, text, font, fill, r, format);
        }
	}

	/// <summary>
	/// Draws the indicated text with a vertical oriantation.
	/// </summary>
	/// <param name="g">The Graphics context the string will be drawn on.</param>
	/// <param name="r">The bounds rectangle within which the text will be displayed.</param>
	/// <param name="text">The string to display to the user.</param>
	/// <param name="font">The text font.</param>
	/// <param name="fill">The text color/hatch fill.</param>
	/// <param name="rightToLeft">value indicating whether the text will be drawn on right to the left direction.</param>
	protected virtual void DrawVerticalText(Graphics g, RectangleF r, string text, Font font, Fill fill, bool rightToLeft){
		StringFormat s = new StringFormat();
		s.FormatFlags |= StringFormatFlags.DirectionVertical;
		s.Trimming = StringTrimming.EllipsisCharacter;
		if(rightToLeft){
			s.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
		}
		DrawStringSafe(g, text, font, fill, r, s);
	}
	
    /// <summary>
    /// Draws the indicated text with a stacked oriantation. 
    /// </summary>
    /// <param name="g">The Graphics context the string will be drawn on.</param>
    /// <param name="r">The bounds rectangle within which the text will be displayed.</param>
    /// <param name="text">The string to display to the user.</param>
    /// <param name="font">The text font.</param>
    /// <param name="fill">The text color/hatch fill.</param>
    /// <param name="rightToLeft">value indicating whether the text will be drawn on right to the left direction.</param>
    protected virtual void DrawStackedText(Graphics g, RectangleF r, string text, Font font, Fill fill, bool rightToLeft){
		RectangleF[] rects = MeasureCharacterBounds(g, r, text, font, rightToLeft);
		StringFormat b = new StringFormat();
		// Full-width punctuation is drawn with a vertical format so it turns upright in a stacked
		// column.
		StringFormat b2 = new StringFormat(StringFormatFlags.DirectionVertical);
		// rects has one entry per character; the CR and LF entries stay empty, so those characters
		// have no size.
		for(int i = 0; i < rects.Length; i++){
			char c = text[i];
			DrawStringSafe(g, c.ToString(), font, fill, rects[i], (ChartHelpers.IsFullWidthPunctuation(c))? b2 : b);
		}
	}

	/// <summary>
	/// Peforms all necessary calculations to position each character of the indicated text.
	/// </summary>
	/// <param name="r">The bounds rectangle within which the text will be displayed.</param>
	/// <param name="text">The string to display to the user.</param>
	/// <param name="font">The text font.</param>
	/// <param name="rightToLeft">value indicating whether the text will be calculated on right to the left direction.</param>
	protected static RectangleF[] MeasureCharacterBounds(Graphics g, RectangleF r, string text, Font font, bool rightToLeft){
		RectangleF[] rects = new RectangleF[text.Length];
		SizeF[] sizes = new SizeF[text.Length];
		float maxWidth = 0;
		StringFormat b = new StringFormat();
		StringFormat b2 = new StringFormat(StringFormatFlags.DirectionVertical);
		for(int i = 0; i < text.Length; i++){
			sizes[i] = g.MeasureString(text[i].ToString(), font, SizeF.Empty, (ChartHelpers.IsFullWidthPunctuation(text[i]))? b2 : b);
			maxWidth = Math.Max(sizes[i].Width, maxWidth);
		}
		if(!r.IsEmpty){
			// Grows r by one unit on each side so characters that just fit are not pushed into the
			// next column by rounding.
			r.Inflate(1, 1);
		}
		if(!rightToLeft){
			float left = r.Left;
			float top = r.Top;
			if(r.IsEmpty){
                for (int i = 0; i < sizes.Length; i++) {
                    if (i + 1 < text.Length && text[i] == '\r' && text[i + 1] == '\n') {
                        left += maxWidth;
                        top = r.Top;
                        i++;
                        continue;
                    }
					SizeF size = sizes[i];
					// Only the copy's width is widened; the stored rect keeps the character's own
					// size.
					size.Width = maxWidth;
					rects[i] = new RectangleF(new PointF(left, top), sizes[i]);
					top += size.Height;
				}
			}else{
                for (int i = 0; i < sizes.Length; i++) {
                    if (i + 1 < text.Length && text[i] == '\r' && text[i + 1] == '\n') {
                        left += maxWidth;
                        top = r.Top;
                        i++;
                        continue;
                    }
                    SizeF sz = sizes[i];
					sz.Width = maxWidth;
					if(top + sz.Height <= r.Bottom){
						float t = left + (maxWidth - sizes[i].Width) / 2f;
						rects[i] = new RectangleF(new PointF(t, top), sizes[i]);
						top += sz.Height;
					}else{
						// A character taller than the whole area is placed anyway, else the loop
						// would retry it forever.
						if(sz.Height > r.Height){	// single character height  > available height
							float t = left + (maxWidth - sizes[i].Width) / 2f;
							rects[i] = new RectangleF(new PointF(t, top), sizes[i]);
						}else{
							// Steps back so the same character is placed again at the top of the
							// next column.
							i--;
						}
						top = r.Top;
						left += sz.Width;
					}
				}
			}
		}else{
			float left = r.Left;
			float top = r.Top;
			int howMany = 0;	// How many chars for a column
			int n = 0;
			int howManyMax = 0;
			// Maps column index to how many characters it holds; keys run from 0 in order.
			Hashtable ht = new Hashtable();
			if(r.IsEmpty){
                for (int i = 0; i < sizes.Length; i++) {
                    if (i + 1 < text.Length && text[i] == '\r' && text[i + 1] == '\n') {
                        ht.Add(n, howMany);
                        n++;
                        howMany = 0;
                        i++;
                        continue;
                    }
					SizeF size = sizes[i];
					size.Width = maxWidth;
					howMany++;
					howManyMax = Math.Max(howMany, howManyMax);
				}
				ht.Add(n, howMany);
			}else{
				for(int i = 0; i < sizes.Length; i++){
                    if (i + 1 < text.Length && text[i] == '\r' && text[i + 1] == '\n') {
                        ht.Add(n, howMany);
                        n++;
                        howMany = 0;
                        top = r.Top;
                        i++;
                        continue;
                    }
                    SizeF size = sizes[i];
					size.Width = maxWidth;
					if(top + size.Height <= r.Bottom){
						howMany++;
						top += size.Height;
						howManyMax = Math.Max(howManyMax, howMany);
					}else{
						if(size.Height > r.Height){		// single character height  > available height
							howMany++;
							howManyMax = Math.Max(howManyMax, howMany);
						}else{
							i--;
						}
						top = r.Top;
						howManyMax = Math.Max(howManyMax, howMany);
						ht.Add(n, howMany);
						howMany = 0;
						n++;
					}
				}
				ht.Add(n, howMany);
			}
			int j = 0;
			for(int i = 0; i < ht.Count; i++){
				top = r.Top;
				// The first column goes rightmost; e.g. with 3 columns and maxWidth 10, column 0
				// is at r.Left + 20.
				left = r.Left + ((ht.Count - 1 - i) * maxWidth);
				int number = Convert.ToInt32(ht[i]);
				for(int k = 0; k < number; k++){
                    // A CRLF pair is skipped without counting toward this column's total.
                    if (text[j] == '\r' && j + 1 < text.Length && text[j + 1] == '\n') {
                        j += 2;
                        k--;
                        continue;
                    }
                    if (j >= sizes.Length)
						break;
					SizeF size = sizes[j];
					float xPos = left + (maxWidth - size.Width) / 2f;
					rects[j] = new RectangleF(new PointF(xPos, top), size);
					top += size.Height;
					j++;
				}
			}
		}
		return rects;
	}

	protected virtual void DrawTextInRect(Graphics g, string text, Font font, Fill fill, RectangleF r){
		StringFormat s = new StringFormat();
		s.Trimming = StringTrimming.EllipsisCharacter;
		DrawStringSafe(g, text, font, fill, r, s);
	}

	/// <summary>
	/// GDI+ errors while drawing are swallowed so one bad label does not stop the chart; the brush
	/// is not disposed on that path.
	/// </summary>
	protected static void DrawStringSafe(Graphics g, string text, Font font, Fill fill, RectangleF r, StringFormat s){
		try{
			Brush brs = ChartDrawingHelpers.CreateBrush(fill, r);
            if (ChartDrawingHelpers.IsValidRect(r)) {
                g.DrawString(text, font, brs, r, s);
            }
            brs.Dispose();
		}catch(ExternalException){
		}
	}

    protected void DrawShape(Graphics g, RectangleF rect, Fill fFill, Line fLine, TextDirection direction, int degrees, SizeF polySize, PointF[] poly){
		DrawShapeCore(g, rect, fFill, fLine, direction, degrees, polySize, poly, false);
	}

    protected void DrawShapeCore(Graphics g, RectangleF rect, Fill fFill, Line fLine, TextDirection direction, int degrees, SizeF polySize, PointF[] poly, bool wordWrap){
		Fill fill = fFill;
		Line line = fLine;
		if(fill is NoFill == false){
			Brush brs = null;
			try{
                // These cases fill an axis-aligned rectangle; rotated or wrapped text fills the
                // rotated polygon instead.
                if ((direction == TextDirection.Horizontal && degrees == 0 && !wordWrap)
                    || direction == TextDirection.Stacked
                    || direction == TextDirection.Vertical
                    || direction == TextDirection.VerticalRTL
                    || direction == TextDirection.StackedRTL) {
					FillRectangleShape(g, rect, brs, fill);
				} else {
					FillRotatedShape(g, polySize, brs, fill, direction, degrees, poly);
				}
			}catch(OverflowException){
			}
			if(brs is object){
				brs.Dispose();
			}
		}
		if(line is NoLine == false){
			Pen pen = ChartDrawingHelpers.CreatePen(g, line);
            // With wrapping the border follows the polygon, and this path returns without
            // disposing the pen.
            if (wordWrap) {
                g.DrawPolygon(pen, poly);
                return;
            }
            float left = rect.X;
			float right = rect.Right;
			float top = rect.Y;
			float bottom = rect.Bottom;
			try{
				g.DrawPolygon(pen, new PointF[4]{
											 new PointF(left, top),
											 new PointF(right, top),
											 new PointF(right, bottom),
											 new PointF(left, bottom)});
			}catch(OverflowException){
			}
			pen.Dispose();
		}
	}

	private static void FillRotatedShape(Graphics g, SizeF size, Brush brs, Fill fill, TextDirection direction, int degrees, PointF[] p){
		if(direction == TextDirection.Rotate90Degree){
			degrees = 90;
		}else if(direction == TextDirection.Rotate270Degree){
			degrees = -90;
		}
		// A closed four-point path; poly must hold exactly four points.
		GraphicsPath gp = new GraphicsPath(p, new byte[4]{(byte)PathPointType.Start, (byte)PathPointType.Line, (byte)PathPointType.Line, (byte)PathPointType.Line});
		brs = ChartDrawingHelpers.CreatePathBrush(fill, size, degrees, gp);
		g.FillPath(brs, gp);
		brs.Dispose();
		gp.Dispose();
	}

	private static PointF[] OffsetToCenter(PointF[] p, RectangleF r){
		// calculate the Center of Rect
		float centreX = r.X + (r.Width / 2);
		float centreY = r.Y + (r.Height / 2);
		PointF[] adp = new PointF[p.Length];
		int idx = 0;
		foreach(PointF point in p)
		{
			PointF tranPT = new PointF(point.X + centreX, point.Y + centreY);
			adp[idx] = tranPT;
			idx++;
		}
		return adp;
	}

	private static void FillRectangleShape(Graphics g, RectangleF r, Brush brs, Fill fill){
		brs = ChartDrawingHelpers.CreateBrush(fill, r);
		g.FillRectangle(brs, r);
		brs.Dispose();
	}

	/// <summary>
	/// Measures the indicated text so it can be properly sized when drawn. 
	/// </summary>
    /// <param name="text">The string to display to the user.</param>
    /// <param name="font">The text font.</param>
    /// <param name="r">The text bounds.</param>
    /// <param name="direction">The direction the text drawing.</param>
    /// <param name="degree">The degrees the text rotation.</param>
    /// <param name="measure">The text measure result.</param>
    /// <param name="poly">The text border polyline result.</param>
    internal SizeF MeasureText(string text, Font font, RectangleF r, TextDirection direction, int degree, out SizeF measure, out System.Drawing.PointF[] poly) {
        Graphics g = Graphics.FromHdc(NativeOpenGl.GetCurrentDC());
        System.Drawing.SizeF size = MeasureTextLayout(g, text, font, r, direction, degree, out poly, out measure);
		g.Dispose();
		return size;
	}

	/// <summary>
	/// Measures the indicated text so it can be properly sized when drawn. 
	/// </summary>
    /// <param name="g">The <see cref="Graphics"/> context the string will be drawn on.</param>
    /// <param name="text">The string to display to the user.</param>
    /// <param name="font">The text font.</param>
    /// <param name="direction">The direction the text drawing.</param>
    /// <param name="degree">The degrees the text rotation.</param>
    internal SizeF MeasureTextWithGraphics(Graphics g, string text, Font font, TextDirection direction, int degree) {
        RectangleF r = RectangleF.Empty;
        System.Drawing.PointF[] poly;
        SizeF measure;
        return MeasureTextLayout(g, text, font, r, direction, degree, out poly, out measure);
	}

    /// <summary>
    /// Measures the indicated text so it can be properly sized when drawn. 
    /// </summary>
    /// <param name="g">The <see cref="Graphics"/> context the string will be drawn on.</param>
    /// <param name="text">The string to display to the user.</param>
    /// <param name="font">The text font.</param>
    /// <param name="r">The text bounds.</param>
    /// <param name="direction">The direction the text drawing.</param>
    /// <param name="degree">The degrees the text rotation.</param>
    /// <param name="poly">The text border polyline result.</param>
    /// <param name="measure">The text measure result.</param>
    public SizeF MeasureTextLayout(Graphics g, string text, Font font, RectangleF r, TextDirection direction, int degree, out PointF[] poly, out SizeF measure) {
        return MeasureTextLayoutCore(g, text, font, r, direction, degree, out poly, out measure, false);
    }
    /// <summary>
    /// Measures the indicated text so it can be properly sized when drawn. 
    /// </summary>
    /// <param name="g">Graphics object on which this operation is to be performed.</param>
    /// <param name="text">Text whose size is to be found out.</param>
    /// <param name="font">Font in which the text is to be displayed.</param>
    /// <param name="r">Bounding RectangleF for the string on which it will be displayed.</param>
    /// <param name="direction">TextDirection for the rotation of text.</param>
    /// <param name="degree">Degree for the text rotation.</param>
    /// <param name="poly">The text border polyline result.</param>
    /// <param name="measure">The text measure result.</param>
    /// <returns>The measure of text.</returns>
    internal SizeF MeasureTextLayoutCore(Graphics g, string text, Font font, RectangleF r, TextDirection direction, int degree, out PointF[] poly, out SizeF measure, bool loose) {
		poly = null;
		// Null text measures as empty; backslash-n is converted the same way as when drawing.
		text = (text != null) ? text.Replace("\\n", "\r\n") : string.Empty;
		SizeF measureSz = SizeF.Empty;
		if(direction == TextDirection.Stacked || direction == TextDirection.StackedRTL){
			bool rtl = (direction == TextDirection.StackedRTL);
			RectangleF[] rects = MeasureCharacterBounds(g, r, text, font, rtl);
            if (rects.Length > 0) {
                RectangleF boundRect = rects[0];
                float left = boundRect.Left;
                float right = boundRect.Right;
                float top = boundRect.Top;
                float bottom = boundRect.Bottom;
                for (int i = 0; i < rects.Length; i++) {
                    RectangleF current = rects[i];
                    // Empty rects belong to CR and LF characters and are left out of the bounds.
                    if (current.IsEmpty == false) {
                        left = Math.Min(current.Left, left);
                        right = Math.Max(current.Right, right);
                        top = Math.Min(current.Top, top);
                        bottom = Math.Max(current.Bottom, bottom);
                    }
                }
                measureSz = measure = new SizeF(right - left, bottom - top);
            } else {
                measure = SizeF.Empty;
            }
		}else{
			int charactersFitted = 0;
			int linesFilled = 0;
			StringFormat sf = new StringFormat();
			if(direction == TextDirection.Vertical){
				sf.FormatFlags = StringFormatFlags.DirectionVertical;
				measure = measureSz = g.MeasureString(text, font, r.Size, sf, out charactersFitted, out linesFilled);
			}else if(direction == TextDirection.VerticalRTL){
				sf.FormatFlags = StringFormatFlags.DirectionVertical | StringFormatFlags.DirectionRightToLeft;
				measure = measureSz = g.MeasureString(text, font, r.Size, sf, out charactersFitted, out linesFilled);
			}else if(direction == TextDirection.Rotate270Degree){
				degree = -90;
				// Turned 90 degrees either way, text lays out across the height of r, so width and
				// height are swapped.
				measure = measureSz = g.MeasureString(text, font, new SizeF(r.Height, r.Width), sf, out charactersFitted, out linesFilled);
			}else if(direction == TextDirection.Rotate90Degree){
				degree = 90;
				measure = measureSz = g.MeasureString(text, font, new SizeF(r.Height, r.Width), sf, out charactersFitted, out linesFilled);
			}else{
				measure = measureSz = g.MeasureString(text, font, r.Size, sf, out charactersFitted, out linesFilled);
			}

            // If a degree of rotation is specified, compute the measurement of the specified text when rotated by specified degrees.
            if (degree != 0 | loose) {
                double radian = Math.PI * (degree / 180.0);
				// Compute the shape and size based on degree of rotation.
				float zX = -measure.Width / 2.0f;
				float zY = -measure.Height / 2.0f;
				float nX = measure.Width / 2.0f;
				float nY = measure.Height / 2.0f;
				PointF[] points = new PointF[4] {
                         new PointF(zX, zY),
						 new PointF(nX, zY),
						 new PointF(nX, nY),
						 new PointF(zX, nY)};
                poly = RotatePoints(points, radian);
                measureSz = GetPointsBounds(poly);
			}
		}
		return measureSz;
	}

	/// <summary>
	/// create a new PointF array by rotaing the PointF in p.
	/// </summary>
	/// <param name="p">Array of PointF to be rotated</param>
	/// <param name="radian">angle by which it is to be rotated.</param>
	/// <returns>rotated PointF array.</returns>
	protected PointF[] RotatePoints(PointF[] p, double radian)
	{
		PointF[] rotatedPoints = new PointF[p.Length];
		int idx = 0;
		foreach(PointF point in p)
		{
			rotatedPoints[idx] = RotatePoint(point, radian);
			idx++;
		}
		return rotatedPoints;
	}

	/// <summary>
	/// computes bounding rectangle size for the collection of poiunts.
	/// </summary>
	/// <param name="p">points for which bounsing rectangle is required.</param>
	/// <returns>Size of the bounding rectangle.</returns>
	protected SizeF GetPointsBounds(PointF[] p)
	{
		// Starting at zero is fine because the points are centered on the origin.
		float minX = 0.0f, maxX = 0.0f, minY = 0.0f, maxY = 0.0f;
		// get the size of boundingrectangle for all the points
		foreach(PointF point in p)
		{
			minX = Math.Min(point.X, minX);
			maxX = Math.Max(point.X, maxX);
			minY = Math.Min(point.Y, minY);
			maxY = Math.Max(point.Y, maxY);
		}

		return new SizeF((float)Math.Abs(maxX - minX), (float)Math.Abs(maxY - minY));
	}

	/// <summary>
	/// Rotates the given PointF by the given angle
	/// </summary>
	/// <param name="p">The PointF to be rotated. </param>
	/// <param name="radian">Angle by which the PointF is to be rotated.</param>
	/// <returns>Rotated PointF.</returns>
	protected PointF RotatePoint(PointF p, double radian)
	{
        // Standard rotation about the origin; in GDI+'s y-down space a positive angle turns
        // clockwise on screen.
        double newx = (Math.Cos(radian) * p.X) - (Math.Sin(radian) * p.Y);
        double newy = (Math.Sin(radian) * p.X) + (Math.Cos(radian) * p.Y);
		return new PointF((float)newx, (float)newy);
	}
}
