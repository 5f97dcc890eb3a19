/*
 * Draws circular chart primitives, renders text into OpenGL, sets axis clip planes, projects
 * points to window space and lays out series labels, all through immediate-mode OpenGL calls on
 * the current context. The circle, ring and cylinder methods share one pattern: return on NoLine
 * or NoFill, apply the style, then sweep DefaultDepth segments from 0 to 2π and emit vertices,
 * taking fill colour and texture coordinates from the unit square that bounds the shape. Text is
 * drawn either through font bitmap display lists or by rasterising it with GDI+ into power-of-two
 * textures of at most 256 pixels a side. Each texture is drawn as a quad in a temporary
 * pixel-aligned orthographic view. The label layout methods measure text on a Graphics made from
 * the current device context, project a 3D anchor to the window and return a padded box beside or
 * around it. Most methods read or change global OpenGL state, so they need a current rendering
 * context and device context.
 */
using System;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Windows.Forms;
using FarPoint.Win.Chart;

internal static partial class ChartRenderer2
{
    /// <summary>
    /// Outlines a circle of the given radius in the plane z as one line strip. The loop runs to
    /// index == DefaultDepth inclusive, so the last vertex, at angle 2π, lands back on the first
    /// and closes the outline.
    /// </summary>
    public static void DrawCircleLine(float centerX, float centerY, float z, float radius, Line line)
    {
        if (line is NoLine)
        {
            return;
        }
        ApplyLineStyle(line);
        // Mode 3 is GL_LINE_STRIP. ApplyLineStyle is called before glBegin because most state
        // changes are not allowed between glBegin and glEnd.
        OpenGlNative.glBegin(3u);
        for (int index = 0; index <= DefaultDepth; index++)
        {
            double angle = 6.283185307179586 * index / DefaultDepth;
            float x = centerX + radius * (float)Math.Cos(angle);
            float y = centerY + radius * (float)Math.Sin(angle);
            OpenGlNative.glVertex3f(x, y, z);
        }
        OpenGlNative.glEnd();
    }

    /// <summary>
    /// Fills a disc in the plane z as a triangle fan (mode 6) around the centre, facing +z. Each
    /// rim vertex takes its colour and texture coordinate from the fill's unit square by mapping
    /// cos and sin from [-1, 1] to [0, 1]. For example, the vertex at angle 0 gets (1, 0.5), the
    /// one at π/2 gets (0.5, 1), and the centre gets (0.5, 0.5).
    /// </summary>
    public static void DrawCircleFill(float centerX, float centerY, float z, float radius, Fill fill)
    {
        if (fill is NoFill)
        {
            return;
        }
        ApplyFillStyle(fill);
        // The fan's hub vertex samples the middle of the fill square, so colours blend from the
        // centre colour out to the rim colours.
        Color centerColor = GetFillColorAt(fill, 0.5f, 0.5f);
        float centerU = 0.5f;
        float centerV = 0.5f;
        OpenGlNative.glBegin(6u);
        OpenGlNative.glNormal3f(0, 0, 1);
        OpenGlNative.glColor4ub(centerColor.R, centerColor.G, centerColor.B, centerColor.A);
        OpenGlNative.glTexCoord2f(centerU, centerV);
        OpenGlNative.glVertex3f(centerX, centerY, z);
        // The inclusive bound repeats the first rim vertex at 2π, so the last triangle of the fan
        // closes the disc.
        for (int index = 0; index <= DefaultDepth; index++)
        {
            double angle = 6.283185307179586 * index / DefaultDepth;
            float cos = (float)Math.Cos(angle);
            float sin = (float)Math.Sin(angle);
            float x = centerX + radius * cos;
            float y = centerY + radius * sin;
            Color color = GetFillColorAt(fill, (cos + 1) / 2, (sin + 1) / 2);
            float u = (cos + 1) / 2;
            float v = (sin + 1) / 2;
            OpenGlNative.glColor4ub(color.R, color.G, color.B, color.A);
            OpenGlNative.glTexCoord2f(u, v);
            OpenGlNative.glVertex3f(x, y, z);
        }
        OpenGlNative.glEnd();
    }

    /// <summary>
    /// Outlines a ring as two separate closed line strips, inner circle first and then outer;
    /// nothing joins the two circles.
    /// </summary>
    public static void DrawRingLine(float centerX, float centerY, float z, float innerRadius, float outerRadius, Line line)
    {
        if (line is NoLine)
        {
            return;
        }
        // Radii given in either order are normalised so that innerRadius is the smaller.
        if (outerRadius < innerRadius)
        {
            float swap = innerRadius;
            innerRadius = outerRadius;
            outerRadius = swap;
        }
        ApplyLineStyle(line);
        OpenGlNative.glBegin(3u);
        for (int index = 0; index <= DefaultDepth; index++)
        {
            double angle = 6.283185307179586 * index / DefaultDepth;
            float x = centerX + innerRadius * (float)Math.Cos(angle);
            float y = centerY + innerRadius * (float)Math.Sin(angle);
            OpenGlNative.glVertex3f(x, y, z);
        }
        OpenGlNative.glEnd();
        OpenGlNative.glBegin(3u);
        for (int index = 0; index <= DefaultDepth; index++)
        {
            double angle = 6.283185307179586 * index / DefaultDepth;
            float x = centerX + outerRadius * (float)Math.Cos(angle);
            float y = centerY + outerRadius * (float)Math.Sin(angle);
            OpenGlNative.glVertex3f(x, y, z);
        }
        OpenGlNative.glEnd();
    }

    /// <summary>
    /// Fills the band between two radii as one quad strip (mode 8) swept twice. The first sweep
    /// uses normal +z and lists inner then outer vertices. The second uses normal -z and lists
    /// outer then inner, which reverses the winding so the band has a face toward each side.
    /// </summary>
    public static void DrawRingFill(float centerX, float centerY, float z, float innerRadius, float outerRadius, Fill fill)
    {
        if (fill is NoFill)
        {
            return;
        }
        ApplyFillStyle(fill);
        // Normalising the order keeps innerRadius <= outerRadius, so ratio below stays within [0,
        // 1] for non-negative radii.
        if (outerRadius < innerRadius)
        {
            float swap = innerRadius;
            innerRadius = outerRadius;
            outerRadius = swap;
        }
        // A zero outer radius (so both radii are zero) draws nothing, which also avoids dividing
        // by zero when computing ratio.
        if (outerRadius == 0)
        {
            return;
        }
        // ratio scales the inner edge's fill and texture coordinates. With radii 5 and 10 it is
        // 0.5, so at angle 0 the outer vertex samples u = 1 and the inner vertex samples u = 0.5.
        float ratio = innerRadius / outerRadius;
        OpenGlNative.glBegin(8u);
        OpenGlNative.glNormal3f(0, 0, 1);
        for (int index = 0; index <= DefaultDepth; index++)
        {
            double angle = 6.283185307179586 * index / DefaultDepth;
            float cos = (float)Math.Cos(angle);
            float sin = (float)Math.Sin(angle);
            float innerX = centerX + innerRadius * cos;
            float innerY = centerY + innerRadius * sin;
            float outerX = centerX + outerRadius * cos;
            float outerY = centerY + outerRadius * sin;
            Color innerColor = GetFillColorAt(fill, ratio * (cos + 1) / 2, ratio * (sin + 1) / 2);
            Color outerColor = GetFillColorAt(fill, (cos + 1) / 2, (sin + 1) / 2);
            float innerU = ratio * (cos + 1) / 2;
            float outerU = (cos + 1) / 2;
            float innerV = ratio * (sin + 1) / 2;
            float outerV = (sin + 1) / 2;
            OpenGlNative.glColor4ub(innerColor.R, innerColor.G, innerColor.B, innerColor.A);
            OpenGlNative.glTexCoord2f(innerU, innerV);
            OpenGlNative.glVertex3f(innerX, innerY, z);
            OpenGlNative.glColor4ub(outerColor.R, outerColor.G, outerColor.B, outerColor.A);
            OpenGlNative.glTexCoord2f(outerU, outerV);
            OpenGlNative.glVertex3f(outerX, outerY, z);
        }
        // Second sweep, for the back face. The strip is not restarted, so the step from the end of
        // the first sweep to the start of this one repeats the same two points at angle 0 and
        // forms a quad with no area.
        OpenGlNative.glNormal3f(0, 0, -1);
        for (int index = 0; index <= DefaultDepth; index++)
        {
            double angle = 6.283185307179586 * index / DefaultDepth;
            float cos = (float)Math.Cos(angle);
            float sin = (float)Math.Sin(angle);
            float innerX = centerX + innerRadius * cos;
            float innerY = centerY + innerRadius * sin;
            float outerX = centerX + outerRadius * cos;
            float outerY = centerY + outerRadius * sin;
            Color innerColor = GetFillColorAt(fill, ratio * (cos + 1) / 2, ratio * (sin + 1) / 2);
            Color outerColor = GetFillColorAt(fill, (cos + 1) / 2, (sin + 1) / 2);
            float innerU = ratio * (cos + 1) / 2;
            float outerU = (cos + 1) / 2;
            float innerV = ratio * (sin + 1) / 2;
            float outerV = (sin + 1) / 2;
            // Outer before inner here, the reverse of the first sweep, which flips the winding of
            // every quad.
            OpenGlNative.glColor4ub(outerColor.R, outerColor.G, outerColor.B, outerColor.A);
            OpenGlNative.glTexCoord2f(outerU, outerV);
            OpenGlNative.glVertex3f(outerX, outerY, z);
            OpenGlNative.glColor4ub(innerColor.R, innerColor.G, innerColor.B, innerColor.A);
            OpenGlNative.glTexCoord2f(innerU, innerV);
            OpenGlNative.glVertex3f(innerX, innerY, z);
        }
        OpenGlNative.glEnd();
    }

    /// <summary>
    /// Outlines a cylinder as two closed line strips, one circle at bottomZ and one at topZ; no
    /// vertical edges are drawn between them.
    /// </summary>
    public static void DrawCylinderLine(float centerX, float centerY, float bottomZ, float topZ, float radius, Line line)
    {
        if (line is NoLine)
        {
            return;
        }
        ApplyLineStyle(line);
        OpenGlNative.glBegin(3u);
        for (int index = 0; index <= DefaultDepth; index++)
        {
            double angle = 6.283185307179586 * index / DefaultDepth;
            float x = centerX + radius * (float)Math.Cos(angle);
            float y = centerY + radius * (float)Math.Sin(angle);
            OpenGlNative.glVertex3f(x, y, bottomZ);
        }
        OpenGlNative.glEnd();
        OpenGlNative.glBegin(3u);
        for (int index = 0; index <= DefaultDepth; index++)
        {
            double angle = 6.283185307179586 * index / DefaultDepth;
            float x = centerX + radius * (float)Math.Cos(angle);
            float y = centerY + radius * (float)Math.Sin(angle);
            OpenGlNative.glVertex3f(x, y, topZ);
        }
        OpenGlNative.glEnd();
    }

    /// <summary>
    /// Draws a closed cylinder as three primitives: a bottom cap fan, a top cap fan and a side quad
    /// strip. All three sample the fill the same way DrawCircleFill does.
    /// </summary>
    public static void DrawCylinderFill(float centerX, float centerY, float bottomZ, float topZ, float radius, Fill fill)
    {
        if (fill is NoFill)
        {
            return;
        }
        // Ordering the heights lets the caps keep fixed normals: -z on the lower cap and +z on the
        // upper one both point away from the body.
        if (bottomZ > topZ)
        {
            float swap = bottomZ;
            bottomZ = topZ;
            topZ = swap;
        }
        ApplyFillStyle(fill);
        Color centerColor = GetFillColorAt(fill, 0.5f, 0.5f);
        float centerU = 0.5f;
        float centerV = 0.5f;
        OpenGlNative.glBegin(6u);
        OpenGlNative.glNormal3f(0, 0, -1);
        OpenGlNative.glColor4ub(centerColor.R, centerColor.G, centerColor.B, centerColor.A);
        OpenGlNative.glTexCoord2f(centerU, centerV);
        OpenGlNative.glVertex3f(centerX, centerY, bottomZ);
        for (int index = 0; index <= DefaultDepth; index++)
        {
            // The bottom cap sweeps the angle backwards, from 2π down to 0. Its winding is
            // therefore clockwise seen from +z, i.e. counter-clockwise seen from below, matching
            // its -z normal. With DefaultDepth = 4 the rim angles are 2π, 3π/2, π, π/2 and 0.
            double angle = 6.283185307179586 * (DefaultDepth - index) / DefaultDepth;
            float cos = (float)Math.Cos(angle);
            float sin = (float)Math.Sin(angle);
            float x = centerX + radius * cos;
            float y = centerY + radius * sin;
            float u = (cos + 1) / 2;
            float v = (sin + 1) / 2;
            Color color = GetFillColorAt(fill, (cos + 1) / 2, (sin + 1) / 2);
            OpenGlNative.glColor4ub(color.R, color.G, color.B, color.A);
            OpenGlNative.glTexCoord2f(u, v);
            OpenGlNative.glVertex3f(x, y, bottomZ);
        }
        OpenGlNative.glEnd();
        // Top cap: the same fan as DrawCircleFill at topZ, with forward winding and a +z normal.
        OpenGlNative.glBegin(6u);
        OpenGlNative.glNormal3f(0, 0, 1);
        OpenGlNative.glColor4ub(centerColor.R, centerColor.G, centerColor.B, centerColor.A);
        OpenGlNative.glTexCoord2f(centerU, centerV);
        OpenGlNative.glVertex3f(centerX, centerY, topZ);
        for (int index = 0; index <= DefaultDepth; index++)
        {
            double angle = 6.283185307179586 * index / DefaultDepth;
            float cos = (float)Math.Cos(angle);
            float sin = (float)Math.Sin(angle);
            float x = centerX + radius * cos;
            float y = centerY + radius * sin;
            float u = (cos + 1) / 2;
            float v = (sin + 1) / 2;
            Color color = GetFillColorAt(fill, (cos + 1) / 2, (sin + 1) / 2);
            OpenGlNative.glColor4ub(color.R, color.G, color.B, color.A);
            OpenGlNative.glTexCoord2f(u, v);
            OpenGlNative.glVertex3f(x, y, topZ);
        }
        OpenGlNative.glEnd();
        // Side wall: each angle emits a top vertex and a bottom vertex with one shared colour and
        // texture coordinate, so the fill varies around the wall but not along its height.
        OpenGlNative.glBegin(8u);
        for (int index = 0; index <= DefaultDepth; index++)
        {
            double angle = 6.283185307179586 * index / DefaultDepth;
            float cos = (float)Math.Cos(angle);
            float sin = (float)Math.Sin(angle);
            float x = centerX + radius * cos;
            float y = centerY + radius * sin;
            Color color = GetFillColorAt(fill, (cos + 1) / 2, (sin + 1) / 2);
            float u = (cos + 1) / 2;
            float v = (sin + 1) / 2;
            // The radial normal (cos, sin, 0) gives smooth lighting around the wall and applies to
            // both vertices that follow.
            OpenGlNative.glNormal3f(cos, sin, 0);
            OpenGlNative.glColor4ub(color.R, color.G, color.B, color.A);
            OpenGlNative.glTexCoord2f(u, v);
            OpenGlNative.glVertex3f(x, y, topZ);
            OpenGlNative.glVertex3f(x, y, bottomZ);
        }
        OpenGlNative.glEnd();
    }

    /// <summary>
    /// Draws text in black starting at (bounds.X, bounds.Y, 0), one character at a time. For each
    /// character, the font selected in the current device context builds display list 1000 for that
    /// single glyph. Calling the list draws the glyph and advances the raster position, so the next
    /// glyph follows it.
    /// </summary>
    public static void DrawGlText(string text, RectangleF bounds)
    {
        OpenGlNative.glColor4ub(0, 0, 0, 255);
        OpenGlNative.glRasterPos3f(bounds.X, bounds.Y, 0);
        for (int index = 0; index < text.Length; index++)
        {
            // Display list 1000 is rebuilt for every character, so only one glyph list exists at
            // any moment.
            IntPtr hdc = NativeOpenGl.GetCurrentDC();
            NativeOpenGl.UseFontBitmaps(hdc, text[index], 1u, 1000u);
            OpenGlNative.glCallList(1000u);
        }
    }

    /// <summary>
    /// Same per-character bitmap drawing as DrawGlText, starting at (x, y, 0) instead of at a
    /// rectangle's corner.
    /// </summary>
    public static void DrawGlTextAt(string text, float x, float y)
    {
        OpenGlNative.glColor4ub(0, 0, 0, 255);
        OpenGlNative.glRasterPos3f(x, y, 0);
        for (int index = 0; index < text.Length; index++)
        {
            IntPtr hdc = NativeOpenGl.GetCurrentDC();
            NativeOpenGl.UseFontBitmaps(hdc, text[index], 1u, 1000u);
            OpenGlNative.glCallList(1000u);
        }
    }

    /// <summary>
    /// Rounds each dimension up independently to the next power of two, starting from 1. For
    /// example, 44 x 20 becomes 64 x 32, 256 stays 256, and zero or negative sizes give 1.
    /// </summary>
    internal static SizeF NextPowerOfTwoSize(SizeF size)
    {
        float width = 1;
        float height = 1;
        while (width < size.Width)
        {
            width *= 2;
        }
        while (height < size.Height)
        {
            height *= 2;
        }
        return new SizeF(width, height);
    }

    /// <summary>
    /// Measures text with GDI+ on a Graphics built from the current OpenGL device context, so the
    /// result is in that device's pixels and a device context must be current.
    /// </summary>
    public static SizeF MeasureTextSize(string text, Font font)
    {
        Graphics graphics = Graphics.FromHdc(NativeOpenGl.GetCurrentDC());
        SizeF size = graphics.MeasureString(text, font);
        graphics.Dispose();
        return size;
    }

    /// <summary>
    /// Returns a square tile side: the driver's GL_MAX_TEXTURE_SIZE (enum 3379) capped at 256, so
    /// no text texture exceeds either limit. A driver reporting 8192 still yields 256 x 256.
    /// </summary>
    internal static Size GetTextureTileSize()
    {
        int[] values = new int[1];
        OpenGlNative.glGetIntegerv(3379u, values);
        int tileSize = Math.Min(values[0], 256);
        return new Size(tileSize, tileSize);
    }

    /// <summary>
    /// Rasterises one tile of a horizontal text run into a transparent bitmap whose sides are the
    /// tile size rounded up to powers of two. It returns null when GDI+ throws ArgumentException or
    /// ExternalException, and callers skip null tiles.
    /// </summary>
    private static Bitmap RenderTextTile(string text, SizeF textSize, Font font, Fill fill, PointF tileOffset, SizeF tileSize)
    {
        Bitmap bitmap;
        try
        {
            SizeF textureSize = NextPowerOfTwoSize(tileSize);
            // Shifts the text left by the tile's column offset and puts the text's bottom edge on
            // the bitmap's bottom row, moved down by the row offset. The bitmap's bottom rows then
            // show the part of the text lying tileOffset.Y pixels above its bottom. E.g. with
            // texture height 32, text height 20 and row 0, the text spans rows 12 to 32.
            PointF origin = new PointF(0 - tileOffset.X, textureSize.Height - textSize.Height + tileOffset.Y);
            bitmap = new Bitmap((int)textureSize.Width, (int)textureSize.Height);
            Brush clearBrush = new SolidBrush(Color.FromArgb(0, 0, 0, 0));
            Graphics graphics = Graphics.FromImage(bitmap);
            // Antialiasing is turned on only when the system reports font smoothing type 2
            // (ClearType); otherwise the Graphics default hint is kept.
            if (SystemInformation.FontSmoothingType == 2)
            {
                graphics.TextRenderingHint = TextRenderingHint.AntiAlias;
            }
            // Clearing with alpha 0 leaves everything outside the glyphs transparent, so the
            // padding up to the power-of-two size vanishes when blended.
            graphics.FillRectangle(clearBrush, 0, 0, textureSize.Width, textureSize.Height);
            // An empty measured size skips drawing and leaves a fully transparent tile.
            if (0 < textSize.Width && 0 < textSize.Height)
            {
                Brush textBrush = ChartDrawingHelpers.CreateBrush(fill, new RectangleF(origin, textSize));
                graphics.DrawString(text, font, textBrush, new RectangleF(origin, textSize));
                textBrush.Dispose();
            }
            graphics.Dispose();
            clearBrush.Dispose();
            // Flipping vertically puts the text's bottom into the first row in memory, which
            // glTexImage2D treats as the bottom of the texture (t = 0).
            bitmap.RotateFlip(RotateFlipType.RotateNoneFlipY);
        }
        catch (ArgumentException)
        {
            // A failure while creating or drawing the bitmap yields null, so that tile is skipped
            // and the text is not aborted.
            return null;
        }
        catch (ExternalException)
        {
            return null;
        }
        return bitmap;
    }

    /// <summary>
    /// Vertical counterpart of RenderTextTile. It measures the text itself, draws the run
    /// horizontally into a bitmap sized from the tile with width and height exchanged, then
    /// reorients it along the vertical axis. The tile offsets are exchanged the same way: offset.Y
    /// steps along the text's width and offset.X along its height.
    /// </summary>
    private static Bitmap RenderTextTileSwapped(string text, Font font, Fill fill, PointF tileOffset, SizeF tileSize)
    {
        Bitmap bitmap;
        try
        {
            SizeF textSize = MeasureTextSize(text, font);
            // The bitmap starts with the tile's height as its width, so after reorientation its
            // sides are the tile's width and height rounded up.
            SizeF textureSize = NextPowerOfTwoSize(new SizeF(tileSize.Height, tileSize.Width));
            PointF origin = new PointF(0 - tileOffset.Y, 0 - tileOffset.X);
            bitmap = new Bitmap((int)textureSize.Width, (int)textureSize.Height);
            Brush clearBrush = new SolidBrush(Color.FromArgb(0, 0, 0, 0));
            Graphics graphics = Graphics.FromImage(bitmap);
            if (SystemInformation.FontSmoothingType == 2)
            {
                graphics.TextRenderingHint = TextRenderingHint.AntiAlias;
            }
            graphics.FillRectangle(clearBrush, 0, 0, textureSize.Width, textureSize.Height);
            if (0 < textSize.Width && 0 < textSize.Height)
            {
                Brush textBrush = ChartDrawingHelpers.CreateBrush(fill, new RectangleF(origin, textSize));
                graphics.DrawString(text, font, textBrush, new RectangleF(origin, textSize));
                textBrush.Dispose();
            }
            graphics.Dispose();
            clearBrush.Dispose();
            // Rotate90FlipX amounts to a transpose: the pixel at (x, y) moves to (y, x), so the
            // text's reading direction becomes the bitmap's row order.
            bitmap.RotateFlip(RotateFlipType.Rotate90FlipX);
        }
        catch (ArgumentException)
        {
            return null;
        }
        catch (ExternalException)
        {
            return null;
        }
        return bitmap;
    }

    /// <summary>
    /// Draws horizontal text starting at (x, y) in the current view. Passing alignX 0 and alignY 1
    /// zeroes both alignment shifts in DrawTextBitmapsHorizontal.
    /// </summary>
    public static void DrawTextBitmaps(float x, float y, string text, Font font, Fill fill)
    {
        DrawTextBitmapsHorizontal(x, y, text, font, fill, 0, 1);
    }

    /// <summary>
    /// Draws horizontal text as a grid of textured quads, one per tile of at most
    /// GetTextureTileSize. Each tile is rasterised by RenderTextTile and uploaded to texture name
    /// 555 before it is drawn. Each quad is as large as its power-of-two bitmap, so texels map one
    /// to one onto view units, and alpha blending hides the transparent padding. E.g. a 300 x 20
    /// text with a 256 limit gives tiles of 256 x 20 and 44 x 20 at column offsets 0 and 256, drawn
    /// from 256 x 32 and 64 x 32 textures.
    /// </summary>
    public static void DrawTextBitmapsHorizontal(float x, float y, string text, Font font, Fill fill, float alignX, float alignY)
    {
        if (fill is NoFill)
        {
            return;
        }
        ApplyFillStyle(fill);
        Size tileLimit = GetTextureTileSize();
        SizeF textSize = MeasureTextSize(text, font);
        // Columns step along the width and rows along the height by the tile limit; a zero or
        // negative measured size draws nothing.
        for (int column = 0; column < textSize.Width; column += tileLimit.Width)
        {
            for (int row = 0; row < textSize.Height; row += tileLimit.Height)
            {
                PointF offset = new PointF(column, row);
                // The last tile in each direction keeps only the remainder, e.g. 300 - 256 = 44
                // wide.
                SizeF tileSize = new SizeF(Math.Min(textSize.Width - column, tileLimit.Width), Math.Min(textSize.Height - row, tileLimit.Height));
                Bitmap bitmap = RenderTextTile(text, textSize, font, fill, offset, tileSize);
                if (bitmap != null)
                {
                    // Format32bppArgb stores its bytes as blue, green, red, alpha, which matches
                    // the GL_BGRA_EXT (32993) and GL_UNSIGNED_BYTE (5121) upload below.
                    BitmapData data = bitmap.LockBits(new Rectangle(0, 0, bitmap.Size.Width, bitmap.Size.Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
                    // With alignX 0 and alignY 1 the tile sits at (x + column, y + row). Other
                    // values shift the whole text by alignX of its width along x and by (alignY -
                    // 1) of its height along y.
                    float left = x + alignX * textSize.Width + offset.X;
                    float right = left + bitmap.Width;
                    float top = y - (1 - alignY) * textSize.Height + offset.Y;
                    float bottom = top + bitmap.Height;
                    // Texture name 555 is reused for every tile and overwritten by each upload, so
                    // tiles must be drawn one at a time.
                    OpenGlNative.glBindTexture(3553u, 555u);
                    // Nearest filtering (9728) for magnification (10240) and minification (10241)
                    // keeps glyph pixels crisp at a one-to-one mapping. Environment mode 8448 is
                    // GL_MODULATE, so the white colour set below leaves texel colours unchanged.
                    OpenGlNative.glTexParameterf(3553u, 10240u, 9728f);
                    OpenGlNative.glTexParameterf(3553u, 10241u, 9728f);
                    OpenGlNative.glTexEnvf(8960u, 8704u, 8448f);
                    // Level 0, internal format GL_RGBA (6408), no border. The power-of-two sides
                    // meet the requirement of OpenGL versions before 2.0.
                    OpenGlNative.TexImage2DPointer(3553u, 0, 6408, bitmap.Width, bitmap.Height, 0, 32993u, 5121u, data.Scan0);
                    OpenGlNative.glEnable(3553u);
                    // Blending with source alpha and one minus source alpha (770, 771) lets the
                    // transparent padding and antialiased glyph edges show what lies beneath.
                    OpenGlNative.glEnable(3042u);
                    OpenGlNative.glBlendFunc(770u, 771u);
                    OpenGlNative.glBindTexture(3553u, 555u);
                    OpenGlNative.glColor4f(1, 1, 1, 1);
                    // The quad is mode 7. t = 0 goes on the edge at y = top, the smaller y value,
                    // which holds the text's bottom after the flip in RenderTextTile.
                    OpenGlNative.glBegin(7u);
                    OpenGlNative.glTexCoord2f(0, 0);
                    OpenGlNative.glVertex3f(left, top, 0);
                    OpenGlNative.glTexCoord2f(1, 0);
                    OpenGlNative.glVertex3f(right, top, 0);
                    OpenGlNative.glTexCoord2f(1, 1);
                    OpenGlNative.glVertex3f(right, bottom, 0);
                    OpenGlNative.glTexCoord2f(0, 1);
                    OpenGlNative.glVertex3f(left, bottom, 0);
                    OpenGlNative.glEnd();
                    // Texturing is turned off again, but blending stays enabled after the call.
                    OpenGlNative.glDisable(3553u);
                    // The pixels are unlocked only after glTexImage2D has copied them into the
                    // texture.
                    bitmap.UnlockBits(data);
                    bitmap.Dispose();
                }
            }
        }
    }

    /// <summary>
    /// Vertical counterpart of DrawTextBitmapsHorizontal: the text's height runs along x and its
    /// width along y, and the tiles come from RenderTextTileSwapped. The alignment factors scale
    /// the exchanged dimensions. Texture setup and quad drawing match the horizontal method.
    /// </summary>
    public static void DrawTextBitmapsVertical(float x, float y, string text, Font font, Fill fill, float alignX, float alignY)
    {
        if (fill is NoFill)
        {
            return;
        }
        ApplyFillStyle(fill);
        Size tileLimit = GetTextureTileSize();
        SizeF textSize = MeasureTextSize(text, font);
        // Columns walk the text's height and rows walk its width, because the run is turned on its
        // side.
        for (int column = 0; column < textSize.Height; column += tileLimit.Width)
        {
            for (int row = 0; row < textSize.Width; row += tileLimit.Height)
            {
                PointF offset = new PointF(column, row);
                SizeF tileSize = new SizeF(Math.Min(textSize.Height - column, tileLimit.Width), Math.Min(textSize.Width - row, tileLimit.Height));
                // RenderTextTileSwapped measures the text again itself, so textSize here only
                // drives tiling and placement.
                Bitmap bitmap = RenderTextTileSwapped(text, font, fill, offset, tileSize);
                if (bitmap != null)
                {
                    BitmapData data = bitmap.LockBits(new Rectangle(0, 0, bitmap.Size.Width, bitmap.Size.Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
                    float left = x + alignX * textSize.Height + offset.X;
                    float right = left + bitmap.Width;
                    float top = y - (1 - alignY) * textSize.Width + offset.Y;
                    float bottom = top + bitmap.Height;
                    OpenGlNative.glBindTexture(3553u, 555u);
                    OpenGlNative.glTexParameterf(3553u, 10240u, 9728f);
                    OpenGlNative.glTexParameterf(3553u, 10241u, 9728f);
                    OpenGlNative.glTexEnvf(8960u, 8704u, 8448f);
                    OpenGlNative.TexImage2DPointer(3553u, 0, 6408, bitmap.Width, bitmap.Height, 0, 32993u, 5121u, data.Scan0);
                    OpenGlNative.glEnable(3553u);
                    OpenGlNative.glEnable(3042u);
                    OpenGlNative.glBlendFunc(770u, 771u);
                    OpenGlNative.glBindTexture(3553u, 555u);
                    OpenGlNative.glColor4f(1, 1, 1, 1);
                    OpenGlNative.glBegin(7u);
                    OpenGlNative.glTexCoord2f(0, 0);
                    OpenGlNative.glVertex3f(left, top, 0);
                    OpenGlNative.glTexCoord2f(1, 0);
                    OpenGlNative.glVertex3f(right, top, 0);
                    OpenGlNative.glTexCoord2f(1, 1);
                    OpenGlNative.glVertex3f(right, bottom, 0);
                    OpenGlNative.glTexCoord2f(0, 1);
                    OpenGlNative.glVertex3f(left, bottom, 0);
                    OpenGlNative.glEnd();
                    OpenGlNative.glDisable(3553u);
                    bitmap.UnlockBits(data);
                    bitmap.Dispose();
                }
            }
        }
    }

    /// <summary>
    /// Projects (x, y, z) to window coordinates and places the measured text box against that
    /// point. The box's x starts alignX of its width before the point, and its y starts (1 -
    /// alignY) of its height before it. E.g. anchor (100, 50), text 40 x 10, alignX 0.5 and alignY
    /// 1 give left 80, top 50 and size 40 x 10.
    /// </summary>
    public static RectangleF GetTextBounds(float x, float y, float z, string text, Font font, float alignX, float alignY)
    {
        PointF screenPoint = ProjectToScreen(x, y, z);
        SizeF textSize = MeasureTextSize(text, font);
        float left = screenPoint.X - alignX * textSize.Width;
        float top = screenPoint.Y - (1 - alignY) * textSize.Height;
        float right = left + textSize.Width;
        float bottom = top + textSize.Height;
        return new RectangleF(left, top, right - left, bottom - top);
    }

    /// <summary>
    /// Draws text at a projected 3D point in a temporary 2D overlay. It saves both matrices, sets
    /// an orthographic projection of the viewport's size with an identity modelview, and turns off
    /// depth testing and lighting so geometry neither hides nor shades the text. After drawing, it
    /// restores the matrices.
    /// </summary>
    public static void DrawTextInView(float x, float y, float z, string text, Font font, Fill fill, float alignX, float alignY, RectangleF viewport)
    {
        // The bounds are computed before the matrices change, because GetTextBounds projects with
        // the current ones.
        RectangleF bounds = GetTextBounds(x, y, z, text, font, alignX, alignY);
        OpenGlNative.glMatrixMode(5889u);
        OpenGlNative.glPushMatrix();
        OpenGlNative.glLoadIdentity();
        // One unit per pixel, with y = 0 at the bottom edge of the view.
        OpenGlNative.glOrtho(0, viewport.Width, 0, viewport.Height, -100, 100);
        OpenGlNative.glMatrixMode(5888u);
        OpenGlNative.glPushMatrix();
        OpenGlNative.glLoadIdentity();
        // 2929 is GL_DEPTH_TEST and 2896 is GL_LIGHTING. Both are switched back on afterwards,
        // whatever their earlier state.
        OpenGlNative.glDisable(2929u);
        OpenGlNative.glDisable(2896u);
        DrawTextBitmaps(bounds.X, bounds.Y, text, font, fill);
        OpenGlNative.glEnable(2929u);
        OpenGlNative.glEnable(2896u);
        // Matrices are popped mode by mode, leaving GL_MODELVIEW (5888) as the current mode at the
        // end.
        OpenGlNative.glMatrixMode(5889u);
        OpenGlNative.glPopMatrix();
        OpenGlNative.glMatrixMode(5888u);
        OpenGlNative.glPopMatrix();
    }

    /// <summary>
    /// Like GetTextBounds but with width and height exchanged for a run turned on its side: the x
    /// extent is the text height and the y extent is its width.
    /// </summary>
    public static RectangleF GetVerticalTextBounds(float x, float y, float z, string text, Font font, float alignX, float alignY)
    {
        PointF screenPoint = ProjectToScreen(x, y, z);
        SizeF textSize = MeasureTextSize(text, font);
        float left = screenPoint.X - alignX * textSize.Height;
        float top = screenPoint.Y - (1 - alignY) * textSize.Width;
        float right = left + textSize.Height;
        float bottom = top + textSize.Width;
        return new RectangleF(left, top, right - left, bottom - top);
    }

    /// <summary>
    /// Vertical counterpart of DrawTextInView using GetVerticalTextBounds. The caller's alignment
    /// is applied once, in the bounds, so the drawing call passes 0 and 1 to place the tiles from
    /// the box corner.
    /// </summary>
    public static void DrawVerticalTextInView(float x, float y, float z, string text, Font font, Fill fill, float alignX, float alignY, RectangleF viewport)
    {
        RectangleF bounds = GetVerticalTextBounds(x, y, z, text, font, alignX, alignY);
        OpenGlNative.glMatrixMode(5889u);
        OpenGlNative.glPushMatrix();
        OpenGlNative.glLoadIdentity();
        OpenGlNative.glOrtho(0, viewport.Width, 0, viewport.Height, -100, 100);
        OpenGlNative.glMatrixMode(5888u);
        OpenGlNative.glPushMatrix();
        OpenGlNative.glLoadIdentity();
        OpenGlNative.glDisable(2929u);
        OpenGlNative.glDisable(2896u);
        DrawTextBitmapsVertical(bounds.X, bounds.Y, text, font, fill, 0, 1);
        OpenGlNative.glEnable(2929u);
        OpenGlNative.glEnable(2896u);
        OpenGlNative.glMatrixMode(5889u);
        OpenGlNative.glPopMatrix();
        OpenGlNative.glMatrixMode(5888u);
        OpenGlNative.glPopMatrix();
    }

    /// <summary>
    /// Restricts drawing to min &lt;= x &lt;= max with user clip planes 0 and 1. A plane (a, b, c,
    /// d) keeps points where a*x + b*y + c*z + d &gt;= 0. So (1, 0, 0, -min) keeps x &gt;= min and
    /// (-1, 0, 0, max) keeps x &lt;= max. With min 2 and max 5, x = 3 gives 1 and 2, both kept. The
    /// planes are taken in the space of the modelview matrix current at this call.
    /// </summary>
    public static void ApplyXClipPlanes(float min, float max)
    {
        OpenGlNative.ClipPlane(12288u, new double[4]
        {
             1,
             0,
             0,
             -min
        });
        OpenGlNative.ClipPlane(12289u, new double[4]
        {
             -1,
             0,
             0,
             max
        });
        OpenGlNative.glEnable(12288u);
        OpenGlNative.glEnable(12289u);
    }

    /// <summary>
    /// Same as ApplyXClipPlanes for y, using clip planes 2 and 3 (12290, 12291).
    /// </summary>
    public static void ApplyYClipPlanes(float min, float max)
    {
        OpenGlNative.ClipPlane(12290u, new double[4]
        {
             0,
             1,
             0,
             -min
        });
        OpenGlNative.ClipPlane(12291u, new double[4]
        {
             0,
             -1,
             0,
             max
        });
        OpenGlNative.glEnable(12290u);
        OpenGlNative.glEnable(12291u);
    }

    /// <summary>
    /// Same for z, using clip planes 4 and 5 (12292, 12293).
    /// </summary>
    public static void ApplyZClipPlanes(float min, float max)
    {
        OpenGlNative.ClipPlane(12292u, new double[4]
        {
             0,
             0,
             1,
             -min
        });
        OpenGlNative.ClipPlane(12293u, new double[4]
        {
             0,
             0,
             -1,
             max
        });
        OpenGlNative.glEnable(12292u);
        OpenGlNative.glEnable(12293u);
    }

    /// <summary>
    /// Turns off the pair enabled by ApplyXClipPlanes; the stored plane equations are left as they
    /// are.
    /// </summary>
    public static void DisableXClipPlanes()
    {
        OpenGlNative.glDisable(12288u);
        OpenGlNative.glDisable(12289u);
    }

    public static void DisableYClipPlanes()
    {
        OpenGlNative.glDisable(12290u);
        OpenGlNative.glDisable(12291u);
    }

    public static void DisableZClipPlanes()
    {
        OpenGlNative.glDisable(12292u);
        OpenGlNative.glDisable(12293u);
    }

    /// <summary>
    /// Drops the depth from ProjectToWindow and keeps window x and y.
    /// </summary>
    internal static PointF ProjectToScreen(float x, float y, float z)
    {
        Point3D point = ProjectToWindow(x, y, z);
        return new PointF(point.X, point.Y);
    }

    /// <summary>
    /// Reads the current modelview matrix (2982), projection matrix (2983) and viewport (2978),
    /// then projects the point through GluInterop.GluProjectSafe. The result therefore depends on
    /// the matrices in effect at the moment of the call.
    /// </summary>
    internal static Point3D ProjectToWindow(float x, float y, float z)
    {
        double[] modelView = new double[16];
        double[] projection = new double[16];
        int[] viewport = new int[4];
        double windowX = 0;
        double windowY = 0;
        double windowZ = 0;
        OpenGlNative.glGetDoublev(2982u, modelView);
        OpenGlNative.glGetDoublev(2983u, projection);
        OpenGlNative.glGetIntegerv(2978u, viewport);
        GluInterop.GluProjectSafe(x, y, z, modelView, projection, viewport, ref windowX, ref windowY, ref windowZ);
        return new Point3D((float)windowX, (float)windowY, (float)windowZ);
    }

    /// <summary>
    /// A plot area counts as facing when it uses an oblique projection, or otherwise when its
    /// rotation lies in (-90, 90]. For example, 90 is facing and -90 is not.
    /// </summary>
    internal static bool IsPlotAreaFacing(PlotArea plotArea)
    {
        if (plotArea.Projection is ObliqueProjection)
        {
            return true;
        }
        return -90 < plotArea.Rotation && plotArea.Rotation <= 90;
    }

    /// <summary>
    /// Dispatches on the runtime type, testing YPlotArea, then XYPlotArea, then XYZPlotArea; the
    /// first match decides, and any other plot area is allowed.
    /// </summary>
    internal static bool IsRotationAllowed(PlotArea plotArea)
    {
        if (plotArea is YPlotArea)
        {
            return IsYAxisRotationValid((YPlotArea)plotArea);
        }
        if (plotArea is XYPlotArea)
        {
            return IsXYRotationBackFacing((XYPlotArea)plotArea);
        }
        if (plotArea is XYZPlotArea)
        {
            return IsXYZRotationBackFacing((XYZPlotArea)plotArea);
        }
        return true;
    }

    /// <summary>
    /// A vertical Y plot area needs its rotation in [-180, 0]; a non-vertical one always passes.
    /// IsYRotationValid applies the same range to the opposite orientation.
    /// </summary>
    internal static bool IsYAxisRotationValid(YPlotArea plotArea)
    {
        if (plotArea.Vertical)
        {
            if (-180 <= plotArea.Rotation)
            {
                return plotArea.Rotation <= 0;
            }
            return false;
        }
        return true;
    }

    /// <summary>
    /// Only Y plot areas are checked, through IsYRotationValid; every other type is accepted.
    /// </summary>
    internal static bool IsPlotAreaRotationValid(PlotArea plotArea)
    {
        if (plotArea is YPlotArea)
        {
            return IsYRotationValid(plotArea as YPlotArea);
        }
        return true;
    }

    /// <summary>
    /// A non-vertical Y plot area needs its rotation in [-180, 0]; a vertical one always passes.
    /// </summary>
    internal static bool IsYRotationValid(YPlotArea plotArea)
    {
        if (plotArea.Vertical)
        {
            return true;
        }
        if (-180 <= plotArea.Rotation)
        {
            return plotArea.Rotation <= 0;
        }
        return false;
    }

    /// <summary>
    /// The same facing rule as IsPlotAreaFacing, written with nested checks.
    /// </summary>
    internal static bool IsYPlotAreaFacing(YPlotArea plotArea)
    {
        if (plotArea.Projection is ObliqueProjection)
        {
            return true;
        }
        if (-90 < plotArea.Rotation)
        {
            return plotArea.Rotation <= 90;
        }
        return false;
    }

    /// <summary>
    /// True exactly when the rotation is in [-180, 0]: e.g. -45 gives true, 10 gives false and -200
    /// gives false.
    /// </summary>
    internal static bool IsXYRotationBackFacing(XYPlotArea plotArea)
    {
        if (-180 <= plotArea.Rotation)
        {
            return plotArea.Rotation <= 0;
        }
        return false;
    }

    /// <summary>
    /// The same [-180, 0] range test as IsXYRotationBackFacing, for XYZ plot areas.
    /// </summary>
    internal static bool IsXYZRotationBackFacing(XYZPlotArea plotArea)
    {
        if (-180 <= plotArea.Rotation)
        {
            return plotArea.Rotation <= 0;
        }
        return false;
    }

    /// <summary>
    /// This and the next two facing tests apply the rule of IsPlotAreaFacing: oblique projection,
    /// or rotation in (-90, 90].
    /// </summary>
    internal static bool IsRadarPlotAreaFacing(RadarPlotArea plotArea)
    {
        if (plotArea.Projection is ObliqueProjection)
        {
            return true;
        }
        return -90 < plotArea.Rotation && plotArea.Rotation <= 90;
    }

    internal static bool IsXYZPlotAreaFacing(XYZPlotArea plotArea)
    {
        if (plotArea.Projection is ObliqueProjection)
        {
            return true;
        }
        return -90 < plotArea.Rotation && plotArea.Rotation <= 90;
    }

    internal static bool IsXYPlotAreaFacing(XYPlotArea plotArea)
    {
        if (plotArea.Projection is ObliqueProjection)
        {
            return true;
        }
        return -90 < plotArea.Rotation && plotArea.Rotation <= 90;
    }

    /// <summary>
    /// Lays out a label at the y2 end of the span from (x1, y1, z1) to (x2, y2, z2). It measures
    /// the text with SeriesLabelRenderer and pads it by OuterRatio points on every side. The anchor
    /// is the window projection of the x and z midpoints at y2. The box is centred horizontally on
    /// the anchor and placed a gap beyond it, in the direction from y1 to y2.
    /// </summary>
    public static PaddedTextElement BuildVerticalLabelLayout(float x1, float y1, float z1, float x2, float y2, float z2, string text, Font font, TextDirection direction, int rotation, int labelIndex)
    {
        Graphics graphics = Graphics.FromHdc(NativeOpenGl.GetCurrentDC());
        SeriesLabelRenderer renderer = new SeriesLabelRenderer(false);
        PointF[] points;
        SizeF layoutSize;
        SizeF textSize = renderer.MeasureTextLayout(graphics, text, font, ChartDrawingHelpers.NormalizeRect(x1, y1, x2, y2), direction, rotation, out points, out layoutSize);
        // 2.25 points converted to pixels at the device's horizontal DPI; at 96 DPI this is a
        // 3-pixel gap.
        float offset = graphics.DpiX * 2.25f / 72f;
        // OuterRatio is in points and becomes pixels per axis; the box grows by twice each
        // padding.
        float paddingX = graphics.DpiX * OuterRatio / 72f;
        float paddingY = graphics.DpiY * OuterRatio / 72f;
        PaddingF padding = new PaddingF(paddingX, paddingY, paddingX, paddingY);
        float width = textSize.Width + 2 * paddingX;
        float height = textSize.Height + 2 * paddingY;
        // The projection uses the matrices current at this call, so the span must be given in that
        // model space.
        PointF anchor = ProjectToScreen((x1 + x2) / 2, y2, (z1 + z2) / 2);
        graphics.Dispose();
        float left = 0;
        float top = 0;
        // When y1 <= y2 the box starts offset past the anchor on the increasing-y side. Otherwise
        // its far edge ends offset short of the anchor on the decreasing-y side. E.g. with anchor
        // y 200, offset 3 and height 20, the box spans 203 to 223, or 177 to 197.
        if (y1 <= y2)
        {
            left = anchor.X - width / 2;
            top = anchor.Y + offset;
        }
        else
        {
            left = anchor.X - width / 2;
            top = anchor.Y - offset - height;
        }
        // The edges are passed as left, top, right, bottom, together with the measured layout
        // points and layout size.
        return new PaddedTextElement(left, top, left + width, top + height, padding, direction, rotation, layoutSize, points, labelIndex);
    }

    /// <summary>
    /// Horizontal counterpart of BuildVerticalLabelLayout. It anchors at the x2 end, halfway along
    /// y and z, centres the box vertically on the anchor and places it offset beyond it in the
    /// direction from x1 to x2.
    /// </summary>
    public static PaddedTextElement BuildHorizontalLabelLayout(float x1, float y1, float z1, float x2, float y2, float z2, string text, Font font, TextDirection direction, int rotation, int labelIndex)
    {
        Graphics graphics = Graphics.FromHdc(NativeOpenGl.GetCurrentDC());
        SeriesLabelRenderer renderer = new SeriesLabelRenderer(false);
        PointF[] points;
        SizeF layoutSize;
        SizeF textSize = renderer.MeasureTextLayout(graphics, text, font, ChartDrawingHelpers.NormalizeRect(x1, y1, x2, y2), direction, rotation, out points, out layoutSize);
        float offset = graphics.DpiX * 2.25f / 72f;
        float paddingX = graphics.DpiX * OuterRatio / 72f;
        float paddingY = graphics.DpiY * OuterRatio / 72f;
        PaddingF padding = new PaddingF(paddingX, paddingY, paddingX, paddingY);
        float width = textSize.Width + 2 * paddingX;
        float height = textSize.Height + 2 * paddingY;
        PointF anchor = ProjectToScreen(x2, (y1 + y2) / 2, (z1 + z2) / 2);
        float left = 0;
        float top = 0;
        graphics.Dispose();
        // x1 <= x2 puts the box to the right of the anchor; otherwise its right edge stops offset
        // short of it. E.g. with anchor x 100, offset 3 and width 50, the box spans 103 to 153, or
        // 47 to 97.
        if (x1 <= x2)
        {
            left = anchor.X + offset;
            top = anchor.Y - height / 2;
        }
        else
        {
            left = anchor.X - offset - width;
            top = anchor.Y - height / 2;
        }
        return new PaddedTextElement(left, top, left + width, top + height, padding, direction, rotation, layoutSize, points, labelIndex);
    }

    /// <summary>
    /// Always places the label offset to the right of the end with the larger x, centred vertically
    /// on the projected midpoint of y and z, whatever the span's direction.
    /// </summary>
    public static PaddedTextElement BuildEdgeLabelLayout(float x1, float y1, float z1, float x2, float y2, float z2, string text, Font font, TextDirection direction, int rotation, int labelIndex)
    {
        Graphics graphics = Graphics.FromHdc(NativeOpenGl.GetCurrentDC());
        SeriesLabelRenderer renderer = new SeriesLabelRenderer(false);
        PointF[] points;
        SizeF layoutSize;
        SizeF textSize = renderer.MeasureTextLayout(graphics, text, font, ChartDrawingHelpers.NormalizeRect(x1, y1, x2, y2), direction, rotation, out points, out layoutSize);
        float offset = graphics.DpiX * 2.25f / 72f;
        float paddingX = graphics.DpiX * OuterRatio / 72f;
        float paddingY = graphics.DpiY * OuterRatio / 72f;
        float width = textSize.Width + 2 * paddingX;
        float height = textSize.Height + 2 * paddingY;
        PointF anchor = ProjectToScreen(Math.Max(x1, x2), (y1 + y2) / 2, (z1 + z2) / 2);
        float left = anchor.X + offset;
        float top = anchor.Y - height / 2;
        graphics.Dispose();
        return new PaddedTextElement(left, top, left + width, top + height, new PaddingF(paddingX, paddingY, paddingX, paddingY), direction, rotation, layoutSize, points, labelIndex);
    }

    /// <summary>
    /// Centres the padded box on the projected midpoint of the span, with no gap offset.
    /// </summary>
    public static PaddedTextElement BuildCenteredLabelLayout(float x1, float y1, float z1, float x2, float y2, float z2, string text, Font font, TextDirection direction, int rotation, int labelIndex)
    {
        Graphics graphics = Graphics.FromHdc(NativeOpenGl.GetCurrentDC());
        SeriesLabelRenderer renderer = new SeriesLabelRenderer(false);
        PointF[] points;
        SizeF layoutSize;
        SizeF textSize = renderer.MeasureTextLayout(graphics, text, font, ChartDrawingHelpers.NormalizeRect(x1, y1, x2, y2), direction, rotation, out points, out layoutSize);
        float paddingX = graphics.DpiX * OuterRatio / 72f;
        float paddingY = graphics.DpiY * OuterRatio / 72f;
        float width = textSize.Width + 2 * paddingX;
        float height = textSize.Height + 2 * paddingY;
        PaddingF padding = new PaddingF(paddingX, paddingY, paddingX, paddingY);
        PointF anchor = ProjectToScreen((x1 + x2) / 2, (y1 + y2) / 2, (z1 + z2) / 2);
        float left = anchor.X - width / 2;
        float top = anchor.Y - height / 2;
        graphics.Dispose();
        return new PaddedTextElement(left, top, left + width, top + height, padding, direction, rotation, layoutSize, points, labelIndex);
    }
}
