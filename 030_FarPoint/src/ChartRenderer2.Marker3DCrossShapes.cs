/*
 * Builds 3D marker geometry for several cross-style chart point shapes in immediate-mode OpenGL.
 * Each routine takes a box given by its left, bottom and front corner and its right, top and back
 * corner, plus a Fill or a Line. Fill routines emit a solid prism: a front face with normal
 * (0,0,-1) and a back face with normal (0,0,1), both as triangle strips, then one batch of quads
 * for the side walls, with per-vertex colors from GetFillColorAt and texture coordinates at the
 * same fractional positions. Line routines either draw flat crosses at half depth or trace a prism
 * outline as front and back loops joined by depth edges. Every routine returns on NoFill or NoLine
 * before any style call, and otherwise applies its style before the first glBegin.
 * FillDiamondShape and DrawWireGrid trace the same twelve-point outline, which takes its outer
 * fraction from OuterRatio.
 */
using FarPoint.Win.Chart;
using System;
using System.Drawing;

internal static partial class ChartRenderer2
{
    /// <summary>
    /// Fills a solid plus-shaped prism whose vertical and horizontal arms both span the middle band
    /// from 0.3 to 0.7 of the box. Each face is three triangle strips: the bottom arm, the
    /// full-width horizontal band including the centre square, and the top arm. Twelve quads then
    /// close the sides along the outline. The front face's strips and the back face's strips cover
    /// the same rectangles in different vertex orders, so the two faces wind in opposite directions
    /// to match their opposite normals.
    /// </summary>
    private static void FillBox3D(float left, float bottom, float front, float right, float top, float back, Fill fill)
    {
        // A NoFill returns before ApplyFillStyle, so neither style state nor geometry is touched.
        if (fill is NoFill)
        {
            return;
        }
        // Called once before any vertex is sent, so every primitive below is drawn under the style
        // it sets.
        ApplyFillStyle(fill);
        // The four stops split each axis into three bands, 0–0.3, 0.3–0.7 and 0.7–1; the middle
        // band is the thickness of both arms, so the arms are 40% of the box wide and tall.
        float stop0 = 0.0f;
        float stop1 = 0.3f;
        float stop2 = 0.7f;
        float stop3 = 1f;

        // Width and height are signed; if right is less than left the fractions still land between
        // the two edges, only mirrored, and a zero width collapses every x coordinate onto left.
        float width = right - left;
        float height = top - bottom;
        // Example: left 0, right 10, bottom 0, top 20 gives innerLeft 3, innerRight 7, innerBottom
        // 6 and innerTop 14, so the bottom arm is the rectangle x 3–7, y 0–6.
        float innerLeft = left + stop1 * width;
        float innerBottom = bottom + stop1 * height;
        float innerRight = left + stop2 * width;
        float innerTop = bottom + stop2 * height;

        // Each colorXY samples the fill at stop X across and stop Y up, so color10 is at (0.3, 0).
        // Only the twelve corners of the plus outline are sampled, including the four inner
        // corners 11, 21, 22 and 12; no vertex sits at a box corner such as (0,0).
        Color color10 = GetFillColorAt(fill, stop1, stop0);
        Color color20 = GetFillColorAt(fill, stop2, stop0);
        Color color21 = GetFillColorAt(fill, stop2, stop1);
        Color color31 = GetFillColorAt(fill, stop3, stop1);
        Color color32 = GetFillColorAt(fill, stop3, stop2);
        Color color22 = GetFillColorAt(fill, stop2, stop2);
        Color color23 = GetFillColorAt(fill, stop2, stop3);
        Color color13 = GetFillColorAt(fill, stop1, stop3);
        Color color12 = GetFillColorAt(fill, stop1, stop2);
        Color color02 = GetFillColorAt(fill, stop0, stop2);
        Color color01 = GetFillColorAt(fill, stop0, stop1);
        Color color11 = GetFillColorAt(fill, stop1, stop1);

        // Texture coordinates reuse the same stops as the color samples, so a vertex's texel and
        // its sampled color refer to one fractional position; (innerLeft, bottom) gets texcoord
        // (0.3, 0) and color10.
        float u0 = stop0;
        float u1 = stop1;
        float u2 = stop2;
        float u3 = stop3;

        float v0 = stop0;
        float v1 = stop1;
        float v2 = stop2;
        float v3 = stop3;

        // Set outside glBegin, this normal stays current for every front-face vertex until the
        // back face replaces it.
        OpenGlNative.glNormal3f(0f, 0f, -1f);

        // Mode 5 is OpenGL's GL_TRIANGLE_STRIP. Four vertices alternating between the innerBottom
        // and bottom rows, from innerRight to innerLeft, give two triangles covering the bottom
        // arm.
        OpenGlNative.glBegin(5u);
        OpenGlNative.glColor4ub(color21.R, color21.G, color21.B, color21.A);
        OpenGlNative.glTexCoord2f(u2, v1);
        OpenGlNative.glVertex3f(innerRight, innerBottom, front);

        OpenGlNative.glColor4ub(color20.R, color20.G, color20.B, color20.A);
        OpenGlNative.glTexCoord2f(u2, v0);
        OpenGlNative.glVertex3f(innerRight, bottom, front);

        OpenGlNative.glColor4ub(color11.R, color11.G, color11.B, color11.A);
        OpenGlNative.glTexCoord2f(u1, v1);
        OpenGlNative.glVertex3f(innerLeft, innerBottom, front);

        OpenGlNative.glColor4ub(color10.R, color10.G, color10.B, color10.A);
        OpenGlNative.glTexCoord2f(u1, v0);
        OpenGlNative.glVertex3f(innerLeft, bottom, front);
        OpenGlNative.glEnd();

        // Eight vertices zigzag between innerTop and innerBottom from right to left, giving six
        // triangles that cover the whole horizontal band, the centre square included.
        OpenGlNative.glBegin(5u);
        OpenGlNative.glColor4ub(color32.R, color32.G, color32.B, color32.A);
        OpenGlNative.glTexCoord2f(u3, v2);
        OpenGlNative.glVertex3f(right, innerTop, front);

        OpenGlNative.glColor4ub(color31.R, color31.G, color31.B, color31.A);
        OpenGlNative.glTexCoord2f(u3, v1);
        OpenGlNative.glVertex3f(right, innerBottom, front);

        OpenGlNative.glColor4ub(color22.R, color22.G, color22.B, color22.A);
        OpenGlNative.glTexCoord2f(u2, v2);
        OpenGlNative.glVertex3f(innerRight, innerTop, front);

        OpenGlNative.glColor4ub(color21.R, color21.G, color21.B, color21.A);
        OpenGlNative.glTexCoord2f(u2, v1);
        OpenGlNative.glVertex3f(innerRight, innerBottom, front);

        OpenGlNative.glColor4ub(color12.R, color12.G, color12.B, color12.A);
        OpenGlNative.glTexCoord2f(u1, v2);
        OpenGlNative.glVertex3f(innerLeft, innerTop, front);

        OpenGlNative.glColor4ub(color11.R, color11.G, color11.B, color11.A);
        OpenGlNative.glTexCoord2f(u1, v1);
        OpenGlNative.glVertex3f(innerLeft, innerBottom, front);

        OpenGlNative.glColor4ub(color02.R, color02.G, color02.B, color02.A);
        OpenGlNative.glTexCoord2f(u0, v2);
        OpenGlNative.glVertex3f(left, innerTop, front);

        OpenGlNative.glColor4ub(color01.R, color01.G, color01.B, color01.A);
        OpenGlNative.glTexCoord2f(u0, v1);
        OpenGlNative.glVertex3f(left, innerBottom, front);
        OpenGlNative.glEnd();

        // Top arm, the same two-triangle pattern as the bottom arm but between innerTop and top.
        OpenGlNative.glBegin(5u);
        OpenGlNative.glColor4ub(color23.R, color23.G, color23.B, color23.A);
        OpenGlNative.glTexCoord2f(u2, v3);
        OpenGlNative.glVertex3f(innerRight, top, front);

        OpenGlNative.glColor4ub(color22.R, color22.G, color22.B, color22.A);
        OpenGlNative.glTexCoord2f(u2, v2);
        OpenGlNative.glVertex3f(innerRight, innerTop, front);

        OpenGlNative.glColor4ub(color13.R, color13.G, color13.B, color13.A);
        OpenGlNative.glTexCoord2f(u1, v3);
        OpenGlNative.glVertex3f(innerLeft, top, front);

        OpenGlNative.glColor4ub(color12.R, color12.G, color12.B, color12.A);
        OpenGlNative.glTexCoord2f(u1, v2);
        OpenGlNative.glVertex3f(innerLeft, innerTop, front);
        OpenGlNative.glEnd();

        // Back face at z = back. The bottom arm now starts at innerLeft, the band runs left to
        // right, and the top arm starts at innerLeft, which flips the triangle winding against the
        // front face. In the example, front (7,6),(7,0),(3,6) turns clockwise seen from +z while
        // back (3,6),(3,0),(7,6) turns counter-clockwise.
        OpenGlNative.glNormal3f(0f, 0f, 1f);

        OpenGlNative.glBegin(5u);
        OpenGlNative.glColor4ub(color11.R, color11.G, color11.B, color11.A);
        OpenGlNative.glTexCoord2f(u1, v1);
        OpenGlNative.glVertex3f(innerLeft, innerBottom, back);

        OpenGlNative.glColor4ub(color10.R, color10.G, color10.B, color10.A);
        OpenGlNative.glTexCoord2f(u1, v0);
        OpenGlNative.glVertex3f(innerLeft, bottom, back);

        OpenGlNative.glColor4ub(color21.R, color21.G, color21.B, color21.A);
        OpenGlNative.glTexCoord2f(u2, v1);
        OpenGlNative.glVertex3f(innerRight, innerBottom, back);

        OpenGlNative.glColor4ub(color20.R, color20.G, color20.B, color20.A);
        OpenGlNative.glTexCoord2f(u2, v0);
        OpenGlNative.glVertex3f(innerRight, bottom, back);
        OpenGlNative.glEnd();

        OpenGlNative.glBegin(5u);
        OpenGlNative.glColor4ub(color02.R, color02.G, color02.B, color02.A);
        OpenGlNative.glTexCoord2f(u0, v2);
        OpenGlNative.glVertex3f(left, innerTop, back);

        OpenGlNative.glColor4ub(color01.R, color01.G, color01.B, color01.A);
        OpenGlNative.glTexCoord2f(u0, v1);
        OpenGlNative.glVertex3f(left, innerBottom, back);

        OpenGlNative.glColor4ub(color12.R, color12.G, color12.B, color12.A);
        OpenGlNative.glTexCoord2f(u1, v2);
        OpenGlNative.glVertex3f(innerLeft, innerTop, back);

        OpenGlNative.glColor4ub(color11.R, color11.G, color11.B, color11.A);
        OpenGlNative.glTexCoord2f(u1, v1);
        OpenGlNative.glVertex3f(innerLeft, innerBottom, back);

        OpenGlNative.glColor4ub(color22.R, color22.G, color22.B, color22.A);
        OpenGlNative.glTexCoord2f(u2, v2);
        OpenGlNative.glVertex3f(innerRight, innerTop, back);

        OpenGlNative.glColor4ub(color21.R, color21.G, color21.B, color21.A);
        OpenGlNative.glTexCoord2f(u2, v1);
        OpenGlNative.glVertex3f(innerRight, innerBottom, back);

        OpenGlNative.glColor4ub(color32.R, color32.G, color32.B, color32.A);
        OpenGlNative.glTexCoord2f(u3, v2);
        OpenGlNative.glVertex3f(right, innerTop, back);

        OpenGlNative.glColor4ub(color31.R, color31.G, color31.B, color31.A);
        OpenGlNative.glTexCoord2f(u3, v1);
        OpenGlNative.glVertex3f(right, innerBottom, back);
        OpenGlNative.glEnd();

        OpenGlNative.glBegin(5u);
        OpenGlNative.glColor4ub(color13.R, color13.G, color13.B, color13.A);
        OpenGlNative.glTexCoord2f(u1, v3);
        OpenGlNative.glVertex3f(innerLeft, top, back);

        OpenGlNative.glColor4ub(color12.R, color12.G, color12.B, color12.A);
        OpenGlNative.glTexCoord2f(u1, v2);
        OpenGlNative.glVertex3f(innerLeft, innerTop, back);

        OpenGlNative.glColor4ub(color23.R, color23.G, color23.B, color23.A);
        OpenGlNative.glTexCoord2f(u2, v3);
        OpenGlNative.glVertex3f(innerRight, top, back);

        OpenGlNative.glColor4ub(color22.R, color22.G, color22.B, color22.A);
        OpenGlNative.glTexCoord2f(u2, v2);
        OpenGlNative.glVertex3f(innerRight, innerTop, back);
        OpenGlNative.glEnd();

        // Mode 7 is GL_QUADS, so each group of four vertices is one side wall. The twelve walls
        // walk the plus outline counter-clockwise with y up, starting under the left arm and going
        // down the bottom arm next.
        OpenGlNative.glBegin(7u);
        // A normal set between glBegin and glEnd applies to the vertices that follow. Each wall
        // therefore sets its own outward normal, here -y for the underside of the left arm.
        OpenGlNative.glNormal3f(0f, -1f, 0f);

        // Each wall gives one outline point back then front, and the next point front then back,
        // with one color and texcoord per point. Colors therefore vary along the outline but not
        // through the depth, and every quad keeps the same winding.
        OpenGlNative.glColor4ub(color01.R, color01.G, color01.B, color01.A);
        OpenGlNative.glTexCoord2f(u0, v1);
        OpenGlNative.glVertex3f(left, innerBottom, back);
        OpenGlNative.glVertex3f(left, innerBottom, front);

        OpenGlNative.glColor4ub(color11.R, color11.G, color11.B, color11.A);
        OpenGlNative.glTexCoord2f(u1, v1);
        OpenGlNative.glVertex3f(innerLeft, innerBottom, front);
        OpenGlNative.glVertex3f(innerLeft, innerBottom, back);

        // Left side of the bottom arm, facing -x; its first point repeats the previous wall's last
        // corner because quads share no vertices.
        OpenGlNative.glNormal3f(-1f, 0f, 0f);

        OpenGlNative.glColor4ub(color11.R, color11.G, color11.B, color11.A);
        OpenGlNative.glTexCoord2f(u1, v1);
        OpenGlNative.glVertex3f(innerLeft, innerBottom, back);
        OpenGlNative.glVertex3f(innerLeft, innerBottom, front);

        OpenGlNative.glColor4ub(color10.R, color10.G, color10.B, color10.A);
        OpenGlNative.glTexCoord2f(u1, v0);
        OpenGlNative.glVertex3f(innerLeft, bottom, front);
        OpenGlNative.glVertex3f(innerLeft, bottom, back);

        // Bottom end of the bottom arm, from innerLeft to innerRight at y = bottom.
        OpenGlNative.glNormal3f(0f, -1f, 0f);

        OpenGlNative.glColor4ub(color10.R, color10.G, color10.B, color10.A);
        OpenGlNative.glTexCoord2f(u1, v0);
        OpenGlNative.glVertex3f(innerLeft, bottom, back);
        OpenGlNative.glVertex3f(innerLeft, bottom, front);

        OpenGlNative.glColor4ub(color20.R, color20.G, color20.B, color20.A);
        OpenGlNative.glTexCoord2f(u2, v0);
        OpenGlNative.glVertex3f(innerRight, bottom, front);
        OpenGlNative.glVertex3f(innerRight, bottom, back);

        // Right side of the bottom arm, rising from bottom to innerBottom at x = innerRight.
        OpenGlNative.glNormal3f(1f, 0f, 0f);

        OpenGlNative.glColor4ub(color20.R, color20.G, color20.B, color20.A);
        OpenGlNative.glTexCoord2f(u2, v0);
        OpenGlNative.glVertex3f(innerRight, bottom, back);
        OpenGlNative.glVertex3f(innerRight, bottom, front);

        OpenGlNative.glColor4ub(color21.R, color21.G, color21.B, color21.A);
        OpenGlNative.glTexCoord2f(u2, v1);
        OpenGlNative.glVertex3f(innerRight, innerBottom, front);
        OpenGlNative.glVertex3f(innerRight, innerBottom, back);

        // Underside of the right arm, from innerRight out to right.
        OpenGlNative.glNormal3f(0f, -1f, 0f);

        OpenGlNative.glColor4ub(color21.R, color21.G, color21.B, color21.A);
        OpenGlNative.glTexCoord2f(u2, v1);
        OpenGlNative.glVertex3f(innerRight, innerBottom, back);
        OpenGlNative.glVertex3f(innerRight, innerBottom, front);

        OpenGlNative.glColor4ub(color31.R, color31.G, color31.B, color31.A);
        OpenGlNative.glTexCoord2f(u3, v1);
        OpenGlNative.glVertex3f(right, innerBottom, front);
        OpenGlNative.glVertex3f(right, innerBottom, back);

        // Outer end of the right arm, at x = right.
        OpenGlNative.glNormal3f(1f, 0f, 0f);

        OpenGlNative.glColor4ub(color31.R, color31.G, color31.B, color31.A);
        OpenGlNative.glTexCoord2f(u3, v1);
        OpenGlNative.glVertex3f(right, innerBottom, back);
        OpenGlNative.glVertex3f(right, innerBottom, front);

        OpenGlNative.glColor4ub(color32.R, color32.G, color32.B, color32.A);
        OpenGlNative.glTexCoord2f(u3, v2);
        OpenGlNative.glVertex3f(right, innerTop, front);
        OpenGlNative.glVertex3f(right, innerTop, back);

        // Top of the right arm, running back in from right to innerRight at innerTop.
        OpenGlNative.glNormal3f(0f, 1f, 0f);

        OpenGlNative.glColor4ub(color32.R, color32.G, color32.B, color32.A);
        OpenGlNative.glTexCoord2f(u3, v2);
        OpenGlNative.glVertex3f(right, innerTop, back);
        OpenGlNative.glVertex3f(right, innerTop, front);

        OpenGlNative.glColor4ub(color22.R, color22.G, color22.B, color22.A);
        OpenGlNative.glTexCoord2f(u2, v2);
        OpenGlNative.glVertex3f(innerRight, innerTop, front);
        OpenGlNative.glVertex3f(innerRight, innerTop, back);

        // Right side of the top arm, rising to top.
        OpenGlNative.glNormal3f(1f, 0f, 0f);

        OpenGlNative.glColor4ub(color22.R, color22.G, color22.B, color22.A);
        OpenGlNative.glTexCoord2f(u2, v2);
        OpenGlNative.glVertex3f(innerRight, innerTop, back);
        OpenGlNative.glVertex3f(innerRight, innerTop, front);

        OpenGlNative.glColor4ub(color23.R, color23.G, color23.B, color23.A);
        OpenGlNative.glTexCoord2f(u2, v3);
        OpenGlNative.glVertex3f(innerRight, top, front);
        OpenGlNative.glVertex3f(innerRight, top, back);

        // Top end of the top arm, from innerRight to innerLeft.
        OpenGlNative.glNormal3f(0f, 1f, 0f);

        OpenGlNative.glColor4ub(color23.R, color23.G, color23.B, color23.A);
        OpenGlNative.glTexCoord2f(u2, v3);
        OpenGlNative.glVertex3f(innerRight, top, back);
        OpenGlNative.glVertex3f(innerRight, top, front);

        OpenGlNative.glColor4ub(color13.R, color13.G, color13.B, color13.A);
        OpenGlNative.glTexCoord2f(u1, v3);
        OpenGlNative.glVertex3f(innerLeft, top, front);
        OpenGlNative.glVertex3f(innerLeft, top, back);

        // Left side of the top arm, descending to innerTop.
        OpenGlNative.glNormal3f(-1f, 0f, 0f);

        OpenGlNative.glColor4ub(color13.R, color13.G, color13.B, color13.A);
        OpenGlNative.glTexCoord2f(u1, v3);
        OpenGlNative.glVertex3f(innerLeft, top, back);
        OpenGlNative.glVertex3f(innerLeft, top, front);

        OpenGlNative.glColor4ub(color12.R, color12.G, color12.B, color12.A);
        OpenGlNative.glTexCoord2f(u1, v2);
        OpenGlNative.glVertex3f(innerLeft, innerTop, front);
        OpenGlNative.glVertex3f(innerLeft, innerTop, back);

        // Top of the left arm, from innerLeft out to left.
        OpenGlNative.glNormal3f(0f, 1f, 0f);

        OpenGlNative.glColor4ub(color12.R, color12.G, color12.B, color12.A);
        OpenGlNative.glTexCoord2f(u1, v2);
        OpenGlNative.glVertex3f(innerLeft, innerTop, back);
        OpenGlNative.glVertex3f(innerLeft, innerTop, front);

        OpenGlNative.glColor4ub(color02.R, color02.G, color02.B, color02.A);
        OpenGlNative.glTexCoord2f(u0, v2);
        OpenGlNative.glVertex3f(left, innerTop, front);
        OpenGlNative.glVertex3f(left, innerTop, back);

        // Outer end of the left arm at x = left; its last point meets the first wall's starting
        // corner, closing the outline.
        OpenGlNative.glNormal3f(-1f, 0f, 0f);

        OpenGlNative.glColor4ub(color02.R, color02.G, color02.B, color02.A);
        OpenGlNative.glTexCoord2f(u0, v2);
        OpenGlNative.glVertex3f(left, innerTop, back);
        OpenGlNative.glVertex3f(left, innerTop, front);

        OpenGlNative.glColor4ub(color01.R, color01.G, color01.B, color01.A);
        OpenGlNative.glTexCoord2f(u0, v1);
        OpenGlNative.glVertex3f(left, innerBottom, front);
        OpenGlNative.glVertex3f(left, innerBottom, back);
        OpenGlNative.glEnd();
    }

    /// <summary>
    /// Draws a flat X across the box as two line segments lying at half depth, with no thickness
    /// and no depth faces.
    /// </summary>
    private static void DrawDiagonalCross(float left, float bottom, float front, float right, float top, float back, Line line)
    {
        // A NoLine returns before ApplyLineStyle, so nothing is drawn and line state is left
        // alone.
        if (line is NoLine)
        {
            return;
        }
        ApplyLineStyle(line);
        // Midpoint between the two depth planes; front 0 and back 4 give middle 2, and it is still
        // the midpoint if front exceeds back.
        float middle = (front + back) / 2f;

        // Mode 1 is GL_LINES, so vertices pair up: (left,bottom)–(right,top) is one diagonal and
        // (left,top)–(right,bottom) the other.
        OpenGlNative.glBegin(1u);
        OpenGlNative.glVertex3f(left, bottom, middle);
        OpenGlNative.glVertex3f(right, top, middle);
        OpenGlNative.glVertex3f(left, top, middle);
        OpenGlNative.glVertex3f(right, bottom, middle);
        OpenGlNative.glEnd();
    }

    /// <summary>
    /// Draws nothing for any fill and never calls ApplyFillStyle, so OpenGL state is left as it
    /// was.
    /// </summary>
    private static void FillEmpty(float left, float bottom, float front, float right, float top, float back, Fill fill)
    {
    }

    /// <summary>
    /// Draws the wireframe of a prism whose face is a diagonal X with thick arms, the same
    /// twelve-point outline that FillDiamondShape fills. The routine draws a front loop, a back
    /// loop, and twelve depth edges joining them.
    /// </summary>
    private static void DrawWireGrid(float left, float bottom, float front, float right, float top, float back, Line line)
    {
        if (line is NoLine)
        {
            return;
        }
        ApplyLineStyle(line);

        // The outer fraction comes from OuterRatio, which DrawDottedPattern and FillDiamondShape
        // also read, so changing it moves their outer vertices as well.
        float quarter = 1.0f / 4.0f;
        float half = 1.0f / 2.0f;
        float threeQuarters = ChartRenderer2.OuterRatio;
        float width = right - left;
        float height = top - bottom;
        // Example: left 0, right 8 gives xQuarter 2 and xHalf 4. The inner corners at the half
        // lines are where two arms meet, such as (xHalf, yQuarter) between the two lower arms.
        float xQuarter = left + quarter * width;
        float yQuarter = bottom + quarter * height;
        float xHalf = left + half * width;
        float yHalf = bottom + half * height;
        float xThreeQuarters = left + threeQuarters * width;
        float yThreeQuarters = bottom + threeQuarters * height;

        // Mode 2 is GL_LINE_LOOP, which joins the last vertex back to the first. The loop runs
        // counter-clockwise with y up from (left, yQuarter): lower-left tip, bottom notch,
        // lower-right tip, right notch, upper-right tip, top notch, upper-left tip, left notch.
        OpenGlNative.glBegin(2u);
        OpenGlNative.glVertex3f(left, yQuarter, front);
        OpenGlNative.glVertex3f(xQuarter, bottom, front);
        OpenGlNative.glVertex3f(xHalf, yQuarter, front);
        OpenGlNative.glVertex3f(xThreeQuarters, bottom, front);
        OpenGlNative.glVertex3f(right, yQuarter, front);
        OpenGlNative.glVertex3f(xThreeQuarters, yHalf, front);
        OpenGlNative.glVertex3f(right, yThreeQuarters, front);
        OpenGlNative.glVertex3f(xThreeQuarters, top, front);
        OpenGlNative.glVertex3f(xHalf, yThreeQuarters, front);
        OpenGlNative.glVertex3f(xQuarter, top, front);
        OpenGlNative.glVertex3f(left, yThreeQuarters, front);
        OpenGlNative.glVertex3f(xQuarter, yHalf, front);
        OpenGlNative.glEnd();

        // Same twelve points and order at the back plane, so each back vertex has a front twin.
        OpenGlNative.glBegin(2u);
        OpenGlNative.glVertex3f(left, yQuarter, back);
        OpenGlNative.glVertex3f(xQuarter, bottom, back);
        OpenGlNative.glVertex3f(xHalf, yQuarter, back);
        OpenGlNative.glVertex3f(xThreeQuarters, bottom, back);
        OpenGlNative.glVertex3f(right, yQuarter, back);
        OpenGlNative.glVertex3f(xThreeQuarters, yHalf, back);
        OpenGlNative.glVertex3f(right, yThreeQuarters, back);
        OpenGlNative.glVertex3f(xThreeQuarters, top, back);
        OpenGlNative.glVertex3f(xHalf, yThreeQuarters, back);
        OpenGlNative.glVertex3f(xQuarter, top, back);
        OpenGlNative.glVertex3f(left, yThreeQuarters, back);
        OpenGlNative.glVertex3f(xQuarter, yHalf, back);
        OpenGlNative.glEnd();

        // GL_LINES pairs each front outline vertex with its back twin, in loop order, giving
        // twelve edges parallel to the depth axis.
        OpenGlNative.glBegin(1u);
        OpenGlNative.glVertex3f(left, yQuarter, front);
        OpenGlNative.glVertex3f(left, yQuarter, back);
        OpenGlNative.glVertex3f(xQuarter, bottom, front);
        OpenGlNative.glVertex3f(xQuarter, bottom, back);
        OpenGlNative.glVertex3f(xHalf, yQuarter, front);
        OpenGlNative.glVertex3f(xHalf, yQuarter, back);
        OpenGlNative.glVertex3f(xThreeQuarters, bottom, front);
        OpenGlNative.glVertex3f(xThreeQuarters, bottom, back);
        OpenGlNative.glVertex3f(right, yQuarter, front);
        OpenGlNative.glVertex3f(right, yQuarter, back);
        OpenGlNative.glVertex3f(xThreeQuarters, yHalf, front);
        OpenGlNative.glVertex3f(xThreeQuarters, yHalf, back);
        OpenGlNative.glVertex3f(right, yThreeQuarters, front);
        OpenGlNative.glVertex3f(right, yThreeQuarters, back);
        OpenGlNative.glVertex3f(xThreeQuarters, top, front);
        OpenGlNative.glVertex3f(xThreeQuarters, top, back);
        OpenGlNative.glVertex3f(xHalf, yThreeQuarters, front);
        OpenGlNative.glVertex3f(xHalf, yThreeQuarters, back);
        OpenGlNative.glVertex3f(xQuarter, top, front);
        OpenGlNative.glVertex3f(xQuarter, top, back);
        OpenGlNative.glVertex3f(left, yThreeQuarters, front);
        OpenGlNative.glVertex3f(left, yThreeQuarters, back);
        OpenGlNative.glVertex3f(xQuarter, yHalf, front);
        OpenGlNative.glVertex3f(xQuarter, yHalf, back);
        OpenGlNative.glEnd();
    }

    /// <summary>
    /// Fills a solid prism whose face is the diagonal X traced by DrawWireGrid. Each face uses
    /// three strips: the lower-right arm, one long strip from the upper-right tip through the
    /// centre to the lower-left tip, and the upper-left arm. Twelve side quads follow the outline.
    /// </summary>
    private static void FillDiamondShape(float left, float bottom, float front, float right, float top, float back, Fill fill)
    {
        // A NoFill returns before ApplyFillStyle and draws nothing.
        if (fill is NoFill)
        {
            return;
        }
        ApplyFillStyle(fill);
        // 1/√2 ≈ 0.7071 makes (±d, ±d, 0) a unit normal. The wall normals are fixed at 45 degrees
        // whatever the box's aspect ratio.
        float diagonal = (float)(1.0 / Math.Sqrt(2.0));
        // The five stops are 0, 1/4, 1/2, the OuterRatio fraction and 1, and the same values serve
        // as vertex positions, color sample points and texture coordinates.
        float stop0 = 0f;
        float stop1 = 1f / 4f;
        float stop2 = 1f / 2f;
        float stop3 = ChartRenderer2.OuterRatio;
        float stop4 = 1f;
        float width = right - left;
        float height = top - bottom;
        // Example: left 0, right 8, bottom 0, top 8 puts xQuarter at 2 and xHalf and yHalf at 4,
        // so the lower-left tip runs from (0,2) to (2,0).
        float xQuarter = left + stop1 * width;
        float yQuarter = bottom + stop1 * height;
        float xHalf = left + stop2 * width;
        float yHalf = bottom + stop2 * height;
        float xThreeQuarters = left + stop3 * width;
        float yThreeQuarters = bottom + stop3 * height;

        // colorXY samples at stop X across and stop Y up, so color41 is at (1, 1/4), the vertex
        // (right, yQuarter). Only the twelve outline points are sampled; the centre diamond's
        // corners 21, 32, 23 and 12 are among them.
        Color color01 = GetFillColorAt(fill, stop0, stop1);
        Color color10 = GetFillColorAt(fill, stop1, stop0);
        Color color21 = GetFillColorAt(fill, stop2, stop1);
        Color color30 = GetFillColorAt(fill, stop3, stop0);
        Color color41 = GetFillColorAt(fill, stop4, stop1);
        Color color32 = GetFillColorAt(fill, stop3, stop2);
        Color color43 = GetFillColorAt(fill, stop4, stop3);
        Color color34 = GetFillColorAt(fill, stop3, stop4);
        Color color23 = GetFillColorAt(fill, stop2, stop3);
        Color color14 = GetFillColorAt(fill, stop1, stop4);
        Color color03 = GetFillColorAt(fill, stop0, stop3);
        Color color12 = GetFillColorAt(fill, stop1, stop2);

        float u0 = stop0;
        float u1 = stop1;
        float u2 = stop2;
        float u3 = stop3;
        float u4 = stop4;

        float v0 = stop0;
        float v1 = stop1;
        float v2 = stop2;
        float v3 = stop3;
        float v4 = stop4;

        // Stays current for all front-face strips until the back face sets +z.
        OpenGlNative.glNormal3f(0f, 0f, -1f);

        // Triangle strip of four vertices giving two triangles for the lower-right arm, between
        // the notch vertices (xThreeQuarters, yHalf) and (xHalf, yQuarter) and the tip at the
        // right and bottom edges.
        OpenGlNative.glBegin(5u);
        OpenGlNative.glColor4ub(color32.R, color32.G, color32.B, color32.A);
        OpenGlNative.glTexCoord2f(u3, v2);
        OpenGlNative.glVertex3f(xThreeQuarters, yHalf, front);

        OpenGlNative.glColor4ub(color41.R, color41.G, color41.B, color41.A);
        OpenGlNative.glTexCoord2f(u4, v1);
        OpenGlNative.glVertex3f(right, yQuarter, front);

        OpenGlNative.glColor4ub(color21.R, color21.G, color21.B, color21.A);
        OpenGlNative.glTexCoord2f(u2, v1);
        OpenGlNative.glVertex3f(xHalf, yQuarter, front);

        OpenGlNative.glColor4ub(color30.R, color30.G, color30.B, color30.A);
        OpenGlNative.glTexCoord2f(u3, v0);
        OpenGlNative.glVertex3f(xThreeQuarters, bottom, front);
        OpenGlNative.glEnd();

        // Eight vertices give six triangles. They cover the upper-right arm, the centre diamond
        // bounded by (xHalf,yQuarter), (xThreeQuarters,yHalf), (xHalf,yThreeQuarters) and
        // (xQuarter,yHalf), and the lower-left arm.
        OpenGlNative.glBegin(5u);
        OpenGlNative.glColor4ub(color34.R, color34.G, color34.B, color34.A);
        OpenGlNative.glTexCoord2f(u3, v4);
        OpenGlNative.glVertex3f(xThreeQuarters, top, front);

        OpenGlNative.glColor4ub(color43.R, color43.G, color43.B, color43.A);
        OpenGlNative.glTexCoord2f(u4, v3);
        OpenGlNative.glVertex3f(right, yThreeQuarters, front);

        OpenGlNative.glColor4ub(color23.R, color23.G, color23.B, color23.A);
        OpenGlNative.glTexCoord2f(u2, v3);
        OpenGlNative.glVertex3f(xHalf, yThreeQuarters, front);

        OpenGlNative.glColor4ub(color32.R, color32.G, color32.B, color32.A);
        OpenGlNative.glTexCoord2f(u3, v2);
        OpenGlNative.glVertex3f(xThreeQuarters, yHalf, front);

        OpenGlNative.glColor4ub(color12.R, color12.G, color12.B, color12.A);
        OpenGlNative.glTexCoord2f(u1, v2);
        OpenGlNative.glVertex3f(xQuarter, yHalf, front);

        OpenGlNative.glColor4ub(color21.R, color21.G, color21.B, color21.A);
        OpenGlNative.glTexCoord2f(u2, v1);
        OpenGlNative.glVertex3f(xHalf, yQuarter, front);

        OpenGlNative.glColor4ub(color01.R, color01.G, color01.B, color01.A);
        OpenGlNative.glTexCoord2f(u0, v1);
        OpenGlNative.glVertex3f(left, yQuarter, front);

        OpenGlNative.glColor4ub(color10.R, color10.G, color10.B, color10.A);
        OpenGlNative.glTexCoord2f(u1, v0);
        OpenGlNative.glVertex3f(xQuarter, bottom, front);
        OpenGlNative.glEnd();

        // Two triangles for the upper-left arm, meeting the centre along the edge from (xHalf,
        // yThreeQuarters) to (xQuarter, yHalf).
        OpenGlNative.glBegin(5u);
        OpenGlNative.glColor4ub(color14.R, color14.G, color14.B, color14.A);
        OpenGlNative.glTexCoord2f(u1, v4);
        OpenGlNative.glVertex3f(xQuarter, top, front);

        OpenGlNative.glColor4ub(color23.R, color23.G, color23.B, color23.A);
        OpenGlNative.glTexCoord2f(u2, v3);
        OpenGlNative.glVertex3f(xHalf, yThreeQuarters, front);

        OpenGlNative.glColor4ub(color03.R, color03.G, color03.B, color03.A);
        OpenGlNative.glTexCoord2f(u0, v3);
        OpenGlNative.glVertex3f(left, yThreeQuarters, front);

        OpenGlNative.glColor4ub(color12.R, color12.G, color12.B, color12.A);
        OpenGlNative.glTexCoord2f(u1, v2);
        OpenGlNative.glVertex3f(xQuarter, yHalf, front);
        OpenGlNative.glEnd();

        // The back strips cover the same three regions in a different vertex order, flipping the
        // winding to suit the +z normal. With the 0–8 example, front (6,4),(8,2),(4,2) turns
        // clockwise seen from +z while back (4,2),(6,0),(6,4) turns counter-clockwise.
        OpenGlNative.glNormal3f(0f, 0f, 1f);

        OpenGlNative.glBegin(5u);
        OpenGlNative.glColor4ub(color21.R, color21.G, color21.B, color21.A);
        OpenGlNative.glTexCoord2f(u2, v1);
        OpenGlNative.glVertex3f(xHalf, yQuarter, back);

        OpenGlNative.glColor4ub(color30.R, color30.G, color30.B, color30.A);
        OpenGlNative.glTexCoord2f(u3, v0);
        OpenGlNative.glVertex3f(xThreeQuarters, bottom, back);

        OpenGlNative.glColor4ub(color32.R, color32.G, color32.B, color32.A);
        OpenGlNative.glTexCoord2f(u3, v2);
        OpenGlNative.glVertex3f(xThreeQuarters, yHalf, back);

        OpenGlNative.glColor4ub(color41.R, color41.G, color41.B, color41.A);
        OpenGlNative.glTexCoord2f(u4, v1);
        OpenGlNative.glVertex3f(right, yQuarter, back);
        OpenGlNative.glEnd();

        // The long back strip runs the other way, from the lower-left tip through the centre to
        // the upper-right tip.
        OpenGlNative.glBegin(5u);
        OpenGlNative.glColor4ub(color01.R, color01.G, color01.B, color01.A);
        OpenGlNative.glTexCoord2f(u0, v1);
        OpenGlNative.glVertex3f(left, yQuarter, back);

        OpenGlNative.glColor4ub(color10.R, color10.G, color10.B, color10.A);
        OpenGlNative.glTexCoord2f(u1, v0);
        OpenGlNative.glVertex3f(xQuarter, bottom, back);

        OpenGlNative.glColor4ub(color12.R, color12.G, color12.B, color12.A);
        OpenGlNative.glTexCoord2f(u1, v2);
        OpenGlNative.glVertex3f(xQuarter, yHalf, back);

        OpenGlNative.glColor4ub(color21.R, color21.G, color21.B, color21.A);
        OpenGlNative.glTexCoord2f(u2, v1);
        OpenGlNative.glVertex3f(xHalf, yQuarter, back);

        OpenGlNative.glColor4ub(color23.R, color23.G, color23.B, color23.A);
        OpenGlNative.glTexCoord2f(u2, v3);
        OpenGlNative.glVertex3f(xHalf, yThreeQuarters, back);

        OpenGlNative.glColor4ub(color32.R, color32.G, color32.B, color32.A);
        OpenGlNative.glTexCoord2f(u3, v2);
        OpenGlNative.glVertex3f(xThreeQuarters, yHalf, back);

        OpenGlNative.glColor4ub(color34.R, color34.G, color34.B, color34.A);
        OpenGlNative.glTexCoord2f(u3, v4);
        OpenGlNative.glVertex3f(xThreeQuarters, top, back);

        OpenGlNative.glColor4ub(color43.R, color43.G, color43.B, color43.A);
        OpenGlNative.glTexCoord2f(u4, v3);
        OpenGlNative.glVertex3f(right, yThreeQuarters, back);
        OpenGlNative.glEnd();

        // Upper-left arm on the back face.
        OpenGlNative.glBegin(5u);
        OpenGlNative.glColor4ub(color03.R, color03.G, color03.B, color03.A);
        OpenGlNative.glTexCoord2f(u0, v3);
        OpenGlNative.glVertex3f(left, yThreeQuarters, back);

        OpenGlNative.glColor4ub(color12.R, color12.G, color12.B, color12.A);
        OpenGlNative.glTexCoord2f(u1, v2);
        OpenGlNative.glVertex3f(xQuarter, yHalf, back);

        OpenGlNative.glColor4ub(color14.R, color14.G, color14.B, color14.A);
        OpenGlNative.glTexCoord2f(u1, v4);
        OpenGlNative.glVertex3f(xQuarter, top, back);

        OpenGlNative.glColor4ub(color23.R, color23.G, color23.B, color23.A);
        OpenGlNative.glTexCoord2f(u2, v3);
        OpenGlNative.glVertex3f(xHalf, yThreeQuarters, back);
        OpenGlNative.glEnd();

        // GL_QUADS side walls, one per outline edge, in the same order as DrawWireGrid's loop,
        // starting at the lower-left tip. Each wall gives one point back-then-front and the next
        // front-then-back, with one color per outline point.
        OpenGlNative.glBegin(7u);
        // The tip edge from (left, yQuarter) to (xQuarter, bottom) faces down-left.
        OpenGlNative.glNormal3f(-diagonal, -diagonal, 0f);

        OpenGlNative.glColor4ub(color01.R, color01.G, color01.B, color01.A);
        OpenGlNative.glTexCoord2f(u0, v1);
        OpenGlNative.glVertex3f(left, yQuarter, back);
        OpenGlNative.glVertex3f(left, yQuarter, front);

        OpenGlNative.glColor4ub(color10.R, color10.G, color10.B, color10.A);
        OpenGlNative.glTexCoord2f(u1, v0);
        OpenGlNative.glVertex3f(xQuarter, bottom, front);
        OpenGlNative.glVertex3f(xQuarter, bottom, back);

        // Edge rising from the bottom tip corner into the lower notch; it faces down-right.
        OpenGlNative.glNormal3f(diagonal, -diagonal, 0f);

        OpenGlNative.glColor4ub(color10.R, color10.G, color10.B, color10.A);
        OpenGlNative.glTexCoord2f(u1, v0);
        OpenGlNative.glVertex3f(xQuarter, bottom, back);
        OpenGlNative.glVertex3f(xQuarter, bottom, front);

        OpenGlNative.glColor4ub(color21.R, color21.G, color21.B, color21.A);
        OpenGlNative.glTexCoord2f(u2, v1);
        OpenGlNative.glVertex3f(xHalf, yQuarter, front);
        OpenGlNative.glVertex3f(xHalf, yQuarter, back);

        // The next edge, from the notch (xHalf, yQuarter) down to (xThreeQuarters, bottom), faces
        // down-left again, so the normal alternates at every notch.
        OpenGlNative.glNormal3f(-diagonal, -diagonal, 0f);

        OpenGlNative.glColor4ub(color21.R, color21.G, color21.B, color21.A);
        OpenGlNative.glTexCoord2f(u2, v1);
        OpenGlNative.glVertex3f(xHalf, yQuarter, back);
        OpenGlNative.glVertex3f(xHalf, yQuarter, front);

        OpenGlNative.glColor4ub(color30.R, color30.G, color30.B, color30.A);
        OpenGlNative.glTexCoord2f(u3, v0);
        OpenGlNative.glVertex3f(xThreeQuarters, bottom, front);
        OpenGlNative.glVertex3f(xThreeQuarters, bottom, back);

        // Lower-right tip edge, then the climb into the right notch; both face down-right.
        OpenGlNative.glNormal3f(diagonal, -diagonal, 0f);

        OpenGlNative.glColor4ub(color30.R, color30.G, color30.B, color30.A);
        OpenGlNative.glTexCoord2f(u3, v0);
        OpenGlNative.glVertex3f(xThreeQuarters, bottom, back);
        OpenGlNative.glVertex3f(xThreeQuarters, bottom, front);

        OpenGlNative.glColor4ub(color41.R, color41.G, color41.B, color41.A);
        OpenGlNative.glTexCoord2f(u4, v1);
        OpenGlNative.glVertex3f(right, yQuarter, front);
        OpenGlNative.glVertex3f(right, yQuarter, back);

        // Edge from (right, yQuarter) in to the right notch faces up-right.
        OpenGlNative.glNormal3f(diagonal, diagonal, 0f);

        OpenGlNative.glColor4ub(color41.R, color41.G, color41.B, color41.A);
        OpenGlNative.glTexCoord2f(u4, v1);
        OpenGlNative.glVertex3f(right, yQuarter, back);
        OpenGlNative.glVertex3f(right, yQuarter, front);

        OpenGlNative.glColor4ub(color32.R, color32.G, color32.B, color32.A);
        OpenGlNative.glTexCoord2f(u3, v2);
        OpenGlNative.glVertex3f(xThreeQuarters, yHalf, front);
        OpenGlNative.glVertex3f(xThreeQuarters, yHalf, back);

        // Edge from the right notch out to (right, yThreeQuarters) faces down-right.
        OpenGlNative.glNormal3f(diagonal, -diagonal, 0f);

        OpenGlNative.glColor4ub(color32.R, color32.G, color32.B, color32.A);
        OpenGlNative.glTexCoord2f(u3, v2);
        OpenGlNative.glVertex3f(xThreeQuarters, yHalf, back);
        OpenGlNative.glVertex3f(xThreeQuarters, yHalf, front);

        OpenGlNative.glColor4ub(color43.R, color43.G, color43.B, color43.A);
        OpenGlNative.glTexCoord2f(u4, v3);
        OpenGlNative.glVertex3f(right, yThreeQuarters, front);
        OpenGlNative.glVertex3f(right, yThreeQuarters, back);

        // Upper-right tip edge, facing up-right.
        OpenGlNative.glNormal3f(diagonal, diagonal, 0f);

        OpenGlNative.glColor4ub(color43.R, color43.G, color43.B, color43.A);
        OpenGlNative.glTexCoord2f(u4, v3);
        OpenGlNative.glVertex3f(right, yThreeQuarters, back);
        OpenGlNative.glVertex3f(right, yThreeQuarters, front);

        OpenGlNative.glColor4ub(color34.R, color34.G, color34.B, color34.A);
        OpenGlNative.glTexCoord2f(u3, v4);
        OpenGlNative.glVertex3f(xThreeQuarters, top, front);
        OpenGlNative.glVertex3f(xThreeQuarters, top, back);

        // Edge from the upper-right tip down into the top notch, facing up-left.
        OpenGlNative.glNormal3f(-diagonal, diagonal, 0f);

        OpenGlNative.glColor4ub(color34.R, color34.G, color34.B, color34.A);
        OpenGlNative.glTexCoord2f(u3, v4);
        OpenGlNative.glVertex3f(xThreeQuarters, top, back);
        OpenGlNative.glVertex3f(xThreeQuarters, top, front);

        OpenGlNative.glColor4ub(color23.R, color23.G, color23.B, color23.A);
        OpenGlNative.glTexCoord2f(u2, v3);
        OpenGlNative.glVertex3f(xHalf, yThreeQuarters, front);
        OpenGlNative.glVertex3f(xHalf, yThreeQuarters, back);

        // Edge from the top notch up to (xQuarter, top), facing up-right.
        OpenGlNative.glNormal3f(diagonal, diagonal, 0f);

        OpenGlNative.glColor4ub(color23.R, color23.G, color23.B, color23.A);
        OpenGlNative.glTexCoord2f(u2, v3);
        OpenGlNative.glVertex3f(xHalf, yThreeQuarters, back);
        OpenGlNative.glVertex3f(xHalf, yThreeQuarters, front);

        OpenGlNative.glColor4ub(color14.R, color14.G, color14.B, color14.A);
        OpenGlNative.glTexCoord2f(u1, v4);
        OpenGlNative.glVertex3f(xQuarter, top, front);
        OpenGlNative.glVertex3f(xQuarter, top, back);

        // Upper-left tip edge, then the drop into the left notch, both facing up-left.
        OpenGlNative.glNormal3f(-diagonal, diagonal, 0f);

        OpenGlNative.glColor4ub(color14.R, color14.G, color14.B, color14.A);
        OpenGlNative.glTexCoord2f(u1, v4);
        OpenGlNative.glVertex3f(xQuarter, top, back);
        OpenGlNative.glVertex3f(xQuarter, top, front);

        OpenGlNative.glColor4ub(color03.R, color03.G, color03.B, color03.A);
        OpenGlNative.glTexCoord2f(u0, v3);
        OpenGlNative.glVertex3f(left, yThreeQuarters, front);
        OpenGlNative.glVertex3f(left, yThreeQuarters, back);

        // Edge from (left, yThreeQuarters) in to the left notch faces down-left.
        OpenGlNative.glNormal3f(-diagonal, -diagonal, 0f);

        OpenGlNative.glColor4ub(color03.R, color03.G, color03.B, color03.A);
        OpenGlNative.glTexCoord2f(u0, v3);
        OpenGlNative.glVertex3f(left, yThreeQuarters, back);
        OpenGlNative.glVertex3f(left, yThreeQuarters, front);

        OpenGlNative.glColor4ub(color12.R, color12.G, color12.B, color12.A);
        OpenGlNative.glTexCoord2f(u1, v2);
        OpenGlNative.glVertex3f(xQuarter, yHalf, front);
        OpenGlNative.glVertex3f(xQuarter, yHalf, back);

        // The last edge runs from the left notch back to (left, yQuarter), the first wall's
        // starting point, closing the outline with an up-left normal.
        OpenGlNative.glNormal3f(-diagonal, diagonal, 0f);

        OpenGlNative.glColor4ub(color12.R, color12.G, color12.B, color12.A);
        OpenGlNative.glTexCoord2f(u1, v2);
        OpenGlNative.glVertex3f(xQuarter, yHalf, back);
        OpenGlNative.glVertex3f(xQuarter, yHalf, front);

        OpenGlNative.glColor4ub(color01.R, color01.G, color01.B, color01.A);
        OpenGlNative.glTexCoord2f(u0, v1);
        OpenGlNative.glVertex3f(left, yQuarter, front);
        OpenGlNative.glVertex3f(left, yQuarter, back);
        OpenGlNative.glEnd();
    }

    /// <summary>
    /// Draws the X of DrawDiagonalCross plus a vertical segment through the box centre, all at half
    /// depth.
    /// </summary>
    private static void DrawCrossWithMidline(float left, float bottom, float front, float right, float top, float back, Line line)
    {
        // A NoLine returns before ApplyLineStyle.
        if (line is NoLine)
        {
            return;
        }
        ApplyLineStyle(line);
        // Example: left 0, right 10, front 0, back 4 gives middleX 5 and middleZ 2, so the
        // vertical segment runs from (5, bottom, 2) to (5, top, 2).
        float middleX = (left + right) / 2f;
        float middleZ = (front + back) / 2f;

        // GL_LINES turns these six vertices into three independent segments: two diagonals and the
        // vertical midline.
        OpenGlNative.glBegin(1u);
        OpenGlNative.glVertex3f(left, bottom, middleZ);
        OpenGlNative.glVertex3f(right, top, middleZ);
        OpenGlNative.glVertex3f(left, top, middleZ);
        OpenGlNative.glVertex3f(right, bottom, middleZ);
        OpenGlNative.glVertex3f(middleX, bottom, middleZ);
        OpenGlNative.glVertex3f(middleX, top, middleZ);
        OpenGlNative.glEnd();
    }

    /// <summary>
    /// Draws nothing for any fill and never calls ApplyFillStyle, so OpenGL state is left
    /// unchanged.
    /// </summary>
    private static void FillPlaceholder(float left, float bottom, float front, float right, float top, float back, Fill fill)
    {
    }

    /// <summary>
    /// Draws the wireframe of a prism whose face is an X with thick arms overlaid by a vertical bar
    /// from three-eighths to five-eighths of the width. This is a thickened version of the lines
    /// drawn by DrawCrossWithMidline. The routine draws front and back loops of eighteen vertices
    /// and eighteen depth edges.
    /// </summary>
    private static void DrawDottedPattern(float left, float bottom, float front, float right, float top, float back, Line line)
    {
        if (line is NoLine)
        {
            return;
        }
        ApplyLineStyle(line);

        // Most fractions are literal eighths and quarters, but yThreeQuarters uses the OuterRatio
        // value. That fraction places the two upper corners where the bar meets the upper arms.
        float eighth = 1f / 8f;
        float quarter = 1f / 4f;
        float threeEighths = 3f / 8f;
        float half = 1f / 2f;
        float fiveEighths = 5f / 8f;
        float threeQuarters = ChartRenderer2.OuterRatio;
        float sevenEighths = 7f / 8f;
        float width = right - left;
        float height = top - bottom;
        // Example: left 0, right 16 gives xEighth 2, xThreeEighths 6, xFiveEighths 10 and
        // xSevenEighths 14, so the vertical bar is 4 wide and centred on x = 8.
        float xEighth = left + eighth * width;
        float xThreeEighths = left + threeEighths * width;
        float xFiveEighths = left + fiveEighths * width;
        float xSevenEighths = left + sevenEighths * width;
        float yEighth = bottom + eighth * height;
        float yQuarter = bottom + quarter * height;
        float yHalf = bottom + half * height;
        float yThreeQuarters = bottom + threeQuarters * height;
        float ySevenEighths = bottom + sevenEighths * height;

        // GL_LINE_LOOP, counter-clockwise with y up, from (left, yEighth). It goes around the
        // lower-left tip, up into the bar at (xThreeEighths, yQuarter), along the bar's bottom,
        // out round the lower-right tip, in to (xFiveEighths, yHalf), round the upper-right tip
        // and bar top, and back via (xThreeEighths, yHalf).
        OpenGlNative.glBegin(2u);
        OpenGlNative.glVertex3f(left, yEighth, front);
        OpenGlNative.glVertex3f(xEighth, bottom, front);
        OpenGlNative.glVertex3f(xThreeEighths, yQuarter, front);
        OpenGlNative.glVertex3f(xThreeEighths, bottom, front);
        OpenGlNative.glVertex3f(xFiveEighths, bottom, front);
        OpenGlNative.glVertex3f(xFiveEighths, yQuarter, front);
        OpenGlNative.glVertex3f(xSevenEighths, bottom, front);
        OpenGlNative.glVertex3f(right, yEighth, front);
        OpenGlNative.glVertex3f(xFiveEighths, yHalf, front);
        OpenGlNative.glVertex3f(right, ySevenEighths, front);
        OpenGlNative.glVertex3f(xSevenEighths, top, front);
        OpenGlNative.glVertex3f(xFiveEighths, yThreeQuarters, front);
        OpenGlNative.glVertex3f(xFiveEighths, top, front);
        OpenGlNative.glVertex3f(xThreeEighths, top, front);
        OpenGlNative.glVertex3f(xThreeEighths, yThreeQuarters, front);
        OpenGlNative.glVertex3f(xEighth, top, front);
        OpenGlNative.glVertex3f(left, ySevenEighths, front);
        OpenGlNative.glVertex3f(xThreeEighths, yHalf, front);
        OpenGlNative.glEnd();

        // Same eighteen points in the same order at the back plane, giving each front vertex a
        // back twin.
        OpenGlNative.glBegin(2u);
        OpenGlNative.glVertex3f(left, yEighth, back);
        OpenGlNative.glVertex3f(xEighth, bottom, back);
        OpenGlNative.glVertex3f(xThreeEighths, yQuarter, back);
        OpenGlNative.glVertex3f(xThreeEighths, bottom, back);
        OpenGlNative.glVertex3f(xFiveEighths, bottom, back);
        OpenGlNative.glVertex3f(xFiveEighths, yQuarter, back);
        OpenGlNative.glVertex3f(xSevenEighths, bottom, back);
        OpenGlNative.glVertex3f(right, yEighth, back);
        OpenGlNative.glVertex3f(xFiveEighths, yHalf, back);
        OpenGlNative.glVertex3f(right, ySevenEighths, back);
        OpenGlNative.glVertex3f(xSevenEighths, top, back);
        OpenGlNative.glVertex3f(xFiveEighths, yThreeQuarters, back);
        OpenGlNative.glVertex3f(xFiveEighths, top, back);
        OpenGlNative.glVertex3f(xThreeEighths, top, back);
        OpenGlNative.glVertex3f(xThreeEighths, yThreeQuarters, back);
        OpenGlNative.glVertex3f(xEighth, top, back);
        OpenGlNative.glVertex3f(left, ySevenEighths, back);
        OpenGlNative.glVertex3f(xThreeEighths, yHalf, back);
        OpenGlNative.glEnd();

        // GL_LINES joins each front loop vertex to its back twin in loop order, giving eighteen
        // depth edges.
        OpenGlNative.glBegin(1u);
        OpenGlNative.glVertex3f(left, yEighth, front);
        OpenGlNative.glVertex3f(left, yEighth, back);
        OpenGlNative.glVertex3f(xEighth, bottom, front);
        OpenGlNative.glVertex3f(xEighth, bottom, back);
        OpenGlNative.glVertex3f(xThreeEighths, yQuarter, front);
        OpenGlNative.glVertex3f(xThreeEighths, yQuarter, back);
        OpenGlNative.glVertex3f(xThreeEighths, bottom, front);
        OpenGlNative.glVertex3f(xThreeEighths, bottom, back);
        OpenGlNative.glVertex3f(xFiveEighths, bottom, front);
        OpenGlNative.glVertex3f(xFiveEighths, bottom, back);
        OpenGlNative.glVertex3f(xFiveEighths, yQuarter, front);
        OpenGlNative.glVertex3f(xFiveEighths, yQuarter, back);
        OpenGlNative.glVertex3f(xSevenEighths, bottom, front);
        OpenGlNative.glVertex3f(xSevenEighths, bottom, back);
        OpenGlNative.glVertex3f(right, yEighth, front);
        OpenGlNative.glVertex3f(right, yEighth, back);
        OpenGlNative.glVertex3f(xFiveEighths, yHalf, front);
        OpenGlNative.glVertex3f(xFiveEighths, yHalf, back);
        OpenGlNative.glVertex3f(right, ySevenEighths, front);
        OpenGlNative.glVertex3f(right, ySevenEighths, back);
        OpenGlNative.glVertex3f(xSevenEighths, top, front);
        OpenGlNative.glVertex3f(xSevenEighths, top, back);
        OpenGlNative.glVertex3f(xFiveEighths, yThreeQuarters, front);
        OpenGlNative.glVertex3f(xFiveEighths, yThreeQuarters, back);
        OpenGlNative.glVertex3f(xFiveEighths, top, front);
        OpenGlNative.glVertex3f(xFiveEighths, top, back);
        OpenGlNative.glVertex3f(xThreeEighths, top, front);
        OpenGlNative.glVertex3f(xThreeEighths, top, back);
        OpenGlNative.glVertex3f(xThreeEighths, yThreeQuarters, front);
        OpenGlNative.glVertex3f(xThreeEighths, yThreeQuarters, back);
        OpenGlNative.glVertex3f(xEighth, top, front);
        OpenGlNative.glVertex3f(xEighth, top, back);
        OpenGlNative.glVertex3f(left, ySevenEighths, front);
        OpenGlNative.glVertex3f(left, ySevenEighths, back);
        OpenGlNative.glVertex3f(xThreeEighths, yHalf, front);
        OpenGlNative.glVertex3f(xThreeEighths, yHalf, back);
        OpenGlNative.glEnd();
    }
}
