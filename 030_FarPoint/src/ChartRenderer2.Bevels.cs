/*
 * Draws four 3D chart shapes between two corner points by making immediate-mode OpenGL calls
 * through OpenGlNative. The shapes are a box whose two x ends are rounded by bevels, a solid shape
 * tapered along y, and two wireframe outlines, one tapered along y and one along x. Every method
 * first reorders its corners so that x1 <= x2, y1 <= y2 and z1 <= z2, and it carries any per-end
 * setting (a bevel or a scale) through the matching swap so the setting stays with its end. The
 * solid shapes return at once for NoFill, call ApplyFillStyle, and colour each vertex with
 * GetFillColorAt at the texture position they also send as that vertex's coordinate. The
 * wireframes return for NoLine and call ApplyLineStyle before opening their line list, and the box
 * reads the cornerSegments member to decide how many steps each rounded quarter takes.
 */
using System;
using FarPoint.Win.Chart;

internal static partial class ChartRenderer2
{
  /// <summary>
  /// Builds the box from six flat strips and eight curved strips. The four long faces cover only
  /// the inner x span between the two bevels. The two end caps are inset by each bevel's radius in
  /// y and z. Each end's four curved strips bridge the edges of its cap to the edges of the faces.
  /// </summary>
  public static void DrawBevelBox(float x1, float y1, float z1, 
                   float x2, float y2, float z2, Bevel leftBevel, 
                   Bevel rightBevel, Fill fill)
    {
      // The NoFill test comes before ApplyFillStyle, so a NoFill returns without applying any fill
      // style.
      if (fill is NoFill) return;

      ApplyFillStyle(fill);

      // Swapping the ends along x also swaps the bevels, so each bevel stays on the end it was
      // given for. The y and z swaps need no partner, because both bevels apply across the whole
      // of y and z.
      if (x1 > x2)
      { float swapX;
        swapX = x1; x1 = x2; x2 = swapX;
        Bevel swapBevel; swapBevel = leftBevel; leftBevel = rightBevel; rightBevel = swapBevel; }
      if (y1 > y2)
      { float swapY; swapY = y1; y1 = y2; y2 = swapY; }
      if (z1 > z2)
      { float swapZ; swapZ = z1; z1 = z2; z2 = swapZ; }

      // Only the x/y extent forms the reference rectangle passed to NormalizeX and NormalizeY, so
      // z never feeds a texture coordinate.
      System.Drawing.RectangleF bounds;
      bounds = new System.Drawing.RectangleF(x1, y1, x2 - x1, y2 - y1);

      float leftRadius;
      // This is the left rounding's radius in y and z: the bevel's Width, clamped to half the
      // smaller of the box's height and depth so the insets from opposite sides cannot cross. For
      // example, with y 0..6 and z 0..8, a Width of 2 stays 2, while a Width of 5 is cut to min(6,
      // 8) / 2 = 3.
      leftRadius = System.Math.Min(leftBevel.Width, System.Math.Min(y2 - y1, z2 - z1) / 2f);
      float leftRadiusX;
      // This is how far the left rounding reaches along x: the bevel's Height, clamped to half the
      // width. With x 0..10, a Height of 3 stays 3 and a Height of 8 becomes 5. Because each end
      // is held to at most half the width, innerLeftX can never pass innerRightX.
      leftRadiusX = System.Math.Min(leftBevel.Height, (x2 - x1) / 2f);
      float rightRadius;
      // The right end applies the same clamps to its own bevel, so the two ends can be rounded
      // differently.
      rightRadius = System.Math.Min(rightBevel.Width, System.Math.Min(y2 - y1, z2 - z1) / 2f);
      float rightRadiusX;
      rightRadiusX = System.Math.Min(rightBevel.Height, (x2 - x1) / 2f);

      float innerLeftX, innerRightX, topY, bottomY, farZ, nearZ;
      float leftTopY, leftBottomY, leftFarZ, leftNearZ;
      float rightTopY, rightBottomY, rightFarZ, rightNearZ;
      // The four long faces run in x from innerLeftX to innerRightX, and each cap is the inset
      // rectangle between its top/bottom y and far/near z. Using the example above (x 0..10, y
      // 0..6, z 0..8, Width 2, Height 3), the left cap spans y 2..4 and z 2..6, and the faces
      // start at x 3.
      innerLeftX = x1 + leftRadiusX;
      innerRightX = x2 - rightRadiusX;
      topY = y1;
      bottomY = y2;
      farZ = z1;
      nearZ = z2;
      leftTopY = y1 + leftRadius;
      leftBottomY = y2 - leftRadius;
      leftFarZ = z1 + leftRadius;
      leftNearZ = z2 - leftRadius;
      rightTopY = y1 + rightRadius;
      rightBottomY = y2 - rightRadius;
      rightFarZ = z1 + rightRadius;
      rightNearZ = z2 - rightRadius;

      float texLeft, texRight, texTop, texBottom;
      // The box's x ends use fixed texture s values of 0 and 1, and the top and bottom faces use
      // fixed t values of 0 and 1. All other texture coordinates come from normalizing the actual
      // positions.
      texLeft = 0f;
      texRight = 1f;
      texTop = 0f;
      texBottom = 1f;

      float texInnerLeft, texInnerRight, texTopY, texBottomY;
      float texLeftInnerTop, texLeftInnerBottom, texRightInnerTop, texRightInnerBottom;
      // texTopY and texBottomY describe the same rows as texTop and texBottom, but they are
      // computed by NormalizeY instead of being fixed. The near and far faces use these computed
      // values.
      texInnerLeft = NormalizeX(innerLeftX, bounds);
      texInnerRight = NormalizeX(innerRightX, bounds);
      texTopY = NormalizeY(topY, bounds);
      texBottomY = NormalizeY(bottomY, bounds);
      texLeftInnerTop = NormalizeY(leftTopY, bounds);
      texLeftInnerBottom = NormalizeY(leftBottomY, bounds);
      texRightInnerTop = NormalizeY(rightTopY, bounds);
      texRightInnerBottom = NormalizeY(rightBottomY, bounds);

      System.Drawing.Color topFaceLeft, topFaceRight, bottomFaceLeft, bottomFaceRight;
      System.Drawing.Color sideLeftTop, sideRightTop, sideLeftBottom, sideRightBottom;
      System.Drawing.Color leftFaceTop, leftFaceBottom, rightFaceTop, rightFaceBottom;
      // Each flat face needs only four colours, one for each distinct texture position. The top
      // and bottom faces sample at the fixed t values, the near and far faces share the normalized
      // rows, and the caps sample at s 0 or 1 on their inset rows.
      topFaceLeft = GetFillColorAt(fill, texInnerLeft, texTop);
      topFaceRight = GetFillColorAt(fill, texInnerRight, texTop);
      bottomFaceLeft = GetFillColorAt(fill, texInnerLeft, texBottom);
      bottomFaceRight = GetFillColorAt(fill, texInnerRight, texBottom);
      sideLeftTop = GetFillColorAt(fill, texInnerLeft, texTopY);
      sideRightTop = GetFillColorAt(fill, texInnerRight, texTopY);
      sideLeftBottom = GetFillColorAt(fill, texInnerLeft, texBottomY);
      sideRightBottom = GetFillColorAt(fill, texInnerRight, texBottomY);
      leftFaceTop = GetFillColorAt(fill, texLeft, texLeftInnerTop);
      leftFaceBottom = GetFillColorAt(fill, texLeft, texLeftInnerBottom);
      rightFaceTop = GetFillColorAt(fill, texRight, texRightInnerTop);
      rightFaceBottom = GetFillColorAt(fill, texRight, texRightInnerBottom);

      // Mode 5 is GL_TRIANGLE_STRIP, in which each new vertex forms a triangle with the previous
      // two. This strip is the bottom face at y2, facing +y, and it crosses z from farZ to nearZ
      // at each inner x edge.
      OpenGlNative.glBegin(5);
      OpenGlNative.glNormal3f(0, 1, 0);
      OpenGlNative.glColor4ub(bottomFaceLeft.R, bottomFaceLeft.G, bottomFaceLeft.B, bottomFaceLeft.A);
      OpenGlNative.glTexCoord2f(texInnerLeft, texBottom);
      OpenGlNative.glVertex3f(innerLeftX, y2, farZ);
      // Both vertices at innerLeftX share one texture position, so the same colour and coordinate
      // are sent again and only z changes.
      OpenGlNative.glColor4ub(bottomFaceLeft.R, bottomFaceLeft.G, bottomFaceLeft.B, bottomFaceLeft.A);
      OpenGlNative.glTexCoord2f(texInnerLeft, texBottom);
      OpenGlNative.glVertex3f(innerLeftX, y2, nearZ);
      OpenGlNative.glColor4ub(bottomFaceRight.R, bottomFaceRight.G, bottomFaceRight.B, bottomFaceRight.A);
      OpenGlNative.glTexCoord2f(texInnerRight, texBottom);
      OpenGlNative.glVertex3f(innerRightX, y2, farZ);
      OpenGlNative.glColor4ub(bottomFaceRight.R, bottomFaceRight.G, bottomFaceRight.B, bottomFaceRight.A);
      OpenGlNative.glTexCoord2f(texInnerRight, texBottom);
      OpenGlNative.glVertex3f(innerRightX, y2, nearZ);
      OpenGlNative.glEnd();

      // This is the near face at z2, facing +z, running each inner x edge from bottomY up to topY.
      // It spans the full height, whereas the caps are inset.
      OpenGlNative.glBegin(5);
      OpenGlNative.glNormal3f(0, 0, 1);
      OpenGlNative.glColor4ub(sideLeftBottom.R, sideLeftBottom.G, sideLeftBottom.B, sideLeftBottom.A);
      OpenGlNative.glTexCoord2f(texInnerLeft, texBottomY);
      OpenGlNative.glVertex3f(innerLeftX, bottomY, z2);
      OpenGlNative.glColor4ub(sideLeftTop.R, sideLeftTop.G, sideLeftTop.B, sideLeftTop.A);
      OpenGlNative.glTexCoord2f(texInnerLeft, texTopY);
      OpenGlNative.glVertex3f(innerLeftX, topY, z2);
      OpenGlNative.glColor4ub(sideRightBottom.R, sideRightBottom.G, sideRightBottom.B, sideRightBottom.A);
      OpenGlNative.glTexCoord2f(texInnerRight, texBottomY);
      OpenGlNative.glVertex3f(innerRightX, bottomY, z2);
      OpenGlNative.glColor4ub(sideRightTop.R, sideRightTop.G, sideRightTop.B, sideRightTop.A);
      OpenGlNative.glTexCoord2f(texInnerRight, texTopY);
      OpenGlNative.glVertex3f(innerRightX, topY, z2);
      OpenGlNative.glEnd();

      // This is the top face at y1, facing -y. Within each pair, near comes before far, which is
      // the reverse of the bottom face, so the strip's winding flips along with the opposite
      // normal.
      OpenGlNative.glBegin(5);
      OpenGlNative.glNormal3f(0, -1, 0);
      OpenGlNative.glColor4ub(topFaceLeft.R, topFaceLeft.G, topFaceLeft.B, topFaceLeft.A);
      OpenGlNative.glTexCoord2f(texInnerLeft, texTop);
      OpenGlNative.glVertex3f(innerLeftX, y1, nearZ);
      OpenGlNative.glColor4ub(topFaceLeft.R, topFaceLeft.G, topFaceLeft.B, topFaceLeft.A);
      OpenGlNative.glTexCoord2f(texInnerLeft, texTop);
      OpenGlNative.glVertex3f(innerLeftX, y1, farZ);
      OpenGlNative.glColor4ub(topFaceRight.R, topFaceRight.G, topFaceRight.B, topFaceRight.A);
      OpenGlNative.glTexCoord2f(texInnerRight, texTop);
      OpenGlNative.glVertex3f(innerRightX, y1, nearZ);
      OpenGlNative.glColor4ub(topFaceRight.R, topFaceRight.G, topFaceRight.B, topFaceRight.A);
      OpenGlNative.glTexCoord2f(texInnerRight, texTop);
      OpenGlNative.glVertex3f(innerRightX, y1, farZ);
      OpenGlNative.glEnd();

      // This is the far face at z1, facing -z. Its pairs run from innerRightX to innerLeftX,
      // mirroring the near face so its triangles wind the other way.
      OpenGlNative.glBegin(5);
      OpenGlNative.glNormal3f(0, 0, -1);
      OpenGlNative.glColor4ub(sideRightBottom.R, sideRightBottom.G, sideRightBottom.B, sideRightBottom.A);
      OpenGlNative.glTexCoord2f(texInnerRight, texBottomY);
      OpenGlNative.glVertex3f(innerRightX, bottomY, z1);
      OpenGlNative.glColor4ub(sideRightTop.R, sideRightTop.G, sideRightTop.B, sideRightTop.A);
      OpenGlNative.glTexCoord2f(texInnerRight, texTopY);
      OpenGlNative.glVertex3f(innerRightX, topY, z1);
      OpenGlNative.glColor4ub(sideLeftBottom.R, sideLeftBottom.G, sideLeftBottom.B, sideLeftBottom.A);
      OpenGlNative.glTexCoord2f(texInnerLeft, texBottomY);
      OpenGlNative.glVertex3f(innerLeftX, bottomY, z1);
      OpenGlNative.glColor4ub(sideLeftTop.R, sideLeftTop.G, sideLeftTop.B, sideLeftTop.A);
      OpenGlNative.glTexCoord2f(texInnerLeft, texTopY);
      OpenGlNative.glVertex3f(innerLeftX, topY, z1);
      OpenGlNative.glEnd();

      // This is the left cap at x1, facing -x, and it covers only the inset rectangle. The ring of
      // curved strips below fills the border between the cap and the long faces.
      OpenGlNative.glBegin(5);
      OpenGlNative.glNormal3f(-1, 0, 0);
      OpenGlNative.glColor4ub(leftFaceBottom.R, leftFaceBottom.G, leftFaceBottom.B, leftFaceBottom.A);
      OpenGlNative.glTexCoord2f(texLeft, texLeftInnerBottom);
      OpenGlNative.glVertex3f(x1, leftBottomY, leftFarZ);
      OpenGlNative.glColor4ub(leftFaceTop.R, leftFaceTop.G, leftFaceTop.B, leftFaceTop.A);
      OpenGlNative.glTexCoord2f(texLeft, texLeftInnerTop);
      OpenGlNative.glVertex3f(x1, leftTopY, leftFarZ);
      OpenGlNative.glColor4ub(leftFaceBottom.R, leftFaceBottom.G, leftFaceBottom.B, leftFaceBottom.A);
      OpenGlNative.glTexCoord2f(texLeft, texLeftInnerBottom);
      OpenGlNative.glVertex3f(x1, leftBottomY, leftNearZ);
      OpenGlNative.glColor4ub(leftFaceTop.R, leftFaceTop.G, leftFaceTop.B, leftFaceTop.A);
      OpenGlNative.glTexCoord2f(texLeft, texLeftInnerTop);
      OpenGlNative.glVertex3f(x1, leftTopY, leftNearZ);
      OpenGlNative.glEnd();

      // This is the right cap at x2, facing +x. Near comes before far here, while the left cap
      // lists far first, so the two caps wind in opposite directions, just as their normals point
      // in opposite directions.
      OpenGlNative.glBegin(5);
      OpenGlNative.glNormal3f(1, 0, 0);
      OpenGlNative.glColor4ub(rightFaceBottom.R, rightFaceBottom.G, rightFaceBottom.B, rightFaceBottom.A);
      OpenGlNative.glTexCoord2f(texRight, texRightInnerBottom);
      OpenGlNative.glVertex3f(x2, rightBottomY, rightNearZ);
      OpenGlNative.glColor4ub(rightFaceTop.R, rightFaceTop.G, rightFaceTop.B, rightFaceTop.A);
      OpenGlNative.glTexCoord2f(texRight, texRightInnerTop);
      OpenGlNative.glVertex3f(x2, rightTopY, rightNearZ);
      OpenGlNative.glColor4ub(rightFaceBottom.R, rightFaceBottom.G, rightFaceBottom.B, rightFaceBottom.A);
      OpenGlNative.glTexCoord2f(texRight, texRightInnerBottom);
      OpenGlNative.glVertex3f(x2, rightBottomY, rightFarZ);
      OpenGlNative.glColor4ub(rightFaceTop.R, rightFaceTop.G, rightFaceTop.B, rightFaceTop.A);
      OpenGlNative.glTexCoord2f(texRight, texRightInnerTop);
      OpenGlNative.glVertex3f(x2, rightTopY, rightFarZ);
      OpenGlNative.glEnd();

      // left bevel, bottom far edge
      OpenGlNative.glBegin(5);
      // Each curved strip steps its angle from 0 to a quarter turn in cornerSegments equal steps,
      // which gives cornerSegments + 1 vertex pairs. With cornerSegments = 4 the angles are 0,
      // 22.5, 45, 67.5 and 90 degrees. cornerSegments has to be at least 1, because at 0 the
      // single step divides 0 by 0.
      for (int segment = 0; segment <= cornerSegments; segment++) {
        double angle = segment * 2d * System.Math.PI / (4 * cornerSegments);
        float cos = (float)System.Math.Cos(angle);
        float sin = (float)System.Math.Sin(angle);
        // The points follow a quarter ellipse whose half-axis is leftRadiusX along x and
        // leftRadius across y and z. This length normalizes the ellipse normal (-leftRadius*cos,
        // leftRadiusX*sin), which turns from (-1,0,0) at angle 0 to (0,1,0) at a quarter turn,
        // matching the normals of the cap and the bottom face.
        float length = (float)System.Math.Sqrt(leftRadius * leftRadius * cos * cos + leftRadiusX * leftRadiusX * sin * sin);
        float normalX = -leftRadius * cos / length;
        float normalY = leftRadiusX * sin / length;
        float normalZ = 0;
        // At angle 0 the pair lies on the cap's bottom edge, (x1, leftBottomY, leftFarZ) and (x1,
        // leftBottomY, leftNearZ). At a quarter turn it reaches the bottom face's left edge,
        // (innerLeftX, y2, z1) and (innerLeftX, y2, z2). The inner and outer columns always share
        // x and y and differ only in z.
        float innerX = x1 + leftRadiusX - leftRadiusX * cos;
        float innerY = y2 - leftRadius + leftRadius * sin;
        float innerZ = z1 + leftRadius - leftRadius * sin;
        float outerX = x1 + leftRadiusX - leftRadiusX * cos;
        float outerY = y2 - leftRadius + leftRadius * sin;
        float outerZ = z2 - leftRadius + leftRadius * sin;
        // Texture positions come from each point's own x and y, so points along the curve take the
        // fill from where they lie in the x/y rectangle, whatever their z.
        float innerS = NormalizeX(innerX, bounds);
        float innerT = NormalizeY(innerY, bounds);
        float outerS = NormalizeX(outerX, bounds);
        float outerT = NormalizeY(outerY, bounds);
        System.Drawing.Color innerColor = GetFillColorAt(fill, innerS, innerT);
        System.Drawing.Color outerColor = GetFillColorAt(fill, outerS, outerT);
        // A single normal serves both vertices of a pair, because they lie at the same angle step.
        OpenGlNative.glNormal3f(normalX, normalY, normalZ);
        OpenGlNative.glColor4ub(innerColor.R, innerColor.G, innerColor.B, innerColor.A);
        OpenGlNative.glTexCoord2f(innerS, innerT);
        OpenGlNative.glVertex3f(innerX, innerY, innerZ);
        OpenGlNative.glColor4ub(outerColor.R, outerColor.G, outerColor.B, outerColor.A);
        OpenGlNative.glTexCoord2f(outerS, outerT);
        OpenGlNative.glVertex3f(outerX, outerY, outerZ);
      }
      OpenGlNative.glEnd();

      // left bevel, near edge
      OpenGlNative.glBegin(5);
      // This strip runs from the cap's near edge at angle 0 to the near face's left edge at a
      // quarter turn, with its normal turning from -x to +z. Its inner column repeats, point for
      // point, the bottom strip's outer column, so the two strips meet without a crack.
      for (int segment = 0; segment <= cornerSegments; segment++) {
        double angle = segment * 2d * System.Math.PI / (4 * cornerSegments);
        float cos = (float)System.Math.Cos(angle);
        float sin = (float)System.Math.Sin(angle);
        float length = (float)System.Math.Sqrt(leftRadius * leftRadius * cos * cos + leftRadiusX * leftRadiusX * sin * sin);
        float normalX = -leftRadius * cos / length;
        float normalY = 0;
        float normalZ = leftRadiusX * sin / length;
        float innerX = x1 + leftRadiusX - leftRadiusX * cos;
        float innerY = y2 - leftRadius + leftRadius * sin;
        float innerZ = z2 - leftRadius + leftRadius * sin;
        float outerX = x1 + leftRadiusX - leftRadiusX * cos;
        float outerY = y1 + leftRadius - leftRadius * sin;
        float outerZ = z2 - leftRadius + leftRadius * sin;
        float innerS = NormalizeX(innerX, bounds);
        float innerT = NormalizeY(innerY, bounds);
        float outerS = NormalizeX(outerX, bounds);
        float outerT = NormalizeY(outerY, bounds);
        System.Drawing.Color innerColor = GetFillColorAt(fill, innerS, innerT);
        System.Drawing.Color outerColor = GetFillColorAt(fill, outerS, outerT);
        OpenGlNative.glNormal3f(normalX, normalY, normalZ);
        OpenGlNative.glColor4ub(innerColor.R, innerColor.G, innerColor.B, innerColor.A);
        OpenGlNative.glTexCoord2f(innerS, innerT);
        OpenGlNative.glVertex3f(innerX, innerY, innerZ);
        OpenGlNative.glColor4ub(outerColor.R, outerColor.G, outerColor.B, outerColor.A);
        OpenGlNative.glTexCoord2f(outerS, outerT);
        OpenGlNative.glVertex3f(outerX, outerY, outerZ);
      }
      OpenGlNative.glEnd();

      // left bevel, top edge
      OpenGlNative.glBegin(5);
      // This strip runs from the cap's top edge at leftTopY to the top face's left edge at y1,
      // with its normal turning from -x to -y. Its inner column again equals the near strip's
      // outer column.
      for (int segment = 0; segment <= cornerSegments; segment++) {
        double angle = segment * 2d * System.Math.PI / (4 * cornerSegments);
        float cos = (float)System.Math.Cos(angle);
        float sin = (float)System.Math.Sin(angle);
        float length = (float)System.Math.Sqrt(leftRadius * leftRadius * cos * cos + leftRadiusX * leftRadiusX * sin * sin);
        float normalX = -leftRadius * cos / length;
        float normalY = -leftRadiusX * sin / length;
        float normalZ = 0;
        float innerX = x1 + leftRadiusX - leftRadiusX * cos;
        float innerY = y1 + leftRadius - leftRadius * sin;
        float innerZ = z2 - leftRadius + leftRadius * sin;
        float outerX = x1 + leftRadiusX - leftRadiusX * cos;
        float outerY = y1 + leftRadius - leftRadius * sin;
        float outerZ = z1 + leftRadius - leftRadius * sin;
        float innerS = NormalizeX(innerX, bounds);
        float innerT = NormalizeY(innerY, bounds);
        float outerS = NormalizeX(outerX, bounds);
        float outerT = NormalizeY(outerY, bounds);
        System.Drawing.Color innerColor = GetFillColorAt(fill, innerS, innerT);
        System.Drawing.Color outerColor = GetFillColorAt(fill, outerS, outerT);
        OpenGlNative.glNormal3f(normalX, normalY, normalZ);
        OpenGlNative.glColor4ub(innerColor.R, innerColor.G, innerColor.B, innerColor.A);
        OpenGlNative.glTexCoord2f(innerS, innerT);
        OpenGlNative.glVertex3f(innerX, innerY, innerZ);
        OpenGlNative.glColor4ub(outerColor.R, outerColor.G, outerColor.B, outerColor.A);
        OpenGlNative.glTexCoord2f(outerS, outerT);
        OpenGlNative.glVertex3f(outerX, outerY, outerZ);
      }
      OpenGlNative.glEnd();

      // left bevel, far edge
      OpenGlNative.glBegin(5);
      // This strip closes the ring, running from the cap's far edge to the far face's left edge
      // with its normal turning to -z. Its outer column equals the bottom strip's inner column.
      // Any change to one strip's position formulas must keep these shared columns equal.
      for (int segment = 0; segment <= cornerSegments; segment++) {
        double angle = segment * 2d * System.Math.PI / (4 * cornerSegments);
        float cos = (float)System.Math.Cos(angle);
        float sin = (float)System.Math.Sin(angle);
        float length = (float)System.Math.Sqrt(leftRadius * leftRadius * cos * cos + leftRadiusX * leftRadiusX * sin * sin);
        float normalX = -leftRadius * cos / length;
        float normalY = 0;
        float normalZ = -leftRadiusX * sin / length;
        float innerX = x1 + leftRadiusX - leftRadiusX * cos;
        float innerY = y1 + leftRadius - leftRadius * sin;
        float innerZ = z1 + leftRadius - leftRadius * sin;
        float outerX = x1 + leftRadiusX - leftRadiusX * cos;
        float outerY = y2 - leftRadius + leftRadius * sin;
        float outerZ = z1 + leftRadius - leftRadius * sin;
        float innerS = NormalizeX(innerX, bounds);
        float innerT = NormalizeY(innerY, bounds);
        float outerS = NormalizeX(outerX, bounds);
        float outerT = NormalizeY(outerY, bounds);
        System.Drawing.Color innerColor = GetFillColorAt(fill, innerS, innerT);
        System.Drawing.Color outerColor = GetFillColorAt(fill, outerS, outerT);
        OpenGlNative.glNormal3f(normalX, normalY, normalZ);
        OpenGlNative.glColor4ub(innerColor.R, innerColor.G, innerColor.B, innerColor.A);
        OpenGlNative.glTexCoord2f(innerS, innerT);
        OpenGlNative.glVertex3f(innerX, innerY, innerZ);
        OpenGlNative.glColor4ub(outerColor.R, outerColor.G, outerColor.B, outerColor.A);
        OpenGlNative.glTexCoord2f(outerS, outerT);
        OpenGlNative.glVertex3f(outerX, outerY, outerZ);
      }
      OpenGlNative.glEnd();

      // right bevel, bottom edge
      OpenGlNative.glBegin(5);
      // The right strips exchange sin and cos, so they run the other way. At angle 0 the pair lies
      // on the bottom face's right edge, (innerRightX, y2, z1..z2), and at a quarter turn it lies
      // on the right cap's bottom edge, (x2, rightBottomY, rightFarZ..rightNearZ). The normal
      // (rightRadius*sin, rightRadiusX*cos) over its length turns from +y to +x.
      for (int segment = 0; segment <= cornerSegments; segment++) {
        double angle = segment * 2d * System.Math.PI / (4 * cornerSegments);
        float cos = (float)System.Math.Cos(angle);
        float sin = (float)System.Math.Sin(angle);
        float length = (float)System.Math.Sqrt(rightRadius * rightRadius * sin * sin + rightRadiusX * rightRadiusX * cos * cos);
        float normalX = rightRadius * sin / length;
        float normalY = rightRadiusX * cos / length;
        float normalZ = 0;
        float innerX = x2 - rightRadiusX + rightRadiusX * sin;
        float innerY = y2 - rightRadius + rightRadius * cos;
        float innerZ = z1 + rightRadius - rightRadius * cos;
        float outerX = x2 - rightRadiusX + rightRadiusX * sin;
        float outerY = y2 - rightRadius + rightRadius * cos;
        float outerZ = z2 - rightRadius + rightRadius * cos;
        float innerS = NormalizeX(innerX, bounds);
        float innerT = NormalizeY(innerY, bounds);
        float outerS = NormalizeX(outerX, bounds);
        float outerT = NormalizeY(outerY, bounds);
        System.Drawing.Color innerColor = GetFillColorAt(fill, innerS, innerT);
        System.Drawing.Color outerColor = GetFillColorAt(fill, outerS, outerT);
        OpenGlNative.glNormal3f(normalX, normalY, normalZ);
        OpenGlNative.glColor4ub(innerColor.R, innerColor.G, innerColor.B, innerColor.A);
        OpenGlNative.glTexCoord2f(innerS, innerT);
        OpenGlNative.glVertex3f(innerX, innerY, innerZ);
        OpenGlNative.glColor4ub(outerColor.R, outerColor.G, outerColor.B, outerColor.A);
        OpenGlNative.glTexCoord2f(outerS, outerT);
        OpenGlNative.glVertex3f(outerX, outerY, outerZ);
      }
      OpenGlNative.glEnd();

      // right bevel, near edge
      OpenGlNative.glBegin(5);
      // This strip runs from the near face's right edge at z2 to the right cap's near edge. Its
      // inner column equals the right bottom strip's outer column, as on the left end.
      for (int segment = 0; segment <= cornerSegments; segment++) {
        double angle = segment * 2d * System.Math.PI / (4 * cornerSegments);
        float cos = (float)System.Math.Cos(angle);
        float sin = (float)System.Math.Sin(angle);
        float length = (float)System.Math.Sqrt(rightRadius * rightRadius * sin * sin + rightRadiusX * rightRadiusX * cos * cos);
        float normalX = rightRadius * sin / length;
        float normalY = 0;
        float normalZ = rightRadiusX * cos / length;
        float innerX = x2 - rightRadiusX + rightRadiusX * sin;
        float innerY = y2 - rightRadius + rightRadius * cos;
        float innerZ = z2 - rightRadius + rightRadius * cos;
        float outerX = x2 - rightRadiusX + rightRadiusX * sin;
        float outerY = y1 + rightRadius - rightRadius * cos;
        float outerZ = z2 - rightRadius + rightRadius * cos;
        float innerS = NormalizeX(innerX, bounds);
        float innerT = NormalizeY(innerY, bounds);
        float outerS = NormalizeX(outerX, bounds);
        float outerT = NormalizeY(outerY, bounds);
        System.Drawing.Color innerColor = GetFillColorAt(fill, innerS, innerT);
        System.Drawing.Color outerColor = GetFillColorAt(fill, outerS, outerT);
        OpenGlNative.glNormal3f(normalX, normalY, normalZ);
        OpenGlNative.glColor4ub(innerColor.R, innerColor.G, innerColor.B, innerColor.A);
        OpenGlNative.glTexCoord2f(innerS, innerT);
        OpenGlNative.glVertex3f(innerX, innerY, innerZ);
        OpenGlNative.glColor4ub(outerColor.R, outerColor.G, outerColor.B, outerColor.A);
        OpenGlNative.glTexCoord2f(outerS, outerT);
        OpenGlNative.glVertex3f(outerX, outerY, outerZ);
      }
      OpenGlNative.glEnd();

      // right bevel, top edge
      OpenGlNative.glBegin(5);
      // This strip runs from the top face's right edge at y1 to the cap's top edge at rightTopY,
      // with its normal turning from -y to +x.
      for (int segment = 0; segment <= cornerSegments; segment++) {
        double angle = segment * 2d * System.Math.PI / (4 * cornerSegments);
        float cos = (float)System.Math.Cos(angle);
        float sin = (float)System.Math.Sin(angle);
        float length = (float)System.Math.Sqrt(rightRadius * rightRadius * sin * sin + rightRadiusX * rightRadiusX * cos * cos);
        float normalX = rightRadius * sin / length;
        float normalY = -rightRadiusX * cos / length;
        float normalZ = 0;
        float innerX = x2 - rightRadiusX + rightRadiusX * sin;
        float innerY = y1 + rightRadius - rightRadius * cos;
        float innerZ = z2 - rightRadius + rightRadius * cos;
        float outerX = x2 - rightRadiusX + rightRadiusX * sin;
        float outerY = y1 + rightRadius - rightRadius * cos;
        float outerZ = z1 + rightRadius - rightRadius * cos;
        float innerS = NormalizeX(innerX, bounds);
        float innerT = NormalizeY(innerY, bounds);
        float outerS = NormalizeX(outerX, bounds);
        float outerT = NormalizeY(outerY, bounds);
        System.Drawing.Color innerColor = GetFillColorAt(fill, innerS, innerT);
        System.Drawing.Color outerColor = GetFillColorAt(fill, outerS, outerT);
        OpenGlNative.glNormal3f(normalX, normalY, normalZ);
        OpenGlNative.glColor4ub(innerColor.R, innerColor.G, innerColor.B, innerColor.A);
        OpenGlNative.glTexCoord2f(innerS, innerT);
        OpenGlNative.glVertex3f(innerX, innerY, innerZ);
        OpenGlNative.glColor4ub(outerColor.R, outerColor.G, outerColor.B, outerColor.A);
        OpenGlNative.glTexCoord2f(outerS, outerT);
        OpenGlNative.glVertex3f(outerX, outerY, outerZ);
      }
      OpenGlNative.glEnd();

      // right bevel, far edge
      OpenGlNative.glBegin(5);
      // This is the last strip of the right ring, running from the far face's right edge at z1 to
      // the cap's far edge. Its outer column meets the right bottom strip's inner column, which
      // closes the ring.
      for (int segment = 0; segment <= cornerSegments; segment++) {
        double angle = segment * 2d * System.Math.PI / (4 * cornerSegments);
        float cos = (float)System.Math.Cos(angle);
        float sin = (float)System.Math.Sin(angle);
        float length = (float)System.Math.Sqrt(rightRadius * rightRadius * sin * sin + rightRadiusX * rightRadiusX * cos * cos);
        float normalX = rightRadius * sin / length;
        float normalY = 0;
        float normalZ = -rightRadiusX * cos / length;
        float innerX = x2 - rightRadiusX + rightRadiusX * sin;
        float innerY = y1 + rightRadius - rightRadius * cos;
        float innerZ = z1 + rightRadius - rightRadius * cos;
        float outerX = x2 - rightRadiusX + rightRadiusX * sin;
        float outerY = y2 - rightRadius + rightRadius * cos;
        float outerZ = z1 + rightRadius - rightRadius * cos;
        float innerS = NormalizeX(innerX, bounds);
        float innerT = NormalizeY(innerY, bounds);
        float outerS = NormalizeX(outerX, bounds);
        float outerT = NormalizeY(outerY, bounds);
        System.Drawing.Color innerColor = GetFillColorAt(fill, innerS, innerT);
        System.Drawing.Color outerColor = GetFillColorAt(fill, outerS, outerT);
        OpenGlNative.glNormal3f(normalX, normalY, normalZ);
        OpenGlNative.glColor4ub(innerColor.R, innerColor.G, innerColor.B, innerColor.A);
        OpenGlNative.glTexCoord2f(innerS, innerT);
        OpenGlNative.glVertex3f(innerX, innerY, innerZ);
        OpenGlNative.glColor4ub(outerColor.R, outerColor.G, outerColor.B, outerColor.A);
        OpenGlNative.glTexCoord2f(outerS, outerT);
        OpenGlNative.glVertex3f(outerX, outerY, outerZ);
      }
      OpenGlNative.glEnd();
    }

    /// <summary>
    /// Draws the edges of a tapered shape whose top rectangle at y1 and bottom rectangle at y2 are
    /// the x/z footprint scaled about its centre by topScale and bottomScale. The four slanted
    /// edges are always drawn, and each end's outline is drawn only when that end's scale is
    /// positive.
    /// </summary>
    public static void DrawLineBevel(float x1, float y1, 
                     float z1, float x2, 
                     float y2, float z2, 
                     float topScale, float bottomScale, Line line) {

      // A NoLine returns before ApplyLineStyle is reached.
      if (line is NoLine) return;

      if (x1 > x2)
      { float swapX;
          swapX = x1;
          x1 = x2;
          x2 = swapX; }
      // Flipping y also swaps the two scales, so after sorting topScale belongs to the smaller y.
      if (y1 > y2)
      { float swapY;
          swapY = y1;
          y1 = y2;
          y2 = swapY;
          swapY = topScale;
          topScale = bottomScale;
          bottomScale = swapY; }
      if (z1 > z2)
      { float swapZ;
          swapZ = z1;
          z1 = z2;
          z2 = swapZ; }

      float centerX, topLeftX, topRightX, bottomLeftX, bottomRightX;
      float centerZ, topFarZ, topNearZ, bottomFarZ, bottomNearZ;
      // Each corner is pulled toward the centre by its end's scale. With x 0..10 and topScale 0.5,
      // the centre is 5, topLeftX = 5 + 0.5*(0-5) = 2.5 and topRightX = 7.5. A scale of 1 keeps
      // the full footprint, and a scale of 0 collapses the end to the centre.
      centerX = (x1 + x2) / 2;
      topLeftX = centerX + topScale * (x1 - centerX);
      topRightX = centerX + topScale * (x2 - centerX);
      bottomLeftX = centerX + bottomScale * (x1 - centerX);
      bottomRightX = centerX + bottomScale * (x2 - centerX);
      centerZ = (z1 + z2) / 2;
      topFarZ = centerZ + topScale * (z1 - centerZ);
      topNearZ = centerZ + topScale * (z2 - centerZ);
      bottomFarZ = centerZ + bottomScale * (z1 - centerZ);
      bottomNearZ = centerZ + bottomScale * (z2 - centerZ);

      // The style is applied after the corners are computed and before glBegin, so it is in place
      // for every segment.
      ApplyLineStyle(line);

      // Mode 1 is GL_LINES, which pairs vertices into separate segments. These four pairs are the
      // slanted edges joining matching top and bottom corners.
      OpenGlNative.glBegin(1);
      OpenGlNative.glVertex3f(topLeftX, y1, topFarZ);
      OpenGlNative.glVertex3f(bottomLeftX, y2, bottomFarZ);
      OpenGlNative.glVertex3f(topRightX, y1, topFarZ);
      OpenGlNative.glVertex3f(bottomRightX, y2, bottomFarZ);
      OpenGlNative.glVertex3f(topRightX, y1, topNearZ);
      OpenGlNative.glVertex3f(bottomRightX, y2, bottomNearZ);
      OpenGlNative.glVertex3f(topLeftX, y1, topNearZ);
      OpenGlNative.glVertex3f(bottomLeftX, y2, bottomNearZ);

      // At scale 0 the rectangle shrinks to a point, so its outline is skipped, and a negative
      // scale skips it as well. Each side is its own vertex pair, which is why every corner
      // appears twice.
      if (topScale > 0) {
        OpenGlNative.glVertex3f(topLeftX, y1, topFarZ);
        OpenGlNative.glVertex3f(topRightX, y1, topFarZ);
        OpenGlNative.glVertex3f(topRightX, y1, topFarZ);
        OpenGlNative.glVertex3f(topRightX, y1, topNearZ);
        OpenGlNative.glVertex3f(topRightX, y1, topNearZ);
        OpenGlNative.glVertex3f(topLeftX, y1, topNearZ);
        OpenGlNative.glVertex3f(topLeftX, y1, topNearZ);
        OpenGlNative.glVertex3f(topLeftX, y1, topFarZ);
      }

      // This is the same outline for the bottom rectangle at y2, with the same rule for skipping
      // it.
      if (bottomScale > 0) {
        OpenGlNative.glVertex3f(bottomLeftX, y2, bottomFarZ);
        OpenGlNative.glVertex3f(bottomRightX, y2, bottomFarZ);
        OpenGlNative.glVertex3f(bottomRightX, y2, bottomFarZ);
        OpenGlNative.glVertex3f(bottomRightX, y2, bottomNearZ);
        OpenGlNative.glVertex3f(bottomRightX, y2, bottomNearZ);
        OpenGlNative.glVertex3f(bottomLeftX, y2, bottomNearZ);
        OpenGlNative.glVertex3f(bottomLeftX, y2, bottomNearZ);
        OpenGlNative.glVertex3f(bottomLeftX, y2, bottomFarZ);
      }

      OpenGlNative.glEnd();
    }

    /// <summary>
    /// Fills the same tapered shape as DrawLineBevel using mode 7, GL_QUADS, where each four
    /// vertices form one quad. It draws four sloped sides, plus the flat top and bottom when their
    /// scales are positive. The wider end maps to the whole fill width and the narrower end to a
    /// centred share of it.
    /// </summary>
    public static void DrawGradientBevel(float x1, float y1, float z1, 
                     float x2, float y2, float z2, float topScale, 
                     float bottomScale, Fill fill) {

      if (fill is NoFill) return;

      ApplyFillStyle(fill);

      // ApplyFillStyle has already run by the time this returns. Returning when neither scale is
      // positive also makes the divisor chosen below positive: if topScale < bottomScale then
      // bottomScale > 0, and otherwise topScale > 0.
      if (topScale <= 0 && bottomScale <= 0) return;

      if (x1 > x2)
      { float swapX;
          swapX = x1;
          x1 = x2;
          x2 = swapX; }
      if (y1 > y2)
      { float swapY;
          swapY = y1;
          y1 = y2;
          y2 = swapY;
          swapY = topScale;
          // The scales are swapped together with y so each stays with its end, as in
          // DrawLineBevel.
          topScale = bottomScale;
          bottomScale = swapY; }
      if (z1 > z2)
      { float swapZ;
          swapZ = z1;
          z1 = z2;
          z2 = swapZ; }

      System.Drawing.Color colorTopLeft;
      System.Drawing.Color colorTopRight;
      System.Drawing.Color colorBottomLeft;
      System.Drawing.Color colorBottomRight;

      // The narrower end samples the middle slice of the fill. For example, topScale 0.5 and
      // bottomScale 1 give the top an s range of 0.5 - 0.25 = 0.25 to 0.75, while the bottom gets
      // 0 to 1. Equal scales take the second branch, so both ends get 0 to 1.
      colorTopLeft = GetFillColorAt(fill, topScale < bottomScale ? 0.5f - 0.5f * (topScale / bottomScale) : 0, 0);
      colorTopRight = GetFillColorAt(fill, topScale < bottomScale ? 0.5f + 0.5f * (topScale / bottomScale) : 1, 0);
      colorBottomLeft = GetFillColorAt(fill, topScale < bottomScale ? 0 : 0.5f - 0.5f * (bottomScale / topScale), 1);
      colorBottomRight = GetFillColorAt(fill, topScale < bottomScale ? 1 : 0.5f + 0.5f * (bottomScale / topScale), 1);
      float texTopLeft;
      float texTopRight;
      float texBottomLeft;
      float texBottomRight;
      // These expressions repeat the ones used to sample the colours just above. The two sets must
      // change together so that each vertex's colour matches its texture coordinate.
      texTopLeft = topScale < bottomScale ? 0.5f - 0.5f * (topScale / bottomScale) : 0;
      texTopRight = topScale < bottomScale ? 0.5f + 0.5f * (topScale / bottomScale) : 1;
      texBottomLeft = topScale < bottomScale ? 0 : 0.5f - 0.5f * (bottomScale / topScale);
      texBottomRight = topScale < bottomScale ? 1 : 0.5f + 0.5f * (bottomScale / topScale);
      float texTop, texBottom;
      texTop = 0;
      texBottom = 1;
      float centerX, topLeftX, topRightX, bottomLeftX, bottomRightX;
      float centerZ, topFarZ, topNearZ, bottomFarZ, bottomNearZ;
      float sideLength, sideNormalX, sideNormalY;
      float depthLength, depthNormalY, depthNormalZ;
      centerX = (x1 + x2) / 2;
      topLeftX = centerX + topScale * (x1 - centerX);
      topRightX = centerX + topScale * (x2 - centerX);
      bottomLeftX = centerX + bottomScale * (x1 - centerX);
      bottomRightX = centerX + bottomScale * (x2 - centerX);
      centerZ = (z1 + z2) / 2;
      topFarZ = centerZ + topScale * (z1 - centerZ);
      topNearZ = centerZ + topScale * (z2 - centerZ);
      bottomFarZ = centerZ + bottomScale * (z1 - centerZ);
      bottomNearZ = centerZ + bottomScale * (z2 - centerZ);

      // The left edge runs (bottomLeftX - topLeftX, y2 - y1) in the x/y plane, and turning it a
      // quarter gives the outward normal (-(y2 - y1), bottomLeftX - topLeftX) over this length.
      // The right side flips only the x sign, which works because both sides are scaled
      // symmetrically about centerX. When the top is narrower, the normals tilt toward -y.
      sideLength = (float) (System.Math.Sqrt((bottomLeftX - topLeftX) * (bottomLeftX - topLeftX) + 
                   (y2 - y1) * (y2 - y1)));
      sideNormalX = (y2 - y1) / sideLength;
      sideNormalY = (bottomLeftX - topLeftX) / sideLength;

      // The same construction in the y/z plane gives the near and far sides, which use
      // depthNormalZ with opposite signs.
      depthLength = (float) (System.Math.Sqrt((y2 - y1) * (y2 - y1) + 
                (bottomFarZ - topFarZ) * (bottomFarZ - topFarZ)));
      depthNormalY = (bottomFarZ - topFarZ) / depthLength;
      depthNormalZ = (y2 - y1) / depthLength;

      // All faces go into a single quad list, and each glNormal3f call applies to the vertices
      // that follow it. The left side comes first: top far, top near, bottom near, then bottom
      // far.
      OpenGlNative.glBegin(7);
      OpenGlNative.glNormal3f(-sideNormalX, sideNormalY, 0);
      OpenGlNative.glColor4ub(colorTopLeft.R, colorTopLeft.G, colorTopLeft.B, colorTopLeft.A);
      OpenGlNative.glTexCoord2f(texTopLeft, texTop);
      OpenGlNative.glVertex3f(topLeftX, y1, topFarZ);
      OpenGlNative.glColor4ub(colorTopLeft.R, colorTopLeft.G, colorTopLeft.B, colorTopLeft.A);
      OpenGlNative.glTexCoord2f(texTopLeft, texTop);
      OpenGlNative.glVertex3f(topLeftX, y1, topNearZ);
      OpenGlNative.glColor4ub(colorBottomLeft.R, colorBottomLeft.G, colorBottomLeft.B, colorBottomLeft.A);
      OpenGlNative.glTexCoord2f(texBottomLeft, texBottom);
      OpenGlNative.glVertex3f(bottomLeftX, y2, bottomNearZ);
      OpenGlNative.glColor4ub(colorBottomLeft.R, colorBottomLeft.G, colorBottomLeft.B, colorBottomLeft.A);
      OpenGlNative.glTexCoord2f(texBottomLeft, texBottom);
      OpenGlNative.glVertex3f(bottomLeftX, y2, bottomFarZ);

      // This is the near side, running from the top near edge across to the bottom near edge.
      OpenGlNative.glNormal3f(0, depthNormalY, depthNormalZ);
      OpenGlNative.glColor4ub(colorTopLeft.R, colorTopLeft.G, colorTopLeft.B, colorTopLeft.A);
      OpenGlNative.glTexCoord2f(texTopLeft, texTop);
      OpenGlNative.glVertex3f(topLeftX, y1, topNearZ);
      OpenGlNative.glColor4ub(colorTopRight.R, colorTopRight.G, colorTopRight.B, colorTopRight.A);
      OpenGlNative.glTexCoord2f(texTopRight, texTop);
      OpenGlNative.glVertex3f(topRightX, y1, topNearZ);
      OpenGlNative.glColor4ub(colorBottomRight.R, colorBottomRight.G, colorBottomRight.B, colorBottomRight.A);
      OpenGlNative.glTexCoord2f(texBottomRight, texBottom);
      OpenGlNative.glVertex3f(bottomRightX, y2, bottomNearZ);
      OpenGlNative.glColor4ub(colorBottomLeft.R, colorBottomLeft.G, colorBottomLeft.B, colorBottomLeft.A);
      OpenGlNative.glTexCoord2f(texBottomLeft, texBottom);
      OpenGlNative.glVertex3f(bottomLeftX, y2, bottomNearZ);

      // This is the right side, listed near before far, the reverse of the left side's order,
      // matching its mirrored normal.
      OpenGlNative.glNormal3f(sideNormalX, sideNormalY, 0);
      OpenGlNative.glColor4ub(colorTopRight.R, colorTopRight.G, colorTopRight.B, colorTopRight.A);
      OpenGlNative.glTexCoord2f(texTopRight, texTop);
      OpenGlNative.glVertex3f(topRightX, y1, topNearZ);
      OpenGlNative.glColor4ub(colorTopRight.R, colorTopRight.G, colorTopRight.B, colorTopRight.A);
      OpenGlNative.glTexCoord2f(texTopRight, texTop);
      OpenGlNative.glVertex3f(topRightX, y1, topFarZ);
      OpenGlNative.glColor4ub(colorBottomRight.R, colorBottomRight.G, colorBottomRight.B, colorBottomRight.A);
      OpenGlNative.glTexCoord2f(texBottomRight, texBottom);
      OpenGlNative.glVertex3f(bottomRightX, y2, bottomFarZ);
      OpenGlNative.glColor4ub(colorBottomRight.R, colorBottomRight.G, colorBottomRight.B, colorBottomRight.A);
      OpenGlNative.glTexCoord2f(texBottomRight, texBottom);
      OpenGlNative.glVertex3f(bottomRightX, y2, bottomNearZ);

      // This is the far side, listed right to left, the opposite of the near side.
      OpenGlNative.glNormal3f(0, depthNormalY, -depthNormalZ);
      OpenGlNative.glColor4ub(colorTopRight.R, colorTopRight.G, colorTopRight.B, colorTopRight.A);
      OpenGlNative.glTexCoord2f(texTopRight, texTop);
      OpenGlNative.glVertex3f(topRightX, y1, topFarZ);
      OpenGlNative.glColor4ub(colorTopLeft.R, colorTopLeft.G, colorTopLeft.B, colorTopLeft.A);
      OpenGlNative.glTexCoord2f(texTopLeft, texTop);
      OpenGlNative.glVertex3f(topLeftX, y1, topFarZ);
      OpenGlNative.glColor4ub(colorBottomLeft.R, colorBottomLeft.G, colorBottomLeft.B, colorBottomLeft.A);
      OpenGlNative.glTexCoord2f(texBottomLeft, texBottom);
      OpenGlNative.glVertex3f(bottomLeftX, y2, bottomFarZ);
      OpenGlNative.glColor4ub(colorBottomRight.R, colorBottomRight.G, colorBottomRight.B, colorBottomRight.A);
      OpenGlNative.glTexCoord2f(texBottomRight, texBottom);
      OpenGlNative.glVertex3f(bottomRightX, y2, bottomFarZ);

      // The top quad is skipped at a scale of 0 or below, where it would have no area. Its normal
      // is -y.
      if (topScale > 0) {
        OpenGlNative.glNormal3f(0, -1, 0);
        OpenGlNative.glColor4ub(colorTopLeft.R, colorTopLeft.G, colorTopLeft.B, colorTopLeft.A);
        OpenGlNative.glTexCoord2f(texTopLeft, texTop);
        OpenGlNative.glVertex3f(topLeftX, y1, topFarZ);
        OpenGlNative.glColor4ub(colorTopRight.R, colorTopRight.G, colorTopRight.B, colorTopRight.A);
        OpenGlNative.glTexCoord2f(texTopRight, texTop);
        OpenGlNative.glVertex3f(topRightX, y1, topFarZ);
        OpenGlNative.glColor4ub(colorTopRight.R, colorTopRight.G, colorTopRight.B, colorTopRight.A);
        OpenGlNative.glTexCoord2f(texTopRight, texTop);
        OpenGlNative.glVertex3f(topRightX, y1, topNearZ);
        OpenGlNative.glColor4ub(colorTopLeft.R, colorTopLeft.G, colorTopLeft.B, colorTopLeft.A);
        OpenGlNative.glTexCoord2f(texTopLeft, texTop);
        OpenGlNative.glVertex3f(topLeftX, y1, topNearZ);
      }

      // This is the bottom quad at y2 with normal +y, skipped under the same rule.
      if (bottomScale > 0) {
        OpenGlNative.glNormal3f(0, 1, 0);
        OpenGlNative.glColor4ub(colorBottomLeft.R, colorBottomLeft.G, colorBottomLeft.B, colorBottomLeft.A);
        OpenGlNative.glTexCoord2f(texBottomLeft, texBottom);
        OpenGlNative.glVertex3f(bottomLeftX, y2, bottomFarZ);
        OpenGlNative.glColor4ub(colorBottomLeft.R, colorBottomLeft.G, colorBottomLeft.B, colorBottomLeft.A);
        OpenGlNative.glTexCoord2f(texBottomLeft, texBottom);
        OpenGlNative.glVertex3f(bottomLeftX, y2, bottomNearZ);
        OpenGlNative.glColor4ub(colorBottomRight.R, colorBottomRight.G, colorBottomRight.B, colorBottomRight.A);
        OpenGlNative.glTexCoord2f(texBottomRight, texBottom);
        OpenGlNative.glVertex3f(bottomRightX, y2, bottomNearZ);
        OpenGlNative.glColor4ub(colorBottomRight.R, colorBottomRight.G, colorBottomRight.B, colorBottomRight.A);
        OpenGlNative.glTexCoord2f(texBottomRight, texBottom);
        OpenGlNative.glVertex3f(bottomRightX, y2, bottomFarZ);
      }

      OpenGlNative.glEnd();
    }

    /// <summary>
    /// This is the wireframe of DrawLineBevel turned on its side. The end rectangles at x1 and x2
    /// are the y/z cross-section scaled about its centre by leftScale and rightScale. Four edges
    /// along x join them, and each end's outline is drawn only when that end's scale is positive.
    /// </summary>
    public static void DrawLineEdges(float x1, float y1, float z1, 
            float x2, float y2, float z2, float leftScale, 
            float rightScale, Line line) {

      if (line is NoLine) return;

      // Flipping x swaps the scales too, so leftScale stays with the x1 end.
      if (x1 > x2) {
        float swapX;
          swapX = x1;
          x1 = x2;
          x2 = swapX;
          swapX = leftScale;
          leftScale = rightScale;
          rightScale = swapX;
      }
      if (y1 > y2) {
        float swapY;
          swapY = y1;
          y1 = y2;
          y2 = swapY;
      }
      if (z1 > z2) {
        float swapZ;
          swapZ = z1;
          z1 = z2;
          z2 = swapZ;
      }
      float centerY, leftTopY, leftBottomY, rightTopY, rightBottomY;
      float centerZ, leftFarZ, leftNearZ, rightFarZ, rightNearZ;
      // For example, y 0..4 with leftScale 0.5 gives centerY 2, leftTopY = 2 + 0.5*(0-2) = 1 and
      // leftBottomY = 3. z is scaled the same way.
      centerY = (y1 + y2) / 2;
      leftTopY = centerY + leftScale * (y1 - centerY);
      leftBottomY = centerY + leftScale * (y2 - centerY);
      rightTopY = centerY + rightScale * (y1 - centerY);
      rightBottomY = centerY + rightScale * (y2 - centerY);
      centerZ = (z1 + z2) / 2;
      leftFarZ = centerZ + leftScale * (z1 - centerZ);
      leftNearZ = centerZ + leftScale * (z2 - centerZ);
      rightFarZ = centerZ + rightScale * (z1 - centerZ);
      rightNearZ = centerZ + rightScale * (z2 - centerZ);

      ApplyLineStyle(line);

      // These are four segments along x, one per corner, each linking a left corner to the
      // matching right corner.
      OpenGlNative.glBegin(1);
      OpenGlNative.glVertex3f(x1, leftTopY, leftFarZ);
      OpenGlNative.glVertex3f(x2, rightTopY, rightFarZ);
      OpenGlNative.glVertex3f(x1, leftTopY, leftNearZ);
      OpenGlNative.glVertex3f(x2, rightTopY, rightNearZ);
      OpenGlNative.glVertex3f(x1, leftBottomY, leftNearZ);
      OpenGlNative.glVertex3f(x2, rightBottomY, rightNearZ);
      OpenGlNative.glVertex3f(x1, leftBottomY, leftFarZ);
      OpenGlNative.glVertex3f(x2, rightBottomY, rightFarZ);

      // The left outline is drawn as four segments for the top, near, bottom and far sides in
      // turn. It is skipped when the end has shrunk to a point at scale 0 or flipped below it.
      if (leftScale > 0) {
        OpenGlNative.glVertex3f(x1, leftTopY, leftFarZ);
        OpenGlNative.glVertex3f(x1, leftTopY, leftNearZ);
        OpenGlNative.glVertex3f(x1, leftTopY, leftNearZ);
        OpenGlNative.glVertex3f(x1, leftBottomY, leftNearZ);
        OpenGlNative.glVertex3f(x1, leftBottomY, leftNearZ);
        OpenGlNative.glVertex3f(x1, leftBottomY, leftFarZ);
        OpenGlNative.glVertex3f(x1, leftBottomY, leftFarZ);
        OpenGlNative.glVertex3f(x1, leftTopY, leftFarZ);
      }

      // The right outline visits its sides in a different order from the left outline, namely far,
      // top, near and bottom, but it still covers the same four sides of its rectangle.
      if (rightScale > 0) {
        OpenGlNative.glVertex3f(x2, rightTopY, rightFarZ);
        OpenGlNative.glVertex3f(x2, rightBottomY, rightFarZ);
        OpenGlNative.glVertex3f(x2, rightTopY, rightNearZ);
        OpenGlNative.glVertex3f(x2, rightTopY, rightFarZ);
        OpenGlNative.glVertex3f(x2, rightBottomY, rightNearZ);
        OpenGlNative.glVertex3f(x2, rightTopY, rightNearZ);
        OpenGlNative.glVertex3f(x2, rightBottomY, rightFarZ);
        OpenGlNative.glVertex3f(x2, rightBottomY, rightNearZ);
      }

      OpenGlNative.glEnd();
    }
}
