namespace FarPoint.Win.Spread.DrawingSpace
{
	using System;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.Runtime.Serialization;
	
	/// <summary>
	/// Specifies a burst-shaped element. It can be resized to any size and rotated at any angle.
	/// </summary>
	[Serializable]
	public class BurstShape : PSShape, ISerializable
	{
		/// <summary>
		/// Initializes a new instance of the BurstShape class.
		/// </summary>
		public BurstShape()
		{}

		#region ISerializable Member
		/// <summary>
		/// Constructs a BurstShape from serialized data.
		/// </summary>
		/// <param name="info">A SerializationInfo object.</param>
		/// <param name="context">A StreamingContext object.</param>
		public BurstShape(SerializationInfo info, StreamingContext context)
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
		/// Clones a BurstShape object from an existing burstshape.
		/// </summary>
		/// <param name="shape">The BurstShape that needs to be cloned.</param>
		public BurstShape(BurstShape shape):base((PSShape)shape)
		{}
		
		/// <summary>
		/// Returns a copy of this burstshape.
		/// </summary>
		public override object Clone()
		{
			return new BurstShape(this);
		}
		
		/// <summary>
		/// Sets the shape and region of this object to a predefined polygon.
		/// </summary>
		protected override void SetInitialShape()
		{
			GraphicsPath p;
			PointF[] pts = new PointF[]
				{
					new PointF(47.1875f, 139.5f),  new PointF(44.8125f, 139.4375f), new PointF(41.1875f, 139.3125f), new PointF(32.1875f, 138.875f), new PointF(23.1875f, 138.3125f), 
					new PointF(19.5625f, 138.0625f), new PointF(17.1875f, 137.8125f), new PointF(16.1875f, 137.6875f), new PointF(14.5f, 137.125f), new PointF(12.875f, 136.5625f), 

					new PointF(12f, 136.125f), new PointF(29.1875f, 117.875f), new PointF(29.375f, 117.0625f), new PointF(29.1875f, 116.25f), new PointF(27.4375f, 114.5625f), 
					new PointF(1.75f, 98f), new PointF(0.8125f, 97.25f), new PointF(0f, 96.3125f),new PointF(1.25f, 96.0625f), new PointF(3.125f, 95.75f), 

					new PointF(7.8125f, 94.8125f), new PointF(12.4375f, 93.8125f), new PointF(14.25f, 93.375f), new PointF(15.4375f, 93f), new PointF(17.625f, 92.4375f), 
					new PointF(20.25f, 91.6875f), new PointF(25.9375f, 90.125f), new PointF(30.625f, 88.75f), new PointF(32.125f, 88.3125f), new PointF(32.625f, 88f), 

					new PointF(34.3125f, 86.375f), new PointF(12f, 63.125f), new PointF(49.75f, 59.8125f), new PointF(49.8125f, 58.5625f), new PointF(49.9375f, 57.3125f), 
					new PointF(49.8125f, 55.875f), new PointF(49.75f, 54.8125f), new PointF(49.25f, 52.6875f), new PointF(48.4375f, 49.25f), new PointF(46.5f, 40.6875f), 

					new PointF(44.4375f, 32.1875f), new PointF(43.5625f, 28.75f), new PointF(42.875f, 26.5625f), new PointF(44.5625f, 26.5625f), new PointF(47f, 28f), 
					new PointF(50.75f, 30.1875f), new PointF(60.125f, 35.75f), new PointF(69.375f, 41.3125f), new PointF(73.0625f, 43.5f),new PointF(75.4375f, 44.875f), 

					new PointF(78.875f, 46.5f), new PointF(79.875f, 46.6875f), new PointF(80.5625f, 46.5f), new PointF(81f, 45.9375f), new PointF(81.5625f, 44.9375f), 

					new PointF(82.3125f, 43.1875f), new PointF(83f, 41.0625f), new PointF(84f, 37.625f), new PointF(86.5625f, 29.0625f), new PointF(89.1875f, 20.625f), 
					new PointF(90.1875f, 17.1875f), new PointF(90.875f, 15f), new PointF(94.9375f, 18.6875f), new PointF(99.125f, 23.25f), new PointF(103.0625f, 27.875f), 

					new PointF(106.3125f, 31.5625f), new PointF(108f, 31.5625f), new PointF(138.875f, 0f), new PointF(138.875f, 41.5f), new PointF(140.8125f, 40.1875f), 
					new PointF(143.9375f, 38.25f), new PointF(151.75f, 33.25f), new PointF(159.5f, 28.25f), new PointF(162.625f, 26.25f), new PointF(164.5625f, 24.9375f), 

					new PointF(165.9375f, 24.125f), new PointF(168.0625f, 22.625f), new PointF(170.125f, 21.0625f), new PointF(171.4375f, 19.9375f), new PointF(171.1875f, 20.9375f), 
					new PointF(170.6875f, 22.5625f), new PointF(170.125f, 24.125f), new PointF(169.6875f, 24.9375f), new PointF(168.75f, 27f), new PointF(167.3125f, 30.0625f), 

					new PointF(163.6875f, 37.8125f), new PointF(160.125f, 45.5f), new PointF(158.6875f, 48.625f), new PointF(157.6875f, 50.6875f), new PointF(207.4375f, 50.6875f), 
					new PointF(205.6875f, 51.8125f), new PointF(203.125f, 53.6875f), new PointF(200.5625f, 55.5f), new PointF(198.875f, 56.5f), new PointF(197.625f, 57.0625f), 

					new PointF(196f, 57.875f), new PointF(194f, 58.875f), new PointF(191.625f, 60.0625f), new PointF(180.875f, 65.625f), new PointF(170.0625f, 71.1875f), 
					new PointF(167.6875f, 72.375f), new PointF(165.6875f, 73.375f), new PointF(164.125f, 74.125f), new PointF(162.875f, 74.75f), new PointF(162.75f, 75.125f), 

					new PointF(162.6875f, 75.5625f), new PointF(162.875f, 76.375f),  new PointF(169.6875f, 86.375f), new PointF(169.875f, 87.1875f), new PointF(169.5f, 88.8125f), 
					new PointF(168.3125f, 90.125f), new PointF(164.75f, 92.0625f), new PointF(160.75f, 93.9375f), new PointF(159f, 94.9375f),new PointF(157.6875f, 96.3125f), 

					new PointF(178.3125f, 119.5625f), new PointF(178.3125f, 121.5625f), new PointF(173.5f, 121.25f), new PointF(168.875f, 120.25f), new PointF(159.625f, 117.375f),
					new PointF(150.1875f, 114.5625f), new PointF(145.375f, 113.5625f), new PointF(140.5625f, 113.25f),new PointF(140.5625f, 135.3125f), new PointF(116.9375f, 124.875f), 

					new PointF(111.25f, 145.25f), new PointF(96f, 136.125f), new PointF(95.4375f, 136.5f), new PointF(94.375f, 137.875f), new PointF(91.3125f, 142.375f), 
					new PointF(87.5625f, 147.4375f), new PointF(85.6875f, 149.625f), new PointF(84f, 151.0625f), new PointF(73.75f, 141.125f), new PointF(72f, 141.125f), 

					new PointF(47.1875f, 166f),new PointF(47.1875f, 139.5f)
				};


			
			// This length must equal the 137 entries in pts. If a point is added or removed
			// without changing it, the path no longer lines up with the points.
			byte[] bTypes = new byte[137];
			int i;
			// Every point defaults to type 1, a straight line, so the burst is a single polygon
			// with no curves.
			for (i = 0; i < 137; i++)
			{
				bTypes[i] = Convert.ToByte(1);
			}
			// The first point is type 0, which starts the figure.
			bTypes[0] = Convert.ToByte(0);
			// 129 is 1 + 128, a line with the close-subpath flag. The last point repeats the
			// first, so the close adds no visible edge.
			bTypes[136] = Convert.ToByte(129);
			
			// The box is 208 x 166, which covers the largest coordinates in the table: x 207.4 and
			// y 166.
			SetBounds(0, 0, 208, 166);
			// Alternate fill decides inside and outside by crossing parity, which matters wherever
			// the spikes cross one another.
			p = new GraphicsPath(pts, bTypes, FillMode.Alternate);
			theShape = p;
		}

		/// <summary>
		/// Initializes the BurstShape object.
		/// </summary>
		protected override void Initialize()
		{
			base.Initialize();
			// The default size is 70%, about 146 x 116.
			Scale(0.7f, 0.7f);
		}
	}
}
