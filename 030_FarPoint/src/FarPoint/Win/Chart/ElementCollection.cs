/*
 * Keeps rectangular per-point render boxes, with a parallel text array, in arrays of fixed length
 * n whose slots start null and are filled by callers. ElementBox records four edges and a center,
 * and can also carry a series point index through its base class.
 */
namespace FarPoint.Win.Chart
{
	// Render information
	internal class ElementCollection : ElementContainerBase
	{
		public ElementCollection(int n)
		{
			_pointToRender = new ElementBox[n];
			_averageInfos = new PaddedTextElement[n];
		}

		private ElementBox[] _pointToRender;
		public ElementBox[] Elements
		{
			get
			{
				return _pointToRender;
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

		/// <summary>
		/// This equals n, because Items is allocated at that length and never replaced; it counts
		/// slots, not filled ones.
		/// </summary>
		public int Count
		{
			get
			{
				return _averageInfos.Length;
			}
		}
	}

	// Render information
	internal class ElementBox : SeriesPointBase
	{
		#region 内部変数

		private float _left;
		private float _top;
		private float _right;
		private float _bottom;
		private float _centerX;
		private float _centerY;

		#endregion

		/// <summary>
		/// Right and CenterY stay writable after construction, while the other four values are
		/// fixed.
		/// </summary>
		public ElementBox(float left, float top, float right, float bottom, float centerX, float centerY)
		{
			_left = left;
			_top = top;
			_right = right;
			_bottom = bottom;
			_centerX = centerX;
			_centerY = centerY;
		}

		/// <summary>
		/// Also stores the index into the inherited PointIndex.
		/// </summary>
		public ElementBox(float left, float top, float right, float bottom, float centerX, float centerY, int index)
			: this(left, top, right, bottom, centerX, centerY)
		{
			// The chained constructor runs first, so the geometry is set before the index.
			base.PointIndex = index;
		}

		public float Left
		{
			get
			{
				return _left;
			}
		}

		public float Top
		{
			get
			{
				return _top;
			}
		}

		public float Right
		{
			get
			{
				return _right;
			}
			set
			{
				_right = value;
			}
		}

		public float Bottom
		{
			get
			{
				return _bottom;
			}
		}

		public float CenterX
		{
			get
			{
				return _centerX;
			}
		}

		public float CenterY
		{
			get
			{
				return _centerY;
			}
			set
			{
				_centerY = value;
			}
		}
	}
}
