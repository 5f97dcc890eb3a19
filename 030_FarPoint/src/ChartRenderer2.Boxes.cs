/*
 * Draws axis-aligned boxes for charts with immediate-mode OpenGL calls through OpenGlNative,
 * either as twelve-edge wireframes, as six flat filled faces, or as a filled box whose y1 and y2
 * ends are rounded by quarter-ellipse bevels. Each method first returns on a NoLine or NoFill
 * style, then applies the line or fill style once, and only then opens its glBegin/glEnd blocks.
 * The filled methods send a normal, a color from GetFillColorAt and a texture coordinate with each
 * vertex, so lighting, gradient and texture follow the same positions. The bevel-aware outline and
 * frame methods draw only when neither end has a bevel.
 */
using System;
using System.Drawing;

internal static partial class ChartRenderer2
{
	/// <summary>
	/// OpenGL primitive mode GL_LINES: each pair of vertices becomes one separate segment, which is
	/// why the outline methods repeat every shared corner.
	/// </summary>
	private const uint GlLines = 1;
	/// <summary>
	/// GL_TRIANGLE_STRIP: after the first two vertices, each new vertex makes a triangle with the
	/// previous two, so four vertices form one quad and each bevel loop pass adds two triangles.
	/// </summary>
	private const uint GlTriangleStrip = 5;
	/// <summary>
	/// GL_QUADS: every four consecutive vertices form one quadrilateral, so DrawFilledBox sends 24
	/// vertices for its six faces.
	/// </summary>
	private const uint GlQuads = 7;

	/// <summary>
	/// Draws the twelve edges of the box spanned by two opposite corners as 24 line vertices: four
	/// edges around the z1 face, four edges running along z, then four around the z2 face. The
	/// corners are not sorted here, because a wireframe looks the same whichever corner is lower.
	/// </summary>
	public static void DrawBoxOutline(float x1, float y1, float z1, float x2, float y2, float z2, FarPoint.Win.Chart.Line line)
	{
		// A NoLine style draws nothing and leaves the line style as it was.
		if (line is FarPoint.Win.Chart.NoLine) return;

		ApplyLineStyle(line);

		OpenGlNative.glBegin(GlLines);
		OpenGlNative.glVertex3f(x1, y1, z1); OpenGlNative.glVertex3f(x2, y1, z1);
		OpenGlNative.glVertex3f(x2, y1, z1); OpenGlNative.glVertex3f(x2, y2, z1);
		OpenGlNative.glVertex3f(x2, y2, z1); OpenGlNative.glVertex3f(x1, y2, z1);
		OpenGlNative.glVertex3f(x1, y2, z1); OpenGlNative.glVertex3f(x1, y1, z1);
		// First of the four edges parallel to the z axis. It starts at the x1,y1 corner where the
		// loop above ended.
		OpenGlNative.glVertex3f(x1, y1, z1); OpenGlNative.glVertex3f(x1, y1, z2);

		OpenGlNative.glVertex3f(x1, y2, z1); OpenGlNative.glVertex3f(x1, y2, z2);
		OpenGlNative.glVertex3f(x2, y1, z1); OpenGlNative.glVertex3f(x2, y1, z2);
		OpenGlNative.glVertex3f(x2, y2, z1); OpenGlNative.glVertex3f(x2, y2, z2);
		// Edges around the z2 face, in the same order as the z1 face above.
		OpenGlNative.glVertex3f(x1, y1, z2); OpenGlNative.glVertex3f(x2, y1, z2);
		OpenGlNative.glVertex3f(x2, y1, z2); OpenGlNative.glVertex3f(x2, y2, z2);
		OpenGlNative.glVertex3f(x2, y2, z2); OpenGlNative.glVertex3f(x1, y2, z2);
		OpenGlNative.glVertex3f(x1, y2, z2); OpenGlNative.glVertex3f(x1, y1, z2);
		OpenGlNative.glEnd();
	}

	/// <summary>
	/// Fills the box as six flat quads, each with an outward normal. Colors and texture coordinates
	/// depend only on x and y, so a face at fixed x shows only the y variation, a face at fixed y
	/// shows only the x variation, and the two z faces show all four corner samples.
	/// </summary>
	public static void DrawFilledBox(float x1, float y1, float z1, float x2, float y2, float z2, FarPoint.Win.Chart.Fill fill)
	{
		// NoFill returns before any GL state is changed.
		if (fill is FarPoint.Win.Chart.NoFill) return;

		ApplyFillStyle(fill);

		// Four corner samples. bl at (0,0) is used for x1,y1 vertices, br at (0,1) for x1,y2, tl
		// at (1,0) for x2,y1 and tr at (1,1) for x2,y2. The first GetFillColorAt argument follows
		// x and the second follows y.
		Color bl = GetFillColorAt(fill, 0.0f, 0.0f);
		Color br = GetFillColorAt(fill, 0.0f, 1.0f);
		Color tl = GetFillColorAt(fill, 1.0f, 0.0f);
		Color tr = GetFillColorAt(fill, 1.0f, 1.0f);

		// Fixed texture coordinates for the min and max sides: cl/cr for x1/x2 and ct/cb for
		// y1/y2, so the texture stretches once over the x-y extent of the box.
		float cl = 0.0f, cr = 1.0f, ct = 0.0f, cb = 1.0f;

		// Sorting each axis to x1<=x2, y1<=y2, z1<=z2 makes the fixed normals below point outward.
		// For example x1=5, x2=2 becomes x1=2, x2=5, so the -x normal lands on the face at x=2.
		// Colors and texture coordinates follow the sorted corners too.
		if (x1 > x2) { float temp; temp = x1; x1 = x2; x2 = temp; }
		if (y1 > y2) { float temp; temp = y1; y1 = y2; y2 = temp; }
		if (z1 > z2) { float temp; temp = z1; z1 = z2; z2 = temp; }

		OpenGlNative.glBegin(GlQuads);

		// x1 face. Its vertices differ only in y and z, so the colors alternate between the x1,y1
		// and x1,y2 samples.
		OpenGlNative.glNormal3f(-1.0f, 0.0f, 0.0f);
		OpenGlNative.glColor4ub(bl.R, bl.G, bl.B, bl.A); OpenGlNative.glTexCoord2f(cl, ct); OpenGlNative.glVertex3f(x1, y1, z1);
		OpenGlNative.glColor4ub(bl.R, bl.G, bl.B, bl.A); OpenGlNative.glTexCoord2f(cl, ct); OpenGlNative.glVertex3f(x1, y1, z2);
		OpenGlNative.glColor4ub(br.R, br.G, br.B, br.A); OpenGlNative.glTexCoord2f(cl, cb); OpenGlNative.glVertex3f(x1, y2, z2);
		OpenGlNative.glColor4ub(br.R, br.G, br.B, br.A); OpenGlNative.glTexCoord2f(cl, cb); OpenGlNative.glVertex3f(x1, y2, z1);

		// x2 face, using the x2 samples tl and tr.
		OpenGlNative.glNormal3f(1.0f, 0.0f, 0.0f);
		OpenGlNative.glColor4ub(tl.R, tl.G, tl.B, tl.A); OpenGlNative.glTexCoord2f(cr, ct); OpenGlNative.glVertex3f(x2, y1, z2);
		OpenGlNative.glColor4ub(tl.R, tl.G, tl.B, tl.A); OpenGlNative.glTexCoord2f(cr, ct); OpenGlNative.glVertex3f(x2, y1, z1);
		OpenGlNative.glColor4ub(tr.R, tr.G, tr.B, tr.A); OpenGlNative.glTexCoord2f(cr, cb); OpenGlNative.glVertex3f(x2, y2, z1);
		OpenGlNative.glColor4ub(tr.R, tr.G, tr.B, tr.A); OpenGlNative.glTexCoord2f(cr, cb); OpenGlNative.glVertex3f(x2, y2, z2);

		// y1 face with normal -y. All its vertices use sample row 0 and vary only in x.
		OpenGlNative.glNormal3f(0.0f, -1.0f, 0.0f);
		OpenGlNative.glColor4ub(bl.R, bl.G, bl.B, bl.A); OpenGlNative.glTexCoord2f(cl, ct); OpenGlNative.glVertex3f(x1, y1, z1);
		OpenGlNative.glColor4ub(tl.R, tl.G, tl.B, tl.A); OpenGlNative.glTexCoord2f(cr, ct); OpenGlNative.glVertex3f(x2, y1, z1);
		OpenGlNative.glColor4ub(tl.R, tl.G, tl.B, tl.A); OpenGlNative.glTexCoord2f(cr, ct); OpenGlNative.glVertex3f(x2, y1, z2);
		OpenGlNative.glColor4ub(bl.R, bl.G, bl.B, bl.A); OpenGlNative.glTexCoord2f(cl, ct); OpenGlNative.glVertex3f(x1, y1, z2);

		// y2 face with normal +y, sampled on row 1.
		OpenGlNative.glNormal3f(0.0f, 1.0f, 0.0f);
		OpenGlNative.glColor4ub(br.R, br.G, br.B, br.A); OpenGlNative.glTexCoord2f(cl, cb); OpenGlNative.glVertex3f(x1, y2, z2);
		OpenGlNative.glColor4ub(tr.R, tr.G, tr.B, tr.A); OpenGlNative.glTexCoord2f(cr, cb); OpenGlNative.glVertex3f(x2, y2, z2);
		OpenGlNative.glColor4ub(tr.R, tr.G, tr.B, tr.A); OpenGlNative.glTexCoord2f(cr, cb); OpenGlNative.glVertex3f(x2, y2, z1);
		OpenGlNative.glColor4ub(br.R, br.G, br.B, br.A); OpenGlNative.glTexCoord2f(cl, cb); OpenGlNative.glVertex3f(x1, y2, z1);

		// z1 face with normal -z, showing the full four-corner gradient.
		OpenGlNative.glNormal3f(0.0f, 0.0f, -1.0f);
		OpenGlNative.glColor4ub(tl.R, tl.G, tl.B, tl.A); OpenGlNative.glTexCoord2f(cr, ct); OpenGlNative.glVertex3f(x2, y1, z1);
		OpenGlNative.glColor4ub(bl.R, bl.G, bl.B, bl.A); OpenGlNative.glTexCoord2f(cl, ct); OpenGlNative.glVertex3f(x1, y1, z1);
		OpenGlNative.glColor4ub(br.R, br.G, br.B, br.A); OpenGlNative.glTexCoord2f(cl, cb); OpenGlNative.glVertex3f(x1, y2, z1);
		OpenGlNative.glColor4ub(tr.R, tr.G, tr.B, tr.A); OpenGlNative.glTexCoord2f(cr, cb); OpenGlNative.glVertex3f(x2, y2, z1);

		// z2 face with normal +z, with the same colors and coordinates per x-y corner as the z1
		// face.
		OpenGlNative.glNormal3f(0.0f, 0.0f, 1.0f);
		OpenGlNative.glColor4ub(bl.R, bl.G, bl.B, bl.A); OpenGlNative.glTexCoord2f(cl, ct); OpenGlNative.glVertex3f(x1, y1, z2);
		OpenGlNative.glColor4ub(tl.R, tl.G, tl.B, tl.A); OpenGlNative.glTexCoord2f(cr, ct); OpenGlNative.glVertex3f(x2, y1, z2);
		OpenGlNative.glColor4ub(tr.R, tr.G, tr.B, tr.A); OpenGlNative.glTexCoord2f(cr, cb); OpenGlNative.glVertex3f(x2, y2, z2);
		OpenGlNative.glColor4ub(br.R, br.G, br.B, br.A); OpenGlNative.glTexCoord2f(cl, cb); OpenGlNative.glVertex3f(x1, y2, z2);

		OpenGlNative.glEnd();
	}

	/// <summary>
	/// Draws the same twelve-edge wireframe as DrawBoxOutline, but only when both bevels are
	/// NoBevel. If either end has a bevel, the line style is still applied and nothing is drawn.
	/// </summary>
	public static void DrawUnbeveledBoxOutline(float x1, float y1, float z1, float x2, float y2, float z2, FarPoint.Win.Chart.Bevel frontBevel, FarPoint.Win.Chart.Bevel backBevel, FarPoint.Win.Chart.Line line)
	{
		if (line is FarPoint.Win.Chart.NoLine) return;

		ApplyLineStyle(line);

		// Both ends must be unbeveled, so one beveled end alone suppresses the whole outline. The
		// corners are used as given, without sorting.
		if (frontBevel is FarPoint.Win.Chart.NoBevel && backBevel is FarPoint.Win.Chart.NoBevel)
		{
			OpenGlNative.glBegin(GlLines);
			OpenGlNative.glVertex3f(x1, y1, z1); OpenGlNative.glVertex3f(x2, y1, z1);
			OpenGlNative.glVertex3f(x2, y1, z1); OpenGlNative.glVertex3f(x2, y2, z1);
			OpenGlNative.glVertex3f(x2, y2, z1); OpenGlNative.glVertex3f(x1, y2, z1);
			OpenGlNative.glVertex3f(x1, y2, z1); OpenGlNative.glVertex3f(x1, y1, z1);
			OpenGlNative.glVertex3f(x1, y1, z1); OpenGlNative.glVertex3f(x1, y1, z2);

			OpenGlNative.glVertex3f(x1, y2, z1); OpenGlNative.glVertex3f(x1, y2, z2);
			OpenGlNative.glVertex3f(x2, y1, z1); OpenGlNative.glVertex3f(x2, y1, z2);
			OpenGlNative.glVertex3f(x2, y2, z1); OpenGlNative.glVertex3f(x2, y2, z2);
			OpenGlNative.glVertex3f(x1, y1, z2); OpenGlNative.glVertex3f(x2, y1, z2);
			OpenGlNative.glVertex3f(x2, y1, z2); OpenGlNative.glVertex3f(x2, y2, z2);
			OpenGlNative.glVertex3f(x2, y2, z2); OpenGlNative.glVertex3f(x1, y2, z2);
			OpenGlNative.glVertex3f(x1, y2, z2); OpenGlNative.glVertex3f(x1, y1, z2);
			OpenGlNative.glEnd();
		}
	}

	/// <summary>
	/// Fills a box whose y1 and y2 ends are rounded. Four flat side walls span the straight middle,
	/// flat caps close both ends, and eight quarter-ellipse strips join each cap to each wall.
	/// frontBevel shapes the y1 end and backBevel the y2 end. Every vertex is colored by sampling
	/// at its own position within the box's x-y rectangle, and that same position is its texture
	/// coordinate.
	/// </summary>
	public static void DrawBeveledFilledBox(float x1, float y1, float z1, float x2, float y2, float z2, FarPoint.Win.Chart.Bevel frontBevel, FarPoint.Win.Chart.Bevel backBevel, FarPoint.Win.Chart.Fill fill)
	{
		if (fill is FarPoint.Win.Chart.NoFill) return;

		ApplyFillStyle(fill);

		// Corners are sorted as in DrawFilledBox. When y is flipped the bevels are swapped as
		// well, so each bevel stays with the end it was given for.
		if (x1 > x2) { float temp; temp = x1; x1 = x2; x2 = temp; }
		if (y1 > y2) { float temp; temp = y1; y1 = y2; y2 = temp; FarPoint.Win.Chart.Bevel temp2; temp2 = frontBevel; frontBevel = backBevel; backBevel = temp2; }
		if (z1 > z2) { float temp; temp = z1; z1 = z2; z2 = temp; }
		// The x-y footprint of the sorted box. NormalizeX and NormalizeY give positions relative
		// to it, which are used both for texture lookup and for color sampling.
		RectangleF rect = new RectangleF(x1, y1, x2 - x1, y2 - y1);

		// Bevel sizes are clamped so the two sides of one end cannot cross and the two ends cannot
		// overlap: the width to half the smaller of the x and z extents, the height to half the y
		// extent. For example, x 0..10, z 0..4 and y 0..20 with a front width of 3 and height of
		// 15 gives dXf = min(3, 2) = 2 and dYf = min(15, 10) = 10.
		float dXf = Math.Min(frontBevel.Width, Math.Min(x2 - x1, z2 - z1) / 2);
		float dYf = Math.Min(frontBevel.Height, (y2 - y1) / 2);
		float dXb = Math.Min(backBevel.Width, Math.Min(x2 - x1, z2 - z1) / 2);
		float dYb = Math.Min(backBevel.Height, (y2 - y1) / 2);

		// With this offset at 0, the side walls keep the full x and z extent. Only their y range,
		// yTopBack to yBottomBack, is shortened by the two bevel heights.
		float xLeftBackI = 0;
		float xLeftBack = x1 + xLeftBackI;
		float xRightBack = x2 - xLeftBackI;
		float yTopBack = y1 + dYf;
		float yBottomBack = y2 - dYb;
		float zNearBack = z1 + xLeftBackI;
		float zFarBack = z2 - xLeftBackI;
		// Edges of the y1 cap, inset by the front bevel width on every side in x and z.
		float xLeftFront = x1 + dXf;
		float xRightFront = x2 - dXf;
		float zNearFront = z1 + dXf;
		float zFarFront = z2 - dXf;
		// Edges of the y2 cap, inset by the back bevel width.
		float xLeftBeveledFront = x1 + dXb;
		float xRightBeveledFront = x2 - dXb;
		float zNearBeveledFront = z1 + dXb;
		float zFarBeveledFront = z2 - dXb;

		// Normalized positions of the wall and cap edges, used as texture coordinates and as color
		// sample points.
		float cl = 0.0f, cr = 1.0f, ct = 0.0f, cb = 1.0f;
		float cxlb = NormalizeX(xLeftBack, rect);
		float cxrb = NormalizeX(xRightBack, rect);
		float ctb = NormalizeY(yTopBack, rect);
		float cbb = NormalizeY(yBottomBack, rect);
		float cxlf = NormalizeX(xLeftFront, rect);
		float cxrf = NormalizeX(xRightFront, rect);
		float cxlbf = NormalizeX(xLeftBeveledFront, rect);
		float cxrbf = NormalizeX(xRightBeveledFront, rect);
		// Wall colors are sampled on the two wall-edge rows. The x1 and x2 walls use the fixed
		// columns cl and cr, while the z walls use the normalized x1 and x2 positions.
		Color blbb = GetFillColorAt(fill, cl, ctb);
		Color tlbb = GetFillColorAt(fill, cl, cbb);
		Color trbb = GetFillColorAt(fill, cr, ctb);
		Color brbb = GetFillColorAt(fill, cr, cbb);
		Color tltb = GetFillColorAt(fill, cxlb, ctb);
		Color brtb = GetFillColorAt(fill, cxlb, cbb);
		Color bltb = GetFillColorAt(fill, cxrb, ctb);
		Color trtb = GetFillColorAt(fill, cxrb, cbb);
		// Cap colors: the y1 cap samples row ct at its inset x edges and the y2 cap samples row
		// cb. Position in z never affects sampling.
		Color tlbf = GetFillColorAt(fill, cxlf, ct);
		Color blbf = GetFillColorAt(fill, cxrf, ct);
		Color tltbf = GetFillColorAt(fill, cxlbf, cb);
		Color brtbf = GetFillColorAt(fill, cxrbf, cb);

		// Side walls. Each strip of four vertices is one quad from yTopBack to yBottomBack; this
		// one is the x1 wall, with normal -x.
		OpenGlNative.glBegin(GlTriangleStrip);
		OpenGlNative.glNormal3f(-1.0f, 0.0f, 0.0f);
		OpenGlNative.glColor4ub(tlbb.R, tlbb.G, tlbb.B, tlbb.A); OpenGlNative.glTexCoord2f(cl, cbb); OpenGlNative.glVertex3f(x1, yBottomBack, zNearBack);
		OpenGlNative.glColor4ub(blbb.R, blbb.G, blbb.B, blbb.A); OpenGlNative.glTexCoord2f(cl, ctb); OpenGlNative.glVertex3f(x1, yTopBack, zNearBack);
		OpenGlNative.glColor4ub(tlbb.R, tlbb.G, tlbb.B, tlbb.A); OpenGlNative.glTexCoord2f(cl, cbb); OpenGlNative.glVertex3f(x1, yBottomBack, zFarBack);
		OpenGlNative.glColor4ub(blbb.R, blbb.G, blbb.B, blbb.A); OpenGlNative.glTexCoord2f(cl, ctb); OpenGlNative.glVertex3f(x1, yTopBack, zFarBack);
		OpenGlNative.glEnd();

		// z2 wall, normal +z, spanning the full x width.
		OpenGlNative.glBegin(GlTriangleStrip);
		OpenGlNative.glNormal3f(0.0f, 0.0f, 1.0f);
		OpenGlNative.glColor4ub(brtb.R, brtb.G, brtb.B, brtb.A); OpenGlNative.glTexCoord2f(cxlb, cbb); OpenGlNative.glVertex3f(xLeftBack, yBottomBack, z2);
		OpenGlNative.glColor4ub(tltb.R, tltb.G, tltb.B, tltb.A); OpenGlNative.glTexCoord2f(cxlb, ctb); OpenGlNative.glVertex3f(xLeftBack, yTopBack, z2);
		OpenGlNative.glColor4ub(trtb.R, trtb.G, trtb.B, trtb.A); OpenGlNative.glTexCoord2f(cxrb, cbb); OpenGlNative.glVertex3f(xRightBack, yBottomBack, z2);
		OpenGlNative.glColor4ub(bltb.R, bltb.G, bltb.B, bltb.A); OpenGlNative.glTexCoord2f(cxrb, ctb); OpenGlNative.glVertex3f(xRightBack, yTopBack, z2);
		OpenGlNative.glEnd();

		// x2 wall, normal +x.
		OpenGlNative.glBegin(GlTriangleStrip);
		OpenGlNative.glNormal3f(1.0f, 0.0f, 0.0f);
		OpenGlNative.glColor4ub(brbb.R, brbb.G, brbb.B, brbb.A); OpenGlNative.glTexCoord2f(cr, cbb); OpenGlNative.glVertex3f(x2, yBottomBack, zFarBack);
		OpenGlNative.glColor4ub(trbb.R, trbb.G, trbb.B, trbb.A); OpenGlNative.glTexCoord2f(cr, ctb); OpenGlNative.glVertex3f(x2, yTopBack, zFarBack);
		OpenGlNative.glColor4ub(brbb.R, brbb.G, brbb.B, brbb.A); OpenGlNative.glTexCoord2f(cr, cbb); OpenGlNative.glVertex3f(x2, yBottomBack, zNearBack);
		OpenGlNative.glColor4ub(trbb.R, trbb.G, trbb.B, trbb.A); OpenGlNative.glTexCoord2f(cr, ctb); OpenGlNative.glVertex3f(x2, yTopBack, zNearBack);
		OpenGlNative.glEnd();

		// z1 wall, normal -z.
		OpenGlNative.glBegin(GlTriangleStrip);
		OpenGlNative.glNormal3f(0.0f, 0.0f, -1.0f);
		OpenGlNative.glColor4ub(trtb.R, trtb.G, trtb.B, trtb.A); OpenGlNative.glTexCoord2f(cxrb, cbb); OpenGlNative.glVertex3f(xRightBack, yBottomBack, z1);
		OpenGlNative.glColor4ub(bltb.R, bltb.G, bltb.B, bltb.A); OpenGlNative.glTexCoord2f(cxrb, ctb); OpenGlNative.glVertex3f(xRightBack, yTopBack, z1);
		OpenGlNative.glColor4ub(brtb.R, brtb.G, brtb.B, brtb.A); OpenGlNative.glTexCoord2f(cxlb, cbb); OpenGlNative.glVertex3f(xLeftBack, yBottomBack, z1);
		OpenGlNative.glColor4ub(tltb.R, tltb.G, tltb.B, tltb.A); OpenGlNative.glTexCoord2f(cxlb, ctb); OpenGlNative.glVertex3f(xLeftBack, yTopBack, z1);
		OpenGlNative.glEnd();

		// Flat y1 cap, normal -y, inset by dXf in x and z so its edges meet where the y1 bevel
		// strips start.
		OpenGlNative.glBegin(GlTriangleStrip);
		OpenGlNative.glNormal3f(0.0f, -1.0f, 0.0f);
		OpenGlNative.glColor4ub(tlbf.R, tlbf.G, tlbf.B, tlbf.A); OpenGlNative.glTexCoord2f(cxlf, ct); OpenGlNative.glVertex3f(xLeftFront, y1, zFarFront);
		OpenGlNative.glColor4ub(tlbf.R, tlbf.G, tlbf.B, tlbf.A); OpenGlNative.glTexCoord2f(cxlf, ct); OpenGlNative.glVertex3f(xLeftFront, y1, zNearFront);
		OpenGlNative.glColor4ub(blbf.R, blbf.G, blbf.B, blbf.A); OpenGlNative.glTexCoord2f(cxrf, ct); OpenGlNative.glVertex3f(xRightFront, y1, zFarFront);
		OpenGlNative.glColor4ub(blbf.R, blbf.G, blbf.B, blbf.A); OpenGlNative.glTexCoord2f(cxrf, ct); OpenGlNative.glVertex3f(xRightFront, y1, zNearFront);
		OpenGlNative.glEnd();

		// Flat y2 cap, normal +y, inset by dXb so it meets where the y2 bevel strips end.
		OpenGlNative.glBegin(GlTriangleStrip);
		OpenGlNative.glNormal3f(0.0f, 1.0f, 0.0f);
		OpenGlNative.glColor4ub(tltbf.R, tltbf.G, tltbf.B, tltbf.A); OpenGlNative.glTexCoord2f(cxlbf, cb); OpenGlNative.glVertex3f(xLeftBeveledFront, y2, zNearBeveledFront);
		OpenGlNative.glColor4ub(tltbf.R, tltbf.G, tltbf.B, tltbf.A); OpenGlNative.glTexCoord2f(cxlbf, cb); OpenGlNative.glVertex3f(xLeftBeveledFront, y2, zFarBeveledFront);
		OpenGlNative.glColor4ub(brtbf.R, brtbf.G, brtbf.B, brtbf.A); OpenGlNative.glTexCoord2f(cxrbf, cb); OpenGlNative.glVertex3f(xRightBeveledFront, y2, zNearBeveledFront);
		OpenGlNative.glColor4ub(brtbf.R, brtbf.G, brtbf.B, brtbf.A); OpenGlNative.glTexCoord2f(cxrbf, cb); OpenGlNative.glVertex3f(xRightBeveledFront, y2, zFarBeveledFront);
		OpenGlNative.glEnd();

		// y1 bevel on the x1 side. The angle runs from 0 to a quarter turn in cornerSegments
		// steps, emitting cornerSegments + 1 vertex pairs. With cornerSegments = 4 the angles are
		// 0, 22.5, 45, 67.5 and 90 degrees, giving 8 triangles. At 0 the pair lies on the y1 cap
		// edge x = x1 + dXf, and at a quarter turn on the top of the x1 wall at y = yTopBack,
		// tracing an ellipse with radii dXf and dYf.
		OpenGlNative.glBegin(GlTriangleStrip);
		for (int i = 0; i <= cornerSegments; i++)
		{
			double angle = i * 2.0 * Math.PI / (4 * cornerSegments);
			float cos = (float)Math.Cos(angle);
			float sin = (float)Math.Sin(angle);
			// Length of the raw ellipse normal (dYf*sin, dXf*cos); dividing by it gives a unit
			// normal. At angle 0 that is (0, -1), matching the cap, and at a quarter turn (-1, 0),
			// matching the wall, so shading blends across the curve.
			float d = (float)Math.Sqrt(dXf * dXf * cos * cos + dYf * dYf * sin * sin);

			float xn = -dYf * sin / d;
			float yn = -dXf * cos / d;
			float zn = 0f;

			// x and z are inset by the same amount at every step. So this strip's z1 end is the
			// same point as the x1 end of the z1-side strip, and the two close the corner along a
			// diagonal seam.
			float nxf = x1 + dXf - dXf * sin;
			float nyf = y1 + dYf - dYf * cos;
			float nzf = z1 + dXf - dXf * sin;
			float nxnbf = x1 + dXf - dXf * sin;
			float nynbf = y1 + dYf - dYf * cos;
			float nzfbf = z2 - dXf + dXf * sin;

			float cxnf = NormalizeX(nxf, rect);
			float cynf = NormalizeY(nyf, rect);
			float cxnbf = NormalizeX(nxnbf, rect);
			float cynbf = NormalizeY(nynbf, rect);
			// Colors come from each vertex's own x-y position, so the gradient continues across
			// the curve. In this strip both vertices of a pair share x and y, so they get the same
			// color.
			Color nfar = GetFillColorAt(fill, cxnf, cynf);
			Color bnfar = GetFillColorAt(fill, cxnbf, cynbf);

			OpenGlNative.glNormal3f(xn, yn, zn);
			OpenGlNative.glColor4ub(nfar.R, nfar.G, nfar.B, nfar.A); OpenGlNative.glTexCoord2f(cxnf, cynf); OpenGlNative.glVertex3f(nxf, nyf, nzf);
			OpenGlNative.glColor4ub(bnfar.R, bnfar.G, bnfar.B, bnfar.A); OpenGlNative.glTexCoord2f(cxnbf, cynbf); OpenGlNative.glVertex3f(nxnbf, nynbf, nzfbf);
		}
		OpenGlNative.glEnd();

		// y1 bevel on the z2 side, with the normal turning from -y to +z. At each step x spans
		// from the x1-side edge to the x2-side edge.
		OpenGlNative.glBegin(GlTriangleStrip);
		for (int i = 0; i <= cornerSegments; i++)
		{
			double angle = i * 2.0 * Math.PI / (4 * cornerSegments);
			float cos = (float)Math.Cos(angle);
			float sin = (float)Math.Sin(angle);
			float d = (float)Math.Sqrt(dXf * dXf * cos * cos + dYf * dYf * sin * sin);
			float xn = 0f;
			float yn = -dXf * cos / d;
			float zn = dYf * sin / d;

			float nxf = x1 + dXf - dXf * sin;
			float nyf = y1 + dYf - dYf * cos;
			float nzf = z2 - dXf + dXf * sin;
			float nxnbf = x2 - dXf + dXf * sin;
			float nynbf = y1 + dYf - dYf * cos;
			float nzfbf = z2 - dXf + dXf * sin;

			float cxnf = NormalizeX(nxf, rect);
			float cynf = NormalizeY(nyf, rect);
			float cxnbf = NormalizeX(nxnbf, rect);
			float cynbf = NormalizeY(nynbf, rect);
			Color nfar = GetFillColorAt(fill, cxnf, cynf);
			Color bnfar = GetFillColorAt(fill, cxnbf, cynbf);

			OpenGlNative.glNormal3f(xn, yn, zn);
			OpenGlNative.glColor4ub(nfar.R, nfar.G, nfar.B, nfar.A); OpenGlNative.glTexCoord2f(cxnf, cynf); OpenGlNative.glVertex3f(nxf, nyf, nzf);
			OpenGlNative.glColor4ub(bnfar.R, bnfar.G, bnfar.B, bnfar.A); OpenGlNative.glTexCoord2f(cxnbf, cynbf); OpenGlNative.glVertex3f(nxnbf, nynbf, nzfbf);
		}
		OpenGlNative.glEnd();

		// y1 bevel on the x2 side, with the normal turning from -y to +x.
		OpenGlNative.glBegin(GlTriangleStrip);
		for (int i = 0; i <= cornerSegments; i++)
		{
			double angle = i * 2.0 * Math.PI / (4 * cornerSegments);
			float cos = (float)Math.Cos(angle);
			float sin = (float)Math.Sin(angle);
			float d = (float)Math.Sqrt(dXf * dXf * cos * cos + dYf * dYf * sin * sin);
			float xn = dYf * sin / d;
			float yn = -dXf * cos / d;
			float zn = 0f;

			float nxf = x2 - dXf + dXf * sin;
			float nyf = y1 + dYf - dYf * cos;
			float nzf = z2 - dXf + dXf * sin;
			float nxnbf = x2 - dXf + dXf * sin;
			float nynbf = y1 + dYf - dYf * cos;
			float nzbf = z1 + dXf - dXf * sin;

			float cxnf = NormalizeX(nxf, rect);
			float cynf = NormalizeY(nyf, rect);
			float cxnbf = NormalizeX(nxnbf, rect);
			float cynbf = NormalizeY(nynbf, rect);
			Color nfar = GetFillColorAt(fill, cxnf, cynf);
			Color bnfar = GetFillColorAt(fill, cxnbf, cynbf);

			OpenGlNative.glNormal3f(xn, yn, zn);
			OpenGlNative.glColor4ub(nfar.R, nfar.G, nfar.B, nfar.A); OpenGlNative.glTexCoord2f(cxnf, cynf); OpenGlNative.glVertex3f(nxf, nyf, nzf);
			OpenGlNative.glColor4ub(bnfar.R, bnfar.G, bnfar.B, bnfar.A); OpenGlNative.glTexCoord2f(cxnbf, cynbf); OpenGlNative.glVertex3f(nxnbf, nynbf, nzbf);
		}
		OpenGlNative.glEnd();

		// y1 bevel on the z1 side, with the normal turning from -y to -z. Its x1 end meets the
		// first y1 strip, closing the ring around that end.
		OpenGlNative.glBegin(GlTriangleStrip);
		for (int i = 0; i <= cornerSegments; i++)
		{
			double angle = i * 2.0 * Math.PI / (4 * cornerSegments);
			float cos = (float)Math.Cos(angle);
			float sin = (float)Math.Sin(angle);
			float d = (float)Math.Sqrt(dXf * dXf * cos * cos + dYf * dYf * sin * sin);
			float xn = 0f;
			float yn = -dXf * cos / d;
			float zn = -dYf * sin / d;

			float nxf = x2 - dXf + dXf * sin;
			float nyf = y1 + dYf - dYf * cos;
			float nzf = z1 + dXf - dXf * sin;
			float nxnbf = x1 + dXf - dXf * sin;
			float nynbf = y1 + dYf - dYf * cos;
			float nzbf = z1 + dXf - dXf * sin;

			float cxnf = NormalizeX(nxf, rect);
			float cynf = NormalizeY(nyf, rect);
			float cxnbf = NormalizeX(nxnbf, rect);
			float cynbf = NormalizeY(nynbf, rect);
			Color nfar = GetFillColorAt(fill, cxnf, cynf);
			Color bnfar = GetFillColorAt(fill, cxnbf, cynbf);

			OpenGlNative.glNormal3f(xn, yn, zn);
			OpenGlNative.glColor4ub(nfar.R, nfar.G, nfar.B, nfar.A); OpenGlNative.glTexCoord2f(cxnf, cynf); OpenGlNative.glVertex3f(nxf, nyf, nzf);
			OpenGlNative.glColor4ub(bnfar.R, bnfar.G, bnfar.B, bnfar.A); OpenGlNative.glTexCoord2f(cxnbf, cynbf); OpenGlNative.glVertex3f(nxnbf, nynbf, nzbf);
		}
		OpenGlNative.glEnd();

		// y2 bevel on the x1 side, using the back sizes dXb and dYb. Here cos and sin swap roles:
		// at angle 0 the pair lies on the bottom of the x1 wall at y = yBottomBack with normal
		// (-1, 0, 0), and at a quarter turn on the y2 cap edge x = x1 + dXb with normal (0, 1, 0).
		OpenGlNative.glBegin(GlTriangleStrip);
		for (int i = 0; i <= cornerSegments; i++)
		{
			double angle = i * 2.0 * Math.PI / (4 * cornerSegments);
			float cos = (float)Math.Cos(angle);
			float sin = (float)Math.Sin(angle);
			float d = (float)Math.Sqrt(dYb * dYb * cos * cos + dXb * dXb * sin * sin);

			float xn = -dYb * cos / d;
			float yn = dXb * sin / d;
			float zn = 0f;

			float nxf = x1 + dXb - dXb * cos;
			float nyf = y2 - dYb + dYb * sin;
			float nzf = z1 + dXb - dXb * cos;
			float nxnbf = x1 + dXb - dXb * cos;
			float nynbf = y2 - dYb + dYb * sin;
			float nzfbf = z2 - dXb + dXb * cos;

			float cxnf = NormalizeX(nxf, rect);
			float cynf = NormalizeY(nyf, rect);
			float cxnbf = NormalizeX(nxnbf, rect);
			float cynbf = NormalizeY(nynbf, rect);
			Color nfar = GetFillColorAt(fill, cxnf, cynf);
			Color bnfar = GetFillColorAt(fill, cxnbf, cynbf);

			OpenGlNative.glNormal3f(xn, yn, zn);
			OpenGlNative.glColor4ub(nfar.R, nfar.G, nfar.B, nfar.A); OpenGlNative.glTexCoord2f(cxnf, cynf); OpenGlNative.glVertex3f(nxf, nyf, nzf);
			OpenGlNative.glColor4ub(bnfar.R, bnfar.G, bnfar.B, bnfar.A); OpenGlNative.glTexCoord2f(cxnbf, cynbf); OpenGlNative.glVertex3f(nxnbf, nynbf, nzfbf);
		}
		OpenGlNative.glEnd();

		// y2 bevel on the z2 side, with the normal turning from +z to +y.
		OpenGlNative.glBegin(GlTriangleStrip);
		for (int i = 0; i <= cornerSegments; i++)
		{
			double angle = i * 2.0 * Math.PI / (4 * cornerSegments);
			float cos = (float)Math.Cos(angle);
			float sin = (float)Math.Sin(angle);
			float d = (float)Math.Sqrt(dXb * dXb * sin * sin + dYb * dYb * cos * cos);

			float xn = 0f;
			float yn = dXb * sin / d;
			float zn = dYb * cos / d;

			float nxf = x1 + dXb - dXb * cos;
			float nyf = y2 - dYb + dYb * sin;
			float nzf = z2 - dXb + dXb * cos;
			float nxnbf = x2 - dXb + dXb * cos;
			float nynbf = y2 - dYb + dYb * sin;
			float nzfbf = z2 - dXb + dXb * cos;

			float cxnf = NormalizeX(nxf, rect);
			float cynf = NormalizeY(nyf, rect);
			float cxnbf = NormalizeX(nxnbf, rect);
			float cynbf = NormalizeY(nynbf, rect);
			Color nfar = GetFillColorAt(fill, cxnf, cynf);
			Color bnfar = GetFillColorAt(fill, cxnbf, cynbf);

			OpenGlNative.glNormal3f(xn, yn, zn);
			OpenGlNative.glColor4ub(nfar.R, nfar.G, nfar.B, nfar.A); OpenGlNative.glTexCoord2f(cxnf, cynf); OpenGlNative.glVertex3f(nxf, nyf, nzf);
			OpenGlNative.glColor4ub(bnfar.R, bnfar.G, bnfar.B, bnfar.A); OpenGlNative.glTexCoord2f(cxnbf, cynbf); OpenGlNative.glVertex3f(nxnbf, nynbf, nzfbf);
		}
		OpenGlNative.glEnd();

		// y2 bevel on the x2 side, with the normal turning from +x to +y.
		OpenGlNative.glBegin(GlTriangleStrip);
		for (int i = 0; i <= cornerSegments; i++)
		{
			double angle = i * 2.0 * Math.PI / (4 * cornerSegments);
			float cos = (float)Math.Cos(angle);
			float sin = (float)Math.Sin(angle);
			float d = (float)Math.Sqrt(dYb * dYb * cos * cos + dXb * dXb * sin * sin);

			float xn = dYb * cos / d;
			float yn = dXb * sin / d;
			float zn = 0f;

			float nxf = x2 - dXb + dXb * cos;
			float nyf = y2 - dYb + dYb * sin;
			float nzf = z2 - dXb + dXb * cos;
			float nxnbf = x2 - dXb + dXb * cos;
			float nynbf = y2 - dYb + dYb * sin;
			float nzbf = z1 + dXb - dXb * cos;

			float cxnf = NormalizeX(nxf, rect);
			float cynf = NormalizeY(nyf, rect);
			float cxnbf = NormalizeX(nxnbf, rect);
			float cynbf = NormalizeY(nynbf, rect);
			Color nfar = GetFillColorAt(fill, cxnf, cynf);
			Color bnfar = GetFillColorAt(fill, cxnbf, cynbf);

			OpenGlNative.glNormal3f(xn, yn, zn);
			OpenGlNative.glColor4ub(nfar.R, nfar.G, nfar.B, nfar.A); OpenGlNative.glTexCoord2f(cxnf, cynf); OpenGlNative.glVertex3f(nxf, nyf, nzf);
			OpenGlNative.glColor4ub(bnfar.R, bnfar.G, bnfar.B, bnfar.A); OpenGlNative.glTexCoord2f(cxnbf, cynbf); OpenGlNative.glVertex3f(nxnbf, nynbf, nzbf);
		}
		OpenGlNative.glEnd();

		// y2 bevel on the z1 side, with the normal turning from -z to +y; this is the last of the
		// eight bevel strips.
		OpenGlNative.glBegin(GlTriangleStrip);
		for (int i = 0; i <= cornerSegments; i++)
		{
			double angle = i * 2.0 * Math.PI / (4 * cornerSegments);
			float cos = (float)Math.Cos(angle);
			float sin = (float)Math.Sin(angle);
			float d = (float)Math.Sqrt(dYb * dYb * cos * cos + dXb * dXb * sin * sin);

			float xn = 0f;
			float yn = dXb * sin / d;
			float zn = -dYb * cos / d;

			float nxf = x2 - dXb + dXb * cos;
			float nyf = y2 - dYb + dYb * sin;
			float nzf = z1 + dXb - dXb * cos;
			float nxnbf = x1 + dXb - dXb * cos;
			float nynbf = y2 - dYb + dYb * sin;
			float nzbf = z1 + dXb - dXb * cos;

			float cxnf = NormalizeX(nxf, rect);
			float cynf = NormalizeY(nyf, rect);
			float cxnbf = NormalizeX(nxnbf, rect);
			float cynbf = NormalizeY(nynbf, rect);
			Color nfar = GetFillColorAt(fill, cxnf, cynf);
			Color bnfar = GetFillColorAt(fill, cxnbf, cynbf);

			OpenGlNative.glNormal3f(xn, yn, zn);
			OpenGlNative.glColor4ub(nfar.R, nfar.G, nfar.B, nfar.A); OpenGlNative.glTexCoord2f(cxnf, cynf); OpenGlNative.glVertex3f(nxf, nyf, nzf);
			OpenGlNative.glColor4ub(bnfar.R, bnfar.G, bnfar.B, bnfar.A); OpenGlNative.glTexCoord2f(cxnbf, cynbf); OpenGlNative.glVertex3f(nxnbf, nynbf, nzbf);
		}
		OpenGlNative.glEnd();
	}

	/// <summary>
	/// Same wireframe and same both-NoBevel condition as DrawUnbeveledBoxOutline. With a bevel on
	/// either end, only the line style is applied and nothing is drawn.
	/// </summary>
	public static void DrawUnbeveledBoxFrame(float x1, float y1, float z1, float x2, float y2, float z2, FarPoint.Win.Chart.Bevel frontBevel, FarPoint.Win.Chart.Bevel backBevel, FarPoint.Win.Chart.Line line)
	{
		if (line is FarPoint.Win.Chart.NoLine) return;

		ApplyLineStyle(line);

		if (frontBevel is FarPoint.Win.Chart.NoBevel && backBevel is FarPoint.Win.Chart.NoBevel)
		{
			OpenGlNative.glBegin(GlLines);
			OpenGlNative.glVertex3f(x1, y1, z1); OpenGlNative.glVertex3f(x2, y1, z1);
			OpenGlNative.glVertex3f(x2, y1, z1); OpenGlNative.glVertex3f(x2, y2, z1);
			OpenGlNative.glVertex3f(x2, y2, z1); OpenGlNative.glVertex3f(x1, y2, z1);
			OpenGlNative.glVertex3f(x1, y2, z1); OpenGlNative.glVertex3f(x1, y1, z1);
			OpenGlNative.glVertex3f(x1, y1, z1); OpenGlNative.glVertex3f(x1, y1, z2);

			OpenGlNative.glVertex3f(x1, y2, z1); OpenGlNative.glVertex3f(x1, y2, z2);
			OpenGlNative.glVertex3f(x2, y1, z1); OpenGlNative.glVertex3f(x2, y1, z2);
			OpenGlNative.glVertex3f(x2, y2, z1); OpenGlNative.glVertex3f(x2, y2, z2);
			OpenGlNative.glVertex3f(x1, y1, z2); OpenGlNative.glVertex3f(x2, y1, z2);
			OpenGlNative.glVertex3f(x2, y1, z2); OpenGlNative.glVertex3f(x2, y2, z2);
			OpenGlNative.glVertex3f(x2, y2, z2); OpenGlNative.glVertex3f(x1, y2, z2);
			OpenGlNative.glVertex3f(x1, y2, z2); OpenGlNative.glVertex3f(x1, y1, z2);
			OpenGlNative.glEnd();
		}
	}
}
