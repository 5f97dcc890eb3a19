/*
 * Builds OpenGL geometry for chart shapes through immediate-mode glBegin/glEnd calls: a box whose
 * two ends along x are scaled about the centre, cylinders along y or x with optional
 * quarter-ellipse rounded ends, and line outlines of cylinder end rings. Each drawing method first
 * orders every low/high coordinate pair, swapping any per-end scale or bevel along with it. Filled
 * shapes call ApplyFillStyle once and then send a colour, texture coordinate and normal with each
 * vertex. Colours and texture coordinates come from GetFillColorAt, or from GetFillColorInRect and
 * NormalizeX/NormalizeY against an x/y rectangle. Outline methods call ApplyLineStyle before
 * emitting vertices.
 */
using System;
using System.Drawing;
using FarPoint.Win.Chart;

internal static partial class ChartRenderer2
{
	const int DefaultSegments = 48; //the number of segments around an ellipse


	/// <summary>
	/// These values are the standard OpenGL primitive modes passed to glBegin: GL_LINES,
	/// GL_LINE_LOOP, GL_TRIANGLE_STRIP, GL_TRIANGLE_FAN and GL_QUADS.
	/// </summary>
	const uint PrimitiveLines = 1;
	const uint PrimitiveLineLoop = 2;
	const uint PrimitiveTriangleStrip = 5;
	const uint PrimitiveTriangleFan = 6;
	const uint PrimitiveQuads = 7;

	#region Bevel

	//axis aligned box along x, the low end scaled by cx and the high end scaled by cy
	public static void DrawBlock(float xl, float yl, float zl, float xh, float yh, float zh, float cx, float cy, Fill fill)
	{
		// The fill style is applied before the scale check, so a block with both scales at or
		// below zero applies the style but emits no vertices.
		if(fill is NoFill) return;
		ApplyFillStyle(fill);
		
		if(cx<=0 && cy<=0) return;
		// Swapping x also swaps cx and cy, so each scale stays with the end it belongs to after xl
		// becomes the smaller coordinate.
		if(xl>xh) {float t=xl; xl=xh; xh=t; t=cx; cx=cy; cy=t;}
		if(yl>yh) {float t=yl; yl=yh; yh=t;}
		if(zl>zh) {float t=zl; zl=zh; zh=t;}

		// The narrower end samples a centred part of the fill's second axis, and the wider end
		// samples all of it. For example, cx=0.5 and cy=1 give c0 at 0.25 and c1 at 0.75 on the
		// low end, and c2 at 0 and c3 at 1 on the high end. The first argument is 0 for the low x
		// end and 1 for the high x end.
		Color c0 = GetFillColorAt(fill, 0, cx<cy ? 0.5f-0.5f*(cx/cy) : 0);
		Color c1 = GetFillColorAt(fill, 0, cx<cy ? 0.5f+0.5f*(cx/cy) : 1);
		Color c2 = GetFillColorAt(fill, 1, cx<cy ? 0       : 0.5f-0.5f*(cy/cx));
		Color c3 = GetFillColorAt(fill, 1, cx<cy ? 1       : 0.5f+0.5f*(cy/cx));

		// The texture coordinates use the same ratios as the colours, so a texture narrows with
		// the geometry instead of being squeezed into the smaller end.
		float tl0=0, tl1=1; //u-coord for the texture along the length
		float tw0= cx<cy ? 0.5f-0.5f*(cx/cy) : 0; //v-coord for the texture at the low end
		float tw1= cx<cy ? 0.5f+0.5f*(cx/cy) : 1;
		float th0= cx<cy ? 0         : 0.5f-0.5f*(cy/cx); //v-coord for the texture at the high end
		float th1= cx<cy ? 1         : 0.5f+0.5f*(cy/cx);

		float yc=(yl+yh)/2;
		// Each end's y and z ranges shrink toward the centre by that end's scale. For example,
		// yl=0, yh=2 and cx=0.5 give yc=1, ly0=0.5 and ly1=1.5, while cy=1 keeps hy0=0 and hy1=2.
		float ly0=yc+cx*(yl-yc), ly1=yc+cx*(yh-yc);
		float hy0=yc+cy*(yl-yc), hy1=yc+cy*(yh-yc);
		float zc=(zl+zh)/2;
		float lz0=zc+cx*(zl-zc), lz1=zc+cx*(zh-zc);
		float hz0=zc+cy*(zl-zc), hz1=zc+cy*(zh-zc);
		// The side normals tilt with the taper. For the +y face, the edge runs from (xl,ly1) to
		// (xh,hy1), and because hy1-ly1 equals -(hy0-ly0), the outward perpendicular is (hy0-ly0,
		// xh-xl) divided by its length. The -y face flips the y part, and the z faces repeat this
		// with the z extents.
		float nln=(float)Math.Sqrt((xh-xl)*(xh-xl)+(hy0-ly0)*(hy0-ly0));
		float nlxy=(hy0-ly0)/nln;
		float nlz=(xh-xl)/nln;
		float nwn=(float)Math.Sqrt((xh-xl)*(xh-xl)+(hz0-lz0)*(hz0-lz0));
		float nwyz=(hz0-lz0)/nwn;
		float nwx=(xh-xl)/nwn;

		// All faces go into one GL_QUADS batch. The four sides come first in the order +y, +z, -y,
		// -z. Each side has two vertices at xl with low-end colours and two at xh with high-end
		// colours.
		OpenGlNative.glBegin(PrimitiveQuads);
		//4 sides along the length
		OpenGlNative.glNormal3f(nlxy, nlz, 0);
		OpenGlNative.glColor4ub(c1.R, c1.G, c1.B, c1.A); OpenGlNative.glTexCoord2f(tl0, tw1); OpenGlNative.glVertex3f(xl, ly1, lz0);
		OpenGlNative.glColor4ub(c1.R, c1.G, c1.B, c1.A); OpenGlNative.glTexCoord2f(tl0, tw1); OpenGlNative.glVertex3f(xl, ly1, lz1);
		OpenGlNative.glColor4ub(c3.R, c3.G, c3.B, c3.A); OpenGlNative.glTexCoord2f(tl1, th1); OpenGlNative.glVertex3f(xh, hy1, hz1);
		OpenGlNative.glColor4ub(c3.R, c3.G, c3.B, c3.A); OpenGlNative.glTexCoord2f(tl1, th1); OpenGlNative.glVertex3f(xh, hy1, hz0);

		OpenGlNative.glNormal3f(nwyz, 0, nwx);
		OpenGlNative.glColor4ub(c1.R, c1.G, c1.B, c1.A); OpenGlNative.glTexCoord2f(tl0, tw1); OpenGlNative.glVertex3f(xl, ly1, lz1);
		OpenGlNative.glColor4ub(c0.R, c0.G, c0.B, c0.A); OpenGlNative.glTexCoord2f(tl0, tw0); OpenGlNative.glVertex3f(xl, ly0, lz1);	
		OpenGlNative.glColor4ub(c2.R, c2.G, c2.B, c2.A); OpenGlNative.glTexCoord2f(tl1, th0); OpenGlNative.glVertex3f(xh, hy0, hz1);	
		OpenGlNative.glColor4ub(c3.R, c3.G, c3.B, c3.A); OpenGlNative.glTexCoord2f(tl1, th1); OpenGlNative.glVertex3f(xh, hy1, hz1);

		OpenGlNative.glNormal3f(nlxy, -nlz, 0);
		OpenGlNative.glColor4ub(c0.R, c0.G, c0.B, c0.A); OpenGlNative.glTexCoord2f(tl0, tw0); OpenGlNative.glVertex3f(xl, ly0, lz1);
		OpenGlNative.glColor4ub(c0.R, c0.G, c0.B, c0.A); OpenGlNative.glTexCoord2f(tl0, tw0); OpenGlNative.glVertex3f(xl, ly0, lz0);
		OpenGlNative.glColor4ub(c2.R, c2.G, c2.B, c2.A); OpenGlNative.glTexCoord2f(tl1, th0); OpenGlNative.glVertex3f(xh, hy0, hz0);
		OpenGlNative.glColor4ub(c2.R, c2.G, c2.B, c2.A); OpenGlNative.glTexCoord2f(tl1, th0); OpenGlNative.glVertex3f(xh, hy0, hz1);

		OpenGlNative.glNormal3f(nwyz, 0, -nwx);
		OpenGlNative.glColor4ub(c0.R, c0.G, c0.B, c0.A); OpenGlNative.glTexCoord2f(tl0, tw0); OpenGlNative.glVertex3f(xl, ly0, lz0);					
		OpenGlNative.glColor4ub(c1.R, c1.G, c1.B, c1.A); OpenGlNative.glTexCoord2f(tl0, tw1); OpenGlNative.glVertex3f(xl, ly1, lz0);	
		OpenGlNative.glColor4ub(c3.R, c3.G, c3.B, c3.A); OpenGlNative.glTexCoord2f(tl1, th1); OpenGlNative.glVertex3f(xh, hy1, hz0);	
		OpenGlNative.glColor4ub(c2.R, c2.G, c2.B, c2.A); OpenGlNative.glTexCoord2f(tl1, th0); OpenGlNative.glVertex3f(xh, hy0, hz0);	
		// An end cap is drawn only when its scale is positive; a zero scale collapses that end's
		// rectangle to a point, leaving nothing to fill.
		if(cx>0)
		{
			//sides left-right
			OpenGlNative.glNormal3f(-1, 0, 0);
			OpenGlNative.glColor4ub(c0.R, c0.G, c0.B, c0.A); OpenGlNative.glTexCoord2f(tl0, tw0); OpenGlNative.glVertex3f(xl, ly0, lz0);
			OpenGlNative.glColor4ub(c0.R, c0.G, c0.B, c0.A); OpenGlNative.glTexCoord2f(tl0, tw0); OpenGlNative.glVertex3f(xl, ly0, lz1);
			OpenGlNative.glColor4ub(c1.R, c1.G, c1.B, c1.A); OpenGlNative.glTexCoord2f(tl0, tw1); OpenGlNative.glVertex3f(xl, ly1, lz1);					
			OpenGlNative.glColor4ub(c1.R, c1.G, c1.B, c1.A); OpenGlNative.glTexCoord2f(tl0, tw1); OpenGlNative.glVertex3f(xl, ly1, lz0);
		}
		if(cy>0)
		{
			OpenGlNative.glNormal3f(1, 0, 0);
			OpenGlNative.glColor4ub(c2.R, c2.G, c2.B, c2.A); OpenGlNative.glTexCoord2f(tl1, th0); OpenGlNative.glVertex3f(xh, hy0, hz0);	
			OpenGlNative.glColor4ub(c3.R, c3.G, c3.B, c3.A); OpenGlNative.glTexCoord2f(tl1, th1); OpenGlNative.glVertex3f(xh, hy1, hz0);
			OpenGlNative.glColor4ub(c3.R, c3.G, c3.B, c3.A); OpenGlNative.glTexCoord2f(tl1, th1); OpenGlNative.glVertex3f(xh, hy1, hz1);
			OpenGlNative.glColor4ub(c2.R, c2.G, c2.B, c2.A); OpenGlNative.glTexCoord2f(tl1, th0); OpenGlNative.glVertex3f(xh, hy0, hz1);	
		}
		
		OpenGlNative.glEnd();
	}

	//outlines of the flat ends of an elliptic cylinder along y
	public static void DrawCylinderEdgesY(float xl, float yl, float zl, float xh, float yh, float zh, Bevel bzl, Bevel bzh, Line line)
	{
		if(line is NoLine) return;
		if(xl>xh) {float t=xl; xl=xh; xh=t;}
		// Swapping y also swaps the two bevels, so the outline test follows each end's own bevel
		// after reordering.
		if(yl>yh) {float t=yl; yl=yh; yh=t; Bevel bv=bzl; bzl=bzh; bzh=bv;}
		if(zl>zh) {float t=zl; zl=zh; zh=t;}

		// Centre and semi-axes of the ellipse in the x/z plane, shared by both rings.
		float cx = (xl+xh)/2;
		float cz = (zl+zh)/2;
		float a = (xh-xl)/2;
		float b = (zh-zl)/2;

		ApplyLineStyle(line);
		// A ring is outlined only for an end whose bevel is NoBevel; any other bevel type gets no
		// outline here.
		if(bzl is NoBevel)
		{
			OpenGlNative.glBegin(PrimitiveLineLoop);
			// The index runs to DefaultSegments inclusive, so 49 vertices are sent and the last
			// lands on the first point. GL_LINE_LOOP also closes the loop by itself.
			for(int i=0;i<=DefaultSegments;i++)
			{
				double t = i*2*Math.PI/DefaultSegments;				
				float nx = (float)Math.Cos(t);
				float nz = (float)Math.Sin(t);
				float x = cx+a*nx;
				float z = cz-b*nz;
				OpenGlNative.glVertex3f(x, yl, z);
			}
			OpenGlNative.glEnd();
		}
		if(bzh is NoBevel)
		{
			OpenGlNative.glBegin(PrimitiveLineLoop);
			for(int i=0;i<=DefaultSegments;i++)
			{
				double t = i*2*Math.PI/DefaultSegments;				
				float nx = (float)Math.Cos(t);
				float nz = (float)Math.Sin(t);
				float x = cx+a*nx;
				float z = cz-b*nz;
				OpenGlNative.glVertex3f(x, yh, z);
			}
			OpenGlNative.glEnd();
		}
	}


	//axis aligned rounded ends bevel
	public static void DrawRoundedCylinderY(float xl, float yl, float zl, float xh, float yh, float zh, Bevel byl, Bevel byh, Fill fill)
	{
		if(fill is NoFill) return;
		ApplyFillStyle(fill);

		if(xl>xh) {float t=xl; xl=xh; xh=t;}
		if(yl>yh) {float t=yl; yl=yh; yh=t; Bevel bv=byl; byl=byh; byh=bv;}
		if(zl>zh) {float t=zl; zl=zh; zh=t;}

		// The colour and texture rectangle spans only x and y, so every colour lookup and texture
		// coordinate below depends on x and y and ignores z.
		RectangleF r=new RectangleF(xl,yl,xh-xl,yh-yl);

		// Bevel sizes are clamped so the two ends cannot overlap or pass the axis. For example,
		// with x in 0..4, z in 0..2, y in 0..10, Width=3 and Height=8, this gives bhl=min(3,
		// min(4,2)/2)=1 and bvl=min(8, 10/2)=5.
		float bhl = Math.Min(byl.Width, Math.Min(xh-xl, zh-zl)/2);
		float bvl = Math.Min(byl.Height, (yh-yl)/2);
		float bhh = Math.Min(byh.Width, Math.Min(xh-xl, zh-zl)/2);
		float bvh = Math.Min(byh.Height, (yh-yl)/2);
		float xc = (xl+xh)/2;
		float zc = (zl+zh)/2;
		float a = (xh-xl)/2;
		float b = (zh-zl)/2;
		// The fan centres take the fill colour at the middle of the first axis, at the low (0) and
		// high (1) end of the second.
		Color cLow = GetFillColorAt(fill, 0.5f, 0);
		Color cHigh = GetFillColorAt(fill, 0.5f, 1);
		float tMid = 0.5f;
		float tLow = 0;
		float tHigh = 1;

		//low end
		OpenGlNative.glBegin(PrimitiveTriangleFan);
		OpenGlNative.glNormal3f(0, -1, 0);
		OpenGlNative.glColor4ub(cLow.R,cLow.G,cLow.B,cLow.A); OpenGlNative.glTexCoord2f(tMid,tLow); OpenGlNative.glVertex3f(xc, yl, zc);
		// The cap ring is inset by the bevel width on both semi-axes so it meets the inner edge of
		// the rounded bevel. The angle runs backwards here, which winds the low fan opposite to
		// the high fan, to match its -y normal.
		for(int i=0;i<=DefaultSegments;i++)
		{
			double t = (DefaultSegments-i)*2*Math.PI/DefaultSegments;
			float nx = (float)Math.Cos(t);
			float nz = (float)Math.Sin(t);
			float x = xc+(a-bhl)*nx;
			float z = zc-(b-bhl)*nz;
			Color c = GetFillColorInRect(fill, x, yl, r);
			float th = NormalizeX(x,r);
			OpenGlNative.glColor4ub(c.R,c.G,c.B,c.A); OpenGlNative.glTexCoord2f(th,tLow); OpenGlNative.glVertex3f(x, yl, z);
		}
		OpenGlNative.glEnd();
		//high end
		OpenGlNative.glBegin(PrimitiveTriangleFan);
		OpenGlNative.glNormal3f(0, 1, 0);
		OpenGlNative.glColor4ub(cHigh.R,cHigh.G,cHigh.B,cHigh.A); OpenGlNative.glTexCoord2f(tMid,tHigh); OpenGlNative.glVertex3f(xc, yh, zc);
		// The high cap runs the angle forward, giving the winding that matches its +y normal.
		for(int i=0;i<=DefaultSegments;i++)
		{
			double t = i*2*Math.PI/DefaultSegments;
			float nx = (float)Math.Cos(t);
			float nz = (float)Math.Sin(t);
			float x = xc+(a-bhh)*nx;
			float z = zc-(b-bhh)*nz;
			Color c = GetFillColorInRect(fill, x, yh, r);
			float th = NormalizeX(x,r);
			OpenGlNative.glColor4ub(c.R,c.G,c.B,c.A); OpenGlNative.glTexCoord2f(th,tHigh); OpenGlNative.glVertex3f(x, yh, z);
		}
		OpenGlNative.glEnd();


		// The low rounded end is a quarter ellipse with horizontal semi-axis bhl and vertical
		// semi-axis bvl, swept around the cylinder. Each of the cornerSegments sectors is its own
		// triangle strip between two arc angles.
		if(byl is CircleBevel)
		{
			for(int g=0;g<cornerSegments;g++)
			{
				//sectors: separate parameter for each sector
				double t0 = (3*cornerSegments+g)*2*Math.PI/(4*cornerSegments);
				double t1 = (3*cornerSegments+(g+1))*2*Math.PI/(4*cornerSegments);
				float scvl0=(float)Math.Cos(t0), scvl1=(float)Math.Cos(t1);
				float sch0=(float)Math.Sin(t0),  sch1=(float)Math.Sin(t1);

				OpenGlNative.glBegin(PrimitiveTriangleStrip);
				for(int i=0;i<=DefaultSegments;i++)
				{
					double t = i/(double)DefaultSegments*2*Math.PI;
					float thnx = (float)Math.Cos(t);
					float thnz = (float)Math.Sin(t);
					float x0 = xc+(a-bhl+bhl*scvl0)*thnx;
					float x1 = xc+(a-bhl+bhl*scvl1)*thnx;
					float y0 = yl+bvl+bvl*sch0;
					float y1 = yl+bvl+bvl*sch1;
					float z0 = zc-(b-bhl+bhl*scvl0)*thnz;
					float z1 = zc-(b-bhl+bhl*scvl1)*thnz;
					// (tnx,tnz) is the unit outward normal of the x/z ellipse at angle t. It is
					// combined with the arc normal of the bevel ellipse, which is proportional to
					// (cos/bhl, sin/bvl) or equivalently (bvl·cos, bhl·sin), and the result is
					// then normalized for each of the two arc angles.
					float tnx = b*thnx;
					float tnz = -a*thnz;
					float n = (float)Math.Sqrt(tnx*tnx+tnz*tnz);
					tnx/=n;
					tnz/=n;
					float nx0=bvl*tnx*scvl0, nx1=bvl*tnx*scvl1;
					float ny0=bhl*1*sch0,    ny1=bhl*1*sch1;
					float nz0=bvl*tnz*scvl0, nz1=bvl*tnz*scvl1;
					float nf = (float)Math.Sqrt(nx0*nx0+ny0*ny0+nz0*nz0);
					float nc = (float)Math.Sqrt(nx1*nx1+ny1*ny1+nz1*nz1);
					nx0/=nf;
					nx1/=nc;
					ny0/=nf;
					ny1/=nc;
					nz0/=nf;
					nz1/=nc;

					Color c0 = GetFillColorInRect(fill, x0, y0, r);
					Color c1 = GetFillColorInRect(fill, x1, y1, r);
					float th0 = NormalizeX(x0, r);
					float th1 = NormalizeX(x1, r);
					float tl0 = NormalizeY(y0, r);
					float tl1 = NormalizeY(y1, r);

					//outer
					OpenGlNative.glNormal3f(nx1, ny1, nz1);
					// For each angle, the upper-arc vertex is sent before the lower-arc vertex, so
					// consecutive pairs form the strip's quads.
					OpenGlNative.glColor4ub(c1.R,c1.G,c1.B,c1.A); OpenGlNative.glTexCoord2f(th1, tl1); OpenGlNative.glVertex3f(x1, y1, z1);
					OpenGlNative.glNormal3f(nx0, ny0, nz0);
					OpenGlNative.glColor4ub(c0.R,c0.G,c0.B,c0.A); OpenGlNative.glTexCoord2f(th0, tl0); OpenGlNative.glVertex3f(x0, y0, z0);					
				}
				OpenGlNative.glEnd();
			}			
		}

		// The high rounded end uses 0° to 90°. It starts at y=yh-bvh with the full radius and ends
		// at y=yh with radius a-bhh, which matches the high cap ring.
		if(byh is CircleBevel)
		{
			for(int g=0;g<cornerSegments;g++)
			{
				//sectors: separate parameter for each sector
				double t0 = (g+0)*2*Math.PI/(4*cornerSegments);
				double t1 = (g+1)*2*Math.PI/(4*cornerSegments);
				float scvl0=(float)Math.Cos(t0), scvl1=(float)Math.Cos(t1);
				float sch0=(float)Math.Sin(t0),  sch1=(float)Math.Sin(t1);

				OpenGlNative.glBegin(PrimitiveTriangleStrip);
				for(int i=0;i<=DefaultSegments;i++)
				{
					double t = i/(double)DefaultSegments*2*Math.PI;
					float thnx = (float)Math.Cos(t);
					float thnz = (float)Math.Sin(t);
					float x0 = xc+(a-bhh+bhh*scvl0)*thnx;
					float x1 = xc+(a-bhh+bhh*scvl1)*thnx;
					float y0 = yh-bvh+bvh*sch0;
					float y1 = yh-bvh+bvh*sch1;
					float z0 = zc-(b-bhh+bhh*scvl0)*thnz;
					float z1 = zc-(b-bhh+bhh*scvl1)*thnz;
					float tnx = b*thnx;
					float tnz = -a*thnz;
					float n = (float)Math.Sqrt(tnx*tnx+tnz*tnz);
					tnx/=n;
					tnz/=n;
					float nx0=bvh*tnx*scvl0, nx1=bvh*tnx*scvl1;
					float ny0=bhh*1*sch0,    ny1=bhh*1*sch1;
					float nz0=bvh*tnz*scvl0, nz1=bvh*tnz*scvl1;
					float nf = (float)Math.Sqrt(nx0*nx0+ny0*ny0+nz0*nz0);
					float nc = (float)Math.Sqrt(nx1*nx1+ny1*ny1+nz1*nz1);
					nx0/=nf;
					nx1/=nc;
					ny0/=nf;
					ny1/=nc;
					nz0/=nf;
					nz1/=nc;

					Color c0 = GetFillColorInRect(fill, x0, y0, r);
					Color c1 = GetFillColorInRect(fill, x1, y1, r);
					float th0 = NormalizeX(x0, r);
					float th1 = NormalizeX(x1, r);
					float tl0 = NormalizeY(y0, r);
					float tl1 = NormalizeY(y1, r);

					//outer
					OpenGlNative.glNormal3f(nx1, ny1, nz1);
					OpenGlNative.glColor4ub(c1.R,c1.G,c1.B,c1.A); OpenGlNative.glTexCoord2f(th1, tl1); OpenGlNative.glVertex3f(x1, y1, z1);
					OpenGlNative.glNormal3f(nx0, ny0, nz0);
					OpenGlNative.glColor4ub(c0.R,c0.G,c0.B,c0.A); OpenGlNative.glTexCoord2f(th0, tl0); OpenGlNative.glVertex3f(x0, y0, z0);										
				}
				OpenGlNative.glEnd();
			}			
		}

		// The side wall runs between yl+bvl and yh-bvh, where the bevel arcs end at the full
		// radius, and reuses the same ellipse normals with no y component.
		OpenGlNative.glBegin(PrimitiveTriangleStrip);
		for(int i=0;i<=DefaultSegments;i++)
		{
			double t = i*2*Math.PI/DefaultSegments;			
			float nx = (float)Math.Cos(t);
			float nz = (float)Math.Sin(t);
			float x = xc+a*nx;
			float z = zc-b*nz;
			//cylindrial parameterization of the surface: (xc+a*cos(t),y, zc-b*sin(t)), tangent along z: (-a sin(t), 0, -b cos(t)), tangent along y=(0,1,0), normal = (b cos(t), 0, -a sin(t))
			//c0 at the low end and c1 at the high end
			float tx = b*nx;
			float tz = -a*nz;
			float n = (float)Math.Sqrt(tx*tx+tz*tz);
			tx/=n;
			tz/=n;
			// Colours and texture coordinates are sampled at the wall's two y limits, so the fill
			// varies across the wall only with x and the end heights.
			Color c0 = GetFillColorInRect(fill, x, yl+bvl, r);
			Color c1 = GetFillColorInRect(fill, x, yh-bvh, r);
			float z01 = NormalizeX(x, r);
			float tlx0 = NormalizeY(yl+bvl, r);
			float tlx1 = NormalizeY(yh-bvh, r);
			OpenGlNative.glNormal3f(tx, 0, tz);
			OpenGlNative.glColor4ub(c1.R,c1.G,c1.B,c1.A); OpenGlNative.glTexCoord2f(z01,tlx1); OpenGlNative.glVertex3f(x, yh-bvh, z);					
			OpenGlNative.glColor4ub(c0.R,c0.G,c0.B,c0.A); OpenGlNative.glTexCoord2f(z01,tlx0); OpenGlNative.glVertex3f(x, yl+bvl, z);
		}
		OpenGlNative.glEnd();
	}

	//outlines of the flat ends of an elliptic cylinder along x
	public static void DrawCylinderEdgesX(float xl, float yl, float zl, float xh, float yh, float zh, Bevel bzl, Bevel bzh, Line line)
	{
		if(line is NoLine) return;
		// Swapping x also swaps the bevels, so each end keeps its own bevel after reordering.
		if(xl>xh) {float t=xl; xl=xh; xh=t; Bevel bv=bzl; bzl=bzh; bzh=bv;}
		if(yl>yh) {float t=yl; yl=yh; yh=t;}
		if(zl>zh) {float t=zl; zl=zh; zh=t;}

		float cy = (yl+yh)/2;
		float cz = (zl+zh)/2;
		float a = (yh-yl)/2;
		float b = (zh-zl)/2;

		ApplyLineStyle(line);
		if(bzl is NoBevel)
		{
			OpenGlNative.glBegin(PrimitiveLineLoop);
			// Here the index stops before DefaultSegments, so 48 distinct vertices are sent and
			// GL_LINE_LOOP supplies the closing segment.
			for(int i=0;i<DefaultSegments;i++)
			{
				double t = i*2*Math.PI/DefaultSegments;								
				float ny = (float)Math.Cos(t);
				float nz = (float)Math.Sin(t);
				float y = cy+a*ny;
				float z = cz+b*nz;				
				OpenGlNative.glVertex3f(xl, y, z);
			}
			OpenGlNative.glEnd();
		}
		if(bzh is NoBevel)
		{
			OpenGlNative.glBegin(PrimitiveLineLoop);
			for(int i=0;i<DefaultSegments;i++)
			{
				double t = i*2*Math.PI/DefaultSegments;				
				float ny = (float)Math.Cos(t);
				float nz = (float)Math.Sin(t);
				float y = cy+a*ny;
				float z = cz+b*nz;				
				OpenGlNative.glVertex3f(xh, y, z);
			}
			OpenGlNative.glEnd();
		}
	}

	//axis aligned rounded ends bevel
	public static void DrawRoundedCylinderX(float xl, float yl, float zl, float xh, float yh, float zh, Bevel bzl, Bevel bzh, Fill fill)
	{
		if(fill is NoFill) return;
		ApplyFillStyle(fill);

		if(xl>xh) {float t=xl; xl=xh; xh=t; Bevel bv=bzl; bzl=bzh; bzh=bv;}
		if(yl>yh) {float t=yl; yl=yh; yh=t;}
		if(zl>zh) {float t=zl; zl=zh; zh=t;}

		// The rectangle spans x and y, so colours follow the cylinder's length and its y offset; z
		// never affects colour.
		RectangleF r=new RectangleF(xl,yl,xh-xl,yh-yl);

		// The bevel width is clamped against the cross-section (y and z) and its height against
		// half the length along x. For example, y 0..2, z 0..6, x 0..3 and Width=5 give bhl=1 and
		// bvl at most 1.5.
		float bhl = Math.Min(bzl.Width, Math.Min(yh-yl, zh-zl)/2);
		float bvl = Math.Min(bzl.Height, (xh-xl)/2);
		float bhh = Math.Min(bzh.Width, Math.Min(yh-yl, zh-zl)/2);
		float bvh = Math.Min(bzh.Height, (xh-xl)/2);
		float cy = (yl+yh)/2;
		float cz = (zl+zh)/2;
		float a = (yh-yl)/2;
		float b = (zh-zl)/2;
		// The cap centres sample the fill at the low (0) and high (1) ends of its first axis,
		// midway on the second.
		Color cLow = GetFillColorAt(fill, 0, 0.5f);
		Color cHigh = GetFillColorAt(fill, 1, 0.5f);
		float tLow = 0;
		float tHigh = 1;
		float tMid = 0.5f;

		//low end
		OpenGlNative.glBegin(PrimitiveTriangleFan);
		OpenGlNative.glNormal3f(-1, 0, 0);
		OpenGlNative.glColor4ub(cLow.R,cLow.G,cLow.B,cLow.A); OpenGlNative.glTexCoord2f(tLow,tMid); OpenGlNative.glVertex3f(xl, cy, cz);
		// The low cap walks the angle backwards to wind opposite to the high cap, matching its -x
		// normal.
		for(int i=0;i<=DefaultSegments;i++)
		{
			double t = (DefaultSegments-i)*2*Math.PI/DefaultSegments;
			float ny = (float)Math.Cos(t);
			float nz = (float)Math.Sin(t);
			float y = cy+(a-bhl)*ny;
			float z = cz+(b-bhl)*nz;
			Color c = GetFillColorInRect(fill, xl, y, r);
			float th = NormalizeY(y,r);
			OpenGlNative.glColor4ub(c.R,c.G,c.B,c.A); OpenGlNative.glTexCoord2f(tLow,th); OpenGlNative.glVertex3f(xl, y, z);
		}
		OpenGlNative.glEnd();
		//high end
		OpenGlNative.glBegin(PrimitiveTriangleFan);
		OpenGlNative.glNormal3f(1, 0, 0);
		OpenGlNative.glColor4ub(cHigh.R,cHigh.G,cHigh.B,cHigh.A); OpenGlNative.glTexCoord2f(tHigh,tMid); OpenGlNative.glVertex3f(xh, cy, cz);
		for(int i=0;i<=DefaultSegments;i++)
		{
			double t = i*2*Math.PI/DefaultSegments;
			float ny = (float)Math.Cos(t);
			float nz = (float)Math.Sin(t);
			float y = cy+(a-bhh)*ny;
			float z = cz+(b-bhh)*nz;
			Color c = GetFillColorInRect(fill, xh, y, r);
			float th = NormalizeY(y,r);
			OpenGlNative.glColor4ub(c.R,c.G,c.B,c.A); OpenGlNative.glTexCoord2f(tHigh,th); OpenGlNative.glVertex3f(xh, y, z);
		}
		OpenGlNative.glEnd();


		// The low rounded end uses arc angles 270° to 360°. x goes from xl to xl+bvl while the
		// radius grows from the inset cap ring to the full semi-axes a and b.
		if(bzl is CircleBevel)
		{
			for(int g=0;g<cornerSegments;g++)
			{
				//sectors: separate parameter for each sector
				double t0 = (3*cornerSegments+g)*2*Math.PI/(4*cornerSegments);
				double t1 = (3*cornerSegments+(g+1))*2*Math.PI/(4*cornerSegments);
				float scvl0=(float)Math.Cos(t0), scvl1=(float)Math.Cos(t1);
				float sch0=(float)Math.Sin(t0),  sch1=(float)Math.Sin(t1);

				OpenGlNative.glBegin(PrimitiveTriangleStrip);
				for(int i=0;i<=DefaultSegments;i++)
				{
					double t = i/(double)DefaultSegments*2*Math.PI;
					float thny = (float)Math.Cos(t);
					float thnz = (float)Math.Sin(t);
					float x0 = xl+bvl+bvl*sch0;
					float x1 = xl+bvl+bvl*sch1;
					float y0 = cy-(a-bhl+bhl*scvl0)*thny;
					float y1 = cy-(a-bhl+bhl*scvl1)*thny;
					float z0 = cz-(b-bhl+bhl*scvl0)*thnz;
					float z1 = cz-(b-bhl+bhl*scvl1)*thnz;
					// Despite their names, nx and nz hold the y and z parts of the outward normal
					// of the ellipse (cy-a·cos, cz-b·sin), which is proportional to (-b·cos,
					// -a·sin).
					float nx = -b*thny;
					float nz = -a*thnz;
					float n = (float)Math.Sqrt(nx*nx+nz*nz);
					nx/=n;
					nz/=n;
					// The bevel-ellipse arc puts bhl·sin on the axis along the cylinder (x) and
					// bvl·cos on the cross-section normal. The sum is normalized separately for
					// the two arc angles.
					float nx0  = bhl*1*sch0, nx1  = bhl*1*sch1;
					float ny0  = bvl*nx*scvl0, ny1  = bvl*nx*scvl1;
					float nz0  = bvl*nz*scvl0, nz1  = bvl*nz*scvl1;					
					float nf = (float)Math.Sqrt(nx0*nx0+ny0*ny0+nz0*nz0);
					float nc = (float)Math.Sqrt(nx1*nx1+ny1*ny1+nz1*nz1);
					nx0/=nf;
					nx1/=nc;
					ny0/=nf;
					ny1/=nc;
					nz0/=nf;
					nz1/=nc;

					Color c0 = GetFillColorInRect(fill, x0, y0, r);
					Color c1 = GetFillColorInRect(fill, x1, y1, r);
					float th0 = NormalizeX(x0, r);
					float th1 = NormalizeX(x1, r);
					float tl0 = NormalizeY(y0, r);
					float tl1 = NormalizeY(y1, r);
					//outer
					OpenGlNative.glNormal3f(nx1, ny1, nz1);
					OpenGlNative.glColor4ub(c1.R,c1.G,c1.B,c1.A); OpenGlNative.glTexCoord2f(th1, tl1); OpenGlNative.glVertex3f(x1, y1, z1);
					OpenGlNative.glNormal3f(nx0, ny0, nz0);
					OpenGlNative.glColor4ub(c0.R,c0.G,c0.B,c0.A); OpenGlNative.glTexCoord2f(th0, tl0); OpenGlNative.glVertex3f(x0, y0, z0);					
				}
				OpenGlNative.glEnd();
			}			
		}

		if(bzh is CircleBevel)
		{
			for(int g=0;g<cornerSegments;g++)
			{
				//sectors: separate parameter for each sector
				double t0 = (g+0)*2*Math.PI/(4*cornerSegments);
				double t1 = (g+1)*2*Math.PI/(4*cornerSegments);
				float scvl0=(float)Math.Cos(t0), scvl1=(float)Math.Cos(t1);
				float sch0=(float)Math.Sin(t0),  sch1=(float)Math.Sin(t1);

				OpenGlNative.glBegin(PrimitiveTriangleStrip);
				for(int i=0;i<=DefaultSegments;i++)
				{
					double t = i/(double)DefaultSegments*2*Math.PI;
					float thny = (float)Math.Cos(t);
					float thnz = (float)Math.Sin(t);
					float x0 = xh-bvh+bvh*sch0;
					float x1 = xh-bvh+bvh*sch1;					
					float y0 = cy-(a-bhh+bhh*scvl0)*thny;
					float y1 = cy-(a-bhh+bhh*scvl1)*thny;
					float z0 = cz-(b-bhh+bhh*scvl0)*thnz;
					float z1 = cz-(b-bhh+bhh*scvl1)*thnz;
					float nx = -b*thny;
					float nz = -a*thnz;
					float n = (float)Math.Sqrt(nx*nx+nz*nz);
					nx/=n;
					nz/=n;
					
					float nx0=bhh*1*sch0, nx1=bhh*1*sch1;
					float ny0=bvh*nx*scvl0, ny1=bvh*nx*scvl1;
					float nz0=bvh*nz*scvl0, nz1=bvh*nz*scvl1;
					float nf = (float)Math.Sqrt(nx0*nx0+ny0*ny0+nz0*nz0);
					float nc = (float)Math.Sqrt(nx1*nx1+ny1*ny1+nz1*nz1);
					nx0/=nf;
					nx1/=nc;
					ny0/=nf;
					ny1/=nc;
					nz0/=nf;
					nz1/=nc;

					Color c0 = GetFillColorInRect(fill, x0, y0, r);
					Color c1 = GetFillColorInRect(fill, x1, y1, r);
					float th0 = NormalizeX(x0, r);
					float th1 = NormalizeX(x1, r);
					float tl0 = NormalizeY(y0, r);
					float tl1 = NormalizeY(y1, r);
					//outer
					OpenGlNative.glNormal3f(nx1, ny1, nz1);
					OpenGlNative.glColor4ub(c1.R,c1.G,c1.B,c1.A); OpenGlNative.glTexCoord2f(th1, tl1); OpenGlNative.glVertex3f(x1, y1, z1);
					OpenGlNative.glNormal3f(nx0, ny0, nz0);
					OpenGlNative.glColor4ub(c0.R,c0.G,c0.B,c0.A); OpenGlNative.glTexCoord2f(th0, tl0); OpenGlNative.glVertex3f(x0, y0, z0);										
				}
				OpenGlNative.glEnd();
			}			
		}

		// The wall spans xl+bvl to xh-bvh along x, meeting the outer edges of both bevel arcs; u
		// comes from the x limits and v from y.
		OpenGlNative.glBegin(PrimitiveTriangleStrip);
		for(int i=0;i<=DefaultSegments;i++)
		{
			double t = i*2*Math.PI/DefaultSegments;			
			float ny = (float)Math.Cos(t);
			float nz = (float)Math.Sin(t);
			float y = cy-a*ny;
			float z = cz-b*nz;
			//cylindrial parameterization of the surface: (x,cy-a*cos(t),cz-b*sin(t)), tangent along t: (0, a sin(t), -b cos(t)), tangent along x=(1,0,0), normal = (0, -b cos(t), -a sin(t))
			//c0 at the low end and c1 at the high end
			float tny = -b*ny;
			float tnz = -a*nz;
			float n = (float)Math.Sqrt(tny*tny+tnz*tnz);
			tny/=n;
			tnz/=n;
			// The colours at the two ends of each wall segment come from the x limits at the same
			// y, so along the strip the fill changes only with y.
			Color c0 = GetFillColorInRect(fill, xl+bvl, y, r);
			Color c1 = GetFillColorInRect(fill, xh-bvh, y, r);
			float z01 = NormalizeY(y, r);
			float tlx0 = NormalizeX(xl+bvl, r);
			float tlx1 = NormalizeX(xh-bvh, r);
			OpenGlNative.glNormal3f(0, tny, tnz);
			OpenGlNative.glColor4ub(c1.R,c1.G,c1.B,c1.A); OpenGlNative.glTexCoord2f(tlx1,z01); OpenGlNative.glVertex3f(xh-bvh, y, z);					
			OpenGlNative.glNormal3f(0, tny, tnz);
			OpenGlNative.glColor4ub(c0.R,c0.G,c0.B,c0.A); OpenGlNative.glTexCoord2f(tlx0,z01); OpenGlNative.glVertex3f(xl+bvl, y, z);
		}
		OpenGlNative.glEnd();
	}

	#endregion

	#region Line

	//outlines of the two ends of an elliptic cylinder along y, scaled by cye2 at the low end and by cze3 at the high end
	public static void DrawCylinderWall(float xl, float yl, float zl, float xh, float yh, float zh, float cye2, float cze3, Line line)
	{
		if(line is NoLine) return;
		if(xl>xh) {float t=xl; xl=xh; xh=t;}
		// Swapping y also swaps the two ring scales, so cye2 stays with yl and cze3 with yh.
		if(yl>yh) {float t=yl; yl=yh; yh=t; t=cye2; cye2=cze3; cze3=t;}
		if(zl>zh) {float t=zl; zl=zh; zh=t;}

		float cx = (xl+xh)/2;
		float cz = (zl+zh)/2;
		// The ring semi-axes are the half-extents times each end's scale. For example, x in 0..4
		// with cye2=0.5 gives aye2=1.
		float aye2 = cye2*(xh-xl)/2;
		float bye2 = cye2*(zh-zl)/2;
		float aze3 = cze3*(xh-xl)/2;
		float bze3 = cze3*(zh-zl)/2;

		ApplyLineStyle(line);
		// Both rings share one GL_LINES batch as separate two-vertex segments; a line strip or
		// loop would join the end of one ring to the start of the other.
		OpenGlNative.glBegin(PrimitiveLines);
		for(int i=0;i<DefaultSegments;i++)
		{
			double t0 = i*2*Math.PI/DefaultSegments;
			double t1 = (i+1)*2*Math.PI/DefaultSegments;
			float nx0 = (float)Math.Cos(t0);
			float nx1 = (float)Math.Cos(t1);
			float nz0 = (float)Math.Sin(t0);
			float nz1 = (float)Math.Sin(t1);
			float x00 = cx+aye2*nx0;
			float x01 = cx+aye2*nx1;
			float z00 = cz-bye2*nz0;
			float z01 = cz-bye2*nz1;
			float x10 = cx+aze3*nx0;
			float x11 = cx+aze3*nx1;
			float z10 = cz-bze3*nz0;
			float z11 = cz-bze3*nz1;
			// A ring whose scale is zero or negative is left out entirely, so a pointed end draws
			// only the other ring.
			if(cye2>0)
			{
				OpenGlNative.glVertex3f(x00, yl, z00);
				OpenGlNative.glVertex3f(x01, yl, z01);
			}
			if(cze3>0)
			{
				OpenGlNative.glVertex3f(x10, yh, z10);
				OpenGlNative.glVertex3f(x11, yh, z11);
			}
		}
		OpenGlNative.glEnd();
	}

	#endregion
}
