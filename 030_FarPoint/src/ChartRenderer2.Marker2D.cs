/*
 * Draws chart markers and plain lines with immediate-mode OpenGL calls, inside a box given by two
 * corners (a, b) and (c, d). FillMarker puts the corners in order and hands the box to a per-shape
 * fill helper. A fill helper applies the fill style, then emits each vertex with a color from
 * GetFillColorAt and a texture coordinate. Both use the same relative (u, v) position inside the
 * box, so a gradient or texture stretches across the whole marker. The outline helpers use the
 * same box and proportions, but after ApplyLineStyle they emit line loops or separate segments.
 * The only shared state is OpenGL's current state: styles are set before glBegin, and normal,
 * color and texture coordinate are set before each glVertex.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;

using FarPoint.Win.Chart;

internal static partial class ChartRenderer2
{
    #region Public Static Methods

    #region Markers

    /// <summary>
    /// Fills one marker of shape e inside the box spanned by (a, b) and (c, d), which may be given
    /// in any corner order. The shape helpers compute every vertex as a fraction of c - a and d -
    /// b, so they rely on the ordering done here.
    /// </summary>
    public static void FillMarker(float a, float b, float c, float d, MarkerShape e, Fill f)
    {
        // Returns before any OpenGL state is touched, so a NoFill marker leaves the current style
        // unchanged.
        if(f is NoFill) return;

        ApplyFillStyle(f);

        // Swaps the corners so that a <= c and b <= d. For example, (10, 20, 4, 8) becomes a = 4,
        // c = 10, b = 8, d = 20, which gives positive widths and heights for the fractional vertex
        // math.
        if(a > c) { float swap = a; a = c; c = swap; }
        if(b > d) { float swap = b; b = d; d = swap; }

        // A shape not listed here draws nothing, but the fill style has already been applied
        // above. Each helper also checks NoFill and applies the style itself.
        switch(e)
        {
            case MarkerShape.Square: FillSquare(a, b, c, d, f); break;
            case MarkerShape.Diamond: FillDiamond(a, b, c, d, f); break;
            case MarkerShape.Triangle: FillTriangle(a, b, c, d, f); break;
            case MarkerShape.Circle: FillCircle(a, b, c, d, f); break;
            case MarkerShape.Plus: FillPlus(a, b, c, d, f); break;
            case MarkerShape.X: FillX(a, b, c, d, f); break;
            case MarkerShape.Star: FillStar(a, b, c, d, f); break;
            case MarkerShape.Dot: FillDot(a, b, c, d, f); break;
            case MarkerShape.Dash: FillDash(a, b, c, d, f); break;
        }
    }

    #endregion

    #region Outline Shapes

    /// <summary>
    /// Traces the box edges. Mode 2 is GL_LINE_LOOP, which joins the last vertex back to the first,
    /// so four corners give four edges without repeating (a, b).
    /// </summary>
    private static void DrawSquareOutline(float a, float b, float c, float d, Line e)
    {
        if(e is NoLine) return;

        ApplyLineStyle(e);
        OpenGlNative.glBegin(2);
        OpenGlNative.glVertex2f(a, b);
        OpenGlNative.glVertex2f(c, b);
        OpenGlNative.glVertex2f(c, d);
        OpenGlNative.glVertex2f(a, d);
        OpenGlNative.glEnd();
    }

    /// <summary>
    /// Fills the box as one GL_QUADS primitive (mode 7), with corners in the order (a,b), (c,b),
    /// (c,d), (a,d). Each corner's color is sampled at that corner's relative position and OpenGL
    /// interpolates between them, so a gradient fill varies smoothly across the quad.
    /// </summary>
    private static void FillSquare(float a, float b, float c, float d, Fill e)
    {
        if(e is NoFill) return;

        ApplyFillStyle(e);

        // The suffix does not follow corner order: a1 is sampled at (0,1) and goes on (a, d), and
        // a2 is sampled at (1,0) and goes on (c, b).
        Color a0 = GetFillColorAt(e, 0.0f, 0.0f);
        Color a1 = GetFillColorAt(e, 0.0f, 1.0f);
        Color a2 = GetFillColorAt(e, 1.0f, 0.0f);
        Color a3 = GetFillColorAt(e, 1.0f, 1.0f);

        float sa = 0.0f; float sb = 1.0f;
        float ta = 0.0f; float tb = 1.0f;

        // Color and texture coordinate must be set before each glVertex2f, because a vertex
        // captures the current values at the moment it is issued. Moving them after the vertex
        // would shift every color onto the next corner.
        OpenGlNative.glBegin(7);
        // Sets a +z normal so that lighting, if enabled, treats the flat marker as facing the
        // viewer.
        OpenGlNative.glNormal3f(0.0f, 0.0f, 1.0f);
        OpenGlNative.glColor4ub(a0.R, a0.G, a0.B, a0.A);
        OpenGlNative.glTexCoord2f(sa, ta);
        OpenGlNative.glVertex2f(a, b);
        OpenGlNative.glColor4ub(a2.R, a2.G, a2.B, a2.A);
        OpenGlNative.glTexCoord2f(sb, ta);
        OpenGlNative.glVertex2f(c, b);
        OpenGlNative.glColor4ub(a3.R, a3.G, a3.B, a3.A);
        OpenGlNative.glTexCoord2f(sb, tb);
        OpenGlNative.glVertex2f(c, d);
        OpenGlNative.glColor4ub(a1.R, a1.G, a1.B, a1.A);
        OpenGlNative.glTexCoord2f(sa, tb);
        OpenGlNative.glVertex2f(a, d);
        OpenGlNative.glEnd();
    }

    /// <summary>
    /// Draws a rhombus through the midpoints of the four box edges: bottom, right, top, left. The
    /// line loop closes it.
    /// </summary>
    private static void DrawDiamondOutline(float a, float b, float c, float d, Line e)
    {
        if(e is NoLine) return;

        float x = (a + c) / 2f;
        float y = (b + d) / 2f;

        ApplyLineStyle(e);
        OpenGlNative.glBegin(2);
        OpenGlNative.glVertex2f(x, b);
        OpenGlNative.glVertex2f(c, y);
        OpenGlNative.glVertex2f(x, d);
        OpenGlNative.glVertex2f(a, y);
        OpenGlNative.glEnd();
    }

    /// <summary>
    /// Fills the same rhombus as FillDiamond's outline with one quad. Each vertex is sampled at the
    /// middle of the box edge it touches, e.g. the bottom vertex (x, b) uses (0.5, 0), so the fill
    /// is mapped as if across the full box.
    /// </summary>
    private static void FillDiamond(float a, float b, float c, float d, Fill e)
    {
        if(e is NoFill) return;

        ApplyFillStyle(e);

        float x = (a + c) / 2f;
        float y = (b + d) / 2f;

        // c0 and c1 are the bottom and top midpoints, and c2 and c3 are the left and right
        // midpoints. The vertex order below is c0, c3, c1, c2, which keeps the quad convex and
        // winding one way.
        Color c0 = GetFillColorAt(e, 0.5f, 0.0f);
        Color c1 = GetFillColorAt(e, 0.5f, 1.0f);
        Color c2 = GetFillColorAt(e, 0.0f, 0.5f);
        Color c3 = GetFillColorAt(e, 1.0f, 0.5f);

        float sa = 0.0f; float sb = 0.5f; float sc = 1.0f;
        float ta = 0.0f; float tb = 0.5f; float tc = 1.0f;

        OpenGlNative.glBegin(7);
        OpenGlNative.glNormal3f(0.0f, 0.0f, 1.0f);
        OpenGlNative.glColor4ub(c0.R, c0.G, c0.B, c0.A);
        OpenGlNative.glTexCoord2f(sb, ta);
        OpenGlNative.glVertex2f(x, b);
        OpenGlNative.glColor4ub(c3.R, c3.G, c3.B, c3.A);
        OpenGlNative.glTexCoord2f(sc, tb);
        OpenGlNative.glVertex2f(c, y);
        OpenGlNative.glColor4ub(c1.R, c1.G, c1.B, c1.A);
        OpenGlNative.glTexCoord2f(sb, tc);
        OpenGlNative.glVertex2f(x, d);
        OpenGlNative.glColor4ub(c2.R, c2.G, c2.B, c2.A);
        OpenGlNative.glTexCoord2f(sa, tb);
        OpenGlNative.glVertex2f(a, y);
        OpenGlNative.glEnd();
    }

    /// <summary>
    /// Draws a triangle whose base runs along y = b from a to c and whose apex is at the top center
    /// (x, d). After FillMarker's ordering, d is the larger y.
    /// </summary>
    private static void DrawTriangleOutline(float a, float b, float c, float d, Line e)
    {
        if(e is NoLine) return;

        float x = (a + c) / 2f;

        ApplyLineStyle(e);
        OpenGlNative.glBegin(2);
        OpenGlNative.glVertex2f(a, b);
        OpenGlNative.glVertex2f(c, b);
        OpenGlNative.glVertex2f(x, d);
        OpenGlNative.glEnd();
    }

    /// <summary>
    /// Fills the same triangle with one GL_TRIANGLES primitive (mode 4). The apex uses (0.5, 1), so
    /// a texture's top-center point lands on the apex and its top corners are cut away.
    /// </summary>
    private static void FillTriangle(float a, float b, float c, float d, Fill e)
    {
        if(e is NoFill) return;

        ApplyFillStyle(e);

        float x = (a + c) / 2f;

        Color c0 = GetFillColorAt(e, 0.0f, 0.0f);
        Color c1 = GetFillColorAt(e, 1.0f, 0.0f);
        Color c2 = GetFillColorAt(e, 0.5f, 1.0f);

        float sa = 0.0f; float sb = 0.5f; float sc = 1.0f;
        float ta = 0.0f; float tc = 1.0f;

        OpenGlNative.glBegin(4);
        OpenGlNative.glNormal3f(0.0f, 0.0f, 1.0f);
        OpenGlNative.glColor4ub(c0.R, c0.G, c0.B, c0.A);
        OpenGlNative.glTexCoord2f(sa, ta);
        OpenGlNative.glVertex2f(a, b);
        OpenGlNative.glColor4ub(c1.R, c1.G, c1.B, c1.A);
        OpenGlNative.glTexCoord2f(sc, ta);
        OpenGlNative.glVertex2f(c, b);
        OpenGlNative.glColor4ub(c2.R, c2.G, c2.B, c2.A);
        OpenGlNative.glTexCoord2f(sb, tc);
        OpenGlNative.glVertex2f(x, d);
        OpenGlNative.glEnd();
    }

    /// <summary>
    /// Approximates a circle with CircleSegments chords. Each chord is its own two-vertex GL_LINES
    /// primitive from angle k to angle k+1. The last chord ends at 2*pi, so it meets the first
    /// point.
    /// </summary>
    private static void DrawCircleOutline(float a, float b, float c, float d, Line e)
    {
        if(e is NoLine) return;

        float x = (a + c) / 2f;
        float y = (b + d) / 2f;
        // The radius is half the shorter side, so the circle fits a non-square box. For a box
        // 0..10 by 0..4, the center is (5, 2) and r = 2, leaving the circle inside the shorter
        // dimension.
        float r = Math.Min(c - a, d - b) / 2f;

        ApplyLineStyle(e);

        for(int k = 0; k < CircleSegments; k ++)
        {
            double angle0 = 2.0 * Math.PI * k / CircleSegments;
            double angle1 = 2.0 * Math.PI * (k + 1) / CircleSegments;
            float x0 = x + r * (float)Math.Cos(angle0);
            float x1 = x + r * (float)Math.Cos(angle1);
            float y0 = y + r * (float)Math.Sin(angle0);
            float y1 = y + r * (float)Math.Sin(angle1);
            OpenGlNative.glBegin(1);
            OpenGlNative.glVertex2f(x0, y0);
            OpenGlNative.glVertex2f(x1, y1);
            OpenGlNative.glEnd();
        }
    }

    /// <summary>
    /// Fills the circle as CircleSegments separate triangles. Each triangle joins the center to two
    /// consecutive rim points, with the same center, radius and angle steps as the outline so the
    /// two line up.
    /// </summary>
    private static void FillCircle(float a, float b, float c, float d, Fill e)
    {
        if(e is NoFill) return;

        ApplyFillStyle(e);

        float x = (a + c) / 2f;
        float y = (b + d) / 2f;
        float r = Math.Min(c - a, d - b) / 2f;

        for(int k = 0; k < CircleSegments; k ++)
        {
            double angle0 = 2.0 * Math.PI * k / CircleSegments;
            double angle1 = 2.0 * Math.PI * (k + 1) / CircleSegments;
            float cos0 = (float)Math.Cos(angle0);
            float cos1 = (float)Math.Cos(angle1);
            float sin0 = (float)Math.Sin(angle0);
            float sin1 = (float)Math.Sin(angle1);
            float x0 = x + r * cos0;
            float x1 = x + r * cos1;
            float y0 = y + r * sin0;
            float y1 = y + r * sin1;

            // The center always samples (0.5, 0.5). Rim points map the unit circle onto the 0..1
            // box by (cos + 1) / 2 and (sin + 1) / 2. For example, angle 0 gives u = 1, v = 0.5,
            // the middle of the right edge.
            Color c0 = GetFillColorAt(e, 0.5f, 0.5f);
            Color c1 = GetFillColorAt(e, (cos0 + 1f) / 2f, (sin0 + 1f) / 2f);
            Color c2 = GetFillColorAt(e, (cos1 + 1f) / 2f, (sin1 + 1f) / 2f);

            // The texture coordinates repeat the same mapping as the colors, so a texture and a
            // gradient place the same point of the box at each vertex.
            float tx0 = 0.5f;
            float ty0 = 0.5f;
            float tx1 = (cos0 + 1f) / 2f;
            float tx2 = (cos1 + 1f) / 2f;
            float ty1 = (sin0 + 1f) / 2f;
            float ty2 = (sin1 + 1f) / 2f;

            OpenGlNative.glBegin(4);
            OpenGlNative.glNormal3f(0f, 0f, 1f);
            OpenGlNative.glColor4ub(c0.R, c0.G, c0.B, c0.A);
            OpenGlNative.glTexCoord2f(tx0, ty0);
            OpenGlNative.glVertex2f(x, y);
            OpenGlNative.glColor4ub(c1.R, c1.G, c1.B, c1.A);
            OpenGlNative.glTexCoord2f(tx1, ty1);
            OpenGlNative.glVertex2f(x0, y0);
            OpenGlNative.glColor4ub(c2.R, c2.G, c2.B, c2.A);
            OpenGlNative.glTexCoord2f(tx2, ty2);
            OpenGlNative.glVertex2f(x1, y1);
            OpenGlNative.glEnd();
        }
    }

    #endregion

    #region Color Shapes

    /// <summary>
    /// Draws a plus sign as two separate GL_LINES segments: a horizontal line through the vertical
    /// center and a vertical line through the horizontal center, each spanning the full box.
    /// </summary>
    private static void DrawPlusOutline(float a, float b, float c, float d, Line e)
    {
        if(e is NoLine) return;

        ApplyLineStyle(e);

        float x = (a + c) / 2f;
        float y = (b + d) / 2f;
        OpenGlNative.glBegin(1);
        OpenGlNative.glVertex2f(a, y);
        OpenGlNative.glVertex2f(c, y);
        OpenGlNative.glVertex2f(x, b);
        OpenGlNative.glVertex2f(x, d);
        OpenGlNative.glEnd();
    }

    private static void FillPlus(float a, float b, float c, float d, Fill e)
    {
    }

    /// <summary>
    /// Traces the outline of a thick plus shape as one 12-vertex line loop. Its arms run between
    /// 0.3 and 0.7 of the width and height. For w = 10 starting at a = 0, the vertical arm spans x
    /// = 3 to 7.
    /// </summary>
    private static void DrawCrossOutline(float a, float b, float c, float d, Line e)
    {
        if(e is NoLine) return;

        ApplyLineStyle(e);

        // _r and r are the inner and outer fractions that set the arm edges. Changing them
        // reshapes the cross, and FillCross uses the same 0.3 and 0.7 in t1 and t2, so both must
        // change together.
        float _r = 0.3f;
        float r = 0.7f;
        float w = c - a;
        float h = d - b;

        float x1 = a + _r * w;
        float y1 = b + _r * h;
        float x2 = a + r * w;
        float y2 = b + r * h;

        OpenGlNative.glBegin(2);
        OpenGlNative.glVertex2f(a, y1);
        OpenGlNative.glVertex2f(x1, y1);
        OpenGlNative.glVertex2f(x1, b);
        OpenGlNative.glVertex2f(x2, b);
        OpenGlNative.glVertex2f(x2, y1);
        OpenGlNative.glVertex2f(c, y1);
        OpenGlNative.glVertex2f(c, y2);
        OpenGlNative.glVertex2f(x2, y2);
        OpenGlNative.glVertex2f(x2, d);
        OpenGlNative.glVertex2f(x1, d);
        OpenGlNative.glVertex2f(x1, y2);
        OpenGlNative.glVertex2f(a, y2);
        OpenGlNative.glEnd();
    }

    /// <summary>
    /// Fills the thick plus shape with three GL_TRIANGLE_STRIP primitives (mode 5): the bottom arm,
    /// a full-width horizontal band, and the top arm. Vertices on the band's edges are emitted with
    /// identical color and texture coordinate in both strips, so the seams do not show.
    /// </summary>
    private static void FillCross(float a, float b, float c, float d, Fill e)
    {
        if(e is NoFill) return;

        ApplyFillStyle(e);

        // t0..t3 are the four fractions along each axis at which the cross changes edge. Each
        // color below is named by its x and y index into this list; c21, for example, is sampled
        // at (t2, t1).
        float t0 = 0f;
        float t1 = 0.3f;
        float t2 = 0.7f;
        float t3 = 1f;

        float w = c - a;
        float h = d - b;

        float x1 = a + t1 * w;
        float y1 = b + t1 * h;
        float x2 = a + t2 * w;
        float y2 = b + t2 * h;

        Color c00 = GetFillColorAt(e, t0, t1);
        Color c11 = GetFillColorAt(e, t1, t1);
        Color c10 = GetFillColorAt(e, t1, t0);
        Color c20 = GetFillColorAt(e, t2, t0);
        Color c21 = GetFillColorAt(e, t2, t1);
        Color c31 = GetFillColorAt(e, t3, t1);
        Color c32 = GetFillColorAt(e, t3, t2);
        Color c22 = GetFillColorAt(e, t2, t2);
        Color c23 = GetFillColorAt(e, t2, t3);
        Color c13 = GetFillColorAt(e, t1, t3);
        Color c12 = GetFillColorAt(e, t1, t2);
        Color c02 = GetFillColorAt(e, t0, t2);

        // These aliases only rename t0..t3 for texture coordinates. sty1 and sty2 both hold t1,
        // and stx5 holds t2, so the first argument of each glTexCoord2f is the x fraction and the
        // second is the y fraction.
        float stx0 = t0;
        float sty1 = t1;
        float stx2 = t2;
        float stx3 = t3;

        float stx4 = t0;
        float sty2 = t1;
        float stx5 = t2;
        float stx6 = t3;

        // The normal is set once before all three strips. OpenGL keeps the current normal across
        // glBegin and glEnd, so every vertex below faces +z.
        OpenGlNative.glNormal3f(0f, 0f, 1f);

        // The bottom arm strip alternates between the row y1 and the edge b at x1 and x2. These
        // four vertices form two triangles covering the rectangle from x1 to x2 and from b to y1.
        OpenGlNative.glBegin(5);
        OpenGlNative.glColor4ub(c11.R, c11.G, c11.B, c11.A);
        OpenGlNative.glTexCoord2f(sty1, sty2);
        OpenGlNative.glVertex2f(x1, y1);
        OpenGlNative.glColor4ub(c10.R, c10.G, c10.B, c10.A);
        OpenGlNative.glTexCoord2f(sty1, stx4);
        OpenGlNative.glVertex2f(x1, b);
        OpenGlNative.glColor4ub(c21.R, c21.G, c21.B, c21.A);
        OpenGlNative.glTexCoord2f(stx2, sty2);
        OpenGlNative.glVertex2f(x2, y1);
        OpenGlNative.glColor4ub(c20.R, c20.G, c20.B, c20.A);
        OpenGlNative.glTexCoord2f(stx2, stx4);
        OpenGlNative.glVertex2f(x2, b);
        OpenGlNative.glEnd();

        // The middle band strip alternates between rows y2 and y1 at x = a, x1, x2 and c. Its
        // eight vertices give six triangles covering the whole width between 0.3 and 0.7 of the
        // height.
        OpenGlNative.glBegin(5);
        OpenGlNative.glColor4ub(c02.R, c02.G, c02.B, c02.A);
        OpenGlNative.glTexCoord2f(stx0, stx5);
        OpenGlNative.glVertex2f(a, y2);
        OpenGlNative.glColor4ub(c00.R, c00.G, c00.B, c00.A);
        OpenGlNative.glTexCoord2f(stx0, sty2);
        OpenGlNative.glVertex2f(a, y1);
        OpenGlNative.glColor4ub(c12.R, c12.G, c12.B, c12.A);
        OpenGlNative.glTexCoord2f(sty1, stx5);
        OpenGlNative.glVertex2f(x1, y2);
        OpenGlNative.glColor4ub(c11.R, c11.G, c11.B, c11.A);
        OpenGlNative.glTexCoord2f(sty1, sty2);
        OpenGlNative.glVertex2f(x1, y1);
        OpenGlNative.glColor4ub(c22.R, c22.G, c22.B, c22.A);
        OpenGlNative.glTexCoord2f(stx2, stx5);
        OpenGlNative.glVertex2f(x2, y2);
        OpenGlNative.glColor4ub(c21.R, c21.G, c21.B, c21.A);
        OpenGlNative.glTexCoord2f(stx2, sty2);
        OpenGlNative.glVertex2f(x2, y1);
        OpenGlNative.glColor4ub(c32.R, c32.G, c32.B, c32.A);
        OpenGlNative.glTexCoord2f(stx3, stx5);
        OpenGlNative.glVertex2f(c, y2);
        OpenGlNative.glColor4ub(c31.R, c31.G, c31.B, c31.A);
        OpenGlNative.glTexCoord2f(stx3, sty2);
        OpenGlNative.glVertex2f(c, y1);
        OpenGlNative.glEnd();

        // The top arm strip pairs the top edge d with row y2 at x1 and x2. It reuses c12 and c22
        // from the band so that the arm meets the band with matching colors.
        OpenGlNative.glBegin(5);
        OpenGlNative.glColor4ub(c13.R, c13.G, c13.B, c13.A);
        OpenGlNative.glTexCoord2f(sty1, stx6);
        OpenGlNative.glVertex2f(x1, d);
        OpenGlNative.glColor4ub(c12.R, c12.G, c12.B, c12.A);
        OpenGlNative.glTexCoord2f(sty1, stx5);
        OpenGlNative.glVertex2f(x1, y2);
        OpenGlNative.glColor4ub(c23.R, c23.G, c23.B, c23.A);
        OpenGlNative.glTexCoord2f(stx2, stx6);
        OpenGlNative.glVertex2f(x2, d);
        OpenGlNative.glColor4ub(c22.R, c22.G, c22.B, c22.A);
        OpenGlNative.glTexCoord2f(stx2, stx5);
        OpenGlNative.glVertex2f(x2, y2);
        OpenGlNative.glEnd();
    }

    /// <summary>
    /// Draws an X as two GL_LINES segments along the box diagonals, from (a,b) to (c,d) and from
    /// (a,d) to (c,b).
    /// </summary>
    private static void DrawXOutline(float a, float b, float c, float d, Line e)
    {
        if(e is NoLine) return;

        ApplyLineStyle(e);
        OpenGlNative.glBegin(1);
        OpenGlNative.glVertex2f(a, b);
        OpenGlNative.glVertex2f(c, d);
        OpenGlNative.glVertex2f(a, d);
        OpenGlNative.glVertex2f(c, b);
        OpenGlNative.glEnd();
    }

    private static void FillX(float a, float b, float c, float d, Fill e)
    {
    }

    /// <summary>
    /// Traces a 12-vertex line loop whose corners lie on a grid of fractions 0, 0.25, 0.5,
    /// OuterRatio and 1 of the box. The vertices alternate between points on the box edge and
    /// points further inside, which produces the spiky outline.
    /// </summary>
    private static void DrawStarOutline(float a, float b, float c, float d, Line e)
    {
        if(e is NoLine) return;

        ApplyLineStyle(e);

        float t1 = 0.25f;
        float t2 = 0.5f;
        float t3 = OuterRatio;
        float w = c - a;
        float h = d - b;

        float x1 = a + t1 * w;
        float y1 = b + t1 * h;
        float x2 = a + t2 * w;
        float y2 = b + t2 * h;
        float x3 = a + t3 * w;
        float y3 = b + t3 * h;

        OpenGlNative.glBegin(2);
        OpenGlNative.glVertex2f(a, y1);
        OpenGlNative.glVertex2f(x1, b);
        OpenGlNative.glVertex2f(x2, y1);
        OpenGlNative.glVertex2f(x3, b);
        OpenGlNative.glVertex2f(c, y1);
        OpenGlNative.glVertex2f(x3, y2);
        OpenGlNative.glVertex2f(c, y3);
        OpenGlNative.glVertex2f(x3, d);
        OpenGlNative.glVertex2f(x2, y3);
        OpenGlNative.glVertex2f(x1, d);
        OpenGlNative.glVertex2f(a, y3);
        OpenGlNative.glVertex2f(x1, y2);
        OpenGlNative.glEnd();
    }

    /// <summary>
    /// Fills the star from DrawStarOutline with three triangle strips built on the same fraction
    /// grid, plus t0 = 0 and t4 = 1 for the box edges. Colors are named by their x and y grid
    /// index; c32 is sampled at (t3, t2).
    /// </summary>
    private static void FillStarPoints(float a, float b, float c, float d, Fill e)
    {
        if(e is NoFill) return;

        ApplyFillStyle(e);

        float t0 = 0f;
        float t1 = 0.25f;
        float t2 = 0.5f;
        float t3 = OuterRatio;
        float t4 = 1f;

        float w = c - a;
        float h = d - b;

        float x1 = a + t1 * w;
        float y1 = b + t1 * h;
        float x2 = a + t2 * w;
        float y2 = b + t2 * h;
        float x3 = a + t3 * w;
        float y3 = b + t3 * h;

        Color c00 = GetFillColorAt(e, t0, t1);
        Color c11 = GetFillColorAt(e, t1, t0);
        Color c21 = GetFillColorAt(e, t2, t1);
        Color c31 = GetFillColorAt(e, t3, t0);
        Color c41 = GetFillColorAt(e, t4, t1);
        Color c32 = GetFillColorAt(e, t3, t2);
        Color c43 = GetFillColorAt(e, t4, t3);
        Color c34 = GetFillColorAt(e, t3, t4);
        Color c24 = GetFillColorAt(e, t2, t3);
        Color c14 = GetFillColorAt(e, t1, t4);
        Color c04 = GetFillColorAt(e, t0, t3);
        Color c12 = GetFillColorAt(e, t1, t2);

        // The _sa values are x fractions and the _sb values are y fractions used as texture
        // coordinates. Each vertex's texture coordinate equals the fraction pair used to compute
        // its position and to sample its color.
        float _sa0 = t0;
        float _sa1 = t1;
        float _sa2 = t2;
        float _sa3 = t3;
        float _sa4 = t4;

        float _sb0 = t0;
        float _sb1 = t1;
        float _sb2 = t2;
        float _sb3 = t3;
        float _sb4 = t4;

        OpenGlNative.glNormal3f(0f, 0f, 1f);
        // The first strip covers the lower-right spike: (x2,y1), (x3,b), (x3,y2) and (c,y1),
        // giving two triangles.
        OpenGlNative.glBegin(5);
        OpenGlNative.glColor4ub(c21.R, c21.G, c21.B, c21.A);
        OpenGlNative.glTexCoord2f(_sa2, _sb1);
        OpenGlNative.glVertex2f(x2, y1);
        OpenGlNative.glColor4ub(c31.R, c31.G, c31.B, c31.A);
        OpenGlNative.glTexCoord2f(_sa3, _sb0);
        OpenGlNative.glVertex2f(x3, b);
        OpenGlNative.glColor4ub(c32.R, c32.G, c32.B, c32.A);
        OpenGlNative.glTexCoord2f(_sa3, _sb2);
        OpenGlNative.glVertex2f(x3, y2);
        OpenGlNative.glColor4ub(c41.R, c41.G, c41.B, c41.A);
        OpenGlNative.glTexCoord2f(_sa4, _sb1);
        OpenGlNative.glVertex2f(c, y1);
        OpenGlNative.glEnd();
        // The eight-vertex middle strip crosses the star from (a, y1) to (c, y3). It repeats (x2,
        // y1) and (x3, y2) from the first strip with the same color and coordinate, so the pieces
        // join without a visible edge.
        OpenGlNative.glBegin(5);
        OpenGlNative.glColor4ub(c00.R, c00.G, c00.B, c00.A);
        OpenGlNative.glTexCoord2f(_sa0, _sb1);
        OpenGlNative.glVertex2f(a, y1);
        OpenGlNative.glColor4ub(c11.R, c11.G, c11.B, c11.A);
        OpenGlNative.glTexCoord2f(_sa1, _sb0);
        OpenGlNative.glVertex2f(x1, b);
        OpenGlNative.glColor4ub(c12.R, c12.G, c12.B, c12.A);
        OpenGlNative.glTexCoord2f(_sa1, _sb2);
        OpenGlNative.glVertex2f(x1, y2);
        OpenGlNative.glColor4ub(c21.R, c21.G, c21.B, c21.A);
        OpenGlNative.glTexCoord2f(_sa2, _sb1);
        OpenGlNative.glVertex2f(x2, y1);
        OpenGlNative.glColor4ub(c24.R, c24.G, c24.B, c24.A);
        OpenGlNative.glTexCoord2f(_sa2, _sb3);
        OpenGlNative.glVertex2f(x2, y3);
        OpenGlNative.glColor4ub(c32.R, c32.G, c32.B, c32.A);
        OpenGlNative.glTexCoord2f(_sa3, _sb2);
        OpenGlNative.glVertex2f(x3, y2);
        OpenGlNative.glColor4ub(c34.R, c34.G, c34.B, c34.A);
        OpenGlNative.glTexCoord2f(_sa3, _sb4);
        OpenGlNative.glVertex2f(x3, d);
        OpenGlNative.glColor4ub(c43.R, c43.G, c43.B, c43.A);
        OpenGlNative.glTexCoord2f(_sa4, _sb3);
        OpenGlNative.glVertex2f(c, y3);
        OpenGlNative.glEnd();
        // The last strip covers the upper-left spike. It shares (x1, y2) and (x2, y3) with the
        // middle strip.
        OpenGlNative.glBegin(5);
        OpenGlNative.glColor4ub(c04.R, c04.G, c04.B, c04.A);
        OpenGlNative.glTexCoord2f(_sa0, _sb3);
        OpenGlNative.glVertex2f(a, y3);
        OpenGlNative.glColor4ub(c12.R, c12.G, c12.B, c12.A);
        OpenGlNative.glTexCoord2f(_sa1, _sb2);
        OpenGlNative.glVertex2f(x1, y2);
        OpenGlNative.glColor4ub(c14.R, c14.G, c14.B, c14.A);
        OpenGlNative.glTexCoord2f(_sa1, _sb4);
        OpenGlNative.glVertex2f(x1, d);
        OpenGlNative.glColor4ub(c24.R, c24.G, c24.B, c24.A);
        OpenGlNative.glTexCoord2f(_sa2, _sb3);
        OpenGlNative.glVertex2f(x2, y3);
        OpenGlNative.glEnd();
    }

    /// <summary>
    /// Draws three GL_LINES segments: both box diagonals and a vertical line through the horizontal
    /// center. Six vertices make three independent pairs.
    /// </summary>
    private static void DrawAsteriskOutline(float a, float b, float c, float d, Line e)
    {
        if(e is NoLine) return;

        ApplyLineStyle(e);

        float x = (a + c) / 2f;

        OpenGlNative.glBegin(1);
        OpenGlNative.glVertex2f(a, b);
        OpenGlNative.glVertex2f(c, d);
        OpenGlNative.glVertex2f(a, d);
        OpenGlNative.glVertex2f(c, b);
        OpenGlNative.glVertex2f(x, b);
        OpenGlNative.glVertex2f(x, d);
        OpenGlNative.glEnd();
    }

    private static void FillStar(float a, float b, float c, float d, Fill e)
    {
    }

    /// <summary>
    /// Traces an 18-vertex line loop on a grid of eighths of the box (0.125 to 0.875, with
    /// OuterRatio as one step). Its vertices move in and out between the box edge and inner points.
    /// </summary>
    private static void DrawStarWideOutline(float a, float b, float c, float d, Line e)
    {
        if(e is NoLine) return;

        ApplyLineStyle(e);

        // Only the x fractions t1, t3, t5 and t7 and the y fractions t1, t2, t4, t6 and t7 are
        // turned into coordinates. The outline never needs the others, unlike the fill, which also
        // uses t0 and t8 for the box edges.
        float t1 = 0.125f;
        float t2 = 0.25f;
        float t3 = 0.375f;
        float t4 = 0.5f;
        float t5 = 0.625f;
        float t6 = OuterRatio;
        float t7 = 0.875f;
        float w = c - a;
        float h = d - b;

        float x1 = a + t1 * w;
        float x3 = a + t3 * w;
        float x5 = a + t5 * w;
        float x7 = a + t7 * w;
        float y1 = b + t1 * h;
        float y2 = b + t2 * h;
        float y4 = b + t4 * h;
        float y6 = b + t6 * h;
        float y7 = b + t7 * h;

        OpenGlNative.glBegin(2);
        OpenGlNative.glVertex2f(a, y1);
        OpenGlNative.glVertex2f(x1, b);
        OpenGlNative.glVertex2f(x3, y2);
        OpenGlNative.glVertex2f(x3, b);
        OpenGlNative.glVertex2f(x5, b);
        OpenGlNative.glVertex2f(x5, y2);
        OpenGlNative.glVertex2f(x7, b);
        OpenGlNative.glVertex2f(c, y1);
        OpenGlNative.glVertex2f(x5, y4);
        OpenGlNative.glVertex2f(c, y7);
        OpenGlNative.glVertex2f(x7, d);
        OpenGlNative.glVertex2f(x5, y6);
        OpenGlNative.glVertex2f(x5, d);
        OpenGlNative.glVertex2f(x3, d);
        OpenGlNative.glVertex2f(x3, y6);
        OpenGlNative.glVertex2f(x1, d);
        OpenGlNative.glVertex2f(a, y7);
        OpenGlNative.glVertex2f(x3, y4);
        OpenGlNative.glEnd();
    }

    /// <summary>
    /// Fills the wide star with four triangle strips on the same eighths grid as
    /// DrawStarWideOutline. Each color is named by its x and y grid index; c56 is sampled at (t5,
    /// t6).
    /// </summary>
    private static void FillStarWide(float a, float b, float c, float d, Fill e)
    {
        if(e is NoFill) return;

        ApplyFillStyle(e);

        float t0 = 0f;
        float t1 = 0.125f;
        float t2 = 0.25f;
        float t3 = 0.375f;
        float t4 = 0.5f;
        float t5 = 0.625f;
        float t6 = OuterRatio;
        float t7 = 0.875f;
        float t8 = 1f;

        // All 18 colors are sampled before drawing. Several, such as c32, c34, c52, c54, c36 and
        // c56, are emitted in two strips, so adjacent strips agree at their shared vertices.
        Color c01 = GetFillColorAt(e, t0, t1);
        Color c10 = GetFillColorAt(e, t1, t0);
        Color c32 = GetFillColorAt(e, t3, t2);
        Color c30 = GetFillColorAt(e, t3, t0);
        Color c50 = GetFillColorAt(e, t5, t0);
        Color c52 = GetFillColorAt(e, t5, t2);
        Color c70 = GetFillColorAt(e, t7, t0);
        Color c81 = GetFillColorAt(e, t8, t1);
        Color c54 = GetFillColorAt(e, t5, t4);
        Color c87 = GetFillColorAt(e, t8, t7);
        Color c78 = GetFillColorAt(e, t7, t8);
        Color c56 = GetFillColorAt(e, t5, t6);
        Color c58 = GetFillColorAt(e, t5, t8);
        Color c38 = GetFillColorAt(e, t3, t8);
        Color c36 = GetFillColorAt(e, t3, t6);
        Color c18 = GetFillColorAt(e, t1, t8);
        Color c07 = GetFillColorAt(e, t0, t7);
        Color c34 = GetFillColorAt(e, t3, t4);

        float _sa0 = t0;
        float _sa1 = t1;
        float _sa3 = t3;
        float _sa5 = t5;
        float _sa7 = t7;
        float _sa8 = t8;

        float _sb0 = t0;
        float _sb1 = t1;
        float _sb2 = t2;
        float _sb4 = t4;
        float _sb6 = t6;
        float _sb7 = t7;
        float _sb8 = t8;

        float w = c - a;
        float h = d - b;

        float x1 = a + t1 * w;
        float x3 = a + t3 * w;
        float x5 = a + t5 * w;
        float x7 = a + t7 * w;
        float y1 = b + t1 * h;
        float y2 = b + t2 * h;
        float y4 = b + t4 * h;
        float y6 = b + t6 * h;
        float y7 = b + t7 * h;

        OpenGlNative.glNormal3f(0f, 0f, 1f);

        // The first strip fills the notch at the bottom between x3 and x5, from the edge b up to
        // row y2.
        OpenGlNative.glBegin(5);
        OpenGlNative.glColor4ub(c32.R, c32.G, c32.B, c32.A);
        OpenGlNative.glTexCoord2f(_sa3, _sb2);
        OpenGlNative.glVertex2f(x3, y2);
        OpenGlNative.glColor4ub(c30.R, c30.G, c30.B, c30.A);
        OpenGlNative.glTexCoord2f(_sa3, _sb0);
        OpenGlNative.glVertex2f(x3, b);
        OpenGlNative.glColor4ub(c52.R, c52.G, c52.B, c52.A);
        OpenGlNative.glTexCoord2f(_sa5, _sb2);
        OpenGlNative.glVertex2f(x5, y2);
        OpenGlNative.glColor4ub(c50.R, c50.G, c50.B, c50.A);
        OpenGlNative.glTexCoord2f(_sa5, _sb0);
        OpenGlNative.glVertex2f(x5, b);
        OpenGlNative.glEnd();

        // The second strip runs from the lower-left spike at (a, y1) across rows y2 and y4 to the
        // lower-right spike at (c, y1) and (x7, b). Its eight vertices give six triangles.
        OpenGlNative.glBegin(5);
        OpenGlNative.glColor4ub(c01.R, c01.G, c01.B, c01.A);
        OpenGlNative.glTexCoord2f(_sa0, _sb1);
        OpenGlNative.glVertex2f(a, y1);
        OpenGlNative.glColor4ub(c10.R, c10.G, c10.B, c10.A);
        OpenGlNative.glTexCoord2f(_sa1, _sb0);
        OpenGlNative.glVertex2f(x1, b);
        OpenGlNative.glColor4ub(c34.R, c34.G, c34.B, c34.A);
        OpenGlNative.glTexCoord2f(_sa3, _sb4);
        OpenGlNative.glVertex2f(x3, y4);
        OpenGlNative.glColor4ub(c32.R, c32.G, c32.B, c32.A);
        OpenGlNative.glTexCoord2f(_sa3, _sb2);
        OpenGlNative.glVertex2f(x3, y2);
        OpenGlNative.glColor4ub(c54.R, c54.G, c54.B, c54.A);
        OpenGlNative.glTexCoord2f(_sa5, _sb4);
        OpenGlNative.glVertex2f(x5, y4);
        OpenGlNative.glColor4ub(c52.R, c52.G, c52.B, c52.A);
        OpenGlNative.glTexCoord2f(_sa5, _sb2);
        OpenGlNative.glVertex2f(x5, y2);
        OpenGlNative.glColor4ub(c81.R, c81.G, c81.B, c81.A);
        OpenGlNative.glTexCoord2f(_sa8, _sb1);
        OpenGlNative.glVertex2f(c, y1);
        OpenGlNative.glColor4ub(c70.R, c70.G, c70.B, c70.A);
        OpenGlNative.glTexCoord2f(_sa7, _sb0);
        OpenGlNative.glVertex2f(x7, b);
        OpenGlNative.glEnd();

        // The third strip mirrors the second across the upper half. It runs from the upper-left
        // spike through rows y4 and y6 to the upper-right spike, and reuses c34 and c54 so it
        // meets the second strip seamlessly.
        OpenGlNative.glBegin(5);
        OpenGlNative.glColor4ub(c18.R, c18.G, c18.B, c18.A);
        OpenGlNative.glTexCoord2f(_sa1, _sb8);
        OpenGlNative.glVertex2f(x1, d);
        OpenGlNative.glColor4ub(c07.R, c07.G, c07.B, c07.A);
        OpenGlNative.glTexCoord2f(_sa0, _sb7);
        OpenGlNative.glVertex2f(a, y7);
        OpenGlNative.glColor4ub(c36.R, c36.G, c36.B, c36.A);
        OpenGlNative.glTexCoord2f(_sa3, _sb6);
        OpenGlNative.glVertex2f(x3, y6);
        OpenGlNative.glColor4ub(c34.R, c34.G, c34.B, c34.A);
        OpenGlNative.glTexCoord2f(_sa3, _sb4);
        OpenGlNative.glVertex2f(x3, y4);
        OpenGlNative.glColor4ub(c56.R, c56.G, c56.B, c56.A);
        OpenGlNative.glTexCoord2f(_sa5, _sb6);
        OpenGlNative.glVertex2f(x5, y6);
        OpenGlNative.glColor4ub(c54.R, c54.G, c54.B, c54.A);
        OpenGlNative.glTexCoord2f(_sa5, _sb4);
        OpenGlNative.glVertex2f(x5, y4);
        OpenGlNative.glColor4ub(c78.R, c78.G, c78.B, c78.A);
        OpenGlNative.glTexCoord2f(_sa7, _sb8);
        OpenGlNative.glVertex2f(x7, d);
        OpenGlNative.glColor4ub(c87.R, c87.G, c87.B, c87.A);
        OpenGlNative.glTexCoord2f(_sa8, _sb7);
        OpenGlNative.glVertex2f(c, y7);
        OpenGlNative.glEnd();

        // The last strip fills the top notch between x3 and x5, from row y6 to the top edge d.
        OpenGlNative.glBegin(5);
        OpenGlNative.glColor4ub(c38.R, c38.G, c38.B, c38.A);
        OpenGlNative.glTexCoord2f(_sa3, _sb8);
        OpenGlNative.glVertex2f(x3, d);
        OpenGlNative.glColor4ub(c36.R, c36.G, c36.B, c36.A);
        OpenGlNative.glTexCoord2f(_sa3, _sb6);
        OpenGlNative.glVertex2f(x3, y6);
        OpenGlNative.glColor4ub(c58.R, c58.G, c58.B, c58.A);
        OpenGlNative.glTexCoord2f(_sa5, _sb8);
        OpenGlNative.glVertex2f(x5, d);
        OpenGlNative.glColor4ub(c56.R, c56.G, c56.B, c56.A);
        OpenGlNative.glTexCoord2f(_sa5, _sb6);
        OpenGlNative.glVertex2f(x5, y6);
        OpenGlNative.glEnd();
    }

    /// <summary>
    /// Outlines a small rectangle that is 0.2 of the box height tall. It spans rows 0.4 to 0.6 of
    /// the height and runs in x from the box midpoint to a + w, using the same coordinates as
    /// FillDot.
    /// </summary>
    private static void DrawDotOutline(float a, float b, float c, float d, Line e)
    {
        if(e is NoLine) return;

        ApplyLineStyle(e);

        float w = c - a;
        float h = d - b;
        float x0 = a + 0.5f * w;
        float x1 = a + 1f * w;
        float y0 = b + 0.4f * h;
        float y1 = b + 0.6f * h;

        OpenGlNative.glBegin(2);
        OpenGlNative.glVertex2f(x0, y0);
        OpenGlNative.glVertex2f(x1, y0);
        OpenGlNative.glVertex2f(x1, y1);
        OpenGlNative.glVertex2f(x0, y1);
        OpenGlNative.glEnd();
    }

    /// <summary>
    /// Fills the same rectangle as DrawDotOutline with one quad. Colors and texture coordinates
    /// still use the full 0..1 corners, so the whole gradient or texture is squeezed into the
    /// smaller rectangle rather than cropped from the box.
    /// </summary>
    private static void FillDot(float a, float b, float c, float d, Fill e)
    {
        if(e is NoFill) return;

        ApplyFillStyle(e);

        Color a0 = GetFillColorAt(e, 0.0f, 0.0f);
        Color a1 = GetFillColorAt(e, 0.0f, 1.0f);
        Color a2 = GetFillColorAt(e, 1.0f, 0.0f);
        Color a3 = GetFillColorAt(e, 1.0f, 1.0f);

        float sa = 0.0f; float sb = 1.0f;
        float ta = 0.0f; float tb = 1.0f;

        float w = c - a;
        float h = d - b;
        float x0 = a + 0.5f * w;
        float x1 = a + 1f * w;
        float y0 = b + 0.4f * h;
        float y1 = b + 0.6f * h;

        OpenGlNative.glBegin(7);
        OpenGlNative.glNormal3f(0.0f, 0.0f, 1.0f);
        OpenGlNative.glColor4ub(a0.R, a0.G, a0.B, a0.A);
        OpenGlNative.glTexCoord2f(sa, ta);
        OpenGlNative.glVertex2f(x0, y0);
        OpenGlNative.glColor4ub(a2.R, a2.G, a2.B, a2.A);
        OpenGlNative.glTexCoord2f(sb, ta);
        OpenGlNative.glVertex2f(x1, y0);
        OpenGlNative.glColor4ub(a3.R, a3.G, a3.B, a3.A);
        OpenGlNative.glTexCoord2f(sb, tb);
        OpenGlNative.glVertex2f(x1, y1);
        OpenGlNative.glColor4ub(a1.R, a1.G, a1.B, a1.A);
        OpenGlNative.glTexCoord2f(sa, tb);
        OpenGlNative.glVertex2f(x0, y1);
        OpenGlNative.glEnd();
    }

    /// <summary>
    /// Outlines a band as wide as the box between 0.4 and 0.6 of its height. For b = 0 and d = 10,
    /// the band spans y = 4 to 6.
    /// </summary>
    private static void DrawDashOutline(float a, float b, float c, float d, Line e)
    {
        if(e is NoLine) return;

        ApplyLineStyle(e);

        float h = d - b;
        float y0 = b + 0.4f * h;
        float y1 = b + 0.6f * h;

        OpenGlNative.glBegin(2);
        OpenGlNative.glVertex2f(a, y0);
        OpenGlNative.glVertex2f(c, y0);
        OpenGlNative.glVertex2f(c, y1);
        OpenGlNative.glVertex2f(a, y1);
        OpenGlNative.glEnd();
    }

    /// <summary>
    /// Fills the same band as DrawDashOutline with one quad. As in FillDot, the full 0..1 color and
    /// texture range is mapped onto the band, so it is not cropped from the box.
    /// </summary>
    private static void FillDash(float a, float b, float c, float d, Fill e)
    {
        if(e is NoFill) return;

        ApplyFillStyle(e);

        float h = d - b;
        float y0 = b + 0.4f * h;
        float y1 = b + 0.6f * h;

        Color a0 = GetFillColorAt(e, 0.0f, 0.0f);
        Color a1 = GetFillColorAt(e, 0.0f, 1.0f);
        Color a2 = GetFillColorAt(e, 1.0f, 0.0f);
        Color a3 = GetFillColorAt(e, 1.0f, 1.0f);

        float sa = 0.0f; float sb = 1.0f;
        float ta = 0.0f; float tb = 1.0f;

        OpenGlNative.glBegin(7);
        OpenGlNative.glNormal3f(0.0f, 0.0f, 1.0f);
        OpenGlNative.glColor4ub(a0.R, a0.G, a0.B, a0.A);
        OpenGlNative.glTexCoord2f(sa, ta);
        OpenGlNative.glVertex2f(a, y0);
        OpenGlNative.glColor4ub(a2.R, a2.G, a2.B, a2.A);
        OpenGlNative.glTexCoord2f(sb, ta);
        OpenGlNative.glVertex2f(c, y0);
        OpenGlNative.glColor4ub(a3.R, a3.G, a3.B, a3.A);
        OpenGlNative.glTexCoord2f(sb, tb);
        OpenGlNative.glVertex2f(c, y1);
        OpenGlNative.glColor4ub(a1.R, a1.G, a1.B, a1.A);
        OpenGlNative.glTexCoord2f(sa, tb);
        OpenGlNative.glVertex2f(a, y1);
        OpenGlNative.glEnd();
    }

    #endregion

    #region Lines

    /// <summary>
    /// Draws one 3D segment from (a, b, c) to (d, e, f) with the given line style. No coordinates
    /// are reordered, so the direction follows the arguments.
    /// </summary>
    public static void DrawLine3D(float a, float b, float c, float d, float e, float f, Line g)
    {
        if(g is NoLine) return;

        ApplyLineStyle(g);
        OpenGlNative.glBegin(1);
        // Inside glBegin/glEnd, the +z normal applies to both vertices that follow it.
        OpenGlNative.glNormal3f(0.0f, 0.0f, 1.0f);
        OpenGlNative.glVertex3f(a, b, c);
        OpenGlNative.glVertex3f(d, e, f);
        OpenGlNative.glEnd();
    }

    /// <summary>
    /// Draws one 2D segment from (a, b) to (c, d) as a single GL_LINES primitive. NoLine returns
    /// before the line style is applied.
    /// </summary>
    public static void DrawLine(float a, float b, float c, float d, Line e)
    {
        if(e is NoLine) return;

        ApplyLineStyle(e);
        OpenGlNative.glBegin(1);
        OpenGlNative.glNormal3f(0.0f, 0.0f, 1.0f);
        OpenGlNative.glVertex2f(a, b);
        OpenGlNative.glVertex2f(c, d);
        OpenGlNative.glEnd();
    }

    #endregion

    #endregion
}
