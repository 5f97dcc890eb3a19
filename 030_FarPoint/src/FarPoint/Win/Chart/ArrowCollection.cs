/*
 * Holds fixed-size render data for arrow and group drawings. Each collection allocates its arrays
 * once at length n with every slot null, and the drawing code fills and reads slots through the
 * properties. The properties return the arrays themselves, so writes through them land in the
 * collection. Group nests an array of Quad, and each Quad holds three 2D points that cannot change
 * after construction.
 */
namespace FarPoint.Win.Chart
{
	// Render information
	internal class ArrowCollection : GridBase
	{
		public ArrowCollection(int n)
		{
			// A negative n makes the allocation throw OverflowException; an n of 0 gives empty
			// arrays.
			_arrows = new Arrow2[n];
			_averageInfos = new PaddedTextElement[n];
		}

		private Arrow2[] _arrows;
		public Arrow2[] Arrows
		{
			get
			{
				return _arrows;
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

	// Render information
	internal class GroupCollection : GridBase
	{
		public GroupCollection(int n)
		{
			// All three arrays share length n, so index i of Groups, Arrows and Items can be read
			// as one entry.
			_rainFlowsToRender = new Group[n];
			_arrows = new Arrow2[n];
			_averageInfos = new PaddedTextElement[n];
		}

		private Group[] _rainFlowsToRender;
		public Group[] Groups
		{
			get
			{
				return _rainFlowsToRender;
			}
		}

		private Arrow2[] _arrows;
		public Arrow2[] Arrows
		{
			get
			{
				return _arrows;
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

	// Render information
	internal class Group : PlotBase
	{
		public Group(int n)
		{
			_quads = new Quad[n];
		}

		private Quad[] _quads;
		public Quad[] Quads
		{
			get
			{
				return _quads;
			}
		}
	}

	// Render information
	internal class Quad
	{
		#region 内部変数

		private float _x1;
		private float _y1;
		private float _x2;
		private float _y2;
		private float _x3;
		private float _y3;

		#endregion

		/// <summary>
		/// The values are fixed here, because the class has no setters.
		/// </summary>
		public Quad(float x1, float y1, float x2, float y2, float x3, float y3)
		{
			_x1 = x1;
			_y1 = y1;
			_x2 = x2;
			_y2 = y2;
			_x3 = x3;
			_y3 = y3;
		}

		public float X1
		{
			get
			{
				return _x1;
			}
		}

		public float Y1
		{
			get
			{
				return _y1;
			}
		}

		public float X2
		{
			get
			{
				return _x2;
			}
		}

		public float Y2
		{
			get
			{
				return _y2;
			}
		}

		public float X3
		{
			get
			{
				return _x3;
			}
		}

		public float Y3
		{
			get
			{
				return _y3;
			}
		}
	}
}
