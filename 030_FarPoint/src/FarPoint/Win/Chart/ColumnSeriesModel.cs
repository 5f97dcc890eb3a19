using System;
using System.Drawing;

namespace FarPoint.Win.Chart
{
	/// <summary>
	/// Render information of a 3D point series: the marker box, drop line and label of each point.
	/// </summary>
	internal class ColumnSeriesModel : PrimitiveBase
	{
		private readonly Arrow2[] markers;
		private readonly DropLine[] dropLines;
		private readonly PaddedTextElement[] labels;

		public ColumnSeriesModel(int count)
		{
			this.markers = new Arrow2[count];
			this.dropLines = new DropLine[count];
			this.labels = new PaddedTextElement[count];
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
	}
}
