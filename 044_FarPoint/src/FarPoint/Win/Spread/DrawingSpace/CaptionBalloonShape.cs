namespace FarPoint.Win.Spread.DrawingSpace
{
	using System;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.Runtime.Serialization;
	
	/// <summary>
	/// Specifies a caption balloon-shaped element.
	/// </summary>
	[Serializable]
	public class CaptionBalloonShape : PSShape, ISerializable
	{
		/// <summary>
		/// Initializes a new instance of the CaptionBalloonShape class.
		/// </summary>
		public CaptionBalloonShape()
		{}
		
		#region ISerializable Member
		/// <summary>
		/// Constructs a CaptionBalloonShape from serialized data.
		/// </summary>
		/// <param name="info">A SerializationInfo object.</param>
		/// <param name="context">A StreamingContext object.</param>
		public CaptionBalloonShape(SerializationInfo info, StreamingContext context)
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
		/// Clones a CaptionBalloonShape object from an existing captionballoonshape.
		/// </summary>
		/// <param name="shape">The CaptionBalloonShape that needs to be cloned.</param>
		public CaptionBalloonShape(CaptionBalloonShape shape):base((PSShape)shape)
		{}
		
		/// <summary>
		/// Returns a copy of this captionballoonshape.
		/// </summary>
		public override object Clone()
		{
			return new CaptionBalloonShape(this);
		}
		
		/// <summary>
		/// Sets the shape and region of this object to a predefined polygon.
		/// </summary>
		protected override void SetInitialShape()
		{
			// The 250 x 150 box bounds only the ellipse. The tail reaches down to y = 220, outside
			// the box.
			SetBounds(0, 0, 250, 150);

			GraphicsPath p = new GraphicsPath();
			// The tail starts at the ellipse bottom, goes out to (0, 220), and comes back to (106,
			// 150).
			Point[] pts = new Point[]
				{
					new Point(144, 150), new Point(0, 220), new Point(106, 150)
				};

			p.AddLines(pts);
			// The arc starts at 120 degrees and sweeps 300 degrees, which leaves a 60 degree gap
			// at the bottom. The line from (106, 150) joins the arc start, about (62.5, 140) on a
			// 250 x 150 ellipse.
			p.AddArc(new Rectangle(Rectangle.X, Rectangle.Y, Rectangle.Width, Rectangle.Height), 120, 300);
			p.CloseFigure();
			theShape = p;
		}

		/// <summary>
		/// Initializes the CaptionBalloonShape object.
		/// </summary>
		protected override void Initialize()
		{
			base.Initialize();
			// The default size is 80%. The thought and exclamation balloons inherit this step
			// through base.Initialize.
			Scale(0.8f, 0.8f);
		}
	}
}
