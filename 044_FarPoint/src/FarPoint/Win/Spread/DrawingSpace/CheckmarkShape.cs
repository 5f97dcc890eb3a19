namespace FarPoint.Win.Spread.DrawingSpace
{
	using System;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.Runtime.Serialization;
	
	/// <summary>
	/// Specifies a checkmark element. 
	/// </summary>
	[Serializable]
	public class CheckmarkShape : PSShape, ISerializable
	{
		/// <summary>
		/// Initializes a new instance of the CheckMarkShape class.
		/// </summary>
		public CheckmarkShape()
		{}
		
		#region ISerializable Member
		/// <summary>
		/// Constructs a CheckMarkShape from serialized data.
		/// </summary>
		/// <param name="info">A SerializationInfo object.</param>
		/// <param name="context">A StreamingContext object.</param>
		public CheckmarkShape(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
		
		/// <summary>
		/// This member is needed to implement the ISerializable interface if the object 
		/// needs to support custom serialization.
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
		/// Initializes a new instance of the CheckMarkShape class using the given checkmarkshape.
		/// </summary>
		/// <param name="shape">The CheckMarkShape that needs to be in the new instance.</param>
		public CheckmarkShape(CheckmarkShape shape):base((PSShape)shape)
		{}
		
		/// <summary>
		/// Returns a clone of this instance.
		/// </summary>
		public override object Clone()
		{
			return new CheckmarkShape(this);
		}
		
		/// <summary>
		/// Sets the shape and region of this object to a predefined polygon.
		/// </summary>
		protected override void SetInitialShape()
		{
			PointF[] part1;
			PointF[] part2_4;
			PointF[] part3;
			PointF[] part4_4;
			PointF[] part5;
			
			// Each part starts where the previous one ended, at (165,292), (393,0), (398,152),
			// (173,397) and back to (0,253). This keeps the outline continuous.
			part1 = new PointF[] 
				{
					new PointF(0f, 253f), new PointF(111f, 186f), new PointF(165f, 292f)
				};

			part2_4 = new PointF[] 
				{
					new PointF(165f, 292f), new PointF(215f, 193f), new PointF(300f, 75f), new PointF(393f, 0f)
				};

			part3 = new PointF[] 
				{
					new PointF(393f, 0f), new PointF(386f, 62f), new PointF(388f, 111f), new PointF(398f, 152f)
				};

			part4_4 = new PointF[] 
				{
					new PointF(398f, 152f), new PointF(346f, 185f), new PointF(246f, 292f), new PointF(173f, 397f)
				};

			part5 = new PointF[] 
				{
					new PointF(173f, 397f), new PointF(143f, 364f), new PointF(58f, 285f), new PointF(0f, 253f)
				};

			// The box is 400 x 400 and covers the points, whose extent is x 0..398 and y 0..397.
			SetBounds(0, 0, 400, 400);

			GraphicsPath p = new GraphicsPath();

			// The short left stroke is made of straight lines. The remaining edges are cardinal
			// splines.
			p.AddLines(part1);
			// A tension of 0.8 gives each spline a gentle bend through its points, where 0 would
			// give straight lines.
			p.AddCurve(part2_4,0.8f);
			p.AddCurve(part3,0.8f);
			p.AddCurve(part4_4,0.8f);
			p.AddCurve(part5,0.8f);
			// Closing the figure adds a segment from the last point back to the first, which is
			// (0,253) in both places, so it has no length.
			p.CloseFigure();

			theShape = p;
		}

		/// <summary>
		/// Initializes the CheckMarkShape object.
		/// </summary>
		protected override void Initialize()
		{
			base.Initialize();
			// The default size is 40%, which is 160 x 160.
			Scale(0.4f, 0.4f);
		}
	}
}
