/*
 * Draws 3D chart markers with immediate-mode OpenGL. Each marker is a flat shape inside the box
 * (xl..xh, yl..yh), extruded between the two z bounds. The fill routines emit quads and triangles.
 * For each vertex they set a normal, a color sampled from the Fill at a normalized (0..1, 0..1)
 * position in the xy footprint, and a texture coordinate at that same position. The outline
 * routines emit line segments and loops along the same edges. Every routine first applies the fill
 * or line style, then issues balanced glBegin/glEnd pairs. The current normal, color and texture
 * coordinate are OpenGL state that persists between calls, so the order of calls matters.
 */
using System;
using System.Drawing;
using FarPoint.Win.Chart;

internal static partial class ChartRenderer2
{
    /// <summary>
    /// These values equal the OpenGL primitive modes GL_LINES, GL_LINE_LOOP, GL_TRIANGLES and
    /// GL_QUADS. glBegin groups the vertices that follow accordingly: pairs into separate segments,
    /// a closed loop back to the first vertex, groups of three, and groups of four. Changing a
    /// value changes how every vertex list in this file is read.
    /// </summary>
    private const uint MarkerGlLines = 1u;
    private const uint MarkerGlLineLoop = 2u;
    private const uint MarkerGlTriangles = 4u;
    private const uint MarkerGlQuads = 7u;

    /// <summary>
    /// Normalizes the box so each low bound is not above its high bound, then dispatches on shape
    /// to a fill routine with the ordered bounds.
    /// </summary>
    public static void DrawMarker(float xl, float yl, float zl, float xh, float yh, float zh, MarkerShape shape, Fill fill)
    {
        // Returns before the style is applied, so a NoFill marker leaves the OpenGL state
        // untouched.
        if (fill is NoFill) return;

        ApplyFillStyle(fill);

        // The swaps below make the bounds ordered, for example xl = 5 and xh = 2 become xl = 2 and
        // xh = 5. The fixed normals depend on this order: the face at xl gets normal -x, which
        // points outward only when xl < xh. The circle radius, taken from xh - xl and yh - yl,
        // would also turn negative without it.
        if (xl > xh)
        {
            float t = xl;
            xl = xh;
            xh = t;
        }

        if (yl > yh)
        {
            float t = yl;
            yl = yh;
            yh = t;
        }

        if (zl > zh)
        {
            float t = zl;
            zl = zh;
            zh = t;
        }

        // A shape value that matches no case draws no geometry, though the fill style has already
        // been applied above.
        switch (shape)
        {
            case MarkerShape.Square:
                DrawBoxFill(xl, yl, zl, xh, yh, zh, fill);
                break;

            case MarkerShape.Diamond:
                DrawDiamondFill(xl, yl, zl, xh, yh, zh, fill);
                break;

            case MarkerShape.Triangle:
                DrawTriangleFill(xl, yl, zl, xh, yh, zh, fill);
                break;

            case MarkerShape.Circle:
                DrawCircleFill(xl, yl, zl, xh, yh, zh, fill);
                break;

            case MarkerShape.Plus:
                DrawPlusFill(xl, yl, zl, xh, yh, zh, fill);
                break;

            case MarkerShape.X:
                FillEmpty(xl, yl, zl, xh, yh, zh, fill);
                break;

            case MarkerShape.Star:
                FillPlaceholder(xl, yl, zl, xh, yh, zh, fill);
                break;

            case MarkerShape.Dot:
                DrawCubeFill(xl, yl, zl, xh, yh, zh, fill);
                break;

            case MarkerShape.Dash:
                DrawPrismFill(xl, yl, zl, xh, yh, zh, fill);
                break;
        }
    }

    /// <summary>
    /// Outlines the twelve edges of the box. The four edges parallel to z come from two GL_LINES
    /// batches, and the two z faces come from closed loops.
    /// </summary>
    static void DrawBoxOutline2(float xl, float yl, float zl, float xh, float yh, float zh, Line line)
    {
        if (line is NoLine) return;

        ApplyLineStyle(line);

        // Four vertices in GL_LINES make two segments: (xl,yl,zl)-(xl,yl,zh) and
        // (xl,yh,zh)-(xl,yh,zl), the z-edges on the xl side. The next batch does the same on the
        // xh side.
        OpenGlNative.glBegin(MarkerGlLines);

        OpenGlNative.glVertex3f(xl, yl, zl);
        OpenGlNative.glVertex3f(xl, yl, zh);
        OpenGlNative.glVertex3f(xl, yh, zh);
        OpenGlNative.glVertex3f(xl, yh, zl);

        OpenGlNative.glEnd();

        OpenGlNative.glBegin(MarkerGlLines);

        OpenGlNative.glVertex3f(xh, yl, zh);
        OpenGlNative.glVertex3f(xh, yl, zl);
        OpenGlNative.glVertex3f(xh, yh, zl);
        OpenGlNative.glVertex3f(xh, yh, zh);

        OpenGlNative.glEnd();

        // A loop around the zh face closes its four edges, and the next loop does the same for the
        // zl face.
        OpenGlNative.glBegin(MarkerGlLineLoop);

        OpenGlNative.glVertex3f(xh, yl, zh);
        OpenGlNative.glVertex3f(xl, yl, zh);
        OpenGlNative.glVertex3f(xl, yh, zh);
        OpenGlNative.glVertex3f(xh, yh, zh);

        OpenGlNative.glEnd();

        OpenGlNative.glBegin(MarkerGlLineLoop);

        OpenGlNative.glVertex3f(xl, yl, zl);
        OpenGlNative.glVertex3f(xh, yl, zl);
        OpenGlNative.glVertex3f(xh, yh, zl);
        OpenGlNative.glVertex3f(xl, yh, zl);

        OpenGlNative.glEnd();
    }

    /// <summary>
    /// Fills the six faces of the box as one GL_QUADS batch with flat normals. Color and texture
    /// coordinate depend only on a vertex's x and y corner, so every face shows the same xy
    /// gradient of the fill. Vertices that differ only in z get the same values.
    /// </summary>
    static void DrawBoxFill(float xl, float yl, float zl, float xh, float yh, float zh, Fill fill)
    {
        if (fill is NoFill) return;

        ApplyFillStyle(fill);

        // Samples the fill at the four corners of the footprint. The name suffix gives the
        // normalized x and y, so cx1_y0 is the color at the right-hand, low-y corner.
        Color cx0_y0 = GetFillColorAt(fill, 0, 0);
        Color cx0_y1 = GetFillColorAt(fill, 0, 1);
        Color cx1_y0 = GetFillColorAt(fill, 1, 0);
        Color cx1_y1 = GetFillColorAt(fill, 1, 1);

        // Texture coordinates run over the whole 0..1 range across the footprint, mapping xl to 0
        // and xh to 1, and likewise for y.
        float tx0 = 0, tx1 = 1;
        float ty0 = 0, ty1 = 1;

        OpenGlNative.glBegin(MarkerGlQuads);

        // Faces come in the order -x, +x, -y, +y, -z, +z. A normal set here stays current for the
        // following four vertices until the next glNormal3f call.
        OpenGlNative.glNormal3f(-1, +0, +0);
        OpenGlNative.glColor4ub(cx0_y0.R, cx0_y0.G, cx0_y0.B, cx0_y0.A); OpenGlNative.glTexCoord2f(tx0, ty0); OpenGlNative.glVertex3f(xl, yl, zl);
        OpenGlNative.glColor4ub(cx0_y0.R, cx0_y0.G, cx0_y0.B, cx0_y0.A); OpenGlNative.glTexCoord2f(tx0, ty0); OpenGlNative.glVertex3f(xl, yl, zh);
        OpenGlNative.glColor4ub(cx0_y1.R, cx0_y1.G, cx0_y1.B, cx0_y1.A); OpenGlNative.glTexCoord2f(tx0, ty1); OpenGlNative.glVertex3f(xl, yh, zh);
        OpenGlNative.glColor4ub(cx0_y1.R, cx0_y1.G, cx0_y1.B, cx0_y1.A); OpenGlNative.glTexCoord2f(tx0, ty1); OpenGlNative.glVertex3f(xl, yh, zl);
        OpenGlNative.glNormal3f(+1, +0, +0);
        OpenGlNative.glColor4ub(cx1_y0.R, cx1_y0.G, cx1_y0.B, cx1_y0.A); OpenGlNative.glTexCoord2f(tx1, ty0); OpenGlNative.glVertex3f(xh, yl, zh);
        OpenGlNative.glColor4ub(cx1_y0.R, cx1_y0.G, cx1_y0.B, cx1_y0.A); OpenGlNative.glTexCoord2f(tx1, ty0); OpenGlNative.glVertex3f(xh, yl, zl);
        OpenGlNative.glColor4ub(cx1_y1.R, cx1_y1.G, cx1_y1.B, cx1_y1.A); OpenGlNative.glTexCoord2f(tx1, ty1); OpenGlNative.glVertex3f(xh, yh, zl);
        OpenGlNative.glColor4ub(cx1_y1.R, cx1_y1.G, cx1_y1.B, cx1_y1.A); OpenGlNative.glTexCoord2f(tx1, ty1); OpenGlNative.glVertex3f(xh, yh, zh);

        OpenGlNative.glNormal3f(+0, -1, +0);
        OpenGlNative.glColor4ub(cx0_y0.R, cx0_y0.G, cx0_y0.B, cx0_y0.A); OpenGlNative.glTexCoord2f(tx0, ty0); OpenGlNative.glVertex3f(xl, yl, zl);
        OpenGlNative.glColor4ub(cx1_y0.R, cx1_y0.G, cx1_y0.B, cx1_y0.A); OpenGlNative.glTexCoord2f(tx1, ty0); OpenGlNative.glVertex3f(xh, yl, zl);
        OpenGlNative.glColor4ub(cx1_y0.R, cx1_y0.G, cx1_y0.B, cx1_y0.A); OpenGlNative.glTexCoord2f(tx1, ty0); OpenGlNative.glVertex3f(xh, yl, zh);
        OpenGlNative.glColor4ub(cx0_y0.R, cx0_y0.G, cx0_y0.B, cx0_y0.A); OpenGlNative.glTexCoord2f(tx0, ty0); OpenGlNative.glVertex3f(xl, yl, zh);
        OpenGlNative.glNormal3f(+0, +1, +0);
        OpenGlNative.glColor4ub(cx0_y1.R, cx0_y1.G, cx0_y1.B, cx0_y1.A); OpenGlNative.glTexCoord2f(tx0, ty1); OpenGlNative.glVertex3f(xl, yh, zh);
        OpenGlNative.glColor4ub(cx1_y1.R, cx1_y1.G, cx1_y1.B, cx1_y1.A); OpenGlNative.glTexCoord2f(tx1, ty1); OpenGlNative.glVertex3f(xh, yh, zh);
        OpenGlNative.glColor4ub(cx1_y1.R, cx1_y1.G, cx1_y1.B, cx1_y1.A); OpenGlNative.glTexCoord2f(tx1, ty1); OpenGlNative.glVertex3f(xh, yh, zl);
        OpenGlNative.glColor4ub(cx0_y1.R, cx0_y1.G, cx0_y1.B, cx0_y1.A); OpenGlNative.glTexCoord2f(tx0, ty1); OpenGlNative.glVertex3f(xl, yh, zl);
        // The two caps on the z bounds come last. Their corners carry all four sampled colors, so
        // the full gradient appears on the caps.
        OpenGlNative.glNormal3f(+0, +0, -1);
        OpenGlNative.glColor4ub(cx1_y0.R, cx1_y0.G, cx1_y0.B, cx1_y0.A); OpenGlNative.glTexCoord2f(tx1, ty0); OpenGlNative.glVertex3f(xh, yl, zl);
        OpenGlNative.glColor4ub(cx0_y0.R, cx0_y0.G, cx0_y0.B, cx0_y0.A); OpenGlNative.glTexCoord2f(tx0, ty0); OpenGlNative.glVertex3f(xl, yl, zl);
        OpenGlNative.glColor4ub(cx0_y1.R, cx0_y1.G, cx0_y1.B, cx0_y1.A); OpenGlNative.glTexCoord2f(tx0, ty1); OpenGlNative.glVertex3f(xl, yh, zl);
        OpenGlNative.glColor4ub(cx1_y1.R, cx1_y1.G, cx1_y1.B, cx1_y1.A); OpenGlNative.glTexCoord2f(tx1, ty1); OpenGlNative.glVertex3f(xh, yh, zl);
        OpenGlNative.glNormal3f(+0, +0, +1);
        OpenGlNative.glColor4ub(cx0_y0.R, cx0_y0.G, cx0_y0.B, cx0_y0.A); OpenGlNative.glTexCoord2f(tx0, ty0); OpenGlNative.glVertex3f(xl, yl, zh);
        OpenGlNative.glColor4ub(cx1_y0.R, cx1_y0.G, cx1_y0.B, cx1_y0.A); OpenGlNative.glTexCoord2f(tx1, ty0); OpenGlNative.glVertex3f(xh, yl, zh);
        OpenGlNative.glColor4ub(cx1_y1.R, cx1_y1.G, cx1_y1.B, cx1_y1.A); OpenGlNative.glTexCoord2f(tx1, ty1); OpenGlNative.glVertex3f(xh, yh, zh);
        OpenGlNative.glColor4ub(cx0_y1.R, cx0_y1.G, cx0_y1.B, cx0_y1.A); OpenGlNative.glTexCoord2f(tx0, ty1); OpenGlNative.glVertex3f(xl, yh, zh);
        OpenGlNative.glEnd();
    }

    /// <summary>
    /// Outlines a diamond prism whose vertices sit at the midpoints of the footprint's four sides:
    /// four edges parallel to z plus a closed loop on each z bound. It traces the same shape that
    /// DrawDiamondFill fills.
    /// </summary>
    static void DrawBoxMidlines(float xl, float yl, float zl, float xh, float yh, float zh, Line line)
    {
        if (line is NoLine) return;

        // Midpoints of the footprint. For xl = 0 and xh = 10, xm = 5, so the bottom vertex is (5,
        // yl).
        float xm = (xl + xh) / 2;
        float ym = (yl + yh) / 2;

        ApplyLineStyle(line);

        // Four pairs in GL_LINES give the four z-edges at the bottom, right, top and left
        // midpoints.
        OpenGlNative.glBegin(MarkerGlLines);

        OpenGlNative.glVertex3f(xm, yl, zl);
        OpenGlNative.glVertex3f(xm, yl, zh);
        OpenGlNative.glVertex3f(xh, ym, zl);
        OpenGlNative.glVertex3f(xh, ym, zh);
        OpenGlNative.glVertex3f(xm, yh, zl);
        OpenGlNative.glVertex3f(xm, yh, zh);
        OpenGlNative.glVertex3f(xl, ym, zl);
        OpenGlNative.glVertex3f(xl, ym, zh);

        OpenGlNative.glEnd();

        // Loop on the zl face running bottom, left, top, right. The zh loop below runs the other
        // way round, which does not matter for lines.
        OpenGlNative.glBegin(MarkerGlLineLoop);

        OpenGlNative.glVertex3f(xm, yl, zl);
        OpenGlNative.glVertex3f(xl, ym, zl);
        OpenGlNative.glVertex3f(xm, yh, zl);
        OpenGlNative.glVertex3f(xh, ym, zl);

        OpenGlNative.glEnd();

        OpenGlNative.glBegin(MarkerGlLineLoop);

        OpenGlNative.glVertex3f(xm, yl, zh);
        OpenGlNative.glVertex3f(xh, ym, zh);
        OpenGlNative.glVertex3f(xm, yh, zh);
        OpenGlNative.glVertex3f(xl, ym, zh);

        OpenGlNative.glEnd();
    }

    /// <summary>
    /// Fills a diamond prism through the side midpoints (xm,yl), (xh,ym), (xm,yh) and (xl,ym). It
    /// draws four slanted side quads and two cap quads in a single GL_QUADS batch.
    /// </summary>
    static void DrawDiamondFill(float xl, float yl, float zl, float xh, float yh, float zh, Fill fill)
    {
        if (fill is NoFill) return;

        ApplyFillStyle(fill);

        float xm = (xl + xh) / 2;
        float ym = (yl + yh) / 2;

        // r is 1/sqrt(2), about 0.7071, so a normal (±r, ±r, 0) has length 1 (0.7071² × 2 = 1). It
        // points along a 45° diagonal, which matches the slanted sides when the x and y spans are
        // equal.
        float r = (float)(1 / Math.Sqrt(2));

        // Samples the fill at the four diamond vertices: the bottom (0.5, 0), top (0.5, 1), left
        // (0, 0.5) and right (1, 0.5) midpoints. The texture coordinates tx0..tx2 and ty0..ty2
        // reuse the same 0, 0.5 and 1 positions.
        Color c0 = GetFillColorAt(fill, 0.5f, 0.0f);
        Color c1 = GetFillColorAt(fill, 0.5f, 1.0f);
        Color cx0 = GetFillColorAt(fill, 0.0f, 0.5f);
        Color cx1 = GetFillColorAt(fill, 1.0f, 0.5f);

        float tx0 = 0.0f;
        float tx1 = 0.5f;
        float tx2 = 1.0f;
        float ty0 = 0.0f;
        float ty1 = 0.5f;
        float ty2 = 1.0f;

        OpenGlNative.glBegin(MarkerGlQuads);

        // The sides run bottom-right, top-right, top-left and bottom-left. Each side has one
        // diagonal normal, and its two vertex pairs share the color of their diamond vertex.
        OpenGlNative.glNormal3f(+r, -r, +0);
        OpenGlNative.glColor4ub(c0.R, c0.G, c0.B, c0.A); OpenGlNative.glTexCoord2f(tx1, ty0); OpenGlNative.glVertex3f(xm, yl, zh);
        OpenGlNative.glColor4ub(c0.R, c0.G, c0.B, c0.A); OpenGlNative.glTexCoord2f(tx1, ty0); OpenGlNative.glVertex3f(xm, yl, zl);
        OpenGlNative.glColor4ub(cx1.R, cx1.G, cx1.B, cx1.A); OpenGlNative.glTexCoord2f(tx2, ty1); OpenGlNative.glVertex3f(xh, ym, zl);
        OpenGlNative.glColor4ub(cx1.R, cx1.G, cx1.B, cx1.A); OpenGlNative.glTexCoord2f(tx2, ty1); OpenGlNative.glVertex3f(xh, ym, zh);
        OpenGlNative.glNormal3f(+r, +r, +0);
        OpenGlNative.glColor4ub(cx1.R, cx1.G, cx1.B, cx1.A); OpenGlNative.glTexCoord2f(tx2, ty1); OpenGlNative.glVertex3f(xh, ym, zh);
        OpenGlNative.glColor4ub(cx1.R, cx1.G, cx1.B, cx1.A); OpenGlNative.glTexCoord2f(tx2, ty1); OpenGlNative.glVertex3f(xh, ym, zl);
        OpenGlNative.glColor4ub(c1.R, c1.G, c1.B, c1.A); OpenGlNative.glTexCoord2f(tx1, ty2); OpenGlNative.glVertex3f(xm, yh, zl);
        OpenGlNative.glColor4ub(c1.R, c1.G, c1.B, c1.A); OpenGlNative.glTexCoord2f(tx1, ty2); OpenGlNative.glVertex3f(xm, yh, zh);
        OpenGlNative.glNormal3f(-r, +r, +0);
        OpenGlNative.glColor4ub(c1.R, c1.G, c1.B, c1.A); OpenGlNative.glTexCoord2f(tx1, ty2); OpenGlNative.glVertex3f(xm, yh, zh);
        OpenGlNative.glColor4ub(c1.R, c1.G, c1.B, c1.A); OpenGlNative.glTexCoord2f(tx1, ty2); OpenGlNative.glVertex3f(xm, yh, zl);
        OpenGlNative.glColor4ub(cx0.R, cx0.G, cx0.B, cx0.A); OpenGlNative.glTexCoord2f(tx0, ty1); OpenGlNative.glVertex3f(xl, ym, zl);
        OpenGlNative.glColor4ub(cx0.R, cx0.G, cx0.B, cx0.A); OpenGlNative.glTexCoord2f(tx0, ty1); OpenGlNative.glVertex3f(xl, ym, zh);
        OpenGlNative.glNormal3f(-r, -r, +0);
        OpenGlNative.glColor4ub(cx0.R, cx0.G, cx0.B, cx0.A); OpenGlNative.glTexCoord2f(tx0, ty1); OpenGlNative.glVertex3f(xl, ym, zh);
        OpenGlNative.glColor4ub(cx0.R, cx0.G, cx0.B, cx0.A); OpenGlNative.glTexCoord2f(tx0, ty1); OpenGlNative.glVertex3f(xl, ym, zl);
        OpenGlNative.glColor4ub(c0.R, c0.G, c0.B, c0.A); OpenGlNative.glTexCoord2f(tx1, ty0); OpenGlNative.glVertex3f(xm, yl, zl);
        OpenGlNative.glColor4ub(c0.R, c0.G, c0.B, c0.A); OpenGlNative.glTexCoord2f(tx1, ty0); OpenGlNative.glVertex3f(xm, yl, zh);
        // The caps reuse the four diamond vertices in order on each z bound, with flat -z and +z
        // normals.
        OpenGlNative.glNormal3f(+0, +0, -1);
        OpenGlNative.glColor4ub(c0.R, c0.G, c0.B, c0.A); OpenGlNative.glTexCoord2f(tx1, ty0); OpenGlNative.glVertex3f(xm, yl, zl);
        OpenGlNative.glColor4ub(cx0.R, cx0.G, cx0.B, cx0.A); OpenGlNative.glTexCoord2f(tx0, ty1); OpenGlNative.glVertex3f(xl, ym, zl);
        OpenGlNative.glColor4ub(c1.R, c1.G, c1.B, c1.A); OpenGlNative.glTexCoord2f(tx1, ty2); OpenGlNative.glVertex3f(xm, yh, zl);
        OpenGlNative.glColor4ub(cx1.R, cx1.G, cx1.B, cx1.A); OpenGlNative.glTexCoord2f(tx2, ty1); OpenGlNative.glVertex3f(xh, ym, zl);
        OpenGlNative.glNormal3f(+0, +0, +1);
        OpenGlNative.glColor4ub(c0.R, c0.G, c0.B, c0.A); OpenGlNative.glTexCoord2f(tx1, ty0); OpenGlNative.glVertex3f(xm, yl, zh);
        OpenGlNative.glColor4ub(cx1.R, cx1.G, cx1.B, cx1.A); OpenGlNative.glTexCoord2f(tx2, ty1); OpenGlNative.glVertex3f(xh, ym, zh);
        OpenGlNative.glColor4ub(c1.R, c1.G, c1.B, c1.A); OpenGlNative.glTexCoord2f(tx1, ty2); OpenGlNative.glVertex3f(xm, yh, zh);
        OpenGlNative.glColor4ub(cx0.R, cx0.G, cx0.B, cx0.A); OpenGlNative.glTexCoord2f(tx0, ty1); OpenGlNative.glVertex3f(xl, ym, zh);

        OpenGlNative.glEnd();
    }

    /// <summary>
    /// Outlines a triangular prism with its base along yl from xl to xh and its apex at (xm, yh).
    /// It draws three z-edges plus a three-vertex loop on each z bound.
    /// </summary>
    static void DrawTriangleOutline(float xl, float yl, float zl, float xh, float yh, float zh, Line line)
    {
        if (line is NoLine) return;

        float xm = (xl + xh) / 2;

        ApplyLineStyle(line);

        // Six vertices in GL_LINES give three z-edges: the two base corners and the apex.
        OpenGlNative.glBegin(MarkerGlLines);

        OpenGlNative.glVertex3f(xl, yl, zl);
        OpenGlNative.glVertex3f(xl, yl, zh);
        OpenGlNative.glVertex3f(xh, yl, zl);
        OpenGlNative.glVertex3f(xh, yl, zh);
        OpenGlNative.glVertex3f(xm, yh, zl);
        OpenGlNative.glVertex3f(xm, yh, zh);

        OpenGlNative.glEnd();

        // A closed triangle on the zl face, with a matching one on zh below.
        OpenGlNative.glBegin(MarkerGlLineLoop);

        OpenGlNative.glVertex3f(xh, yl, zl);
        OpenGlNative.glVertex3f(xl, yl, zl);
        OpenGlNative.glVertex3f(xm, yh, zl);

        OpenGlNative.glEnd();

        OpenGlNative.glBegin(MarkerGlLineLoop);

        OpenGlNative.glVertex3f(xl, yl, zh);
        OpenGlNative.glVertex3f(xh, yl, zh);
        OpenGlNative.glVertex3f(xm, yh, zh);

        OpenGlNative.glEnd();
    }

    /// <summary>
    /// Fills the triangular prism in two batches. The rectangular faces (base and two slants) go in
    /// one GL_QUADS batch, and the triangular caps go in one GL_TRIANGLES batch, because GL_QUADS
    /// needs four vertices per face.
    /// </summary>
    static void DrawTriangleFill(float xl, float yl, float zl, float xh, float yh, float zh, Fill fill)
    {
        if (fill is NoFill) return;

        ApplyFillStyle(fill);

        float xm = (xl + xh) / 2;

        float r = (float)(1 / Math.Sqrt(2));

        // Colors come from the two base corners (0,0) and (1,0) and from the apex at (0.5,1). The
        // apex color is the one named cx1_y1.
        Color cx0_y0 = GetFillColorAt(fill, 0, 0);
        Color cx1_y0 = GetFillColorAt(fill, 1, 0);
        Color cx1_y1 = GetFillColorAt(fill, 0.5f, 1);

        float tx0 = 0.0f;
        float tx1 = 0.5f;
        float tx2 = 1.0f;
        float ty0 = 0.0f;
        float ty1 = 1.0f;

        OpenGlNative.glBegin(MarkerGlQuads);

        // The base face lies on yl with normal -y. The slanted faces that follow use the unit
        // diagonal normals (+r,+r) and (-r,+r).
        OpenGlNative.glNormal3f(+0, -1, +0);
        OpenGlNative.glColor4ub(cx0_y0.R, cx0_y0.G, cx0_y0.B, cx0_y0.A); OpenGlNative.glTexCoord2f(tx0, ty0); OpenGlNative.glVertex3f(xl, yl, zl);
        OpenGlNative.glColor4ub(cx1_y0.R, cx1_y0.G, cx1_y0.B, cx1_y0.A); OpenGlNative.glTexCoord2f(tx2, ty0); OpenGlNative.glVertex3f(xh, yl, zl);
        OpenGlNative.glColor4ub(cx1_y0.R, cx1_y0.G, cx1_y0.B, cx1_y0.A); OpenGlNative.glTexCoord2f(tx2, ty0); OpenGlNative.glVertex3f(xh, yl, zh);
        OpenGlNative.glColor4ub(cx0_y0.R, cx0_y0.G, cx0_y0.B, cx0_y0.A); OpenGlNative.glTexCoord2f(tx0, ty0); OpenGlNative.glVertex3f(xl, yl, zh);
        OpenGlNative.glNormal3f(+r, +r, +0);
        OpenGlNative.glColor4ub(cx1_y0.R, cx1_y0.G, cx1_y0.B, cx1_y0.A); OpenGlNative.glTexCoord2f(tx2, ty0); OpenGlNative.glVertex3f(xh, yl, zh);
        OpenGlNative.glColor4ub(cx1_y0.R, cx1_y0.G, cx1_y0.B, cx1_y0.A); OpenGlNative.glTexCoord2f(tx2, ty0); OpenGlNative.glVertex3f(xh, yl, zl);
        OpenGlNative.glColor4ub(cx1_y1.R, cx1_y1.G, cx1_y1.B, cx1_y1.A); OpenGlNative.glTexCoord2f(tx1, ty1); OpenGlNative.glVertex3f(xm, yh, zl);
        OpenGlNative.glColor4ub(cx1_y1.R, cx1_y1.G, cx1_y1.B, cx1_y1.A); OpenGlNative.glTexCoord2f(tx1, ty1); OpenGlNative.glVertex3f(xm, yh, zh);
        OpenGlNative.glNormal3f(-r, +r, +0);
        OpenGlNative.glColor4ub(cx0_y0.R, cx0_y0.G, cx0_y0.B, cx0_y0.A); OpenGlNative.glTexCoord2f(tx0, ty0); OpenGlNative.glVertex3f(xl, yl, zl);
        OpenGlNative.glColor4ub(cx0_y0.R, cx0_y0.G, cx0_y0.B, cx0_y0.A); OpenGlNative.glTexCoord2f(tx0, ty0); OpenGlNative.glVertex3f(xl, yl, zh);
        OpenGlNative.glColor4ub(cx1_y1.R, cx1_y1.G, cx1_y1.B, cx1_y1.A); OpenGlNative.glTexCoord2f(tx1, ty1); OpenGlNative.glVertex3f(xm, yh, zh);
        OpenGlNative.glColor4ub(cx1_y1.R, cx1_y1.G, cx1_y1.B, cx1_y1.A); OpenGlNative.glTexCoord2f(tx1, ty1); OpenGlNative.glVertex3f(xm, yh, zl);
        OpenGlNative.glEnd();

        // The caps at zl and zh use -z and +z normals. Each cap reuses the base corners and apex
        // with the same colors and texture coordinates as the side quads.
        OpenGlNative.glBegin(MarkerGlTriangles);
        OpenGlNative.glNormal3f(+0, +0, -1);
        OpenGlNative.glColor4ub(cx1_y0.R, cx1_y0.G, cx1_y0.B, cx1_y0.A); OpenGlNative.glTexCoord2f(tx2, ty0); OpenGlNative.glVertex3f(xh, yl, zl);
        OpenGlNative.glColor4ub(cx0_y0.R, cx0_y0.G, cx0_y0.B, cx0_y0.A); OpenGlNative.glTexCoord2f(tx0, ty0); OpenGlNative.glVertex3f(xl, yl, zl);
        OpenGlNative.glColor4ub(cx1_y1.R, cx1_y1.G, cx1_y1.B, cx1_y1.A); OpenGlNative.glTexCoord2f(tx1, ty1); OpenGlNative.glVertex3f(xm, yh, zl);
        OpenGlNative.glNormal3f(+0, +0, +1);
        OpenGlNative.glColor4ub(cx0_y0.R, cx0_y0.G, cx0_y0.B, cx0_y0.A); OpenGlNative.glTexCoord2f(tx0, ty0); OpenGlNative.glVertex3f(xl, yl, zh);
        OpenGlNative.glColor4ub(cx1_y0.R, cx1_y0.G, cx1_y0.B, cx1_y0.A); OpenGlNative.glTexCoord2f(tx2, ty0); OpenGlNative.glVertex3f(xh, yl, zh);
        OpenGlNative.glColor4ub(cx1_y1.R, cx1_y1.G, cx1_y1.B, cx1_y1.A); OpenGlNative.glTexCoord2f(tx1, ty1); OpenGlNative.glVertex3f(xm, yh, zh);
        OpenGlNative.glEnd();
    }

    /// <summary>
    /// Outlines the two circular rims of a cylinder centered in the footprint, one on each z bound.
    /// No lines join the rims along z.
    /// </summary>
    static void DrawCircleOutline(float xl, float yl, float zl, float xh, float yh, float zh, Line line)
    {
        if (line is NoLine) return;

        float xm = (xl + xh) / 2;
        float ym = (yl + yh) / 2;

        // The radius is half the smaller span, so the circle fits inside the footprint. A box 10
        // wide and 6 tall gives a radius of 3, and the circle does not reach xl or xh.
        float radius = Math.Min(xh - xl, yh - yl) / 2;

        ApplyLineStyle(line);

        // Segment i spans the angles 2πi/CircleSegments to 2π(i+1)/CircleSegments. The last
        // segment ends at 2π, which closes the circle.
        for (int i = 0; i < CircleSegments; i++)
        {
            double ta = 2 * Math.PI * i / CircleSegments;
            float x1 = xm + radius * (float)Math.Cos(ta);
            float y1 = ym + radius * (float)Math.Sin(ta);

            double tb = 2 * Math.PI * (i + 1) / CircleSegments;
            float x2 = xm + radius * (float)Math.Cos(tb);
            float y2 = ym + radius * (float)Math.Sin(tb);

            // Each segment is its own GL_LINES batch with two pairs: the chord on the zl rim and
            // the same chord on the zh rim.
            OpenGlNative.glBegin(MarkerGlLines);
            OpenGlNative.glVertex3f(x1, y1, zl);
            OpenGlNative.glVertex3f(x2, y2, zl);

            OpenGlNative.glVertex3f(x1, y1, zh);
            OpenGlNative.glVertex3f(x2, y2, zh);
            OpenGlNative.glEnd();
        }
    }

    /// <summary>
    /// Fills a cylinder as CircleSegments wedges. Each wedge adds one side quad and two cap
    /// triangles around the center (xm, ym), in separate batches per wedge.
    /// </summary>
    static void DrawCircleFill(float xl, float yl, float zl, float xh, float yh, float zh, Fill fill)
    {
        if (fill is NoFill) return;

        ApplyFillStyle(fill);

        float xm = (xl + xh) / 2;
        float ym = (yl + yh) / 2;

        float radius = Math.Min(xh - xl, yh - yl) / 2;

        // Color and texture coordinates are derived per wedge from its two edge angles, so
        // adjacent wedges agree where they meet.
        for (int i = 0; i < CircleSegments; i++)
        {
            double ta = 2 * Math.PI * i / CircleSegments;
            double tb = 2 * Math.PI * (i + 1) / CircleSegments;
            // x1,y1 and x2,y2 are unit-circle points. They serve directly as the unit outward
            // normals of the side, and through (v + 1) / 2 as 0..1 positions. For example, angle 0
            // gives (1, 0), which maps to (1, 0.5).
            float x1 = (float)Math.Cos(ta);
            float x2 = (float)Math.Cos(tb);
            float y1 = (float)Math.Sin(ta);
            float y2 = (float)Math.Sin(tb);

            float xe1 = xm + radius * x1;
            float xe2 = xm + radius * x2;
            float ye1 = ym + radius * y1;
            float ye2 = ym + radius * y2;

            // The center color, at (0.5, 0.5), is sampled again in every iteration. The rim colors
            // come from the normalized rim positions, not from the actual radius, so the whole
            // 0..1 range is used even when the circle is narrower than the box.
            Color cx0_y0 = GetFillColorAt(fill, 0.5f, 0.5f);
            Color cx0_y1 = GetFillColorAt(fill, (x1 + 1) / 2, (y1 + 1) / 2);
            Color cx1_y1 = GetFillColorAt(fill, (x2 + 1) / 2, (y2 + 1) / 2);

            float tx0 = 0.5f;
            float tx1 = (x1 + 1) / 2;
            float tx2 = (x2 + 1) / 2;
            float ty0 = 0.5f;
            float ty1 = (y1 + 1) / 2;
            float ty2 = (y2 + 1) / 2;

            // Patch - Side.
            OpenGlNative.glBegin(MarkerGlQuads);
            // A normal per rim edge, instead of one per face, lets the lighting vary smoothly
            // around the cylinder.
            OpenGlNative.glNormal3f(x1, y1, +0);
            OpenGlNative.glColor4ub(cx0_y1.R, cx0_y1.G, cx0_y1.B, cx0_y1.A); OpenGlNative.glTexCoord2f(tx1, ty1); OpenGlNative.glVertex3f(xe1, ye1, zh);
            // This vertex sets no color or texture coordinate of its own. It inherits them from
            // the call just above, because both are current OpenGL state, so moving or removing
            // that call changes this vertex too.
            OpenGlNative.glVertex3f(xe1, ye1, zl);
            OpenGlNative.glNormal3f(x2, y2, +0);
            OpenGlNative.glColor4ub(cx1_y1.R, cx1_y1.G, cx1_y1.B, cx1_y1.A); OpenGlNative.glTexCoord2f(tx2, ty2); OpenGlNative.glVertex3f(xe2, ye2, zl);
            OpenGlNative.glVertex3f(xe2, ye2, zh);
            OpenGlNative.glEnd();

            // Patch - Bottom and top.
            OpenGlNative.glBegin(MarkerGlTriangles);
            // The bottom triangle goes center, e2, e1 and the top goes center, e1, e2. As the
            // angle increases, each cap is therefore counter-clockwise when viewed from the side
            // its normal points to.
            OpenGlNative.glNormal3f(+0, +0, -1);
            OpenGlNative.glColor4ub(cx0_y0.R, cx0_y0.G, cx0_y0.B, cx0_y0.A); OpenGlNative.glTexCoord2f(tx0, ty0); OpenGlNative.glVertex3f(xm, ym, zl);
            OpenGlNative.glColor4ub(cx1_y1.R, cx1_y1.G, cx1_y1.B, cx1_y1.A); OpenGlNative.glTexCoord2f(tx2, ty2); OpenGlNative.glVertex3f(xe2, ye2, zl);
            OpenGlNative.glColor4ub(cx0_y1.R, cx0_y1.G, cx0_y1.B, cx0_y1.A); OpenGlNative.glTexCoord2f(tx1, ty1); OpenGlNative.glVertex3f(xe1, ye1, zl);
            OpenGlNative.glNormal3f(+0, +0, +1);
            OpenGlNative.glColor4ub(cx0_y0.R, cx0_y0.G, cx0_y0.B, cx0_y0.A); OpenGlNative.glTexCoord2f(tx0, ty0); OpenGlNative.glVertex3f(xm, ym, zh);
            OpenGlNative.glColor4ub(cx0_y1.R, cx0_y1.G, cx0_y1.B, cx0_y1.A); OpenGlNative.glTexCoord2f(tx1, ty1); OpenGlNative.glVertex3f(xe1, ye1, zh);
            OpenGlNative.glColor4ub(cx1_y1.R, cx1_y1.G, cx1_y1.B, cx1_y1.A); OpenGlNative.glTexCoord2f(tx2, ty2); OpenGlNative.glVertex3f(xe2, ye2, zh);
            OpenGlNative.glEnd();
        }
    }

    /// <summary>
    /// Draws a flat plus sign: one horizontal and one vertical segment through the footprint's
    /// center, both on the middle z plane and not extruded.
    /// </summary>
    static void DrawPlusOutline(float xl, float yl, float zl, float xh, float yh, float zh, Line line)
    {
        if (line is NoLine) return;

        ApplyLineStyle(line);

        float xm = (xl + xh) / 2;
        float ym = (yl + yh) / 2;
        // zm is the z midpoint. For zl = 2 and zh = 6 it is 4, so the two lines lie halfway
        // between the z bounds.
        float zm = (zl + zh) / 2;

        OpenGlNative.glBegin(MarkerGlLines);

        OpenGlNative.glVertex3f(xl, ym, zm);
        OpenGlNative.glVertex3f(xh, ym, zm);

        OpenGlNative.glVertex3f(xm, yl, zm);
        OpenGlNative.glVertex3f(xm, yh, zm);

        OpenGlNative.glEnd();
    }

    static void DrawPlusFill(float xl, float yl, float zl, float xh, float yh, float zh, Fill fill)
    {
    }

    /// <summary>
    /// Outlines an extruded plus-shaped polygon with 12 corners. It draws the polygon on both z
    /// bounds and joins the matching corners with 12 edges along z.
    /// </summary>
    static void DrawCrossOutline(float xl, float yl, float zl, float xh, float yh, float zh, Line line)
    {
        if (line is NoLine) return;

        ApplyLineStyle(line);

        // The arms span from 30% to 70% of each extent. Keeping rinv equal to 1 - ratio keeps the
        // arms centered; arm width is 0.4 of the span.
        float ratio = 0.3f;
        float rinv = 0.7f;

        float xr = xh - xl;
        float yr = yh - yl;

        // For x and y both running 0..10, xo = yo = 3 and xoe = yoe = 7. The loop then runs (0,3),
        // (3,3), (3,0), (7,0), (7,3), (10,3), (10,7), (7,7), (7,10), (3,10), (3,7), (0,7).
        float xo = xl + ratio * xr;
        float yo = yl + ratio * yr;

        float xoe = xl + rinv * xr;
        float yoe = yl + rinv * yr;

        // The same 12-corner sequence is drawn on zl here and on zh below. Both lists must stay in
        // the same order so the z-edges that follow join matching corners.
        OpenGlNative.glBegin(MarkerGlLineLoop);
        OpenGlNative.glVertex3f(xl, yo, zl);
        OpenGlNative.glVertex3f(xo, yo, zl);
        OpenGlNative.glVertex3f(xo, yl, zl);
        OpenGlNative.glVertex3f(xoe, yl, zl);
        OpenGlNative.glVertex3f(xoe, yo, zl);
        OpenGlNative.glVertex3f(xh, yo, zl);
        OpenGlNative.glVertex3f(xh, yoe, zl);
        OpenGlNative.glVertex3f(xoe, yoe, zl);
        OpenGlNative.glVertex3f(xoe, yh, zl);
        OpenGlNative.glVertex3f(xo, yh, zl);
        OpenGlNative.glVertex3f(xo, yoe, zl);
        OpenGlNative.glVertex3f(xl, yoe, zl);
        OpenGlNative.glEnd();

        OpenGlNative.glBegin(MarkerGlLineLoop);
        OpenGlNative.glVertex3f(xl, yo, zh);
        OpenGlNative.glVertex3f(xo, yo, zh);
        OpenGlNative.glVertex3f(xo, yl, zh);
        OpenGlNative.glVertex3f(xoe, yl, zh);
        OpenGlNative.glVertex3f(xoe, yo, zh);
        OpenGlNative.glVertex3f(xh, yo, zh);
        OpenGlNative.glVertex3f(xh, yoe, zh);
        OpenGlNative.glVertex3f(xoe, yoe, zh);
        OpenGlNative.glVertex3f(xoe, yh, zh);
        OpenGlNative.glVertex3f(xo, yh, zh);
        OpenGlNative.glVertex3f(xo, yoe, zh);
        OpenGlNative.glVertex3f(xl, yoe, zh);
        OpenGlNative.glEnd();

        // Twelve pairs in GL_LINES, one z-edge per polygon corner, listed in the same order as the
        // loops above.
        OpenGlNative.glBegin(MarkerGlLines);
        OpenGlNative.glVertex3f(xl, yo, zl);
        OpenGlNative.glVertex3f(xl, yo, zh);
        OpenGlNative.glVertex3f(xo, yo, zl);
        OpenGlNative.glVertex3f(xo, yo, zh);
        OpenGlNative.glVertex3f(xo, yl, zl);
        OpenGlNative.glVertex3f(xo, yl, zh);
        OpenGlNative.glVertex3f(xoe, yl, zl);
        OpenGlNative.glVertex3f(xoe, yl, zh);
        OpenGlNative.glVertex3f(xoe, yo, zl);
        OpenGlNative.glVertex3f(xoe, yo, zh);
        OpenGlNative.glVertex3f(xh, yo, zl);
        OpenGlNative.glVertex3f(xh, yo, zh);
        OpenGlNative.glVertex3f(xh, yoe, zl);
        OpenGlNative.glVertex3f(xh, yoe, zh);
        OpenGlNative.glVertex3f(xoe, yoe, zl);
        OpenGlNative.glVertex3f(xoe, yoe, zh);
        OpenGlNative.glVertex3f(xoe, yh, zl);
        OpenGlNative.glVertex3f(xoe, yh, zh);
        OpenGlNative.glVertex3f(xo, yh, zl);
        OpenGlNative.glVertex3f(xo, yh, zh);
        OpenGlNative.glVertex3f(xo, yoe, zl);
        OpenGlNative.glVertex3f(xo, yoe, zh);
        OpenGlNative.glVertex3f(xl, yoe, zl);
        OpenGlNative.glVertex3f(xl, yoe, zh);
        OpenGlNative.glEnd();
    }
}
