using System;
using System.Drawing;

namespace FarPoint.Win.Chart
{
	/// <summary>
	/// Render information of a 3D XY line series: the line pieces, marker boxes and labels of each point.
	/// </summary>
	internal class XyStackSeriesModel : PrimitiveBase
	{
		private readonly SegmentGroup[] segments;
		private readonly Arrow2[] markers;
		private readonly PaddedTextElement[] labels;

		public XyStackSeriesModel(int count)
		{
			this.segments = new SegmentGroup[count];
			this.markers = new Arrow2[count];
			this.labels = new PaddedTextElement[count];
		}

		public SegmentGroup[] Segments
		{
			get { return this.segments; }
		}

		public Arrow2[] Markers
		{
			get { return this.markers; }
		}

		public PaddedTextElement[] Labels
		{
			get { return this.labels; }
		}

		/// <summary>
		/// The box around the line pieces (x against y). Null slots are skipped, and with none
		/// filled the result starts at Single.MaxValue with a negative size.
		/// </summary>
		public RectangleF GetBounds()
		{
			float minX = Single.MaxValue, minY = Single.MaxValue;
			float maxX = Single.MinValue, maxY = Single.MinValue;
			foreach (SegmentGroup item in this.segments)
			{
				if (item != null)
				{
					foreach (Extent piece in item.Curves)
					{
						if (piece != null)
						{
							// Left and Bottom hold the two x values, Top and Width the two y values.
							minX = Math.Min(minX, Math.Min(piece.Left, piece.Bottom));
							minY = Math.Min(minY, Math.Min(piece.Top, piece.Width));
							maxX = Math.Max(maxX, Math.Max(piece.Left, piece.Bottom));
							maxY = Math.Max(maxY, Math.Max(piece.Top, piece.Width));
						}
					}
				}
			}
			return new RectangleF(minX, minY, maxX - minX, maxY - minY);
		}
	}
}
