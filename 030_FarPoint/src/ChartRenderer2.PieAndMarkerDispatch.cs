/*
 * Emits OpenGL immediate-mode geometry for 3D chart parts. DrawPie3D builds a closed ring-shaped
 * pie slice, with optional rounded bevels on its near and far faces, as one GL_QUADS batch.
 * EmitPieVertex turns a direction, radius and depth into a colored, textured vertex for it.
 * DrawQuadOutline and DrawTriangleFill emit vertices only, so the caller must open and close the
 * matching glBegin/glEnd around them. DrawBuiltinMarker and FillMarker act only on BuiltinMarker
 * and pass its Shape on; DrawMarkerShape sorts the box corners and dispatches by shape. A NoFill
 * or NoLine argument makes each method return before emitting anything.
 */
using System;
using System.Drawing;

static partial class ChartRenderer2
{


	//
	// 塗りつぶし付きのパイ面描画
	//
	public static void DrawPie3D(
		float centerX,
		float centerY,
		float nearZ,
		float farZ,
		float startAngle,
		float sweepAngle,
		float innerRadius,
		float outerRadius,
		FarPoint.Win.Chart.Bevel nearBevel,
		FarPoint.Win.Chart.Bevel farBevel,
		FarPoint.Win.Chart.Fill fill
	)
	{
		// With GL_QUADS every four vertices between glBegin and glEnd form one quad, so each face
		// below is emitted as a group of exactly four EmitPieVertex calls.
		const uint GL_QUADS = 7;
		// NoFill returns before ApplyFillStyle, so no GL state or vertices are touched.
		if (fill is FarPoint.Win.Chart.NoFill) return;
		/* 準備 */
		ApplyFillStyle(fill);
		// Depths are ordered so nearZ <= farZ, and the bevels are swapped with them so each bevel
		// stays on its own face.
		if (farZ < nearZ)
		{
			float tmpZ = nearZ;
			nearZ = farZ;
			farZ = tmpZ;
			FarPoint.Win.Chart.Bevel tmpBevel = nearBevel;
			nearBevel = farBevel;
			farBevel = tmpBevel;
		}
		// A negative sweep is turned into the same arc running forward, e.g. start 90, sweep -30
		// becomes start 60, sweep 30.
		if (sweepAngle < 0)
		{
			startAngle += sweepAngle;
			sweepAngle = -sweepAngle;
		}
		// A single wrap brings a start within one turn of the range into [0, 360), e.g. -30
		// becomes 330; startAngle + sweepAngle may still pass 360, which cos and sin handle.
		if (startAngle < 0) startAngle += 360;
		else if (360 <= startAngle) startAngle -= 360;
		if (outerRadius < innerRadius)
		{
			float tmpRadius = innerRadius;
			innerRadius = outerRadius;
			outerRadius = tmpRadius;
		}
		// Only a CircleBevel gives a nonzero size; any other bevel counts as 0, so its face stays
		// square and its bevel loops are skipped.
		float nearWidth = nearBevel is FarPoint.Win.Chart.CircleBevel ? ((FarPoint.Win.Chart.CircleBevel)nearBevel).Width : 0;
		float nearHeight = nearBevel is FarPoint.Win.Chart.CircleBevel ? ((FarPoint.Win.Chart.CircleBevel)nearBevel).Height : 0;
		float farWidth = farBevel is FarPoint.Win.Chart.CircleBevel ? ((FarPoint.Win.Chart.CircleBevel)farBevel).Width : 0;
		float farHeight = farBevel is FarPoint.Win.Chart.CircleBevel ? ((FarPoint.Win.Chart.CircleBevel)farBevel).Height : 0;
		// Widths are capped at half the ring thickness and heights at half the depth so opposite
		// bevels cannot cross, e.g. radii 10..14 with bevel width 5 gives width 2.
		nearWidth = System.Math.Min(nearWidth, (outerRadius - innerRadius) / 2);
		nearHeight = System.Math.Min(nearHeight, (farZ - nearZ) / 2);
		farWidth = System.Math.Min(farWidth, (outerRadius - innerRadius) / 2);
		farHeight = System.Math.Min(farHeight, (farZ - nearZ) / 2);
		// The flat side walls stop short of each face by the bevel height; the quarter-round bevel
		// profiles fill the remaining gap.
		float sideNearZ = nearZ + nearHeight;
		float sideFarZ = farZ - farHeight;
		// The arc's bounds are passed to every vertex so color and texture coordinates are
		// measured against this one rectangle.
		RectangleF area = GetArcBounds(centerX, centerY, startAngle, sweepAngle, innerRadius, outerRadius);
		// cosA/sinA hold the direction of the current segment's leading edge; they start at
		// startAngle and advance after each segment.
		float cosA = (float)System.Math.Cos(startAngle * System.Math.PI / 180);
		float sinA = (float)System.Math.Sin(startAngle * System.Math.PI / 180);

		OpenGlNative.glBegin(GL_QUADS);
		/* 始端の断面 */
		OpenGlNative.glNormal3f(sinA, -cosA, 0);
		// Start cross-section: a flat quad at startAngle from innerRadius to outerRadius and
		// sideNearZ to sideFarZ; its normal (sinA, -cosA, 0) points toward smaller angles, away
		// from the slice, e.g. (0, -1, 0) at angle 0.
		EmitPieVertex(fill, area, centerX, centerY, cosA, sinA, innerRadius, sideFarZ);
		EmitPieVertex(fill, area, centerX, centerY, cosA, sinA, innerRadius, sideNearZ);
		EmitPieVertex(fill, area, centerX, centerY, cosA, sinA, outerRadius, sideNearZ);
		EmitPieVertex(fill, area, centerX, centerY, cosA, sinA, outerRadius, sideFarZ);
		if (nearWidth > 0 || nearHeight > 0)
		{
			// The near bevel profile is a quarter circle in cornerSegments steps: at angle phi the
			// point lies at radius innerRadius + (1 - cos phi) * nearWidth and depth nearZ + (1 -
			// sin phi) * nearHeight, so phi 0 meets the wall at sideNearZ and phi 90 meets the
			// bottom face at innerRadius + nearWidth.
			for (int i = 0; i < cornerSegments; i++)
			{
				double angle1 = i * 90.0 / cornerSegments;
				double angle2 = (i + 1) * 90.0 / cornerSegments;
				float cos1 = (float)System.Math.Cos(angle1 * System.Math.PI / 180);
				float cos2 = (float)System.Math.Cos(angle2 * System.Math.PI / 180);
				float sin1 = (float)System.Math.Sin(angle1 * System.Math.PI / 180);
				float sin2 = (float)System.Math.Sin(angle2 * System.Math.PI / 180);
				// z1 uses the larger angle, so z1 <= z2; each quad spans the band between the
				// inner and outer profiles across that depth step.
				float z1 = nearZ + (1 - sin2) * nearHeight;
				float z2 = nearZ + (1 - sin1) * nearHeight;
				EmitPieVertex(fill, area, centerX, centerY, cosA, sinA, innerRadius + (1 - cos1) * nearWidth, z2);
				EmitPieVertex(fill, area, centerX, centerY, cosA, sinA, innerRadius + (1 - cos2) * nearWidth, z1);
				EmitPieVertex(fill, area, centerX, centerY, cosA, sinA, outerRadius - (1 - cos2) * nearWidth, z1);
				EmitPieVertex(fill, area, centerX, centerY, cosA, sinA, outerRadius - (1 - cos1) * nearWidth, z2);
			}
		}
		if (farWidth > 0 || farHeight > 0)
		{
			for (int i = 0; i < cornerSegments; i++)
			{
				double angle1 = i * 90.0 / cornerSegments;
				double angle2 = (i + 1) * 90.0 / cornerSegments;
				float cos1 = (float)System.Math.Cos(angle1 * System.Math.PI / 180);
				float cos2 = (float)System.Math.Cos(angle2 * System.Math.PI / 180);
				float sin1 = (float)System.Math.Sin(angle1 * System.Math.PI / 180);
				float sin2 = (float)System.Math.Sin(angle2 * System.Math.PI / 180);
				// The far profile mirrors the near one, measured down from farZ: phi 0 ends at
				// sideFarZ and phi 90 at farZ.
				float z1 = farZ - (1 - sin1) * farHeight;
				float z2 = farZ - (1 - sin2) * farHeight;
				EmitPieVertex(fill, area, centerX, centerY, cosA, sinA, innerRadius + (1 - cos2) * farWidth, z2);
				EmitPieVertex(fill, area, centerX, centerY, cosA, sinA, innerRadius + (1 - cos1) * farWidth, z1);
				EmitPieVertex(fill, area, centerX, centerY, cosA, sinA, outerRadius - (1 - cos1) * farWidth, z1);
				EmitPieVertex(fill, area, centerX, centerY, cosA, sinA, outerRadius - (1 - cos2) * farWidth, z2);
			}
		}
		/* 本体 */
		double step = 360.0 / circleSegments;
		// The first boundary snaps down to a multiple of step, so segment edges fall on a fixed
		// grid. Example: 36 segments gives step 10; start 25, sweep 30 gives firstAngle 20 and
		// ends at 30, 40, 50, 55, so four segments, the first spanning 25 to 30 because cosA still
		// holds the start.
		double firstAngle = System.Math.Floor(startAngle / step) * step;
		// If startAngle lies exactly on a grid line and the sweep is 0, no segment runs and only
		// the two cross-sections are emitted.
		for (int segment = 0; firstAngle + segment * step < startAngle + sweepAngle; segment++)
		{
			// Min clips the last segment to the true end angle instead of the next grid line.
			double nextAngle = System.Math.Min(firstAngle + (segment + 1) * step, (double)(startAngle + sweepAngle));
			float cosB = (float)System.Math.Cos(nextAngle * System.Math.PI / 180);
			float sinB = (float)System.Math.Sin(nextAngle * System.Math.PI / 180);
			/* 底面 */
			OpenGlNative.glNormal3f(0, 0, -1);
			// The bottom face spans only innerRadius + nearWidth to outerRadius - nearWidth, where
			// the near bevels take over.
			EmitPieVertex(fill, area, centerX, centerY, cosB, sinB, innerRadius + nearWidth, nearZ);
			EmitPieVertex(fill, area, centerX, centerY, cosB, sinB, outerRadius - nearWidth, nearZ);
			EmitPieVertex(fill, area, centerX, centerY, cosA, sinA, outerRadius - nearWidth, nearZ);
			EmitPieVertex(fill, area, centerX, centerY, cosA, sinA, innerRadius + nearWidth, nearZ);
			/* 上面 */
			OpenGlNative.glNormal3f(0, 0, 1);
			// The top face lists its corners in the reverse order of the bottom, to go with its
			// opposite normal.
			EmitPieVertex(fill, area, centerX, centerY, cosA, sinA, innerRadius + farWidth, farZ);
			EmitPieVertex(fill, area, centerX, centerY, cosA, sinA, outerRadius - farWidth, farZ);
			EmitPieVertex(fill, area, centerX, centerY, cosB, sinB, outerRadius - farWidth, farZ);
			EmitPieVertex(fill, area, centerX, centerY, cosB, sinB, innerRadius + farWidth, farZ);
			/* 内周 */
			OpenGlNative.glNormal3f(-cosA, -sinA, 0);
			// The normal is reset for each edge of the wall, so lighting varies across the curve
			// instead of showing each segment as a flat facet.
			EmitPieVertex(fill, area, centerX, centerY, cosA, sinA, innerRadius, sideNearZ);
			EmitPieVertex(fill, area, centerX, centerY, cosA, sinA, innerRadius, sideFarZ);
			OpenGlNative.glNormal3f(-cosB, -sinB, 0);
			EmitPieVertex(fill, area, centerX, centerY, cosB, sinB, innerRadius, sideFarZ);
			EmitPieVertex(fill, area, centerX, centerY, cosB, sinB, innerRadius, sideNearZ);
			/* 外周 */
			OpenGlNative.glNormal3f(cosA, sinA, 0);
			EmitPieVertex(fill, area, centerX, centerY, cosA, sinA, outerRadius, sideFarZ);
			EmitPieVertex(fill, area, centerX, centerY, cosA, sinA, outerRadius, sideNearZ);
			OpenGlNative.glNormal3f(cosB, sinB, 0);
			EmitPieVertex(fill, area, centerX, centerY, cosB, sinB, outerRadius, sideNearZ);
			EmitPieVertex(fill, area, centerX, centerY, cosB, sinB, outerRadius, sideFarZ);
			if (nearWidth > 0 || nearHeight > 0)
			{
				// Each corner step adds one quad on the inner edge and one on the outer edge; the
				// per-vertex normal tilts from the wall normal at phi 0 to (0, 0, -1) at phi 90,
				// matching the bottom face.
				for (int i = 0; i < cornerSegments; i++)
				{
					double angle1 = i * 90.0 / cornerSegments;
					double angle2 = (i + 1) * 90.0 / cornerSegments;
					float cos1 = (float)System.Math.Cos(angle1 * System.Math.PI / 180);
					float cos2 = (float)System.Math.Cos(angle2 * System.Math.PI / 180);
					float sin1 = (float)System.Math.Sin(angle1 * System.Math.PI / 180);
					float sin2 = (float)System.Math.Sin(angle2 * System.Math.PI / 180);
					float inner1 = innerRadius + (1 - cos1) * nearWidth;
					float inner2 = innerRadius + (1 - cos2) * nearWidth;
					float outer2 = outerRadius - (1 - cos2) * nearWidth;
					float outer1 = outerRadius - (1 - cos1) * nearWidth;
					float z1 = nearZ + (1 - sin2) * nearHeight;
					float z2 = nearZ + (1 - sin1) * nearHeight;
					OpenGlNative.glNormal3f(-cosA * cos2, -sinA * cos2, -sin2);
					EmitPieVertex(fill, area, centerX, centerY, cosA, sinA, inner2, z1);
					OpenGlNative.glNormal3f(-cosA * cos1, -sinA * cos1, -sin1);
					EmitPieVertex(fill, area, centerX, centerY, cosA, sinA, inner1, z2);
					OpenGlNative.glNormal3f(-cosB * cos1, -sinB * cos1, -sin1);
					EmitPieVertex(fill, area, centerX, centerY, cosB, sinB, inner1, z2);
					OpenGlNative.glNormal3f(-cosB * cos2, -sinB * cos2, -sin2);
					EmitPieVertex(fill, area, centerX, centerY, cosB, sinB, inner2, z1);
					OpenGlNative.glNormal3f(cosA * cos1, sinA * cos1, -sin1);
					EmitPieVertex(fill, area, centerX, centerY, cosA, sinA, outer1, z2);
					OpenGlNative.glNormal3f(cosA * cos2, sinA * cos2, -sin2);
					EmitPieVertex(fill, area, centerX, centerY, cosA, sinA, outer2, z1);
					OpenGlNative.glNormal3f(cosB * cos2, sinB * cos2, -sin2);
					EmitPieVertex(fill, area, centerX, centerY, cosB, sinB, outer2, z1);
					OpenGlNative.glNormal3f(cosB * cos1, sinB * cos1, -sin1);
					EmitPieVertex(fill, area, centerX, centerY, cosB, sinB, outer1, z2);
				}
			}
			if (farWidth > 0 || farHeight > 0)
			{
				// Same as the near strips, but the z component of the normal is +sin phi, reaching
				// (0, 0, 1) at phi 90 to match the top face.
				for (int i = 0; i < cornerSegments; i++)
				{
					double angle1 = i * 90.0 / cornerSegments;
					double angle2 = (i + 1) * 90.0 / cornerSegments;
					float cos1 = (float)System.Math.Cos(angle1 * System.Math.PI / 180);
					float cos2 = (float)System.Math.Cos(angle2 * System.Math.PI / 180);
					float sin1 = (float)System.Math.Sin(angle1 * System.Math.PI / 180);
					float sin2 = (float)System.Math.Sin(angle2 * System.Math.PI / 180);
					float inner1 = innerRadius + (1 - cos1) * farWidth;
					float inner2 = innerRadius + (1 - cos2) * farWidth;
					float outer2 = outerRadius - (1 - cos2) * farWidth;
					float outer1 = outerRadius - (1 - cos1) * farWidth;
					float z1 = farZ - (1 - sin1) * farHeight;
					float z2 = farZ - (1 - sin2) * farHeight;
					OpenGlNative.glNormal3f(-cosA * cos1, -sinA * cos1, sin1);
					EmitPieVertex(fill, area, centerX, centerY, cosA, sinA, inner1, z1);
					OpenGlNative.glNormal3f(-cosA * cos2, -sinA * cos2, sin2);
					EmitPieVertex(fill, area, centerX, centerY, cosA, sinA, inner2, z2);
					OpenGlNative.glNormal3f(-cosB * cos2, -sinB * cos2, sin2);
					EmitPieVertex(fill, area, centerX, centerY, cosB, sinB, inner2, z2);
					OpenGlNative.glNormal3f(-cosB * cos1, -sinB * cos1, sin1);
					EmitPieVertex(fill, area, centerX, centerY, cosB, sinB, inner1, z1);
					OpenGlNative.glNormal3f(cosA * cos2, sinA * cos2, sin2);
					EmitPieVertex(fill, area, centerX, centerY, cosA, sinA, outer2, z2);
					OpenGlNative.glNormal3f(cosA * cos1, sinA * cos1, sin1);
					EmitPieVertex(fill, area, centerX, centerY, cosA, sinA, outer1, z1);
					OpenGlNative.glNormal3f(cosB * cos1, sinB * cos1, sin1);
					EmitPieVertex(fill, area, centerX, centerY, cosB, sinB, outer1, z1);
					OpenGlNative.glNormal3f(cosB * cos2, sinB * cos2, sin2);
					EmitPieVertex(fill, area, centerX, centerY, cosB, sinB, outer2, z2);
				}
			}
			/* 角度の更新 */
			cosA = cosB;
			// After the last segment cosA/sinA hold the end angle, which the end cross-section
			// below relies on.
			sinA = sinB;
		}
		/* 終端の断面 */
		OpenGlNative.glNormal3f(-sinA, cosA, 0);
		// End cross-section: its normal (-sinA, cosA, 0) points toward larger angles, and the
		// vertex order is reversed from the start cap.
		EmitPieVertex(fill, area, centerX, centerY, cosA, sinA, innerRadius, sideNearZ);
		EmitPieVertex(fill, area, centerX, centerY, cosA, sinA, innerRadius, sideFarZ);
		EmitPieVertex(fill, area, centerX, centerY, cosA, sinA, outerRadius, sideFarZ);
		EmitPieVertex(fill, area, centerX, centerY, cosA, sinA, outerRadius, sideNearZ);
		if (nearWidth > 0 || nearHeight > 0)
		{
			// The end-cap bevels reuse the start-cap profiles with the corner order reversed,
			// matching the end cap's reversed orientation.
			for (int i = 0; i < cornerSegments; i++)
			{
				double angle1 = i * 90.0 / cornerSegments;
				double angle2 = (i + 1) * 90.0 / cornerSegments;
				float cos1 = (float)System.Math.Cos(angle1 * System.Math.PI / 180);
				float cos2 = (float)System.Math.Cos(angle2 * System.Math.PI / 180);
				float sin1 = (float)System.Math.Sin(angle1 * System.Math.PI / 180);
				float sin2 = (float)System.Math.Sin(angle2 * System.Math.PI / 180);
				float z1 = nearZ + (1 - sin2) * nearHeight;
				float z2 = nearZ + (1 - sin1) * nearHeight;
				EmitPieVertex(fill, area, centerX, centerY, cosA, sinA, innerRadius + (1 - cos2) * nearWidth, z1);
				EmitPieVertex(fill, area, centerX, centerY, cosA, sinA, innerRadius + (1 - cos1) * nearWidth, z2);
				EmitPieVertex(fill, area, centerX, centerY, cosA, sinA, outerRadius - (1 - cos1) * nearWidth, z2);
				EmitPieVertex(fill, area, centerX, centerY, cosA, sinA, outerRadius - (1 - cos2) * nearWidth, z1);
			}
		}
		if (farWidth > 0 || farHeight > 0)
		{
			for (int i = 0; i < cornerSegments; i++)
			{
				double angle1 = i * 90.0 / cornerSegments;
				double angle2 = (i + 1) * 90.0 / cornerSegments;
				float cos1 = (float)System.Math.Cos(angle1 * System.Math.PI / 180);
				float cos2 = (float)System.Math.Cos(angle2 * System.Math.PI / 180);
				float sin1 = (float)System.Math.Sin(angle1 * System.Math.PI / 180);
				float sin2 = (float)System.Math.Sin(angle2 * System.Math.PI / 180);
				float z1 = farZ - (1 - sin1) * farHeight;
				float z2 = farZ - (1 - sin2) * farHeight;
				EmitPieVertex(fill, area, centerX, centerY, cosA, sinA, innerRadius + (1 - cos1) * farWidth, z1);
				EmitPieVertex(fill, area, centerX, centerY, cosA, sinA, innerRadius + (1 - cos2) * farWidth, z2);
				EmitPieVertex(fill, area, centerX, centerY, cosA, sinA, outerRadius - (1 - cos2) * farWidth, z2);
				EmitPieVertex(fill, area, centerX, centerY, cosA, sinA, outerRadius - (1 - cos1) * farWidth, z1);
			}
		}
		// The whole slice, caps, faces, walls and bevels, is submitted inside this one begin/end
		// pair.
		OpenGlNative.glEnd();
	}

	//
	// 中心からの方向と半径で決まる点に, 塗りつぶしの色とテクスチャ座標を付けて頂点を出す
	//
	private static void EmitPieVertex(
		FarPoint.Win.Chart.Fill fill,
		RectangleF area,
		float centerX,
		float centerY,
		float cos,
		float sin,
		float radius,
		float z)
	{
		// The point lies radius units from the center along (cos, sin); z passes through
		// unchanged.
		float x = centerX + cos * radius;
		float y = centerY + sin * radius;
		// Color and texture coordinates are set before glVertex3f because OpenGL attaches the
		// current color and texture coordinate when the vertex is issued; both come from this
		// vertex's x, y within area.
		Color color = GetFillColorInRect(fill, x, y, area);
		OpenGlNative.glColor4ub(color.R, color.G, color.B, color.A);
		OpenGlNative.glTexCoord2f(NormalizeX(x, area), NormalizeY(y, area));
		OpenGlNative.glVertex3f(x, y, z);
	}

	/// <summary>
	/// Emits only vertices, with no glBegin/glEnd, so the caller must already have opened a
	/// primitive that takes vertex pairs.
	/// </summary>
	public static void DrawQuadOutline(
	float x1,
	float y1,
	float z1,
	float x2,
	float y2,
	float z2,
	float x3,
	float y3,
	float z3,
	float x4,
	float y4,
	float z4,
	FarPoint.Win.Chart.Line line)
	{
		// With NoLine no vertices are emitted at all, keeping the caller's vertex count in whole
		// pairs.
		if (line is FarPoint.Win.Chart.NoLine) return;
		OpenGlNative.glVertex3f(x1, y1, z1);
		OpenGlNative.glVertex3f(x2, y2, z2);
		OpenGlNative.glVertex3f(x3, y3, z3);
		OpenGlNative.glVertex3f(x4, y4, z4);
		// Eight vertices are always emitted, as the caller's primitive expects. The corners come
		// as 1-2 over 3-4 (a surface cell), so the edges are 1-2, 3-4, 1-3 and 2-4.
		OpenGlNative.glVertex3f(x1, y1, z1);
		OpenGlNative.glVertex3f(x3, y3, z3);
		OpenGlNative.glVertex3f(x2, y2, z2);
		OpenGlNative.glVertex3f(x4, y4, z4);
	}

	//
	// 塗りつぶし付きの三角形
	//
	public static void DrawTriangleFill(
	float x1,
	float y1,
	float z1,
	float x2,
	float y2,
	float z2,
	float x3,
	float y3,
	float z3,
	FarPoint.Win.Chart.Fill fill,
	RectangleF area
	)
	{
		// Emits one triangle's three vertices into a primitive the caller has opened; NoFill emits
		// nothing.
		if (fill is FarPoint.Win.Chart.NoFill) return;
		/* n = cross(v2 - v1, v3 - v1) */
		float normalX = (y2 - y1) * (z3 - z1) - (z2 - z1) * (y3 - y1);
		float normalY = (z2 - z1) * (x3 - x1) - (x2 - x1) * (z3 - z1);
		float normalZ = (x2 - x1) * (y3 - y1) - (y2 - y1) * (x3 - x1);
		// Dividing by the length below makes the normal unit length.
		float length = (float)System.Math.Sqrt(normalX * normalX + normalY * normalY + normalZ * normalZ);
		// Each corner gets its own fill color from its x, y, so gradients blend across the
		// triangle.
		Color color1 = GetFillColorInRect(fill, x1, y1, area);
		Color color2 = GetFillColorInRect(fill, x2, y2, area);
		Color color3 = GetFillColorInRect(fill, x3, y3, area);
		float u1 = NormalizeX(x1, area);
		float u2 = NormalizeX(x2, area);
		float u3 = NormalizeX(x3, area);
		// The v texture coordinate is taken from z, not y, and flipped with 1 minus.
		float v1 = 1.0f - NormalizeY(z1, area);
		float v2 = 1.0f - NormalizeY(z2, area);
		float v3 = 1.0f - NormalizeY(z3, area);
		// One normal serves all three vertices, so the triangle is lit as a flat face.
		OpenGlNative.glNormal3f(normalX / length, normalY / length, normalZ / length);
		OpenGlNative.glColor4ub(color1.R, color1.G, color1.B, color1.A);
		OpenGlNative.glTexCoord2f(u1, v1);
		OpenGlNative.glVertex3f(x1, y1, z1);
		OpenGlNative.glColor4ub(color2.R, color2.G, color2.B, color2.A);
		OpenGlNative.glTexCoord2f(u2, v2);
		OpenGlNative.glVertex3f(x2, y2, z2);
		OpenGlNative.glColor4ub(color3.R, color3.G, color3.B, color3.A);
		OpenGlNative.glTexCoord2f(u3, v3);
		OpenGlNative.glVertex3f(x3, y3, z3);
	}

	//
	// 与えられた座標と Marker を基に Marker を描く
	//
	public static void DrawBuiltinMarker(
	float x1,
	float y1,
	float z1,
	float x2,
	float y2,
	float z2,
	FarPoint.Win.Chart.Marker marker,
	FarPoint.Win.Chart.Line line
	)
	{
		// A null marker or any Marker other than BuiltinMarker draws nothing.
		if (marker is FarPoint.Win.Chart.BuiltinMarker)
			ChartRenderer2.DrawMarkerShape(x1, y1, z1, x2, y2, z2,
				((FarPoint.Win.Chart.BuiltinMarker)marker).Shape, line);
	}

	public static void DrawMarkerShape(
	float x1,
	float y1,
	float z1,
	float x2,
	float y2,
	float z2,
	FarPoint.Win.Chart.MarkerShape shape,
	FarPoint.Win.Chart.Line line
	)
	{
		// NoLine returns before any sorting or drawing.
		if (line is FarPoint.Win.Chart.NoLine) return;
		// The corners are sorted per axis so (x1, y1, z1) is the minimum and (x2, y2, z2) the
		// maximum, e.g. x1 = 5, x2 = 2 becomes 2, 5; every shape helper receives an ordered box.
		if (x1 > x2) { float tmp = x1; x1 = x2; x2 = tmp; }
		if (y1 > y2) { float tmp = y1; y1 = y2; y2 = tmp; }
		if (z1 > z2) { float tmp = z1; z1 = z2; z2 = tmp; }
		// Each listed shape goes to exactly one helper with the same ordered box and line.
		switch (shape)
		{
			case FarPoint.Win.Chart.MarkerShape.Square:
				ChartRenderer2.DrawBoxOutline2(x1, y1, z1, x2, y2, z2, line);
				break;
			case FarPoint.Win.Chart.MarkerShape.Diamond:
				ChartRenderer2.DrawBoxMidlines(x1, y1, z1, x2, y2, z2, line);
				break;
			case FarPoint.Win.Chart.MarkerShape.Triangle:
				ChartRenderer2.DrawTriangleOutline(x1, y1, z1, x2, y2, z2, line);
				break;
			case FarPoint.Win.Chart.MarkerShape.Circle:
				ChartRenderer2.DrawCircleOutline(x1, y1, z1, x2, y2, z2, line);
				break;
			case FarPoint.Win.Chart.MarkerShape.Plus:
				ChartRenderer2.DrawPlusOutline(x1, y1, z1, x2, y2, z2, line);
				break;
			case FarPoint.Win.Chart.MarkerShape.X:
				ChartRenderer2.DrawDiagonalCross(x1, y1, z1, x2, y2, z2, line);
				break;
			case FarPoint.Win.Chart.MarkerShape.Star:
				ChartRenderer2.DrawCrossWithMidline(x1, y1, z1, x2, y2, z2, line);
				break;
			case FarPoint.Win.Chart.MarkerShape.Dot:
				ChartRenderer2.DrawBoxLine(x1, y1, z1, x2, y2, z2, line);
				break;
			case FarPoint.Win.Chart.MarkerShape.Dash:
				ChartRenderer2.DrawCubeLine(x1, y1, z1, x2, y2, z2, line);
				break;
			// Any shape not listed above draws nothing.
			default: return;
		}
	}

	//
	// 与えられた座標と Marker, 塗り潰しの方法を基に Marker を塗る
	//
	public static void FillMarker(
	float x1,
	float y1,
	float z1,
	float x2,
	float y2,
	float z2,
	FarPoint.Win.Chart.Marker marker,
	FarPoint.Win.Chart.Fill fill
	)
	{
		// Only BuiltinMarker is filled; the coordinates are passed as given, without the sorting
		// DrawMarkerShape does, and the fill goes to DrawMarker.
		if (marker is FarPoint.Win.Chart.BuiltinMarker)
			ChartRenderer2.DrawMarker(x1, y1, z1, x2, y2, z2,
				((FarPoint.Win.Chart.BuiltinMarker)marker).Shape, fill);
	}
}
