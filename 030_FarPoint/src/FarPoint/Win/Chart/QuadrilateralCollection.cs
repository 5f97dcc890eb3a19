/*
 * Holds quadrilateral render data and matching text items in two arrays of length n, with every
 * slot null until callers fill it. A Quadrilateral records four 2D corner points, which are fixed
 * once its constructor has run because every setter is private.
 */
namespace FarPoint.Win.Chart
{
	internal class QuadrilateralCollection : PrimitiveBase
	{
		public QuadrilateralCollection(int n)
		{
			_quadrilaterals = new Quadrilateral[n];
			// Items gets the same length n as Quadrilaterals, so index i can pair one shape with
			// its text element.
			_averageInfos = new PaddedTextElement[n];
		}

		private Quadrilateral[] _quadrilaterals;
		public Quadrilateral[] Quadrilaterals
		{
			get
			{
				return _quadrilaterals;
			}
		}

		private PaddedTextElement[] _averageInfos;
		public PaddedTextElement[] Items
		{
			get
			{
				return _averageInfos;
			}
		}
	}

	internal class Quadrilateral : GeometryBase
	{
		/// <summary>
		/// Corners are stored in argument order; nothing here reorders them or checks that they
		/// form a simple four-sided shape.
		/// </summary>
		public Quadrilateral(float x1, float y1, float x2, float y2, float x3, float y3, float x4, float y4)
		{
			this.X1 = x1;
			this.Y1 = y1;
			this.X2 = x2;
			this.Y2 = y2;
			this.X3 = x3;
			this.Y3 = y3;
			this.X4 = x4;
			this.Y4 = y4;
		}

		private float _x1;
		public float X1
		{
			get
			{
				return _x1;
			}
			private set
			{
				_x1 = value;
			}
		}

		private float _y1;
		public float Y1
		{
			get
			{
				return _y1;
			}
			private set
			{
				_y1 = value;
			}
		}

		private float _x2;
		public float X2
		{
			get
			{
				return _x2;
			}
			private set
			{
				_x2 = value;
			}
		}

		private float _y2;
		public float Y2
		{
			get
			{
				return _y2;
			}
			private set
			{
				_y2 = value;
			}
		}

		private float _x3;
		public float X3
		{
			get
			{
				return _x3;
			}
			private set
			{
				_x3 = value;
			}
		}

		private float _y3;
		public float Y3
		{
			get
			{
				return _y3;
			}
			private set
			{
				_y3 = value;
			}
		}

		private float _x4;
		public float X4
		{
			get
			{
				return _x4;
			}
			private set
			{
				_x4 = value;
			}
		}

		private float _y4;
		public float Y4
		{
			get
			{
				return _y4;
			}
			private set
			{
				_y4 = value;
			}
		}
	}
}
