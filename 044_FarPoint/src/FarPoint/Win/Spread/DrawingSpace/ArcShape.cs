namespace FarPoint.Win.Spread.DrawingSpace
{
	using System;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.Runtime.Serialization;
	
	/// <summary>
	/// Specifies an arc-shaped element. It can be resized to any size and rotated at any angle.
	/// </summary>
	[Serializable]
	public class ArcShape : PSShape, ISerializable
	{
		/// <summary>
		/// Initializes a new instance of the ArcShape class.
		/// </summary>
		public ArcShape()
		{}
		
		#region ISerializable Member
		/// <summary>
		/// Constructs an ArcShape from serialized data.
		/// </summary>
		/// <param name="info">A SerializationInfo object.</param>
		/// <param name="context">A StreamingContext object.</param>
		public ArcShape(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
		
		/// <summary>
		/// This member is needed to implement the ISerializable interface if the object needs to support custom serialization.
		/// </summary>
		/// <param name="info">A SerializationInfo object.</param>
		/// <param name="context">A StreamingContext object.</param>
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			//call the baseclass interface.
			base.GetObjectData(info, context);
		}
		#endregion
		
		//copy constructor
		/// <summary>
		/// Clones an ArcShape object from an existing arcshape.
		/// </summary>
		/// <param name="shape">The ArcShape that needs to be cloned.</param>
		public ArcShape(ArcShape shape):base((PSShape)shape)
		{}
		
		/// <summary>
		/// Returns a copy of this arcshape.
		/// </summary>
		public override object Clone()
		{
			return new ArcShape(this);
		}
		
		/// <summary>
		/// Sets the shape and region of this object to a predefined polygon.
		/// </summary>
		protected override void SetInitialShape()
		{
			// This empty path is never used, because it is replaced by the one built from pts
			// below.
			GraphicsPath p=new GraphicsPath();
			// These are 56 points in a 152 x 76 box. The outer arc runs from (150.6, 0) to (0, 0),
			// and the inner arc runs back from (39.3, 0) to (111.3, 0). Closing the figure joins
			// the two arcs into a band.
			PointF[] pts = new PointF[] 
				{
					new PointF(150.625f, 0f), new PointF(149.9375f, 9.8125f),    new PointF(147.875f, 19.75f),    new PointF(144.5f, 29.5625f),    new PointF(139.8125f, 38.9375f), 
					new PointF(133.9375f, 47.6875f), new PointF(126.6875f, 55.6875f), new PointF(118.375f, 62.5625f), new PointF(108.875f, 68.0625f), new PointF(104.8125f, 70.0625f), 

					new PointF(100.125f, 72.125f), new PointF(95.25f, 73.75f), new PointF(92.8125f, 74.3125f), new PointF(90.5625f, 74.4375f), new PointF(83f, 75.3125f), 
					new PointF(75.375f, 75.625f), new PointF(67.75f, 75.3125f), new PointF(60.0625f, 74.4375f), new PointF(57.5f, 74f), new PointF(54.25f, 73.0625f), 

					new PointF(51.1875f, 72f), new PointF(49.9375f, 71.5625f), new PointF(49.0625f, 71.25f), new PointF(42.9375f, 68.5625f), new PointF(37.25f, 65.5625f), 
					new PointF(32f, 62.3125f), new PointF(27.1875f, 58.75f), new PointF(22.8125f, 54.9375f), new PointF(18.75f, 50.9375f), new PointF(15.125f, 46.6875f), 

					new PointF(11.9375f, 42.25f), new PointF(6.6875f, 32.75f), new PointF(2.9375f, 22.4375f), new PointF(0.75f, 11.5f), new PointF(0f, 0f), 
					new PointF(39.3125f, 0f), new PointF(40.4375f, 6.5625f), new PointF(42.4375f, 12.875f), new PointF(45.4375f, 18.8125f), new PointF(49.3125f, 24.1875f), 

					new PointF(54.25f, 28.6875f), new PointF(60.0625f, 32.1875f), new PointF(63.375f, 33.5f), new PointF(66.9375f, 34.4375f), new PointF(70.6875f, 35f), 
					new PointF(74.6875f, 35.1875f), new PointF(79.0625f, 35f), new PointF(83.0625f, 34.4375f), new PointF(86.6875f, 33.5f), new PointF(90f, 32.1875f), 

					new PointF(95.6875f, 28.6875f), new PointF(100.375f, 24.1875f), new PointF(104.125f, 18.8125f), new PointF(107.0625f, 12.875f), new PointF(109.375f, 6.5625f), 
					new PointF(111.3125f, 0f)
				};

			// There must be exactly one GraphicsPath point type per entry in pts, so this length
			// has to follow the point count.
			byte[] bTypes = new byte[56];
			int i;
			// Type 1 marks a straight line segment to each point.
			for (i = 0; i < 56; i++)
			{
				bTypes[i] = Convert.ToByte(1);
			}
			// Type 0 marks the start of the figure.
			bTypes[0] = Convert.ToByte(0);
			// 129 is the line type (1) with the close-subpath flag (128). It joins the last inner
			// point back to (150.6, 0).
			bTypes[55] = Convert.ToByte(129);

			// The bounds are set before the path is assigned, and they match the extent of the
			// point table, rounded up.
			SetBounds(0, 0, 152, 76);
			p = new GraphicsPath(pts, bTypes, FillMode.Alternate);
			theShape = p;
		}

		/// <summary>
		/// Initializes the ArcShape object.
		/// </summary>
		protected override void Initialize()
		{
			base.Initialize();
			// The default size is 70%, which is about 106 x 53 when the base box is 152 x 76.
			Scale(0.7f, 0.7f);
		}
	}
}
