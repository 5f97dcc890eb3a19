namespace FarPoint.Win.Spread.DrawingSpace
{
	using System;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.Runtime.Serialization;
	
	/// <summary>
	/// Specifies a RoundedRectangleShape.
	/// </summary>
	[Serializable]
	public class RoundedRectangleShape : PSShape, ISerializable
	{
		/// <summary>
		/// Initializes a new instance of the RoundedRectangleShape class.
		/// </summary>
		public RoundedRectangleShape()
		{}
		
		#region ISerializable Member
		/// <summary>
		/// Constructs a RoundedRectangleShape from serialized data.
		/// </summary>
		/// <param name="info">A SerializationInfo object.</param>
		/// <param name="context">A StreamingContext object.</param>
		public RoundedRectangleShape(SerializationInfo info, StreamingContext context)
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
		/// Initializes a new instance of the RoundedRectangleShape class using the specified shape.
		/// </summary>
		/// <param name="shape">The RoundedRectangleShape that should be used to create a new instance.</param>
		public RoundedRectangleShape(RoundedRectangleShape shape):base((PSShape) shape)
		{}
		
		/// <summary>
		/// Returns a copy of this RoundedRectangleShape.
		/// </summary>
		/// <returns>A copy of this RoundedRectangleShape.</returns>
		public override object Clone()
		{
			return new RoundedRectangleShape(this);
		}
		
		/// <summary>
		/// Sets the shape and region of this RoundedRectangleShape to a predefined polygon.
		/// </summary>
		protected override void SetInitialShape()
		{
			// The shape is fixed to a 100 x 100 box before the path is built from Rectangle.
			SetBounds(0, 0, 100, 100);
			// At 20 percent of a 100 x 100 box, each corner arc is 20 units across, so the corners
			// have a radius of 10.
			this.theShape = DrawRoundRectangle(this.Rectangle, 20);
		}

		private GraphicsPath DrawRoundRectangle(Rectangle rect, int percent) 
		{
			return DrawRoundRectangle(new Point(rect.X, rect.Y), 
				new Point(rect.X + rect.Width, rect.Y + rect.Height), 
				percent);
		}

		/// <summary>
		/// Percent is the corner ellipse size as a share of the width and height, not the radius.
		/// The corner radius is half of that value.
		/// </summary>
		private GraphicsPath DrawRoundRectangle(Point p0, Point p1,int percent) 
		{
			// A value outside 1..100 gives a null path rather than an exception.
			if (percent < 1 || percent > 100) 
			{
				return null;
			}
			// The corners may be given in either order, and they are normalised here.
			int xmin = System.Math.Min(p0.X, p1.X);
			int xmax = System.Math.Max(p0.X, p1.X);
			int ymin = System.Math.Min(p0.Y, p1.Y);
			int ymax = System.Math.Max(p0.Y, p1.Y);
			// Integer arithmetic truncates, so a 99-wide box at 20 percent gives w = 19.
			int w = (xmax - xmin)*percent/100;
			int h = (ymax - ymin)*percent/100;
			GraphicsPath rect = new GraphicsPath();
			// The arcs go clockwise from the top-right corner, 90 degrees each. GraphicsPath joins
			// each arc to the next one with a straight edge.
			rect.AddArc(xmax-w, ymin, w, h, 270, 90);
			rect.AddArc(xmax-w, ymax-h, w, h, 0, 90);
			rect.AddArc(xmin, ymax-h, w, h, 90, 90);
			rect.AddArc(xmin, ymin, w, h, 180, 90);
			rect.CloseFigure();
			return rect;
		}
	}
}
