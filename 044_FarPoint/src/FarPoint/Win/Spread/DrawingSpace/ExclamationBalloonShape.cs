namespace FarPoint.Win.Spread.DrawingSpace
{
	using System;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.Runtime.Serialization;
	
	/// <summary>
	/// Specifies an exclamation-shaped element.
	/// </summary>
	[Serializable]
	public class ExclamationBalloonShape : CaptionBalloonShape, ISerializable
	{
		/// <summary>
		/// Initializes a new instance of the ExclamationBalloonShape class.
		/// </summary>
		public ExclamationBalloonShape()
		{}
		
		#region ISerializable Member
		/// <summary>
		/// Constructs an ExclamationBalloonShape from serialized data.
		/// </summary>
		/// <param name="info">A SerializationInfo object.</param>
		/// <param name="context">A StreamingContext object.</param>
		public ExclamationBalloonShape(SerializationInfo info, StreamingContext context)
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
		/// Clones an ExclamationBalloonShape object from an existing exclamationballoonshape.
		/// </summary>
		/// <param name="shape">The ExclamationBalloonShape that needs to be cloned.</param>
		public ExclamationBalloonShape(ExclamationBalloonShape shape):base((CaptionBalloonShape)shape)
		{}
		
		/// <summary>
		/// Returns a copy of this exclamationballoonshape.
		/// </summary>
		public override object Clone()
		{
			return new ExclamationBalloonShape(this);
		}
		
		/// <summary>
		/// Sets the shape and region of this object to a predefined polygon.
		/// </summary>
		protected override void SetInitialShape()
		{
			// The 400 x 400 box matches the extent of the point list.
			SetBounds(0, 0, 400, 400);

			// These 31 points make a jagged outline whose last point repeats the first. The long
			// spike toward (63, 400) is the pointer.
			PointF[] points = new PointF[]
				{
					new PointF(0f, 145f), new PointF(71f, 121f), new PointF(32f, 73f), new PointF(90f, 76f), new PointF(65f, 2f), new PointF(142f, 52f),
					new PointF(168f, 0f), new PointF(210f, 50f), new PointF(233f, 1f), new PointF(254f, 62f), new PointF(299f, 1f), new PointF(297f, 66f),
					new PointF(389f, 31f), new PointF(331f, 108f), new PointF(397f, 129f), new PointF(341f, 173f), new PointF(388f, 219f), new PointF(324f, 215f),
					new PointF(377f, 303f), new PointF(294f, 264f), new PointF(304f, 324f), new PointF(237f, 280f), new PointF(210f, 310f), new PointF(180f, 282f),
					new PointF(63f, 400f), new PointF(124f, 275f), new PointF(67f, 291f), new PointF(85f, 241f), new PointF(13f, 242f), new PointF(73f, 186f),
					new PointF(0f, 145f)
				};
			GraphicsPath p = new GraphicsPath();
			p.AddLines(points);
			p.CloseFigure();
			theShape = p;
		}

		/// <summary>
		/// Initializes the ExclamationBalloonShape object.
		/// </summary>
		protected override void Initialize()
		{
			base.Initialize();
			// This runs after CaptionBalloonShape.Initialize, which has already applied Scale(0.8,
			// 0.8).
			Scale(0.6f, 0.6f);
		}
	}
}
