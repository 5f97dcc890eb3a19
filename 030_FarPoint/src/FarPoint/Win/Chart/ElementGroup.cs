/*
 * Holds area segments, drop lines and text items in parallel null-filled arrays of length n, and
 * computes the rectangle the area segments cover, optionally with its axes swapped. Extent is a
 * separate read-only record of six floats, set once by its constructor.
 */
using System;

namespace FarPoint.Win.Chart
{
	internal class ElementGroup : ElementContainerBase
	{
		public ElementGroup(int n)
		{
			_pointToRender = new AreaSegment3[n];
			// Segments and Items share length n with Elements, and Count reports that length.
			_segments = new DropLine[n];
			_averageInfos = new PaddedTextElement[n];
		}

		private AreaSegment3[] _pointToRender;
		public AreaSegment3[] Elements
		{
			get
			{
				return _pointToRender;
			}
		}

		private DropLine[] _segments;
		public DropLine[] Segments
		{
			get
			{
				return _segments;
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

		public int Count
		{
			get
			{
				return _averageInfos.Length;
			}
		}

		public System.Drawing.RectangleF GetBounds(bool hasWidth)
		{
			// R and S are neutral axis names, so one scan serves both orientations. Empty or
			// all-null input leaves the bounds at their start values and yields negative sizes.
			float minR = Single.MaxValue, minS = Single.MaxValue;
			float maxR = Single.MinValue, maxS = Single.MinValue;

			for (int i = 0; i < _pointToRender.Length; ++i)
			{
				AreaSegment3 point = _pointToRender[i];
				if (point != null)
				{
					// The R axis takes X1 and X2; the S axis takes the high and low values
					// of both ends together.
					minR = Math.Min(minR, Math.Min(point.X1, point.X2));
					minS = Math.Min(minS, Math.Min(point.YHigh1, point.YHigh2));
					minS = Math.Min(minS, Math.Min(point.YLow1, point.YLow2));

					maxR = Math.Max(maxR, Math.Max(point.X1, point.X2));
					maxS = Math.Max(maxS, Math.Max(point.YHigh1, point.YHigh2));
					maxS = Math.Max(maxS, Math.Max(point.YLow1, point.YLow2));
				}
			}

			// With R spanning 2 to 8 and S spanning 1 to 4, true gives (2,1,6,3) and false gives
			// (1,2,3,6), which swaps position and size between the axes.
			if(hasWidth)
				return new System.Drawing.RectangleF(minR, minS, maxR-minR, maxS-minS);
			else
				return new System.Drawing.RectangleF(minS, minR, maxS-minS, maxR-minR);
		}
	}

	internal class Extent
	{
		/// <summary>
		/// Width and height are stored as given, not derived from the edges, and nothing here
		/// checks them against the edges.
		/// </summary>
		public Extent(float left, float top, float right, float bottom, float width, float height)
		{
			this.Left = left;
			this.Top = top;
			this.Right = right;
			this.Bottom = bottom;
			this.Width = width;
			this.Height = height;
		}

		private float _left;
		public float Left
		{
			get
			{
				return _left;
			}
			private set
			{
				_left = value;
			}
		}

		private float _top;
		public float Top
		{
			get
			{
				return _top;
			}
			private set
			{
				_top = value;
			}
		}

		private float _right;
		public float Right
		{
			get
			{
				return _right;
			}
			private set
			{
				_right = value;
			}
		}

		private float _bottom;
		public float Bottom
		{
			get
			{
				return _bottom;
			}
			private set
			{
				_bottom = value;
			}
		}

		private float _width;
		public float Width
		{
			get
			{
				return _width;
			}
			private set
			{
				_width = value;
			}
		}

		private float _height;
		public float Height
		{
			get
			{
				return _height;
			}
			private set
			{
				_height = value;
			}
		}
	}
}
