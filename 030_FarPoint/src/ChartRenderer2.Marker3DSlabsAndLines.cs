/*
 * Emits immediate-mode OpenGL geometry for 3D chart markers, and dispatches 2D marker outlines and
 * fills by shape. Each 3D routine takes a bounding box (x0,y0,z0)-(x1,y1,z1) and returns at once
 * for NoFill or NoLine. Otherwise it lets ApplyFillStyle or ApplyLineStyle set drawing state, then
 * places vertices at fixed fractions of the box's width and height, on two depth planes. Fill
 * routines color each vertex with GetFillColorAt at the same fractions they pass as texture
 * coordinates, so color and texture both span the bounding rectangle. The public entry points act
 * only on BuiltinMarker markers: they take out the Shape and hand it to a per-shape outline
 * routine or to FillMarker.
 */
using System;
using System.Drawing;
using FarPoint.Win.Chart;

internal static partial class ChartRenderer2
{
    /// <summary>
    /// Extrudes an 18-point outline, laid on an eighths grid of the rectangle (x0,y0)-(x1,y1),
    /// between depth planes z0 and z1. It draws a front cap at z0, a back cap at z1, then one side
    /// quad per outline edge. The outline is a vertical bar between 3/8 and 5/8 of the width that
    /// runs the full height. Four diagonal arms leave the bar's middle section toward the corners,
    /// each ending at a corner clipped at 1/8.
    /// </summary>
    private static void DrawBoxFill2(float x0, float y0, float z0, float x1, float y1, float z1, Fill fill)
    {
        // NoFill draws nothing at all, neither caps nor sides, and skips ApplyFillStyle.
        if (fill is NoFill)
        {
            return;
        }
        // Runs before the first glBegin. OpenGL rejects most state changes between glBegin and
        // glEnd, so any style state set here must be in place before geometry starts.
        ApplyFillStyle(fill);
        // Grid fractions for both axes. A vertex at column fraction a and row fraction b sits at
        // (x0 + a*width, y0 + b*height).
        float f0 = 0f;
        float f1 = 1f / 8f;
        float f2 = 2f / 8f;
        float f3 = 3f / 8f;
        float f4 = 0.5f;
        float f5 = 5f / 8f;
        // This row comes from OuterRatio rather than from the eighths grid. So the points where
        // the upper arms meet the top tab, at ys6, move with that value, while every other vertex
        // stays on eighths.
        float f6 = OuterRatio;
        float f7 = 7f / 8f;
        float f8 = 1f;
        // One color per distinct outline point, taken from GetFillColorAt at that point's (column,
        // row) fractions. The same pair is later passed to glTexCoord2f, so each vertex's color
        // and texture coordinate agree. The colors run around the outline: color1 at (0,1/8),
        // color2 at (1/8,0), and on through color17 at (0,7/8), with color18 at (3/8,4/8) closing
        // the loop.
        Color color1 = GetFillColorAt(fill, f0, f1);
        Color color2 = GetFillColorAt(fill, f1, f0);
        Color color3 = GetFillColorAt(fill, f3, f2);
        Color color4 = GetFillColorAt(fill, f3, f0);
        Color color5 = GetFillColorAt(fill, f5, f0);
        Color color6 = GetFillColorAt(fill, f5, f2);
        Color color7 = GetFillColorAt(fill, f7, f0);
        Color color8 = GetFillColorAt(fill, f8, f1);
        Color color9 = GetFillColorAt(fill, f5, f4);
        Color color10 = GetFillColorAt(fill, f8, f7);
        Color color11 = GetFillColorAt(fill, f7, f8);
        Color color12 = GetFillColorAt(fill, f5, f6);
        Color color13 = GetFillColorAt(fill, f5, f8);
        Color color14 = GetFillColorAt(fill, f3, f8);
        Color color15 = GetFillColorAt(fill, f3, f6);
        Color color16 = GetFillColorAt(fill, f1, f8);
        Color color17 = GetFillColorAt(fill, f0, f7);
        Color color18 = GetFillColorAt(fill, f3, f4);
        // Texture coordinates reuse the grid fractions, so a bound texture maps exactly once
        // across the bounding rectangle on both caps.
        float u0 = f0;
        float u1 = f1;
        float u3 = f3;
        float u5 = f5;
        float u7 = f7;
        float u8 = f8;
        float v0 = f0;
        float v1 = f1;
        float v2 = f2;
        float v4 = f4;
        float v6 = f6;
        float v7 = f7;
        float v8 = f8;
        // sqrt(0.5) is about 0.7071, so (±0.7071, ±0.7071, 0) is a unit-length normal for the
        // sloped side faces.
        float diagonal = (float)Math.Sqrt(0.5);
        // Nothing checks the sign here. With x1 < x0 the width is negative and every xs value
        // lands left of x0, mirroring the outline.
        float width = x1 - x0;
        float height = y1 - y0;
        // Worked example: x0 = 0 and x1 = 80 give xs1 = 10, xs3 = 30, xs5 = 50 and xs7 = 70.
        float xs1 = x0 + f1 * width;
        float xs3 = x0 + f3 * width;
        float xs5 = x0 + f5 * width;
        float xs7 = x0 + f7 * width;
        // With y0 = 0 and y1 = 80: ys1 = 10, ys2 = 20, ys4 = 40 and ys7 = 70. ys6 depends on
        // OuterRatio.
        float ys1 = y0 + f1 * height;
        float ys2 = y0 + f2 * height;
        float ys4 = y0 + f4 * height;
        float ys6 = y0 + f6 * height;
        float ys7 = y0 + f7 * height;
        // The front cap at z0 faces -Z. It is split into four triangle strips (mode 5,
        // GL_TRIANGLE_STRIP) because the outline is not convex, and each strip covers one
        // horizontal band. The normal is set once, outside glBegin, and stays current for every
        // cap vertex.
        OpenGlNative.glNormal3f(0f, 0f, -1f);
        // Bottom tab: the rectangle from 3/8 to 5/8 of the width and from y0 up to 2/8 of the
        // height, drawn as two triangles from four vertices.
        OpenGlNative.glBegin(5u);
        OpenGlNative.glColor4ub(color6.R, color6.G, color6.B, color6.A);
        OpenGlNative.glTexCoord2f(u5, v2);
        OpenGlNative.glVertex3f(xs5, ys2, z0);
        OpenGlNative.glColor4ub(color5.R, color5.G, color5.B, color5.A);
        OpenGlNative.glTexCoord2f(u5, v0);
        OpenGlNative.glVertex3f(xs5, y0, z0);
        OpenGlNative.glColor4ub(color3.R, color3.G, color3.B, color3.A);
        OpenGlNative.glTexCoord2f(u3, v2);
        OpenGlNative.glVertex3f(xs3, ys2, z0);
        OpenGlNative.glColor4ub(color4.R, color4.G, color4.B, color4.A);
        OpenGlNative.glTexCoord2f(u3, v0);
        OpenGlNative.glVertex3f(xs3, y0, z0);
        OpenGlNative.glEnd();
        // Lower band, eight vertices giving six triangles. It runs from the clipped lower-right
        // corner, (1,1/8) and (7/8,0), through the centre between rows 2/8 and 4/8, to the
        // lower-left corner at (0,1/8) and (1/8,0). The vertices zigzag so each triangle shares an
        // edge with the one before.
        OpenGlNative.glBegin(5u);
        OpenGlNative.glColor4ub(color8.R, color8.G, color8.B, color8.A);
        OpenGlNative.glTexCoord2f(u8, v1);
        OpenGlNative.glVertex3f(x1, ys1, z0);
        OpenGlNative.glColor4ub(color7.R, color7.G, color7.B, color7.A);
        OpenGlNative.glTexCoord2f(u7, v0);
        OpenGlNative.glVertex3f(xs7, y0, z0);
        OpenGlNative.glColor4ub(color9.R, color9.G, color9.B, color9.A);
        OpenGlNative.glTexCoord2f(u5, v4);
        OpenGlNative.glVertex3f(xs5, ys4, z0);
        OpenGlNative.glColor4ub(color6.R, color6.G, color6.B, color6.A);
        OpenGlNative.glTexCoord2f(u5, v2);
        OpenGlNative.glVertex3f(xs5, ys2, z0);
        OpenGlNative.glColor4ub(color18.R, color18.G, color18.B, color18.A);
        OpenGlNative.glTexCoord2f(u3, v4);
        OpenGlNative.glVertex3f(xs3, ys4, z0);
        OpenGlNative.glColor4ub(color3.R, color3.G, color3.B, color3.A);
        OpenGlNative.glTexCoord2f(u3, v2);
        OpenGlNative.glVertex3f(xs3, ys2, z0);
        OpenGlNative.glColor4ub(color1.R, color1.G, color1.B, color1.A);
        OpenGlNative.glTexCoord2f(u0, v1);
        OpenGlNative.glVertex3f(x0, ys1, z0);
        OpenGlNative.glColor4ub(color2.R, color2.G, color2.B, color2.A);
        OpenGlNative.glTexCoord2f(u1, v0);
        OpenGlNative.glVertex3f(xs1, y0, z0);
        OpenGlNative.glEnd();
        // Upper band, mirroring the lower one between row 4/8 and the OuterRatio row, with its
        // arms ending at the clipped top corners (7/8,1)/(1,7/8) and (1/8,1)/(0,7/8).
        OpenGlNative.glBegin(5u);
        OpenGlNative.glColor4ub(color11.R, color11.G, color11.B, color11.A);
        OpenGlNative.glTexCoord2f(u7, v8);
        OpenGlNative.glVertex3f(xs7, y1, z0);
        OpenGlNative.glColor4ub(color10.R, color10.G, color10.B, color10.A);
        OpenGlNative.glTexCoord2f(u8, v7);
        OpenGlNative.glVertex3f(x1, ys7, z0);
        OpenGlNative.glColor4ub(color12.R, color12.G, color12.B, color12.A);
        OpenGlNative.glTexCoord2f(u5, v6);
        OpenGlNative.glVertex3f(xs5, ys6, z0);
        OpenGlNative.glColor4ub(color9.R, color9.G, color9.B, color9.A);
        OpenGlNative.glTexCoord2f(u5, v4);
        OpenGlNative.glVertex3f(xs5, ys4, z0);
        OpenGlNative.glColor4ub(color15.R, color15.G, color15.B, color15.A);
        OpenGlNative.glTexCoord2f(u3, v6);
        OpenGlNative.glVertex3f(xs3, ys6, z0);
        OpenGlNative.glColor4ub(color18.R, color18.G, color18.B, color18.A);
        OpenGlNative.glTexCoord2f(u3, v4);
        OpenGlNative.glVertex3f(xs3, ys4, z0);
        OpenGlNative.glColor4ub(color16.R, color16.G, color16.B, color16.A);
        OpenGlNative.glTexCoord2f(u1, v8);
        OpenGlNative.glVertex3f(xs1, y1, z0);
        OpenGlNative.glColor4ub(color17.R, color17.G, color17.B, color17.A);
        OpenGlNative.glTexCoord2f(u0, v7);
        OpenGlNative.glVertex3f(x0, ys7, z0);
        OpenGlNative.glEnd();
        // Top tab: from the OuterRatio row up to y1, between 3/8 and 5/8 of the width.
        OpenGlNative.glBegin(5u);
        OpenGlNative.glColor4ub(color13.R, color13.G, color13.B, color13.A);
        OpenGlNative.glTexCoord2f(u5, v8);
        OpenGlNative.glVertex3f(xs5, y1, z0);
        OpenGlNative.glColor4ub(color12.R, color12.G, color12.B, color12.A);
        OpenGlNative.glTexCoord2f(u5, v6);
        OpenGlNative.glVertex3f(xs5, ys6, z0);
        OpenGlNative.glColor4ub(color14.R, color14.G, color14.B, color14.A);
        OpenGlNative.glTexCoord2f(u3, v8);
        OpenGlNative.glVertex3f(xs3, y1, z0);
        OpenGlNative.glColor4ub(color15.R, color15.G, color15.B, color15.A);
        OpenGlNative.glTexCoord2f(u3, v6);
        OpenGlNative.glVertex3f(xs3, ys6, z0);
        OpenGlNative.glEnd();
        // The back cap at z1 faces +Z. It repeats the same four strips with each strip's vertex
        // order reversed, which flips the triangle winding to match the opposite facing. That
        // pairing matters whenever back-face culling is active.
        OpenGlNative.glNormal3f(0f, 0f, 1f);
        OpenGlNative.glBegin(5u);
        OpenGlNative.glColor4ub(color3.R, color3.G, color3.B, color3.A);
        OpenGlNative.glTexCoord2f(u3, v2);
        OpenGlNative.glVertex3f(xs3, ys2, z1);
        OpenGlNative.glColor4ub(color4.R, color4.G, color4.B, color4.A);
        OpenGlNative.glTexCoord2f(u3, v0);
        OpenGlNative.glVertex3f(xs3, y0, z1);
        OpenGlNative.glColor4ub(color6.R, color6.G, color6.B, color6.A);
        OpenGlNative.glTexCoord2f(u5, v2);
        OpenGlNative.glVertex3f(xs5, ys2, z1);
        OpenGlNative.glColor4ub(color5.R, color5.G, color5.B, color5.A);
        OpenGlNative.glTexCoord2f(u5, v0);
        OpenGlNative.glVertex3f(xs5, y0, z1);
        OpenGlNative.glEnd();
        OpenGlNative.glBegin(5u);
        OpenGlNative.glColor4ub(color1.R, color1.G, color1.B, color1.A);
        OpenGlNative.glTexCoord2f(u0, v1);
        OpenGlNative.glVertex3f(x0, ys1, z1);
        OpenGlNative.glColor4ub(color2.R, color2.G, color2.B, color2.A);
        OpenGlNative.glTexCoord2f(u1, v0);
        OpenGlNative.glVertex3f(xs1, y0, z1);
        OpenGlNative.glColor4ub(color18.R, color18.G, color18.B, color18.A);
        OpenGlNative.glTexCoord2f(u3, v4);
        OpenGlNative.glVertex3f(xs3, ys4, z1);
        OpenGlNative.glColor4ub(color3.R, color3.G, color3.B, color3.A);
        OpenGlNative.glTexCoord2f(u3, v2);
        OpenGlNative.glVertex3f(xs3, ys2, z1);
        OpenGlNative.glColor4ub(color9.R, color9.G, color9.B, color9.A);
        OpenGlNative.glTexCoord2f(u5, v4);
        OpenGlNative.glVertex3f(xs5, ys4, z1);
        OpenGlNative.glColor4ub(color6.R, color6.G, color6.B, color6.A);
        OpenGlNative.glTexCoord2f(u5, v2);
        OpenGlNative.glVertex3f(xs5, ys2, z1);
        OpenGlNative.glColor4ub(color8.R, color8.G, color8.B, color8.A);
        OpenGlNative.glTexCoord2f(u8, v1);
        OpenGlNative.glVertex3f(x1, ys1, z1);
        OpenGlNative.glColor4ub(color7.R, color7.G, color7.B, color7.A);
        OpenGlNative.glTexCoord2f(u7, v0);
        OpenGlNative.glVertex3f(xs7, y0, z1);
        OpenGlNative.glEnd();
        OpenGlNative.glBegin(5u);
        OpenGlNative.glColor4ub(color16.R, color16.G, color16.B, color16.A);
        OpenGlNative.glTexCoord2f(u1, v8);
        OpenGlNative.glVertex3f(xs1, y1, z1);
        OpenGlNative.glColor4ub(color17.R, color17.G, color17.B, color17.A);
        OpenGlNative.glTexCoord2f(u0, v7);
        OpenGlNative.glVertex3f(x0, ys7, z1);
        OpenGlNative.glColor4ub(color15.R, color15.G, color15.B, color15.A);
        OpenGlNative.glTexCoord2f(u3, v6);
        OpenGlNative.glVertex3f(xs3, ys6, z1);
        OpenGlNative.glColor4ub(color18.R, color18.G, color18.B, color18.A);
        OpenGlNative.glTexCoord2f(u3, v4);
        OpenGlNative.glVertex3f(xs3, ys4, z1);
        OpenGlNative.glColor4ub(color12.R, color12.G, color12.B, color12.A);
        OpenGlNative.glTexCoord2f(u5, v6);
        OpenGlNative.glVertex3f(xs5, ys6, z1);
        OpenGlNative.glColor4ub(color9.R, color9.G, color9.B, color9.A);
        OpenGlNative.glTexCoord2f(u5, v4);
        OpenGlNative.glVertex3f(xs5, ys4, z1);
        OpenGlNative.glColor4ub(color11.R, color11.G, color11.B, color11.A);
        OpenGlNative.glTexCoord2f(u7, v8);
        OpenGlNative.glVertex3f(xs7, y1, z1);
        OpenGlNative.glColor4ub(color10.R, color10.G, color10.B, color10.A);
        OpenGlNative.glTexCoord2f(u8, v7);
        OpenGlNative.glVertex3f(x1, ys7, z1);
        OpenGlNative.glEnd();
        OpenGlNative.glBegin(5u);
        OpenGlNative.glColor4ub(color14.R, color14.G, color14.B, color14.A);
        OpenGlNative.glTexCoord2f(u3, v8);
        OpenGlNative.glVertex3f(xs3, y1, z1);
        OpenGlNative.glColor4ub(color15.R, color15.G, color15.B, color15.A);
        OpenGlNative.glTexCoord2f(u3, v6);
        OpenGlNative.glVertex3f(xs3, ys6, z1);
        OpenGlNative.glColor4ub(color13.R, color13.G, color13.B, color13.A);
        OpenGlNative.glTexCoord2f(u5, v8);
        OpenGlNative.glVertex3f(xs5, y1, z1);
        OpenGlNative.glColor4ub(color12.R, color12.G, color12.B, color12.A);
        OpenGlNative.glTexCoord2f(u5, v6);
        OpenGlNative.glVertex3f(xs5, ys6, z1);
        OpenGlNative.glEnd();
        // Sides are one GL_QUADS batch (mode 7) of 18 quads, one per outline edge, walking from
        // color1's point all the way back to it. Each quad emits the current point at z1 then z0,
        // then the next point at z0 then z1. Color and texture coordinate are therefore set once
        // per point and shared by both depths.
        OpenGlNative.glBegin(7u);
        // Each quad's normal lies in the xy plane, perpendicular to its edge. Axis directions
        // serve the tab and bar edges, and the 0.7071 diagonals serve the arm edges. These normals
        // are fixed values, independent of width, height and OuterRatio.
        OpenGlNative.glNormal3f(0f - diagonal, 0f - diagonal, 0f);
        OpenGlNative.glColor4ub(color1.R, color1.G, color1.B, color1.A);
        OpenGlNative.glTexCoord2f(u0, v1);
        OpenGlNative.glVertex3f(x0, ys1, z1);
        OpenGlNative.glVertex3f(x0, ys1, z0);
        OpenGlNative.glColor4ub(color2.R, color2.G, color2.B, color2.A);
        OpenGlNative.glTexCoord2f(u1, v0);
        OpenGlNative.glVertex3f(xs1, y0, z0);
        OpenGlNative.glVertex3f(xs1, y0, z1);
        // From (1/8,0) to (3/8,2/8): the inner lower edge of the lower-left arm, where it meets
        // the bottom tab, facing down and right.
        OpenGlNative.glNormal3f(diagonal, 0f - diagonal, 0f);
        OpenGlNative.glColor4ub(color2.R, color2.G, color2.B, color2.A);
        OpenGlNative.glTexCoord2f(u1, v0);
        OpenGlNative.glVertex3f(xs1, y0, z1);
        OpenGlNative.glVertex3f(xs1, y0, z0);
        OpenGlNative.glColor4ub(color3.R, color3.G, color3.B, color3.A);
        OpenGlNative.glTexCoord2f(u3, v2);
        OpenGlNative.glVertex3f(xs3, ys2, z0);
        OpenGlNative.glVertex3f(xs3, ys2, z1);
        // Left side of the bottom tab along x = 3/8, facing -X.
        OpenGlNative.glNormal3f(-1f, 0f, 0f);
        OpenGlNative.glColor4ub(color3.R, color3.G, color3.B, color3.A);
        OpenGlNative.glTexCoord2f(u3, v2);
        OpenGlNative.glVertex3f(xs3, ys2, z1);
        OpenGlNative.glVertex3f(xs3, ys2, z0);
        OpenGlNative.glColor4ub(color4.R, color4.G, color4.B, color4.A);
        OpenGlNative.glTexCoord2f(u3, v0);
        OpenGlNative.glVertex3f(xs3, y0, z0);
        OpenGlNative.glVertex3f(xs3, y0, z1);
        // Bottom of the tab along y0, facing -Y.
        OpenGlNative.glNormal3f(0f, -1f, 0f);
        OpenGlNative.glColor4ub(color4.R, color4.G, color4.B, color4.A);
        OpenGlNative.glTexCoord2f(u3, v0);
        OpenGlNative.glVertex3f(xs3, y0, z1);
        OpenGlNative.glVertex3f(xs3, y0, z0);
        OpenGlNative.glColor4ub(color5.R, color5.G, color5.B, color5.A);
        OpenGlNative.glTexCoord2f(u5, v0);
        OpenGlNative.glVertex3f(xs5, y0, z0);
        OpenGlNative.glVertex3f(xs5, y0, z1);
        // Right side of the bottom tab along x = 5/8, facing +X.
        OpenGlNative.glNormal3f(1f, 0f, 0f);
        OpenGlNative.glColor4ub(color5.R, color5.G, color5.B, color5.A);
        OpenGlNative.glTexCoord2f(u5, v0);
        OpenGlNative.glVertex3f(xs5, y0, z1);
        OpenGlNative.glVertex3f(xs5, y0, z0);
        OpenGlNative.glColor4ub(color6.R, color6.G, color6.B, color6.A);
        OpenGlNative.glTexCoord2f(u5, v2);
        OpenGlNative.glVertex3f(xs5, ys2, z0);
        OpenGlNative.glVertex3f(xs5, ys2, z1);
        OpenGlNative.glNormal3f(0f - diagonal, 0f - diagonal, 0f);
        OpenGlNative.glColor4ub(color6.R, color6.G, color6.B, color6.A);
        OpenGlNative.glTexCoord2f(u5, v2);
        OpenGlNative.glVertex3f(xs5, ys2, z1);
        OpenGlNative.glVertex3f(xs5, ys2, z0);
        OpenGlNative.glColor4ub(color7.R, color7.G, color7.B, color7.A);
        OpenGlNative.glTexCoord2f(u7, v0);
        OpenGlNative.glVertex3f(xs7, y0, z0);
        OpenGlNative.glVertex3f(xs7, y0, z1);
        OpenGlNative.glNormal3f(diagonal, 0f - diagonal, 0f);
        OpenGlNative.glColor4ub(color7.R, color7.G, color7.B, color7.A);
        OpenGlNative.glTexCoord2f(u7, v0);
        OpenGlNative.glVertex3f(xs7, y0, z1);
        OpenGlNative.glVertex3f(xs7, y0, z0);
        OpenGlNative.glColor4ub(color8.R, color8.G, color8.B, color8.A);
        OpenGlNative.glTexCoord2f(u8, v1);
        OpenGlNative.glVertex3f(x1, ys1, z0);
        OpenGlNative.glVertex3f(x1, ys1, z1);
        // From (1,1/8) to (5/8,4/8): the upper edge of the lower-right arm, running back in to the
        // centre.
        OpenGlNative.glNormal3f(diagonal, diagonal, 0f);
        OpenGlNative.glColor4ub(color8.R, color8.G, color8.B, color8.A);
        OpenGlNative.glTexCoord2f(u8, v1);
        OpenGlNative.glVertex3f(x1, ys1, z1);
        OpenGlNative.glVertex3f(x1, ys1, z0);
        OpenGlNative.glColor4ub(color9.R, color9.G, color9.B, color9.A);
        OpenGlNative.glTexCoord2f(u5, v4);
        OpenGlNative.glVertex3f(xs5, ys4, z0);
        OpenGlNative.glVertex3f(xs5, ys4, z1);
        // From (5/8,4/8) out to (1,7/8): the lower edge of the upper-right arm.
        OpenGlNative.glNormal3f(diagonal, 0f - diagonal, 0f);
        OpenGlNative.glColor4ub(color9.R, color9.G, color9.B, color9.A);
        OpenGlNative.glTexCoord2f(u5, v4);
        OpenGlNative.glVertex3f(xs5, ys4, z1);
        OpenGlNative.glVertex3f(xs5, ys4, z0);
        OpenGlNative.glColor4ub(color10.R, color10.G, color10.B, color10.A);
        OpenGlNative.glTexCoord2f(u8, v7);
        OpenGlNative.glVertex3f(x1, ys7, z0);
        OpenGlNative.glVertex3f(x1, ys7, z1);
        OpenGlNative.glNormal3f(diagonal, diagonal, 0f);
        OpenGlNative.glColor4ub(color10.R, color10.G, color10.B, color10.A);
        OpenGlNative.glTexCoord2f(u8, v7);
        OpenGlNative.glVertex3f(x1, ys7, z1);
        OpenGlNative.glVertex3f(x1, ys7, z0);
        OpenGlNative.glColor4ub(color11.R, color11.G, color11.B, color11.A);
        OpenGlNative.glTexCoord2f(u7, v8);
        OpenGlNative.glVertex3f(xs7, y1, z0);
        OpenGlNative.glVertex3f(xs7, y1, z1);
        // From (7/8,1) in to (5/8, OuterRatio row): the inner edge of the upper-right arm, where
        // it meets the top tab.
        OpenGlNative.glNormal3f(0f - diagonal, diagonal, 0f);
        OpenGlNative.glColor4ub(color11.R, color11.G, color11.B, color11.A);
        OpenGlNative.glTexCoord2f(u7, v8);
        OpenGlNative.glVertex3f(xs7, y1, z1);
        OpenGlNative.glVertex3f(xs7, y1, z0);
        OpenGlNative.glColor4ub(color12.R, color12.G, color12.B, color12.A);
        OpenGlNative.glTexCoord2f(u5, v6);
        OpenGlNative.glVertex3f(xs5, ys6, z0);
        OpenGlNative.glVertex3f(xs5, ys6, z1);
        OpenGlNative.glNormal3f(1f, 0f, 0f);
        OpenGlNative.glColor4ub(color12.R, color12.G, color12.B, color12.A);
        OpenGlNative.glTexCoord2f(u5, v6);
        OpenGlNative.glVertex3f(xs5, ys6, z1);
        OpenGlNative.glVertex3f(xs5, ys6, z0);
        OpenGlNative.glColor4ub(color13.R, color13.G, color13.B, color13.A);
        OpenGlNative.glTexCoord2f(u5, v8);
        OpenGlNative.glVertex3f(xs5, y1, z0);
        OpenGlNative.glVertex3f(xs5, y1, z1);
        // Top of the top tab along y1, facing +Y.
        OpenGlNative.glNormal3f(0f, 1f, 0f);
        OpenGlNative.glColor4ub(color13.R, color13.G, color13.B, color13.A);
        OpenGlNative.glTexCoord2f(u5, v8);
        OpenGlNative.glVertex3f(xs5, y1, z1);
        OpenGlNative.glVertex3f(xs5, y1, z0);
        OpenGlNative.glColor4ub(color14.R, color14.G, color14.B, color14.A);
        OpenGlNative.glTexCoord2f(u3, v8);
        OpenGlNative.glVertex3f(xs3, y1, z0);
        OpenGlNative.glVertex3f(xs3, y1, z1);
        OpenGlNative.glNormal3f(-1f, 0f, 0f);
        OpenGlNative.glColor4ub(color14.R, color14.G, color14.B, color14.A);
        OpenGlNative.glTexCoord2f(u3, v8);
        OpenGlNative.glVertex3f(xs3, y1, z1);
        OpenGlNative.glVertex3f(xs3, y1, z0);
        OpenGlNative.glColor4ub(color15.R, color15.G, color15.B, color15.A);
        OpenGlNative.glTexCoord2f(u3, v6);
        OpenGlNative.glVertex3f(xs3, ys6, z0);
        OpenGlNative.glVertex3f(xs3, ys6, z1);
        OpenGlNative.glNormal3f(diagonal, diagonal, 0f);
        OpenGlNative.glColor4ub(color15.R, color15.G, color15.B, color15.A);
        OpenGlNative.glTexCoord2f(u3, v6);
        OpenGlNative.glVertex3f(xs3, ys6, z1);
        OpenGlNative.glVertex3f(xs3, ys6, z0);
        OpenGlNative.glColor4ub(color16.R, color16.G, color16.B, color16.A);
        OpenGlNative.glTexCoord2f(u1, v8);
        OpenGlNative.glVertex3f(xs1, y1, z0);
        OpenGlNative.glVertex3f(xs1, y1, z1);
        OpenGlNative.glNormal3f(0f - diagonal, diagonal, 0f);
        OpenGlNative.glColor4ub(color16.R, color16.G, color16.B, color16.A);
        OpenGlNative.glTexCoord2f(u1, v8);
        OpenGlNative.glVertex3f(xs1, y1, z1);
        OpenGlNative.glVertex3f(xs1, y1, z0);
        OpenGlNative.glColor4ub(color17.R, color17.G, color17.B, color17.A);
        OpenGlNative.glTexCoord2f(u0, v7);
        OpenGlNative.glVertex3f(x0, ys7, z0);
        OpenGlNative.glVertex3f(x0, ys7, z1);
        // From (0,7/8) to (3/8,4/8): the lower edge of the upper-left arm.
        OpenGlNative.glNormal3f(0f - diagonal, 0f - diagonal, 0f);
        OpenGlNative.glColor4ub(color17.R, color17.G, color17.B, color17.A);
        OpenGlNative.glTexCoord2f(u0, v7);
        OpenGlNative.glVertex3f(x0, ys7, z1);
        OpenGlNative.glVertex3f(x0, ys7, z0);
        OpenGlNative.glColor4ub(color18.R, color18.G, color18.B, color18.A);
        OpenGlNative.glTexCoord2f(u3, v4);
        OpenGlNative.glVertex3f(xs3, ys4, z0);
        OpenGlNative.glVertex3f(xs3, ys4, z1);
        // The last quad runs from (3/8,4/8) back to the first point (0,1/8). This closes the side
        // wall so it has no gap.
        OpenGlNative.glNormal3f(0f - diagonal, diagonal, 0f);
        OpenGlNative.glColor4ub(color18.R, color18.G, color18.B, color18.A);
        OpenGlNative.glTexCoord2f(u3, v4);
        OpenGlNative.glVertex3f(xs3, ys4, z1);
        OpenGlNative.glVertex3f(xs3, ys4, z0);
        OpenGlNative.glColor4ub(color1.R, color1.G, color1.B, color1.A);
        OpenGlNative.glTexCoord2f(u0, v1);
        OpenGlNative.glVertex3f(x0, ys1, z0);
        OpenGlNative.glVertex3f(x0, ys1, z1);
        OpenGlNative.glEnd();
    }

    /// <summary>
    /// Draws the twelve edges of a slab that spans from the horizontal midpoint to x1 and from 0.4
    /// to 0.6 of the height, between z0 and z1. This is the same slab DrawCubeFill fills. Example:
    /// x0 = 0, x1 = 8, y0 = 0, y1 = 10 give edges along x = 4 and x = 8 at y = 4 and y = 6.
    /// </summary>
    private static void DrawBoxLine(float x0, float y0, float z0, float x1, float y1, float z1, Line line)
    {
        // NoLine returns before ApplyLineStyle, so no line state is touched.
        if (line is NoLine)
        {
            return;
        }
        // Line style is applied before glBegin, while OpenGL still accepts state changes.
        ApplyLineStyle(line);
        float width = x1 - x0;
        float height = y1 - y0;
        float xMid = x0 + 0.5f * width;
        // x0 + width reproduces x1, up to float rounding.
        float xRight = x0 + width;
        float yLow = y0 + 0.4f * height;
        float yHigh = y0 + 0.6f * height;
        // Mode 1 (GL_LINES) takes vertices in pairs. These four give the two depth-direction edges
        // on the xMid side, one at yLow and one at yHigh.
        OpenGlNative.glBegin(1u);
        OpenGlNative.glVertex3f(xMid, yLow, z0);
        OpenGlNative.glVertex3f(xMid, yLow, z1);
        OpenGlNative.glVertex3f(xMid, yHigh, z1);
        OpenGlNative.glVertex3f(xMid, yHigh, z0);
        OpenGlNative.glEnd();
        // The same two depth edges on the right side, at xRight.
        OpenGlNative.glBegin(1u);
        OpenGlNative.glVertex3f(xRight, yLow, z1);
        OpenGlNative.glVertex3f(xRight, yLow, z0);
        OpenGlNative.glVertex3f(xRight, yHigh, z0);
        OpenGlNative.glVertex3f(xRight, yHigh, z1);
        OpenGlNative.glEnd();
        // Mode 2 (GL_LINE_LOOP) closes back to its first vertex, so four vertices draw the full
        // rectangle at z1; the next loop draws the one at z0. Together with the four depth edges,
        // this makes all twelve edges.
        OpenGlNative.glBegin(2u);
        OpenGlNative.glVertex3f(xRight, yLow, z1);
        OpenGlNative.glVertex3f(xMid, yLow, z1);
        OpenGlNative.glVertex3f(xMid, yHigh, z1);
        OpenGlNative.glVertex3f(xRight, yHigh, z1);
        OpenGlNative.glEnd();
        OpenGlNative.glBegin(2u);
        OpenGlNative.glVertex3f(xMid, yLow, z0);
        OpenGlNative.glVertex3f(xRight, yLow, z0);
        OpenGlNative.glVertex3f(xRight, yHigh, z0);
        OpenGlNative.glVertex3f(xMid, yHigh, z0);
        OpenGlNative.glEnd();
    }

    /// <summary>
    /// Fills the half-width slab DrawBoxLine outlines, with x from the midpoint to x1 and y from
    /// 0.4 to 0.6 of the height. It draws six quads, one per face, in a single GL_QUADS batch.
    /// </summary>
    private static void DrawCubeFill(float x0, float y0, float z0, float x1, float y1, float z1, Fill fill)
    {
        // NoFill returns before ApplyFillStyle and before any color is sampled.
        if (fill is NoFill)
        {
            return;
        }
        ApplyFillStyle(fill);
        // Only the four corners of the fill's unit square are sampled. The first argument picks
        // the x end (0 at xMid, 1 at xRight) and the second the y end (0 at yLow, 1 at yHigh).
        // Vertices that differ only in depth share a color, so shading varies across x and y but
        // never along z.
        Color color00 = GetFillColorAt(fill, 0f, 0f);
        Color color01 = GetFillColorAt(fill, 0f, 1f);
        Color color10 = GetFillColorAt(fill, 1f, 0f);
        Color color11 = GetFillColorAt(fill, 1f, 1f);
        // Texture coordinates follow the same 0/1 convention. The faces at xMid and xRight each
        // use a single texture column (u = 0 or u = 1), stretched over their depth.
        float u0 = 0f;
        float u1 = 1f;
        float v0 = 0f;
        float v1 = 1f;
        float width = x1 - x0;
        float height = y1 - y0;
        float xMid = x0 + 0.5f * width;
        float xRight = x0 + width;
        // Only a fifth of the height is filled: y0 = 0 and y1 = 10 give yLow = 4 and yHigh = 6.
        float yLow = y0 + 0.4f * height;
        float yHigh = y0 + 0.6f * height;
        OpenGlNative.glBegin(7u);
        // Each glNormal3f sits inside glBegin/glEnd, which OpenGL allows, and applies to the four
        // vertices after it, giving each face one flat normal. The faces come in the order -X, +X,
        // -Y, +Y, -Z, +Z.
        OpenGlNative.glNormal3f(-1f, 0f, 0f);
        OpenGlNative.glColor4ub(color00.R, color00.G, color00.B, color00.A);
        OpenGlNative.glTexCoord2f(u0, v0);
        OpenGlNative.glVertex3f(xMid, yLow, z0);
        OpenGlNative.glColor4ub(color00.R, color00.G, color00.B, color00.A);
        OpenGlNative.glTexCoord2f(u0, v0);
        OpenGlNative.glVertex3f(xMid, yLow, z1);
        OpenGlNative.glColor4ub(color01.R, color01.G, color01.B, color01.A);
        OpenGlNative.glTexCoord2f(u0, v1);
        OpenGlNative.glVertex3f(xMid, yHigh, z1);
        OpenGlNative.glColor4ub(color01.R, color01.G, color01.B, color01.A);
        OpenGlNative.glTexCoord2f(u0, v1);
        OpenGlNative.glVertex3f(xMid, yHigh, z0);
        OpenGlNative.glNormal3f(1f, 0f, 0f);
        OpenGlNative.glColor4ub(color10.R, color10.G, color10.B, color10.A);
        OpenGlNative.glTexCoord2f(u1, v0);
        OpenGlNative.glVertex3f(xRight, yLow, z1);
        OpenGlNative.glColor4ub(color10.R, color10.G, color10.B, color10.A);
        OpenGlNative.glTexCoord2f(u1, v0);
        OpenGlNative.glVertex3f(xRight, yLow, z0);
        OpenGlNative.glColor4ub(color11.R, color11.G, color11.B, color11.A);
        OpenGlNative.glTexCoord2f(u1, v1);
        OpenGlNative.glVertex3f(xRight, yHigh, z0);
        OpenGlNative.glColor4ub(color11.R, color11.G, color11.B, color11.A);
        OpenGlNative.glTexCoord2f(u1, v1);
        OpenGlNative.glVertex3f(xRight, yHigh, z1);
        OpenGlNative.glNormal3f(0f, -1f, 0f);
        OpenGlNative.glColor4ub(color00.R, color00.G, color00.B, color00.A);
        OpenGlNative.glTexCoord2f(u0, v0);
        OpenGlNative.glVertex3f(xMid, yLow, z0);
        OpenGlNative.glColor4ub(color10.R, color10.G, color10.B, color10.A);
        OpenGlNative.glTexCoord2f(u1, v0);
        OpenGlNative.glVertex3f(xRight, yLow, z0);
        OpenGlNative.glColor4ub(color10.R, color10.G, color10.B, color10.A);
        OpenGlNative.glTexCoord2f(u1, v0);
        OpenGlNative.glVertex3f(xRight, yLow, z1);
        OpenGlNative.glColor4ub(color00.R, color00.G, color00.B, color00.A);
        OpenGlNative.glTexCoord2f(u0, v0);
        OpenGlNative.glVertex3f(xMid, yLow, z1);
        OpenGlNative.glNormal3f(0f, 1f, 0f);
        OpenGlNative.glColor4ub(color01.R, color01.G, color01.B, color01.A);
        OpenGlNative.glTexCoord2f(u0, v1);
        OpenGlNative.glVertex3f(xMid, yHigh, z1);
        OpenGlNative.glColor4ub(color11.R, color11.G, color11.B, color11.A);
        OpenGlNative.glTexCoord2f(u1, v1);
        OpenGlNative.glVertex3f(xRight, yHigh, z1);
        OpenGlNative.glColor4ub(color11.R, color11.G, color11.B, color11.A);
        OpenGlNative.glTexCoord2f(u1, v1);
        OpenGlNative.glVertex3f(xRight, yHigh, z0);
        OpenGlNative.glColor4ub(color01.R, color01.G, color01.B, color01.A);
        OpenGlNative.glTexCoord2f(u0, v1);
        OpenGlNative.glVertex3f(xMid, yHigh, z0);
        // The z0 face lists its corners in the opposite turning order from the z1 face below. The
        // two caps therefore wind oppositely, like their normals.
        OpenGlNative.glNormal3f(0f, 0f, -1f);
        OpenGlNative.glColor4ub(color10.R, color10.G, color10.B, color10.A);
        OpenGlNative.glTexCoord2f(u1, v0);
        OpenGlNative.glVertex3f(xRight, yLow, z0);
        OpenGlNative.glColor4ub(color00.R, color00.G, color00.B, color00.A);
        OpenGlNative.glTexCoord2f(u0, v0);
        OpenGlNative.glVertex3f(xMid, yLow, z0);
        OpenGlNative.glColor4ub(color01.R, color01.G, color01.B, color01.A);
        OpenGlNative.glTexCoord2f(u0, v1);
        OpenGlNative.glVertex3f(xMid, yHigh, z0);
        OpenGlNative.glColor4ub(color11.R, color11.G, color11.B, color11.A);
        OpenGlNative.glTexCoord2f(u1, v1);
        OpenGlNative.glVertex3f(xRight, yHigh, z0);
        OpenGlNative.glNormal3f(0f, 0f, 1f);
        OpenGlNative.glColor4ub(color00.R, color00.G, color00.B, color00.A);
        OpenGlNative.glTexCoord2f(u0, v0);
        OpenGlNative.glVertex3f(xMid, yLow, z1);
        OpenGlNative.glColor4ub(color10.R, color10.G, color10.B, color10.A);
        OpenGlNative.glTexCoord2f(u1, v0);
        OpenGlNative.glVertex3f(xRight, yLow, z1);
        OpenGlNative.glColor4ub(color11.R, color11.G, color11.B, color11.A);
        OpenGlNative.glTexCoord2f(u1, v1);
        OpenGlNative.glVertex3f(xRight, yHigh, z1);
        OpenGlNative.glColor4ub(color01.R, color01.G, color01.B, color01.A);
        OpenGlNative.glTexCoord2f(u0, v1);
        OpenGlNative.glVertex3f(xMid, yHigh, z1);
        OpenGlNative.glEnd();
    }

    /// <summary>
    /// Draws the twelve edges of a slab across the full width from x0 to x1, between 0.4 and 0.6 of
    /// the height and between z0 and z1. This is the volume DrawPrismFill fills. It uses
    /// DrawBoxLine's vertex pattern with x0 and x1 in place of xMid and xRight.
    /// </summary>
    private static void DrawCubeLine(float x0, float y0, float z0, float x1, float y1, float z1, Line line)
    {
        if (line is NoLine)
        {
            return;
        }
        ApplyLineStyle(line);
        // Only the y range is derived. x0 and x1 are used as given, and nothing reorders them.
        float height = y1 - y0;
        float yLow = y0 + 0.4f * height;
        float yHigh = y0 + 0.6f * height;
        // GL_LINES pairs give the depth edges at x0, one for the low row and one for the high row.
        OpenGlNative.glBegin(1u);
        OpenGlNative.glVertex3f(x0, yLow, z0);
        OpenGlNative.glVertex3f(x0, yLow, z1);
        OpenGlNative.glVertex3f(x0, yHigh, z1);
        OpenGlNative.glVertex3f(x0, yHigh, z0);
        OpenGlNative.glEnd();
        // The matching depth edges at x1.
        OpenGlNative.glBegin(1u);
        OpenGlNative.glVertex3f(x1, yLow, z1);
        OpenGlNative.glVertex3f(x1, yLow, z0);
        OpenGlNative.glVertex3f(x1, yHigh, z0);
        OpenGlNative.glVertex3f(x1, yHigh, z1);
        OpenGlNative.glEnd();
        // GL_LINE_LOOP rectangles at z1 and then z0 complete the two end faces.
        OpenGlNative.glBegin(2u);
        OpenGlNative.glVertex3f(x1, yLow, z1);
        OpenGlNative.glVertex3f(x0, yLow, z1);
        OpenGlNative.glVertex3f(x0, yHigh, z1);
        OpenGlNative.glVertex3f(x1, yHigh, z1);
        OpenGlNative.glEnd();
        OpenGlNative.glBegin(2u);
        OpenGlNative.glVertex3f(x0, yLow, z0);
        OpenGlNative.glVertex3f(x1, yLow, z0);
        OpenGlNative.glVertex3f(x1, yHigh, z0);
        OpenGlNative.glVertex3f(x0, yHigh, z0);
        OpenGlNative.glEnd();
    }

    /// <summary>
    /// Fills the full-width slab DrawCubeLine outlines with six flat-shaded quads. It uses the same
    /// face order, corner colors and 0/1 texture coordinates as DrawCubeFill, with x0 and x1 as the
    /// x extents.
    /// </summary>
    private static void DrawPrismFill(float x0, float y0, float z0, float x1, float y1, float z1, Fill fill)
    {
        if (fill is NoFill)
        {
            return;
        }
        ApplyFillStyle(fill);
        // As in DrawCubeFill, the slab covers only the 0.4 to 0.6 band of the height. For example,
        // y0 = 20 and y1 = 40 give 28 to 32.
        float height = y1 - y0;
        float yLow = y0 + 0.4f * height;
        float yHigh = y0 + 0.6f * height;
        // Corner colors: the first argument is 0 at x0 and 1 at x1, the second 0 at yLow and 1 at
        // yHigh. Vertices at z0 and z1 share them.
        Color color00 = GetFillColorAt(fill, 0f, 0f);
        Color color01 = GetFillColorAt(fill, 0f, 1f);
        Color color10 = GetFillColorAt(fill, 1f, 0f);
        Color color11 = GetFillColorAt(fill, 1f, 1f);
        float u0 = 0f;
        float u1 = 1f;
        float v0 = 0f;
        float v1 = 1f;
        // Faces run -X, +X, -Y, +Y, -Z, +Z. Each has its normal set just before its four vertices,
        // and the z0 and z1 faces wind oppositely.
        OpenGlNative.glBegin(7u);
        OpenGlNative.glNormal3f(-1f, 0f, 0f);
        OpenGlNative.glColor4ub(color00.R, color00.G, color00.B, color00.A);
        OpenGlNative.glTexCoord2f(u0, v0);
        OpenGlNative.glVertex3f(x0, yLow, z0);
        OpenGlNative.glColor4ub(color00.R, color00.G, color00.B, color00.A);
        OpenGlNative.glTexCoord2f(u0, v0);
        OpenGlNative.glVertex3f(x0, yLow, z1);
        OpenGlNative.glColor4ub(color01.R, color01.G, color01.B, color01.A);
        OpenGlNative.glTexCoord2f(u0, v1);
        OpenGlNative.glVertex3f(x0, yHigh, z1);
        OpenGlNative.glColor4ub(color01.R, color01.G, color01.B, color01.A);
        OpenGlNative.glTexCoord2f(u0, v1);
        OpenGlNative.glVertex3f(x0, yHigh, z0);
        OpenGlNative.glNormal3f(1f, 0f, 0f);
        OpenGlNative.glColor4ub(color10.R, color10.G, color10.B, color10.A);
        OpenGlNative.glTexCoord2f(u1, v0);
        OpenGlNative.glVertex3f(x1, yLow, z1);
        OpenGlNative.glColor4ub(color10.R, color10.G, color10.B, color10.A);
        OpenGlNative.glTexCoord2f(u1, v0);
        OpenGlNative.glVertex3f(x1, yLow, z0);
        OpenGlNative.glColor4ub(color11.R, color11.G, color11.B, color11.A);
        OpenGlNative.glTexCoord2f(u1, v1);
        OpenGlNative.glVertex3f(x1, yHigh, z0);
        OpenGlNative.glColor4ub(color11.R, color11.G, color11.B, color11.A);
        OpenGlNative.glTexCoord2f(u1, v1);
        OpenGlNative.glVertex3f(x1, yHigh, z1);
        OpenGlNative.glNormal3f(0f, -1f, 0f);
        OpenGlNative.glColor4ub(color00.R, color00.G, color00.B, color00.A);
        OpenGlNative.glTexCoord2f(u0, v0);
        OpenGlNative.glVertex3f(x0, yLow, z0);
        OpenGlNative.glColor4ub(color10.R, color10.G, color10.B, color10.A);
        OpenGlNative.glTexCoord2f(u1, v0);
        OpenGlNative.glVertex3f(x1, yLow, z0);
        OpenGlNative.glColor4ub(color10.R, color10.G, color10.B, color10.A);
        OpenGlNative.glTexCoord2f(u1, v0);
        OpenGlNative.glVertex3f(x1, yLow, z1);
        OpenGlNative.glColor4ub(color00.R, color00.G, color00.B, color00.A);
        OpenGlNative.glTexCoord2f(u0, v0);
        OpenGlNative.glVertex3f(x0, yLow, z1);
        OpenGlNative.glNormal3f(0f, 1f, 0f);
        OpenGlNative.glColor4ub(color01.R, color01.G, color01.B, color01.A);
        OpenGlNative.glTexCoord2f(u0, v1);
        OpenGlNative.glVertex3f(x0, yHigh, z1);
        OpenGlNative.glColor4ub(color11.R, color11.G, color11.B, color11.A);
        OpenGlNative.glTexCoord2f(u1, v1);
        OpenGlNative.glVertex3f(x1, yHigh, z1);
        OpenGlNative.glColor4ub(color11.R, color11.G, color11.B, color11.A);
        OpenGlNative.glTexCoord2f(u1, v1);
        OpenGlNative.glVertex3f(x1, yHigh, z0);
        OpenGlNative.glColor4ub(color01.R, color01.G, color01.B, color01.A);
        OpenGlNative.glTexCoord2f(u0, v1);
        OpenGlNative.glVertex3f(x0, yHigh, z0);
        OpenGlNative.glNormal3f(0f, 0f, -1f);
        OpenGlNative.glColor4ub(color10.R, color10.G, color10.B, color10.A);
        OpenGlNative.glTexCoord2f(u1, v0);
        OpenGlNative.glVertex3f(x1, yLow, z0);
        OpenGlNative.glColor4ub(color00.R, color00.G, color00.B, color00.A);
        OpenGlNative.glTexCoord2f(u0, v0);
        OpenGlNative.glVertex3f(x0, yLow, z0);
        OpenGlNative.glColor4ub(color01.R, color01.G, color01.B, color01.A);
        OpenGlNative.glTexCoord2f(u0, v1);
        OpenGlNative.glVertex3f(x0, yHigh, z0);
        OpenGlNative.glColor4ub(color11.R, color11.G, color11.B, color11.A);
        OpenGlNative.glTexCoord2f(u1, v1);
        OpenGlNative.glVertex3f(x1, yHigh, z0);
        OpenGlNative.glNormal3f(0f, 0f, 1f);
        OpenGlNative.glColor4ub(color00.R, color00.G, color00.B, color00.A);
        OpenGlNative.glTexCoord2f(u0, v0);
        OpenGlNative.glVertex3f(x0, yLow, z1);
        OpenGlNative.glColor4ub(color10.R, color10.G, color10.B, color10.A);
        OpenGlNative.glTexCoord2f(u1, v0);
        OpenGlNative.glVertex3f(x1, yLow, z1);
        OpenGlNative.glColor4ub(color11.R, color11.G, color11.B, color11.A);
        OpenGlNative.glTexCoord2f(u1, v1);
        OpenGlNative.glVertex3f(x1, yHigh, z1);
        OpenGlNative.glColor4ub(color01.R, color01.G, color01.B, color01.A);
        OpenGlNative.glTexCoord2f(u0, v1);
        OpenGlNative.glVertex3f(x0, yHigh, z1);
        OpenGlNative.glEnd();
    }

    /// <summary>
    /// Only BuiltinMarker instances are drawn, by passing their Shape on. Any other Marker subtype,
    /// and null (for which the type test is false), draws nothing.
    /// </summary>
    public static void DrawMarkerLine(float x0, float y0, float x1, float y1, Marker marker, Line line)
    {
        if (marker is BuiltinMarker)
        {
            DrawMarkerShapeLine(x0, y0, x1, y1, ((BuiltinMarker)marker).Shape, line);
        }
    }

    /// <summary>
    /// Draws the 2D outline of a built-in shape inside the rectangle (x0,y0)-(x1,y1) by dispatching
    /// to one per-shape outline routine.
    /// </summary>
    public static void DrawMarkerShapeLine(float x0, float y0, float x1, float y1, MarkerShape shape, Line line)
    {
        // NoLine returns before the corners are reordered or any routine is called.
        if (line is NoLine)
        {
            return;
        }
        // The corners are put in order so every outline routine receives x0 <= x1 and y0 <= y1.
        // For example, (10,5)-(2,8) becomes (2,5)-(10,8). The swaps change only the local
        // parameter copies.
        if (x0 > x1)
        {
            float tempX = x0;
            x0 = x1;
            x1 = tempX;
        }
        if (y0 > y1)
        {
            float tempY = y0;
            y0 = y1;
            y1 = tempY;
        }
        // Each case hands the ordered rectangle and the line to one outline routine; Star goes to
        // DrawAsteriskOutline.
        switch (shape)
        {
            // Any shape without a case, including values outside the enum's named members, draws
            // nothing.
            default:
                return;
            case MarkerShape.Square:
                DrawSquareOutline(x0, y0, x1, y1, line);
                return;
            case MarkerShape.Diamond:
                DrawDiamondOutline(x0, y0, x1, y1, line);
                return;
            case MarkerShape.Star:
                DrawAsteriskOutline(x0, y0, x1, y1, line);
                return;
            case MarkerShape.Triangle:
                DrawTriangleOutline(x0, y0, x1, y1, line);
                return;
            case MarkerShape.Circle:
                DrawCircleOutline(x0, y0, x1, y1, line);
                return;
            case MarkerShape.Dot:
                DrawDotOutline(x0, y0, x1, y1, line);
                return;
            case MarkerShape.Plus:
                DrawPlusOutline(x0, y0, x1, y1, line);
                return;
            case MarkerShape.Dash:
                DrawDashOutline(x0, y0, x1, y1, line);
                return;
            case MarkerShape.X:
                DrawXOutline(x0, y0, x1, y1, line);
                return;
        }
    }

    /// <summary>
    /// Fill counterpart of DrawMarkerLine: BuiltinMarker shapes go to FillMarker, while other
    /// markers and null draw nothing. Unlike DrawMarkerShapeLine, this path makes no NoFill check
    /// and does no corner reordering itself. The corners reach FillMarker exactly as received.
    /// </summary>
    public static void DrawMarkerFill(float x0, float y0, float x1, float y1, Marker marker, Fill fill)
    {
        if (marker is BuiltinMarker)
        {
            FillMarker(x0, y0, x1, y1, ((BuiltinMarker)marker).Shape, fill);
        }
    }
}
