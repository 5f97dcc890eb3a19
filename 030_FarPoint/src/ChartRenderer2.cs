/*
 * Turns chart style objects into fixed-function OpenGL state and then draws chart geometry as
 * immediate-mode primitives: outlines, filled rectangles, rotated text boxes, box faces and bars.
 * ApplyLineStyle and ApplyFillStyle set the current colour, line width, texture and blend state
 * from a Line or Fill. The drawing methods call one of them first and then send vertices between
 * glBegin and glEnd, so they must run while a GL context is current. Gradients are not sent as
 * textures: GetFillColorAt samples the fill at the four corners of a unit square, and those
 * colours go out per vertex, while the matching texture coordinates serve image fills. The bar
 * methods only pick a shape-specific helper from the BarShape value and forward their arguments to
 * it.
 */
using System;
using System.Drawing;
using FarPoint.Win.Chart;

internal static partial class ChartRenderer2
{
    #region Constants

    private const int DefaultSegments2 = 48;
    private const float OuterRatio = 0.75f;

    #endregion

    #region Methods

    /// <summary>
    /// Sets the GL normal, colour and line width for the next lines. A SolidLine uses its own
    /// colour and a width converted from points to pixels. Any other Line, null included, gets
    /// fully transparent black at width 1, so nothing carries over from the last solid line.
    /// Texturing is switched off in both cases, so an image texture left enabled by ApplyFillStyle
    /// is not applied to lines.
    /// </summary>
    public static void ApplyLineStyle(Line line)
    {
        if (line is SolidLine)
        {
            SolidLine l = (SolidLine)line;
            // The Graphics wraps the device context the GL calls are drawing to, so DpiX is the
            // resolution of that target. It is needed only for the DPI and is disposed once the
            // state is set.
            Graphics g = Graphics.FromHdc(NativeOpenGl.GetCurrentDC());
            Color c = l.Color;
            // Points are 1/72 inch, so pixels = points × DPI / 72. For example, a 1.5 pt line at
            // 96 DPI gives 1.5 × 96 / 72 = 2 pixels.
            float w = l.Width * g.DpiX / 72f; // points to pixels
            OpenGlNative.glNormal3f(0.0f, 0.0f, 1.0f);
            OpenGlNative.glColor4ub(c.R, c.G, c.B, c.A);
            OpenGlNative.glLineWidth(w);
            OpenGlNative.glDisable(3553u);	// GL_TEXTURE_2D
            g.Dispose();
        }
        else
        {
            OpenGlNative.glNormal3f(0.0f, 0.0f, 1.0f);
            OpenGlNative.glColor4ub(0, 0, 0, 0);
            OpenGlNative.glLineWidth(1.0f);
            OpenGlNative.glDisable(3553u);
        }
    }

    /// <summary>
    /// Returns the smallest power of two that is at least size, found by doubling from 1. For
    /// example, 100 gives 128, 128 stays 128, and 0 or a negative size gives 1. ApplyFillStyle uses
    /// it to size image textures, because older OpenGL implementations accept only power-of-two
    /// texture dimensions.
    /// </summary>
    private static int NextPowerOfTwo(int size)
    {
        int result = 1;
        while (result < size)
            result *= 2;
        return result;
    }

    /// <summary>
    /// Prepares the GL colour and texture state for filling. NoFill gives transparent black and
    /// SolidFill gives its own colour. GradientFill gives opaque white, because the gradient itself
    /// comes from the per-vertex colours that the fill methods take from GetFillColorAt. An
    /// ImageFill uploads its image as the current 2D texture and enables texturing and blending.
    /// Every other branch turns texturing off, and a null or unrecognised fill ends up as opaque
    /// black.
    /// </summary>
    public static void ApplyFillStyle(Fill fill)
    {
        if (fill is NoFill)
        {
            OpenGlNative.glColor4ub(0, 0, 0, 0);
            OpenGlNative.glDisable(3553u);
        }
        else if (fill is SolidFill)
        {
            SolidFill s = (SolidFill)fill;
            Color c = s.Color;
            OpenGlNative.glColor4ub(c.R, c.G, c.B, c.A);
            OpenGlNative.glDisable(3553u);
        }
        else if (fill is GradientFill)
        {
            OpenGlNative.glColor4ub(255, 255, 255, 255);
            OpenGlNative.glDisable(3553u);
        }
        else if (fill is ImageFill)
        {
            ImageFill imageFillFill = (ImageFill)fill;
            Image image = imageFillFill.Image;
            // The image is stretched to the next power-of-two size in each direction, so it still
            // covers the whole texture. For example, a 300 × 100 image becomes a 512 × 128 bitmap,
            // and texture coordinates 0 to 1 span the full picture.
            Bitmap bitmap = new Bitmap(imageFillFill.Image, NextPowerOfTwo(image.Width), NextPowerOfTwo(image.Height));
            // GDI+ stores rows from top to bottom, while glTexImage2D treats the first row as the
            // bottom of the texture. The bitmap is therefore flipped vertically first so the
            // picture appears upright.
            bitmap.RotateFlip(RotateFlipType.RotateNoneFlipY);
            // Locking with a fixed 32-bit ARGB format gives a known four-bytes-per-pixel layout at
            // Scan0, whatever the source image format was; the upload below reads that layout.
            System.Drawing.Imaging.BitmapData bitmapData = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height),
                System.Drawing.Imaging.ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            OpenGlNative.glColor4ub(255, 255, 255, 255);
            // The texture parameters and environment set next apply to whatever texture is bound,
            // so the bind has to come first.
            OpenGlNative.glBindTexture(3553u, 555u);
            OpenGlNative.glTexParameteri(3553u, 10242u, 10496u);	// wrap s
            OpenGlNative.glTexParameteri(3553u, 10243u, 10496u);	// wrap t
            OpenGlNative.glTexParameteri(3553u, 10240u, 9729u);	// min filter
            OpenGlNative.glTexParameteri(3553u, 10241u, 9729u);	// mag filter
            OpenGlNative.glTexEnvf(8960u, 8704u, 8448f);
            // Copies the locked pixels into the bound texture at mip level 0. The width and height
            // are the power-of-two bitmap size, not the original image size.
            OpenGlNative.TexImage2DPointer(3553u, 0, 6408, bitmap.Width, bitmap.Height, 0, 0x80E1u, 0x1401u, bitmapData.Scan0);
            // Blending is enabled only in this branch. Nothing else in this method or in
            // ApplyLineStyle disables it, so it stays on for later drawing.
            OpenGlNative.glEnable(3042u);	// GL_BLEND
            OpenGlNative.glEnable(3553u);
            // glTexImage2D has finished reading client memory by the time it returns, so the bits
            // can be unlocked and the temporary bitmap disposed straight away. Doing this before
            // the upload would leave GL reading released memory.
            bitmap.UnlockBits(bitmapData);
            bitmap.Dispose();
        }
        else
        {
            // Reached for a null fill or for any Fill subclass not tested above.
            OpenGlNative.glColor4ub(0, 0, 0, 255);
            OpenGlNative.glDisable(3553u);
        }
    }

    /// <summary>
    /// Maps x to a fraction of the rectangle's width. For example, x = 150 in a rectangle at X =
    /// 100 with Width = 200 gives 0.25. Points outside the rectangle give values below 0 or above
    /// 1, and a zero or negative width returns 0 rather than dividing by it.
    /// </summary>
    public static float NormalizeX(float x, RectangleF bounds)
    {
        return bounds.Width <= 0 ? 0 : (x - bounds.X) / bounds.Width;
    }

    /// <summary>
    /// Same mapping along the height. For example, y = 30 with Y = 10 and Height = 40 gives 0.5,
    /// and a zero or negative height gives 0.
    /// </summary>
    public static float NormalizeY(float y, RectangleF bounds)
    {
        return bounds.Height <= 0 ? 0 : (y - bounds.Y) / bounds.Height;
    }

    /// <summary>
    /// Samples the fill at a point given in the rectangle's own coordinates. It normalises the
    /// point the same way NormalizeX and NormalizeY do, then passes the fractions to
    /// GetFillColorAt.
    /// </summary>
    public static Color GetFillColorInRect(Fill fill, float x, float y, RectangleF bounds)
    {
        return GetFillColorAt(fill, bounds.Width <= 0 ? 0 : (x - bounds.X) / bounds.Width,
            bounds.Height <= 0 ? 0 : (y - bounds.Y) / bounds.Height);
    }

    /// <summary>
    /// Returns the fill's colour at a normalised point, where x and y run from 0 to 1 across the
    /// filled area. NoFill gives Color.Empty, which the box-face methods test with IsEmpty, and
    /// SolidFill gives its colour everywhere. GradientFill blends its two colours. Any other fill,
    /// including ImageFill and null, gives white, the same colour ApplyFillStyle sets for an image
    /// fill.
    /// </summary>
    public static Color GetFillColorAt(Fill fill, float x, float y)
    {
        if (fill is NoFill)
        {
            return Color.Empty;
        }
        if (fill is SolidFill)
        {
            SolidFill solidFill = (SolidFill)fill;
            return solidFill.Color;
        }
        if (fill is GradientFill)
        {
            GradientFill gradientFill = (GradientFill)fill;
            Color c0 = gradientFill.Color0;
            Color c1 = gradientFill.Color1;
            GradientStyle style = gradientFill.Style;
            // t is the weight of Color0, and 1 − t is the weight of Color1. Horizontal gives
            // Color0 at x = 0 and Color1 at x = 1, while Vertical gives Color1 at y = 0 and Color0
            // at y = 1. ForwardDiagonal reaches Color0 at (0, 1) and Color1 at (1, 0), and
            // BackwardDiagonal reaches Color1 at (0, 0) and Color0 at (1, 1). Any other style
            // gives t = 1, which is a flat Color0.
            float t;
            switch (style)
            {
                case GradientStyle.Horizontal:
                    t = 1.0f - x;
                    break;
                case GradientStyle.Vertical:
                    t = y;
                    break;
                case GradientStyle.ForwardDiagonal:
                    t = (1.0f - x + y) / 2;
                    break;
                case GradientStyle.BackwardDiagonal:
                    t = (x + y) / 2;
                    break;
                default:
                    t = 1.0f;
                    break;
            }
            // Each channel is a linear mix truncated towards zero. For example, with Horizontal, x
            // = 0.25, Color0.R = 200 and Color1.R = 100: t = 0.75, so R = 0.75 × 200 + 0.25 × 100
            // = 175. For x or y outside 0..1, t leaves that range, and a channel can land outside
            // 0..255, which Color.FromArgb rejects with an exception.
            int r = (int)(t * c0.R + (1.0f - t) * c1.R);
            int g = (int)(t * c0.G + (1.0f - t) * c1.G);
            int b = (int)(t * c0.B + (1.0f - t) * c1.B);
            int a = (int)(t * c0.A + (1.0f - t) * c1.A);
            return Color.FromArgb(a, r, g, b);
        }
        else
        {
            return Color.White;
        }
    }

    public static void DrawRectangleOutline(float x1, float x2, float y1, float y2, Line line)
    {
        DrawRectangleOutlineAtDepth(x1, x2, y1, y2, 0, line);
    }

    /// <summary>
    /// Draws the rectangle's four edges at depth z as one closed line loop, so GL joins the last
    /// corner back to the first without it being repeated. The corners run x1/y1, x2/y1, x2/y2,
    /// x1/y2, so reversed bounds draw the same outline. NoLine returns before any GL state changes.
    /// </summary>
    public static void DrawRectangleOutlineAtDepth(float x1, float x2, float y1, float y2, float z, Line line)
    {
        if (line is NoLine)
            return;
        ApplyLineStyle(line);
        OpenGlNative.glBegin(2u);	// GL_LINE_LOOP
        OpenGlNative.glVertex3f(x1, y1, z);
        OpenGlNative.glVertex3f(x2, y1, z);
        OpenGlNative.glVertex3f(x2, y2, z);
        OpenGlNative.glVertex3f(x1, y2, z);
        OpenGlNative.glEnd();
    }

    /// <summary>
    /// Joins each point to the next with DrawLineSegment, then closes the shape with a final
    /// segment from the last point back to the first. For points A, B and C, that draws A–B, B–C
    /// and C–A. The array needs at least one element because points[0] is read first, and a single
    /// point yields one zero-length segment from the point to itself.
    /// </summary>
    public static void DrawClosedOutline(Point3D[] points, Line line)
    {
        Point3D p1 = points[0];
        for (int i = 1, end = points.Length; i < end; i++)
        {
            Point3D p2 = points[i];
            // DrawLineSegment takes both x values first, then both y values, then both z values,
            // rather than one point after the other.
            DrawLineSegment(line, p1.X, p2.X, p1.Y, p2.Y, p1.Z, p2.Z);
            p1 = p2;
        }
        Point3D p = points[0];
        DrawLineSegment(line, p1.X, p.X, p1.Y, p.Y, p1.Z, p.Z);
    }

    /// <summary>
    /// Fills a text box that may be rotated. Unrotated boxes, vertical or stacked text, and fills
    /// other than solid, gradient or image fall back to an axis-aligned FillRectangle over the
    /// margins. Otherwise, the four OutlinePoints, which are offsets from the box centre, are moved
    /// to that centre. They are then filled as one quad with the fill's corner colours and texture
    /// coordinates.
    /// </summary>
    public static void FillRotatedQuad(TextShape areaInfo, Fill fill)
    {
        if (fill is SolidFill || fill is GradientFill || fill is ImageFill)
        {
            // check here for a rotated shape...
            TextDirection textDirection = areaInfo.TextDirectionValue;
            // The angle is read from LineCount as it stands. A value of 0 together with a text
            // direction of 0 counts as unrotated.
            int angle = areaInfo.LineCount;
            if ((textDirection == 0 && angle == 0) || textDirection == TextDirection.Stacked ||
                textDirection == TextDirection.Vertical || textDirection == TextDirection.VerticalRTL ||
                textDirection == TextDirection.StackedRTL)
            {
                // The margins go in horizontal-then-vertical order to match FillRectangle's minx,
                // maxx, miny, maxy parameters. Reversed margins are fine because FillRectangleQuad
                // sorts them.
                ChartRenderer2.FillRectangle(areaInfo.LeftMargin, areaInfo.RightMargin, areaInfo.TopMargin, areaInfo.BottomMargin, fill);
            }
            else
            {
                // render the fill manually by drawing our own quad
                ApplyFillStyle(fill);
                PointF[] tmpPoints = new PointF[4];
                // The outline points are copied into a scratch array so that translating them
                // leaves the TextShape unchanged. The source must hold at least four points, or
                // Array.Copy throws.
                Array.Copy(areaInfo.OutlinePoints, tmpPoints, 4);
                // Finds the centre of the margin box. For example, LeftMargin = 10 and RightMargin
                // = 30 give originX = 10 + 20 / 2 = 20, and the vertical margins work the same
                // way.
                float originX = areaInfo.LeftMargin + (areaInfo.RightMargin - areaInfo.LeftMargin) / 2;
                float originY = areaInfo.TopMargin + (areaInfo.BottomMargin - areaInfo.TopMargin) / 2;
                for (int i = 0; i < 4; i++)
                {
                    //translate the origin where cartesian origin point should lie
                    tmpPoints[i].X += originX;
                    tmpPoints[i].Y += originY;
                }
                float p0x, p0y, p1x, p1y, p2x, p2y, p3x, p3y;
                p0x = tmpPoints[0].X; p0y = tmpPoints[0].Y;
                p1x = tmpPoints[1].X; p1y = tmpPoints[1].Y;
                p2x = tmpPoints[2].X; p2y = tmpPoints[2].Y;
                p3x = tmpPoints[3].X; p3y = tmpPoints[3].Y;
                // get the fill colors (non rotated)
                Color c00, c01, c10, c11;
                // Sampling the unit-square corners ties each end of a gradient to a corner of the
                // quad, so the gradient turns with the box instead of staying aligned to the
                // screen.
                c00 = GetFillColorAt(fill, 0.0f, 0.0f);
                c01 = GetFillColorAt(fill, 0.0f, 1.0f);
                c10 = GetFillColorAt(fill, 1.0f, 0.0f);
                c11 = GetFillColorAt(fill, 1.0f, 1.0f);
                float tx00, tx01, tx10, tx11;
                float ty00, ty01, ty10, ty11;
                tx00 = 0; tx01 = 0; tx10 = 1; tx11 = 1;
                ty00 = 0; ty01 = 1; ty10 = 0; ty11 = 1;
                // Normal, colour and texture coordinate are current-vertex state in GL, so each
                // one must be set before the glVertex3f call it belongs to.
                OpenGlNative.glBegin(7u);	// GL_QUADS
                OpenGlNative.glNormal3f(0.0f, 0.0f, 1.0f);
                OpenGlNative.glColor4ub(c00.R, c00.G, c00.B, c00.A);
                OpenGlNative.glTexCoord2f(tx00, ty00);
                OpenGlNative.glVertex3f(p3x, p1y, 0);
                OpenGlNative.glColor4ub(c10.R, c10.G, c10.B, c10.A);
                OpenGlNative.glTexCoord2f(tx10, ty10);
                OpenGlNative.glVertex3f(p2x, p0y, 0);
                OpenGlNative.glColor4ub(c11.R, c11.G, c11.B, c11.A);
                OpenGlNative.glTexCoord2f(tx11, ty11);
                OpenGlNative.glVertex3f(p1x, p3y, 0);
                OpenGlNative.glColor4ub(c01.R, c01.G, c01.B, c01.A);
                OpenGlNative.glTexCoord2f(tx01, ty01);
                OpenGlNative.glVertex3f(p0x, p2y, 0);
                OpenGlNative.glEnd();
            }
        }
        else
        {
            ChartRenderer2.FillRectangle(areaInfo.LeftMargin, areaInfo.RightMargin, areaInfo.TopMargin, areaInfo.BottomMargin, fill);
        }
    }

    /// <summary>
    /// Outlines a text box that may be rotated. If there are no outline points, or the angle read
    /// from LineCount is 0, 90 or −90, the box is treated as axis-aligned and the margin rectangle
    /// is drawn. Otherwise the four points are moved to the box centre and joined in a closed loop.
    /// NoLine draws nothing.
    /// </summary>
    public static void DrawRotatedOutline(TextShape areaInfo, Line line)
    {
        if (line is NoLine)
            return;
        if (areaInfo.OutlinePoints == null || areaInfo.LineCount == 0 || areaInfo.LineCount == 90 || areaInfo.LineCount == -90)
        {
            // The margins go in x1, x2, y1, y2 order, and the outline is the same whichever margin
            // is larger.
            ChartRenderer2.DrawRectangleOutline(areaInfo.LeftMargin, areaInfo.RightMargin, areaInfo.TopMargin, areaInfo.BottomMargin, line);
            return;
        }
        ApplyLineStyle(line);
        PointF[] tmpPoints = new PointF[4];
        // A scratch copy keeps the TextShape's points unchanged, and at least four points are
        // needed for the copy.
        Array.Copy(areaInfo.OutlinePoints, tmpPoints, 4);
        float originX = areaInfo.LeftMargin + (areaInfo.RightMargin - areaInfo.LeftMargin) / 2;
        float originY = areaInfo.TopMargin + (areaInfo.BottomMargin - areaInfo.TopMargin) / 2;
        for (int j = 0; j < 4; j++)
        {
            //translate the origin where cartesian origin point should lie
            tmpPoints[j].X += originX;
            // Unlike x, the y offset changes sign before the centre is added. For example, a point
            // at (5, 3) around a centre of (20, 50) ends up at (25, 47).
            tmpPoints[j].Y = -tmpPoints[j].Y + originY;
        }
        float p0x, p0y, p1x, p1y, p2x, p2y, p3x, p3y;
        p0x = tmpPoints[0].X; p0y = tmpPoints[0].Y;
        p1x = tmpPoints[1].X; p1y = tmpPoints[1].Y;
        p2x = tmpPoints[2].X; p2y = tmpPoints[2].Y;
        p3x = tmpPoints[3].X; p3y = tmpPoints[3].Y;
        // The loop primitive needs only the four vertices, because GL draws the closing edge from
        // the last point back to the first.
        OpenGlNative.glBegin(2u);
        OpenGlNative.glVertex3f(p0x, p0y, 0);
        OpenGlNative.glVertex3f(p1x, p1y, 0);
        OpenGlNative.glVertex3f(p2x, p2y, 0);
        OpenGlNative.glVertex3f(p3x, p3y, 0);
        OpenGlNative.glEnd();
    }

    private static float Negate(float v)
    {
        return -v;
    }

    /// <summary>
    /// Fills one face of a box, chosen by textureCoordinatesMode, after passing its corners through
    /// ProjectToWindow. The bounds are sorted first so that min ≤ max on each axis. Single gives
    /// the face in the plane z = maxz, spanning x and y. Multiple gives the face at the larger x,
    /// spanning y and z, and any other mode gives the face at the larger y, spanning x and z. The
    /// quad is sent between LabelTextRenderer.EndTextOverlay and BeginTextOverlay, so that pairing
    /// must be kept if the drawing moves.
    /// </summary>
    public static void FillBoundingBox(RectangleF bounds, float minx, float miny, float minz, float maxx, float maxy, float maxz, SelectionMode2 textureCoordinatesMode, Fill fill)
    {
        // The style is applied only for a real fill; for null or NoFill, the GL colour and texture
        // state from earlier drawing stays as it was. GetFillColorAt still supplies per-vertex
        // colours below: white for null, and Color.Empty (all channels 0) for NoFill.
        if (fill != null && !(fill is NoFill))
            ChartRenderer2.ApplyFillStyle(fill);

        // Swapping makes each min the lower bound, so the corners below come out in the same order
        // whatever order the caller used. For example, minx = 5 and maxx = 2 become minx = 2 and
        // maxx = 5.
        if (maxx < minx)
        {
            float t = minx;
            minx = maxx;
            maxx = t;
        }
        if (maxy < miny)
        {
            float t = miny;
            miny = maxy;
            maxy = t;
        }
        if (maxz < minz)
        {
            float t = minz;
            minz = maxz;
            maxz = t;
        }

        // Compute vertices
        Point3D p0, p1, p2, p3;
        if (textureCoordinatesMode == SelectionMode2.Single)
        {
            // After the swaps, Math.Max returns maxz, so this face lies on the larger-z side of
            // the box.
            float z = Math.Max(minz, maxz);
            p0 = ProjectToWindow(minx, miny, z);
            p1 = ProjectToWindow(maxx, miny, z);
            p2 = ProjectToWindow(maxx, maxy, z);
            p3 = ProjectToWindow(minx, maxy, z);
        }
        else if (textureCoordinatesMode == SelectionMode2.Multiple)
        {
            // After the swaps this is maxx, so the face lies at the larger x, and its corners step
            // through y and z.
            float y = Math.Max(minx, maxx);
            p0 = ProjectToWindow(y, miny, minz);
            p1 = ProjectToWindow(y, maxy, minz);
            p2 = ProjectToWindow(y, maxy, maxz);
            p3 = ProjectToWindow(y, miny, maxz);
        }
        else
        {
            // After the swaps this is maxy, so the face lies at the larger y, and its corners step
            // through x and z.
            float x = Math.Max(miny, maxy);
            p0 = ProjectToWindow(minx, x, minz);
            p1 = ProjectToWindow(maxx, x, minz);
            p2 = ProjectToWindow(maxx, x, maxz);
            p3 = ProjectToWindow(minx, x, maxz);
        }
        LabelTextRenderer.EndTextOverlay(bounds);

        // get the default fill colors
        Color c00, c01, c10, c11;
        // Assigns corner colours from the unit square: p0 gets (0,0), p1 gets (1,0), p2 gets (1,1)
        // and p3 gets (0,1), the same mapping as the texture coordinates.
        c00 = ChartRenderer2.GetFillColorAt(fill, 0.0f, 0.0f);
        c01 = ChartRenderer2.GetFillColorAt(fill, 0.0f, 1.0f);
        c10 = ChartRenderer2.GetFillColorAt(fill, 1.0f, 0.0f);
        c11 = ChartRenderer2.GetFillColorAt(fill, 1.0f, 1.0f);
        float tx00, tx01, tx10, tx11;
        float ty00, ty01, ty10, ty11;
        tx00 = 0; tx01 = 0; tx10 = 1; tx11 = 1;
        ty00 = 0; ty01 = 1; ty10 = 0; ty11 = 1;
        OpenGlNative.glBegin(7u);
        OpenGlNative.glNormal3f(0.0f, 0.0f, 1.0f);
        OpenGlNative.glColor4ub(c00.R, c00.G, c00.B, c00.A);
        OpenGlNative.glTexCoord2f(tx00, ty00);
        OpenGlNative.glVertex3f(p0.X, p0.Y, p0.Z);
        OpenGlNative.glColor4ub(c10.R, c10.G, c10.B, c10.A);
        OpenGlNative.glTexCoord2f(tx10, ty10);
        OpenGlNative.glVertex3f(p1.X, p1.Y, p1.Z);
        OpenGlNative.glColor4ub(c11.R, c11.G, c11.B, c11.A);
        OpenGlNative.glTexCoord2f(tx11, ty11);
        OpenGlNative.glVertex3f(p2.X, p2.Y, p2.Z);
        OpenGlNative.glColor4ub(c01.R, c01.G, c01.B, c01.A);
        OpenGlNative.glTexCoord2f(tx01, ty01);
        OpenGlNative.glVertex3f(p3.X, p3.Y, p3.Z);
        OpenGlNative.glEnd();

        LabelTextRenderer.BeginTextOverlay();
    }

    /// <summary>
    /// Fills the rectangle in the z = 0 plane.
    /// </summary>
    public static void FillRectangle(float minx, float maxx, float miny, float maxy, FarPoint.Win.Chart.Fill fill)
    {
        FillRectangleQuad(minx, maxx, miny, maxy, 0, fill);
    }

    /// <summary>
    /// Fills an axis-aligned rectangle at depth z with one quad. NoFill returns early, but a null
    /// fill does not. For null, ApplyFillStyle's opaque black is replaced per vertex by the white
    /// corner colours that GetFillColorAt returns. After the swaps, the vertices run min/min,
    /// max/min, max/max, min/max, which is counter-clockwise when y grows upwards. Texture
    /// coordinate (0,0) and colour c00 sit at the min corner, and (1,1) with c11 at the max corner.
    /// </summary>
    public static void FillRectangleQuad(float minx, float maxx, float miny, float maxy, float z, FarPoint.Win.Chart.Fill fill)
    {
        if (fill is NoFill)
            return;
        ApplyFillStyle(fill);
        float tmp;
        if (maxx < minx)
        {
            tmp = minx;
            minx = maxx;
            maxx = tmp;
        }
        if (maxy < miny)
        {
            tmp = miny;
            miny = maxy;
            maxy = tmp;
        }
        // get the default fill colors
        Color c00, c01, c10, c11;
        c00 = ChartRenderer2.GetFillColorAt(fill, 0.0f, 0.0f);
        c01 = ChartRenderer2.GetFillColorAt(fill, 0.0f, 1.0f);
        c10 = ChartRenderer2.GetFillColorAt(fill, 1.0f, 0.0f);
        c11 = ChartRenderer2.GetFillColorAt(fill, 1.0f, 1.0f);
        float tx00, tx01, tx10, tx11;
        float ty00, ty01, ty10, ty11;
        // The texture coordinates follow the same 0/1 naming as the colours: txAB, tyAB is the
        // corner (A, B). Each vertex therefore gets the texture corner that matches its colour
        // corner.
        tx00 = 0; tx01 = 0; tx10 = 1; tx11 = 1;
        ty00 = 0; ty01 = 1; ty10 = 0; ty11 = 1;
        OpenGlNative.glBegin(7u);
        OpenGlNative.glNormal3f(0.0f, 0.0f, 1.0f);
        OpenGlNative.glColor4ub(c00.R, c00.G, c00.B, c00.A);
        OpenGlNative.glTexCoord2f(tx00, ty00);
        OpenGlNative.glVertex3f(minx, miny, z);
        OpenGlNative.glColor4ub(c10.R, c10.G, c10.B, c10.A);
        OpenGlNative.glTexCoord2f(tx10, ty10);
        OpenGlNative.glVertex3f(maxx, miny, z);
        OpenGlNative.glColor4ub(c11.R, c11.G, c11.B, c11.A);
        OpenGlNative.glTexCoord2f(tx11, ty11);
        OpenGlNative.glVertex3f(maxx, maxy, z);
        OpenGlNative.glColor4ub(c01.R, c01.G, c01.B, c01.A);
        OpenGlNative.glTexCoord2f(tx01, ty01);
        OpenGlNative.glVertex3f(minx, maxy, z);
        OpenGlNative.glEnd();
    }

    /// <summary>
    /// Fills the two box faces perpendicular to x, at minx and maxx. Each face has its own normal
    /// and a vertex order whose winding agrees with that normal by the right-hand rule, so both
    /// faces point outward. The bounds are sorted first. Nothing is drawn for NoFill or when any
    /// corner colour is Color.Empty, for example a SolidFill holding an empty colour.
    /// </summary>
    public static void FillBoxFacesAlongX(float minx, float miny, float minz, float maxx, float maxy, float maxz, FarPoint.Win.Chart.Fill fill)
    {
        if (fill is NoFill)
            return;
        ApplyFillStyle(fill);
        if (maxx < minx)
        {
            float tmp = minx;
            minx = maxx;
            maxx = tmp;
        }
        if (maxy < miny)
        {
            float tmp = miny;
            miny = maxy;
            maxy = tmp;
        }
        if (maxz < minz)
        {
            float tmp = minz;
            minz = maxz;
            maxz = tmp;
        }
        // get the default fill colors
        Color c00, c01, c10, c11;
        c00 = ChartRenderer2.GetFillColorAt(fill, 0.0f, 0.0f);
        c01 = ChartRenderer2.GetFillColorAt(fill, 0.0f, 1.0f);
        c10 = ChartRenderer2.GetFillColorAt(fill, 1.0f, 0.0f);
        c11 = ChartRenderer2.GetFillColorAt(fill, 1.0f, 1.0f);
        float tx00, tx01, tx10, tx11;
        float ty00, ty01, ty10, ty11;
        tx00 = 0; tx01 = 0; tx10 = 1; tx11 = 1;
        ty00 = 0; ty01 = 1; ty10 = 0; ty11 = 1;
        // The faces are sent only when all four corner colours are set. Otherwise the method
        // returns having changed only the fill state.
        if (!c00.IsEmpty && !c01.IsEmpty && !c10.IsEmpty && !c11.IsEmpty)
        {
            OpenGlNative.glBegin(7u);
            // On the minx face, c10 lies towards maxz and c01 towards maxy, so the fill's x runs
            // along the box's z and its y along the box's y.
            OpenGlNative.glNormal3f(-1.0f, 0.0f, 0.0f);
            OpenGlNative.glColor4ub(c00.R, c00.G, c00.B, c00.A);
            OpenGlNative.glTexCoord2f(tx00, ty00);
            OpenGlNative.glVertex3f(minx, miny, minz);
            OpenGlNative.glColor4ub(c10.R, c10.G, c10.B, c10.A);
            OpenGlNative.glTexCoord2f(tx10, ty10);
            OpenGlNative.glVertex3f(minx, miny, maxz);
            OpenGlNative.glColor4ub(c11.R, c11.G, c11.B, c11.A);
            OpenGlNative.glTexCoord2f(tx11, ty11);
            OpenGlNative.glVertex3f(minx, maxy, maxz);
            OpenGlNative.glColor4ub(c01.R, c01.G, c01.B, c01.A);
            OpenGlNative.glTexCoord2f(tx01, ty01);
            OpenGlNative.glVertex3f(minx, maxy, minz);
            // On the maxx face, the z order is reversed, with c00 at maxz and c10 at minz. This
            // keeps the winding outward for the +x normal.
            OpenGlNative.glNormal3f(1.0f, 0.0f, 0.0f);
            OpenGlNative.glColor4ub(c00.R, c00.G, c00.B, c00.A);
            OpenGlNative.glTexCoord2f(tx00, ty00);
            OpenGlNative.glVertex3f(maxx, miny, maxz);
            OpenGlNative.glColor4ub(c10.R, c10.G, c10.B, c10.A);
            OpenGlNative.glTexCoord2f(tx10, ty10);
            OpenGlNative.glVertex3f(maxx, miny, minz);
            OpenGlNative.glColor4ub(c11.R, c11.G, c11.B, c11.A);
            OpenGlNative.glTexCoord2f(tx11, ty11);
            OpenGlNative.glVertex3f(maxx, maxy, minz);
            OpenGlNative.glColor4ub(c01.R, c01.G, c01.B, c01.A);
            OpenGlNative.glTexCoord2f(tx01, ty01);
            OpenGlNative.glVertex3f(maxx, maxy, maxz);
            OpenGlNative.glEnd();
        }
    }

    /// <summary>
    /// Sends the minx and maxx faces with the same normals, vertex order, colours and texture
    /// coordinates as FillBoxFacesAlongX. It also applies the same sorting and empty-colour check.
    /// </summary>
    public static void FillBoxFacesAlongXRear(float minx, float miny, float minz, float maxx, float maxy, float maxz, FarPoint.Win.Chart.Fill fill)
    {
        if (fill is NoFill)
            return;
        ApplyFillStyle(fill);
        if (maxx < minx)
        {
            float tmp = minx;
            minx = maxx;
            maxx = tmp;
        }
        if (maxy < miny)
        {
            float tmp = miny;
            miny = maxy;
            maxy = tmp;
        }
        if (maxz < minz)
        {
            float tmp = minz;
            minz = maxz;
            maxz = tmp;
        }
        // get the default fill colors
        Color c00, c01, c10, c11;
        c00 = ChartRenderer2.GetFillColorAt(fill, 0.0f, 0.0f);
        c01 = ChartRenderer2.GetFillColorAt(fill, 0.0f, 1.0f);
        c10 = ChartRenderer2.GetFillColorAt(fill, 1.0f, 0.0f);
        c11 = ChartRenderer2.GetFillColorAt(fill, 1.0f, 1.0f);
        float tx00, tx01, tx10, tx11;
        float ty00, ty01, ty10, ty11;
        tx00 = 0; tx01 = 0; tx10 = 1; tx11 = 1;
        ty00 = 0; ty01 = 1; ty10 = 0; ty11 = 1;
        if (!c00.IsEmpty && !c01.IsEmpty && !c10.IsEmpty && !c11.IsEmpty)
        {
            OpenGlNative.glBegin(7u);
            OpenGlNative.glNormal3f(-1.0f, 0.0f, 0.0f);
            OpenGlNative.glColor4ub(c00.R, c00.G, c00.B, c00.A);
            OpenGlNative.glTexCoord2f(tx00, ty00);
            OpenGlNative.glVertex3f(minx, miny, minz);
            OpenGlNative.glColor4ub(c10.R, c10.G, c10.B, c10.A);
            OpenGlNative.glTexCoord2f(tx10, ty10);
            OpenGlNative.glVertex3f(minx, miny, maxz);
            OpenGlNative.glColor4ub(c11.R, c11.G, c11.B, c11.A);
            OpenGlNative.glTexCoord2f(tx11, ty11);
            OpenGlNative.glVertex3f(minx, maxy, maxz);
            OpenGlNative.glColor4ub(c01.R, c01.G, c01.B, c01.A);
            OpenGlNative.glTexCoord2f(tx01, ty01);
            OpenGlNative.glVertex3f(minx, maxy, minz);
            OpenGlNative.glNormal3f(1.0f, 0.0f, 0.0f);
            OpenGlNative.glColor4ub(c00.R, c00.G, c00.B, c00.A);
            OpenGlNative.glTexCoord2f(tx00, ty00);
            OpenGlNative.glVertex3f(maxx, miny, maxz);
            OpenGlNative.glColor4ub(c10.R, c10.G, c10.B, c10.A);
            OpenGlNative.glTexCoord2f(tx10, ty10);
            OpenGlNative.glVertex3f(maxx, miny, minz);
            OpenGlNative.glColor4ub(c11.R, c11.G, c11.B, c11.A);
            OpenGlNative.glTexCoord2f(tx11, ty11);
            OpenGlNative.glVertex3f(maxx, maxy, minz);
            OpenGlNative.glColor4ub(c01.R, c01.G, c01.B, c01.A);
            OpenGlNative.glTexCoord2f(tx01, ty01);
            OpenGlNative.glVertex3f(maxx, maxy, maxz);
            OpenGlNative.glEnd();
        }
    }

    /// <summary>
    /// Fills the two faces perpendicular to y, at miny and maxy, with outward normals and matching
    /// winding. On the miny face, the fill's x runs along the box's x and its y along z, from minz
    /// at c00 to maxz at c01.
    /// </summary>
    public static void FillBoxFacesAlongY(float minx, float miny, float minz, float maxx, float maxy, float maxz, FarPoint.Win.Chart.Fill fill)
    {
        if (fill is NoFill)
            return;
        ApplyFillStyle(fill);
        if (maxx < minx)
        {
            float tmp = minx;
            minx = maxx;
            maxx = tmp;
        }
        if (maxy < miny)
        {
            float tmp = miny;
            miny = maxy;
            maxy = tmp;
        }
        if (maxz < minz)
        {
            float tmp = minz;
            minz = maxz;
            maxz = tmp;
        }
        // get the default fill colors
        Color c00, c01, c10, c11;
        c00 = ChartRenderer2.GetFillColorAt(fill, 0.0f, 0.0f);
        c01 = ChartRenderer2.GetFillColorAt(fill, 0.0f, 1.0f);
        c10 = ChartRenderer2.GetFillColorAt(fill, 1.0f, 0.0f);
        c11 = ChartRenderer2.GetFillColorAt(fill, 1.0f, 1.0f);
        float tx00, tx01, tx10, tx11;
        float ty00, ty01, ty10, ty11;
        tx00 = 0; tx01 = 0; tx10 = 1; tx11 = 1;
        ty00 = 0; ty01 = 1; ty10 = 0; ty11 = 1;
        if (!c00.IsEmpty && !c01.IsEmpty && !c10.IsEmpty && !c11.IsEmpty)
        {
            OpenGlNative.glBegin(7u);
            OpenGlNative.glNormal3f(0.0f, -1.0f, 0.0f);
            OpenGlNative.glColor4ub(c00.R, c00.G, c00.B, c00.A);
            OpenGlNative.glTexCoord2f(tx00, ty00);
            OpenGlNative.glVertex3f(minx, miny, minz);
            OpenGlNative.glColor4ub(c10.R, c10.G, c10.B, c10.A);
            OpenGlNative.glTexCoord2f(tx10, ty10);
            OpenGlNative.glVertex3f(maxx, miny, minz);
            OpenGlNative.glColor4ub(c11.R, c11.G, c11.B, c11.A);
            OpenGlNative.glTexCoord2f(tx11, ty11);
            OpenGlNative.glVertex3f(maxx, miny, maxz);
            OpenGlNative.glColor4ub(c01.R, c01.G, c01.B, c01.A);
            OpenGlNative.glTexCoord2f(tx01, ty01);
            OpenGlNative.glVertex3f(minx, miny, maxz);
            // On the maxy face, z runs the other way, with c00 at maxz and c01 at minz, which
            // keeps the winding outward for the +y normal.
            OpenGlNative.glNormal3f(0.0f, 1.0f, 0.0f);
            OpenGlNative.glColor4ub(c00.R, c00.G, c00.B, c00.A);
            OpenGlNative.glTexCoord2f(tx00, ty00);
            OpenGlNative.glVertex3f(minx, maxy, maxz);
            OpenGlNative.glColor4ub(c10.R, c10.G, c10.B, c10.A);
            OpenGlNative.glTexCoord2f(tx10, ty10);
            OpenGlNative.glVertex3f(maxx, maxy, maxz);
            OpenGlNative.glColor4ub(c11.R, c11.G, c11.B, c11.A);
            OpenGlNative.glTexCoord2f(tx11, ty11);
            OpenGlNative.glVertex3f(maxx, maxy, minz);
            OpenGlNative.glColor4ub(c01.R, c01.G, c01.B, c01.A);
            OpenGlNative.glTexCoord2f(tx01, ty01);
            OpenGlNative.glVertex3f(minx, maxy, minz);
            OpenGlNative.glEnd();
        }
    }

    /// <summary>
    /// Sends the miny and maxy faces with the same normals, vertex order, colours and texture
    /// coordinates as FillBoxFacesAlongY, after the same sorting and empty-colour check.
    /// </summary>
    public static void FillBoxFacesAlongYRear(float minx, float miny, float minz, float maxx, float maxy, float maxz, FarPoint.Win.Chart.Fill fill)
    {
        if (fill is NoFill)
            return;
        ApplyFillStyle(fill);
        if (maxx < minx)
        {
            float tmp = minx;
            minx = maxx;
            maxx = tmp;
        }
        if (maxy < miny)
        {
            float tmp = miny;
            miny = maxy;
            maxy = tmp;
        }
        if (maxz < minz)
        {
            float tmp = minz;
            minz = maxz;
            maxz = tmp;
        }
        // get the default fill colors
        Color c00, c01, c10, c11;
        c00 = ChartRenderer2.GetFillColorAt(fill, 0.0f, 0.0f);
        c01 = ChartRenderer2.GetFillColorAt(fill, 0.0f, 1.0f);
        c10 = ChartRenderer2.GetFillColorAt(fill, 1.0f, 0.0f);
        c11 = ChartRenderer2.GetFillColorAt(fill, 1.0f, 1.0f);
        float tx00, tx01, tx10, tx11;
        float ty00, ty01, ty10, ty11;
        tx00 = 0; tx01 = 0; tx10 = 1; tx11 = 1;
        ty00 = 0; ty01 = 1; ty10 = 0; ty11 = 1;
        if (!c00.IsEmpty && !c01.IsEmpty && !c10.IsEmpty && !c11.IsEmpty)
        {
            OpenGlNative.glBegin(7u);
            OpenGlNative.glNormal3f(0.0f, -1.0f, 0.0f);
            OpenGlNative.glColor4ub(c00.R, c00.G, c00.B, c00.A);
            OpenGlNative.glTexCoord2f(tx00, ty00);
            OpenGlNative.glVertex3f(minx, miny, minz);
            OpenGlNative.glColor4ub(c10.R, c10.G, c10.B, c10.A);
            OpenGlNative.glTexCoord2f(tx10, ty10);
            OpenGlNative.glVertex3f(maxx, miny, minz);
            OpenGlNative.glColor4ub(c11.R, c11.G, c11.B, c11.A);
            OpenGlNative.glTexCoord2f(tx11, ty11);
            OpenGlNative.glVertex3f(maxx, miny, maxz);
            OpenGlNative.glColor4ub(c01.R, c01.G, c01.B, c01.A);
            OpenGlNative.glTexCoord2f(tx01, ty01);
            OpenGlNative.glVertex3f(minx, miny, maxz);
            OpenGlNative.glNormal3f(0.0f, 1.0f, 0.0f);
            OpenGlNative.glColor4ub(c00.R, c00.G, c00.B, c00.A);
            OpenGlNative.glTexCoord2f(tx00, ty00);
            OpenGlNative.glVertex3f(minx, maxy, maxz);
            OpenGlNative.glColor4ub(c10.R, c10.G, c10.B, c10.A);
            OpenGlNative.glTexCoord2f(tx10, ty10);
            OpenGlNative.glVertex3f(maxx, maxy, maxz);
            OpenGlNative.glColor4ub(c11.R, c11.G, c11.B, c11.A);
            OpenGlNative.glTexCoord2f(tx11, ty11);
            OpenGlNative.glVertex3f(maxx, maxy, minz);
            OpenGlNative.glColor4ub(c01.R, c01.G, c01.B, c01.A);
            OpenGlNative.glTexCoord2f(tx01, ty01);
            OpenGlNative.glVertex3f(minx, maxy, minz);
            OpenGlNative.glEnd();
        }
    }

    /// <summary>
    /// Fills the faces at minz and maxz. On both faces, the fill's x runs along the box's x and its
    /// y along the box's y, so c00 always sits at (minx, miny). To keep the minz face outward for
    /// its −z normal, its vertices are sent in the order c00, c01, c11, c10 instead of c00, c10,
    /// c11, c01.
    /// </summary>
    public static void FillBoxFacesAlongZ(float minx, float miny, float minz, float maxx, float maxy, float maxz, FarPoint.Win.Chart.Fill fill)
    {
        if (fill is NoFill)
            return;
        ApplyFillStyle(fill);
        if (maxx < minx)
        {
            float tmp = minx;
            minx = maxx;
            maxx = tmp;
        }
        if (maxy < miny)
        {
            float tmp = miny;
            miny = maxy;
            maxy = tmp;
        }
        if (maxz < minz)
        {
            float tmp = minz;
            minz = maxz;
            maxz = tmp;
        }
        // get the default fill colors
        Color c00, c01, c10, c11;
        c00 = ChartRenderer2.GetFillColorAt(fill, 0.0f, 0.0f);
        c01 = ChartRenderer2.GetFillColorAt(fill, 0.0f, 1.0f);
        c10 = ChartRenderer2.GetFillColorAt(fill, 1.0f, 0.0f);
        c11 = ChartRenderer2.GetFillColorAt(fill, 1.0f, 1.0f);
        float tx00, tx01, tx10, tx11;
        float ty00, ty01, ty10, ty11;
        tx00 = 0; tx01 = 0; tx10 = 1; tx11 = 1;
        ty00 = 0; ty01 = 1; ty10 = 0; ty11 = 1;
        if (!c00.IsEmpty && !c01.IsEmpty && !c10.IsEmpty && !c11.IsEmpty)
        {
            OpenGlNative.glBegin(7u);
            OpenGlNative.glNormal3f(0.0f, 0.0f, -1.0f);
            OpenGlNative.glColor4ub(c00.R, c00.G, c00.B, c00.A);
            OpenGlNative.glTexCoord2f(tx00, ty00);
            OpenGlNative.glVertex3f(minx, miny, minz);
            OpenGlNative.glColor4ub(c01.R, c01.G, c01.B, c01.A);
            OpenGlNative.glTexCoord2f(tx01, ty01);
            OpenGlNative.glVertex3f(minx, maxy, minz);
            OpenGlNative.glColor4ub(c11.R, c11.G, c11.B, c11.A);
            OpenGlNative.glTexCoord2f(tx11, ty11);
            OpenGlNative.glVertex3f(maxx, maxy, minz);
            OpenGlNative.glColor4ub(c10.R, c10.G, c10.B, c10.A);
            OpenGlNative.glTexCoord2f(tx10, ty10);
            OpenGlNative.glVertex3f(maxx, miny, minz);
            OpenGlNative.glNormal3f(0.0f, 0.0f, 1.0f);
            OpenGlNative.glColor4ub(c00.R, c00.G, c00.B, c00.A);
            OpenGlNative.glTexCoord2f(tx00, ty00);
            OpenGlNative.glVertex3f(minx, miny, maxz);
            OpenGlNative.glColor4ub(c10.R, c10.G, c10.B, c10.A);
            OpenGlNative.glTexCoord2f(tx10, ty10);
            OpenGlNative.glVertex3f(maxx, miny, maxz);
            OpenGlNative.glColor4ub(c11.R, c11.G, c11.B, c11.A);
            OpenGlNative.glTexCoord2f(tx11, ty11);
            OpenGlNative.glVertex3f(maxx, maxy, maxz);
            OpenGlNative.glColor4ub(c01.R, c01.G, c01.B, c01.A);
            OpenGlNative.glTexCoord2f(tx01, ty01);
            OpenGlNative.glVertex3f(minx, maxy, maxz);
            OpenGlNative.glEnd();
        }
    }

    /// <summary>
    /// Sends the minz and maxz faces with the same normals, vertex order, colours and texture
    /// coordinates as FillBoxFacesAlongZ, after the same sorting and empty-colour check.
    /// </summary>
    public static void FillBoxFacesAlongZRear(float minx, float miny, float minz, float maxx, float maxy, float maxz, FarPoint.Win.Chart.Fill fill)
    {
        if (fill is NoFill)
            return;
        ApplyFillStyle(fill);
        if (maxx < minx)
        {
            float tmp = minx;
            minx = maxx;
            maxx = tmp;
        }
        if (maxy < miny)
        {
            float tmp = miny;
            miny = maxy;
            maxy = tmp;
        }
        if (maxz < minz)
        {
            float tmp = minz;
            minz = maxz;
            maxz = tmp;
        }
        // get the default fill colors
        Color c00, c01, c10, c11;
        c00 = ChartRenderer2.GetFillColorAt(fill, 0.0f, 0.0f);
        c01 = ChartRenderer2.GetFillColorAt(fill, 0.0f, 1.0f);
        c10 = ChartRenderer2.GetFillColorAt(fill, 1.0f, 0.0f);
        c11 = ChartRenderer2.GetFillColorAt(fill, 1.0f, 1.0f);
        float tx00, tx01, tx10, tx11;
        float ty00, ty01, ty10, ty11;
        tx00 = 0; tx01 = 0; tx10 = 1; tx11 = 1;
        ty00 = 0; ty01 = 1; ty10 = 0; ty11 = 1;
        if (!c00.IsEmpty && !c01.IsEmpty && !c10.IsEmpty && !c11.IsEmpty)
        {
            OpenGlNative.glBegin(7u);
            OpenGlNative.glNormal3f(0.0f, 0.0f, -1.0f);
            OpenGlNative.glColor4ub(c00.R, c00.G, c00.B, c00.A);
            OpenGlNative.glTexCoord2f(tx00, ty00);
            OpenGlNative.glVertex3f(minx, miny, minz);
            OpenGlNative.glColor4ub(c01.R, c01.G, c01.B, c01.A);
            OpenGlNative.glTexCoord2f(tx01, ty01);
            OpenGlNative.glVertex3f(minx, maxy, minz);
            OpenGlNative.glColor4ub(c11.R, c11.G, c11.B, c11.A);
            OpenGlNative.glTexCoord2f(tx11, ty11);
            OpenGlNative.glVertex3f(maxx, maxy, minz);
            OpenGlNative.glColor4ub(c10.R, c10.G, c10.B, c10.A);
            OpenGlNative.glTexCoord2f(tx10, ty10);
            OpenGlNative.glVertex3f(maxx, miny, minz);
            OpenGlNative.glNormal3f(0.0f, 0.0f, 1.0f);
            OpenGlNative.glColor4ub(c00.R, c00.G, c00.B, c00.A);
            OpenGlNative.glTexCoord2f(tx00, ty00);
            OpenGlNative.glVertex3f(minx, miny, maxz);
            OpenGlNative.glColor4ub(c10.R, c10.G, c10.B, c10.A);
            OpenGlNative.glTexCoord2f(tx10, ty10);
            OpenGlNative.glVertex3f(maxx, miny, maxz);
            OpenGlNative.glColor4ub(c11.R, c11.G, c11.B, c11.A);
            OpenGlNative.glTexCoord2f(tx11, ty11);
            OpenGlNative.glVertex3f(maxx, maxy, maxz);
            OpenGlNative.glColor4ub(c01.R, c01.G, c01.B, c01.A);
            OpenGlNative.glTexCoord2f(tx01, ty01);
            OpenGlNative.glVertex3f(minx, maxy, maxz);
            OpenGlNative.glEnd();
        }
    }

    /// <summary>
    /// Draws a bar's outline according to BarShape. Box and Cylinder pass the bevels, while the
    /// pyramid and cone shapes pass plotbase and plotcap. Each full and partial pair calls the same
    /// helper with the same arguments, and the shape itself is not forwarded, so any difference
    /// between them has to come from the other arguments. Any other BarShape value draws nothing.
    /// </summary>
    public static void DrawBarOutline(float minx, float maxx, float miny, float maxy, float minz, float maxz, float plotbase, float plotcap, BarShape barShape, Bevel lowerBevel, Bevel upperBevel, Line line)
    {
        switch (barShape)
        {
            case BarShape.Box: ChartRenderer2.DrawUnbeveledBoxOutline(minx, maxx, miny, maxy, minz, maxz, lowerBevel, upperBevel, line); break;
            case BarShape.FullPyramid: ChartRenderer2.DrawLineBevel(minx, maxx, miny, maxy, minz, maxz, plotbase, plotcap, line); break;
            case BarShape.PartialPyramid: ChartRenderer2.DrawLineBevel(minx, maxx, miny, maxy, minz, maxz, plotbase, plotcap, line); break;
            case BarShape.Cylinder: ChartRenderer2.DrawCylinderEdgesY(minx, maxx, miny, maxy, minz, maxz, lowerBevel, upperBevel, line); break;
            case BarShape.FullCone: ChartRenderer2.DrawCylinderWall(minx, maxx, miny, maxy, minz, maxz, plotbase, plotcap, line); break;
            case BarShape.PartialCone: ChartRenderer2.DrawCylinderWall(minx, maxx, miny, maxy, minz, maxz, plotbase, plotcap, line); break;
            default: break;
        }
    }

    /// <summary>
    /// Fills a bar using the same grouping of shapes and arguments as DrawBarOutline. Box goes to
    /// the beveled box and Cylinder to the rounded cylinder along y, while pyramids and cones go to
    /// their shared helpers. Any other shape is left unfilled.
    /// </summary>
    public static void FillBar(float minx, float maxx, float miny, float maxy, float minz, float maxz, float plotbase, float plotcap, BarShape barShape, Bevel lowerBevel, Bevel upperBevel, Fill fill)
    {
        switch (barShape)
        {
            case BarShape.Box: ChartRenderer2.DrawBeveledFilledBox(minx, maxx, miny, maxy, minz, maxz, lowerBevel, upperBevel, fill); break;
            case BarShape.FullPyramid: ChartRenderer2.DrawGradientBevel(minx, maxx, miny, maxy, minz, maxz, plotbase, plotcap, fill); break;
            case BarShape.PartialPyramid: ChartRenderer2.DrawGradientBevel(minx, maxx, miny, maxy, minz, maxz, plotbase, plotcap, fill); break;
            case BarShape.Cylinder: ChartRenderer2.DrawRoundedCylinderY(minx, maxx, miny, maxy, minz, maxz, lowerBevel, upperBevel, fill); break;
            case BarShape.FullCone: ChartRenderer2.DrawFilledEllipticCylinderY(minx, maxx, miny, maxy, minz, maxz, plotbase, plotcap, fill); break;
            case BarShape.PartialCone: ChartRenderer2.DrawFilledEllipticCylinderY(minx, maxx, miny, maxy, minz, maxz, plotbase, plotcap, fill); break;
            default: break;
        }
    }

    /// <summary>
    /// Dispatches line drawing with the same shape grouping as DrawBarOutline, but routes each
    /// shape to a different helper: the box frame, the line edges, and the x-named cylinder and
    /// cone line methods. Any other shape draws nothing.
    /// </summary>
    public static void DrawBarWireframe(float minx, float maxx, float miny, float maxy, float minz, float maxz, float plotbase, float plotcap, BarShape barShape, Bevel lowerBevel, Bevel upperBevel, Line line)
    {
        switch (barShape)
        {
            case BarShape.Box: ChartRenderer2.DrawUnbeveledBoxFrame(minx, maxx, miny, maxy, minz, maxz, lowerBevel, upperBevel, line); break;
            case BarShape.FullPyramid: ChartRenderer2.DrawLineEdges(minx, maxx, miny, maxy, minz, maxz, plotbase, plotcap, line); break;
            case BarShape.PartialPyramid: ChartRenderer2.DrawLineEdges(minx, maxx, miny, maxy, minz, maxz, plotbase, plotcap, line); break;
            case BarShape.Cylinder: ChartRenderer2.DrawCylinderEdgesX(minx, maxx, miny, maxy, minz, maxz, lowerBevel, upperBevel, line); break;
            case BarShape.FullCone: ChartRenderer2.DrawEllipticCylinderLinesX(minx, maxx, miny, maxy, minz, maxz, plotbase, plotcap, line); break;
            case BarShape.PartialCone: ChartRenderer2.DrawEllipticCylinderLinesX(minx, maxx, miny, maxy, minz, maxz, plotbase, plotcap, line); break;
            default: break;
        }
    }

    /// <summary>
    /// Dispatches a second kind of fill with the same shape grouping as FillBar. Box goes to
    /// DrawBevelBox, pyramids to DrawBlock, and the cylinder and cones to their x-named filled
    /// helpers. Any other shape is left unfilled.
    /// </summary>
    public static void FillBarShaded(float minx, float maxx, float miny, float maxy, float minz, float maxz, float plotbase, float plotcap, BarShape barShape, Bevel lowerBevel, Bevel upperBevel, Fill fill)
    {
        switch (barShape)
        {
            case BarShape.Box: ChartRenderer2.DrawBevelBox(minx, maxx, miny, maxy, minz, maxz, lowerBevel, upperBevel, fill); break;
            case BarShape.FullPyramid: ChartRenderer2.DrawBlock(minx, maxx, miny, maxy, minz, maxz, plotbase, plotcap, fill); break;
            case BarShape.PartialPyramid: ChartRenderer2.DrawBlock(minx, maxx, miny, maxy, minz, maxz, plotbase, plotcap, fill); break;
            case BarShape.Cylinder: ChartRenderer2.DrawRoundedCylinderX(minx, maxx, miny, maxy, minz, maxz, lowerBevel, upperBevel, fill); break;
            case BarShape.FullCone: ChartRenderer2.DrawFilledEllipticCylinderX(minx, maxx, miny, maxy, minz, maxz, plotbase, plotcap, fill); break;
            case BarShape.PartialCone: ChartRenderer2.DrawFilledEllipticCylinderX(minx, maxx, miny, maxy, minz, maxz, plotbase, plotcap, fill); break;
            default: break;
        }
    }
    #endregion
}
