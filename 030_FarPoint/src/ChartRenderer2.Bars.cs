/*
 * Draws chart geometry with immediate-mode OpenGL calls through OpenGlNative: 3D bars with sloped
 * sides, flat walls, line outlines, thick edge bands, triangular prisms and polygon-approximated
 * cylinders. Each method returns at once for a NoLine or NoFill style, otherwise applies that
 * style with ApplyLineStyle or ApplyFillStyle and then emits glBegin/glEnd blocks. Filled methods
 * first reorder their coordinates so low values come before high ones. Each vertex gets a color
 * from GetFillColorInRect and a texture coordinate from NormalizeX/NormalizeY, both taken at that
 * vertex's point within bnd; DrawFilledCircle instead samples GetFillColorAt at unit-square
 * positions. DrawFilledQuad also changes two-sided lighting and face culling, and leaves two-sided
 * lighting off and culling enabled when it returns.
 */
using System;
using System.Drawing;
using FarPoint.Win.Chart;

internal static partial class ChartRenderer2
{
    /// <summary>
    /// Primitive modes passed to glBegin; the values equal the OpenGL enumerants for lines, line
    /// loop, line strip, triangles, triangle strip and quads.
    /// </summary>
    private const uint BeginLines = 1u;
    private const uint BeginLineLoop = 2u;
    private const uint BeginLineStrip = 3u;
    private const uint BeginTriangles = 4u;
    private const uint BeginTriangleStrip = 5u;
    private const uint BeginQuads = 7u;
    /// <summary>
    /// These equal the OpenGL enumerants for the two-sided light model setting and the face-culling
    /// capability; in this file they are used only by DrawFilledQuad.
    /// </summary>
    private const uint LightModelTwoSide = 2898u;
    private const uint CullFace = 2884u;

    /// <summary>
    /// Draws a solid whose front and back faces are the quadrilateral with bottom edge
    /// lowLeftX..lowRightX at lowY and top edge highLeftX..highRightX at highY, extruded from nearZ
    /// to farZ. The left and right faces follow the two possibly slanted sides; capLow and capHigh
    /// add the bottom and top faces.
    /// </summary>
    public static void DrawBar3D(float lowRightX, float highRightX, float lowLeftX, float highLeftX, float lowY, float highY, float nearZ, float farZ, bool capLow, bool capHigh, Fill f, RectangleF bnd)
    {
        // A NoFill style draws nothing and changes no OpenGL state.
        if (f is NoFill)
            return;

        // asigns the materal and fill. 
        ApplyFillStyle(f);

        // Puts the lower edge first. The x values of each side and the two cap flags are swapped
        // along with y, so every corner keeps its x and capLow still refers to the face at lowY.
        if (highY < lowY)
        {
            float tmpflt;

            tmpflt = lowRightX;
            lowRightX = highRightX;
            highRightX = tmpflt;

            tmpflt = lowY;
            lowY = highY;
            highY = tmpflt;

            tmpflt = lowLeftX;
            lowLeftX = highLeftX;
            highLeftX = tmpflt;

            bool tmpbol;

            tmpbol = capLow;
            capLow = capHigh;
            capHigh = tmpbol;
        }

        // Makes the bottom edge run left to right. The top pair is swapped with it so each side
        // stays one edge. The top pair can still be crossed afterwards (highLeftX > highRightX);
        // the else branch below handles that case.
        if (lowRightX < lowLeftX)
        {
            float tmpX;

            tmpX = lowLeftX;
            lowLeftX = lowRightX;
            lowRightX = tmpX;

            tmpX = highLeftX;
            highLeftX = highRightX;
            highRightX = tmpX;

        }


        // After this swap nearZ <= farZ, which the face normals below rely on.
        if (farZ < nearZ)
        {
            float tmpY;

            tmpY = nearZ;
            nearZ = farZ;
            farZ = tmpY;

        }


        Color f_clr1;
        Color f_clr2;
        Color f_clr3;
        Color f_clr4;
        float rtnx1;
        float rtnx2;
        float rtnx3;
        float rtnx4;
        float rtny1;
        float rtny2;
        float nrmlx;
        float nrmly;
        float sqr;


        // One color per corner: f_clr1 low-left, f_clr2 high-left, f_clr3 low-right, f_clr4
        // high-right. These same pairings are reused for every face that touches a corner.
        f_clr1 = GetFillColorInRect(f, lowLeftX, lowY, bnd);
        f_clr2 = GetFillColorInRect(f, highLeftX, highY, bnd);
        f_clr3 = GetFillColorInRect(f, lowRightX, lowY, bnd);
        f_clr4 = GetFillColorInRect(f, highRightX, highY, bnd);


        // Texture coordinates per corner. Only two y values are needed because both bottom corners
        // share lowY and both top corners share highY.
        rtnx1 = NormalizeX(lowLeftX, bnd);
        rtnx2 = NormalizeX(highLeftX, bnd);
        rtnx3 = NormalizeX(lowRightX, bnd);
        rtnx4 = NormalizeX(highRightX, bnd);

        rtny1 = NormalizeY(lowY, bnd);
        rtny2 = NormalizeY(highY, bnd);

        // True when the sides do not cross, so the shape is one quadrilateral. For example, bottom
        // 0..10 with top 2..8 takes this branch, while bottom 0..10 with top 10..0 crosses and
        // takes the else branch.
        if (highLeftX <= highRightX)
        {
            // The front face at nearZ gets normal -z. The back face at farZ gets normal +z and
            // lists the same corners in reverse order, so the two faces wind opposite ways.
            OpenGlNative.glBegin(BeginQuads);
            {
                OpenGlNative.glNormal3f(0, 0, -1);
                OpenGlNative.glColor4ub(f_clr1.R, f_clr1.G, f_clr1.B, f_clr1.A);
                OpenGlNative.glTexCoord2f(rtnx1, rtny1);
                OpenGlNative.glVertex3f(lowLeftX, lowY, nearZ);

                OpenGlNative.glColor4ub(f_clr2.R, f_clr2.G, f_clr2.B, f_clr2.A);
                OpenGlNative.glTexCoord2f(rtnx2, rtny2);
                OpenGlNative.glVertex3f(highLeftX, highY, nearZ);

                OpenGlNative.glColor4ub(f_clr4.R, f_clr4.G, f_clr4.B, f_clr4.A);
                OpenGlNative.glTexCoord2f(rtnx4, rtny2);
                OpenGlNative.glVertex3f(highRightX, highY, nearZ);

                OpenGlNative.glColor4ub(f_clr3.R, f_clr3.G, f_clr3.B, f_clr3.A);
                OpenGlNative.glTexCoord2f(rtnx3, rtny1);
                OpenGlNative.glVertex3f(lowRightX, lowY, nearZ);

                OpenGlNative.glNormal3f(0, 0, 1);
                OpenGlNative.glColor4ub(f_clr1.R, f_clr1.G, f_clr1.B, f_clr1.A);
                OpenGlNative.glTexCoord2f(rtnx1, rtny1);
                OpenGlNative.glVertex3f(lowLeftX, lowY, farZ);

                OpenGlNative.glColor4ub(f_clr3.R, f_clr3.G, f_clr3.B, f_clr3.A);
                OpenGlNative.glTexCoord2f(rtnx3, rtny1);
                OpenGlNative.glVertex3f(lowRightX, lowY, farZ);

                OpenGlNative.glColor4ub(f_clr4.R, f_clr4.G, f_clr4.B, f_clr4.A);
                OpenGlNative.glTexCoord2f(rtnx4, rtny2);
                OpenGlNative.glVertex3f(highRightX, highY, farZ);

                OpenGlNative.glColor4ub(f_clr2.R, f_clr2.G, f_clr2.B, f_clr2.A);
                OpenGlNative.glTexCoord2f(rtnx2, rtny2);
                OpenGlNative.glVertex3f(highLeftX, highY, farZ);

                // left face
                sqr = (float)System.Math.Sqrt((highY - lowY) * (highY - lowY) + (highLeftX - lowLeftX) * (highLeftX - lowLeftX));
                // Normal of the left side: the edge direction (dx, dy) turned to (-dy, dx) and
                // divided by its length. A vertical edge gives (-1, 0); dx = 4, dy = 3 gives sqr =
                // 5 and (-0.6, 0.8). When the edge has zero length, sqr is 0 and the divisions
                // give NaN.
                nrmlx = -(highY - lowY) / sqr;
                nrmly = (highLeftX - lowLeftX) / sqr;

                OpenGlNative.glNormal3f(nrmlx, nrmly, 0);

                // OpenGL keeps the current color and texture coordinate until they are set again,
                // so each pair of vertices at the same x/y but different z shares one color and
                // texture setting.
                OpenGlNative.glColor4ub(f_clr2.R, f_clr2.G, f_clr2.B, f_clr2.A);
                OpenGlNative.glTexCoord2f(rtnx2, rtny2);
                OpenGlNative.glVertex3f(highLeftX, highY, farZ);
                OpenGlNative.glVertex3f(highLeftX, highY, nearZ);

                OpenGlNative.glColor4ub(f_clr1.R, f_clr1.G, f_clr1.B, f_clr1.A);
                OpenGlNative.glTexCoord2f(rtnx1, rtny1);
                OpenGlNative.glVertex3f(lowLeftX, lowY, nearZ);
                OpenGlNative.glVertex3f(lowLeftX, lowY, farZ);

                // right face
                sqr = (float)System.Math.Sqrt((highY - lowY) * (highY - lowY) + (highRightX - lowRightX) * (highRightX - lowRightX));
                // The right side uses the mirror of the left rule, (dy, -dx) / length. A vertical
                // edge therefore gives (1, 0), pointing away from the bar.
                nrmlx = (highY - lowY) / sqr;
                nrmly = -(highRightX - lowRightX) / sqr;

                OpenGlNative.glNormal3f(nrmlx, nrmly, 0);

                OpenGlNative.glColor4ub(f_clr3.R, f_clr3.G, f_clr3.B, f_clr3.A);
                OpenGlNative.glTexCoord2f(rtnx3, rtny1);
                OpenGlNative.glVertex3f(lowRightX, lowY, farZ);
                OpenGlNative.glVertex3f(lowRightX, lowY, nearZ);

                OpenGlNative.glColor4ub(f_clr4.R, f_clr4.G, f_clr4.B, f_clr4.A);
                OpenGlNative.glTexCoord2f(rtnx4, rtny2);
                OpenGlNative.glVertex3f(highRightX, highY, nearZ);
                OpenGlNative.glVertex3f(highRightX, highY, farZ);

                // Because of the earlier swap, capLow always means the face at the smaller y, and
                // its normal points toward -y.
                if (capLow)
                {
                    // bottom surface
                    OpenGlNative.glNormal3f(0, -1, 0);
                    OpenGlNative.glColor4ub(f_clr1.R, f_clr1.G, f_clr1.B, f_clr1.A);
                    OpenGlNative.glTexCoord2f(rtnx1, rtny1);
                    OpenGlNative.glVertex3f(lowLeftX, lowY, farZ);
                    OpenGlNative.glVertex3f(lowLeftX, lowY, nearZ);

                    OpenGlNative.glColor4ub(f_clr3.R, f_clr3.G, f_clr3.B, f_clr3.A);
                    OpenGlNative.glTexCoord2f(rtnx3, rtny1);
                    OpenGlNative.glVertex3f(lowRightX, lowY, nearZ);
                    OpenGlNative.glVertex3f(lowRightX, lowY, farZ);
                }

                // Top face at highY, with normal +y.
                if (capHigh)
                {
                    // Top surface
                    OpenGlNative.glNormal3f(0, 1, 0);
                    OpenGlNative.glColor4ub(f_clr4.R, f_clr4.G, f_clr4.B, f_clr4.A);
                    OpenGlNative.glTexCoord2f(rtnx4, rtny2);
                    OpenGlNative.glVertex3f(highRightX, highY, farZ);
                    OpenGlNative.glVertex3f(highRightX, highY, nearZ);

                    OpenGlNative.glColor4ub(f_clr2.R, f_clr2.G, f_clr2.B, f_clr2.A);
                    OpenGlNative.glTexCoord2f(rtnx2, rtny2);
                    OpenGlNative.glVertex3f(highLeftX, highY, nearZ);
                    OpenGlNative.glVertex3f(highLeftX, highY, farZ);
                }
            }
            // All faces share one quads block, so every face must add exactly four vertices. An
            // odd count here would shift every later face.
            OpenGlNative.glEnd();

        }
        else
        {
            float midx;
            float midy;
            Color f_clrmid;
            float rtnxmid;
            float rtnymid;

            // Where the crossed sides meet. With t = (lowLeftX - lowRightX) / ((highRightX -
            // lowRightX) - (highLeftX - lowLeftX)), the crossing is at lowRightX + t*(highRightX -
            // lowRightX) and lowY + t*(highY - lowY). In this branch the denominator is negative
            // and the numerator is at most 0, so t lies in 0..1. Example: bottom 0..10 at y 0, top
            // 10..0 at y 20 gives t = -10 / -20 = 0.5 and mid (5, 10).
            midx = lowRightX + (highRightX - lowRightX) * (lowLeftX - lowRightX) / (highRightX - lowRightX - (highLeftX - lowLeftX));
            midy = lowY + (highY - lowY) * (lowLeftX - lowRightX) / (highRightX - lowRightX - (highLeftX - lowLeftX));

            // The crossing point gets its own color and texture coordinate, so interpolation
            // across the two triangles stays continuous.
            f_clrmid = GetFillColorInRect(f, midx, midy, bnd);
            rtnxmid = NormalizeX(midx, bnd);
            rtnymid = NormalizeY(midy, bnd);

            // Each z face is drawn as two triangles that meet at the crossing: a lower one
            // (lowRight, lowLeft, mid) and an upper one (mid, highRight, highLeft).
            OpenGlNative.glBegin(BeginTriangles);
            {
                OpenGlNative.glNormal3f(0, 0, -1);
                OpenGlNative.glColor4ub(f_clr3.R, f_clr3.G, f_clr3.B, f_clr3.A);
                OpenGlNative.glTexCoord2f(rtnx3, rtny1);
                OpenGlNative.glVertex3f(lowRightX, lowY, nearZ);

                OpenGlNative.glColor4ub(f_clr1.R, f_clr1.G, f_clr1.B, f_clr1.A);
                OpenGlNative.glTexCoord2f(rtnx1, rtny1);
                OpenGlNative.glVertex3f(lowLeftX, lowY, nearZ);

                OpenGlNative.glColor4ub(f_clrmid.R, f_clrmid.G, f_clrmid.B, f_clrmid.A);
                OpenGlNative.glTexCoord2f(rtnxmid, rtnymid);
                OpenGlNative.glVertex3f(midx, midy, nearZ);

                OpenGlNative.glNormal3f(0, 0, -1);
                OpenGlNative.glColor4ub(f_clrmid.R, f_clrmid.G, f_clrmid.B, f_clrmid.A);
                OpenGlNative.glTexCoord2f(rtnxmid, rtnymid);
                OpenGlNative.glVertex3f(midx, midy, nearZ);

                OpenGlNative.glColor4ub(f_clr4.R, f_clr4.G, f_clr4.B, f_clr4.A);
                OpenGlNative.glTexCoord2f(rtnx4, rtny2);
                OpenGlNative.glVertex3f(highRightX, highY, nearZ);

                OpenGlNative.glColor4ub(f_clr2.R, f_clr2.G, f_clr2.B, f_clr2.A);
                OpenGlNative.glTexCoord2f(rtnx2, rtny2);
                OpenGlNative.glVertex3f(highLeftX, highY, nearZ);

                // Back face at farZ, with the lower triangle listed in reverse order compared with
                // the front.
                OpenGlNative.glNormal3f(0, 0, 1);
                OpenGlNative.glColor4ub(f_clr3.R, f_clr3.G, f_clr3.B, f_clr3.A);
                OpenGlNative.glTexCoord2f(rtnx3, rtny1);
                OpenGlNative.glVertex3f(lowRightX, lowY, farZ);

                OpenGlNative.glColor4ub(f_clrmid.R, f_clrmid.G, f_clrmid.B, f_clrmid.A);
                OpenGlNative.glTexCoord2f(rtnxmid, rtnymid);
                OpenGlNative.glVertex3f(midx, midy, farZ);

                OpenGlNative.glColor4ub(f_clr1.R, f_clr1.G, f_clr1.B, f_clr1.A);
                OpenGlNative.glTexCoord2f(rtnx1, rtny1);
                OpenGlNative.glVertex3f(lowLeftX, lowY, farZ);

                // After the z sort this is +1 unless nearZ equals farZ, in which case it is -1.
                OpenGlNative.glNormal3f(0, 0, nearZ < farZ ? 1 : -1);

                OpenGlNative.glColor4ub(f_clrmid.R, f_clrmid.G, f_clrmid.B, f_clrmid.A);
                OpenGlNative.glTexCoord2f(rtnxmid, rtnymid);
                OpenGlNative.glVertex3f(midx, midy, farZ);

                OpenGlNative.glColor4ub(f_clr2.R, f_clr2.G, f_clr2.B, f_clr2.A);
                OpenGlNative.glTexCoord2f(rtnx2, rtny2);
                OpenGlNative.glVertex3f(highLeftX, highY, farZ);

                OpenGlNative.glColor4ub(f_clr4.R, f_clr4.G, f_clr4.B, f_clr4.A);
                OpenGlNative.glTexCoord2f(rtnx4, rtny2);
                OpenGlNative.glVertex3f(highRightX, highY, farZ);
            }
            OpenGlNative.glEnd();


            // Each side is split at the crossing into two quads, so the lower and upper halves can
            // get different normals.
            OpenGlNative.glBegin(BeginQuads);
            {

                sqr = (float)System.Math.Sqrt((highY - lowY) * (highY - lowY) + (highLeftX - lowLeftX) * (highLeftX - lowLeftX));

                nrmlx = -(highY - lowY) / sqr;
                nrmly = (highLeftX - lowLeftX) / sqr;

                // Lower half of the left side, from mid down to lowLeft, using the left-side
                // normal computed just above.
                OpenGlNative.glNormal3f(nrmlx, nrmly, 0);


                OpenGlNative.glColor4ub(f_clrmid.R, f_clrmid.G, f_clrmid.B, f_clrmid.A);
                OpenGlNative.glTexCoord2f(rtnxmid, rtnymid);
                OpenGlNative.glVertex3f(midx, midy, farZ);
                OpenGlNative.glVertex3f(midx, midy, nearZ);

                OpenGlNative.glColor4ub(f_clr1.R, f_clr1.G, f_clr1.B, f_clr1.A);
                OpenGlNative.glTexCoord2f(rtnx1, rtny1);
                OpenGlNative.glVertex3f(lowLeftX, lowY, nearZ);
                OpenGlNative.glVertex3f(lowLeftX, lowY, farZ);

                // Above the crossing the left side bounds the upper triangle from the other
                // direction, so its normal is negated.
                OpenGlNative.glNormal3f(-nrmlx, -nrmly, 0);

                OpenGlNative.glColor4ub(f_clrmid.R, f_clrmid.G, f_clrmid.B, f_clrmid.A);
                OpenGlNative.glTexCoord2f(rtnxmid, rtnymid);
                OpenGlNative.glVertex3f(midx, midy, farZ);
                OpenGlNative.glVertex3f(midx, midy, nearZ);

                OpenGlNative.glColor4ub(f_clr2.R, f_clr2.G, f_clr2.B, f_clr2.A);
                OpenGlNative.glTexCoord2f(rtnx2, rtny2);
                OpenGlNative.glVertex3f(highLeftX, highY, nearZ);
                OpenGlNative.glVertex3f(highLeftX, highY, farZ);

                sqr = (float)System.Math.Sqrt((highY - lowY) * (highY - lowY) + (highRightX - lowRightX) * (highRightX - lowRightX));

                nrmlx = (highY - lowY) / sqr;
                nrmly = -(highRightX - lowRightX) / sqr;

                // Lower half of the right side, using the same normal rule as the first branch.
                OpenGlNative.glNormal3f(nrmlx, nrmly, 0);

                OpenGlNative.glColor4ub(f_clr3.R, f_clr3.G, f_clr3.B, f_clr3.A);
                OpenGlNative.glTexCoord2f(rtnx3, rtny1);
                OpenGlNative.glVertex3f(lowRightX, lowY, farZ);
                OpenGlNative.glVertex3f(lowRightX, lowY, nearZ);

                OpenGlNative.glColor4ub(f_clrmid.R, f_clrmid.G, f_clrmid.B, f_clrmid.A);
                OpenGlNative.glTexCoord2f(rtnxmid, rtnymid);
                OpenGlNative.glVertex3f(midx, midy, nearZ);
                OpenGlNative.glVertex3f(midx, midy, farZ);

                // Upper half of the right side, with the normal negated for the same reason as the
                // left side.
                OpenGlNative.glNormal3f(-nrmlx, -nrmly, 0);

                OpenGlNative.glColor4ub(f_clr4.R, f_clr4.G, f_clr4.B, f_clr4.A);
                OpenGlNative.glTexCoord2f(rtnx4, rtny2);
                OpenGlNative.glVertex3f(highRightX, highY, farZ);
                OpenGlNative.glVertex3f(highRightX, highY, nearZ);

                OpenGlNative.glColor4ub(f_clrmid.R, f_clrmid.G, f_clrmid.B, f_clrmid.A);
                OpenGlNative.glTexCoord2f(rtnxmid, rtnymid);
                OpenGlNative.glVertex3f(midx, midy, nearZ);
                OpenGlNative.glVertex3f(midx, midy, farZ);

                // The bottom face is the same as in the first branch because the bottom corners
                // are never crossed.
                if (capLow)
                {
                    OpenGlNative.glNormal3f(0, -1, 0);
                    OpenGlNative.glColor4ub(f_clr1.R, f_clr1.G, f_clr1.B, f_clr1.A);
                    OpenGlNative.glTexCoord2f(rtnx1, rtny1);
                    OpenGlNative.glVertex3f(lowLeftX, lowY, farZ);
                    OpenGlNative.glVertex3f(lowLeftX, lowY, nearZ);

                    OpenGlNative.glColor4ub(f_clr3.R, f_clr3.G, f_clr3.B, f_clr3.A);
                    OpenGlNative.glTexCoord2f(rtnx3, rtny1);
                    OpenGlNative.glVertex3f(lowRightX, lowY, nearZ);
                    OpenGlNative.glVertex3f(lowRightX, lowY, farZ);
                }

                // The top corners are swapped in x in this branch, so listing highLeft first gives
                // the same on-screen winding as the first branch's top face.
                if (capHigh)
                {
                    OpenGlNative.glNormal3f(0, 1, 0);
                    OpenGlNative.glColor4ub(f_clr2.R, f_clr2.G, f_clr2.B, f_clr2.A);
                    OpenGlNative.glTexCoord2f(rtnx2, rtny2);
                    OpenGlNative.glVertex3f(highLeftX, highY, farZ);
                    OpenGlNative.glVertex3f(highLeftX, highY, nearZ);

                    OpenGlNative.glColor4ub(f_clr4.R, f_clr4.G, f_clr4.B, f_clr4.A);
                    OpenGlNative.glTexCoord2f(rtnx4, rtny2);
                    OpenGlNative.glVertex3f(highRightX, highY, nearZ);
                    OpenGlNative.glVertex3f(highRightX, highY, farZ);
                }
            }
            // Closes the side and cap quads. As in the first branch, each face here adds four
            // vertices.
            OpenGlNative.glEnd();

        }
    }


    // internal job. It assign the color to the opengl engine to draw the lines.
    public static void DrawLineSegment(Line ln, float pt1X, float pt2X, float pt1Y, float pt2Y, float pt1Z, float pt2Z)
    {
        if (ln is NoLine)
            return;

        // The style is applied before glBegin because OpenGL does not accept most state changes
        // between glBegin and glEnd.
        ApplyLineStyle(ln);

        OpenGlNative.glBegin(BeginLines);
        {
            // The parameters are grouped by axis (both x, then both y, then both z), so the two
            // endpoints are assembled from alternating arguments.
            OpenGlNative.glVertex3f(pt1X, pt1Y, pt1Z);
            OpenGlNative.glVertex3f(pt2X, pt2Y, pt2Z);
        }
        OpenGlNative.glEnd();
    }

    // internal job. Simple rectangle
    public static void DrawLineRectangle(float llx, float lly, float llz, float urx, float ury, float urz, Line ln)
    {
        // Draws nothing when there is no line style.
        if (ln is NoLine)
            return;

        ApplyLineStyle(ln);

        // The closed loop traces a rectangle standing on the segment from (llx, lly) to (urx,
        // ury), stretched between the llz and urz depths. The loop closes the fourth side back to
        // the first corner.
        OpenGlNative.glBegin(BeginLineLoop);
        {
            OpenGlNative.glVertex3f(llx, lly, llz);
            OpenGlNative.glVertex3f(urx, ury, llz);
            OpenGlNative.glVertex3f(urx, ury, urz);
            OpenGlNative.glVertex3f(llx, lly, urz);
        }
        OpenGlNative.glEnd();
    }

    // internal rectangle
    public static void DrawFilledQuad(float xpt1, float ypt1, float zpt1, float xpt2, float ypt2, float zpt2, Fill fr, RectangleF bnd)
    {
        // Draws a flat wall over the segment (xpt1, ypt1) to (xpt2, ypt2), extending from zpt1 to
        // zpt2.
        if (fr is NoFill)
            return;

        ApplyFillStyle(fr);

        // Orders the endpoints by x and carries y with them, so the points stay the same while the
        // normal's sign is fixed by the left-to-right direction.
        if (xpt2 < xpt1)
        {
            float tmpflt = xpt1;
            xpt1 = xpt2;
            xpt2 = tmpflt;

            tmpflt = ypt1;
            ypt1 = ypt2;
            ypt2 = tmpflt;
        }

        // After this swap zpt1 <= zpt2.
        if (zpt2 < zpt1)
        {
            float tmpflt = zpt1;
            zpt1 = zpt2;
            zpt2 = tmpflt;
        }

        Color fr_clr1;
        Color fr_clr2;
        float rtn_x1;
        float rtn_x2;
        float rtn_y1;
        float rtn_y2;
        float sqr;

        // Only two colors are needed because both vertices at each end share the same x/y point.
        fr_clr1 = GetFillColorInRect(fr, xpt1, ypt1, bnd);
        fr_clr2 = GetFillColorInRect(fr, xpt2, ypt2, bnd);

        rtn_x1 = NormalizeX(xpt1, bnd);
        rtn_x2 = NormalizeX(xpt2, bnd);
        rtn_y1 = NormalizeY(ypt1, bnd);
        rtn_y2 = NormalizeY(ypt2, bnd);

        // With two-sided lighting on and culling off, the single-layer wall is lit and visible
        // from both sides. Both settings are changed outside glBegin/glEnd, as OpenGL requires.
        OpenGlNative.glLightModeli(LightModelTwoSide, 1);
        OpenGlNative.glDisable(CullFace);
        OpenGlNative.glBegin(BeginQuads);
        {
            // Same normal rule as the bar's left side. For a horizontal wall from x 0 to 10 at y
            // 5, sqr is 10 and the normal is (0, 1, 0).
            sqr = (float)System.Math.Sqrt((ypt2 - ypt1) * (ypt2 - ypt1) + (xpt2 - xpt1) * (xpt2 - xpt1));

            OpenGlNative.glNormal3f(-(ypt2 - ypt1) / sqr, (xpt2 - xpt1) / sqr, 0);
            OpenGlNative.glColor4ub(fr_clr1.R, fr_clr1.G, fr_clr1.B, fr_clr1.A);
            OpenGlNative.glTexCoord2f(rtn_x1, rtn_y1);
            OpenGlNative.glVertex3f(xpt1, ypt1, zpt1);

            // This vertex reuses the color and texture coordinate set for the previous vertex.
            OpenGlNative.glVertex3f(xpt1, ypt1, zpt2);

            OpenGlNative.glColor4ub(fr_clr2.R, fr_clr2.G, fr_clr2.B, fr_clr2.A);
            OpenGlNative.glTexCoord2f(rtn_x2, rtn_y2);
            OpenGlNative.glVertex3f(xpt2, ypt2, zpt2);

            OpenGlNative.glVertex3f(xpt2, ypt2, zpt1);
        }
        OpenGlNative.glEnd();
        // Sets two-sided lighting off and re-enables culling, whatever those settings were before
        // the call.
        OpenGlNative.glLightModeli(LightModelTwoSide, 0);
        OpenGlNative.glEnable(CullFace);
    }

    /// <summary>
    /// Outlines a thin band along the segment (x1, y1)–(x2, y2), offset by lk above and below in y,
    /// spanning z1 to z2. lin and lnd add the short edges across the band at the first and second
    /// end.
    /// </summary>
    public static void DrawBarEdges(float x1, float y1, float z1, float x2, float y2, float z2, bool lin, bool lnd, Line ln)
    {
        if (ln is NoLine)
            return;

        // Half the band thickness. The two loops are drawn at y - 0.375 and y + 0.375, so they are
        // 0.75 apart.
        float lk = 0.375f;

        ApplyLineStyle(ln);

        // Loop on the lower side of the band: both ends at z2 and z1.
        OpenGlNative.glBegin(BeginLineLoop);
        {
            OpenGlNative.glVertex3f(x1, y1 - lk, z2);
            OpenGlNative.glVertex3f(x1, y1 - lk, z1);
            OpenGlNative.glVertex3f(x2, y2 - lk, z1);
            OpenGlNative.glVertex3f(x2, y2 - lk, z2);
        }
        OpenGlNative.glEnd();
        // Loop on the upper side of the band, drawn in the same way.
        OpenGlNative.glBegin(BeginLineLoop);
        {
            OpenGlNative.glVertex3f(x1, y1 + lk, z1);
            OpenGlNative.glVertex3f(x1, y1 + lk, z2);
            OpenGlNative.glVertex3f(x2, y2 + lk, z2);
            OpenGlNative.glVertex3f(x2, y2 + lk, z1);
        }
        OpenGlNative.glEnd();

        // These points are not sorted here, so lin always refers to (x1, y1) exactly as given. Two
        // segments join the lower and upper loops at that end, one at z1 and one at z2.
        if (lin)
        {
            OpenGlNative.glBegin(BeginLines);
            {
                OpenGlNative.glVertex3f(x1, y1 - lk, z1);
                OpenGlNative.glVertex3f(x1, y1 + lk, z1);
                OpenGlNative.glVertex3f(x1, y1 - lk, z2);
                OpenGlNative.glVertex3f(x1, y1 + lk, z2);
            }
            OpenGlNative.glEnd();
        }
        // Same connectors at the (x2, y2) end.
        if (lnd)
        {
            OpenGlNative.glBegin(BeginLines);
            {
                OpenGlNative.glVertex3f(x2, y2 - lk, z1);
                OpenGlNative.glVertex3f(x2, y2 + lk, z1);
                OpenGlNative.glVertex3f(x2, y2 - lk, z2);
                OpenGlNative.glVertex3f(x2, y2 + lk, z2);
            }
            OpenGlNative.glEnd();
        }
    }

    /// <summary>
    /// Filled version of DrawBarEdges: a closed slab 2*lk thick in y along the segment from z1 to
    /// z2. The end faces are included only where lin or lnd is set.
    /// </summary>
    public static void DrawFilledBarEdges(float x1, float y1, float z1, float x2, float y2, float z2, bool lin, bool lnd, Fill fr, RectangleF bnd)
    {
        if (fr is NoFill)
            return;

        ApplyFillStyle(fr);


        // Orders the ends by x. The end flags move with their points so each still closes the same
        // physical end.
        if (x2 < x1)
        {
            float tmpflt;

            tmpflt = x1;
            x1 = x2;
            x2 = tmpflt;

            tmpflt = y1;
            y1 = y2;
            y2 = tmpflt;

            bool tmpbool = lin;
            lin = lnd;
            lnd = tmpbool;

        }

        if (z2 < z1)
        {
            float tmpflt = z1;
            z1 = z2;
            z2 = tmpflt;
        }


        Color fr_clr1;
        Color fr_clr2;
        float rtn_x1;
        float rtn_x2;
        float rtn_y1;
        float rtn_y2;
        float sqr;

        fr_clr1 = GetFillColorInRect(fr, x1, y1, bnd);
        fr_clr2 = GetFillColorInRect(fr, x2, y2, bnd);
        rtn_x1 = NormalizeX(x1, bnd);
        rtn_x2 = NormalizeX(x2, bnd);

        rtn_y1 = NormalizeY(y1, bnd);
        rtn_y2 = NormalizeY(y2, bnd);
        // The segment length is computed once and shared by the two slanted faces. It is 0 when
        // both ends coincide.
        sqr = (float)System.Math.Sqrt((y2 - y1) * (y2 - y1) + (x2 - x1) * (x2 - x1));

        float lk = 0.375f;

        // A four-vertex triangle strip forms one rectangle. This one is the lower face at y - lk,
        // with a normal pointing down and away from the segment; a horizontal segment gives (0,
        // -1, 0).
        OpenGlNative.glBegin(BeginTriangleStrip);
        {
            OpenGlNative.glNormal3f((y2 - y1) / sqr, -(x2 - x1) / sqr, 0);

            OpenGlNative.glColor4ub(fr_clr1.R, fr_clr1.G, fr_clr1.B, fr_clr1.A);
            OpenGlNative.glTexCoord2f(rtn_x1, rtn_y1);
            OpenGlNative.glVertex3f(x1, y1 - lk, z2);

            OpenGlNative.glVertex3f(x1, y1 - lk, z1);

            OpenGlNative.glColor4ub(fr_clr2.R, fr_clr2.G, fr_clr2.B, fr_clr2.A);
            OpenGlNative.glTexCoord2f(rtn_x2, rtn_y2);
            OpenGlNative.glVertex3f(x2, y2 - lk, z2);

            OpenGlNative.glVertex3f(x2, y2 - lk, z1);
        }
        OpenGlNative.glEnd();


        // The upper face at y + lk, with the opposite normal.
        OpenGlNative.glBegin(BeginTriangleStrip);
        {
            OpenGlNative.glNormal3f(-(y2 - y1) / sqr, (x2 - x1) / sqr, 0);

            OpenGlNative.glColor4ub(fr_clr1.R, fr_clr1.G, fr_clr1.B, fr_clr1.A);
            OpenGlNative.glTexCoord2f(rtn_x1, rtn_y1);
            OpenGlNative.glVertex3f(x1, y1 + lk, z1);

            OpenGlNative.glVertex3f(x1, y1 + lk, z2);

            OpenGlNative.glColor4ub(fr_clr2.R, fr_clr2.G, fr_clr2.B, fr_clr2.A);
            OpenGlNative.glTexCoord2f(rtn_x2, rtn_y2);
            OpenGlNative.glVertex3f(x2, y2 + lk, z1);

            OpenGlNative.glVertex3f(x2, y2 + lk, z2);
        }
        OpenGlNative.glEnd();


        // The face at z1 (the smaller z after the swap) faces -z; the face at z2 below faces +z.
        OpenGlNative.glBegin(BeginTriangleStrip);
        {
            OpenGlNative.glNormal3f(0, 0, -1);

            OpenGlNative.glColor4ub(fr_clr1.R, fr_clr1.G, fr_clr1.B, fr_clr1.A);
            OpenGlNative.glTexCoord2f(rtn_x1, rtn_y1);
            OpenGlNative.glVertex3f(x1, y1 - lk, z1);
            OpenGlNative.glVertex3f(x1, y1 + lk, z1);

            OpenGlNative.glColor4ub(fr_clr2.R, fr_clr2.G, fr_clr2.B, fr_clr2.A);
            OpenGlNative.glTexCoord2f(rtn_x2, rtn_y2);
            OpenGlNative.glVertex3f(x2, y2 - lk, z1);
            OpenGlNative.glVertex3f(x2, y2 + lk, z1);
        }
        OpenGlNative.glEnd();


        OpenGlNative.glBegin(BeginTriangleStrip);
        {
            OpenGlNative.glNormal3f(0, 0, 1);

            OpenGlNative.glColor4ub(fr_clr1.R, fr_clr1.G, fr_clr1.B, fr_clr1.A);
            OpenGlNative.glTexCoord2f(rtn_x1, rtn_y1);
            OpenGlNative.glVertex3f(x1, y1 + lk, z2);
            OpenGlNative.glVertex3f(x1, y1 - lk, z2);

            OpenGlNative.glColor4ub(fr_clr2.R, fr_clr2.G, fr_clr2.B, fr_clr2.A);
            OpenGlNative.glTexCoord2f(rtn_x2, rtn_y2);
            OpenGlNative.glVertex3f(x2, y2 + lk, z2);
            OpenGlNative.glVertex3f(x2, y2 - lk, z2);
        }
        OpenGlNative.glEnd();

        // The end face lies entirely in the plane x = x1, so an axis-aligned normal is exact even
        // for a slanted segment. The same color and texture are set twice because both edges of
        // this face sit at the first point.
        if (lin)
        {
            OpenGlNative.glBegin(BeginTriangleStrip);
            {
                OpenGlNative.glNormal3f(-1, 0, 0);

                OpenGlNative.glColor4ub(fr_clr1.R, fr_clr1.G, fr_clr1.B, fr_clr1.A);
                OpenGlNative.glTexCoord2f(rtn_x1, rtn_y1);
                OpenGlNative.glVertex3f(x1, y1 - lk, z1);
                OpenGlNative.glVertex3f(x1, y1 - lk, z2);

                OpenGlNative.glColor4ub(fr_clr1.R, fr_clr1.G, fr_clr1.B, fr_clr1.A);
                OpenGlNative.glTexCoord2f(rtn_x1, rtn_y1);
                OpenGlNative.glVertex3f(x1, y1 + lk, z1);
                OpenGlNative.glVertex3f(x1, y1 + lk, z2);
            }
            OpenGlNative.glEnd();
        }
        // The end face at x2 faces +x and uses only the second point's color.
        if (lnd)
        {
            OpenGlNative.glBegin(BeginTriangleStrip);
            {
                OpenGlNative.glNormal3f(1, 0, 0);

                OpenGlNative.glColor4ub(fr_clr2.R, fr_clr2.G, fr_clr2.B, fr_clr2.A);
                OpenGlNative.glTexCoord2f(rtn_x2, rtn_y2);
                OpenGlNative.glVertex3f(x2, y2 - lk, z2);
                OpenGlNative.glVertex3f(x2, y2 - lk, z1);

                OpenGlNative.glColor4ub(fr_clr2.R, fr_clr2.G, fr_clr2.B, fr_clr2.A);
                OpenGlNative.glTexCoord2f(rtn_x2, rtn_y2);
                OpenGlNative.glVertex3f(x2, y2 + lk, z2);
                OpenGlNative.glVertex3f(x2, y2 + lk, z1);
            }
            OpenGlNative.glEnd();
        }
    }


    /// <summary>
    /// Same outline as DrawBarEdges, but the band is offset by lk left and right in x instead of up
    /// and down in y. This suits segments that run mostly along y.
    /// </summary>
    public static void DrawDepthEdges(float x1, float y1, float z1, float x2, float y2, float z2, bool lin, bool lnd, Line ln)
    {
        if (ln is NoLine)
            return;

        float lk = 0.375f;

        ApplyLineStyle(ln);

        OpenGlNative.glBegin(BeginLineLoop);
        {
            OpenGlNative.glVertex3f(x1 - lk, y1, z1);
            OpenGlNative.glVertex3f(x1 - lk, y1, z2);
            OpenGlNative.glVertex3f(x2 - lk, y2, z2);
            OpenGlNative.glVertex3f(x2 - lk, y2, z1);
        }
        OpenGlNative.glEnd();
        OpenGlNative.glBegin(BeginLineLoop);
        {
            OpenGlNative.glVertex3f(x1 + lk, y1, z2);
            OpenGlNative.glVertex3f(x1 + lk, y1, z1);
            OpenGlNative.glVertex3f(x2 + lk, y2, z1);
            OpenGlNative.glVertex3f(x2 + lk, y2, z2);
        }
        OpenGlNative.glEnd();

        // Connectors across the band at the first end, at both z1 and z2.
        if (lin)
        {
            OpenGlNative.glBegin(BeginLines);
            {
                OpenGlNative.glVertex3f(x1 - lk, y1, z1);
                OpenGlNative.glVertex3f(x1 + lk, y1, z1);
                OpenGlNative.glVertex3f(x1 - lk, y1, z2);
                OpenGlNative.glVertex3f(x1 + lk, y1, z2);
            }
            OpenGlNative.glEnd();
        }
        if (lnd)
        {
            OpenGlNative.glBegin(BeginLines);
            {
                OpenGlNative.glVertex3f(x2 - lk, y2, z1);
                OpenGlNative.glVertex3f(x2 + lk, y2, z1);
                OpenGlNative.glVertex3f(x2 - lk, y2, z2);
                OpenGlNative.glVertex3f(x2 + lk, y2, z2);
            }
            OpenGlNative.glEnd();
        }
    }

    /// <summary>
    /// Filled version of DrawDepthEdges: a slab 2*lk wide in x around the segment.
    /// </summary>
    public static void DrawFilledDepthEdges(float x1, float y1, float z1, float x2, float y2, float z2, bool lin, bool lnd, Fill fr, RectangleF bnd)
    {
        if (fr is NoFill)
            return;

        ApplyFillStyle(fr);

        // Orders the ends by y rather than x, since the band is offset in x. The end flags move
        // with their points.
        if (y2 < y1)
        {
            float tmpflt;

            tmpflt = x1;
            x1 = x2;
            x2 = tmpflt;

            tmpflt = y1;
            y1 = y2;
            y2 = tmpflt;

            bool tmpbol = lin;
            lin = lnd;
            lnd = tmpbol;
        }

        if (z2 < z1)
        {
            float tmpflt = z1;
            z1 = z2;
            z2 = tmpflt;
        }

        Color fr_clr1;
        Color fr_clr2;
        float rtn_x1;
        float rtn_x2;
        float rtn_y1;
        float rtn_y2;
        float sqr;

        fr_clr1 = GetFillColorInRect(fr, x1, y1, bnd);
        fr_clr2 = GetFillColorInRect(fr, x2, y2, bnd);

        rtn_x1 = NormalizeX(x1, bnd);
        rtn_x2 = NormalizeX(x2, bnd);

        rtn_y1 = NormalizeY(y1, bnd);
        rtn_y2 = NormalizeY(y2, bnd);

        sqr = (float)System.Math.Sqrt((y2 - y1) * (y2 - y1) + (x2 - x1) * (x2 - x1));

        float lk = 0.375f;

        OpenGlNative.glBegin(BeginTriangleStrip);
        {
            // Left face at x - lk. For an upward segment (x1, y1) = (0, 0) to (0, 4), sqr is 4 and
            // the normal is (-1, 0, 0).
            OpenGlNative.glNormal3f(-(y2 - y1) / sqr, (x2 - x1) / sqr, 0);

            OpenGlNative.glColor4ub(fr_clr1.R, fr_clr1.G, fr_clr1.B, fr_clr1.A);
            OpenGlNative.glTexCoord2f(rtn_x1, rtn_y1);
            OpenGlNative.glVertex3f(x1 - lk, y1, z1);

            OpenGlNative.glVertex3f(x1 - lk, y1, z2);

            OpenGlNative.glColor4ub(fr_clr2.R, fr_clr2.G, fr_clr2.B, fr_clr2.A);
            OpenGlNative.glTexCoord2f(rtn_x2, rtn_y2);
            OpenGlNative.glVertex3f(x2 - lk, y2, z1);

            OpenGlNative.glVertex3f(x2 - lk, y2, z2);
        }
        OpenGlNative.glEnd();

        OpenGlNative.glBegin(BeginTriangleStrip);
        {
            // Right face at x + lk, with the opposite normal.
            OpenGlNative.glNormal3f((y2 - y1) / sqr, -(x2 - x1) / sqr, 0);


            OpenGlNative.glColor4ub(fr_clr1.R, fr_clr1.G, fr_clr1.B, fr_clr1.A);
            OpenGlNative.glTexCoord2f(rtn_x1, rtn_y1);
            OpenGlNative.glVertex3f(x1 + lk, y1, z2);

            OpenGlNative.glVertex3f(x1 + lk, y1, z1);

            OpenGlNative.glColor4ub(fr_clr2.R, fr_clr2.G, fr_clr2.B, fr_clr2.A);
            OpenGlNative.glTexCoord2f(rtn_x2, rtn_y2);
            OpenGlNative.glVertex3f(x2 + lk, y2, z2);

            OpenGlNative.glVertex3f(x2 + lk, y2, z1);
        }
        OpenGlNative.glEnd();

        OpenGlNative.glBegin(BeginTriangleStrip);
        {
            OpenGlNative.glNormal3f(0, 0, -1);


            OpenGlNative.glColor4ub(fr_clr1.R, fr_clr1.G, fr_clr1.B, fr_clr1.A);
            OpenGlNative.glTexCoord2f(rtn_x1, rtn_y1);
            OpenGlNative.glVertex3f(x1 + lk, y1, z1);
            OpenGlNative.glVertex3f(x1 - lk, y1, z1);

            OpenGlNative.glColor4ub(fr_clr2.R, fr_clr2.G, fr_clr2.B, fr_clr2.A);
            OpenGlNative.glTexCoord2f(rtn_x2, rtn_y2);
            OpenGlNative.glVertex3f(x2 + lk, y2, z1);
            OpenGlNative.glVertex3f(x2 - lk, y2, z1);
        }
        OpenGlNative.glEnd();

        OpenGlNative.glBegin(BeginTriangleStrip);
        {
            OpenGlNative.glNormal3f(0, 0, 1);

            OpenGlNative.glColor4ub(fr_clr1.R, fr_clr1.G, fr_clr1.B, fr_clr1.A);
            OpenGlNative.glTexCoord2f(rtn_x1, rtn_y1);
            OpenGlNative.glVertex3f(x1 - lk, y1, z2);
            OpenGlNative.glVertex3f(x1 + lk, y1, z2);

            OpenGlNative.glColor4ub(fr_clr2.R, fr_clr2.G, fr_clr2.B, fr_clr2.A);
            OpenGlNative.glTexCoord2f(rtn_x2, rtn_y2);
            OpenGlNative.glVertex3f(x2 - lk, y2, z2);
            OpenGlNative.glVertex3f(x2 + lk, y2, z2);
        }
        OpenGlNative.glEnd();

        // After the y sort the first end has the smaller y, so its face in the plane y = y1 faces
        // -y; the face at the second end faces +y.
        if (lin)
        {
            OpenGlNative.glBegin(BeginTriangleStrip);
            {
                OpenGlNative.glNormal3f(0, -1, 0);

                OpenGlNative.glColor4ub(fr_clr1.R, fr_clr1.G, fr_clr1.B, fr_clr1.A);
                OpenGlNative.glTexCoord2f(rtn_x1, rtn_y1);
                OpenGlNative.glVertex3f(x1 - lk, y1, z1);
                OpenGlNative.glVertex3f(x1 + lk, y1, z1);

                OpenGlNative.glColor4ub(fr_clr1.R, fr_clr1.G, fr_clr1.B, fr_clr1.A);
                OpenGlNative.glTexCoord2f(rtn_x1, rtn_y1);
                OpenGlNative.glVertex3f(x1 - lk, y1, z2);
                OpenGlNative.glVertex3f(x1 + lk, y1, z2);
            }
            OpenGlNative.glEnd();
        }
        if (lnd)
        {
            OpenGlNative.glBegin(BeginTriangleStrip);
            {
                OpenGlNative.glNormal3f(0, 1, 0);

                OpenGlNative.glColor4ub(fr_clr2.R, fr_clr2.G, fr_clr2.B, fr_clr2.A);
                OpenGlNative.glTexCoord2f(rtn_x2, rtn_y2);
                OpenGlNative.glVertex3f(x2 - lk, y2, z2);
                OpenGlNative.glVertex3f(x2 + lk, y2, z2);

                OpenGlNative.glColor4ub(fr_clr2.R, fr_clr2.G, fr_clr2.B, fr_clr2.A);
                OpenGlNative.glTexCoord2f(rtn_x2, rtn_y2);
                OpenGlNative.glVertex3f(x2 - lk, y2, z1);
                OpenGlNative.glVertex3f(x2 + lk, y2, z1);
            }
            OpenGlNative.glEnd();
        }
    }

    /// <summary>
    /// Outlines a triangular prism with corners (x1, y1), (x2, y2), (x3, y3) between depths z1 and
    /// z2. The side through points 2 and 3 is always drawn; gprlwr and gprupr add the sides that
    /// meet point 1.
    /// </summary>
    public static void DrawPrismOutline(float x1, float x2, float x3, float y1, float y2, float y3, float z1, float z2, bool gprlwr, bool gprupr, Line ln)
    {
        // it is a no line object
        if (ln is NoLine)
            return;

        ApplyLineStyle(ln);


        // This sort is the reverse of the other methods: afterwards z1 is the larger depth.
        if (z2 > z1)
        {
            float tmpflt = z1;
            z1 = z2;
            z2 = tmpflt;

        }

        // drawing the specified objects
        if (gprlwr)
        {

            // Three segments: from point 2 to point 1 at z2, down to z1 at point 1, and back to
            // point 2 at z1. The edge at point 2 is left out because the loop below draws it.
            OpenGlNative.glBegin(BeginLineStrip);
            OpenGlNative.glVertex3f(x2, y2, z2);
            OpenGlNative.glVertex3f(x1, y1, z2);
            OpenGlNative.glVertex3f(x1, y1, z1);
            OpenGlNative.glVertex3f(x2, y2, z1);
            OpenGlNative.glEnd();

        }

        // A closed rectangle over the side from point 2 to point 3.
        OpenGlNative.glBegin(BeginLineLoop);
            OpenGlNative.glVertex3f(x2, y2, z2);
            OpenGlNative.glVertex3f(x2, y2, z1);
            OpenGlNative.glVertex3f(x3, y3, z1);
            OpenGlNative.glVertex3f(x3, y3, z2);
        OpenGlNative.glEnd();

        // The matching three segments from point 3 to point 1. When both flags are set, the depth
        // edge at point 1 is drawn twice.
        if (gprupr)
        {

            OpenGlNative.glBegin(BeginLineStrip);
            OpenGlNative.glVertex3f(x3, y3, z1);
            OpenGlNative.glVertex3f(x1, y1, z1);

            OpenGlNative.glVertex3f(x1, y1, z2);
            OpenGlNative.glVertex3f(x3, y3, z2);
            OpenGlNative.glEnd();

        }

    }

    /// <summary>
    /// Fills a triangular prism with corners (x1, y1), (x2, y2), (x3, y3), extruded between depths
    /// gprmnx and gprmxx. Both triangular end faces are always drawn, as is the side from point 2
    /// to point 3; gprcpy and gprcpz add the sides 1–2 and 3–1.
    /// </summary>
    public static void DrawFilledPrismFaces(float x1, float x2, float x3, float y1, float y2, float y3, float gprmnx, float gprmxx, bool gprcpy, bool gprcpz, bool gprrev, Fill fr, RectangleF bnd)
    {

        if (fr is NoFill)
            return;

        float tmpflt;
        bool tmpint;

        // Side normals point to one side of each edge, following the 1→2→3 order. Swapping points
        // 2 and 3 reverses that order and flips every normal. The two side flags are swapped so
        // each still belongs to the same physical side.
        if (gprrev)
        {
            tmpflt = x2;
            x2 = x3;
            x3 = tmpflt;

            tmpflt = y2;
            y2 = y3;
            y3 = tmpflt;

            tmpint = gprcpy;
            gprcpy = gprcpz;
            gprcpz = tmpint;

        }

        // After this swap gprmnx is the smaller depth. It gets the -z end face and gprmxx the +z
        // end face.
        if (gprmnx > gprmxx)
        {
            tmpflt = gprmnx;
            gprmnx = gprmxx;
            gprmxx = tmpflt;

        }

        ApplyFillStyle(fr);

        Color fr_clr1;
        Color fr_clr2;
        Color fr_clr3;
        float rtn_x1;
        float rtn_x2;
        float rtn_x3;
        float rtn_y1;
        float rtn_y2;
        float rtn_y3;

        // Colors and texture coordinates are taken per corner and reused for every face that
        // touches that corner.
        fr_clr1 = GetFillColorInRect(fr, x1, y1, bnd);
        fr_clr2 = GetFillColorInRect(fr, x2, y2, bnd);
        fr_clr3 = GetFillColorInRect(fr, x3, y3, bnd);
        rtn_x1 = NormalizeX(x1, bnd);
        rtn_x2 = NormalizeX(x2, bnd);
        rtn_x3 = NormalizeX(x3, bnd);

        rtn_y1 = NormalizeY(y1, bnd);
        rtn_y2 = NormalizeY(y2, bnd);
        rtn_y3 = NormalizeY(y3, bnd);

        // The end face at gprmnx lists the corners as 1, 3, 2 and the end face at gprmxx as 1, 2,
        // 3, so the two faces wind opposite ways.
        OpenGlNative.glBegin(BeginTriangles);
        {
            OpenGlNative.glNormal3f(0, 0, -1);

            OpenGlNative.glColor4ub(fr_clr1.R, fr_clr1.G, fr_clr1.B, fr_clr1.A);
            OpenGlNative.glTexCoord2f(rtn_x1, rtn_y1);
            OpenGlNative.glVertex3f(x1, y1, gprmnx);

            OpenGlNative.glColor4ub(fr_clr3.R, fr_clr3.G, fr_clr3.B, fr_clr3.A);
            OpenGlNative.glTexCoord2f(rtn_x3, rtn_y3);
            OpenGlNative.glVertex3f(x3, y3, gprmnx);

            OpenGlNative.glColor4ub(fr_clr2.R, fr_clr2.G, fr_clr2.B, fr_clr2.A);
            OpenGlNative.glTexCoord2f(rtn_x2, rtn_y2);
            OpenGlNative.glVertex3f(x2, y2, gprmnx);

            OpenGlNative.glNormal3f(0, 0, 1);

            OpenGlNative.glColor4ub(fr_clr1.R, fr_clr1.G, fr_clr1.B, fr_clr1.A);
            OpenGlNative.glTexCoord2f(rtn_x1, rtn_y1);
            OpenGlNative.glVertex3f(x1, y1, gprmxx);

            OpenGlNative.glColor4ub(fr_clr2.R, fr_clr2.G, fr_clr2.B, fr_clr2.A);
            OpenGlNative.glTexCoord2f(rtn_x2, rtn_y2);
            OpenGlNative.glVertex3f(x2, y2, gprmxx);

            OpenGlNative.glColor4ub(fr_clr3.R, fr_clr3.G, fr_clr3.B, fr_clr3.A);
            OpenGlNative.glTexCoord2f(rtn_x3, rtn_y3);
            OpenGlNative.glVertex3f(x3, y3, gprmxx);
        }
        OpenGlNative.glEnd();


        // Every side normal is the edge direction (dx, dy) turned to (dy, -dx) / length, taken
        // around the cycle 1→2→3→1. For side 3–1 this is written as (-(y3 - y1), x3 - x1).
        // Example: the edge from (0, 0) to (4, 0) gets (0, -1).
        OpenGlNative.glBegin(BeginQuads);
        {
            if (gprcpy)
            {
                float sqr = (float)System.Math.Sqrt((x2 - x1) * (x2 - x1) + (y2 - y1) * (y2 - y1));

                OpenGlNative.glNormal3f((y2 - y1) / sqr, -(x2 - x1) / sqr, 0);

                OpenGlNative.glColor4ub(fr_clr1.R, fr_clr1.G, fr_clr1.B, fr_clr1.A);
                OpenGlNative.glTexCoord2f(rtn_x1, rtn_y1);
                OpenGlNative.glVertex3f(x1, y1, gprmxx);

                OpenGlNative.glVertex3f(x1, y1, gprmnx);

                OpenGlNative.glColor4ub(fr_clr2.R, fr_clr2.G, fr_clr2.B, fr_clr2.A);
                OpenGlNative.glTexCoord2f(rtn_x2, rtn_y2);
                OpenGlNative.glVertex3f(x2, y2, gprmnx);

                OpenGlNative.glVertex3f(x2, y2, gprmxx);
            }

            // The side from point 2 to point 3 is drawn regardless of the flags.
            float sqr1 = (float)System.Math.Sqrt((y3 - y2) * (y3 - y2) + (x3 - x2) * (x3 - x2));

            OpenGlNative.glNormal3f((y3 - y2) / sqr1, -(x3 - x2) / sqr1, 0);

            OpenGlNative.glColor4ub(fr_clr2.R, fr_clr2.G, fr_clr2.B, fr_clr2.A);
            OpenGlNative.glTexCoord2f(rtn_x2, rtn_y2);
            OpenGlNative.glVertex3f(x2, y2, gprmxx);

            OpenGlNative.glVertex3f(x2, y2, gprmnx);

            OpenGlNative.glColor4ub(fr_clr3.R, fr_clr3.G, fr_clr3.B, fr_clr3.A);
            OpenGlNative.glTexCoord2f(rtn_x3, rtn_y3);
            OpenGlNative.glVertex3f(x3, y3, gprmnx);

            OpenGlNative.glVertex3f(x3, y3, gprmxx);

            if (gprcpz)
            {
                float sqr = (float)System.Math.Sqrt((x3 - x1) * (x3 - x1) + (y3 - y1) * (y3 - y1));

                OpenGlNative.glNormal3f(-(y3 - y1) / sqr, (x3 - x1) / sqr, 0);

                OpenGlNative.glColor4ub(fr_clr3.R, fr_clr3.G, fr_clr3.B, fr_clr3.A);
                OpenGlNative.glTexCoord2f(rtn_x3, rtn_y3);
                OpenGlNative.glVertex3f(x3, y3, gprmxx);

                OpenGlNative.glVertex3f(x3, y3, gprmnx);

                OpenGlNative.glColor4ub(fr_clr1.R, fr_clr1.G, fr_clr1.B, fr_clr1.A);
                OpenGlNative.glTexCoord2f(rtn_x1, rtn_y1);
                OpenGlNative.glVertex3f(x1, y1, gprmnx);

                OpenGlNative.glVertex3f(x1, y1, gprmxx);
            }

        }
        OpenGlNative.glEnd();

    }

    /// <summary>
    /// Outlines a cylinder approximated by gprpc sides. It is inscribed in the x/y box given by the
    /// two corners and spans depths llz to urz.
    /// </summary>
    public static void DrawCircleOutline(float x1, float x2, float y1, float y2, float llz, float urz, int gprpc, Line ln)
    {
        if (ln is NoLine)
            return;

        ApplyLineStyle(ln);

        // The radius is half the smaller box side. For a box 10 wide and 6 tall, r = 3, centred at
        // the box midpoint.
        float r = System.Math.Min(System.Math.Abs(x2 - x1), System.Math.Abs(y2 - y1)) / 2;
        float mdx = (x1 + x2) / 2;
        float mdy = (y1 + y2) / 2;

        // The walk starts at the top of the circle, angle 0, where sin is 0 and cos is 1.
        float lr_x = mdx;
        float lr_y = mdy + r;

        OpenGlNative.glBegin(BeginLines);
        {
            // When gprpc is 0 or negative the loop does not run, so the division is never reached
            // and an empty lines block is emitted. The last step (i = gprpc) reaches angle 2π and
            // closes the circle at the start point.
            for (int i = 1; i <= gprpc; ++i)
            {

                // Angle of rim point i. With sin on x and cos on y, gprpc = 4 visits (mdx + r,
                // mdy), (mdx, mdy - r), (mdx - r, mdy) and back to the top.
                double lf = 2 * (System.Math.PI) * i / gprpc;

                float td_x = mdx + r * (float)System.Math.Sin(lf);
                float td_y = mdy + r * (float)System.Math.Cos(lf);


                // Each step adds three segments: the chord on the llz rim, the chord on the urz
                // rim, and the vertical edge at the new point.
                OpenGlNative.glVertex3f(lr_x, lr_y, llz);
                OpenGlNative.glVertex3f(td_x, td_y, llz);

                OpenGlNative.glVertex3f(lr_x, lr_y, urz);
                OpenGlNative.glVertex3f(td_x, td_y, urz);


                OpenGlNative.glVertex3f(td_x, td_y, llz);
                OpenGlNative.glVertex3f(td_x, td_y, urz);

                // The new point becomes the start of the next chord.
                lr_x = td_x;
                lr_y = td_y;

            }

        }
        OpenGlNative.glEnd();

    }

    /// <summary>
    /// Fills a cylinder with gprpc sides, inscribed in the x/y box and spanning llz to urz. Colors
    /// and texture coordinates come from positions on a unit square rather than from a bounding
    /// rectangle.
    /// </summary>
    public static void DrawFilledCircle(float x1, float x2, float y1, float y2, float llz, float urz, int gprpc, Fill fr)
    {
        if (fr is NoFill)
            return;

        ApplyFillStyle(fr);

        Color fr_clr1;
        Color fr_clr3;

        // Color at the centre of the unit square, used for the cylinder's axis; fr_clr3 is the
        // color at the starting top rim point (0.5, 1).
        fr_clr1 = GetFillColorAt(fr, 0.5f, 0.5f);
        fr_clr3 = GetFillColorAt(fr, 0.5f, 1);

        float r = System.Math.Min(System.Math.Abs(x2 - x1), System.Math.Abs(y2 - y1)) / 2;
        float mdx = (x1 + x2) / 2;
        float mdy = (y1 + y2) / 2;

        float lr_x = mdx;
        float lr_y = mdy + r;

        // rtn_x2 and rtn_x4 hold the texture coordinate of the previous rim point, starting at the
        // top (0.5, 1). rtn_x1 and rtn_x3 stay at the centre (0.5, 0.5).
        float rtn_x1 = 0.5f;
        float rtn_x2 = 0.5f;
        float rtn_x3 = 0.5f;
        float rtn_x4 = 1;

        for (int i = 1; i <= gprpc; ++i)
        {

            double lf = 2 * (System.Math.PI) * i / gprpc;

            float sine = (float)System.Math.Sin(lf);
            float cosine = (float)System.Math.Cos(lf);


            float td_x = mdx + r * sine;
            float td_y = mdy + r * cosine;

            // The texture coordinate of the current rim point maps the unit circle onto the unit
            // square. At i = 1 of 4, sin is 1 and cos is about 0, giving (1, 0.5).
            float rtn_y1 = 0.5f + sine / 2;
            float rtn_y2 = 0.5f + cosine / 2;

            // The rim color is sampled at the same unit-square position as the texture coordinate.
            Color fr_clr = GetFillColorAt(fr, 0.5f + sine / 2, 0.5f + cosine / 2);

            // One wedge per step: a triangle from the previous rim point to the current one and
            // the centre, at llz with normal -z. The urz copy lists its first two vertices in the
            // opposite order and has normal +z.
            OpenGlNative.glBegin(BeginTriangles);
            {
                OpenGlNative.glNormal3f(0, 0, -1);

                OpenGlNative.glColor4ub(fr_clr3.R, fr_clr3.G, fr_clr3.B, fr_clr3.A);
                OpenGlNative.glTexCoord2f(rtn_x2, rtn_x4);
                OpenGlNative.glVertex3f(lr_x, lr_y, llz);

                OpenGlNative.glColor4ub(fr_clr.R, fr_clr.G, fr_clr.B, fr_clr.A);
                OpenGlNative.glTexCoord2f(rtn_y1, rtn_y2);
                OpenGlNative.glVertex3f(td_x, td_y, llz);

                OpenGlNative.glColor4ub(fr_clr1.R, fr_clr1.G, fr_clr1.B, fr_clr1.A);
                OpenGlNative.glTexCoord2f(rtn_x1, rtn_x3);
                OpenGlNative.glVertex3f(mdx, mdy, llz);

                OpenGlNative.glNormal3f(0, 0, 1);

                OpenGlNative.glColor4ub(fr_clr.R, fr_clr.G, fr_clr.B, fr_clr.A);
                OpenGlNative.glTexCoord2f(rtn_y1, rtn_y2);
                OpenGlNative.glVertex3f(td_x, td_y, urz);

                OpenGlNative.glColor4ub(fr_clr3.R, fr_clr3.G, fr_clr3.B, fr_clr3.A);
                OpenGlNative.glTexCoord2f(rtn_x2, rtn_x4);
                OpenGlNative.glVertex3f(lr_x, lr_y, urz);

                OpenGlNative.glColor4ub(fr_clr1.R, fr_clr1.G, fr_clr1.B, fr_clr1.A);
                OpenGlNative.glTexCoord2f(rtn_x1, rtn_x3);
                OpenGlNative.glVertex3f(mdx, mdy, urz);
            }
            OpenGlNative.glEnd();

            // The outer wall between the previous and current rim points faces outward. From the
            // top (mdx, mdy + r) to (mdx + r, mdy), d = (r, -r), sqr = r√2 and the normal is about
            // (0.707, 0.707).
            OpenGlNative.glBegin(BeginQuads);
            {
                float sqr = (float)System.Math.Sqrt((td_y - lr_y) * (td_y - lr_y) + (td_x - lr_x) * (td_x - lr_x));

                OpenGlNative.glNormal3f(-(td_y - lr_y) / sqr, (td_x - lr_x) / sqr, 0);

                OpenGlNative.glColor4ub(fr_clr3.R, fr_clr3.G, fr_clr3.B, fr_clr3.A);
                OpenGlNative.glTexCoord2f(rtn_x2, rtn_x4);
                OpenGlNative.glVertex3f(lr_x, lr_y, llz);

                OpenGlNative.glColor4ub(fr_clr3.R, fr_clr3.G, fr_clr3.B, fr_clr3.A);
                OpenGlNative.glTexCoord2f(rtn_x2, rtn_x4);
                OpenGlNative.glVertex3f(lr_x, lr_y, urz);

                OpenGlNative.glColor4ub(fr_clr.R, fr_clr.G, fr_clr.B, fr_clr.A);
                OpenGlNative.glTexCoord2f(rtn_y1, rtn_y2);
                OpenGlNative.glVertex3f(td_x, td_y, urz);

                OpenGlNative.glColor4ub(fr_clr.R, fr_clr.G, fr_clr.B, fr_clr.A);
                OpenGlNative.glTexCoord2f(rtn_y1, rtn_y2);
                OpenGlNative.glVertex3f(td_x, td_y, llz);
            }
            OpenGlNative.glEnd();

            // The current rim point, its texture coordinate and its color become the previous ones
            // for the next wedge, so neighbouring wedges share identical edge vertices.
            lr_x = td_x;
            lr_y = td_y;

            rtn_x2 = rtn_y1;
            rtn_x4 = rtn_y2;
            fr_clr3 = fr_clr;

        }

    }
}
