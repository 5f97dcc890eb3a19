/*
 * Draws 3D chart geometry with immediate-mode OpenGL calls: flat quads in one color or in
 * per-corner colors, and a pie-slice solid whose lower and upper outer rims can be rounded by
 * circle bevels, drawn either as a wireframe or as filled quads. The two arc-bevel methods prepare
 * their input the same way: they order the two depths, turn a negative sweep into a positive one,
 * and clamp the bevel sizes. Each then emits a start profile, one piece per arc step, and an end
 * profile. Fill colors and texture coordinates come from sampling the fill at each vertex inside a
 * reference rectangle; for the filled slice that rectangle is the slice's own bounding box from
 * GetArcBounds. Each method applies its fill or line style before glBegin and ends with glEnd, so
 * it must not be called while another glBegin/glEnd pair is open.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using FarPoint.Win.Chart;

internal static partial class ChartRenderer2
{
	/// <summary>
	/// Draws the flat quad x1..x4 / y1..y4 at a single z, once facing +z and once facing -z, so it
	/// has a face toward each side, all in one color.
	/// </summary>
	public static void DrawSlabFaces(float x1, float x2, float x3, float x4, float y1, float y2, float y3, float y4, float depth, Fill fill)
	{
		// NoFill returns before ApplyFillStyle, so no style is applied and nothing is emitted.
		if (fill is NoFill)
			return;
		ApplyFillStyle(fill);
		// The fill is sampled only at (0,0), so a gradient fill renders here as that single color.
		Color color = GetFillColorAt(fill, 0, 0);
		float t_u = 0;
		float t_v = 0;
		// Color and texture coordinate are set before glBegin; OpenGL keeps them as current state,
		// so every vertex below takes this color and the fixed (0,0) texture coordinate.
		OpenGlNative.glColor4ub(color.R, color.G, color.B, color.A);
		OpenGlNative.glTexCoord2f(t_u, t_v);
		// Mode 7 is OpenGL quads: each group of four vertices forms one quad.
		OpenGlNative.glBegin(7);
		OpenGlNative.glNormal3f(0, 0, +1);
		OpenGlNative.glVertex3f(x1, y1, depth);
		OpenGlNative.glVertex3f(x2, y2, depth);
		OpenGlNative.glVertex3f(x3, y3, depth);
		OpenGlNative.glVertex3f(x4, y4, depth);
		// The same four points in reverse order with the opposite normal give the back side its
		// own oppositely wound quad.
		OpenGlNative.glNormal3f(0, 0, -1);
		OpenGlNative.glVertex3f(x1, y1, depth);
		OpenGlNative.glVertex3f(x4, y4, depth);
		OpenGlNative.glVertex3f(x3, y3, depth);
		OpenGlNative.glVertex3f(x2, y2, depth);
		OpenGlNative.glEnd();
	}

	/// <summary>
	/// Draws one quad at t_depth facing +z whose color and texture coordinate vary per corner, so a
	/// gradient spans rect rather than only the quad.
	/// </summary>
	public static void DrawShadedQuad(float t_x1, float t_x2, float t_x3, float t_x4, float t_y1, float t_y2, float t_y3, float t_y4, float t_depth, Fill fill, RectangleF rect)
	{
		if (fill is NoFill)
			return;
		ApplyFillStyle(fill);
		// Each corner's color is sampled at that corner's own position within rect, so OpenGL
		// interpolates between up to four different colors across the quad.
		Color t_c1 = GetFillColorInRect(fill, t_x1, t_y1, rect);
		Color t_c2 = GetFillColorInRect(fill, t_x2, t_y2, rect);
		Color t_c3 = GetFillColorInRect(fill, t_x3, t_y3, rect);
		Color t_c4 = GetFillColorInRect(fill, t_x4, t_y4, rect);
		// Texture coordinates are the corners' positions relative to rect, as computed by
		// NormalizeX and NormalizeY.
		float t_u1 = NormalizeX(t_x1, rect);
		float t_u2 = NormalizeX(t_x2, rect);
		float t_u3 = NormalizeX(t_x3, rect);
		float t_u4 = NormalizeX(t_x4, rect);
		float t_v1 = NormalizeY(t_y1, rect);
		float t_v2 = NormalizeY(t_y2, rect);
		float t_v3 = NormalizeY(t_y3, rect);
		float t_v4 = NormalizeY(t_y4, rect);
		// Each corner sets its color and texture coordinate just before its vertex, because OpenGL
		// attaches the current values to a vertex when glVertex is called.
		OpenGlNative.glBegin(7);
		OpenGlNative.glNormal3f(0, 0, +1);
		OpenGlNative.glColor4ub(t_c1.R, t_c1.G, t_c1.B, t_c1.A);
		OpenGlNative.glTexCoord2f(t_u1, t_v1);
		OpenGlNative.glVertex3f(t_x1, t_y1, t_depth);
		OpenGlNative.glColor4ub(t_c2.R, t_c2.G, t_c2.B, t_c2.A);
		OpenGlNative.glTexCoord2f(t_u2, t_v2);
		OpenGlNative.glVertex3f(t_x2, t_y2, t_depth);
		OpenGlNative.glColor4ub(t_c3.R, t_c3.G, t_c3.B, t_c3.A);
		OpenGlNative.glTexCoord2f(t_u3, t_v3);
		OpenGlNative.glVertex3f(t_x3, t_y3, t_depth);
		OpenGlNative.glColor4ub(t_c4.R, t_c4.G, t_c4.B, t_c4.A);
		OpenGlNative.glTexCoord2f(t_u4, t_v4);
		OpenGlNative.glVertex3f(t_x4, t_y4, t_depth);
		OpenGlNative.glEnd();
	}

	/// <summary>
	/// Returns the axis-aligned box of a pie slice centered at (x,y) that starts at angle degrees
	/// and sweeps width degrees. It starts from the box around the center and the two arc
	/// endpoints, then widens it to the full radius in any axis direction the arc passes strictly
	/// inside. Example: center (0,0), radius 10, angle 60, width 60: the endpoints (5, 8.66) and
	/// (-5, 8.66) give a top of 8.66, but 90 lies inside 60..120, so the top becomes 10.
	/// </summary>
	private static RectangleF GetArcBounds(float x, float y, float angle, float width, float radius)
	{
		// Arc endpoints, with angles in degrees measured from +x toward +y.
		float x1 = x + (float)(radius * Math.Cos(angle * Math.PI / 180.0));
		float y1 = y + (float)(radius * Math.Sin(angle * Math.PI / 180.0));
		float x2 = x + (float)(radius * Math.Cos((angle + width) * Math.PI / 180.0));
		float y2 = y + (float)(radius * Math.Sin((angle + width) * Math.PI / 180.0));
		// The center is included because the slice's straight edges meet there, so it bounds the
		// box even when the arc is short.
		float t_min_x = Math.Min(Math.Min(x, x1), x2);
		float t_min_y = Math.Min(Math.Min(y, y1), y2);
		float t_max_x = Math.Max(Math.Max(x, x1), x2);
		float t_max_y = Math.Max(Math.Max(y, y1), y2);
		// The checks run to 720 degrees because the start angle is not reduced here and the end
		// angle can pass 360. An endpoint lying exactly on an axis needs no check, because it
		// already reaches the full radius.
		if ((angle < 90) && (90 < angle + width))
		{
			t_max_y = y + radius;
		}
		if ((angle < 180) && (180 < angle + width))
		{
			t_min_x = x - radius;
		}
		if ((angle < 270) && (270 < angle + width))
		{
			t_min_y = y - radius;
		}
		if ((angle < 360) && (360 < angle + width))
		{
			t_max_x = x + radius;
		}
		if ((angle < 450) && (450 < angle + width))
		{
			t_max_y = y + radius;
		}
		if ((angle < 540) && (540 < angle + width))
		{
			t_min_x = x - radius;
		}
		if ((angle < 630) && (630 < angle + width))
		{
			t_min_y = y - radius;
		}
		if ((angle < 720) && (720 < angle + width))
		{
			t_max_x = x + radius;
		}
		return new RectangleF(t_min_x, t_min_y, t_max_x - t_min_x, t_max_y - t_min_y);
	}

	/// <summary>
	/// Draws a pie slice's edges as line segments: the straight profile at the start and end
	/// angles, the quarter-curve bevel profiles at both ends, and, on rims that are not rounded,
	/// the outer arc at the bottom and top depths. Vertices are emitted in pairs and each pair is
	/// one segment, so every vertex call below must stay paired.
	/// </summary>
	public static void DrawArcBevelOutline(
		float x, float y, float depth1, float depth2,
		float angle, float width, float radius,
		Bevel bevel1, Bevel bevel2,
		Line line)
	{
		if (line is NoLine)
			return;
		ApplyLineStyle(line);
		// Orders the depths so depth1 is the lower one; the bevels are swapped with them so each
		// bevel stays with its own face of the slice.
		if (depth2 < depth1)
		{
			float t_depth = depth1;
			depth1 = depth2;
			depth2 = t_depth;
			Bevel t_bevel = bevel1;
			bevel1 = bevel2;
			bevel2 = t_bevel;
		}
		// A negative sweep becomes the same span swept forward: angle 90 with width -30 becomes
		// angle 60 with width 30.
		if (width < 0)
		{
			angle = angle + width;
			width = -width;
		}
		// Shifts the start by at most one turn, e.g. -30 becomes 330 and 400 becomes 40.
		if (angle < 0)
			angle += 360;
		else if (360 <= angle)
			angle -= 360;
		// Only a CircleBevel rounds a rim; any other bevel counts as size 0. Width is how far the
		// curve cuts into the radius and Height is how far it runs along z; bevel1 belongs to the
		// depth1 face and bevel2 to the depth2 face.
		float t_depth2 = (bevel1 is CircleBevel) ? (((CircleBevel)bevel1).Width) : (0);
		float t_height1 = (bevel1 is CircleBevel) ? (((CircleBevel)bevel1).Height) : (0);
		float t_depth4 = (bevel2 is CircleBevel) ? (((CircleBevel)bevel2).Width) : (0);
		float t_height2 = (bevel2 is CircleBevel) ? (((CircleBevel)bevel2).Height) : (0);
		// Clamping keeps each inset within half the radius and each height within half the
		// thickness, so the two bevels never overlap in z. Example: radius 40, depths 10 and 20,
		// and a bevel of width 30 and height 8 give an inset of 20 and a height of 5.
		t_depth2 = Math.Min(t_depth2, radius / 2);
		t_height1 = Math.Min(t_height1, (depth2 - depth1) / 2);
		t_depth4 = Math.Min(t_depth4, radius / 2);
		t_height2 = Math.Min(t_height2, (depth2 - depth1) / 2);
		// t_z1 and t_z2 are where the vertical outer wall ends, above the lower bevel and below
		// the upper one; with no bevels they equal depth1 and depth2.
		float t_z1 = depth1 + t_height1;
		float t_z2 = depth2 - t_height2;
		// Mode 1 is OpenGL lines: every two vertices form one separate segment.
		OpenGlNative.glBegin(1);
		{
			// Point names used throughout: 1 is the center, 2 the rim at full radius, 3 the lower
			// face's inset point at radius minus the lower bevel width, and 4 the upper face's
			// inset point; t_cos and t_sin hold the direction of the current angle.
			int t_i;
			double t_angle;
			float t_cos;
			float t_sin;
			float t_1_x;
			float t_2_x;
			float t_3_x;
			float t_4_x;
			float t_1_y;
			float t_2_y;
			float t_3_y;
			float t_4_y;
			{
				// Start profile at the first angle of the slice.
				t_angle = angle;
				t_cos = (float)Math.Cos(t_angle * Math.PI / 180);
				t_sin = (float)Math.Sin(t_angle * Math.PI / 180);
				t_1_x = x;
				t_2_x = x + t_cos * radius;
				t_3_x = x + t_cos * (radius - t_depth2);
				t_4_x = x + t_cos * (radius - t_depth4);
				t_1_y = y;
				t_2_y = y + t_sin * radius;
				t_3_y = y + t_sin * (radius - t_depth2);
				t_4_y = y + t_sin * (radius - t_depth4);
				// Four segments: the bottom edge from center to lower inset, the outer wall from
				// t_z1 to t_z2, the top edge from upper inset back to center, and the vertical
				// line through the center.
				OpenGlNative.glVertex3f(t_1_x, t_1_y, depth1);
				OpenGlNative.glVertex3f(t_3_x, t_3_y, depth1);
				OpenGlNative.glVertex3f(t_2_x, t_2_y, t_z1);
				OpenGlNative.glVertex3f(t_2_x, t_2_y, t_z2);
				OpenGlNative.glVertex3f(t_4_x, t_4_y, depth2);
				OpenGlNative.glVertex3f(t_1_x, t_1_y, depth2);
				OpenGlNative.glVertex3f(t_1_x, t_1_y, depth2);
				OpenGlNative.glVertex3f(t_1_x, t_1_y, depth1);
			}
			// Lower bevel curve at the start angle, drawn when either size is positive. At step
			// angle t the point sits at radius minus (1 - cos t) times the inset and at depth1
			// plus (1 - sin t) times the height, so t = 0 is the wall's lower end (radius, t_z1)
			// and t = 90 is the inset point on the bottom face.
			if ((0 < t_depth2) || (0 < t_height1))
			{
				for (t_i = 0; t_i < cornerSegments; t_i++)
				{
					// Each step covers 90 / cornerSegments degrees of the quarter curve; with 4
					// segments these are 0-22.5, 22.5-45, 45-67.5 and 67.5-90.
					double t_angle1 = t_i * 90.0 / cornerSegments;
					double t_angle2 = (t_i + 1) * 90.0 / cornerSegments;
					float t_cos1 = (float)Math.Cos(t_angle1 * Math.PI / 180);
					float t_cos2 = (float)Math.Cos(t_angle2 * Math.PI / 180);
					float t_sin1 = (float)Math.Sin(t_angle1 * Math.PI / 180);
					float t_sin2 = (float)Math.Sin(t_angle2 * Math.PI / 180);
					float t_x1 = x + t_cos * (radius - (1 - t_cos2) * t_depth2);
					float t_x2 = x + t_cos * (radius - (1 - t_cos1) * t_depth2);
					float t_y1 = y + t_sin * (radius - (1 - t_cos2) * t_depth2);
					float t_y2 = y + t_sin * (radius - (1 - t_cos1) * t_depth2);
					float t_bz1 = depth1 + (1 - t_sin2) * t_height1;
					float t_bz2 = depth1 + (1 - t_sin1) * t_height1;
					OpenGlNative.glVertex3f(t_x1, t_y1, t_bz1);
					OpenGlNative.glVertex3f(t_x2, t_y2, t_bz2);
				}
			}
			// Upper bevel curve, mirrored so z falls from depth2: t = 0 is the wall's upper end
			// (radius, t_z2) and t = 90 is the upper inset point at depth2.
			if ((0 < t_depth4) || (0 < t_height2))
			{
				for (t_i = 0; t_i < cornerSegments; t_i++)
				{
					double t_angle1 = t_i * 90.0 / cornerSegments;
					double t_angle2 = (t_i + 1) * 90.0 / cornerSegments;
					float t_cos1 = (float)Math.Cos(t_angle1 * Math.PI / 180);
					float t_cos2 = (float)Math.Cos(t_angle2 * Math.PI / 180);
					float t_sin1 = (float)Math.Sin(t_angle1 * Math.PI / 180);
					float t_sin2 = (float)Math.Sin(t_angle2 * Math.PI / 180);
					float t_x1 = x + t_cos * (radius - (1 - t_cos2) * t_depth4);
					float t_x2 = x + t_cos * (radius - (1 - t_cos1) * t_depth4);
					float t_y1 = y + t_sin * (radius - (1 - t_cos2) * t_depth4);
					float t_y2 = y + t_sin * (radius - (1 - t_cos1) * t_depth4);
					float t_bz1 = depth2 - (1 - t_sin1) * t_height2;
					float t_bz2 = depth2 - (1 - t_sin2) * t_height2;
					OpenGlNative.glVertex3f(t_x2, t_y2, t_bz1);
					OpenGlNative.glVertex3f(t_x1, t_y1, t_bz2);
				}
			}
			// The arc is split on a fixed grid of 360 / circleSegments degrees anchored at 0, not
			// at the start angle, so neighbouring slices share the same break angles; stepping
			// begins at the grid line at or below angle.
			double t_angle_step = 360.0 / circleSegments;
			double t_angle_sta = Math.Floor(angle / t_angle_step) * t_angle_step;
			// Each pass ends at the next grid angle. Example with a 10 degree step, angle 25 and
			// width 30: the segments are 25-30, 30-40, 40-50 and 50-55, then the test 60 < 55
			// stops the loop. With width 0 the loop runs at most once and produces a zero-length
			// step.
			for (t_i = 0; t_angle_sta + t_i * t_angle_step < angle + width; t_i++)
			{
				// Math.Min clamps only the final step, so the drawn arc never goes past angle +
				// width.
				double t_nangle = Math.Min(t_angle_sta + (t_i + 1) * t_angle_step, angle + width);
				float t_nsin = (float)Math.Sin(t_nangle * Math.PI / 180);
				float t_ncos = (float)Math.Cos(t_nangle * Math.PI / 180);
				float t_n1_x = x;
				float t_n2_x = x + t_ncos * radius;
				float t_n3_x = x + t_ncos * (radius - t_depth2);
				float t_n4_x = x + t_ncos * (radius - t_depth4);
				float t_n1_y = y;
				float t_n2_y = y + t_nsin * radius;
				float t_n3_y = y + t_nsin * (radius - t_depth2);
				float t_n4_y = y + t_nsin * (radius - t_depth4);
				// The rim arc at depth1 is drawn only when that rim is not rounded in both
				// directions; a fully rounded rim shows its bevel curves at the ends instead.
				if ((t_depth2 == 0) || (t_height1 == 0))
				{
					OpenGlNative.glVertex3f(t_2_x, t_2_y, depth1);
					OpenGlNative.glVertex3f(t_n2_x, t_n2_y, depth1);
				}
				// The same rule for the rim arc at depth2 and the upper bevel.
				if ((t_depth4 == 0) || (t_height2 == 0))
				{
					OpenGlNative.glVertex3f(t_2_x, t_2_y, depth2);
					OpenGlNative.glVertex3f(t_n2_x, t_n2_y, depth2);
				}
				// The end of this step becomes the start of the next, so each angle's points are
				// computed once and consecutive segments join exactly.
				t_angle = t_nangle;
				t_cos = t_ncos;
				t_sin = t_nsin;
				t_1_x = t_n1_x;
				t_2_x = t_n2_x;
				t_3_x = t_n3_x;
				t_4_x = t_n4_x;
				t_1_y = t_n1_y;
				t_2_y = t_n2_y;
				t_3_y = t_n3_y;
				t_4_y = t_n4_y;
			}
			// End profile, using the values carried out of the loop, which belong to angle +
			// width. The closing vertical through the center is left out because the start profile
			// already drew that same line.
			OpenGlNative.glVertex3f(t_1_x, t_1_y, depth1);
			OpenGlNative.glVertex3f(t_3_x, t_3_y, depth1);
			OpenGlNative.glVertex3f(t_2_x, t_2_y, t_z1);
			OpenGlNative.glVertex3f(t_2_x, t_2_y, t_z2);
			OpenGlNative.glVertex3f(t_4_x, t_4_y, depth2);
			OpenGlNative.glVertex3f(t_1_x, t_1_y, depth2);
			// Bevel curves at the end angle. Each pair lists its vertices in the opposite order
			// from the start, which makes no difference for separate line segments.
			if ((0 < t_depth2) || (0 < t_height1))
			{
				for (t_i = 0; t_i < cornerSegments; t_i++)
				{
					double t_angle1 = t_i * 90.0 / cornerSegments;
					double t_angle2 = (t_i + 1) * 90.0 / cornerSegments;
					float t_cos1 = (float)Math.Cos(t_angle1 * Math.PI / 180);
					float t_cos2 = (float)Math.Cos(t_angle2 * Math.PI / 180);
					float t_sin1 = (float)Math.Sin(t_angle1 * Math.PI / 180);
					float t_sin2 = (float)Math.Sin(t_angle2 * Math.PI / 180);
					float t_x1 = x + t_cos * (radius - (1 - t_cos2) * t_depth2);
					float t_x2 = x + t_cos * (radius - (1 - t_cos1) * t_depth2);
					float t_y1 = y + t_sin * (radius - (1 - t_cos2) * t_depth2);
					float t_y2 = y + t_sin * (radius - (1 - t_cos1) * t_depth2);
					float t_bz1 = depth1 + (1 - t_sin2) * t_height1;
					float t_bz2 = depth1 + (1 - t_sin1) * t_height1;
					OpenGlNative.glVertex3f(t_x2, t_y2, t_bz2);
					OpenGlNative.glVertex3f(t_x1, t_y1, t_bz1);
				}
			}
			if ((0 < t_depth4) || (0 < t_height2))
			{
				for (t_i = 0; t_i < cornerSegments; t_i++)
				{
					double t_angle1 = t_i * 90.0 / cornerSegments;
					double t_angle2 = (t_i + 1) * 90.0 / cornerSegments;
					float t_cos1 = (float)Math.Cos(t_angle1 * Math.PI / 180);
					float t_cos2 = (float)Math.Cos(t_angle2 * Math.PI / 180);
					float t_sin1 = (float)Math.Sin(t_angle1 * Math.PI / 180);
					float t_sin2 = (float)Math.Sin(t_angle2 * Math.PI / 180);
					float t_x1 = x + t_cos * (radius - (1 - t_cos2) * t_depth4);
					float t_x2 = x + t_cos * (radius - (1 - t_cos1) * t_depth4);
					float t_y1 = y + t_sin * (radius - (1 - t_cos2) * t_depth4);
					float t_y2 = y + t_sin * (radius - (1 - t_cos1) * t_depth4);
					float t_bz1 = depth2 - (1 - t_sin1) * t_height2;
					float t_bz2 = depth2 - (1 - t_sin2) * t_height2;
					OpenGlNative.glVertex3f(t_x1, t_y1, t_bz2);
					OpenGlNative.glVertex3f(t_x2, t_y2, t_bz1);
				}
			}
		}
		// Closes the single line batch opened above.
		OpenGlNative.glEnd();
	}

	/// <summary>
	/// Draws the same slice as solid quads: the start cap, then for every arc step a wedge of the
	/// bottom and top faces, a strip of the outer wall and the strips of each bevel curve, then the
	/// end cap. Every vertex gets a color and texture coordinate sampled from the fill at its x,y
	/// inside the slice's bounding box, so a gradient spans the whole slice. Normals are set per
	/// face or per vertex for lighting.
	/// </summary>
	public static void DrawFilledArcBevel(
		float x, float y, float depth1, float depth2,
		float angle, float width, float radius,
		Bevel bevel1, Bevel bevel2,
		Fill fill)
	{
		if (fill is NoFill)
			return;
		ApplyFillStyle(fill);
		// Depths, sweep direction, start angle and bevel sizes are prepared exactly as in
		// DrawArcBevelOutline, so the filled and outline shapes match for the same arguments.
		if (depth2 < depth1)
		{
			float t_depth = depth1;
			depth1 = depth2;
			depth2 = t_depth;
			Bevel t_bevel = bevel1;
			bevel1 = bevel2;
			bevel2 = t_bevel;
		}
		if (width < 0)
		{
			angle = angle + width;
			width = -width;
		}
		if (angle < 0)
			angle += 360;
		else if (360 <= angle)
			angle -= 360;
		float t_depth2 = (bevel1 is CircleBevel) ? (((CircleBevel)bevel1).Width) : (0);
		float t_height1 = (bevel1 is CircleBevel) ? (((CircleBevel)bevel1).Height) : (0);
		float t_depth4 = (bevel2 is CircleBevel) ? (((CircleBevel)bevel2).Width) : (0);
		float t_height2 = (bevel2 is CircleBevel) ? (((CircleBevel)bevel2).Height) : (0);
		t_depth2 = Math.Min(t_depth2, radius / 2);
		t_height1 = Math.Min(t_height1, (depth2 - depth1) / 2);
		t_depth4 = Math.Min(t_depth4, radius / 2);
		t_height2 = Math.Min(t_height2, (depth2 - depth1) / 2);
		float t_z1 = depth1 + t_height1;
		float t_z2 = depth2 - t_height2;
		// Bounding box of the slice after the sweep is normalized, used as the reference rectangle
		// for every color sample and texture coordinate below.
		RectangleF t_rect = GetArcBounds(x, y, angle, width, radius);
		// Mode 7 is quads, so every block below emits vertices in groups of four.
		OpenGlNative.glBegin(7);
		{
			int t_i;
			double t_angle;
			float t_cos;
			float t_sin;
			float t_1_x;
			float t_2_x;
			float t_3_x;
			float t_4_x;
			float t_1_y;
			float t_2_y;
			float t_3_y;
			float t_4_y;
			// Colors and texture coordinates for the current angle's points, named per point: _1_1
			// center, _1_2 rim, _2_1 lower inset, _2_2 upper inset. They are carried from step to
			// step like the positions.
			Color t_color_1_1;
			Color t_color_1_2;
			Color t_color_2_1;
			Color t_color_2_2;
			float t_u_1_1;
			float t_u_1_2;
			float t_u_2_1;
			float t_u_2_2;
			float t_v_1_1;
			float t_v_1_2;
			float t_v_2_1;
			float t_v_2_2;
			{
				// Start points at the first angle, each with its own fill sample.
				t_angle = angle;
				t_cos = (float)Math.Cos(t_angle * Math.PI / 180);
				t_sin = (float)Math.Sin(t_angle * Math.PI / 180);
				t_1_x = x;
				t_2_x = x + t_cos * radius;
				t_3_x = x + t_cos * (radius - t_depth2);
				t_4_x = x + t_cos * (radius - t_depth4);
				t_1_y = y;
				t_2_y = y + t_sin * radius;
				t_3_y = y + t_sin * (radius - t_depth2);
				t_4_y = y + t_sin * (radius - t_depth4);
				t_color_1_1 = GetFillColorInRect(fill, t_1_x, t_1_y, t_rect);
				t_color_1_2 = GetFillColorInRect(fill, t_2_x, t_2_y, t_rect);
				t_color_2_1 = GetFillColorInRect(fill, t_3_x, t_3_y, t_rect);
				t_color_2_2 = GetFillColorInRect(fill, t_4_x, t_4_y, t_rect);
				t_u_1_1 = NormalizeX(t_1_x, t_rect);
				t_u_1_2 = NormalizeX(t_2_x, t_rect);
				t_u_2_1 = NormalizeX(t_3_x, t_rect);
				t_u_2_2 = NormalizeX(t_4_x, t_rect);
				t_v_1_1 = NormalizeY(t_1_y, t_rect);
				t_v_1_2 = NormalizeY(t_2_y, t_rect);
				t_v_2_1 = NormalizeY(t_3_y, t_rect);
				t_v_2_2 = NormalizeY(t_4_y, t_rect);
				// Start cap between t_z1 and t_z2 from center to rim. The normal (sin, -cos) is
				// perpendicular to the start radius and points toward smaller angles, away from
				// the slice.
				OpenGlNative.glNormal3f(t_sin, -t_cos, 0);
				OpenGlNative.glColor4ub(t_color_1_1.R, t_color_1_1.G, t_color_1_1.B, t_color_1_1.A);
				OpenGlNative.glTexCoord2f(t_u_1_1, t_v_1_1);
				OpenGlNative.glVertex3f(t_1_x, t_1_y, t_z2);
				OpenGlNative.glVertex3f(t_1_x, t_1_y, t_z1);
				OpenGlNative.glColor4ub(t_color_1_2.R, t_color_1_2.G, t_color_1_2.B, t_color_1_2.A);
				OpenGlNative.glTexCoord2f(t_u_1_2, t_v_1_2);
				OpenGlNative.glVertex3f(t_2_x, t_2_y, t_z1);
				OpenGlNative.glVertex3f(t_2_x, t_2_y, t_z2);
			}
			// Fills the start cap below t_z1 out to the lower bevel curve: each quad runs from the
			// center column to two neighbouring curve points at the same heights. No normal is set
			// here, so the start cap's normal still applies, and the center vertices reuse the
			// center color.
			if ((0 < t_depth2) || (0 < t_height1))
			{
				for (t_i = 0; t_i < cornerSegments; t_i++)
				{
					double t_angle1 = t_i * 90.0 / cornerSegments;
					double t_angle2 = (t_i + 1) * 90.0 / cornerSegments;
					float t_cos1 = (float)Math.Cos(t_angle1 * Math.PI / 180);
					float t_cos2 = (float)Math.Cos(t_angle2 * Math.PI / 180);
					float t_sin1 = (float)Math.Sin(t_angle1 * Math.PI / 180);
					float t_sin2 = (float)Math.Sin(t_angle2 * Math.PI / 180);
					float t_x1 = x + t_cos * (radius - (1 - t_cos2) * t_depth2);
					float t_x2 = x + t_cos * (radius - (1 - t_cos1) * t_depth2);
					float t_y1 = y + t_sin * (radius - (1 - t_cos2) * t_depth2);
					float t_y2 = y + t_sin * (radius - (1 - t_cos1) * t_depth2);
					float t_bz1 = depth1 + (1 - t_sin2) * t_height1;
					float t_bz2 = depth1 + (1 - t_sin1) * t_height1;
					Color t_color1 = GetFillColorInRect(fill, t_x1, t_y1, t_rect);
					Color t_color2 = GetFillColorInRect(fill, t_x2, t_y2, t_rect);
					float t_u1 = NormalizeX(t_x1, t_rect);
					float t_u2 = NormalizeX(t_x2, t_rect);
					float t_v1 = NormalizeY(t_y1, t_rect);
					float t_v2 = NormalizeY(t_y2, t_rect);
					OpenGlNative.glColor4ub(t_color_1_1.R, t_color_1_1.G, t_color_1_1.B, t_color_1_1.A);
					OpenGlNative.glTexCoord2f(t_u_1_1, t_v_1_1);
					OpenGlNative.glVertex3f(t_1_x, t_1_y, t_bz2);
					OpenGlNative.glColor4ub(t_color_1_1.R, t_color_1_1.G, t_color_1_1.B, t_color_1_1.A);
					OpenGlNative.glTexCoord2f(t_u_1_1, t_v_1_1);
					OpenGlNative.glVertex3f(t_1_x, t_1_y, t_bz1);
					OpenGlNative.glColor4ub(t_color1.R, t_color1.G, t_color1.B, t_color1.A);
					OpenGlNative.glTexCoord2f(t_u1, t_v1);
					OpenGlNative.glVertex3f(t_x1, t_y1, t_bz1);
					OpenGlNative.glColor4ub(t_color2.R, t_color2.G, t_color2.B, t_color2.A);
					OpenGlNative.glTexCoord2f(t_u2, t_v2);
					OpenGlNative.glVertex3f(t_x2, t_y2, t_bz2);
				}
			}
			// Same fill for the upper part of the start cap, between t_z2 and depth2 under the
			// upper bevel curve.
			if ((0 < t_depth4) || (0 < t_height2))
			{
				for (t_i = 0; t_i < cornerSegments; t_i++)
				{
					double t_angle1 = t_i * 90.0 / cornerSegments;
					double t_angle2 = (t_i + 1) * 90.0 / cornerSegments;
					float t_cos1 = (float)Math.Cos(t_angle1 * Math.PI / 180);
					float t_cos2 = (float)Math.Cos(t_angle2 * Math.PI / 180);
					float t_sin1 = (float)Math.Sin(t_angle1 * Math.PI / 180);
					float t_sin2 = (float)Math.Sin(t_angle2 * Math.PI / 180);
					float t_x1 = x + t_cos * (radius - (1 - t_cos2) * t_depth4);
					float t_x2 = x + t_cos * (radius - (1 - t_cos1) * t_depth4);
					float t_y1 = y + t_sin * (radius - (1 - t_cos2) * t_depth4);
					float t_y2 = y + t_sin * (radius - (1 - t_cos1) * t_depth4);
					float t_bz1 = depth2 - (1 - t_sin1) * t_height2;
					float t_bz2 = depth2 - (1 - t_sin2) * t_height2;
					Color t_color1 = GetFillColorInRect(fill, t_x1, t_y1, t_rect);
					Color t_color2 = GetFillColorInRect(fill, t_x2, t_y2, t_rect);
					float t_u1 = NormalizeX(t_x1, t_rect);
					float t_u2 = NormalizeX(t_x2, t_rect);
					float t_v1 = NormalizeY(t_y1, t_rect);
					float t_v2 = NormalizeY(t_y2, t_rect);
					OpenGlNative.glColor4ub(t_color_1_1.R, t_color_1_1.G, t_color_1_1.B, t_color_1_1.A);
					OpenGlNative.glTexCoord2f(t_u_1_1, t_v_1_1);
					OpenGlNative.glVertex3f(t_1_x, t_1_y, t_bz2);
					OpenGlNative.glColor4ub(t_color_1_1.R, t_color_1_1.G, t_color_1_1.B, t_color_1_1.A);
					OpenGlNative.glTexCoord2f(t_u_1_1, t_v_1_1);
					OpenGlNative.glVertex3f(t_1_x, t_1_y, t_bz1);
					OpenGlNative.glColor4ub(t_color2.R, t_color2.G, t_color2.B, t_color2.A);
					OpenGlNative.glTexCoord2f(t_u2, t_v2);
					OpenGlNative.glVertex3f(t_x2, t_y2, t_bz1);
					OpenGlNative.glColor4ub(t_color1.R, t_color1.G, t_color1.B, t_color1.A);
					OpenGlNative.glTexCoord2f(t_u1, t_v1);
					OpenGlNative.glVertex3f(t_x1, t_y1, t_bz2);
				}
			}
			// Same grid stepping as the outline: a fixed step anchored at 0, with the first and
			// last steps clamped to the slice's own angles.
			double t_angle_step = 360.0 / circleSegments;
			double t_angle_sta = Math.Floor(angle / t_angle_step) * t_angle_step;
			for (t_i = 0; t_angle_sta + t_i * t_angle_step < angle + width; t_i++)
			{
				double t_nangle = Math.Min(t_angle_sta + (t_i + 1) * t_angle_step, angle + width);
				float t_ncos = (float)Math.Cos(t_nangle * Math.PI / 180);
				float t_nsin = (float)Math.Sin(t_nangle * Math.PI / 180);
				float t_n1_x = x;
				float t_n2_x = x + t_ncos * radius;
				float t_n3_x = x + t_ncos * (radius - t_depth2);
				float t_n4_x = x + t_ncos * (radius - t_depth4);
				float t_n1_y = y;
				float t_n2_y = y + t_nsin * radius;
				float t_n3_y = y + t_nsin * (radius - t_depth2);
				float t_n4_y = y + t_nsin * (radius - t_depth4);
				// Samples for the step's end angle; the step's start values are the ones carried
				// from the previous pass.
				Color t_ncolor_1_1 = GetFillColorInRect(fill, t_n1_x, t_n1_y, t_rect);
				Color t_ncolor_1_2 = GetFillColorInRect(fill, t_n2_x, t_n2_y, t_rect);
				Color t_ncolor_2_1 = GetFillColorInRect(fill, t_n3_x, t_n3_y, t_rect);
				Color t_ncolor_2_2 = GetFillColorInRect(fill, t_n4_x, t_n4_y, t_rect);
				float t_nu_1_1 = NormalizeX(t_n1_x, t_rect);
				float t_nu_1_2 = NormalizeX(t_n2_x, t_rect);
				float t_nu_2_1 = NormalizeX(t_n3_x, t_rect);
				float t_nu_2_2 = NormalizeX(t_n4_x, t_rect);
				float t_nv_1_1 = NormalizeY(t_n1_y, t_rect);
				float t_nv_1_2 = NormalizeY(t_n2_y, t_rect);
				float t_nv_2_1 = NormalizeY(t_n3_y, t_rect);
				float t_nv_2_2 = NormalizeY(t_n4_y, t_rect);
				// Bottom face wedge at depth1 facing -z. Its first and last vertices are both the
				// center, so the quad is a triangle from the center out to the lower inset radius;
				// the bevel strips cover the ring beyond it.
				OpenGlNative.glNormal3f(0, 0, -1);
				OpenGlNative.glColor4ub(t_ncolor_1_1.R, t_ncolor_1_1.G, t_ncolor_1_1.B, t_ncolor_1_1.A);
				OpenGlNative.glTexCoord2f(t_nu_1_1, t_nv_1_1);
				OpenGlNative.glVertex3f(t_n1_x, t_n1_y, depth1);
				OpenGlNative.glColor4ub(t_ncolor_2_1.R, t_ncolor_2_1.G, t_ncolor_2_1.B, t_ncolor_2_1.A);
				OpenGlNative.glTexCoord2f(t_nu_2_1, t_nv_2_1);
				OpenGlNative.glVertex3f(t_n3_x, t_n3_y, depth1);
				OpenGlNative.glColor4ub(t_color_2_1.R, t_color_2_1.G, t_color_2_1.B, t_color_2_1.A);
				OpenGlNative.glTexCoord2f(t_u_2_1, t_v_2_1);
				OpenGlNative.glVertex3f(t_3_x, t_3_y, depth1);
				OpenGlNative.glColor4ub(t_color_1_1.R, t_color_1_1.G, t_color_1_1.B, t_color_1_1.A);
				OpenGlNative.glTexCoord2f(t_u_1_1, t_v_1_1);
				OpenGlNative.glVertex3f(t_1_x, t_1_y, depth1);
				// Top face wedge at depth2 facing +z, reaching out to the upper inset radius and
				// wound the other way from the bottom.
				OpenGlNative.glNormal3f(0, 0, +1);
				OpenGlNative.glColor4ub(t_color_1_1.R, t_color_1_1.G, t_color_1_1.B, t_color_1_1.A);
				OpenGlNative.glTexCoord2f(t_u_1_1, t_v_1_1);
				OpenGlNative.glVertex3f(t_1_x, t_1_y, depth2);
				OpenGlNative.glColor4ub(t_color_2_2.R, t_color_2_2.G, t_color_2_2.B, t_color_2_2.A);
				OpenGlNative.glTexCoord2f(t_u_2_2, t_v_2_2);
				OpenGlNative.glVertex3f(t_4_x, t_4_y, depth2);
				OpenGlNative.glColor4ub(t_ncolor_2_2.R, t_ncolor_2_2.G, t_ncolor_2_2.B, t_ncolor_2_2.A);
				OpenGlNative.glTexCoord2f(t_nu_2_2, t_nv_2_2);
				OpenGlNative.glVertex3f(t_n4_x, t_n4_y, depth2);
				OpenGlNative.glColor4ub(t_ncolor_1_1.R, t_ncolor_1_1.G, t_ncolor_1_1.B, t_ncolor_1_1.A);
				OpenGlNative.glTexCoord2f(t_nu_1_1, t_nv_1_1);
				OpenGlNative.glVertex3f(t_n1_x, t_n1_y, depth2);
				// Outer wall strip between t_z1 and t_z2. Each edge gets the radial normal of its
				// own angle, so lighting varies smoothly around the curve instead of showing
				// facets.
				OpenGlNative.glNormal3f(t_cos, t_sin, 0);
				OpenGlNative.glColor4ub(t_color_1_2.R, t_color_1_2.G, t_color_1_2.B, t_color_1_2.A);
				OpenGlNative.glTexCoord2f(t_u_1_2, t_v_1_2);
				OpenGlNative.glVertex3f(t_2_x, t_2_y, t_z2);
				OpenGlNative.glVertex3f(t_2_x, t_2_y, t_z1);
				OpenGlNative.glNormal3f(t_ncos, t_nsin, 0);
				OpenGlNative.glColor4ub(t_ncolor_1_2.R, t_ncolor_1_2.G, t_ncolor_1_2.B, t_ncolor_1_2.A);
				OpenGlNative.glTexCoord2f(t_nu_1_2, t_nv_1_2);
				OpenGlNative.glVertex3f(t_n2_x, t_n2_y, t_z1);
				OpenGlNative.glVertex3f(t_n2_x, t_n2_y, t_z2);
				// Lower bevel strip: one quad per corner step between the current and next angle.
				// The normal at step t is the radial direction times cos t plus -z times sin t,
				// turning from straight out at the wall to straight down at the bottom face, in
				// step with the curve's position formula.
				if ((0 < t_depth2) || (0 < t_height1))
				{
					for (int t_j = 0; t_j < cornerSegments; t_j++)
					{
						double t_angle_1 = t_j * 90.0 / cornerSegments;
						double t_angle_2 = (t_j + 1) * 90.0 / cornerSegments;
						float t_cos_1 = (float)Math.Cos(t_angle_1 * Math.PI / 180);
						float t_cos_2 = (float)Math.Cos(t_angle_2 * Math.PI / 180);
						float t_sin_1 = (float)Math.Sin(t_angle_1 * Math.PI / 180);
						float t_sin_2 = (float)Math.Sin(t_angle_2 * Math.PI / 180);
						float t_x1 = x + t_cos * (radius - (1 - t_cos_2) * t_depth2);
						float t_x2 = x + t_cos * (radius - (1 - t_cos_1) * t_depth2);
						float t_x3 = x + t_ncos * (radius - (1 - t_cos_2) * t_depth2);
						float t_x4 = x + t_ncos * (radius - (1 - t_cos_1) * t_depth2);
						float t_y1 = y + t_sin * (radius - (1 - t_cos_2) * t_depth2);
						float t_y2 = y + t_sin * (radius - (1 - t_cos_1) * t_depth2);
						float t_y3 = y + t_nsin * (radius - (1 - t_cos_2) * t_depth2);
						float t_y4 = y + t_nsin * (radius - (1 - t_cos_1) * t_depth2);
						float t_bz1 = depth1 + (1 - t_sin_2) * t_height1;
						float t_bz2 = depth1 + (1 - t_sin_1) * t_height1;
						Color t_color1 = GetFillColorInRect(fill, t_x1, t_y1, t_rect);
						Color t_color2 = GetFillColorInRect(fill, t_x2, t_y2, t_rect);
						Color t_color3 = GetFillColorInRect(fill, t_x3, t_y3, t_rect);
						Color t_color4 = GetFillColorInRect(fill, t_x4, t_y4, t_rect);
						float t_u1 = NormalizeX(t_x1, t_rect);
						float t_u2 = NormalizeX(t_x2, t_rect);
						float t_u3 = NormalizeX(t_x3, t_rect);
						float t_u4 = NormalizeX(t_x4, t_rect);
						float t_v1 = NormalizeY(t_y1, t_rect);
						float t_v2 = NormalizeY(t_y2, t_rect);
						float t_v3 = NormalizeY(t_y3, t_rect);
						float t_v4 = NormalizeY(t_y4, t_rect);
						OpenGlNative.glNormal3f(t_cos * t_cos_1, t_sin * t_cos_1, -t_sin_1);
						OpenGlNative.glColor4ub(t_color2.R, t_color2.G, t_color2.B, t_color2.A);
						OpenGlNative.glTexCoord2f(t_u2, t_v2);
						OpenGlNative.glVertex3f(t_x2, t_y2, t_bz2);
						OpenGlNative.glNormal3f(t_cos * t_cos_2, t_sin * t_cos_2, -t_sin_2);
						OpenGlNative.glColor4ub(t_color1.R, t_color1.G, t_color1.B, t_color1.A);
						OpenGlNative.glTexCoord2f(t_u1, t_v1);
						OpenGlNative.glVertex3f(t_x1, t_y1, t_bz1);
						OpenGlNative.glNormal3f(t_ncos * t_cos_2, t_nsin * t_cos_2, -t_sin_2);
						OpenGlNative.glColor4ub(t_color3.R, t_color3.G, t_color3.B, t_color3.A);
						OpenGlNative.glTexCoord2f(t_u3, t_v3);
						OpenGlNative.glVertex3f(t_x3, t_y3, t_bz1);
						OpenGlNative.glNormal3f(t_ncos * t_cos_1, t_nsin * t_cos_1, -t_sin_1);
						OpenGlNative.glColor4ub(t_color4.R, t_color4.G, t_color4.B, t_color4.A);
						OpenGlNative.glTexCoord2f(t_u4, t_v4);
						OpenGlNative.glVertex3f(t_x4, t_y4, t_bz2);
					}
				}
				// Upper bevel strip. Here the curve uses sin and cos the other way round, so t = 0
				// is the upper inset point at depth2 and t = 90 is the wall's upper end at t_z2;
				// the normal turns from +z to radial along with it.
				if ((0 < t_depth4) || (0 < t_height2))
				{
					for (int t_j = 0; t_j < cornerSegments; t_j++)
					{
						double t_angle_1 = t_j * 90.0 / cornerSegments;
						double t_angle_2 = (t_j + 1) * 90.0 / cornerSegments;
						float t_cos_1 = (float)Math.Cos(t_angle_1 * Math.PI / 180);
						float t_cos_2 = (float)Math.Cos(t_angle_2 * Math.PI / 180);
						float t_sin_1 = (float)Math.Sin(t_angle_1 * Math.PI / 180);
						float t_sin_2 = (float)Math.Sin(t_angle_2 * Math.PI / 180);
						float t_x1 = x + t_cos * (radius - (1 - t_sin_1) * t_depth4);
						float t_x2 = x + t_cos * (radius - (1 - t_sin_2) * t_depth4);
						float t_x3 = x + t_ncos * (radius - (1 - t_sin_1) * t_depth4);
						float t_x4 = x + t_ncos * (radius - (1 - t_sin_2) * t_depth4);
						float t_y1 = y + t_sin * (radius - (1 - t_sin_1) * t_depth4);
						float t_y2 = y + t_sin * (radius - (1 - t_sin_2) * t_depth4);
						float t_y3 = y + t_nsin * (radius - (1 - t_sin_1) * t_depth4);
						float t_y4 = y + t_nsin * (radius - (1 - t_sin_2) * t_depth4);
						float t_bz1 = depth2 - (1 - t_cos_1) * t_height2;
						float t_bz2 = depth2 - (1 - t_cos_2) * t_height2;
						Color t_color1 = GetFillColorInRect(fill, t_x1, t_y1, t_rect);
						Color t_color2 = GetFillColorInRect(fill, t_x2, t_y2, t_rect);
						Color t_color3 = GetFillColorInRect(fill, t_x3, t_y3, t_rect);
						Color t_color4 = GetFillColorInRect(fill, t_x4, t_y4, t_rect);
						float t_u1 = NormalizeX(t_x1, t_rect);
						float t_u2 = NormalizeX(t_x2, t_rect);
						float t_u3 = NormalizeX(t_x3, t_rect);
						float t_u4 = NormalizeX(t_x4, t_rect);
						float t_v1 = NormalizeY(t_y1, t_rect);
						float t_v2 = NormalizeY(t_y2, t_rect);
						float t_v3 = NormalizeY(t_y3, t_rect);
						float t_v4 = NormalizeY(t_y4, t_rect);
						OpenGlNative.glNormal3f(t_cos * t_sin_1, t_sin * t_sin_1, t_cos_1);
						OpenGlNative.glColor4ub(t_color1.R, t_color1.G, t_color1.B, t_color1.A);
						OpenGlNative.glTexCoord2f(t_u1, t_v1);
						OpenGlNative.glVertex3f(t_x1, t_y1, t_bz1);
						OpenGlNative.glNormal3f(t_cos * t_sin_2, t_sin * t_sin_2, t_cos_2);
						OpenGlNative.glColor4ub(t_color2.R, t_color2.G, t_color2.B, t_color2.A);
						OpenGlNative.glTexCoord2f(t_u2, t_v2);
						OpenGlNative.glVertex3f(t_x2, t_y2, t_bz2);
						OpenGlNative.glNormal3f(t_ncos * t_sin_2, t_nsin * t_sin_2, t_cos_2);
						OpenGlNative.glColor4ub(t_color4.R, t_color4.G, t_color4.B, t_color4.A);
						OpenGlNative.glTexCoord2f(t_u4, t_v4);
						OpenGlNative.glVertex3f(t_x4, t_y4, t_bz2);
						OpenGlNative.glNormal3f(t_ncos * t_sin_1, t_nsin * t_sin_1, t_cos_1);
						OpenGlNative.glColor4ub(t_color3.R, t_color3.G, t_color3.B, t_color3.A);
						OpenGlNative.glTexCoord2f(t_u3, t_v3);
						OpenGlNative.glVertex3f(t_x3, t_y3, t_bz1);
					}
				}
				// The end of this step becomes the start of the next for positions, colors and
				// texture coordinates alike, so each angle's samples are taken once.
				t_angle = t_nangle;
				t_cos = t_ncos;
				t_sin = t_nsin;
				t_1_x = t_n1_x;
				t_2_x = t_n2_x;
				t_3_x = t_n3_x;
				t_4_x = t_n4_x;
				t_1_y = t_n1_y;
				t_2_y = t_n2_y;
				t_3_y = t_n3_y;
				t_4_y = t_n4_y;
				t_color_1_1 = t_ncolor_1_1;
				t_color_1_2 = t_ncolor_1_2;
				t_color_2_1 = t_ncolor_2_1;
				t_color_2_2 = t_ncolor_2_2;
				t_u_1_1 = t_nu_1_1;
				t_u_1_2 = t_nu_1_2;
				t_u_2_1 = t_nu_2_1;
				t_u_2_2 = t_nu_2_2;
				t_v_1_1 = t_nv_1_1;
				t_v_1_2 = t_nv_1_2;
				t_v_2_1 = t_nv_2_1;
				t_v_2_2 = t_nv_2_2;
			}
			// End cap at the final angle. The normal (-sin, cos) points toward larger angles, away
			// from the slice, and the vertices run in the reverse of the start cap's order so the
			// two caps face opposite ways.
			OpenGlNative.glNormal3f(-t_sin, +t_cos, 0);
			OpenGlNative.glColor4ub(t_color_1_1.R, t_color_1_1.G, t_color_1_1.B, t_color_1_1.A);
			OpenGlNative.glTexCoord2f(t_u_1_1, t_v_1_1);
			OpenGlNative.glVertex3f(t_1_x, t_1_y, t_z1);
			OpenGlNative.glVertex3f(t_1_x, t_1_y, t_z2);
			OpenGlNative.glColor4ub(t_color_1_2.R, t_color_1_2.G, t_color_1_2.B, t_color_1_2.A);
			OpenGlNative.glTexCoord2f(t_u_1_2, t_v_1_2);
			OpenGlNative.glVertex3f(t_2_x, t_2_y, t_z2);
			OpenGlNative.glVertex3f(t_2_x, t_2_y, t_z1);
			// Lower part of the end cap, with the vertex order reversed from the start cap; this
			// block is drawn only when both the lower inset and the lower height are positive.
			if ((0 < t_depth2) && (0 < t_height1))
			{
				for (t_i = 0; t_i < cornerSegments; t_i++)
				{
					double t_angle1 = t_i * 90.0 / cornerSegments;
					double t_angle2 = (t_i + 1) * 90.0 / cornerSegments;
					float t_cos1 = (float)Math.Cos(t_angle1 * Math.PI / 180);
					float t_cos2 = (float)Math.Cos(t_angle2 * Math.PI / 180);
					float t_sin1 = (float)Math.Sin(t_angle1 * Math.PI / 180);
					float t_sin2 = (float)Math.Sin(t_angle2 * Math.PI / 180);
					float t_x1 = x + t_cos * (radius - (1 - t_cos2) * t_depth2);
					float t_x2 = x + t_cos * (radius - (1 - t_cos1) * t_depth2);
					float t_y1 = y + t_sin * (radius - (1 - t_cos2) * t_depth2);
					float t_y2 = y + t_sin * (radius - (1 - t_cos1) * t_depth2);
					float t_bz1 = depth1 + (1 - t_sin2) * t_height1;
					float t_bz2 = depth1 + (1 - t_sin1) * t_height1;
					Color t_color1 = GetFillColorInRect(fill, t_x1, t_y1, t_rect);
					Color t_color2 = GetFillColorInRect(fill, t_x2, t_y2, t_rect);
					float t_u1 = NormalizeX(t_x1, t_rect);
					float t_u2 = NormalizeX(t_x2, t_rect);
					float t_v1 = NormalizeY(t_y1, t_rect);
					float t_v2 = NormalizeY(t_y2, t_rect);
					OpenGlNative.glColor4ub(t_color_1_1.R, t_color_1_1.G, t_color_1_1.B, t_color_1_1.A);
					OpenGlNative.glTexCoord2f(t_u_1_1, t_v_1_1);
					OpenGlNative.glVertex3f(t_1_x, t_1_y, t_bz1);
					OpenGlNative.glColor4ub(t_color_1_1.R, t_color_1_1.G, t_color_1_1.B, t_color_1_1.A);
					OpenGlNative.glTexCoord2f(t_u_1_1, t_v_1_1);
					OpenGlNative.glVertex3f(t_1_x, t_1_y, t_bz2);
					OpenGlNative.glColor4ub(t_color2.R, t_color2.G, t_color2.B, t_color2.A);
					OpenGlNative.glTexCoord2f(t_u2, t_v2);
					OpenGlNative.glVertex3f(t_x2, t_y2, t_bz2);
					OpenGlNative.glColor4ub(t_color1.R, t_color1.G, t_color1.B, t_color1.A);
					OpenGlNative.glTexCoord2f(t_u1, t_v1);
					OpenGlNative.glVertex3f(t_x1, t_y1, t_bz1);
				}
			}
			// Upper part of the end cap under the upper bevel curve, with the center vertices
			// again in the center color.
			if ((0 < t_depth4) || (0 < t_height2))
			{
				for (t_i = 0; t_i < cornerSegments; t_i++)
				{
					double t_angle1 = t_i * 90.0 / cornerSegments;
					double t_angle2 = (t_i + 1) * 90.0 / cornerSegments;
					float t_cos1 = (float)Math.Cos(t_angle1 * Math.PI / 180);
					float t_cos2 = (float)Math.Cos(t_angle2 * Math.PI / 180);
					float t_sin1 = (float)Math.Sin(t_angle1 * Math.PI / 180);
					float t_sin2 = (float)Math.Sin(t_angle2 * Math.PI / 180);
					float t_x1 = x + t_cos * (radius - (1 - t_cos2) * t_depth4);
					float t_x2 = x + t_cos * (radius - (1 - t_cos1) * t_depth4);
					float t_y1 = y + t_sin * (radius - (1 - t_cos2) * t_depth4);
					float t_y2 = y + t_sin * (radius - (1 - t_cos1) * t_depth4);
					float t_bz1 = depth2 - (1 - t_sin1) * t_height2;
					float t_bz2 = depth2 - (1 - t_sin2) * t_height2;
					Color t_color1 = GetFillColorInRect(fill, t_x1, t_y1, t_rect);
					Color t_color2 = GetFillColorInRect(fill, t_x2, t_y2, t_rect);
					float t_u1 = NormalizeX(t_x1, t_rect);
					float t_u2 = NormalizeX(t_x2, t_rect);
					float t_v1 = NormalizeY(t_y1, t_rect);
					float t_v2 = NormalizeY(t_y2, t_rect);
					OpenGlNative.glColor4ub(t_color_1_1.R, t_color_1_1.G, t_color_1_1.B, t_color_1_1.A);
					OpenGlNative.glTexCoord2f(t_u_1_1, t_v_1_1);
					OpenGlNative.glVertex3f(t_1_x, t_1_y, t_bz1);
					OpenGlNative.glColor4ub(t_color_1_1.R, t_color_1_1.G, t_color_1_1.B, t_color_1_1.A);
					OpenGlNative.glTexCoord2f(t_u_1_1, t_v_1_1);
					OpenGlNative.glVertex3f(t_1_x, t_1_y, t_bz2);
					OpenGlNative.glColor4ub(t_color1.R, t_color1.G, t_color1.B, t_color1.A);
					OpenGlNative.glTexCoord2f(t_u1, t_v1);
					OpenGlNative.glVertex3f(t_x1, t_y1, t_bz2);
					OpenGlNative.glColor4ub(t_color2.R, t_color2.G, t_color2.B, t_color2.A);
					OpenGlNative.glTexCoord2f(t_u2, t_v2);
					OpenGlNative.glVertex3f(t_x2, t_y2, t_bz1);
				}
			}
		}
		// Closes the single quad batch in which every face of the slice was emitted.
		OpenGlNative.glEnd();
	}
}
