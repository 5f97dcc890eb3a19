namespace FarPoint.Win.Spread.DrawingSpace
{
	using System;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.Runtime.Serialization;
	
	/// <summary>
	/// Specifies an thought-shaped element.
	/// </summary>
	[Serializable]
	public class ThoughtBalloonShape : CaptionBalloonShape, ISerializable
	{
		/// <summary>
		/// Initializes a new instance of the ThoughtBalloonShape class.
		/// </summary>
		public ThoughtBalloonShape()
		{}

		#region ISerializable Member
		/// <summary>
		/// Constructs a ThoughtBalloonShape from serialized data.
		/// </summary>
		/// <param name="info">A SerializationInfo object.</param>
		/// <param name="context">A StreamingContext object.</param>
		public ThoughtBalloonShape(SerializationInfo info, StreamingContext context)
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
		/// Clones a ThoughtBalloonShape object from an existing thoughtballoonshape.
		/// </summary>
		/// <param name="shape">The ThoughtBalloonShape that needs to be cloned.</param>
		public ThoughtBalloonShape(ThoughtBalloonShape shape):base((CaptionBalloonShape)shape)
		{}
		
		/// <summary>
		/// Returns a copy of this thoughtballoonshape.
		/// </summary>
		public override object Clone()
		{
			return new ThoughtBalloonShape(this);
		}
		
		/// <summary>
		/// Sets the shape and region of this object to a predefined polygon.
		/// </summary>
		protected override void SetInitialShape()
		{
			// The box bounds only the rounded body. The bubble trail below it reaches y = 202,
			// outside the box.
			SetBounds(0, 0, 250, 150);

			GraphicsPath p = new GraphicsPath();
			// Each AddEllipse is its own closed figure. The bubbles get smaller as they move away
			// from the body, toward (0, 195).
			p.AddEllipse(new Rectangle(100, 151, 28, 21));
			p.AddEllipse(new Rectangle(75, 170, 20, 15));
			p.AddEllipse(new Rectangle(55, 183, 14, 12));
			p.AddEllipse(new Rectangle(35, 190, 12, 10));
			p.AddEllipse(new Rectangle(15, 195, 7, 7));
			p.AddEllipse(new Rectangle(0, 195, 7, 7));
			
			// This starts a new figure so that the body outline is not joined to the last bubble.
			p.StartFigure();
			int height = Rectangle.Height;
			// The corners are 40 x 40 arcs, which gives a radius of 20. The straight edges are
			// inset by 40, which is the arc diameter, so Width and height must stay at least 80.
			p.AddArc(new Rectangle(0, 0, 40, 40), 180, 90);
			p.AddLine(40, 0, Rectangle.Width - 40, 0);
			p.AddArc(new Rectangle(Rectangle.Width - 40, 0, 40, 40), -90, 90);
			p.AddLine(Rectangle.Width, 40, Rectangle.Width, height - 40);
			p.AddArc(new Rectangle(Rectangle.Width - 40, height - 40, 40, 40), 0, 90);
			p.AddLine(Rectangle.Width - 40, height, 40, height);
			p.AddArc(new Rectangle(0, height - 40, 40, 40), 90, 90);
			p.CloseFigure();
			theShape = p;
		}
	}
}
