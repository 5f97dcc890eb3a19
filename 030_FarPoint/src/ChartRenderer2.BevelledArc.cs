/*
 * Outlines a ring sector (the slice between an inner and an outer radius, extruded between two Z
 * heights) as OpenGL line segments, with optional rounded bevels on its bottom and top edges.
 * DrawBevelledArc first normalizes its arguments. It then emits the radial cross-section at the
 * start angle, walks the sweep in grid-aligned steps for the edges along the arc, and emits the
 * cross-section again at the end angle, all inside one glBegin/glEnd pair. The running cos, sin
 * and corner coordinates carry from step to step, so the closing cross-section uses the final
 * angle. GetArcBounds computes the 2D bounding rectangle of a ring sector given by centre, angles
 * in degrees and radii.
 */
using System;
using System.Drawing;
using FarPoint.Win.Chart;

internal static partial class ChartRenderer2 {

	/// <summary>
	/// Starts from the four corner points at the start and end angles, with y growing with sine,
	/// then pushes a side out to the outer radius wherever the sweep strictly passes an axis
	/// direction. For example, centre (0,0), start 0, sweep 90 and radii 1 and 2 give corners
	/// (1,0), (0,1), (2,0) and (0,2), so the rectangle is (0,0,2,2); 90 is not strictly passed, and
	/// the corner (0,2) already reaches it.
	/// </summary>
	static RectangleF GetArcBounds(float centerX, float centerY, float startAngle, float sweepAngle, float innerRadius, float outerRadius) {
		float innerStartX = centerX + (float)(innerRadius * Math.Cos(startAngle * Math.PI / 180));
		float innerStartY = centerY + (float)(innerRadius * Math.Sin(startAngle * Math.PI / 180));
		float innerEndX = centerX + (float)(innerRadius * Math.Cos((startAngle + sweepAngle) * Math.PI / 180));
		float innerEndY = centerY + (float)(innerRadius * Math.Sin((startAngle + sweepAngle) * Math.PI / 180));
		float outerStartX = centerX + (float)(outerRadius * Math.Cos(startAngle * Math.PI / 180));
		float outerStartY = centerY + (float)(outerRadius * Math.Sin(startAngle * Math.PI / 180));
		float outerEndX = centerX + (float)(outerRadius * Math.Cos((startAngle + sweepAngle) * Math.PI / 180));
		float outerEndY = centerY + (float)(outerRadius * Math.Sin((startAngle + sweepAngle) * Math.PI / 180));
		float left = Math.Min(Math.Min(Math.Min(innerStartX, innerEndX), outerStartX), outerEndX);
		float top = Math.Min(Math.Min(Math.Min(innerStartY, innerEndY), outerStartY), outerEndY);
		float right = Math.Max(Math.Max(Math.Max(innerStartX, innerEndX), outerStartX), outerEndX);
		float bottom = Math.Max(Math.Max(Math.Max(innerStartY, innerEndY), outerStartY), outerEndY);
		// Axis directions are tested from 90 through 720, so a sweep that runs past 360 still
		// widens the box; 90 and 450 both move the bottom (largest y) side. For example, start 80
		// with sweep 20 crosses 90 and sets bottom to centerY + outerRadius.
		if (startAngle < 90 && 90 < startAngle + sweepAngle) {
			bottom = centerY + outerRadius;
		}
		if (startAngle < 180 && 180 < startAngle + sweepAngle) {
			left = centerX - outerRadius;
		}
		if (startAngle < 270 && 270 < startAngle + sweepAngle) {
			top = centerY - outerRadius;
		}
		if (startAngle < 360 && 360 < startAngle + sweepAngle) {
			right = centerX + outerRadius;
		}
		if (startAngle < 450 && 450 < startAngle + sweepAngle) {
			bottom = centerY + outerRadius;
		}
		if (startAngle < 540 && 540 < startAngle + sweepAngle) {
			left = centerX - outerRadius;
		}
		if (startAngle < 630 && 630 < startAngle + sweepAngle) {
			top = centerY - outerRadius;
		}
		if (startAngle < 720 && 720 < startAngle + sweepAngle) {
			right = centerX + outerRadius;
		}
		return new RectangleF(left, top, right - left, bottom - top);
	}

	/// <summary>
	/// Angles are in degrees. Bottom/top heights and inner/outer radii may come in either order,
	/// and the sweep may be negative; all of these are normalized before any vertex is emitted.
	/// </summary>
	public static void DrawBevelledArc(float centerX, float centerY, float bottomZ, float topZ, float startAngle, float sweepAngle, float innerRadius, float outerRadius, Bevel bottomBevel, Bevel topBevel, Line line) {
		// Returns before ApplyLineStyle and glBegin, so a NoLine call emits nothing and needs no
		// matching glEnd.
		if (line is NoLine) {
			return;
		}
		ApplyLineStyle(line);
		float bottomBevelWidth, bottomBevelHeight, topBevelWidth, topBevelHeight, lowerZ, upperZ;
		double angle;
		float sin, cos, innerX, outerX, innerBottomX, outerBottomX, innerTopX, outerTopX, innerY, outerY, innerBottomY, outerBottomY, innerTopY, outerTopY;
		double step, firstAngle;
		{
			// The bevels are swapped along with the heights, so each bevel stays with the same
			// face after the reorder.
			if (topZ < bottomZ) {
				float temp = bottomZ;
				bottomZ = topZ;
				topZ = temp;
				Bevel t = bottomBevel;
				bottomBevel = topBevel;
				topBevel = t;
			}
			// A negative sweep becomes a positive one ending at the old start. For example, start
			// 30 with sweep -50 becomes start -20 with sweep 50, which the next step wraps to
			// start 340, covering 340 to 390.
			if (sweepAngle < 0) {
				startAngle = startAngle + sweepAngle;
				sweepAngle = -sweepAngle;
			}
			// Wraps by a single turn only, so a start in [-360, 720) lands in [0, 360); the end
			// angle may still exceed 360, and the sine and cosine below take it as is.
			if (startAngle < 0) {
				startAngle = startAngle + 360;
			} else if (360 <= startAngle) {
				startAngle = startAngle - 360;
			}
			if (outerRadius < innerRadius) {
				float temp = innerRadius;
				innerRadius = outerRadius;
				outerRadius = temp;
			}
			// Only a CircleBevel contributes a size; any other bevel, including null, gives zero
			// width and height for that face.
			bottomBevelWidth = bottomBevel is CircleBevel ? ((CircleBevel)bottomBevel).Width : 0;
			bottomBevelHeight = bottomBevel is CircleBevel ? ((CircleBevel)bottomBevel).Height : 0;
			topBevelWidth = topBevel is CircleBevel ? ((CircleBevel)topBevel).Width : 0;
			topBevelHeight = topBevel is CircleBevel ? ((CircleBevel)topBevel).Height : 0;
			// Clamping to half the ring width keeps a face's inner and outer rounds from crossing,
			// and clamping to half the height keeps the bottom and top rounds apart. For example,
			// radii 10 and 14 with bevel width 5 give width 2.
			bottomBevelWidth = Math.Min(bottomBevelWidth, (outerRadius - innerRadius) / 2f);
			bottomBevelHeight = Math.Min(bottomBevelHeight, (topZ - bottomZ) / 2f);
			topBevelWidth = Math.Min(topBevelWidth, (outerRadius - innerRadius) / 2f);
			topBevelHeight = Math.Min(topBevelHeight, (topZ - bottomZ) / 2f);
			// lowerZ and upperZ are where the straight walls meet the bevel curves; without a
			// bevel they equal bottomZ and topZ.
			lowerZ = bottomZ + bottomBevelHeight;
			upperZ = topZ - topBevelHeight;
			// Mode 1 is GL_LINES: each two following vertices form one separate segment, so every
			// glVertex3f pair below is one drawn edge.
			OpenGlNative.glBegin(1);
			// Corner points of the cross-section at the start angle: the plain radii for the
			// walls, and radii moved inward by each bevel width for the bottom and top faces.
			angle = startAngle;
			sin = (float)Math.Sin(angle * Math.PI / 180);
			cos = (float)Math.Cos(angle * Math.PI / 180);
			innerX = centerX + cos * innerRadius;
			outerX = centerX + cos * outerRadius;
			innerBottomX = centerX + cos * (innerRadius + bottomBevelWidth);
			outerBottomX = centerX + cos * (outerRadius - bottomBevelWidth);
			innerTopX = centerX + cos * (innerRadius + topBevelWidth);
			outerTopX = centerX + cos * (outerRadius - topBevelWidth);
			innerY = centerY + sin * innerRadius;
			outerY = centerY + sin * outerRadius;
			innerBottomY = centerY + sin * (innerRadius + bottomBevelWidth);
			outerBottomY = centerY + sin * (outerRadius - bottomBevelWidth);
			innerTopY = centerY + sin * (innerRadius + topBevelWidth);
			outerTopY = centerY + sin * (outerRadius - topBevelWidth);
			// Four segments outline the start cross-section: bottom face, outer wall, top face and
			// inner wall, each shortened where a bevel rounds its corner.
			OpenGlNative.glVertex3f(innerBottomX, innerBottomY, bottomZ);
			OpenGlNative.glVertex3f(outerBottomX, outerBottomY, bottomZ);
			OpenGlNative.glVertex3f(outerX, outerY, lowerZ);
			OpenGlNative.glVertex3f(outerX, outerY, upperZ);
			OpenGlNative.glVertex3f(outerTopX, outerTopY, topZ);
			OpenGlNative.glVertex3f(innerTopX, innerTopY, topZ);
			OpenGlNative.glVertex3f(innerX, innerY, upperZ);
			OpenGlNative.glVertex3f(innerX, innerY, lowerZ);
			// Each bevel corner is a quarter ellipse in cornerSegments pieces, so it joins the
			// straight segments above. At parameter 0 it sits on the wall at lowerZ; at 90 it sits
			// on the bottom face at the inset radius. Each iteration emits one inner-corner and
			// one outer-corner segment.
			if (bottomBevelWidth > 0 || bottomBevelHeight > 0) {
				for (int segment = 0; segment < cornerSegments; segment++) {
					double angle0 = segment * 90d / cornerSegments;
					double angle1 = (segment + 1) * 90d / cornerSegments;
					float cos0 = (float)Math.Cos(angle0 * Math.PI / 180);
					float cos1 = (float)Math.Cos(angle1 * Math.PI / 180);
					float sin0 = (float)Math.Sin(angle0 * Math.PI / 180);
					float sin1 = (float)Math.Sin(angle1 * Math.PI / 180);
					float innerX0 = centerX + cos * (innerRadius + (1 - cos0) * bottomBevelWidth);
					float innerX1 = centerX + cos * (innerRadius + (1 - cos1) * bottomBevelWidth);
					float outerX1 = centerX + cos * (outerRadius - (1 - cos1) * bottomBevelWidth);
					float outerX0 = centerX + cos * (outerRadius - (1 - cos0) * bottomBevelWidth);
					float innerY0 = centerY + sin * (innerRadius + (1 - cos0) * bottomBevelWidth);
					float innerY1 = centerY + sin * (innerRadius + (1 - cos1) * bottomBevelWidth);
					float outerY1 = centerY + sin * (outerRadius - (1 - cos1) * bottomBevelWidth);
					float outerY0 = centerY + sin * (outerRadius - (1 - cos0) * bottomBevelWidth);
					float z1 = bottomZ + (1 - sin1) * bottomBevelHeight;
					float z0 = bottomZ + (1 - sin0) * bottomBevelHeight;
					OpenGlNative.glVertex3f(innerX0, innerY0, z0);
					OpenGlNative.glVertex3f(innerX1, innerY1, z1);
					OpenGlNative.glVertex3f(outerX1, outerY1, z1);
					OpenGlNative.glVertex3f(outerX0, outerY0, z0);
				}
			}
			// The same quarter ellipse mirrored down from topZ: parameter 0 gives the wall point
			// at upperZ, and 90 gives the inset point on the top face.
			if (topBevelWidth > 0 || topBevelHeight > 0) {
				for (int segment = 0; segment < cornerSegments; segment++) {
					double angle0 = segment * 90d / cornerSegments;
					double angle1 = (segment + 1) * 90d / cornerSegments;
					float cos0 = (float)Math.Cos(angle0 * Math.PI / 180);
					float cos1 = (float)Math.Cos(angle1 * Math.PI / 180);
					float sin0 = (float)Math.Sin(angle0 * Math.PI / 180);
					float sin1 = (float)Math.Sin(angle1 * Math.PI / 180);
					float innerX0 = centerX + cos * (innerRadius + (1 - cos0) * topBevelWidth);
					float innerX1 = centerX + cos * (innerRadius + (1 - cos1) * topBevelWidth);
					float outerX1 = centerX + cos * (outerRadius - (1 - cos1) * topBevelWidth);
					float outerX0 = centerX + cos * (outerRadius - (1 - cos0) * topBevelWidth);
					float innerY0 = centerY + sin * (innerRadius + (1 - cos0) * topBevelWidth);
					float innerY1 = centerY + sin * (innerRadius + (1 - cos1) * topBevelWidth);
					float outerY1 = centerY + sin * (outerRadius - (1 - cos1) * topBevelWidth);
					float outerY0 = centerY + sin * (outerRadius - (1 - cos0) * topBevelWidth);
					float z0 = topZ - (1 - sin0) * topBevelHeight;
					float z1 = topZ - (1 - sin1) * topBevelHeight;
					OpenGlNative.glVertex3f(outerX0, outerY0, z0);
					OpenGlNative.glVertex3f(outerX1, outerY1, z1);
					OpenGlNative.glVertex3f(innerX1, innerY1, z1);
					OpenGlNative.glVertex3f(innerX0, innerY0, z0);
				}
			}
			// firstAngle is the grid angle at or below the start, so interior vertices fall on
			// multiples of step. For example, step 5, start 12 and sweep 20 give segments 12–15,
			// 15–20, 20–25, 25–30 and 30–32; the last is clipped by Math.Min.
			step = 360d / circleSegments;
			firstAngle = Math.Floor(startAngle / step) * step;
			for (int index = 0; firstAngle + index * step < startAngle + sweepAngle; index++) {
				double nextAngle = Math.Min(firstAngle + (index + 1) * step, (double)(startAngle + sweepAngle));
				float nextSin = (float)Math.Sin(nextAngle * Math.PI / 180);
				float nextCos = (float)Math.Cos(nextAngle * Math.PI / 180);
				float nextInnerX = centerX + nextCos * innerRadius;
				float nextOuterX = centerX + nextCos * outerRadius;
				float nextInnerBottomX = centerX + nextCos * (innerRadius + bottomBevelWidth);
				float nextOuterBottomX = centerX + nextCos * (outerRadius - bottomBevelWidth);
				float nextInnerTopX = centerX + nextCos * (innerRadius + topBevelWidth);
				float nextOuterTopX = centerX + nextCos * (outerRadius - topBevelWidth);
				float nextInnerY = centerY + nextSin * innerRadius;
				float nextOuterY = centerY + nextSin * outerRadius;
				float nextInnerBottomY = centerY + nextSin * (innerRadius + bottomBevelWidth);
				float nextOuterBottomY = centerY + nextSin * (outerRadius - bottomBevelWidth);
				float nextInnerTopY = centerY + nextSin * (innerRadius + topBevelWidth);
				float nextOuterTopY = centerY + nextSin * (outerRadius - topBevelWidth);
				// Edges along the arc are emitted only for a face whose clamped bevel width or
				// height is zero: the inner and outer edges at bottomZ here, and at topZ below.
				if (bottomBevelWidth == 0 || bottomBevelHeight == 0) {
					OpenGlNative.glVertex3f(innerX, innerY, bottomZ);
					OpenGlNative.glVertex3f(nextInnerX, nextInnerY, bottomZ);
					OpenGlNative.glVertex3f(outerX, outerY, bottomZ);
					OpenGlNative.glVertex3f(nextOuterX, nextOuterY, bottomZ);
				}
				if (topBevelWidth == 0 || topBevelHeight == 0) {
					OpenGlNative.glVertex3f(outerX, outerY, topZ);
					OpenGlNative.glVertex3f(nextOuterX, nextOuterY, topZ);
					OpenGlNative.glVertex3f(innerX, innerY, topZ);
					OpenGlNative.glVertex3f(nextInnerX, nextInnerY, topZ);
				}
				// Carrying the next point forward makes each segment start where the previous one
				// ended. It also leaves cos, sin and the corner coordinates at the end angle for
				// the closing cross-section.
				angle = nextAngle;
				cos = nextCos;
				sin = nextSin;
				innerX = nextInnerX;
				outerX = nextOuterX;
				innerBottomX = nextInnerBottomX;
				outerBottomX = nextOuterBottomX;
				innerTopX = nextInnerTopX;
				outerTopX = nextOuterTopX;
				innerY = nextInnerY;
				outerY = nextOuterY;
				innerBottomY = nextInnerBottomY;
				outerBottomY = nextOuterBottomY;
				innerTopY = nextInnerTopY;
				outerTopY = nextOuterTopY;
			}
			// The same outline as at the start, now at startAngle + sweepAngle. If the loop did
			// not run (zero sweep on a grid angle), this repeats the start outline.
			OpenGlNative.glVertex3f(innerBottomX, innerBottomY, bottomZ);
			OpenGlNative.glVertex3f(outerBottomX, outerBottomY, bottomZ);
			OpenGlNative.glVertex3f(outerX, outerY, lowerZ);
			OpenGlNative.glVertex3f(outerX, outerY, upperZ);
			OpenGlNative.glVertex3f(outerTopX, outerTopY, topZ);
			OpenGlNative.glVertex3f(innerTopX, innerTopY, topZ);
			OpenGlNative.glVertex3f(innerX, innerY, upperZ);
			OpenGlNative.glVertex3f(innerX, innerY, lowerZ);
			// The bottom bevel curves at the end angle; swapping the order within each pair does
			// not change a GL_LINES segment.
			if (bottomBevelWidth > 0 || bottomBevelHeight > 0) {
				for (int segment = 0; segment < cornerSegments; segment++) {
					double angle0 = segment * 90d / cornerSegments;
					double angle1 = (segment + 1) * 90d / cornerSegments;
					float cos0 = (float)Math.Cos(angle0 * Math.PI / 180);
					float cos1 = (float)Math.Cos(angle1 * Math.PI / 180);
					float sin0 = (float)Math.Sin(angle0 * Math.PI / 180);
					float sin1 = (float)Math.Sin(angle1 * Math.PI / 180);
					float innerX0 = centerX + cos * (innerRadius + (1 - cos0) * bottomBevelWidth);
					float innerX1 = centerX + cos * (innerRadius + (1 - cos1) * bottomBevelWidth);
					float outerX1 = centerX + cos * (outerRadius - (1 - cos1) * bottomBevelWidth);
					float outerX0 = centerX + cos * (outerRadius - (1 - cos0) * bottomBevelWidth);
					float innerY0 = centerY + sin * (innerRadius + (1 - cos0) * bottomBevelWidth);
					float innerY1 = centerY + sin * (innerRadius + (1 - cos1) * bottomBevelWidth);
					float outerY1 = centerY + sin * (outerRadius - (1 - cos1) * bottomBevelWidth);
					float outerY0 = centerY + sin * (outerRadius - (1 - cos0) * bottomBevelWidth);
					float z1 = bottomZ + (1 - sin1) * bottomBevelHeight;
					float z0 = bottomZ + (1 - sin0) * bottomBevelHeight;
					OpenGlNative.glVertex3f(innerX1, innerY1, z1);
					OpenGlNative.glVertex3f(innerX0, innerY0, z0);
					OpenGlNative.glVertex3f(outerX0, outerY0, z0);
					OpenGlNative.glVertex3f(outerX1, outerY1, z1);
				}
			}
			// The top bevel at the end angle, matching the start-angle top curve.
			if (topBevelWidth > 0 || topBevelHeight > 0) {
				for (int segment = 0; segment < cornerSegments; segment++) {
					double angle0 = segment * 90d / cornerSegments;
					double angle1 = (segment + 1) * 90d / cornerSegments;
					float cos0 = (float)Math.Cos(angle0 * Math.PI / 180);
					float cos1 = (float)Math.Cos(angle1 * Math.PI / 180);
					float sin0 = (float)Math.Sin(angle0 * Math.PI / 180);
					float sin1 = (float)Math.Sin(angle1 * Math.PI / 180);
					float innerX0 = centerX + cos * (innerRadius + (1 - cos0) * topBevelWidth);
					float innerX1 = centerX + cos * (innerRadius + (1 - cos1) * topBevelWidth);
					float outerX1 = centerX + cos * (outerRadius - (1 - cos1) * topBevelWidth);
					float outerX0 = centerX + cos * (outerRadius - (1 - cos0) * topBevelWidth);
					float innerY0 = centerY + sin * (innerRadius + (1 - cos0) * topBevelWidth);
					float innerY1 = centerY + sin * (innerRadius + (1 - cos1) * topBevelWidth);
					float outerY1 = centerY + sin * (outerRadius - (1 - cos1) * topBevelWidth);
					float outerY0 = centerY + sin * (outerRadius - (1 - cos0) * topBevelWidth);
					float z0 = topZ - (1 - sin0) * topBevelHeight;
					float z1 = topZ - (1 - sin1) * topBevelHeight;
					OpenGlNative.glVertex3f(innerX0, innerY0, z0);
					OpenGlNative.glVertex3f(innerX1, innerY1, z1);
					OpenGlNative.glVertex3f(outerX1, outerY1, z1);
					OpenGlNative.glVertex3f(outerX0, outerY0, z0);
				}
			}
		}
		// Closes the GL_LINES batch that glBegin(1) opened; every path that reaches glBegin also
		// reaches this call.
		OpenGlNative.glEnd();
	}
}
