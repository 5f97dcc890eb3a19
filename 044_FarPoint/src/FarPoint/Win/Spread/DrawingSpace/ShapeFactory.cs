/*
 * Defines a set of fixed vector outlines for the drawing layer. Each class derives from PSShape or
 * ArrowShape, and its SetInitialShape override sets a design-space rectangle with SetBounds and
 * stores a closed System.Drawing GraphicsPath in the inherited theShape field. Some outlines join
 * integer points with AddLines and CloseFigure, one mixes lines with elliptical arcs, and the rest
 * pass float points plus a per-point type byte array straight to the GraphicsPath constructor. No
 * class adds fields, so serialization, copying and cloning all go through the base constructors
 * and GetObjectData. Three classes also override Initialize to call Scale after the base
 * initialization.
 */
using System;

namespace FarPoint.Win.Spread.DrawingSpace
{
	/// <summary>
	/// Summary description for TriangleShape.
	/// </summary>
	[Serializable()]
	public class TriangleShape : PSShape, System.Runtime.Serialization.ISerializable
	{
		/// <summary>
		/// A new triangle is set up entirely by the PSShape constructor, because this class
		/// declares no fields of its own.
		/// </summary>
		public TriangleShape() : base() { }

		/// <summary>
		/// This is the deserialization constructor that the ISerializable pattern requires. The
		/// formatter calls it with the data GetObjectData wrote, and since the triangle holds no
		/// state of its own, the base reads all of it.
		/// </summary>
		public TriangleShape(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
			: base(info, context)
		{
			// no extra deserialization needed, just call base
		}

		/// <summary>
		/// This pairs with the constructor above. Whatever the base writes here is exactly what the
		/// base reads back, so the two stay in step.
		/// </summary>
		public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			base.GetObjectData(info, context);
			// no extra serialization needed, just call base
		}

		/// <summary>
		/// Clone relies on this copy constructor, and the base copies the shared shape state from
		/// the source triangle.
		/// </summary>
		public TriangleShape(TriangleShape shape) : base(shape)
		{
		}

		/// <summary>
		/// Building the clone through the copy constructor keeps its concrete type, so it comes
		/// back as a TriangleShape rather than a plain PSShape.
		/// </summary>
		public override object Clone()
		{
			return new TriangleShape(this);
		}

		protected override void SetInitialShape()
		{
			// The apex is at top centre (50,0), followed by bottom right (100,100) and bottom left
			// (0,100).
			System.Drawing.Point[] P=new System.Drawing.Point[]{
				new System.Drawing.Point(50,0),
				new System.Drawing.Point(100,100),
				new System.Drawing.Point(0,100)
							  };
			// The bounds match the vertex extents exactly, since x and y both run from 0 to 100.
			SetBounds(0,0,100,100);
            System.Drawing.Drawing2D.GraphicsPath p = new System.Drawing.Drawing2D.GraphicsPath();
			p.AddLines(P);
			// AddLines draws only the two sides that join the three points. Closing adds the third
			// side, from (0,100) back to (50,0), and without it the outline would stay open.
			p.CloseFigure();

			// The finished path goes into the inherited field that the base shape works with.
			theShape=p;
		}
	}
	/// <summary>
	/// Summary description for DiamondShape.
	/// </summary>
	[Serializable()]
	public class DiamondShape : PSShape, System.Runtime.Serialization.ISerializable
	{
		/// <summary>
		/// As with the other shapes here, all default setup is left to PSShape.
		/// </summary>
		public DiamondShape() : base() { }

		/// <summary>
		/// This is the deserialization entry point, and it reads nothing itself because the diamond
		/// has no fields.
		/// </summary>
		public DiamondShape(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
			: base(info, context)
		{
			// no extra deserialization needed, just call base
		}

		/// <summary>
		/// All serialized state belongs to PSShape.
		/// </summary>
		public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			base.GetObjectData(info, context);
			// no extra serialization needed, just call base
		}

		/// <summary>
		/// Clone uses this copy constructor.
		/// </summary>
		public DiamondShape(DiamondShape shape) : base(shape)
		{
		}

		public override object Clone()
		{
			// The clone keeps the DiamondShape type because it is built through the copy
			// constructor.
			return new DiamondShape(this);
		}

		protected override void SetInitialShape()
		{
			// The four vertices sit at the midpoints of the sides of a 100 by 100 square. They are
			// listed top (50,0), left (0,50), bottom (50,100), right (100,50), which is
			// counterclockwise on screen with y pointing down.
			System.Drawing.Point[] P=new System.Drawing.Point[]{
																   new System.Drawing.Point(50,0),
																   new System.Drawing.Point(0,50),
																   new System.Drawing.Point(50,100),
																   new System.Drawing.Point(100,50)
															   };
			// The bounds are 100 by 100, matching the vertex extents.
			SetBounds(0,0,100,100);
			System.Drawing.Drawing2D.GraphicsPath p=new System.Drawing.Drawing2D.GraphicsPath();
			p.AddLines(P);
			// Closing adds the fourth edge, from the right vertex (100,50) back to the top (50,0).
			p.CloseFigure();

			theShape=p;
		}
	}
	/// <summary>
	/// Summary description for ChevronShape.
	/// </summary>
	[Serializable()]
	public class ChevronShape : PSShape, System.Runtime.Serialization.ISerializable
	{
		/// <summary>
		/// All default setup is left to PSShape.
		/// </summary>
		public ChevronShape() : base() { }

		/// <summary>
		/// This is the deserialization constructor, and the base reads all the state.
		/// </summary>
		public ChevronShape(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
			: base(info, context)
		{
			// no extra deserialization needed, just call base
		}

		/// <summary>
		/// Only base state is written.
		/// </summary>
		public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			base.GetObjectData(info, context);
			// no extra serialization needed, just call base
		}

		/// <summary>
		/// This copy constructor backs Clone.
		/// </summary>
		public ChevronShape(ChevronShape shape) : base(shape)
		{
		}

		public override object Clone()
		{
			// The clone keeps the ChevronShape type.
			return new ChevronShape(this);
		}

		protected override void SetInitialShape()
		{
			// The notch (20,40) sits on the same row as the tip (100,40). The outline runs from
			// the top-left corner (0,0) to the tip, down to the bottom-left corner (0,80), in to
			// the notch, and then closes back up to (0,0).
			System.Drawing.Point[] P=new System.Drawing.Point[]{
																   new System.Drawing.Point(0,0),
																   new System.Drawing.Point(100,40),
																   new System.Drawing.Point(0,80),
																   new System.Drawing.Point(20,40)
															   };
			// The height is 80 rather than 100 because the lowest vertex is (0,80).
			SetBounds(0,0,100,80);
            System.Drawing.Drawing2D.GraphicsPath p = new System.Drawing.Drawing2D.GraphicsPath();
			p.AddLines(P);
			p.CloseFigure();

			theShape=p;
		}
	}
	/// <summary>
	/// Summary description for CurvedArrowShape.
	/// </summary>
	[Serializable()]
	public class CurvedArrowShape : ArrowShape, System.Runtime.Serialization.ISerializable
	{
		/// <summary>
		/// All default setup is left to ArrowShape, the base of this class.
		/// </summary>
		public CurvedArrowShape() : base() { }

		/// <summary>
		/// This is the deserialization constructor, and ArrowShape reads all the state.
		/// </summary>
		public CurvedArrowShape(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
			: base(info, context)
		{
			// no extra deserialization needed, just call base
		}

		/// <summary>
		/// Only base state is written.
		/// </summary>
		public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			base.GetObjectData(info, context);
			// no extra serialization needed, just call base
		}

		/// <summary>
		/// This copy constructor backs Clone.
		/// </summary>
		public CurvedArrowShape(CurvedArrowShape shape) : base(shape)
		{
		}

		public override object Clone()
		{
			// The clone keeps the CurvedArrowShape type.
			return new CurvedArrowShape(this);
		}

		protected override void SetInitialShape()
		{
			// The path below is laid out in the 200 by 200 design space set here.
			SetBounds(0,0,200,200);

			System.Drawing.Drawing2D.GraphicsPath p=new System.Drawing.Drawing2D.GraphicsPath();

			// This is a left-pointing arrowhead. It goes from (95,65) down to the lower barb
			// (95,90), across to the tip (0,45), up to the upper barb (95,0), and back in to
			// (95,25), the upper end of the curved shaft.
			System.Drawing.Point[] P=new System.Drawing.Point[]{
																   new System.Drawing.Point(95,65),
																   new System.Drawing.Point(95,90),
																   new System.Drawing.Point(0,45),
																   new System.Drawing.Point(95,0),
																   new System.Drawing.Point(95,25)
															   };
			p.AddLines(P);
			// add square based arc
			System.Drawing.Point[] q=new System.Drawing.Point[]{
																   new System.Drawing.Point(95,200),
																   new System.Drawing.Point(95,160),
															   };

			// This is the outer edge of the shaft. The ellipse fills x 0 to 210 and y 25 to 200,
			// starts at 270 degrees (its top point, (105,25)), and sweeps 180 degrees clockwise
			// round the right side to its bottom point (105,200). GraphicsPath joins (95,25) to
			// the arc start with a straight line.
			p.AddArc(0,25,210,175,270,180);
			// Because the figure is still open, a line runs first from the arc end (105,200) to
			// (95,200), and then the segment goes up to (95,160), which closes off the lower end
			// of the shaft.
			p.AddLine(q[0],q[1]);
			// add least square based arc
			p.AddArc(45,65,120,95,90,-180);
			// The inner arc uses the ellipse in x 45 to 165 and y 65 to 160. It starts at 90
			// degrees, its bottom point (105,160), and its negative sweep runs counterclockwise
			// round the right side to the top point (105,65). Closing then joins (105,65) to the
			// first point (95,65).
			p.CloseFigure();

			theShape=p;
		}

		/// <summary>
		/// The base initialization runs first, and then Scale is called with the same 0.8 factor on
		/// both axes, so the outline keeps its proportions.
		/// </summary>
		protected override void Initialize()
		{
			base.Initialize();
			Scale(0.8f,0.8f);
		}
	}
	/// <summary>
	/// Summary description for BentArrowShape.
	/// </summary>
	[Serializable()]
	public class BentArrowShape : ArrowShape, System.Runtime.Serialization.ISerializable
	{
		/// <summary>
		/// All default setup is left to ArrowShape.
		/// </summary>
		public BentArrowShape() : base() { }

		/// <summary>
		/// This is the deserialization constructor, and the base reads all the state.
		/// </summary>
		public BentArrowShape(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
			: base(info, context)
		{
			// no extra deserialization needed, just call base
		}

		/// <summary>
		/// Only base state is written.
		/// </summary>
		public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			base.GetObjectData(info, context);
			// no extra serialization needed, just call base
		}

		/// <summary>
		/// This copy constructor backs Clone.
		/// </summary>
		public BentArrowShape(BentArrowShape shape) : base(shape)
		{
		}

		public override object Clone()
		{
			// The clone keeps the BentArrowShape type.
			return new BentArrowShape(this);
		}

		protected override void SetInitialShape()
		{
			// This matches the point extents below, where x and y both run from 0 to 200.
			SetBounds(0,0,200,200);

			System.Drawing.Drawing2D.GraphicsPath p=new System.Drawing.Drawing2D.GraphicsPath();

			// The outline is traced from the tip (160,0): right barb (200,60), down the outer
			// shaft to (180,200), along the bottom to (0,200), up the tail end to (0,160), along
			// the inner edge to (140,160), up to the left barb (120,60), and back to the tip. The
			// last point repeats the first.
			System.Drawing.Point[] P=new System.Drawing.Point[]{
																   new System.Drawing.Point(160,0),
																   new System.Drawing.Point(200,60),
																   new System.Drawing.Point(180,60),
																   new System.Drawing.Point(180,200),
																   new System.Drawing.Point(0,200),
																   new System.Drawing.Point(0,160),
																   new System.Drawing.Point(140,160),
																   new System.Drawing.Point(140,60),
																   new System.Drawing.Point(120,60),
																   new System.Drawing.Point(160,0)
															   };
			p.AddLines(P);
			// The point list already ends at the starting tip, but CloseFigure still marks the
			// figure as closed.
			p.CloseFigure();
			theShape=p;
		}

		/// <summary>
		/// After the base initialization, Scale shrinks the shape by the same 0.8 factor on both
		/// axes.
		/// </summary>
		protected override void Initialize()
		{
			base.Initialize();
			Scale(0.8f,0.8f);
		}
	}
	/// <summary>
	/// Summary description for SquareCaptionBalloonShape.
	/// </summary>
	[Serializable()]
	public class SquareCaptionBalloonShape : PSShape, System.Runtime.Serialization.ISerializable
	{
		/// <summary>
		/// All default setup is left to PSShape.
		/// </summary>
		public SquareCaptionBalloonShape() : base() { }

		/// <summary>
		/// This is the deserialization constructor, and the base reads all the state.
		/// </summary>
		public SquareCaptionBalloonShape(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
			: base(info, context)
		{
			// no extra deserialization needed, just call base
		}

		/// <summary>
		/// Only base state is written.
		/// </summary>
		public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			base.GetObjectData(info, context);
			// no extra serialization needed, just call base
		}

		/// <summary>
		/// This copy constructor backs Clone.
		/// </summary>
		public SquareCaptionBalloonShape(SquareCaptionBalloonShape shape) : base(shape)
		{
		}

		public override object Clone()
		{
			// The clone keeps the SquareCaptionBalloonShape type.
			return new SquareCaptionBalloonShape(this);
		}

		protected override void SetInitialShape()
		{
            System.Drawing.Drawing2D.GraphicsPath p;
			// This is a rectangle 211.6399 wide and 108.182 high with a pointer. The path starts
			// at (31.24937,108.182) on the bottom edge, runs round the rectangle and back along
			// the bottom to (90.70277,108.182), and ends at the pointer tip (11.28892,149.9419).
			System.Drawing.PointF[] P=new System.Drawing.PointF[]{
																	  new System.Drawing.PointF (31.24937f, 108.182f), 
																	  new System.Drawing.PointF (0f, 108.182f), 
																	  new System.Drawing.PointF (0f, 0f), 
																	  new System.Drawing.PointF (211.6399f, 0f), 
																	  new System.Drawing.PointF (211.6399f, 108.182f), 
																	  new System.Drawing.PointF (90.70277f, 108.182f),
																	  new System.Drawing.PointF (11.28892f, 149.9419f) 
																  };
			// There is one type byte per point, in the same order. A vertex added to or removed
			// from the point array needs a matching change here, or the GraphicsPath constructor
			// will not accept the pair.
			byte[] B=new byte[]{
								   System.Convert.ToByte(Convert.ToByte(0)),
								   System.Convert.ToByte(Convert.ToByte(1)),
								   System.Convert.ToByte(Convert.ToByte(1)),
								   System.Convert.ToByte(Convert.ToByte(1)),
								   System.Convert.ToByte(Convert.ToByte(1)),
								   System.Convert.ToByte(Convert.ToByte(1)),
								   System.Convert.ToByte(Convert.ToByte(161))
							   };
			// The bounds are the point extents rounded up to whole units, so 211.6399 becomes 212
			// and the tip's 149.9419 becomes 150.
			SetBounds(0,0,212,150);
			// The path is built directly from points and types rather than with AddLines, so the
			// figure structure comes entirely from the type array. Alternate fill mode decides
			// what counts as inside.
			p=new System.Drawing.Drawing2D.GraphicsPath(P,B,System.Drawing.Drawing2D.FillMode.Alternate);
			theShape=p;
		}
	}
	/// <summary>
	/// Summary description for CalloutArrowShape.
	/// </summary>
	[Serializable()]
	public class CalloutArrowShape : PSShape, System.Runtime.Serialization.ISerializable
	{
		/// <summary>
		/// All default setup is left to PSShape.
		/// </summary>
		public CalloutArrowShape() : base() { }

		/// <summary>
		/// This is the deserialization constructor, and the base reads all the state.
		/// </summary>
		public CalloutArrowShape(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
			: base(info, context)
		{
			// no extra deserialization needed, just call base
		}

		/// <summary>
		/// Only base state is written.
		/// </summary>
		public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			base.GetObjectData(info, context);
			// no extra serialization needed, just call base
		}

		/// <summary>
		/// This copy constructor backs Clone.
		/// </summary>
		public CalloutArrowShape(CalloutArrowShape shape) : base(shape)
		{
		}

		public override object Clone()
		{
			// The clone keeps the CalloutArrowShape type.
			return new CalloutArrowShape(this);
		}

		protected override void SetInitialShape()
		{
            System.Drawing.Drawing2D.GraphicsPath p;
			// This is a rectangle 127.8455 wide and 80.57635 high with a downward arrow under its
			// bottom edge. The shaft spans x 45.28461 to 82.56924, the barbs reach out to x
			// 26.63422 and 101.2114 at y 96.82695, and the tip is at (63.66025,119.9843).
			System.Drawing.PointF[] P=new System.Drawing.PointF[]{																 
																	  new System.Drawing.PointF (0f, 80.57635f),
																	  new System.Drawing.PointF (0f, 0f),
																	  new System.Drawing.PointF (127.8455f, 0f),
																	  new System.Drawing.PointF (127.8455f, 80.57635f),
																	  new System.Drawing.PointF (82.56924f, 80.57635f),
																	  new System.Drawing.PointF (82.56924f, 96.82695f),
																	  new System.Drawing.PointF (101.2114f, 96.82695f),
																	  new System.Drawing.PointF (63.66025f, 119.9843f),
																	  new System.Drawing.PointF (26.63422f, 96.82695f),
																	  new System.Drawing.PointF (45.28461f, 96.82695f),
																	  new System.Drawing.PointF (45.28461f, 80.57635f) 
																  };
			// This array must stay index-aligned with the point array, one entry per vertex.
			byte[] B=new byte[]{
								   System.Convert.ToByte(Convert.ToByte(0)),
								   System.Convert.ToByte(Convert.ToByte(1)),
								   System.Convert.ToByte(Convert.ToByte(1)),
								   System.Convert.ToByte(Convert.ToByte(1)),
								   System.Convert.ToByte(Convert.ToByte(1)),
								   System.Convert.ToByte(Convert.ToByte(1)),
								   System.Convert.ToByte(Convert.ToByte(1)),
								   System.Convert.ToByte(Convert.ToByte(1)),
								   System.Convert.ToByte(Convert.ToByte(1)),
								   System.Convert.ToByte(Convert.ToByte(1)),
								   System.Convert.ToByte(Convert.ToByte(161))
							   };
			// The extents 127.8455 and 119.9843, rounded up, give 128 by 120.
			SetBounds(0,0,128,120);
			p=new System.Drawing.Drawing2D.GraphicsPath(P,B,System.Drawing.Drawing2D.FillMode.Alternate);
			theShape=p;
		}
	}
	/// <summary>
	/// Summary description for TwoWayArrowShape.
	/// </summary>
	[Serializable()]
	public class TwoWayArrowShape : PSShape, System.Runtime.Serialization.ISerializable
	{
		/// <summary>
		/// All default setup is left to PSShape.
		/// </summary>
		public TwoWayArrowShape() : base() { }

		/// <summary>
		/// This is the deserialization constructor, and the base reads all the state.
		/// </summary>
		public TwoWayArrowShape(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
			: base(info, context)
		{
			// no extra deserialization needed, just call base
		}

		/// <summary>
		/// Only base state is written.
		/// </summary>
		public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			base.GetObjectData(info, context);
			// no extra serialization needed, just call base
		}

		/// <summary>
		/// This copy constructor backs Clone.
		/// </summary>
		public TwoWayArrowShape(TwoWayArrowShape shape) : base(shape)
		{
		}

		public override object Clone()
		{
			// The clone keeps the TwoWayArrowShape type.
			return new TwoWayArrowShape(this);
		}

		protected override void SetInitialShape()
		{
            System.Drawing.Drawing2D.GraphicsPath p;
			// This is a horizontal double-headed arrow. The shaft lies between x 66.82304 and
			// 165.3007 and between y 17.62753 and 52.14803, with tips at (229.7763,35.2551) on the
			// right and (0,35.2551) on the left, both on the centre row.
			System.Drawing.PointF[] P=new System.Drawing.PointF[]{
																	  new System.Drawing.PointF (66.82304f, 0.7344666f),
																	  new System.Drawing.PointF (66.82304f, 17.62753f),
																	  new System.Drawing.PointF (165.3007f, 17.62753f),
																	  new System.Drawing.PointF (165.3007f, 0f),
																	  new System.Drawing.PointF (229.7763f, 35.2551f),
																	  new System.Drawing.PointF (165.3007f, 70.51006f),
																	  new System.Drawing.PointF (165.3007f, 52.14803f),
																	  new System.Drawing.PointF (66.82304f, 52.14803f),
																	  new System.Drawing.PointF (66.82304f, 70.51006f),
										                              new System.Drawing.PointF (0f, 35.2551f)
																  };
			// There is one type entry per vertex, in the order of the point array above.
			byte[] B=new byte[]{
								   System.Convert.ToByte(Convert.ToByte(0)),
								   System.Convert.ToByte(Convert.ToByte(1)),
								   System.Convert.ToByte(Convert.ToByte(1)),
								   System.Convert.ToByte(Convert.ToByte(1)),
								   System.Convert.ToByte(Convert.ToByte(1)),
								   System.Convert.ToByte(Convert.ToByte(1)),
								   System.Convert.ToByte(Convert.ToByte(1)),
								   System.Convert.ToByte(Convert.ToByte(1)),
								   System.Convert.ToByte(Convert.ToByte(1)),
								   System.Convert.ToByte(Convert.ToByte(161))
							   };
			// The extents 229.7763 and 70.51006, rounded up, give 230 by 71.
			SetBounds(0,0,230,71);
			p=new System.Drawing.Drawing2D.GraphicsPath(P,B,System.Drawing.Drawing2D.FillMode.Alternate);
			theShape=p;
		}

		/// <summary>
		/// Unlike the 0.8 used by the other scaled shapes, this one shrinks by 0.7 on both axes
		/// after the base initialization.
		/// </summary>
		protected override void Initialize()
		{
			base.Initialize();
			Scale(0.7f,0.7f);
		}
	}
	/// <summary>
	/// Summary description for ThreeWayArrowShape.
	/// </summary>
	[Serializable()]
	public class ThreeWayArrowShape : PSShape, System.Runtime.Serialization.ISerializable
	{
		/// <summary>
		/// All default setup is left to PSShape.
		/// </summary>
		public ThreeWayArrowShape() : base() { }

		/// <summary>
		/// This is the deserialization constructor, and the base reads all the state.
		/// </summary>
		public ThreeWayArrowShape(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
			: base(info, context)
		{
			// no extra deserialization needed, just call base
		}

		/// <summary>
		/// Only base state is written.
		/// </summary>
		public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			base.GetObjectData(info, context);
			// no extra serialization needed, just call base
		}

		/// <summary>
		/// This copy constructor backs Clone.
		/// </summary>
		public ThreeWayArrowShape(ThreeWayArrowShape shape) : base(shape)
		{
		}

		public override object Clone()
		{
			// The clone keeps the ThreeWayArrowShape type.
			return new ThreeWayArrowShape(this);
		}
		protected override void SetInitialShape()
		{
            System.Drawing.Drawing2D.GraphicsPath p;
			// Arrowheads point left, up and right from a shared shaft, with tips at (0,68.94891),
			// (83.73843,0) and (167.4769,68.94891). The path begins at (38.59964,84.81323) on the
			// left arm's lower edge and ends at (131.8024,84.81323) on the right arm's lower edge.
			System.Drawing.PointF[] P=new System.Drawing.PointF[]{
																	  new System.Drawing.PointF(38.59964f, 84.81323f),
																	  new System.Drawing.PointF(38.59964f, 98.23703f),
																	  new System.Drawing.PointF(0f, 68.94891f),
																	  new System.Drawing.PointF(38.59964f, 39.66088f),
																	  new System.Drawing.PointF(38.59964f, 53.08459f),
																	  new System.Drawing.PointF(65.53452f, 53.08459f),
																	  new System.Drawing.PointF(65.53452f, 30.50835f),
																	  new System.Drawing.PointF(49.52188f, 30.50835f),
																	  new System.Drawing.PointF(83.73843f, 0f),
																	  new System.Drawing.PointF(120.88f, 30.50835f),
																	  new System.Drawing.PointF(103.4005f, 30.50835f),
																	  new System.Drawing.PointF(103.4005f, 53.08459f),
																	  new System.Drawing.PointF(131.8024f, 53.08459f),
																	  new System.Drawing.PointF(131.8024f, 39.66088f),
																	  new System.Drawing.PointF(167.4769f, 68.94891f),
																	  new System.Drawing.PointF(131.8024f, 99.45734f),
																	  new System.Drawing.PointF(131.8024f, 84.81323f) 
																  };
			// This array is index-aligned with the points above, so editing a vertex means editing
			// the matching entry here.
			byte[] B=new byte[]{
								   System.Convert.ToByte(Convert.ToByte(0)),
								   System.Convert.ToByte(Convert.ToByte(1)),
								   System.Convert.ToByte(Convert.ToByte(1)),
								   System.Convert.ToByte(Convert.ToByte(1)),
								   System.Convert.ToByte(Convert.ToByte(1)),
								   System.Convert.ToByte(Convert.ToByte(1)),
								   System.Convert.ToByte(Convert.ToByte(1)),
								   System.Convert.ToByte(Convert.ToByte(1)),
								   System.Convert.ToByte(Convert.ToByte(1)),
								   System.Convert.ToByte(Convert.ToByte(1)),
								   System.Convert.ToByte(Convert.ToByte(1)),
								   System.Convert.ToByte(Convert.ToByte(1)),
								   System.Convert.ToByte(Convert.ToByte(1)),
								   System.Convert.ToByte(Convert.ToByte(1)),
								   System.Convert.ToByte(Convert.ToByte(1)),
								   System.Convert.ToByte(Convert.ToByte(1)),
								   System.Convert.ToByte(Convert.ToByte(161))
							   };
			// The right tip's x of 167.4769 and the lowest barb's y of 99.45734, rounded up, give
			// 168 by 100.
			SetBounds(0,0,168,100);
			p=new System.Drawing.Drawing2D.GraphicsPath(P,B,System.Drawing.Drawing2D.FillMode.Alternate);
			theShape=p;
		}

	}

	/// <summary>
	/// Summary description for FourWayArrowShape.
	/// </summary>
	[Serializable()]
	public class FourWayArrowShape : PSShape, System.Runtime.Serialization.ISerializable
	{
		/// <summary>
		/// All default setup is left to PSShape.
		/// </summary>
		public FourWayArrowShape() : base() { }

		/// <summary>
		/// This is the deserialization constructor, and the base reads all the state.
		/// </summary>
		public FourWayArrowShape(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
			: base(info, context)
		{
			// no extra deserialization needed, just call base
		}

		/// <summary>
		/// Only base state is written.
		/// </summary>
		public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			base.GetObjectData(info, context);
			// no extra serialization needed, just call base
		}

		/// <summary>
		/// This copy constructor backs Clone.
		/// </summary>
		public FourWayArrowShape(FourWayArrowShape shape) : base(shape)
		{
		}

		public override object Clone()
		{
			// The clone keeps the FourWayArrowShape type.
			return new FourWayArrowShape(this);
		}
		protected override void SetInitialShape()
		{
            System.Drawing.Drawing2D.GraphicsPath p;
			// This is a cross of four arrows round a centre block spanning x 59.27231 to 95.14047
			// and y 48.93392 to 81.45799. The tips are left (0,65.19594), top (75.64487,0), right
			// (152.8512,65.19594) and bottom (75.64487,130.8354). The points run clockwise on
			// screen, starting on the lower arm.
			System.Drawing.PointF[] P=new System.Drawing.PointF[]{
																	  new System.Drawing.PointF (59.27231f, 101.4159f),
																	  new System.Drawing.PointF (59.27231f, 81.45799f),
																	  new System.Drawing.PointF (35.09207f, 81.45799f),
																	  new System.Drawing.PointF (35.09207f, 93.28496f),
																	  new System.Drawing.PointF (0f, 65.19594f),
																	  new System.Drawing.PointF (35.09207f, 37.107f),
																	  new System.Drawing.PointF (35.09207f, 48.93392f),
																	  new System.Drawing.PointF (59.27231f, 48.93392f),
																	  new System.Drawing.PointF (59.27231f, 28.97597f),
																	  new System.Drawing.PointF (43.67584f, 28.97597f),
																	  new System.Drawing.PointF (75.64487f, 0f),
																	  new System.Drawing.PointF (109.1754f, 28.97597f),
																	  new System.Drawing.PointF (95.14047f, 28.97597f),
																	  new System.Drawing.PointF (95.14047f, 48.93392f),
																	  new System.Drawing.PointF (119.3206f, 48.93392f),
																	  new System.Drawing.PointF (119.3206f, 37.107f),
																	  new System.Drawing.PointF (152.8512f, 65.19594f),
																	  new System.Drawing.PointF (119.3206f, 93.28496f),
																	  new System.Drawing.PointF (119.3206f, 81.45799f),
																	  new System.Drawing.PointF (95.14047f, 81.45799f),
																	  new System.Drawing.PointF (95.14047f, 101.4159f),
																	  new System.Drawing.PointF (110.737f, 101.4159f),
																	  new System.Drawing.PointF (75.64487f, 130.8354f),
																	  new System.Drawing.PointF (42.11429f, 101.4159f) 
																  };
			// This array must have exactly one entry per vertex above, in the same order.
			byte[] B=new byte[]{
								   System.Convert.ToByte(Convert.ToByte(0)),
								   System.Convert.ToByte(Convert.ToByte(1)),
								   System.Convert.ToByte(Convert.ToByte(1)),
								   System.Convert.ToByte(Convert.ToByte(1)),
								   System.Convert.ToByte(Convert.ToByte(1)),
								   System.Convert.ToByte(Convert.ToByte(1)),
								   System.Convert.ToByte(Convert.ToByte(1)),
								   System.Convert.ToByte(Convert.ToByte(1)),
								   System.Convert.ToByte(Convert.ToByte(1)),
								   System.Convert.ToByte(Convert.ToByte(1)),
								   System.Convert.ToByte(Convert.ToByte(1)),
								   System.Convert.ToByte(Convert.ToByte(1)),
								   System.Convert.ToByte(Convert.ToByte(1)),
								   System.Convert.ToByte(Convert.ToByte(1)),
								   System.Convert.ToByte(Convert.ToByte(1)),
								   System.Convert.ToByte(Convert.ToByte(1)),
								   System.Convert.ToByte(Convert.ToByte(1)),
								   System.Convert.ToByte(Convert.ToByte(1)),
								   System.Convert.ToByte(Convert.ToByte(1)),
								   System.Convert.ToByte(Convert.ToByte(1)),
								   System.Convert.ToByte(Convert.ToByte(1)),
								   System.Convert.ToByte(Convert.ToByte(1)),
								   System.Convert.ToByte(Convert.ToByte(1)),
								   System.Convert.ToByte(Convert.ToByte(161))
							   };
			// The extents 152.8512 and 130.8354, rounded up, give 153 by 131.
			SetBounds(0,0,153,131);
			p=new System.Drawing.Drawing2D.GraphicsPath(P,B,System.Drawing.Drawing2D.FillMode.Alternate);
			theShape=p;
		}

	}
}
