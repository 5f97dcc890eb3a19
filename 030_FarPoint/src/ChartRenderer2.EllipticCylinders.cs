/*
 * Emits OpenGL immediate-mode geometry for two 3D chart shapes: elliptic cylinders or frustums
 * running along the y or x axis, and slanted boxes whose top and base edges are straight lines
 * between two ends, extruded along z. Each method returns first on a NoFill or NoLine, then
 * applies the style through ApplyFillStyle or ApplyLineStyle, and puts the coordinates it relies
 * on in ascending order while moving per-end values (ratios, heights, end flags) with their ends.
 * It then sends vertices between glBegin and glEnd. Filled variants set a normal, a color from
 * GetFillColorAt or GetFillColorInRect, and a 0 to 1 texture coordinate before each vertex, so the
 * fill follows the surface. Curved shapes are cut into DefaultSegments angular slices, and each
 * slice draws its own side quad and cap triangles.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using FarPoint.Win.Chart;

static partial class ChartRenderer2
{
    /// <summary>
    /// OpenGL primitive modes passed to glBegin: 1 is GL_LINES (each vertex pair is one separate
    /// segment), 4 is GL_TRIANGLES (each three vertices form one triangle) and 7 is GL_QUADS (each
    /// four vertices form one quad).
    /// </summary>
    private const uint LinesPrimitive = 1;
    private const uint TrianglesPrimitive = 4;
    private const uint QuadsPrimitive = 7;

    #region RoundedBox
    /// <summary>
    /// Draw the rounded box in xz plane
    /// </summary>
    public static void DrawFilledEllipticCylinderY(float x1, float y1, float z1, float x2, float y2, float z2, float ratio1, float ratio2, Fill fill)
    {
        // Draws a solid along the y axis whose cross sections are ellipses in the xz plane,
        // inscribed in the box x1..x2, z1..z2 and scaled by ratio1 at y1 and ratio2 at y2; unequal
        // ratios give a tapered frustum.
        if (fill is NoFill) return;

        ApplyFillStyle(fill);

        // ApplyFillStyle runs before this check, so the fill style is set even when both ratios
        // are zero or negative and no geometry is sent.
        if (ratio1 <= 0 && ratio2 <= 0) return;

        if (x1 > x2)
        {
            float p = x1;
            x1 = x2;
            x2 = p;
        }

        // Swapping the y ends also swaps the ratios, so each ratio stays with its own end; the x
        // and z swaps need no pairing because a ratio scales both of those axes equally.
        if (y1 > y2)
        {
            float p = y1;
            y1 = y2;
            y2 = p;
            p = ratio1;
            ratio1 = ratio2;
            ratio2 = p;
        }

        if (z1 > z2)
        {
            float p = z1;
            z1 = z2;
            z2 = p;
        }

        // Ellipse center and semi-axes: a* belongs to the y1 end (ratio1) and b* to the y2 end
        // (ratio2). For example, x from 0 to 4 with ratio1 0.5 gives cx 2 and ax 1, so the bottom
        // ellipse spans x 1 to 3.
        float cx = (x2 + x1) / 2;
        float cz = (z1 + z2) / 2;
        float ax = ratio1 * (x2 - x1) / 2;
        float az = ratio1 * (z2 - z1) / 2;
        float bx = ratio2 * (x2 - x1) / 2;
        float bz = ratio2 * (z2 - z1) / 2;

        // Each pass draws one angular slice from ang1 to ang2; with N = DefaultSegments, slice i
        // covers i*360/N to (i+1)*360/N degrees, and the last slice ends at 2*PI so the surface
        // closes.
        for (int i = 0; i < DefaultSegments; i++)
        {
            double ang1 = i * 2 * System.Math.PI / DefaultSegments;
            double ang2 = (i + 1) * 2 * System.Math.PI / DefaultSegments;
            float ca = (float)System.Math.Cos(ang1);
            float cb = (float)System.Math.Cos(ang2);
            float sa = (float)System.Math.Sin(ang1);
            float sb = (float)System.Math.Sin(ang2);

            // Fill colors are sampled with the first coordinate running around the ellipse as (1 +
            // cos)/2, which maps cos from -1..1 onto 0..1 (angle 0 gives 1, PI gives 0). The
            // second coordinate is 0 at y1 and 1 at y2. c0 and c1 are the cap centers.
            Color c0 = GetFillColorAt(fill, 0.5f, 0f);
            Color c1 = GetFillColorAt(fill, 0.5f, 1f);
            Color ca0 = GetFillColorAt(fill, (1 + ca) / 2, 0f);
            Color ca1 = GetFillColorAt(fill, (1 + ca) / 2, 1f);
            Color cb0 = GetFillColorAt(fill, (1 + cb) / 2, 0f);
            Color cb1 = GetFillColorAt(fill, (1 + cb) / 2, 1f);

            // Texture coordinates use the same mapping as the colors: s follows the cosine and t
            // is 0 at y1 and 1 at y2.
            float ta0 = 0.5f;
            float ta1 = (1 + ca) / 2;
            float tb1 = (1 + cb) / 2;
            float sa0 = 0f;
            float sa1 = 1f;

            // Ring points: letter a or b picks the y1 or y2 ellipse, and suffix 0 or 1 picks angle
            // ang1 or ang2; z subtracts the sine, and the side normals below carry the same sign.
            float cxa0 = cx + ax * ca;
            float cxa1 = cx + ax * cb;
            float cxb0 = cx + bx * ca;
            float cxb1 = cx + bx * cb;
            float cza0 = cz - az * sa;
            float cza1 = cz - az * sb;
            float czb0 = cz - bz * sa;
            float czb1 = cz - bz * sb;

            // l1 and l2 scale the side normals at the two edges of a segment; the normal follows
            // the ellipse's shape taken from the box extents and has no y component.
            float l1 = (float)System.Math.Sqrt(System.Math.Pow((z2 - z1) * ca, 2) + System.Math.Pow((x2 - x1) * sa, 2));
            float l2 = (float)System.Math.Sqrt(System.Math.Pow((z2 - z1) * cb, 2) + System.Math.Pow((x2 - x1) * sb, 2));
            // The box extents do not depend on the ratios, so l1 and l2 stay nonzero even when
            // ratio1 equals ratio2.
            float c0x = (z2 - z1) * ca / l1; float c0y = 0;
            float c1x = (z2 - z1) * cb / l2;

            // The normal (dz*cos, 0, -dx*sin)/l is the outward normal of the ring x = cx + A*cos,
            // z = cz - B*sin with A:B = dx:dz. At angle 0 it is (1, 0, 0); at PI/2 it is (0, 0,
            // -1), matching the ring point at cz - B.
            float c0z = -((x2 - x1) * sa) / l1;
            float c1z = -((x2 - x1) * sb) / l2;


            // Side quad order: y1 ring at ang1, y1 ring at ang2, y2 ring at ang2, y2 ring at ang1.
            // Each vertex carries the normal of its own angle, so lighting can vary across the
            // slice.
            OpenGlNative.glBegin(QuadsPrimitive);

            OpenGlNative.glNormal3f(c0x, c0y, c0z);
            OpenGlNative.glColor4ub(ca0.R, ca0.G, ca0.B, ca0.A);
            OpenGlNative.glTexCoord2f(ta1, sa0);
            OpenGlNative.glVertex3f(cxa0, y1, cza0);

            OpenGlNative.glNormal3f(c1x, c0y, c1z);
            OpenGlNative.glColor4ub(cb0.R, cb0.G, cb0.B, cb0.A);
            OpenGlNative.glTexCoord2f(tb1, sa0);
            OpenGlNative.glVertex3f(cxa1, y1, cza1);

            OpenGlNative.glNormal3f(c1x, c0y, c1z);
            OpenGlNative.glColor4ub(cb1.R, cb1.G, cb1.B, cb1.A);
            OpenGlNative.glTexCoord2f(tb1, sa1);
            OpenGlNative.glVertex3f(cxb1, y2, czb1);

            OpenGlNative.glNormal3f(c0x, c0y, c0z);
            OpenGlNative.glColor4ub(ca1.R, ca1.G, ca1.B, ca1.A);
            OpenGlNative.glTexCoord2f(ta1, sa1);
            OpenGlNative.glVertex3f(cxb0, y2, czb0);

            OpenGlNative.glEnd();

            // A cap is drawn only for an end whose ratio is positive; with ratio zero that ring
            // collapses to the center point and the side quads meet there like a cone.
            if (ratio1 > 0)
            {
                //draw the cap at y1
                OpenGlNative.glBegin(TrianglesPrimitive);

                // One normal set before the triangle applies to all three vertices, since OpenGL
                // keeps the current normal until it is changed.
                OpenGlNative.glNormal3f(0, -1, 0);

                OpenGlNative.glColor4ub(cb0.R, cb0.G, cb0.B, cb0.A);
                OpenGlNative.glTexCoord2f(tb1, sa0);
                OpenGlNative.glVertex3f(cxa1, y1, cza1);

                OpenGlNative.glColor4ub(ca0.R, ca0.G, ca0.B, ca0.A);
                OpenGlNative.glTexCoord2f(ta1, sa0);
                OpenGlNative.glVertex3f(cxa0, y1, cza0);

                OpenGlNative.glColor4ub(c0.R, c0.G, c0.B, c0.A);
                OpenGlNative.glTexCoord2f(ta0, sa0);
                OpenGlNative.glVertex3f(cx, y1, cz);

                OpenGlNative.glEnd();
            }

            if (ratio2 > 0)
            {
                //draw the cap at y2
                OpenGlNative.glBegin(TrianglesPrimitive);

                // The top cap lists center, ang1, ang2, the reverse of the bottom cap's ang2,
                // ang1, center; this matches its opposite normal, so both caps wind the same way
                // when seen from outside.
                OpenGlNative.glNormal3f(0, 1, 0);

                OpenGlNative.glColor4ub(c1.R, c1.G, c1.B, c1.A);
                OpenGlNative.glTexCoord2f(ta0, sa1);
                OpenGlNative.glVertex3f(cx, y2, cz);

                OpenGlNative.glColor4ub(ca1.R, ca1.G, ca1.B, ca1.A);
                OpenGlNative.glTexCoord2f(ta1, sa1);
                OpenGlNative.glVertex3f(cxb0, y2, czb0);

                OpenGlNative.glColor4ub(cb1.R, cb1.G, cb1.B, cb1.A);
                OpenGlNative.glTexCoord2f(tb1, sa1);
                OpenGlNative.glVertex3f(cxb1, y2, czb1);

                OpenGlNative.glEnd();
            }
        }
    }

    public static void DrawEllipticCylinderLinesX(float x1, float y1, float z1, float x2, float y2, float z2, float ratio1, float ratio2, Line line)
    {
        // Outlines only the two end ellipses of an x-axis cylinder in the yz plane, at x1 with
        // ratio1 and at x2 with ratio2; no lines run along the length. The ring formulas match
        // DrawFilledEllipticCylinderX, so the outline sits on that solid's cap edges.
        if (line is NoLine) return;

        // x is the axis here, so the ratios swap with the x ends.
        if (x1 > x2)
        {
            float p = x1;
            x1 = x2;
            x2 = p;
            p = ratio1;
            ratio1 = ratio2;
            ratio2 = p;
        }

        if (y1 > y2)
        {
            float p = y1;
            y1 = y2;
            y2 = p;
        }

        if (z1 > z2)
        {
            float p = z1;
            z1 = z2;
            z2 = p;
        }

        float cy = (y1 + y2) / 2;
        float cz = (z1 + z2) / 2;
        float ay = ratio1 * (y2 - y1) / 2;
        float az = ratio1 * (z2 - z1) / 2;
        float by = ratio2 * (y2 - y1) / 2;
        float bz = ratio2 * (z2 - z1) / 2;

        ApplyLineStyle(line);
        // A single GL_LINES batch holds every segment: each slice adds one vertex pair per drawn
        // ring, and each pair is an independent segment from ang1 to ang2. With both ratios zero
        // or negative the batch stays empty.
        OpenGlNative.glBegin(LinesPrimitive);
        for (int i = 0; i < DefaultSegments; i++)
        {
            double ang1 = i * 2 * System.Math.PI / DefaultSegments;
            double ang2 = (i + 1) * 2 * System.Math.PI / DefaultSegments;
            float ca = (float)System.Math.Cos(ang1);
            float cb = (float)System.Math.Cos(ang2);
            float sa = (float)System.Math.Sin(ang1);
            float sb = (float)System.Math.Sin(ang2);

            float cya1 = cy + ay * ca;
            float cya2 = cy + ay * cb;
            float cza1 = cz + az * sa;
            float cza2 = cz + az * sb;
            float cyb1 = cy + by * ca;
            float cyb2 = cy + by * cb;
            float czb1 = cz + bz * sa;
            float czb2 = cz + bz * sb;

            // A ring with ratio zero would collapse to a point, so it is skipped.
            if (ratio1 > 0)
            {
                OpenGlNative.glVertex3f(x1, cya1, cza1);
                OpenGlNative.glVertex3f(x1, cya2, cza2);
            }

            if (ratio2 > 0)
            {
                OpenGlNative.glVertex3f(x2, cyb1, czb1);
                OpenGlNative.glVertex3f(x2, cyb2, czb2);
            }
        }
        OpenGlNative.glEnd();
    }

    /// <summary>
    /// Draw the rounded box in yz plane
    /// </summary>
    public static void DrawFilledEllipticCylinderX(float x1, float y1, float z1, float x2, float y2, float z2, float ratio1, float ratio2, Fill fill)
    {
        // Draws the same solid as DrawFilledEllipticCylinderY but with its axis along x: the rings
        // lie in the yz plane at x1 (ratio1) and x2 (ratio2).
        if (fill is NoFill) return;

        ApplyFillStyle(fill);

        if (ratio1 <= 0 && ratio2 <= 0) return;

        // x is the axis, so the ratios travel with the x swap rather than the y swap.
        if (x1 > x2)
        {
            float p = x1;
            x1 = x2;
            x2 = p;
            p = ratio1;
            ratio1 = ratio2;
            ratio2 = p;
        }

        if (y1 > y2)
        {
            float p = y1;
            y1 = y2;
            y2 = p;
        }

        if (z1 > z2)
        {
            float p = z1;
            z1 = z2;
            z2 = p;
        }

        float cy = (y1 + y2) / 2;
        float cz = (z1 + z2) / 2;
        float ay = ratio1 * (y2 - y1) / 2;
        float az = ratio1 * (z2 - z1) / 2;
        float by = ratio2 * (y2 - y1) / 2;
        float bz = ratio2 * (z2 - z1) / 2;

        for (int i = 0; i < DefaultSegments; i++)
        {
            double ang1 = i * 2 * System.Math.PI / DefaultSegments;
            double ang2 = (i + 1) * 2 * System.Math.PI / DefaultSegments;
            float ca = (float)System.Math.Cos(ang1);
            float cb = (float)System.Math.Cos(ang2);
            float sa = (float)System.Math.Sin(ang1);
            float sb = (float)System.Math.Sin(ang2);

            // Fill colors put position along the axis in the first coordinate (0 at x1, 1 at x2)
            // and the angle, as (1 + cos)/2, in the second, the reverse of the y-axis variant. The
            // texture coordinates below follow the same layout.
            Color c0 = GetFillColorAt(fill, 0, 0.5f);
            Color c1 = GetFillColorAt(fill, 1, 0.5f);
            Color ca0 = GetFillColorAt(fill, 0, (1 + ca) / 2);
            Color ca1 = GetFillColorAt(fill, 1, (1 + ca) / 2);
            Color cb0 = GetFillColorAt(fill, 0, (1 + cb) / 2);
            Color cb1 = GetFillColorAt(fill, 1, (1 + cb) / 2);

            float ta0 = 0f;
            float ta1 = 1f;
            float tb0 = 0.5f;
            float tb1 = (1 + ca) / 2;
            float tb2 = (1 + cb) / 2;

            // Ring points: letter a or b picks the x1 or x2 ring, and suffix 1 or 2 picks ang1 or
            // ang2; unlike the y-axis variant, z adds the sine.
            float cya1 = cy + ay * ca;
            float cya2 = cy + ay * cb;
            float cyb1 = cy + by * ca;
            float cyb2 = cy + by * cb;
            float cza1 = cz + az * sa;
            float cza2 = cz + az * sb;
            float czb1 = cz + bz * sa;
            float czb2 = cz + bz * sb;

            // The outward normal (0, dz*cos, dy*sin)/l of the ring y = cy + A*cos, z = cz + B*sin
            // with A:B = dy:dz is (0, 1, 0) at angle 0 and (0, 0, 1) at PI/2. It has no x
            // component, so unequal ratios do not tilt it.
            float l1 = (float)System.Math.Sqrt(System.Math.Pow((z2 - z1) * ca, 2) + System.Math.Pow((y2 - y1) * sa, 2));
            float l2 = (float)System.Math.Sqrt(System.Math.Pow((z2 - z1) * cb, 2) + System.Math.Pow((y2 - y1) * sb, 2));
            float c0x = 0; float c1x = 0;
            float c0y = (z2 - z1) * ca / l1;
            float c1y = (z2 - z1) * cb / l2;
            float c0z = (y2 - y1) * sa / l1;
            float c1z = (y2 - y1) * sb / l2;

            // Side quad order: x1 ring at ang1, x1 ring at ang2, x2 ring at ang2, x2 ring at ang1,
            // each vertex with the normal of its angle.
            OpenGlNative.glBegin(QuadsPrimitive);

            OpenGlNative.glNormal3f(c0x, c0y, c0z);
            OpenGlNative.glColor4ub(ca0.R, ca0.G, ca0.B, ca0.A);
            OpenGlNative.glTexCoord2f(ta0, tb1);
            OpenGlNative.glVertex3f(x1, cya1, cza1);

            OpenGlNative.glNormal3f(c1x, c1y, c1z);
            OpenGlNative.glColor4ub(cb0.R, cb0.G, cb0.B, cb0.A);
            OpenGlNative.glTexCoord2f(ta0, tb2);
            OpenGlNative.glVertex3f(x1, cya2, cza2);

            OpenGlNative.glNormal3f(c1x, c1y, c1z);
            OpenGlNative.glColor4ub(cb1.R, cb1.G, cb1.B, cb1.A);
            OpenGlNative.glTexCoord2f(ta1, tb2);
            OpenGlNative.glVertex3f(x2, cyb2, czb2);

            OpenGlNative.glNormal3f(c0x, c0y, c0z);
            OpenGlNative.glColor4ub(ca1.R, ca1.G, ca1.B, ca1.A);
            OpenGlNative.glTexCoord2f(ta1, tb1);
            OpenGlNative.glVertex3f(x2, cyb1, czb1);

            OpenGlNative.glEnd();

            // The x1 cap has normal -x and is a triangle from the slice's two ring points to the
            // ring center (x1, cy, cz); a non-positive ratio leaves that end as a point.
            if (ratio1 > 0)
            {
                //draw the cap at x1
                OpenGlNative.glBegin(TrianglesPrimitive);

                OpenGlNative.glNormal3f(-1, 0, 0);

                OpenGlNative.glColor4ub(cb0.R, cb0.G, cb0.B, cb0.A);
                OpenGlNative.glTexCoord2f(ta0, tb2);
                OpenGlNative.glVertex3f(x1, cya2, cza2);

                OpenGlNative.glColor4ub(ca0.R, ca0.G, ca0.B, ca0.A);
                OpenGlNative.glTexCoord2f(ta0, tb1);
                OpenGlNative.glVertex3f(x1, cya1, cza1);

                OpenGlNative.glColor4ub(c0.R, c0.G, c0.B, c0.A);
                OpenGlNative.glTexCoord2f(ta0, tb0);
                OpenGlNative.glVertex3f(x1, cy, cz);

                OpenGlNative.glEnd();
            }

            if (ratio2 > 0)
            {
                //draw the cap at x2
                OpenGlNative.glBegin(TrianglesPrimitive);

                OpenGlNative.glNormal3f(1, 0, 0);

                // The x2 cap has normal +x and lists center, ang1, ang2, the reverse of the x1
                // cap's order, matching its opposite normal.
                OpenGlNative.glColor4ub(c1.R, c1.G, c1.B, c1.A);
                OpenGlNative.glTexCoord2f(ta1, tb0);
                OpenGlNative.glVertex3f(x2, cy, cz);

                OpenGlNative.glColor4ub(ca1.R, ca1.G, ca1.B, ca1.A);
                OpenGlNative.glTexCoord2f(ta1, tb1);
                OpenGlNative.glVertex3f(x2, cyb1, czb1);

                OpenGlNative.glColor4ub(cb1.R, cb1.G, cb1.B, cb1.A);
                OpenGlNative.glTexCoord2f(ta1, tb2);
                OpenGlNative.glVertex3f(x2, cyb2, czb2);

                OpenGlNative.glEnd();
            }
        }
    }

    public static void DrawBoxWireframe(float x1, float x2, float y1, float y2, float baseY1, float baseY2, float z1, float z2, bool bConnect, bool bWall, Line line)
    {
        // Draws the edges of a box slanted in the xy plane, extruded in depth from z1 to z2. The
        // top edge runs from (x1, y1) to (x2, y2) and the base edge from (x1, baseY1) to (x2,
        // baseY2); bConnect adds the end outline at x1 and bWall the vertical edges at x2.
        if (line is NoLine) return;

        // When x is reversed, both heights and both end flags swap with it, so bConnect refers to
        // the end at the smaller x and bWall to the larger; y is not sorted here.
        if (x2 < x1)
        {
            float tmp = x1;
            x1 = x2;
            x2 = tmp;

            tmp = y1;
            y1 = y2;
            y2 = tmp;

            tmp = baseY1;
            baseY1 = baseY2;
            baseY2 = tmp;

            bool b = bConnect;
            bConnect = bWall;
            bWall = b;
        }

        if (z2 < z1)
        {
            float tmp = z1;
            z1 = z2;
            z2 = tmp;
        }

        ApplyLineStyle(line);
        OpenGlNative.glBegin(LinesPrimitive);

        // Four lines at x1: two verticals at the front and back depth, and two depth lines along
        // the base and the top. Without bConnect the x1 end gets no lines, while the depth lines
        // at x2 below are drawn in every case.
        if (bConnect)
        {
            //left or right wall
            OpenGlNative.glVertex3f(x1, baseY1, z1);
            OpenGlNative.glVertex3f(x1, y1, z1);
            OpenGlNative.glVertex3f(x1, baseY1, z2);
            OpenGlNative.glVertex3f(x1, y1, z2);
            OpenGlNative.glVertex3f(x1, baseY1, z1);
            OpenGlNative.glVertex3f(x1, baseY1, z2);
            OpenGlNative.glVertex3f(x1, y1, z1);
            OpenGlNative.glVertex3f(x1, y1, z2);
        }

        // Base edge at the front (z1) and back (z2) depth, then the top edge at both depths.
        OpenGlNative.glVertex3f(x1, baseY1, z1);
        OpenGlNative.glVertex3f(x2, baseY2, z1);
        OpenGlNative.glVertex3f(x1, baseY1, z2);
        OpenGlNative.glVertex3f(x2, baseY2, z2);

        OpenGlNative.glVertex3f(x1, y1, z1);
        OpenGlNative.glVertex3f(x2, y2, z1);
        OpenGlNative.glVertex3f(x1, y1, z2);
        OpenGlNative.glVertex3f(x2, y2, z2);

        // Depth lines across the x2 end at base and top height; with bWall the two verticals below
        // close that end. The total is 6 lines, plus 4 with bConnect and 2 with bWall.
        OpenGlNative.glVertex3f(x2, baseY2, z1);
        OpenGlNative.glVertex3f(x2, baseY2, z2);
        OpenGlNative.glVertex3f(x2, y2, z1);
        OpenGlNative.glVertex3f(x2, y2, z2);

        if (bWall)
        {
            OpenGlNative.glVertex3f(x2, baseY2, z1);
            OpenGlNative.glVertex3f(x2, y2, z1);
            OpenGlNative.glVertex3f(x2, baseY2, z2);
            OpenGlNative.glVertex3f(x2, y2, z2);
        }

        OpenGlNative.glEnd();
    }

    public static void DrawFilledBox(float x1, float x2, float y1, float y2, float baseY1, float baseY2, float z1, float z2, bool bConnect, bool bWall, Fill fill, RectangleF rect)
    {
        // Fills the slanted box drawn by DrawBoxWireframe: front face at z1, back face at z2, a
        // sloped base face, a sloped top face, and end walls for bConnect (x1) and bWall (x2).
        // Colors and texture coordinates come from each corner's position relative to rect,
        // through GetFillColorInRect, NormalizeX and NormalizeY.
        if (fill is NoFill) return;

        ApplyFillStyle(fill);

        if (x2 < x1)
        {
            float tmp = x1;
            x1 = x2;
            x2 = tmp;

            tmp = y1;
            y1 = y2;
            y2 = tmp;

            tmp = baseY1;
            baseY1 = baseY2;
            baseY2 = tmp;

            bool b = bConnect;
            bConnect = bWall;
            bWall = b;
        }
        // Makes y1 at least baseY1 at the x1 end by swapping top and base at both ends together.
        // The x2 end is not compared, so y2 may still lie below baseY2; the else branch below
        // handles that case.
        if (y1 < baseY1)
        {
            float tmp = baseY1;
            baseY1 = y1;
            y1 = tmp;

            tmp = baseY2;
            baseY2 = y2;
            y2 = tmp;
        }
        if (z2 < z1)
        {
            float tmp = z1;
            z1 = z2;
            z2 = tmp;
        }

        // Corner colors: c00 is the base at x1, c01 the base at x2, c10 the top at x1 and c11 the
        // top at x2; v0 to v3 are the matching texture heights in the same order.
        Color c00 = GetFillColorInRect(fill, x1, baseY1, rect);
        Color c01 = GetFillColorInRect(fill, x2, baseY2, rect);
        Color c10 = GetFillColorInRect(fill, x1, y1, rect);
        Color c11 = GetFillColorInRect(fill, x2, y2, rect);

        float u0 = NormalizeX(x1, rect);
        float u1 = NormalizeX(x2, rect);
        float v0 = NormalizeY(baseY1, rect);
        float v1 = NormalizeY(baseY2, rect);
        float v2 = NormalizeY(y1, rect);
        float v3 = NormalizeY(y2, rect);

        // With the top at or above the base at both ends, the cross section is a plain
        // quadrilateral and each face is a single quad.
        if (baseY2 <= y2)
        {
            OpenGlNative.glBegin(QuadsPrimitive);

            // The front face has normal -z and the back face +z; the back face lists its corners
            // in reverse order so both wind the same way from outside.
            OpenGlNative.glNormal3f(0f, 0f, -1f);
            OpenGlNative.glColor4ub(c00.R, c00.G, c00.B, c00.A);
            OpenGlNative.glTexCoord2f(u0, v0);
            OpenGlNative.glVertex3f(x1, baseY1, z1);
            OpenGlNative.glColor4ub(c10.R, c10.G, c10.B, c10.A);
            OpenGlNative.glTexCoord2f(u0, v2);
            OpenGlNative.glVertex3f(x1, y1, z1);

            OpenGlNative.glColor4ub(c11.R, c11.G, c11.B, c11.A);
            OpenGlNative.glTexCoord2f(u1, v3);
            OpenGlNative.glVertex3f(x2, y2, z1);
            OpenGlNative.glColor4ub(c01.R, c01.G, c01.B, c01.A);
            OpenGlNative.glTexCoord2f(u1, v1);
            OpenGlNative.glVertex3f(x2, baseY2, z1);

            OpenGlNative.glNormal3f(0f, 0f, 1f);
            OpenGlNative.glColor4ub(c00.R, c00.G, c00.B, c00.A);
            OpenGlNative.glTexCoord2f(u0, v0);
            OpenGlNative.glVertex3f(x1, baseY1, z2);
            OpenGlNative.glColor4ub(c01.R, c01.G, c01.B, c01.A);
            OpenGlNative.glTexCoord2f(u1, v1);
            OpenGlNative.glVertex3f(x2, baseY2, z2);
            OpenGlNative.glColor4ub(c11.R, c11.G, c11.B, c11.A);
            OpenGlNative.glTexCoord2f(u1, v3);
            OpenGlNative.glVertex3f(x2, y2, z2);
            OpenGlNative.glColor4ub(c10.R, c10.G, c10.B, c10.A);
            OpenGlNative.glTexCoord2f(u0, v2);
            OpenGlNative.glVertex3f(x1, y1, z2);

            // The base face normal is the base edge direction (dx, dBase) turned clockwise to
            // (dBase, -dx) and normalized, so it points downward for dx > 0. For example, x 0 to 4
            // with baseY 0 to 3 gives l = 5 and normal (0.6, -0.8, 0).
            float l = (float)System.Math.Sqrt((baseY2 - baseY1) * (baseY2 - baseY1) + (x2 - x1) * (x2 - x1));
            float nx = (baseY2 - baseY1) / l, ny = -(x2 - x1) / l;

            OpenGlNative.glNormal3f(nx, ny, 0f);
            OpenGlNative.glColor4ub(c00.R, c00.G, c00.B, c00.A);
            OpenGlNative.glTexCoord2f(u0, v0);
            OpenGlNative.glVertex3f(x1, baseY1, z2);
            OpenGlNative.glVertex3f(x1, baseY1, z1);
            OpenGlNative.glColor4ub(c01.R, c01.G, c01.B, c01.A);
            OpenGlNative.glTexCoord2f(u1, v1);
            OpenGlNative.glVertex3f(x2, baseY2, z1);
            OpenGlNative.glVertex3f(x2, baseY2, z2);

            // The top face normal is the top edge turned counterclockwise, (-dTop, dx)/l, so it
            // points upward; a flat top gives (0, 1, 0).
            l = (float)System.Math.Sqrt((y2 - y1) * (y2 - y1) + (x2 - x1) * (x2 - x1));
            nx = -(y2 - y1) / l; ny = (x2 - x1) / l;

            OpenGlNative.glNormal3f(nx, ny, 0f);
            OpenGlNative.glColor4ub(c11.R, c11.G, c11.B, c11.A);
            OpenGlNative.glTexCoord2f(u1, v3);
            OpenGlNative.glVertex3f(x2, y2, z2);
            OpenGlNative.glVertex3f(x2, y2, z1);
            OpenGlNative.glColor4ub(c10.R, c10.G, c10.B, c10.A);
            OpenGlNative.glTexCoord2f(u0, v2);
            OpenGlNative.glVertex3f(x1, y1, z1);
            OpenGlNative.glVertex3f(x1, y1, z2);

            // End walls are added only for flagged ends: x1 faces -x, and x2 below faces +x.
            if (bConnect)
            {
                OpenGlNative.glNormal3f(-1f, 0f, 0f);
                OpenGlNative.glColor4ub(c10.R, c10.G, c10.B, c10.A);
                OpenGlNative.glTexCoord2f(u0, v2);
                OpenGlNative.glVertex3f(x1, y1, z2);
                OpenGlNative.glVertex3f(x1, y1, z1);
                OpenGlNative.glColor4ub(c00.R, c00.G, c00.B, c00.A);
                OpenGlNative.glTexCoord2f(u0, v0);
                OpenGlNative.glVertex3f(x1, baseY1, z1);
                OpenGlNative.glVertex3f(x1, baseY1, z2);
            }

            if (bWall)
            {
                OpenGlNative.glNormal3f(1f, 0f, 0f);
                OpenGlNative.glColor4ub(c01.R, c01.G, c01.B, c01.A);
                OpenGlNative.glTexCoord2f(u1, v1);
                OpenGlNative.glVertex3f(x2, baseY2, z2);
                OpenGlNative.glVertex3f(x2, baseY2, z1);
                OpenGlNative.glColor4ub(c11.R, c11.G, c11.B, c11.A);
                OpenGlNative.glTexCoord2f(u1, v3);
                OpenGlNative.glVertex3f(x2, y2, z1);
                OpenGlNative.glVertex3f(x2, y2, z2);
            }

            OpenGlNative.glEnd();
        }
        else
        {
            //the position of inner point
            float x0 = x1 + (x2 - x1) * (baseY1 - y1) / (y2 - y1 - (baseY2 - baseY1));
            // Here y1 >= baseY1 at x1 but y2 < baseY2 at x2, so the top and base lines cross at t
            // = (y1 - baseY1) / ((y1 - baseY1) - (y2 - baseY2)). The divisor is strictly nonzero
            // in this branch, and t lies in 0..1. For example, x 0 to 4, y1 2, baseY1 0, y2 0,
            // baseY2 2 gives t = 0.5 and the crossing (2, 1).
            float y0 = y1 + (y2 - y1) * (baseY1 - y1) / (y2 - y1 - (baseY2 - baseY1));

            Color c0 = GetFillColorInRect(fill, x0, y0, rect);
            float u = NormalizeX(x0, rect);
            float v = NormalizeY(y0, rect);

            // The front and back faces each become two triangles meeting at the crossing: one
            // spans base, top and crossing at x1, the other the crossing, base and top at x2.
            OpenGlNative.glBegin(TrianglesPrimitive);

            OpenGlNative.glNormal3f(0f, 0f, -1f);
            OpenGlNative.glColor4ub(c00.R, c00.G, c00.B, c00.A);
            OpenGlNative.glTexCoord2f(u0, v0);
            OpenGlNative.glVertex3f(x1, baseY1, z1);
            OpenGlNative.glColor4ub(c10.R, c10.G, c10.B, c10.A);
            OpenGlNative.glTexCoord2f(u0, v2);
            OpenGlNative.glVertex3f(x1, y1, z1);
            OpenGlNative.glColor4ub(c0.R, c0.G, c0.B, c0.A);
            OpenGlNative.glTexCoord2f(u, v);
            OpenGlNative.glVertex3f(x0, y0, z1);

            OpenGlNative.glNormal3f(0f, 0f, -1f);
            OpenGlNative.glColor4ub(c0.R, c0.G, c0.B, c0.A);
            OpenGlNative.glTexCoord2f(u, v);
            OpenGlNative.glVertex3f(x0, y0, z1);
            OpenGlNative.glColor4ub(c01.R, c01.G, c01.B, c01.A);
            OpenGlNative.glTexCoord2f(u1, v1);
            OpenGlNative.glVertex3f(x2, baseY2, z1);
            OpenGlNative.glColor4ub(c11.R, c11.G, c11.B, c11.A);
            OpenGlNative.glTexCoord2f(u1, v3);
            OpenGlNative.glVertex3f(x2, y2, z1);

            OpenGlNative.glNormal3f(0f, 0f, 1f);
            OpenGlNative.glColor4ub(c10.R, c10.G, c10.B, c10.A);
            OpenGlNative.glTexCoord2f(u0, v2);
            OpenGlNative.glVertex3f(x1, y1, z2);
            OpenGlNative.glColor4ub(c00.R, c00.G, c00.B, c00.A);
            OpenGlNative.glTexCoord2f(u0, v0);
            OpenGlNative.glVertex3f(x1, baseY1, z2);
            OpenGlNative.glColor4ub(c0.R, c0.G, c0.B, c0.A);
            OpenGlNative.glTexCoord2f(u, v);
            OpenGlNative.glVertex3f(x0, y0, z2);

            OpenGlNative.glNormal3f(0f, 0f, 1f);
            OpenGlNative.glColor4ub(c0.R, c0.G, c0.B, c0.A);
            OpenGlNative.glTexCoord2f(u, v);
            OpenGlNative.glVertex3f(x0, y0, z2);
            OpenGlNative.glColor4ub(c11.R, c11.G, c11.B, c11.A);
            OpenGlNative.glTexCoord2f(u1, v3);
            OpenGlNative.glVertex3f(x2, y2, z2);
            OpenGlNative.glColor4ub(c01.R, c01.G, c01.B, c01.A);
            OpenGlNative.glTexCoord2f(u1, v1);
            OpenGlNative.glVertex3f(x2, baseY2, z2);

            OpenGlNative.glEnd();


            // The sloped faces split at the crossing into four quads. Past the crossing the base
            // line lies above the top line, so the x2 halves use the negated normals of the x1
            // halves.
            OpenGlNative.glBegin(QuadsPrimitive);

            float l = (float)System.Math.Sqrt((baseY2 - baseY1) * (baseY2 - baseY1) + (x2 - x1) * (x2 - x1));
            float nx = (baseY2 - baseY1) / l, ny = -(x2 - x1) / l;

            OpenGlNative.glNormal3f(nx, ny, 0f);
            OpenGlNative.glColor4ub(c00.R, c00.G, c00.B, c00.A);
            OpenGlNative.glTexCoord2f(u0, v0);
            OpenGlNative.glVertex3f(x1, baseY1, z2);
            OpenGlNative.glVertex3f(x1, baseY1, z1);
            OpenGlNative.glColor4ub(c0.R, c0.G, c0.B, c0.A);
            OpenGlNative.glTexCoord2f(u, v);
            OpenGlNative.glVertex3f(x0, y0, z1);
            OpenGlNative.glVertex3f(x0, y0, z2);

            OpenGlNative.glNormal3f(-nx, -ny, 0f);
            OpenGlNative.glColor4ub(c01.R, c01.G, c01.B, c01.A);
            OpenGlNative.glTexCoord2f(u1, v1);
            OpenGlNative.glVertex3f(x2, baseY2, z2);
            OpenGlNative.glVertex3f(x2, baseY2, z1);
            OpenGlNative.glColor4ub(c0.R, c0.G, c0.B, c0.A);
            OpenGlNative.glTexCoord2f(u, v);
            OpenGlNative.glVertex3f(x0, y0, z1);
            OpenGlNative.glVertex3f(x0, y0, z2);

            l = (float)System.Math.Sqrt((y2 - y1) * (y2 - y1) + (x2 - x1) * (x2 - x1));
            nx = -(y2 - y1) / l; ny = (x2 - x1) / l;

            OpenGlNative.glNormal3f(nx, ny, 0f);
            OpenGlNative.glColor4ub(c0.R, c0.G, c0.B, c0.A);
            OpenGlNative.glTexCoord2f(u, v);
            OpenGlNative.glVertex3f(x0, y0, z2);
            OpenGlNative.glVertex3f(x0, y0, z1);
            OpenGlNative.glColor4ub(c10.R, c10.G, c10.B, c10.A);
            OpenGlNative.glTexCoord2f(u0, v2);
            OpenGlNative.glVertex3f(x1, y1, z1);
            OpenGlNative.glVertex3f(x1, y1, z2);

            OpenGlNative.glNormal3f(-nx, -ny, 0f);
            OpenGlNative.glColor4ub(c0.R, c0.G, c0.B, c0.A);
            OpenGlNative.glTexCoord2f(u, v);
            OpenGlNative.glVertex3f(x0, y0, z2);
            OpenGlNative.glVertex3f(x0, y0, z1);
            OpenGlNative.glColor4ub(c11.R, c11.G, c11.B, c11.A);
            OpenGlNative.glTexCoord2f(u1, v3);
            OpenGlNative.glVertex3f(x2, y2, z1);
            OpenGlNative.glVertex3f(x2, y2, z2);


            // End walls work as in the other branch: bConnect closes x1 with normal -x, and bWall
            // closes x2 with normal +x.
            if (bConnect)
            {
                OpenGlNative.glNormal3f(-1f, 0, 0);
                OpenGlNative.glColor4ub(c10.R, c10.G, c10.B, c10.A);
                OpenGlNative.glTexCoord2f(u0, v2);
                OpenGlNative.glVertex3f(x1, y1, z2);
                OpenGlNative.glVertex3f(x1, y1, z1);
                OpenGlNative.glColor4ub(c00.R, c00.G, c00.B, c00.A);
                OpenGlNative.glTexCoord2f(u0, v0);
                OpenGlNative.glVertex3f(x1, baseY1, z1);
                OpenGlNative.glVertex3f(x1, baseY1, z2);
            }

            if (bWall)
            {
                OpenGlNative.glNormal3f(1f, 0f, 0f);
                OpenGlNative.glColor4ub(c11.R, c11.G, c11.B, c11.A);
                OpenGlNative.glTexCoord2f(u1, v3);
                OpenGlNative.glVertex3f(x2, y2, z2);
                OpenGlNative.glVertex3f(x2, y2, z1);
                OpenGlNative.glColor4ub(c01.R, c01.G, c01.B, c01.A);
                OpenGlNative.glTexCoord2f(u1, v1);
                OpenGlNative.glVertex3f(x2, baseY2, z1);
                OpenGlNative.glVertex3f(x2, baseY2, z2);
            }

            OpenGlNative.glEnd();
        }
    }

    public static void DrawBoxWireframeFlipped(float x1, float x2, float baseX1, float baseX2, float y1, float y2, float z1, float z2, bool bConnect, bool bWall, Line line)
    {
        // Wireframe of the same box with x and y roles exchanged. It extends along y from y1 to
        // y2; x1 and x2 give the outer x and baseX1 and baseX2 the base x at each end, extruded
        // from z1 to z2. It draws 6 lines in every case, plus 4 for bConnect and 2 for bWall.
        if (line is NoLine) return;

        // Sorting is on y here, so x, baseX and the flags swap with y, keeping bConnect at the
        // smaller y end and bWall at the larger.
        if (y2 < y1)
        {
            float tmp = x1;
            x1 = x2;
            x2 = tmp;

            tmp = y1;
            y1 = y2;
            y2 = tmp;

            tmp = baseX1;
            baseX1 = baseX2;
            baseX2 = tmp;

            bool b = bConnect;
            bConnect = bWall;
            bWall = b;
        }
        if (z2 < z1)
        {
            float tmp = z1;
            z1 = z2;
            z2 = tmp;
        }

        ApplyLineStyle(line);
        OpenGlNative.glBegin(LinesPrimitive);

        // Lines at y1 from baseX1 to x1 at both depths, plus depth lines at baseX1 and at x1.
        if (bConnect)
        {
            //left or right wall
            OpenGlNative.glVertex3f(baseX1, y1, z1);
            OpenGlNative.glVertex3f(x1, y1, z1);
            OpenGlNative.glVertex3f(baseX1, y1, z2);
            OpenGlNative.glVertex3f(x1, y1, z2);
            OpenGlNative.glVertex3f(baseX1, y1, z1);
            OpenGlNative.glVertex3f(baseX1, y1, z2);
            OpenGlNative.glVertex3f(x1, y1, z1);
            OpenGlNative.glVertex3f(x1, y1, z2);
        }

        // Base and outer edges along y at both depths, then depth lines at the y2 end; the depth
        // lines are drawn whether or not bWall is set.
        OpenGlNative.glVertex3f(baseX1, y1, z1);
        OpenGlNative.glVertex3f(baseX2, y2, z1);
        OpenGlNative.glVertex3f(baseX1, y1, z2);
        OpenGlNative.glVertex3f(baseX2, y2, z2);

        OpenGlNative.glVertex3f(x1, y1, z1);
        OpenGlNative.glVertex3f(x2, y2, z1);
        OpenGlNative.glVertex3f(x1, y1, z2);
        OpenGlNative.glVertex3f(x2, y2, z2);

        OpenGlNative.glVertex3f(baseX2, y2, z1);
        OpenGlNative.glVertex3f(baseX2, y2, z2);
        OpenGlNative.glVertex3f(x2, y2, z1);
        OpenGlNative.glVertex3f(x2, y2, z2);

        // bWall adds the x-direction edges from baseX2 to x2 at the y2 end, at both depths.
        if (bWall)
        {
            OpenGlNative.glVertex3f(baseX2, y2, z1);
            OpenGlNative.glVertex3f(x2, y2, z1);
            OpenGlNative.glVertex3f(baseX2, y2, z2);
            OpenGlNative.glVertex3f(x2, y2, z2);
        }
        OpenGlNative.glEnd();
    }
    #endregion


}
