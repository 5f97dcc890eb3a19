using System;
using System.Drawing;

namespace FarPoint.Win.Chart
{
	/// <summary>
	/// Render information of a 3D line series: the line pieces, marker boxes, drop lines and labels of each point.
	/// </summary>
	internal class LineLayout : PrimitiveBase
	{
		private readonly LineSegment2[] segments;
		private readonly Arrow2[] markers;
		private readonly DropLine[] dropLines;
		private readonly PaddedTextElement[] labels;

		public LineLayout(int count)
		{
			this.segments = new LineSegment2[count];
			this.markers = new Arrow2[count];
			this.dropLines = new DropLine[count];
			this.labels = new PaddedTextElement[count];
		}

		public LineSegment2[] Segments
		{
			get { return this.segments; }
		}

		public Arrow2[] Markers
		{
			get { return this.markers; }
		}

		public DropLine[] DropLines
		{
			get { return this.dropLines; }
		}

		public PaddedTextElement[] Labels
		{
			get { return this.labels; }
		}

		public int Count
		{
			get { return this.labels.Length; }
		}

		/// <summary>
		/// The box around the line pieces; with vertical false the X and Y ranges swap. Null slots are
		/// skipped, and with none filled the result starts at Single.MaxValue with a negative size.
		/// </summary>
		public RectangleF GetBounds(bool vertical)
		{
			float minX = Single.MaxValue, minY = Single.MaxValue;
			float maxX = Single.MinValue, maxY = Single.MinValue;
			foreach (LineSegment2 item in this.segments)
			{
				if (item != null)
				{
					foreach (BezierCurve piece in item.Curves)
					{
						if (piece != null)
						{
							minX = Math.Min(minX, Math.Min(piece.X1, piece.X2));
							minY = Math.Min(minY, Math.Min(piece.Y1, piece.Y2));
							maxX = Math.Max(maxX, Math.Max(piece.X1, piece.X2));
							maxY = Math.Max(maxY, Math.Max(piece.Y1, piece.Y2));
						}
					}
				}
			}
			return vertical ? new RectangleF(minX, minY, maxX - minX, maxY - minY) : new RectangleF(minY, minX, maxY - minY, maxX - minX);
		}
	}
}
