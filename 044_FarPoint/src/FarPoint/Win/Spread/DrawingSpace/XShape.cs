namespace FarPoint.Win.Spread.DrawingSpace
{
	using System;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.Runtime.Serialization;
	
	/// <summary>
	/// Specifies a X-shaped element. It can be resized to any size and rotated at any angle.
	/// </summary>
	[Serializable]
	public class XShape : PSShape, ISerializable
	{
		/// <summary>
		/// Initializes a new instance of the XShape class.
		/// </summary>
		public XShape()
		{}
		
		#region ISerializable Member
		/// <summary>
		/// Constructs a XShape from serialized data.
		/// </summary>
		/// <param name="info">A SerializationInfo object.</param>
		/// <param name="context">A StreamingContext object.</param>
		public XShape(SerializationInfo info, StreamingContext context)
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
		/// Clones a XShape object from an existing x shape.
		/// </summary>
		/// <param name="shape">The XShape that needs to be cloned.</param>
		public XShape(XShape shape):base((PSShape)shape)
		{}
		
		/// <summary>
		/// Returns a copy of this xshape.
		/// </summary>
		public override object Clone()
		{
			return new XShape(this);
		}
		
		/// <summary>
		/// Sets the shape and region of this object to a predefined polygon.
		/// </summary>
		protected override void SetInitialShape()
		{
			// These are 12 distinct vertices with the first repeated at the end. The inner notches
			// at (200,150), (250,200), (200,250) and (150,200) form the crossing.
			PointF[] p = new PointF[] 
				{
					new PointF(0, 0), new PointF(125, 0), new PointF(200, 150), new PointF(275, 0), new PointF(400, 0), new PointF(250, 200), 
					new PointF(400, 400), new PointF(275, 400), new PointF(200, 250), new PointF(125, 400), new PointF(0, 400), new PointF(150, 200), 
					new PointF(0, 0)
				};

			// The 400 x 400 box matches the extent of the vertices.
			SetBounds(0, 0, 400, 400);
			GraphicsPath shape = new GraphicsPath();

			shape.AddLines(p);
			shape.CloseFigure();

			theShape = shape;
		}

		/// <summary>
		/// Initializes the XShape object.
		/// </summary>
		protected override void Initialize()
		{
			base.Initialize();
			// The default size is 40%, which is 160 x 160.
			Scale(0.4f, 0.4f);
		}
	}
}
